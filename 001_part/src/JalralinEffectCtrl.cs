/*
 * Keeps a pool of particle effects keyed by name for the battle scene. Prefabs are registered with
 * PushPartclePrefab, which also pre-creates one instance. Make hands out an inactive pooled
 * instance or creates a new one, Spawn attaches it to a unit, and FreeParticle deactivates it so
 * Make can reuse it. The static shared field is set in Awake and cleared in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class JalralinEffectCtrl : MonoBehaviour {
	public static JalralinEffectCtrl shared =null;
	private Dictionary<string,GameObject> prefabs= new Dictionary<string,GameObject>();
	/// <summary>
	/// The pool for each key. An instance counts as free when its GameObject is inactive.
	/// </summary>
	private Dictionary<string,List<JalralinParticle>> data= new Dictionary<string, List<JalralinParticle>>();

	// Use this for initialization
	void Awake () {
		shared =this;
		
	}
	
	void OnDestroy () {
		shared = null;
		
		foreach (KeyValuePair<string,List<JalralinParticle>> item in data) {
			List<JalralinParticle> items = item.Value;
			foreach(JalralinParticle ef in items){
				Destroy(ef.gameObject);
			}
		}
		data.Clear ();
		data = null;
		prefabs.Clear ();
		prefabs = null;
	}
	//注意：把预制体抛进来的时候，就应该生成预制体的
	public void PushPartclePrefab(string key ,GameObject prefab) {
		
		// Dictionary.Add throws on a duplicate key, so each key can be registered only once.
		prefabs.Add (key,prefab);
		List<JalralinParticle>  item = new List<JalralinParticle>() ;
		GameObject atkObj = NsEffectManager.CreateReplayEffect(prefab);
		JalralinParticle data = atkObj.GetComponent<JalralinParticle> ();
		if(data == null){
			Debug.Log("--->>>>"+key);
		}
		item.Add(data);
		atkObj.name = key;
		data.transform.parent=this.transform;
		this.data.Add (key,item);
	}
	public bool ParticleContain(string key) {
		return data.ContainsKey (key);
	}
	/// <summary>
	/// Frees the particle.销毁粒子
	/// </summary>
	/// <param name="g">粒子特效.</param>
	public void FreeParticle(JalralinParticle g) {
		if (g == null) {
			return;		
		}

		// The instance is parked under this controller and deactivated in the completion callback,
		// and only then can Make reuse it.
		g.FreeParticle (true, () => { 
			g.transform.parent = this.transform;
			g.gameObject.SetActive (false);
		});
	}

	public JalralinParticle Make(string efName) {
		JalralinParticle ret = null;
		GameObject prefab = null;
		// Make returns null when no prefab was registered under efName.
		if (!prefabs.TryGetValue (efName, out prefab)) {
			return null;		
		}
		List<JalralinParticle> item =null; 
		if (!data.TryGetValue (efName, out item)) {
			item = new List<JalralinParticle>();
			data.Add (efName, item);
		}
		
		foreach (JalralinParticle info in item) {
			if (!info.gameObject.activeSelf) {
				ret = info;
				break;
			}
		}
		if (ret == null) {
			try{
				GameObject atkObj = NsEffectManager.CreateReplayEffect(prefab);
				ret = atkObj.GetComponent<JalralinParticle>();
				item.Add (ret);
			
			}catch(System.Exception e){
				Debug.Log(efName+"-----"+e);
				
			}
			
		}
		//重置特效状态
		ret.transform.parent = null;
		// The reused or new instance is detached and its transform reset, so values left over from
		// its last use do not carry over.
		ret.transform.localEulerAngles=Vector3.zero;
		ret.transform.localPosition =Vector3.zero;
		ret.transform.localScale =Vector3.one;
		ret.name = prefab.name;
		return ret;
	}
	
	//把生成的粒子放入parent的下属
	public void Spawn(JalralinParticle canUse, Transform parent){
		canUse.transform.parent = parent;
		if (canUse.ZeroLocalAngle) {
			canUse.transform.localEulerAngles=Vector3.zero;
		}
		// The particle is placed at the parent's origin and then moved back under the controller,
		// which keeps its world position. fllowTrans records the parent to follow.
		canUse.transform.localPosition =Vector3.zero;
		canUse.transform.parent = this.transform;//用这句是因为特效放在逻辑人物下面，旋转缩放都会影响或被影响造成问题
		canUse.fllowTrans =parent;

		// Effects flagged for height scaling stretch their y scale by the role's height, so the
		// parent must have a JalralinBtLogicCharactor component.
		if (canUse.IsHeightChange) {
			JalralinBtLogicCharactor role = parent.GetComponent<JalralinBtLogicCharactor>();
			Vector3 tmp = canUse.transform.localScale;
			tmp.y *= role.RoleHeight;
			canUse.transform.localScale = tmp;
		} else {
			canUse.transform.localScale=Vector3.one; //特效缩放之前parent
		}



		canUse.Reset();
	}


}

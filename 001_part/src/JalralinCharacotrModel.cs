/*
 * Drives a character model built on ModelPacker. It attaches weapon sub-models, a shadow, wing and
 * cap adornments and level-dependent effects, keeps their layer and visibility in step with the
 * body, and swaps materials for status looks. Assets arrive through JalralinResLoaderManager
 * callbacks, so shadowObj and _adornList entries exist only after loading, and each callback reads
 * isRendering and the body's layer at that moment. normalMaterial is set by loadSkinByLv or
 * loadExSkin; the hit, poison and burn materials take their texture from it, and NormalShader
 * restores it. Hit and burn looks run as timed chains driven by Invoke and DOTween.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
public class JalralinCharacotrModel : ModelPacker {
	
	public enum AdornType : byte
	{
		kKind,
		kWingL,
		kWingR
	}
	
	/// <summary>
	/// Wing variant used by the parameterless Add_Adorn_Wing; it is appended to "pt-wing_" when
	/// picking cached assets.
	/// </summary>
	public int _wingId = 0;
	public Transform headPt;
	public Transform hitPt;
	public Transform rightHead;
	public Transform leftHead;
	public Transform wpPt;
	public Transform wpPt2;
	/// <summary>
	/// Wing mounts: index 0 takes the asset whose name ends in L and index 1 every other one, so at
	/// least two entries must be set before wings load.
	/// </summary>
	public Transform[] backPt;
	public Transform capPt;
	public Transform _rollerTran;
	public Transform[] camPt;
	public ModelPacker wpModel;
	public JalralinThrowWp throwWp;
	public ModelPacker leftWpModel = null;
	/// <summary>
	/// Side the mesh faces as authored; SetIsOnLeft compares against it to decide on mirroring.
	/// </summary>
	public bool fbxOrgOnLeft = false;
	
	[HideInInspector]
	public Material normalMaterial;
	/// <summary>
	/// Shared by the hit, select and poison looks; built lazily from normalMaterial's texture and
	/// dropped by FreeBattleMaterial.
	/// </summary>
	protected Material hitMaterial;
	protected Material burnMaterial;
	/// <summary>
	/// Material that HitShader3 puts back when a hit flash ends.
	/// </summary>
	public Material mainMaterial;
	[HideInInspector]
	public GameObject shadowObj;
	
	public delegate void AnimDelegate(int falg);
	/// <summary>
	/// animDelegate calls only the last entry, so the list acts as a stack of listeners.
	/// </summary>
	public List<AnimDelegate> animDelArr = new List<AnimDelegate>();
	[HideInInspector]
	public List<GameObject> partArr = new List<GameObject>();
	
	[HideInInspector]
	public List<GameObject> childRender = new List<GameObject>();

	public Dictionary<AdornType, JalralinRenderBillboard> _adornList;
	/// <summary>
	/// Counts adorn loads started, so OnDestroy can release the adorn bundle that many times.
	/// </summary>
	private int adrnAssetTimer;

	public Animator animator;
	public Animator animatorW;

	public string cateName;
	
	[HideInInspector]
	public List<GameObject> _ptEffectModel;
	[HideInInspector]
	public List<GameObject> _pt2EffectModel;
	[HideInInspector]
	public bool isRendering = true;
	
	[HideInInspector]
	public Transform bone;
	
	/// <summary>
	/// End point of the burn fade, toggled between 1 and 0 by BurnComplete.
	/// </summary>
	private float _value = 1f;
	
	/// <summary>
	/// Pending hit steps are cancelled so none runs after destruction; then one shadow-bundle
	/// reference and as many adorn references as loads started are released.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		ClearHitShaderEvent();
		
		JalralinResLoaderManager.Shared().FreeAssetBundle("public/other", true, 1);
		if (adrnAssetTimer > 0) {
			JalralinResLoaderManager.Shared().FreeAssetBundle("public/adorn", true, adrnAssetTimer);
		}
		if (_adornList != null) {
			_adornList.Clear();
			_adornList = null;
		}
	}
		
	/// <summary>
	/// Weapon sub-models are initialised with the body. The shadow is added asynchronously and
	/// takes the body's layer and isRendering at load time, so an earlier SetRenderEnabled or
	/// SetDisLayer call still applies to it.
	/// </summary>
	public override void Init()
	{
		base.Init();		
		if (wpModel != null) {
			wpModel.Init();	
		}
		if (leftWpModel != null) {
			leftWpModel.Init();
		}
		bone = transform.Find("bone");
		
		JalralinResLoaderManager.LoadAssetBundle("public/other", "pt-shadow", true, false, typeof(GameObject), delegate(Object asset) 
			{
				shadowObj = (GameObject)Instantiate((GameObject)asset);
				shadowObj.transform.parent = transform;
				shadowObj.transform.localEulerAngles = new Vector3(-90, 0, 0);
				shadowObj.transform.localPosition = new Vector3(0, -0.01f, 0);
				shadowObj.transform.localScale = Vector3.one;
				
				shadowObj.gameObject.layer = skinRenderer.gameObject.layer;
				shadowObj.SetActive(isRendering);
			});
	}
	
	public void Add_Adorn_Wing()
	{
		Add_Adorn_Wing(_wingId);		
	}
	
	public void Add_Adorn_Wing(int id)
	{
		if (_adornList == null) {
			_adornList = new Dictionary<AdornType, JalralinRenderBillboard>();
		}
		// Wings are added only once; an existing left or right entry blocks another load until
		// Free_Adorn_Wing runs.
		if (_adornList.ContainsKey(AdornType.kWingL) || _adornList.ContainsKey(AdornType.kWingR)) {
			return;
		}
		
		Free_Adorn(AdornType.kWingL);
		Free_Adorn(AdornType.kWingR);
		
		adrnAssetTimer++;
		JalralinResLoaderManager.LoadAssetBundle("public/adorn", string.Empty, true, false, typeof(GameObject), delegate(Object asset) 
			{
				// After the whole adorn bundle loads, every cached asset the loader returns for
				// "pt-wing_" + id is spawned, e.g. "pt-wing_2" for id 2.
				List<Object> assetArr = JalralinResLoaderManager.Shared().GetCacheAssets("public/adorn", "pt-wing_" + id, typeof(GameObject));
				for (int i = 0; i < assetArr.Count; ++i) {
					GameObject wing = (GameObject)Instantiate(assetArr[i]);
					Transform p = null;
					// Names ending in L go to the left mount and all others to the right; a second
					// asset for the same side would make Dictionary.Add throw.
					if (assetArr[i].name.EndsWith("L")) {
						_adornList.Add(AdornType.kWingL, wing.GetComponent<JalralinRenderBillboard>());
						p = backPt[0];
					}
					else {
						_adornList.Add(AdornType.kWingR, wing.GetComponent<JalralinRenderBillboard>());
						p = backPt[1];
					}
					wing.transform.parent = p;
					wing.transform.localEulerAngles = Vector3.zero;
					wing.transform.localPosition = Vector3.zero;
					wing.transform.localScale = Vector3.one;
					
					wing.gameObject.layer = skinRenderer.gameObject.layer;
					wing.SetActive(isRendering);
				}				
			});
	}
	
	public void Free_Adorn_Wing()
	{
		Free_Adorn(AdornType.kWingL);
		Free_Adorn(AdornType.kWingR);		
	}
	
	public void Add_Adorn_Kind()
	{
		if (_adornList == null) {
			_adornList = new Dictionary<AdornType, JalralinRenderBillboard>();
		}
		// Unlike wings, an existing cap adornment is destroyed and reloaded on each call.
		Free_Adorn(AdornType.kKind);
		
		adrnAssetTimer++;
		JalralinResLoaderManager.LoadAssetBundle("public/adorn", "pt-kind", true, false, typeof(GameObject), delegate(Object asset) 
			{
				GameObject kind = (GameObject)Instantiate(asset);
				// Parented to capPt with an identity local transform so it follows that point.
				kind.transform.parent = capPt;
				kind.transform.localEulerAngles = Vector3.zero;
				kind.transform.localPosition = Vector3.zero;
				kind.transform.localScale = Vector3.one;
				
				kind.gameObject.layer = skinRenderer.gameObject.layer;
				kind.SetActive(isRendering);
				_adornList.Add(AdornType.kKind, kind.GetComponent<JalralinRenderBillboard>());
			});
	}
	
	public void Free_Adorn_Kind()
	{
		Free_Adorn(AdornType.kKind);
	}
	
	/// <summary>
	/// A null list or an absent type is ignored; otherwise the entry is removed and its whole
	/// GameObject destroyed.
	/// </summary>
	public void Free_Adorn(AdornType type)
	{
		JalralinRenderBillboard tmp = null;
		if (_adornList == null) {
			return;
		}
		if (_adornList.TryGetValue(type, out tmp)) {
			_adornList.Remove(type);
			Destroy(tmp.gameObject);
		}
	}
	
	public void ResetAnimCtrl(RuntimeAnimatorController ctrl)
	{
		animator.runtimeAnimatorController = ctrl;	
	}
	
	public void ResetWAnimCtrl(RuntimeAnimatorController ctrl)
	{
		if (animatorW != null) {
			animatorW.runtimeAnimatorController = ctrl;
		}
	}

	public void SetWAnimFlag(int flag)
	{
		if (animatorW != null) {
			animatorW.SetInteger("kind", flag);
		}
	}
	
	/// <summary>
	/// Restores normal animation speed, brings a thrown weapon back if it is still in flight, and
	/// drops the hit material so the next battle builds a new one.
	/// </summary>
	public void OnCompBattle()
	{
		animator.speed = 1.0f;
		if (throwWp != null  && throwWp.isRunning)
		{
			throwWp.ComWpToOrg();
		}
		FreeBattleMaterial();
	}
	
	/// <summary>
	/// When isZeroTrans is set, the model snaps to the parent's origin. The throw weapon always
	/// returns to wpPt, and its DOTween and iTween motions are halted.
	/// </summary>
	public void ResetTransParent(Transform parent, bool isZeroTrans)
	{
		transform.parent = parent;
		if (isZeroTrans) {
			transform.localPosition = Vector3.zero;
			transform.localEulerAngles = Vector3.zero;
			transform.localScale = Vector3.one;
		}	
		
		if (throwWp != null) {
			throwWp.transform.parent = wpPt;
			throwWp.transform.localPosition = Vector3.zero;
			throwWp.transform.localEulerAngles = Vector3.zero;
			throwWp.transform.localScale = Vector3.one;
			
			throwWp.transform.DOPause();
			iTween.Stop(throwWp.gameObject);
		}
	}
	
	/// <summary>
	/// Mirrors by negating ToModelObj's x scale. The flip is relative: two calls with a side
	/// different from fbxOrgOnLeft cancel each other out.
	/// </summary>
	public void SetIsOnLeft(bool isLeft)
	{
		if (isLeft != this.fbxOrgOnLeft) {//left left right right  //左边如果一致就不反转
			Vector3 s = ToModelObj.transform.localScale;
			s.x *= -1.0f;			
			ToModelObj.transform.localScale = s;
		}
	}
	
	/// <summary>
	/// Moves the body, shadow, every adorn renderer, tracked effect renderers and both weapon
	/// models onto one layer.
	/// </summary>
	public void SetDisLayer(int layer)
	{		
		skinRenderer.gameObject.layer = layer;
		if (shadowObj != null) {
			shadowObj.layer = layer;
		}
		if (_adornList != null) {
			foreach (KeyValuePair<JalralinCharacotrModel.AdornType, JalralinRenderBillboard> var in _adornList) {
				JalralinRenderBillboard tmp = var.Value;
				for (int i = 0; i < tmp._rendersObj.Count; ++i) {
					tmp._rendersObj[i].layer = layer;
				}
			}
		}
		
		foreach (GameObject child in childRender) {
			child.layer = layer;
		}
		if (wpModel != null) {
			wpModel.skinRenderer.gameObject.layer = layer;
		}
		if (leftWpModel != null) {
			leftWpModel.skinRenderer.gameObject.layer = layer;
		}
	}
	
	
	/// <summary>
	/// Clears earlier effects first. For lv 2 or more on a cateName starting with c or d, it loads
	/// weapon effects and the lv3 material, adding pt-lv4 at lv 4 and pt-lv5 above that; lv -1
	/// loads the lv99 look. Any other lv leaves the model with no effects. Example: lv 5 uses key
	/// "public/" + cateName and loads pt-lv5.
	/// </summary>
	public void LoadParticleByLv(int lv, bool loadParticle = true)
	{
		childRender.Clear();
		
		foreach(GameObject itr in partArr)
		{
			Destroy(itr);		
		}
		partArr.Clear();
		
		if (lv >= 2 && (cateName.StartsWith("c")|| cateName.StartsWith("d"))) {
			if (loadParticle) {
				string key = "public/" + cateName; 
				if (lv != 1) {
					LoadWpEffect(lv, key);
				}
					if (lv >= 2) {
						SetMainMaterialByName(key, "pj/lv3");
					}
					if (lv >= 4) 
					{
						// Loaded asynchronously; the part also goes into _ptEffectModel, so the
						// next LoadWpEffect destroys it.
						JalralinResLoaderManager.LoadAssetBundle("public/other", (lv == 4 ? "pt-lv4" : "pt-lv5"), false, false, typeof(GameObject), delegate(Object asset) 
						{
							GameObject part = (GameObject)Instantiate((GameObject)asset);
							partArr.Add(part);
							part.transform.parent = transform;
							part.transform.localPosition = Vector3.zero;
							part.transform.localEulerAngles = Vector3.zero;
							part.transform.localScale = Vector3.one;
							_ptEffectModel.Add(part);
							LoadPartRender(part);
						} );
					}
			}
			// Returning here skips the lv -1 branch. With loadParticle false nothing is loaded,
			// but the old effects are already gone.
			return;	
		}
		else if (lv == -1) {
			string key = "public/" + cateName; 
			LoadWpEffect(lv, key);
			SetMainMaterialByName(key, "pj/lv99");
		}
	}
	
	/// <summary>
	/// Needs the bundle for key to be cached already. It copies the cached material, moves the
	/// current body texture onto the copy, empties the old material's texture and makes the copy
	/// normalMaterial; weapon renderers keep their own material.
	/// </summary>
	private void SetMainMaterialByName(string key, string keyName)
	{
		Material newMat = (Material)JalralinResLoaderManager.Shared().GetCacheAsset(key, keyName, typeof(Material));		
		Material mat = (Material)Instantiate(newMat);
		Texture txt = normalMaterial.mainTexture;
		mat.SetTexture("_MainTex", txt);
		normalMaterial.mainTexture = null;
		normalMaterial = mat;
		UpdateSkinMaterial(mat);
	}
	
	/// <summary>
	/// On each weapon point that is set, earlier objects in the matching list are destroyed, then
	/// pj/lv2 spawns at wpPt and pj/lv2_r at wpPt2. Clearing childRender first means only renderers
	/// of effects spawned after this call are tracked.
	/// </summary>
	public void LoadWpEffect(int lv, string key)
	{
		childRender.Clear();
		if (wpPt != null) {
			if (_ptEffectModel == null) {
				_ptEffectModel = new List<GameObject>();
			}
			else if (_ptEffectModel.Count > 0) {
				foreach(GameObject itr in _ptEffectModel)
				{
					Destroy(itr);		
				}
				_ptEffectModel.Clear();
			}
			_ptEffectModel.Add(LoadAssetModel(key, "pj/lv2", wpPt));
		}
		
		if (wpPt2 != null) {
			if (_pt2EffectModel == null) {
				_pt2EffectModel = new List<GameObject>();
			}
			else if (_pt2EffectModel.Count > 0) {
				foreach(GameObject itr in _pt2EffectModel)
				{
					Destroy(itr);		
				}
				_pt2EffectModel.Clear();
			}
			_pt2EffectModel.Add(LoadAssetModel(key, "pj/lv2_r", wpPt2));
		}
	}
	
	/// <summary>
	/// Spawns a cached asset under parent at zero offset, records it in partArr and registers its
	/// renderers on the body's layer.
	/// </summary>
	private GameObject LoadAssetModel(string key, string assetName, Transform parent)
	{
		GameObject tmpAsset = (GameObject)JalralinResLoaderManager.Shared().GetCacheAsset(key, assetName, typeof(GameObject));
		GameObject part = (GameObject)Instantiate(tmpAsset);
		partArr.Add(part);
		part.transform.parent = parent;
		part.transform.localPosition = Vector3.zero;
		part.transform.localEulerAngles = Vector3.zero;
		part.transform.localScale = Vector3.one;
		LoadPartRender(part);
		return part;
	}
	
	/// <summary>
	/// Applies the lv -1 look, passing the hero-effect quality setting as loadParticle.
	/// </summary>
	public void GenNormalIsGolden()
	{
		LoadParticleByLv(-1, TEInstanceFunc.Instance()._gameQuality.isDisplayHeroEffect);
	}
	
	/// <summary>
	/// One material is shared by the body and both weapon renderers through sharedMaterial, so no
	/// per-renderer copy is made.
	/// </summary>
	public void SetMaterial(Material newMat)
	{
		skinRenderer.sharedMaterial = newMat;
		if (wpModel != null) {
			wpModel.skinRenderer.sharedMaterial = newMat;	
		}
		if (leftWpModel != null) {
			leftWpModel.skinRenderer.sharedMaterial = newMat;
		}
	}
	
	/// <summary>
	/// Returns false without touching weapons or materials when the base load fails. Reading
	/// skinRenderer.material gives this renderer its own instance, which becomes normalMaterial and
	/// supplies the burn texture.
	/// </summary>
	public override bool loadSkinByLv(int lv)
	{
		bool ret = base.loadSkinByLv(lv);
		if(!ret) return false;
		if (wpModel != null) {
			wpModel.loadSkinByLv(lv);		
		}
		if (leftWpModel != null) {
			leftWpModel.loadSkinByLv(lv);
		}
		normalMaterial = skinRenderer.material;
		if (burnMaterial == null) {
			burnMaterial = new Material(ShaderUtils.FindShader("Shader Forge/IfDiffuse"));
		}
		burnMaterial.SetTexture("_MainTex", normalMaterial.mainTexture);
		return true;
	}
	
	/// <summary>
	/// Same as loadSkinByLv, and also points the hit material at the new body texture.
	/// </summary>
	public override bool loadExSkin()
	{
		bool ret = base.loadExSkin();
		if(!ret) return false;
		
		if (wpModel != null) {
			wpModel.loadExSkin();		
		}
		if (leftWpModel != null) {
			leftWpModel.loadExSkin();
		}
		normalMaterial = skinRenderer.material;
		if (hitMaterial == null) {
			hitMaterial = new Material(ShaderUtils.FindShader("Jalralin/DiffuesGlow"));				
		}
		hitMaterial.SetTexture("_MainTex", normalMaterial.mainTexture);
		if (burnMaterial == null) {
			burnMaterial = new Material(ShaderUtils.FindShader("Shader Forge/IfDiffuse"));
		}
		burnMaterial.SetTexture("_MainTex", normalMaterial.mainTexture);
		return true;
	}
	
	/// <summary>
	/// Unknown states and the blue, red and invisible states leave the material as it is; with no
	/// skinRenderer, every state is ignored.
	/// </summary>
	public void SetHeroShaderSate(int state)
	{
		if (skinRenderer == null) {
			return;
		}
		switch(state)
		{
		case (int)PROTO_ENUM.Public.eHeroShader.ENUM_Hblack_state:
			NormalShader();
			break;
		case (int)PROTO_ENUM.Public.eHeroShader.ENUM_Hbule_state:
		case (int)PROTO_ENUM.Public.eHeroShader.ENUM_Hred_state:
			break;
		case (int)PROTO_ENUM.Public.eHeroShader.ENUM_Hhit_state:
			ShowHitShader();
			break;
		case (int)PROTO_ENUM.Public.eHeroShader.ENUM_Hinvisible_state:
			break;
		case (int)PROTO_ENUM.Public.eHeroShader.ENUM_Hpoison_state:
			PoisonShader();
			break;
		case (int)PROTO_ENUM.Public.eHeroShader.ENUM_Hburn_state:
			BurnShader();
			break;
		}
	}
	
	/// <summary>
	/// isRendering is stored first, so a shadow or adornment that finishes loading later comes up
	/// in the same state.
	/// </summary>
	public override void SetRenderEnabled (bool swichOn)
	{
		isRendering = swichOn;
		
		if (wpModel != null) {
			wpModel.SetRenderEnabled(swichOn);
		}
		if (leftWpModel != null) {
			leftWpModel.SetRenderEnabled(swichOn);
		}
		if (shadowObj != null) {
			shadowObj.SetActive(swichOn);
		}
		if (_adornList != null) {
			foreach (KeyValuePair<AdornType, JalralinRenderBillboard> var in _adornList) {
				var.Value.gameObject.SetActive(swichOn);
			}
		}
		foreach (GameObject child in childRender) {
			child.SetActive(swichOn);
		}
		base.SetRenderEnabled (swichOn);
	}
	
	/// <summary>
	/// Nothing happens when no listener is registered.
	/// </summary>
	protected void animDelegate(int f)
	{
		if (animDelArr.Count > 0) {
			animDelArr[animDelArr.Count - 1](f);
		}
	}
	
	/// <summary>
	/// Expects "flag_delay"; e.g. "3_0.5" calls animDelegate(3) after 0.5 seconds. Strings without
	/// exactly one underscore are ignored, while non-numeric parts make Parse throw.
	/// </summary>
	protected void DelayAnimDelegate(string s)
	{
		string[] ret = s.Split('_');
		if (ret.Length != 2) {
			return;
		}
		int flag = int.Parse(ret[0]);
		DOVirtual.DelayedCall(float.Parse(ret[1]), delegate(){animDelegate(flag);});
	}

	protected void animDelegate(float f)
	{
		Debug.Log("animDelegate Float");
	}
	
	private void UpdateSkinMaterial(Material newMat)
	{
		skinRenderer.sharedMaterial = newMat;
	}
	
	/// <summary>
	/// Mesh, legacy particle and NcEffectBehaviour objects go onto the body's layer and into
	/// childRender; an object carrying several of these types is added once per type.
	/// </summary>
	private void LoadPartRender(GameObject initAsset)
	{
		int layer = skinRenderer.gameObject.layer;
		MeshRenderer[] meshArr = initAsset.GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer meshRender in meshArr) {
			meshRender.gameObject.layer = layer;
			childRender.Add(meshRender.gameObject);
		}
		ParticleRenderer[] particleArr = initAsset.GetComponentsInChildren<ParticleRenderer>();
		foreach (ParticleRenderer particleRender in particleArr) {
			particleRender.gameObject.layer = layer;
			childRender.Add(particleRender.gameObject);
		}
		
		NcEffectBehaviour[] ncArr = initAsset.GetComponentsInChildren<NcEffectBehaviour>();
		foreach (NcEffectBehaviour ncRender in ncArr) {
			ncRender.gameObject.layer = layer;
			childRender.Add (ncRender.gameObject);
		}
	}

	/// <summary>
	/// Only the hit material is released; the burn material and normalMaterial are kept.
	/// </summary>
	private void FreeBattleMaterial()
	{
		if (hitMaterial != null) {
			hitMaterial.SetTexture("_MainTex", null);
			hitMaterial = null;
		}
	}
	/// <summary>
	/// Starts a flash of about 0.43 s: the glow now, HitShader1 at 0.1 s, HitShader2 0.17 s later,
	/// and HitShader3 0.16 s after that, which restores mainMaterial. Pending steps are cancelled
	/// first, so a new hit restarts the chain.
	/// </summary>
	protected void ShowHitShader()
	{
		
		if (hitMaterial == null) {
			hitMaterial = new Material(ShaderUtils.FindShader("Jalralin/DiffuesGlow"));
			hitMaterial.SetTexture("_MainTex", normalMaterial.mainTexture);
		}
		// If a flash is already showing, saving the current material would make HitShader3 restore
		// the glow, so normalMaterial is saved instead.
		if (skinRenderer.sharedMaterial != hitMaterial) {
			mainMaterial = skinRenderer.sharedMaterial;
		}
		else {
			mainMaterial = normalMaterial;
		}
		
		SetMaterial(hitMaterial);
		
		hitMaterial.SetFloat("_Power", 3.5f);
		hitMaterial.SetFloat("_Value", 0);
		hitMaterial.SetFloat("_Multiply", 1.5f);
		hitMaterial.SetColor("_Tint", new Color(1, 0.54f, 0.18f));
		
		
		CancelInvoke("HitShader1");
		CancelInvoke("HitShader2");
		CancelInvoke("HitShader3");
		Invoke("HitShader1", 0.1f);
	}
	
	private void HitShader1()
	{
		// Once FreeBattleMaterial has dropped the hit material, each step does nothing and the
		// chain stops.
		if (hitMaterial != null) {
			hitMaterial.SetFloat("_Power", 1.2f);
			hitMaterial.SetFloat("_Value", 2);	
			Invoke("HitShader2", 0.17f);
		}
	}
	
	private void HitShader2()
	{
		if (hitMaterial != null) {
			hitMaterial.SetFloat("_Power", 3.5f);
			hitMaterial.SetFloat("_Value", 1.5f);
			Invoke("HitShader3", 0.16f);	
		}
		
	}
	
	private void HitShader3()
	{
		if (hitMaterial != null) {
			hitMaterial.SetFloat("_Power", 3.5f);
			hitMaterial.SetFloat("_Value", 0);
			SetMaterial(mainMaterial);
		}
	}
	
	public void ClearHitShaderEvent()
	{
		CancelInvoke("HitShader1");
		CancelInvoke("HitShader2");
		CancelInvoke("HitShader3");
	}
	
	/// <summary>
	/// Same glow material as hits, but held with a blue tint and no timer until another state
	/// replaces it.
	/// </summary>
	protected void SelectShader()
	{
		if (hitMaterial == null) {
			hitMaterial = new Material(ShaderUtils.FindShader("Jalralin/DiffuesGlow"));	
			hitMaterial.SetTexture("_MainTex", normalMaterial.mainTexture);
		}
		skinRenderer.sharedMaterial = hitMaterial;
		if (wpModel != null) {
			wpModel.skinRenderer.sharedMaterial = hitMaterial;		
		}
		if (leftWpModel != null) {
			leftWpModel.skinRenderer.sharedMaterial = hitMaterial;
		}
		
		hitMaterial.SetFloat("_Power", 2.5f);
		hitMaterial.SetFloat("_Value", 3);
		hitMaterial.SetFloat("_Multiply", 4);
		hitMaterial.SetColor("_Tint", new Color(0.23f, 0.8f, 1));
		
	}
	
	protected void NormalShader()
	{
		skinRenderer.sharedMaterial = normalMaterial;
		if (wpModel != null) {
			wpModel.skinRenderer.sharedMaterial = normalMaterial;
		}
		if (leftWpModel != null) {
			leftWpModel.skinRenderer.sharedMaterial = normalMaterial;
		}
	}
	
	/// <summary>
	/// Green glow on the body and weapons that stays until another state is set.
	/// </summary>
	protected void PoisonShader()
	{
		if (hitMaterial == null) {
			hitMaterial = new Material(ShaderUtils.FindShader("Jalralin/DiffuesGlow"));
			hitMaterial.SetTexture("_MainTex", normalMaterial.mainTexture);
		}
		skinRenderer.sharedMaterial = hitMaterial;
		if (wpModel != null) {
			wpModel.skinRenderer.sharedMaterial = hitMaterial;		
		}
		if (leftWpModel != null) {
			leftWpModel.skinRenderer.sharedMaterial = hitMaterial;
		}
		
		hitMaterial.SetFloat("_Power", 1.5f);
		hitMaterial.SetFloat("_Value", 3.5f);
		hitMaterial.SetFloat("_Multiply", 3);
		hitMaterial.SetColor("_Tint", new Color(0f, 0.7137255f, 0.09411765f));
	}
	
	/// <summary>
	/// _value is reset to 1 so every burn starts from the same end, however an earlier run stopped.
	/// </summary>
	protected void BurnShader()
	{		
		_value = 1f;
		skinRenderer.sharedMaterial = burnMaterial;
		if (wpModel != null) {
			wpModel.skinRenderer.sharedMaterial = burnMaterial;
		}
		if (leftWpModel != null) {
			leftWpModel.skinRenderer.sharedMaterial = burnMaterial;
		}
		
		if (TESceneMagBase.GetManager() != null) {
			burnMaterial.SetTexture("_Texture", TESceneMagBase.GetManager().heroBrunTex);
		}
		else {
			burnMaterial.SetTexture("_Texture", null);
		}
		burnMaterial.SetFloat("_AlphaClamp", 1);
		
		// DoVirtualFloat gets start _value, end 0, 1f, BurnUpdate and a linear ease; BurnUpdate
		// writes each value to _AlphaClamp.
		TEPublicFunc.DoVirtualFloat(_value, _value == 1f ? 0f : 1f, 1f, BurnUpdate, Ease.Linear).OnComplete(BurnComplete);
	}
	
	private void BurnUpdate(float s)
	{
		burnMaterial.SetFloat("_AlphaClamp", s);
	}
	
	private void BurnComplete()
	{
		// Trace: the first completion flips _value to 0 and starts a run from 0 to 1. The second
		// flips it back to 1 and sets the black state, which restores normalMaterial.
		_value = _value == 1f ? 0f : 1f;
		if (_value >= 1f) {
			SetHeroShaderSate((int)PROTO_ENUM.Public.eHeroShader.ENUM_Hblack_state);
		}
		else {
			TEPublicFunc.DoVirtualFloat(_value, _value == 1f ? 0f : 1f, 1f, BurnUpdate, Ease.Linear).OnComplete(BurnComplete);
		}
	}
}

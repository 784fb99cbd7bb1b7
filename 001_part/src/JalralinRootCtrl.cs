/*
 * Base battle controller. Init counts the player's roles and starts loading the public audio and
 * particle asset bundles. Their callbacks fill publicSounds and the JalralinEffectCtrl pool and
 * record bundle names, which OnDestroy frees. It also supplies seeded random numbers and wraps
 * Unity's global time scale.
 */
using UnityEngine;
using System.Collections.Generic;
using Thinksquirrel.Utilities;
using System;

public class JalralinRootCtrl : MonoBehaviour {

    //AI驱动器
    public JalralinAICtrl aiCtrl = null;
	public CameraShake shakeCtrl= null;
	public MapNav mapCtrl = null; //地图不同，表现也会有差别

    protected BattleType _battleType; //战斗类型，为AI设置不同参数
	public BattleCameraCtrl btMainCamera;
	public Transform leftRootTrans;
	public Transform rightRootTrans;
	public Transform BattleRootTrans;

	//随机数局部变量
	protected int _rdIdx;
	protected int _turnRandom;
	/// <summary>
	/// Preset time-scale values for normal speed and the two faster speeds.
	/// </summary>
	public static float normalTimeScale = 1.1f;
	public static float speedOneTimeScale = 1.5f;
	public static float speedTwoTimeScale = 2.5f;
	
	float loadStartTime ;
	//游戏逻辑部分
	public static float timeScale {
		get {
			return Time.timeScale;		
		}
		set
		{
			Time.timeScale = value;
			JalralinDeBuger.Log("curTimeScale = " + Time.timeScale);
		}
	}

	protected virtual void Awake()
	{
		// The seed base comes from the director's timestamp, and every random call offsets it by
		// the counter.
		_turnRandom = JalralinDirector.TimeStamp;
	}

	protected virtual void Start()
	{
	}

	protected virtual void OnDestroy()
	{
		publicSounds.Clear();
		foreach (var name in assetBundleNames)
		{
			JalralinResLoaderManager.Shared().FreeAssetBundle(name);		
		}
        JalralinResLoaderManager.Shared().FreeAll();
    }

    protected virtual void OnLoadSceneFinish()
    {
		JalralinDeBuger.Log("战斗加载耗时 " + (Time.realtimeSinceStartup - loadStartTime) * 1000 + " ms");
    }
	public bool closeBattleSwitch = false;//自己测试通过	
	public List<int> _teamPlayersId;
	public BtState state;
	protected BtType btType;
	protected int unitsLayer = 29; //召唤角色图层

	protected int clikMagicLayer = 24;	//主动技能指定图层	
	[HideInInspector]
	public bool debugState = false;
	public virtual void Init(List<RoleInitNode> d, int sceneId, BtType type)
	{
        loadStartTime = Time.realtimeSinceStartup;
		// Only roles with campeIdx 0 are counted as the player's own.
		int mineNums = 0;
		foreach (RoleInitNode item in d)
		{
			if (item.campeIdx == 0)
				++mineNums;		
		}
		LoadBattlePublicConfigAsset(mineNums);

	}
	protected GameObject advTipsTile = null;
	protected List<string> assetBundleNames = new List<string>();
	protected Dictionary<string, AudioClip> publicSounds = new Dictionary<string, AudioClip>();
	

	protected void LoadBattlePublicConfigAsset(int selfRoleCount) {
		string audioAssetFileName = "battle/pub";
		// The bundle name is recorded only once its load callback has run.
		JalralinResLoaderManager.LoadAssetBundle(audioAssetFileName, string.Empty, true, false, typeof(TextAsset), delegate (UnityEngine.Object asset) {
	
			LoadPublicAssetBy(audioAssetFileName, selfRoleCount);
			assetBundleNames.Add(audioAssetFileName);
		});
		
		LoadParticleAsset();
	}

	protected void LoadParticleAsset() {
		string assetFileName = "battle/pubPart";
		JalralinResLoaderManager.LoadAssetBundle(assetFileName, string.Empty, true, false, typeof(UnityEngine.Object), delegate (UnityEngine.Object asset) {
			List<UnityEngine.Object> assets = JalralinResLoaderManager.Shared().GetCacheAssets(assetFileName, "pb-", typeof(GameObject));
			foreach (UnityEngine.Object obj in assets) {
				// Asset names look like "pb-key", and the part after the first dash becomes the
				// pool key. Example: "pb-fire" registers "fire". A repeated key throws in
				// PushPartclePrefab.
				string[] str = obj.name.Split(new char[] { '-' });
				JalralinEffectCtrl.shared.PushPartclePrefab(str[1], obj as GameObject);
			}
			assetBundleNames.Add(assetFileName);
		});
	}

	protected void LoadPublicAssetBy(string assetFileName, int selfRoleCount) {
		List<UnityEngine.Object> assets = JalralinResLoaderManager.Shared().GetCacheAssets(assetFileName, "ad-", typeof(AudioClip));
		for (int i=0; i<assets.Count; i++) {

			AudioClip clip = (AudioClip)assets[i];
			string[] str = clip.name.Split(new char[] { '-' });
			// Clips named "ad-name" are stored under "name", and Dictionary.Add throws on a
			// duplicate.
			this.publicSounds.Add(str[1], clip);
			
		}
	}
	
	


	public float RandomOne()
	{
		// Reseeds before every draw with base plus counter, so the same start timestamp and the
		// same number of calls give the same sequence.
		UnityEngine.Random.seed = _turnRandom + _rdIdx;
		_rdIdx++;
		return UnityEngine.Random.Range(0f, 1f);
	}

	public float RandomTo(float a, float b)
	{
		UnityEngine.Random.seed = _turnRandom + _rdIdx;
		_rdIdx++;
		return UnityEngine.Random.Range(a, b);
	}

	/// <summary>
	/// The integer overload of Random.Range excludes b. Example: RandomTo(0, 3) yields 0, 1 or 2.
	/// </summary>
	public int RandomTo(int a, int b)
	{
		UnityEngine.Random.seed = _turnRandom + _rdIdx;
		_rdIdx++;
		return UnityEngine.Random.Range(a, b);
	}


	/// <summary>
	/// The indexer throws KeyNotFoundException for a name that has not been loaded.
	/// </summary>
	public AudioClip GetPublicSound(string fileName) {
		return this.publicSounds[fileName];
	}

	public enum BattleType {
		kOffLine = 0,
		kJJCPk = 1,
		kTeamFB,
        kWorldBoss,
        kUnionJJCPK
	}

    
}

/*
 * Plays and tracks all game audio through a lazily created singleton on a "MusicManager"
 * GameObject. Every static entry point calls Spawn when no instance exists. Music and effect
 * percentages (0–100) and two mute flags are kept on the instance and mirrored in PlayerPrefs.
 * Each playing volume is the percentage times 0.01 times one of the fixed base scales. Background
 * and fight music are found again by a clip-name prefix equal to the TEAudioType name. A separate
 * looping "Soup" source under the main city is reached through getMainCitySoupMusic's callback,
 * and its volume and mute follow the effect settings.
 */
using UnityEngine;

using System;
using NativeDb;
public class TEMusicManger : MonoBehaviour 
{
	private static TEMusicManger mInst;
	/// <summary>
	/// The two percentages are stored in PlayerPrefs as decimal strings. The two mute flags are
	/// stored as "0" or "1" under keys with the same names.
	/// </summary>
	public int BGMusicP;
	public int EffectP;
	public bool MuteMusic;
	public bool MuteEffect;
	
	/// <summary>
	/// Base scales that each percentage multiplies: music 0.5, soup 0.7, other effects 1.0.
	/// </summary>
	private static readonly float _MusicVolume = 0.5f;
	private static readonly float _SoupVolume= 0.7f;
	private static readonly float _EffectVolume = 1.0f;
	
	public float MusicVolume
	{
		get {
			return _MusicVolume;
		}
	}
	
	public float SoupVolume
	{
		get {
			return _SoupVolume;
		}
	}
	
	public float EffectVolume
	{
		get {
			return _EffectVolume;
		}
	}
	
	/// <summary>
	/// Cached after the first successful load, so later requests reuse one soup source.
	/// </summary>
	private AudioSource _soupSource = null;
	
	void Awake ()
	{
	}
	
	private string GetSystemFileValue(string key)
	{
		return PlayerPrefs.GetString(key);
	}
	
	private bool SaveSystemFile(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
		return false;
	}
	
	private void saveDataToFile()
	{
		PlayerPrefs.Save();
	}
	private static void Spawn()
	{
		// On the first run, writes the marker key and the defaults (both percentages "80", both
		// mute flags "0") and saves them, so the reads below find stored values.
		if(!PlayerPrefs.HasKey("MusicSysCfg"))
		{
			PlayerPrefs.SetInt("MusicSysCfg", 1);
			PlayerPrefs.SetString("BGMusicP", "80");
			PlayerPrefs.SetString("EffectP", "80");
			PlayerPrefs.SetString("MuteMusic", "0");
			PlayerPrefs.SetString("MuteEffect", "0");
			PlayerPrefs.Save();
		}
		
		GameObject go= new GameObject();
		
		go.name = "MusicManager";
		
		mInst = go.AddComponent<TEMusicManger>();
		
		int bgmusic = 80;
		// int.Parse throws if a stored value is not a whole number.
		string valueTmp = mInst.GetSystemFileValue("BGMusicP");
		if(valueTmp == null)
			mInst.SaveSystemFile("BGMusicP", string.Empty+bgmusic);
		else bgmusic=int.Parse(valueTmp);
		//-------------------------
		int effectV = 80;
		string valueTmp2 = mInst.GetSystemFileValue("EffectP");
		if(valueTmp2 == null)
			mInst.SaveSystemFile("EffectP", string.Empty+effectV);
		else effectV=int.Parse(valueTmp2);
		//---------------------
		int muteMusic = 0;
		string valueTmp3 = mInst.GetSystemFileValue("MuteMusic");
		if(valueTmp3 == null)
			mInst.SaveSystemFile("MuteMusic", string.Empty+muteMusic);
		else muteMusic=int.Parse(valueTmp3);
		//-----------------------
		int muteEffect = 0;
		string valueTmp4 = mInst.GetSystemFileValue("MuteEffect");
		if(valueTmp4 == null)
			mInst.SaveSystemFile("MuteEffect", string.Empty+muteEffect);
		else muteEffect=int.Parse(valueTmp4);
		//--------------------
		mInst.saveDataToFile();
		
		mInst.BGMusicP = bgmusic;
		mInst.EffectP = effectV;
		mInst.MuteMusic = muteMusic==0? false : true;
		mInst.MuteEffect = muteEffect==0? false : true;
		
		// Routes the button sound hooks of the UI classes through UITruesBtnSoundDelegate.
		UIButton.TruesBtnSoundCalled = UITruesBtnSoundDelegate;
		UIButtonMessage.TruesBtnSoundCalled = UITruesBtnSoundDelegate;
		UIEventTrigger.TruesBtnSoundCalled = UITruesBtnSoundDelegate;
		UIEventListener.TruesBtnSoundCalled = UITruesBtnSoundDelegate;
	}
	
	private static void UITruesBtnSoundDelegate(int soundID)
    {
		// ID 1 plays the button click, ID 2 plays the window-control sound, and every other ID
		// plays nothing.
		if(soundID == 1)
		{
			addMusicEffect(TEAudioType.Function, "base_btn", false);
		}
		if(soundID == 2)
		{
			addMusicEffect(TEAudioType.Function, "base_winControl", false);
		}
		if(soundID == 3)
		{
		}
    }
	
	public AudioSource GetAudioSourceByName(string name)
	{
		AudioSource[] sources = transform.GetComponents<AudioSource>();
		foreach (var source in sources) 
		{
			// Returns the first source whose clip name matches exactly.
			if(source.clip && source.clip.name.Equals(name)) 
			{
				return source;
			}
		}
		return null;
	}
	
	public AudioSource GetAudioSourceBySubName(string subName)
	{
		if(subName == null || (subName != null && subName.Length==0))
			return null;
		AudioSource[] sources = transform.GetComponents<AudioSource>();
		foreach (var source in sources) {
			if(source.clip == null)
				continue;
			string soundTypeName = source.clip.name;
			// Prefix match on the clip name. A prefix of "BGMusic" matches a clip loaded by
			// addMusicEffect(BGMusic, "Normal_bt"), because that clip is named
			// "BGMusic_Normal_bt". Only the first match is returned.
			if(source.clip && soundTypeName.Length >= subName.Length 
				&& soundTypeName.Substring(0, subName.Length) == subName)
				return source;
		}
		return null;
	}
	
	
	public static void SetMusicVolume(int volume)
	{
		if(mInst == null){
			Spawn();
		}
		mInst.BGMusicP = volume;
		AudioSource source = mInst.GetAudioSourceBySubName(Convert.ToString(TEAudioType.BGMusic));
		// Only a playing music source is adjusted. At 80 percent its volume becomes 80 * 0.01 *
		// 0.5 = 0.4.
		if(source && source.isPlaying)
		{
			source.volume = volume*0.01f*_MusicVolume;
		}
	}
	
	public static void SetEffectVolume(int volume)
	{
		if(mInst == null)
			Spawn();
		mInst.EffectP = volume;
		// Only the soup source is adjusted here, and getMainCitySoupMusic may load it on the first
		// call. At 80 percent its volume becomes 0.56.
		mInst.getMainCitySoupMusic(delegate(UnityEngine.Object obj) {
			AudioSource source = obj as AudioSource;
			if(source && source.isPlaying)
			{
				source.volume = volume*0.01f*_SoupVolume;
			}
		});
	}
	
	public static void saveMusicParameter()
	{
		if(mInst == null)
			Spawn();
		mInst.SaveSystemFile("BGMusicP", string.Empty+mInst.BGMusicP);
		mInst.SaveSystemFile("EffectP", string.Empty+mInst.EffectP);
		mInst.SaveSystemFile("MuteMusic", string.Empty+(mInst.MuteMusic? 1 : 0));
		mInst.SaveSystemFile("MuteEffect", string.Empty+(mInst.MuteEffect? 1 : 0));
		
		mInst.saveDataToFile();
	}
	
	public static TEMusicManger Instance()
	{
		if(mInst == null)
			Spawn();
		return mInst;
	}
	
	public static void MuteMusicAction(bool isMute)
	{
		if(mInst == null)
			Spawn();
		
		// A repeated request with the same state does nothing. Unmuting restarts "Normal", which
		// addBGMusic turns into a time-of-day variant. Muting stops the first source whose clip
		// starts with "BGMusic".
		if(isMute == mInst.MuteMusic)
			return;
		mInst.MuteMusic = isMute;
		if(!isMute)
			mInst.addBGMusic("Normal", true);
		else
			StopMusicEffectWithSubName(Convert.ToString(TEAudioType.BGMusic));
	}
	
	public static int ControlMusicVolume(int addVolume)
	{
		if(mInst == null)
			Spawn();
		mInst.BGMusicP += addVolume;
		// Clamps to 0–100 before applying, so 100 plus 1 stays 100 and 0 minus 1 stays 0.
		if(mInst.BGMusicP > 100)
			mInst.BGMusicP = 100;
		if(mInst.BGMusicP < 0)
			mInst.BGMusicP = 0;
		
		SetMusicVolume(mInst.BGMusicP);
		return mInst.BGMusicP;
	}
	
	public static void MuteEffectAction(bool isMute)
	{
		if(mInst == null)
			Spawn();
		
		if(isMute == mInst.MuteEffect)
			return;
		mInst.MuteEffect = isMute;
		// Only the soup source is started or stopped here. Other effects check MuteEffect when
		// they are played.
		mInst.getMainCitySoupMusic(delegate(UnityEngine.Object obj) {
			AudioSource source = obj as AudioSource;
			if(source != null)
			{
				if(isMute)
				{
					if(source.isPlaying)
					{
						source.Stop();
					}
				}else{
					if(!source.isPlaying)
						source.Play();
				}
			}
		});
	}
	
	public static int ControlEffectVolume(int addVolume)
	{
		if(mInst == null)
			Spawn();
		mInst.EffectP += addVolume;
		if(mInst.EffectP > 100)
			mInst.EffectP = 100;
		if(mInst.EffectP < 0)
			mInst.EffectP = 0;
		
		SetEffectVolume(mInst.EffectP);
		return mInst.EffectP;
	}
	public void getMainCitySoupMusic(TEInstanceFunc.PublicObjDelegate back)
	{
		// If the main city object is absent, the callback gets null and nothing is cached, so the
		// next call looks for it again.
		if(_soupSource == null)
		{
			Transform maincity = TESceneMagBase.managerGameObject.transform.Find("otherCompent/maincity");
			if(maincity == null)
			{
				back(null);
				return;
			}
			// Instantiates the soup prefab under the main city, then loads its clip
			// asynchronously. The callback runs only after the clip is set, and the source plays
			// only when effects are not muted.
			TEPublicFunc.InstanceByResources(maincity.gameObject, "SoundControl/Soup", delegate(UnityEngine.Object obj) {
				GameObject instObj = obj as GameObject;
				instObj.transform.localPosition = new Vector3(-30,0,17);
				_soupSource = instObj.GetComponent<AudioSource>();
				JalralinResLoaderManager.LoadAssetBundle("musicEffect/Function", 
					"base_soup", true, false, typeof(AudioClip), delegate(UnityEngine.Object asset){
						_soupSource.clip = asset as AudioClip;
						_soupSource.playOnAwake = false;
						_soupSource.loop = true;
						if(!mInst.MuteEffect)
						{
							_soupSource.Play();
							_soupSource.volume = _SoupVolume*(mInst.EffectP*0.01f);
						}
						back(_soupSource);
				});
			});
		}else
			back(_soupSource);
	}
	
	public void addBGToFight()
	{
		StopMusicEffectWithSubName(Convert.ToString(TEAudioType.FightMusic));
		StopMusicEffectWithSubName(Convert.ToString(TEAudioType.BGMusic));
		
		// Stops any fight or background music, plays "Normal3" as looping background music unless
		// music is muted, and restarts the soup unless effects are muted.
		if(!mInst.MuteMusic)
			addMusicEffect(TEAudioType.BGMusic, "Normal3", true);
		mInst.getMainCitySoupMusic(delegate(UnityEngine.Object obj) {
			AudioSource source = obj as AudioSource;
			if(source != null && !mInst.MuteEffect)
				source.Play();
		});
	}
	
	public void addBGMusic(string path, bool isloop)
	{
		StopMusicEffectWithSubName(Convert.ToString(TEAudioType.FightMusic));
		StopMusicEffectWithSubName(Convert.ToString(TEAudioType.BGMusic));
		if(!mInst.MuteMusic)
		{
			// Only the path "Normal" gets a suffix from the current time service. Any other time
			// value leaves the path as "Normal".
			if(path.Equals("Normal"))
			{
				switch(JalralinTimerMaterialCtrl.shared.TimeService)
				{
				case JalralinTimerMaterialCtrl.tTimeService.DayTime:
					path += "_bt";
					break;
				case JalralinTimerMaterialCtrl.tTimeService.Dusk:
					path += "_hh";
					break;
				case JalralinTimerMaterialCtrl.tTimeService.Night:
					path += "_hy";
					break;
				}
			}
			addMusicEffect(TEAudioType.BGMusic, path, isloop);
		}
		mInst.getMainCitySoupMusic(delegate(UnityEngine.Object obj) {
			AudioSource source = obj as AudioSource;
			if(source != null && !mInst.MuteEffect)
				source.Play();
		});
	}
	
	public void PauseBGMusic()
	{
		StopMusicEffectWithSubName(Convert.ToString(TEAudioType.FightMusic));
		StopMusicEffectWithSubName(Convert.ToString(TEAudioType.BGMusic));
		mInst.getMainCitySoupMusic(delegate(UnityEngine.Object obj) {
			AudioSource source = obj as AudioSource;
			if(source != null)
				source.Stop();
		});
	}
	
	public void addFightMusic()
	{
		StopMusicEffectWithSubName(Convert.ToString(TEAudioType.FightMusic));
		StopMusicEffectWithSubName(Convert.ToString(TEAudioType.BGMusic));
		mInst.getMainCitySoupMusic(delegate(UnityEngine.Object obj) {
			AudioSource source = obj as AudioSource;
			if(source != null)
				source.Stop();
		});
		
		if(!mInst.MuteMusic)
		{
			int randomIndex = 1;
			// Picks fight track "Normal2" for these FubenID values and "Normal1" for all others.
			// The soup is stopped before the fight track starts.
			if(TESceneMagBase.GetManager().GetFubenID() == 0 || TESceneMagBase.GetManager().GetFubenID() == -6
			|| TESceneMagBase.GetManager().GetFubenID() == -7 || TESceneMagBase.GetManager().GetFubenID() == -11)
				randomIndex = 2;
			addMusicEffect(TEAudioType.FightMusic, "Normal"+randomIndex, true);
		}
	}
	
	public static void AddLoadInMusic()
	{
		if(mInst == null)
			Spawn();
		mInst.addBGMusic("Login", true);
	}
	
	public AudioSource GetAudioSource()
	{
		AudioSource as2 = null;
		AudioSource[] sources = mInst.gameObject.GetComponents<AudioSource>();
		
		foreach (AudioSource item in sources) 
		{
			// Reuses the first source that has no clip, or that is not playing and is not the
			// soup. A new AudioSource component is added only when none qualifies.
			if(item.clip == null)
			{
				as2 = item;
				break;
			}
			else if(!item.isPlaying && item != _soupSource)
			{
				as2 = item;
				break;
			}
		}
		
		if(as2 == null)
		{
			
			as2 = mInst.gameObject.AddComponent<AudioSource>();
		}
		
		as2.loop = false;
		as2.playOnAwake = false;
		return as2;
	}
	
	public static void StopMusicEffect(string name)
	{
		if(mInst == null)
			Spawn();
		
		AudioSource as2 = mInst.GetAudioSourceByName(name);
		if(as2 != null && as2.isPlaying)
		{
			 as2.Stop();
		}
	}
	
	public static void StopMusicEffectWithSubName(string subName)
	{
		if(mInst == null)
			Spawn();
		AudioSource as2 = mInst.GetAudioSourceBySubName(subName);
		if(as2 != null && as2.isPlaying)
		{
			as2.Stop();
		}
	}
	
	public static void addMusicEffect(TEAudioType type, string name, bool isloop)
	{
		addMusicEffect(type, name, isloop, false);
	}
	
	public static void addMusicEffect(TEAudioType type, string name, bool isloop, bool timeScale)
	{
		if(mInst == null)
			Spawn();
		
		// Relies on the enum order: every TEAudioType value after FightMusic counts as an effect.
		bool isEffect = (type > TEAudioType.FightMusic);
		
		if(isEffect && mInst.MuteEffect)
			return;

		string path = null;
		// Effects load a bare clip name from the Building or Function bundle. Music types load
		// from BaseEffect with the type name prefixed, for example "BGMusic_Normal3", which is the
		// prefix that the stop methods search for.
		if(isEffect)
		{
			if(type == TEAudioType.BuildingTouch)
			{
				path = "musicEffect/Building";
			}else if(type == TEAudioType.Function)
				path = "musicEffect/Function";
		}else{
			path = "musicEffect/BaseEffect";
			
			name = Convert.ToString(type)+"_"+name;
		}
		
		JalralinResLoaderManager.LoadAssetBundle(path, name, true,true, 
            typeof(AudioClip), delegate(UnityEngine.Object asset){
				// The clip loads asynchronously, so the mute check above uses the state at the
				// time of the request. Music still checks MuteMusic again and sets volume 0 if
				// muted.
				if(asset != null)
				{
					AudioSource as2 = mInst.GetAudioSource();
					
					as2.clip = asset as AudioClip;
					as2.loop = isloop;
					
					if(isEffect)
					{
						as2.volume = _EffectVolume*(mInst.EffectP*0.01f);
						if(!timeScale)
							as2.pitch = 1.0f;
						else
							as2.pitch = 1.0f*Time.timeScale;
					}else{
						if(!mInst.MuteMusic)
							as2.volume = _MusicVolume*(mInst.BGMusicP*0.01f);
						else
							as2.volume = 0;
					}

					as2.Play();
				}
            }
		);
	}
	
	/// <summary>
	/// Plays an already-loaded clip once at the effect volume. It does nothing when effects are
	/// muted or the clip is null.
	/// </summary>
	public static void PlaySoundEffect(AudioClip audio, bool timeScale)
	{
		if(mInst == null)
			Spawn();
		
		if(mInst.MuteEffect)
			return;
		
		if(audio == null)
			return;
		
		AudioSource as2 = mInst.GetAudioSource();
		
		as2.clip = audio;
		as2.loop = false;
		as2.volume = mInst.EffectVolume*(mInst.EffectP*0.01f);
		if(!timeScale)
			as2.pitch = 1.0f;
		else
			as2.pitch = 1.0f*Time.timeScale;
		
		as2.Play();
	}
	
	public static void PlayCloseWindowSound()
	{
		// Same sound as button sound ID 1.
		addMusicEffect(TEAudioType.Function, "base_btn", false);
	}
}

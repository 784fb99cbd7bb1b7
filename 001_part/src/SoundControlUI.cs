/*
 * Runs the sound settings panel for background music and effect volume, acting on the
 * TEMusicManger singleton. InstanceSelf copies the manager's 0–100 percentages into the 0–1 slider
 * values and applies the saved mute states to the widgets. Only after that does it set the flag
 * that lets the slider handlers write back. Buttons and sliders change the manager's in-memory
 * values. Those values are written to PlayerPrefs only when the background is pressed.
 */
using UnityEngine;
using NativeDb;


public class SoundControlUI : JalralinUICtrl
{
	
	/// <summary>
	/// BtnSetMusicValue and BtnSetEffectValue do nothing until InstanceSelf sets this at its end.
	/// Any slider callback fired while InstanceSelf assigns slider values therefore cannot
	/// overwrite the stored percentages.
	/// </summary>
	private bool UpdateMusicParam = false;
	private bool IsControlVolume = false;
	
	public override void Start()
	{
		base.Start();
	}
	public override void Awake()
	{
		base.Awake();
	}
	public override void OnDisable()
	{
		base.OnDisable();
	}
	public override void OnEnable()
	{
		base.OnEnable();
	}
	public override void OnDestroy()
	{
		base.OnDestroy();
	}
	public override void InstanceSelf()
	{
		int bgmusic = TEMusicManger.Instance().BGMusicP;
		UISlider musicV = transform.Find("Camera/control/Music/Volume/silder").GetComponent<UISlider>();
		// Converts a percentage to the slider range, so a stored 80 becomes 0.8.
		musicV.value = bgmusic*1.0f / 100;
		
		int effectV = TEMusicManger.Instance().EffectP;
		UISlider effectV2 = transform.Find("Camera/control/Effect/Volume/silder").GetComponent<UISlider>();
		effectV2.value = effectV*1.0f / 100;
		
		bool musicMute = TEMusicManger.Instance().MuteMusic;
		// The manager returns early when the requested mute state equals its current one, so here
		// only the Cut, Mute and slider widgets change.
		MuteMusicAction(musicMute);
		
		bool effectMute = TEMusicManger.Instance().MuteEffect;
		MuteEffectAction(effectMute);
		
		UpdateMusicParam = true;
		
	}
	
	public override void UpdateSelf()
	{
		IsControlVolume = false;
	}
	
	public override void OnPressBackGround()
	{
		base.OnPressBackGround();
		// Persists the percentages and mute flags held in the manager when the panel's background
		// is pressed.
		TEMusicManger.saveMusicParameter();
	}
//========================================================
	//控制音乐
	private void MuteMusicAction(bool isMute)
	{
		Transform upTrans = transform.Find("Camera/control/Music/Menu/Cut");
		upTrans.gameObject.SetActive(isMute);
		
		// When muted, the Cut and Mute markers are shown and the slider is hidden. When unmuted,
		// the reverse happens.
		Transform downTrans = transform.Find("Camera/control/Music/Volume/Mute");
		downTrans.gameObject.SetActive(isMute);
		
		Transform sliderTrans = transform.Find("Camera/control/Music/Volume/silder");
		sliderTrans.gameObject.SetActive(!isMute);
		TEMusicManger.MuteMusicAction(isMute);
	}
	private int ControlMusicVolume(int addVolume)
	{
		// While music is muted, the step buttons change nothing and return 0. Otherwise the
		// manager clamps the value, so 100 plus 1 stays 100 and the slider shows 1.0.
		if(TEMusicManger.Instance().MuteMusic)
			return 0;
		
		int newVol = TEMusicManger.ControlMusicVolume(addVolume);
		UISlider musicV = transform.Find("Camera/control/Music/Volume/silder").GetComponent<UISlider>();
		musicV.value = newVol*1.0f / 100;
		
		return newVol;
	}
	
//========================================================
	//控制音效
	private void MuteEffectAction(bool isMute)
	{
		Transform upTrans = transform.Find("Camera/control/Effect/Menu/Cut");
		upTrans.gameObject.SetActive(isMute);
		
		Transform downTrans = transform.Find("Camera/control/Effect/Volume/Mute");
		downTrans.gameObject.SetActive(isMute);
		
		Transform sliderTrans = transform.Find("Camera/control/Effect/Volume/silder");
		sliderTrans.gameObject.SetActive(!isMute);
		
		TEMusicManger.MuteEffectAction(isMute);
	}
	private int ControlEffectVolume(int addVolume)
	{
		if(TEMusicManger.Instance().MuteEffect)
			return 0;
		int newVol = TEMusicManger.ControlEffectVolume(addVolume);
		UISlider musicV = transform.Find("Camera/control/Effect/Volume/silder").GetComponent<UISlider>();
		musicV.value = newVol*1.0f / 100;
		
		return newVol;
	}
	
	public void BtnSetMusicValue()
	{
		if(UIProgressBar.current != null && UpdateMusicParam)
		{
			// Rounds the slider position to a whole percentage, so 0.456 becomes 46.
			int pcent = Mathf.RoundToInt(UIProgressBar.current.value*100);
			TEMusicManger.SetMusicVolume(pcent);
			IsControlVolume = true;
		}
	}
	
	public void BtnShowCG()
	{
	}
	public void BtnCutDownMusic()
	{
		ControlMusicVolume(-1);	
	}
	public void BtnPullUpMusic()
	{
		ControlMusicVolume(+1);
	}
	public void BtnCloseMusic()
	{
		bool isMute = TEMusicManger.Instance().MuteMusic;
		// The manager is toggled first, so the call to it inside MuteMusicAction sees the same
		// state and returns early. The logged value is the mute state from before the toggle.
		TEMusicManger.MuteMusicAction(!isMute);
		MuteMusicAction(!isMute);
		
		JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("SoundControl", "音乐开关："+isMute);
	}
//========================================================	
	public void BtnSetEffectValue()
	{
		if(UIProgressBar.current != null && UpdateMusicParam)
		{
			int pcent = Mathf.RoundToInt(UIProgressBar.current.value*100);
			TEMusicManger.SetEffectVolume(pcent);
			IsControlVolume = true;
		}
	}
	public void BtnCutDownEffect()
	{
		ControlEffectVolume(-1);
	}
	public void BtnPullUpEffect()
	{
		ControlEffectVolume(1);
	}
	public void BtnCloseEffect()
	{
		bool isMute = TEMusicManger.Instance().MuteEffect;
		// Same order as BtnCloseMusic. The logged value is the effect mute state from before the
		// toggle.
		TEMusicManger.MuteEffectAction(!isMute);
		MuteEffectAction(!isMute);
		
		JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("SoundControl", "音效开关："+isMute);
	}
}

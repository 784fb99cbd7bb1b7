/*
 * Drives a loading screen whose progress bar fills in two phases. On setup it requests a progress
 * effect, registers for the loading-end event and shows the logo matching the configured language.
 * SetParam picks the mode: in mode 1 a repeating timer fills the bar and percent label up to 80%,
 * while in mode 2 the timer starts after half a second but never touches the bar. When the
 * loading-end event arrives, a faster timer carries progress to 100%, then the window closes,
 * unregisters its handler and broadcasts a loading-finish event.
 */
using UnityEngine;
using EldaTix;
using EldaTix.Scenes;
public class loading : JalralinUICtrl {
	public UISprite twoFillAmount;
	public UILabel twoLabel;
	public Transform root;
    public Transform rootTwo;
	public GameObject _enLogo;
	public GameObject _cnLogo;
	/// <summary>
	/// Set only by EffectLoadOK, so it stays null until the effect finishes loading.
	/// </summary>
	GameObject effect;
	float time;
	int Kind = 1;
	float speed = 1f;

	public override void SynInspector ()
	{
		base.SynInspector ();
		root = transform.Find ("Camera/Root");
        rootTwo = transform.Find("Camera/RootTwo"); 
		_enLogo = root.Find ("BG/EN").gameObject;
		_cnLogo = root.Find ("BG/CN").gameObject;
	}

	public override void InstanceSelf ()
	{
		EntranceEffectEvent con = new EntranceEffectEvent (transform, new Vector3 (-10, 42, -260), new Vector3 (100, 100, 100), "JDT", "UIEffect/jdt/jindu", 
		                                                  new EffectLoadCallback (EffectLoadOK));
		ClientEvent.singleton ().sendEvent (EventId.PathEffect, con);

        _tkUICamera.SetBkUITextrue(false, TESceneMagBase.GetManager().CityTexture);                                  

		ClientEvent.singleton ().registerEvent (EventId.LoadingStartEnd, onLoadingEnd);
		
		base.InstanceSelf ();
		UpdateSelf ();
        SetCloud();

		_enLogo.SetActive (TKConfigurationRoot.Shared._language == EldaTix.GLanguage.EN);
		_cnLogo.SetActive (TKConfigurationRoot.Shared._language == EldaTix.GLanguage.CN);
	}

	/// <summary>
	/// Start this instance not call because of start set false
	/// </summary>
	public override void Start ()
	{
		base.Start ();
	}

	public override void OnDisable ()
	{
		base.OnDisable ();
	}

	public override void OnEnable ()
	{
		base.OnEnable ();
	}

	/// <summary>
	/// Awake this instance invoke before set inactive
	/// </summary>
	public override void Awake ()
	{
		base.Awake ();
	}

	public override void OnDestroy ()
	{
		base.OnDestroy ();
	}

	public override void UpdateSelf ()
	{
		base.UpdateSelf ();
	}

	void EffectLoadOK(GameObject obj)
	{
		effect = obj;
	}

	/// <summary>
	/// Any index other than 1 or 2 sets Kind but starts no timer.
	/// </summary>
	public void SetParam (int index)
	{				
		Kind = index;
		switch (index) {
		case 2://登陆时
			root.gameObject.SetActive (true);
			time = 0;	
			speed = 1;
			Invoke ("StartUpdate", 0.5f);
			break;
		case 1://进入场景时
            rootTwo.gameObject.SetActive(true);			
			InvokeRepeating ("FirstSpeedUP", 0, 0.1f);
			break;
		}
	}

	void StartUpdate()
	{
		InvokeRepeating ("FirstSpeedUP", 0, 0.1f);
	}

    void SetCloud()
    {
        Transform tra = transform.Find("Camera/Plane");
        if (tra != null)
        {
            tra.localScale = new Vector3(Screen.width + 20, 1, Screen.height + 20);
        }
    }

	void FirstSpeedUP ()
	{
		// Each tick adds the current frame's delta rather than the 0.1 s repeat interval. The cap
		// at 0.8 stops the first phase at 80%.
		time = time + speed * Time.deltaTime;
		if (time > 0.8f) {
			time = 0.8f;
			CancelInvoke ("FirstSpeedUP");
		}
		if (Kind == 2) {			
		} else if (Kind == 1) {
			float value = Mathf.Lerp (0, 1, time);
			twoFillAmount.fillAmount = value;
			int ntValue = (int)(twoFillAmount.fillAmount * 100);
			twoLabel.text = string.Format ("{0}%", ntValue);
			
			if (effect) {										
				// The effect tracks the fill edge. For example, a bar 400 wide at fill 0.5 places
				// the effect 200 units right of the bar's local x, at a fixed y of -238.
				effect.transform.localPosition = new Vector2 (twoFillAmount.transform.localPosition.x + twoFillAmount.width * twoFillAmount.fillAmount, -238);				
			}
		}
	}

    void CloseWindows()
    {
        TEPhotonClient.s_InloadingNoQuene = true;
        TESceneMagBase.GetManager().ResetLoadCount();
        // This releases the handler that InstanceSelf registered.
        ClientEvent.singleton().unregisterEvent(EventId.LoadingStartEnd, onLoadingEnd);
        TEPublicFunc.CloseWindow(gameObject, true);
        LoadingFinishEvent con = new LoadingFinishEvent(TESceneMagBase.GetManager().OldState);
        ClientEvent.singleton().sendEvent(EventId.LoadingFinish, con);
    }

	void onLoadingEnd (EventId eve, EventBase data)
	{
		// Stops the first-phase timer so it cannot keep advancing time alongside EndSpeedUP.
		CancelInvoke ("FirstSpeedUP");		
		LoadingEndEvent evt = (LoadingEndEvent)data;
		// Max is scaled against 500 and clamped to 1. Speed then falls from 5 to 2, so Max 250
		// gives percent 0.5 and speed 3.5.
		float percent = evt.Max / 500f;
		if (percent > 1) {
			percent = 1;
		}				
		speed = Mathf.Lerp (5, 2, percent);
		InvokeRepeating ("EndSpeedUP", 0, 0.2f);
	}

	void EndSpeedUP ()
	{		
		// Because of the extra factor of 2, the finish phase advances faster than the first phase
		// at the same speed.
		time = time + speed * 2 * Time.deltaTime;
		if (Kind == 2) {			
		} else if (Kind == 1) {
			float value = Mathf.Lerp (0, 1, time);
			twoFillAmount.fillAmount = value;
			int ntValue = (int)(twoFillAmount.fillAmount * 100);
			twoLabel.text = string.Format ("{0}%", ntValue);			
		} 
		
		// Once time passes 1, it is clamped to 1 and the window closes half a second later through
		// StartColse.
		if (time > 1) {
			time = 1;
			CancelInvoke ("EndSpeedUP");
			Invoke ("StartColse", 0.5f);
			return;
		}	
	}

	void StartColse ()
	{
		CloseWindows ();
	}
}

/*
 * A scene-level singleton that, in Awake, publishes itself through two static references, reuses
 * or creates a counter object, builds an A* grid of mapCol by mapRow, loads static data and local
 * config, and applies the saved quality level. Each frame, Update polls Escape, which runs
 * ExitGameAction: it asks for a screenshot, calls the SDK hooks and opens a quit dialog. While
 * that dialog is open, the hero camera's event mask is cleared, and ExitGame either quits or
 * restores the mask. Update also counts frames to produce Fps. Static helpers turn second counts
 * into clock strings or duration strings.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using System;
using EldaTix;
using TEProtocol;
using KGFGameData;

public class JalralinDirector : JalralinConfig
{
	[HideInInspector]
	public UnityEngine.Camera sceneCamera;//场景相机
	public Texture normalDz;
	public Texture redDz;
	public Texture greenDz;
	public JalralinAstarSystem aStarSystem;
	public GameObject sceneManager;


	public Vector2 orgResolutionSize;
	public Vector2 deviceResolutionSize;
	/// <summary>
	/// Assigned in Awake together with JalralinConfig.shared, so both point to this instance;
	/// SetGameQuality reads dirShared, so it needs Awake to have run first.
	/// </summary>
	public static JalralinDirector dirShared = null;

	[HideInInspector]
	public int mapCol = 40;
	[HideInInspector]
	public int mapRow = 40;

	private float f_LastInterval = 0;
	private int i_Frames = 0;
	/// <summary>
	/// Length in seconds of one FPS sampling window; Fps changes at most once per window.
	/// </summary>
	public float f_UpdateInterval = 0.5f;//采样文档
	private float f_Fps;
	public float Fps
	{
		get
		{
			return f_Fps;
		}
	}

	public TECounterData _teCounter;

	private bool isKeyDown;

	private void Awake()
	{
		JalralinConfig.shared = this;
		dirShared = this;
		// Uses the counter that TKConfigurationRoot.Shared already holds if there is one;
		// otherwise this director gets its own new counter.
		if(TKConfigurationRoot.Shared._teCounter != null)
		{
			_teCounter = TKConfigurationRoot.Shared._teCounter;
		}
		else
		{
			_teCounter = new TECounterData();
		}
		aStarSystem = new JalralinAstarSystem();
		aStarSystem.Init(mapCol, mapRow);
		//预加载静态
		TEStaticDataManger.getInstance();
		JalralinLocalConfig.Shared();
		// Read before SetGameQuality runs, so quality level 3 on mobile later restores the
		// resolution captured here.
		deviceResolutionSize = new Vector2(Screen.currentResolution.width, Screen.currentResolution.height);
		InitConfig();

		// Level 2 is the default when no preference is stored; IsInit true makes the resolution
		// apply even if the flag did not change.
		if (!PlayerPrefs.HasKey("GameQuality"))
			SetGameQuality(2, true);
		else
			SetGameQuality(PlayerPrefs.GetInt("GameQuality"), true);
		InitMount();
	}
	void Start()
	{
		// Starts the first sampling window at real time, so the first Fps sample measures from
		// Start.
		f_LastInterval = Time.realtimeSinceStartup;
		i_Frames = 0;
	}

	void CheckBackKey()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			ExitGameAction();
		}
	}

	protected float bcakBtnTimer = 0;
	private void ExitGameAction()
	{
        TEPublicFunc.OnPush();
		StartScreenShot();
		if (JalralinAccount.Manager().UserID > 0)
		{
			// The callback is set before SDKNetName is called, so the SDK's reply goes to
			// LogOutSuccess.
			TESDKManager.GetManager().calledback = new TEInstanceFunc.PublicRetDelegate(this.LogOutSuccess); 
			TESDKManager.GetManager().SDKNetName();
		}
		TESDKManager.GetManager().SDKExit();
		TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();
		TEWindowManager.DialogBox(null, scene, TELocalization.Localize("UIPublic", "12"), TELocalization.Localize("UIPublic", "15"), ExitGame);
		// While the dialog is open, the hero camera's event mask is set to 0 so it takes no input;
		// ExitGame puts back 32768 on any action other than OK.
		if (TEWindowManager.isOpen(WindowModel.HeroBear_UI) != null)
		{
			TEWindowManager.isOpen(WindowModel.HeroBear_UI).transform.Find("Camera/FirstLayer/HeroInfo/HeroIcon/HeroCameraRoot/HeroCamera").GetComponent<UICamera>().eventReceiverMask = 0;
		}
		JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("ExitGame", "点击了一次返回按钮");
	}

	void ExitGame(TEDialog dialog, TEDialog.Action act)
	{
		if (act == TEDialog.Action.OK)
		{
			JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("ExitGame", "退出游戏");
			Application.Quit();
		}
		else
		{
			if (TEWindowManager.isOpen(WindowModel.HeroBear_UI) != null)
			{
				TEWindowManager.isOpen(WindowModel.HeroBear_UI).transform.Find("Camera/FirstLayer/HeroInfo/HeroIcon/HeroCameraRoot/HeroCamera").GetComponent<UICamera>().eventReceiverMask = 32768;
			}
		}
	}

	void LogOutSuccess(int code, string msg)
	{
		// msg must contain a '/', because tempMsg[1] is read. For example, "wifi/carrier" gives
		// network "wifi" and isp "carrier".
		string[] tempMsg = msg.Split('/');
		// Converts the shared CreateTime Unix stamp to a DateTime, formatted below as yyyy-MM-dd
		// HH:mm:ss.
		DateTime tempTime = TEStaticDataManger.Time_UNIXSTAMP(shared.CreateTime);
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("role_name", JalralinAccount.Manager().MyInfo.Name.ToString());
		data.Add("occupation", "0");
		data.Add("gender", "2");
		data.Add("create_time", tempTime.ToString("yyyy-MM-dd HH:mm:ss"));
		data.Add("vip_level", JalralinAccount.Manager().MyInfo.VipLevel.ToString());
		data.Add("exp", JalralinAccount.Manager().Exp.ToString());
		data.Add("coin", JalralinAccount.Manager().fwb.ToString());
		data.Add("friends_num", FriendData.Manager().GetFriendInfoData.Count);
		data.Add("screen", (string.Empty + Screen.width + "X" + Screen.height));
		data.Add("network", tempMsg[0]);
		data.Add("isp", tempMsg[1]);
		TEPHPClient.getInstance().SendScribeActionLogMsg("Logout", LoginUI.S_LoginGameInSDKUID, JalralinAccount.Manager().UserID.ToString(), JalralinAccount.Manager().Level, ("server" + TEPhotonClient.getGameServerHost(0)), data);
	}

	/// <summary>
	/// 修改游戏特效等级
	/// </summary>
	/// <param name="level">特效等级，1为低，2为中，3为建议</param>
	public void SetGameQuality(int level, bool IsInit)
	{
		// Saves the previous flag so that, outside init, the resolution is only touched when
		// isSetResolution changes.
		bool frontIsSetResolution = TEInstanceFunc.Instance()._gameQuality.isSetResolution;
		switch (level)
		{
			case 1://低特效
				TEInstanceFunc.Instance()._gameQuality.isDisplayCityHero = false;
				TEInstanceFunc.Instance()._gameQuality.isDisplayHeroEffect = false;
				TEInstanceFunc.Instance()._gameQuality.isSetResolution = true;
				TEInstanceFunc.Instance()._gameQuality.isUseBlurry = false;
				break;
			case 2://中特效
				TEInstanceFunc.Instance()._gameQuality.isDisplayCityHero = true;
				TEInstanceFunc.Instance()._gameQuality.isDisplayHeroEffect = true;
				TEInstanceFunc.Instance()._gameQuality.isSetResolution = true;
				TEInstanceFunc.Instance()._gameQuality.isUseBlurry = true;
				break;
			case 3://建议特效
				TEInstanceFunc.Instance()._gameQuality.isDisplayCityHero = true;
				TEInstanceFunc.Instance()._gameQuality.isDisplayHeroEffect = true;
				TEInstanceFunc.Instance()._gameQuality.isSetResolution = false;
				TEInstanceFunc.Instance()._gameQuality.isUseBlurry = true;
				break;
			// An unknown level leaves every flag as it was, so the resolution is re-applied only
			// when IsInit is true.
			default:
				break;
		}

		bool tempIsSetResolution = TEInstanceFunc.Instance()._gameQuality.isSetResolution;
		// This reduces to "changed or IsInit". Going from 1 to 2 keeps the flag true, so nothing
		// is set; going from 2 to 3 changes it to false and restores the device resolution.
		if ((tempIsSetResolution != frontIsSetResolution && !IsInit) || IsInit)
		{
			if (tempIsSetResolution)
			{
				dirShared.SetScreenScale();
				JalralinDeBuger.Log("1当前分辨率:" + Screen.currentResolution.height + ",screenHeight:" + Screen.height);
			}
			else
			{
				// Mobile goes back to the resolution captured in Awake at full screen; other
				// platforms re-apply the current window size in windowed mode.
				if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
					Screen.SetResolution((int)dirShared.deviceResolutionSize.x, (int)dirShared.deviceResolutionSize.y, true);
				else
					Screen.SetResolution(Screen.width, Screen.height, false);
				JalralinDeBuger.Log("2当前分辨率:" + Screen.currentResolution.height + ",screenHeight:" + Screen.height);
			}
		}
	}

	void Update()
	{
		CheckBackKey();
		++i_Frames;

		// Divides by the real time that passed, not by the nominal interval. For example, 31
		// frames over 0.52 s gives about 59.6.
		if (Time.realtimeSinceStartup > f_LastInterval + f_UpdateInterval)
		{
			f_Fps = i_Frames / (Time.realtimeSinceStartup - f_LastInterval);
			i_Frames = 0;
			f_LastInterval = Time.realtimeSinceStartup;
		}
	}

	private void InitMount()
	{
		EffectEvent eff = EffectEvent.GetInstance();
		TEPHPClient tepClient = TEPHPClient.getInstance();
	}

	#region 倒计时,时间相关

	/// <summary>
	/// 返回时间戳
	/// </summary>
	static public int TimeStamp
	{
		get
		{
			// Seconds since the Unix epoch: the difference in ticks divided by 10,000,000 ticks
			// per second, then cast to int.
			return (int)((DateTime.UtcNow.Ticks - DateTime.Parse("1970-01-01 00:00:00").Ticks) / 10000000);
		}
	}

	/// <summary>
	/// 返回时间集
	/// </summary>
	/// <param name="time">时间戳</param>
	static public List<int> timeRecentlyToList(long time)
	{
		// Example: 90061 gives [1, 1, 1, 1], since 90061/3600 = 25 hours, which is 1 day, and 1501
		// minutes minus 1440 leaves 61, which is 1 hour.
		List<int> datas = new List<int>();//0.天 1.时 2.分 3.秒
		long day = time / 3600 / 24;
		datas.Add((int)day);
		long hour = (time / 60 - time / 3600 / 24 * 24 * 60) / 60;
		datas.Add((int)hour);
		long min = time / 60 % 60;
		datas.Add((int)min);
		long sec = time % 60;
		datas.Add((int)sec);
		return datas;
	}

	//你所输入的数值，可以是转化为时分秒/时分/分秒/秒，用冒号分隔
	//然后，在1：00：00这样的格式中，“：”会重合，你可以再对字符串做一次运算，得到你需要的东西
	//修改时间参数，设置需要的时间格式
	//time：秒时间
	//dight：设置时间格式 0、1为：分:秒  2为：小时:分  3为：天:时:分:秒  其他为：小时:分:秒
	//时分秒以2位表示，天以1位表示
	static public string timeRecentlyToString(Int64 time, int digits)
	{
		// Negative input returns zero placeholders: two fields for digits 1, four for digits 3,
		// and three for any other value.
		if (time < 0)
		{
			switch (digits)
			{
				case 1:
					return "00" + ":" + "00";
				case 3:
					return "00" + ":" + "00" + ":" + "00" + ":" + "00";
				default:
					return "00" + ":" + "00" + ":" + "00";
			}
		}
		Int64 s = time % 60; //秒
		Int64 m = (time / 60) % 60; //分
		Int64 h = (time / 60 - time / 3600 / 24 * 24 * 60) / 60; //小时
		Int64 d = time / 3600 / 24;  //天    

		// Digits of 1 or less give total minutes and padded seconds, and minutes never carry into
		// hours. For example, 3725 gives "62:05".
		if (digits <= 1)
		{
			m = time / 60;
			string strTemp1 = s + "";
			if (s < 10)
			{
				strTemp1 = 0 + strTemp1;
			}
			return (m + ":" + strTemp1);
		}
		switch (digits)
		{
			case 1:
				m = time / 60;
				string strTemp5 = s + "";
				if (s < 10)
				{
					strTemp5 = 0 + strTemp5;
				}
				return (m + ":" + strTemp5);
			// Hour within the day and padded minutes, with days dropped; 90061 gives "1:01".
			case 2:
				string strTemp6 = m + "";
				if (m < 10)
				{
					strTemp6 = 0 + strTemp6;
				}
				return (h + ":" + strTemp6);
			// Day unpadded and the other fields padded to two digits; 90061 gives "1:01:01:01".
			case 3:
				string strTemp8 = s + "";
				string strTemp9 = m + "";
				string strTemp10 = h + "";
				if (s < 10)
				{
					strTemp8 = 0 + strTemp8;
				}
				if (m < 10)
				{
					strTemp9 = 0 + strTemp9;
				}
				if (h < 10)
				{
					strTemp10 = 0 + strTemp10;
				}
				return (d + ":" + strTemp10 + ":" + strTemp9 + ":" + strTemp8);
			default:
				h = time / 3600;
				m = time / 60;
				string strTemp11 = s + "";
				string strTemp12 = m + "";
				if (s < 10)
				{
					strTemp11 = 0 + strTemp11;
				}
				if (m < 10)
				{
					strTemp12 = 0 + strTemp12;
				}
				return (h + ":" + m + ":" + strTemp11);
		}
	}

	/// <summary>
	/// 应用于倒计时(时间已超过1分钟)
	/// </summary>
	/// <param name="time">数值为:秒</param>
	static public string timeRecentlyToString(Int64 time)
	{
		// Localized unit suffixes; a negative time returns "1" followed by the minute suffix.
		string d = TELocalization.Localize("Time", "1");
		string h = TELocalization.Localize("Time", "2");
		string m = TELocalization.Localize("Time", "3");
		string s = TELocalization.Localize("Time", "4");
		if (time < 0)
		{
			return "1" + m;
		}
		Int64 day = time / 86400;
		Int64 hour = (time / 60 - time / 3600 / 24 * 24 * 60) / 60;
		Int64 min = time / 60 % 60;
		Int64 sec = time % 60;
		string str = string.Empty;
		int i = 0;
		// Adds at most two nonzero units, largest first; zero units are skipped without counting.
		// 90061 gives day plus hour, 3605 gives hour plus second, and 0 gives an empty string.
		if (day > 0)
		{
			str += day.ToString() + d;
			i += 1;
		}
		if (hour > 0 && i <= 1)
		{
			str += hour.ToString() + h;
			i += 1;
		}
		if (min > 0 && i <= 1)
		{
			str += min.ToString() + m;
			i += 1;
		}
		if (sec > 0 && i <= 1)
		{
			str += sec.ToString() + s;
			i += 1;
		}
		return str;
	}

	/// <summary>
	/// 应用于时间戳
	/// </summary>
	/// <param name="time">数值为:秒</param>
	static public string timeStampToString(Int64 time)
	{
		Int64 day = time / 86400;
		Int64 hour = (time / 60 - time / 3600 / 24 * 24 * 60) / 60;
		Int64 min = time / 60 % 60;
		Int64 sec = time % 60;

		// Nonzero days and hours are always added; minutes and seconds are added only while fewer
		// than two units have been written. 3661 gives "1h1m", 61 gives "1m1s", and 90061 gives
		// "1d1h".
		byte i = 0;
		string str = string.Empty;

		if (day != 0)
		{
			i += 1;
			str = day.ToString() + "d";
		}
		if (hour != 0)
		{
			i += 1;
			str += hour.ToString() + "h";
		}
		if (min != 0 && i < 2)
		{
			i += 1;
			str += min.ToString() + "m";
		}
		if (sec != 0 && i < 2)
		{
			str += sec.ToString() + "s";
		}

		return str;
	}
	#endregion

	#region UI
	public void SetScreenScale()
	{
		// Scales to a height of 640 while keeping the aspect ratio. For example, a 1920x1080 size
		// gives a ratio of about 0.5926, so the result is 1137x640: full screen on mobile,
		// windowed elsewhere.
		orgResolutionSize = TESceneManager.getResolutionSize();
		float radio = 640f / orgResolutionSize.y;
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
			Screen.SetResolution((int)(orgResolutionSize.x * radio), 640, true);
		else
			Screen.SetResolution((int)(orgResolutionSize.x * radio), 640, false);
	}

	private void InitConfig()
	{
	}

	/// <summary>
	/// 由客户端发送请求，服务器截屏操作
	/// </summary>
	public void StartScreenShot()
	{
		// Never sends during a fight scene; otherwise it sends only while the tutorial is not
		// finished.
		if (TESceneMagBase.GetManager().state == SceneState.Fight)
		{
			return;
		}

		if (!TENewHelpManager.Manager().NewHelpIsFinish)
		{
			TEPHPClient.getInstance().SendScreenShot();
		} 
	}
	#endregion
}

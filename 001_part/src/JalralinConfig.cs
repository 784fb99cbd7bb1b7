/*
 * Holds the player's login JSON and a second JSON for another player's city, and turns their
 * numbered sections into account fields, heroes, goods, fight teams and buildings spread over many
 * singleton managers. SetLoginJsonString or SetOtherCityJson must run before any loader reads
 * _dbCfg or _OtherCfg, and SetSparAndBackJsonString then patches single sections in place.
 * LoadAllBaseData does the first load, split between a worker thread and the main thread.
 * RefreshAllBaseData reloads everything from the current data after a reconnect, and
 * NetOfflineRemoveAllData wipes state on disconnect. Hero lists are first filled with locked
 * placeholders from heroStaticID and then overwritten from JSON, so goods and fight teams can only
 * attach after that pass.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;
using EldaTix;
using System.Threading;
using Frankfort.Threading;
using System.IO;
using System.Runtime.InteropServices;
using TEProtocol;
using System.Text;

/// <summary>
/// Scene component that owns the parsed login JSON and the hero lists built from it; the managers
/// it feeds are reloaded from here on login, reconnect and disconnect.
/// </summary>
public class JalralinConfig : MonoBehaviour {

	///get instance
	public static JalralinConfig shared = null;

	/// <summary>
	/// Own login data, keyed by section numbers written as strings ("0" to "16").
	/// SetLoginJsonString replaces it whole and SetSparAndBackJsonString patches it key by key.
	/// </summary>
	JsonData _dbCfg = null;
	JsonData _FirstLoadUI = null;
	/// <summary>
	/// Another player's data in the same sectioned layout. It is read when OtherUserID() is
	/// positive, or when LoadAllBuilding gets a positive user ID.
	/// </summary>
	JsonData _OtherCfg = null;//对方id存储

	///size of package shopping machine
	[HideInInspector]
	public int MaxBagCount = 30;
	///on battle for a list
	[HideInInspector]
	public int FightListCount = 15;
	///at max level
	[HideInInspector]
	public int HeroMaxLevel = 100;
	///maxFriendCount
	[HideInInspector]
	public int MaxFriendCount = 30;
	///maceHeroCount
	[HideInInspector]
	public int MaxHeroCount = 17;


	[HideInInspector]
	public int MaxRuneBagCount = 30;

	///sacred stone bag size
	[HideInInspector]
	public int MaxAttributeBagCount = 30;
	///the maximum number of mys
	[HideInInspector]
	public int MaxRuneEquipCount = 18;
	///recovery of vigor in time
	[HideInInspector]
	public int VigorRestoreTime = 60;

	/// <summary>
	/// Holds one entry per hero in HeroHearInfo, sorted by ID in InstanceHeroStaticID. Its order
	/// decides each placeholder hero's SortID in InstanceHeroInfo.
	/// </summary>
	[HideInInspector]
	public List<HeroStaticConfi> heroStaticID = new List<HeroStaticConfi> ();

	//对方资料
	public JalralinAccount otherPlayerInfo;

	//英雄出战队列
	public List<MyHeroInfo> heroInfoData;

	//对方英雄出战队列
	public FightTeamManager otherTeam;

	//对方英雄出战队列
	public List<MyHeroInfo> OtherHeroInfoData;

	//训练次数
	[HideInInspector]
	public int TrainingCount;

	//当前训练进度
	[HideInInspector]
	public int CurrentTrainingC;

	[HideInInspector]
	public int CheatCount;

	[HideInInspector]
	public int CreateTime;


	/// <summary>
	/// Stored only in the form returned by TEStaticDataManger.EnValue; read it through
	/// FactionUpExpAdd, which passes it back through DesValue.
	/// </summary>
	private int factionUpExpAdd;
	public int FactionUpExpAdd
	{
		get
		{
			return TEStaticDataManger.DesValue(factionUpExpAdd);
		}
		set
		{
			factionUpExpAdd = TEStaticDataManger.EnValue(value);
		}
	}

	/// <summary>
	/// Maps a parameter code to an index in a server JSON array. With networking on it returns obj
	/// minus startObj, or obj alone when startObj is null, so a code of 12 with a list base of 10
	/// gives index 2. With networking off it returns -1 whatever the inputs. Both arguments must
	/// unbox to int (int or int-based enum values), otherwise the cast throws InvalidCastException.
	/// </summary>
	public static int TEServerKey(System.Object obj,System.Object startObj)
	{
		if(TESceneMagBase.isNetWork)
		{
			if(startObj == null)
			{
				return (int)obj;
			}else
			{
				return (int)obj - (int)startObj;
			}
		}else
		{
			return -1;
		}
	}

	///set _dbCfg
	public void SetLoginJsonString(string jsonString)
	{
		// The old data is cleared before the new parse replaces the reference.
		if (_dbCfg != null) 
		{
			_dbCfg.Clear();
			_dbCfg = null;
		}
		_dbCfg = JsonMapper.ToObject(jsonString);
	}

	/// <summary>
	/// Patches parts of _dbCfg without a full reload. The payload is a two-element array: element 0
	/// lists integer section keys, and element 1 is an object holding new data under the same keys
	/// as strings. For keys [7, 12], _dbCfg["7"] and _dbCfg["12"] are replaced and every other
	/// section stays. SetLoginJsonString must have run first.
	/// </summary>
	public void SetSparAndBackJsonString(string JsonString)
	{
		JsonData OutData = JsonMapper.ToObject(JsonString);

		JsonData getKeyList = OutData[0];  //获得需要修改的key的列表
		JsonData outValueData = OutData[1]; // 经验
		for (int i = 0; i < getKeyList.Count; i++) 
		{
			//得到key
			int key = (int)getKeyList[i];
			_dbCfg[key.ToString()] = outValueData[key.ToString()];
		}
	}

	///set _OtherCfg
	public void SetOtherCityJson(string jsonString)
	{
		if (_OtherCfg != null) 
		{
			_OtherCfg.Clear();
			_OtherCfg = null;
		}
		_OtherCfg = JsonMapper.ToObject(jsonString);
	}

	/// <summary>
	/// Rebuilds heroStaticID from HeroHearInfo's dictionary. Each key becomes an entry with its
	/// keyname, and the list is then sorted by ascending ID so hero order does not depend on
	/// dictionary order.
	/// </summary>
	void InstanceHeroStaticID()
	{
		heroStaticID.Clear ();
		foreach(var key in HeroHearInfo.Instance().HeroHearParamList.Keys)
		{
			HeroHearParam info = null;
			HeroHearInfo.Instance().HeroHearParamList.TryGetValue(key,out info);
			HeroStaticConfi hsc = new HeroStaticConfi();
			hsc.ID = key;
			hsc.KeyName = info.keyname;
			heroStaticID.Add(hsc);
		}
		heroStaticID.Sort (compareStaticID);
	}

	/// <summary>
	/// Ascending ID comparer used by InstanceHeroStaticID.
	/// </summary>
	public int compareStaticID(HeroStaticConfi a, HeroStaticConfi b)
	{
		return a.ID.CompareTo(b.ID);
	}

	///load all data
	public void LoadAllBaseData(TEInstanceFunc.PublicDelegate del)
	{
		// heroStaticID must exist before InstanceHeroInfo builds placeholders. LoadPlayerLoginInfo
		// runs here on the calling thread, before the worker starts.
		InstanceHeroStaticID ();

		// The assignment goes through the property setter, so the backing field receives the
		// EnValue form of 5.
		FactionUpExpAdd = 5;
		CurrentTrainingC = 0;
		TEServerTimer.Instance ();
		LoadPlayerLoginInfo ();
		string _guideStr = null;

		// Section parsing and manager setup run on a separate thread. The block passed to
		// DispatchToMainThread then finishes the work that touches the guide, UI, scene heroes and
		// events, since Unity's API is meant to be called from the main thread. _guideStr is
		// captured so the guide is applied there and not inside LoadPlayerInfo.
		Loom.StartSingleThread(()=>{

			_guideStr = LoadPlayerInfo (true);//用户个人信息存储
			
			MagicSparManger.getInstance().loadMagicSparList (_dbCfg[Convert.ToString(7)]);//灵石和背包加载

			RunePillarData.GetManager().InitRunePillar(_dbCfg[Convert.ToString(8)],_dbCfg[Convert.ToString(9)]);//秘文

			FightManger.getInstance().loadPVPDataInfo (_dbCfg[Convert.ToString(11)]);//PVP

			ActivityManger.Instance().LoadActivityDataFromServer(_dbCfg[Convert.ToString(14)],true);//来自服务器活动数据

			// With true this only fills heroInfoData with locked placeholders; hero data from JSON
			// is applied on the main thread below.
			InstanceHeroInfo (true);//英雄信息

			if(SmithyData.instance != null)
			{
				SmithyData.Instance().ClearAllData();
			}
			LoadSoulGoods();
			LoadFactionSkill (_dbCfg [Convert.ToString (15)]);


			// Order matters here. LoadHeroInfoByJson must fill the heroes before the sort,
			// LoadAllGoods attaches equipment by matching hero IDs, and del is called last so the
			// caller sees a fully loaded state.
			Loom.DispatchToMainThread(()=>{

				//引导
				TEGuideManager.Manager().InstanceGuid(_guideStr);

				//药剂
				MagicPotionManger.getInstance().loadMagicPotionList (_dbCfg[Convert.ToString(6)]);
				//加载英雄信息
				LoadHeroInfoByJson (false);

				heroInfoData.Sort(compare);

				// true skips the clothes and hero-parameter update inside LoadAllGoods; both are
				// done explicitly a few steps later.
				LoadAllGoods (true);

				LoadFightTeam ();

				FightManger.getInstance().loadPveList(_dbCfg[Convert.ToString(10)]);

				ClothesInfo.GetManager().LoadAllHeroClothes();

				//衣服信息
				ClothesInfo.GetManager().InstanceClothesByService(_dbCfg [Convert.ToString (5)],true);

				TEPublicFunc.UpdateAllHeroParam();

				//第一次初始化过了就已经加载声音
				if(!TENewHelpManager.Manager().NewHelpIsFinish)
				{
					TENewHelpManager.Manager().LoadNewHelpSound();
				}

				//修正经验
				ClientEvent.singleton().sendEvent(EventId.FristInitDataFinish,new EventBase());

				TEPlayManager.Manager().LoadConfToServer();

				ClientEvent.singleton().sendEvent(EventId.Exp, new ExpEvent() );

				del();
			},false,true);
		},ThreadPriority.Normal,true);
	}
	
	///refresh all data
	public void RefreshAllBaseData()
	{
		// Reloads after a reconnect from the current _dbCfg. Counters and bag sizes return to
		// their defaults, then each section is handed again to its manager.
		// InstanceHeroInfo(false) rebuilds the heroes from JSON and reloads the fight team, and
		// buildings are refreshed in place instead of being rebuilt.
		CurrentTrainingC = 0;
		MaxBagCount = 30;
		FightListCount = 15;
		LoadPlayerLoginInfo ();	
		// With false, LoadPlayerInfo applies the guide string itself.
		LoadPlayerInfo(false);

		//药剂
		MagicPotionManger.getInstance().loadMagicPotionList (_dbCfg[Convert.ToString(6)]);
		MagicSparManger.getInstance().loadMagicSparList (_dbCfg[Convert.ToString(7)]);
		//秘文信息加载
		RunePillarData.GetManager().InitRunePillar(_dbCfg[Convert.ToString(8)],_dbCfg[Convert.ToString(9)]);
		//PVP加载
		FightManger.getInstance().loadPVPDataInfo (_dbCfg[Convert.ToString(11)]);

		//种族战青铜烽火状态加载
		BattleMateManger.getInstance().loadPlayerRaceData(_dbCfg[Convert.ToString(13)],true);

		ActivityManger.Instance().LoadActivityDataFromServer(_dbCfg[Convert.ToString(14)],false);//来自服务器活动数据
		InstanceHeroInfo(false);

		LoadFactionSkill (_dbCfg [Convert.ToString (15)]);
		// Runs after InstanceHeroInfo so that equipped items find the rebuilt heroes.
		LoadAllGoods ();
		LoadSoulGoods();

		TECityRoleManager.Manger().CancelAllHeroTraining();
		BuildingGM.Manager().InstanceTrainingHero();

		//刷新
		loadBuildingRefreshFromServer();

		//清除当前UI的队列信任
		NoticeManger.Instance.NetOffLineMessage();
		
		ChatRecord.Manager().NetOffLineMessage();
		
		//通知覆盖的主ui刷新
		for(int i = 0;i < TEWindowManager.getQueneWindowList().Count;i++)
		{
			// Windows named Main_UI are skipped in this loop; UIMain.shared is notified separately
			// just after it.
			TEWindow window = TEWindowManager.getQueneWindowList()[i];
			if(window.gameObject != null)
			{
				JalralinUICtrl ctrl = window.GetComponentInChildren<JalralinUICtrl>();
				
				if(ctrl != null && !window.name.Equals("Main_UI"))
				{
					ctrl.UINetReConnected();
				}
			}
		}

		if(UIMain.shared != null)
		{
			UIMain.shared.UINetReConnected();
		}

		// In the faction city the faction data is requested again. The wait indicator is reset and
		// shown until backcallFaction stops it.
		if(TESceneMagBase.GetManager().state == TESceneMagBase.SceneState.FactionCity)
		{
			Wait.stopWait (true);
			Wait.startWait (String.Empty);

			//工会数据重新加载
			TEServerAPI.Faction_GetMyFaction (backcallFaction);
		}

		FightManger.getInstance().OfflineReSendBattleFinishMessage();

		BuyCoinManger.getInstance().NetOffLineMessage();	
		BuyCoinManger.getInstance().sendOffLinePurchaseMessage();

		JalralinDeBuger.Log ("refresh game,load Counter Account");
	}  

	/// <summary>
	/// Callback for Faction_GetMyFaction. On an OK response the JSON string under SendJson feeds
	/// FactionData; the wait indicator is stopped whether or not the request succeeded.
	/// </summary>
	void backcallFaction(TEProtocol.TEOperationCode code, TEResponse response)
	{
		if(response.responseCode == (int)ResponseCode.OK)
		{
			String data = (string)response.responseData [(byte)ParameterCode.SendJson];
			FactionData.Manager ().InstanceMyFaction (data);
		}

		//去除等待标志
		Wait.stopWait();
	}
	
	///netdisconnect CLEAR other hero and mydata
	public void NetOfflineRemoveAllData()
	{
		// Disconnect cleanup: drops both hero lists and the other player's team, restores normal
		// time scale, tells each listed manager to clear its state, closes queued windows and
		// finally starts loading the main scene. otherTeam is reset only when OtherHeroInfoData is
		// non-null.
		if(OtherHeroInfoData != null)
		{
			this.otherTeam = null;
			OtherHeroInfoData.Clear();
		}

		if(heroInfoData != null)
		{
			heroInfoData.Clear();
		}

		// Puts the game back to normal speed, whatever scale was set before, so the next scene
		// runs at 1.
		Time.timeScale = 1f;

		NoticeManger.Instance.NetOffLineMessage();
		ChatRecord.Manager().NetOffLineMessage();
		//数值激活
		MagicSparManger.getInstance().NetOffLineMessage();
		MagicPotionManger.getInstance().NetOffLineMessage();

		BagInfo.Manage().NetOffLineMessage();
		ImproveInfo.Manager().NetOffLineMessage();
		TaskManger.getInstance().NetOffLineMessage();
		JalralinAccount.Manager().NetOffLineMessage();
		FreeGiftManger.Manager().NetOffLineMessage();
		PVPReportManger.getInstance().NetOffLineMessage();
		ActivityManger.Instance().NetOffLineMessage();
		RankingsData.Manager().NetOffLineMessage();
		FightManger.getInstance().NetOffLineMessage();
		BattleMateManger.getInstance().NetOffLineMessage();
		BuyCoinManger.getInstance().NetOffLineMessage();

		AuctionsManger.getInstance ().NetOffLineMessage ();

		FightTeamManager.GetManager ().NetOffLineMessage ();

		EldaTix.TEWindowManager.CloseQueue ();

		TESceneMain.GetManager ().StartLoad ();
	}

	///加载登录是发送回来来玩家信息
	void LoadPlayerLoginInfo()
	{
		// Reads section 0 only when networking is on. Elements 1 to 3 go to the server timer and
		// element 4 is kept as CreateTime.
		if(TESceneMagBase.isNetWork)
		{
			JsonData playerInfo = _dbCfg[Convert.ToString(0)];
			TEServerTimer.Instance ().Record = (int)playerInfo[1];
			TEServerTimer.Instance ().TodayRecord = (int)playerInfo[2];
			TEServerTimer.Instance ().DayOfWeek = (int)playerInfo[3];
			CreateTime = (int)playerInfo[4];
			// isNewUser is true when today's local midnight, as converted by UNIX_TIMESTAMP, lies
			// less than 24*60*60 seconds after CreateTime. An account created 3600 seconds after
			// that midnight gives a gap of -3600, so true; one created exactly two days before it
			// gives 172800, so false.
			JalralinDirector.dirShared._teCounter.isNewUser = (TEStaticDataManger.UNIX_TIMESTAMP(new DateTime(DateTime.Now.Year,DateTime.Now.Month,DateTime.Now.Day,0,0,0,0)) - CreateTime) < (24*60*60);

			Debug.Log("创建日期  "+CreateTime);
		}
	}

	///加载玩家的个人信息
	string LoadPlayerInfo(bool isFristLoad = false)
	{
		// Fills the JalralinAccount singleton from section 2 and returns its guide string.
		// Sections 16, 10 and 13 also feed faction, faction PK and race data.
		JsonData playerInfo = _dbCfg[Convert.ToString(0)];

		JalralinAccount.Manager().NetOffLineMessage();

		///小组成员信息
		JsonData unionInfo = _dbCfg[Convert.ToString(2)];
		// Each field is located by TEServerKey with TEPublicParamCode.List as base, so section 2
		// is a positional array. With networking off every index computed here is -1.
		JalralinAccount.Manager ().UserID = (int)unionInfo [TEServerKey(TEPublicParamCode.UserID,TEPublicParamCode.List)];
		JalralinAccount.Manager ().IconID = (int)unionInfo [TEServerKey(TEBasePParamCode.IconID,TEPublicParamCode.List)];

		JalralinAccount.Manager ().NetOffLineMessage ();
		JalralinAccount.Manager ().Level =(int)unionInfo [TEServerKey(TEBasePParamCode.LevelValue,TEPublicParamCode.List)];
		JalralinAccount.Manager ().SetExp ((int)unionInfo [TEServerKey(TEBasePParamCode.ExpValue,TEPublicParamCode.List)],false,isFristLoad);  //创建角色升级不手动经验道具加成
		JalralinAccount.Manager ().fwb = (int)unionInfo [TEServerKey(TEBasePParamCode.FWBValue,TEPublicParamCode.List)];
		JalralinAccount.Manager ().gold =(int)unionInfo [TEServerKey(TEBasePParamCode.GoldValue,TEPublicParamCode.List)];
		JalralinAccount.Manager ().mj = (int)unionInfo [TEServerKey(TEBasePParamCode.MjValue,TEPublicParamCode.List)];
		JalralinAccount.Manager ().maxMj = 1000000000;

		//登录扣减体力，初始化默认值
		JalralinAccount.Manager ().jc = (int)unionInfo [TEServerKey(TEBasePParamCode.JcValue,TEPublicParamCode.List)];

		JalralinAccount.Manager ().unionFlag = (int)unionInfo [TEServerKey(TEBasePParamCode.UnionFlag,TEPublicParamCode.List)];
		JalralinAccount.Manager ().PlayerName = (string)unionInfo [TEServerKey(TEBasePParamCode.NameValue,TEPublicParamCode.List)];
		JalralinAccount.Manager ().MyInfo.OnLineTime = (int)unionInfo [TEServerKey(TEBasePParamCode.OnLineTime,TEPublicParamCode.List)];	
		JalralinAccount.Manager ().MyInfo.LastTime = (int)unionInfo [TEServerKey(TEBasePParamCode.LastTime,TEPublicParamCode.List)];
		JalralinAccount.Manager ().MyInfo.VipLevel = (int)unionInfo [TEServerKey(TEBasePParamCode.VIPLevel,TEPublicParamCode.List)];
		JalralinAccount.Manager ().MyInfo.VipExp =(int)unionInfo [TEServerKey(TEBasePParamCode.VIPExp,TEPublicParamCode.List)];
		JalralinAccount.Manager ().MyInfo.VipEndTime = (int)unionInfo [TEServerKey(TEBasePParamCode.VIPEndTime,TEPublicParamCode.List)];
		JalralinAccount.Manager ().MyInfo.VipNextStatue = (int)unionInfo [TEServerKey(TEBasePParamCode.VIPLevelUpStatus,TEPublicParamCode.List)];
		JalralinAccount.Manager ().MyInfo.FightPower = (int)unionInfo [TEServerKey(TEBasePParamCode.Power,TEPublicParamCode.List)];
		JalralinAccount.Manager ().MyInfo.FactionPost = (int)unionInfo [TEServerKey(TEBasePParamCode.FactionPost,TEPublicParamCode.List)];
		JalralinAccount.Manager ().MyInfo.FactionGMID = (int)unionInfo [TEServerKey(TEBasePParamCode.FactionGMID,TEPublicParamCode.List)];
		JalralinAccount.Manager ().MyInfo.TrumpetNum = (int)unionInfo [TEServerKey(TEBasePParamCode.TrumpetNum,TEPublicParamCode.List)];
		//公会贡献初始化
		JalralinAccount.Manager ().MyInfo.CContribute = (int)unionInfo[TEServerKey(TEBasePParamCode.CContribute,TEPublicParamCode.List)];
		JalralinAccount.Manager ().MyInfo.MContribute = (int)unionInfo[TEServerKey(TEBasePParamCode.MContribute,TEPublicParamCode.List)];
		//每日公会贡献的数据
		JalralinAccount.Manager ().MyInfo.DayMaxDonateFWB = PlayerData.Mananger().GetObj(JalralinAccount.Manager().Level).MaxFS;
		JalralinAccount.Manager ().MyInfo.DayMaxDonateMj = PlayerData.Mananger().GetObj(JalralinAccount.Manager().Level).MaxMJ;
		// The faction name is read from the data only when the faction ID is above 0; otherwise it
		// is GetPlayerDesc(3, empty).
		if(JalralinAccount.Manager ().MyInfo.FactionGMID > 0)
		{
			JalralinAccount.Manager ().MyInfo.Faction = (String)unionInfo[TEServerKey(TEBasePParamCode.Faction,TEPublicParamCode.List)];
		}else
		{
			JalralinAccount.Manager ().MyInfo.Faction = TEPublicFunc.GetPlayerDesc(3,String.Empty);
		}

		JalralinAccount.Manager ().MyInfo.Ranking = (int)unionInfo[TEServerKey(TEBasePParamCode.Ranking,TEPublicParamCode.List)];

		String _guideStr = (String)unionInfo [TEServerKey(TEBasePParamCode.GuideStatus,TEPublicParamCode.List)];
		if(!isFristLoad)
		{
			TEGuideManager.Manager().InstanceGuid(_guideStr);
		}

		//帮会贡献练级后加载					
		JsonData tempFactionData = _dbCfg[Convert.ToString(16)];
		FactionData.Manager().InstanceMyFactionFromLoginIn(tempFactionData[0]);

		//公会PK数据
		JsonData FPKVectorInfo = _dbCfg[Convert.ToString(10)];
		// Element 0 of section 16 goes to FactionData, and element 1 goes to FactionPKData
		// together with section 10. LoadHeroInfoByJson later queries FactionPKData for heroes
		// marked -1, and both load flows call this method before the heroes are rebuilt.
		FactionPKData.GetManager().InstanceFactionPK(tempFactionData[1],FPKVectorInfo);

		//技能初始化
		TESkillManager.Manager().InstanceSkill();

		///防守时间
		FightManger.getInstance().FightData.ProtectTime =(int)unionInfo [TEServerKey(TEBasePParamCode.ProtectTime,TEPublicParamCode.List)];

		BattleMateManger.getInstance().loadPlayerRaceData(_dbCfg[ Convert.ToString(13)],true);
		
		return _guideStr;
	}

	///load otherUser players's infomation
	public void LoadOtherPlayerInfo()
	{
		// Builds a fresh JalralinAccount for the other player from _OtherCfg section 2. It uses
		// the same index scheme as LoadPlayerInfo but reads fewer fields, and it needs
		// SetOtherCityJson to have run first.
		otherPlayerInfo = null;
		otherPlayerInfo = new JalralinAccount();

		///小组成员信息
		JsonData unionInfo = _OtherCfg[Convert.ToString(2)];

		otherPlayerInfo.UserID = (int)unionInfo [TEServerKey(TEPublicParamCode.UserID,TEPublicParamCode.List)];
		otherPlayerInfo.IconID= (int)unionInfo [TEServerKey(TEBasePParamCode.IconID,TEPublicParamCode.List)];
		otherPlayerInfo.Level =(int)unionInfo [TEServerKey(TEBasePParamCode.LevelValue,TEPublicParamCode.List)];
		otherPlayerInfo.SetExp ((int)unionInfo [TEServerKey(TEBasePParamCode.ExpValue,TEPublicParamCode.List)],false,false);
		otherPlayerInfo.fwb = (int)unionInfo [TEServerKey(TEBasePParamCode.FWBValue,TEPublicParamCode.List)];
		otherPlayerInfo.gold =(int)unionInfo [TEServerKey(TEBasePParamCode.GoldValue,TEPublicParamCode.List)];
		otherPlayerInfo.mj = (int)unionInfo [TEServerKey(TEBasePParamCode.MjValue,TEPublicParamCode.List)];
		otherPlayerInfo.jc = (int)unionInfo [TEServerKey(TEBasePParamCode.JcValue,TEPublicParamCode.List)];
		otherPlayerInfo.unionFlag = (int)unionInfo [TEServerKey(TEBasePParamCode.UnionFlag,TEPublicParamCode.List)];
		otherPlayerInfo.PlayerName = (string)unionInfo [TEServerKey(TEBasePParamCode.NameValue,TEPublicParamCode.List)];

		otherPlayerInfo.MyInfo.VipLevel = (int)unionInfo [TEServerKey(TEBasePParamCode.VIPLevel,TEPublicParamCode.List)];
		otherPlayerInfo.MyInfo.FightPower = (int)unionInfo [TEServerKey(TEBasePParamCode.Power,TEPublicParamCode.List)];
		otherPlayerInfo.MyInfo.FactionPost = (int)unionInfo [TEServerKey(TEBasePParamCode.FactionPost,TEPublicParamCode.List)];
		otherPlayerInfo.MyInfo.FactionGMID = (int)unionInfo [TEServerKey(TEBasePParamCode.FactionGMID,TEPublicParamCode.List)];
		otherPlayerInfo.MyInfo.TrumpetNum = (int)unionInfo [TEServerKey(TEBasePParamCode.TrumpetNum,TEPublicParamCode.List)];

		if(otherPlayerInfo.MyInfo.FactionGMID > 0)
		{
			otherPlayerInfo.MyInfo.Faction = (String)unionInfo[TEServerKey(TEBasePParamCode.Faction,TEPublicParamCode.List)];
		}else
		{
			otherPlayerInfo.MyInfo.Faction = TEPublicFunc.GetPlayerDesc(3,String.Empty);
		}

		// With false, this rebuilds OtherHeroInfoData and otherTeam when OtherUserID() is
		// positive; otherwise it rebuilds the player's own heroes.
		InstanceHeroInfo (false);

		//种族战马刺号
		BattleMateManger bmm = BattleMateManger.getInstance ();
		bmm.loadPlayerRaceData (_OtherCfg[Convert.ToString(13)],false);

		// A positive Star on the enemy race data selects a grade title; otherwise the localized
		// fallback text is used.
		if(bmm.enemyRaceP.Star > 0)
		{
			otherPlayerInfo.MyInfo.FightTitle = ArenaData.Instance().GetGradeNameOrGradeTitleByStateAndGrade(bmm.enemyRaceP.Stage,bmm.enemyRaceP.Grade,true);
		}else
		{
			otherPlayerInfo.MyInfo.FightTitle = TELocalization.Localize ("UIPlayerInfo","3");
		}

		otherPlayerInfo.MyInfo.Ranking = (int)unionInfo[TEServerKey(TEBasePParamCode.Ranking,TEPublicParamCode.List)];
	}
	
	/// <summary>
	/// Clears the bag and refills it from section 1, skipping items whose static ID
	/// Local_Goods_Info does not know. An item with a positive UserID that equals some hero's
	/// HeroStaticGMID is equipped on that hero in its Part slot. Every other item goes into the bag
	/// under its Part. heroInfoData must already hold heroes filled from JSON.
	/// </summary>
	public void LoadAllGoods(bool isFristLoad = false)
	{
		BagInfo.Manage ().NetOffLineMessage ();
		
		JsonData goodList = _dbCfg[Convert.ToString(1)];
		int listCount = goodList.Count;
		for (int i = 0; i < listCount; i++) 
		{
			JsonData list = goodList[i];
			int goodSID = (int)list[TEServerKey(TEEquipParamCode.EquitGMID,TEPublicParamCode.ListThree)];
			GoodsInfo tempInfo = Local_Goods_Info.Manager().GetObj(goodSID);
			if(tempInfo != null)
			{
				GoodsInfo info = new GoodsInfo (list);
				bool isLoadEquit = false;
				if(info.UserID > 0)
				{
					for (int k = 0; k < heroInfoData.Count; k++) 
					{
						MyHeroInfo heroInfo = heroInfoData [k];
						if (heroInfo.HeroStaticGMID == info.UserID) 
						{
							heroInfo.UpdateEqit (info.Part, info);
							isLoadEquit = true;
							break;
						}
					}
				}
				
				if(!isLoadEquit)
				{
					BagInfo.Manage ().AddGoodByKind (info.Part, info);
				}
			}
		}

		if (!isFristLoad) 
		{
			ClothesInfo.GetManager().InstanceClothesByService(_dbCfg [Convert.ToString (5)],true);
			
			TEPublicFunc.UpdateAllHeroParam();
		}
	}
	
	///load SoulGoods
	public void LoadSoulGoods()
	{
		// Resets soul data, then adds one entry per element of section 12 with its static ID and
		// its TS and CS values.
		ImproveInfo.Manager().NetOffLineMessage();
		
		JsonData goodList = _dbCfg [Convert.ToString (12)];
		int listCount = goodList.Count;
		for (int i = 0; i < listCount; i++) 
		{
			JsonData list = goodList[i];
			int sid = (int)list[TEServerKey(TEPublicParamCode.ListStaticID,TEPublicParamCode.ListThree)];
			int ts = (int)list[TEServerKey(TEHeroSoulPParamCode.TS,TEPublicParamCode.ListThree)];
			int cs = (int)list[TEServerKey(TEHeroSoulPParamCode.CS,TEPublicParamCode.ListThree)];
			ImproveInfo.Manager().AddSoulById(sid,ts,cs);
		}
	}	
	///英雄上阵信息
	public void LoadFightTeam(bool isFirstLoad = false)
	{
		// Puts the Battle field of each hero in section 4 into team 1 and team 2 of either
		// otherTeam or the own FightTeamManager. otherTeam is used only when OtherUserID() is
		// positive outside the faction city, and first load forces the own team.
		JsonData herowork = null;

		int otherUserID = 0;

		if(!isFirstLoad)
		{
			otherUserID = TESceneMagBase.GetManager().OtherUserID();
		}

		if(otherUserID > 0 && TESceneMagBase.GetManager().state != TESceneMagBase.SceneState.FactionCity)
		{
			otherTeam.InstanceList();
			herowork = _OtherCfg[Convert.ToString(4)];
		}else
		{
			FightTeamManager.GetManager ().NetOffLineMessage ();
			herowork = _dbCfg[Convert.ToString(4)];
			FightTeamManager.GetManager().InstanceList();
		}

		for (int i = 0; i < herowork.Count; i++) 
		{
			JsonData relist = herowork[i];
			
			int heroid = (int)relist[TEServerKey(TEHeroPParamCode.HeroStaticID,TEPublicParamCode.ListTwo)];
			
			HeroHearParam heroinfoparam = HeroHearInfo.Instance().GetHeroHearParam(heroid);
			
			string idstr = String.Empty + relist[TEServerKey(TEHeroPParamCode.Battle,TEPublicParamCode.ListTwo)];
			// The value is split on '_' and a single part is duplicated. So "3" gives 3 to both
			// teams, while "2_5" gives 2 to team 1 and 5 to team 2.
			List<String> tempSArray = TEStaticDataManger.getInstance().splitByStr(idstr,"_");
			if(tempSArray.Count == 1)
			{
				//如果解析后是个数组，继续走默认||分割
				tempSArray.Add(tempSArray[0]);
			}
			if(otherUserID > 0  && TESceneMagBase.GetManager().state != TESceneMagBase.SceneState.FactionCity)
			{
				// otherTeam is created by InstanceHeroInfo in the same other-player pass;
				// otherwise it is null here.
				otherTeam.ChangeTeam(1,null,heroinfoparam.keyname,int.Parse(tempSArray[0]),false);
				otherTeam.ChangeTeam(2,null,heroinfoparam.keyname,int.Parse(tempSArray[1]),false);
			}else
			{
				FightTeamManager.GetManager().ChangeTeam(1,null,heroinfoparam.keyname,int.Parse(tempSArray[0]),false);
				FightTeamManager.GetManager().ChangeTeam(2,null,heroinfoparam.keyname,int.Parse(tempSArray[1]),false);
			}
		}
	}

	///load faction skill
	public void LoadFactionSkill(JsonData tempData)
	{
		// Hands the faction skill section straight to FactionSkillData.
		FactionSkillData.Manager().FactionSkill(tempData);
	}
	
	///load all building
	public void LoadAllBuilding(int userID)
	{
		// Reads section 3 of _OtherCfg when userID is positive, else of _dbCfg. maxID tracks the
		// largest building ID seen, including buildings that are skipped because the config marks
		// them absent.
		int maxID = -1;
		JsonData _buidingData = null;
		if (userID > 0)
		{
			//别人的信息
			_buidingData = _OtherCfg[Convert.ToString(3)];
		} else
		{
			//自己的信息
			_buidingData = _dbCfg[Convert.ToString(3)];
		}

		int infoCount =_buidingData.Count;
		// The building count is added to the expected load count. Each skipped building is counted
		// as loaded at once, so the total can still be reached.
		TESceneMagBase.GetManager().MaxLoadCountAdd(FristLoadEnum.Building,infoCount);

		//设置为空
		BuildingGM.Manager().allBuidingInfo.Clear();
		
		for(int j =0; j <infoCount; j++)
		{
			JsonData infodata =_buidingData[j];
			
			// 模型名字
			string objName = (string)infodata[TEServerKey(TEBuildParamCode.BuildingKeyName,TEPublicParamCode.ListTwo)];
			//组
			string gm = (string)infodata[TEServerKey(TEBuildParamCode.BuildingUnitTopL,TEPublicParamCode.ListTwo)];
			int gmid = (int)infodata[TEServerKey(TEPublicParamCode.ListStaticID,TEPublicParamCode.ListTwo)];
			int activeint = (int)infodata[TEServerKey(TEBuildParamCode.BuilingActive,TEPublicParamCode.ListTwo)];
			int mj = (int)infodata[TEServerKey(TEBuildParamCode.BuildingMijing,TEPublicParamCode.ListTwo)];
			int uptime = (int)infodata[TEServerKey(TEBuildParamCode.BuildingUptime,TEPublicParamCode.ListTwo)];
			int uptimeend = (int)infodata[TEServerKey(TEBuildParamCode.Building_UpEndTime,TEPublicParamCode.ListTwo)];


			int state = 1;
			
			Vector3 angle = new Vector3(0,(int)infodata[TEServerKey(TEBuildParamCode.BuildingAngle,TEPublicParamCode.ListTwo)],0);

			int l = 0;
			int h = 0;
			
			// gm holds the top-left tile as two '_'-separated integers; "3_5" gives l 3 and h 5. A
			// value without '_' throws IndexOutOfRangeException at lh[1].
			string[] lh = gm.Split ('_');
			l = int.Parse (lh [0]);
			h = int.Parse (lh [1]);

			
			string name = String.Empty;
			int ind = 0;
			
			// Key names are a letter followed by a number. "r12" gives name "r" and ind 12 and is
			// checked as "r12". "base0" gives name "base" and ind 0; it is checked as "base0" but
			// registered as plain "base".
			if(objName == "base0")
			{
				name = "base";
			} else
			{
				name = objName.Substring(0, 1);
				ind = int.Parse(objName.Substring(1, objName.Length - 1));
			}

			bool exists = (bool)TEConfManager.Manager().FindVerInfo("build",name + ind,"bool");

			if(!exists)
			{
				//不实例化已删除的
				TESceneMagBase.GetManager().LoadCountAdd(FristLoadEnum.Building);
				if(maxID == -1)
				{
					maxID = gmid;
				}

				if(maxID <gmid)
				{
					maxID = gmid;
				}
				
			}else
			{
				if(name.Equals("base"))
				{
					// The base ignores the server tile and is placed at 2,3.
					l = 2;
					h = 3;
					BuildingGM.Manager().InsertBuidingInfo(gmid,name,state,l,h,mj,uptime,uptimeend,angle,activeint);
				}else
				{
					BuildingGM.Manager().InsertBuidingInfo(gmid,name + ind,state,l,h,mj,uptime,uptimeend,angle,activeint);
				}

				if(maxID == -1)
				{
					maxID = gmid;
				}
				
				if(maxID <gmid)
				{
					maxID = gmid;
				}
			}
	
		}

		//用户的信息
		if(userID == -1)
		{
			// Only the own city (userID -1) sets the next building ID, two above the largest ID
			// seen: a largest ID of 41 gives 43, and no buildings at all give 1.
			BuildingGM.Manager().SETMAXGMID = maxID + 2;
		}

		///加载所有建筑
		BuildingGM.Manager().LoadAllBuiding();
	}

	///刷新的时候加载建筑数据
	public void loadBuildingRefreshFromServer()
	{
		// Syncs already placed buildings with _dbCfg section 3 after a reconnect. Models not in
		// the scene are instantiated, existing ones get a new level, timers and active value, and
		// moved ones are re-tiled. Afterwards every model whose GMID is above the largest ID in
		// the data is destroyed.
		int maxID = -1;

		//自己的信息
		JsonData _buidingData = _dbCfg[Convert.ToString(3)];
		
		for(int j =0; j <_buidingData.Count; j++)
		{
			JsonData infodata =_buidingData[j];
			
			// 模型名字
			string objName = (string)infodata[TEServerKey(TEBuildParamCode.BuildingKeyName,TEPublicParamCode.ListTwo)];
			//组
			string gm = (string)infodata[TEServerKey(TEBuildParamCode.BuildingUnitTopL,TEPublicParamCode.ListTwo)];
			int gmid = (int)infodata[TEServerKey(TEPublicParamCode.ListStaticID,TEPublicParamCode.ListTwo)];
			int activeint = (int)infodata[TEServerKey(TEBuildParamCode.BuilingActive,TEPublicParamCode.ListTwo)];
			int mj = (int)infodata[TEServerKey(TEBuildParamCode.BuildingMijing,TEPublicParamCode.ListTwo)];
			int uptime = (int)infodata[TEServerKey(TEBuildParamCode.BuildingUptime,TEPublicParamCode.ListTwo)];
			int uptimeend = (int)infodata[TEServerKey(TEBuildParamCode.Building_UpEndTime,TEPublicParamCode.ListTwo)];
			
			
			int state = 1;
			
			Vector3 angle = new Vector3(0,(int)infodata[TEServerKey(TEBuildParamCode.BuildingAngle,TEPublicParamCode.ListTwo)],0);
			
			int l = 0;
			int h = 0;
			
			string[] lh = gm.Split ('_');
			l = int.Parse (lh [0]);
			h = int.Parse (lh [1]);

			string name = String.Empty;
			int ind = 0;
			
			if(objName == "base0")
			{
				name = "base";
			} else
			{
				name = objName.Substring(0, 1);
				ind = int.Parse(objName.Substring(1, objName.Length - 1));
			}
			
			bool exists = (bool)TEConfManager.Manager().FindVerInfo("build",name + ind,"bool");
			
			if(!exists)
			{
				if(maxID == -1)
				{
					maxID = gmid;
				}
				
				if(maxID <gmid)
				{
					maxID = gmid;
				}
				
			}else
			{
				JalralinModel model = BuildingGM.Manager().FindBuildingWithKeys(name,ind,gmid);
				
				// A building present in the data but not found in the scene is created with an
				// empty callback; the base is created under plain "base".
				if(model == null)
				{
					//缺少建筑物实例化
					if(name.Equals("base"))
					{
						BuildingGM.InstanceByName(gmid,name,state,l,h,mj,uptime,uptimeend,angle,activeint,null,obj =>{});
					}else
					{
						BuildingGM.InstanceByName(gmid,name + ind ,state,l,h,mj,uptime,uptimeend,angle,activeint,null,obj =>{});
					}
				}else
				{
					//刷新操作
					model.Active = activeint;
					model.mjLevel = mj;
					model.mjUpCurrentTime = uptime;
					model.mjUpEndTime = uptimeend;

					// A category "r" building with index 1 is handled as a MoProducer: its storage
					// takes the active value and production restarts from the server record time.
					// Other "r" buildings call AddProToStorage with 0 and the account's mj.
					if(model.category.Equals("r"))
					{
						if(model.cateIndex == 1)
						{
							MoProducer producer = model as MoProducer;
							
							producer.InStroge = activeint;

							producer.RestartProduce((int)TEServerTimer.Instance ().Record);
						}else
						{
							BuildingGM.Manager().AddProToStorage(0,JalralinAccount.Manager().mj);
						}
					}else if(model.category.Equals("f") || model.category.Equals("n"))
					{
						// For category "n" index 4 with heroes in training, the effect object is
						// hidden and each training hero's state is applied again.
						if(model.category.Equals("n") && model.cateIndex == 4 && model.trainingHeroDict.Count > 0)
						{
							//设置视野无效
							model.xunEffect.gameObject.SetActive(false);

							foreach(int key in model.trainingHeroDict.Keys)
							{
								//遍历添加
								BuildingGM.Manager().TrainingHeroStateChange(null,model.trainingHeroDict[key],model);
							}
						}
					}else
					{
						// Any other category turns its Animation child to the server Y angle,
						// keeping its current X and Z.
						Transform trans = model.transform.Find("Animation/"+this.name) as Transform;

						if(trans != null)
						{
							trans.localEulerAngles = new Vector3 (trans.localEulerAngles.x,angle.y,trans.localEulerAngles.z);
						}
					}


					// When the server tile differs, the old tiles are freed before the model
					// moves; the base stays at 2,3.
					if(model.unitTopL.x != l || model.unitTopL.y != h)
					{
						BuildingGM.Manager().freeTile(model.unitTopL,new intVec2D((int)model.col,(int)model.row));
						
						if(name.Equals("base"))
						{
							//底座固定位置
							l = 2;
							h = 3;
							model.setUnitForTopL(new intVec2D(l,h));
						}else
						{
							model.setUnitForTopL(new intVec2D(l,h));
						}
					}
				}

				if(maxID == -1)
				{
					maxID = gmid;
				}
				
				if(maxID <gmid)
				{
					maxID = gmid;
				}
			}
		}

		//去多
		compaireModelList (ref BuildingGM.Manager ()._StorageBuildings, maxID);
		compaireModelList (ref BuildingGM.Manager ()._ProBuildings, maxID);
		compaireModelList (ref BuildingGM.Manager ()._FuncBuildings, maxID);
		compaireModelList (ref BuildingGM.Manager ()._otherBuildings, maxID);

		// Same rule as in LoadAllBuilding: the next building ID is two above the largest ID seen.
		BuildingGM.Manager().SETMAXGMID = maxID + 2;

		// Destroyed models leave assets without users; unloading them and forcing a collection
		// reclaims that memory.
		Resources.UnloadUnusedAssets ();
		System.GC.Collect ();
	}

	/// <summary>
	/// Keeps models with a GMID at or below compairGMID and destroys the rest with
	/// DestroyImmediate. Survivors are gathered in a new list first, because a List cannot be
	/// changed while foreach enumerates it. The original list object is then refilled, so the list
	/// held by BuildingGM sees the result.
	/// </summary>
	void compaireModelList(ref List<JalralinModel> modelist,int compairGMID)
	{
		List<JalralinModel> newList = new List<JalralinModel> ();

		foreach(JalralinModel model in modelist)
		{
			if(model.GMID > compairGMID)
			{
				UnityEngine.GameObject.DestroyImmediate(model.gameObject);
			}else
			{
				newList.Add(model);
			}
		}

		//清空原有的
		modelist.Clear ();

		modelist.AddRange (newList);
	}

	///初始化首次加载需要的界面
	public void InstanceFirstUI()
	{
		// Opens the main window. If no Main_UI exists yet, one more UI item is added to the
		// expected load count; otherwise the existing one is reactivated first.
		TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();

		if(TESceneMagBase.GetManager().FindUI("Main_UI") == null)
		{
			//主界面
			TESceneMagBase.GetManager().MaxLoadCountAdd(FristLoadEnum.UI,1);
		}else
		{
			//激活主界面
			TESceneMagBase.GetManager().FindUI("Main_UI").gameObject.SetActive(true);
		}
		TEWindowManager.OpenWindow(scene,"Main/UI",TEWindow.WindowLayer.Base,null,WindowModel.Main_UI);
	}

	///初始化英雄背包
	public void InstanceHeroInfo(bool isFirstLoad = false)
	{
		// Other-player data is dropped on every call. One locked placeholder is made per
		// heroStaticID entry, with SortID 1, 2, ... following the sorted IDs, quality 3, star 1,
		// level 1 and no equipment or clothes. Placeholders go to OtherHeroInfoData when
		// OtherUserID() is positive, otherwise to heroInfoData, which is reused and cleared if it
		// exists. Unless isFirstLoad is set, JSON is then applied, the list sorted and the fight
		// team loaded.
		this.OtherHeroInfoData = null;
		otherTeam = null;
		//重新加载其他人信息
		int otherUserID = 0;
		if(!isFirstLoad)
		{
			otherUserID = TESceneMagBase.GetManager().OtherUserID();
		}
		
		if(otherUserID > 0)
		{
			otherTeam = new FightTeamManager();
			OtherHeroInfoData = new List<MyHeroInfo>();
		}else if(this.heroInfoData == null)
		{
			heroInfoData = new List<MyHeroInfo>();
		}
		else
		{
			JalralinDeBuger.Log("重新加载了数据");
			heroInfoData.Clear();
		}

		for(int i = 1;i <= heroStaticID.Count;i++)
		{
			MyHeroInfo heroInfo = new MyHeroInfo();
			
			HeroHearParam info = HeroHearInfo.Instance().GetHeroHearParam(heroStaticID[i-1].ID);
			// keyname is split like a building name: "h7" gives KeyName "h" and HeroID 7, and
			// GetHeroInfoWithName joins them back.
			heroInfo.KeyName = info.keyname.Substring(0,1);
			heroInfo.HeroID = int.Parse(info.keyname.Substring(1,info.keyname.Length-1));
			heroInfo.UserID = JalralinAccount.Manager().UserID;
			heroInfo.SortID = i;
			heroInfo.IsLock = true;
			
			
			heroInfo.Pz = 3;
			heroInfo.Star = 1;
			
			heroInfo.EqitID1 =  -1;
			heroInfo.EqitGoods1 = null;
			heroInfo.EqitID2 =  -1;
			heroInfo.EqitGoods2 = null;
			heroInfo.EqitID3 = -1;
			heroInfo.EqitGoods3 =null;
			
			heroInfo.ClothesID = -1;
			heroInfo.ClothesGoods = null;
			
			heroInfo.Level = 1;
			heroInfo.HeroStaticGMID = heroStaticID[i-1].ID;

			if(otherUserID > 0)
			{
				OtherHeroInfoData.Add(heroInfo);
			}else
			{
				heroInfoData.Add(heroInfo);
			}
		}
		
		//需要重新初始化
		if(!isFirstLoad)
		{
			LoadHeroInfoByJson(isFirstLoad);
	
			if(otherUserID > 0)
			{
				OtherHeroInfoData.Sort(compare);
			}else
			{
				heroInfoData.Sort(compare);
			}
			
			LoadFightTeam(isFirstLoad);
		}
	}
	
	///load heroInfo by json
	private void LoadHeroInfoByJson(bool isFirstLoad = false)
	{
		// Overwrites the placeholders with section 4 data. Own heroes are used unless
		// OtherUserID() is positive outside the faction city, and on first load it uses own data
		// and treats networking as on without checking. Each hero first loses its equipment,
		// clothes and limit time, then the array is searched for its HeroStaticGMID. Heroes not
		// found stay locked with placeholder values.
		JsonData heroStaticArray = null;

		List<MyHeroInfo> _heroInfoData = null;

		int otherUserID = 0;

		bool isNetActive = true;

		if(!isFirstLoad)
		{
			otherUserID = TESceneMagBase.GetManager().OtherUserID();
			isNetActive = TESceneMagBase.isNetWork;
		}
		
		if(otherUserID > 0 && TESceneMagBase.GetManager().state != TESceneMagBase.SceneState.FactionCity)
		{
			//炼狱战场城池英雄信息不重新获取
			//重新加载其他人信息
			heroStaticArray = _OtherCfg[Convert.ToString(4)];
			_heroInfoData = OtherHeroInfoData;
		}else
		{
			// CurrentTrainingC is recounted from zero, adding one per own hero whose training
			// building ID is positive.
			CurrentTrainingC = 0;
			heroStaticArray = _dbCfg[Convert.ToString(4)];
			_heroInfoData = heroInfoData;
		}

		for(int i = 0; i < _heroInfoData.Count;i++)
		{
			MyHeroInfo heroInfo = _heroInfoData[i];

			heroInfo.EqitID1 =  -1;
			heroInfo.EqitGoods1 = null;
			heroInfo.EqitID2 = -1;
			heroInfo.EqitGoods2 = null;
			heroInfo.EqitID3 = -1;
			heroInfo.EqitGoods3 = null;

			heroInfo.ClothesID = -1;
			heroInfo.ClothesGoods = null;

			heroInfo.LimitTime = -1;

			for(int j = 0; j < heroStaticArray.Count;j++)
			{
				JsonData heroInfoT = heroStaticArray[j];
				if((int)heroInfoT[TEServerKey(TEHeroPParamCode.HeroStaticID,TEPublicParamCode.ListTwo)]  == heroInfo.HeroStaticGMID)
				{
					heroInfo.Pz = (int)heroInfoT[TEServerKey(TEHeroPParamCode.HeroPz,TEPublicParamCode.ListTwo)];
					heroInfo.Level = (int)heroInfoT[TEServerKey(TEHeroPParamCode.HeroLV,TEPublicParamCode.ListTwo)];
					heroInfo.Star = (int)heroInfoT[TEServerKey(TEHeroPParamCode.HeroStar,TEPublicParamCode.ListTwo)];
					heroInfo.HeroStaticGMID = (int)heroInfoT[TEServerKey(TEHeroPParamCode.HeroStaticID,TEPublicParamCode.ListTwo)];
					heroInfo.ClothesID = (int)heroInfoT[TEServerKey(TEHeroPParamCode.ClotheGMID,TEPublicParamCode.ListTwo)];
					
					if(heroInfo.ClothesID  > 0 )
					{
						heroInfo.ClothesGoods = Local_Goods_Info.Manager().GetObj((int)heroInfo.ClothesID,2);
					}
					
					heroInfo.IsLock = false;
					
					string potionInfo = (string)heroInfoT[TEServerKey(TEHeroPParamCode.HeroIH,TEPublicParamCode.ListTwo)];
					
					heroInfo.PotionList.Clear();
					
					// The potion field is a comma-separated string, and its parts replace the
					// hero's potion list.
					heroInfo.PotionList.AddRange(TEStaticDataManger.getInstance().splitByStr(potionInfo,","));
					
					//训练时间
					if(isNetActive)
					{
						int trained = (int)heroInfoT[TEServerKey(TEHeroPParamCode.BuildIDOfTraining,TEPublicParamCode.ListTwo)];
						if(trained > 0)
						{
							heroInfo.CurrentTrainingTime = (int)heroInfoT[TEServerKey(TEHeroPParamCode.TraningStartTime,TEPublicParamCode.ListTwo)];
							heroInfo.EndTraningTime = (int)heroInfoT[TEServerKey(TEHeroPParamCode.TraningEndTime,TEPublicParamCode.ListTwo)];
							heroInfo.UpdateTimeTraind = (int)heroInfoT[TEServerKey(TEHeroPParamCode.UpdateTimeTraind,TEPublicParamCode.ListTwo)];
							heroInfo.InTrainedBuildID = trained;
							CurrentTrainingC ++;

						}else
						{
							heroInfo.CurrentTrainingTime = -1;
							heroInfo.EndTraningTime = -1;
							heroInfo.UpdateTimeTraind = -1;
							heroInfo.InTrainedBuildID = trained;
							//处理是否未佣兵英雄
							if(trained == -1)
							{
								//减去技能影响看看是否是佣聘英雄
								FPKStaticData data = FactionPKData.GetManager().DataByHeroID(heroInfo.HeroStaticGMID);
								
								if(data != null)
								{
									//通过PK情况修正英雄数据,
									heroInfo.Level = JalralinAccount.Manager().Level;
									heroInfo.Pj = data.Pj;

									QualityInfo info = QualityData.Manager().GetCurrentInfoByQu(heroInfo.Pj);
									// The quality row ID holds quality and star together: Id 305
									// gives Pz 3 and Star 5.
									heroInfo.Pz = info.Id/100;
									heroInfo.Star = info.Id - heroInfo.Pz * 100;
								}

								heroInfo.IsOverdue = true;
								
								//是当前奖励英雄，且是工会的是在激活时间之内
								if(FactionPKData.GetManager().thisTimeData.Heroid == heroInfo.HeroStaticGMID)
								{
									//确定指定工会内，
									if(FactionPKData.GetManager().MyUnionInStored())
									{
										//激活时间
										int timeYear = int.Parse(FactionPKData.GetManager().unionRewardGetStatue[2]); 
										
										if(timeYear >= FactionPKData.GetManager().occupyFactionStartTime && timeYear <= FactionPKData.GetManager().occupyFactionEndTime)
										{
											heroInfo.IsOverdue = false;
											
											JalralinDeBuger.Log("英雄ID:" + heroInfo.HeroStaticGMID + ",在胜利工会激活成功");
										}else
										{
											JalralinDeBuger.Log("英雄ID:" + heroInfo.HeroStaticGMID + ",在胜利工会还未激活");
										}
									}else
									{
										JalralinDeBuger.Log("英雄ID:" + heroInfo.HeroStaticGMID + ",不在胜利工会");
									}
								}else
								{
									JalralinDeBuger.Log("英雄ID:" + heroInfo.HeroStaticGMID + ",不在当前胜利工会奖励中");
								}
								
							}
						}
					}

					//体力信息
					heroInfo.vigorBase.VigorSTime = (int)heroInfoT[TEServerKey(TEHeroPParamCode.VigorRecoverTimer,TEPublicParamCode.ListTwo)];
					heroInfo.vigorBase.VigorCount = (int)heroInfoT[TEServerKey(TEHeroPParamCode.VigorCount,TEPublicParamCode.ListTwo)];

					heroInfo.vigorBase.UpdateVigor(heroInfo);//矫正体力
					
					//对别人而言不加载他人秘文
					if(otherUserID <= 0)
					{
						// Spar lists are loaded only for own heroes.
						MagicSparManger.getInstance().GetHeroSparList(heroInfo.UserID,heroInfo.HeroStaticGMID,ref heroInfo.SparList);
					}
					
					//刷新英雄效果和衣服
					CityHero temp = TECityRoleManager.Manger().FindCityHeroByInfo (heroInfo);
					if(temp != null)
					{
						temp.SetHero(heroInfo);
					}

					// A hero takes at most one array entry; the search stops at the first match.
					break;
				}
			}

			// Own heroes get ResetParem whether or not they matched an entry.
			if(otherUserID <= 0)
			{
				//在没有登录的时候初始化属性数据
				heroInfo.ResetParem();
			}
		}
	}

	///获取英雄信息
	public List<MyHeroInfo> GetHeroInfo()
	{
		return heroInfoData;
	}

	///根据id获得改英雄的出战信息
	public MyHeroInfo GetHeroInfoWithGMID(int GMID)
	{
		// Linear search of own heroes by HeroStaticGMID; returns null when none matches.
		foreach(var info in heroInfoData)
		{
			if(info.HeroStaticGMID == GMID)
			{
				return info;
			}
		}

		return null;
	}


	
	///根据英雄kname获得改英雄的出战信息
	public MyHeroInfo GetHeroInfoWithName(string kName)
	{
		foreach(var info in heroInfoData)
		{
			if(info.KeyName + info.HeroID == kName)
			{
				return info;
			}
		}
		
		return null;
	}

	/// <summary>
	/// Returns the zero-based position of the hero whose KeyName plus HeroID equals name. When none
	/// matches it returns heroInfoData.Count, not -1.
	/// </summary>
	public int GetHeroIndexByName(string name)
	{
		int back = 0;

		foreach(var info in heroInfoData)
		{
			if((info.KeyName + info.HeroID).Equals(name))
			{
				return back;
			}

			back ++;
		}

		return back;
	}



	///刷新list的内容
	public void HeroSort()
	{
		heroInfoData.Sort (compare);
	}

	///排序算法
	public int compare(MyHeroInfo a, MyHeroInfo b)
	{
		// Sort order: unlocked heroes first, then IsOverdue false before true, then higher Pz,
		// Star, Level and finally higher SortID. Between two unlocked heroes, Pz 4 comes before Pz
		// 3; with equal Pz, Star and Level, SortID 5 comes before SortID 2.
		if(a.IsLock && !b.IsLock)
		{
			return 1;
		}else if(!a.IsLock && b.IsLock)
		{
			return -1;
		}

		//已解锁的英雄判断是否佣兵
		if(a.IsOverdue != b.IsOverdue)
		{
			return a.IsOverdue.CompareTo(b.IsOverdue);
		}

		if (a.Pz > b.Pz)
		{
			return -1;
		}else if (a.Pz < b.Pz)
		{
			return 1;
		}else
		{
			if(a.Star > b.Star)
			{
				return -1;
			}else if(a.Star < b.Star)
			{
				return 1;
			}else
			{
				if(a.Level > b.Level)
				{
					return -1;
				}else if(a.Level < b.Level)
				{
					return 1;
				}else
				{
					if(a.SortID > b.SortID)
					{
						return -1;
					}else if(a.SortID < b.SortID)
					{
						return 1;
					}else
					{
						return 0;
					}
				}
			}
		}
	}

	///不退出记载设置json
	public static string LoadStreamingAssetsFile(string path,string name)
	{
		// Reads a whole text file from streaming assets. The Windows editor reads under Raw in
		// dataPath, Android reads from inside the package through WWW, and other platforms read
		// StreamingAssets under dataPath. getStreamingAssetsPath builds the same three paths.
		FileInfo fi ;
		
		
		String back = string.Empty;

		
		if(UnityEngine.Application.platform == RuntimePlatform.WindowsEditor)
		{
			String direc = UnityEngine.Application.dataPath + "/Raw/"+ path+"/" + name;
			fi = new FileInfo(direc);
		 	var sr = fi.OpenText();
			back = sr.ReadToEnd();
			sr.Close();
		}else if(UnityEngine.Application.platform == RuntimePlatform.Android)
		{
			String jarPath = "jar:file://" + UnityEngine.Application.dataPath + "!/assets/" + path + "/" + name;
			WWW www = new WWW(jarPath);
			int count = 0;
			while (!www.isDone && count < 1000) { count++; System.Threading.Thread.Sleep(1); }
			back = www.text;
		}else
		{
			fi = new FileInfo(UnityEngine.Application.dataPath + "/StreamingAssets/"+ path +"/"+ name);
			var sr = fi.OpenText();
			back = sr.ReadToEnd();
			sr.Close();
		}

		return back;
	}

	/// <summary>
	/// Reads the file as above and passes its characters to JalralinEncrypt.DecryptBytes, returning
	/// the result as a string.
	/// </summary>
	public static string LoadStreamingAssetsFileAndDecrypt(string path, string name)
	{
		string encVal = LoadStreamingAssetsFile (path,name);
		char[] arr = encVal.ToCharArray ();
		return new string (JalralinEncrypt.DecryptBytes (arr));
	}

	///获取路线文件地址
	public static string getStreamingAssetsPath(string path,string name)
	{
		String fi ;
		
		
		if(UnityEngine.Application.platform == RuntimePlatform.WindowsEditor)
		{
			String direc = UnityEngine.Application.dataPath + "/Raw/"+ path+"/" + name;
			fi = direc;
		}else if(UnityEngine.Application.platform == RuntimePlatform.Android)
		{
			String jarPath = "jar:file://" + UnityEngine.Application.dataPath + "!/assets/" + path + "/" + name;
			fi = jarPath;
		}else
		{
			fi = UnityEngine.Application.dataPath + "/StreamingAssets/"+ path +"/"+ name;
		}
		
		return fi;
	}
	
	///不退出记载设置json
	public static string LoadPersistentDataFile(string name,bool aptEnter)
	{
		// Returns null, after logging the exception message, if the file cannot be opened or read.
		// With aptEnter each line is followed by '\n', the last line included; without it the
		// lines are joined with no separator.
		String back = String.Empty;

		StreamReader sr = null;
		
		try
		{
			sr = File.OpenText(Application.persistentDataPath + "//" + name); 
		}
		catch(Exception e)
		{
			JalralinDeBuger.Log(e.Message);
			return null;
		}
		
		try
		{
			string line;
			System.Text.StringBuilder sBuilder = new System.Text.StringBuilder();
			
			while ((line = sr.ReadLine()) != null) 
			{
				if(aptEnter)
				{
					sBuilder.Append(line+'\n');
				}else
				{
					sBuilder.Append(line);
				}
			}
			sr.Close();
			
			sr.Dispose();
			
			back = sBuilder.ToString();
		}
		catch(Exception e)
		{
			JalralinDeBuger.Log(e.Message);
			return null;
		}
		
		return back;
	}


	/// <summary>
	/// Writes data plus a line ending to a file in persistent data. isOverData deletes any existing
	/// file first; otherwise the line is appended to an existing file, or a new file is created.
	/// </summary>
	public static void SaveToPersistentData(string name,string data,bool isOverData)
	{
		string path = Application.persistentDataPath + '/' + name;

		StreamWriter sw;
		FileInfo t = new FileInfo(path);

		//是否覆盖数据
		if (isOverData) 
		{
			t.Delete();
		}

		if(!t.Exists)
		{
			sw = t.CreateText();
		}else
		{
			sw = t.AppendText();
		}

		sw.WriteLine(data);
		sw.Close();
		sw.Dispose();
	}
	
	/// <summary>
	/// Both branches take streamingAssetsPath, so the result is that folder plus
	/// /work/eldatix/assetbundle on every platform.
	/// </summary>
	public static String GetSavePath()
	{
		String secFile;
		if ((UnityEngine.Application.platform == RuntimePlatform.Android)|| (UnityEngine.Application.platform == RuntimePlatform.WindowsEditor))
		{
			secFile = UnityEngine.Application.streamingAssetsPath;
		}
		else
		{
			secFile = UnityEngine.Application.streamingAssetsPath;
		}
		return secFile + "/work/eldatix/assetbundle";
	}
}

/*
 * Keeps the player's fight data (strength, arena tries, stage stars, claimed star rewards) and
 * sends the server requests that start and settle battles, buy or claim strength, and fetch
 * rewards. One shared instance from getInstance holds all state. loadPVPDataInfo and loadPveList
 * fill it from server JSON. Reply handlers then change it in place, mostly only when the reply is
 * OK. A stage battle runs as sendVisitEnterBattleAction, then a caller fills FinishMessage, then
 * OfflineReSendBattleFinishMessage sends it. FinishBattleCalled or BossFightEndCalled reads the
 * reply into finishBattleInfo, records stars and replaces FinishMessage with an empty one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using TEProtocol;
using EldaTix;

//战斗数据: 体力, 竞技场次数, 关卡星级, 战斗开始与结算的请求
public class FightManger
{
	/// <summary>
	/// Signature of the callback that sendVisitRaidFinishBattleAction passes each raid reply to,
	/// whether OK or not.
	/// </summary>
	public delegate void ResponseDelegate(TEResponse response);

	//玩家的战斗数据(服务器的战斗数据记录); 体力上限按玩家等级
	public class FightDataInfo
	{
		/// <summary>
		/// Current strength; the raid, free-claim and buy handlers change it locally without a
		/// reload.
		/// </summary>
		public int Strength;
		public int NextStrength;
		public int BuyStrength;
		public int TerraceTimes;
		public int BuyTerrace;
		public int HeroHandelLevel;
		/// <summary>
		/// Filled with the same value as HeroHandelLevel on every load.
		/// </summary>
		public int HeroHandelLevelDBID;
		/// <summary>
		/// Carried over from the previous FightData when positive, otherwise taken from the
		/// server's HeroHandelLevel, so the first load seeds it and later loads keep it.
		/// </summary>
		public int LastHandeLevel;
		/// <summary>
		/// Compared with a free slot's start time to tell whether that slot was claimed;
		/// sendMessageForFreeStrength sets it to the claim time.
		/// </summary>
		public int NextFreeStrength;
		public int UnionMJCostLimit;
		public int UnionFwbCostLimit;
		public int LimitTeamBoss;
		public int ActivityFubenKeys;
		public int HeroExtralSoulTime;
		/// <summary>
		/// Not in the server data; each load copies it from the previous FightData.
		/// </summary>
		public int ProtectTime;
		public List<string> LimitBuyMJRecord = new List<string>();
		public List<string> ActivityFubenLimit = new List<string>();
		public List<string> ActivityFubenBuy = new List<string>();
		//已领取的星级奖励 "难度_星数"
		public List<string> PveGetReward = new List<string>();

		/// <summary>
		/// Looked up on every read from the level table for the account's current level, so it
		/// follows level-ups with no reload.
		/// </summary>
		public int MaxStrength
		{
			get
			{
				return PlayerData.Mananger().GetObj(JalralinAccount.Manager().Level).MaxStrength;
			}
		}
	}

	//战斗结算消息
	public class BattleFinishMessage
	{
		/// <summary>
		/// Overwritten from the scene manager each time the message is sent, so a value set earlier
		/// is replaced.
		/// </summary>
		public int fubenID;
		public int BeAttackID;
		/// <summary>
		/// Also sent as the star count of a union battle, and read back as the world boss damage
		/// shown by BossFinish.
		/// </summary>
		public int star;
		public bool isWin;
		public int deadHero;
		public int attackRound;
		public string battleMessage = string.Empty;
		public string heroCostEnergy = string.Empty;
	}

	private static FightManger instance = null;

	/// <summary>
	/// Creates the instance on the first call and returns that same one afterwards.
	/// </summary>
	public static FightManger getInstance()
	{
		if (instance == null)
		{
			instance = new FightManger();
		}
		return instance;
	}

	/// <summary>
	/// Replaced with a new object on each loadPVPDataInfo, so a reference kept from before a load
	/// no longer sees later changes.
	/// </summary>
	public FightDataInfo FightData = new FightDataInfo();

	/// <summary>
	/// The battle result waiting to be sent; the finish handlers replace it with a new empty
	/// message once the reply is handled.
	/// </summary>
	public BattleFinishMessage FinishMessage = new BattleFinishMessage();

	//服务器是否已收到战斗(开始或结算)
	public bool IsBattleServered = false;

	/// <summary>
	/// Index i holds stage i + 1; the count is however many entries the server listed or
	/// SetGuanStars padded in.
	/// </summary>
	public List<GuankaInfo> EasyPveList = new List<GuankaInfo>();

	public List<GuankaInfo> HardPveList = new List<GuankaInfo>();

	/// <summary>
	/// One entry per successful raid, appended in reply order; emptied by NetOffLineMessage.
	/// </summary>
	public List<BattleFinishInfo> _finishInfoList = new List<BattleFinishInfo>();

	public BattleFinishInfo finishBattleInfo = new BattleFinishInfo();

	public Dictionary<string, int> _battleReward = new Dictionary<string, int>();

	//世界 BOSS 的战斗数据
	public JsonData worldBossData;

	//英雄熊副本的关卡
	public int HearBearID = 0;

	//花费功勋币的复仇战斗
	public bool getIsCostFwbRevenge = false;

	/// <summary>
	/// Turns a parameter code into the key the server uses for it in the JSON object, always with
	/// ListTwo.
	/// </summary>
	private static int Key(Enum code)
	{
		return JalralinConfig.TEServerKey(code, TEPublicParamCode.ListTwo);
	}

	private static List<string> Split(JsonData data, Enum code)
	{
		// The cast requires the field to be a JSON string.
		return TEStaticDataManger.getInstance().splitByStr((string)data[Key(code)], "|");
	}

	//战斗数据记录
	public void loadPVPDataInfo(JsonData data)
	{
		// Filled in a new object and assigned only at the end, so a missing key or bad cast
		// part-way leaves the old FightData in place.
		FightDataInfo info = new FightDataInfo();
		info.Strength = (int)data[Key(TEFightDataParamCode.Strength)];
		info.NextStrength = (int)data[Key(TEFightDataParamCode.NextStrength)];
		info.BuyStrength = (int)data[Key(TEFightDataParamCode.BuyStrength)];
		info.TerraceTimes = (int)data[Key(TEFightDataParamCode.TerraceTimes)];
		info.BuyTerrace = (int)data[Key(TEFightDataParamCode.BuyTerrace)];
		info.HeroHandelLevel = (int)data[Key(TEFightDataParamCode.HeroHandleLevel)];
		info.HeroHandelLevelDBID = info.HeroHandelLevel;
		// Example: previous value 12, server level 15 gives 12; previous 0, server 15 gives 15.
		info.LastHandeLevel = FightData.LastHandeLevel > 0 ? FightData.LastHandeLevel : info.HeroHandelLevel;
		info.NextFreeStrength = (int)data[Key(TEFightDataParamCode.NextFreeStrength)];
		info.UnionMJCostLimit = (int)data[Key(TEFightDataParamCode.UnionMJCostLimit)];
		info.UnionFwbCostLimit = (int)data[Key(TEFightDataParamCode.UnionFwbCostLimit)];
		info.LimitTeamBoss = (int)data[Key(TEFightDataParamCode.LimitTeamBoss)];
		info.ActivityFubenKeys = (int)data[Key(TEFightDataParamCode.ActivityFubenKeys)];
		info.HeroExtralSoulTime = (int)data[Key(TEFightDataParamCode.HeroExtralSoulTime)];
		info.ProtectTime = FightData.ProtectTime;
		info.LimitBuyMJRecord = Split(data, TEFightDataParamCode.LimitBuyMJ);
		info.ActivityFubenLimit = Split(data, TEFightDataParamCode.ActivityFubenLimit);
		info.ActivityFubenBuy = Split(data, TEFightDataParamCode.ActivityFubenBuy);
		info.PveGetReward = Split(data, TEFightDataParamCode.PveGetReward);
		FightData = info;
	}

	//关卡星级: 普通与困难各一串 "星|星|..." , 按关卡顺序
	public void loadPveList(JsonData data)
	{
		// Each list is rebuilt from scratch, dropping any stars SetGuanStars added locally.
		EasyPveList = LoadStars(data, TEPveParamCode.NormalPVE);
		HardPveList = LoadStars(data, TEPveParamCode.DiffPVE);
	}

	private static List<GuankaInfo> LoadStars(JsonData data, Enum code)
	{
		List<GuankaInfo> list = new List<GuankaInfo>();
		foreach (string star in Split(data, code))
		{
			GuankaInfo info = new GuankaInfo();
			// int.Parse throws on any piece that is not an integer.
			info.Stars = int.Parse(star);
			list.Add(info);
		}
		return list;
	}

	private List<GuankaInfo> PveList(int difficulty)
	{
		// Difficulty 0 picks the normal list; any other value, 1 or negative included, picks the
		// hard list.
		return difficulty == 0 ? EasyPveList : HardPveList;
	}

	//第 sequence 关(从 1 起)的通关信息, 未通过为 null
	public GuankaInfo GetGuanInfo(int sequence, int difficulty)
	{
		List<GuankaInfo> list = PveList(difficulty);
		// Sequence 0, negatives and stages past the list's end all give null.
		if (sequence < 1 || sequence > list.Count)
		{
			return null;
		}
		return list[sequence - 1];
	}

	//一个岛(30 关)的星数
	public int GetGuanStars(int difficulty, int island)
	{
		int stars = 0;
		// Island 0 covers stages 1-30 and island 1 covers 31-60; stages missing from the list add
		// nothing.
		for (int i = island * 30 + 1; i <= island * 30 + 30; i++)
		{
			GuankaInfo info = GetGuanInfo(i, difficulty);
			if (info != null)
			{
				stars += info.Stars;
			}
		}
		return stars;
	}

	public int GetGuanAllStars(int difficulty)
	{
		int stars = 0;
		foreach (GuankaInfo info in PveList(difficulty))
		{
			stars += info.Stars;
		}
		return stars;
	}

	public bool isGetStarReward(int difficulty, int starNum)
	{
		// Example: difficulty 1 and 30 stars looks for "1_30".
		return FightData.PveGetReward.Contains(difficulty + "_" + starNum);
	}

	//记录通关星级
	private void SetGuanStars(int sequence, int difficulty, int stars)
	{
		List<GuankaInfo> list = PveList(difficulty);
		// Pads the list with new entries so the stage's index exists; sequence must be at least 1.
		while (list.Count < sequence)
		{
			list.Add(new GuankaInfo());
		}
		GuankaInfo info = list[sequence - 1];
		// Keeps the best result: stored 3 and new 2 stays 3.
		info.Stars = Mathf.Max(info.Stars, stars);
	}

	private static bool IsOK(TEResponse response)
	{
		return response.responseCode == (int)TEReturnCode.Ok;
	}

	private static JsonData ObjectData(TEResponse response)
	{
		// Null when the reply carries no object data; every caller checks for it.
		string data = response.ObjectData();
		return data != null ? JsonMapper.ToObject(data) : null;
	}

	//进入关卡, 体力不足时不发送并返回 false
	public bool sendVisitEnterBattleAction(int sequence, int isFuben, int difficulty, int param)
	{
		// Compares the stage's cost with current strength but does not deduct it; the result is
		// whatever the API call returns.
		if (PveDataInfo.Instance().GetPveParam(sequence, difficulty).strength > FightData.Strength)
		{
			return false;
		}
		IsBattleServered = false;
		return TEServerAPI.VisitEnterBattleAPI(JalralinAccount.Manager().UserID, sequence, isFuben, difficulty, param, EnterBattleCalled);
	}

	private void EnterBattleCalled(TEOperationCode code, TEResponse response)
	{
		if (IsOK(response))
		{
			IsBattleServered = true;
		}
		else
		{
			// On failure the server's debug text is shown and IsBattleServered stays false.
			TEPublicFunc.AddFlySpriteAndLabel(response.getServerDebug());
		}
	}

	//发送(或断线后重发)战斗结算: 竞技场、组队、世界BOSS、军团战各走自己的请求, 其余为关卡结算
	public void OfflineReSendBattleFinishMessage()
	{
		BattleFinishMessage msg = FinishMessage;
		// Re-read on each call, so a resend uses the fight ID of the scene open at that time.
		msg.fubenID = TESceneMagBase.GetManager().GetFubenID();
		int userID = JalralinAccount.Manager().UserID;
		switch (msg.fubenID)
		{
			case -2:
			case -5:
				//机器人对手(系统匹配)的竞技场战斗走机器人结算
				if (BattleMateManger.getInstance().roomInfo.IsRaceType == (int)RACE_MATE_TYPE.SYSTEM)
				{
					// The two arena branches and the team branch send through other managers, so
					// their replies are not handled here.
					BattleMateManger.getInstance().sendBattleMateRobotFightEndAction(msg.battleMessage, msg.heroCostEnergy);
				}
				else
				{
					BattleMateManger.getInstance().sendBattleMateFightEndMessage(msg.battleMessage, msg.heroCostEnergy);
				}
				break;
			case -6:
				TeamBattleManger.getInstance().sendTeamBattleEndFight(msg.battleMessage, msg.heroCostEnergy);
				break;
			case -7:
				// Copied into a local so the callback sees the value at send time, even after
				// FinishMessage is replaced.
				bool isEnd = msg.isWin;
				TEServerAPI.BossBattle_FightEndAPI(userID, isEnd, msg.star, msg.battleMessage, (c, r) => BossFightEndCalled(isEnd, r));
				break;
			case -11:
				TEServerAPI.UnionBattleFightEndAPI(userID, msg.battleMessage, msg.star, msg.deadHero, msg.attackRound, msg.heroCostEnergy, FinishBattleCalled);
				break;
			// Any other ID, including positive stage IDs, goes through the stage finish request.
			default:
				TEServerAPI.VisitFinishBattleAPI(userID, msg.fubenID, msg.BeAttackID, msg.star, msg.isWin,
					msg.deadHero, msg.attackRound, msg.battleMessage, msg.heroCostEnergy, FinishBattleCalled);
				break;
		}
	}

	//结算回复的ObjectData: [胜利1/0, 星级, 奖励[[id,数量(,GMID)],...](, 世界BOSS的排名文字)], 奖励放入背包
	private BattleFinishInfo ReadFinishInfo(TEResponse response)
	{
		// Starts from the client's own win flag, so a reply without object data still reports the
		// outcome the client sent.
		BattleFinishInfo info = new BattleFinishInfo();
		info.isWin = FinishMessage.isWin;
		JsonData data = ObjectData(response);
		if (data == null)
		{
			return info;
		}
		info.isWin = (int)data[0] == 1;
		info.star = (int)data[1];
		// Items are rewarded straight into the bag here; index 1 of each item is its resource name
		// and index 2 its amount.
		info.goodsInfo = ActivityManger.Instance().GetRewardobjectFromServer(data[2], false, "战斗奖励", true);
		foreach (List<object> item in info.goodsInfo)
		{
			if (item[1].Equals("res_" + ActivityManger.ResExp))
			{
				// Sums every experience item: two with 50 and 30 give exp 80.
				info.exp += (int)item[2];
			}
		}
		if (data.Count > 3)
		{
			// An optional fourth element is stored in DeadheroID.
			info.DeadheroID = (string)data[3];
		}
		return info;
	}

	private void FinishBattleCalled(TEOperationCode code, TEResponse response)
	{
		IsBattleServered = true;
		if (!IsOK(response))
		{
			TEPublicFunc.AddFlySpriteAndLabel(response.getServerDebug());
		}
		BattleFinishMessage msg = FinishMessage;
		// A failed reply shows an empty BattleFinishInfo.
		finishBattleInfo = IsOK(response) ? ReadFinishInfo(response) : new BattleFinishInfo();
		// Stars are kept only for positive fight IDs with at least one star.
		if (msg.fubenID > 0 && finishBattleInfo.star > 0)
		{
			PveParam param = PveDataInfo.Instance().GetPveParam(msg.fubenID);
			if (param != null)
			{
				// The stage table counts difficulty from 1 and PveList from 0, so difficulty 1
				// becomes the normal list.
				SetGuanStars(param.sequence, param.difficulty - 1, finishBattleInfo.star);
			}
		}
		// Reset before the result UI opens, so a later send cannot resend this battle.
		FinishMessage = new BattleFinishMessage();
		if (UIBattle.shared != null)
		{
			UIBattle.shared.ShowResult(finishBattleInfo);
		}
	}

	//世界BOSS: 战斗中每轮上报伤害后等回复, ObjectData为BOSS的血量("gmid_血量_.._.."); 结束时的回复为结算, 打开BossFinish
	private void BossFightEndCalled(bool isEnd, TEResponse response)
	{
		// Mid-fight replies change no state; their health text reaches the net controller only
		// while it is in LockBattleFinish.
		if (!isEnd)
		{
			if (IsOK(response) && JalralinBtNetCtrl.shared != null && JalralinBtNetCtrl.shared.state == BtState.LockBattleFinish)
			{
				JalralinBtNetCtrl.shared.kWorldBossAroundCalled((string)response.responseData[(byte)TEPublicParamCode.ObjectData]);
			}
			return;
		}
		IsBattleServered = true;
		finishBattleInfo = ReadFinishInfo(response);
		BossFinish.Damage = FinishMessage.star;
		TEWindowManager.OpenWindow(TESceneMagBase.GetManager().GetCurrentScene(), "BossFinish/ui", TEWindow.WindowLayer.Dialog, delegate(TEWindow win)
		{
			win.GetComponent<BossFinish>().SetParam(finishBattleInfo);
			// Reset only once the window has opened, so FinishMessage.star is still readable until
			// then.
			FinishMessage = new BattleFinishMessage();
		}, WindowModel.None);
	}

	//扫荡: 成功时扣体力, 奖励(ObjectData [[id, 数量], ..])入账并记入扫荡结果
	public void sendVisitRaidFinishBattleAction(int levelId, ResponseDelegate callback)
	{
		// The callback runs after every reply, OK or not; stats and results change only on OK.
		TEServerAPI.VisitRaidBattleAPI(JalralinAccount.Manager().UserID, levelId, delegate(TEOperationCode code, TEResponse response)
		{
			if (IsOK(response))
			{
				// Strength drops by the stage's cost from the stage table, with no reload.
				FightData.Strength -= PveDataInfo.Instance().GetPveParam(levelId).strength;
				BattleFinishInfo info = new BattleFinishInfo();
				info.isWin = true;
				JsonData data = ObjectData(response);
				if (data != null)
				{
					info.goodsInfo = ActivityManger.Instance().GetRewardobjectFromServer(data, false, "扫荡", true);
				}
				_finishInfoList.Add(info);
			}
			if (callback != null)
			{
				callback(response);
			}
		});
	}

	//领取星级宝箱
	public void sendPveStarRewardAction(int difficulty, int starNum)
	{
		Wait.startWait(string.Empty);
		TEServerAPI.VisitPveGetRewardAPI(JalralinAccount.Manager().UserID, difficulty, starNum, delegate(TEOperationCode code, TEResponse response)
		{
			Wait.stopWait();
			if (IsOK(response))
			{
				// Recorded locally so isGetStarReward turns true at once.
				FightData.PveGetReward.Add(difficulty + "_" + starNum);
				JsonData data = ObjectData(response);
				if (data != null)
				{
					ActivityManger.Instance().GetRewardobjectFromServer(data, true, "评星奖励", true);
				}
				if (starRewardUI.m_instance != null)
				{
					starRewardUI.m_instance.StarGetrewardCalled();
				}
			}
			else
			{
				TEPublicFunc.AddFlySpriteAndLabel(response.getServerDebug());
			}
		});
	}

	//购买竞技场挑战次数
	public bool sendBuyTerraceAction()
	{
		// Fails without sending once the buy count reaches the daily cap.
		if (FightData.BuyTerrace >= (int)BaseDef.MaxBuyTerraceTimes)
		{
			return false;
		}
		// Doubles with each purchase: 0 bought costs 10, 1 costs 20, 2 costs 40.
		int cost = 10 * (int)Mathf.Pow(2, FightData.BuyTerrace);
		if (!JalralinAccount.Manager().IsEnough(0, cost))
		{
			return false;
		}
		// No reply handler is given, so the count and currency below change as soon as the request
		// is sent.
		if (!TEServerAPI.Rankings_BuyTerrace(null))
		{
			return false;
		}
		JalralinAccount.Manager().UserMjOrFWB(0, -cost, "购买挑战次数");
		FightData.BuyTerrace++;
		FightData.TerraceTimes += (int)BaseDef.NumOfBuyTerrace;
		return true;
	}

	//挑战排行榜上的玩家, cost 为消耗的挑战次数
	public void sendRankEnterBattleAction(int rankerID, int cost, int ranking)
	{
		Wait.startWait(string.Empty);
		TEServerAPI.Rankings_BattleStart(rankerID, ranking, delegate(TEOperationCode code, TEResponse response)
		{
			Wait.stopWait();
			if (!IsOK(response))
			{
				TEPublicFunc.AddFlySpriteAndLabel(response.getServerDebug());
				return;
			}
			// Tries are used up only after an OK reply.
			FightData.TerraceTimes -= cost;
			PlayerInfo player = new PlayerInfo();
			player.UserID = rankerID;
			// The opponent ID and the reply's JSON are handed to the scene manager for the fight
			// that follows.
			TESceneMagBase.GetManager().RecordPlayer(player);
			JsonData data = ObjectData(response);
			if (data != null)
			{
				TESceneMagBase.GetManager().RecordVisitData(data.ToJson());
			}
			if (Rankings.m_instance != null)
			{
				Rankings.m_instance.enterBattleStart();
			}
		});
	}

	//进入世界 BOSS 战斗
	public void sendBossBattleFightAction()
	{
		Wait.startWait(string.Empty);
		TEServerAPI.BossBattle_FightStartAPI(JalralinAccount.Manager().UserID, delegate(TEOperationCode code, TEResponse response)
		{
			Wait.stopWait();
			if (!IsOK(response))
			{
				TEPublicFunc.AddFlySpriteAndLabel(response.getServerDebug());
				return;
			}
			worldBossData = ObjectData(response);
			object cost;
			// The fee is optional in the reply and deducted only when present.
			if (response.responseData.TryGetValue((byte)TEPublicParamCode.CostFwb, out cost))
			{
				JalralinAccount.Manager().UserMjOrFWB(0, -(int)cost, "世界BOSS冷却");
			}
			TEWindow win = TEWindowManager.isOpen(WindowModel.BossUI);
			if (win != null)
			{
				win.GetComponentInChildren<BossUI>().AttackBossCalled();
			}
		});
	}

	//time 时刻可领取的免费体力(不在领取时段或已领取为 0); ignoreGot 时不看是否已领取
	public int getClientTimeFreeStrength(int time, bool ignoreGot)
	{
		int zone = (int)TKConfigurationRoot.Shared._verZone;
		DateTime now = TEStaticDataManger.Time_UNIXSTAMP(time);
		// The zone's table is read in triples of start hour, end hour and amount; the i + 2 check
		// skips an incomplete last triple.
		for (int i = 0; i + 2 < BaseArrayDef.FreeStrengthListNum_Ver[zone]; i += 3)
		{
			int start = BaseArrayDef.FreeStrengthList_Ver[zone, i];
			int end = BaseArrayDef.FreeStrengthList_Ver[zone, i + 1];
			// The end hour is not part of the slot: with slot 12-13, 12:59 matches and 13:00 does
			// not.
			if (now.Hour >= start && now.Hour < end)
			{
				DateTime slotStart = new DateTime(now.Year, now.Month, now.Day, start, 0, 0);
				// Example: slot 12-13 worth 10, now 12:30; a last claim at 11:00 gives 10, a claim
				// at 12:05 fails this check and, with no other slot matching, gives 0.
				if (ignoreGot || FightData.NextFreeStrength <= TEStaticDataManger.UNIX_TIMESTAMP(slotStart))
				{
					return BaseArrayDef.FreeStrengthList_Ver[zone, i + 2];
				}
			}
		}
		return 0;
	}

	//体力窗口打开时交给它的刷新, 免费领取后调用
	private TEInstanceFunc.PublicDelegate freeRefresh;

	//领取免费体力, 不可领取时返回 false
	public bool sendMessageForFreeStrength()
	{
		int time = TEServerTimer.Instance().CurrentRecordLocal();
		// Computed before sending, so the amount added on success is the slot's value at request
		// time.
		int num = getClientTimeFreeStrength(time, false);
		if (num <= 0)
		{
			return false;
		}
		TEServerAPI.VisitFreeStrengthAPI(JalralinAccount.Manager().UserID, time, delegate(TEOperationCode code, TEResponse response)
		{
			if (IsOK(response))
			{
				FightData.Strength += num;
				// Makes the current slot read as claimed in later checks.
				FightData.NextFreeStrength = time;
				if (freeRefresh != null)
				{
					freeRefresh();
				}
			}
			else
			{
				TEPublicFunc.AddFlySpriteAndLabel(response.getServerDebug());
			}
		});
		// True means only that the request went out, not that the claim succeeded.
		return true;
	}

	//体力窗口: 有免费体力时领取, 否则购买; refresh 在体力变化后调用
	public void openBuyStrengthUI(Transform parent, TEInstanceFunc.PublicDelegate refresh, bool checkFree)
	{
		int zone = (int)TKConfigurationRoot.Shared._verZone;
		// checkFree false forces the buy view even inside a free slot.
		bool isBuy = !checkFree || getClientTimeFreeStrength(TEServerTimer.Instance().CurrentRecordLocal(), false) <= 0;
		freeRefresh = refresh;
		TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();
		TEWindowManager.OpenWindow(scene, "FreeStrength/ui", TEWindow.WindowLayer.Dialog, delegate(TEWindow win)
		{
			FreeStrengthUI ui = win.GetComponent<FreeStrengthUI>();
			ui._isBuy = isBuy;
			ui._num = BaseArrayDef.NumOfBuyStrength_Ver[zone];
			// The price index is capped at the table's last entry: with 5 prices and 7 buys it
			// uses index 4.
			ui._need = BaseArrayDef.BuyStrengthCost_Ver[zone, Mathf.Min(FightData.BuyStrength, BaseArrayDef.BuyStrengthCostNum_Ver[zone] - 1)];
			ui.callBack = delegate()
			{
				// Pressing the window's button goes through sendBuyStrengthAction with the amount
				// and price shown.
				sendBuyStrengthAction(ui._num, ui._need, refresh);
			};
			ui.UpdateSelf();
		}, WindowModel.FreeStrength);
	}

	//购买体力
	private void sendBuyStrengthAction(int num, int cost, TEInstanceFunc.PublicDelegate refresh)
	{
		// The daily cap is the base limit plus the VIP bonus for "strengthbuy".
		int maxTimes = (int)BaseDef.MaxBuyStrengthTimes + JalralinAccount.Manager().GetVipItemValue("strengthbuy");
		if (FightData.BuyStrength >= maxTimes)
		{
			TEPublicFunc.AddFlySpriteAndLabel(string.Format(TELocalization.Localize("UIPlunder", "2"), 0));
			return;
		}
		// ManagerMoney returns false to stop the purchase before any request is sent.
		if (!TEInstanceFunc.Instance().ManagerMoney(null, string.Empty, 1, cost, "购买体力"))
		{
			return;
		}
		TEServerAPI.VisitBuyStrengthAPI(JalralinAccount.Manager().UserID, delegate(TEOperationCode code, TEResponse response)
		{
			if (!IsOK(response))
			{
				TEPublicFunc.AddFlySpriteAndLabel(response.getServerDebug());
				return;
			}
			// Currency, buy count and strength change only after an OK reply.
			JalralinAccount.Manager().UserMjOrFWB(0, -cost, "购买体力");
			FightData.BuyStrength++;
			FightData.Strength += num;
			if (refresh != null)
			{
				refresh();
			}
		});
	}

	//断线: 清除未完成的扫荡结果
	public void NetOffLineMessage()
	{
		// Also empties _battleReward.
		_finishInfoList.Clear();
		_battleReward.Clear();
	}
}

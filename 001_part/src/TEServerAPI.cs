/*
 * Builds each game-server request as a byte-keyed dictionary and hands it to TEPhotonClient. Every
 * public method chooses an operation code and an action enum, then passes its arguments to Send as
 * alternating keys and values. Send puts the action and the user id under their fixed keys first
 * and returns the client's result unchanged. Most methods take the user id from the caller. The
 * friend, faction and ranking calls read it from JalralinAccount at the moment of the call.
 */
using System;
using System.Collections.Generic;
using TEProtocol;

//游戏服务器每个请求的封装. 每个请求在TEPublicParamCode.Action下带子操作,
//在TEPublicParamCode.UserID下带玩家; 之后是(键, 值)对:
//子操作有ParamCode枚举时用其键, 否则用GMID表示所操作的对象,
//以及ClientTime, PlayerFightPower, HeroCostEnergy, 没有自己的键的值用ObjectData(多个这样的值
//依次用该枚举最后一个数据键之后的编号)
public class TEServerAPI
{
	/// <summary>
	/// keyValues alternate key and value. Each key is an enum or number converted to a byte, and
	/// each value is stored boxed as given. An odd count makes keyValues[i + 1] throw. A key above
	/// 255 makes Convert.ToByte throw. A key equal to one already added, the Action and UserID
	/// codes included, makes Dictionary.Add throw. In any of these cases nothing is sent.
	/// </summary>
	static bool Send(TEOperationCode code, Enum action, int userID, TEServerEvent.ServerEventDelegate del, params object[] keyValues)
	{
		Dictionary<byte, object> parameter = new Dictionary<byte, object>();
		// The action is stored as an int rather than as the enum, so the dictionary holds a plain
		// number whichever enum type the caller used.
		parameter.Add((byte)TEPublicParamCode.Action, Convert.ToInt32(action));
		parameter.Add((byte)TEPublicParamCode.UserID, userID);
		for (int i = 0; i < keyValues.Length; i += 2)
		{
			parameter.Add(Convert.ToByte(keyValues[i]), keyValues[i + 1]);
		}
		// del travels with the request to the client. Whether and when it is called is up to
		// TEPhotonClient.
		return TEPhotonClient.singleton().sendServerRequest(code, parameter, del);
	}

	#region Login
	//首次以账号名登录; 重连后(userID > 0)同一玩家再次登录
	public static bool UserLoginAPI(int userID, string userName, string device, TEServerEvent.ServerEventDelegate del)
	{
		// userID 0 or below sends LoginAction. A positive id, known from an earlier login, sends
		// OfflineConnectAction for that same player. Both carry the account name, the device
		// string, and the client version read from TKConfigurationRoot at call time.
		return Send(TEOperationCode.UserLogin, userID > 0 ? TELoginParamCode.OfflineConnectAction : TELoginParamCode.LoginAction, userID, del,
			TELoginParamCode.UserName, userName, TELoginParamCode.UniqueNumber, device, TELoginParamCode.Player_GameVension, TKConfigurationRoot.Shared.vension);
	}
	#endregion

	#region GM
	public static bool GameGMSystemGMAPI(int userID, int receiveUserID, TEServerEvent.ServerEventDelegate del)
	{
		// receiveUserID goes under GMID, the generic key for the object acted on.
		return Send(TEOperationCode.GMAction, TEGMParamCode.Player_SystemGift, userID, del, TEPublicParamCode.GMID, receiveUserID);
	}

	public static bool GameGMSendMessageAPI(int userID, string message, int buySpeakers, TEServerEvent.ServerEventDelegate del)
	{
		// The text and the buySpeakers count go under the two GM keys, text first.
		return Send(TEOperationCode.GMAction, TEGMParamCode.GM_WorldSpeaker, userID, del, TEGMParamCode.Message, message, TEGMParamCode.BuySpeakers, buySpeakers);
	}
	#endregion

	#region Auctions
	public static bool AuctionsOnSellAPI(int userID, int goodsGMID, int part, int damageData, int pz, int level, string name, int price, TEServerEvent.ServerEventDelegate del)
	{
		// goodsGMID identifies the item under GMID. part, damageData, pz, level, name and price
		// follow under GoodType, GoodItem, GoodPZ, GoodLevel, GoodName and GoodPrice, in that
		// order.
		return Send(TEOperationCode.AuctionsAction, TEAuctionsParamCode.Auctions_OnSell, userID, del, TEPublicParamCode.GMID, goodsGMID,
			TEAuctionsParamCode.GoodType, part, TEAuctionsParamCode.GoodItem, damageData, TEAuctionsParamCode.GoodPZ, pz,
			TEAuctionsParamCode.GoodLevel, level, TEAuctionsParamCode.GoodName, name, TEAuctionsParamCode.GoodPrice, price);
	}

	public static bool AuctionsUserSellsAPI(int userID, TEServerEvent.ServerEventDelegate del)
	{
		// Sends nothing beyond the action and the user id.
		return Send(TEOperationCode.AuctionsAction, TEAuctionsParamCode.Auctions_UserSells, userID, del);
	}

	public static bool AuctionsGetReportAPI(int userID, int reportGMID, TEServerEvent.ServerEventDelegate del)
	{
		// This call and the two after it each send one id under GMID. Only the action differs, so
		// passing an id to the wrong one changes the operation without changing the data.
		return Send(TEOperationCode.AuctionsAction, TEAuctionsParamCode.Auctions_GetReport, userID, del, TEPublicParamCode.GMID, reportGMID);
	}

	public static bool AuctionsUpSellsAPI(int userID, int auctionGMID, TEServerEvent.ServerEventDelegate del)
	{
		return Send(TEOperationCode.AuctionsAction, TEAuctionsParamCode.Auctions_UpSell, userID, del, TEPublicParamCode.GMID, auctionGMID);
	}

	public static bool AuctionsReOnSellsAPI(int userID, int auctionGMID, TEServerEvent.ServerEventDelegate del)
	{
		return Send(TEOperationCode.AuctionsAction, TEAuctionsParamCode.Auctions_ReOnSell, userID, del, TEPublicParamCode.GMID, auctionGMID);
	}
	#endregion

	#region Guide
	public static bool Guide_LockGameStatuesAPI(int userID, string phoneNumber, string roomStatue, string maxPower, TEServerEvent.ServerEventDelegate del)
	{
		// phoneNumber goes under OtherParam, roomStatue under ObjectData, and maxPower, passed as
		// a string, under PlayerFightPower.
		return Send(TEOperationCode.GuideAction, TEGuideParamCode.Guide_RecordGameStatue, userID, del, TEGuideParamCode.OtherParam, phoneNumber,
			TEPublicParamCode.ObjectData, roomStatue, TEPublicParamCode.PlayerFightPower, maxPower);
	}

	public static bool GuideStepAPI(int userID, int guideID, int step, TEServerEvent.ServerEventDelegate del)
	{
		// guideID and step are sent under GuideID and GuideStep.
		return Send(TEOperationCode.GuideAction, TEGuideParamCode.Guide_step, userID, del, TEGuideParamCode.GuideID, guideID, TEGuideParamCode.GuideStep, step);
	}
	#endregion

	#region BattleMate (arena and friend duels)
	public static bool BattleMateToMateAPI(int userID, TEServerEvent.ServerEventDelegate del)
	{
		// Sends nothing beyond the action and the user id. Ended, RobotFightStart and ExitRoom
		// below have the same shape.
		return Send(TEOperationCode.MateBattleAction, TEMateBattleParamCode.MateBattle_ToMate, userID, del);
	}

	public static bool BattleMateEndedAPI(int userID, TEServerEvent.ServerEventDelegate del)
	{
		return Send(TEOperationCode.MateBattleAction, TEMateBattleParamCode.MateBattle_Ended, userID, del);
	}

	public static bool BattleMateCreateRoomAPI(int userID, int friendID, TEServerEvent.ServerEventDelegate del)
	{
		// friendID goes under BattleFriendID. JoinRoom uses the same key, and only the action
		// tells creating from joining.
		return Send(TEOperationCode.MateBattleAction, TEMateBattleParamCode.MateBattle_CreateRoom, userID, del, TEMateBattleParamCode.BattleFriendID, friendID);
	}

	public static bool BattleMateJoinRoomAPI(int userID, int friendID, TEServerEvent.ServerEventDelegate del)
	{
		return Send(TEOperationCode.MateBattleAction, TEMateBattleParamCode.MateBattle_JoinRoom, userID, del, TEMateBattleParamCode.BattleFriendID, friendID);
	}

	public static bool BattleMateRobotFightStartAPI(int userID, TEServerEvent.ServerEventDelegate del)
	{
		return Send(TEOperationCode.MateBattleAction, TEMateBattleParamCode.MateBattle_RobotFightStart, userID, del);
	}

	public static bool BattleMateExitRoomAPI(int userID, TEServerEvent.ServerEventDelegate del)
	{
		return Send(TEOperationCode.MateBattleAction, TEMateBattleParamCode.MateBattle_ExitRoom, userID, del);
	}

	public static bool BattleMateInWaitAPI(int userID, string statueMessage, TEServerEvent.ServerEventDelegate del)
	{
		// The wait-state text and the round message both travel under BattleMessage. The action
		// alone tells them apart.
		return Send(TEOperationCode.MateBattleAction, TEMateBattleParamCode.MateBattle_InWait, userID, del, TEMateBattleParamCode.BattleMessage, statueMessage);
	}

	public static bool BattleMateFightRoundAPI(int userID, string message, TEServerEvent.ServerEventDelegate del)
	{
		return Send(TEOperationCode.MateBattleAction, TEMateBattleParamCode.MateBattle_FightRound, userID, del, TEMateBattleParamCode.BattleMessage, message);
	}

	public static bool BattleMateFightEndAPI(int userID, string message, string heroCostEnergy, TEServerEvent.ServerEventDelegate del)
	{
		// The two fight-end calls add heroCostEnergy under the shared HeroCostEnergy key after the
		// message. They differ only in the action.
		return Send(TEOperationCode.MateBattleAction, TEMateBattleParamCode.MateBattle_FightEnd, userID, del, TEMateBattleParamCode.BattleMessage, message,
			TEPublicParamCode.HeroCostEnergy, heroCostEnergy);
	}

	public static bool BattleMateRobotFightEndAPI(int userID, string message, string heroCostEnergy, TEServerEvent.ServerEventDelegate del)
	{
		return Send(TEOperationCode.MateBattleAction, TEMateBattleParamCode.MateBattle_RobotFightEnd, userID, del, TEMateBattleParamCode.BattleMessage, message,
			TEPublicParamCode.HeroCostEnergy, heroCostEnergy);
	}

	public static bool BattleMateRankRewardAPI(int userID, TEServerEvent.ServerEventDelegate del)
	{
		return Send(TEOperationCode.MateBattleAction, TEMateBattleParamCode.MateBattle_RewardList, userID, del);
	}

	public static bool BattleMateRankListAPI(int userID, TEServerEvent.ServerEventDelegate del)
	{
		return Send(TEOperationCode.MateBattleAction, TEMateBattleParamCode.MateBattle_RankList, userID, del);
	}

	public static bool BattleMateGetRewardAPI(int userID, int winReward, TEServerEvent.ServerEventDelegate del)
	{
		// winReward is sent under BattleRewardTimes.
		return Send(TEOperationCode.MateBattleAction, TEMateBattleParamCode.MateBattle_GetWinReward, userID, del, TEMateBattleParamCode.BattleRewardTimes, winReward);
	}

	public static bool BattleMateExchangeAPI(int userID, int exchangeID, TEServerEvent.ServerEventDelegate del)
	{
		// exchangeID is sent under ExchangeID.
		return Send(TEOperationCode.MateBattleAction, TEMateBattleParamCode.MateBattle_Exchange, userID, del, TEMateBattleParamCode.ExchangeID, exchangeID);
	}

	public static bool BattleMateReportAPI(int userID, TEServerEvent.ServerEventDelegate del)
	{
		return Send(TEOperationCode.MateBattleAction, TEMateBattleParamCode.MateBattle_ReportList, userID, del);
	}
	#endregion

	#region World boss
	public static bool BossBattle_BossDataAPI(int userID, TEServerEvent.ServerEventDelegate del)
	{
		// Both boss-data and fight-start calls carry no data beyond the action and the user id.
		return Send(TEOperationCode.BossBattleAction, TEWorldBossParamCode.WorldBoss_BossData, userID, del);
	}

	public static bool BossBattle_FightStartAPI(int userID, TEServerEvent.ServerEventDelegate del)
	{
		return Send(TEOperationCode.BossBattleAction, TEWorldBossParamCode.WorldBoss_FightStart, userID, del);
	}

	public static bool BossBattle_FightEndAPI(int userID, bool isWin, int damage, string battleMessage, TEServerEvent.ServerEventDelegate del)
	{
		// isWin, damage and battleMessage go under WorldBoss_Param1 to Param3 in that order. isWin
		// travels as a bool.
		return Send(TEOperationCode.BossBattleAction, TEWorldBossParamCode.WorldBoss_FightEnd, userID, del, TEWorldBossParamCode.WorldBoss_Param1, isWin,
			TEWorldBossParamCode.WorldBoss_Param2, damage, TEWorldBossParamCode.WorldBoss_Param3, battleMessage);
	}
	#endregion

	#region Deal system (purchases)
	public static bool DealSystem_System_PayList_API(int userID, string platformName, TEServerEvent.ServerEventDelegate del)
	{
		// platformName is sent under the key of the same name.
		return Send(TEOperationCode.DealSystemAction, TEDealSystemParamCode.DealSystem_SystemBuy_PayList, userID, del, TEDealSystemParamCode.platformName, platformName);
	}

	public static bool DealSystem_System_BuyFwb_API(int userID, string platformName, string logMessage, TEServerEvent.ServerEventDelegate del)
	{
		// logMessage follows platformName under logMessage.
		return Send(TEOperationCode.DealSystemAction, TEDealSystemParamCode.DealSystem_SystemBuy_FWB, userID, del, TEDealSystemParamCode.platformName, platformName,
			TEDealSystemParamCode.logMessage, logMessage);
	}

	public static bool DealSystem_System_BuyMJ_API(int userID, string payCode, TEServerEvent.ServerEventDelegate del)
	{
		// payCode is the only value and goes under payCode.
		return Send(TEOperationCode.DealSystemAction, TEDealSystemParamCode.DealSystem_SystemBuy_MJ, userID, del, TEDealSystemParamCode.payCode, payCode);
	}
	#endregion

	#region Union battle
	public static bool UnionBattleRankGetRewardAPI(int userID, int rankIndex, TEServerEvent.ServerEventDelegate del)
	{
		// Union battle requests put their data under the numbered keys Param1 to Param4, so the
		// meaning depends on the action. Here Param1 is the rank index, in RankingAPI it is the
		// tab, and in ExchangeEquipAPI it is the exchange id.
		return Send(TEOperationCode.UnionBattleAction, TEUnionBattleParamCode.UnionBattle_GetBattleReward, userID, del, TEUnionBattleParamCode.Param1, rankIndex);
	}

	public static bool UnionBattleRankingAPI(int userID, int rankTab, TEServerEvent.ServerEventDelegate del)
	{
		return Send(TEOperationCode.UnionBattleAction, TEUnionBattleParamCode.UnionBattle_RankList, userID, del, TEUnionBattleParamCode.Param1, rankTab);
	}

	public static bool UnionBattleExchangeEquipAPI(int userID, int exchangeID, TEServerEvent.ServerEventDelegate del)
	{
		return Send(TEOperationCode.UnionBattleAction, TEUnionBattleParamCode.UnionBattle_ExchangeEquip, userID, del, TEUnionBattleParamCode.Param1, exchangeID);
	}

	public static bool UnionBattleToMateAPI(int userID, TEServerEvent.ServerEventDelegate del)
	{
		// ToMate and Ended send nothing beyond the action and the user id.
		return Send(TEOperationCode.UnionBattleAction, TEUnionBattleParamCode.UnionBattle_ToMate, userID, del);
	}

	public static bool UnionBattleEndedAPI(int userID, TEServerEvent.ServerEventDelegate del)
	{
		return Send(TEOperationCode.UnionBattleAction, TEUnionBattleParamCode.UnionBattle_Ended, userID, del);
	}

	public static bool UnionBattleInWaitAPI(int userID, string statueMessage, TEServerEvent.ServerEventDelegate del)
	{
		// The wait-state text goes under Param1.
		return Send(TEOperationCode.UnionBattleAction, TEUnionBattleParamCode.UnionBattle_InWait, userID, del, TEUnionBattleParamCode.Param1, statueMessage);
	}

	public static bool UnionBattleFightRoundAPI(int userID, string message, int damage, TEServerEvent.ServerEventDelegate del)
	{
		// message goes under Param1 and damage under Param2.
		return Send(TEOperationCode.UnionBattleAction, TEUnionBattleParamCode.UnionBattle_FightRound, userID, del, TEUnionBattleParamCode.Param1, message,
			TEUnionBattleParamCode.Param2, damage);
	}

	public static bool UnionBattleFightEndAPI(int userID, string message, int star, int damage, int beDamage, string heroCostEnergy, TEServerEvent.ServerEventDelegate del)
	{
		// message, star, damage and beDamage fill Param1 to Param4 in order. heroCostEnergy then
		// goes under the shared key.
		return Send(TEOperationCode.UnionBattleAction, TEUnionBattleParamCode.UnionBattle_FightEnd, userID, del, TEUnionBattleParamCode.Param1, message,
			TEUnionBattleParamCode.Param2, star, TEUnionBattleParamCode.Param3, damage, TEUnionBattleParamCode.Param4, beDamage, TEPublicParamCode.HeroCostEnergy, heroCostEnergy);
	}
	#endregion

	#region Friends and union
	public static bool Friend_LoadAllFriend(TEServerEvent.ServerEventDelegate del)
	{
		// From here through Faction_PostChange, the user id is JalralinAccount's current UserID
		// and is not an argument.
		return Send(TEOperationCode.FriendAction, TESocialParamCode.Social_FriendList, JalralinAccount.Manager().UserID, del);
	}

	public static bool Friend_AllEquipGoodsList(int friendID, TEServerEvent.ServerEventDelegate del)
	{
		// Uses FriendChatAction rather than FriendAction, with friendID under FriendID.
		return Send(TEOperationCode.FriendChatAction, TESocialChatParamCode.Social_Mail_GoodsList, JalralinAccount.Manager().UserID, del, TESocialChatParamCode.FriendID, friendID);
	}

	public static bool Faction_GetMyFaction(TEServerEvent.ServerEventDelegate del)
	{
		return Send(TEOperationCode.UnionAction, TEUnionParamCode.union_allData, JalralinAccount.Manager().UserID, del);
	}

	public static bool Faction_RandomList(TEServerEvent.ServerEventDelegate del)
	{
		return Send(TEOperationCode.UnionAction, TEUnionParamCode.union_RandomData, JalralinAccount.Manager().UserID, del);
	}

	public static bool Faction_Search(string name, TEServerEvent.ServerEventDelegate del)
	{
		// name goes under Name. Faction_Create uses the same key with its own action.
		return Send(TEOperationCode.UnionAction, TEUnionParamCode.union_Search, JalralinAccount.Manager().UserID, del, TEUnionParamCode.Name, name);
	}

	public static bool Faction_Apply(int unionID, TEServerEvent.ServerEventDelegate del)
	{
		// unionID is sent under unionID.
		return Send(TEOperationCode.UnionAction, TEUnionParamCode.union_Apply, JalralinAccount.Manager().UserID, del, TEUnionParamCode.unionID, unionID);
	}

	public static bool Faction_Create(string name, TEServerEvent.ServerEventDelegate del)
	{
		return Send(TEOperationCode.UnionAction, TEUnionParamCode.union_create, JalralinAccount.Manager().UserID, del, TEUnionParamCode.Name, name);
	}

	public static bool Faction_ApplyList(TEServerEvent.ServerEventDelegate del)
	{
		return Send(TEOperationCode.UnionAction, TEUnionParamCode.union_AskData, JalralinAccount.Manager().UserID, del);
	}

	//accept: union_accept, refuse: union_refuse
	public static bool Faction_AnswerApply(TEUnionParamCode answer, int memberID, TEServerEvent.ServerEventDelegate del)
	{
		// answer becomes the action itself, union_accept or union_refuse by the note above.
		// memberID names whose application is answered.
		return Send(TEOperationCode.UnionAction, answer, JalralinAccount.Manager().UserID, del, TEUnionParamCode.memberID, memberID);
	}

	public static bool Faction_LevelUp(TEServerEvent.ServerEventDelegate del)
	{
		return Send(TEOperationCode.UnionAction, TEUnionParamCode.union_LevelUp, JalralinAccount.Manager().UserID, del);
	}

	public static bool Faction_Donate(int mj, int fwb, TEServerEvent.ServerEventDelegate del)
	{
		// mj goes under the LuxuryResource key and fwb under the NobleMetalResource key.
		return Send(TEOperationCode.UnionAction, TEUnionParamCode.union_GiveThings, JalralinAccount.Manager().UserID, del,
			TEUnionParamCode.TEUnionParamCode_LuxuryResource, mj, TEUnionParamCode.TEUnionParamCode_NobleMetalResource, fwb);
	}

	public static bool Faction_PostChange(int memberID, int post, TEServerEvent.ServerEventDelegate del)
	{
		// memberID and the new post go under memberID and unionPost.
		return Send(TEOperationCode.UnionAction, TEUnionParamCode.union_postChange, JalralinAccount.Manager().UserID, del,
			TEUnionParamCode.memberID, memberID, TEUnionParamCode.unionPost, post);
	}

	public static bool UnionUpgradeSkillAPI(int userID, int skillID, int count, TEServerEvent.ServerEventDelegate del)
	{
		// Unlike the faction calls above, this one takes userID from the caller. skillID goes
		// under GMID and count under ObjectData.
		return Send(TEOperationCode.UnionAction, TEUnionParamCode.union_UpgradeUnionSkill, userID, del, TEPublicParamCode.GMID, skillID, TEPublicParamCode.ObjectData, count);
	}
	#endregion

	#region Activity and task
	public static bool ActivityBuyFubenAtkTimesAPI(int clientTime, int userID, int fubenID, TEServerEvent.ServerEventDelegate del)
	{
		// The parameter list puts clientTime before userID. It is sent under ClientTime, and
		// fubenID under GMID.
		return Send(TEOperationCode.ActivityAction, TEActivityParamCode.Activity_BuyFubenAtkTimes, userID, del, TEPublicParamCode.ClientTime, clientTime,
			TEPublicParamCode.GMID, fubenID);
	}

	public static bool TaskEnterBuildAPI(int userID, string buildName, TEServerEvent.ServerEventDelegate del)
	{
		// buildName goes under ObjectData, the generic key for a value with no key of its own.
		return Send(TEOperationCode.TaskAction, TETaskParamCode.Task_EnterBuildStatue, userID, del, TEPublicParamCode.ObjectData, buildName);
	}

	public static bool ActivityBuyVipPacketAPI(int userID, int goodID, string special, TEServerEvent.ServerEventDelegate del)
	{
		// goodID goes under GMID and special under ObjectData.
		return Send(TEOperationCode.ActivityAction, TEActivityParamCode.Activity_BuyVipPacket, userID, del, TEPublicParamCode.GMID, goodID, TEPublicParamCode.ObjectData, special);
	}

	public static bool ActivityFirstRushRewardAPI(int userID, TEServerEvent.ServerEventDelegate del)
	{
		// Sends nothing beyond the action and the user id.
		return Send(TEOperationCode.ActivityAction, TEActivityParamCode.Activity_FirstRushReward, userID, del);
	}

	public static bool ActivityLevelGiftRewardAPI(int userID, int index, TEServerEvent.ServerEventDelegate del)
	{
		// index goes under GMID.
		return Send(TEOperationCode.ActivityAction, TEActivityParamCode.Activity_LevelGiftReward, userID, del, TEPublicParamCode.GMID, index);
	}

	public static bool ActivityMCRewardAPI(int userID, int index, int clientTime, TEServerEvent.ServerEventDelegate del)
	{
		// index goes under GMID, then clientTime under ClientTime.
		return Send(TEOperationCode.ActivityAction, TEActivityParamCode.Activity_MCReward, userID, del, TEPublicParamCode.GMID, index, TEPublicParamCode.ClientTime, clientTime);
	}

	public static bool ActivityAnswerRewardAPI(int userID, string answers, TEServerEvent.ServerEventDelegate del)
	{
		// The answers string goes under AnswerQuestion.
		return Send(TEOperationCode.ActivityAction, TEActivityParamCode.Activity_AnswerGetReward, userID, del, TEActivityParamCode.AnswerQuestion, answers);
	}

	public static bool ActivityAnswerGiftRewardAPI(int userID, TEServerEvent.ServerEventDelegate del)
	{
		// Sends nothing beyond the action and the user id.
		return Send(TEOperationCode.ActivityAction, TEActivityParamCode.Activity_AnswerGiftReward, userID, del);
	}

	public static bool ActivityRotateRewardAPI(int userID, int clientTime, TEServerEvent.ServerEventDelegate del)
	{
		// clientTime is the only value.
		return Send(TEOperationCode.ActivityAction, TEActivityParamCode.Activity_RotateReward, userID, del, TEPublicParamCode.ClientTime, clientTime);
	}

	public static bool TaskFinishListAPI(int userID, string taskIDs, TEServerEvent.ServerEventDelegate del)
	{
		// taskIDs goes as one string under ObjectData. Its format is left to the caller.
		return Send(TEOperationCode.TaskAction, TETaskParamCode.Task_FinishMutilTask, userID, del, TEPublicParamCode.ObjectData, taskIDs);
	}
	#endregion

	#region Buildings
	public static bool BuildingLevelUpAPI(int userID, int buildGMID, int updateTime, TEServerEvent.ServerEventDelegate del)
	{
		// Level-up, speed level-up, status update and collect share one shape: the building id
		// under GMID and updateTime under UpdateTime. Only the action differs.
		return Send(TEOperationCode.BuildingAction, TEBuildParamCode.Building_LevelUp, userID, del, TEPublicParamCode.GMID, buildGMID, TEBuildParamCode.UpdateTime, updateTime);
	}

	public static bool BuildingSpeedLevelUpAPI(int userID, int buildGMID, int updateTime, TEServerEvent.ServerEventDelegate del)
	{
		return Send(TEOperationCode.BuildingAction, TEBuildParamCode.Building_SpeedLevelUp, userID, del, TEPublicParamCode.GMID, buildGMID, TEBuildParamCode.UpdateTime, updateTime);
	}

	public static bool BuildingUpdateStatueAPI(int userID, int buildGMID, int updateTime, TEServerEvent.ServerEventDelegate del)
	{
		return Send(TEOperationCode.BuildingAction, TEBuildParamCode.Building_UpdateStatue, userID, del, TEPublicParamCode.GMID, buildGMID, TEBuildParamCode.UpdateTime, updateTime);
	}

	public static bool BuildingCollectAPI(int userID, int buildGMID, int updateTime, TEServerEvent.ServerEventDelegate del)
	{
		return Send(TEOperationCode.BuildingAction, TEBuildParamCode.Building_Collect, userID, del, TEPublicParamCode.GMID, buildGMID, TEBuildParamCode.UpdateTime, updateTime);
	}

	public static bool BuildingSellAPI(int userID, int buildGMID, TEServerEvent.ServerEventDelegate del)
	{
		// Only the building id is sent, under GMID.
		return Send(TEOperationCode.BuildingAction, TEBuildParamCode.Building_Sell, userID, del, TEPublicParamCode.GMID, buildGMID);
	}

	public static bool BuildingActiveAPI(int userID, int buildGMID, int active, TEServerEvent.ServerEventDelegate del)
	{
		// active goes under BuilingActive.
		return Send(TEOperationCode.BuildingAction, TEBuildParamCode.Building_Active, userID, del, TEPublicParamCode.GMID, buildGMID, TEBuildParamCode.BuilingActive, active);
	}

	public static bool BuildingCreateAPI(int userID, string keyName, string unitTop, int rotateY, TEServerEvent.ServerEventDelegate del)
	{
		// A new building is named by keyName, with unitTop and rotateY giving its placement.
		// BuildingMoveAPI uses the same two keys and puts the id under GMID.
		return Send(TEOperationCode.BuildingAction, TEBuildParamCode.Building_Create, userID, del, TEBuildParamCode.BuildingKeyName, keyName, TEBuildParamCode.unitTop, unitTop,
			TEBuildParamCode.rotateY, rotateY);
	}

	public static bool BuildingMoveAPI(int userID, int buildGMID, string unitTop, int rotateY, TEServerEvent.ServerEventDelegate del)
	{
		return Send(TEOperationCode.BuildingAction, TEBuildParamCode.Building_Move, userID, del, TEPublicParamCode.GMID, buildGMID, TEBuildParamCode.unitTop, unitTop,
			TEBuildParamCode.rotateY, rotateY);
	}
	#endregion

	#region Equipment (forge, mysterious shop)
	public static bool EquipSecretAPI(int userID, int clientTime, bool isPay, TEServerEvent.ServerEventDelegate del)
	{
		// isPay is sent as a bool under ObjectData, after the client time.
		return Send(TEOperationCode.EquipAction, TEEquipParamCode.Equip_Secret, userID, del, TEPublicParamCode.ClientTime, clientTime, TEPublicParamCode.ObjectData, isPay);
	}

	public static bool EquipSecretBuyAPI(int userID, int index, TEServerEvent.ServerEventDelegate del)
	{
		// index goes under GMID.
		return Send(TEOperationCode.EquipAction, TEEquipParamCode.Equip_SecretBuy, userID, del, TEPublicParamCode.GMID, index);
	}

	public static bool EquipForgeAPI(int userID, int itemID, TEServerEvent.ServerEventDelegate del)
	{
		// itemID goes under forgeEquipID.
		return Send(TEOperationCode.EquipAction, TEEquipParamCode.Equip_Forge, userID, del, TEEquipParamCode.forgeEquipID, itemID);
	}
	#endregion

	#region Spars
	public static bool SparCreateAPI(int userID, int sparUserType, bool inStoreData, TEServerEvent.ServerEventDelegate del)
	{
		// sparUserType goes under id, and inStoreData as a bool under ObjectData.
		return Send(TEOperationCode.SparAction, TESparParamCode.Spar_Build, userID, del, TESparParamCode.id, sparUserType, TEPublicParamCode.ObjectData, inStoreData);
	}

	public static bool SparUpLVAPI(int userID, int sparDBID, string pkPower, string heroPower, TEServerEvent.ServerEventDelegate del)
	{
		// pkPower goes under PlayerFightPower and heroPower under ObjectData, both as strings.
		// SparUserAPI adds heroUserID under users.
		return Send(TEOperationCode.SparAction, TESparParamCode.Spar_UpLV, userID, del, TEPublicParamCode.GMID, sparDBID,
			TEPublicParamCode.PlayerFightPower, pkPower, TEPublicParamCode.ObjectData, heroPower);
	}

	public static bool SparUserAPI(int userID, int sparDBID, int heroUserID, string pkPower, string heroPower, TEServerEvent.ServerEventDelegate del)
	{
		return Send(TEOperationCode.SparAction, TESparParamCode.Spar_Use, userID, del, TEPublicParamCode.GMID, sparDBID, TESparParamCode.users, heroUserID,
			TEPublicParamCode.PlayerFightPower, pkPower, TEPublicParamCode.ObjectData, heroPower);
	}
	#endregion

	#region Magic potions
	public static bool PotionBuildAPI(int userID, int paperDBID, TEServerEvent.ServerEventDelegate del)
	{
		// Build, delete and collect each send only the potion or paper id under GMID.
		return Send(TEOperationCode.PotionAction, TEPotionParamCode.Potion_Build, userID, del, TEPublicParamCode.GMID, paperDBID);
	}

	public static bool PotionUseAPI(int userID, int potionDBID, int heroUserID, int useType, TEServerEvent.ServerEventDelegate del)
	{
		// The potion id goes under GMID, the hero under users, and useType under userType.
		return Send(TEOperationCode.PotionAction, TEPotionParamCode.Potion_Use, userID, del, TEPublicParamCode.GMID, potionDBID, TEPotionParamCode.users, heroUserID,
			TEPotionParamCode.userType, useType);
	}

	public static bool PotionDeleteAPI(int userID, int potionDBID, TEServerEvent.ServerEventDelegate del)
	{
		return Send(TEOperationCode.PotionAction, TEPotionParamCode.Potion_Delete, userID, del, TEPublicParamCode.GMID, potionDBID);
	}

	public static bool PotionSpeedAPI(int userID, int potionDBID, int clientTime, TEServerEvent.ServerEventDelegate del)
	{
		// The potion id goes under GMID and clientTime under ClientTime.
		return Send(TEOperationCode.PotionAction, TEPotionParamCode.Potion_Speed, userID, del, TEPublicParamCode.GMID, potionDBID, TEPublicParamCode.ClientTime, clientTime);
	}

	public static bool PotionCollectAPI(int userID, int potionDBID, TEServerEvent.ServerEventDelegate del)
	{
		return Send(TEOperationCode.PotionAction, TEPotionParamCode.Potion_Collect, userID, del, TEPublicParamCode.GMID, potionDBID);
	}
	#endregion

	#region Rankings and visits
	public static bool Rankings_GetChallenge(int clientTime, TEServerEvent.ServerEventDelegate del)
	{
		// The ranking calls also read the user id from JalralinAccount. The visit calls among them
		// take it as an argument.
		return Send(TEOperationCode.RankAction, TERankParamCode.Rank_AttackList, JalralinAccount.Manager().UserID, del, TEPublicParamCode.ClientTime, clientTime);
	}

	public static bool Rankings_GetReport(TEServerEvent.ServerEventDelegate del)
	{
		return Send(TEOperationCode.RankAction, TERankParamCode.Rank_ReportList, JalralinAccount.Manager().UserID, del);
	}

	public static bool Rankings_ReportUnReadClear(TEServerEvent.ServerEventDelegate del)
	{
		return Send(TEOperationCode.RankAction, TERankParamCode.Rank_ReportCherked, JalralinAccount.Manager().UserID, del);
	}

	public static bool VisitPlayerBasePAPI(int userID, int visitID, TEServerEvent.ServerEventDelegate del)
	{
		// visitID goes under the visitID key.
		return Send(TEOperationCode.VisitPlayerAction, TEVisitParamCode.Visit_PlayerBasePData, userID, del, TEVisitParamCode.visitID, visitID);
	}

	public static bool Rankings_BuyTerrace(TEServerEvent.ServerEventDelegate del)
	{
		return Send(TEOperationCode.RankAction, TERankParamCode.Rank_BuyTerrace, JalralinAccount.Manager().UserID, del);
	}

	public static bool Rankings_BattleStart(int rankerID, int rankerIndex, TEServerEvent.ServerEventDelegate del)
	{
		// rankerID and rankerIndex go under RankerID and RankerIndex.
		return Send(TEOperationCode.RankAction, TERankParamCode.Rank_BattleStart, JalralinAccount.Manager().UserID, del, TERankParamCode.RankerID, rankerID,
			TERankParamCode.RankerIndex, rankerIndex);
	}

	public static bool VisitEnterBattleAPI(int userID, int visitID, int isFuben, int difficulty, int param, TEServerEvent.ServerEventDelegate del)
	{
		// visitID, isFuben and difficulty go under their visit keys, and param under ObjectData.
		return Send(TEOperationCode.VisitPlayerAction, TEVisitParamCode.Visit_EnterBattle, userID, del, TEVisitParamCode.visitID, visitID,
			TEVisitParamCode.isFuben, isFuben, TEVisitParamCode.Difficult, difficulty, TEPublicParamCode.ObjectData, param);
	}

	public static bool VisitFinishBattleAPI(int userID, int fubenID, int beAttackID, int star, bool isWin, int deadHero, int attackRound, string battleMessage,
		string heroCostEnergy, TEServerEvent.ServerEventDelegate del)
	{
		// fubenID is sent under visitID, not a key of its own. isWin, deadHero, attackRound and
		// battleMessage go under the four codes numbered right after Stars (Stars + 1 to Stars +
		// 4), and heroCostEnergy ends the list.
		return Send(TEOperationCode.VisitPlayerAction, TEVisitParamCode.Visit_FinishBattle, userID, del, TEVisitParamCode.visitID, fubenID,
			TEPublicParamCode.GMID, beAttackID, TEVisitParamCode.Stars, star, TEVisitParamCode.Stars + 1, isWin, TEVisitParamCode.Stars + 2, deadHero,
			TEVisitParamCode.Stars + 3, attackRound, TEVisitParamCode.Stars + 4, battleMessage, TEPublicParamCode.HeroCostEnergy, heroCostEnergy);
	}

	public static bool VisitRaidBattleAPI(int userID, int levelID, TEServerEvent.ServerEventDelegate del)
	{
		// levelID also travels under visitID.
		return Send(TEOperationCode.VisitPlayerAction, TEVisitParamCode.Visit_RaidBattle, userID, del, TEVisitParamCode.visitID, levelID);
	}

	public static bool VisitPveGetRewardAPI(int userID, int difficulty, int stars, TEServerEvent.ServerEventDelegate del)
	{
		// difficulty and stars go under Difficult and Stars.
		return Send(TEOperationCode.VisitPlayerAction, TEVisitParamCode.Visit_PveGetReward, userID, del, TEVisitParamCode.Difficult, difficulty,
			TEVisitParamCode.Stars, stars);
	}

	public static bool VisitFreeStrengthAPI(int userID, int clientTime, TEServerEvent.ServerEventDelegate del)
	{
		// clientTime is the only value.
		return Send(TEOperationCode.VisitPlayerAction, TEVisitParamCode.Visit_FreeStrength, userID, del, TEPublicParamCode.ClientTime, clientTime);
	}

	public static bool VisitBuyStrengthAPI(int userID, TEServerEvent.ServerEventDelegate del)
	{
		// Sends nothing beyond the action and the user id.
		return Send(TEOperationCode.VisitPlayerAction, TEVisitParamCode.Visit_BuyStrength, userID, del);
	}
	#endregion

	#region Heroes
	public static bool HeroBuildAPI(int userID, int heroGMID, TEServerEvent.ServerEventDelegate del)
	{
		// The hero id goes under GMID.
		return Send(TEOperationCode.HeroAction, TEHeroPParamCode.Hero_Build, userID, del, TEPublicParamCode.GMID, heroGMID);
	}

	public static bool HeroLVUpAPI(int userID, int heroGMID, int trainBuildID, int trainStartTime, bool unionInStored, TEServerEvent.ServerEventDelegate del)
	{
		// trainBuildID goes under InTrained, trainStartTime under startTime, and unionInStored as
		// a bool under ObjectData.
		return Send(TEOperationCode.HeroAction, TEHeroPParamCode.Hero_LVUp, userID, del, TEPublicParamCode.GMID, heroGMID, TEHeroPParamCode.InTrained, trainBuildID,
			TEHeroPParamCode.startTime, trainStartTime, TEPublicParamCode.ObjectData, unionInStored);
	}

	public static bool HeroSpeedLVUpAPI(int userID, int heroGMID, int clientTime, string pkPower, string heroPower, int vigorTime, int vigorCount, TEServerEvent.ServerEventDelegate del)
	{
		// Speed level-up and status update send the same set: client time, both power strings, the
		// next energy time under NextEnergyTime, and the energy count under Energy.
		return Send(TEOperationCode.HeroAction, TEHeroPParamCode.Hero_SpeedLVUp, userID, del, TEPublicParamCode.GMID, heroGMID, TEPublicParamCode.ClientTime, clientTime,
			TEPublicParamCode.PlayerFightPower, pkPower, TEPublicParamCode.ObjectData, heroPower, TEHeroPParamCode.NextEnergyTime, vigorTime, TEHeroPParamCode.Energy, vigorCount);
	}

	public static bool HeroCancelLVUpAPI(int userID, int heroGMID, TEServerEvent.ServerEventDelegate del)
	{
		return Send(TEOperationCode.HeroAction, TEHeroPParamCode.Hero_CancelLVUp, userID, del, TEPublicParamCode.GMID, heroGMID);
	}

	public static bool HeroUpdateStatusAPI(int userID, int heroGMID, int clientTime, string pkPower, string heroPower, int vigorTime, int vigorCount, TEServerEvent.ServerEventDelegate del)
	{
		return Send(TEOperationCode.HeroAction, TEHeroPParamCode.Hero_UpdateStatue, userID, del, TEPublicParamCode.GMID, heroGMID, TEPublicParamCode.ClientTime, clientTime,
			TEPublicParamCode.PlayerFightPower, pkPower, TEPublicParamCode.ObjectData, heroPower, TEHeroPParamCode.NextEnergyTime, vigorTime, TEHeroPParamCode.Energy, vigorCount);
	}

	public static bool HeroPZUpAPI(int userID, int heroGMID, string pkPower, string heroPower, int vigorTime, int vigorCount, TEServerEvent.ServerEventDelegate del)
	{
		// Same data as the two calls above, without ClientTime.
		return Send(TEOperationCode.HeroAction, TEHeroPParamCode.Hero_PZUp, userID, del, TEPublicParamCode.GMID, heroGMID,
			TEPublicParamCode.PlayerFightPower, pkPower, TEPublicParamCode.ObjectData, heroPower, TEHeroPParamCode.NextEnergyTime, vigorTime, TEHeroPParamCode.Energy, vigorCount);
	}

	public static bool HeroTeamOrderAPI(int userID, int heroGMID, int fightPos, string pkPower, int teamID, TEServerEvent.ServerEventDelegate del)
	{
		// fightPos goes under FightPos, pkPower under PlayerFightPower, and teamID under
		// ObjectData.
		return Send(TEOperationCode.HeroAction, TEHeroPParamCode.Hero_SetFightPos, userID, del, TEPublicParamCode.GMID, heroGMID, TEHeroPParamCode.FightPos, fightPos,
			TEPublicParamCode.PlayerFightPower, pkPower, TEPublicParamCode.ObjectData, teamID);
	}

	public static bool HeroHearExtralSoulAPI(int userID, int clientTime, int heroID, TEServerEvent.ServerEventDelegate del)
	{
		// heroID goes under ID rather than GMID.
		return Send(TEOperationCode.HeroAction, TEHeroPParamCode.Hero_ExtralSoul, userID, del, TEPublicParamCode.ClientTime, clientTime, TEHeroPParamCode.ID, heroID);
	}
	#endregion

	#region Team battle (team boss rooms)
	public static bool TeamBattle_TeamListAPI(int userID, int bossID, TEServerEvent.ServerEventDelegate del)
	{
		// Team battle calls put their data under TeamBattle_Param1 to Param3 in argument order.
		// Here Param1 is the boss id. In TeamBattle_CreateTeamAPI it is limitNum, and the boss id
		// moves to Param2.
		return Send(TEOperationCode.TeamBattleAction, TETeamBattleParamCode.TeamBattle_RoomList, userID, del, TETeamBattleParamCode.TeamBattle_Param1, bossID);
	}

	public static bool TeamBattle_CreateTeamAPI(int userID, int limitNum, int bossID, TEServerEvent.ServerEventDelegate del)
	{
		return Send(TEOperationCode.TeamBattleAction, TETeamBattleParamCode.TeamBattle_CreateRoom, userID, del, TETeamBattleParamCode.TeamBattle_Param1, limitNum,
			TETeamBattleParamCode.TeamBattle_Param2, bossID);
	}

	public static bool TeamBattle_JoinTeamAPI(int userID, int masterID, TEServerEvent.ServerEventDelegate del)
	{
		// masterID goes under Param1.
		return Send(TEOperationCode.TeamBattleAction, TETeamBattleParamCode.TeamBattle_JoinRoom, userID, del, TETeamBattleParamCode.TeamBattle_Param1, masterID);
	}

	public static bool TeamBattle_ExitTeamAPI(int userID, int kickID, TEServerEvent.ServerEventDelegate del)
	{
		// kickID goes under Param1.
		return Send(TEOperationCode.TeamBattleAction, TETeamBattleParamCode.TeamBattle_ExitRoom, userID, del, TETeamBattleParamCode.TeamBattle_Param1, kickID);
	}

	public static bool TeamBattle_InParpareTeamAPI(int userID, int inPrepare, TEServerEvent.ServerEventDelegate del)
	{
		// inPrepare is sent as an int under Param1.
		return Send(TEOperationCode.TeamBattleAction, TETeamBattleParamCode.TeamBattle_InWait, userID, del, TETeamBattleParamCode.TeamBattle_Param1, inPrepare);
	}

	public static bool TeamBattle_ActorUsersTeamAPI(int userID, int usesNum, TEServerEvent.ServerEventDelegate del)
	{
		return Send(TEOperationCode.TeamBattleAction, TETeamBattleParamCode.TeamBattle_CloseActor, userID, del, TETeamBattleParamCode.TeamBattle_Param1, usesNum);
	}

	public static bool TeamBattle_HeroStatueTeamAPI(int userID, int inStatue, string heroData, TEServerEvent.ServerEventDelegate del)
	{
		// inStatue goes under Param1 and heroData under Param2.
		return Send(TEOperationCode.TeamBattleAction, TETeamBattleParamCode.TeamBattle_HeroStatue, userID, del, TETeamBattleParamCode.TeamBattle_Param1, inStatue,
			TETeamBattleParamCode.TeamBattle_Param2, heroData);
	}

	public static bool TeamBattle_HeroPosEditorTeamAPI(int userID, string heroData, TEServerEvent.ServerEventDelegate del)
	{
		// heroData goes under Param1 here.
		return Send(TEOperationCode.TeamBattleAction, TETeamBattleParamCode.TeamBattle_HeroPosEditor, userID, del, TETeamBattleParamCode.TeamBattle_Param1, heroData);
	}

	public static bool TeamBattle_EnterFightTeamAPI(int userID, TEServerEvent.ServerEventDelegate del)
	{
		// Entering and starting the fight carry no data beyond the action and the user id.
		return Send(TEOperationCode.TeamBattleAction, TETeamBattleParamCode.TeamBattle_EnterFight, userID, del);
	}

	public static bool TeamBattle_FightTeamAPI(int userID, TEServerEvent.ServerEventDelegate del)
	{
		return Send(TEOperationCode.TeamBattleAction, TETeamBattleParamCode.TeamBattle_Fight, userID, del);
	}

	public static bool TeamBattle_FightAoundAPI(int userID, string message, TEServerEvent.ServerEventDelegate del)
	{
		// The round message goes under Param1.
		return Send(TEOperationCode.TeamBattleAction, TETeamBattleParamCode.TeamBattle_FightRound, userID, del, TETeamBattleParamCode.TeamBattle_Param1, message);
	}

	public static bool TeamBattle_FightEndAPI(int userID, string message, string heroCostEnergy, TEServerEvent.ServerEventDelegate del)
	{
		// message goes under Param1, followed by heroCostEnergy under the shared key.
		return Send(TEOperationCode.TeamBattleAction, TETeamBattleParamCode.TeamBattle_FightEnd, userID, del, TETeamBattleParamCode.TeamBattle_Param1, message,
			TEPublicParamCode.HeroCostEnergy, heroCostEnergy);
	}

	public static bool TeamBattle_InviteFriendAPI(int userID, int friendID, TEServerEvent.ServerEventDelegate del)
	{
		// friendID goes under Param1. The world invite below sends no data.
		return Send(TEOperationCode.TeamBattleAction, TETeamBattleParamCode.TeamBattle_InviteFriend, userID, del, TETeamBattleParamCode.TeamBattle_Param1, friendID);
	}

	public static bool TeamBattle_InviteWorldAPI(int userID, TEServerEvent.ServerEventDelegate del)
	{
		return Send(TEOperationCode.TeamBattleAction, TETeamBattleParamCode.TeamBattle_InviteWorld, userID, del);
	}

	public static bool TeamBattle_ChatMsgAPI(int userID, string message, TEServerEvent.ServerEventDelegate del)
	{
		// The chat text goes under Param1.
		return Send(TEOperationCode.TeamBattleAction, TETeamBattleParamCode.TeamBattle_ChatMsg, userID, del, TETeamBattleParamCode.TeamBattle_Param1, message);
	}

	public static bool TeamBattle_ChoiceCardAPI(int userID, int rewardType, int rewardIndex, bool forceGet, TEServerEvent.ServerEventDelegate del)
	{
		// rewardType, rewardIndex and forceGet go under Param1 to Param3, with forceGet as a bool.
		return Send(TEOperationCode.TeamBattleAction, TETeamBattleParamCode.TeamBattle_ChoiceReward, userID, del, TETeamBattleParamCode.TeamBattle_Param1, rewardType,
			TETeamBattleParamCode.TeamBattle_Param2, rewardIndex, TETeamBattleParamCode.TeamBattle_Param3, forceGet);
	}
	#endregion
}

/*
 * Drives the union altar battle over the server: it sends requests for matching, cancelling,
 * waiting status and each fight round, and handles pushed UnionBattleAction messages. A single
 * lazily created instance holds the shared roomInfo. The match push fills roomInfo, and a
 * successful cancel or a timeout clears it. Pushed messages are told apart by COMMAND_CODE. A
 * match, timeout or cancel is passed on to FactionPK when one exists, the fight start goes to
 * JalralinBtNetCtrl, and each opponent round goes to battlingDelegate subscribers.
 */
using System.Collections.Generic;
using TEProtocol;

//联盟祭坛战: 匹配, 房间与战斗消息(UnionBattleAction)
public class FactionPKService
{
	private static FactionPKService instance = null;
	public static FactionPKService GetManager()
	{
		if (instance == null)
		{
			instance = new FactionPKService();
		}
		return instance;
	}

	/// <summary>
	/// Subscribers receive the raw MESSAGE string of an opponent's round, unparsed.
	/// </summary>
	public delegate void BtNetDelegate(string jsData);
	//对手的战斗操作
	public event BtNetDelegate battlingDelegate;

	public readonly TERoomInfo roomInfo = new TERoomInfo();

	private FactionPKService()
	{
	}

	//开始匹配
	public void SendFactionPK(TEServerEvent.ServerEventDelegate del)
	{
		TEServerAPI.UnionBattleToMateAPI(JalralinAccount.Manager().UserID, del);
	}

	//取消匹配
	public void sendUnionBattleEnded()
	{
		TEServerAPI.UnionBattleEndedAPI(JalralinAccount.Manager().UserID, UnionBattleEndedCalled);
	}

	/// <summary>
	/// Only an Ok reply empties the room and ends the FactionPK view with 0; any other code shows
	/// responseDebug and leaves the room as it was.
	/// </summary>
	private void UnionBattleEndedCalled(TEOperationCode code, TEResponse response)
	{
		if (response.responseCode == (int)TEReturnCode.Ok)
		{
			roomInfo.cleanRoom();
			if (FactionPK.M_Instanse != null)
			{
				FactionPK.M_Instanse.EndPK(0);
			}
		}
		else
			TEPublicFunc.AddFlySpriteAndLabel(response.responseDebug);
	}

	public void sendUnionBattleMateInWait(string statueMessage)
	{
		TEServerAPI.UnionBattleInWaitAPI(JalralinAccount.Manager().UserID, statueMessage, UnionBattleMessageCalled);
	}

	//一次战斗操作, 或战斗结束时的("orderDamage", 造成的伤害)
	public void sendUnionBattleChatMessage(string message, int damage)
	{
		TEServerAPI.UnionBattleFightRoundAPI(JalralinAccount.Manager().UserID, message, damage, UnionBattleMessageCalled);
	}

	private void UnionBattleMessageCalled(TEOperationCode code, TEResponse response)
	{
		if (response.responseCode != (int)TEReturnCode.Ok)
			TEPublicFunc.AddFlySpriteAndLabel(response.responseDebug);
	}

	//推送的UnionBattleAction事件: COMMAND_CODE为其应答的请求
	public void reciverBattleMateServerMessage(Dictionary<byte, object> responseData)
	{
		// The cast assumes COMMAND_CODE holds an int; codes other than the four handled below are
		// ignored.
		int commandType = (int)responseData[(byte)RECEIVE_KEY.COMMAND_CODE];
		//匹配成功: 对手及其战斗数据
		if (commandType == (int)TEUnionBattleParamCode.UnionBattle_ToMate)
		{
			int sendID = (int)responseData[(byte)RECEIVE_KEY.SEND_ID];
			TESceneMagBase.GetManager().RecordVisitData((string)responseData[(byte)RECEIVE_KEY.BATTLE_ROOM_INFO]);
			roomInfo.InRoom = true;
			roomInfo.IsRaceType = (int)RACE_MATE_TYPE.SYSTEM;
			// The opponent is added before the local player, both with the same flags.
			roomInfo.addActorWithFactor(sendID, true, false);
			roomInfo.addActorWithFactor(JalralinAccount.Manager().UserID, true, false);
			if (FactionPK.M_Instanse != null)
			{
				// Passes 2 after a match; the timeout branch passes 1 and a confirmed cancel
				// passes 0.
				FactionPK.M_Instanse.EndPK(2);
			}
		}
		//超时未匹配到
		else if (commandType == (int)TEUnionBattleParamCode.UnionBattle_FailEnded)
		{
			roomInfo.cleanRoom();
			if (FactionPK.M_Instanse != null)
			{
				FactionPK.M_Instanse.EndPK(1);
			}
		}
		//双方已准备
		else if (commandType == (int)TEUnionBattleParamCode.UnionBattle_Fight)
		{
			string heroInfos = (string)responseData[(byte)RECEIVE_KEY.RACE_HERO_INFO];
			int mapID = (int)responseData[(byte)RECEIVE_KEY.RACE_MAP_ID];
			int firstID = (int)responseData[(byte)RECEIVE_KEY.RACE_ID_FLAG];
			// The first argument is true only when RACE_ID_FLAG equals 1.
			JalralinBtNetCtrl.shared.InitNetOnlinePlay(firstID == 1, mapID, heroInfos);
		}
		else if (commandType == (int)TEUnionBattleParamCode.UnionBattle_FightRound)
		{
			if (battlingDelegate != null)
				battlingDelegate((string)responseData[(byte)RECEIVE_KEY.MESSAGE]);
		}
	}
}

/*
 * Names for the keys and indexes read from arena and battle responses and events. Most members
 * reuse protocol parameter codes, and several share a value: the seven data keys all equal
 * ObjectData, and the three integral keys all equal Integral. These are different names for the
 * same dictionary key, and a switch cannot tell them apart. The last three are indexes into a
 * ranking row, not parameter codes.
 */
using TEProtocol;

//竞技场与对战的应答及事件的键(MateBattleAction)
public enum RECEIVE_KEY
{
	MESSAGE = (int)TEPublicParamCode.ObjectData,
	TOTAL_INFOS = (int)TEPublicParamCode.ObjectData,
	BATTLE_ROOM_INFO = (int)TEPublicParamCode.ObjectData,
	RACE_HERO_INFO = (int)TEPublicParamCode.ObjectData,
	RACE_RANK_LIST = (int)TEPublicParamCode.ObjectData,
	RACE_RANK_REWARDS = (int)TEPublicParamCode.ObjectData,
	ACTIVITY_COM_REWARDS = (int)TEPublicParamCode.ObjectData,
	COMMAND_CODE = (int)TEPublicParamCode.Action,
	SEND_ID = (int)TEPublicParamCode.UserID,
	RACE_WIN_NUMBER = (int)TEMateBattleParamCode.BattleRewardTimes,
	BATTLE_OTHER_ID = (int)TEMateBattleParamCode.BattleFriendID,
	//战斗准备事件: 地图(时间种子)与玩家是否先手
	RACE_MAP_ID = 15,
	/// <summary>
	/// 15 and 16 are literal values, not taken from a protocol enum.
	/// </summary>
	RACE_ID_FLAG = 16,
	RACE_NOW_STAGE = (int)TERacePParamCode.Stage,
	RACE_NOW_GRADE = (int)TERacePParamCode.Grade,
	RACE_NOW_STAR = (int)TERacePParamCode.Star,
	RACE_NOW_INTEGRAL = (int)TERacePParamCode.Integral,
	/// <summary>
	/// These share the Integral code with RACE_NOW_INTEGRAL, so which value is meant depends on the
	/// message being read.
	/// </summary>
	RACE_WINER_INTEGRAL = (int)TERacePParamCode.Integral,
	RACE_EXCHANGE_INTEGRAL = (int)TERacePParamCode.Integral,
	RACE_NOW_SEASONT = (int)TERacePParamCode.SeasontStartTime,
	//排行榜玩家行[userID, name, star]中的下标
	RACE_SAVE_UID_INDEX = 0,
	RACE_SAVE_NAME_INDEX = 1,
	RACE_SAVE_STAR_INDEX = 2
}

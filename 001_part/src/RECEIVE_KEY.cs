using TEProtocol;

//keys of the arena and duel replies and events (MateBattleAction)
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
	//the fight-ready event: the map (time seed) and whether the player moves first
	RACE_MAP_ID = 15,
	RACE_ID_FLAG = 16,
	RACE_NOW_STAGE = (int)TERacePParamCode.Stage,
	RACE_NOW_GRADE = (int)TERacePParamCode.Grade,
	RACE_NOW_STAR = (int)TERacePParamCode.Star,
	RACE_NOW_INTEGRAL = (int)TERacePParamCode.Integral,
	RACE_WINER_INTEGRAL = (int)TERacePParamCode.Integral,
	RACE_EXCHANGE_INTEGRAL = (int)TERacePParamCode.Integral,
	RACE_NOW_SEASONT = (int)TERacePParamCode.SeasontStartTime,
	//indexes in a rank-list player row [userID, name, star]
	RACE_SAVE_UID_INDEX = 0,
	RACE_SAVE_NAME_INDEX = 1,
	RACE_SAVE_STAR_INDEX = 2
}

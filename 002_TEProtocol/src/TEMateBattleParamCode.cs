/*
 * Keys 15 to 35: four fields from BattleRewardTimes to BattleMessage, 18, then MateBattle_ actions
 * from 19. These cover rooms, matching, fight rounds and robot fights.
 */
namespace TEProtocol
{
	public enum TEMateBattleParamCode
	{
		BattleRewardTimes = 15,
		ExchangeID,
		BattleFriendID,
		BattleMessage,
		MateBattle_RankList,
		MateBattle_RewardList,
		MateBattle_GetWinReward,
		MateBattle_Exchange,
		MateBattle_ReportList,
		MateBattle_RoomStatue,
		MateBattle_ToMate,
		MateBattle_Ended,
		MateBattle_CreateRoom,
		MateBattle_JoinRoom,
		MateBattle_ExitRoom,
		MateBattle_InWait,
		MateBattle_Fight,
		MateBattle_FightRound,
		MateBattle_FightEnd,
		MateBattle_RobotFightStart,
		MateBattle_RobotFightEnd
	}
}

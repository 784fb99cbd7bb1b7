/*
 * Four generic parameters at 15 to 18, then UnionBattle_ actions 19 to 29.
 */
namespace TEProtocol
{
	public enum TEUnionBattleParamCode
	{
		Param1 = 15,
		Param2,
		Param3,
		Param4,
		UnionBattle_ToMate,
		UnionBattle_Ended,
		UnionBattle_FailEnded,
		UnionBattle_InWait,
		UnionBattle_Fight,
		UnionBattle_FightRound,
		UnionBattle_FightEnd,
		UnionBattle_RankList,
		UnionBattle_GetBattleReward,
		UnionBattle_InStoredFinish,
		UnionBattle_ExchangeEquip
	}
}

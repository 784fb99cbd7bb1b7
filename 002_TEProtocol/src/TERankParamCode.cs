/*
 * Rank keys: five fields at 15 to 19, then Rank_ actions 20 to 28.
 */
namespace TEProtocol
{
	public enum TERankParamCode
	{
		RankerID = 15,
		BattleResult,
		RankerIndex,
		TerraceTimes,
		TerraceBuyTimes,
		Rank_RewardList,
		Rank_ReportList,
		Rank_ReportCherked,
		Rank_AttackList,
		Rank_AllList,
		Rank_BattleStart,
		Rank_BattleFinish,
		Rank_BuyTerrace,
		Rank_MutilList
	}
}

/*
 * PVE keys 15 to 28, none prefixed and none aliased.
 */
namespace TEProtocol
{
	public enum TEPveParamCode
	{
		NormalPVE = 15,
		DiffPVE,
		StartBossTime,
		NextBossTime,
		BossDamage,
		UnionBattleTime,
		UnionBattleDamage,
		UnionBattleEnergy,
		UnionBattleReward,
		LevelID,
		Difficulty,
		FightTimes,
		Stars,
		LastFightTime
	}
}

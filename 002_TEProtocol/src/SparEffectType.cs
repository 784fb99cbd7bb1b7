/*
 * Numbers spar effects from Blood, 1, to None, 13. Each SPAR_ alias and NO_ATTR_MODIFY shares the
 * value of the member it names, and Energy, 12, has no alias.
 */
namespace TEProtocol
{
	public enum SparEffectType
	{
		Blood = 1,
		Atk,
		MagicAtk,
		Def,
		MagicDef,
		SuckBlood,
		MagicSuckBlood,
		Rebound,
		MagicRebounce,
		CriticalStrike,
		Tenacity,
		Energy,
		None,
		NO_ATTR_MODIFY = None,
		SPAR_HP = Blood,
		SPAR_ATTACT = Atk,
		SPAR_MAGIC_ATTACK = MagicAtk,
		SPAR_DEFENCE = Def,
		SPAR_MAGIC_DEFENCE = MagicDef,
		SPAR_KILL_HURT_HP = SuckBlood,
		SPAR_KILL_HURT_MP = MagicSuckBlood,
		SPAR_BOUNCE_ATTACK = Rebound,
		SPAR_BOUNCE_MAGIC_ATTACK = MagicRebounce,
		SPAR_CRIT_HURT = CriticalStrike,
		SPAR_TOUGHNESS = Tenacity
	}
}

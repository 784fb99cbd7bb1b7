/*
 * Numbers rune effects from Atk, 1, through None, 19. Each TYPE_ name reuses one of those values,
 * except TYPE_CRIT_IMMUNITY, which alone takes 20.
 */
namespace TEProtocol
{
	public enum RuneEffectType
	{
		/// <summary>
		/// Numbers here do not match SparEffectType: Atk is 1 here but 2 there, and Blood is 10
		/// here but 1 there.
		/// </summary>
		Atk = 1,
		Def,
		MagicArmour,
		CureHero,
		BeCureHero,
		ResProtect,
		CriticalStrike,
		SuckBlood,
		MagicSuckBlood,
		Blood,
		Rebound,
		ResPlunder,
		MagicAtk,
		MagicDef,
		Armour,
		TimeCutDown,
		AtkSpeed,
		DamageDerate,
		None,
		TYPE_ATTACK = Atk,
		TYPE_DEFENCE = Def,
		TYPE_MAGIC_ARMOURR = MagicArmour,
		TYPE_CRIT = CriticalStrike,
		TYPE_PHYSICAL = SuckBlood,
		TYPE_MAGIC = MagicSuckBlood,
		TYPE_HP = Blood,
		TYPE_RESIST_HURT = Rebound,
		TYPE_MAGIC_ATTACK = MagicAtk,
		TYPE_MAGIC_DEFENCE = MagicDef,
		TYPE_ARMOURR = Armour,
		TYPE_ATTACK_SPEED = AtkSpeed,
		TYPE_CRIT_IMMUNITY = 20
	}
}

namespace TEProtocol
{
	public enum RuneEffectType
	{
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
		None
	}
}

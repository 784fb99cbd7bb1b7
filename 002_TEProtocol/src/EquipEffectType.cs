namespace TEProtocol
{
	public enum EquipEffectType
	{
		Blood = 1,
		Def,
		MagicDef,
		Atk,
		MagicAtk,
		AtkSpeed,
		Tenacity,
		CriticalStrike,
		Dodge,
		HitRate,
		SuckBlood,
		MagicSuckBlood,
		MagicRebounce,
		Rebound,
		Armour,
		MagicArmour,
		Restore,
		DamageDerate,
		MagicDerate,
		RureDamage,
		CureHero,
		CriticalStrikeDamage,
		None
	}
}

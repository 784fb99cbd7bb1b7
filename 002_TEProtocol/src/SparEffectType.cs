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
		None
	}
}

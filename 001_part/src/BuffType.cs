/*
 * Buff kinds numbered from 1, so the default value 0 matches none of them.
 */
namespace EldaTix
{
	public enum BuffType
	{
		MjMineT = 1,
		MagicPotionT,
		HeroTrainingT
	}
}

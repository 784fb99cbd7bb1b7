/*
 * Plain data holder with public fields and no behavior; a new instance starts with false and zero
 * values.
 */
namespace TEProtocol
{
	public class TEPotionSpeed
	{
		public bool isCherkPotion;

		public bool isHaveSpeedPotion;

		public float speedEffect;

		public int startTime;

		public int endTime;

		public float strogeSpeed;

		public int MaxStroge;
	}
}

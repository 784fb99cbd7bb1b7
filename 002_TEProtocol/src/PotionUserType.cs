/*
 * Potion target kinds numbered 1 to 5; User and PersonPotion are aliases of Players, 4.
 */
namespace TEProtocol
{
	public enum PotionUserType
	{
		Hero = 1,
		Weapon,
		Armor,
		Players,
		Acc,
		User = Players,
		PersonPotion = Players
	}
}

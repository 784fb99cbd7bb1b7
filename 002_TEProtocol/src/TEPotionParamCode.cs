/*
 * Potion fields 15 to 21, then Potion_ actions 22 to 26.
 */
namespace TEProtocol
{
	public enum TEPotionParamCode
	{
		id = 15,
		effect,
		isLive,
		users,
		startTime,
		endTime,
		userType,
		Potion_Build,
		Potion_Use,
		Potion_Delete,
		Potion_Speed,
		Potion_Collect
	}
}

/*
 * Keys 15 to 21: two data fields, then five prefixed actions.
 */
namespace TEProtocol
{
	public enum TEGMParamCode
	{
		Message = 15,
		BuySpeakers,
		GM_WorldSpeaker,
		System_WorldSpeaker,
		Player_WorldSpeaker,
		Player_BuySpeaker,
		Player_SystemGift
	}
}

/*
 * Login keys 15 to 29; the field names come before the actions, which start at RegisterAction, 23.
 */
namespace TEProtocol
{
	public enum TELoginParamCode
	{
		UserName = 15,
		Password,
		NikeName,
		CreateTime,
		LastTime,
		UniqueNumber,
		LastTimeString,
		TodayTime,
		RegisterAction,
		LoginAction,
		OfflineConnectAction,
		ForceLoginAction,
		SDKLoginAction,
		Player_GameVension,
		Player_OtherBaseDataAction
	}
}

//登录界面
public class LoginUI : JalralinUICtrl
{
	//平台登录的用户ID
	public static string S_LoginGameInSDKUID = string.Empty;
	//登录的设备标识
	public static string S_LoginGameInDevice = string.Empty;
}

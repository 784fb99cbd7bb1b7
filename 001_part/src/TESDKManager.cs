/*
 * Forwards logging, network-name, exit and payment calls to the platform Sdk. It turns the Sdk's
 * answers into callbacks: the network name goes to calledback, and the payment result goes to
 * BuyCoinManger as a semicolon-separated string.
 */
using PlatformSdk;

//平台SDK的客户端侧: 支付, 网络名称, 退出回调与SDK的事件日志
public class TESDKManager
{
	static TESDKManager s_Manager = null;

	//SDK对SDKNetName的应答: (code, "网络/运营商")
	public TEInstanceFunc.PublicRetDelegate calledback = null;

	public static TESDKManager GetManager()
	{
		if (s_Manager == null)
		{
			s_Manager = new TESDKManager();
		}
		return s_Manager;
	}

	public void SDKLog(string eventName, string eventValue)
	{
		Sdk.LogEvent(eventName, eventValue);
	}

	public void SDKNetName()
	{
		Sdk.NetName(NetNameCalled);
	}

	void NetNameCalled(int code, string netName)
	{
		// If calledback is not set when the answer arrives, the answer is dropped.
		if (calledback != null)
		{
			calledback(code, netName);
		}
	}

	public void SDKExit()
	{
		Sdk.Exit();
	}

	//payInfo为"serverID-RMB-PayCode-playerID"; 商店的应答交给BuyCoinManger.BuyCoinCalled, 为
	//"success;channel;PayCode;RMB;orderNo;message"或"fail;channel;PayCode;RMB;message"
	public void SKDPay(string goodName, string goodDesc, string payInfo, double price)
	{
		// Split before paying so the callback can reuse the fields. payInfo needs at least three
		// '-' parts, or infos[2] throws inside the callback.
		string[] infos = payInfo.Split('-');
		Sdk.Pay(goodName, goodDesc, payInfo, price, delegate(bool paid, string orderNo, string message)
		{
			// For example, payInfo "1-6-p01-9" gives "success;<channel>;p01;6;<orderNo>;<message>"
			// when paid and "fail;<channel>;p01;6;<message>" otherwise.
			string result = paid
				? string.Format("success;{0};{1};{2};{3};{4}", Sdk.Channel, infos[2], infos[1], orderNo, message)
				: string.Format("fail;{0};{1};{2};{3}", Sdk.Channel, infos[2], infos[1], message);
			BuyCoinManger.getInstance().BuyCoinCalled(result, Sdk.Channel);
		});
	}
}

using PlatformSdk;

//the client's side of the platform SDK: payment, network name, exit hook and the SDK's event log
public class TESDKManager
{
	static TESDKManager s_Manager = null;

	//called with the SDK's answer to SDKNetName: (code, "network/operator")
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
		if (calledback != null)
		{
			calledback(code, netName);
		}
	}

	public void SDKExit()
	{
		Sdk.Exit();
	}

	//payInfo is "serverID-RMB-PayCode-playerID"; the store's answer goes to BuyCoinManger.BuyCoinCalled as
	//"success;channel;PayCode;RMB;orderNo;message" or "fail;channel;PayCode;RMB;message"
	public void SKDPay(string goodName, string goodDesc, string payInfo, double price)
	{
		string[] infos = payInfo.Split('-');
		Sdk.Pay(goodName, goodDesc, payInfo, price, delegate(bool paid, string orderNo, string message)
		{
			string result = paid
				? string.Format("success;{0};{1};{2};{3};{4}", Sdk.Channel, infos[2], infos[1], orderNo, message)
				: string.Format("fail;{0};{1};{2};{3}", Sdk.Channel, infos[2], infos[1], message);
			BuyCoinManger.getInstance().BuyCoinCalled(result, Sdk.Channel);
		});
	}
}

//正式游戏(公司外)的服务器模式
public static class ServerMode
{
	/// <summary>
	/// Grand server mode, mapped to the client library's outer-side mode.
	/// </summary>
	public const TEPhotonClient.ServerMode grand = TEPhotonClient.ServerMode.OuterSide;
}

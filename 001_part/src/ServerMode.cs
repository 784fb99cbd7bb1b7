//the server mode of the live game, outside the company
public static class ServerMode
{
	public const TEPhotonClient.ServerMode grand = TEPhotonClient.ServerMode.OuterSide;
}

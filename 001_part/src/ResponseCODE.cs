//服务器返回码
public static class ResponseCODE
{
	/// <summary>
	/// Success code for server results, taken from the protocol's OK response code.
	/// </summary>
	public const int Success = TEProtocol.TEResponseCode.OK;
}

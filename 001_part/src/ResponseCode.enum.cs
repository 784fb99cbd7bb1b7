//服务器返回码
public enum ResponseCode
{
	/// <summary>
	/// Mirrors the protocol's Ok return code; RC_OK is an alias with the same value.
	/// </summary>
	OK = (int)TEProtocol.TEReturnCode.Ok,
	RC_OK = OK,
}

/*
 * Keeps a server event's code and parameters, substituting an empty dictionary for null.
 */
using System.Collections.Generic;

//游戏服务器推送的事件
public class TEEventResponse
{
	public byte Code;
	public Dictionary<byte, object> Parameters;

	public TEEventResponse(byte code, Dictionary<byte, object> parameters)
	{
		Code = code;
		Parameters = parameters != null ? parameters : new Dictionary<byte, object>();
	}
}

/*
 * Wraps one server reply: byte-keyed data, a result code and a text message. Null inputs are
 * replaced by empty values.
 */
using System.Collections.Generic;
using TEProtocol;

//游戏服务器对一个请求的应答
public class TEResponse
{
	public Dictionary<byte, object> responseData;
	public int responseCode;
	public string responseDebug;

	public TEResponse(Dictionary<byte, object> data, int code, string debug)
	{
		// An empty dictionary in place of null lets lookups such as ObjectData run without null
		// checks.
		responseData = data != null ? data : new Dictionary<byte, object>();
		responseCode = code;
		responseDebug = debug != null ? debug : string.Empty;
	}

	//服务器随应答发来的文本, 失败时显示给玩家
	public string getServerDebug()
	{
		return responseDebug;
	}

	//服务器作为ObjectData发来的JSON文本, 没有时为null
	public string ObjectData()
	{
		object data;
		responseData.TryGetValue((byte)TEPublicParamCode.ObjectData, out data);
		// Returns null when the key is absent or the value is not a string.
		return data as string;
	}
}

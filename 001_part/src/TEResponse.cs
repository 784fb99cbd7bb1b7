using System.Collections.Generic;
using TEProtocol;

//the answer of the game server to one request
public class TEResponse
{
	public Dictionary<byte, object> responseData;
	public int responseCode;
	public string responseDebug;

	public TEResponse(Dictionary<byte, object> data, int code, string debug)
	{
		responseData = data != null ? data : new Dictionary<byte, object>();
		responseCode = code;
		responseDebug = debug != null ? debug : string.Empty;
	}

	//the text the server sends with its answer, shown to the player on failure
	public string getServerDebug()
	{
		return responseDebug;
	}

	//the JSON text the server sends as ObjectData, null when there is none
	public string ObjectData()
	{
		object data;
		responseData.TryGetValue((byte)TEPublicParamCode.ObjectData, out data);
		return data as string;
	}
}

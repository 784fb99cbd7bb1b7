using System.Collections.Generic;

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
}

using System.Collections.Generic;

//an event pushed by the game server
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

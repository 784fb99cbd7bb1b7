//client-side names of the protocol
public class TEConfig
{
	public enum TEOperationData
	{
		tk_TaskJsonString = (int)global::TEOperationData.tk_TaskJsonString,
		tk_VipExp = (int)global::TEOperationData.tk_VipExp
	}
}

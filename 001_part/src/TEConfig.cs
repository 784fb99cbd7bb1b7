//客户端的协议名称
public class TEConfig
{
	/// <summary>
	/// Nested copies of two global operation codes with the same values.
	/// </summary>
	public enum TEOperationData
	{
		tk_TaskJsonString = (int)global::TEOperationData.tk_TaskJsonString,
		tk_VipExp = (int)global::TEOperationData.tk_VipExp
	}
}

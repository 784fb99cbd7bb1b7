/*
 * Names for shared parameter codes. Each equals a TEPublicParamCode value, so it can index the
 * same request or response dictionary as the operation's own keys.
 */
using TEProtocol;

//除操作自身的键外, 任何请求或应答都可带的键
public enum TEOperationData
{
	tk_TaskJsonString = (int)TEPublicParamCode.TaskData,
	tk_ServerActivityString = (int)TEPublicParamCode.ServerActivityString,
	tk_VipExp = (int)TEPublicParamCode.GetVipExp,
	tk_Vension = (int)TEPublicParamCode.GamePublish
}

using TEProtocol;

//keys that ride on any request or answer, besides those of the operation
public enum TEOperationData
{
	tk_TaskJsonString = (int)TEPublicParamCode.TaskData,
	tk_ServerActivityString = (int)TEPublicParamCode.ServerActivityString,
	tk_VipExp = (int)TEPublicParamCode.GetVipExp,
	tk_Vension = (int)TEPublicParamCode.GamePublish
}

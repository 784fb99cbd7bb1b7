namespace TEProtocol
{
	public enum TEParameterCode
	{
		ParameterCode_0 = (int)TEPublicParamCode.ObjectData,
		ParameterCode_3 = (int)TEPublicParamCode.CostFwb,
		ParameterCode_4 = (int)TEPublicParamCode.CostMj,
		ParameterCode_14 = (int)TEPublicParamCode.UserID,
		ParameterCode_15 = (int)TEDealSystemParamCode.payCode,
		ParameterCode_17 = (int)TEDealSystemParamCode.logMessage
	}
}

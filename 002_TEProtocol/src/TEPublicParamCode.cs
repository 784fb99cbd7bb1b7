namespace TEProtocol
{
	public enum TEPublicParamCode
	{
		ObjectData,
		TaskData,
		ServerActivityString,
		CostFwb,
		CostMj,
		CostJc,
		GetExp,
		GetVipExp,
		ClientTime,
		GamePublish,
		HeroCostEnergy,
		PlayerFightPower,
		Action,
		GMID,
		UserID,
		Max
	}
}

/*
 * Shared keys numbered from 0, with Max at 15, the value at which every other ParamCode enum
 * begins.
 */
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
		Max,
		/// <summary>
		/// List and MappingKey equal UserID, 14, and DBID through String equal GMID, 13, so such a
		/// value cannot tell them apart.
		/// </summary>
		List = UserID,
		MappingKey = UserID,
		DBID = GMID,
		ListStaticID = GMID,
		ListTwo = GMID,
		ListThree = GMID,
		Data = GMID,
		Param = GMID,
		String = GMID
	}
}

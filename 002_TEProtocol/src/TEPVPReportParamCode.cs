/*
 * PVP report keys 15 to 27; Report_CherkAll, the last, is the only prefixed one.
 */
namespace TEProtocol
{
	public enum TEPVPReportParamCode
	{
		IsAttacked = 15,
		BeAttackID,
		BeAttackLevel,
		BeAttackIcon,
		BeAttackName,
		BeAttackPower,
		plunderMJ,
		battleMessage,
		Result,
		FinishTime,
		Revenge,
		Cherk,
		Report_CherkAll
	}
}

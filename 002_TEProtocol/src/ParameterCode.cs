/*
 * Maps parameter names onto other protocol codes; SendJson shares ValString's value, and Item is
 * fixed at 44.
 */
namespace TEProtocol
{
	public enum ParameterCode
	{
		ValString = (int)TEPublicParamCode.ObjectData,
		SendJson = ValString,
		mj = (int)TEPublicParamCode.CostMj,
		QH = (int)TEHeroPParamCode.ExtralSoulType,
		QHCount = (int)TEHeroPParamCode.ExtralSoulNum,
		EndSlipFreeTime = (int)TEFightDataParamCode.HeroExtralSoulTime,
		Item = 44
	}
}

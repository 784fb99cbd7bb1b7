/*
 * Deal system keys running from payCode, 15, to DealSystem_ActiveReward, 21.
 */
namespace TEProtocol
{
	public enum TEDealSystemParamCode
	{
		payCode = 15,
		platformName,
		logMessage,
		DealSystem_SystemBuy_FWB,
		DealSystem_SystemBuy_PayList,
		DealSystem_SystemBuy_MJ,
		DealSystem_ActiveReward
	}
}

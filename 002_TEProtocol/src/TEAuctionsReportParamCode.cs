/*
 * Auction report keys numbered 15 through 19 in declaration order.
 */
namespace TEProtocol
{
	public enum TEAuctionsReportParamCode
	{
		BuyerID = 15,
		BuyerName,
		GoodData,
		GoodPrice,
		FinishTime
	}
}

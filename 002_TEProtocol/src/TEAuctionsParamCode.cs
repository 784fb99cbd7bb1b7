/*
 * Auction keys numbered implicitly from 15 to 32, so inserting a member shifts every later value.
 */
namespace TEProtocol
{
	public enum TEAuctionsParamCode
	{
		SellerName = 15,
		GoodPrice,
		GoodType,
		GoodItem,
		GoodPZ,
		GoodLevel,
		GoodName,
		GoodData,
		OverTime,
		Auctions_Hunter,
		Auctions_HunterDes,
		Auctions_Buy,
		Auctions_OnSell,
		Auctions_UserSells,
		Auctions_GetReport,
		Auctions_ReOnSell,
		Auctions_UpSell
	}
}

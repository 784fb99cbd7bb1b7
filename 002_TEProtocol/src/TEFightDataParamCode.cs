/*
 * Fight-data keys numbered 15 to 45, with no aliases and no prefixed action members. Values follow
 * declaration order, so existing numbers stay the same only if new keys go at the end.
 */
namespace TEProtocol
{
	public enum TEFightDataParamCode
	{
		FreePVP = 15,
		NextFreePVP,
		PVPRandList,
		ExtralMJ,
		BeAttackedTime,
		BeAttackedID,
		LockMJ,
		Strength,
		NextStrength,
		BuyStrength,
		TerraceTimes,
		BuyTerrace,
		SoulMJRecoverTime,
		SoulMJFreeLimit,
		PveGetReward,
		HeroHandleLevel,
		SendFriendGift,
		LimitBuyMJ,
		SendRedPacket,
		GetRedPacketID,
		NextFreeStrength,
		AuctionLimit,
		UnionMJCostLimit,
		UnionFwbCostLimit,
		LimitTeamBoss,
		LimitVipChangeName,
		ActivityFubenLimit,
		ActivityFubenKeys,
		HeroExtralSoulTime,
		SendFriendNice,
		ActivityFubenBuy
	}
}

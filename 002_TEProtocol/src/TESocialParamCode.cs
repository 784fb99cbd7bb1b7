/*
 * Friend keys 15 to 24, followed by Social_ actions 25 to 36. The eight trailing aliases reuse
 * field values, which leaves AskMessage, 19, and FriendName, 24, as the only fields with no second
 * name.
 */
namespace TEProtocol
{
	public enum TESocialParamCode
	{
		FriendID = 15,
		Kind,
		giveGiftCount,
		NextGiveGift,
		AskMessage,
		MessageCount,
		giveEquipCount,
		giveNiceCount,
		NextGiveNice,
		FriendName,
		Social_FriendList,
		Social_FriendAsk,
		Social_FriendAccept,
		Social_FriendRefuse,
		Social_FriendDelete,
		Social_GiftSend,
		Social_AcceptGift,
		Social_RecommendList,
		Social_SearchFriend,
		Social_FreeGiftList,
		Social_FreeGiftOpen,
		Social_FreeGiftReciver,
		UserAId = FriendID,
		FColumn = Kind,
		GiftCount = giveGiftCount,
		NextGiftTime = NextGiveGift,
		UnreadCount = MessageCount,
		ReceiveEquipCount = giveEquipCount,
		PraiseCount = giveNiceCount,
		NextPraiseTime = NextGiveNice
	}
}

/*
 * Event codes 1 to 21, unlike the parameter enums, which start at 15. The default value, 0, has no
 * name.
 */
namespace TEProtocol
{
	public enum TEEventCode
	{
		PlayerInGame = 1,
		BattleFinish,
		FriendAsk,
		FriendAccept,
		FriendDelete,
		FriendGift,
		FriendNice,
		FriendChat,
		union_Action,
		Ranking_Action,
		Ranking_Reward,
		FriendStatue,
		MateBattleAction,
		GMAction,
		AuctionAction,
		InOtherClient,
		RedPacketAction,
		TeamBattleAction,
		UnionBattleAction,
		ActivityAction,
		FriendNiceReport
	}
}

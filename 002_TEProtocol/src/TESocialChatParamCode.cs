/*
 * Chat fields 15 to 20, then Social_ actions 21 to 25; FriendID is 15 here, as in
 * TESocialParamCode.
 */
namespace TEProtocol
{
	public enum TESocialChatParamCode
	{
		FriendID = 15,
		message,
		goodsMessage,
		state,
		cherkState,
		sendTime,
		Social_Chat_DataList,
		Social_Chat_sendData,
		Social_Chat_ClearNum,
		Social_Mail_GoodsList,
		Social_Mail_AcceptGoods
	}
}

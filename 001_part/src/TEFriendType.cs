//好友申请类型
public enum TEFriendType
{
	/// <summary>
	/// Friend request kinds: common, gift and praise, numbered from 1.
	/// </summary>
	CommReqType = 1,
	GiftRequestType = 2,
	PraiseReqType = 3
}

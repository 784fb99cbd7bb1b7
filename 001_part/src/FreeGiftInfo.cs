//好友赠送的体力礼物
public class FreeGiftInfo
{
	public int GMID;
	/// <summary>
	/// removeFreeGiftList drops every gift whose FriendID matches the removed friend.
	/// </summary>
	public int FriendID;
	public int type;	//TEGainVitType
	public int num;
}

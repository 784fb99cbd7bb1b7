/*
 * Holds the received gift list in one shared instance; removing a friend drops that friend's
 * gifts, and going offline empties the list.
 */
using System.Collections.Generic;

//好友赠送的体力礼物
public class FreeGiftManger
{
	private static FreeGiftManger instance = null;

	public List<FreeGiftInfo> freeGiftList = new List<FreeGiftInfo>();

	public static FreeGiftManger Manager()
	{
		if (instance == null)
		{
			instance = new FreeGiftManger();
		}
		return instance;
	}

	//删除好友时去掉他送的礼物
	public void removeFreeGiftList(int friendID)
	{
		freeGiftList.RemoveAll(g => g.FriendID == friendID);
	}

	public void NetOffLineMessage()
	{
		freeGiftList.Clear();
	}
}

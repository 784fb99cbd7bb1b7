/*
 * Lazy singleton that maps friend IDs to their private chat history; one friend's history can be
 * dropped, and everything is cleared on disconnect.
 */
using System.Collections.Generic;

//好友私聊记录
public class ChatRecord
{
	private static ChatRecord instance = null;

	//好友ID -> 聊天记录
	private Dictionary<int, List<ChatBase>> records = new Dictionary<int, List<ChatBase>>();

	public static ChatRecord Manager()
	{
		if (instance == null)
		{
			instance = new ChatRecord();
		}
		return instance;
	}

	public void RemoveChatRecord(int userID)
	{
		records.Remove(userID);
	}

	public void NetOffLineMessage()
	{
		records.Clear();
	}
}

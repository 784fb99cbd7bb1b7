/*
 * A singleton that keeps alliance chat entries in memory. GetList returns the live list rather
 * than a copy.
 */
using System.Collections.Generic;

//联盟聊天记录
public class FactionChatRecord
{
	public static FactionChatRecord shared = null;

	private List<FactionChatData> chatList = new List<FactionChatData>();

	public static FactionChatRecord Manager()
	{
		if (shared == null)
		{
			shared = new FactionChatRecord();
		}
		return shared;
	}

	public List<FactionChatData> GetList()
	{
		return chatList;
	}

	//联盟成员变动、升级、捐赠的提示
	public void AddMessageFromPostChange(string name, int userID, string message)
	{
		FactionChatData data = new FactionChatData();
		data.UserId = userID;
		data.Message = name + message;
		data.sendTime = TEServerTimer.Instance().CurrentRecordLocal();
		// GridIndex is the entry's position in the list when it is added.
		data.GridIndex = chatList.Count;
		chatList.Add(data);
	}
}

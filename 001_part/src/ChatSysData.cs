/*
 * Lazy singleton keeping chat messages per channel number and creating a channel's list on first
 * access; each added message notifies views through UpdateNewChat with its channel.
 */
using System.Collections.Generic;

//聊天频道：0世界，1联盟
public class ChatSysData
{
	private static ChatSysData instance = null;

	private Dictionary<int, List<ChatBase>> chatDic = new Dictionary<int, List<ChatBase>>();

	//系统公告滚动条是否在播放
	public bool isRotateLabelPlay = false;

	public static ChatSysData Manager()
	{
		if (instance == null)
		{
			instance = new ChatSysData();
		}
		return instance;
	}

	public List<ChatBase> ChatById(int channel)
	{
		List<ChatBase> list = null;
		if (!chatDic.TryGetValue(channel, out list))
		{
			list = new List<ChatBase>();
			chatDic.Add(channel, list);
		}
		return list;
	}

	private void AddChat(int channel, ChatBase chat)
	{
		List<ChatBase> list = ChatById(channel);
		list.Add(chat);
		TEBaseModel.Manager().UpdateViewObject("UpdateNewChat", channel);
	}

	//联盟事件消息
	public void AddFactionMessageFromServer(string msg)
	{
		ChatBase chat = new ChatBase();
		// Faction events go to channel 1 with sender -1.
		chat.userID = -1;
		chat.msg = msg;
		AddChat(1, chat);
	}
}

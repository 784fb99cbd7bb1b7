//EventId.TeamChat: 组队房间聊天的一行
public class TeamChatText : EventBase
{
	public string text;

	/// <summary>
	/// Stores the text given at construction for event listeners to read.
	/// </summary>
	public TeamChatText(string text)
	{
		this.text = text;
	}
}

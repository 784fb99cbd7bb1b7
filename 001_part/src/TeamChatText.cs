//EventId.TeamChat: a line of the team room chat
public class TeamChatText : EventBase
{
	public string text;

	public TeamChatText(string text)
	{
		this.text = text;
	}
}

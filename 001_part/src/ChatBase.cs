//一条聊天
public class ChatBase
{
	/// <summary>
	/// Sender ID; faction event messages use -1.
	/// </summary>
	public int userID;
	public string msg;
}

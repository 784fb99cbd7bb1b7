//组队boss房间中的玩家
public class TETeamRoomActor
{
	private int actorID;
	private int actorIconID;
	private string actorName;
	private int actorLevel;
	/// <summary>
	/// Marks the room owner; the room's all-ready check skips the ready flag for this actor.
	/// </summary>
	private bool isMaster;
	/// <summary>
	/// Ready flag drawn on the room screen and toggled through its ready button.
	/// </summary>
	private bool inPrepare;

	public int ActorID
	{
		get { return actorID; }
		set { actorID = value; }
	}

	public int ActorIconID
	{
		get { return actorIconID; }
		set { actorIconID = value; }
	}

	public string ActorName
	{
		get { return actorName; }
		set { actorName = value; }
	}

	public int ActorLevel
	{
		get { return actorLevel; }
		set { actorLevel = value; }
	}

	public bool IsMaster
	{
		get { return isMaster; }
		set { isMaster = value; }
	}

	public bool InPrepare
	{
		get { return inPrepare; }
		set { inPrepare = value; }
	}
}

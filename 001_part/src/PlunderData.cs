//a player that can be attacked (plunder list, challenge ladder)
public class PlunderData
{
	private int userID;
	private string name;
	private int iconID;
	private int power;
	private int mjNum;
	private int appendMJ;

	public int UserID
	{
		get { return userID; }
		set { userID = value; }
	}

	public string Name
	{
		get { return name; }
		set { name = value; }
	}

	public int IconID
	{
		get { return iconID; }
		set { iconID = value; }
	}

	public int Power
	{
		get { return power; }
		set { power = value; }
	}

	//the magic crystal the player holds
	public int MJNum
	{
		get { return mjNum; }
		set { mjNum = value; }
	}

	//the magic crystal added to a win over the player
	public int AppendMJ
	{
		get { return appendMJ; }
		set { appendMJ = value; }
	}
}

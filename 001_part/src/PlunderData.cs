//可被攻击的玩家(掠夺列表, 挑战排行)
public class PlunderData
{
	private int userID;
	private string name;
	private int iconID;
	private int power;
	private int mjNum;
	private int appendMJ;

	/// <summary>
	/// Plain properties with no checks; zero or negative values are kept as set.
	/// </summary>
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

	//该玩家持有的魔晶
	public int MJNum
	{
		get { return mjNum; }
		set { mjNum = value; }
	}

	//战胜该玩家时额外获得的魔晶
	public int AppendMJ
	{
		get { return appendMJ; }
		set { appendMJ = value; }
	}
}

/// <summary>
/// Plain record for one arena ranking entry: the player's user ID and name, star count, stage and
/// grade, and the grade's display name, all held in get/set properties.
/// </summary>
public class ArenaRankData
{
	private int userID;
	private string name;
	private int star;
	private int stage;
	private int grade;
	private string gradeName;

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

	public int Star
	{
		get { return star; }
		set { star = value; }
	}

	public int Stage
	{
		get { return stage; }
		set { stage = value; }
	}

	public int Grade
	{
		get { return grade; }
		set { grade = value; }
	}

	public string GradeName
	{
		get { return gradeName; }
		set { gradeName = value; }
	}
}

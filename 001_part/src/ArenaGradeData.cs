/// <summary>
/// Plain record for one arena grade row: the state and grade pair that identifies it, the star
/// threshold used for sorting, the display name and title strings, and credits.
/// </summary>
public class ArenaGradeData
{
	private int state;
	private int grade;
	private int star;
	private int credits;
	private string name;
	private string title;

	public int State
	{
		get { return state; }
		set { state = value; }
	}

	public int Grade
	{
		get { return grade; }
		set { grade = value; }
	}

	public int Star
	{
		get { return star; }
		set { star = value; }
	}

	public int Credits
	{
		get { return credits; }
		set { credits = value; }
	}

	public string Name
	{
		get { return name; }
		set { name = value; }
	}

	public string Title
	{
		get { return title; }
		set { title = value; }
	}
}

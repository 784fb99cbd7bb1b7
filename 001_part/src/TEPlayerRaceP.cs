/*
 * Holds the player's stage, grade, star, integral, win and total counts, and times. They are plain
 * get/set pairs with no checks and no values derived from one another.
 */
using System.Collections.Generic;

public class TEPlayerRaceP
{
	private int stage;
	private int grade;
	private int star;
	private int integral;
	private int winTimes;
	private int allTimes;
	private int zeroTime;
	private int todayWinTimes;
	private int seasontStartTime;
	/// <summary>
	/// Starts empty rather than null, so callers can split or compare it without a null check.
	/// </summary>
	private string todayGetRewards = string.Empty;
	/// <summary>
	/// Kept apart from TodayGetRewards. Setting either one leaves the other unchanged, and the
	/// setter swaps in the caller's list object itself.
	/// </summary>
	private List<string> todayGetRewardsList = new List<string>();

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

	public int Star
	{
		get { return star; }
		set { star = value; }
	}

	public int Integral
	{
		get { return integral; }
		set { integral = value; }
	}

	public int WinTimes
	{
		get { return winTimes; }
		set { winTimes = value; }
	}

	public int AllTimes
	{
		get { return allTimes; }
		set { allTimes = value; }
	}

	public int ZeroTime
	{
		get { return zeroTime; }
		set { zeroTime = value; }
	}

	public int TodayWinTimes
	{
		get { return todayWinTimes; }
		set { todayWinTimes = value; }
	}

	public int SeasontStartTime
	{
		get { return seasontStartTime; }
		set { seasontStartTime = value; }
	}

	//今天已领奖的胜场数, 以","连接
	public string TodayGetRewards
	{
		get { return todayGetRewards; }
		set { todayGetRewards = value; }
	}

	public List<string> TodayGetRewardsList
	{
		get { return todayGetRewardsList; }
		set { todayGetRewardsList = value; }
	}
}

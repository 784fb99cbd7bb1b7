/*
 * Keeps the challenge ranking list and the player's battle reports in a lazily created singleton,
 * filling both from JSON arrays of rows sent by the server. InstanceData replaces the ranking rows
 * on every call. InstanceReport builds the report list and counts the unread entries, and
 * CanReadServerForReprot lets callers skip asking for reports again once a list exists.
 * NetOffLineMessage puts all three pieces of state back to their starting values.
 */
using System.Collections.Generic;
using LitJson;

//挑战排行(Rankings)及其战报
public class RankingsData
{
	private static RankingsData instance = null;
	public static RankingsData Manager()
	{
		if (instance == null)
		{
			instance = new RankingsData();
		}
		return instance;
	}

	private List<RankingsInfo> rankingsList = new List<RankingsInfo>();
	//从服务器读到战报前为null
	private List<RankingsReport> reportList = null;
	private int reportUnReadNum = 0;

	public List<RankingsInfo> GetList
	{
		get { return rankingsList; }
	}

	public List<RankingsReport> GetReportList
	{
		get { return reportList; }
	}

	public int ReportUnReadNum
	{
		get { return reportUnReadNum; }
		set { reportUnReadNum = value; }
	}

	//战报只读一次, 之后保留
	public bool CanReadServerForReprot()
	{
		return reportList == null;
	}

	//[[userID, name, iconID, power, rankings, userNum], ...]
	public void InstanceData(string data)
	{
		rankingsList.Clear();
		JsonData rows = JsonMapper.ToObject(data);
		for (int i = 0; i < rows.Count; i++)
		{
			JsonData row = rows[i];
			RankingsInfo info = new RankingsInfo();
			// Cells are read by position, so the server's column order must match the layout in
			// the comment above.
			info.UserID = (int)row[0];
			info.Name = (string)row[1];
			info.IconID = (int)row[2];
			info.Power = (int)row[3];
			info.Rankings = (int)row[4];
			info.UserNum = (int)row[5];
			rankingsList.Add(info);
		}
	}

	//[[reportTime, attackID, attackName, battleMessage, unRead], ...], 新战报unRead为0
	public void InstanceReport(string data)
	{
		// A fresh list and a zero count mean a repeated call never double-counts; rows with unRead
		// values 0, 1 and 0 leave ReportUnReadNum at 2.
		reportList = new List<RankingsReport>();
		reportUnReadNum = 0;
		JsonData rows = JsonMapper.ToObject(data);
		for (int i = 0; i < rows.Count; i++)
		{
			JsonData row = rows[i];
			RankingsReport report = new RankingsReport();
			report.ReportTime = (int)row[0];
			report.AttackID = (int)row[1];
			report.AtatckName = (string)row[2];
			report.BattleMessage = (string)row[3];
			report.UnRead = (int)row[4];
			if (report.UnRead == 0)
			{
				reportUnReadNum++;
			}
			reportList.Add(report);
		}
	}

	public void NetOffLineMessage()
	{
		rankingsList.Clear();
		// Going back to null makes CanReadServerForReprot return true, so reports can be loaded
		// again.
		reportList = null;
		reportUnReadNum = 0;
	}
}

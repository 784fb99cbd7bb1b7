/*
 * Lazy singleton that loads every row of the "arenagrade" config table into grade records. The
 * records are sorted ascending by star threshold and looked up by their state and grade pair.
 */
using System.Collections.Generic;

public class ArenaData
{
	private static ArenaData instance = null;
	public static ArenaData Instance()
	{
		if (instance == null)
		{
			instance = new ArenaData();
		}
		return instance;
	}

	//段位, 按星数门槛排序
	private List<ArenaGradeData> gradeList;

	private ArenaData()
	{
		gradeList = new List<ArenaGradeData>();
		LoadAllData();
	}

	private void LoadAllData()
	{
		Dictionary<string, JalralinLocalItem> dataTable = JalralinLocalConfig.Shared().GetTable("arenagrade");
		foreach (KeyValuePair<string, JalralinLocalItem> p in dataTable)
		{
			ArenaGradeData data = new ArenaGradeData();
			data.State = p.Value.GetValue("state", 0);
			data.Grade = p.Value.GetValue("grade", 0);
			data.Star = p.Value.GetValue("star", 0);
			data.Name = p.Value.GetValue("name", string.Empty);
			data.Title = p.Value.GetValue("title", string.Empty);
			gradeList.Add(data);
		}
		// List.Sort is not stable, so rows with equal star counts can end up in any order.
		gradeList.Sort(delegate(ArenaGradeData a, ArenaGradeData b) { return a.Star.CompareTo(b.Star); });
	}

	public List<ArenaGradeData> GetArenaGradeDataList
	{
		get { return gradeList; }
	}

	public ArenaGradeData GetArenaGradeDataByStateAndGrade(int state, int grade)
	{
		// Linear scan in star order: the first record matching both values wins, and null means
		// there is no match.
		foreach (ArenaGradeData data in gradeList)
		{
			if (data.State == state && data.Grade == grade)
			{
				return data;
			}
		}
		return null;
	}

	//isTitle时为称号, 否则为段位名
	public string GetGradeNameOrGradeTitleByStateAndGrade(int state, int grade, bool isTitle)
	{
		ArenaGradeData data = GetArenaGradeDataByStateAndGrade(state, grade);
		if (data == null)
		{
			// An unknown pair yields an empty string, so callers can write the result straight to
			// a label.
			return string.Empty;
		}
		return isTitle ? data.Title : data.Name;
	}
}

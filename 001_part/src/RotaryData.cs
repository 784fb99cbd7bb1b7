/*
 * Loads the rotary table from local config once, in the singleton's constructor, into a list
 * sorted by ID. It answers which entries belong to the highest level tier that does not exceed a
 * given player level.
 */
using System.Collections.Generic;

public class RotaryData
{
	private static RotaryData instance = null;
	public static RotaryData Instance()
	{
		if(instance == null)
		{
			instance = new RotaryData();
		}
		return instance;
	}

	private List<RotaryInfo> rotaryList = new List<RotaryInfo>();

	public RotaryData()
	{
		LoadAllData();
	}

	private void LoadAllData()
	{
		Dictionary<string, JalralinLocalItem> dataTable = JalralinLocalConfig.Shared().GetTable("rotary");
		if(dataTable == null)
			return;
		foreach(KeyValuePair<string, JalralinLocalItem> p in dataTable)
		{
			RotaryInfo info = new RotaryInfo();
			info.ID = p.Value.GetValue("id", 0);
			info.Name = p.Value.GetValue("name", string.Empty);
			info.Icon = p.Value.GetValue("icon", 0);
			info.Describe = p.Value.GetValue("describe", string.Empty);
			info.Lv = p.Value.GetValue("lv", 0);
			info.Rewardid = p.Value.GetValue("rewardid", 0);
			info.Num = p.Value.GetValue("num", 0);
			info.Pz = p.Value.GetValue("pz", 0);
			rotaryList.Add(info);
		}
		// Sorting by ID gives GetRotaryListThisLevel a stable order, whatever order the table's
		// dictionary uses.
		rotaryList.Sort(delegate(RotaryInfo a, RotaryInfo b) { return a.ID.CompareTo(b.ID); });
	}

	// 轮盘的格子: 不高于玩家等级的最高一档
	public List<RotaryInfo> GetRotaryListThisLevel(int level)
	{
		// The first pass finds the largest Lv not above level, and the second collects every entry
		// with that Lv. With tiers 1, 10 and 20 and level 15, the Lv 10 entries come back. A level
		// below every tier leaves useLv at -1, which gives an empty list.
		int useLv = -1;
		foreach(RotaryInfo info in rotaryList)
		{
			if(info.Lv <= level && info.Lv > useLv)
			{
				useLv = info.Lv;
			}
		}
		List<RotaryInfo> list = new List<RotaryInfo>();
		foreach(RotaryInfo info in rotaryList)
		{
			if(info.Lv == useLv)
			{
				list.Add(info);
			}
		}
		return list;
	}
}

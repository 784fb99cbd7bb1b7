/*
 * Builds factioncity level rows lazily. GetFactionStatic checks its cache first; otherwise it
 * reads the row keyed by the level's string, fills a FactionCityStatic and caches it. A missing
 * row returns null and is not cached, so it is looked up again on the next call.
 */
using System.Collections.Generic;

//联盟等级表factioncity，按等级取
public class FactionCityData
{
	private static FactionCityData instance = null;

	private Dictionary<int, FactionCityStatic> staticDic = new Dictionary<int, FactionCityStatic>();

	public static FactionCityData Manager()
	{
		if (instance == null)
		{
			instance = new FactionCityData();
		}
		return instance;
	}

	//最高等级
	public int SkillMaxLv
	{
		get
		{
			int max = 0;
			// Rescans the table on each read; an empty table gives 0, and a non-numeric key makes
			// int.Parse throw.
			foreach (string key in JalralinLocalConfig.Shared().GetTable("factioncity").Keys)
			{
				max = System.Math.Max(max, int.Parse(key));
			}
			return max;
		}
	}

	public FactionCityStatic GetFactionStatic(int level)
	{
		FactionCityStatic data = null;
		if (staticDic.TryGetValue(level, out data))
		{
			return data;
		}
		JalralinLocalItem item = JalralinLocalConfig.Shared().GetLocalItem("factioncity", level.ToString());
		if (item == null)
		{
			return null;
		}
		data = new FactionCityStatic();
		data.Level = level;
		data.Num = item.GetValue("num", 0);
		data.MaxRes = item.GetValue("maxres", 0);
		data.Cost = item.GetValue("cost", 0);
		data.SkLv = item.GetValue("sklv", 0);
		// Missing minimum-donation columns default to 1; the other columns default to 0.
		data.MinDonateFWB = item.GetValue("mindonatefwb", 1);
		data.MinDonateMJ = item.GetValue("mindonatemj", 1);
		data.FwbConverRes = item.GetValue("fwbconverres", 0);
		data.FwbConversion = item.GetValue("fwbconversion", 0);
		data.MjConverRes = item.GetValue("mjconverres", 0);
		data.MjConversion = item.GetValue("mjconversion", 0);
		staticDic.Add(level, data);
		return data;
	}
}

/*
 * Loads the limited table once into a list sorted by ID when the lazily created instance is built.
 * Lookups never hand out the stored objects: GetLimitedDataList builds a new LimitedData for every
 * row, and GetLimitDataWithID returns a new one for the first row with that ID, or null.
 */
using System.Collections.Generic;

//限时活动静态数据
public class LimitedInfo
{
	private static LimitedInfo instance = null;
	public static LimitedInfo Instance()
	{
		if (instance == null)
		{
			instance = new LimitedInfo();
		}
		return instance;
	}

	private List<LimitedData> limitedList;

	public LimitedInfo()
	{
		limitedList = new List<LimitedData>();
		LoadAllData();
	}

	private void LoadAllData()
	{
		JalralinLocalConfig localConfig = JalralinLocalConfig.Shared();
		foreach (KeyValuePair<string, JalralinLocalItem> p in localConfig.GetTable("limited"))
		{
			LimitedData data = new LimitedData();
			data.ID = p.Value.GetValue("id", 0);
			data.Name = p.Value.GetValue("name", string.Empty);
			data.Path = p.Value.GetValue("path", string.Empty);
			data.Img = p.Value.GetValue("img", string.Empty);
			data.LimitNum = p.Value.GetValue("limitnum", 0);
			data.LV = p.Value.GetValue("lv", 0);
			data.FBid = p.Value.GetValue("fbid", 0);
			data.Wek = p.Value.GetValue("wek", string.Empty);
			data.Ti = p.Value.GetValue("ti", string.Empty);
			data.RewID = p.Value.GetValue("rewid", 0);
			limitedList.Add(data);
		}
		// Sorting fixes the order GetLimitedDataList returns, whatever order the table enumerates
		// in.
		limitedList.Sort(delegate(LimitedData a, LimitedData b) { return a.ID.CompareTo(b.ID); });
	}

	public List<LimitedData> GetLimitedDataList()
	{
		List<LimitedData> result = new List<LimitedData>();
		foreach (LimitedData data in limitedList)
		{
			result.Add(new LimitedData(data));
		}
		return result;
	}

	public LimitedData GetLimitDataWithID(int id)
	{
		foreach (LimitedData data in limitedList)
		{
			if (data.ID == id)
			{
				return new LimitedData(data);
			}
		}
		return null;
	}
}

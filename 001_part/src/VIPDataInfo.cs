/*
 * Loads the VIP rows from the local "vip" table the first time Instance is called and keeps them
 * as a list ordered by the integer table key. GetVIPParam(level) reads index level - 1, so keys
 * are taken to run 1, 2, 3 and so on without gaps: with keys 1, 2 and 5, level 3 would return the
 * data of key 5. Level 0, or a level beyond the row count, throws.
 */
using System.Collections.Generic;

//VIP静态数据, 按等级(从1开始)
public class VIPDataInfo
{
	private static VIPDataInfo instance = null;
	public static VIPDataInfo Instance()
	{
		if (instance == null)
		{
			instance = new VIPDataInfo();
		}
		return instance;
	}

	private List<VIPParam> paramList;

	public VIPDataInfo()
	{
		paramList = new List<VIPParam>();
		LoadAllData();
	}

	private void LoadAllData()
	{
		SortedDictionary<int, VIPParam> sorted = new SortedDictionary<int, VIPParam>();
		// A key that is not a number makes int.Parse throw, and two keys with the same number make
		// Add throw.
		foreach (KeyValuePair<string, JalralinLocalItem> p in JalralinLocalConfig.Shared().GetTable("vip"))
		{
			VIPParam param = new VIPParam();
			param.exp = p.Value.GetValue("exp", 0);
			param.token = p.Value.GetValue("token", 0);
			param.rareDrop = p.Value.GetValue("raredrop", 0);
			param.Sweep = p.Value.GetValue("sweep", 0);
			param.friendNum = p.Value.GetValue("friendnum", 0);
			param.plunderUp = p.Value.GetValue("plunderup", 0);
			param.producter = p.Value.GetValue("producter", 0);
			param.strength = p.Value.GetValue("strength", 0);
			param.plunderRefresh = p.Value.GetValue("plunderrefresh", 0);
			param.point = p.Value.GetValue("point", 0);
			param.strengthBuy = p.Value.GetValue("strengthbuy", 0);
			param.buyNum = p.Value.GetValue("buynum", 0);
			param.freeName = p.Value.GetValue("freename", 0);
			param.plunderDown = p.Value.GetValue("plunderdown", 0);
			param.mjactivities = p.Value.GetValue("mjactivities", 0);
			param.fwactivities = p.Value.GetValue("fwactivities", 0);
			sorted.Add(int.Parse(p.Key), param);
		}
		paramList.AddRange(sorted.Values);
	}

	public List<VIPParam> GetVIPParamList()
	{
		return paramList;
	}

	public VIPParam GetVIPParam(int level)
	{
		return paramList[level - 1];
	}
}

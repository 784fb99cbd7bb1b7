/*
 * Loads the "building" config table once, into a dictionary keyed by each row's id, and answers
 * lookups by id or by building type. The singleton fills its data only in the constructor, so the
 * table must be present in JalralinLocalConfig before the first Instance() call. If GetTable
 * returns null, the dictionary stays empty for the whole session. Type queries call UpdateLock on
 * each matching record before returning it. GetNewUnm uses those records to count function-type
 * buildings that can still be built.
 */
using System.Collections.Generic;

public class CityBuildInfo
{
	/// <summary>
	/// Values of the Type column that FuncB and AccessB filter on.
	/// </summary>
	public const int FuncType = 1;
	public const int AccessType = 2;

	private static CityBuildInfo instance = null;
	public static CityBuildInfo Instance()
	{
		if(instance == null)
		{
			instance = new CityBuildInfo();
		}
		return instance;
	}

	private Dictionary<string, CityStaticData> paramList = new Dictionary<string, CityStaticData>();

	public CityBuildInfo()
	{
		LoadAllData();
	}

	private void LoadAllData()
	{
		Dictionary<string, JalralinLocalItem> dataTable = JalralinLocalConfig.Shared().GetTable("building");
		if(dataTable == null)
			return;
		foreach(KeyValuePair<string, JalralinLocalItem> p in dataTable)
		{
			CityStaticData data = new CityStaticData();
			data.Id = p.Value.GetValue("id", string.Empty);
			data.Name = p.Value.GetValue("name", string.Empty);
			data.Desc = p.Value.GetValue("desc", string.Empty);
			data.Area = p.Value.GetValue("area", string.Empty);
			data.ProNum = p.Value.GetValue("pronum", 0);
			data.Cost = p.Value.GetValue("cost", 0);
			data.Token = p.Value.GetValue("token", 0);
			data.Repetition = p.Value.GetValue("repetition", 0);
			data.IsSell = p.Value.GetValue("issell", 0);
			data.SellCost = p.Value.GetValue("sellcost", 0);
			data.Type = p.Value.GetValue("type", 0);
			data.Serialnum = p.Value.GetValue("serialnum", 0);
			data.Exp = p.Value.GetValue("exp", 0);
			data.Requirement = p.Value.GetValue("requirement", string.Empty);
			// Assigning through the indexer means a later row with a duplicate id replaces the
			// earlier one instead of throwing.
			paramList[data.Id] = data;
		}
	}

	public CityStaticData GetObj(string id)
	{
		CityStaticData data = null;
		// Returns null for an unknown id; a null id throws, as Dictionary keys cannot be null.
		paramList.TryGetValue(id, out data);
		return data;
	}

	/// <summary>
	/// Builds a new list on each call in dictionary enumeration order. The objects in it are the
	/// shared cached ones, so UpdateLock changes them for every caller.
	/// </summary>
	private List<CityStaticData> GetByType(int type)
	{
		List<CityStaticData> list = new List<CityStaticData>();
		foreach(CityStaticData data in paramList.Values)
		{
			if(data.Type == type)
			{
				data.UpdateLock();
				list.Add(data);
			}
		}
		return list;
	}

	public List<CityStaticData> FuncB()
	{
		return GetByType(FuncType);
	}

	public List<CityStaticData> AccessB()
	{
		return GetByType(AccessType);
	}

	/// <summary>
	/// Counts unlocked function buildings whose allowance at the player's level is above the number
	/// already built. For example, if GetLevelRequiNum gives 2 and one is built, the building
	/// counts; with two built it does not.
	/// </summary>
	public int GetNewUnm
	{
		get
		{
			int level = JalralinAccount.Manager().Level;
			int num = 0;
			foreach(CityStaticData data in FuncB())
			{
				if(!data.IsLock && data.GetLevelRequiNum(level) > BuildingGM.Manager().GetBuildingCount(data.Id))
				{
					num++;
				}
			}
			return num;
		}
	}
}

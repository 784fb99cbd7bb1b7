/*
 * Lazy singleton that reads every row of the monster table into MonsterData in its constructor.
 * Comma lists become gather level ids and lists of position pairs. Both queries scan the whole
 * list and return new MonsterData objects built from the matches, so callers do not get the cached
 * instances.
 */
using System.Collections.Generic;
using UnityEngine;

//怪物图鉴静态数据
public class MonsterInfo
{
	private static MonsterInfo instance = null;
	public static MonsterInfo GetInstance()
	{
		if (instance == null)
		{
			instance = new MonsterInfo();
		}
		return instance;
	}

	private List<MonsterData> monsterList;

	public MonsterInfo()
	{
		monsterList = new List<MonsterData>();
		// Loading happens in the constructor, so the first GetInstance call does all the parsing.
		LoadAllData();
	}

	private void LoadAllData()
	{
		JalralinLocalConfig localConfig = JalralinLocalConfig.Shared();
		foreach (KeyValuePair<string, JalralinLocalItem> p in localConfig.GetTable("monster"))
		{
			MonsterData data = new MonsterData();
			data.ID = p.Value.GetValue("id", 0);
			data.IsDot = p.Value.GetValue("isdot", 0);
			data.Map = p.Value.GetValue("map", 0);
			data.MapName = p.Value.GetValue("mapname", string.Empty);
			data.KeyName = p.Value.GetValue("keyname", string.Empty);
			data.Name = p.Value.GetValue("name", string.Empty);
			data.Strategy = p.Value.GetValue("strategy", string.Empty);
			data.SkilEexplain = p.Value.GetValue("skileexplain", string.Empty);
			data.TgText = p.Value.GetValue("tgtext", string.Empty);
			data.TgPos = ToPosList(p.Value.GetValue("tgpos", string.Empty));
			data.MoveText = p.Value.GetValue("movetext", string.Empty);
			data.MovePos = ToPosList(p.Value.GetValue("movepos", string.Empty));
			foreach (string s in TEStaticDataManger.getInstance().splitByStr(p.Value.GetValue("gather", string.Empty), ","))
			{
				// Each gather entry must be an integer, because int.Parse throws on anything else.
				data.Gather.Add(int.Parse(s));
			}
			monsterList.Add(data);
		}
	}

	//"x,y,x,y..." 转为坐标列表
	private List<Vector2> ToPosList(string str)
	{
		List<Vector2> result = new List<Vector2>();
		List<string> values = TEStaticDataManger.getInstance().splitByStr(str, ",");
		// The i + 1 < Count bound drops an unpaired last value, so "1,2,3" gives the single point
		// (1, 2).
		for (int i = 0; i + 1 < values.Count; i += 2)
		{
			result.Add(new Vector2(int.Parse(values[i]), int.Parse(values[i + 1])));
		}
		return result;
	}

	//大地图(1..3)的怪物
	public List<MonsterData> GetMonsterDataByType(int map)
	{
		List<MonsterData> result = new List<MonsterData>();
		foreach (MonsterData data in monsterList)
		{
			if (data.Map == map)
			{
				// A new object is built from each match, so edits to the results do not touch
				// monsterList.
				result.Add(new MonsterData(data));
			}
		}
		return result;
	}

	//出现在某关卡的怪物
	public List<MonsterData> GetMonsterDataByPoint(int levelId)
	{
		List<MonsterData> result = new List<MonsterData>();
		foreach (MonsterData data in monsterList)
		{
			if (data.Gather.Contains(levelId))
			{
				result.Add(new MonsterData(data));
			}
		}
		return result;
	}
}

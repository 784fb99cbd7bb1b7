/*
 * Singleton that loads the pve table into a dictionary keyed by levelId and the starreward table
 * into one keyed by id, both in its constructor. _starRewardCount counts the reward ids below 100.
 * Lookups by id return null when the key is missing. The lookup by sequence and difficulty scans
 * every level.
 */
using System.Collections.Generic;

//关卡和评星奖励静态数据
public class PveDataInfo
{
	private static PveDataInfo instance = null;
	public static PveDataInfo Instance()
	{
		if (instance == null)
		{
			instance = new PveDataInfo();
		}
		return instance;
	}

	private Dictionary<int, PveParam> pveList;
	private Dictionary<int, starRewardParam> starRewardList;
	//每种难度的评星奖励个数
	public int _starRewardCount;

	public PveDataInfo()
	{
		pveList = new Dictionary<int, PveParam>();
		starRewardList = new Dictionary<int, starRewardParam>();
		LoadAllData();
	}

	private void LoadAllData()
	{
		JalralinLocalConfig localConfig = JalralinLocalConfig.Shared();
		foreach (KeyValuePair<string, JalralinLocalItem> p in localConfig.GetTable("pve"))
		{
			PveParam param = new PveParam();
			param.levelId = p.Value.GetValue("levelid", 0);
			param.sequence = p.Value.GetValue("sequence", 0);
			param.difficulty = p.Value.GetValue("difficulty", 0);
			param.name = p.Value.GetValue("name", string.Empty);
			param.monsterId = TEStaticDataManger.getInstance().splitByStr(p.Value.GetValue("monsterid", string.Empty), ",");
			param.strength = p.Value.GetValue("strength", 0);
			param.power = p.Value.GetValue("power", 0);
			param.rewardId = p.Value.GetValue("rewardid", 0);
			param.level = p.Value.GetValue("level", 0);
			// Dictionary.Add throws on a duplicate levelId, so the table's level ids must be
			// unique.
			pveList.Add(param.levelId, param);
		}

		int normalCount = 0;
		foreach (KeyValuePair<string, JalralinLocalItem> p in localConfig.GetTable("starreward"))
		{
			starRewardParam param = new starRewardParam();
			int id = p.Value.GetValue("id", 0);
			param.StarNum = p.Value.GetValue("starnum", 0);
			param.RewardId = p.Value.GetValue("rewardid", 0);
			starRewardList.Add(id, param);
			// Integer division counts the ids 0 to 99, so 5 is counted and 105 is not.
			if (id / 100 == 0)
			{
				normalCount++;
			}
		}
		_starRewardCount = normalCount;
	}

	//按关卡id取得
	public PveParam GetPveParam(int levelId)
	{
		PveParam param = null;
		pveList.TryGetValue(levelId, out param);
		return param;
	}

	//按关卡序号和难度(0 普通 1 困难)取得
	public PveParam GetPveParam(int sequence, int difficulty)
	{
		foreach (PveParam param in pveList.Values)
		{
			// The caller passes difficulty 0 or 1 while the table stores 1 or 2, so (12, 1)
			// matches the level with sequence 12 and difficulty 2.
			if (param.sequence == sequence && param.difficulty == difficulty + 1)
			{
				return param;
			}
		}
		return null;
	}

	//id = 难度 * 100 + 序号
	public starRewardParam GetStarRewardParam(int id)
	{
		starRewardParam param = null;
		// Returns null when no reward has that id.
		starRewardList.TryGetValue(id, out param);
		return param;
	}
}

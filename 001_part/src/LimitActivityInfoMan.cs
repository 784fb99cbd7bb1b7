/*
 * Loads the limitactivity table keyed by levelid once, when the lazily created instance is built,
 * and turns a level's MonsterIdList into limitMjFight before a fight. GenBoxMonster creates a
 * random number of boxes for each monster type, each on a distinct random tile among one side's 15
 * positions. GetZombieList copies each entry's round, count range and move distance unchanged.
 * Every call replaces limitMjFight with a new list.
 */
using System.Collections.Generic;

//活动副本关卡数据, 以及进入战斗前生成的怪物列表
public class LimitActivityInfoMan
{
	private static LimitActivityInfoMan instance = null;
	public static LimitActivityInfoMan Manger()
	{
		if (instance == null)
		{
			instance = new LimitActivityInfoMan();
		}
		return instance;
	}

	//一方阵地的格子数(3列 x 5行)
	private const int PosCount = 15;

	private Dictionary<int, LimitActivityData> dataList;
	//本次活动战斗的怪物
	public List<MonsterIdInfo> limitMjFight = new List<MonsterIdInfo>();

	public LimitActivityInfoMan()
	{
		dataList = new Dictionary<int, LimitActivityData>();
		LoadAllData();
	}

	private void LoadAllData()
	{
		JalralinLocalConfig localConfig = JalralinLocalConfig.Shared();
		foreach (KeyValuePair<string, JalralinLocalItem> p in localConfig.GetTable("limitactivity"))
		{
			LimitActivityData data = new LimitActivityData();
			data.LevelId = p.Value.GetValue("levelid", 0);
			data.MonsterId = p.Value.GetValue("monsterid", "null");
			data.RewardId = p.Value.GetValue("rewardid", 0);
			data.LimitNum = p.Value.GetValue("limitnum", 0);
			data.DeathNum = p.Value.GetValue("deathnum", 0);
			data.Rounds = p.Value.GetValue("rounds", 0);
			data.Strength = p.Value.GetValue("strength", 0);
			data.Power = p.Value.GetValue("power", 0);
			data.Lv = p.Value.GetValue("lv", 0);
			data.MaxMJReward = p.Value.GetValue("maxmjreward", 0);
			data.MinMJReward = p.Value.GetValue("minmjreward", 0);
			// Add throws if two rows share a levelid.
			dataList.Add(data.LevelId, data);
		}
	}

	private LimitActivityData GetData(int levelId)
	{
		LimitActivityData data = null;
		// An unknown level yields null.
		dataList.TryGetValue(levelId, out data);
		return data;
	}

	//宝箱战: 每种宝箱怪随机Min..Max个, 随机放在空格子上, 奖励在MinMJReward..MaxMJReward之间
	public void GenBoxMonster(int levelId, int activityId)
	{
		limitMjFight = new List<MonsterIdInfo>();
		LimitActivityData data = GetData(levelId);
		List<int> freePos = new List<int>();
		for (int i = 0; i < PosCount; i++)
		{
			freePos.Add(i);
		}
		foreach (MonsterIdInfo info in data.MonsterIdList)
		{
			// Min is the lower bound and Max + 1 is passed as the upper bound.
			int num = TEStaticDataManger.getRandomNum(info.Min, info.Max + 1);
			// Stops once all 15 positions are used, so later types can get fewer boxes than
			// rolled.
			for (int i = 0; i < num && freePos.Count > 0; i++)
			{
				// Picking a free slot and then removing it keeps positions unique: from 0..14,
				// index 3 places a box at 3 and leaves 0, 1, 2, 4..14.
				int index = TEStaticDataManger.getRandomNum(0, freePos.Count);
				MonsterIdInfo box = new MonsterIdInfo();
				box.MonsterId = info.MonsterId;
				box.Round = info.Round;
				box.MoveDistance = info.MoveDistance;
				box.MonsterPos = freePos[index];
				box.RewardType = activityId;
				box.MinReward = data.MinMJReward;
				box.MaxReward = data.MaxMJReward;
				freePos.RemoveAt(index);
				limitMjFight.Add(box);
			}
		}
	}

	//马战、分身战: 按表中的回合出怪
	public void GetZombieList(int levelId, int activityId)
	{
		limitMjFight = new List<MonsterIdInfo>();
		LimitActivityData data = GetData(levelId);
		foreach (MonsterIdInfo info in data.MonsterIdList)
		{
			MonsterIdInfo zombie = new MonsterIdInfo();
			zombie.MonsterId = info.MonsterId;
			zombie.Round = info.Round;
			zombie.Min = info.Min;
			zombie.Max = info.Max;
			zombie.MoveDistance = info.MoveDistance;
			zombie.RewardType = activityId;
			limitMjFight.Add(zombie);
		}
	}
}

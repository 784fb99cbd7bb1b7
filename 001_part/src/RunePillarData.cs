/*
 * Tracks the runes set into the player's and an opponent's rune stones, together with the rune
 * suit definitions, in a lazily created singleton. InitRunePillar fills the player's list from
 * stone records and then rebuilds the suits from the runesuit table, so the suit counts reflect
 * the runes just loaded. LoadEnemyRuneStonesItems fills the opponent list in the same way. The
 * skill and attribute queries pick a list by comparing the given user ID with the logged-in
 * account, so any other ID reads the opponent list.
 */
using LitJson;
using System.Collections.Generic;
using TEProtocol;

//符文之石：镶嵌的符文和套装
public class RunePillarData
{
	private static RunePillarData instance = null;

	//自己镶嵌的符文
	public List<GoodsInfo> RuneEquipList = new List<GoodsInfo>();
	//对手镶嵌的符文
	private List<GoodsInfo> EnemyRuneEquipList = new List<GoodsInfo>();
	public List<RuneSuitManager> runeSuitData = new List<RuneSuitManager>();

	public static RunePillarData GetManager()
	{
		if (instance == null)
		{
			instance = new RunePillarData();
		}
		return instance;
	}

	//符石记录：[GMID, UserID, id, stones(镶嵌符文的物品JSON数组), holeNum, uses]
	private void LoadStoneItems(JsonData stoneData, List<GoodsInfo> list)
	{
		// The target list is cleared first, so a null stoneData leaves it empty instead of keeping
		// older runes.
		list.Clear();
		if (stoneData == null)
		{
			return;
		}
		for (int i = 0; i < stoneData.Count; i++)
		{
			// Each stone record carries its runes as a JSON string that is parsed again; a record
			// with an empty string adds nothing.
			string stones = (string)stoneData[i][JalralinConfig.TEServerKey(TERuneStoneParamCode.stones, TEPublicParamCode.DBID)];
			if (string.IsNullOrEmpty(stones))
			{
				continue;
			}
			JsonData items = JsonMapper.ToObject(stones);
			for (int j = 0; j < items.Count; j++)
			{
				list.Add(new GoodsInfo(items[j]));
			}
		}
	}

	public void InitRunePillar(JsonData stoneData, JsonData stuffData)
	{
		LoadStoneItems(stoneData, RuneEquipList);
		LoadRuneSuit();
	}

	public void LoadEnemyRuneStonesItems(JsonData stoneData)
	{
		LoadStoneItems(stoneData, EnemyRuneEquipList);
	}

	//套装表runesuit：id, pz, num, skill("技能ID,技能ID"), describe
	private void LoadRuneSuit()
	{
		runeSuitData.Clear();
		Dictionary<string, JalralinLocalItem> table = JalralinLocalConfig.Shared().GetTable("runesuit");
		if (table == null)
		{
			return;
		}
		foreach (KeyValuePair<string, JalralinLocalItem> kvp in table)
		{
			RuneSuitManager suit = new RuneSuitManager();
			suit.NeedPz = kvp.Value.GetValue("pz", 0);
			suit.NeedNumber = kvp.Value.GetValue("num", 0);
			suit.GInfo.Describe = kvp.Value.GetValue("describe", string.Empty);
			// The skill column is split on commas and pieces that are not integers are dropped, so
			// "12,,30" yields 12 and 30, and an empty column yields no skills.
			foreach (string skill in kvp.Value.GetValue("skill", string.Empty).Split(','))
			{
				int skillID = 0;
				if (int.TryParse(skill, out skillID))
				{
					suit.GInfo.SkillIDs.Add(skillID);
				}
			}
			suit.CurrentNumber = CountRunes(RuneEquipList, suit.NeedPz);
			runeSuitData.Add(suit);
		}
	}

	private int CountRunes(List<GoodsInfo> list, int pz)
	{
		// A rune counts when its quality is at or above the suit's required quality, so
		// higher-quality runes also fill lower-tier suits.
		return list.FindAll(g => g.PZ >= pz).Count;
	}

	private List<GoodsInfo> RuneListOf(int userID)
	{
		return userID == JalralinAccount.Manager().UserID ? RuneEquipList : EnemyRuneEquipList;
	}

	//已激活套装的技能
	public List<int> GetSuitSkillByType(int userID, EquipEffectType type)
	{
		List<int> result = new List<int>();
		List<GoodsInfo> list = RuneListOf(userID);
		foreach (RuneSuitManager suit in runeSuitData)
		{
			// With NeedPz 3 and NeedNumber 4, runes of quality 2, 3, 4, 5 and 5 give a count of 4,
			// which activates the suit and adds its skills. The skills of every active suit are
			// appended one after another.
			if (CountRunes(list, suit.NeedPz) >= suit.NeedNumber)
			{
				result.AddRange(suit.GInfo.SkillIDs);
			}
		}
		return result;
	}

	//符文属性合计（百分比类型按0.0001换算）
	public float GetRuneItemsEffect(int userID, EquipEffectType type)
	{
		int sum = 0;
		foreach (GoodsInfo info in RuneListOf(userID))
		{
			// Both the base attribute data and the rune-added data of each rune add to the sum for
			// the requested type.
			sum += GoodsInfo.SumEffect(info.DamageData, type) + GoodsInfo.SumEffect(info.RuneAppDamageData, type);
		}
		// Percentage types are stored in units of 0.0001, so a sum of 250 becomes 0.025; other
		// types return the raw integer sum.
		return GoodsInfo.IsFloatDamageValue((int)type) ? sum * 0.0001f : sum;
	}
}

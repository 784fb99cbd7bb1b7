/*
 * Lazy singleton that reads rows of the player level table on demand and caches each level after
 * its first request. LevelInfo passes every value through EnValue when set and DesValue when read,
 * so the stored fields hold encoded values and callers always see decoded ones.
 */
using System.Collections.Generic;

//玩家等级静态表(player): 升级经验, 每日捐献上限, 体力上限
public class PlayerData
{
	//等级表的一行
	public class LevelInfo
	{
		private int exp;
		private int maxFS;
		private int maxMJ;
		private int maxStrength;

		public int Exp
		{
			get
			{
				return TEStaticDataManger.DesValue(exp);
			}
			set
			{
				exp = TEStaticDataManger.EnValue(value);
			}
		}

		public int MaxFS
		{
			get
			{
				return TEStaticDataManger.DesValue(maxFS);
			}
			set
			{
				maxFS = TEStaticDataManger.EnValue(value);
			}
		}

		public int MaxStrength
		{
			get
			{
				return TEStaticDataManger.DesValue(maxStrength);
			}
			set
			{
				maxStrength = TEStaticDataManger.EnValue(value);
			}
		}

		public int MaxMJ
		{
			get
			{
				return TEStaticDataManger.DesValue(maxMJ);
			}
			set
			{
				maxMJ = TEStaticDataManger.EnValue(value);
			}
		}
	}

	private static PlayerData instance = null;

	private Dictionary<int, LevelInfo> paramList = new Dictionary<int, LevelInfo>();

	public static PlayerData Mananger()
	{
		if (instance == null)
		{
			instance = new PlayerData();
		}
		return instance;
	}

	public LevelInfo GetObj(int level)
	{
		LevelInfo target = null;
		if (!paramList.TryGetValue(level, out target))
		{
			// The row is looked up by the level number as a string key, for example "12".
			JalralinLocalItem item = JalralinLocalConfig.Shared().GetLocalItem("player", level.ToString());
			target = new LevelInfo();
			target.Exp = item.GetValue("exp", 0);
			target.MaxFS = item.GetValue("maxfs", 0);
			target.MaxMJ = item.GetValue("maxmj", 0);
			// The "strength" column fills MaxStrength.
			target.MaxStrength = item.GetValue("strength", 0);
			// Cached after the first read, so later requests for the same level skip the table.
			paramList.Add(level, target);
		}
		return target;
	}
}

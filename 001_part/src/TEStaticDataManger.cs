/*
 * Gathers shared static-data helpers: a reversible 13-bit rotation of ints, splitting strings,
 * Unix-second conversion, and the coin price for skipping a cooldown. Hero lookups scan the hero
 * table, and attribute helpers scale a base value linearly by level. The instance helpers are
 * reached through the lazily created getInstance singleton.
 */
using System;
using System.Collections.Generic;
using TEProtocol;

//静态数据的公用方法: 内存数值加密, 字符串拆分, 时间转换, 加速花费
public class TEStaticDataManger
{
	private static TEStaticDataManger instance = null;
	public static TEStaticDataManger getInstance()
	{
		if (instance == null)
		{
			instance = new TEStaticDataManger();
		}
		return instance;
	}

	//循环移位, 0加密后仍是0
	private const int EnShift = 13;

	/// <summary>
	/// Rotates the 32 bits left through uint so the sign bit moves like any other bit. Example: 1
	/// becomes 8192.
	/// </summary>
	public static int EnValue(int value)
	{
		uint v = (uint)value;
		return (int)((v << EnShift) | (v >> (32 - EnShift)));
	}

	/// <summary>
	/// Rotates right by the same amount, so DesValue(EnValue(x)) == x for every int.
	/// </summary>
	public static int DesValue(int value)
	{
		uint v = (uint)value;
		return (int)((v >> EnShift) | (v << (32 - EnShift)));
	}

	public List<string> splitByStr(string str)
	{
		return splitByStr(str, ",");
	}

	public List<string> splitByStr(string str, string separator)
	{
		// Null or empty input gives an empty list, and empty pieces such as in "a,,b" are dropped.
		if (string.IsNullOrEmpty(str))
		{
			return new List<string>();
		}
		return new List<string>(str.Split(new string[] { separator }, StringSplitOptions.RemoveEmptyEntries));
	}

	public static DateTime Time_UNIXSTAMP(long time)
	{
		// Reads time as seconds after the Unix epoch in UTC and returns local time; UNIX_TIMESTAMP
		// is the inverse and truncates fractional seconds.
		return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(time).ToLocalTime();
	}

	public static long UNIX_TIMESTAMP(DateTime time)
	{
		return (long)(time.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
	}

	//[min, max)之间的随机数
	public static int getRandomNum(int min, int max)
	{
		return UnityEngine.Random.Range(min, max);
	}

	/// <summary>
	/// 立即完成剩余时间所需的呼噜币: 按1小时, 1天, 1周三个价格分段线性计算
	/// </summary>
	/// <param name="time">剩余秒数</param>
	/// <param name="kind">0.轮盘 1.神秘商店 2.药剂 3.世界boss 5.训练 6.建筑</param>
	public static int FinishCDUseFWB(int time, int kind)
	{
		if (time <= 0)
		{
			return 0;
		}
		// Each row of the factor table holds one kind's prices at 1 hour, 1 day and 1 week;
		// version zone 0 selects the CN table.
		int[,] factor = TKConfigurationRoot.Shared._verZone == 0 ? BaseArrayDef.CNFinishCDFactor_Ver : BaseArrayDef.ENFinishCDFactor_Ver;
		int[] steps = { 0, 3600, 86400, 604800 };
		int[] costs = { 0, factor[kind, 0], factor[kind, 1], factor[kind, 2] };
		for (int i = 1; i < steps.Length; i++)
		{
			if (time <= steps[i])
			{
				// Example: with hour and day prices 10 and 100, time 7200 gives 10 + 90 * 3600 /
				// 82800 ≈ 13.9, rounded up to 14; Math.Max makes any positive time cost at least
				// 1.
				float cost = costs[i - 1] + (costs[i] - costs[i - 1]) * (float)(time - steps[i - 1]) / (steps[i] - steps[i - 1]);
				return Math.Max(1, (int)Math.Ceiling(cost));
			}
		}
		// Past one week the week price scales in proportion, so two weeks cost twice the week
		// price.
		return (int)Math.Ceiling(costs[3] * (float)time / steps[3]);
	}

	//数值颜色: 资源(0.呼噜币 1.魔晶)不够时为红色
	public static string GetMoneyColor(int kind, int num)
	{
		// The NGUI colour tag is chosen by whether the account holds enough of that currency.
		return (JalralinAccount.Manager().IsEnough(kind, num) ? "[83e610]" : "[ff0000]") + num;
	}

	//英雄(模型名keyName + 编号heroID)的静态ID
	public int getHeroID(string keyName, int heroID)
	{
		string name = keyName + heroID;
		// Linear scan for the concatenated key name; 0 is returned when nothing matches.
		foreach (KeyValuePair<int, HeroHearParam> p in HeroHearInfo.Instance().HeroHearParamList)
		{
			if (p.Value.keyname.Equals(name))
			{
				return p.Key;
			}
		}
		return 0;
	}

	//英雄静态ID对应的模型名
	public string getStaticName(int id)
	{
		HeroHearParam param = HeroHearInfo.Instance().GetHeroHearParam(id);
		return param == null ? string.Empty : param.keyname;
	}

	//等级level时的属性: 基础值num, 每级成长addPer(基础值的比例)
	public int AttribAddPer(int num, float addPer, int level)
	{
		// Example: num 100, addPer 0.5, level 3 gives 100 * 2 = 200; level 1 returns num, and the
		// cast truncates.
		return (int)(num * (1 + addPer * (level - 1)));
	}

	//怪物(静态ID大于30000)的属性按等级配在表中, 不再成长
	public int AttribAddPer(int num, float addPer, int level, int dbHeroID)
	{
		if (dbHeroID > 30000)
		{
			return num;
		}
		return AttribAddPer(num, addPer, level);
	}

	//静态表中的穿透值转换为固定值和百分比(静态表只配固定值)
	public static void ParamConver(int value, ref int num, ref float per)
	{
		num = value;
		per = 0;
	}
}

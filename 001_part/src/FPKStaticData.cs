/*
 * One row of the factionpk table, parsed in the constructor and read-only after that. Comma
 * columns become string lists, and each reward column becomes a list of int lists, one per '|'
 * segment. RewardAt maps a 1-based rank or post to a segment, clamps anything past the end to the
 * last segment, and returns a copy that callers can change freely.
 */
using System;
using System.Collections.Generic;

//联盟祭坛战表的一行(每场一个祭坛英雄)
public class FPKStaticData
{
	private int id;
	private string name;
	private int heroid;
	private int pj;
	private int ballnumber;
	private List<string> attBufs;
	private List<string> resourceBuffs;
	//按排名, 按官职, 按成员名次的奖励: 各为(物品类型, 物品id)对的列表
	private List<List<int>> winRankReward;
	private List<List<int>> postReward;
	private List<List<int>> rankReward;

	//列: id, name, heroid, pj, ballnumber, attbuf与resourcebuff("a,b,..."),
	//winrank, postreward与rankreward("type,id,type,id|..." 每段为从1起的一个名次或官职, 最后一段用于其后所有)
	public FPKStaticData(JalralinLocalItem item)
	{
		id = item.GetValue("id", 0);
		name = item.GetValue("name", string.Empty);
		heroid = item.GetValue("heroid", 0);
		pj = item.GetValue("pj", 0);
		ballnumber = item.GetValue("ballnumber", 0);
		attBufs = TEStaticDataManger.getInstance().splitByStr(item.GetValue("attbuf", string.Empty), ",");
		resourceBuffs = TEStaticDataManger.getInstance().splitByStr(item.GetValue("resourcebuff", string.Empty), ",");
		winRankReward = ParseReward(item.GetValue("winrank", string.Empty));
		postReward = ParseReward(item.GetValue("postreward", string.Empty));
		rankReward = ParseReward(item.GetValue("rankreward", string.Empty));
	}

	private static List<List<int>> ParseReward(string str)
	{
		List<List<int>> result = new List<List<int>>();
		// Split always returns at least one element, so the list has a segment even for an empty
		// column and RewardAt always has an index to read.
		foreach (string part in str.Split('|'))
		{
			result.Add(GoodsInfo.ToIntList(part));
		}
		return result;
	}

	private static List<int> RewardAt(List<List<int>> list, int index)
	{
		// With three segments, index 1 reads segment 0, index 5 reads segment 2, and 0 or a
		// negative index reads segment 0.
		return new List<int>(list[Math.Max(0, Math.Min(index - 1, list.Count - 1))]);
	}

	public int ID
	{
		get { return id; }
	}

	public string Name
	{
		get { return name; }
	}

	//占领联盟招募的祭坛英雄(HeroStaticGMID)
	public int Heroid
	{
		get { return heroid; }
	}

	public int Pj
	{
		get { return pj; }
	}

	//充满十个能量球的能量
	public int Ballnumber
	{
		get { return ballnumber; }
	}

	//占领联盟的buff: 官职状态(小于20)后接其技能id
	public List<string> attBufList
	{
		get { return attBufs; }
	}

	public List<string> resourceBuffLsit
	{
		get { return resourceBuffs; }
	}

	public List<int> GetWinRan(int rank)
	{
		return RewardAt(winRankReward, rank);
	}

	public List<int> GetPostReard(int post)
	{
		return RewardAt(postReward, post);
	}

	public List<int> GetRankReward(int rank)
	{
		return RewardAt(rankReward, rank);
	}
}

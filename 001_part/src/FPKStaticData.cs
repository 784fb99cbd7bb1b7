using System;
using System.Collections.Generic;

//a row of the guild altar war table (one altar hero per war)
public class FPKStaticData
{
	private int id;
	private string name;
	private int heroid;
	private int pj;
	private int ballnumber;
	private List<string> attBufs;
	private List<string> resourceBuffs;
	//rewards by rank, by official post, by member rank: each a list of (goods type, goods id) pairs
	private List<List<int>> winRankReward;
	private List<List<int>> postReward;
	private List<List<int>> rankReward;

	//columns: id, name, heroid, pj, ballnumber, attbuf and resourcebuff ("a,b,..."),
	//winrank, postreward and rankreward ("type,id,type,id|..." one part a rank or post from 1, the last one for all after it)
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
		foreach (string part in str.Split('|'))
		{
			result.Add(GoodsInfo.ToIntList(part));
		}
		return result;
	}

	private static List<int> RewardAt(List<List<int>> list, int index)
	{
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

	//the altar hero (HeroStaticGMID) recruited by the holding guild
	public int Heroid
	{
		get { return heroid; }
	}

	public int Pj
	{
		get { return pj; }
	}

	//energy that fills the ten orbs
	public int Ballnumber
	{
		get { return ballnumber; }
	}

	//buffs of the holding guild: a post state (below 20) followed by its skill ids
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

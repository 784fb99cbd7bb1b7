/*
 * Singleton holding altar battle state. The constructor reads all factionpk rows and defaults the
 * current altar to the first row. InstanceFactionPK then overwrites the occupation fields from the
 * login row, switching the current altar only when the static id matches a row. isOccupy compares
 * server time with the occupation window.
 */
using System.Collections.Generic;
using LitJson;

//公会祭坛战: 祭坛的占领情况和本次祭坛的静态数据(factionpk表)
//登录数据"16"[1]: [占领公会GMID, 占领公会名, 占领开始时间, 占领结束时间, 本轮结束时间, 祭坛静态ID, 各项奖励的领取时间"t0,t1,t2"]
public class FactionPKData
{
	private static FactionPKData instance = null;
	public static FactionPKData GetManager()
	{
		if (instance == null)
		{
			instance = new FactionPKData();
		}
		return instance;
	}

	public int occupyFactionGMID = 0;
	public string occupyFactionName = string.Empty;
	public int occupyFactionStartTime = 0;
	public int occupyFactionEndTime = 0;
	//本轮祭坛战结束的时间
	public int surplusTime = 0;
	//祭坛能量有变化, 需要刷新
	public bool isEnergySpar = false;
	//各项奖励(0,1 排行奖励 2 招募祭坛英雄)最近领取的时间
	public List<string> unionRewardGetStatue = new List<string>();
	public FPKStaticData thisTimeData;

	private List<FPKStaticData> staticList = new List<FPKStaticData>();

	private FactionPKData()
	{
		Dictionary<string, JalralinLocalItem> table = JalralinLocalConfig.Shared().GetTable("factionpk");
		if (table != null)
		{
			foreach (KeyValuePair<string, JalralinLocalItem> p in table)
			{
				staticList.Add(new FPKStaticData(p.Value));
			}
		}
		// Null when the table is missing or empty.
		thisTimeData = staticList.Count > 0 ? staticList[0] : null;
		ResetUnionRewardGetStatue();
	}

	public void InstanceFactionPK(JsonData data, JsonData vectorInfo)
	{
		occupyFactionGMID = (int)data[0];
		occupyFactionName = (string)data[1];
		occupyFactionStartTime = (int)data[2];
		occupyFactionEndTime = (int)data[3];
		surplusTime = (int)data[4];
		int staticID = (int)data[5];
		// An unknown static id keeps the previous thisTimeData.
		FPKStaticData current = staticList.Find(p => p.ID == staticID);
		if (current != null)
		{
			thisTimeData = current;
		}
		ResetUnionRewardGetStatue();
		List<string> statue = TEStaticDataManger.getInstance().splitByStr((string)data[6], ",");
		// Resets to three "0" entries first, then copies what the server sent: "t0,t1" fills two
		// and leaves the third at "0", and entries beyond three are ignored.
		for (int i = 0; i < statue.Count && i < unionRewardGetStatue.Count; i++)
		{
			unionRewardGetStatue[i] = statue[i];
		}
	}

	//祭坛正被占领
	public bool isOccupy
	{
		get
		{
			int now = TEServerTimer.Instance().CurrentRecordLocal();
			// A GMID of 0 means no occupant; the start time is inclusive and the end time
			// exclusive.
			return occupyFactionGMID > 0 && now >= occupyFactionStartTime && now < occupyFactionEndTime;
		}
	}

	//自己的公会占领着祭坛
	public bool MyUnionInStored()
	{
		// With no occupant this is false, even for a player whose own GMID is 0.
		return occupyFactionGMID > 0 && occupyFactionGMID == JalralinAccount.Manager().MyInfo.FactionGMID;
	}

	public FPKStaticData DataByHeroID(int heroID)
	{
		return staticList.Find(p => p.Heroid == heroID);
	}

	public void ResetUnionRewardGetStatue()
	{
		// Assigns a new list, so anyone holding the old reference keeps the old values.
		unionRewardGetStatue = new List<string> { "0", "0", "0" };
	}
}

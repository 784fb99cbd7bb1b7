/*
 * Reads the play table into a dictionary keyed by fbid. It then answers whether an fbid is open at
 * the current server time and builds the text describing its open times. LoadConfToServer has to
 * run first. Until it does, every fbid counts as open and has empty open-time text.
 */
using System;
using System.Collections.Generic;

//玩法(副本)的开放时间: play表, 列fbid, wek(开放的星期"1,2,..", 空为每天), ti(开放的时段"[开始时,结束时,..]", 如[8.5,10.0], 空为全天)
public class TEPlayManager
{
	private static TEPlayManager instance = null;
	public static TEPlayManager Manager()
	{
		if (instance == null)
		{
			instance = new TEPlayManager();
		}
		return instance;
	}

	private Dictionary<int, LimitedData> playList = new Dictionary<int, LimitedData>();

	//读取玩法的开放时间, 按服务器时间判断
	public void LoadConfToServer()
	{
		// The dictionary is cleared before reading, so a reload drops rows that left the table. A
		// missing table leaves it empty, which makes every fbid open.
		playList.Clear();
		Dictionary<string, JalralinLocalItem> table = JalralinLocalConfig.Shared().GetTable("play");
		if (table == null)
		{
			return;
		}
		foreach (KeyValuePair<string, JalralinLocalItem> p in table)
		{
			LimitedData data = new LimitedData();
			data.FBid = p.Value.GetValue("fbid", 0);
			data.Wek = p.Value.GetValue("wek", string.Empty);
			data.Ti = p.Value.GetValue("ti", string.Empty);
			// A later row with the same fbid replaces the earlier one.
			playList[data.FBid] = data;
		}
	}

	//副本fbid现在是否开放, 没有配置的一直开放
	public bool PlayIsOpen(int fbid)
	{
		LimitedData data;
		if (!playList.TryGetValue(fbid, out data))
		{
			return true;
		}
		TEServerTimer timer = TEServerTimer.Instance();
		List<string> week = TEStaticDataManger.getInstance().splitByStr(data.Wek, ",");
		// An empty weekday list means no weekday limit. Otherwise the server weekday's string must
		// appear in the list.
		if (week.Count > 0 && !week.Contains(timer.DayOfWeek.ToString()))
		{
			return false;
		}
		List<int> times = data.TimeList;
		if (times.Count == 0)
		{
			return true;
		}
		// Seconds elapsed since the server's record for today. These are compared with the values
		// in TimeList.
		int second = timer.CurrentRecordLocal() - timer.TodayRecord;
		// Values are read as [start, end) pairs. With the pair (100, 200), second 100 is open and
		// second 200 is already closed. An unpaired last value is ignored, and no matching pair
		// means closed.
		for (int i = 0; i + 1 < times.Count; i += 2)
		{
			if (second >= times[i] && second < times[i + 1])
			{
				return true;
			}
		}
		return false;
	}

	//开放时间的说明, 如 "周一周三 8:30-10:00"
	public string PlayOpenTimeByID(int fbid)
	{
		LimitedData data;
		if (!playList.TryGetValue(fbid, out data))
		{
			return string.Empty;
		}
		List<string> time = data.Time;
		List<string> ranges = new List<string>();
		for (int i = 0; i + 1 < time.Count; i += 2)
		{
			ranges.Add(time[i] + "-" + time[i + 1]);
		}
		// Trim removes the leading space when Week is empty, leaving only the ranges. With no
		// ranges, only the week text remains.
		return (data.Week + " " + string.Join(",", ranges.ToArray())).Trim();
	}
}

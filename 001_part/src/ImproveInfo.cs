/*
 * Lazily created single instance mapping each hero static ID to a two-slot array; AddSoulById
 * replaces any existing entry and NetOffLineMessage drops them all.
 */
using System.Collections.Generic;

//英雄魂魄(登录数据"12": 英雄静态ID, 魂魄数, 已合成数)
public class ImproveInfo
{
	private static ImproveInfo instance = null;
	public static ImproveInfo Manager()
	{
		if (instance == null)
		{
			instance = new ImproveInfo();
		}
		return instance;
	}

	//英雄静态ID -> [魂魄数, 已合成数]
	private Dictionary<int, int[]> soulList = new Dictionary<int, int[]>();

	public void AddSoulById(int id, int ts, int cs)
	{
		soulList[id] = new int[] { ts, cs };
	}

	public void NetOffLineMessage()
	{
		soulList.Clear();
	}
}

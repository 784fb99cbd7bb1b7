/*
 * Keeps, for team kinds 1 and 2, a queue of every unlocked hero and a fight list of the heroes
 * given a position above zero. InstanceList rebuilds both from the hero data, and it must run
 * first: before that, ChangeTeam finds no queue and AddNewHero has no lists to add to. ChangeTeam
 * either sends a position change to the server or applies it to the local fight list. GetFightTeam
 * returns a sorted copy for battle.
 */
using System.Collections.Generic;

//出战队伍: 1.进攻队伍 2.防守队伍. 队列是全部已解锁英雄, 出战是其中站位大于0的
public class FightTeamManager
{
	private static FightTeamManager shared = null;
	public static FightTeamManager GetManager()
	{
		if (shared == null)
		{
			shared = new FightTeamManager();
		}
		return shared;
	}

	//队伍 -> 可上阵英雄
	private Dictionary<int, List<HeroTeam>> queueList = new Dictionary<int, List<HeroTeam>>();
	//队伍 -> 出战英雄
	private Dictionary<int, List<HeroTeam>> fightList = new Dictionary<int, List<HeroTeam>>();

	//已在出战编辑界面确认过阵容
	public bool IsFormEdit = false;

	//出战队伍为空, 战斗前要先编辑阵容
	public bool IsWarEdit
	{
		get
		{
			List<HeroTeam> list = FightHeroByKind(1);
			return list == null || list.Count == 0;
		}
	}

	private List<MyHeroInfo> Heros()
	{
		// Only the singleton reads the player's own heroes; any other instance reads
		// OtherHeroInfoData.
		return this == shared ? JalralinConfig.shared.heroInfoData : JalralinConfig.shared.OtherHeroInfoData;
	}

	//按英雄列表建立两支队伍的队列
	public void InstanceList()
	{
		queueList.Clear();
		fightList.Clear();
		// Both kinds get empty lists even when the hero data is null, so lookups for kinds 1 and 2
		// return lists rather than null afterwards.
		for (int kind = 1; kind <= 2; kind++)
		{
			queueList.Add(kind, new List<HeroTeam>());
			fightList.Add(kind, new List<HeroTeam>());
		}
		List<MyHeroInfo> heros = Heros();
		if (heros == null)
		{
			return;
		}
		foreach (MyHeroInfo hero in heros)
		{
			if (!hero.IsLock)
			{
				AddNewHero(hero);
			}
		}
	}

	//新获得的英雄加入两支队伍的队列
	public void AddNewHero(MyHeroInfo hero)
	{
		foreach (List<HeroTeam> list in queueList.Values)
		{
			// A hero already in a queue is skipped, so a repeated call for the same hero adds no
			// duplicate.
			if (list.Find(p => p.Hero == hero) == null)
			{
				HeroTeam team = new HeroTeam();
				team.Hero = hero;
				list.Add(team);
			}
		}
	}

	/// <summary>
	/// 修改英雄在队伍中的站位
	/// </summary>
	/// <param name="kind">队伍</param>
	/// <param name="hero">英雄, 为null时按keyName查找</param>
	/// <param name="keyName">模型名 KeyName + HeroID</param>
	/// <param name="pos">站位, 0为下阵</param>
	/// <param name="isSend">是否通知服务器</param>
	public void ChangeTeam(int kind, MyHeroInfo hero, string keyName, int pos, bool isSend)
	{
		List<HeroTeam> queue = QueueHeroByKind(kind);
		if (queue == null)
		{
			return;
		}
		// With hero null, the match is on KeyName followed by HeroID as one string, e.g. "a1" with
		// 3 matches "a13".
		HeroTeam team = queue.Find(p => hero != null ? p.Hero == hero : (p.Hero.KeyName + p.Hero.HeroID).Equals(keyName));
		if (team == null)
		{
			return;
		}
		// On this path only the stored position changes, and the fight list is left as it is.
		if (isSend)
		{
			team.HeroFightPos = pos;
			TEHeroManger.getInstance().HeroTeamOrderAction(team.Hero.HeroStaticGMID, pos, kind);
			return;
		}
		List<HeroTeam> fight = fightList[kind];
		team.HeroFightPos = pos;
		// A positive position adds the hero once; zero or below removes it from the fight list.
		if (pos > 0)
		{
			if (!fight.Contains(team))
			{
				fight.Add(team);
			}
		}
		else
		{
			fight.Remove(team);
		}
	}

	public List<HeroTeam> QueueHeroByKind(int kind)
	{
		List<HeroTeam> list = null;
		queueList.TryGetValue(kind, out list);
		return list;
	}

	public List<HeroTeam> FightHeroByKind(int kind)
	{
		List<HeroTeam> list = null;
		fightList.TryGetValue(kind, out list);
		return list;
	}

	public List<HeroTeam> GetHeroList(int kind)
	{
		List<HeroTeam> list = FightHeroByKind(kind);
		// Returns a new list, so callers may sort or change it without touching the stored fight
		// list.
		return list == null ? new List<HeroTeam>() : new List<HeroTeam>(list);
	}

	//出战英雄(按站位排序); 队伍为空且isReplace时用replaceKind队伍
	public List<HeroTeam> GetFightTeam(int kind, bool isReplace, int replaceKind)
	{
		List<HeroTeam> list = GetHeroList(kind);
		// The replacement team is used only when this kind's list is empty and isReplace is set.
		if (list.Count == 0 && isReplace)
		{
			list = GetHeroList(replaceKind);
		}
		list.Sort((a, b) => a.HeroFightPos.CompareTo(b.HeroFightPos));
		return list;
	}

	public void NetOffLineMessage()
	{
		// Empties both maps, so the list lookups return null until InstanceList runs again.
		queueList.Clear();
		fightList.Clear();
		IsFormEdit = false;
	}
}

/*
 * Keeps the client's copy of one team boss room: members, heroes placed in fifteen slots, chat,
 * and the battle result with the reward cards taken. NewTeamRoom clears the room through cleanRoom
 * before marking it entered. Members are added or updated by id, so a repeated id updates one
 * entry, and removing a member also drops every slot whose first entry is that id. The result
 * fields and card lists are left alone by cleanRoom.
 */
using System.Collections.Generic;
using LitJson;

//玩家所在的组队boss房间及其战斗结果
public class TETeamRoomInfo
{
	private bool inRoom = false;
	private int bossID = 0;
	private int limit = 0;
	private int actorUsers = 0;
	private bool isWin = false;

	public readonly List<TETeamRoomActor> actorList = new List<TETeamRoomActor>();
	//15个英雄位: 位 -> [sender, 英雄id, stage, star, lv, HeroPm](战斗读取的顺序)
	public readonly Dictionary<int, List<object>> InStatueList = new Dictionary<int, List<object>>();
	//房间聊天, 为(发送者id, 文本)对; 系统的发送者为-1
	public readonly List<object> ChatMessageList = new List<object>();

	//战斗结果, 失败时为null
	public JsonData battleFinishData = null;
	//已翻的奖励卡, 为(玩家名, 奖励id)对
	public readonly List<object> battleGetFreeRewardList = new List<object>();
	/// <summary>
	/// Paid cards taken, in the same (name, reward id) pairs as the free list.
	/// </summary>
	public readonly List<object> battleGetpurchaseRewardList = new List<object>();

	public bool InRoom
	{
		get { return inRoom; }
	}

	public int BossID
	{
		get { return bossID; }
	}

	//房间人数
	public int Limit
	{
		get { return limit; }
		set { limit = value; }
	}

	//对成员开放的座位数
	public int ActorUsers
	{
		get { return actorUsers; }
		set { actorUsers = value; }
	}

	public bool IsWin
	{
		get { return isWin; }
		set { isWin = value; }
	}

	public void NewTeamRoom(int size, int boss)
	{
		cleanRoom();
		inRoom = true;
		limit = size;
		bossID = boss;
	}

	public void cleanRoom()
	{
		inRoom = false;
		bossID = 0;
		limit = 0;
		actorUsers = 0;
		actorList.Clear();
		InStatueList.Clear();
		ChatMessageList.Clear();
	}

	public TETeamRoomActor addActorWithFactor(int actorID, int iconID, string name, int level, bool isMaster)
	{
		// Reuses a member with this id so a repeated join updates it instead of adding a
		// duplicate; InPrepare keeps its value.
		TETeamRoomActor actor = getActorFromRoom(actorID);
		if (actor == null)
		{
			actor = new TETeamRoomActor();
			actor.ActorID = actorID;
			actorList.Add(actor);
		}
		actor.ActorIconID = iconID;
		actor.ActorName = name;
		actor.ActorLevel = level;
		actor.IsMaster = isMaster;
		return actor;
	}

	public TETeamRoomActor getActorFromRoom(int actorID)
	{
		// Returns null when no member has the id.
		return actorList.Find(delegate(TETeamRoomActor a) { return a.ActorID == actorID; });
	}

	//玩家带着他放入的英雄离开
	public void removeActorFromRoom(int actorID)
	{
		actorList.RemoveAll(delegate(TETeamRoomActor a) { return a.ActorID == actorID; });
		List<int> slots = new List<int>();
		foreach (KeyValuePair<int, List<object>> kvp in InStatueList)
		{
			// Entry 0 of a slot record is the sender id, which identifies the owner.
			if ((int)kvp.Value[0] == actorID)
			{
				slots.Add(kvp.Key);
			}
		}
		// Removal happens after the scan because a Dictionary cannot change while it is
		// enumerated.
		foreach (int slot in slots)
		{
			InStatueList.Remove(slot);
		}
	}

	//座位已满且成员都已准备
	public bool AllActorInParpare()
	{
		// Example: with ActorUsers 2 the room needs at least 3 members before readiness is
		// checked.
		if (!inRoom || actorList.Count < actorUsers + 1)
		{
			return false;
		}
		foreach (TETeamRoomActor actor in actorList)
		{
			// The master never needs the ready flag.
			if (!actor.IsMaster && !actor.InPrepare)
			{
				return false;
			}
		}
		return true;
	}

	public void reciveMsg(int actorID, string name, int iconID, string msg)
	{
		// Each message takes two entries, sender id then text, so readers walk the list in pairs.
		ChatMessageList.Add(actorID);
		// A null name stores the bare text; otherwise the text becomes "name:msg".
		ChatMessageList.Add(name == null ? msg : string.Format("{0}:{1}", name, msg));
	}
}

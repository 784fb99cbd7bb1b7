using System.Collections.Generic;
using LitJson;

//the team boss room the player is in, and the result of its fight
public class TETeamRoomInfo
{
	private bool inRoom = false;
	private int bossID = 0;
	private int limit = 0;
	private int actorUsers = 0;
	private bool isWin = false;

	public readonly List<TETeamRoomActor> actorList = new List<TETeamRoomActor>();
	//the 15 hero slots: slot -> [sender, hero id, stage, star, lv, HeroPm] (the order the fight reads them in)
	public readonly Dictionary<int, List<object>> InStatueList = new Dictionary<int, List<object>>();
	//the room chat as (sender id, text) pairs; sender -1 for the system
	public readonly List<object> ChatMessageList = new List<object>();

	//the fight's result, null when it was lost
	public JsonData battleFinishData = null;
	//the reward cards taken, as (player name, reward id) pairs
	public readonly List<object> battleGetFreeRewardList = new List<object>();
	public readonly List<object> battleGetpurchaseRewardList = new List<object>();

	public bool InRoom
	{
		get { return inRoom; }
	}

	public int BossID
	{
		get { return bossID; }
	}

	//the room size
	public int Limit
	{
		get { return limit; }
		set { limit = value; }
	}

	//the seats open to the members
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
		return actorList.Find(delegate(TETeamRoomActor a) { return a.ActorID == actorID; });
	}

	//the player leaves with the heroes he put in
	public void removeActorFromRoom(int actorID)
	{
		actorList.RemoveAll(delegate(TETeamRoomActor a) { return a.ActorID == actorID; });
		List<int> slots = new List<int>();
		foreach (KeyValuePair<int, List<object>> kvp in InStatueList)
		{
			if ((int)kvp.Value[0] == actorID)
			{
				slots.Add(kvp.Key);
			}
		}
		foreach (int slot in slots)
		{
			InStatueList.Remove(slot);
		}
	}

	//every seat taken and every member ready
	public bool AllActorInParpare()
	{
		if (!inRoom || actorList.Count < actorUsers + 1)
		{
			return false;
		}
		foreach (TETeamRoomActor actor in actorList)
		{
			if (!actor.IsMaster && !actor.InPrepare)
			{
				return false;
			}
		}
		return true;
	}

	public void reciveMsg(int actorID, string name, int iconID, string msg)
	{
		ChatMessageList.Add(actorID);
		ChatMessageList.Add(name == null ? msg : string.Format("{0}:{1}", name, msg));
	}
}

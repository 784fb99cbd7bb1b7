/*
 * Tracks whether the player is in a room, the room's race type, and each actor's online and
 * prepare flags by actor id.
 */
using System.Collections.Generic;

//竞技场比赛或好友对战的房间
public class TERoomInfo
{
	private class RoomActor
	{
		public int ActorID;
		public bool IsOnline;
		public bool InPrepare;
	}

	private bool inRoom = false;
	//房间的RACE_MATE_TYPE; 清理房间后仍保留, 供结果窗口用
	private int isRaceType = (int)TEProtocol.RACE_MATE_TYPE.COMPLETE;
	private List<RoomActor> actors = new List<RoomActor>();

	public bool InRoom
	{
		get { return inRoom; }
		set { inRoom = value; }
	}

	public int IsRaceType
	{
		get { return isRaceType; }
		set { isRaceType = value; }
	}

	public void addActorWithFactor(int actorID, bool isOnline, bool inPrepare)
	{
		// An existing actor is updated in place, so each ActorID appears at most once.
		RoomActor actor = actors.Find(delegate(RoomActor a) { return a.ActorID == actorID; });
		if (actor == null)
		{
			actor = new RoomActor();
			actor.ActorID = actorID;
			actors.Add(actor);
		}
		// Both flags are overwritten on every call, for new and known actors alike.
		actor.IsOnline = isOnline;
		actor.InPrepare = inPrepare;
	}

	public void cleanRoom()
	{
		inRoom = false;
		actors.Clear();
	}
}

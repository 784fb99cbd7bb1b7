using System.Collections.Generic;

//the room of an arena match or a friend duel
public class TERoomInfo
{
	private class RoomActor
	{
		public int ActorID;
		public bool IsOnline;
		public bool InPrepare;
	}

	private bool inRoom = false;
	//RACE_MATE_TYPE of the room; kept after the room is cleaned, for the result window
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
		RoomActor actor = actors.Find(delegate(RoomActor a) { return a.ActorID == actorID; });
		if (actor == null)
		{
			actor = new RoomActor();
			actor.ActorID = actorID;
			actors.Add(actor);
		}
		actor.IsOnline = isOnline;
		actor.InPrepare = inPrepare;
	}

	public void cleanRoom()
	{
		inRoom = false;
		actors.Clear();
	}
}

using UnityEngine;
using EldaTix;

//the duel and team-room badge of the main screen
public class BattleMate : MonoBehaviour
{
	public static BattleMate m_Instance = null;

	//the master of the team room that invited the player
	private int _inviteMasterID = 0;

	void Awake()
	{
		m_Instance = this;
	}

	void OnDestroy()
	{
		if (m_Instance == this)
		{
			m_Instance = null;
		}
	}

	//the duel room: the other player's name and medal; hidden out of a room
	public void refreshBattleMateStatue(string name, int star, int stage)
	{
		bool inRoom = BattleMateManger.getInstance().roomInfo.InRoom;
		ShowBattleView(inRoom);
		if (inRoom && name.Length > 0)
		{
			TEPublicFunc.FillLabel(transform, "View/Name", name);
			TEPublicFunc.FillLabel(transform, "View/Star", star.ToString());
		}
	}

	public void ShowBattleView(bool isShow)
	{
		transform.Find("View").gameObject.SetActive(isShow);
	}

	//撤回切磋邀请, 离开房间
	public void BtnCancel()
	{
		BattleMateManger.getInstance().sendExitBattleRoom();
	}

	public void CancelFriendBattleCalled()
	{
		ShowBattleView(false);
	}

	//the duel room is joined: to the fight
	public void enterBattleMateStart()
	{
		ShowBattleView(false);
		TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();
		TEWindowManager.OpenWindow(scene, "Loading/ui", TEWindow.WindowLayer.Dialog, backLoading, WindowModel.Loding_UI);
		Invoke("EnterRaceWars", 0.5f);
	}

	void backLoading(TEWindow win)
	{
		loading load = win.GetComponent<loading>();
		load.SetParam(1);
	}

	void EnterRaceWars()
	{
		TESceneMagBase.GetManager().LoadSceneByState(TESceneMagBase.SceneState.Fight, -2);
	}

	//the team room joined: its head count
	public void EnterTeamRoomCalled()
	{
		TETeamRoomInfo room = TeamBattleManger.getInstance().TeamRoomInfo;
		TEPublicFunc.FillLabel(transform, "Team/Num", room.actorList.Count + "/" + room.Limit);
	}

	//an invitation to a team room: joined on OK
	public void doTeamBattleActoin(int bossID, string name, string message, int masterID, int factionID)
	{
		_inviteMasterID = masterID;
		TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();
		TEWindowManager.DialogBox(transform, scene, message, TELocalization.Localize("UIPublic", "1"), TeamInviteBack);
	}

	private void TeamInviteBack(TEDialog dialog, TEDialog.Action act)
	{
		if (act == TEDialog.Action.OK)
		{
			TeamBattleManger.getInstance().sendTeamBattleJoinTeam(_inviteMasterID);
		}
	}
}

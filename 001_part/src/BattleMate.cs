/*
 * Main-screen badge for the one-on-one battle room and the team room. It shows the opponent while
 * in a room. It starts a fight by opening a loading dialog and loading the fight scene half a
 * second later. It also turns team invitations into a confirm dialog that joins the inviter's
 * room.
 */
using UnityEngine;
using EldaTix;

//主界面的对战与组队房间标记
public class BattleMate : MonoBehaviour
{
	public static BattleMate m_Instance = null;

	//邀请玩家的组队房间房主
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

	//对战房间: 对方的名字与勋章; 不在房间时隐藏
	public void refreshBattleMateStatue(string name, int star, int stage)
	{
		bool inRoom = BattleMateManger.getInstance().roomInfo.InRoom;
		ShowBattleView(inRoom);
		// An empty name keeps the previous labels; only the view's visibility changes.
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

	//已加入对战房间: 进入战斗
	public void enterBattleMateStart()
	{
		ShowBattleView(false);
		TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();
		TEWindowManager.OpenWindow(scene, "Loading/ui", TEWindow.WindowLayer.Dialog, backLoading, WindowModel.Loding_UI);
		// Invoke finds the method by name, so renaming EnterRaceWars breaks this call without a
		// compile error.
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

	//已加入组队房间: 房间人数
	public void EnterTeamRoomCalled()
	{
		TETeamRoomInfo room = TeamBattleManger.getInstance().TeamRoomInfo;
		// For example, two members in a room limited to four shows "2/4".
		TEPublicFunc.FillLabel(transform, "Team/Num", room.actorList.Count + "/" + room.Limit);
	}

	//组队房间的邀请: 确定则加入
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

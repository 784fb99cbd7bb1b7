/*
 * Draws the team boss room from TETeamRoomInfo and turns button clicks into TeamBattleManger
 * requests; the view redraws only when refreshTeamList runs, on open and on UpdateSelf. A
 * repeating one-second call asks the manager to refresh battle data until BtnClose cancels it.
 * Buttons find their row from the numeric name of their parent or of themselves, so hero and
 * friend rows must match the filtered lists built by Heros and Friends. Moving a hero takes two
 * slot clicks, remembered in _moveSlot between them.
 */
using System.Collections.Generic;
using UnityEngine;

//TeamBattle/TeamEditorUI: 组队boss房间(玩家, 15个英雄位, 聊天)
public class TeamEditorUI : JalralinUICtrl
{
	//选中的英雄位, 用于移动或撤下其英雄, 无为-1
	private int _moveSlot = -1;

	public override void InstanceSelf()
	{
		base.InstanceSelf();
		// First call after one second, then every second.
		InvokeRepeating("RefreshTeamBattle", 1, 1);
		refreshTeamList();
	}

	public override void UpdateSelf()
	{
		base.UpdateSelf();
		refreshTeamList();
	}

	//全部准备后的开始倒计时
	void RefreshTeamBattle()
	{
		TeamBattleManger.getInstance().refreshTeamBattleData();
	}

	//玩家在Camera/Root/Actors/<i>, 英雄位在Camera/Root/Slots/<0..14>
	public void refreshTeamList()
	{
		TETeamRoomInfo room = TeamBattleManger.getInstance().TeamRoomInfo;
		PveParam boss = PveDataInfo.Instance().GetPveParam(room.BossID);
		TEPublicFunc.FillLabel(transform, "Camera/Root/Boss", boss != null ? boss.name : string.Empty);
		// Shows members over capacity, e.g. 2/3 when ActorUsers is 2.
		TEPublicFunc.FillLabel(transform, "Camera/Root/Users", room.actorList.Count + "/" + (room.ActorUsers + 1));

		Transform actors = transform.Find("Camera/Root/Actors");
		for (int i = 0; i < actors.childCount; i++)
		{
			Transform row = actors.GetChild(i);
			// Rows past the member count are hidden; row order follows actorList.
			row.gameObject.SetActive(i < room.actorList.Count);
			if (i < room.actorList.Count)
			{
				TETeamRoomActor actor = room.actorList[i];
				TEPublicFunc.FillLabel(row, "Name", actor.ActorName);
				TEPublicFunc.FillLabel(row, "Level", actor.ActorLevel.ToString());
				row.Find("Master").gameObject.SetActive(actor.IsMaster);
				row.Find("Ready").gameObject.SetActive(actor.InPrepare);
			}
		}

		Transform slots = transform.Find("Camera/Root/Slots");
		// All fifteen slots are drawn, each found by its index as the child name.
		for (int i = 0; i < 15; i++)
		{
			List<object> hero = null;
			room.InStatueList.TryGetValue(i, out hero);
			Transform slot = slots.Find(i.ToString());
			slot.Find("Hero").gameObject.SetActive(hero != null);
			if (hero != null)
			{
				// A sender not found among members shows an empty owner name.
				TETeamRoomActor owner = room.getActorFromRoom((int)hero[0]);
				// Entry 1 of the slot record is the hero's static id in the hero table.
				TEPublicFunc.FillLabel(slot, "Hero/Name", HeroHearInfo.Instance().GetHeroHearParam((int)hero[1]).name);
				TEPublicFunc.FillLabel(slot, "Hero/Owner", owner != null ? owner.ActorName : string.Empty);
			}
		}

		//我的英雄在Heros/<i>, 我的好友在Friends/<i>
		List<MyHeroInfo> heros = Heros();
		Transform rows = transform.Find("Camera/Root/Heros");
		for (int i = 0; i < rows.childCount; i++)
		{
			rows.GetChild(i).gameObject.SetActive(i < heros.Count);
			if (i < heros.Count)
			{
				TEPublicFunc.FillLabel(rows.GetChild(i), "Name", HeroHearInfo.Instance().GetHeroHearParam(heros[i].HeroStaticGMID).name);
			}
		}
		List<FriendInfo> friends = Friends();
		rows = transform.Find("Camera/Root/Friends");
		for (int i = 0; i < rows.childCount; i++)
		{
			rows.GetChild(i).gameObject.SetActive(i < friends.Count);
			if (i < friends.Count)
			{
				TEPublicFunc.FillLabel(rows.GetChild(i), "Name", friends[i].Name);
			}
		}
	}

	//我的英雄, 不含尚未获得的
	private List<MyHeroInfo> Heros()
	{
		// Rebuilt on every call, so a row index maps to the same hero only while the hero list is
		// unchanged.
		return JalralinConfig.shared.GetHeroInfo().FindAll(delegate(MyHeroInfo h) { return !h.IsLock; });
	}

	//好友列表, 不含系统信箱(用户-1)
	private List<FriendInfo> Friends()
	{
		// Any id of 0 or below is excluded, not only -1.
		return FriendData.Manager().GetFriend(false).FindAll(delegate(FriendInfo f) { return f.UserId > 0; });
	}

	private TETeamRoomActor Me()
	{
		// Returns null when this player is not in the member list.
		return TeamBattleManger.getInstance().TeamRoomInfo.getActorFromRoom(JalralinAccount.Manager().UserID);
	}

	public void BtnReady()
	{
		// Sends 0 when already ready and 1 otherwise.
		TeamBattleManger.getInstance().sendTeamBattleInParpareTeam(Me().InPrepare ? 0 : 1);
	}

	public void BtnStart()
	{
		// Only the master can start; clicks from others do nothing.
		if (Me().IsMaster)
		{
			TeamBattleManger.getInstance().sendTeamBattleEnterFight();
		}
	}

	public void BtnExit()
	{
		// Sends 0 as the id here, while BtnKick sends a member's actor id.
		TeamBattleManger.getInstance().sendTeamBattleExitTeam(0);
	}

	//Actors/<i>行的玩家
	public void BtnKick()
	{
		int index = int.Parse(UIButton.current.transform.parent.name);
		TeamBattleManger.getInstance().sendTeamBattleExitTeam(TeamBattleManger.getInstance().TeamRoomInfo.actorList[index].ActorID);
	}

	public void BtnUsersAdd()
	{
		TETeamRoomInfo room = TeamBattleManger.getInstance().TeamRoomInfo;
		// Raises seats while ActorUsers + 1 stays below Limit; e.g. Limit 4 allows ActorUsers up
		// to 3.
		if (room.ActorUsers + 1 < room.Limit)
		{
			TeamBattleManger.getInstance().sendTeamBattleActorUsesTeam(room.ActorUsers + 1);
		}
	}

	public void BtnUsersCut()
	{
		TETeamRoomInfo room = TeamBattleManger.getInstance().TeamRoomInfo;
		// Lowers seats only while they exceed members minus one; e.g. 3 members allow ActorUsers
		// down to 2, never below.
		if (room.ActorUsers > room.actorList.Count - 1)
		{
			TeamBattleManger.getInstance().sendTeamBattleActorUsesTeam(room.ActorUsers - 1);
		}
	}

	//放入Heros/<我的英雄列表下标>行的我的英雄
	public void BtnHeroUp()
	{
		MyHeroInfo hero = Heros()[int.Parse(UIButton.current.transform.parent.name)];
		// Builds "staticId|Pz|Star|Level", the order of entries 1 to 4 of a slot record, sent with
		// the HeroPm text; the first argument is 1 here and -1 in BtnHeroDown.
		string heroData = hero.HeroStaticGMID + "|" + hero.Pz + "|" + hero.Star + "|" + hero.Level;
		TeamBattleManger.getInstance().sendTeamBattleUpStatueTeam(1, heroData, new HeroPm(hero).ToString());
	}

	//撤下选中位上我的英雄
	public void BtnHeroDown()
	{
		List<object> hero = null;
		TeamBattleManger.getInstance().TeamRoomInfo.InStatueList.TryGetValue(_moveSlot, out hero);
		// The selection is cleared first so it resets even when the slot is empty.
		_moveSlot = -1;
		if (hero != null)
		{
			// Rebuilds the same string from the slot record: entries 1 to 4 joined by |, with
			// entry 5 as the HeroPm text.
			TeamBattleManger.getInstance().sendTeamBattleUpStatueTeam(-1, hero[1] + "|" + hero[2] + "|" + hero[3] + "|" + hero[4], hero[5].ToString());
		}
	}

	//第一次点击选中放有我的英雄的位, 第二次把它移到那里
	public void BtnSlot()
	{
		int slot = int.Parse(UIButton.current.name);
		if (_moveSlot < 0)
		{
			List<object> hero = null;
			TeamBattleManger.getInstance().TeamRoomInfo.InStatueList.TryGetValue(slot, out hero);
			// Only a slot holding this player's hero can become the source; other first clicks do
			// nothing.
			if (hero != null && (int)hero[0] == JalralinAccount.Manager().UserID)
			{
				_moveSlot = slot;
			}
			return;
		}
		List<object> moved = null;
		TeamBattleManger.getInstance().TeamRoomInfo.InStatueList.TryGetValue(_moveSlot, out moved);
		// Cleared before sending, so any second click ends the move.
		_moveSlot = -1;
		if (moved != null)
		{
			// Sends "ownerId,heroId,targetSlot"; the source slot is not part of the message.
			TeamBattleManger.getInstance().sendTeamBattleHeroPosEditorTeam(moved[0] + "," + moved[1] + "," + slot);
		}
	}

	//Friends/<i>行的好友
	public void BtnInviteFriend()
	{
		// The index refers to the filtered friend list, matching the rows drawn in
		// refreshTeamList.
		FriendInfo friend = Friends()[int.Parse(UIButton.current.transform.parent.name)];
		TeamBattleManger.getInstance().sendTeamBattleInviteFriend(friend.UserId);
	}

	public void BtnInviteWorld()
	{
		TeamBattleManger.getInstance().sendTeamBattleInviteWorld();
	}

	public void BtnClose()
	{
		// Stops the one-second refresh before closing.
		CancelInvoke("RefreshTeamBattle");
		TEPublicFunc.CloseWindow(gameObject);
	}
}

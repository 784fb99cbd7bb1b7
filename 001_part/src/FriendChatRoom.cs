/*
 * Drives two tables: the friend list from FriendData and the mail of the selected friend. The
 * selection is kept as a user ID, not an index, so it survives reordering; SelectedFriend falls
 * back to the first entry. Every refresh callback calls UpdateSelf, which reloads the friend list
 * and both tables. SynInspector must run before InstanceSelf, since it finds the tables that
 * InstanceSelf registers as listener for.
 */
using System.Collections.Generic;
using UnityEngine;

//邮箱：好友列表（系统邮件在前）和选中好友的邮件
public class FriendChatRoom : JalralinUICtrl
{
	public static FriendChatRoom sharde = null;

	private JalralinTable _friendTable;
	private JalralinTable _mailTable;
	private GameObject _btnBattle;
	private List<FriendInfo> _friendList = new List<FriendInfo>();
	private int _selectID = -1;

	public override void SynInspector()
	{
		base.SynInspector();
		_friendTable = this.transform.Find("Camera/FriendList/UIGrid").GetComponent<JalralinTable>();
		_mailTable = this.transform.Find("Camera/MailList/UIGrid").GetComponent<JalralinTable>();
		_btnBattle = this.transform.Find("Camera/BtnBattle").gameObject;
	}

	public override void InstanceSelf()
	{
		sharde = this;
		_friendTable.listener = this;
		_mailTable.listener = this;
		this.UpdateSelf();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		if (sharde == this)
		{
			sharde = null;
		}
	}

	public override void UpdateSelf()
	{
		base.UpdateSelf();
		_friendList = FriendData.Manager().GetFriend(true);
		_friendTable.reload();
		_mailTable.reload();
		//切磋按钮只对好友, 不对系统邮件
		_btnBattle.SetActive(SelectedFriend() != null && SelectedFriend().UserId != -1);
	}

	private FriendInfo SelectedFriend()
	{
		//按好友ID保持选中，列表重排后不变；该好友不在列表时选第一个
		return _friendList.Find(f => f.UserId == _selectID) ?? (_friendList.Count > 0 ? _friendList[0] : null);
	}

	//选中第index个好友，isRequest时向服务器取他的邮件
	public void SetSelect(int index, bool isRequest)
	{
		// An index past the end sets -1, which matches an entry with user ID -1 if there is one,
		// otherwise the first entry; e.g. with 3 entries, index 5 gives -1.
		_selectID = index < _friendList.Count ? _friendList[index].UserId : -1;
		// Refreshes before reading the selection, so the mail request uses the entry now shown.
		this.UpdateSelf();
		FriendInfo friend = SelectedFriend();
		if (isRequest && friend != null)
		{
			FriendData.Manager().InstanceSystemMailData(friend.UserId);
		}
	}

	public void BtnSelectFriend()
	{
		// The clicked cell's object name holds its list index.
		SetSelect(int.Parse(UIButton.current.name), true);
	}

	//向选中的好友发起切磋
	public void BtnBattle()
	{
		// The battle button is active only while a selected entry with a user ID other than -1
		// exists.
		BattleMateManger.getInstance().sendCreateBattleRoom(SelectedFriend().UserId);
	}

	public void refreshChatRoomFace(int userID)
	{
		this.UpdateSelf();
	}

	public void RefreshAllEquipCalled()
	{
		this.UpdateSelf();
	}

	public void WhenFriendStatueChange()
	{
		this.UpdateSelf();
	}

	public void BtnClose()
	{
		TEPublicFunc.CloseWindow(this.gameObject);
	}

	public override int numberInTableView(JalralinTable table)
	{
		if (table == _friendTable)
		{
			return _friendList.Count;
		}
		// The mail table has as many rows as the selected entry's CG list, and 0 when nothing is
		// selected or CG is null.
		FriendInfo friend = SelectedFriend();
		return (friend == null || friend.CG == null) ? 0 : friend.CG.Count;
	}

	public override void tableView(JalralinTable table, GameObject tableCell)
	{
		// Cells in both tables are named by their row index.
		int index = int.Parse(tableCell.name);
		if (table == _friendTable)
		{
			FriendInfo info = _friendList[index];
			TEPublicFunc.FillLabel(tableCell.transform, "Name", info.Name);
			// Entries with user ID -1 show no level, and counts of zero show as empty labels.
			TEPublicFunc.FillLabel(tableCell.transform, "Lv", info.UserId == -1 ? string.Empty : "Lv." + info.Lv);
			TEPublicFunc.FillLabel(tableCell.transform, "Mail", info.GiveEquipCount > 0 ? "" + info.GiveEquipCount : string.Empty);
			TEPublicFunc.FillLabel(tableCell.transform, "Unread", info.UnreadChat > 0 ? "" + info.UnreadChat : string.Empty);
			tableCell.transform.Find("OnLine").gameObject.SetActive(info.IsOnLine);
			tableCell.transform.Find("Sel").gameObject.SetActive(info == SelectedFriend());
		}
		else
		{
			CheckGoods mail = SelectedFriend().CG[index];
			TEPublicFunc.FillLabel(tableCell.transform, "Message", mail.message);
			// Shows the elapsed time: the current local server time minus the mail's time.
			TEPublicFunc.FillLabel(tableCell.transform, "Time", JalralinDirector.timeRecentlyToString(TEServerTimer.Instance().CurrentRecordLocal() - mail.TimeInfo));
		}
	}
}

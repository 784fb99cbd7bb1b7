/*
 * Lists the open rooms for one boss and sends room requests for it. Opening fills the boss name
 * and requests the room list, as does refreshing, and refreshTeamList draws
 * TeamBattleManger.TeamRoomList into the rows once filled. Creating uses _roomSize, and joining
 * sends the master id of the clicked row's room.
 */
using UnityEngine;
using LitJson;

//TeamBattle/TeamUI: 一个组队boss的开放房间
public class TeamUI : JalralinUICtrl
{
	//由界面设置: 列出房间的boss, 在此创建的房间人数
	public int _bossID;
	public int _roomSize;

	public override void InstanceSelf()
	{
		base.InstanceSelf();
		TEPublicFunc.FillLabel(transform, "Camera/Root/Boss", PveDataInfo.Instance().GetPveParam(_bossID).name);
		UpdateSelf();
	}

	public override void UpdateSelf()
	{
		base.UpdateSelf();
		TeamBattleManger.getInstance().sendTeamBattleRoomList(_bossID);
	}

	//行Camera/Root/List/<i>; 一个房间为[masterID, masterName, players, size]
	public void refreshTeamList()
	{
		JsonData rooms = TeamBattleManger.getInstance().TeamRoomList;
		Transform list = transform.Find("Camera/Root/List");
		for (int i = 0; i < list.childCount; i++)
		{
			Transform row = list.GetChild(i);
			// Rows past the room count, or every row while the list is null, are hidden.
			bool hasRoom = rooms != null && i < rooms.Count;
			row.gameObject.SetActive(hasRoom);
			if (hasRoom)
			{
				TEPublicFunc.FillLabel(row, "Name", (string)rooms[i][1]);
				TEPublicFunc.FillLabel(row, "Num", (int)rooms[i][2] + "/" + (int)rooms[i][3]);
			}
		}
	}

	public void BtnRefresh()
	{
		TeamBattleManger.getInstance().sendTeamBattleRoomList(_bossID);
	}

	public void BtnCreate()
	{
		TeamBattleManger.getInstance().sendTeamBattleCreateList(_roomSize, _bossID);
	}

	public void BtnJoin()
	{
		int index = int.Parse(UIButton.current.transform.parent.name);
		// The row index comes from the parent's name and must still match TeamRoomList when
		// clicked; entry 0 is the master id.
		TeamBattleManger.getInstance().sendTeamBattleJoinTeam((int)TeamBattleManger.getInstance().TeamRoomList[index][0]);
	}

	public void BtnClose()
	{
		TEPublicFunc.CloseWindow(gameObject);
	}
}

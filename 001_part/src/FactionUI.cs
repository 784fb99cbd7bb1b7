/*
 * Union browser for a player without a union. On open it fetches a random batch; a search replaces
 * the shown list, and each row offers an apply button. Creating a union stores it as the player's
 * own, closes this window and opens the union room. Both list replies go through FactionData into
 * _list, which drives the table callbacks. Rows and their buttons map to _list by parsing the cell
 * object's name as an index.
 */
using System.Collections.Generic;
using TEProtocol;
using UnityEngine;
using EldaTix;

//没有联盟时的联盟界面：联盟列表、按名称搜索、申请加入、创建联盟
public class FactionUI : JalralinUICtrl
{
	private JalralinTable _table;
	private UIInput _inputSearch;
	private UIInput _inputCreate;
	private List<FactionInfo> _list = new List<FactionInfo>();

	public override void SynInspector()
	{
		base.SynInspector();
		_table = this.transform.Find("Camera/List/Grid").GetComponent<JalralinTable>();
		_inputSearch = this.transform.Find("Camera/Search/Name").GetComponent<UIInput>();
		_inputCreate = this.transform.Find("Camera/Create/Name").GetComponent<UIInput>();
	}

	//打开时取一批联盟
	public override void InstanceSelf()
	{
		_table.listener = this;
		TEServerAPI.Faction_RandomList(RandomListCalled);
	}

	private void RandomListCalled(TEOperationCode code, TEResponse response)
	{
		if (FChatRoom.IsOK(response))
		{
			FactionData.Manager().InstanceFaction(response.ObjectData());
			ShowList(FactionData.Manager().GetFactionInfo);
		}
	}

	public void BtnSearch()
	{
		string name = InputName(_inputSearch);
		if (name != null)
		{
			TEServerAPI.Faction_Search(name, SearchCalled);
		}
	}

	//输入的联盟名, 为空时提示并返回null
	private static string InputName(UIInput input)
	{
		// Surrounding spaces are dropped, so input made only of spaces counts as empty.
		string name = input.value.Trim();
		if (name.Length == 0)
		{
			TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIFaction", "14"));
			return null;
		}
		return name;
	}

	private void SearchCalled(TEOperationCode code, TEResponse response)
	{
		if (FChatRoom.IsOK(response))
		{
			FactionData.Manager().InstanceSearchFaction(response.ObjectData());
			ShowList(FactionData.Manager().GetSearchFactionInfo);
		}
	}

	private void ShowList(List<FactionInfo> list)
	{
		_list = list;
		// Unity's overloaded comparison makes this false once the window is destroyed, so a late
		// reply does not touch a dead table.
		if (this != null)
		{
			_table.reload();
		}
	}

	//申请加入(按钮在联盟行内), 通过后由加入通知进入联盟
	public void BtnApply()
	{
		// The button's parent is the row cell, whose name is its index in _list.
		FactionInfo info = _list[int.Parse(UIButton.current.transform.parent.name)];
		TEServerAPI.Faction_Apply(info.GMID, ApplyCalled);
	}

	private void ApplyCalled(TEOperationCode code, TEResponse response)
	{
		if (FChatRoom.IsOK(response))
		{
			TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIFaction", "15"));
		}
	}

	//创建联盟, 成功后进入联盟大厅
	public void BtnCreate()
	{
		string name = InputName(_inputCreate);
		if (name != null)
		{
			TEServerAPI.Faction_Create(name, CreateCalled);
		}
	}

	private void CreateCalled(TEOperationCode code, TEResponse response)
	{
		if (!FChatRoom.IsOK(response))
		{
			return;
		}
		// The reply data is stored as the player's own union before the room window opens.
		FactionData.Manager().InstanceMyFaction(response.ObjectData());
		BtnClose();
		TEWindowManager.OpenWindow(TESceneMagBase.GetManager().GetCurrentScene(), "Faction/FChatRoom", TEWindow.WindowLayer.Window, null, WindowModel.Faction_Room);
	}

	public void BtnClose()
	{
		TEPublicFunc.CloseWindow(this.gameObject);
	}

	public override int numberInTableView(JalralinTable table)
	{
		return _list.Count;
	}

	public override void tableView(JalralinTable table, GameObject tableCell)
	{
		// Cell names must parse as indexes into _list.
		FactionInfo info = _list[int.Parse(tableCell.name)];
		TEPublicFunc.FillLabel(tableCell.transform, "Name", info.FactionNmae);
		TEPublicFunc.FillLabel(tableCell.transform, "Level", "Lv." + info.FactionLevel);
		TEPublicFunc.FillLabel(tableCell.transform, "Num", info.MemberNum + "/" + info.MaxMemberNum);
		TEPublicFunc.FillLabel(tableCell.transform, "Boss", info.BossName);
		TEPublicFunc.FillLabel(tableCell.transform, "State", info.StateDesc());
	}
}

using System.Collections.Generic;
using TEProtocol;
using UnityEngine;

//联盟大厅：联盟信息、成员、商店、修炼
public class FChatRoom : JalralinUICtrl
{
	public static FChatRoom Instance = null;

	public GameObject m_PartOfMembers;
	public GameObject m_PartOfShop;
	public GameObject m_PartOfSkill;
	public Transform m_PartOfUpFaction;
	public GameObject m_BtnMembers;
	public GameObject m_BtnShop;
	public GameObject m_BtnSkill;

	public TEWrapContent m_WrapContentShop;
	public TEWrapContent m_WrapContentSkill;
	public Transform m_CurSkillIcon;
	public UISprite m_CurSkillProgress;
	public UILabel m_LblCurSkillName;
	public UILabel m_LblCurSkillLv;
	public UILabel m_LblCurSkillProgress;
	public UILabel m_LblUpCoastMJ;
	public UILabel m_LblUpCoastCo;
	public Transform skillParamOne;
	public Transform skillParamTwo;

	public JalralinTable m_TableMembers;
	public UILabel m_LblName;
	public UILabel m_LblLevel;
	public UILabel m_LblRes;
	public UILabel m_LblNotice;
	public UILabel m_LblApplyCount;
	public UILabel m_LblFlag;

	private List<FactionMember> _members = new List<FactionMember>();

	public override void InstanceSelf()
	{
		Instance = this;
		m_TableMembers.listener = this;
		HandlerBtn(m_BtnMembers);
		ClientEvent.singleton().registerEvent(EventId.FactionUp, OnFactionChange);
		ClientEvent.singleton().registerEvent(EventId.FactionResChange, OnFactionChange);
		InstanceFaction();
	}

	//联盟升级、资源变化时刷新
	private void OnFactionChange(EventId eve, EventBase data)
	{
		this.UpdateSelf();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		ClientEvent.singleton().unregisterEvent(EventId.FactionUp, OnFactionChange);
		ClientEvent.singleton().unregisterEvent(EventId.FactionResChange, OnFactionChange);
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public override void UINetReConnected()
	{
		base.UINetReConnected();
		InstanceFaction();
	}

	//向服务器取本联盟数据（成员列表）后显示
	public void InstanceFaction()
	{
		TEServerAPI.Faction_GetMyFaction(FactionCalled);
	}

	private void FactionCalled(TEOperationCode code, TEResponse response)
	{
		if (response.responseCode == TEResponseCode.OK)
		{
			FactionData.Manager().InstanceMyFaction((string)response.responseData[(byte)ParameterCode.SendJson]);
		}
		if (this != null)
		{
			this.UpdateSelf();
		}
	}

	public override void UpdateSelf()
	{
		base.UpdateSelf();
		FactionInfo info = FactionData.Manager().GetMyFactionInfo;
		if (info == null)
		{
			return;
		}
		m_LblName.text = info.FactionNmae;
		m_LblLevel.text = "Lv." + info.FactionLevel;
		m_LblRes.text = info.ResNum + "/" + info.MaxResNum;
		SetNoticeInfo(info.FactionNotice);
		SetApplyCount(FactionData.Manager().FactionApplyCount);
		UpdateFlagCount();
		_members = info.Member == null ? new List<FactionMember>() : info.Member;
		m_TableMembers.reload();
	}

	//标签按钮的选中状态
	public void HandlerBtn(GameObject btn)
	{
		foreach (GameObject tab in new GameObject[] { m_BtnMembers, m_BtnShop, m_BtnSkill })
		{
			tab.transform.Find("Sel").gameObject.SetActive(tab == btn);
		}
	}

	public void BtnMembers()
	{
		HandlerBtn(m_BtnMembers);
		m_PartOfMembers.SetActive(true);
		m_PartOfShop.SetActive(false);
		m_PartOfSkill.SetActive(false);
		m_PartOfUpFaction.gameObject.SetActive(true);
	}

	public void BtnShop()
	{
		ShowPart(m_BtnShop, m_PartOfShop);
	}

	public void BtnSkill()
	{
		ShowPart(m_BtnSkill, m_PartOfSkill);
	}

	private void ShowPart(GameObject btn, GameObject part)
	{
		HandlerBtn(btn);
		m_PartOfMembers.SetActive(false);
		m_PartOfUpFaction.gameObject.SetActive(false);
		m_PartOfShop.SetActive(part == m_PartOfShop);
		m_PartOfSkill.SetActive(part == m_PartOfSkill);
	}

	public void SetApplyCount(int count)
	{
		m_LblApplyCount.gameObject.SetActive(count > 0);
		m_LblApplyCount.text = "" + count;
	}

	public void SetNoticeInfo(string notice)
	{
		m_LblNotice.text = notice;
	}

	public void UpdateFlagCount()
	{
		m_LblFlag.text = "" + JalralinAccount.Manager().unionFlag;
	}

	public void BtnClose()
	{
		TEPublicFunc.CloseWindow(this.gameObject);
	}

	public override int numberInTableView(JalralinTable table)
	{
		return _members.Count;
	}

	public override void tableView(JalralinTable table, GameObject tableCell)
	{
		FactionMember member = _members[int.Parse(tableCell.name)];
		TEPublicFunc.FillLabel(tableCell.transform, "Name", member.Name);
		TEPublicFunc.FillLabel(tableCell.transform, "Lv", "Lv." + member.Level);
		TEPublicFunc.FillLabel(tableCell.transform, "Post", TEPublicFunc.PostIndexToPostName(member.PostIndex));
		tableCell.transform.Find("OnLine").gameObject.SetActive(member.IsOnLine);
	}
}

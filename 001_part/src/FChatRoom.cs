/*
 * Alliance hall window. InstanceSelf makes this window the data source of both tables, subscribes
 * to alliance level-up and resource events, and asks the server for the alliance. The reply is
 * stored in FactionData, and UpdateSelf redraws labels and the member table from there. Action
 * buttons call the server, check the reply with IsOK, and update FactionData or the account. Row
 * buttons find their data by parsing the clicked object's name as a list index.
 */
using System.Collections.Generic;
using TEProtocol;
using UnityEngine;

//联盟大厅：联盟信息、成员、商店、修炼
public class FChatRoom : JalralinUICtrl
{
	/// <summary>
	/// Points at the open window; set in InstanceSelf and cleared in OnDestroy only if it still
	/// refers to this one.
	/// </summary>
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

	//升级、捐献、申请列表、任命(UpFaction)
	public JalralinTable m_TableApply;
	public UIInput m_InputMJ;
	public UIInput m_InputFwb;
	public UILabel m_LblPostMember;

	/// <summary>
	/// Sources for the member and apply tables; cells index into them by their object name.
	/// </summary>
	private List<FactionMember> _members = new List<FactionMember>();
	private List<FactionMember> _applys = new List<FactionMember>();
	/// <summary>
	/// The member picked for appointment; kept until another row is picked.
	/// </summary>
	private FactionMember _postMember = null;
	/// <summary>
	/// Kept until the server replies, so DonateCalled deducts exactly what was sent.
	/// </summary>
	private int _donateMJ = 0;
	private int _donateFwb = 0;

	public override void InstanceSelf()
	{
		Instance = this;
		// Both tables call numberInTableView and tableView on this window, which tells them apart
		// by reference.
		m_TableMembers.listener = this;
		m_TableApply.listener = this;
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
		// Without unregistering, ClientEvent would keep calling this destroyed window's handler.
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
		// Requests the alliance again after a reconnect.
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
			// On failure FactionData is left as it was, but the window still redraws from the
			// cached data.
			FactionData.Manager().InstanceMyFaction((string)response.responseData[(byte)ParameterCode.SendJson]);
		}
		// Unity's overloaded == makes a destroyed window compare equal to null, which guards
		// replies that arrive after closing.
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
			// With no alliance info, all labels keep their previous values.
			return;
		}
		m_LblName.text = info.FactionNmae;
		m_LblLevel.text = "Lv." + info.FactionLevel;
		m_LblRes.text = info.ResNum + "/" + info.MaxResNum;
		SetNoticeInfo(info.FactionNotice);
		SetApplyCount(FactionData.Manager().FactionApplyCount);
		UpdateFlagCount();
		// A null member list becomes empty, so the table shows no rows.
		_members = info.Member == null ? new List<FactionMember>() : info.Member;
		m_TableMembers.reload();
	}

	//标签按钮的选中状态
	public void HandlerBtn(GameObject btn)
	{
		foreach (GameObject tab in new GameObject[] { m_BtnMembers, m_BtnShop, m_BtnSkill })
		{
			// Each tab must have a child named "Sel"; only the clicked tab shows it.
			tab.transform.Find("Sel").gameObject.SetActive(tab == btn);
		}
	}

	public void BtnMembers()
	{
		HandlerBtn(m_BtnMembers);
		m_PartOfMembers.SetActive(true);
		m_PartOfShop.SetActive(false);
		m_PartOfSkill.SetActive(false);
		// The UpFaction panel is visible only together with the members tab.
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
		// The badge is hidden at zero or below; its text is still updated.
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

	//入盟申请列表
	public void BtnApplyList()
	{
		TEServerAPI.Faction_ApplyList(ApplyListCalled);
	}

	private void ApplyListCalled(TEOperationCode code, TEResponse response)
	{
		if (!IsOK(response))
		{
			return;
		}
		FactionData.Manager().InstanceApplyList(response.ObjectData());
		_applys = FactionData.Manager().ApplyList;
		m_TableApply.reload();
	}

	//同意、拒绝申请(按钮在申请行内)
	public void BtnAccept()
	{
		AnswerApply(TEUnionParamCode.union_accept);
	}

	public void BtnRefuse()
	{
		AnswerApply(TEUnionParamCode.union_refuse);
	}

	private void AnswerApply(TEUnionParamCode answer)
	{
		// An apply row's buttons sit under the row, so the parent's name is the index. The player
		// is captured before the request, so the reply uses the same applicant even if the list is
		// reloaded.
		FactionMember player = _applys[int.Parse(UIButton.current.transform.parent.name)];
		TEServerAPI.Faction_AnswerApply(answer, player.UserID, (code, response) =>
		{
			if (!IsOK(response))
			{
				return;
			}
			FactionData.Manager().RemoveApplyList(player.UserID);
			//同意时新成员随加入通知加入, 申请数在那里减少
			if (answer == TEUnionParamCode.union_refuse)
			{
				FactionData.Manager().SetAppleCount(-1);
			}
			// The reply may arrive after the window has been destroyed.
			if (this != null)
			{
				m_TableApply.reload();
			}
		});
	}

	//联盟升级
	public void BtnLevelUp()
	{
		TEServerAPI.Faction_LevelUp(LevelUpCalled);
	}

	private void LevelUpCalled(TEOperationCode code, TEResponse response)
	{
		if (IsOK(response))
		{
			// Failures only show the server message through IsOK; on success the local alliance
			// data is upgraded.
			FactionData.Manager().FactionUpgrade();
		}
	}

	//捐献魔晶、符石: 各自不少于联盟等级的最少捐献, 不超过今日余量和自身所有
	public void BtnDonate()
	{
		// An empty or non-numeric entry counts as 0.
		int mj = InputNum(m_InputMJ);
		int fwb = InputNum(m_InputFwb);
		FactionCityStatic city = FactionCityData.Manager().GetFactionStatic(FactionData.Manager().GetMyFactionInfo.FactionLevel);
		FightManger.FightDataInfo fight = FightManger.getInstance().FightData;
		PlayerInfo me = JalralinAccount.Manager().MyInfo;
		// Checks stop at the first failure, so at most one tip shows. The daily remainder is the
		// daily maximum minus what is already used: a maximum of 1000 with 300 used leaves 700, so
		// entering 800 is rejected with 700 in the tip.
		if (mj + fwb == 0
			|| !CanDonate("79", mj, city.MinDonateMJ, me.DayMaxDonateMj - fight.UnionMJCostLimit, JalralinAccount.Manager().mj)
			|| !CanDonate("10", fwb, city.MinDonateFWB, me.DayMaxDonateFWB - fight.UnionFwbCostLimit, JalralinAccount.Manager().fwb))
		{
			return;
		}
		_donateMJ = mj;
		_donateFwb = fwb;
		TEServerAPI.Faction_Donate(mj, fwb, DonateCalled);
	}

	private int InputNum(UIInput input)
	{
		int num = 0;
		// TryParse leaves 0 on failure; a negative number parses as is and then fails the minimum
		// check.
		int.TryParse(input.value, out num);
		return num;
	}

	//resKey: 资源名(UIPublic)
	private bool CanDonate(string resKey, int num, int min, int left, int have)
	{
		string res = TELocalization.Localize("UIPublic", resKey);
		string tips = null;
		// Zero skips the minimum, so a player can donate only one resource. For example, with a
		// minimum of 10, entering 5 shows the minimum tip.
		if (num != 0 && num < min)
		{
			tips = string.Format(TELocalization.Localize("UIFaction", "20"), min, res);
		}
		else if (num > left)
		{
			tips = string.Format(TELocalization.Localize("UIFaction", "21"), left, res);
		}
		else if (num > have)
		{
			tips = string.Format(TELocalization.Localize("UIFaction", "22"), res);
		}
		if (tips != null)
		{
			TEPublicFunc.AddFlySpriteAndLabel(tips);
		}
		// True only when no check produced a tip.
		return tips == null;
	}

	private void DonateCalled(TEOperationCode code, TEResponse response)
	{
		if (!IsOK(response))
		{
			return;
		}
		// The sent amounts are deducted from the account and added to today's donated totals.
		JalralinAccount.Manager().UserMjOrFWB(1, -_donateMJ, "联盟捐献");
		JalralinAccount.Manager().UserMjOrFWB(0, -_donateFwb, "联盟捐献");
		JalralinAccount.Manager().DayDonateMjMax(_donateMJ);
		JalralinAccount.Manager().DayDonateFwbMax(_donateFwb);
		// The reply carries the alliance's new resource total under the Res key.
		FactionData.Manager().FactionResUpdate((int)response.responseData[(byte)TEUnionParamCode.Res]);
	}

	//任命: 先点成员行选中, 再点职位按钮(按钮名为职位), 职位人数不超过上限
	public void BtnSelectMember()
	{
		// Member row buttons carry the index in their own name, unlike apply rows.
		_postMember = _members[int.Parse(UIButton.current.name)];
		m_LblPostMember.text = _postMember.Name;
	}

	public void BtnPost()
	{
		// The post button's name is the post number.
		int post = int.Parse(UIButton.current.name);
		int max = FactionData.Manager().GetPostMaxNum(post);
		// Without a selected member nothing is sent.
		if (_postMember == null)
		{
			return;
		}
		// Recounting first makes the comparison use current numbers. A negative maximum means no
		// limit; with a maximum of 2 and two holders, the tip shows.
		FactionData.Manager().UpdatePostNumber();
		if (max >= 0 && FactionData.Manager().GetPostNumber(post) >= max)
		{
			TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIFaction", "23"));
			return;
		}
		//任命结果随职位变动通知刷新
		TEServerAPI.Faction_PostChange(_postMember.UserID, post, (code, response) => IsOK(response));
	}

	//失败时提示服务器的说明(联盟窗口共用)
	public static bool IsOK(TEResponse response)
	{
		// On failure the server's debug text is shown to the player.
		if (response.responseCode != TEResponseCode.OK)
		{
			TEPublicFunc.AddFlySpriteAndLabel(response.responseDebug);
			return false;
		}
		return true;
	}

	public override int numberInTableView(JalralinTable table)
	{
		// Any table other than the apply table counts members.
		if (table == m_TableApply)
		{
			return _applys.Count;
		}
		return _members.Count;
	}

	public override void tableView(JalralinTable table, GameObject tableCell)
	{
		if (table == m_TableApply)
		{
			// The cell's name is its row index.
			FactionMember player = _applys[int.Parse(tableCell.name)];
			TEPublicFunc.FillLabel(tableCell.transform, "Name", player.Name);
			TEPublicFunc.FillLabel(tableCell.transform, "Lv", "Lv." + player.Level);
			TEPublicFunc.FillLabel(tableCell.transform, "Message", player.ApplyMessage);
			return;
		}
		FactionMember member = _members[int.Parse(tableCell.name)];
		TEPublicFunc.FillLabel(tableCell.transform, "Name", member.Name);
		TEPublicFunc.FillLabel(tableCell.transform, "Lv", "Lv." + member.Level);
		TEPublicFunc.FillLabel(tableCell.transform, "Post", TEPublicFunc.PostIndexToPostName(member.PostIndex));
		// Each member cell needs an "OnLine" child, shown for online members.
		tableCell.transform.Find("OnLine").gameObject.SetActive(member.IsOnLine);
	}
}

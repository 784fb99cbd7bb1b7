/*
 * Drives the faction skill training section of FChatRoom: a wrap list of every FactionSkillStatic,
 * a detail area for the selected skill, and the level-up actions. Awake builds or refreshes the
 * list and then calls UpdateSkillInfo. UpdateSkillInfo caches the selected skill's static data,
 * the player's progress and the faction-level cap in fields that UpSkill and the display methods
 * read, so it must run before any of them. UpSkill checks caps and costs, and StartStudySkill
 * applies the level-up locally before reporting it to the server.
 */
using System.Collections.Generic;
using TEProtocol;
using UnityEngine;

public class Skill : JalralinUICtrl
{
	/// <summary>
	/// This is an index into FactionSkillData staticInfo. It starts at 0, so the first skill is
	/// shown before any press.
	/// </summary>
	private int _currentSelect;

	private PlayerFactionSkill playerFactionS;

	private FactionSkillStatic skillStaticData;

	private FactionCityStatic fCityStatic;

	/// <summary>
	/// Holds the number of levels requested by the last UpSkill call. StartStudySkill reads it for
	/// the deductions and the server request.
	/// </summary>
	private int count;

	private void Awake()
	{
		HandlerFactionSkill();
	}

	private void HandlerFactionSkill()
	{
		List<FactionSkillStatic> staticInfo = FactionSkillData.Manager().staticInfo;
		if (FChatRoom.Instance.m_WrapContentSkill.GetDicItem.Count < 1)
		{
			FChatRoom.Instance.m_WrapContentSkill.CreateItemsList(new Vector2(95f, -120f), 2, 8, staticInfo.Count, UpdateFactionSkillItems);
		}
		else
		{
			FChatRoom.Instance.m_WrapContentSkill.RefreshList(staticInfo.Count);
		}
		UpdateSkillInfo();
	}

	private void UpdateFactionSkillItems(GameObject item, int index)
	{
		FactionSkillStatic factionSkillStatic = FactionSkillData.Manager().staticInfo[index];
		TEPublicFunc.LoadGoodsByGoodsInfo(item.transform.Find("Icon"), null, factionSkillStatic.Icon);
		PlayerFactionSkill skillByID = FactionSkillData.Manager().GetSkillByID(factionSkillStatic.ID);
		// A skill the player has not learned returns null here and shows Lv0.
		TEPublicFunc.FillLabel(item.transform, "Lv", "Lv" + ((skillByID == null) ? 0 : skillByID.Lv));
		TEPublicFunc.FillLabel(item.transform, "Name", factionSkillStatic.Name);
	}

	public void PressList()
	{
		// The pressed button's name must be the skill's index. Pressing the skill that is already
		// selected does nothing.
		int num = int.Parse(UIButton.current.name);
		if (_currentSelect != num)
		{
			_currentSelect = num;
			UpdateSkillInfo();
		}
	}

	public void UpdateSkillInfo()
	{
		skillStaticData = FactionSkillData.Manager().staticInfo[_currentSelect];
		playerFactionS = FactionSkillData.Manager().GetSkillByID(skillStaticData.ID);
		TEPublicFunc.LoadGoodsByGoodsInfo(FChatRoom.Instance.m_CurSkillIcon, null, skillStaticData.Icon);
		FChatRoom.Instance.m_LblCurSkillName.text = skillStaticData.Name;
		int num = (playerFactionS != null) ? playerFactionS.Lv : 0;
		// The cap shown is the SkLv of the city data for the player's faction level, so level 3
		// with a cap of 10 shows 3/10.
		fCityStatic = FactionCityData.Manager().GetFactionStatic(FactionData.Manager().GetMyFactionInfo.FactionLevel);
		FChatRoom.Instance.m_LblCurSkillLv.text = string.Format(TELocalization.Localize("FactionSkill", "2"), num + "/" + fCityStatic.SkLv);
		UpdateExpShow(num);
		AddParamShow(num);
		UpdateResShow();
	}

	private void UpdateResShow()
	{
		string text = "[83e610]";
		// The resource cost turns red only when it is not affordable and DescResInsu sets lackres
		// to 2; any other shortage keeps the green markup. Both labels show the cost of one level,
		// not of a ten-level upgrade.
		if (!JalralinAccount.Manager().IsEnough(1, skillStaticData.CostRes))
		{
			int lackres = 0;
			JalralinAccount.Manager().DescResInsu(skillStaticData.CostRes, ref lackres);
			if (lackres == 2)
			{
				text = "[ff0000]";
			}
		}
		FChatRoom.Instance.m_LblUpCoastMJ.text = text + skillStaticData.CostRes;
		text = "[83e610]";
		if (JalralinAccount.Manager().MyInfo.CContribute < skillStaticData.Contribute)
		{
			text = "[ff0000]";
		}
		FChatRoom.Instance.m_LblUpCoastCo.text = text + skillStaticData.Contribute;
	}

	public void UpdateExpShow(int skillLv)
	{
		int num = (playerFactionS != null) ? playerFactionS.CurrentExp : 0;
		FSkillExpInfo expParam = skillStaticData.GetExpParam(skillLv + 1);
		// Exp needed for the next level is UpExp plus the current level times AppendExp, both
		// taken from the next level's parameters. With UpExp 100 and AppendExp 20 at level 3 this
		// gives 160, so 40 exp shows 40/160 and a 0.25 fill.
		int num2 = expParam.UpExp + skillLv * expParam.AppendExp;
		FChatRoom.Instance.m_LblCurSkillProgress.text = num + "/" + num2;
		FChatRoom.Instance.m_CurSkillProgress.fillAmount = (float)num * 1f / (float)num2;
	}

	public void AddParamShow(int skillLv)
	{
		FChatRoom.Instance.skillParamOne.gameObject.SetActive(true);
		// The first value line always shows. The second shows only when the skill has more than
		// one damage type, and both lines use the same current and next bonuses.
		bool flag = skillStaticData.damageTypeList.Count > 1;
		FChatRoom.Instance.skillParamTwo.gameObject.SetActive(flag);
		int lvAdd = skillStaticData.GetLvAdd(skillLv);
		int lvAdd2 = skillStaticData.GetLvAdd(skillLv + 1);
		string skillValueString = TELocalization.Localize("PN", skillStaticData.damageTypeList[0]);
		SkillInfoShow(lvAdd, lvAdd2, skillValueString, FChatRoom.Instance.skillParamOne);
		if (flag)
		{
			skillValueString = TELocalization.Localize("PN", skillStaticData.damageTypeList[1]);
			SkillInfoShow(lvAdd, lvAdd2, skillValueString, FChatRoom.Instance.skillParamTwo);
		}
	}

	private void SkillInfoShow(int current, int next, string skillValueString, Transform parent)
	{
		TEPublicFunc.FillLabel(parent, "Info", string.Format(TELocalization.Localize("FactionSkill", "3"), skillValueString));
		string itemText = string.Empty;
		string itemText2 = string.Empty;
		// For ValueType 0 the value is divided by 100 with integer division and shown as a
		// percentage, so 1250 shows 12%. Other types show the raw number.
		if (skillStaticData.ValueType == 0)
		{
			itemText = current / 100 + "%";
			itemText2 = next / 100 + "%";
		}
		else
		{
			itemText = current + string.Empty;
			itemText2 = next + string.Empty;
		}
		TEPublicFunc.FillLabel(parent, "Current", itemText);
		TEPublicFunc.FillLabel(parent, "Next", itemText2);
	}

	public void SkillUpOne()
	{
		UpSkill(1);
	}

	public void SkillUpTen()
	{
		UpSkill(10);
	}

	private void UpSkill(int c)
	{
		count = c;
		// Both costs scale with count: CostRes 50 and Contribute 20 at count 10 need 500 and 200.
		int num = skillStaticData.CostRes * count;
		int num2 = skillStaticData.Contribute * count;
		// The checks run in order: the cap from the data at SkillMaxLv, the current faction's cap,
		// contribution, and then money through ManagerMoney. Each cap check compares the current
		// level.
		int skLv = FactionCityData.Manager().GetFactionStatic(FactionCityData.Manager().SkillMaxLv).SkLv;
		int num3 = (playerFactionS != null) ? playerFactionS.Lv : 0;
		if (num3 >= skLv)
		{
			JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Faction", "修炼室技能升级失败：修练等级已满");
			TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("FactionSkill", "11"));
		}
		else if (num3 >= fCityStatic.SkLv)
		{
			JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Faction", "修炼室技能升级失败：已经超过当技能等级上限");
			TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("FactionSkill", "10"));
		}
		else if (JalralinAccount.Manager().MyInfo.CContribute < num2)
		{
			JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Faction", "修炼室技能升级失败：贡献不足");
			TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("FactionSkill", "9"));
		}
		else if (!TEInstanceFunc.Instance().ManagerMoney(base.gameObject, "StartStudySkill", 2, num, "联盟训练消耗"))
		{
			JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Faction", "修炼室技能升级失败：魔晶不足");
		}
		else
		{
			JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Faction", "修炼室技能升级" + skillStaticData.ID + c);
			StartStudySkill();
		}
	}

	private void StartStudySkill()
	{
		if (FactionSkillData.Manager().StudySkill(skillStaticData.ID, count))
		{
			// Only a successful local StudySkill refreshes the cached progress and the list label.
			// The message, deductions, panel refresh and server call below run either way.
			playerFactionS = FactionSkillData.Manager().GetSkillByID(skillStaticData.ID);
			UpdateTabelLvInfo();
		}
		TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("FactionSkill", "12"));
		// Contribution and resources are deducted locally before the server replies. UpgradeBack
		// only shows the server's text on a code other than 1 and leaves these local changes as
		// they are.
		JalralinAccount.Manager().ChangeContribute(-(count * skillStaticData.Contribute));
		JalralinAccount.Manager().ResChange(skillStaticData.CostRes * count, "修练资源" + skillStaticData.Name + skillStaticData.ID);
		UpdateSkillInfo();
		FactionSkillService.Manager().SendUpgradeSkill(skillStaticData.ID, count, UpgradeBack);
	}

	private void UpgradeBack(TEOperationCode code, TEResponse response)
	{
		if (response.responseCode != 1)
		{
			TEPublicFunc.AddFlySpriteAndLabel(response.responseDebug);
		}
	}

	public void UpdateTabelLvInfo()
	{
		UIDragScrollView[] componentsInChildren = FChatRoom.Instance.m_WrapContentSkill.transform.GetComponentsInChildren<UIDragScrollView>(false);
		foreach (UIDragScrollView val in componentsInChildren)
		{
			// Only active items are searched. A match needs a name equal to the selected index and
			// a Lv child.
			if (val.gameObject.name == _currentSelect + string.Empty && val.transform.Find("Lv") != null)
			{
				val.transform.FindChild("Lv").GetComponent<UILabel>().text = "Lv" + ((playerFactionS == null) ? 0 : playerFactionS.Lv);
			}
		}
	}
}

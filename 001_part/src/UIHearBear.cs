/*
 * Runs the tavern window, which lists every hero from JalralinConfig.GetHeroInfo in a wrap
 * content, one named row per entry. A row's button works out its hero from the name of its parent,
 * which serves as the row index. The request is sent free once server time has reached
 * HeroExtralSoulTime, and otherwise only if ManagerMoney accepts the cost. HeroHearExtralSoulBack
 * handles the answer: it stops the wait, rebuilds the list and writes the gained item or new hero
 * into the result label.
 */
using UnityEngine;
using TEProtocol;

//酒馆（英雄招募、灵魂抽取）
public class UIHearBear : JalralinUICtrl
{
	public static UIHearBear m_Instance = null;

	public TEWrapContent _heroContent;

	private int _heroID;

	public override void SynInspector()
	{
		base.SynInspector();
		_heroContent = transform.Find("Camera/Heroes/Items").GetComponent<TEWrapContent>();
	}

	public override void InstanceSelf()
	{
		// The instance is registered here, not in Awake, and cleared in OnDestroy only while it is
		// still this one.
		m_Instance = this;
		this.UpdateSelf();
	}

	public override void UpdateSelf()
	{
		base.UpdateSelf();
		// The row count is the length of GetHeroInfo, and UpdateHeroItem fills each row by its
		// index.
		_heroContent.CreateItemsList(new Vector2(0, -60), 6, JalralinConfig.shared.GetHeroInfo().Count, UpdateHeroItem);
	}

	private void UpdateHeroItem(GameObject item, int index)
	{
		TEPublicFunc.FillLabel(item.transform, "Name", HeroInfoMan.GetHeroName(JalralinConfig.shared.GetHeroInfo()[index]), true);
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		if (m_Instance == this)
		{
			m_Instance = null;
		}
	}

	//抽取该英雄的灵魂: 到了免费时间不花费, 否则花费符石
	public void BtnExtralSoul(GameObject btn)
	{
		// The button's parent must be named by its row index; a non-number makes int.Parse throw.
		_heroID = JalralinConfig.shared.GetHeroInfo()[int.Parse(btn.transform.parent.name)].HeroStaticGMID;
		// Because of ||, ManagerMoney is called only when the free time has not been reached, and
		// its result decides whether the request goes out.
		if (TEServerTimer.Instance().CurrentRecordLocal() >= FightManger.getInstance().FightData.HeroExtralSoulTime
			|| TEInstanceFunc.Instance().ManagerMoney(gameObject, string.Empty, 1, (int)BaseDef.HeroSoulToHeroExtralFwb, "抽取英雄碎片"))
		{
			TEHeroManger.getInstance().HeroHearExtralSoul(TEServerTimer.Instance().CurrentRecordLocal(), _heroID);
		}
	}

	//抽取灵魂返回：物品qh数量qhCount，或者得到新英雄
	public void HeroHearExtralSoulBack(int qh, int qhCount, bool isNewHero)
	{
		Wait.stopWait();
		this.UpdateSelf();
		string text;
		if (isNewHero)
		{
			text = string.Format(TELocalization.Localize("HeroBearUI", "21"), HeroInfoMan.GetHeroName(TEHeroManger.getInstance().getMyHeroInfoByID(_heroID)));
		}
		else
		{
			text = string.Format(TELocalization.Localize("HeroBearUI", "20"), Local_Goods_Info.Manager().GetObj(qh).Name, qhCount);
		}
		// The text comes from key 21 for a new hero and key 20 for an item with its count.
		TEPublicFunc.FillLabel(transform, "Camera/Result", text, true);
	}
}

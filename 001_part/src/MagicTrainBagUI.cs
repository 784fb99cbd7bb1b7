using System.Collections.Generic;
using UnityEngine;

//魔法训练背包界面: 背包中的天晶与所选英雄身上的天晶, 可强化, 装备, 卸下
public class MagicTrainBagUI : JalralinUICtrl
{
	public TEWrapContent _bagContent;
	public TEWrapContent _heroContent;
	public TEWrapContent _heroSparContent;

	private List<MyHeroInfo> _heroes = new List<MyHeroInfo>();
	private MyHeroInfo _hero;

	public override void SynInspector()
	{
		base.SynInspector();
		_bagContent = transform.Find("Camera/Bag/Items").GetComponent<TEWrapContent>();
		_heroContent = transform.Find("Camera/Heroes/Items").GetComponent<TEWrapContent>();
		_heroSparContent = transform.Find("Camera/HeroSpar/Items").GetComponent<TEWrapContent>();
	}

	public override void InstanceSelf()
	{
		base.InstanceSelf();
		_heroes = JalralinConfig.shared.GetHeroInfo().FindAll(h => !h.IsLock);
		_hero = _heroes[0];
		UpdateSelf();
	}

	public override void UpdateSelf()
	{
		base.UpdateSelf();
		_bagContent.CreateItemsList(new Vector2(0, -60), 6, MagicSparManger.getInstance().SparList.Count, UpdateBagItem);
		_heroContent.CreateItemsList(new Vector2(0, -60), 6, _heroes.Count, UpdateHeroItem);
		MagicSparManger.getInstance().GetHeroSparList(JalralinAccount.Manager().UserID, _hero.HeroStaticGMID, ref _hero.SparList);
		_heroSparContent.CreateItemsList(new Vector2(0, -60), 6, _hero.SparList.Count, UpdateHeroSparItem);
		_heroContent.ListChangeSelectAction(_heroes.IndexOf(_hero));
	}

	private void UpdateBagItem(GameObject item, int index)
	{
		TEPublicFunc.FillLabel(item.transform, "Name", MagicTrainBaseUI.SparName(MagicSparManger.getInstance().SparList[index]), true);
	}

	private void UpdateHeroItem(GameObject item, int index)
	{
		TEPublicFunc.FillLabel(item.transform, "Name", HeroInfoMan.GetHeroName(_heroes[index]), true);
	}

	private void UpdateHeroSparItem(GameObject item, int index)
	{
		TEPublicFunc.FillLabel(item.transform, "Name", MagicTrainBaseUI.SparName(_hero.SparList[index]), true);
	}

	private static int ItemIndex(GameObject btn)
	{
		return int.Parse(btn.transform.parent.name);
	}

	//选择英雄
	public void BtnHero(GameObject item)
	{
		_hero = _heroes[int.Parse(item.name)];
		UpdateSelf();
	}

	//强化背包中的天晶
	public void BtnUpBag(GameObject btn)
	{
		MagicSparInfo spar = MagicSparManger.getInstance().SparList[ItemIndex(btn)];
		MagicSparManger.getInstance().strengthSparAction(spar, spar.LvUpCost);
		UpdateSelf();
	}

	//强化英雄身上的天晶
	public void BtnUpHero(GameObject btn)
	{
		MagicSparInfo spar = _hero.SparList[ItemIndex(btn)];
		MagicSparManger.getInstance().strengthSparAction(spar, spar.LvUpCost);
		UpdateSelf();
	}

	//装备到所选英雄
	public void BtnUse(GameObject btn)
	{
		MagicSparManger.getInstance().useSparAction(MagicSparManger.getInstance().SparList[ItemIndex(btn)], _hero.HeroStaticGMID);
		UpdateSelf();
	}

	//从英雄身上卸下
	public void BtnUnload(GameObject btn)
	{
		MagicSparManger.getInstance().unloadSparAction(_hero.SparList[ItemIndex(btn)]);
		UpdateSelf();
	}
}

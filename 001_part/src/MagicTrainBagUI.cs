/*
 * Extends the hero-choosing window with two lists of spars: those in the shared bag and those on
 * the selected hero in _hero. UpdateSelf refills _hero.SparList from the manager and rebuilds both
 * lists. Each button handler finds its spar by parsing the button's parent name as a list index,
 * runs one manager action on it, then calls UpdateSelf so both lists show the result.
 */
using UnityEngine;

//魔法训练背包界面: 背包中的天晶与所选英雄身上的天晶, 可强化, 装备, 卸下
public class MagicTrainBagUI : HeroChooseUI
{
	public TEWrapContent _bagContent;
	public TEWrapContent _heroSparContent;

	public override void SynInspector()
	{
		base.SynInspector();
		_bagContent = transform.Find("Camera/Bag/Items").GetComponent<TEWrapContent>();
		_heroSparContent = transform.Find("Camera/HeroSpar/Items").GetComponent<TEWrapContent>();
	}

	public override void UpdateSelf()
	{
		base.UpdateSelf();
		// Items are spaced by (0, -60), six per row, and the count is the bag list's size at the
		// time of the call.
		_bagContent.CreateItemsList(new Vector2(0, -60), 6, MagicSparManger.getInstance().SparList.Count, UpdateBagItem);
		// The hero's list is refreshed by ref before the second list is built, so the count passed
		// next matches the new contents.
		MagicSparManger.getInstance().GetHeroSparList(JalralinAccount.Manager().UserID, _hero.HeroStaticGMID, ref _hero.SparList);
		_heroSparContent.CreateItemsList(new Vector2(0, -60), 6, _hero.SparList.Count, UpdateHeroSparItem);
	}

	private void UpdateBagItem(GameObject item, int index)
	{
		TEPublicFunc.FillLabel(item.transform, "Name", MagicTrainBaseUI.SparName(MagicSparManger.getInstance().SparList[index]), true);
	}

	private void UpdateHeroSparItem(GameObject item, int index)
	{
		TEPublicFunc.FillLabel(item.transform, "Name", MagicTrainBaseUI.SparName(_hero.SparList[index]), true);
	}

	private static int ItemIndex(GameObject btn)
	{
		// Each list item's object must be named by its index; a name that is not an integer makes
		// int.Parse throw.
		return int.Parse(btn.transform.parent.name);
	}

	//强化背包中的天晶
	public void BtnUpBag(GameObject btn)
	{
		MagicSparInfo spar = MagicSparManger.getInstance().SparList[ItemIndex(btn)];
		// Strengthening passes the spar's own LvUpCost, so the price comes from the spar and not
		// from this window.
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
		// Equipping takes the spar from the bag list, while unloading takes it from the hero's
		// list.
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

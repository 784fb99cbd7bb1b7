/*
 * Shows one page of the hero bag, chosen by SetParam, and lists the unlocked heroes with their
 * three equipped items colored by quality. UpdateSelf activates the child page whose name equals
 * the kind number, then rebuilds the wrapped list, which calls UpdateHeroItem for each row.
 */
using System.Collections.Generic;
using UnityEngine;

//英雄背包界面
public class HeroBag : JalralinUICtrl
{
	private int _kind = 0;

	public TEWrapContent _heroContent;

	private List<MyHeroInfo> _heroes = new List<MyHeroInfo>();

	public override void SynInspector()
	{
		base.SynInspector();
		_heroContent = transform.Find("Camera/Pages/0/Heroes/Items").GetComponent<TEWrapContent>();
	}

	//打开背包的第kind个分页
	public void SetParam(int kind)
	{
		_kind = kind;
		UpdateSelf();
	}

	public override void UpdateSelf()
	{
		base.UpdateSelf();
		Transform pages = transform.Find("Camera/Pages");
		if (pages == null)
		{
			// Returns early when the pages node is missing, leaving the list unbuilt.
			return;
		}
		for (int i = 0; i < pages.childCount; i++)
		{
			Transform page = pages.GetChild(i);
			page.gameObject.SetActive(page.name == _kind.ToString());
		}
		_heroes = JalralinConfig.shared.GetHeroInfo().FindAll(h => !h.IsLock);
		_heroContent.CreateItemsList(new Vector2(0, -80), 5, _heroes.Count, UpdateHeroItem);
	}

	//英雄与身上的三件装备
	private void UpdateHeroItem(GameObject item, int index)
	{
		MyHeroInfo h = _heroes[index];
		TEPublicFunc.FillLabel(item.transform, "Name", HeroInfoMan.GetHeroName(h), true);
		for (int kind = 1; kind <= 3; kind++)
		{
			GoodsInfo goods = h.EqitGoods(kind);
			// An empty equipment slot gets an empty label.
			TEPublicFunc.FillLabel(item.transform, "Equip" + kind, goods != null ? HeroInfoMan.GetPZStrColorByIndex(goods.PZ) + goods.Name : string.Empty, goods != null);
		}
	}
}

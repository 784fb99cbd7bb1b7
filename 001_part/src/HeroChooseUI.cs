/*
 * Base for screens that pick one unlocked hero; subclasses extend UpdateSelf to show the chosen
 * hero. InstanceSelf loads the unlocked heroes and selects the first, and BtnHero picks the hero
 * whose index is the clicked item's name. Each refresh rebuilds the list and highlights the chosen
 * index.
 */
using System.Collections.Generic;
using UnityEngine;

//选择已招募英雄的界面(力量祭坛, 天晶背包): 英雄列表(Camera/Heroes/Items)与所选英雄
public class HeroChooseUI : JalralinUICtrl
{
	public TEWrapContent _heroContent;

	protected List<MyHeroInfo> _heroes = new List<MyHeroInfo>();
	protected MyHeroInfo _hero;

	public override void SynInspector()
	{
		base.SynInspector();
		_heroContent = transform.Find("Camera/Heroes/Items").GetComponent<TEWrapContent>();
	}

	public override void InstanceSelf()
	{
		base.InstanceSelf();
		_heroes = JalralinConfig.shared.GetHeroInfo().FindAll(h => !h.IsLock);
		// Needs at least one unlocked hero, since indexing an empty list throws.
		_hero = _heroes[0];
		UpdateSelf();
	}

	public override void UpdateSelf()
	{
		base.UpdateSelf();
		_heroContent.CreateItemsList(new Vector2(0, -60), 6, _heroes.Count, UpdateHeroItem);
		_heroContent.ListChangeSelectAction(_heroes.IndexOf(_hero));
	}

	private void UpdateHeroItem(GameObject item, int index)
	{
		TEPublicFunc.FillLabel(item.transform, "Name", HeroInfoMan.GetHeroName(_heroes[index]), true);
	}

	//选择英雄
	public void BtnHero(GameObject item)
	{
		_hero = _heroes[int.Parse(item.name)];
		UpdateSelf();
	}
}

using System.Collections.Generic;
using UnityEngine;

//力量祭坛: 已招募的英雄, 所选英雄的品质与星级, 提升品质
public class ImproveHeroUI : JalralinUICtrl
{
	public TEWrapContent _heroContent;

	private List<MyHeroInfo> _heroes = new List<MyHeroInfo>();
	private MyHeroInfo _hero;

	public override void SynInspector()
	{
		base.SynInspector();
		_heroContent = transform.Find("Camera/Heroes/Items").GetComponent<TEWrapContent>();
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
		_heroContent.CreateItemsList(new Vector2(0, -60), 6, _heroes.Count, UpdateHeroItem);
		_heroContent.ListChangeSelectAction(_heroes.IndexOf(_hero));
		TEPublicFunc.FillLabel(transform, "Camera/Hero/Name", HeroInfoMan.GetHeroName(_hero), true);
		TEPublicFunc.FillLabel(transform, "Camera/Hero/Quality", HeroInfoMan.GetPZStrColorByIndex(_hero.Pz) + HeroInfoMan.GetPzName(_hero.Pz), true);
		TEPublicFunc.FillLabel(transform, "Camera/Hero/Star", _hero.Star.ToString(), true);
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

	//提升品质: 发送后英雄进入下一品阶, 表中没有下一品阶则不变
	public void BtnPZUp()
	{
		TEHeroManger.getInstance().HeroPZUpAction(_hero);
		int phase = QualityData.Manager().GetCurrentInfoById(_hero).Quality + 1;
		int key = TEStaticDataManger.getInstance().getHeroID(_hero.KeyName, _hero.HeroID) * 100 + phase;
		if (QualityData.Manager().GetCurrentInfoByQu(phase) != null && JalralinLocalConfig.Shared().GetLocalItem("herostaticdata", key + string.Empty) != null)
		{
			_hero.GetStaticByHero(phase);
			UpdateSelf();
		}
	}
}

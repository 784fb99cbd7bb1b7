/*
 * Extends the hero chooser with the chosen hero's name, quality and star. BtnPZUp sends the
 * upgrade, then moves the hero to the next phase locally only when the quality table and a
 * herostaticdata row keyed hero ID times 100 plus phase both exist; e.g. hero 12 at phase 3 gives
 * key 1203.
 */
using UnityEngine;

//力量祭坛: 已招募的英雄, 所选英雄的品质与星级, 提升品质
public class ImproveHeroUI : HeroChooseUI
{
	public override void UpdateSelf()
	{
		base.UpdateSelf();
		TEPublicFunc.FillLabel(transform, "Camera/Hero/Name", HeroInfoMan.GetHeroName(_hero), true);
		TEPublicFunc.FillLabel(transform, "Camera/Hero/Quality", HeroInfoMan.GetPZStrColorByIndex(_hero.Pz) + HeroInfoMan.GetPzName(_hero.Pz), true);
		TEPublicFunc.FillLabel(transform, "Camera/Hero/Star", _hero.Star.ToString(), true);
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

using UnityEngine;

//酒馆（英雄招募、灵魂抽取）
public class UIHearBear : JalralinUICtrl
{
	public static UIHearBear m_Instance = null;

	public override void InstanceSelf()
	{
		m_Instance = this;
		this.UpdateSelf();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		if (m_Instance == this)
		{
			m_Instance = null;
		}
	}

	//抽取灵魂返回：物品qh数量qhCount，或者得到新英雄
	public void HeroHearExtralSoulBack(int qh, int qhCount, bool isNewHero)
	{
		Wait.stopWait();
		this.UpdateSelf();
	}
}

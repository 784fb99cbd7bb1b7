/*
 * Fight and normal close both go through Finish. Finish clears the callback before closing, so it
 * runs at most once, and then reports whether to enter the fight.
 */
using UnityEngine;

//出战英雄编辑界面, 关闭时通知打开它的界面是否进入战斗
public class EditHero : JalralinUICtrl
{
	public delegate void WarEditCallback(bool enterFight);
	public WarEditCallback WhenWarEdit;

	//确认阵容, 进入战斗
	public void BtnFight()
	{
		FightTeamManager.GetManager().IsFormEdit = true;
		Finish(true);
	}

	public override void CloseUI()
	{
		Finish(false);
	}

	private void Finish(bool enterFight)
	{
		WarEditCallback back = WhenWarEdit;
		WhenWarEdit = null;
		base.CloseUI();
		if (back != null)
		{
			back(enterFight);
		}
	}
}

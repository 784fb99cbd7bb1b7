/*
 * Fills the left side with the player's name and level and the right side with the enemy's, hiding
 * the right side when there is no enemy. After showTime seconds, or on a background press, it
 * closes the window, and only an offline battle then starts the battle UI here.
 */
using UnityEngine;
using EldaTix;

//战斗开始的VS界面(FightVS/ui): 双方名字和等级, 显示后开始战斗(联网战斗由服务器开始)
public class FightVS : JalralinUICtrl
{
	public float showTime = 2f;

	public void SetParam(PlayerInfo enemy)
	{
		PlayerInfo self = JalralinAccount.Manager().MyInfo;
		TEPublicFunc.FillLabel(transform, "Camera/Root/Left/Name", self.Name);
		TEPublicFunc.FillLabel(transform, "Camera/Root/Left/Level", "Lv" + self.Level);
		transform.Find("Camera/Root/Right").gameObject.SetActive(enemy != null);
		if (enemy != null)
		{
			TEPublicFunc.FillLabel(transform, "Camera/Root/Right/Name", enemy.Name);
			TEPublicFunc.FillLabel(transform, "Camera/Root/Right/Level", "Lv" + enemy.Level);
		}
		Invoke("StartBattle", showTime);
	}

	//点击跳过
	public override void OnPressBackGround()
	{
		// Cancels the timed call first so that StartBattle does not run twice.
		CancelInvoke("StartBattle");
		StartBattle();
	}

	void StartBattle()
	{
		TEPublicFunc.CloseWindow(gameObject);
		if (JalralinBattleCtrl.shared != null && !JalralinBattleCtrl.shared.isOnline)
		{
			UIBattle.shared.FirstShow();
		}
	}
}

/*
 * Shows the result of a match against a friend through ArenaSettlement, with an optional reward
 * count line, and goes back to the main city when closed.
 */
using UnityEngine;

//FightPVPEnd/ui: 与好友对战的结果
public class FightPVP : JalralinUICtrl
{
	//result同ArenaSettlement; isShowReward时显示奖励行
	public void SetRaceParam(int playerId, int results, bool isShowReward, int rewardNum)
	{
		ArenaSettlement.ShowResult(transform, playerId, results);
		transform.Find("Camera/Root/Reward").gameObject.SetActive(isShowReward);
		TEPublicFunc.FillLabel(transform, "Camera/Root/Reward/Num", "x" + rewardNum);
	}

	//回到主城
	public void BtnClose()
	{
		ArenaSettlement.BackToCity(gameObject);
	}
}

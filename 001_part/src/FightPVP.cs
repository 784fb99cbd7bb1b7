using UnityEngine;

//FightPVPEnd/ui: the result of a duel with a friend
public class FightPVP : JalralinUICtrl
{
	//result as in ArenaSettlement; the reward line is shown when isShowReward
	public void SetRaceParam(int playerId, int results, bool isShowReward, int rewardNum)
	{
		ArenaSettlement.ShowResult(transform, playerId, results);
		transform.Find("Camera/Root/Reward").gameObject.SetActive(isShowReward);
		TEPublicFunc.FillLabel(transform, "Camera/Root/Reward/Num", "x" + rewardNum);
	}

	//back to the city
	public void BtnClose()
	{
		ArenaSettlement.BackToCity(gameObject);
	}
}

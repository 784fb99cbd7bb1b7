using UnityEngine;
using EldaTix;

//FightPVPEnd/ui: the result of a duel with a friend
public class FightPVP : JalralinUICtrl
{
	//result as in ArenaSettlement; the reward line is shown when isShowReward
	public void SetRaceParam(int playerId, int results, bool isShowReward, int rewardNum)
	{
		bool isWin = ArenaSettlement.IsWin(playerId, results);
		transform.Find("Camera/Root/Win").gameObject.SetActive(isWin);
		transform.Find("Camera/Root/Lose").gameObject.SetActive(!isWin && results != -1);
		transform.Find("Camera/Root/Draw").gameObject.SetActive(results == -1);
		transform.Find("Camera/Root/Reward").gameObject.SetActive(isShowReward);
		TEPublicFunc.FillLabel(transform, "Camera/Root/Reward/Num", "x" + rewardNum);
	}

	//back to the city
	public void BtnClose()
	{
		TEPublicFunc.CloseWindow(gameObject, true);
		TEWindowManager.CloseGroupWindws("Fight");
		TESceneMagBase.GetManager().LoadSceneByState(TESceneMagBase.SceneState.MyCity);
	}
}

using UnityEngine;
using EldaTix;

//Arena/UISettlement: the result of an arena match
public class ArenaSettlement : JalralinUICtrl
{
	//the player who sent the result, and the result: 0 his win, -1 a draw, else his loss
	public int PlayerId;
	public int Results;

	public static bool IsWin(int playerId, int results)
	{
		bool isMe = playerId == JalralinAccount.Manager().UserID;
		return results != -1 && ((isMe && results == 0) || (!isMe && results != 0));
	}

	public override void UpdateSelf()
	{
		base.UpdateSelf();
		bool isWin = IsWin(PlayerId, Results);
		transform.Find("Camera/Root/Win").gameObject.SetActive(isWin);
		transform.Find("Camera/Root/Lose").gameObject.SetActive(!isWin && Results != -1);
		transform.Find("Camera/Root/Draw").gameObject.SetActive(Results == -1);

		TEPlayerRaceP raceP = BattleMateManger.getInstance().playerRaceP;
		int star;
		int stage;
		int grade;
		BattleMateManger.getInstance().GetGradeInfoByStars(raceP.Star, out star, out stage, out grade);
		string gradeName = TELocalization.Localize("UIPlayerInfo", "3");
		if (star > 0)
		{
			gradeName = ArenaData.Instance().GetGradeNameOrGradeTitleByStateAndGrade(stage, grade, false);
		}
		TEPublicFunc.FillLabel(transform, "Camera/Root/Grade", gradeName);
		TEPublicFunc.FillLabel(transform, "Camera/Root/Star", star.ToString());
		TEPublicFunc.FillLabel(transform, "Camera/Root/Honor", raceP.Integral.ToString());
	}

	//back to the city
	public void BtnClose()
	{
		TEPublicFunc.CloseWindow(gameObject, true);
		TEWindowManager.CloseGroupWindws("Fight");
		TESceneMagBase.GetManager().LoadSceneByState(TESceneMagBase.SceneState.MyCity);
	}
}

using UnityEngine;
using EldaTix;

//Arena/UISettlement: the result of an arena match
public class ArenaSettlement : JalralinUICtrl
{
	//the player who sent the result, and the result: 0 his win, -1 a draw, else his loss
	public int PlayerId;
	public int Results;

	//Camera/Root/Win, Lose or Draw of a result window
	public static void ShowResult(Transform window, int playerId, int results)
	{
		bool isMe = playerId == JalralinAccount.Manager().UserID;
		bool isWin = results != -1 && ((isMe && results == 0) || (!isMe && results != 0));
		window.Find("Camera/Root/Win").gameObject.SetActive(isWin);
		window.Find("Camera/Root/Lose").gameObject.SetActive(!isWin && results != -1);
		window.Find("Camera/Root/Draw").gameObject.SetActive(results == -1);
	}

	//closes a result window, back to the city
	public static void BackToCity(GameObject window)
	{
		TEPublicFunc.CloseWindow(window, true);
		TESceneMagBase.GetManager().BackToCityFromFight();
	}

	public override void UpdateSelf()
	{
		base.UpdateSelf();
		ShowResult(transform, PlayerId, Results);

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

	public void BtnClose()
	{
		BackToCity(gameObject);
	}
}

/*
 * Arena result window. ShowResult picks the Win, Lose or Draw panel depending on whether the local
 * player reported the result. UpdateSelf adds the player's grade name, star count and honor points
 * from the race data. Closing the window returns to the city.
 */
using UnityEngine;
using EldaTix;

//Arena/UISettlement: 竞技场比赛结果
public class ArenaSettlement : JalralinUICtrl
{
	//发来结果的玩家与结果: 0他胜, -1平局, 其他他负
	public int PlayerId;
	public int Results;

	//结果窗口的Camera/Root/Win, Lose或Draw
	public static void ShowResult(Transform window, int playerId, int results)
	{
		bool isMe = playerId == JalralinAccount.Manager().UserID;
		bool isWin = results != -1 && ((isMe && results == 0) || (!isMe && results != 0));
		window.Find("Camera/Root/Win").gameObject.SetActive(isWin);
		window.Find("Camera/Root/Lose").gameObject.SetActive(!isWin && results != -1);
		window.Find("Camera/Root/Draw").gameObject.SetActive(results == -1);
	}

	//关闭结果窗口, 回到主城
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
		// With zero stars the localized default label stays in place of a grade name.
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

/*
 * Exercises the ladder window: its list and report requests, the challenge points and their
 * purchase, reports, player cards and a refused list reply. LoginWithPoints sets the three login
 * fields the point tests rely on and opens the window, so those tests start from known points,
 * purchases and fwb. Fwb figures in these tests include 30 credited by the report reply on top of
 * the login value.
 */
using System.Linq;
using EldaTix;
using ExitGames.Client.Photon;
using TEProtocol;
using UnityEngine;
using Xunit;

public class RankingsTests
{
	const string Root = "Rankings_ui/Camera/Root/";

	//the fight record's challenge points and points bought today, and the player's fwb
	static void LoginWithPoints(int points, int bought, int fwb)
	{
		Fixture.LoginWith(l => { l["11"][12] = points; l["11"][13] = bought; l["2"][1] = fwb; });
		Fixture.OpenFromHub("Rankings/ui");
	}

	[Fact]
	public void LadderShowsSevenRowsThePointsAndCreditsTheReportsFwb()
	{
		Fixture.StartAndLogin();
		Fixture.OpenFromHub("Rankings/ui");
		// Opening sends exactly one attack list request, stamped with the client time, and one
		// report list request.
		Assert.Equal(1735689600, Fixture.Sent(TEOperationCode.RankAction, (int)TERankParamCode.Rank_AttackList).Single().Parameters[(byte)TEPublicParamCode.ClientTime]);
		Assert.Single(Fixture.Sent(TEOperationCode.RankAction, (int)TERankParamCode.Rank_ReportList));
		Assert.Equal("0/10", Fixture.Label(Root + "Func/Num"));
		Assert.Equal(("NO.1", "Gordon", "战力 5200", "3"), (Fixture.Label(Root + "List/0/Rankings"), Fixture.Label(Root + "List/0/Name"), Fixture.Label(Root + "List/0/Power"), Fixture.Label(Root + "List/0/Button/Num")));
		Assert.Equal(("NO.12", "Tester"), (Fixture.Label(Root + "List/5/Rankings"), Fixture.Label(Root + "List/5/Name")));
		// Row 5 is the player's own entry and has no challenge button, while row 6's button exists
		// but its collider is disabled.
		Assert.Null(Program.Find(Root + "List/5/Button"));
		Assert.Equal("NO.13", Fixture.Label(Root + "List/6/Rankings"));
		Assert.False(Program.Find(Root + "List/6/Button").GetComponent<BoxCollider>().enabled);
		// The default 500 fwb plus the 30 credited by the reports gives 530; the unread badge
		// reads 1.
		Assert.Equal(530, JalralinAccount.Manager().fwb);
		Assert.Equal("1", Fixture.Label(Root + "BtnInfo/Message/Label"));

		Fixture.Click(Root + "BtnAward");
		Assert.NotNull(TEWindowManager.isOpen(WindowModel.Rankings_Detail));
		Fixture.Click("Rankings_Detail/Camera/BtnClose");
		Fixture.Click(Root + "BtnLeaderboard");
		Assert.NotNull(TEWindowManager.isOpen(WindowModel.Rankings_Leaderboard));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ReportsShowWhatIsNewAndAreMarkedRead()
	{
		Fixture.StartAndLogin();
		Fixture.OpenFromHub("Rankings/ui");
		Fixture.Click(Root + "BtnInfo");
		const string Items = "Rankings_ui/Camera/Second/Move/Items/";
		Assert.Equal("Jade 挑战了你，你赢了", Fixture.Label(Items + "0/Info/Name"));
		Assert.Equal("2小时40分前", Fixture.Label(Items + "0/Info/Time"));
		// Only the second report keeps its New mark. Viewing the reports sends one checked request
		// and removes the unread badge.
		Assert.Null(Program.Find(Items + "0/Info/New"));
		Assert.NotNull(Program.Find(Items + "1/Info/New"));
		Assert.Single(Fixture.Sent(TEOperationCode.RankAction, (int)TERankParamCode.Rank_ReportCherked));
		Assert.Null(Program.Find(Root + "BtnInfo/Message"));
		Fixture.Click("Rankings_ui/Camera/Second/BtnClose");
		Assert.Null(Program.Find("Rankings_ui/Camera/Second"));
		Fixture.Click("Rankings_ui/Camera/BtnClose");
		// Closing the inner panel and then the window must also drop the window from the queued
		// window list.
		Assert.Null(TEWindowManager.getQueneWindowList().FirstOrDefault(w => w.name == "Rankings_ui"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ChallengeSpendsPointsAndStartsTheLadderFight()
	{
		LoginWithPoints(5, 0, 500);
		Fixture.Click(Root + "List/3/Button");
		Fixture.RunUntil(() => TESceneMagBase.GetManager().state == TESceneMagBase.SceneState.Fight);
		Assert.Empty(EngineLoop.Exceptions);
		var start = Fixture.Sent(TEOperationCode.RankAction, (int)TERankParamCode.Rank_BattleStart).Single();
		// With 5 points, challenging row 3 sends that player's id and rank index 10, enters fight
		// -1 with that player's record, and leaves 3 points.
		Assert.Equal((10024, 10), (start.Parameters[(byte)TERankParamCode.RankerID], start.Parameters[(byte)TERankParamCode.RankerIndex]));
		Assert.Equal(-1, TESceneMagBase.GetManager().GetFubenID());
		Assert.Equal(3, FightManger.getInstance().FightData.TerraceTimes);
		Assert.Equal(10024, TESceneMagBase.GetManager().GetRecordPlayer().UserID);
		Assert.Contains("Jade", TESceneMagBase.GetManager().GetRecordVisitData());
	}

	[Fact]
	public void ChallengeWithoutPointsOffersToBuyThem()
	{
		Fixture.StartAndLogin();
		Fixture.OpenFromHub("Rankings/ui");
		Fixture.Click(Root + "List/3/Button");
		// The default login has no points, so the challenge offers a purchase at the first price
		// of 10 instead of sending a battle start.
		Assert.Equal("挑战次数不足，是否花费10符文币购买10次挑战？", Fixture.Label("DialogBox_ui/Camera/Root/Text"));
		Assert.Empty(Fixture.Sent(TEOperationCode.RankAction, (int)TERankParamCode.Rank_BattleStart));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void BuyingPointsPaysFwbDoublingEachTime()
	{
		LoginWithPoints(0, 2, 500);
		Fixture.Click(Root + "Func/BtnAdd");
		// After 2 purchases the price has doubled twice from 10 to 40. Paying it from 530 leaves
		// 490, sets the points to 10 and the purchase count to 3, and updates the main UI's fwb
		// label.
		Assert.Equal("是否花费40符文币购买10次挑战？", Fixture.Label("DialogBox_ui/Camera/Root/Text"));
		Fixture.Click("DialogBox_ui/Camera/Root/BtnOK");
		Fixture.Wait(0.2f);
		Assert.Single(Fixture.Sent(TEOperationCode.RankAction, (int)TERankParamCode.Rank_BuyTerrace));
		Assert.Equal((490, 10, 3), (JalralinAccount.Manager().fwb, FightManger.getInstance().FightData.TerraceTimes, FightManger.getInstance().FightData.BuyTerrace));
		Assert.Equal("10/10", Fixture.Label(Root + "Func/Num"));
		Assert.Equal("490", Fixture.Label("Main_UI/MainUI/Top/Fwb"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void BuyingPointsWithoutFwbOffersTheTopUpAndBuysNothing()
	{
		LoginWithPoints(0, 2, 5);
		Fixture.Click(Root + "Func/BtnAdd");
		// With 5 fwb plus the 30 from the reports, 35 is short of the 40 price. OK on the top-up
		// dialog buys nothing, and the points stay at 0.
		Assert.Equal(TELocalization.Localize("MoneyManager", "2"), Fixture.Label("DialogBox_ui/Camera/Root/Text"));
		Fixture.Click("DialogBox_ui/Camera/Root/BtnOK");
		Fixture.Wait(0.2f);
		Assert.Empty(Fixture.Sent(TEOperationCode.RankAction, (int)TERankParamCode.Rank_BuyTerrace));
		Assert.Equal((35, 0), (JalralinAccount.Manager().fwb, FightManger.getInstance().FightData.TerraceTimes));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void PointsAreBoughtAtMostFiveTimesADay()
	{
		LoginWithPoints(0, 5, 5000);
		Fixture.Click(Root + "Func/BtnAdd");
		// Five purchases reach the daily limit, so the button only shows the limit text and opens
		// no dialog.
		Assert.Contains("每天最多购买5次挑战次数", Fixture.FlyTexts());
		Assert.Null(TEWindowManager.isOpen(WindowModel.DialogBox));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void RefusedLadderListLeavesNoWaitOverTheScreen()
	{
		// A reply code of 0 refuses the attack list, and the waiting indicator must still close.
		Fixture.StartAndLogin(() => Fixture.Reply(TEOperationCode.RankAction, (int)TERankParamCode.Rank_AttackList, 0));
		Fixture.OpenFromHub("Rankings/ui");
		Assert.Single(Fixture.Sent(TEOperationCode.RankAction, (int)TERankParamCode.Rank_AttackList));
		Assert.Null(TEWindowManager.isOpen(WindowModel.Chrysanthemum));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TappingAPlayerShowsHisCard()
	{
		Fixture.StartAndLogin();
		Fixture.OpenFromHub("Rankings/ui");
		// Tapping the player's own row requests nothing, while row 3 requests that player's card
		// by visitID, and the card shows no operate buttons.
		Fixture.Click(Root + "List/5/Icon");
		Assert.Empty(Fixture.Sent(TEOperationCode.VisitPlayerAction, (int)TEVisitParamCode.Visit_PlayerBasePData));
		Fixture.Click(Root + "List/3/Icon");
		Fixture.Wait(0.2f);
		Assert.Equal(10024, Fixture.Sent(TEOperationCode.VisitPlayerAction, (int)TEVisitParamCode.Visit_PlayerBasePData).Single().Parameters[(byte)TEVisitParamCode.visitID]);
		const string Card = "Desc_VisitInfoUI/Camera/Root/";
		Assert.Equal(("Jade", "6", "2100", "2", "无联盟"), (Fixture.Label(Card + "Name"), Fixture.Label(Card + "Level"), Fixture.Label(Card + "Power"), Fixture.Label(Card + "Vip"), Fixture.Label(Card + "Faction")));
		Assert.Null(Program.Find(Card + "Operate"));
		Assert.Empty(EngineLoop.Exceptions);
	}
}

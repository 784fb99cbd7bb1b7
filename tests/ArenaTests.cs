using System;
using System.Linq;
using EldaTix;
using ExitGames.Client.Photon;
using TEProtocol;
using UnityEngine;
using Xunit;

public class ArenaTests
{
	const string Arena = "Arena_ui/Camera/";
	/// <summary>
	/// Rank list rows are children named 0, 1, 2 in list order, so Rank + "0/..." is the top entry.
	/// </summary>
	const string Rank = Arena + "PanelMove/PanelRank/Move/Items/";

	//the player's arena record: stars, honour, today's wins (until the next midnight)
	static void LoginWithRace(int star, int honour, int todayWins, Action before = null)
	{
		// Index 8 of the "13" entry is the midnight at which today's wins end; 1735747200 is the
		// value TodaysWinsAndTakenRewardsEndAtMidnight expects ZeroTime to reach after its reset.
		Fixture.LoginWith(l => { l["13"][4] = star; l["13"][5] = honour; l["13"][8] = 1735747200; l["13"][9] = todayWins; }, before);
	}

	[Fact]
	public void ArenaShowsHonourRankTopListAndMedalAndClaimsTheWinReward()
	{
		// Five stars, 100 honour and one win today, which is enough for the first win reward that
		// the bottom panel offers below.
		LoginWithRace(5, 100, 1);
		Fixture.OpenFromHub("Arena/ui");
		// Opening the arena asks the server once for the reward table and once for the rank list;
		// the labels checked next come from those replies.
		Assert.Single(Fixture.Sent(TEOperationCode.MateBattleAction, (int)TEMateBattleParamCode.MateBattle_RewardList));
		Assert.Single(Fixture.Sent(TEOperationCode.MateBattleAction, (int)TEMateBattleParamCode.MateBattle_RankList));
		Assert.Equal("100", Fixture.Label(Arena + "PanelBottom/BtmRight/LabelHonor"));
		// The player's rank of 3 matches the selection mark on row index 2, not on row 1.
		Assert.Equal("3", Fixture.Label(Arena + "PanelBottom/BtmLeift/LabelRank"));
		Assert.Equal(("Carl", "钻石 4星", "Arena_sprite_1"), (Fixture.Label(Rank + "0/LabelName"), Fixture.Label(Rank + "0/LabelGrade"), Fixture.Sprite(Rank + "0/SpriteCrown")));
		Assert.Equal(("Alice", "白银V"), (Fixture.Label(Rank + "1/LabelName"), Fixture.Label(Rank + "1/LabelGrade")));
		Assert.True(Fixture.Shown(Rank + "2/SpriteSel"));
		Assert.False(Fixture.Shown(Rank + "1/SpriteSel"));
		// With the 5 stars set above, the medal shows sprite n4 and the star label reads 2.
		Assert.Equal(("Arena_sprite_qt_s", "Arena_sprite_n4", "2"), (Fixture.Sprite(Arena + "PanelFront/SpriteMedal"), Fixture.Sprite(Arena + "PanelFront/SpriteNum"), Fixture.Label(Arena + "PanelFront/LabelStar")));
		// RankRewardList holds the grade rewards by index; index 1 is silver V, worth 50.
		ArenaGradeData silver = BattleMateManger.getInstance().RankRewardList[1];
		Assert.Equal(("白银V", 50), (silver.Name, silver.Credits));
		Assert.True(Fixture.Shown(Arena + "PanelBack0/Bottom/SpriteFirst"));
		Assert.Equal("今日胜利1场可领取", Fixture.Label(Arena + "PanelBack0/Bottom/LabelFactor"));

		// Claiming sends BattleRewardTimes 1, the one-win tier. The answer adds 5 honour (100 to
		// 105), hides the first-reward mark and moves the offer to the next tier: 3 wins, paying
		// x10.
		Fixture.Click(Arena + "PanelBack0/Bottom/BtnFirst");
		Fixture.Wait(0.2f);
		Assert.Equal(1, Fixture.Sent(TEOperationCode.MateBattleAction, (int)TEMateBattleParamCode.MateBattle_GetWinReward).Single().Parameters[(byte)TEMateBattleParamCode.BattleRewardTimes]);
		Assert.Equal("105", Fixture.Label(Arena + "PanelBottom/BtmRight/LabelHonor"));
		Assert.Contains("领取成功", Fixture.FlyTexts());
		Assert.False(Fixture.Shown(Arena + "PanelBack0/Bottom/SpriteFirst"));
		Assert.Equal(("今日胜利3场可领取", "x10"), (Fixture.Label(Arena + "PanelBack0/Bottom/LabelFactor"), Fixture.Label(Arena + "PanelBack0/Bottom/LabelFirstReward")));

		// The medal opens the grade window.
		Fixture.Click(Arena + "PanelFront/SpriteMedal");
		Assert.NotNull(TEWindowManager.isOpen(WindowModel.Arena_Grade));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void WinRewardIsRefusedUntilTheWinsAreReached()
	{
		// The default login has no win today, so the claim is refused on the client: a fly text
		// appears and no request is sent.
		Fixture.StartAndLogin();
		Fixture.OpenFromHub("Arena/ui");
		Fixture.Click(Arena + "PanelBack0/Bottom/BtnFirst");
		Assert.Contains("胜场不足，还不能领取", Fixture.FlyTexts());
		Assert.Empty(Fixture.Sent(TEOperationCode.MateBattleAction, (int)TEMateBattleParamCode.MateBattle_GetWinReward));

		// Back closes both the arena and the FightEnter window it was opened from.
		Fixture.Click(Arena + "BtnBack");
		Fixture.Wait(0.1f);
		Assert.Null(TESceneMagBase.GetManager().FindUI("Arena_ui"));
		Assert.Null(TESceneMagBase.GetManager().FindUI("FightEnter_ui"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TodaysWinsAndTakenRewardsEndAtMidnight()
	{
		// Four wins and one taken reward; index 10 holds the taken rewards as text. Index 8 is set
		// so the day ends within the 3 seconds waited, after which both counts are 0 and ZeroTime
		// moves on to 1735747200.
		Fixture.LoginWith(l => { l["13"][8] = 1735689602; l["13"][9] = 4; l["13"][10] = "1"; });
		TEPlayerRaceP race = BattleMateManger.getInstance().playerRaceP;
		Assert.Equal((4, 1), (race.TodayWinTimes, race.TodayGetRewardsList.Count));
		Fixture.Wait(3);
		Assert.Equal((0, 0, 1735747200), (race.TodayWinTimes, race.TodayGetRewardsList.Count, race.ZeroTime));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void SeasonEndGrantsHonourInADialogAndResetsTheMedal()
	{
		// The rank list reply is kept so it can be changed after use. Key 0 carries the top list
		// as JSON, key 18 the season honour of 30 and key 24 the new season start.
		GameServerStandIn.Reply rankList = null;
		LoginWithRace(20, 100, 0, () => rankList = Fixture.Reply(TEOperationCode.MateBattleAction, (int)TEMateBattleParamCode.MateBattle_RankList, 1,
			(0, "{\"key\":[\"10001\"],\"value\":{\"10001\":[10001,\"Tester\",20]}}"), (18, 30), (24, 1735600000)));
		Fixture.Click("Main_UI/MainUI/Down/DownLeft/root/btnPve");
		Fixture.Click("FightEnter_ui/Camera/Wins/Arena/ui");
		// Later replies to the rank list now carry -1 at key 18; the 130 honour asserted below is
		// 100 plus 30 granted a single time.
		rankList.Params[18] = -1;
		Fixture.Wait(0.5f);
		Assert.Equal("赛季结束，获得荣誉30", Fixture.Label("DialogBox_ui/Camera/Root/Text"));
		Assert.Equal("130", Fixture.Label(Arena + "PanelBottom/BtmRight/LabelHonor"));
		// The season end also drops the 20 stars to 0 and takes the new start time from key 24.
		Assert.Equal((0, 1735600000), (BattleMateManger.getInstance().playerRaceP.Star, BattleMateManger.getInstance().playerRaceP.SeasontStartTime));
		Assert.False(Fixture.Shown(Arena + "PanelFront/GoupStar"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void MatchingShowsItsTimerAndCancelBringsThePanelBack()
	{
		Fixture.StartAndLogin();
		Fixture.OpenFromHub("Arena/ui");
		// Matching sends ToMate once, hides the match button and the front panel behind the
		// matching effect, and starts the counter on the cancel button.
		Fixture.Click(Arena + "BtnMatch");
		Fixture.Wait(3.1f);
		Assert.Single(Fixture.Sent(TEOperationCode.MateBattleAction, (int)TEMateBattleParamCode.MateBattle_ToMate));
		Assert.False(Fixture.Shown(Arena + "BtnMatch") || Fixture.Shown(Arena + "PanelFront"));
		Assert.True(Fixture.Shown("Arena_ui/effectCamera/effectAnchor/PanelEffect"));
		Assert.Equal("正在匹配 2秒", Fixture.Label(Arena + "PanelBack0/BtnCancel/LabelTime"));

		// Cancel sends MateBattle_Ended and brings back the match button and the front panel.
		Fixture.Click(Arena + "PanelBack0/BtnCancel");
		Fixture.Wait(0.2f);
		Assert.Single(Fixture.Sent(TEOperationCode.MateBattleAction, (int)TEMateBattleParamCode.MateBattle_Ended));
		Assert.True(Fixture.Shown(Arena + "BtnMatch") && Fixture.Shown(Arena + "PanelFront"));
		Assert.False(Fixture.Shown(Arena + "PanelBack0/BtnCancel"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void AnEmptyTeamIsSetInTheTeamWindowBeforeMatching()
	{
		// Setting key 10 of both "4" entries to "0_0" leaves no team. Match then opens the team
		// editor instead of sending ToMate; the editor's fight button sends it and ends form
		// editing.
		Fixture.LoginWith(l => { l["4"][0][10] = "0_0"; l["4"][1][10] = "0_0"; });
		Fixture.OpenFromHub("Arena/ui");
		Fixture.Click(Arena + "BtnMatch");
		Assert.Empty(Fixture.Sent(TEOperationCode.MateBattleAction, (int)TEMateBattleParamCode.MateBattle_ToMate));
		Fixture.Click("EditUI_EditHero/Camera/BtnFight");
		Fixture.Wait(0.2f);
		Assert.Single(Fixture.Sent(TEOperationCode.MateBattleAction, (int)TEMateBattleParamCode.MateBattle_ToMate));
		Assert.True(Fixture.Shown(Arena + "PanelBack0/BtnCancel"));
		Assert.False(FightTeamManager.GetManager().IsFormEdit);
		Assert.Empty(EngineLoop.Exceptions);
	}

	//matching, then the server's match found: the room is joined and the arena fight starts
	static void MatchAndFight()
	{
		Fixture.OpenFromHub("Arena/ui");
		Fixture.Click(Arena + "BtnMatch");
		Fixture.Wait(0.5f);
		// Key 14 of the notice is the opponent's ID, 10002; the join request carries it back as
		// BattleFriendID.
		Fixture.PushAction(TEEventCode.MateBattleAction, (int)TEOperationCode.BattleMateSystemNotification, (14, 10002));
		// Frames pass until the scene manager reaches the fight state.
		Fixture.RunUntil(() => TESceneMagBase.GetManager().state == TESceneMagBase.SceneState.Fight);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void AFoundMatchJoinsTheRoomAndStartsTheArenaFight()
	{
		Fixture.StartAndLogin();
		MatchAndFight();
		Assert.Equal(10002, Fixture.Sent(TEOperationCode.MateBattleAction, (int)TEMateBattleParamCode.MateBattle_JoinRoom).Single().Parameters[(byte)TEMateBattleParamCode.BattleFriendID]);
		Assert.Equal(-5, TESceneMagBase.GetManager().GetFubenID());
		Assert.Equal((int)RACE_MATE_TYPE.BOTH, BattleMateManger.getInstance().roomInfo.IsRaceType);
		Assert.Contains("Alice", TESceneMagBase.GetManager().GetRecordVisitData());
		Fixture.RunUntil(() => Fixture.Shown("FightVS_ui"));
		Assert.Equal(("Alice", "Lv6"), (Fixture.Label("FightVS_ui/Camera/Root/Right/Name"), Fixture.Label("FightVS_ui/Camera/Root/Right/Level")));
		Assert.Null(TESceneMagBase.GetManager().FindUI("Arena_ui"));
		Assert.Null(TESceneMagBase.GetManager().FindUI("FightEnter_ui"));
	}

	[Fact]
	public void AMatchingTimeoutBringsThePanelBack()
	{
		Fixture.StartAndLogin();
		Fixture.OpenFromHub("Arena/ui");
		Fixture.Click(Arena + "BtnMatch");
		Fixture.Wait(0.5f);
		// -1 at key 14, in place of an opponent's ID, is a failed match: the panel comes back, no
		// room is joined and the scene stays in the city.
		Fixture.PushAction(TEEventCode.MateBattleAction, (int)TEOperationCode.BattleMateSystemNotification, (14, -1));
		Fixture.Wait(0.5f);
		Assert.True(Fixture.Shown(Arena + "BtnMatch"));
		Assert.False(Fixture.Shown(Arena + "PanelBack0/BtnCancel"));
		Assert.Empty(Fixture.Sent(TEOperationCode.MateBattleAction, (int)TEMateBattleParamCode.MateBattle_JoinRoom));
		Assert.Equal(TESceneMagBase.SceneState.MyCity, TESceneMagBase.GetManager().state);
		Assert.Empty(EngineLoop.Exceptions);
	}

	static void ConfirmExchange(string item)
	{
		// Opens the exchange panel, presses the item's exchange button, and confirms in the item
		// window, whose button must read the exchange label.
		Fixture.Click(Arena + "PanelBottom/BtnExchange");
		Fixture.Click(Arena + "PanelMove2/PanelExchange/Move/Items/" + item + "/BtnSpriteExchange");
		Fixture.Wait(0.3f);
		Assert.Equal("兑换", Fixture.Label("DescInfo_DescInfoUI/Camera/BuyMenu/Label"));
		Fixture.Click("DescInfo_DescInfoUI/Camera/BuyMenu");
		Fixture.Wait(0.2f);
	}

	[Fact]
	public void ExchangeSpendsHonourForTheItem()
	{
		LoginWithRace(0, 100, 0);
		Fixture.OpenFromHub("Arena/ui");
		// Item 2001 shows its price of 50; item 103 shows the grade it needs instead of a price.
		Assert.Equal("x50", Fixture.Label(Arena + "PanelMove2/PanelExchange/Move/Items/2001/LabelMoney"));
		Assert.Equal("青铜II可兑换", Fixture.Label(Arena + "PanelMove2/PanelExchange/Move/Items/103/LabelMoney"));
		// With 100 honour, exchanging item 2001 sends ExchangeID 201, costs 50 honour (100 to 50)
		// and puts goods 90 in bag kind 1.
		ConfirmExchange("2001");
		Assert.Equal(201, Fixture.Sent(TEOperationCode.MateBattleAction, (int)TEMateBattleParamCode.MateBattle_Exchange).Single().Parameters[(byte)TEMateBattleParamCode.ExchangeID]);
		Assert.Equal("50", Fixture.Label(Arena + "PanelBottom/BtmRight/LabelHonor"));
		Assert.Contains(BagInfo.Manage().GetKindAllGoods(1), g => g.GMID == 90);
		Assert.Contains("兑换成功", Fixture.FlyTexts());
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ExchangeWithoutEnoughHonourSendsNothing()
	{
		// The default login has too little honour for the 50 needed, so the confirmation ends in a
		// refusal and sends no request.
		Fixture.StartAndLogin();
		Fixture.OpenFromHub("Arena/ui");
		ConfirmExchange("2001");
		Assert.Contains("荣誉不足", Fixture.FlyTexts());
		Assert.Empty(Fixture.Sent(TEOperationCode.MateBattleAction, (int)TEMateBattleParamCode.MateBattle_Exchange));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ArenaFightEndShowsStarsGradeAndTitleInTheSettlement()
	{
		Fixture.StartAndLogin();
		MatchAndFight();
		// Waits for the first of 30 turns before switching to auto, then allows a longer limit of
		// 300 for the settlement window.
		Fixture.RunUntil(() => Fixture.Label("FightUI_ui/Camera/Panel/Turn") == "1/30");
		Fixture.Click("FightUI_ui/Camera/Panel/TopRight/btnAuto");
		Fixture.RunUntil(() => TEWindowManager.isOpen(WindowModel.Arena_Settlement) != null, 300);
		// The client reports the result as BattleMessage "0"; the settlement then shows a win with
		// the grade, 1 star and 60 honour, and the room is left.
		var end = Fixture.Sent(TEOperationCode.MateBattleAction, (int)TEMateBattleParamCode.MateBattle_FightEnd).Single();
		Assert.Equal("0", end.Parameters[(byte)TEMateBattleParamCode.BattleMessage]);
		Assert.True(Fixture.Shown("Arena_UISettlement/Camera/Root/Win"));
		Assert.False(Fixture.Shown("Arena_UISettlement/Camera/Root/Lose"));
		Assert.Equal(("青铜IV", "1", "60"), (Fixture.Label("Arena_UISettlement/Camera/Root/Grade"), Fixture.Label("Arena_UISettlement/Camera/Root/Star"), Fixture.Label("Arena_UISettlement/Camera/Root/Honor")));
		Assert.Equal("青铜斗士", JalralinAccount.Manager().MyInfo.FightTitle);
		Assert.False(BattleMateManger.getInstance().roomInfo.InRoom);

		// Closing the settlement goes through the loading window back to the city, with the main
		// UI and the city scene active again.
		Fixture.Click("Arena_UISettlement/Camera/Root/BtnClose");
		Fixture.RunUntil(() => TEWindowManager.isOpen(WindowModel.Loding_UI) == null);
		Assert.Equal(TESceneMagBase.SceneState.MyCity, TESceneMagBase.GetManager().state);
		Assert.True(TESceneMagBase.GetManager().FindUI("Main_UI").gameObject.activeSelf);
		Assert.True(TESceneMagBase.GetManager().GetScene().gameObject.activeSelf);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void DuelInvitationShowsTheBadgeAndItsEndTheDuelResult()
	{
		// The FightEnd reply is set up before login; its message "-1" later decides the result
		// screen, which shows a draw.
		Fixture.StartAndLogin(() => Fixture.Reply(TEOperationCode.MateBattleAction, (int)TEMateBattleParamCode.MateBattle_FightEnd, 1,
			(0, "-1"), (15, 1), (16, 1), (17, 0), (18, 0)));
		// The invitation notice carries the sender's ID at key 14, and at key 0 a JSON array whose
		// name and 17 fill the badge.
		Fixture.PushAction(TEEventCode.MateBattleAction, (int)TEOperationCode.BattleMateNotification, (14, 10002), (0, "[\"Alice\",17,2]"));
		Assert.Equal(("Alice", "17"), (Fixture.Label("Main_UI/MainUI/BattleMate/View/Name"), Fixture.Label("Main_UI/MainUI/BattleMate/View/Star")));
		Assert.Contains("收到切磋邀请", Fixture.FlyTexts());

		// The fight end is sent straight from the manager, with no fight, to get the preset reply;
		// the badge is hidden afterwards.
		BattleMateManger.getInstance().sendBattleMateFightEndMessage("0", "");
		Fixture.Wait(0.2f);
		Assert.True(Fixture.Shown("FightPVPEnd_ui/Camera/Root/Draw"));
		Assert.False(Fixture.Shown("FightPVPEnd_ui/Camera/Root/Win") || Fixture.Shown("FightPVPEnd_ui/Camera/Root/Reward"));
		Assert.False(Fixture.Shown("Main_UI/MainUI/BattleMate/View"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void RoomStatusAfterAReloginRestoresTheRoom()
	{
		// The status reply's BattleMate entry lists room members at key "0" and 2 at key "17"; the
		// client rebuilds the room from it.
		Fixture.StartAndLogin(() => Fixture.Reply(TEOperationCode.GuideAction, (int)TEGuideParamCode.Guide_RecordGameStatue, 1,
			(0, "{\"BattleMate\":{\"0\":\"[[10002,1,0],[10001,1,1]]\",\"17\":2},\"TeamBattle\":[]}")));
		// Sends GuideAction with "2" at key 0 and an empty key 19; the reply above then puts the
		// player in a room and shows the badge.
		BattleMateManger.getInstance().sendBattleMateRoomStatueAPI("2");
		Fixture.Wait(0.2f);
		var sent = GameServerStandIn.Requests.Last();
		Assert.Equal(((byte)TEOperationCode.GuideAction, "2", ""), (sent.Code, sent.Parameters[0], sent.Parameters[19]));
		Assert.True(BattleMateManger.getInstance().roomInfo.InRoom);
		Assert.Equal((int)RACE_MATE_TYPE.BOTH, BattleMateManger.getInstance().roomInfo.IsRaceType);
		Assert.True(Fixture.Shown("Main_UI/MainUI/BattleMate/View"));
		Assert.Empty(EngineLoop.Exceptions);
	}
}

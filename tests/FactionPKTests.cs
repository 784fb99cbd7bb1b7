/*
 * drives the guild altar war window, FactionPK_ui, and the fights it starts. LoginWithAltar writes
 * the altar's row into the login data before opening the window, Push and PushRound inject server
 * events as player 10002, and Rounds reads back the round messages the client sent, oldest first.
 * StartAltarFight chains a match, the fight load and the ready event, leaving the player at turn 2
 * with the move, and the fight tests build on it. Now is the current time in seconds against which
 * the altar times are set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using EldaTix;
using ExitGames.Client.Photon;
using TEProtocol;
using UnityEngine;
using Xunit;

public class FactionPKTests
{
	const string Root = "FactionPK_ui/Camera/Root/";
	const int Now = 1735689600;

	//the altar war at login: the holding guild, its time span, the end of the round and the reward times taken
	static void LoginWithAltar(int holder, string name, int start, int end, int roundEnd, string taken = "0,0,0")
	{
		// the row is element 1 of login field 16; taken holds three comma-separated reward times,
		// all 0 by default, and the recruit test reads back index 2
		Fixture.LoginWith(l => l["16"][1] = new JsonArray(holder, name, start, end, roundEnd, 1, taken));
		Fixture.OpenFromHub("FactionPK/ui");
	}

	//the server's word on the matching; a found opponent comes with his data (as the arena's room reply brings it)
	static void Push(TEUnionBattleParamCode command)
	{
		var values = new List<(byte, object)> { (14, 10002) };
		if (command == TEUnionBattleParamCode.UnionBattle_ToMate)
		{
			// the opponent's data comes from the canned replies file, taken from the first reply
			// with op 18 whose when entry has 12 equal to 28; the int? cast lets replies without a
			// when entry count as not matching, and First throws if none matches
			JsonArray replies = JsonNode.Parse(File.ReadAllText(Fixture.HostReplies))["replies"].AsArray();
			values.Add((0, (string)replies.First(r => (int)r["op"] == 18 && (int?)r["when"]?["12"] == 28)["params"]["0"]));
		}
		// every push names player 10002 as parameter 14
		Fixture.PushAction(TEEventCode.UnionBattleAction, (int)command, values.ToArray());
	}

	[Fact]
	public void AltarShowsItsHolderItsTimeAndTheGuildsEnergy()
	{
		// the altar is held by another guild, taken an hour ago and held for two more hours
		LoginWithAltar(777, "苍狼", Now - 3600, Now + 7200, Now + 7200);
		Assert.StartsWith("祭坛被【苍狼】占领\nTime: ", Fixture.Label(Root + "Occupy/Label"));
		Assert.Equal("祭坛已被【苍狼】占领", Fixture.Label(Root + "Tips"));
		Assert.Equal("0/100", Fixture.Label(Root + "Energy"));
		// a guild other than the holder gets the challenge button
		Assert.Equal("开始挑战", Fixture.Label(Root + "BtnPK/Label"));

		Fixture.Click(Root + "BtnRule");
		Assert.Equal("击败其他联盟的挑战者为联盟积攒能量，能量满后占领祭坛，招募美杜莎祭坛英雄", Fixture.Label("FactionPK_ui/Camera/Second/root/HeroDescribe/Label"));
		Fixture.Click("FactionPK_ui/Camera/Second/BtnClose");
		Assert.Null(Program.Find("FactionPK_ui/Camera/Second"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void BeforeTheWarTheTimerCountsDownToItsStart()
	{
		// the altar opens in 125 seconds, and with no holder the occupation panel is absent
		LoginWithAltar(0, "", Now + 125, Now + 3600, Now + 86400);
		Assert.Null(Program.Find(Root + "Occupy"));
		string first = Fixture.Label(Root + "Tips");
		Assert.StartsWith("距离祭坛开放还有", first);
		// two seconds on, the countdown text has changed
		Fixture.Wait(2);
		Assert.NotEqual(first, Fixture.Label(Root + "Tips"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void AtTheWarsEndTheTimerTurnsToTheNextStart()
	{
		// the war ends three seconds after Now
		LoginWithAltar(0, "", Now - 600, Now + 3, Now + 86400);
		Assert.StartsWith("祭坛开放中，剩余", Fixture.Label(Root + "Tips"));
		// six seconds on the war is over, and the label counts to the next opening, just under a
		// day away
		Fixture.Wait(6);
		Assert.StartsWith("距离祭坛开放还有23小时59分", Fixture.Label(Root + "Tips"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void MatchingCountsDownAndASecondPressCancelsIt()
	{
		LoginWithAltar(0, "", Now - 600, Now + 3000, Now + 86400);
		Assert.StartsWith("祭坛开放中，剩余", Fixture.Label(Root + "Tips"));
		Fixture.Click(Root + "BtnPK");
		// 2.2 seconds after the press, one matching request has gone out
		Fixture.Wait(2.2f);
		Assert.Single(Fixture.Sent(TEOperationCode.UnionBattleAction, (int)TEUnionBattleParamCode.UnionBattle_ToMate));
		Assert.Equal("取消匹配", Fixture.Label(Root + "BtnPK/Label"));
		Assert.Equal("正在匹配对手 29", Fixture.Label(Root + "Tips"));
		Animator ball = Program.Find("FactionPK_ui/Camera/HeroIcon/scene/ball").GetComponent<Animator>();
		// the ball's animator shows matching started
		Assert.True(ball.GetBool("startM"));

		// a second press cancels the matching
		Fixture.Click(Root + "BtnPK");
		Fixture.Wait(0.2f);
		// the cancel sends Ended, restores the label and stops the ball
		Assert.Single(Fixture.Sent(TEOperationCode.UnionBattleAction, (int)TEUnionBattleParamCode.UnionBattle_Ended));
		Assert.Equal("开始挑战", Fixture.Label(Root + "BtnPK/Label"));
		Assert.False(ball.GetBool("startM"));
		// no new match request is sent
		Assert.Single(Fixture.Sent(TEOperationCode.UnionBattleAction, (int)TEUnionBattleParamCode.UnionBattle_ToMate));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void NoOpponentInTimeAddsAnEnergyOrb()
	{
		LoginWithAltar(0, "", Now - 600, Now + 3000, Now + 86400);
		Fixture.Click(Root + "BtnPK");
		Fixture.Wait(1);
		// the server reports that no opponent was found
		Push(TEUnionBattleParamCode.UnionBattle_FailEnded);
		Fixture.Wait(0.1f);
		// energy goes from 0 to 1 out of 100
		Assert.Contains("没有匹配到对手，联盟能量+1", Fixture.FlyTexts());
		Assert.Equal("1/100", Fixture.Label(Root + "Energy"));
		Assert.Equal("开始挑战", Fixture.Label(Root + "BtnPK/Label"));
		// 2.5 seconds let the orb for the first energy point appear under nl_0
		Fixture.Wait(2.5f);
		Assert.NotNull(Program.Find("FactionPK_ui/Camera/HeroIcon/scene/jt/nl_0/FSpar_0"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	const string Hud = "FightUI_ui/Camera/Panel/";

	//a found opponent, his fight loaded, then the server's word that both are ready and the player moves first
	static void StartAltarFight()
	{
		LoginWithAltar(0, "", Now - 600, Now + 3000, Now + 86400);
		Fixture.Click(Root + "BtnPK");
		Fixture.Wait(1);
		Push(TEUnionBattleParamCode.UnionBattle_ToMate);
		// RunUntil waits for the fight HUD to open at turn 1/30
		Fixture.RunUntil(() => Fixture.Label(Hud + "Turn") == "1/30");
		// the client reports ready with Param1 set to 0
		Assert.Equal("0", Fixture.Sent(TEOperationCode.UnionBattleAction, (int)TEUnionBattleParamCode.UnionBattle_InWait).Single().Parameters[(byte)TEUnionBattleParamCode.Param1]);
		//the altar fight's HUD opens with the fight (as a PvE fight's); the ready event then starts the first side's turn
		Fixture.PushAction(TEEventCode.UnionBattleAction, (int)TEUnionBattleParamCode.UnionBattle_Fight, (14, 10002), (0, ""), (15, 1234), (16, 1));
		Fixture.RunUntil(() => Fixture.Label(Hud + "Turn") == "2/30");
		// turn 2 is the player's
		Assert.Equal("我方回合", Fixture.Label(Hud + "OpState"));
	}

	static string[] Rounds()
	{
		// Param1 of every round message sent, oldest first
		return Fixture.Sent(TEOperationCode.UnionBattleAction, (int)TEUnionBattleParamCode.UnionBattle_FightRound).Select(r => (string)r.Parameters[(byte)TEUnionBattleParamCode.Param1]).ToArray();
	}

	static void PushRound(string message)
	{
		// sent as player 10002, the opponent
		Fixture.PushAction(TEEventCode.UnionBattleAction, (int)TEUnionBattleParamCode.UnionBattle_FightRound, (14, 10002), (0, message));
	}

	[Fact]
	public void AFoundOpponentsAltarFightSendsMyTurnsAndReplaysHisMirrored()
	{
		StartAltarFight();
		// the altar fight runs as fuben -11 inside the room, with the altar window closed and the
		// opponent Alice in the visit data
		Assert.Equal(-11, TESceneMagBase.GetManager().GetFubenID());
		Assert.True(FactionPKService.GetManager().roomInfo.InRoom);
		Assert.Null(TESceneMagBase.GetManager().FindUI("FactionPK_ui"));
		Assert.Contains("Alice", TESceneMagBase.GetManager().GetRecordVisitData());
		int knight = Fixture.Unit("Fight/Left/h1")._gmId;
		Fixture.Click("Fight/Left/h1");
		// the knight moves to tile 20, then the turn is ended by hand
		Fixture.Click("Fight/Map/20");
		Fixture.Wait(2);
		Fixture.Click(Hud + "BtnNextTurn");
		Fixture.RunUntil(() => Fixture.Label(Hud + "Turn") == "3/30");
		// the player's turn went out as four messages: orderDamage, the knight's move carrying his
		// GMID, 1_2 ending turn 2, and orderDamage again
		Assert.Equal(new[] { "orderDamage", "2_2_" + knight + "_1_2_2_2", "1_2", "orderDamage" }, Rounds());
		Assert.Equal("敌方回合", Fixture.Label(Hud + "OpState"));

		JalralinBtLogicCharactor rival = Fixture.Unit("Fight/Right/h2");
		// the rival starts on tile 25
		Assert.Same(Program.Find("Fight/Map/25").GetComponent<JalralinTileNode>(), rival.naviUnit.node);
		// his move is pushed with the same trailing fields as the knight's, then 1_3 ends his turn
		// 3
		PushRound("2_3_" + rival._gmId + "_1_2_2_2");
		PushRound("1_3");
		Fixture.RunUntil(() => Fixture.Label(Hud + "Turn") == "4/30");
		// he lands on 24, not where the same fields took the knight, so his moves are replayed
		// mirrored
		Assert.Same(Program.Find("Fight/Map/24").GetComponent<JalralinTileNode>(), rival.naviUnit.node);
		Assert.Equal("我方回合", Fixture.Label(Hud + "OpState"));
		// one more message has gone out since, at the start of turn 4
		Assert.Equal(5, Rounds().Length);
		Assert.Empty(Fixture.FlyTexts());
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void AWonAltarFightReportsItsDamageAddsEnergyAndShowsTheReward()
	{
		StartAltarFight();
		// auto play makes the player's turns, and the loop below plays the rival by ending each of
		// his turns
		Fixture.Click(Hud + "TopRight/btnAuto");
		Func<string> result = () => Fixture.Label("FightUI_ui/Camera/Result/Title");
		// while no result shows, each enemy turn is ended by pushing 1_ and the current turn
		// number, then the game runs until the turn counter moves or the result appears, with 60
		// as RunUntil's second argument
		while (result() == null)
		{
			string turn = Fixture.Label(Hud + "Turn");
			if (Fixture.Label(Hud + "OpState") == "敌方回合")
			{
				PushRound("1_" + turn.Split('/')[0]);
			}
			Fixture.RunUntil(() => Fixture.Label(Hud + "Turn") != turn || result() != null, 60);
		}
		var end = Fixture.Sent(TEOperationCode.UnionBattleAction, (int)TEUnionBattleParamCode.UnionBattle_FightEnd).Single();
		// the fight end reports 0 and 3, and its Param3 repeats Param2 of the last round message
		// sent
		Assert.Equal(("0", 3), (end.Parameters[(byte)TEUnionBattleParamCode.Param1], end.Parameters[(byte)TEUnionBattleParamCode.Param2]));
		Assert.Equal(Fixture.Sent(TEOperationCode.UnionBattleAction, (int)TEUnionBattleParamCode.UnionBattle_FightRound).Last().Parameters[(byte)TEUnionBattleParamCode.Param2], end.Parameters[(byte)TEUnionBattleParamCode.Param3]);
		// the guild's energy stands at 3 after the win
		Assert.Equal(3, FactionData.Manager().GetMyFactionInfo.EnergyCount);
		Assert.Equal(("战斗胜利", "魔晶 X100"), (result(), Fixture.Label("FightUI_ui/Camera/Result/Reward")));
		// the 100 mj reward, 20000 to 20100
		Assert.Equal(20100, JalralinAccount.Manager().mj);

		Fixture.Click("FightUI_ui/Camera/Result");
		// tapping the result returns to the city once the loading window is gone
		Fixture.RunUntil(() => TEWindowManager.isOpen(WindowModel.Loding_UI) == null && TESceneMagBase.GetManager().state == TESceneMagBase.SceneState.MyCity);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheHoldingGuildRecruitsTheAltarHeroOnce()
	{
		// holder 501 is the player's own guild, so the button recruits instead of challenging
		LoginWithAltar(501, "晨星", Now - 3600, Now + 7200, Now + 7200);
		Assert.Equal("招募美杜莎祭坛英雄", Fixture.Label(Root + "BtnPK/Label"));
		Fixture.Click(Root + "BtnPK");
		Fixture.Wait(0.2f);
		// reward 2 is the hero
		Assert.Equal(2, Fixture.Sent(TEOperationCode.UnionBattleAction, (int)TEUnionBattleParamCode.UnionBattle_GetBattleReward).Single().Parameters[(byte)TEUnionBattleParamCode.Param1]);
		Assert.Equal("已招募", Fixture.Label(Root + "BtnPK/Label"));
		// the time it was taken is stored as Now in slot 2 of the reward times
		Assert.Equal(Now.ToString(), FactionPKData.GetManager().unionRewardGetStatue[2]);

		// a second press is refused on the client, and no request is sent
		Fixture.Click(Root + "BtnPK");
		Assert.Contains("本轮的祭坛英雄已经招募过了", Fixture.FlyTexts());
		Assert.Single(Fixture.Sent(TEOperationCode.UnionBattleAction, (int)TEUnionBattleParamCode.UnionBattle_GetBattleReward));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void RewardRecordsListTheRanksAndPayMyReward()
	{
		LoginWithAltar(777, "苍狼", Now - 3600, Now + 7200, Now + 7200);
		Fixture.Click(Root + "BtnReward");
		Fixture.Wait(0.2f);
		const string Board = "FactionPK_FUI/Camera/";
		// the board opens on list 0
		Assert.Equal(0, Fixture.Sent(TEOperationCode.UnionBattleAction, (int)TEUnionBattleParamCode.UnionBattle_RankList).Single().Parameters[(byte)TEUnionBattleParamCode.Param1]);
		Assert.Equal("Alice", Fixture.Label(Board + "PanelMove/items/0/LabelName"));
		Assert.Equal("积分: 900", Fixture.Label(Board + "PanelMove/items/0/LabelDesc"));
		Assert.Equal("X2", Fixture.Label(Board + "PanelMove/items/1/List/0/Num"));
		Assert.Equal("我的排名: 2", Fixture.Label(Board + "PublicBG/Label"));
		// the player's own reward is offered
		Assert.NotNull(Program.Find(Board + "PanelMove/GetReward/List/0"));

		// collecting sends reward 0, adds goods with GMID 92 to bag kind 1 and removes the offer
		Fixture.Click(Board + "PanelMove/GetReward/BtnGet");
		Fixture.Wait(0.2f);
		Assert.Equal(0, Fixture.Sent(TEOperationCode.UnionBattleAction, (int)TEUnionBattleParamCode.UnionBattle_GetBattleReward).Single().Parameters[(byte)TEUnionBattleParamCode.Param1]);
		Assert.Contains(BagInfo.Manage().GetKindAllGoods(1), g => g.GMID == 92);
		Assert.Null(Program.Find(Board + "PanelMove/GetReward"));

		// tab 1 asks for list 1 and shows its own ranks
		Fixture.Click(Board + "Buttons/1");
		Fixture.Wait(0.2f);
		Assert.Equal(1, Fixture.Sent(TEOperationCode.UnionBattleAction, (int)TEUnionBattleParamCode.UnionBattle_RankList).Last().Parameters[(byte)TEUnionBattleParamCode.Param1]);
		Assert.Equal(("Carl", "积分: 1200"), (Fixture.Label(Board + "PanelMove/items/0/LabelName"), Fixture.Label(Board + "PanelMove/items/0/LabelDesc")));
		Assert.Equal("我的排名: 3", Fixture.Label(Board + "PublicBG/Label"));

		// tab 2 shows the altar's buffs instead, without a rank line
		Fixture.Click(Board + "Buttons/2");
		Assert.Null(Program.Find(Board + "PublicBG/Label"));
		Assert.Equal("美杜莎祭坛已被【苍狼】联盟占领", Fixture.Label(Board + "PanelMove/Rward/info/desc"));
		Assert.Equal("攻击 +10%", Fixture.Label(Board + "PanelMove/Rward/info/Label_up"));
		Assert.Equal("攻击 +5%  防御 +8%", Fixture.Label(Board + "PanelMove/Rward/info/Label_mid"));
		Assert.Equal("产量加成 1% 2% 3% 4% 5%", Fixture.Label(Board + "PanelMove/Rward/info/Label_down"));
		Assert.Equal("Alice", Fixture.Label(Board + "PanelMove/Rward/info/name"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void RewardRecordsNeedAHeldAltar()
	{
		// no guild holds the altar
		LoginWithAltar(0, "", Now - 600, Now + 3000, Now + 86400);
		Fixture.Click(Root + "BtnReward");
		Assert.Contains("祭坛还没有被占领", Fixture.FlyTexts());
		Assert.Null(TESceneMagBase.GetManager().FindUI("FactionPK_FUI"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	//the window's Start reads the guild's energy, which a player without a guild has not: that error is the client's own
	[Fact]
	public void WithoutAGuildTheFightButtonOnlySaysSo()
	{
		// login field 2 at index 12 is set to 0 and field 16's first element is emptied, so the
		// player is in no guild
		Fixture.LoginWith(l => { l["2"][12] = 0; l["16"][0] = new JsonArray(); });
		Fixture.OpenFromHub("FactionPK/ui");
		Fixture.Click(Root + "BtnPK");
		Assert.Contains("你还没有加入联盟", Fixture.FlyTexts());
		// the refusal happens on the client, and no union battle request reaches the server
		Assert.DoesNotContain(GameServerStandIn.Requests, r => r.Code == (byte)TEOperationCode.UnionBattleAction);
		// Assert.All also passes when nothing was recorded; what it rules out is an error from
		// anywhere else
		Assert.All(EngineLoop.Exceptions, e => Assert.Contains("FactionPK.SetEnergyNumber", e.StackTrace));
	}
}

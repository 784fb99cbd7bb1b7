/*
 * End-to-end battle tests that log in through Fixture, drive the game by scene path (clicks,
 * commands, waits) and check both HUD labels and the requests recorded as sent to the server.
 * Fights start from the stage map, the limited-events hub, a duel room or a revenge load, and
 * static helpers build them up. Server replies are queued inside the StartAndLogin or LoginWith
 * setup, before the client asks for them; pushes are sent once the client is waiting. Every test
 * ends by asserting that EngineLoop recorded no exceptions.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using EldaTix;
using ExitGames.Client.Photon;
using TEProtocol;
using UnityEngine;
using Xunit;

public class BattleTests
{
	/// <summary>
	/// scene path prefix of the fight HUD; every label, button and bar of the battle screen is
	/// addressed under it.
	/// </summary>
	const string Hud = "FightUI_ui/Camera/";

	//the first stage from the stage map, as the player starts it, until the first turn is up
	static void StartStageFight()
	{
		Fixture.OpenStage(0);
		Fixture.Click("CheckpointUI_CheckpointUI/3dCamera/parent/SecondLayer/right_content/dot/frame/BtnGo");
		// the turn label reading 1/30 marks the fight as loaded and the first player turn as
		// begun; later helpers count turns from it.
		Fixture.RunUntil(() => Fixture.Label(Hud + "Panel/Turn") == "1/30");
	}

	[Fact]
	public void StageFightRunsToItsResultAndBackToTheCity()
	{
		Fixture.StartAndLogin();
		StartStageFight();
		// before auto is pressed: it is the player's turn, enemy m31 stands on the right, auto's
		// tick sprite is hidden and the quick chats, which duels show, are hidden.
		Assert.Equal("我方回合", Fixture.Label(Hud + "Panel/OpState"));
		Assert.Contains("m31", Fixture.Show("Fight/Right"));
		Assert.False(Fixture.Shown(Hud + "Panel/TopRight/btnAuto/Sprite"));
		Assert.False(Fixture.Shown(Hud + "Panel/Chats"));

		// auto play runs the fight without input; its tick sprite turns on at once, then the game
		// runs until the result window has a title.
		Fixture.Click(Hud + "Panel/TopRight/btnAuto");
		Assert.True(Fixture.Shown(Hud + "Panel/TopRight/btnAuto/Sprite"));
		Fixture.RunUntil(() => Fixture.Label(Hud + "Result/Title") != null, 300);
		// Single fails on zero or on several requests, so the fight must send exactly one
		// finish-battle request.
		var finish = Fixture.Sent(TEOperationCode.VisitPlayerAction, (int)TEVisitParamCode.Visit_FinishBattle).Single();
		Assert.Equal(1001, finish.Parameters[(byte)TEVisitParamCode.visitID]);
		Assert.Equal(true, finish.Parameters[(byte)TEVisitParamCode.Stars + 1]);
		Assert.Equal("战斗胜利", Fixture.Label(Hud + "Result/Title"));
		Assert.Equal("★★★", Fixture.Label(Hud + "Result/Star"));
		// crystal (mj) starts at 20000 after login, as the city tests' costs show, so the win paid
		// 200; GetGuanInfo(1, 0) now holds the three stars.
		Assert.Equal(20200, JalralinAccount.Manager().mj);
		Assert.Equal(3, FightManger.getInstance().GetGuanInfo(1, 0).Stars);

		// tapping the result leaves the fight; the run ends only when the loading window is gone
		// and the scene state is MyCity, after which the fight's UI singleton and its Fight node
		// are gone and the city HUD shows the player's name.
		Fixture.Click(Hud + "Result");
		Fixture.RunUntil(() => TEWindowManager.isOpen(WindowModel.Loding_UI) == null && TESceneMagBase.GetManager().state == TESceneMagBase.SceneState.MyCity);
		Assert.Null(UIBattle.shared);
		Assert.Equal("Tester", Fixture.Label("Main_UI/MainUI/Top/Name"));
		Assert.Null(TESceneMagBase.GetManager().transform.Find("Fight"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ATreasureBoxFightReportsTheBoxesDropsAtItsEnd()
	{
		Fixture.StartAndLogin();
		Fixture.OpenFromHub("Limited/ui");
		Fixture.Click("Limited_ui/Camera/Move/Items/0/BtnGo");
		Fixture.RunUntil(() => Fixture.Label(Hud + "Panel/Turn") == "1/30");
		// the treasure boxes are the enemy side (units[1]); their count sets the drop range
		// checked below.
		int boxes = JalralinBattleCtrl.shared.units[1].Count;
		Assert.All(JalralinBattleCtrl.shared.units[1], u => Assert.Equal("m8101", u.name));

		Fixture.Click(Hud + "Panel/TopRight/btnAuto");
		Fixture.RunUntil(() => Fixture.Label(Hud + "Result/Title") != null, 300);
		var finish = Fixture.Sent(TEOperationCode.VisitPlayerAction, (int)TEVisitParamCode.Visit_FinishBattle).Single();
		Assert.Equal((-8, true), (finish.Parameters[(byte)TEVisitParamCode.visitID], finish.Parameters[(byte)TEVisitParamCode.Stars + 1]));
		// the drop is text split on '_': the first field must be 1 and the second an amount of 100
		// to 500 per box, e.g. 3 boxes allow 300 to 1500.
		string[] drop = ((string)finish.Parameters[(byte)TEVisitParamCode.Stars + 4]).Split('_');
		Assert.Equal("1", drop[0]);
		Assert.InRange(int.Parse(drop[1]), boxes * 100, boxes * 500);
		Assert.Equal("战斗胜利", Fixture.Label(Hud + "Result/Title"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	/// <summary>
	/// fill fraction (0 to 1) of the UISprite at the path; the magic, energy and life bars are read
	/// this way.
	/// </summary>
	static float Fill(string path)
	{
		return Program.Find(path).GetComponent<UISprite>().fillAmount;
	}

	//ends the player's turns (the enemy's turns between) until done holds
	static void EndTurnsUntil(System.Func<bool> done)
	{
		// turn starts two ahead of the current one because each end of a player turn is followed
		// by an enemy turn; from turn 1, the first click waits for 3/30. done is checked before
		// each click, so nothing is clicked if it already holds.
		for (int turn = JalralinBattleCtrl.shared.TurnNum + 2; !done(); turn += 2)
		{
			Fixture.Click(Hud + "Panel/BtnNextTurn");
			// the lambda reads the loop variable when RunUntil evaluates it, so it sees the
			// current target turn.
			Fixture.RunUntil(() => Fixture.Label(Hud + "Panel/Turn") == turn + "/30");
		}
	}

	[Fact]
	public void OnItsTurnThePlayerMovesAHeroReadsItsStatsAndEndsTheTurn()
	{
		Fixture.StartAndLogin();
		StartStageFight();
		// the magic bar starts at 0.7; selecting the knight marks tile 20 as a move target but not
		// 21, and the move costs 0.1, leaving 0.6.
		Assert.Equal(0.7f, Fill(Hud + "Panel/Magic0"), 3);
		Fixture.Click("Fight/Left/h1");
		Assert.Equal("骑士", Fixture.Label(Hud + "Panel/Select/Frame/Name"));
		Assert.Contains("move", Fixture.Show("Fight/Map/20"));
		Assert.DoesNotContain("move", Fixture.Show("Fight/Map/21"));
		Fixture.Click("Fight/Map/20");
		// the wait lets the walk finish before the knight's position is compared with the tile's.
		Fixture.Wait(2);
		Assert.Equal(Program.Find("Fight/Map/20").transform.position, Program.Find("Fight/Left/h1").transform.position);
		Assert.Equal(0.6f, Fill(Hud + "Panel/Magic0"), 3);

		// the hold command on the archer opens its info panel, whose life text is built as
		// current/max from the same unit.
		Fixture.Command("hold Fight/Left/h2 1");
		Assert.Equal("弓手", Fixture.Label(Hud + "Panel/HeroInfo/Name"));
		JalralinBtLogicCharactor archer = Fixture.Unit("Fight/Left/h2");
		Assert.Equal(archer.life + "/" + archer.btNode.maxLife, Fixture.Label(Hud + "Panel/HeroInfo/Life"));

		Fixture.Click(Hud + "Panel/BtnNextTurn");
		// both waits are needed: the enemy turn has to start and then hand back to the player.
		Fixture.RunUntil(() => Fixture.Label(Hud + "Panel/OpState") == "敌方回合");
		Fixture.RunUntil(() => Fixture.Label(Hud + "Panel/OpState") == "我方回合");
		JalralinBtLogicCharactor enemy = Fixture.Unit("Fight/Right/m32");
		// turns are ended until enemy m32 has taken damage; the bar over it must then show
		// life/maxLife, e.g. 150 of 200 gives 0.75.
		EndTurnsUntil(() => enemy.life < enemy.btNode.maxLife);
		Assert.Equal(enemy.life * 1f / enemy.btNode.maxLife, enemy.uiItem.sprite.fillAmount, 3);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void FullEnergyArmsAnInstantSkillOrOneOnAMarkedTarget()
	{
		Fixture.StartAndLogin();
		StartStageFight();
		// each hero's skill button is named by the unit's instance ID under Panel/Skills.
		string knight = Hud + "Panel/Skills/" + Fixture.Unit("Fight/Left/h1").GetInstanceID();
		// energy starts at 0.3 and fills over turns; once it is full, the knight's skill acts on a
		// click, showing Active and emptying the bar to 0.
		Assert.Equal(0.3f, Fill(knight + "/Energy"), 3);
		EndTurnsUntil(() => Fill(knight + "/Energy") == 1);
		Fixture.Click(knight);
		Assert.Contains("Active", Fixture.Show(knight));
		Assert.Equal(0f, Fill(knight + "/Energy"));

		// enemy life is summed before the archer's skill; that skill needs a target, so one active
		// pb-tgMagic marker per enemy is put under Fight, and clicking the first one found fires
		// it until the total drops.
		var enemies = JalralinBattleCtrl.shared.units[1];
		int life = enemies.Sum(u => u.life);
		Fixture.Click(Hud + "Panel/Skills/" + Fixture.Unit("Fight/Left/h2").GetInstanceID());
		Assert.Equal(enemies.Count, Program.Find("Fight").transform.Cast<Transform>().Count(t => t.name == "pb-tgMagic" && t.gameObject.activeSelf));
		Fixture.Click("Fight/pb-tgMagic");
		Fixture.RunUntil(() => enemies.Sum(u => u.life) < life);
		Assert.Empty(EngineLoop.Exceptions);
	}

	//the player record (with its guild-fight skill after it) and the heroes of the host's login, as a rival's data
	static string RivalData()
	{
		// DeepClone keeps the host's login untouched by the Add and gives nodes with no parent,
		// which a JsonNode needs before it can join the new object.
		JsonNode login = Fixture.HostLogin();
		JsonArray player = login["2"].DeepClone().AsArray();
		player.Add(0);
		return new JsonObject { ["2"] = player, ["4"] = login["4"].DeepClone(), ["15"] = new JsonArray() }.ToJsonString();
	}

	static string[] Rounds()
	{
		// the BattleMessage of every FightRound request sent, in the order Fixture.Sent returns
		// them; the duel tests compare these with the expected round strings.
		return Fixture.Sent(TEOperationCode.MateBattleAction, (int)TEMateBattleParamCode.MateBattle_FightRound).Select(r => (string)r.Parameters[(byte)TEMateBattleParamCode.BattleMessage]).ToArray();
	}

	//a friend agrees to a duel: the room is joined and the duel's fight loaded
	static void StartDuel()
	{
		// the JoinRoom reply (result 1, friend 20002, the rival data) is queued in the login setup
		// so it is ready when the client asks; the agree push from user 20002 then starts the
		// duel.
		Fixture.StartAndLogin(() => Fixture.Reply(TEOperationCode.MateBattleAction, (int)TEMateBattleParamCode.MateBattle_JoinRoom, 1,
			((byte)TEMateBattleParamCode.BattleFriendID, 20002), ((byte)TEPublicParamCode.ObjectData, RivalData())));
		Fixture.PushAction(TEEventCode.MateBattleAction, (int)TEOperationCode.BattleMateAgreeNotification, ((byte)TEPublicParamCode.UserID, 20002));
	}

	static void PushRivalRound(string message)
	{
		// the rival's round string goes under key 0 of a state update from user 20002 and has the
		// same shape as the client's own round strings.
		Fixture.PushAction(TEEventCode.MateBattleAction, (int)TEOperationCode.BattleMateStateUpdate, ((byte)TEPublicParamCode.UserID, 20002), (0, message));
	}

	[Fact]
	public void DuelTurnsGoToTheServerAndTheRivalsTurnIsReplayedMirrored()
	{
		StartDuel();
		// the run waits until the duel's net controller exists and one InWait request carrying "0"
		// has been sent; with no fight-ready push yet, no turn label appears even after 3 seconds.
		Fixture.RunUntil(() => JalralinBtNetCtrl.shared != null && Fixture.Sent(TEOperationCode.MateBattleAction, (int)TEMateBattleParamCode.MateBattle_InWait).Length == 1);
		Assert.Equal("0", Fixture.Sent(TEOperationCode.MateBattleAction, (int)TEMateBattleParamCode.MateBattle_InWait)[0].Parameters[(byte)TEMateBattleParamCode.BattleMessage]);
		Fixture.Wait(3);
		Assert.Null(Fixture.Label(Hud + "Panel/Turn"));

		// the fight-ready push starts turn 1; the other duel tests push the same values under keys
		// 15 and 16.
		Fixture.PushAction(TEEventCode.MateBattleAction, (int)TEOperationCode.BattleFightReady, (0, ""), (15, 1234), (16, 1));
		Fixture.RunUntil(() => Fixture.Label(Hud + "Panel/Turn") == "1/30");
		Assert.Equal("我方回合", Fixture.Label(Hud + "Panel/OpState"));
		int knight = Fixture.Unit("Fight/Left/h1")._gmId;
		Fixture.Click("Fight/Left/h1");
		Fixture.Click("Fight/Map/20");
		Fixture.Wait(2);
		Fixture.Click(Hud + "Panel/BtnNextTurn");
		Fixture.RunUntil(() => Fixture.Label(Hud + "Panel/Turn") == "2/30");
		// ending the turn sends two rounds: the knight's move, which names its _gmId, then "1_1",
		// which ends turn 1; the label moves to 2/30 and to the enemy's turn.
		Assert.Equal(new[] { "2_1_" + knight + "_1_2_2_2", "1_1" }, Rounds());
		Assert.Equal("敌方回合", Fixture.Label(Hud + "Panel/OpState"));

		// the rival's h1 starts on tile 25; a move in the same form with its own _gmId, followed
		// by "1_2" to end turn 2, replays it onto tile 24 and brings turn 3.
		JalralinBtLogicCharactor rival = Fixture.Unit("Fight/Right/h1");
		Assert.Same(Program.Find("Fight/Map/25").GetComponent<JalralinTileNode>(), rival.naviUnit.node);
		PushRivalRound("2_2_" + rival._gmId + "_1_2_2_2");
		PushRivalRound("1_2");
		Fixture.RunUntil(() => Fixture.Label(Hud + "Panel/Turn") == "3/30");
		Assert.Same(Program.Find("Fight/Map/24").GetComponent<JalralinTileNode>(), rival.naviUnit.node);
		Assert.Equal("我方回合", Fixture.Label(Hud + "Panel/OpState"));
		// the rival's rounds are only replayed, not sent back, so just the two own messages are
		// recorded.
		Assert.Equal(2, Rounds().Length);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void DuelQuickChatGoesToTheRivalAndTheRivalsLineShows()
	{
		StartDuel();
		Fixture.RunUntil(() => JalralinBtNetCtrl.shared != null);
		Fixture.Wait(1);
		Fixture.PushAction(TEEventCode.MateBattleAction, (int)TEOperationCode.BattleFightReady, (0, ""), (15, 1234), (16, 1));
		Fixture.RunUntil(() => Fixture.Label(Hud + "Panel/Turn") == "1/30");
		// duels show quick chats; option 2 reads 厉害！ and clicking it sends "4_2_1".
		Assert.Equal("厉害！", Fixture.Label(Hud + "Panel/Chats/2/Label"));
		Fixture.Click(Hud + "Panel/Chats/2");
		Assert.Equal(new[] { "4_2_1" }, Rounds());

		// the rival's line "4_3_1" shows as the chat text, which is gone by 3.2 seconds; the turn
		// stays at 1/30, so chat does not pass the turn.
		PushRivalRound("4_3_1");
		Assert.Equal("快点吧", Fixture.Label(Hud + "Panel/Chat"));
		Fixture.Wait(3.2f);
		Assert.Null(Fixture.Label(Hud + "Panel/Chat"));
		Assert.Equal("1/30", Fixture.Label(Hud + "Panel/Turn"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	//the server's answer to a world boss damage report, the fight's last one or not
	static void BossFightEnd(bool isEnd, string data)
	{
		// each reply is keyed through When on the report's Param1 flag; the boss test queues one
		// reply for the round reports (false) and one for the last report (true).
		Fixture.Reply(TEOperationCode.BossBattleAction, (int)TEWorldBossParamCode.WorldBoss_FightEnd, 1, (0, data)).When[(byte)TEWorldBossParamCode.WorldBoss_Param1] = isEnd;
	}

	[Fact]
	public void WorldBossDamageIsReportedEachRoundAndTheResultShowsTheRank()
	{
		Fixture.StartAndLogin(() =>
		{
			// the round reply's data brings the boss from 10000 to the 4000 the test waits for;
			// the last reply's data ends with the rank label shown on the finish window.
			BossFightEnd(false, "7_4000_0_0");
			BossFightEnd(true, "[1,0,[[2,300]],\"第3名\"]");
		});
		Fixture.OpenFromHub("Limited/ui");
		Fixture.Click("Limited_ui/Camera/Move/Items/3/BtnGo");
		Fixture.Wait(0.6f);
		Fixture.Click("Boss_ui/Camera/Root/Attack/Btn");
		Fixture.RunUntil(() => Fixture.Label(Hud + "Panel/Turn") == "1/30");
		JalralinBtLogicCharactor boss = Fixture.Unit("Fight/Right/m39");
		Assert.Equal(10000, boss.life);

		Fixture.Click(Hud + "Panel/BtnNextTurn");
		// one end of turn produces round reports, and each report recorded so far carries Param1
		// false.
		Fixture.RunUntil(() => boss.life == 4000);
		var reports = Fixture.Sent(TEOperationCode.BossBattleAction, (int)TEWorldBossParamCode.WorldBoss_FightEnd);
		Assert.Equal(new object[] { false, false }, reports.Select(r => r.Parameters[(byte)TEWorldBossParamCode.WorldBoss_Param1]));

		Fixture.Click(Hud + "Panel/TopRight/btnAuto");
		Fixture.RunUntil(() => Fixture.Label("BossFinish_ui/Camera/Root/Label") != null, 300);
		GameServerStandIn.Request end = Fixture.Sent(TEOperationCode.BossBattleAction, (int)TEWorldBossParamCode.WorldBoss_FightEnd).Last();
		Assert.Equal(true, end.Parameters[(byte)TEWorldBossParamCode.WorldBoss_Param1]);
		// damage is summed from every report whose Param3 text is not empty, taking its second '_'
		// field, e.g. 2500 and 3500 sum to 6000; the last report's Param2 must equal that total.
		int damage = Fixture.Sent(TEOperationCode.BossBattleAction, (int)TEWorldBossParamCode.WorldBoss_FightEnd).Select(r => (string)r.Parameters[(byte)TEWorldBossParamCode.WorldBoss_Param3])
			.Where(m => m.Length > 0).Sum(m => int.Parse(m.Split('_')[1]));
		Assert.True(damage > 0);
		Assert.Equal(damage, end.Parameters[(byte)TEWorldBossParamCode.WorldBoss_Param2]);
		Assert.Equal("第3名", Fixture.Label("BossFinish_ui/Camera/Root/Label"));
		// the wait lets the reward items fill in before they are read.
		Fixture.Wait(2);
		Assert.Contains("Name: [ffffff]魔晶", Fixture.Show("BossFinish_ui/Camera/Root/Win/Items"));
		Fixture.Click("BossFinish_ui/BossFinish_ui_shadeNode");
		Fixture.RunUntil(() => TEWindowManager.isOpen(WindowModel.Loding_UI) == null && TESceneMagBase.GetManager().state == TESceneMagBase.SceneState.MyCity);
		Assert.Equal("Tester", Fixture.Label("Main_UI/MainUI/Top/Name"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	/// <summary>
	/// scene path prefix of the finished-task window.
	/// </summary>
	const string TaskWin = "FinishUI_ui/Camera/Layer/";

	//the server's list of tasks with task 5 done, pushed after a fight
	static void PushFinishedTask()
	{
		// Push must report the event as delivered; the run then waits for the window's task text.
		Assert.True(GameServerStandIn.Push((byte)TEEventCode.BattleFinish, new Dictionary<byte, object> { { 1, "[[5,10001,1,1,1,1,0,1]]" } }));
		Fixture.RunUntil(() => Fixture.Label(TaskWin + "TitleCon/TaskString") != null);
	}

	[Fact]
	public void AFinishedTasksRewardsAreClaimedFromItsWindow()
	{
		Fixture.StartAndLogin();
		PushFinishedTask();
		Assert.Equal("通关第1关\n", Fixture.Label(TaskWin + "TitleCon/TaskString"));
		string rewards = Fixture.Show(TaskWin + "RewardCon/RewardList/UIGrid");
		Assert.Contains("Name: [ffffff]魔晶", rewards);
		Assert.Contains("Num: X200", rewards);
		// confirming sends one FinishMutilTask with task "5", adds the 200 crystal listed (20000
		// to 20200) and clears the saved tasks.
		Fixture.Click(TaskWin + "BtnSure");
		Fixture.RunUntil(() => FinishUI.m_Instance == null);
		Assert.Equal("5", Fixture.Sent(TEOperationCode.TaskAction, (int)TETaskParamCode.Task_FinishMutilTask).Single().Parameters[(byte)TEPublicParamCode.ObjectData]);
		Assert.Equal(20200, JalralinAccount.Manager().mj);
		Assert.Empty(AchievementData.Manager().SaveTaskData);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ATaskRewardIntoAFullBagIsRefusedWithATip()
	{
		// with a full bag, the confirm shows tip 92 of UIPublic and sends nothing; the window
		// still closes within 0.5 seconds.
		Fixture.LoginWith(Fixture.FillBag);
		PushFinishedTask();
		Fixture.Click(TaskWin + "BtnSure");
		Fixture.AssertFly("UIPublic", "92");
		Assert.Empty(Fixture.Sent(TEOperationCode.TaskAction, (int)TETaskParamCode.Task_FinishMutilTask));
		Fixture.Wait(0.5f);
		Assert.True(FinishUI.m_Instance == null);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void GuildTrainingSpendsCrystalsAndContributionAndTellsTheServer()
	{
		const string skill = "Faction_FChatRoom/Camera/Skill/";
		// index 15 of the player record is set to 120, the starting CContribute that the costs
		// below are counted from.
		Fixture.LoginWith(login => login["2"][15] = 120);
		Fixture.EnterGuildHall();
		Fixture.Click("Faction_FChatRoom/Camera/Tabs/BtnSkill");
		Assert.Equal(new[] { "生命修炼", "防御修炼" }, new[] { Fixture.Label(skill + "Wrap/0/Name"), Fixture.Label(skill + "Wrap/1/Name") });
		// an unstudied skill shows level 0 of 10 and progress 0 of 30.
		Assert.Equal(("修炼等级: 0/10", "0/30", "生命加成", "20"), (Fixture.Label(skill + "Cur/Lv"), Fixture.Label(skill + "Cur/ProgressText"), Fixture.Label(skill + "Cur/ParamOne/Info"), Fixture.Label(skill + "Cur/ParamOne/Next")));

		// one study and then ten send (GMID, count) pairs (1, 1) and (1, 10); the eleven studies
		// cost 200 crystal and 5 contribution each, so 20000 − 2200 = 17800 and 120 − 55 = 65.
		// Each study adds 5 progress: 55 passes the 30 needed for level 1 and leaves 25 of the
		// next 40.
		Fixture.Click(skill + "Cur/BtnOne");
		Fixture.Click(skill + "Cur/BtnTen");
		Fixture.Wait(0.5f);
		var sent = Fixture.Sent(TEOperationCode.UnionAction, (int)TEUnionParamCode.union_UpgradeUnionSkill);
		Assert.Equal(new[] { (1, 1), (1, 10) }, sent.Select(r => ((int)r.Parameters[(byte)TEPublicParamCode.GMID], (int)r.Parameters[(byte)TEPublicParamCode.ObjectData])));
		Assert.Equal((20000 - 11 * 200, 120 - 11 * 5), (JalralinAccount.Manager().mj, JalralinAccount.Manager().MyInfo.CContribute));
		Assert.Equal(("修炼等级: 1/10", "25/40", "Lv1"), (Fixture.Label(skill + "Cur/Lv"), Fixture.Label(skill + "Cur/ProgressText"), Fixture.Label(skill + "Wrap/0/Lv")));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TenStudiesOfAnUnlearnedSkillShowLv1OnItsRow()
	{
		const string skill = "Faction_FChatRoom/Camera/Skill/";
		Fixture.LoginWith(login => login["2"][15] = 120);
		Fixture.EnterGuildHall();
		Fixture.Click("Faction_FChatRoom/Camera/Tabs/BtnSkill");
		// ten studies alone charge 10 × 200 and 10 × 5; 50 progress gives level 1 with 20 of 40,
		// and the row shows Lv1.
		Fixture.Click(skill + "Cur/BtnTen");
		Fixture.Wait(0.5f);
		var sent = Fixture.Sent(TEOperationCode.UnionAction, (int)TEUnionParamCode.union_UpgradeUnionSkill).Single();
		Assert.Equal((1, 10), ((int)sent.Parameters[(byte)TEPublicParamCode.GMID], (int)sent.Parameters[(byte)TEPublicParamCode.ObjectData]));
		Assert.Equal((20000 - 10 * 200, 120 - 10 * 5), (JalralinAccount.Manager().mj, JalralinAccount.Manager().MyInfo.CContribute));
		Assert.Equal(("修炼等级: 1/10", "20/40", "Lv1"), (Fixture.Label(skill + "Cur/Lv"), Fixture.Label(skill + "Cur/ProgressText"), Fixture.Label(skill + "Wrap/0/Lv")));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ARevengeFightOpensWithTheVersusWindowAndTheUnpaidBonus()
	{
		Fixture.StartAndLogin();
		// the rival player and visit data are recorded before the Fight scene is loaded with -4,
		// which opens the versus window naming both sides ahead of turn 1.
		TESceneMagBase.GetManager().RecordPlayer(new PlayerInfo { UserID = 20002, Name = "Alice", Level = 6 });
		TESceneMagBase.GetManager().RecordVisitData(RivalData());
		TESceneMagBase.GetManager().LoadSceneByState(TESceneMagBase.SceneState.Fight, -4);
		Fixture.RunUntil(() => Fixture.Label("FightVS_ui/Camera/Root/Right/Name") != null);
		Assert.Equal(("Tester", "Lv5", "Alice", "Lv6"), (Fixture.Label("FightVS_ui/Camera/Root/Left/Name"), Fixture.Label("FightVS_ui/Camera/Root/Left/Level"),
			Fixture.Label("FightVS_ui/Camera/Root/Right/Name"), Fixture.Label("FightVS_ui/Camera/Root/Right/Level")));
		Fixture.RunUntil(() => Fixture.Label(Hud + "Panel/Turn") == "1/30");
		// the versus window is gone by the time the turn label shows; no runestones were charged
		// for the revenge, and the knight's wl is hero 101's wl times 1.02, truncated by the int
		// cast, e.g. 500 gives 510.
		Assert.Null(TEWindowManager.isOpen(WindowModel.FightVS));
		int wl = new HeroPm(JalralinConfig.shared.GetHeroInfoWithGMID(101)).wl;
		Assert.False(FightManger.getInstance().getIsCostFwbRevenge);
		Assert.Equal((int)(wl * 1.02f), Fixture.Unit("Fight/Left/h1").btNode.BaseP.wl);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ADuelWithoutHitsEndsAsADrawAtTheTurnLimit()
	{
		StartDuel();
		Fixture.RunUntil(() => JalralinBtNetCtrl.shared != null);
		Fixture.Wait(1);
		Fixture.PushAction(TEEventCode.MateBattleAction, (int)TEOperationCode.BattleFightReady, (0, ""), (15, 1234), (16, 1));
		// own turns are odd and the rival's are even: each pass ends the own turn, waits for the
		// next number and pushes the rival's end "1_<turn+1>", so turn runs 1, 3, and so on below
		// maxTurnNum.
		for (int turn = 1; turn < BattleConfig.maxTurnNum; turn += 2)
		{
			Fixture.RunUntil(() => Fixture.Label(Hud + "Panel/Turn") == turn + "/30");
			Fixture.Click(Hud + "Panel/BtnNextTurn");
			Fixture.RunUntil(() => Fixture.Label(Hud + "Panel/Turn") == turn + 1 + "/30");
			PushRivalRound("1_" + (turn + 1));
		}
		// with no hits, the fight-end request carries "-1" and all four units are still on the
		// field.
		Fixture.RunUntil(() => Fixture.Sent(TEOperationCode.MateBattleAction, (int)TEMateBattleParamCode.MateBattle_FightEnd).Length == 1);
		Assert.Equal("-1", Fixture.Sent(TEOperationCode.MateBattleAction, (int)TEMateBattleParamCode.MateBattle_FightEnd)[0].Parameters[(byte)TEMateBattleParamCode.BattleMessage]);
		Assert.Equal(4, JalralinBattleCtrl.shared.units[0].Count + JalralinBattleCtrl.shared.units[1].Count);
		Assert.Empty(EngineLoop.Exceptions);
	}
}

/*
 * Exercises the stage map, sweeps, star chests, monster views, hero trial, limited activities,
 * world boss and first-stage tutorial through the UI. Each test logs in, clicks widget paths and
 * checks labels, sent requests and the resulting game state. Fixture.LoginWith takes a lambda that
 * changes login fields by key and position, so each test sets only the fields it relies on. Tests
 * that start a fight run until the scene manager reaches the Fight state, then check the stage id
 * it reports.
 */
using System.Linq;
using EldaTix;
using ExitGames.Client.Photon;
using TEProtocol;
using UnityEngine;
using Xunit;

public class PveTests
{
	const string Map = "CheckpointUI_CheckpointUI/";
	/// <summary>
	/// The paths nest: Stage lies under Map, and Frame lies under Stage. Renaming a node high in
	/// the window therefore breaks every path built on it.
	/// </summary>
	const string Stage = Map + "3dCamera/parent/SecondLayer/";
	const string Frame = Stage + "right_content/dot/frame/";

	[Fact]
	public void StageMapShowsIslandsStarsAndAStagesCostRewardsAndPower()
	{
		Fixture.StartAndLogin();
		Fixture.OpenFromHub("CheckpointUI/CheckpointUI");
		Assert.Equal("水晶岛", Fixture.Label(Map + "Camera/PanelScrollView/Items/0/LabelName"));
		// With the default login, the first island shows 5 of 90 stars, while the second island's
		// item carries no star label at all.
		Assert.Equal("5/90", Fixture.Label(Map + "Camera/PanelScrollView/Items/0/LabelGeneralStar"));
		Assert.DoesNotContain("LabelGeneralStar", Fixture.Show(Map + "Camera/PanelScrollView/Items/1"));
		Assert.Equal("10/50", Fixture.Label(Map + "Camera/TR/Strength/Num"));

		// Opening the island puts the second stage in the frame. Choosing list item 2 and waiting
		// 1.5 s for the move brings the third stage into the frame.
		Fixture.Click(Map + "Camera/PanelScrollView/Items/0");
		Assert.Equal("第2关", Fixture.Label(Frame + "level_name"));
		Fixture.Click(Stage + "left_content/Move/Normal/NormalView/Items/2");
		Fixture.Wait(1.5f);
		Assert.Equal("第3关", Fixture.Label(Frame + "level_name"));
		Assert.Equal("消耗体力: 1", Fixture.Label(Frame + "LabelNum"));
		// The recommended power of 300 comes wrapped in red colour tags while the combat sprite is
		// hidden; the test expects both together.
		Assert.Equal("[ff0000]推荐战力: 300[-]", Fixture.Label(Frame + "LabelCombat"));
		Assert.DoesNotContain("SpriteCombat", Fixture.Show(Frame));
		string rewards = Fixture.Show(Stage + "right_content/dot/Scroll/UIGrid");
		Assert.Contains("Name: [ffffff]魔晶", rewards);
		Assert.Contains("Num: X1", rewards);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void FightOnAStageOfTheSecondIslandAsksTheServerAndLoadsTheFightScene()
	{
		// Each |-separated value is one stage's stars. Thirty 3s give the first island 90 of 90
		// stars, and the trailing 0 belongs to stage 31, so the second island reads 0/90 and its
		// first item is stage 31.
		Fixture.LoginWith(login => login["10"][2] = string.Join("|", Enumerable.Repeat("3", 30)) + "|0");
		Fixture.OpenFromHub("CheckpointUI/CheckpointUI");
		Assert.Equal("0/90", Fixture.Label(Map + "Camera/PanelScrollView/Items/1/LabelGeneralStar"));
		Fixture.Click(Map + "Camera/PanelScrollView/Items/1");
		Fixture.Click(Stage + "left_content/Move/Normal/NormalView/Items/0");
		Fixture.Wait(1.5f);
		Assert.Equal("第31关", Fixture.Label(Frame + "level_name"));
		Fixture.Click(Frame + "BtnGo");
		var enter = Fixture.Sent(TEOperationCode.VisitPlayerAction, (int)TEVisitParamCode.Visit_EnterBattle).Single();
		// The enter request carries visitID 31 and difficulty 0, yet the scene manager reports
		// stage id 1031 below. The two ids differ, and each check reads its own.
		Assert.Equal(31, enter.Parameters[(byte)TEVisitParamCode.visitID]);
		Assert.Equal(0, enter.Parameters[(byte)TEVisitParamCode.Difficult]);
		Assert.NotNull(TEWindowManager.isOpen(WindowModel.Loding_UI));
		Assert.Empty(EngineLoop.Exceptions);
		Fixture.RunUntil(() => TESceneMagBase.GetManager().state == TESceneMagBase.SceneState.Fight);
		Assert.Equal(1031, TESceneMagBase.GetManager().GetFubenID());
		Assert.True(FightManger.getInstance().IsBattleServered);
	}

	[Fact]
	public void AStageWithoutTheStrengthItCostsOpensTheStrengthPurchaseInstead()
	{
		// Strength at position 9 of key 11 is set to 0, below the stage's cost of 1. Go therefore
		// opens the strength purchase, with no enter request and no loading screen.
		Fixture.LoginWith(login => login["11"][9] = 0);
		Fixture.OpenStage(0);
		Fixture.Click(Frame + "BtnGo");
		Assert.Empty(Fixture.Sent(TEOperationCode.VisitPlayerAction, (int)TEVisitParamCode.Visit_EnterBattle));
		Assert.Null(TEWindowManager.isOpen(WindowModel.Loding_UI));
		Assert.Equal("花费50符文币购买10点体力", Fixture.Label("FreeStrength_ui/Camera/Buy/LabelBuy"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void AnEmptyAttackTeamIsConfirmedInTheTeamWindowAndTheStageFoughtByTheDefenceTeam()
	{
		// Field 10 of both team entries is set to 0_7 and 0_11. With these values Go opens the
		// team window instead of fighting and leaves the map camera hidden. Confirming there
		// fights stage 1001 with two units on the player's side and leaves form editing off.
		Fixture.LoginWith(login => { login["4"][0][10] = "0_7"; login["4"][1][10] = "0_11"; });
		Fixture.OpenStage(0);
		Fixture.Click(Frame + "BtnGo");
		Assert.Equal("出战阵容", Fixture.Label("EditUI_EditHero/Camera/Title"));
		Assert.False(Fixture.Shown(Map + "Camera"));
		Assert.Null(TEWindowManager.isOpen(WindowModel.Loding_UI));
		Fixture.Click("EditUI_EditHero/Camera/BtnFight");
		Assert.NotNull(TEWindowManager.isOpen(WindowModel.Loding_UI));
		Fixture.RunUntil(() => Fixture.Label("FightUI_ui/Camera/Panel/Turn") == "1/30");
		Assert.Equal(1001, TESceneMagBase.GetManager().GetFubenID());
		Assert.Equal("我方回合", Fixture.Label("FightUI_ui/Camera/Panel/OpState"));
		Assert.Equal(2, JalralinBattleCtrl.shared.units[0].Count);
		Assert.False(FightTeamManager.GetManager().IsFormEdit);
		Assert.Empty(EngineLoop.Exceptions);
	}

	const string Raids = Map + "3dCamera/parent/Raids/PanelRaids/";

	[Fact]
	public void SweepRunsTheChosenCountEveryFewSecondsAndListsEachResult()
	{
		Fixture.StartAndLogin();
		Fixture.OpenStage(0);
		Fixture.Click(Frame + "BtnRaids");
		Assert.Equal("扫荡", Fixture.Label(Raids + "LabelTitle"));
		// The count starts at 2; two presses of + and one of - leave 3, and at 1 strength per
		// sweep that costs 3 of the 10 available.
		Assert.Equal("2", Fixture.Label(Raids + "Before/Input/Label"));
		Fixture.Click(Raids + "Before/Btn+");
		Fixture.Click(Raids + "Before/Btn+");
		Fixture.Click(Raids + "Before/Btn-");
		Assert.Equal("3", Fixture.Label(Raids + "Before/Input/Label"));
		Assert.Equal("消耗体力: 3/10", Fixture.Label(Raids + "Before/LabelJuan"));

		Fixture.Click(Raids + "BG/BtnStar");
		Assert.Equal("停止扫荡", Fixture.Label(Raids + "BG/BtnStar/Label"));
		Assert.Equal("剩余3次", Fixture.Label(Raids + "After/LabelSurplus"));
		// No sweep request goes out in the first 0.5 s, one has gone by 1.2 s, and after 4 more
		// seconds all three have gone, one every few seconds.
		Fixture.Wait(0.5f);
		Assert.Empty(Fixture.Sent(TEOperationCode.VisitPlayerAction, (int)TEVisitParamCode.Visit_RaidBattle));
		Fixture.Wait(0.7f);
		var raid = Fixture.Sent(TEOperationCode.VisitPlayerAction, (int)TEVisitParamCode.Visit_RaidBattle).Single();
		Assert.Equal(1001, raid.Parameters[(byte)TEVisitParamCode.visitID]);
		Assert.Equal("剩余2次", Fixture.Label(Raids + "After/LabelSurplus"));
		string row = Fixture.Show(Raids + "After/Items/0");
		Assert.Contains("LabelName: [ffffff]魔晶", row);
		Assert.Contains("LabelGNum: x200", row);
		Fixture.Wait(4);
		Assert.Equal(3, Fixture.Sent(TEOperationCode.VisitPlayerAction, (int)TEVisitParamCode.Visit_RaidBattle).Length);
		Assert.Equal("扫荡完成", Fixture.Label(Raids + "After/LabelSurplus"));
		// Strength falls from 10 by 1 for each of the three sweeps, leaving 7.
		Assert.Equal(7, FightManger.getInstance().FightData.Strength);
		Assert.Equal(20600, JalralinAccount.Manager().mj);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void SweepOfATwoStarStageNeedsVipThreeFromTheLogin()
	{
		Fixture.StartAndLogin();
		// With the default login, the second stage is neither cleared with three stars nor backed
		// by VIP 3. The sweep is refused with a fly text and no sweep panel.
		Fixture.OpenStage(1);
		Fixture.Click(Frame + "BtnRaids");
		Assert.Contains("三星通关或VIP3以上才能扫荡", Fixture.FlyTexts());
		Assert.DoesNotContain("PanelRaids", Fixture.Show(Map + "3dCamera/parent"));

		// Setting field 22 of key 2 to 3 on a fresh login meets the VIP condition, so the same
		// click opens the sweep window.
		Fixture.LoginWith(login => login["2"][22] = 3);
		Fixture.OpenStage(1);
		Fixture.Click(Frame + "BtnRaids");
		Assert.Equal("扫荡", Fixture.Label(Raids + "LabelTitle"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void HeldSweepButtonsCountOnAndTheStrengthBarsReleaseHidesItsTips()
	{
		Fixture.StartAndLogin();
		Fixture.OpenFromHub("CheckpointUI/CheckpointUI");
		// Releasing the held strength icon moves its tips to x 3000, away from view.
		Fixture.Command("hold " + Map + "Camera/TR/Strength/Sprite 0.5");
		Assert.Equal(3000, Program.Find(Map + "Camera/TR/Strength/SpriteTips").transform.localPosition.x);
		Fixture.Click(Map + "Camera/PanelScrollView/Items/0");
		Fixture.Click(Stage + "left_content/Move/Normal/NormalView/Items/0");
		Fixture.Wait(1.5f);
		Fixture.Click(Frame + "BtnRaids");
		// Holding + for 1.5 s counts up to 10, which uses all 10 strength, and no further. Holding
		// - for 2 s counts down to 0, and the count stays at 0 after release.
		Fixture.Command("hold " + Raids + "Before/Btn+ 1.5");
		Assert.Equal(("10", "消耗体力: 10/10"), (Fixture.Label(Raids + "Before/Input/Label"), Fixture.Label(Raids + "Before/LabelJuan")));
		Fixture.Command("hold " + Raids + "Before/Btn- 2");
		Assert.Equal("0", Fixture.Label(Raids + "Before/Input/Label"));
		Fixture.Wait(0.5f);
		Assert.Equal("0", Fixture.Label(Raids + "Before/Input/Label"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	const string Chests = "CheckpointUI_starReward/Camera/RewardList/UIGrid/";

	[Fact]
	public void StarChestWithEnoughStarsIsClaimedOnce()
	{
		// Five 3-star stages give 15 stars, filling the first chest at 15 while the second needs
		// 45.
		Fixture.LoginWith(login => login["10"][2] = "3|3|3|3|3|0");
		Fixture.OpenFromHub("CheckpointUI/CheckpointUI");
		Fixture.Click(Map + "Camera/TR/IconN");
		Assert.Equal("15/15", Fixture.Label(Chests + "0/Progress"));
		Assert.Equal("15/45", Fixture.Label(Chests + "1/Progress"));
		Assert.Equal("X20", Fixture.Label(Chests + "0/RewardItem/0/Num"));
		Fixture.Click(Chests + "0/Btn");
		var claim = Fixture.Sent(TEOperationCode.VisitPlayerAction, (int)TEVisitParamCode.Visit_PveGetReward).Single();
		Assert.Equal(0, claim.Parameters[(byte)TEVisitParamCode.Difficult]);
		// The claim sends difficulty 0 and the star total 15. The reply marks the chest claimed,
		// removes its button and adds the X20 reward, taking fwb from 500 to 520.
		Assert.Equal(15, claim.Parameters[(byte)TEVisitParamCode.Stars]);
		Fixture.Wait(0.5f);
		Assert.Equal("已领取", Fixture.Label(Chests + "0/Statue"));
		Assert.DoesNotContain("Btn", Fixture.Show(Chests + "0"));
		Assert.Equal(520, JalralinAccount.Manager().fwb);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void HardStarChestLackingStarsOnlySaysSo()
	{
		Fixture.StartAndLogin();
		Fixture.OpenFromHub("CheckpointUI/CheckpointUI");
		// IconD switches to the hard chests. With 0 of 45 stars the click only shows the shortage
		// text and sends no claim.
		Fixture.Click(Map + "Camera/TR/IconD");
		Assert.Equal("0/45", Fixture.Label(Chests + "1/Progress"));
		Assert.Equal("X75", Fixture.Label(Chests + "1/RewardItem/0/Num"));
		Fixture.Click(Chests + "1/Btn");
		Assert.Contains("星星数量不足", Fixture.FlyTexts());
		Assert.Empty(Fixture.Sent(TEOperationCode.VisitPlayerAction, (int)TEVisitParamCode.Visit_PveGetReward));
		Assert.Empty(EngineLoop.Exceptions);
	}

	const string Monsters = "CheckpointUI_MonsterUI/Camera/";

	[Fact]
	public void StageMonstersAreShownOneByOne()
	{
		Fixture.StartAndLogin();
		Fixture.OpenStage(0);
		// The monster window opens on the first monster with dot 0 white, and BtnN moves the white
		// dot to dot 1.
		Fixture.Click(Frame + "BtnSM");
		Assert.Equal("水晶岛", Fixture.Label(Monsters + "LabelTitle"));
		Assert.Equal("史莱姆", Fixture.Label(Monsters + "Move/Items/0/LabelName"));
		Assert.Equal("骨盾: 减少受到的物理伤害", Fixture.Label(Monsters + "Move/Items/1/LabelSkilldes"));
		Assert.Equal(Color.white, Program.Find(Monsters + "Dot/0").GetComponent<UILabel>().color);
		Fixture.Click(Monsters + "BtnN");
		Assert.Equal(Color.white, Program.Find(Monsters + "Dot/1").GetComponent<UILabel>().color);
		Assert.NotEqual(Color.white, Program.Find(Monsters + "Dot/0").GetComponent<UILabel>().color);
		Fixture.Click(Monsters + "BtnClose");
		Assert.Null(TEWindowManager.isOpen(WindowModel.MonsterUI));
		// After the monster window closes, the stage frame must still work, so Go sends exactly
		// one enter request.
		Fixture.Click(Frame + "BtnGo");
		Assert.Single(Fixture.Sent(TEOperationCode.VisitPlayerAction, (int)TEVisitParamCode.Visit_EnterBattle));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void MonsterHandbookOpensOnTheFirstIslandAndItsArrowsTurnTheIslands()
	{
		Fixture.StartAndLogin();
		Fixture.OpenFromHub("CheckpointUI/CheckpointUI");
		Fixture.Click(Map + "Camera/BtnBM");
		Assert.Equal(("水晶岛", "史莱姆"), (Fixture.Label(Monsters + "Buttons/Label"), Fixture.Label(Monsters + "Move/Items/0/LabelName")));
		// Btn- on the first island stays on the first island, and each Btn+ moves one island on,
		// so the third Btn+ reaches the fourth island.
		Fixture.Click(Monsters + "Buttons/Btn-");
		Assert.Equal("水晶岛", Fixture.Label(Monsters + "Buttons/Label"));
		Fixture.Click(Monsters + "Buttons/Btn+");
		Assert.Equal(("熔岩岛", "熔岩巨人"), (Fixture.Label(Monsters + "Buttons/Label"), Fixture.Label(Monsters + "Move/Items/0/LabelName")));
		Fixture.Click(Monsters + "Buttons/Btn+");
		Fixture.Click(Monsters + "Buttons/Btn+");
		Assert.Equal(("冰霜岛", "冰霜法师"), (Fixture.Label(Monsters + "Buttons/Label"), Fixture.Label(Monsters + "Move/Items/0/LabelName")));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void StageRewardItemOpensItsDetails()
	{
		Fixture.StartAndLogin();
		// Reward slot 2 of the third stage opens the item details after a short delay, hence the
		// 0.3 s wait.
		Fixture.OpenStage(2);
		Fixture.Click(Stage + "right_content/dot/Scroll/UIGrid/2");
		Fixture.Wait(0.3f);
		Assert.Equal("[ffffff]铁盔", Fixture.Label("DescInfo_DescInfoUI/Camera/Info/Name"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	const string Trial = "HeroHandle_ui/Camera/";

	[Fact]
	public void HeroTrialShowsItsFloorAndStartsItsFight()
	{
		Fixture.StartAndLogin();
		Fixture.OpenFromHub("HeroHandle/ui");
		// With the default login, the trial is on floor 1 and no MaxLevel node exists. Starting
		// the fight reaches stage -3 and removes both the trial window and the fight-enter window.
		Assert.Equal("试炼第1层", Fixture.Label(Trial + "LevelData/Title"));
		Assert.Equal("lv.2", Fixture.Label(Trial + "LevelData/MonsterList/0/LV"));
		Assert.Equal("魔晶", Fixture.Label(Trial + "LevelData/Reward/RewardItem/UIGrid/0/Name"));
		Assert.DoesNotContain("MaxLevel", Fixture.Show("HeroHandle_ui"));
		Fixture.Click(Trial + "LevelData/BtnStartFight");
		Assert.NotNull(TEWindowManager.isOpen(WindowModel.Loding_UI));
		Assert.Empty(EngineLoop.Exceptions);
		Fixture.RunUntil(() => TESceneMagBase.GetManager().state == TESceneMagBase.SceneState.Fight);
		Assert.Equal(-3, TESceneMagBase.GetManager().GetFubenID());
		Assert.Null(TESceneMagBase.GetManager().FindUI("HeroHandle_ui"));
		Assert.Null(TESceneMagBase.GetManager().FindUI("FightEnter_ui"));
	}

	[Fact]
	public void HeroTrialPastTheLastFloorShowsItIsAllDone()
	{
		// A cleared-floor value of 251 lies past the last floor, so only the all-done label shows
		// and LevelData is absent.
		Fixture.LoginWith(login => login["11"][17] = 251);
		Fixture.OpenFromHub("HeroHandle/ui");
		Assert.Equal("已通过全部试炼", Fixture.Label(Trial + "MaxLevel/Label"));
		Assert.DoesNotContain("LevelData", Fixture.Show("HeroHandle_ui"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void EmptyTeamIsConfirmedInTheTeamWindowBeforeTheTrialFight()
	{
		// With both team entries at 0_0, the trial also routes through the team window first.
		// Confirming closes that window and brings up the loading screen.
		Fixture.LoginWith(login => { login["4"][0][10] = "0_0"; login["4"][1][10] = "0_0"; });
		Fixture.OpenFromHub("HeroHandle/ui");
		Fixture.Click(Trial + "LevelData/BtnStartFight");
		Assert.Equal("出战阵容", Fixture.Label("EditUI_EditHero/Camera/Title"));
		Assert.Null(TEWindowManager.isOpen(WindowModel.Loding_UI));
		Fixture.Click("EditUI_EditHero/Camera/BtnFight");
		Assert.Null(TEWindowManager.isOpen(WindowModel.EditHero));
		Assert.NotNull(TEWindowManager.isOpen(WindowModel.Loding_UI));
		Assert.Empty(EngineLoop.Exceptions);
		Fixture.RunUntil(() => TESceneMagBase.GetManager().state == TESceneMagBase.SceneState.Fight);
		Assert.Equal(-3, TESceneMagBase.GetManager().GetFubenID());
	}

	const string Limited = "Limited_ui/Camera/";

	[Fact]
	public void LimitedListShowsTriesAndTimesAndStartsTheBoxFight()
	{
		Fixture.StartAndLogin();
		Fixture.OpenFromHub("Limited/ui");
		// With no keys (x0), item 2 shows its daily time range and needs a key, so its Go only
		// shows the key-shortage text. Item 0 still has 2 of 2 tries.
		Assert.Equal("x0", Fixture.Label(Limited + "Key/Num"));
		Assert.Equal("2/2", Fixture.Label(Limited + "Move/Items/0/Num"));
		Assert.Equal("周一周三周五", Fixture.Label(Limited + "Move/Items/1/Day"));
		Assert.Equal("0:00-23:30", Fixture.Label(Limited + "Move/Items/2/Day"));
		Assert.Equal("需要钥匙", Fixture.Label(Limited + "Move/Items/2/Num"));
		Assert.Equal("x500", Fixture.Label(Limited + "Move/Items/0/Rew/Items/0/Num"));
		Fixture.Click(Limited + "Move/Items/2/BtnGo");
		Assert.Contains("钥匙不足", Fixture.FlyTexts());

		Fixture.Click(Limited + "Move/Items/0/BtnGo");
		Assert.NotNull(TEWindowManager.isOpen(WindowModel.Loding_UI));
		var boxes = LimitActivityInfoMan.Manger().limitMjFight;
		// The box fight holds 2 or 3 boxes. Each has the same monster and reward type with a 100
		// to 500 range, and no two boxes share a position.
		Assert.InRange(boxes.Count, 2, 3);
		Assert.All(boxes, b => Assert.Equal((8101001, 1, 100, 500), (b.MonsterId, b.RewardType, b.MinReward, b.MaxReward)));
		Assert.Equal(boxes.Count, boxes.Select(b => b.MonsterPos).Distinct().Count());
		Assert.Empty(EngineLoop.Exceptions);
		Fixture.RunUntil(() => TESceneMagBase.GetManager().state == TESceneMagBase.SceneState.Fight);
		Assert.Equal(-8, TESceneMagBase.GetManager().GetFubenID());
	}

	[Fact]
	public void LimitedWithoutTriesBuysOneWithFwbThenFights()
	{
		// Field 28 of key 11 at 2|2 uses up the tries, so Go offers to buy one for 100. With only
		// 50 fwb, two OK clicks send nothing and fwb stays at 50.
		Fixture.LoginWith(login => { login["11"][28] = "2|2"; login["2"][1] = 50; });
		Fixture.OpenFromHub("Limited/ui");
		Assert.Equal("100", Fixture.Label(Limited + "Move/Items/1/BtnGo/Buy/Num"));
		Fixture.Click(Limited + "Move/Items/1/BtnGo");
		Assert.Equal("是否花费100功勋币购买一次挑战次数?", Fixture.Label("DialogBox_ui/Camera/Root/Text"));
		Fixture.Click("DialogBox_ui/Camera/Root/BtnOK");
		Fixture.Click("DialogBox_ui/Camera/Root/BtnOK");
		Assert.Empty(Fixture.Sent(TEOperationCode.ActivityAction, (int)TEActivityParamCode.Activity_BuyFubenAtkTimes));
		Assert.Equal(50, JalralinAccount.Manager().fwb);

		Fixture.LoginWith(login => login["11"][28] = "2|2");
		Fixture.OpenFromHub("Limited/ui");
		Fixture.Click(Limited + "Move/Items/1/BtnGo");
		Fixture.Click("DialogBox_ui/Camera/Root/BtnOK");
		// With the default 500 fwb, the purchase sends 2 under GMID, leaves 400, and the bought
		// counts then read 1 and 1 before the fight at stage -9 loads.
		Assert.Equal(2, Fixture.Sent(TEOperationCode.ActivityAction, (int)TEActivityParamCode.Activity_BuyFubenAtkTimes).Single().Parameters[(byte)TEPublicParamCode.GMID]);
		Assert.Equal(400, JalralinAccount.Manager().fwb);
		Fixture.Wait(0.1f);
		Assert.Equal(new[] { "1", "1" }, FightManger.getInstance().FightData.ActivityFubenBuy);
		Assert.Empty(EngineLoop.Exceptions);
		Fixture.RunUntil(() => TESceneMagBase.GetManager().state == TESceneMagBase.SceneState.Fight);
		Assert.Equal(-9, TESceneMagBase.GetManager().GetFubenID());
	}

	[Fact]
	public void AnOpeningTimeOnTheHourReadsWithZeroMinutes()
	{
		//the limited table's times in hours: 8 is 8:00, 10.5 is 10:30
		Assert.Equal(new[] { "8:00", "10:30" }, new LimitedData { Ti = "[8,10.5]" }.Time);
	}

	const string Boss = "Boss_ui/Camera/Root/";

	[Fact]
	public void WorldBossIsPolledEveryThreeSecondsAndAttackStartsItsFight()
	{
		Fixture.StartAndLogin();
		Fixture.OpenFromHub("Limited/ui");
		Fixture.Click(Limited + "Move/Items/3/BtnGo");
		// Entering the boss closes the limited window. One boss data request goes out at once, and
		// a second follows within 3 more seconds.
		Assert.Null(TESceneMagBase.GetManager().GetCurrentScene().transform.Find("Limited_ui"));
		Fixture.Wait(0.6f);
		Assert.Single(Fixture.Sent(TEOperationCode.BossBattleAction, (int)TEWorldBossParamCode.WorldBoss_BossData));
		Assert.Equal("深渊魔龙", Fixture.Label(Boss + "Boss/Name"));
		// This boss reply gives 75% blood, rank 2 and damage shown as 1K. The attack is free, so
		// the first click sends the fight start without a dialog.
		Assert.Equal("75%", Fixture.Label(Boss + "Boss/Blood"));
		Assert.Equal("我的排名: 2", Fixture.Label(Boss + "My/Ranking"));
		Assert.Equal("我的伤害: 1K", Fixture.Label(Boss + "My/Hurt"));
		Assert.Contains("Label: 免费挑战", Fixture.Show(Boss + "Attack"));
		Fixture.Wait(3);
		Assert.Equal(2, Fixture.Sent(TEOperationCode.BossBattleAction, (int)TEWorldBossParamCode.WorldBoss_BossData).Length);

		Fixture.Click(Boss + "Attack/Btn");
		Assert.Single(Fixture.Sent(TEOperationCode.BossBattleAction, (int)TEWorldBossParamCode.WorldBoss_FightStart));
		Fixture.Wait(0.1f);
		Assert.NotNull(TEWindowManager.isOpen(WindowModel.Loding_UI));
		Assert.Empty(EngineLoop.Exceptions);
		Fixture.RunUntil(() => TESceneMagBase.GetManager().state == TESceneMagBase.SceneState.Fight);
		Assert.Equal(-7, TESceneMagBase.GetManager().GetFubenID());
		Assert.Null(TEWindowManager.isOpen(WindowModel.BossUI));
	}

	//the boss data with the player's next free attack 800 s away, and a fight start that costs 20 fwb
	const string BossCooldown = """
		{"replies":[{"op":23,"when":{"12":19},"code":1,"params":{"0":"[[\"1735686000\",\"1735743600\",\"9001\",\"0\",\"7_7500_10000_39001\",\"\"],{\"key\":[],\"value\":{}},[1735689000,1735690400,0]]"}},
		{"op":23,"when":{"12":20},"code":1,"params":{"0":"[0]","3":20}}]}
		""";

	[Fact]
	public void WorldBossCooldownIsPaidWithFwbOnlyWhenThereIsEnough()
	{
		// With the cooldown replies and only 10 fwb, the 20 fwb attack cannot be paid: OK sends no
		// fight start and fwb stays at 10.
		Fixture.LoginWith(login => login["2"][1] = 10, () => GameServerStandIn.AddReplies(BossCooldown));
		Fixture.OpenFromHub("Limited/ui");
		Fixture.Click(Limited + "Move/Items/3/BtnGo");
		Fixture.Wait(0.6f);
		Assert.Equal("20", Fixture.Label(Boss + "Attack/Btn/PurchaseAtk/Num"));
		Assert.Equal("我的排名: 未上榜", Fixture.Label(Boss + "My/Ranking"));
		Fixture.Click(Boss + "Attack/Btn");
		Fixture.Click("DialogBox_ui/Camera/Root/BtnOK");
		Assert.Empty(Fixture.Sent(TEOperationCode.BossBattleAction, (int)TEWorldBossParamCode.WorldBoss_FightStart));
		Assert.Equal(10, JalralinAccount.Manager().fwb);

		// The same replies on a default login let the attack go through, and the 20 fwb cost takes
		// fwb from 500 to 480.
		Fixture.LoginWith(login => { }, () => GameServerStandIn.AddReplies(BossCooldown));
		Fixture.OpenFromHub("Limited/ui");
		Fixture.Click(Limited + "Move/Items/3/BtnGo");
		Fixture.Wait(0.6f);
		Fixture.Click(Boss + "Attack/Btn");
		Assert.Single(Fixture.Sent(TEOperationCode.BossBattleAction, (int)TEWorldBossParamCode.WorldBoss_FightStart));
		Fixture.Wait(0.1f);
		Assert.Equal(480, JalralinAccount.Manager().fwb);
		Assert.Empty(EngineLoop.Exceptions);
	}
	const string Guide = "Guide_ui/Camera/Section/root/";

	[Fact]
	public void FirstStageTutorialLeadsFromTheIslandToTheFight()
	{
		// An empty field 18 of key 2 starts the tutorial. The guide first talks about the island;
		// pressing it and then the island opens the stage frame without entering battle.
		Fixture.LoginWith(login => login["2"][18] = "");
		Fixture.OpenFromHub("CheckpointUI/CheckpointUI");
		Assert.Equal("这里是水晶岛, 点击岛屿可以看到它的关卡", Fixture.Label(Guide + "Kind1/root/Info/Chat/Label"));
		Fixture.Click(Guide + "Kind1/Press");
		Fixture.Click(Map + "Camera/PanelScrollView/Items/0");
		Assert.Equal("第2关", Fixture.Label(Frame + "level_name"));
		Assert.DoesNotContain("Kind1", Fixture.Show("Guide_ui"));
		Assert.Empty(Fixture.Sent(TEOperationCode.VisitPlayerAction, (int)TEVisitParamCode.Visit_EnterBattle));
		Fixture.Click(Guide + "Kind4/dianji");
		// Only the guide's tap target sends the enter request, which carries visitID 1 even though
		// the frame labels the stage 第2关.
		var enter = Fixture.Sent(TEOperationCode.VisitPlayerAction, (int)TEVisitParamCode.Visit_EnterBattle).Single();
		Assert.Equal(1, enter.Parameters[(byte)TEVisitParamCode.visitID]);
		Assert.Empty(EngineLoop.Exceptions);
	}
}

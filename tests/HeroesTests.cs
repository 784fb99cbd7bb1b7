/*
 * drives the city's hero buildings end to end through Fixture. Each test logs in, through
 * StartAndLogin or through LoginWith with a lambda that edits the login JsonNode, and often enters
 * a building by its scene name. It then clicks UI paths and checks labels, the account's mj and
 * fwb, the singleton managers and the requests returned by Fixture.Sent. Path constants and
 * helpers such as Lab, Ground and HeroItem build those UI paths. Most tests end by asserting
 * EngineLoop.Exceptions is empty, so a step that throws fails the test even when its labels match.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using EldaTix;
using ExitGames.Client.Photon;
using TEProtocol;
using UnityEngine;
using Xunit;

//the hero side of the city: potion lab, training ground, level gifts, rune stone, spar and heroes' managers
public class HeroesTests
{
	/// <summary>
	/// root of the potion lab window's paths; every potion test reaches it with Fixture.Enter("f4")
	/// before clicking under it
	/// </summary>
	const string Lab = "MagicPotion_MagicPotionUI/Camera/";

	//the archer (102) trains at the training ground (GMID 13) from 100 s before login until end s after it
	static void ArcherTraining(JsonNode login, int end)
	{
		// login["0"][1] is read as the current time, and the archer row's timing fields below are
		// set relative to it
		int now = (int)login["0"][1];
		JsonNode archer = login["4"][1];
		// 13 is the training ground's GMID, the same value Hero_LVUp sends as InTrained when
		// training starts from the UI
		archer[6] = 13;
		archer[7] = now - 100;
		// with end 3 the training finishes 3 s after login, so a 4 s wait crosses it; with end
		// 1000 it keeps running through a 10 s wait
		archer[8] = now + end;
		archer[9] = now - 100;
	}

	//picks the bag's potion at index and presses use
	static void UseBagPotion(int index)
	{
		// index is the bag grid row; the row is selected before useMenu is pressed, so the two
		// clicks keep this order
		Fixture.Click(Lab + "FirstLayer/BagScroll/UIGrid/" + index);
		Fixture.Click(Lab + "InfoLayer/InfoBG/Data/Build/useMenu");
	}

	static void Brew()
	{
		Fixture.Click(Lab + "ZLayer5/improveMenu");
		// half a second passes after improveMenu before callers read the InTrained labels or the
		// money dialog
		Fixture.Wait(0.5f);
	}

	[Fact]
	public void PotionLabListsRecipesAndTheBag()
	{
		Fixture.StartAndLogin();
		Fixture.Enter("f4");
		// the first recipe is preselected, so row 0's name also shows in SelectData until row 1 is
		// clicked
		Assert.Equal("[3ce63c]升级药剂配方", Fixture.Label(Lab + "SecondLayer/PaperScroll/UIGrid/0/Name"));
		Assert.Equal("[3ce63c]升级药剂配方", Fixture.Label(Lab + "ZLayer5/SelectData/Name"));
		Fixture.Click(Lab + "SecondLayer/PaperScroll/UIGrid/1");
		Assert.Equal("[3ce63c]力量药剂配方", Fixture.Label(Lab + "ZLayer5/SelectData/Name"));
		// cost and time follow the selected row, here row 1, not the preselected row 0
		Assert.Equal("2000", Fixture.Label(Lab + "ZLayer5/Cost/need"));
		Assert.Equal("30分", Fixture.Label(Lab + "ZLayer5/Cost/time"));
		Assert.Equal("[3c8cff]锋刃药剂", Fixture.Label(Lab + "FirstLayer/BagScroll/UIGrid/1/Name"));
		// row 3 has no Name at login, so the bag starts with three potions; the collect test fills
		// this row
		Assert.Null(Fixture.Label(Lab + "FirstLayer/BagScroll/UIGrid/3/Name"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void BrewingChargesMjShowsTheTimeLeftAndCancelGivesHalfBack()
	{
		Fixture.StartAndLogin();
		Fixture.Enter("f4");
		Brew();
		// building the preselected recipe sends GMID 11 and takes 3000 from the starting 20000 mj,
		// leaving 17000
		Assert.Equal(11, Fixture.Sent(TEOperationCode.PotionAction, (int)TEPotionParamCode.Potion_Build).Single().Parameters[(byte)TEPublicParamCode.GMID]);
		Assert.Equal(17000, JalralinAccount.Manager().mj);
		Assert.Equal("正在炼制[3ce63c][升级药剂] ", Fixture.Label(Lab + "ThreeLayer/InTrained/Name"));
		Assert.StartsWith("剩余时间：59分", Fixture.Label(Lab + "ThreeLayer/InTrained/Time"));
		// the cancel button offers half the 3000 cost back: 17000 + 1500 = 18500 after the click
		Assert.Equal("+1500", Fixture.Label(Lab + "ThreeLayer/InTrained/cancel/Label"));

		Fixture.Click(Lab + "ThreeLayer/InTrained/cancel");
		// cancel, speed and collect all send GMID 21 for the brew started with GMID 11, and 21
		// becomes the collected potion's DBID
		Assert.Equal(21, Fixture.Sent(TEOperationCode.PotionAction, (int)TEPotionParamCode.Potion_Delete).Single().Parameters[(byte)TEPublicParamCode.GMID]);
		Assert.Equal(18500, JalralinAccount.Manager().mj);
		Assert.Null(Fixture.Label(Lab + "ThreeLayer/InTrained/Name"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void SpeedUpChargesFwbAndTheCollectedPotionIsInTheBag()
	{
		Fixture.StartAndLogin();
		Fixture.Enter("f4");
		Brew();
		Fixture.Wait(1f);
		// the fwb cost is read from the speed button after a second has passed, so the check
		// against the starting 500 fwb holds whatever the label counted down to
		int cost = int.Parse(Fixture.Label(Lab + "ThreeLayer/InTrained/speed/Label"));
		Fixture.Click(Lab + "ThreeLayer/InTrained/speed");
		Assert.Equal(500 - cost, JalralinAccount.Manager().fwb);
		Assert.Equal(21, Fixture.Sent(TEOperationCode.PotionAction, (int)TEPotionParamCode.Potion_Speed).Single().Parameters[(byte)TEPublicParamCode.GMID]);
		// potion_18_3 shows in PotionMode while the brew is in progress; within 4 s of the
		// speed-up it is gone and ZLayer shows the finished potion
		Assert.Contains("potion_18_3", Fixture.Show(Lab + "ThreeLayer/PotionMode"));
		Fixture.Wait(4f);
		Assert.DoesNotContain("potion_18_3", Fixture.Show(Lab + "ThreeLayer/PotionMode"));
		Assert.Equal("[3ce63c]升级药剂", Fixture.Label(Lab + "ZLayer/InfoData/Title"));

		Fixture.Click(Lab + "ZLayer/BtnCollect");
		Assert.Equal(21, Fixture.Sent(TEOperationCode.PotionAction, (int)TEPotionParamCode.Potion_Collect).Single().Parameters[(byte)TEPublicParamCode.GMID]);
		Fixture.Wait(0.5f);
		// collect appends the potion with DBID 21 to the end of PotionList, and the bag shows it
		// in row 3 after the three login potions
		Assert.Equal(21, MagicPotionManger.getInstance().PotionList.Last().DBID);
		Assert.Equal("[3ce63c]升级药剂", Fixture.Label(Lab + "FirstLayer/BagScroll/UIGrid/3/Name"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void LevelPotionOnAHeroRaisesItsLevelAndEmptiesTheSlot()
	{
		Fixture.StartAndLogin();
		Fixture.Enter("f4");
		// bag row 0 is the level potion; using it opens ZLayer2 to pick a hero
		UseBagPotion(0);
		Assert.Equal("药剂效果：英雄等级提升1级", Fixture.Label(Lab + "ZLayer2/Des/potionEffect"));
		MyHeroInfo archer = JalralinConfig.shared.GetHeroInfoWithGMID(102);
		// hero rows follow GetHeroInfo's order, so the row index is looked up rather than
		// hard-coded
		Fixture.Click(Lab + "ZLayer2/PotionScroll/UIGrid/" + JalralinConfig.shared.GetHeroInfo().IndexOf(archer));
		Assert.Equal("弓手已使用的药剂", Fixture.Label(Lab + "ZLayer2/Des/Des"));
		Fixture.Click(Lab + "ZLayer2/BtnSure");
		// the archer goes from level 3 to 4; the Use request carries potion GMID 13, hero 102 and
		// userType 1 for a hero target
		Assert.Equal(4, archer.Level);
		var use = Fixture.Sent(TEOperationCode.PotionAction, (int)TEPotionParamCode.Potion_Use).Single().Parameters;
		Assert.Equal((13, 102, 1), (use[(byte)TEPublicParamCode.GMID], use[(byte)TEPotionParamCode.users], use[(byte)TEPotionParamCode.userType]));
		// the used potion leaves the bag, so the weapon potion moves up from row 1 to row 0
		Assert.Equal("[3c8cff]锋刃药剂", Fixture.Label(Lab + "FirstLayer/BagScroll/UIGrid/0/Name"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void LevelPotionIsRefusedForAHeroAtThePlayersLevel()
	{
		Fixture.StartAndLogin();
		Fixture.Enter("f4");
		UseBagPotion(0);
		MyHeroInfo knight = JalralinConfig.shared.GetHeroInfoWithGMID(101);
		Fixture.Click(Lab + "ZLayer2/PotionScroll/UIGrid/" + JalralinConfig.shared.GetHeroInfo().IndexOf(knight));
		Fixture.Click(Lab + "ZLayer2/BtnSure");
		// the knight is already at level 5, the player's level, so the UIMagicPotion 27 fly text
		// shows, no Use is sent and the bag keeps all three potions
		Assert.Contains(TELocalization.Localize("UIMagicPotion", "27"), Fixture.FlyTexts());
		Assert.Equal(5, knight.Level);
		Assert.Empty(Fixture.Sent(TEOperationCode.PotionAction, (int)TEPotionParamCode.Potion_Use));
		Assert.Equal(3, MagicPotionManger.getInstance().PotionList.Count);
	}

	[Fact]
	public void WeaponPotionIsPreviewedInTheItemDetailsAndEnchantsTheEquipment()
	{
		Fixture.StartAndLogin();
		Fixture.Enter("f4");
		// bag row 1 is the weapon potion; it targets equipment in ZLayer3, and the helmet is the
		// only goods of kind 1
		UseBagPotion(1);
		Assert.Equal("为[ffffff][铁盔][ffffff]附加攻击+5%", Fixture.Label(Lab + "ZLayer3/SecondRoot/Des"));
		Assert.Equal("该装备尚未附加药剂", Fixture.Label(Lab + "ZLayer3/SecondRoot/haveDes"));
		Fixture.Click(Lab + "ZLayer3/SecondRoot/BtnPreview");
		Fixture.Wait(0.5f);
		Assert.Equal("[ffffff]铁盔", Fixture.Label("DescInfo_DescInfoUI/Camera/Info/Name"));
		Assert.Equal("物理防御:  20", Fixture.Label("DescInfo_DescInfoUI/Camera/Info/Des"));
		Assert.Equal("确定", Fixture.Label("DescInfo_DescInfoUI/Camera/BuyMenu/Label"));
		// the preview's confirm button applies the potion and closes the item details
		Fixture.Click("DescInfo_DescInfoUI/Camera/BuyMenu");
		Assert.Null(TEWindowManager.isOpen(WindowModel.Desc_Info));
		GoodsInfo helmet = BagInfo.Manage().GetKindAllGoods(1).Single();
		// the helmet now lists potion 20104, and the +5% in the description comes back from
		// getEquipPotionEffect as 500
		Assert.Equal(new[] { "20104" }, helmet.PotionList);
		Assert.Equal(500, MagicPotionManger.getInstance().getEquipPotionEffect(helmet, PotionType.Atk));
		var use = Fixture.Sent(TEOperationCode.PotionAction, (int)TEPotionParamCode.Potion_Use).Single().Parameters;
		// for equipment the Use request sends potion GMID 14, user 1 and userType 2
		Assert.Equal((14, 1, 2), (use[(byte)TEPublicParamCode.GMID], use[(byte)TEPotionParamCode.users], use[(byte)TEPotionParamCode.userType]));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void PlayerPotionTakesEffectForItsTimeAndSpeedsTraining()
	{
		// the archer's training ends 1000 s after login, so it is still running while the 10 s
		// below pass
		Fixture.LoginWith(login => ArcherTraining(login, 1000));
		MyHeroInfo archer = JalralinConfig.shared.GetHeroInfoWithGMID(102);
		Fixture.Enter("f4");
		UseBagPotion(2);
		Assert.Equal("[3c8cff]训练加速药剂", Fixture.Label(Lab + "ZLayer4/Name"));
		Fixture.Click(Lab + "ZLayer4/BtnSure");
		int now = TEServerTimer.Instance().CurrentRecordLocal();
		// player potions are kept under PotionUserType.Players with user 10001, the same id sent
		// as users, and last 3600 s from use
		MagicPotionInfo used = MagicPotionManger.getInstance().getPotionInfo(PotionUserType.Players, 10001, PotionType.Pt_HeroTrainning);
		Assert.Equal(now + 3600, used.endTime);
		var use = Fixture.Sent(TEOperationCode.PotionAction, (int)TEPotionParamCode.Potion_Use).Single().Parameters;
		Assert.Equal((15, 10001, 4), (use[(byte)TEPublicParamCode.GMID], use[(byte)TEPotionParamCode.users], use[(byte)TEPotionParamCode.userType]));
		// with the training potion active, 10 s of waiting takes 20 s off the archer's remaining
		// time: left at now becomes left - 20 at now + 10
		int left = TEHeroManger.getInstance().getLastTrainedTime(archer, now);
		Fixture.Wait(10);
		Assert.Equal(left - 20, TEHeroManger.getInstance().getLastTrainedTime(archer, now + 10));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TrainingTimeUpRaisesTheLevelOnTheClock()
	{
		Fixture.LoginWith(login => ArcherTraining(login, 3));
		MyHeroInfo archer = JalralinConfig.shared.GetHeroInfoWithGMID(102);
		// at login the archer is level 3, fills training slot 0 and is the one hero counted in
		// CurrentTrainingC
		Assert.Equal((3, 1), (archer.Level, JalralinConfig.shared.CurrentTrainingC));
		Assert.Same(archer, BuildingGM.Manager().GetIndexTrainingHero(0));
		// no click is needed: once the end time passes on the client's clock the archer reaches
		// level 4, slot 0 empties, EndTraningTime resets to -1 and Hero_UpdateStatue is sent for
		// 102
		Fixture.Wait(4);
		Assert.Null(BuildingGM.Manager().GetIndexTrainingHero(0));
		Assert.Equal((4, 0), (archer.Level, JalralinConfig.shared.CurrentTrainingC));
		Assert.Equal(-1, archer.EndTraningTime);
		Assert.Equal(102, Fixture.Sent(TEOperationCode.HeroAction, (int)TEHeroPParamCode.Hero_UpdateStatue).Single().Parameters[(byte)TEPublicParamCode.GMID]);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void SellingAPotionAsksFirstThenRefundsItsCost()
	{
		Fixture.StartAndLogin();
		Fixture.Enter("f4");
		Fixture.Click(Lab + "FirstLayer/BagScroll/UIGrid/0");
		// row 0, the level potion, sells for +3000, but only after the UIMagicPotion 57 dialog is
		// accepted
		Assert.Equal("+3000", Fixture.Label(Lab + "InfoLayer/InfoBG/Data/Build/removeMenu/Cost"));
		Fixture.Click(Lab + "InfoLayer/InfoBG/Data/Build/removeMenu");
		Assert.Equal(TELocalization.Localize("UIMagicPotion", "57"), Fixture.Label("DialogBox_ui/Camera/Root/Text"));
		Fixture.Click("DialogBox_ui/Camera/Root/BtnOK");
		// 20000 + 3000 = 23000; the delete carries GMID 13, the same id sent when that potion is
		// used
		Assert.Equal(23000, JalralinAccount.Manager().mj);
		Assert.Equal(13, Fixture.Sent(TEOperationCode.PotionAction, (int)TEPotionParamCode.Potion_Delete).Single().Parameters[(byte)TEPublicParamCode.GMID]);
		// the 1.5 s wait lets the bag shift up before row 0 is read again
		Fixture.Wait(1.5f);
		Assert.Equal("[3c8cff]锋刃药剂", Fixture.Label(Lab + "FirstLayer/BagScroll/UIGrid/0/Name"));
		Assert.Equal(1, PlayerPrefs.GetInt("remindMagicPotion"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void BrewingWithoutMoneyChargesAndSendsNothing()
	{
		// login["2"][1] is fwb and login["2"][3] is mj; 0 fwb and 100 mj cannot cover the 3000
		// brew even by exchange, so the MoneyManager 2 dialog appears
		Fixture.LoginWith(login => { login["2"][1] = 0; login["2"][3] = 100; });
		Fixture.Enter("f4");
		Brew();
		Assert.Equal(TELocalization.Localize("MoneyManager", "2"), Fixture.Label("DialogBox_ui/Camera/Root/Text"));
		Fixture.Click("DialogBox_ui/Camera/Root/BtnOK");
		Assert.Equal((100, 0), (JalralinAccount.Manager().mj, JalralinAccount.Manager().fwb));
		// no PotionAction of any kind goes out, and PotionMode stays hidden because no brew
		// started
		Assert.DoesNotContain(GameServerStandIn.Requests, r => r.Code == (byte)TEOperationCode.PotionAction);
		Assert.False(TEWindowManager.isOpen(WindowModel.MagicPotion).transform.Find("Camera/ThreeLayer/PotionMode").gameObject.activeSelf);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void SpeedUpWithoutFwbChargesAndSendsNothing()
	{
		// with 0 fwb the brew still starts on the 20000 mj, but speeding it up hits a dialog
		Fixture.LoginWith(login => login["2"][1] = 0);
		Fixture.Enter("f4");
		Brew();
		Fixture.Click(Lab + "ThreeLayer/InTrained/speed");
		Fixture.Click("DialogBox_ui/Camera/Root/BtnOK");
		// accepting that dialog sends no Potion_Speed, and BeTrained's endTime is still in the
		// future, so the brew keeps running
		Assert.Empty(Fixture.Sent(TEOperationCode.PotionAction, (int)TEPotionParamCode.Potion_Speed));
		Assert.Equal(0, JalralinAccount.Manager().fwb);
		Assert.True(MagicPotionManger.getInstance().BeTrained.endTime > TEServerTimer.Instance().CurrentRecordLocal());
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void BrewingShortOfMjExchangesFwbForTheRestOnce()
	{
		// with 1000 mj the 3000 brew is 2000 short, and the MoneyManager 1 dialog offers that rest
		// for 4 fwb
		Fixture.LoginWith(login => login["2"][3] = 1000);
		Fixture.Enter("f4");
		Brew();
		Assert.Equal(string.Format(TELocalization.Localize("MoneyManager", "1"), 4), Fixture.Label("DialogBox_ui/Camera/Root/Text"));
		Fixture.Click("DialogBox_ui/Camera/Root/BtnOK");
		Fixture.Wait(0.5f);
		// accepting spends all the mj and 4 of the 500 fwb, leaving (0, 496), with exactly one
		// Build sent
		Assert.Equal((0, 496), (JalralinAccount.Manager().mj, JalralinAccount.Manager().fwb));
		Assert.Single(Fixture.Sent(TEOperationCode.PotionAction, (int)TEPotionParamCode.Potion_Build));
		Assert.Empty(EngineLoop.Exceptions);
	}

	/// <summary>
	/// rows of the level gift window; row 0 is the lowest gift not yet taken
	/// </summary>
	const string Gifts = "LevelGift_LevelGiftReward/Camera/RewardList/UIGrid/";

	[Fact]
	public void LevelGiftsNotTakenAreListedAndTakingOneRemovesItsRow()
	{
		Fixture.StartAndLogin();
		Fixture.Click("Main_UI/MainUI/Down/BtnLevelGift");
		// at player level 5, row 0 is the level 4 gift, and 22 rows are active before any gift is
		// taken
		Assert.Equal("当前等级5，4级可领取", Fixture.Label(Gifts + "0/Title"));
		Assert.Equal("[ffffff]魔晶", Fixture.Label(Gifts + "0/RewardItem/0/name"));
		Assert.Equal("X2000", Fixture.Label(Gifts + "0/RewardItem/0/Num"));
		Assert.Equal(22, LevelGiftReward.m_instance._starRewardTabel.transform.Cast<Transform>().Count(c => c.gameObject.activeSelf));

		Fixture.Click(Gifts + "0/GetMenu");
		// taking row 0 sends gift id 1
		Assert.Equal(1, Fixture.Sent(TEOperationCode.ActivityAction, (int)TEActivityParamCode.Activity_LevelGiftReward).Single().Parameters[(byte)TEPublicParamCode.GMID]);
		Fixture.Wait(0.5f);
		// after the reply mj is 21000 and fwb 510, row 0 becomes the level 6 gift and 21 rows
		// remain
		Assert.Equal((21000, 510), (JalralinAccount.Manager().mj, JalralinAccount.Manager().fwb));
		Assert.Equal("当前等级5，6级可领取", Fixture.Label(Gifts + "0/Title"));
		Assert.Equal(21, LevelGiftReward.m_instance._starRewardTabel.transform.Cast<Transform>().Count(c => c.gameObject.activeSelf));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void LevelGiftAboveThePlayersLevelIsNotSent()
	{
		Fixture.StartAndLogin();
		Fixture.Click("Main_UI/MainUI/Down/BtnLevelGift");
		// row 1 is the level 6 gift, above the player's level 5, so the UIActivity 42 fly text
		// shows and nothing is sent
		Fixture.Click(Gifts + "1/GetMenu");
		Assert.Contains(TELocalization.Localize("UIActivity", "42"), Fixture.FlyTexts());
		Assert.Empty(Fixture.Sent(TEOperationCode.ActivityAction, (int)TEActivityParamCode.Activity_LevelGiftReward));
	}

	[Fact]
	public void LevelGiftPotionShowsItsDetails()
	{
		Fixture.StartAndLogin();
		Fixture.Click("Main_UI/MainUI/Down/BtnLevelGift");
		// reward item 2 of row 1 is a potion; its details window has no BuyMenu label, unlike the
		// weapon potion preview, and BtnClose shuts it
		Fixture.Click(Gifts + "1/RewardItem/2");
		Assert.Equal("[3ce63c]力量药剂", Fixture.Label("DescInfo_DescInfoUI/Camera/Info/Name"));
		Assert.Equal("英雄攻击+50", Fixture.Label("DescInfo_DescInfoUI/Camera/Info/Des"));
		Assert.Null(Fixture.Label("DescInfo_DescInfoUI/Camera/BuyMenu/Label"));
		Fixture.Click("DescInfo_DescInfoUI/Camera/BtnClose");
		Assert.Null(TEWindowManager.isOpen(WindowModel.Desc_Info));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void RuneDescriptionListsSetBonusesAndRuneStats()
	{
		Fixture.StartAndLogin();
		Fixture.Enter("f5");
		Fixture.Click("RunePillar_ui/Camera/ZLayer/BtnRuneDesc");
		const string desc = "RunePillar_ui/Camera/RuneDesc/";
		// set bonuses list on the right with their count of equipped runes, 2/2 active and 1/4
		// not, and summed rune stats on the left
		Assert.Equal("[3ce63c]绿色符文套装(2/2)", Fixture.Label(desc + "Right/0/Act"));
		Assert.Equal("装备2个[3ce63c]绿色及以上品质的符文激活", Fixture.Label(desc + "Right/0/ActDesc"));
		Assert.Equal("攻击+5%", Fixture.Label(desc + "Right/0/Info"));
		Assert.Equal("[3c8cff]蓝色符文套装(1/4)   [878787]未激活", Fixture.Label(desc + "Right/1/Act"));
		string stats = Fixture.Label(desc + "Left");
		Assert.Contains("生命:  200\n攻击:  30\n护甲:  0\n吸血:  1.5%", stats);
		// closing the description clears the Left label while BtnRuneDesc stays shown on the rune
		// window
		Fixture.Click(desc + "BtnClose");
		Assert.Null(Fixture.Label(desc + "Left"));
		Assert.Contains("BtnRuneDesc", Fixture.Show("RunePillar_ui/Camera"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void LoginSparFillTheBagAndTheHeroesStats()
	{
		Fixture.StartAndLogin();
		MagicSparManger spar = MagicSparManger.getInstance();
		// login puts one spar, 40101, in the bag and equips 40001 on the knight
		Assert.Equal(40101, spar.SparList.Single().ID);
		MyHeroInfo knight = JalralinConfig.shared.GetHeroInfoWithGMID(101);
		Assert.Equal(40001, knight.SparList.Single().ID);
		// the knight's Atk is asserted as 84 + 20 + 30 = 134 and the archer's as 96 + 30 = 126,
		// with 96 matching the archer's Atk in the training preview
		Assert.Equal(84 + 20 + 30, knight.Atk);
		Assert.Equal(96 + 30, JalralinConfig.shared.GetHeroInfoWithGMID(102).Atk);
	}

	/// <summary>
	/// CrystalLab is the spar draw window entered with f3; SparBag is the bag window its BtnBag
	/// opens
	/// </summary>
	const string CrystalLab = "MagicTrain_MagicTrainBaseUI/Camera/", SparBag = "MagicTrain_MagicTrainBagUI/Camera/";

	[Fact]
	public void CrystalLabDrawShowsTheDrawnSparAndTakesItsMj()
	{
		Fixture.StartAndLogin();
		Fixture.Enter("f3");
		Fixture.Click(CrystalLab + "BtnDrawMj");
		Fixture.Wait(0.5f);
		var draw = Fixture.Sent(TEOperationCode.SparAction, (int)TESparParamCode.Spar_Build).Single().Parameters;
		// an mj draw sends Spar_Build with id 1 and ObjectData false
		Assert.Equal((1, false), (draw[(byte)TESparParamCode.id], draw[(byte)TEPublicParamCode.ObjectData]));
		Assert.Equal("[3c8cff]生命天晶 Lv.1", Fixture.Label(CrystalLab + "Spars/Items/0/Name"));
		// the drawn spar gets DBID 3 next to the login bag spar's 2, and 2000 mj is taken, 20000
		// to 18000, while fwb stays 500
		Assert.Equal(new[] { 2, 3 }, MagicSparManger.getInstance().SparList.Select(p => p.DBID).OrderBy(d => d));
		Assert.Equal((18000, 500), (JalralinAccount.Manager().mj, JalralinAccount.Manager().fwb));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void SparDrawsWithoutMjOrFwbAreRefused()
	{
		Fixture.LoginWith(login => { login["2"][1] = 0; login["2"][3] = 0; });
		Fixture.Enter("f3");
		// both the mj draw and the ten-draw paid in fwb are tried; each shows the MoneyManager 2
		// dialog, which is dismissed before the next click
		foreach (string draw in new[] { "BtnDrawMj", "BtnDrawFwbTen" })
		{
			Fixture.Click(CrystalLab + draw);
			Assert.Equal(TELocalization.Localize("MoneyManager", "2"), Fixture.Label("DialogBox_ui/Camera/Root/Text"));
			Fixture.Click("DialogBox_ui/Camera/Root/BtnOK");
		}
		Assert.Empty(Fixture.Sent(TEOperationCode.SparAction, (int)TESparParamCode.Spar_Build));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void SparDrawShortOfMjIsSentOnceTheExchangeIsAccepted()
	{
		Fixture.LoginWith(login => login["2"][3] = 1000);
		Fixture.Enter("f3");
		Fixture.Click(CrystalLab + "BtnDrawMj");
		// 1000 mj is 1000 short of the 2000 draw and is offered for 2 fwb, the same ratio as the
		// brew's 2000 for 4
		Assert.Equal(string.Format(TELocalization.Localize("MoneyManager", "1"), 2), Fixture.Label("DialogBox_ui/Camera/Root/Text"));
		Fixture.Click("DialogBox_ui/Camera/Root/BtnOK");
		Fixture.Wait(0.5f);
		Assert.Single(Fixture.Sent(TEOperationCode.SparAction, (int)TESparParamCode.Spar_Build));
		Assert.Equal("[3c8cff]生命天晶 Lv.1", Fixture.Label(CrystalLab + "Spars/Items/0/Name"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void SparBagUpgradesEquipsAndTakesOffASpar()
	{
		Fixture.StartAndLogin();
		Fixture.Enter("f3");
		Fixture.Click(CrystalLab + "BtnBag");
		Fixture.Wait(0.5f);
		Assert.Equal("[3c8cff]攻击天晶 Lv.1", Fixture.Label(SparBag + "HeroSpar/Items/0/Name"));
		// upgrading bag row 0 takes spar DBID 2 from Lv.1 to Lv.2 and sends that GMID
		Fixture.Click(SparBag + "Bag/Items/0/BtnUp");
		Assert.Equal("[3c8cff]生命天晶 Lv.2", Fixture.Label(SparBag + "Bag/Items/0/Name"));
		Assert.Equal(2, Fixture.Sent(TEOperationCode.SparAction, (int)TESparParamCode.Spar_UpLV).Single().Parameters[(byte)TEPublicParamCode.GMID]);

		// Heroes item 1 is the archer, who has no spar, so HeroSpar is empty until BtnUse moves
		// the bag spar onto him
		Fixture.Click(SparBag + "Heroes/Items/1");
		Assert.Null(Fixture.Label(SparBag + "HeroSpar/Items/0/Name"));
		Fixture.Click(SparBag + "Bag/Items/0/BtnUse");
		Assert.Equal("[3c8cff]生命天晶 Lv.2", Fixture.Label(SparBag + "HeroSpar/Items/0/Name"));
		Assert.Null(Fixture.Label(SparBag + "Bag/Items/0/Name"));
		// after the upgrade the equipped spar's ID is 40102, one above the login bag spar's 40101
		Assert.Equal(40102, JalralinConfig.shared.GetHeroInfoWithGMID(102).SparList.Single().ID);

		Fixture.Click(SparBag + "HeroSpar/Items/0/BtnUnload");
		Assert.Equal("[3c8cff]生命天晶 Lv.2", Fixture.Label(SparBag + "Bag/Items/0/Name"));
		Assert.Null(Fixture.Label(SparBag + "HeroSpar/Items/0/Name"));
		// equip and unload are both Spar_Use, told apart by UserID: 102 puts it on the archer, -1
		// takes it off
		Assert.Equal(new object[] { 102, -1 }, Fixture.Sent(TEOperationCode.SparAction, (int)TESparParamCode.Spar_Use).Select(r => r.Parameters[(byte)TESparParamCode.UserID]));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void SparUpgradeRaisesItsLevelUpToTheTop()
	{
		Fixture.StartAndLogin();
		MagicSparInfo equipped = MagicSparManger.getInstance().BeUsedList.Single();
		// strengthSparAction on the knight's equipped spar returns true and moves it from 40001
		// Lv.1 to 40002 Lv.2 with Effect 40, sending its GMID 1
		Assert.True(MagicSparManger.getInstance().strengthSparAction(equipped, 0));
		Assert.Equal((40002, 2, 40), (equipped.ID, equipped.LV, equipped.Effect));
		Assert.Equal(1, Fixture.Sent(TEOperationCode.SparAction, (int)TESparParamCode.Spar_UpLV).Single().Parameters[(byte)TEPublicParamCode.GMID]);
		equipped.LV = MagicSparManger.getInstance().MaxSparLV;
		// at MaxSparLV it returns false and sends no second Spar_UpLV
		Assert.False(MagicSparManger.getInstance().strengthSparAction(equipped, 0));
		Assert.Single(Fixture.Sent(TEOperationCode.SparAction, (int)TESparParamCode.Spar_UpLV));
	}

	[Fact]
	public void RecruitingAHeroUnlocksItForTheTeams()
	{
		Fixture.StartAndLogin();
		// HeroBearAction(103, 0, true) unlocks the mage with Pz 1 and Star 1, sends Hero_Build and
		// adds the mage to kind 1's QueueHeroByKind list
		MyHeroInfo mage = TEHeroManger.getInstance().HeroBearAction(103, 0, true);
		Assert.Equal((false, 1, 1), (mage.IsLock, mage.Pz, mage.Star));
		Assert.Equal(103, Fixture.Sent(TEOperationCode.HeroAction, (int)TEHeroPParamCode.Hero_Build).Single().Parameters[(byte)TEPublicParamCode.GMID]);
		Assert.Contains(FightTeamManager.GetManager().QueueHeroByKind(1), t => t.Hero == mage);
	}

	const string Tavern = "HeroBear_heroBearUI/Camera/", Altar = "ImproveHero_ui/Camera/";

	[Fact]
	public void TavernSoulDrawShowsTheSoulItemsAndTakesItsCost()
	{
		Fixture.StartAndLogin();
		Fixture.Enter("f1");
		Assert.Equal("[3c8cff]法师", Fixture.Label(Tavern + "Heroes/Items/2/Name"));
		Fixture.Click(Tavern + "Heroes/Items/2/BtnDraw");
		Fixture.Wait(0.5f);
		// tavern item 2 is the mage; a paid draw sends Hero_ExtralSoul with the hero ID 103
		Assert.Equal(103, Fixture.Sent(TEOperationCode.HeroAction, (int)TEHeroPParamCode.Hero_ExtralSoul).Single().Parameters[(byte)TEHeroPParamCode.ID]);
		Assert.Equal("获得骑士魂魄×2", Fixture.Label(Tavern + "Result"));
		// the draw adds 2 of goods 8201 in kind 9, cuts fwb from 500 to 300 and stores the reply's
		// time in HeroExtralSoulTime
		Assert.Equal(2, BagInfo.Manage().FindGoodsListByID(9, 8201).Single().Num);
		Assert.Equal(300, JalralinAccount.Manager().fwb);
		Assert.Equal(1735776000, FightManger.getInstance().FightData.HeroExtralSoulTime);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TavernSoulDrawIsFreeOnceMayBringTheHeroAndIsThenRefusedWithoutFwb()
	{
		// the second LoginWith argument sets the server's reply to the draw: mj 0, an
		// EndSlipFreeTime and QH 103; with fwb 0 the first draw still goes out and brings the mage
		// itself
		Fixture.LoginWith(login => login["2"][1] = 0, () => Fixture.Reply(TEOperationCode.HeroAction, (int)TEHeroPParamCode.Hero_ExtralSoul, 1,
			((byte)ParameterCode.mj, 0), ((byte)ParameterCode.EndSlipFreeTime, 1735776000), ((byte)ParameterCode.QH, 103)));
		Fixture.Enter("f1");
		Fixture.Click(Tavern + "Heroes/Items/2/BtnDraw");
		Fixture.Wait(0.5f);
		Assert.False(JalralinConfig.shared.GetHeroInfoWithGMID(103).IsLock);
		Assert.Equal("获得新英雄[ffffff]法师", Fixture.Label(Tavern + "Result"));

		// the second draw, with fwb still 0, hits the MoneyManager 2 dialog, so only one
		// Hero_ExtralSoul is ever sent
		Fixture.Click(Tavern + "Heroes/Items/2/BtnDraw");
		Assert.Equal(TELocalization.Localize("MoneyManager", "2"), Fixture.Label("DialogBox_ui/Camera/Root/Text"));
		Fixture.Click("DialogBox_ui/Camera/Root/BtnOK");
		Assert.Single(Fixture.Sent(TEOperationCode.HeroAction, (int)TEHeroPParamCode.Hero_ExtralSoul));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void PowerAltarShowsTheChosenHerosQualityAndSendsItsQualityUp()
	{
		Fixture.StartAndLogin();
		Fixture.Enter("f2");
		// altar item 1 is the archer; BtnPZUp sends its GMID 102 with ObjectData from
		// getMaxPowerFromHeros
		Fixture.Click(Altar + "Heroes/Items/1");
		Assert.Equal(("[3c8cff]弓手", "[3c8cff]蓝色", "1"), (Fixture.Label(Altar + "Hero/Name"), Fixture.Label(Altar + "Hero/Quality"), Fixture.Label(Altar + "Hero/Star")));
		Fixture.Click(Altar + "BtnPZUp");
		var up = Fixture.Sent(TEOperationCode.HeroAction, (int)TEHeroPParamCode.Hero_PZUp).Single().Parameters;
		Assert.Equal((102, TEPublicFunc.getMaxPowerFromHeros()), (up[(byte)TEPublicParamCode.GMID], up[(byte)TEPublicParamCode.ObjectData]));

		//the help's shortcut 0 opens it too
		Fixture.Click(Altar + "BtnClose");
		Fixture.Click("base");
		Fixture.Enter("base");
		Fixture.Click("How_ui/Camera/Tags/Move/View/Strong/0");
		Fixture.Wait(0.5f);
		Fixture.Click("ImproveHero_UpHero/Camera/BtnPZUp");
		// ImproveHero_UpHero, reached from the help, sends the knight's 101 after the archer's 102
		// from the altar
		Assert.Equal(new object[] { 102, 101 }, Fixture.Sent(TEOperationCode.HeroAction, (int)TEHeroPParamCode.Hero_PZUp).Select(r => r.Parameters[(byte)TEPublicParamCode.GMID]));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void PowerAltarQualityUpMovesTheHeroToItsNextPhaseAndNoFurther()
	{
		Fixture.StartAndLogin();
		Fixture.Enter("f2");
		Fixture.Click(Altar + "Heroes/Items/1");
		Fixture.Click(Altar + "BtnPZUp");
		// two quality-ups leave the archer's Star label at 2, while the untouched knight stays at
		// Pz 3 and Star 1
		Fixture.Click(Altar + "BtnPZUp");
		Assert.Equal(("[3c8cff]蓝色", "2"), (Fixture.Label(Altar + "Hero/Quality"), Fixture.Label(Altar + "Hero/Star")));
		MyHeroInfo knight = JalralinConfig.shared.GetHeroInfoWithGMID(101);
		Assert.Equal((3, 1), (knight.Pz, knight.Star));

		Fixture.Click(Altar + "BtnClose");
		Fixture.Click("base");
		Fixture.Enter("n4");
		Fixture.Click(HeroItem(102));
		Fixture.Click(Ground + "FirstLayer/InfoMenu");
		// the training preview then shows the archer's Atk as 119, where it shows 96 before any
		// quality-up
		Assert.Equal("119", Fixture.Label(Ground + "SecondLayer/ProbList/Atk/basePro/baseLB"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TeamOrderMovesAndRemovesAHero()
	{
		Fixture.StartAndLogin();
		FightTeamManager team = FightTeamManager.GetManager();
		// HeroTeamOrderAction(101, 3) moves the knight to fight position 3; position 0 then takes
		// him out of kind 1's fight list
		TEHeroManger.getInstance().HeroTeamOrderAction(101, 3);
		Assert.Equal(3, team.FightHeroByKind(1).Single(t => t.Hero.HeroStaticGMID == 101).HeroFightPos);
		TEHeroManger.getInstance().HeroTeamOrderAction(101, 0);
		Assert.DoesNotContain(team.FightHeroByKind(1), t => t.Hero.HeroStaticGMID == 101);
		// both moves are sent as Hero_SetFightPos, with FightPos 3 then 0
		Assert.Equal(new object[] { 3, 0 }, Fixture.Sent(TEOperationCode.HeroAction, (int)TEHeroPParamCode.Hero_SetFightPos).Select(r => r.Parameters[(byte)TEHeroPParamCode.FightPos]));
	}

	[Fact]
	public void PlayerLevelUpLiftsMercenariesAndMarksTheTavern()
	{
		Fixture.LoginWith(login =>
		{
			login["2"][6] = 1245;
			// index 8 starts the player at level 4, and a mage row for 103 at level 3 with "0_0"
			// in field 10 is appended to the hero list
			login["2"][8] = 4;
			login["4"].AsArray().Add(JsonNode.Parse("[3,10001,103,3,1,1,-1,0,0,0,\"0_0\",\"\",0,0,10,0,0]"));
		});
		Fixture.Wait(1.5f);
		// f1/ef, the tavern's marker, is hidden at first; clicking c1 and BtnClear raises the
		// player to 5
		Assert.False(TESceneMagBase.GetManager().GetScene().Find("f1/ef").gameObject.activeSelf);
		Fixture.Click("c1");
		Fixture.Wait(1);
		Fixture.Click("Main_UI/BuildOp/BtnClear");
		Fixture.Wait(2);
		Assert.Equal(5, JalralinAccount.Manager().Level);
		// the level-up lifts the mage from 3 to 5 but leaves the archer at 3, and shows the marker
		Assert.Equal(5, JalralinConfig.shared.GetHeroInfoWithGMID(103).Level);
		Assert.Equal(3, JalralinConfig.shared.GetHeroInfoWithGMID(102).Level);
		Assert.True(TESceneMagBase.GetManager().GetScene().Find("f1/ef").gameObject.activeSelf);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void LevelUpOpeningAHeroAlreadyInTheTeamLeavesTheTavernUnmarked()
	{
		Fixture.LoginWith(login =>
		{
			login["2"][6] = 1245;
			login["2"][8] = 4;
			// the same setup with "3_3" in place of "0_0" has the mage in team 1's GetHeroList,
			// and the level-up then leaves f1/ef hidden
			login["4"].AsArray().Add(JsonNode.Parse("[3,10001,103,3,1,1,-1,0,0,0,\"3_3\",\"\",0,0,10,0,0]"));
		});
		Fixture.Click("c1");
		Fixture.Wait(1);
		Fixture.Click("Main_UI/BuildOp/BtnClear");
		Fixture.Wait(2);
		Assert.Equal(5, JalralinAccount.Manager().Level);
		Assert.Contains(FightTeamManager.GetManager().GetHeroList(1), t => t.Hero.HeroStaticGMID == 103);
		Assert.False(TESceneMagBase.GetManager().GetScene().Find("f1/ef").gameObject.activeSelf);
		Assert.Empty(EngineLoop.Exceptions);
	}

	/// <summary>
	/// training ground window, entered with n4
	/// </summary>
	const string Ground = "Training_TrainingUI/Camera/";

	//the hero list's item of a hero
	static string HeroItem(int gmid)
	{
		// rows follow GetHeroInfo's order, so the index of the hero with that GMID picks its row
		return Ground + "FirstLayer/Scroll View/Scroll View/UIGrid/" + JalralinConfig.shared.GetHeroInfo().IndexOf(JalralinConfig.shared.GetHeroInfoWithGMID(gmid));
	}

	[Fact]
	public void TrainingGroundListsHeroesAndSlotsAndALockedHeroOffersTheTavern()
	{
		Fixture.StartAndLogin();
		Fixture.Enter("n4");
		Assert.Equal("Lv.5", Fixture.Label(HeroItem(101) + "/bkBG/LV"));
		Assert.Equal("Lv.3", Fixture.Label(HeroItem(102) + "/bkBG/LV"));
		// the locked mage row has no LV label; slot 0 has no lockRoot, slot 1 offers a buy and
		// slot 3 unlocks at a player level
		Assert.Null(Fixture.Label(HeroItem(103) + "/bkBG/LV"));
		Assert.Null(Program.Find(Ground + "FirstLayer/Btm/0/lockRoot"));
		Assert.Contains("buy", Fixture.Show(Ground + "FirstLayer/Btm/1/lockRoot"));
		Assert.Equal("8级解锁", Fixture.Label(Ground + "FirstLayer/Btm/3/lockRoot/lock/Label"));

		// clicking the locked mage opens its description, whose button closes Training and opens
		// the tavern window
		Fixture.Click(HeroItem(103));
		Assert.Equal("前往酒馆", Fixture.Label("Desc_HeroDesc/Camera/Btn/Label"));
		Fixture.Click("Desc_HeroDesc/Camera/Btn");
		Fixture.Wait(0.5f);
		Assert.Null(TEWindowManager.isOpen(WindowModel.Training));
		Assert.NotNull(TEWindowManager.isOpen(WindowModel.HeroBear_UI));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TrainingPreviewShowsTheNextLevelsStats()
	{
		Fixture.StartAndLogin();
		Fixture.Enter("n4");
		Fixture.Click(HeroItem(102));
		Fixture.Click(Ground + "FirstLayer/InfoMenu");
		Assert.Equal("[3c8cff]弓手", Fixture.Label(Ground + "SecondLayer/HeroInfo/HeroName"));
		// the preview shows level 3 going to 4, with Atk 96 +8 and Blood 480 +40
		Assert.Equal(("3", "4"), (Fixture.Label(Ground + "SecondLayer/HeroLVData/LvNum"), Fixture.Label(Ground + "SecondLayer/HeroLVData/Lv1Num")));
		Assert.Equal(("96", "+8"), (Fixture.Label(Ground + "SecondLayer/ProbList/Atk/basePro/baseLB"), Fixture.Label(Ground + "SecondLayer/ProbList/Atk/basePro/addLB")));
		Assert.Equal(("480", "+40"), (Fixture.Label(Ground + "SecondLayer/ProbList/Blood/basePro/baseLB"), Fixture.Label(Ground + "SecondLayer/ProbList/Blood/basePro/addLB")));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TrainingChargesMjAndCancelGivesHalfBack()
	{
		Fixture.StartAndLogin();
		Fixture.Enter("n4");
		Fixture.Click(HeroItem(102));
		// training the archer costs 4000 mj, 20000 to 16000, sends Hero_LVUp with InTrained 13 and
		// lasts 2400 s
		Assert.Equal("[83e610]4000", Fixture.Label(Ground + "FirstLayer/TraingMenus/trainingMenu/Label"));
		Fixture.Click(Ground + "FirstLayer/TraingMenus/trainingMenu");
		Assert.Equal(16000, JalralinAccount.Manager().mj);
		var up = Fixture.Sent(TEOperationCode.HeroAction, (int)TEHeroPParamCode.Hero_LVUp).Single().Parameters;
		Assert.Equal((102, 13), (up[(byte)TEPublicParamCode.GMID], up[(byte)TEHeroPParamCode.InTrained]));
		Assert.Equal("2000", Fixture.Label(Ground + "FirstLayer/TraingMenus/cancelTraining/Label"));
		MyHeroInfo archer = JalralinConfig.shared.GetHeroInfoWithGMID(102);
		Assert.Equal(2400, archer.EndTraningTime - archer.CurrentTrainingTime);
		// the city hero stands at the slot point n4/Animation/n4/1, not at the building's own
		// position
		Vector3 standing = TECityRoleManager.Manger().FindCityHeroByInfo(archer).transform.position;
		Assert.Equal(Program.Find("n4/Animation/n4/1").transform.position, standing);
		Assert.NotEqual(Program.Find("n4").transform.position, standing);

		// cancelling asks with UITraining 3 first and returns 2000 of the 4000, so 16000 becomes
		// 18000
		Fixture.Click(Ground + "FirstLayer/TraingMenus/cancelTraining");
		Assert.Equal(TELocalization.Localize("UITraining", "3"), Fixture.Label("DialogBox_ui/Camera/Root/Text"));
		Fixture.Click("DialogBox_ui/Camera/Root/BtnOK");
		Assert.Equal(18000, JalralinAccount.Manager().mj);
		Assert.Equal(102, Fixture.Sent(TEOperationCode.HeroAction, (int)TEHeroPParamCode.Hero_CancelLVUp).Single().Parameters[(byte)TEPublicParamCode.GMID]);
		// the archer keeps level 3, EndTraningTime goes back to -1 and CurrentTrainingC to 0
		Assert.Equal((3, -1L, 0), (archer.Level, archer.EndTraningTime, JalralinConfig.shared.CurrentTrainingC));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void SpeedingUpTrainingRaisesTheLevelAtOnce()
	{
		Fixture.StartAndLogin();
		Fixture.Enter("n4");
		Fixture.Click(HeroItem(102));
		Fixture.Click(Ground + "FirstLayer/TraingMenus/trainingMenu");
		// right after the start the speed-up is labelled free, so it raises the archer to 4 at
		// once with EndTraningTime -1 and fwb still 500
		Assert.Equal("免费", Fixture.Label(Ground + "FirstLayer/TraingMenus/speedUpTraining/Info/Label"));
		Fixture.Click(Ground + "FirstLayer/TraingMenus/speedUpTraining");
		MyHeroInfo archer = JalralinConfig.shared.GetHeroInfoWithGMID(102);
		Assert.Equal((4, -1L), (archer.Level, archer.EndTraningTime));
		Assert.Equal(102, Fixture.Sent(TEOperationCode.HeroAction, (int)TEHeroPParamCode.Hero_SpeedLVUp).Single().Parameters[(byte)TEPublicParamCode.GMID]);
		Assert.Equal(500, JalralinAccount.Manager().fwb);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TrainingAHeroAtThePlayersLevelIsRefused()
	{
		Fixture.StartAndLogin();
		Fixture.Enter("n4");
		Fixture.Click(HeroItem(101));
		Fixture.Click(Ground + "FirstLayer/TraingMenus/trainingMenu");
		// the knight is at the player's level 5, so UITraining 4 flies up, no Hero_LVUp goes out
		// and mj stays 20000
		Assert.Contains(TELocalization.Localize("UITraining", "4"), Fixture.FlyTexts());
		Assert.Empty(Fixture.Sent(TEOperationCode.HeroAction, (int)TEHeroPParamCode.Hero_LVUp));
		Assert.Equal(20000, JalralinAccount.Manager().mj);
	}

	[Fact]
	public void UnlockingASlotLevelsTheGroundUpAndIsCharged()
	{
		Fixture.StartAndLogin();
		Fixture.Enter("n4");
		Fixture.Click(Ground + "FirstLayer/Btm/1");
		// slot 1's unlock costs 100 fwb and is confirmed through a dialog built from UITraining 24
		Assert.Equal("[83e610]100", Fixture.Label(Ground + "FirstLayer/TraingMenus/BtnUnlock/Label"));
		Fixture.Click(Ground + "FirstLayer/TraingMenus/BtnUnlock");
		Assert.Equal(string.Format(TELocalization.Localize("UITraining", "24"), 100, TELocalization.Localize("UIPublic", "10")), Fixture.Label("DialogBox_ui/Camera/Root/Text"));
		Fixture.Click("DialogBox_ui/Camera/Root/BtnOK");
		Fixture.Wait(0.5f);
		// it sends Building_LevelUp for the ground's GMID 13, g_buyTrainingCount goes from 1 to 2
		// and fwb from 500 to 400
		Assert.Equal(13, Fixture.Sent(TEOperationCode.BuildingAction, (int)TEBuildParamCode.Building_LevelUp).Single().Parameters[(byte)TEPublicParamCode.GMID]);
		Assert.Equal(2, BuildingGM.Manager().g_TrainingModel.g_buyTrainingCount);
		Assert.Equal(400, JalralinAccount.Manager().fwb);
		Fixture.Click(Ground + "FirstLayer/Btm/1");
		// the unlocked slot no longer shows BtnUnlock
		Assert.False(Fixture.Shown(Ground + "FirstLayer/TraingMenus/BtnUnlock"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void UnlockingASlotWithoutFwbChargesAndSendsNothing()
	{
		// with 50 fwb the first dialog is still the price confirm; the MoneyManager 2 dialog
		// appears only after it is accepted
		Fixture.LoginWith(login => login["2"][1] = 50);
		Fixture.Enter("n4");
		Fixture.Click(Ground + "FirstLayer/Btm/1");
		Fixture.Click(Ground + "FirstLayer/TraingMenus/BtnUnlock");
		Fixture.Click("DialogBox_ui/Camera/Root/BtnOK");
		Fixture.Wait(0.5f);
		Assert.Equal(TELocalization.Localize("MoneyManager", "2"), Fixture.Label("DialogBox_ui/Camera/Root/Text"));
		Fixture.Click("DialogBox_ui/Camera/Root/BtnOK");
		// no BuildingAction goes out, and fwb and g_buyTrainingCount stay at 50 and 1
		Assert.DoesNotContain(GameServerStandIn.Requests, r => r.Code == (byte)TEOperationCode.BuildingAction);
		Assert.Equal((50, 1), (JalralinAccount.Manager().fwb, BuildingGM.Manager().g_TrainingModel.g_buyTrainingCount));
		Assert.Empty(EngineLoop.Exceptions);
	}
}

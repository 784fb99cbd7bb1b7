using System.Collections.Generic;
using System.Linq;
using EldaTix;
using ExitGames.Client.Photon;
using TEProtocol;
using UnityEngine;
using Xunit;

//the hero side of the city: potion lab, training ground, level gifts, rune stone, spar and heroes' managers
public class HeroesTests
{
	const string Lab = "MagicPotion_MagicPotionUI/Camera/";

	//the requests of one operation and sub-action sent so far
	static List<Dictionary<byte, object>> Sent(TEOperationCode op, object action)
	{
		return GameServerStandIn.Requests.Where(r => r.Code == (byte)op && r.Parameters[(byte)TEPublicParamCode.Action].Equals((int)action)).Select(r => r.Parameters).ToList();
	}

	static void OpenLab()
	{
		TEWindowManager.OpenWindow(TESceneMagBase.GetManager().GetCurrentScene(), "MagicPotion/MagicPotionUI", TEWindow.WindowLayer.Window, null, WindowModel.MagicPotion);
		Fixture.Wait(0.5f);
	}

	//the texts flying on the screen now
	static List<string> Flying()
	{
		return Object.FindObjectsOfType<TEPublicFunc.FlyWord>().Select(f => f.GetComponent<UILabel>().text).ToList();
	}

	//picks the bag's potion at index and presses use
	static void UseBagPotion(int index)
	{
		Fixture.Click(Lab + "FirstLayer/BagScroll/UIGrid/" + index);
		Fixture.Click(Lab + "InfoLayer/InfoBG/Data/Build/useMenu");
	}

	static void Brew()
	{
		Fixture.Click(Lab + "ZLayer5/improveMenu");
		Fixture.Wait(0.5f);
	}

	[Fact]
	public void PotionLabListsRecipesAndTheBag()
	{
		Fixture.StartAndLogin();
		OpenLab();
		Assert.Equal("[3ce63c]升级药剂配方", Fixture.Label(Lab + "SecondLayer/PaperScroll/UIGrid/0/Name"));
		Assert.Equal("[3ce63c]升级药剂配方", Fixture.Label(Lab + "ZLayer5/SelectData/Name"));
		Fixture.Click(Lab + "SecondLayer/PaperScroll/UIGrid/1");
		Assert.Equal("[3ce63c]力量药剂配方", Fixture.Label(Lab + "ZLayer5/SelectData/Name"));
		Assert.Equal("2000", Fixture.Label(Lab + "ZLayer5/Cost/need"));
		Assert.Equal("30分", Fixture.Label(Lab + "ZLayer5/Cost/time"));
		Assert.Equal("[3c8cff]锋刃药剂", Fixture.Label(Lab + "FirstLayer/BagScroll/UIGrid/1/Name"));
		Assert.Null(Fixture.Label(Lab + "FirstLayer/BagScroll/UIGrid/3/Name"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void BrewingChargesMjShowsTheTimeLeftAndCancelGivesHalfBack()
	{
		Fixture.StartAndLogin();
		OpenLab();
		Brew();
		Assert.Equal(11, Sent(TEOperationCode.PotionAction, TEPotionParamCode.Potion_Build).Single()[(byte)TEPublicParamCode.GMID]);
		Assert.Equal(17000, JalralinAccount.Manager().mj);
		Assert.Equal("正在炼制[3ce63c][升级药剂] ", Fixture.Label(Lab + "ThreeLayer/InTrained/Name"));
		Assert.StartsWith("剩余时间：59分", Fixture.Label(Lab + "ThreeLayer/InTrained/Time"));
		Assert.Equal("+1500", Fixture.Label(Lab + "ThreeLayer/InTrained/cancel/Label"));

		Fixture.Click(Lab + "ThreeLayer/InTrained/cancel");
		Assert.Equal(21, Sent(TEOperationCode.PotionAction, TEPotionParamCode.Potion_Delete).Single()[(byte)TEPublicParamCode.GMID]);
		Assert.Equal(18500, JalralinAccount.Manager().mj);
		Assert.Null(Fixture.Label(Lab + "ThreeLayer/InTrained/Name"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void SpeedUpChargesFwbAndTheCollectedPotionIsInTheBag()
	{
		Fixture.StartAndLogin();
		OpenLab();
		Brew();
		Fixture.Wait(1f);
		int cost = int.Parse(Fixture.Label(Lab + "ThreeLayer/InTrained/speed/Label"));
		Fixture.Click(Lab + "ThreeLayer/InTrained/speed");
		Assert.Equal(500 - cost, JalralinAccount.Manager().fwb);
		Assert.Equal(21, Sent(TEOperationCode.PotionAction, TEPotionParamCode.Potion_Speed).Single()[(byte)TEPublicParamCode.GMID]);
		Assert.Contains("potion_18_3", Fixture.Show(Lab + "ThreeLayer/PotionMode"));
		Fixture.Wait(4f);
		Assert.DoesNotContain("potion_18_3", Fixture.Show(Lab + "ThreeLayer/PotionMode"));
		Assert.Equal("[3ce63c]升级药剂", Fixture.Label(Lab + "ZLayer/InfoData/Title"));

		Fixture.Click(Lab + "ZLayer/BtnCollect");
		Assert.Equal(21, Sent(TEOperationCode.PotionAction, TEPotionParamCode.Potion_Collect).Single()[(byte)TEPublicParamCode.GMID]);
		Fixture.Wait(0.5f);
		Assert.Equal(21, MagicPotionManger.getInstance().PotionList.Last().DBID);
		Assert.Equal("[3ce63c]升级药剂", Fixture.Label(Lab + "FirstLayer/BagScroll/UIGrid/3/Name"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void LevelPotionOnAHeroRaisesItsLevelAndEmptiesTheSlot()
	{
		Fixture.StartAndLogin();
		OpenLab();
		UseBagPotion(0);
		Assert.Equal("药剂效果：英雄等级提升1级", Fixture.Label(Lab + "ZLayer2/Des/potionEffect"));
		MyHeroInfo archer = JalralinConfig.shared.GetHeroInfoWithGMID(102);
		Fixture.Click(Lab + "ZLayer2/PotionScroll/UIGrid/" + JalralinConfig.shared.GetHeroInfo().IndexOf(archer));
		Assert.Equal("弓手已使用的药剂", Fixture.Label(Lab + "ZLayer2/Des/Des"));
		Fixture.Click(Lab + "ZLayer2/BtnSure");
		Assert.Equal(4, archer.Level);
		var use = Sent(TEOperationCode.PotionAction, TEPotionParamCode.Potion_Use).Single();
		Assert.Equal((13, 102, 1), (use[(byte)TEPublicParamCode.GMID], use[(byte)TEPotionParamCode.users], use[(byte)TEPotionParamCode.userType]));
		Assert.Equal("[3c8cff]锋刃药剂", Fixture.Label(Lab + "FirstLayer/BagScroll/UIGrid/0/Name"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void LevelPotionIsRefusedForAHeroAtThePlayersLevel()
	{
		Fixture.StartAndLogin();
		OpenLab();
		UseBagPotion(0);
		MyHeroInfo knight = JalralinConfig.shared.GetHeroInfoWithGMID(101);
		Fixture.Click(Lab + "ZLayer2/PotionScroll/UIGrid/" + JalralinConfig.shared.GetHeroInfo().IndexOf(knight));
		Fixture.Click(Lab + "ZLayer2/BtnSure");
		Assert.Contains(TELocalization.Localize("UIMagicPotion", "27"), Flying());
		Assert.Equal(5, knight.Level);
		Assert.Empty(Sent(TEOperationCode.PotionAction, TEPotionParamCode.Potion_Use));
		Assert.Equal(3, MagicPotionManger.getInstance().PotionList.Count);
	}

	[Fact]
	public void WeaponPotionIsPreviewedInTheItemDetailsAndEnchantsTheEquipment()
	{
		Fixture.StartAndLogin();
		OpenLab();
		UseBagPotion(1);
		Assert.Equal("为[ffffff][铁盔][ffffff]附加攻击+5%", Fixture.Label(Lab + "ZLayer3/SecondRoot/Des"));
		Fixture.Click(Lab + "ZLayer3/SecondRoot/BtnPreview");
		Fixture.Wait(0.5f);
		Assert.Equal("[ffffff]铁盔", Fixture.Label("DescInfo_DescInfoUI/Camera/Info/Name"));
		Assert.Equal("物理防御:  20", Fixture.Label("DescInfo_DescInfoUI/Camera/Info/Des"));
		Assert.Equal("确定", Fixture.Label("DescInfo_DescInfoUI/Camera/BuyMenu/Label"));
		Fixture.Click("DescInfo_DescInfoUI/Camera/BuyMenu");
		Assert.Null(TEWindowManager.isOpen(WindowModel.Desc_Info));
		GoodsInfo helmet = BagInfo.Manage().GetKindAllGoods(1).Single();
		Assert.Equal(new[] { "20104" }, helmet.PotionList);
		Assert.Equal(500, MagicPotionManger.getInstance().getEquipPotionEffect(helmet, PotionType.Atk));
		var use = Sent(TEOperationCode.PotionAction, TEPotionParamCode.Potion_Use).Single();
		Assert.Equal((14, 1, 2), (use[(byte)TEPublicParamCode.GMID], use[(byte)TEPotionParamCode.users], use[(byte)TEPotionParamCode.userType]));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void PlayerPotionTakesEffectForItsTime()
	{
		Fixture.StartAndLogin();
		OpenLab();
		UseBagPotion(2);
		Assert.Equal("[3c8cff]训练加速药剂", Fixture.Label(Lab + "ZLayer4/Name"));
		Fixture.Click(Lab + "ZLayer4/BtnSure");
		int now = TEServerTimer.Instance().CurrentRecordLocal();
		MagicPotionInfo used = MagicPotionManger.getInstance().getPotionInfo(PotionUserType.Players, 10001, PotionType.Pt_HeroTrainning);
		Assert.Equal(now + 3600, used.endTime);
		var use = Sent(TEOperationCode.PotionAction, TEPotionParamCode.Potion_Use).Single();
		Assert.Equal((15, 10001, 4), (use[(byte)TEPublicParamCode.GMID], use[(byte)TEPotionParamCode.users], use[(byte)TEPotionParamCode.userType]));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void SellingAPotionAsksFirstThenRefundsItsCost()
	{
		Fixture.StartAndLogin();
		OpenLab();
		Fixture.Click(Lab + "FirstLayer/BagScroll/UIGrid/0");
		Assert.Equal("+3000", Fixture.Label(Lab + "InfoLayer/InfoBG/Data/Build/removeMenu/Cost"));
		Fixture.Click(Lab + "InfoLayer/InfoBG/Data/Build/removeMenu");
		Assert.Equal(TELocalization.Localize("UIMagicPotion", "57"), Fixture.Label("DialogBox_ui/Camera/Root/Text"));
		Fixture.Click("DialogBox_ui/Camera/Root/BtnOK");
		Assert.Equal(23000, JalralinAccount.Manager().mj);
		Assert.Equal(13, Sent(TEOperationCode.PotionAction, TEPotionParamCode.Potion_Delete).Single()[(byte)TEPublicParamCode.GMID]);
		Fixture.Wait(1.5f);
		Assert.Equal("[3c8cff]锋刃药剂", Fixture.Label(Lab + "FirstLayer/BagScroll/UIGrid/0/Name"));
		Assert.Equal(1, PlayerPrefs.GetInt("remindMagicPotion"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void BrewingWithoutMoneyChargesAndSendsNothing()
	{
		Fixture.StartAndLogin();
		OpenLab();
		JalralinAccount.Manager().mj = 100;
		JalralinAccount.Manager().fwb = 0;
		Brew();
		Assert.Equal(TELocalization.Localize("MoneyManager", "2"), Fixture.Label("DialogBox_ui/Camera/Root/Text"));
		Fixture.Click("DialogBox_ui/Camera/Root/BtnOK");
		Assert.Equal((100, 0), (JalralinAccount.Manager().mj, JalralinAccount.Manager().fwb));
		Assert.Empty(GameServerStandIn.Requests.Where(r => r.Code == (byte)TEOperationCode.PotionAction));
		Assert.False(TEWindowManager.isOpen(WindowModel.MagicPotion).transform.Find("Camera/ThreeLayer/PotionMode").gameObject.activeSelf);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void BrewingShortOfMjExchangesFwbForTheRestOnce()
	{
		Fixture.StartAndLogin();
		OpenLab();
		JalralinAccount.Manager().mj = 1000;
		Brew();
		Assert.Equal(string.Format(TELocalization.Localize("MoneyManager", "1"), 4), Fixture.Label("DialogBox_ui/Camera/Root/Text"));
		Fixture.Click("DialogBox_ui/Camera/Root/BtnOK");
		Fixture.Wait(0.5f);
		Assert.Equal((0, 496), (JalralinAccount.Manager().mj, JalralinAccount.Manager().fwb));
		Assert.Single(Sent(TEOperationCode.PotionAction, TEPotionParamCode.Potion_Build));
		Assert.Empty(EngineLoop.Exceptions);
	}
}

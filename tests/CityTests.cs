using System.Linq;
using EldaTix;
using ExitGames.Client.Photon;
using TEProtocol;
using UnityEngine;
using Xunit;

public class CityTests
{
	const string Ring = "Main_UI/BuildOp/";

	//the ring's buttons that stand raised (the others wait below)
	static string[] Raised()
	{
		UIOperate op = UIOperate.shared;
		return op.transform.Cast<Transform>().Where(t => t.name.StartsWith("Btn") && Mathf.Abs(t.localPosition.y - op.halfRect.y) < 0.01f).Select(t => t.name).OrderBy(n => n).ToArray();
	}

	static void Select(string building)
	{
		Fixture.Click(building);
		Fixture.Wait(1);
	}

	//the building requests of that sub-action sent so far
	static GameServerStandIn.Request[] Sent(TEBuildParamCode action)
	{
		return GameServerStandIn.Requests.Where(r => r.Code == (byte)TEOperationCode.BuildingAction && (int)r.Parameters[(byte)TEPublicParamCode.Action] == (int)action).ToArray();
	}

	static JalralinModel Building(string name)
	{
		return BuildingGM.Manager().GetModeWithName(name);
	}

	static void OpenMine()
	{
		Select("r1");
		Fixture.Click(Ring + "BtnUp");
		Fixture.Wait(1);
	}

	[Fact]
	public void TappingABuildingRaisesItsNameAndButtons()
	{
		Fixture.StartAndLogin();
		Select("r1");
		Assert.Equal("魔晶矿", Fixture.Label(Ring + "Name"));
		Assert.Equal(new[] { "BtnCollect", "BtnUp" }, Raised());
		Assert.False(UIMain.shared._down.activeSelf);
		Assert.Equal("r1", TEMusicManger.Instance().GetComponents<AudioSource>().Last().clip.name);

		Select("r1");
		Assert.True(UIMain.shared._down.activeSelf);
		Assert.Empty(Raised());
		Select("d1");
		Assert.Equal(new[] { "BtnCopy", "BtnSell" }, Raised());
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void EnterOpensTheBuildingsWindow()
	{
		Fixture.StartAndLogin();
		Select("n2");
		Assert.Equal(new[] { "BtnEnter" }, Raised());
		Fixture.Click(Ring + "BtnEnter");
		Fixture.Wait(1);
		Assert.Equal("SoundControl_SoundControlUI", TEWindowManager.isOpen(WindowModel.SoundControl).name);
		Assert.Empty(Raised());
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void MineUpgradeChargesCrystalCountsDownAndFinishes()
	{
		Fixture.StartAndLogin();
		OpenMine();
		Assert.Equal("1000", Fixture.Label("BuildInfo_ui/Camera/Root/Button/MjUp/Label"));
		Fixture.Click("BuildInfo_ui/Camera/Root/Button");
		Fixture.Wait(1);
		Assert.Equal(3, Sent(TEBuildParamCode.Building_LevelUp).Single().Parameters[(byte)TEPublicParamCode.GMID]);
		Assert.Equal(19000, JalralinAccount.Manager().mj);
		Assert.StartsWith("升级到2级还需", Fixture.Label("BuildInfo_ui/Camera/Root/Tips"));

		Fixture.Wait(60);
		Assert.Single(Sent(TEBuildParamCode.Building_UpdateStatue));
		Assert.Equal("2", Fixture.Label("BuildInfo_ui/Camera/Root/Now/Lv"));
		Assert.Equal("需要玩家等级10", Fixture.Label("BuildInfo_ui/Camera/Root/Tips"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void MineSpeedUpPaysRunestonesAndFinishesAtOnce()
	{
		Fixture.StartAndLogin();
		OpenMine();
		Fixture.Click("BuildInfo_ui/Camera/Root/Button");
		Fixture.Wait(1);
		Fixture.Click("BuildInfo_ui/Camera/Root/Button");
		Fixture.Wait(2);
		Assert.Single(Sent(TEBuildParamCode.Building_SpeedLevelUp));
		Assert.Empty(Sent(TEBuildParamCode.Building_UpdateStatue));
		Assert.Equal(499, JalralinAccount.Manager().fwb);
		Assert.Equal(2, Building("r1").mjLevel);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void MineUpgradeShortOfCrystalExchangesRunestonesOnce()
	{
		Fixture.StartAndLogin();
		JalralinAccount.Manager().mj = 400;
		OpenMine();
		Fixture.Click("BuildInfo_ui/Camera/Root/Button");
		Fixture.Click("DialogBox_ui/Camera/Root/BtnOK");
		Fixture.Wait(1);
		Assert.Single(Sent(TEBuildParamCode.Building_LevelUp));
		Assert.Equal(0, JalralinAccount.Manager().mj);
		Assert.Equal(500 - JalralinAccount.Manager().ResChangeFWB(600), JalralinAccount.Manager().fwb);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void MineUpgradeShortOfCrystalAndRunestonesBuysNothing()
	{
		Fixture.StartAndLogin();
		JalralinAccount.Manager().mj = 0;
		JalralinAccount.Manager().fwb = 0;
		OpenMine();
		Fixture.Click("BuildInfo_ui/Camera/Root/Button");
		Assert.Equal(TELocalization.Localize("MoneyManager", "2"), Fixture.Label("DialogBox_ui/Camera/Root/Text"));
		Fixture.Click("DialogBox_ui/Camera/Root/BtnOK");
		Fixture.Wait(1);
		Assert.Empty(Sent(TEBuildParamCode.Building_LevelUp));
		Assert.Equal((0, 0, 1), (JalralinAccount.Manager().mj, JalralinAccount.Manager().fwb, Building("r1").mjLevel));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void CollectingTheMineTakesWhatItMade()
	{
		Fixture.StartAndLogin();
		Fixture.Wait(36);
		MoProducer mine = (MoProducer)Building("r1");
		int made = mine.Produced(TEServerTimer.Instance().CurrentRecordLocal());
		Assert.True(made >= 6);
		Select("r1");
		Fixture.Click(Ring + "BtnCollect");
		Fixture.Wait(1);
		Assert.Equal(3, Sent(TEBuildParamCode.Building_Collect).Single().Parameters[(byte)TEPublicParamCode.GMID]);
		Assert.Equal(20000 + made, JalralinAccount.Manager().mj);
		Assert.Empty(Raised());
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void DraggingABuildingMovesItAndACollisionPutsItBack()
	{
		Fixture.StartAndLogin();
		Select("f1");
		Assert.Equal("", Fixture.Command("drag f1 192 0"));
		Fixture.Wait(1);
		Assert.Equal((13, 4), (Building("f1").unitTopL.x, Building("f1").unitTopL.y));
		Assert.Equal("13_4", Sent(TEBuildParamCode.Building_Move).Single().Parameters[16]);

		Fixture.Command("drag f1 -2000 0");
		Fixture.Wait(1);
		Assert.Equal((13, 4), (Building("f1").unitTopL.x, Building("f1").unitTopL.y));
		Assert.Single(Sent(TEBuildParamCode.Building_Move));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void SellingADecorationPaysItsPriceInCrystal()
	{
		Fixture.StartAndLogin();
		Select("d1");
		Fixture.Click(Ring + "BtnSell");
		Assert.Equal("确定出售花坛吗？可获得50魔晶", Fixture.Label("DialogBox_ui/Camera/Root/Text"));
		Fixture.Click("DialogBox_ui/Camera/Root/BtnOK");
		Fixture.Wait(2);
		Assert.Equal(15, Sent(TEBuildParamCode.Building_Sell).Single().Parameters[(byte)TEPublicParamCode.GMID]);
		Assert.Equal(20050, JalralinAccount.Manager().mj);
		Assert.Null(TESceneMagBase.GetManager().GetScene().Find("d1"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ClearingClutterTakesTheServersReward()
	{
		Fixture.StartAndLogin();
		Select("c1");
		Assert.Equal("50", Fixture.Label(Ring + "BtnClear/Sprite/Num"));
		Fixture.Click(Ring + "BtnClear");
		Fixture.Wait(2);
		Assert.Equal(14, Sent(TEBuildParamCode.Building_Sell).Single().Parameters[(byte)TEPublicParamCode.GMID]);
		Assert.Equal(505, JalralinAccount.Manager().fwb);
		Assert.Null(TESceneMagBase.GetManager().GetScene().Find("c1"));
		Assert.Contains(TEMusicManger.Instance().GetComponents<AudioSource>(), s => s.clip.name == "base_clear_stone");
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void CopyingADecorationPlacesAnotherBesideIt()
	{
		Fixture.StartAndLogin();
		Select("d1");
		int sent = GameServerStandIn.Requests.Count;
		Fixture.Click(Ring + "BtnCopy");
		Fixture.Wait(1);
		JalralinModel copy = BuildingGM.Manager()._otherBuildings.Single(b => b.name == "d1" && b.GMID == 0);
		Assert.Equal(0, copy.level);
		Assert.Equal(1, Mathf.Max(Mathf.Abs(copy.unitTopL.x - 16), Mathf.Abs(copy.unitTopL.y - 20)));
		Assert.Equal(sent, GameServerStandIn.Requests.Count);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void CopyPastTheLevelsLimitOnlyTellsThePlayer()
	{
		Fixture.StartAndLogin();
		Select("z1");
		int sent = GameServerStandIn.Requests.Count;
		Fixture.Click(Ring + "BtnCopy");
		Assert.Contains("FlyWord: " + TELocalization.Localize("UIShop", "7"), Fixture.Show("Main_UI/MainUI"));
		Assert.Equal(1, BuildingGM.Manager().GetBuildingCount("z1"));
		Assert.Equal(sent, GameServerStandIn.Requests.Count);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void RotatingADecorationSendsItsAngle()
	{
		Fixture.StartAndLogin();
		Select("z1");
		Fixture.Click(Ring + "BtnRoate");
		Fixture.Wait(1);
		Assert.Equal(45, Sent(TEBuildParamCode.Building_Move).Single().Parameters[17]);
		Assert.Equal(45, Mathf.RoundToInt(Building("z1").transform.Find("Animation/z1").localEulerAngles.y));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void SwitchingTheRuneStoneOffAndOn()
	{
		Fixture.StartAndLogin();
		Select("f5");
		GameObject shade = Building("f5").transform.Find("ui_52").gameObject;
		Assert.True(shade.activeSelf);
		Fixture.Click(Ring + "BtnFWS");
		Fixture.Wait(1);
		Assert.Equal(0, Sent(TEBuildParamCode.Building_Active).Last().Parameters[18]);
		Assert.False(shade.activeSelf);
		Assert.Equal("MainUI_FWS", UIOperate.shared.btnFWS.Find("Sprite").GetComponent<UISprite>().spriteName);
		Fixture.Click(Ring + "BtnFWS");
		Fixture.Wait(1);
		Assert.Equal(1, Sent(TEBuildParamCode.Building_Active).Last().Parameters[18]);
		Assert.True(shade.activeSelf);
		Assert.Empty(EngineLoop.Exceptions);
	}
}

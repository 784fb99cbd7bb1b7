/*
 * Drives the city scene end to end through Fixture and checks what each player action sends and
 * changes. Each test logs in, clicks UI paths or sends drag commands, and lets simulated seconds
 * pass. It then checks the requests sent, matched by operation and sub-code, along with account
 * balances, labels, sounds and scene objects. Every test also checks that EngineLoop.Exceptions
 * stays empty. The small helpers select a building, open the mine's upgrade window or the strength
 * window, and read which ring buttons are raised. The figures follow from the login state the
 * tests see: 20000 crystal, 500 runestones and 10 strength.
 */
using System;
using System.Linq;
using EldaTix;
using ExitGames.Client.Photon;
using TEProtocol;
using UnityEngine;
using Xunit;

public class CityTests
{
	/// <summary>
	/// Path prefix of the ring of building buttons under the main UI.
	/// </summary>
	const string Ring = "Main_UI/BuildOp/";

	//the ring's buttons that stand raised (the others wait below)
	static string[] Raised()
	{
		UIOperate op = UIOperate.shared;
		// A button counts as raised when its local y is within 0.01 of halfRect.y; names are
		// sorted so tests can compare whole arrays.
		return op.transform.Cast<Transform>().Where(t => t.name.StartsWith("Btn") && Mathf.Abs(t.localPosition.y - op.halfRect.y) < 0.01f).Select(t => t.name).OrderBy(n => n).ToArray();
	}

	static void Select(string building)
	{
		// One second is enough for the ring to move its buttons; selecting the same building again
		// lowers them.
		Fixture.Click(building);
		Fixture.Wait(1);
	}

	static JalralinModel Building(string name)
	{
		return BuildingGM.Manager().GetModeWithName(name);
	}

	static void OpenMine()
	{
		// The mine's upgrade button opens the BuildInfo window used by the upgrade tests.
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
		// r1 raises three buttons while the lower main bar hides, and the last sound played is a
		// clip named r1.
		Assert.Equal(new[] { "BtnCollect", "BtnSell", "BtnUp" }, Raised());
		Assert.False(UIMain.shared._down.activeSelf);
		Assert.Equal("r1", TEMusicManger.Instance().GetComponents<AudioSource>().Last().clip.name);

		// A second tap on the same building lowers the ring and shows the bar again; d1 then
		// raises only copy and sell.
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
		// n2 raises only Enter, which opens the sound window and lowers the ring.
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
		// The upgrade request carries r1's GMID 3, and crystal drops by the 1000 shown: 20000 to
		// 19000.
		Assert.Equal(3, Fixture.Sent(TEOperationCode.BuildingAction, (int)TEBuildParamCode.Building_LevelUp).Single().Parameters[(byte)TEPublicParamCode.GMID]);
		Assert.Equal(19000, JalralinAccount.Manager().mj);
		Assert.StartsWith("升级到2级还需", Fixture.Label("BuildInfo_ui/Camera/Root/Tips"));

		// After 60 seconds the build time runs out, one status update is sent and level 2 then
		// needs player level 10.
		Fixture.Wait(60);
		Assert.Single(Fixture.Sent(TEOperationCode.BuildingAction, (int)TEBuildParamCode.Building_UpdateStatue));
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
		// Clicking the same button again during the build speeds it up: runestones go 500 to 499,
		// level 2 is reached and no status update is sent.
		Fixture.Click("BuildInfo_ui/Camera/Root/Button");
		Fixture.Wait(2);
		Assert.Single(Fixture.Sent(TEOperationCode.BuildingAction, (int)TEBuildParamCode.Building_SpeedLevelUp));
		Assert.Empty(Fixture.Sent(TEOperationCode.BuildingAction, (int)TEBuildParamCode.Building_UpdateStatue));
		Assert.Equal(499, JalralinAccount.Manager().fwb);
		Assert.Equal(2, Building("r1").mjLevel);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void MineUpgradeShortOfCrystalExchangesRunestonesOnce()
	{
		Fixture.StartAndLogin();
		// With 400 crystal and a 1000 cost, the shortfall is 600; confirming spends all 400 and
		// pays ResChangeFWB(600) in runestones.
		JalralinAccount.Manager().mj = 400;
		OpenMine();
		Fixture.Click("BuildInfo_ui/Camera/Root/Button");
		Fixture.Click("DialogBox_ui/Camera/Root/BtnOK");
		Fixture.Wait(1);
		Assert.Single(Fixture.Sent(TEOperationCode.BuildingAction, (int)TEBuildParamCode.Building_LevelUp));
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
		// With neither currency the dialog shows the not-enough text and confirming sends nothing.
		Assert.Equal(TELocalization.Localize("MoneyManager", "2"), Fixture.Label("DialogBox_ui/Camera/Root/Text"));
		Fixture.Click("DialogBox_ui/Camera/Root/BtnOK");
		Fixture.Wait(1);
		Assert.Empty(Fixture.Sent(TEOperationCode.BuildingAction, (int)TEBuildParamCode.Building_LevelUp));
		Assert.Equal((0, 0, 1), (JalralinAccount.Manager().mj, JalralinAccount.Manager().fwb, Building("r1").mjLevel));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void CollectingTheMineTakesWhatItMade()
	{
		Fixture.StartAndLogin();
		Fixture.Wait(36);
		MoProducer mine = (MoProducer)Building("r1");
		// Produced is read at the current time after 36 seconds; collecting must add exactly that
		// amount to 20000.
		int made = mine.Produced(TEServerTimer.Instance().CurrentRecordLocal());
		Assert.True(made >= 6);
		Select("r1");
		Fixture.Click(Ring + "BtnCollect");
		Fixture.Wait(1);
		Assert.Equal(3, Fixture.Sent(TEOperationCode.BuildingAction, (int)TEBuildParamCode.Building_Collect).Single().Parameters[(byte)TEPublicParamCode.GMID]);
		Assert.Equal(20000 + made, JalralinAccount.Manager().mj);
		Assert.Empty(Raised());
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void DraggingABuildingMovesItAndACollisionPutsItBack()
	{
		// Graphics quality is set before the game starts.
		Fixture.StartAndLogin(() => PlayerPrefs.SetInt("GameQuality", 1));
		Select("f1");
		// 192 px is three grid units, which would overlap another building, so f1 stays at (10,
		// 4), the refusal sound plays and no Move is sent.
		Assert.Equal("", Fixture.Command("drag f1 192 0"));
		Fixture.Wait(1);
		Assert.Equal((10, 4), (Building("f1").unitTopL.x, Building("f1").unitTopL.y));
		Assert.Empty(Fixture.Sent(TEOperationCode.BuildingAction, (int)TEBuildParamCode.Building_Move));
		Assert.Contains(TEMusicManger.Instance().GetComponents<AudioSource>(), s => s.clip.name == "base_PutBuild_no");

		// -128 px is two units, to (8, 4); the Move request carries the new spot as "x_y" in
		// parameter 16.
		Fixture.Command("drag f1 -128 0");
		Fixture.Wait(1);
		Assert.Equal((8, 4), (Building("f1").unitTopL.x, Building("f1").unitTopL.y));
		Assert.Equal("8_4", Fixture.Sent(TEOperationCode.BuildingAction, (int)TEBuildParamCode.Building_Move).Single().Parameters[16]);

		// A drag far off the map leaves f1 where it was, and the Move count stays at one.
		Fixture.Command("drag f1 -2000 0");
		Fixture.Wait(1);
		Assert.Equal((8, 4), (Building("f1").unitTopL.x, Building("f1").unitTopL.y));
		Assert.Single(Fixture.Sent(TEOperationCode.BuildingAction, (int)TEBuildParamCode.Building_Move));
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
		// Selling sends d1's GMID 15 and pays 50 crystal: 20000 to 20050.
		Assert.Equal(15, Fixture.Sent(TEOperationCode.BuildingAction, (int)TEBuildParamCode.Building_Sell).Single().Parameters[(byte)TEPublicParamCode.GMID]);
		Assert.Equal(20050, JalralinAccount.Manager().mj);
		Assert.Null(TESceneMagBase.GetManager().GetScene().Find("d1"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ClearingClutterTakesTheServersReward()
	{
		Fixture.StartAndLogin();
		Select("c1");
		// Clearing costs 50 crystal and goes out as a Sell of GMID 14; the reply's reward brings
		// runestones from 500 to 505.
		Assert.Equal("50", Fixture.Label(Ring + "BtnClear/Sprite/Num"));
		Fixture.Click(Ring + "BtnClear");
		Fixture.Wait(2);
		Assert.Equal(14, Fixture.Sent(TEOperationCode.BuildingAction, (int)TEBuildParamCode.Building_Sell).Single().Parameters[(byte)TEPublicParamCode.GMID]);
		Assert.Equal((505, 19950), (JalralinAccount.Manager().fwb, JalralinAccount.Manager().mj));
		Assert.Null(TESceneMagBase.GetManager().GetScene().Find("c1"));
		Assert.Contains(TEMusicManger.Instance().GetComponents<AudioSource>(), s => s.clip.name == "base_clear_stone");
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ACopiedDecorationIsCreatedOnTheServerForItsCostThenMovedAndSold()
	{
		Fixture.StartAndLogin();
		Select("d1");
		Fixture.Click(Ring + "BtnCopy");
		Fixture.Wait(1);
		// The copy has GMID 0 until the server creates it, and sits one grid step in any direction
		// from (16, 20).
		JalralinModel copy = BuildingGM.Manager()._otherBuildings.Single(b => b.name == "d1" && b.GMID == 0);
		Assert.Equal(1, Mathf.Max(Mathf.Abs(copy.unitTopL.x - 16), Mathf.Abs(copy.unitTopL.y - 20)));
		Assert.Empty(Fixture.Sent(TEOperationCode.BuildingAction, (int)TEBuildParamCode.Building_Create));

		Fixture.Click("Main_UI/BuildUI/yes");
		Fixture.Wait(1);
		var sent = Fixture.Sent(TEOperationCode.BuildingAction, (int)TEBuildParamCode.Building_Create).Single().Parameters;
		// Parameters 15-17 carry the name, the "x_y" spot and 0; the server then gives GMID 100,
		// and 100 crystal is spent.
		Assert.Equal(("d1", copy.unitTopL.x + "_" + copy.unitTopL.y, 0), (sent[15], sent[16], sent[17]));
		Assert.Equal((100, 1, 19900), (copy.GMID, copy.level, JalralinAccount.Manager().mj));
		Assert.False(Fixture.Shown("Main_UI/BuildUI"));
		Assert.Equal(new[] { "BtnCopy", "BtnSell" }, Raised());

		// A 64 px drag is one unit, so the copy's Move and later Sell are sent with its new GMID
		// 100.
		EasyTouch.Drag(copy.gameObject, new Vector2(0, 64), () => Fixture.Wait(EngineLoop.FrameTime));
		Fixture.Wait(1);
		Assert.Equal(100, Fixture.Sent(TEOperationCode.BuildingAction, (int)TEBuildParamCode.Building_Move).Single().Parameters[(byte)TEPublicParamCode.GMID]);
		Fixture.Click(Ring + "BtnSell");
		Fixture.Click("DialogBox_ui/Camera/Root/BtnOK");
		Fixture.Wait(2);
		Assert.Equal(100, Fixture.Sent(TEOperationCode.BuildingAction, (int)TEBuildParamCode.Building_Sell).Single().Parameters[(byte)TEPublicParamCode.GMID]);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ARefusedCreateTakesTheNewBuildingAwayAndNothingElse()
	{
		// The reply rule is set before login so the Create request is answered with 0, a refusal.
		Fixture.StartAndLogin(() => Fixture.Reply(TEOperationCode.BuildingAction, (int)TEBuildParamCode.Building_Create, 0));
		Select("d1");
		Fixture.Click(Ring + "BtnCopy");
		Fixture.Wait(1);
		Fixture.Click("Main_UI/BuildUI/yes");
		Fixture.Wait(1);
		// The copy is removed and no crystal is spent, but the selection effect stays and d1 can
		// still be selected.
		Assert.Equal(1, BuildingGM.Manager().GetBuildingCount("d1"));
		Assert.Equal(20000, JalralinAccount.Manager().mj);
		Assert.NotNull(TESceneMagBase.GetManager().GetScene().Find("BuildEffect/BuildSelect"));
		Select("d1");
		Assert.Equal(new[] { "BtnCopy", "BtnSell" }, Raised());
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void CopyPastTheLevelsLimitOnlyTellsThePlayer()
	{
		Fixture.StartAndLogin();
		Select("z1");
		// Request count taken before the click, to show that the copy sends nothing.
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
		// Parameter 17 carries the angle, and the building's Animation/z1 child turns by the same
		// 45 degrees.
		Assert.Equal(45, Fixture.Sent(TEOperationCode.BuildingAction, (int)TEBuildParamCode.Building_Move).Single().Parameters[17]);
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
		// The first click switches off with 0 in parameter 18 and hides the ui_52 child; the
		// second sends 1 and shows it again.
		Assert.Equal(0, Fixture.Sent(TEOperationCode.BuildingAction, (int)TEBuildParamCode.Building_Active).Last().Parameters[18]);
		Assert.False(shade.activeSelf);
		Assert.Equal("MainUI_FWS", UIOperate.shared.btnFWS.Find("Sprite").GetComponent<UISprite>().spriteName);
		Fixture.Click(Ring + "BtnFWS");
		Fixture.Wait(1);
		Assert.Equal(1, Fixture.Sent(TEOperationCode.BuildingAction, (int)TEBuildParamCode.Building_Active).Last().Parameters[18]);
		Assert.True(shade.activeSelf);
		Assert.Empty(EngineLoop.Exceptions);
	}

	//the part of the day on the device's clock: bt day 6-17, hh dusk 17-19, hy night
	static string PartOfDay()
	{
		int hour = DateTime.Now.Hour;
		// Example: 16:59 gives "bt", 17:00 "hh", 19:00 and 5:59 "hy".
		return hour >= 6 && hour < 17 ? "bt" : hour >= 17 && hour < 19 ? "hh" : "hy";
	}

	[Fact]
	public void SoundSettingsChangeTheMusicAndABackgroundTapSavesThem()
	{
		Fixture.StartAndLogin();
		Fixture.Enter("n2");
		const string Win = "SoundControl_SoundControlUI/Camera/control/";
		Fixture.Click(Win + "Music/Volume/Plus");
		Fixture.Click(Win + "Effect/Volume/Minus");
		Assert.Equal("", Fixture.Command("drag " + Win + "Effect/Volume/silder -98 0"));
		Fixture.Click(Win + "Music/Menu");
		TEMusicManger music = TEMusicManger.Instance();
		// Expected after plus, minus and the slider drag: music 81, effects 30, music muted by the
		// menu, effects not muted; muting also stops the city music.
		Assert.Equal((81, 30, true, false), (music.BGMusicP, music.EffectP, music.MuteMusic, music.MuteEffect));
		Assert.NotNull(Program.Find(Win + "Music/Volume/Mute"));
		Assert.Null(Program.Find(Win + "Music/Volume/silder"));
		Assert.False(music.GetAudioSourceBySubName("BGMusic").isPlaying);

		Fixture.Click("SoundControl_SoundControlUI/Camera/BlurBK");
		Fixture.Wait(1);
		Assert.Null(TEWindowManager.isOpen(WindowModel.SoundControl));
		// Tapping the blurred background closes the window and saves the settings as strings, with
		// flags as "1" and "0".
		Assert.Equal(("81", "30", "1", "0"), (PlayerPrefs.GetString("BGMusicP"), PlayerPrefs.GetString("EffectP"), PlayerPrefs.GetString("MuteMusic"), PlayerPrefs.GetString("MuteEffect")));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheCityPlaysTheMusicOfTheTimeOfDayAndButtonsClick()
	{
		Fixture.StartAndLogin();
		AudioSource city = TEMusicManger.Instance().GetAudioSourceBySubName("BGMusic");
		// The city music clip name ends with the device's part of the day.
		Assert.Equal("BGMusic_Normal_" + PartOfDay(), city.clip.name);
		Assert.True(city.isPlaying && city.loop);
		Fixture.Enter("n2");
		Assert.Contains(TEMusicManger.Instance().GetComponents<AudioSource>(), s => s.clip.name == "base_btn" && s.isPlaying);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void DraggingTheGroundPansTheCameraWithTheMainWindowHidden()
	{
		Fixture.StartAndLogin();
		Vector3 before = JalralinCamera.shared.transform.position;
		bool? shownWhileDragging = null;
		// Records whether the main window was shown during the drag; it is removed in finally so a
		// failed assert leaves no handler behind.
		EasyTouch.GestureHandler watch = g => shownWhileDragging = UIMain.shared.gameObject.activeInHierarchy;
		EasyTouch.On_Drag += watch;
		try
		{
			Assert.Equal("", Fixture.Command("drag otherCompent/maincity 128 -64"));
		}
		finally
		{
			EasyTouch.On_Drag -= watch;
		}
		Vector3 moved = JalralinCamera.shared.transform.position - before;
		// The 128, -64 drag moves the camera by (-2, 0, 1), compared after rounding to hundredths.
		Assert.Equal((-2f, 0f, 1f), (Mathf.Round(moved.x * 100) / 100, Mathf.Round(moved.y * 100) / 100, Mathf.Round(moved.z * 100) / 100));
		Assert.False(shownWhileDragging);
		Assert.True(UIMain.shared.gameObject.activeInHierarchy);
		Assert.False(BuildingGM.Manager().IsBuildingState);
		Assert.Null(BuildingGM.Manager().SelectModel);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void AWindowOverTheCityShowsItBlurredAndHidesItsCameras()
	{
		Fixture.StartAndLogin();
		Fixture.Enter("n2");
		Fixture.Wait(0.5f);
		TkUICamera camera = TEWindowManager.isOpen(WindowModel.SoundControl).GetComponentInChildren<TkUICamera>();
		Assert.Equal("blur", camera._blurBkTex.mainTexture.name);
		Assert.Same(TESceneMagBase.GetManager().CityTexture, camera._blurBkTex.mainTexture);
		// While a window covers the city both cameras draw no layers (mask 0); after it closes
		// they draw all of them (-1).
		Assert.Equal((0, 0), (JalralinCamera.shared.mCamera.cullingMask, UIMain.shared.uiCamera.cullingMask));
		Fixture.Click("SoundControl_SoundControlUI/Camera/BlurBK");
		Fixture.Wait(1);
		Assert.Equal((-1, -1), (JalralinCamera.shared.mCamera.cullingMask, UIMain.shared.uiCamera.cullingMask));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheCityGroundTakesTheLightmapOfTheTimeOfDay()
	{
		Fixture.StartAndLogin();
		Material ground = (Material)JalralinResLoaderManager.Shared().GetCacheAsset("city/lightmap", "tm_ground", typeof(Material));
		Assert.Equal("tm_ground_" + PartOfDay(), ground.mainTexture.name);
		//the clock's check each minute: dusk all day, then night all day
		JalralinTimerMaterialCtrl.shared.duskHour = 0;
		JalralinTimerMaterialCtrl.shared.nightHour = 24;
		Fixture.Wait(60);
		Assert.Equal("tm_ground_hh", ground.mainTexture.name);
		// Night from hour 0 makes every hour night.
		JalralinTimerMaterialCtrl.shared.nightHour = 0;
		Fixture.Wait(60);
		Assert.Equal("tm_ground_hy", ground.mainTexture.name);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheDragonBreathesFireAndFliesItsPath()
	{
		Fixture.StartAndLogin();
		JalralinDragon dragon = UnityEngine.Object.FindObjectOfType<JalralinDragon>();
		Assert.True(dragon.transform.Find("Dragon_0").gameObject.activeSelf);
		// Waits up to 15 seconds for the dragon to start flying, then checks that it has left its
		// first path point.
		Fixture.RunUntil(() => dragon.dragonAnim.GetBool("fly"), 15);
		Fixture.Wait(1);
		Assert.NotEqual(DragonyFlySytstem.shared.airSystem.pathPoints[0].position, dragon.transform.position);
		Assert.Empty(EngineLoop.Exceptions);
	}

	//the stage map's strength bar, its + button
	static void OpenStrength()
	{
		// Opens the stage map from the PVE button, then presses + on its strength bar.
		Fixture.Click("Main_UI/MainUI/Down/DownLeft/root/btnPve");
		Fixture.Click("FightEnter_ui/Camera/Wins/CheckpointUI/CheckpointUI");
		Fixture.Wait(1);
		Fixture.Click("CheckpointUI_CheckpointUI/Camera/TR/Strength/BtnAdd");
		Fixture.Wait(1);
	}

	[Fact]
	public void StrengthOutsideTheFreeHoursIsBoughtWithRunestones()
	{
		Fixture.StartAndLogin();
		OpenStrength();
		Assert.Null(Program.Find("FreeStrength_ui/Camera/Layer"));
		// Outside the free hours the window shows only the buy view: 50 runestones for 10
		// strength, 5 buys left today.
		Assert.Equal("花费50符文币购买10点体力", Fixture.Label("FreeStrength_ui/Camera/Buy/LabelBuy"));
		Assert.Equal("今日还可购买5次", Fixture.Label("FreeStrength_ui/Camera/Buy/LabelTimes"));
		Fixture.Click("FreeStrength_ui/Camera/BtnGet");
		Fixture.Wait(1);
		Assert.Single(Fixture.Sent(TEOperationCode.VisitPlayerAction, (int)TEVisitParamCode.Visit_BuyStrength));
		// After one purchase, runestones go 500 to 450, strength 10 to 20 and the buy count to 1.
		Assert.Equal((450, 20, 1), (JalralinAccount.Manager().fwb, FightManger.getInstance().FightData.Strength, FightManger.getInstance().FightData.BuyStrength));
		Assert.Equal("20/50", Fixture.Label("CheckpointUI_CheckpointUI/Camera/TR/Strength/Num"));
		Assert.Null(TEWindowManager.isOpen(WindowModel.FreeStrength));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void StrengthShortOfRunestonesIsNotBought()
	{
		Fixture.StartAndLogin();
		// 10 runestones are below the 50 price, so the purchase stops at the not-enough dialog.
		JalralinAccount.Manager().fwb = 10;
		OpenStrength();
		Fixture.Click("FreeStrength_ui/Camera/BtnGet");
		Assert.Equal(TELocalization.Localize("MoneyManager", "2"), Fixture.Label("DialogBox_ui/Camera/Root/Text"));
		Fixture.Click("DialogBox_ui/Camera/Root/BtnOK");
		Fixture.Wait(1);
		Assert.Empty(Fixture.Sent(TEOperationCode.VisitPlayerAction, (int)TEVisitParamCode.Visit_BuyStrength));
		Assert.Equal((10, 10), (JalralinAccount.Manager().fwb, FightManger.getInstance().FightData.Strength));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void StrengthInTheFreeHoursIsFetchedFromTheServer()
	{
		// Runs in a fixed time zone so that the local noon timestamp lands in the 12-13 free slot.
		Fixture.InZone("Asia/Shanghai", FetchTheFreeStrengthOnceAtNoon);
	}

	static void FetchTheFreeStrengthOnceAtNoon()
	{
		long noon = TEStaticDataManger.UNIX_TIMESTAMP(new DateTime(2025, 1, 1, 12, 30, 0, DateTimeKind.Local));
		// Puts the 12:30 timestamp into the login reply before logging in.
		Fixture.LoginWith(login => login["0"][1] = noon);
		OpenStrength();
		Assert.Null(Program.Find("FreeStrength_ui/Camera/Buy"));
		Assert.Equal("x10", Fixture.Label("FreeStrength_ui/Camera/Layer/BG2/Num"));
		Assert.Equal("12:00 - 13:00", Fixture.Label("FreeStrength_ui/Camera/Layer/BG1/Label1"));
		Fixture.Click("FreeStrength_ui/Camera/BtnGet");
		Fixture.Wait(1);
		// The claim sends the client time, which is at least the noon stamp.
		Assert.True((int)Fixture.Sent(TEOperationCode.VisitPlayerAction, (int)TEVisitParamCode.Visit_FreeStrength).Single().Parameters[(byte)TEPublicParamCode.ClientTime] >= noon);
		Assert.Equal(20, FightManger.getInstance().FightData.Strength);
		Assert.Equal("20/50", Fixture.Label("CheckpointUI_CheckpointUI/Camera/TR/Strength/Num"));
		Assert.Equal(500, JalralinAccount.Manager().fwb);
		Fixture.Click("CheckpointUI_CheckpointUI/Camera/TR/Strength/BtnAdd");
		Fixture.Wait(1);
		// Reopening after the claim shows the buy view again, since this slot now reads as
		// claimed.
		Assert.Null(Program.Find("FreeStrength_ui/Camera/Layer"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void AStageFightPlaysTheFightMusic()
	{
		Fixture.StartAndLogin();
		Fixture.OpenStage(0);
		Fixture.Click("CheckpointUI_CheckpointUI/3dCamera/parent/SecondLayer/right_content/dot/frame/BtnGo");
		TEMusicManger music = TEMusicManger.Instance();
		// Waits until the scene is in fight state and the fight music source exists.
		Fixture.RunUntil(() => TESceneMagBase.GetManager().state == TESceneMagBase.SceneState.Fight && music.GetAudioSourceBySubName("FightMusic") != null);
		Assert.Equal("FightMusic_Normal1", music.GetAudioSourceBySubName("FightMusic").clip.name);
		Assert.True(music.GetAudioSourceBySubName("FightMusic").isPlaying);
		// No city music may keep playing during the fight.
		Assert.DoesNotContain(music.GetComponents<AudioSource>(), a => a.clip.name.StartsWith("BGMusic") && a.isPlaying);
	}

	[Fact]
	public void TheUnlockedHeroesWalkTheCityOnFoundPaths()
	{
		Fixture.StartAndLogin();
		Assert.NotNull(TECityRoleManager.Manger().FindHero("h2"));
		// h2 is in the city and h3 is not.
		Assert.Null(TECityRoleManager.Manger().FindHero("h3"));
		CityHero knight = TECityRoleManager.Manger().FindHero("h1");
		Vector3 start = knight.transform.position;
		// Waits for h1 to start a path; its walk speed is 1, and a second later it has moved.
		Fixture.RunUntil(() => knight.IsRuningPath);
		Assert.Equal(1f, knight.fbxModel.animator.GetFloat("speed"));
		Fixture.Wait(1);
		Assert.NotEqual(start, knight.transform.position);
		Assert.Empty(EngineLoop.Exceptions);
	}
}

using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using System.Linq;
using EldaTix;
using ExitGames.Client.Photon;
using PhpServer;
using TEProtocol;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void LoginReachesTheCityAndItsMainWindow()
	{
		Fixture.StartAndLogin();
		// Exactly one login request must be sent, carrying the user name and the login action.
		var login = GameServerStandIn.Requests.Single(r => r.Code == (byte)TEOperationCode.UserLogin);
		Assert.Equal("bob", login.Parameters[(byte)TELoginParamCode.UserName]);
		Assert.Equal((int)TELoginParamCode.LoginAction, login.Parameters[(byte)TEPublicParamCode.Action]);
		JalralinAccount account = JalralinAccount.Manager();
		// These values come from the host's login data: level 5, 500 fwb and 20000 mj.
		Assert.Equal(("Tester", 5, 500, 20000), (account.PlayerName, account.Level, account.fwb, account.mj));
		Assert.Equal(TESceneMagBase.SceneState.MyCity, TESceneMagBase.GetManager().state);
		Assert.NotNull(TESceneMagBase.GetManager().GetScene().Find("f1"));
		Assert.Null(LoginUI.m_Instance);
		Assert.Contains("Name: Tester", Fixture.Show("Main_UI"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	//the host's login JSON with the player's fwb and level and the first hero's level changed
	static string ChangedLogin(int fwb, int level, int heroLevel)
	{
		JsonNode login = Fixture.HostLogin();
		// Index 1 of element "2" holds fwb and index 8 holds the level; index 4 of the first entry
		// in element "4" holds that hero's level.
		login["2"][1] = fwb;
		login["2"][8] = level;
		login["4"][0][4] = heroLevel;
		return login.ToJsonString();
	}

	[Fact]
	public void PlayerDataIsLoadedAndReloadedAfterAReconnect()
	{
		// The changed data is queued only for the reconnect action, so the first login still uses
		// the host values.
		Fixture.StartAndLogin(() => Fixture.Reply(TEOperationCode.UserLogin, (int)TELoginParamCode.OfflineConnectAction, 1, (0, ChangedLogin(800, 100, 7))));
		MyHeroInfo knight = JalralinConfig.shared.GetHeroInfoWithGMID(101);
		Assert.Equal((false, 5), (knight.IsLock, knight.Level));
		Assert.True(JalralinConfig.shared.GetHeroInfoWithGMID(103).IsLock);
		Assert.Equal(2001, BagInfo.Manage().GetKindAllGoods(1).Single().ID);
		// The login data yields 13 buildings, split between the function and production lists.
		Assert.Equal(13, BuildingGM.Manager()._FuncBuildings.Count + BuildingGM.Manager()._ProBuildings.Count);

		GameServerStandIn.Drop();
		// Waits until the reconnect reply has been applied, detected by fwb changing from 500 to
		// 800.
		Fixture.RunUntil(() => JalralinAccount.Manager().fwb == 800);
		var relogin = GameServerStandIn.Requests.Last(r => r.Code == (byte)TEOperationCode.UserLogin);
		// The reconnect login identifies the player by user id.
		Assert.Equal(10001, relogin.Parameters[(byte)TEPublicParamCode.UserID]);
		Assert.Equal(7, JalralinConfig.shared.GetHeroInfoWithGMID(101).Level);
		Assert.Equal(("800", "100"), (Fixture.Label("Main_UI/MainUI/Top/Fwb"), Fixture.Label("Main_UI/MainUI/Top/Level")));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void EscapeOpensTheExitDialogAndCancelKeepsTheGame()
	{
		Fixture.StartAndLogin();
		Fixture.Key("Escape");
		Assert.Equal(TELocalization.Localize("UIPublic", "12"), Fixture.Label("DialogBox_ui/Camera/Root/Text"));
		// After Escape, a PHP request with a title field arrives; the test waits for its real HTTP
		// exchange.
		Fixture.UntilPhpAnswers(() => PhpServerStandIn.Requests.Any(r => r.Fields.ContainsKey("title")));
		var push = PhpServerStandIn.Requests.Single(r => r.Fields.ContainsKey("title")).Fields;
		Assert.Equal(("体力已恢复", "你的体力已经全部恢复, 快回来继续冒险吧!"), (push["title"], push["msg"]));
		Fixture.Click("DialogBox_ui/Camera/Root/BtnCancel");
		// One second of frames gives the dialog time to close.
		Fixture.Wait(1);
		Assert.Null(TEWindowManager.isOpen(WindowModel.DialogBox));
		Assert.False(EngineLoop.QuitRequested);
		Assert.Equal("Tester", Fixture.Label("Main_UI/MainUI/Top/Name"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void EachEscapePressAsksToExitOnce()
	{
		Fixture.StartAndLogin();
		int before = TalkingDataGA.Records.Count;
		for (int i = 0; i < 3; i++) Fixture.Key("Escape");
		// Each of the three presses logs one exit-game event.
		Assert.Equal(3, TalkingDataGA.Records.Skip(before).Count(r => r.StartsWith("OnEvent UserBehavior_ExitGame ")));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ExitDialogOkQuits()
	{
		Fixture.StartAndLogin();
		Fixture.Key("Escape");
		Fixture.Click("DialogBox_ui/Camera/Root/BtnOK");
		Assert.True(EngineLoop.QuitRequested);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void GraphicsQualityComesFromPlayerPrefs()
	{
		// Quality preference 1 is stored before start, so it is read when the game starts.
		Fixture.StartAndLogin(() => PlayerPrefs.SetInt("GameQuality", 1));
		TEInstanceFunc.GameQuality quality = TEInstanceFunc.Instance()._gameQuality;
		Assert.False(quality.isDisplayCityHero || quality.isDisplayHeroEffect || quality.isUseBlurry);
		Assert.True(quality.isSetResolution);
		// With city heroes turned off, hero `h1` is not placed in the city.
		Assert.Null(TECityRoleManager.Manger().FindHero("h1"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void PushedFriendRequestReachesFriendDataAndTheMainWindow()
	{
		// An empty friend list means the only request after the push is the one from that push.
		Fixture.StartAndLogin(() => GameServerStandIn.AddReply(new GameServerStandIn.Reply
		{
			Op = (byte)TEOperationCode.FriendAction,
			Code = 1,
			Params = { { (byte)TEPublicParamCode.ObjectData, "{\"FriendList\":[],\"GiftList\":[]}" } }
		}));
		Assert.DoesNotContain("Noti", Fixture.Show("Main_UI"));
		GameServerStandIn.Push((byte)TEEventCode.FriendAsk, new Dictionary<byte, object>
		{
			{ (byte)TEPublicParamCode.ObjectData, "[1,20002,20002,1,0,0,\"hi\",0,0,0,0,1,1,8,\"Alice\"]" }
		});
		Fixture.Wait(0.5f);
		Assert.Equal("Alice", FriendData.Manager().GetApplyAgift().Single().Name);
		Assert.Contains("Noti", Fixture.Show("Main_UI"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void LoginOnAnotherDeviceLeadsBackToTheLoginWindow()
	{
		Fixture.StartAndLogin();
		int cityObjects = TESceneMagBase.GetManager().GetScene().childCount;
		// A push with no parameters is enough to trigger the other-device dialog.
		GameServerStandIn.Push((byte)TEEventCode.InOtherClient, null);
		Fixture.Wait(0.5f);
		Assert.Equal(TELocalization.Localize("UILogin", "3"), Fixture.Label("DialogBox_ui/Camera/Root/Text"));
		Fixture.Click("DialogBox_ui/Camera/Root/BtnCancel");
		Fixture.RunUntil(() => LoginUI.m_Instance != null);
		Assert.Null(TEWindowManager.isOpen(WindowModel.Main_UI));
		Assert.Equal(TESceneMagBase.SceneState.Starting, TESceneMagBase.GetManager().state);
		Fixture.Login();
		Assert.Equal("Tester", Fixture.Label("Main_UI/MainUI/Top/Name"));
		// Logging in again gives the same number of city objects, so the city is not built twice.
		Assert.Equal(cityObjects, TESceneMagBase.GetManager().GetScene().childCount);
		Assert.Empty(EngineLoop.Exceptions);
	}
}

/*
 * Drives the client through login and network traffic against GameServerStandIn and
 * PhpServerStandIn. The tests check which requests leave the client, how replies and pushed events
 * reach the game's managers, and how failed connections and errors are recovered. Most tests begin
 * through Fixture.Start or Fixture.StartAndLogin. Most end by asserting that EngineLoop.Exceptions
 * is empty, so an exception raised inside the engine loop fails the test even when every visible
 * check passes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ExitGames.Client.Photon;
using PhpServer;
using TEProtocol;
using UnityEngine;
using Xunit;

public class NetTests
{
	/// <summary>
	/// Starts the game, types an account and presses the login button, then runs until
	/// GameServerStandIn reports a connection. Callers use it to inspect the moment after the
	/// socket is open but before login has finished.
	/// </summary>
	static void ClickLogin()
	{
		Fixture.Start();
		Fixture.Type("Camera/Root/Account", "bob");
		Fixture.Click("Camera/Root/BtnLogin");
		Fixture.RunUntil(() => GameServerStandIn.Connected);
	}

	/// <summary>
	/// Keeps only the UserLogin operations among all recorded requests, so tests can count logins,
	/// including the ones sent on reconnect.
	/// </summary>
	static IEnumerable<GameServerStandIn.Request> Logins()
	{
		return GameServerStandIn.Requests.Where(r => r.Code == (byte)TEOperationCode.UserLogin);
	}

	[Fact]
	public void ConnectsThroughEncryptionThenLogsIn()
	{
		ClickLogin();
		TEPhotonClient client = TEPhotonClient.singleton();
		// The socket is open here, yet the client does not count itself connected and has sent
		// nothing; the login request only follows once ServerConnected turns true.
		Assert.False(client.ServerConnected);
		Assert.Empty(GameServerStandIn.Requests);
		Fixture.RunUntil(() => client.ServerConnected);
		Assert.Equal("127.0.0.1:5055", GameServerStandIn.Address);
		Fixture.RunUntil(() => Logins().Any());
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void RequestGoesOutAndWhatRidesOnTheReplyIsHandedOn()
	{
		// The queued task reply carries three extra parameters, and each must land in a different
		// manager: key 1 in the saved task data, key 2 in the activity manager and key 7 in the
		// account's VIP experience.
		Fixture.StartAndLogin(() => Fixture.Reply(TEOperationCode.TaskAction, (int)TETaskParamCode.Task_EnterBuildStatue, 1,
			(1, "[[5,10001,1,1,3,3,0,1]]"), (2, "{\"FirstExchangeTimes\":\"2\"}"), (7, 40)));
		Fixture.Enter("base");
		GameServerStandIn.Request request = Fixture.Sent(TEOperationCode.TaskAction, (int)TETaskParamCode.Task_EnterBuildStatue).Single();
		// The parameter dictionary must match exactly, so adding or dropping a parameter on the
		// client side fails this check.
		Assert.Equal(new Dictionary<byte, object> { { 12, (int)TETaskParamCode.Task_EnterBuildStatue }, { 14, 10001 }, { 0, "base0" }, { 9, 0 } }, request.Parameters);
		Assert.Equal(5, AchievementData.Manager().SaveTaskData.Last().Single().TaskID);
		Assert.Equal("2", ActivityManger.Instance().FirstExchangeTimes);
		Assert.Equal(40, JalralinAccount.Manager().MyInfo.VipExp);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void EventPushedBeforeTheCollectorWaitsForIt()
	{
		ClickLogin();
		// The event is pushed during login, before the main UI exists, so the client holds it:
		// FirstExchangeTimes reads 1 at first, becomes 3 once the main UI opens, and the held
		// event is then cleared.
		GameServerStandIn.Push((byte)TEEventCode.ActivityAction, new Dictionary<byte, object> { { 0, "{\"FirstExchangeTimes\":\"3\"}" } });
		Fixture.RunUntil(() => TEServerEvent.singleton().getFirstServerEvent() != null);
		Assert.Equal("1", ActivityManger.Instance().FirstExchangeTimes);
		Fixture.RunUntil(() => EldaTix.TEWindowManager.isOpen(EldaTix.WindowModel.Main_UI) != null);
		Assert.Equal("3", ActivityManger.Instance().FirstExchangeTimes);
		Assert.Null(TEServerEvent.singleton().getFirstServerEvent());
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void LostConnectionIsRetriedThreeTimesThenTheOfflineDialogReconnects()
	{
		Fixture.StartAndLogin();
		Fixture.Command("server down");
		// With the server down, no dialog shows within 14 seconds. Within two more seconds the
		// client has made one initial connect plus three retries, four in all, and shows the
		// offline dialog.
		Fixture.Wait(14);
		Assert.Null(EldaTix.TEWindowManager.isOpen(EldaTix.WindowModel.DialogBox));
		Fixture.Wait(2);
		Assert.Equal(1 + 3, GameServerStandIn.Connects);
		Assert.Equal(TELocalization.Localize("PhotonTips", "2"), Fixture.Label("DialogBox_ui/Camera/Root/Text"));
		Assert.Equal(TELocalization.Localize("PhotonTips", "3"), Fixture.Label("DialogBox_ui/Camera/Root/BtnOK/Label"));

		Fixture.Command("server up");
		Fixture.Click("DialogBox_ui/Camera/Root/BtnOK");
		Fixture.RunUntil(() => Logins().Count() == 2);
		// The login sent from the dialog's OK button must carry the OfflineConnectAction action,
		// not the first-login one.
		Assert.Equal((int)TELoginParamCode.OfflineConnectAction, Logins().Last().Parameters[(byte)TEPublicParamCode.Action]);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void SameCodeAnswersGoToTheHandlersInSendingOrder()
	{
		Fixture.StartAndLogin();
		// One queued reply with the debug text a answers all three guide requests.
		Fixture.Reply(TEOperationCode.GuideAction, (int)TEGuideParamCode.Guide_step, 1).Debug = "a";
		List<string> answers = new List<string>();
		TEServerAPI.GuideStepAPI(10001, 1, 1, (code, r) =>
		{
			answers.Add("first " + r.responseDebug);
			// The third request is sent from inside the first handler, after the second one was
			// already sent, so the expected order proves that answers follow send order.
			TEServerAPI.GuideStepAPI(10001, 1, 3, (c, r3) => answers.Add("third " + r3.responseDebug));
		});
		TEServerAPI.GuideStepAPI(10001, 1, 2, (code, r) => answers.Add("second " + r.responseDebug));
		Fixture.Wait(0.5f);
		Assert.Equal(new[] { "first a", "second a", "third a" }, answers);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void OnlyTheLoginGoesOutWhileNotAutoConnected()
	{
		Fixture.StartAndLogin();
		int sent = GameServerStandIn.Requests.Count;
		// With auto connect switched off, GuideStepAPI must return false and send nothing, while
		// UserLoginAPI still returns true and sends.
		TEPhotonClient.singleton().ResetServerConnectStatue(false);
		Assert.False(TEServerAPI.GuideStepAPI(10001, 1, 1, null));
		Assert.True(TEServerAPI.UserLoginAPI(10001, "bob", "device", null));
		Assert.Equal(new[] { (byte)TEOperationCode.UserLogin }, GameServerStandIn.Requests.Skip(sent).Select(r => r.Code));
	}

	[Fact]
	public void ClientTimeErrorDropsWaitingHandlersAndLogsInAgain()
	{
		Fixture.StartAndLogin();
		// A ClientTimeError reply to the first request drops the handler still waiting on the
		// second request, so it never runs, and the client logs in again, for two logins in total.
		Fixture.Reply(TEOperationCode.GuideAction, (int)TEGuideParamCode.Guide_step, (short)TEReturnCode.ClientTimeError).Debug = string.Empty;
		bool answered = false;
		TEServerAPI.GuideStepAPI(10001, 1, 1, null);
		TEServerAPI.TaskEnterBuildAPI(10001, "f1", (code, r) => answered = true);
		Fixture.Wait(0.5f);
		Assert.False(answered);
		Assert.Equal(2, Logins().Count());
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void CounterStartsWithTheSettingsAndReportsToTalkingData()
	{
		// Only records added after this count are checked, because TalkingDataGA.Records may still
		// hold entries from earlier tests.
		int before = TalkingDataGA.Records.Count;
		Fixture.Start();
		Assert.Contains("OnStart YOUR_TALKINGDATA_APP_ID 1", TalkingDataGA.Records.Skip(before));
		JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Smithy", "open");
		Assert.StartsWith("OnEvent UserBehavior_Smithy [UserID, ", TalkingDataGA.Records.Last());
		Assert.EndsWith("[Behavior, open]", TalkingDataGA.Records.Last());
	}

	[Fact]
	public void PhpRequestsGoOneAfterAnother()
	{
		Fixture.Start();
		PhpServerStandIn.SetReply("game_FeedBack_Collect.php", "ok");
		string answer = null;
		TEPHPClient.getInstance().SendErrorLog("NullReferenceException");
		TEPHPClient.getInstance().SendFeedBackDataWithKey("title", "text", "1", "server", 7, "Bob", 3, (status, text) => answer = status + text);
		// Polls up to 3 seconds for the first request, then waits 100 ms more; finding only one
		// request proves that the feedback request waits until the error log is answered.
		for (int i = 0; i < 300 && PhpServerStandIn.Requests.Count == 0; i++) Thread.Sleep(10);
		Thread.Sleep(100);
		Assert.Single(PhpServerStandIn.Requests);
		Fixture.UntilPhpAnswers(() => answer != null);
		var requests = PhpServerStandIn.Requests;
		Assert.Equal(new[] { "gameErrorCollect.php", "game_FeedBack_Collect.php" }, requests.Select(r => r.Script));
		Assert.Equal(("NullReferenceException", "1.0"), (requests[0].Fields["ErrorString"], requests[0].Fields["ErrorVension"]));
		Assert.Equal(("text", "7"), (requests[1].Fields["feedMsg"], requests[1].Fields["feedUserID"]));
		// The feedback callback receives status 1 and reply text ok, which concatenate to 1ok.
		Assert.Equal("1ok", answer);
		Assert.Empty(EngineLoop.Exceptions);
	}
}

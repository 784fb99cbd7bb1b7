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
	int connects;

	public NetTests()
	{
		EngineLoop.Reset();
		GameServerStandIn.Clear();
		GameObject manager = new GameObject("SceneManager");
		manager.AddComponent<TESceneManager>();
		GameObject main = new GameObject("TESceneMain");
		main.transform.parent = manager.transform;
		main.AddComponent<TEScene>();
		new GameObject("Director").AddComponent<JalralinDirector>();
	}

	TEPhotonClient Connect()
	{
		TEPhotonClient client = TEPhotonClient.singleton();
		client.onServerConnect = () => connects++;
		client.ResetServerConnectStatue(true);
		EngineLoop.Run(2);
		return client;
	}

	static GameServerStandIn.Reply Reply(TEOperationCode op, int action, short code, string debug, Dictionary<byte, object> data = null)
	{
		GameServerStandIn.Reply reply = new GameServerStandIn.Reply { Op = (byte)op, Code = code, Debug = debug, Params = data ?? new Dictionary<byte, object>() };
		reply.When[(byte)TEPublicParamCode.Action] = action;
		return reply;
	}

	[Fact]
	public void ConnectsThroughEncryption()
	{
		TEPhotonClient client = Connect();
		Assert.True(client.ServerConnected);
		Assert.Equal(1, connects);
		Assert.True(GameServerStandIn.Connected);
		Assert.Equal("127.0.0.1:5055", GameServerStandIn.Address);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ReplyReachesItsHandlerAndHandsOnWhatRidesOnIt()
	{
		Connect();
		GameServerStandIn.AddReply(Reply(TEOperationCode.GuideAction, (int)TEGuideParamCode.Guide_step, 0, "ok", new Dictionary<byte, object>
		{
			{ 0, "done" },
			{ 1, "[[5,1001,1,1,3,3,0,1]]" },
			{ 2, "{\"FirstExchangeTimes\":\"2\"}" },
			{ 7, 40 },
		}));
		int vipExp = JalralinAccount.Manager().MyInfo.VipExp;
		int finished = AchievementData.Manager().SaveTaskData.Count;
		TEResponse response = null;
		Assert.True(TEServerAPI.GuideStepAPI(1001, 3, 2, (code, r) => response = r));
		EngineLoop.Run(0.5f);

		GameServerStandIn.Request request = GameServerStandIn.Requests.Last();
		Assert.Equal((byte)TEOperationCode.GuideAction, request.Code);
		Assert.Equal(new Dictionary<byte, object> { { 12, 20 }, { 14, 1001 }, { 15, 3 }, { 16, 2 }, { 9, 0 } }, request.Parameters);
		Assert.Equal("done", response.responseData[0]);
		Assert.Equal("ok", response.responseDebug);
		Assert.Equal(5, AchievementData.Manager().SaveTaskData[finished][0].TaskID);
		Assert.Equal("2", ActivityManger.Instance().FirstExchangeTimes);
		Assert.Equal(vipExp + 40, JalralinAccount.Manager().MyInfo.VipExp);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void PushedEventWaitsForTheCollector()
	{
		TEPhotonClient client = Connect();
		List<byte> events = new List<byte>();
		Assert.True(GameServerStandIn.Push(40, null));
		EngineLoop.Run(0.5f);
		client.setServerEventCollecter(e => events.Add(e.Code));
		Assert.Equal(new byte[] { 40 }, events);
		GameServerStandIn.Push(41, null);
		EngineLoop.Run(0.5f);
		Assert.Equal(new byte[] { 40, 41 }, events);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void LostConnectionIsRetriedThreeTimesThenTheOfflineDialogReconnects()
	{
		TEPhotonClient client = Connect();
		GameServerStandIn.Reachable = false;
		GameServerStandIn.Drop();
		EngineLoop.Run(16);
		Assert.Equal(1 + 3, GameServerStandIn.Connects);
		Transform dialog = TESceneMagBase.GetManager().FindUI("DialogBox_ui");
		Assert.Equal(TELocalization.Localize("PhotonTips", "2"), dialog.Find("Camera/Root/Text").GetComponent<UILabel>().text);
		Assert.Equal(TELocalization.Localize("PhotonTips", "3"), dialog.Find("Camera/Root/BtnOK/Label").GetComponent<UILabel>().text);

		GameServerStandIn.Reachable = true;
		Assert.True(UICamera.Click(dialog.Find("Camera/Root/BtnOK").gameObject));
		EngineLoop.Run(2);
		Assert.True(client.ServerConnected);
		Assert.Equal(2, connects);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void SameCodeAnswersGoToTheHandlersInSendingOrder()
	{
		Connect();
		GameServerStandIn.AddReply(Reply(TEOperationCode.GuideAction, (int)TEGuideParamCode.Guide_step, 0, "a"));
		List<string> answers = new List<string>();
		TEServerAPI.GuideStepAPI(1, 1, 1, (code, r) =>
		{
			answers.Add("first " + r.responseDebug);
			TEServerAPI.GuideStepAPI(1, 1, 3, (c, r3) => answers.Add("third " + r3.responseDebug));
		});
		TEServerAPI.GuideStepAPI(1, 1, 2, (code, r) => answers.Add("second " + r.responseDebug));
		EngineLoop.Run(0.5f);
		Assert.Equal(new[] { "first a", "second a", "third a" }, answers);
	}

	[Fact]
	public void OnlyTheLoginGoesOutWhileNotAutoConnected()
	{
		TEPhotonClient client = Connect();
		client.ResetServerConnectStatue(false);
		Assert.False(TEServerAPI.GuideStepAPI(1, 1, 1, null));
		Assert.True(client.sendServerRequest(TEOperationCode.UserLogin, new Dictionary<byte, object>(), null));
		Assert.Equal(new[] { (byte)TEOperationCode.UserLogin }, GameServerStandIn.Requests.Select(r => r.Code));
	}

	[Fact]
	public void ReturnCode24DropsWaitingHandlersAndLogsInAgain()
	{
		TEPhotonClient client = Connect();
		GameServerStandIn.AddReply(Reply(TEOperationCode.GuideAction, (int)TEGuideParamCode.Guide_step, (short)TEReturnCode.ClientTimeError, string.Empty));
		bool answered = false;
		TEServerAPI.GuideStepAPI(1, 1, 1, null);
		TEServerAPI.TaskEnterBuildAPI(1, "Smithy", (code, r) => answered = true);
		EngineLoop.Run(0.5f);
		Assert.False(answered);
		Assert.Equal(2, connects);
		Assert.True(client.ServerConnected);
	}

	[Fact]
	public void CounterStartsWithTheSettingsAndReportsToTalkingData()
	{
		Assert.Contains("OnStart YOUR_TALKINGDATA_APP_ID 1", TalkingDataGA.Records);
		JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Smithy", "open");
		Assert.StartsWith("OnEvent UserBehavior_Smithy [UserID, ", TalkingDataGA.Records.Last());
		Assert.EndsWith("[Behavior, open]", TalkingDataGA.Records.Last());
	}

	[Fact]
	public void PhpRequestsGoOneAfterAnother()
	{
		Assert.True(PhpServerStandIn.Start(), PhpServerStandIn.Error);
		try
		{
			PhpServerStandIn.Clear();
			PhpServerStandIn.SetReply("game_FeedBack_Collect.php", "ok");
			string answer = null;
			TEPHPClient.getInstance().SendErrorLog("NullReferenceException");
			TEPHPClient.getInstance().SendFeedBackDataWithKey("title", "text", "1", "server", 7, "Bob", 3, (status, text) => answer = status + text);
			for (int i = 0; i < 300 && PhpServerStandIn.Requests.Count == 0; i++) Thread.Sleep(10);
			Thread.Sleep(100);
			Assert.Single(PhpServerStandIn.Requests);
			for (int i = 0; i < 500 && answer == null; i++)
			{
				EngineLoop.Step(EngineLoop.FrameTime);
				Thread.Sleep(10);
			}
			var requests = PhpServerStandIn.Requests;
			Assert.Equal(new[] { "gameErrorCollect.php", "game_FeedBack_Collect.php" }, requests.Select(r => r.Script));
			Assert.Equal("NullReferenceException", requests[0].Fields["ErrorString"]);
			Assert.Equal("1.0", requests[0].Fields["ErrorVension"]);
			Assert.Equal("text", requests[1].Fields["feedMsg"]);
			Assert.Equal("7", requests[1].Fields["feedUserID"]);
			Assert.Equal("1ok", answer);
			Assert.Empty(EngineLoop.Exceptions);
		}
		finally
		{
			PhpServerStandIn.Stop();
		}
	}
}

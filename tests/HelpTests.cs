using System.Collections.Generic;
using System.IO;
using System.Linq;
using EldaTix;
using ExitGames.Client.Photon;
using PhpServer;
using TEProtocol;
using UnityEngine;
using Xunit;

public class HelpTests
{
	const string Tags = "How_ui/Camera/Tags/", View = "How_ui/Camera/Tags/Move/View/", Quiz = "QandA_ui/Camera/InProgress/";
	const string Wheel = "Rotary_ui/Camera/", Admin = "Admin_ui/Camera/";
	//the login reply's midnight (its server day starts there) and noon
	const int Noon = 1735660800 + 12 * 3600;

	static void Open(string button)
	{
		Fixture.Click("Main_UI/MainUI/Down/" + button);
		Fixture.Wait(0.5f);
	}

	[Fact]
	public void AncientHallEnterOpensHelpOnTheSecondTabAndTabsOpenAndClose()
	{
		Fixture.StartAndLogin();
		Fixture.Enter("base");
		Assert.Equal("How/ui", TEWindowManager.isOpen(WindowModel.HowToPlay).path);
		Assert.Equal("base0", Fixture.Sent(TEOperationCode.TaskAction, (int)TETaskParamCode.Task_EnterBuildStatue).Single().Parameters[0]);
		Assert.Equal((false, true, false), (Fixture.Shown(View + "Mission"), Fixture.Shown(View + "Strong"), Fixture.Shown(View + "Question")));

		Fixture.Click(Tags + "T1");
		Fixture.Wait(0.5f);
		Assert.Equal((true, false), (Fixture.Shown(View + "Mission"), Fixture.Shown(View + "Strong")));
		Assert.Equal(167 - 305, Program.Find(Tags + "T2").transform.localPosition.y, 2);
		Fixture.Click(Tags + "T1");
		Fixture.Wait(0.5f);
		Assert.False(Fixture.Shown(View + "Mission") || Fixture.Shown(View + "Strong") || Fixture.Shown(Tags + "Move/Sprite"));
		Fixture.Click(Tags + "T4");
		Fixture.Wait(0.5f);
		Assert.True(Fixture.Shown(View + "Question"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void QuestionTabListsTheFaqAndFindKeepsTheRowsHoldingTheKeyword()
	{
		Fixture.StartAndLogin();
		Fixture.Enter("base");
		Fixture.Click(Tags + "T4");
		Assert.Contains("5. 如何加入联盟？\n在联盟大厅申请加入一个联盟。\n", Fixture.Label(View + "Question/issue"));
		Fixture.Type(View + "Question/Input", "魔晶");
		Fixture.Click(View + "Question/BtnFind");
		Assert.Equal("1. 魔晶有什么用？\n魔晶用于建造和升级建筑、锻造装备。\n2. 如何获得更多魔晶？\n建造魔晶矿并按时收集，答题和轮盘也能获得魔晶。\n",
			Fixture.Label(View + "Question/issue"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void GuideOpensItsPageOnThePhpHostAndCloses()
	{
		Fixture.StartAndLogin();
		Fixture.Enter("base");
		Fixture.Click(Tags + "T1");
		Fixture.Click(View + "Mission/1");
		TEWebView web = Program.Find("How_ui/Camera/Layer2").GetComponent<TEWebView>();
		Assert.Equal("战斗指南", Fixture.Label("How_ui/Camera/Layer2/Title"));
		Assert.Equal(("http://localhost:8080/TrueSkom2013/touch_2013/game_GuideView.php?GuideID=1", true), (web.url, web.isShow));
		Fixture.Click("How_ui/Camera/Layer2/BtnClose");
		Assert.False(web.gameObject.activeSelf || web.isShow);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void GotoClosesHelpAndOpensTheBuildingsWindow()
	{
		Fixture.StartAndLogin();
		Fixture.Enter("base");
		Fixture.Click(View + "Strong/1");
		Fixture.Wait(0.5f);
		Assert.Null(TEWindowManager.isOpen(WindowModel.HowToPlay));
		Assert.Equal("Training/TrainingUI", TEWindowManager.isOpen(WindowModel.Training).path);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void GotoABuildingNotInTheCityShowsWhatToBuild()
	{
		Fixture.LoginWith(d => d["3"].AsArray().Remove(d["3"].AsArray().First(b => (string)b[2] == "f6")));
		Fixture.Enter("base");
		Fixture.Click(View + "Strong/2");
		Fixture.Wait(0.5f);
		Assert.Contains("FlyWord: 请先建造铁匠铺", Fixture.Show());
		Assert.Null(TEWindowManager.isOpen(WindowModel.Smithy_Forge));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void QuizAtNoonRunsTenQuestionsOfTenClassesAndTenRightEarnTheGift()
	{
		Fixture.LoginWith(d => d["0"][1] = Noon + 600);
		Open("BtnQandA");
		Fixture.Click("QandA_ui/Camera/Start/BtnStart");
		Fixture.Wait(0.1f);
		string[] started = ((string)Fixture.Sent(TEOperationCode.ActivityAction, 45).Single().Parameters[29]).Split(',');
		Assert.Equal(new[] { "0", "0", "0" }, new[] { started[1], started[2], started[4] });
		Assert.InRange(int.Parse(started[0]), Noon + 600, Noon + 610);
		Assert.Matches("^剩余时间 (30:00|29:5\\d)$", Fixture.Label(Quiz + "LabelTime"));

		HashSet<int> classes = new HashSet<int>();
		for (int i = 1; i <= 10; i++)
		{
			string issue = Fixture.Label(Quiz + "LabelIssue");
			DataQandA q = ReadQuestionData.GetInstance().GetDataList().Single(d => issue == i + "." + d.Issue);
			if (i == 1) Assert.Equal(started[3], q.id.ToString());
			if (q.id == 10) Assert.Equal("攻击天晶", Fixture.Label(Quiz + "HasPic/4/Label"));
			classes.Add(q.Class);
			string option = Quiz + (q.type == 1 ? "HasPic/" : "OnlyText/") + q.ans;
			Fixture.Click(option);
			Assert.Equal("MainUI (21)", Fixture.Sprite(option + "/Result"));
			Fixture.Wait(3.2f);
		}
		Assert.Equal(10, classes.Count);
		Assert.Equal(11, Fixture.Sent(TEOperationCode.ActivityAction, 45).Length);
		Assert.StartsWith(started[0] + ",10,10,", (string)Fixture.Sent(TEOperationCode.ActivityAction, 45).Last().Parameters[29]);
		Assert.Equal("恭喜十题全部答对，快领取智慧礼包吧", Fixture.Label(Quiz + "Finish/LabelExplain"));

		Fixture.Click(Quiz + "Reward/BtnWise");
		Fixture.Wait(2);
		Assert.Single(Fixture.Sent(TEOperationCode.ActivityAction, 46));
		Assert.EndsWith("魔晶", Fixture.Label("QandA_ui/Camera/PanelReward/0/Name"));
		Assert.Equal("X5000", Fixture.Label("QandA_ui/Camera/PanelReward/0/Num"));
		Assert.Equal(25000, JalralinAccount.Manager().mj);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void QuizOpenedBeforeNoonAndStartedAtNoonCountsDownHalfAnHour()
	{
		//the window opened before the quiz's hour, Start clicked once it has begun
		Fixture.LoginWith(d => d["0"][1] = Noon - 20);
		Open("BtnQandA");
		Fixture.Wait(25);
		Fixture.Click("QandA_ui/Camera/Start/BtnStart");
		Fixture.Wait(0.1f);
		Assert.Matches("^剩余时间 (30:00|29:5\\d)$", Fixture.Label(Quiz + "LabelTime"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void QuizOutsideItsHourShowsWhenItOpens()
	{
		Fixture.StartAndLogin();
		Open("BtnQandA");
		Fixture.Click("QandA_ui/Camera/Start/BtnStart");
		Assert.Equal("答题时间为每天12:00-13:00、18:00-19:00，请准时参加", Fixture.Label("QandA_ui/Camera/End/LabelExplain"));
		Assert.False(Fixture.Shown(Quiz + "LabelIssue"));
		Assert.Empty(Fixture.Sent(TEOperationCode.ActivityAction, 45));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void GiftBeforeTenAnswersIsRefusedAndNothingIsSent()
	{
		Fixture.LoginWith(d => d["0"][1] = Noon + 600);
		Open("BtnQandA");
		Fixture.Click("QandA_ui/Camera/Start/BtnStart");
		Fixture.Click(Quiz + "Reward/BtnWise");
		Assert.Contains("FlyWord: 答完十道题才能领取智慧礼包", Fixture.Show());
		Assert.Empty(Fixture.Sent(TEOperationCode.ActivityAction, 46));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void FreeSpinStopsOnTheWonItemAndShowsIt()
	{
		Fixture.LoginWith(d => { d["14"][23] = "0,0,3,0,0"; d["2"][8] = 10; }, () => GameServerStandIn.AddReplies(
			"{\"replies\":[{\"op\":15,\"when\":{\"12\":54},\"code\":1,\"params\":{\"13\":2,\"36\":\"1,1,2,0,1\",\"0\":\"[[2001,1,77]]\"}}]}"));
		Open("BtnRotary");
		Assert.Equal(new[] { "x60", "x1500", "x1", "x3000" }, Enumerable.Range(0, 4).Select(i => Fixture.Label(Wheel + "Func/Rotary/List/" + i + "/Num")));
		Assert.Equal("x3", Fixture.Label(Wheel + "Func/Rotary/List/11/Num"));
		Assert.Equal(("免费次数：3", false), (Fixture.Label(Wheel + "Func/LabelTimes"), Fixture.Shown(Wheel + "Func/BtnGO/Coin")));

		Fixture.Click(Wheel + "Func/BtnGO/Free");
		Fixture.Wait(4);
		Assert.InRange((int)Fixture.Sent(TEOperationCode.ActivityAction, 54).Single().Parameters[8], TEServerTimer.Instance().Record, TEServerTimer.Instance().Record + 9);
		Assert.Equal(300, Program.Find(Wheel + "Func/Pointer").transform.localEulerAngles.z, 1);
		Assert.EndsWith("]铁盔", Fixture.Label("DescInfo_DescInfoUI/Camera/Info/Name"));
		Assert.Contains(BagInfo.Manage().GetKindAllGoods(1), g => g.GMID == 77);
		Assert.Equal(("免费次数：2", 500), (Fixture.Label(Wheel + "Func/LabelTimes"), JalralinAccount.Manager().fwb));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void AFreeSpinStillCoolingDownOffersTheCoinSpinInAnyZone()
	{
		Fixture.InZone("Asia/Shanghai", () =>
		{
			long inAnHour = TEStaticDataManger.UNIX_TIMESTAMP(System.DateTime.Now) + 3600;
			Fixture.LoginWith(d => d["14"][23] = "0,0,3," + inAnHour + ",0");
			Open("BtnRotary");
			Assert.Equal((false, true), (Fixture.Shown(Wheel + "Func/BtnGO/Free"), Fixture.Shown(Wheel + "Func/BtnGO/Coin")));
			Fixture.Wait(1.5f);
			Assert.StartsWith("00:59:5", Fixture.Label(Wheel + "Func/LabelTimes"));
		});
	}

	[Fact]
	public void SpinWinningASparShowsItsDetails()
	{
		Fixture.LoginWith(d => d["14"][23] = "0,0,3,0,0", () => GameServerStandIn.AddReplies(
			"{\"replies\":[{\"op\":15,\"when\":{\"12\":54},\"code\":1,\"params\":{\"13\":8,\"36\":\"1,1,2,0,1\",\"0\":\"[[40001,1]]\"}}]}"));
		Open("BtnRotary");
		Fixture.Click(Wheel + "Func/BtnGO/Free");
		Fixture.Wait(4);
		Assert.Equal(120, Program.Find(Wheel + "Func/Pointer").transform.localEulerAngles.z, 1);
		Assert.Equal(("[3ce63c]攻击天晶", "攻击+20"), (Fixture.Label("DescInfo_DescInfoUI/Camera/Info/Name"), Fixture.Label("DescInfo_DescInfoUI/Camera/Info/Des")));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void PaidSpinCostsFwbAndTheWonMjComesWhenThePanelCloses()
	{
		Fixture.StartAndLogin();
		Open("BtnRotary");
		Assert.Equal(("50", false), (Fixture.Label(Wheel + "Func/BtnGO/Coin/Num"), Fixture.Shown(Wheel + "Func/BtnGO/Free")));
		Fixture.Click(Wheel + "Func/BtnGO/Coin");
		Fixture.Wait(4);
		Assert.Equal(("魔晶", "x1000"), (Fixture.Label(Wheel + "PanelInfo/info/Name"), Fixture.Label(Wheel + "PanelInfo/info/Icon/Num")));
		Assert.Equal((450, 20000), (JalralinAccount.Manager().fwb, JalralinAccount.Manager().mj));
		Fixture.Click(Wheel + "BlurBK");
		Assert.False(Fixture.Shown(Wheel + "PanelInfo"));
		Assert.Equal(21000, JalralinAccount.Manager().mj);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void SlotShownBeforeAnySpinAddsNothingWhenClosed()
	{
		Fixture.StartAndLogin();
		Open("BtnRotary");
		Fixture.Click(Wheel + "Func/Rotary/List/8");
		Assert.Equal(("攻击天晶", "x1"), (Fixture.Label(Wheel + "PanelInfo/info/Name"), Fixture.Label(Wheel + "PanelInfo/info/Icon/Num")));
		Fixture.Click(Wheel + "BlurBK");
		Assert.False(Fixture.Shown(Wheel + "PanelInfo"));
		Assert.Equal((20000, 500), (JalralinAccount.Manager().mj, JalralinAccount.Manager().fwb));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void PaidSpinShortOfFwbAsksToTopUpAndSendsNothing()
	{
		Fixture.LoginWith(d => d["2"][1] = 10);
		Open("BtnRotary");
		Fixture.Click(Wheel + "Func/BtnGO/Coin");
		Assert.Equal(TELocalization.Localize("MoneyManager", "2"), Fixture.Label("DialogBox_ui/Camera/Root/Text"));
		Fixture.Click("DialogBox_ui/Camera/Root/BtnOK");
		Fixture.Wait(3);
		Assert.Empty(Fixture.Sent(TEOperationCode.ActivityAction, 54));
		Assert.Equal(10, JalralinAccount.Manager().fwb);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void SpinWithAFullBagShowsWhichBagAndSendsNothing()
	{
		Fixture.LoginWith(Fixture.FillBag);
		Open("BtnRotary");
		Fixture.Click(Wheel + "Func/BtnGO/Coin");
		Assert.Contains("FlyWord: 背包已满，请先整理", Fixture.Show());
		Assert.Empty(Fixture.Sent(TEOperationCode.ActivityAction, 54));
		Assert.Empty(EngineLoop.Exceptions);
	}

	static void AdminLogin()
	{
		PhpServerStandIn.LoadReplies(Path.Combine(Fixture.Root, Program.PhpReplies));
		Open("BtnAdmin");
		Fixture.Type(Admin + "Login/UserName", "gm");
		Fixture.Type(Admin + "Login/Password", "secret");
		Fixture.Click(Admin + "Login/BtnLogin");
		Fixture.UntilPhpAnswers(() => !Fixture.Shown(Admin + "Login"));
	}

	[Fact]
	public void GmLoginAsksThePhpServerAndSuccessHidesTheLogin()
	{
		Fixture.StartAndLogin();
		AdminLogin();
		var login = PhpServerStandIn.Requests.Single();
		Assert.Equal(("game_award_clientSimple.php", "gm", "secret", "1"), (login.Script, login.Fields["UserName"], login.Fields["Password"], login.Fields["loginCherk"]));
		Assert.Null(TEWindowManager.isOpen(WindowModel.Chrysanthemum));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void GmSendsUpToFiveItemsToTheWholeServerThenTellsTheGameServer()
	{
		Fixture.StartAndLogin();
		AdminLogin();
		Fixture.Click(Admin + "Func/0/BtnType");
		Assert.Equal("英雄皮肤", Fixture.Label(Admin + "SelectLayer/List/14/Title"));
		Fixture.Click(Admin + "SelectLayer/List/12");
		Assert.Equal(("天晶", "攻击天晶,lv:1", false), (Fixture.Label(Admin + "Func/0/BtnType/Label"), Fixture.Label(Admin + "Func/0/BtnGood/Label"), Fixture.Shown(Admin + "SelectLayer")));
		for (int i = 0; i < 6; i++) Fixture.Click(Admin + "Func/0/BtnAdd");
		Assert.Contains("FlyWord: 最多添加5件物品", Fixture.Show());
		Assert.Equal("攻击天晶,lv:1(X1)", Fixture.Label(Admin + "Func/0/Goods/Table/4/Title"));
		Fixture.Type(Admin + "Func/0/SendID", "0");
		Fixture.Type(Admin + "Func/0/Start", "20130702");
		Fixture.Type(Admin + "Func/0/End", "20130710");
		Fixture.Click(Admin + "Func/0/BtnSend");
		Fixture.UntilPhpAnswers(() => Fixture.Sent(TEOperationCode.GMAction, 21).Length > 0);

		var send = PhpServerStandIn.Requests.Last().Fields;
		Assert.Equal(("[40001_1_40001_1_40001_1_40001_1_40001_1]", "2013-7-2", "2013-7-10", "0", "1"),
			(send["currentTrops"], send["begintime"], send["endtime"], send["sendID"], send["sendTrops"]));
		Assert.Equal(0, Fixture.Sent(TEOperationCode.GMAction, 21).Single().Parameters[13]);
		Assert.Contains("FlyWord: success", Fixture.Show());
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void GmMessageAndReminderGoToTheGameServer()
	{
		Fixture.StartAndLogin();
		Open("BtnAdmin");
		Fixture.Click(Admin + "Menu/Table/2");
		Fixture.Type(Admin + "Func/2/Message", "今晚维护");
		Fixture.Click(Admin + "Func/2/BtnSend");
		Fixture.Wait(0.5f);
		Assert.Equal("[ffff00] 系统：今晚维护", Fixture.Sent(TEOperationCode.GMAction, 17).Single().Parameters[15]);
		Fixture.Click(Admin + "Menu/Table/3");
		Fixture.Type(Admin + "Func/3/UserID", "10002");
		Fixture.Click(Admin + "Func/3/BtnSend");
		Fixture.Wait(0.5f);
		Assert.Equal(10002, Fixture.Sent(TEOperationCode.GMAction, 21).Single().Parameters[13]);
		Assert.Equal(2, Fixture.Show().Split('\n').Count(l => l.Contains("FlyWord: 发送成功")));
		Assert.Empty(EngineLoop.Exceptions);
	}
}

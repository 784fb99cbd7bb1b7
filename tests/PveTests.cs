using System.Linq;
using EldaTix;
using ExitGames.Client.Photon;
using TEProtocol;
using UnityEngine;
using Xunit;

public class PveTests
{
	const string Map = "CheckpointUI_CheckpointUI/";
	const string Stage = Map + "3dCamera/parent/SecondLayer/";
	const string Frame = Stage + "right_content/dot/frame/";

	//the hub from the main window, then one of its buttons
	static void OpenFromHub(string button)
	{
		Fixture.Click("Main_UI/MainUI/Down/DownLeft/root/btnPve");
		Fixture.Click("FightEnter_ui/Camera/Wins/" + button);
		Fixture.Wait(0.5f);
	}

	static GameServerStandIn.Request[] Sent(TEOperationCode op, int action)
	{
		return GameServerStandIn.Requests.Where(r => r.Code == (byte)op && (int)r.Parameters[(byte)TEPublicParamCode.Action] == action).ToArray();
	}

	//the first island's stage list, the stage at index picked
	static void OpenStage(int index)
	{
		OpenFromHub("CheckpointUI/CheckpointUI");
		Fixture.Click(Map + "Camera/PanelScrollView/Items/0");
		Fixture.Click(Stage + "left_content/Move/Normal/NormalView/Items/" + index);
		Fixture.Wait(1.5f);
	}

	[Fact]
	public void StageMapShowsIslandsStarsAndAStagesCostRewardsAndPower()
	{
		Fixture.StartAndLogin();
		OpenFromHub("CheckpointUI/CheckpointUI");
		Assert.Equal("水晶岛", Fixture.Label(Map + "Camera/PanelScrollView/Items/0/LabelName"));
		Assert.Equal("5/90", Fixture.Label(Map + "Camera/PanelScrollView/Items/0/LabelGeneralStar"));
		Assert.DoesNotContain("LabelGeneralStar", Fixture.Show(Map + "Camera/PanelScrollView/Items/1"));
		Assert.Equal("10/50", Fixture.Label(Map + "Camera/TR/Strength/Num"));

		Fixture.Click(Map + "Camera/PanelScrollView/Items/0");
		Assert.Equal("第2关", Fixture.Label(Frame + "level_name"));
		Fixture.Click(Stage + "left_content/Move/Normal/NormalView/Items/2");
		Fixture.Wait(1.5f);
		Assert.Equal("第3关", Fixture.Label(Frame + "level_name"));
		Assert.Equal("消耗体力: 1", Fixture.Label(Frame + "LabelNum"));
		Assert.Equal("[ff0000]推荐战力: 300[-]", Fixture.Label(Frame + "LabelCombat"));
		Assert.DoesNotContain("SpriteCombat", Fixture.Show(Frame));
		string rewards = Fixture.Show(Stage + "right_content/dot/Scroll/UIGrid");
		Assert.Contains("Name: [ffffff]魔晶", rewards);
		Assert.Contains("Num: X1", rewards);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void FightOnAStageAsksTheServerAndLoadsTheFightScene()
	{
		Fixture.StartAndLogin();
		OpenStage(0);
		Fixture.Click(Frame + "BtnGo");
		var enter = Sent(TEOperationCode.VisitPlayerAction, (int)TEVisitParamCode.Visit_EnterBattle).Single();
		Assert.Equal(1, enter.Parameters[(byte)TEVisitParamCode.visitID]);
		Assert.Equal(0, enter.Parameters[(byte)TEVisitParamCode.Difficult]);
		Assert.NotNull(TEWindowManager.isOpen(WindowModel.Loding_UI));
		Assert.Empty(EngineLoop.Exceptions);
		Fixture.RunUntil(() => TESceneMagBase.GetManager().state == TESceneMagBase.SceneState.Fight);
		Assert.Equal(1001, TESceneMagBase.GetManager().GetFubenID());
		Assert.True(FightManger.getInstance().IsBattleServered);
	}
}

using System.Linq;
using EldaTix;
using ExitGames.Client.Photon;
using TEProtocol;
using UnityEngine;
using Xunit;

public class BattleTests
{
	const string Hud = "FightUI_ui/Camera/";

	static GameServerStandIn.Request[] Sent(TEOperationCode op, int action)
	{
		return GameServerStandIn.Requests.Where(r => r.Code == (byte)op && (int)r.Parameters[(byte)TEPublicParamCode.Action] == action).ToArray();
	}

	//the first stage from the stage map, as the player starts it, until the first turn is up
	static void StartStageFight()
	{
		const string stage = "CheckpointUI_CheckpointUI/3dCamera/parent/SecondLayer/";
		Fixture.Click("Main_UI/MainUI/Down/DownLeft/root/btnPve");
		Fixture.Click("FightEnter_ui/Camera/Wins/CheckpointUI/CheckpointUI");
		Fixture.Wait(0.5f);
		Fixture.Click("CheckpointUI_CheckpointUI/Camera/PanelScrollView/Items/0");
		Fixture.Click(stage + "left_content/Move/Normal/NormalView/Items/0");
		Fixture.Wait(1.5f);
		Fixture.Click(stage + "right_content/dot/frame/BtnGo");
		Fixture.RunUntil(() => Fixture.Label(Hud + "Panel/Turn") == "1/30");
	}

	[Fact]
	public void StageFightRunsToItsResultAndBackToTheCity()
	{
		Fixture.StartAndLogin();
		StartStageFight();
		Assert.Equal("我方回合", Fixture.Label(Hud + "Panel/OpState"));
		Assert.Contains("m31", Fixture.Show("Fight/Right"));

		Fixture.Click(Hud + "Panel/TopRight/btnAuto");
		Fixture.RunUntil(() => Fixture.Label(Hud + "Result/Title") != null, 300);
		var finish = Sent(TEOperationCode.VisitPlayerAction, (int)TEVisitParamCode.Visit_FinishBattle).Single();
		Assert.Equal(1001, finish.Parameters[(byte)TEVisitParamCode.visitID]);
		Assert.Equal(true, finish.Parameters[(byte)TEVisitParamCode.Stars + 1]);
		Assert.Equal("战斗胜利", Fixture.Label(Hud + "Result/Title"));
		Assert.Equal("★★★", Fixture.Label(Hud + "Result/Star"));
		Assert.Equal(20200, JalralinAccount.Manager().mj);
		Assert.Equal(3, FightManger.getInstance().GetGuanInfo(1, 0).Stars);

		Fixture.Click(Hud + "Result");
		Fixture.RunUntil(() => TEWindowManager.isOpen(WindowModel.Loding_UI) == null && TESceneMagBase.GetManager().state == TESceneMagBase.SceneState.MyCity);
		Assert.Null(UIBattle.shared);
		Assert.Equal("Tester", Fixture.Label("Main_UI/MainUI/Top/Name"));
		Assert.Null(TESceneMagBase.GetManager().transform.Find("Fight"));
		Assert.Empty(EngineLoop.Exceptions);
	}
}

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

	static GameServerStandIn.Request LastBuildingRequest()
	{
		return GameServerStandIn.Requests.Last(r => r.Code == (byte)TEOperationCode.BuildingAction);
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
}

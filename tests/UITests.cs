/*
 * These xUnit tests drive the running game UI through Fixture: they start the game and sometimes
 * log in, then click, type or drag by scene path. They step time with Wait or RunUntil, then
 * assert on label text, on windows reported by TEWindowManager.isOpen, on sent protocol operations
 * and on account values. Each test ends by requiring EngineLoop.Exceptions to be empty, so an
 * error thrown during the stepped frames also fails it. The table test builds its own scroll view
 * after Fixture.Reset, with the nested Cells class as the listener.
 */
using System.Collections.Generic;
using System.Linq;
using EldaTix;
using EldaTix.Scenes;
using UnityEngine;
using Xunit;

public class UITests
{
	/// <summary>
	/// Gives the current scene, whose transform is searched for window roots by path.
	/// </summary>
	static TEScene Scene()
	{
		return TESceneMagBase.GetManager().GetCurrentScene();
	}

	[Fact]
	public void DialogShowsTextAndCallsBackWithTheButtonClicked()
	{
		Fixture.StartAndLogin();
		Fixture.Click("d1");
		Fixture.Wait(1);
		Fixture.Click("Main_UI/BuildOp/BtnSell");
		Assert.Equal("提示", Fixture.Label("DialogBox_ui/Camera/Root/Title"));
		Assert.Equal("确定出售花坛吗？可获得50魔晶", Fixture.Label("DialogBox_ui/Camera/Root/Text"));
		Assert.Equal("确定", Fixture.Label("DialogBox_ui/Camera/Root/BtnOK/Label"));
		Assert.Equal("取消", Fixture.Label("DialogBox_ui/Camera/Root/BtnCancel/Label"));
		Fixture.Wait(0.1f);
		// Tapping this dialog's shade must leave it open, unlike the training dialog further down,
		// which closes on the same tap.
		Fixture.Click("DialogBox_ui/DialogBox_ui_shadeNode");
		Assert.NotNull(TEWindowManager.isOpen(WindowModel.DialogBox));
		Fixture.Click("DialogBox_ui/Camera/Root/BtnCancel");
		Fixture.Wait(1);
		Assert.Null(TEWindowManager.isOpen(WindowModel.DialogBox));
		// Cancel must send no Building_Sell action, and d1 must still be in the scene.
		Assert.Empty(Fixture.Sent(TEProtocol.TEOperationCode.BuildingAction, (int)TEProtocol.TEBuildParamCode.Building_Sell));
		Assert.NotNull(TESceneMagBase.GetManager().GetScene().Find("d1"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void DialogBackgroundTapCancelsWhenAsked()
	{
		Fixture.StartAndLogin();
		//the training's cancel asks with a background tap that cancels
		const string menus = "Training_TrainingUI/Camera/FirstLayer/TraingMenus/";
		Fixture.Enter("n4");
		Fixture.Click("Training_TrainingUI/Camera/FirstLayer/Scroll View/Scroll View/UIGrid/1");
		Fixture.Click(menus + "trainingMenu");
		Fixture.Click(menus + "cancelTraining");
		Fixture.Wait(0.1f);
		Fixture.Click("DialogBox_ui/DialogBox_ui_shadeNode");
		Assert.Null(TEWindowManager.isOpen(WindowModel.DialogBox));
		Assert.Empty(Fixture.Sent(TEProtocol.TEOperationCode.HeroAction, (int)TEProtocol.TEHeroPParamCode.Hero_CancelLVUp));
		// The account's mj must read 16000 after the dismissed cancel.
		Assert.Equal(16000, JalralinAccount.Manager().mj);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void LoadingShowsProgressAndClosesWhenLoadingEnds()
	{
		Fixture.Start();
		Fixture.Type("Camera/Root/Account", "bob");
		Fixture.Click("Camera/Root/BtnLogin");
		var shown = new List<string>();
		// Each distinct progress text is recorded in the order it first appears, so the last entry
		// is the final text. The loop stops only once some text was seen and the Loding_UI window
		// has closed.
		Fixture.RunUntil(() =>
		{
			string progress = Fixture.Label("Loading_ui/Camera/RootTwo/Label");
			if (progress != null && !shown.Contains(progress)) shown.Add(progress);
			return shown.Count > 0 && TEWindowManager.isOpen(WindowModel.Loding_UI) == null;
		});
		Assert.Equal("100%", shown.Last());
		Assert.True(shown.Count > 2);
		Assert.All(shown, p => Assert.EndsWith("%", p));
		Assert.Null(Scene().transform.Find("Loading_ui"));
		Assert.True(TEPhotonClient.s_InloadingNoQuene);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void WaitShowsItsTextAndHidesOnStopWait()
	{
		Fixture.Start();
		// The panel is found before login so that the same Transform can be checked again once it
		// is hidden.
		Transform panel = Scene().transform.Find("wait_ChrysanthemumUI/Camera/Anchor/Panel");
		const string label = "wait_ChrysanthemumUI/Camera/Anchor/Panel/Label";
		Fixture.Type("Camera/Root/Account", "bob");
		Fixture.Click("Camera/Root/BtnLogin");
		Fixture.Wait(0.1f);
		Assert.Equal(TELocalization.Localize("UIPublic", "100"), Fixture.Label(label));
		// The window registered as Chrysanthemum must be the TEWindow above this panel.
		Assert.Same(panel.GetComponentInParent<TEWindow>(), TEWindowManager.isOpen(WindowModel.Chrysanthemum));
		Fixture.RunUntil(() => Fixture.Label(label) == TELocalization.Localize("UILogin", "2"));
		Fixture.RunUntil(() => !panel.gameObject.activeSelf);
		Assert.Null(TEWindowManager.isOpen(WindowModel.Chrysanthemum));
		Fixture.RunUntil(() => TEWindowManager.isOpen(WindowModel.Main_UI) != null);
		// Once the main UI is open, a direct startWait call must show its text in the same label.
		Wait.startWait("Reconnect", "重连中");
		Fixture.Wait(0.1f);
		Assert.Equal("重连中", Fixture.Label(label));
		Assert.Empty(EngineLoop.Exceptions);
	}

	/// <summary>
	/// A listener that reports count as the number of cells and labels each cell "item" followed by
	/// the cell's name.
	/// </summary>
	class Cells : JalralinUICtrl
	{
		public int count;
		public override int numberInTableView(JalralinTable table) { return count; }
		public override void tableView(JalralinTable table, GameObject cell) { cell.GetComponent<UILabel>().text = "item" + cell.name; }
	}

	[Fact]
	public void TableLaysCellsOutInPagesAndRecyclesThem()
	{
		Fixture.Reset();
		GameObject scroll = new GameObject("Scroll");
		scroll.AddComponent<UIPanel>().baseClipRegion = new Vector4(0, 0, 300, 200);
		scroll.AddComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
		GameObject grid = new GameObject("UIGrid");
		grid.transform.parent = scroll.transform;
		GameObject cell = new GameObject("0");
		cell.transform.parent = grid.transform;
		cell.AddComponent<BoxCollider>().size = new Vector3(100, 100, 0);
		cell.AddComponent<UILabel>();
		JalralinTable table = grid.AddComponent<JalralinTable>();
		Cells cells = new GameObject("Win").AddComponent<Cells>();
		table.childPre = cell;
		table.listener = cells;

		// The expected positions fit pages of 3 columns by 2 rows, from the 300 by 200 clip and
		// the 100 by 100 collider. Index 4 is row 1, column 1, at (100,-100), and index 6 starts
		// the second page at x 300.
		cells.count = 7;
		table.reload();
		Assert.Equal(UIScrollView.Movement.Horizontal, scroll.GetComponent<UIScrollView>().movement);
		Assert.Equal(7, grid.transform.childCount);
		Assert.Equal("item6", grid.transform.Find("6").GetComponent<UILabel>().text);
		Assert.Equal(new Vector3(100, -100, 0), grid.transform.Find("4").localPosition);
		Assert.Equal(new Vector3(300, 0, 0), grid.transform.Find("6").localPosition);

		// Shrinking the count to 2 keeps all 7 children but leaves only indexes 0 and 1 active.
		cells.count = 2;
		table.reload();
		Assert.Equal(7, grid.transform.childCount);
		Assert.True(grid.transform.Find("1").gameObject.activeSelf);
		Assert.False(grid.transform.Find("2").gameObject.activeSelf);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void IslandTurnsWhenDraggedAndSwallowsThatClick()
	{
		Fixture.StartAndLogin();
		Fixture.OpenFromHub("CheckpointUI/CheckpointUI");
		const string island = "CheckpointUI_CheckpointUI/Camera/PanelScrollView/Items/0", stages = "CheckpointUI_CheckpointUI/3dCamera/parent/SecondLayer/info";
		// An empty reply means the drag command ran. After it, the island's y angle must settle at
		// 350 within 3 decimal places.
		Assert.Equal("", Fixture.Command("drag " + island + " 20 0"));
		Fixture.Wait(1.5f);
		Assert.Equal(350f, Program.Find(island).transform.localEulerAngles.y, 3);
		// The click that ends the drag must not open the stage info. A plain click afterwards does
		// open it.
		Assert.False(Fixture.Shown(stages));
		Fixture.Click(island);
		Fixture.Wait(1.5f);
		Assert.True(Fixture.Shown(stages));
		Assert.Empty(EngineLoop.Exceptions);
	}
}

using System.Collections.Generic;
using EldaTix;
using EldaTix.Scenes;
using UnityEngine;
using Xunit;

public class UITests
{
	static TEScene Scene()
	{
		return TESceneMagBase.GetManager().GetCurrentScene();
	}

	[Fact]
	public void WindowOpensByPathIsFoundAndCloses()
	{
		Fixture.StartAndLogin();
		Camera city = JalralinCamera.shared.mCamera, main = UIMain.shared.uiCamera;
		int cityMask = city.cullingMask, mainMask = main.cullingMask;
		TEWindow win = TEWindowManager.OpenWindow(Scene(), "Loading/ui", TEWindow.WindowLayer.Dialog, w => w.GetComponent<loading>().SetParam(2), WindowModel.Loding_UI);
		loading ui = win.GetComponent<loading>();
		Assert.Same(win.transform, Scene().transform.Find("Loading_ui"));
		Assert.Same(win.transform.Find("Camera/Root"), ui.root);
		Assert.True(ui._cnLogo.activeSelf);
		Assert.False(ui._enLogo.activeSelf);
		Assert.Same(win, TEWindowManager.isOpen(WindowModel.Loding_UI));
		Fixture.Wait(1);
		Assert.Equal(Screen.width + 20, ui.root.Find("BG").GetComponent<UISprite>().width);
		Assert.Equal(0, city.cullingMask);
		Assert.Equal(0, main.cullingMask);

		Assert.Same(win, TEWindowManager.OpenWindow(Scene(), "Loading/ui", TEWindow.WindowLayer.Dialog, null, WindowModel.Loding_UI));
		int backOnTop = 0;
		win._whenRecieveEvent = () => backOnTop++;
		TEWindowManager.DialogBox(null, Scene(), "text");
		Fixture.Click("DialogBox_ui/Camera/Root/BtnOK");
		Assert.Equal(1, backOnTop);

		ui.CloseUI();
		Assert.Null(TEWindowManager.isOpen(WindowModel.Loding_UI));
		Fixture.Wait(0.1f);
		Assert.Null(Scene().transform.Find("Loading_ui"));
		Assert.Equal(cityMask, city.cullingMask);
		Assert.Equal(mainMask, main.cullingMask);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void DialogShowsTextAndCallsBackWithTheButtonClicked()
	{
		Fixture.StartAndLogin();
		var acts = new List<TEDialog.Action>();
		TEWindowManager.DialogBox(null, Scene(), "买吗?", TELocalization.Localize("UIPublic", "1"), (d, act) => acts.Add(act));
		Assert.Equal("提示", Fixture.Label("DialogBox_ui/Camera/Root/Title"));
		Assert.Equal("买吗?", Fixture.Label("DialogBox_ui/Camera/Root/Text"));
		Assert.Equal("确定", Fixture.Label("DialogBox_ui/Camera/Root/BtnOK/Label"));
		Assert.Equal("取消", Fixture.Label("DialogBox_ui/Camera/Root/BtnCancel/Label"));
		Fixture.Click("DialogBox_ui/Camera/Root/BtnOK");
		Assert.Equal(new[] { TEDialog.Action.OK }, acts);
		Assert.Null(TEWindowManager.isOpen(WindowModel.DialogBox));

		Fixture.Wait(0.1f);
		TEWindowManager.DialogBox(null, Scene(), "买吗?", null, (d, act) => acts.Add(act));
		Fixture.Click("DialogBox_ui/Camera/Root/BtnCancel");
		Assert.Equal(new[] { TEDialog.Action.OK, TEDialog.Action.Cancel }, acts);

		Fixture.Wait(0.1f);
		TEWindowManager.DialogBox(null, Scene(), "没钱了");
		Assert.Null(Fixture.Label("DialogBox_ui/Camera/Root/BtnCancel/Label"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void DialogBackgroundTapCancelsOnlyWhenAsked()
	{
		Fixture.StartAndLogin();
		var acts = new List<TEDialog.Action>();
		TEWindowManager.DialogBox(null, Scene(), "a", "OK", (d, act) => acts.Add(act));
		Fixture.Wait(0.1f);
		Fixture.Click("DialogBox_ui/DialogBox_ui_shadeNode");
		Assert.Empty(acts);
		Assert.NotNull(TEWindowManager.isOpen(WindowModel.DialogBox));

		TEPublicFunc.CloseWindow("DialogBox_ui");
		Fixture.Wait(0.1f);
		TEWindowManager.DialogBox(null, Scene(), "b", "OK", (d, act) => acts.Add(act), true);
		Fixture.Wait(0.1f);
		Fixture.Click("DialogBox_ui/DialogBox_ui_shadeNode");
		Assert.Equal(new[] { TEDialog.Action.Cancel }, acts);
		Assert.Null(TEWindowManager.isOpen(WindowModel.DialogBox));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void LoadingShowsProgressAndClosesWhenLoadingEnds()
	{
		Fixture.StartAndLogin();
		TESceneManager manager = TESceneMagBase.GetManager();
		LoadingFinishEvent finished = null;
		ClientEvent.singleton().registerEvent(EventId.LoadingFinish, (e, data) => finished = (LoadingFinishEvent)data);
		TEWindowManager.OpenWindow(Scene(), "Loading/ui", TEWindow.WindowLayer.Dialog, w => w.GetComponent<loading>().SetParam(1), WindowModel.Loding_UI);
		const string label = "Loading_ui/Camera/RootTwo/Label";
		Fixture.Wait(0.5f);
		string early = Fixture.Label(label);
		Fixture.Wait(3);
		Assert.Equal("80%", Fixture.Label(label));
		Assert.NotEqual("80%", early);
		Assert.EndsWith("%", early);

		manager.MaxLoadCountAdd(FristLoadEnum.UI, 2);
		manager.LoadCountAdd(FristLoadEnum.UI);
		Fixture.Wait(1);
		Assert.NotNull(TEWindowManager.isOpen(WindowModel.Loding_UI));
		manager.LoadCountAdd(FristLoadEnum.Building);
		Fixture.Wait(0.3f);
		Assert.Equal("100%", Fixture.Label(label));
		Fixture.Wait(1);
		Assert.Null(TEWindowManager.isOpen(WindowModel.Loding_UI));
		Assert.Null(Scene().transform.Find("Loading_ui"));
		Assert.Equal(manager.OldState, finished.OldState);
		Assert.True(TEPhotonClient.s_InloadingNoQuene);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void WaitShowsItsTextAndHidesOnStopWait()
	{
		Fixture.StartAndLogin();
		Transform win = Scene().transform.Find("wait_ChrysanthemumUI");
		Assert.True(Wait.startWait("正在购买..."));
		Assert.True(win.Find("Camera/Anchor/Panel").gameObject.activeInHierarchy);
		Assert.Equal("正在购买...", Fixture.Label("wait_ChrysanthemumUI/Camera/Anchor/Panel/Label"));
		Assert.Same(win.GetComponent<TEWindow>(), TEWindowManager.isOpen(WindowModel.Chrysanthemum));

		Assert.False(Wait.stopWait());
		Fixture.Wait(0.3f);
		Assert.True(win.Find("Camera/Anchor/Panel").gameObject.activeSelf);
		Fixture.Wait(0.3f);
		Assert.False(win.Find("Camera/Anchor/Panel").gameObject.activeSelf);
		Assert.Null(TEWindowManager.isOpen(WindowModel.Chrysanthemum));

		TEPublicFunc.FlyWord word = TEPublicFunc.AddFlySpriteAndLabel("+5");
		Assert.Same(win.Find("Camera/Anchor"), word.transform.parent);
		Assert.Empty(EngineLoop.Exceptions);
	}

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

		cells.count = 7;
		table.reload();
		Assert.Equal(UIScrollView.Movement.Horizontal, scroll.GetComponent<UIScrollView>().movement);
		Assert.Equal(7, grid.transform.childCount);
		Assert.Equal("item6", grid.transform.Find("6").GetComponent<UILabel>().text);
		Assert.Equal(new Vector3(100, -100, 0), grid.transform.Find("4").localPosition);
		Assert.Equal(new Vector3(300, 0, 0), grid.transform.Find("6").localPosition);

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
		Assert.Equal("", Fixture.Command("drag " + island + " 20 0"));
		Fixture.Wait(1.5f);
		Assert.Equal(350f, Program.Find(island).transform.localEulerAngles.y, 3);
		Assert.False(Fixture.Shown(stages));
		Fixture.Click(island);
		Fixture.Wait(1.5f);
		Assert.True(Fixture.Shown(stages));
		Assert.Empty(EngineLoop.Exceptions);
	}
}

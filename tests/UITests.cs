using System.Collections.Generic;
using EldaTix;
using EldaTix.Scenes;
using UnityEngine;
using Xunit;

public class UITests
{
	// The scene as the host builds it; the start's own loading is ended as the static data's end would end it.
	static TESceneMain NewScene()
	{
		EngineLoop.Reset();
		GameObject manager = new GameObject("SceneManager");
		manager.AddComponent<TESceneManager>();
		GameObject main = new GameObject("TESceneMain");
		main.transform.parent = manager.transform;
		TESceneMain scene = main.AddComponent<TESceneMain>();
		EngineLoop.Step(EngineLoop.FrameTime);
		ClientEvent.singleton().sendEvent(EventId.LoadingStartEnd, new LoadingEndEvent(1, 1));
		EngineLoop.Run(2);
		return scene;
	}

	static string Text(Transform win, string path)
	{
		return win.Find(path).GetComponent<UILabel>().text;
	}

	[Fact]
	public void WindowOpensByPathIsFoundAndCloses()
	{
		TESceneMain scene = NewScene();
		TEWindow win = TEWindowManager.OpenWindow(scene, "Loading/ui", TEWindow.WindowLayer.Dialog, w => w.GetComponent<loading>().SetParam(2), WindowModel.Loding_UI);
		loading ui = win.GetComponent<loading>();
		Assert.Same(win.transform, scene.transform.Find("Loading_ui"));
		Assert.Equal("Loading/ui", win.path);
		Assert.Same(win.transform.Find("Camera/Root"), ui.root);
		Assert.True(ui._cnLogo.activeSelf);
		Assert.False(ui._enLogo.activeSelf);
		Assert.True(ui.root.gameObject.activeSelf);
		Assert.Same(win, TEWindowManager.isOpen(WindowModel.Loding_UI));
		EngineLoop.Run(0.1f);
		Assert.Equal(Screen.width + 20, ui.root.Find("BG").GetComponent<UISprite>().width);

		Assert.Same(win, TEWindowManager.OpenWindow(scene, "Loading/ui", TEWindow.WindowLayer.Dialog, null, WindowModel.Loding_UI));
		int backOnTop = 0;
		win._whenRecieveEvent = () => backOnTop++;
		TEWindowManager.DialogBox(null, scene, "text");
		TEPublicFunc.CloseWindow(TEWindowManager.isOpen(WindowModel.DialogBox).gameObject);
		Assert.Equal(1, backOnTop);

		ui.CloseUI();
		Assert.Null(TEWindowManager.isOpen(WindowModel.Loding_UI));
		EngineLoop.Run(0.1f);
		Assert.Null(scene.transform.Find("Loading_ui"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void DialogShowsTextAndCallsBackWithTheButtonClicked()
	{
		TESceneMain scene = NewScene();
		var acts = new List<TEDialog.Action>();
		TEWindowManager.DialogBox(null, scene, "买吗?", TELocalization.Localize("UIPublic", "1"), (d, act) => acts.Add(act));
		Transform win = scene.transform.Find("DialogBox_ui");
		Assert.Equal("提示", Text(win, "Camera/Root/Title"));
		Assert.Equal("买吗?", Text(win, "Camera/Root/Text"));
		Assert.Equal("确定", Text(win, "Camera/Root/BtnOK/Label"));
		Assert.Equal("取消", Text(win, "Camera/Root/BtnCancel/Label"));
		Assert.True(UICamera.Click(win.Find("Camera/Root/BtnOK").gameObject));
		Assert.Equal(new[] { TEDialog.Action.OK }, acts);
		Assert.Null(TEWindowManager.isOpen(WindowModel.DialogBox));

		EngineLoop.Run(0.1f);
		TEWindowManager.DialogBox(null, scene, "买吗?", null, (d, act) => acts.Add(act));
		Assert.True(UICamera.Click(scene.transform.Find("DialogBox_ui/Camera/Root/BtnCancel").gameObject));
		Assert.Equal(new[] { TEDialog.Action.OK, TEDialog.Action.Cancel }, acts);

		EngineLoop.Run(0.1f);
		TEWindowManager.DialogBox(null, scene, "没钱了");
		Assert.False(scene.transform.Find("DialogBox_ui/Camera/Root/BtnCancel").gameObject.activeSelf);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void DialogBackgroundTapCancelsOnlyWhenAsked()
	{
		TESceneMain scene = NewScene();
		var acts = new List<TEDialog.Action>();
		TEWindowManager.DialogBox(null, scene, "a", "OK", (d, act) => acts.Add(act));
		EngineLoop.Run(0.1f);
		UICamera.Click(scene.transform.Find("DialogBox_ui/DialogBox_ui_shadeNode").gameObject);
		Assert.Empty(acts);
		Assert.NotNull(TEWindowManager.isOpen(WindowModel.DialogBox));

		TEPublicFunc.CloseWindow("DialogBox_ui");
		EngineLoop.Run(0.1f);
		TEWindowManager.DialogBox(null, scene, "b", "OK", (d, act) => acts.Add(act), true);
		EngineLoop.Run(0.1f);
		Assert.True(UICamera.Click(scene.transform.Find("DialogBox_ui/DialogBox_ui_shadeNode").gameObject));
		Assert.Equal(new[] { TEDialog.Action.Cancel }, acts);
		Assert.Null(TEWindowManager.isOpen(WindowModel.DialogBox));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void LoadingShowsProgressAndClosesWhenLoadingEnds()
	{
		TESceneMain scene = NewScene();
		TESceneManager manager = TESceneMagBase.GetManager();
		LoadingFinishEvent finished = null;
		ClientEvent.EventDelegate onFinish = (e, data) => finished = (LoadingFinishEvent)data;
		ClientEvent.singleton().registerEvent(EventId.LoadingFinish, onFinish);
		TEWindowManager.OpenWindow(scene, "Loading/ui", TEWindow.WindowLayer.Dialog, w => w.GetComponent<loading>().SetParam(1), WindowModel.Loding_UI);
		Transform win = scene.transform.Find("Loading_ui");
		Assert.True(win.Find("Camera/RootTwo").gameObject.activeSelf);
		EngineLoop.Run(0.5f);
		string half = Text(win, "Camera/RootTwo/Label");
		EngineLoop.Run(3);
		Assert.Equal("80%", Text(win, "Camera/RootTwo/Label"));
		Assert.NotEqual("80%", half);
		Assert.EndsWith("%", half);

		manager.MaxLoadCountAdd(FristLoadEnum.UI, 2);
		manager.LoadCountAdd(FristLoadEnum.UI);
		EngineLoop.Run(1);
		Assert.NotNull(TEWindowManager.isOpen(WindowModel.Loding_UI));
		manager.LoadCountAdd(FristLoadEnum.Building);
		EngineLoop.Run(0.3f);
		Assert.Equal("100%", Text(win, "Camera/RootTwo/Label"));
		EngineLoop.Run(1);
		Assert.Null(TEWindowManager.isOpen(WindowModel.Loding_UI));
		Assert.Null(scene.transform.Find("Loading_ui"));
		Assert.Equal(TESceneMagBase.SceneState.Starting, finished.OldState);
		Assert.True(TEPhotonClient.s_InloadingNoQuene);
		ClientEvent.singleton().unregisterEvent(EventId.LoadingFinish, onFinish);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void WaitShowsItsTextAndHidesOnStopWait()
	{
		TESceneMain scene = NewScene();
		Assert.True(Wait.startWait("正在购买..."));
		Transform win = scene.transform.Find("wait_ChrysanthemumUI");
		Assert.True(win.Find("Camera/Anchor/Panel").gameObject.activeInHierarchy);
		Assert.Equal("正在购买...", Text(win, "Camera/Anchor/Panel/Label"));
		Assert.Same(win.GetComponent<TEWindow>(), TEWindowManager.isOpen(WindowModel.Chrysanthemum));

		Assert.False(Wait.stopWait());
		EngineLoop.Run(0.3f);
		Assert.True(win.Find("Camera/Anchor/Panel").gameObject.activeSelf);
		EngineLoop.Run(0.3f);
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
		EngineLoop.Reset();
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
		EngineLoop.Reset();
		GameObject island = new GameObject("Island");
		island.AddComponent<BoxCollider>();
		island.AddComponent<PointIsland>();
		int clicks = 0;
		UIEventListener.Get(island).onClick = go => clicks++;
		Assert.True(UICamera.Drag(island, new Vector2(20, 0)));
		Assert.Equal(350f, island.transform.localEulerAngles.y, 3);
		Assert.Equal(0, clicks);
		Assert.True(UICamera.Click(island));
		Assert.Equal(1, clicks);
		Assert.Empty(EngineLoop.Exceptions);
	}
}

/*
 * Entry-scene component. It keeps a static handle to itself and drives the wait window every
 * frame. On Start it opens the loading window and loads static config, then opens login once
 * config is done.
 */
using UnityEngine;
using EldaTix;

//主场景: 游戏启动与断线后重新加载
public class TESceneMain : TEScene
{
	private static TESceneMain instance = null;

	public static TESceneMain GetManager()
	{
		return instance;
	}

	void Awake()
	{
		// Set in Awake so GetManager already works when other objects run Start.
		instance = this;
	}

	void Start()
	{
		StartLoad();
	}

	void Update()
	{
		Wait.update();
	}

	void OnDestroy()
	{
		// Clears the handle only if it still points here, so a newer instance is not cleared.
		if (instance == this)
		{
			instance = null;
		}
	}

	//开始加载: 常驻的等待窗口, 加载界面, 静态数据
	public void StartLoad()
	{
		TESceneMagBase.GetManager().LoadSceneByState(TESceneMagBase.SceneState.Starting);
		// Skips the wait window when one already sits under this object, for example on a reload.
		if (transform.Find("wait_ChrysanthemumUI") == null)
		{
			Wait.startWait("Init");
		}
		// The loading window is requested before config loading starts. OnLoadingOpen sets its
		// param to 2 once the window exists.
		TEWindowManager.OpenWindow(this, "Loading/ui", TEWindow.WindowLayer.Dialog, OnLoadingOpen, WindowModel.Loding_UI);
		JalralinLocalConfig.Shared().Init(OnConfigLoaded);
	}

	private void OnLoadingOpen(TEWindow win)
	{
		win.GetComponent<loading>().SetParam(2);
	}

	//静态数据加载完成, 结束加载界面(登录界面在 EventId.LoadConfigFinish 时打开)
	private void OnConfigLoaded()
	{
		LoginUI.OpenLogin(this);
		// Login is opened before the end of loading is announced with (1, 1).
		ClientEvent.singleton().sendEvent(EventId.LoadingStartEnd, new LoadingEndEvent(1, 1));
	}
}

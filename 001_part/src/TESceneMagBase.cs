/*
 * Tracks the game's scene state and switches between the start screen, the player's city, another
 * player's city, a faction city and battle. Awake publishes the instance through static fields,
 * and OnDestroy clears them only if they still refer to it. LoadSceneByState records the previous
 * state, resets the load counters and removes any battle root before setting up the new state. The
 * counters then send a LoadingStartEnd event once all announced loads are counted.
 */
global using SceneState = TESceneMagBase.SceneState;
using UnityEngine;
using EldaTix;

//场景管理: 场景状态, 当前界面场景, 加载计数
public class TESceneMagBase : MonoBehaviour
{
	public enum SceneState
	{
		Starting,
		MyCity,
		OtherCity,
		FactionCity,
		Fight,
	}

	protected static TESceneManager manager = null;

	public static GameObject managerGameObject = null;

	//是否连接服务器运行
	public static bool isNetWork = true;

	public SceneState state = SceneState.Starting;

	private SceneState oldState = SceneState.Starting;

	//主城截图(模糊背景)
	public Texture CityTexture;

	public Texture heroBrunTex;

	public bool IsPlayFightShot = false;

	public bool OpenPay = true;

	protected TEScene currentScene;

	protected GameObject fightRoot;

	private int fubenID = 0;

	//战斗场景(地图模型 scene/<id>)
	private const int battleSceneID = 1;

	private int otherUserID = 0;

	private PlayerInfo recordPlayer;

	private string recordVisitData;

	private int loadCount = 0;

	private int maxLoadCount = 0;

	public static TESceneManager GetManager()
	{
		return manager;
	}

	protected virtual void Awake()
	{
		// The cast throws unless this component is a TESceneManager, and the latest instance to
		// wake replaces any earlier one.
		manager = (TESceneManager)this;
		managerGameObject = gameObject;
	}

	protected virtual void OnDestroy()
	{
		if (manager == this)
		{
			manager = null;
			managerGameObject = null;
		}
	}

	public SceneState OldState
	{
		get
		{
			return oldState;
		}
	}

	public TEScene GetCurrentScene()
	{
		if (currentScene == null)
		{
			// Inactive children are searched too. The result is cached, and the search repeats
			// while none is found.
			currentScene = GetComponentInChildren<TEScene>(true);
		}
		return currentScene;
	}

	//当前场景下名为 name 的窗口
	public Transform FindUI(string name)
	{
		// Throws when no TEScene exists, since GetCurrentScene then returns null.
		return GetCurrentScene().transform.Find(name);
	}

	//主城的三维场景
	public Transform GetScene()
	{
		return transform.Find("otherCompent/maincity");
	}

	public int GetFubenID()
	{
		return fubenID;
	}

	public int OtherUserID()
	{
		return otherUserID;
	}

	public bool GetIsFactionCity()
	{
		return state == SceneState.FactionCity;
	}

	public void LoadSceneByState(SceneState newState)
	{
		LoadSceneByState(newState, 0);
	}

	//切换场景: 战斗时 id 为副本, 拜访他人主城时为对方用户
	public void LoadSceneByState(SceneState newState, int id)
	{
		// Read before state changes, so OldState gives the state that was left; the fight-to-city
		// test below relies on it.
		oldState = state;
		state = newState;
		// Resetting here stops counts from the previous scene from completing the new one.
		ResetLoadCount();
		if (fightRoot != null)
		{
			Destroy(fightRoot);
			fightRoot = null;
		}
		// e.g. Fight with id 12 gives fubenID 12 and otherUserID 0; OtherCity with id 12 gives
		// otherUserID 12 and fubenID 0.
		otherUserID = newState == SceneState.OtherCity ? id : 0;
		if (newState == SceneState.Fight)
		{
			fubenID = id;
			ShowMainUI(false);
			ShowCity(false);
			TEMusicManger.Instance().addFightMusic();
			GameObject prefab = Resources.Load("Fight/Battle", typeof(GameObject)) as GameObject;
			fightRoot = Instantiate(prefab);
			fightRoot.name = "Fight";
			fightRoot.transform.parent = transform;
			//战斗界面先于战斗控制器初始化
			TEWindowManager.OpenWindow(GetCurrentScene(), "FightUI/ui", TEWindow.WindowLayer.Base, null, WindowModel.None);
			// battleSceneID is fixed at 1, so the map does not depend on the fuben id. The battle
			// data is reset before the controller starts.
			fightRoot.GetComponent<JalralinBtNetCtrl>().Init(BattleData.ResetAllData(), battleSceneID, BtType.KMonster);
		}
		else
		{
			fubenID = 0;
			if (JalralinPlayerCtrl.shared != null)
			{
				JalralinPlayerCtrl.shared.SetBuildEffect();
			}
			if (newState == SceneState.Starting)
			{
				TEMusicManger.AddLoadInMusic();
			}
			else
			{
				TEMusicManger.Instance().addBGMusic("Normal", true);
			}
			//战斗后回到一直在的主城: 没有要加载的
			if (oldState == SceneState.Fight && newState == SceneState.MyCity)
			{
				// Reports 1 of 1 straight away, since no load will be counted.
				ClientEvent.singleton().sendEvent(EventId.LoadingStartEnd, new LoadingEndEvent(1, 1));
				TaskManger.getInstance().ShowFinishedTasks();
			}
		}
	}

	//战斗结束回到主城: 关掉战斗的界面, 重新显示战斗时藏起的主城、主界面和主城摄像机
	public void BackToCityFromFight()
	{
		TEWindowManager.CloseGroupWindws("Fight");
		// Loading the state first lets the Fight-to-MyCity branch see Fight as the old state and
		// send the loading end event.
		LoadSceneByState(SceneState.MyCity);
		ShowCity(true);
		ShowMainUI(true);
		ShowScene(true);
		HideListener(true);
	}

	public void ShowMainUI(bool isShow)
	{
		Transform ui = FindUI("Main_UI");
		if (ui != null)
		{
			ui.gameObject.SetActive(isShow);
		}
	}

	public void ShowCity(bool isShow)
	{
		Transform city = GetScene();
		if (city != null)
		{
			city.gameObject.SetActive(isShow);
		}
	}

	//主城摄像机
	public void ShowScene(bool isShow)
	{
		if (JalralinCamera.shared != null)
		{
			JalralinCamera.shared.gameObject.SetActive(isShow);
		}
	}

	//主城的声音监听
	public void HideListener(bool isOn)
	{
		Transform city = GetScene();
		if (city != null)
		{
			foreach (AudioListener listener in city.GetComponentsInChildren<AudioListener>(true))
			{
				listener.enabled = isOn;
			}
		}
	}

	public void ChangeEasyTouch(bool enable)
	{
		EasyTouch.SetEnabled(enable);
	}

	//在主城中放置一个新建筑, 确定后才在服务器上创建(BuildingGM.sendBuildCreateMessage)
	public void LoadBuildByName(string name, JalralinModel copyFrom, intVec2D pos)
	{
		Vector3 angle = copyFrom != null ? copyFrom.transform.localEulerAngles : Vector3.zero;
		// The new building takes copyFrom's local rotation, or zero when there is none. Once made,
		// it is passed to PlaceBuilding.
		BuildingGM.InstanceByName(0, name, 0, pos.x, pos.y, 0, 0, 0, angle, 0, null, obj => BuildingGM.Manager().PlaceBuilding((JalralinModel)obj));
	}

	//收获资源的飘字
	public void AddAppendResAnim(Transform model, int num, int kind)
	{
		TEPublicFunc.AddFlySpriteAndLabel("+" + num, null, null);
	}

	public void RecordPlayer(PlayerInfo player)
	{
		recordPlayer = player;
	}

	public PlayerInfo GetRecordPlayer()
	{
		return recordPlayer;
	}

	public void RecordVisitData(string data)
	{
		recordVisitData = data;
	}

	public string GetRecordVisitData()
	{
		return recordVisitData;
	}

	public void MaxLoadCountAdd(FristLoadEnum kind, int count)
	{
		maxLoadCount += count;
		CheckLoadEnd();
	}

	public void LoadCountAdd(FristLoadEnum kind)
	{
		loadCount++;
		CheckLoadEnd();
	}

	public void ResetLoadCount()
	{
		loadCount = 0;
		maxLoadCount = 0;
	}

	//全部加载完成时通知加载界面
	private void CheckLoadEnd()
	{
		// maxLoadCount > 0 stops loads counted before any total is announced from ending the load
		// early. e.g. 2 loads and then a total of 3 fire nothing, and the third load fires 3 of 3.
		if (maxLoadCount > 0 && loadCount >= maxLoadCount)
		{
			LoadingEndEvent evt = new LoadingEndEvent(loadCount, maxLoadCount);
			// The event is built before the reset so that it carries the counts reached.
			ResetLoadCount();
			ClientEvent.singleton().sendEvent(EventId.LoadingStartEnd, evt);
		}
	}
}

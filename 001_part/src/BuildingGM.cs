/*
 * Keeps the city's buildings on the client: the server records in allBuidingInfo, the loaded
 * JalralinModel objects sorted into four lists by category, and aStarTilesState, a grid marking
 * which map cells are taken. LoadAllBuiding destroys the current models and loads each record
 * through InstanceByName, whose asset callback sets up the model and registers it with
 * AddBuilding. AddBuilding also tracks the training ground and the next free GMID. A new building
 * goes through PlaceBuilding, where it waits in CurrentObj until sendBuildCreateMessage sends it
 * to the server. The training part puts heroes into g_TrainingModel's slots and loads display
 * heroes into showHeros.
 */
using System.Collections.Generic;
using TEProtocol;
using UnityEngine;

//主城的建筑: 建筑列表, 地图格子的占用(寻路用), 建筑的加载和与服务器的同步, 训练场中训练的英雄
//建筑模型在包"city/<建筑名>"中, 资源名同建筑名
public class BuildingGM
{
	//服务器记录的一个建筑
	public class BuildingInfo
	{
		public int gmid;
		public string name;
		public int state;
		/// <summary>
		/// l and h are the top-left tile x and y. mj is the level handed to setBuildingLevel
		/// together with uptime and uptimeend.
		/// </summary>
		public int l;
		public int h;
		public int mj;
		public int uptime;
		public int uptimeend;
		public Vector3 angle;
		public int active;
	}

	private static BuildingGM instance = null;
	/// <summary>
	/// Lazily created on first call; the constructor sizes the tile grid.
	/// </summary>
	public static BuildingGM Manager()
	{
		if (instance == null)
		{
			instance = new BuildingGM();
		}
		return instance;
	}

	/// <summary>
	/// "r1" goes to _ProBuildings and other "r" buildings to _StorageBuildings. "f", "n" and "base"
	/// go to _FuncBuildings, and everything else to _otherBuildings.
	/// </summary>
	public List<BuildingInfo> allBuidingInfo = new List<BuildingInfo>();
	public List<JalralinModel> _StorageBuildings = new List<JalralinModel>();
	public List<JalralinModel> _ProBuildings = new List<JalralinModel>();
	public List<JalralinModel> _FuncBuildings = new List<JalralinModel>();
	public List<JalralinModel> _otherBuildings = new List<JalralinModel>();

	//训练场
	public FuncProducer g_TrainingModel;
	//选中的建筑
	public JalralinModel SelectModel;
	//正在放置的新建筑
	public JalralinModel CurrentObj;
	//拖动镜头后, 下一次抬起不选择建筑
	public bool IsBuildingState = false;

	//地图格子: 0空 1建筑 3可跳过的装饰
	public byte[] aStarTilesState;

	//移动建筑时的底座格子
	private GameObject titlePlane;
	//训练界面中展示的英雄
	private Dictionary<MyHeroInfo, GameObject> showHeros = new Dictionary<MyHeroInfo, GameObject>();
	//各类资源存入仓库的数量
	private Dictionary<int, int> storageNum = new Dictionary<int, int>();
	/// <summary>
	/// One past the highest GMID registered so far.
	/// </summary>
	private int maxGMID = 0;

	private BuildingGM()
	{
		// The grid is sized once, from the director's map size at the time Manager is first
		// called.
		aStarTilesState = new byte[mapCol * mapRow];
	}

	public int mapCol
	{
		get { return JalralinDirector.dirShared.mapCol; }
	}

	public int mapRow
	{
		get { return JalralinDirector.dirShared.mapRow; }
	}

	//新建筑的GMID从此开始
	public int SETMAXGMID
	{
		get { return maxGMID; }
		set { maxGMID = value; }
	}

	public GameObject _titlePlane
	{
		get
		{
			if (titlePlane == null)
			{
				// Created on first use and kept hidden until needed.
				titlePlane = GameObject.CreatePrimitive(PrimitiveType.Plane);
				titlePlane.name = "titlePlane";
				titlePlane.SetActive(false);
			}
			return titlePlane;
		}
	}

	private static string KeyOf(JalralinModel model)
	{
		// Gives "base" for the main building, otherwise category plus index, such as "r1".
		return model.category.Equals("base") ? "base" : model.category + model.cateIndex;
	}

	private List<JalralinModel> AllBuildings()
	{
		List<JalralinModel> list = new List<JalralinModel>();
		foreach (List<JalralinModel> part in new List<JalralinModel>[] { _FuncBuildings, _ProBuildings, _StorageBuildings, _otherBuildings })
		{
			// Null entries, such as destroyed Unity objects, are skipped.
			list.AddRange(part.FindAll(p => p != null));
		}
		return list;
	}

	private List<JalralinModel> ListOf(JalralinModel model)
	{
		switch (model.category)
		{
			case "r":
				return model.cateIndex == 1 ? _ProBuildings : _StorageBuildings;
			case "f":
			case "n":
			case "base":
				return _FuncBuildings;
			default:
				return _otherBuildings;
		}
	}

	#region 格子
	private bool InMap(int x, int y)
	{
		// Tiles are stored row by row at index x + y * mapCol.
		return x >= 0 && y >= 0 && x < mapCol && y < mapRow;
	}

	private void FillTiles(intVec2D topL, intVec2D size, byte state)
	{
		for (int x = topL.x; x < topL.x + size.x; x++)
		{
			for (int y = topL.y; y < topL.y + size.y; y++)
			{
				// Cells outside the map are skipped without error.
				if (InMap(x, y))
				{
					aStarTilesState[x + y * mapCol] = state;
				}
			}
		}
	}

	public void freeTile(intVec2D topL, intVec2D size)
	{
		FillTiles(topL, size, 0);
	}

	//建筑model占用从topL起size大小的格子
	public void setTileIsOwn(intVec2D topL, intVec2D size, intVec2D old, JalralinModel model)
	{
		// An old position of (-1,-1) means there is no earlier position to free; the old area is
		// freed with the same size.
		if (old.x != -1 && old.y != -1)
		{
			freeTile(old, size);
		}
		// Decorations ("d") are marked 3 and all other buildings 1. A null model is marked 1.
		FillTiles(topL, size, (byte)(model != null && model.category.Equals("d") ? 3 : 1));
	}

	private bool IsVacancy(int x, int y, int col, int row)
	{
		for (int i = x; i < x + col; i++)
		{
			for (int j = y; j < y + row; j++)
			{
				// Any cell that is off the map or not 0 blocks the spot, so decorations block
				// placement too.
				if (!InMap(i, j) || aStarTilesState[i + j * mapCol] != 0)
				{
					return false;
				}
			}
		}
		return true;
	}

	//离pt最近的空位, 没有时为pt
	public intVec2D getVacancyTopLPt(intVec2D pt, intVec2D size)
	{
		// If no spot is found, pt itself is returned.
		intVec2D result = pt;
		FindVacancy(pt, size.x, size.y, ref result);
		return result;
	}

	private bool FindVacancy(intVec2D from, int col, int row, ref intVec2D result)
	{
		int max = Mathf.Max(mapCol, mapRow);
		// Searches outward in square rings: ring r holds the cells whose x or y distance from the
		// start is exactly r. Within a ring, x is the outer loop and y the inner, and the first
		// free spot wins. For (5,5), ring 1 starts at (4,4), then (4,5) and (4,6).
		for (int r = 0; r < max; r++)
		{
			for (int x = from.x - r; x <= from.x + r; x++)
			{
				for (int y = from.y - r; y <= from.y + r; y++)
				{
					if ((Mathf.Abs(x - from.x) == r || Mathf.Abs(y - from.y) == r) && IsVacancy(x, y, col, row))
					{
						result = new intVec2D(x, y);
						return true;
					}
				}
			}
		}
		return false;
	}

	//为col*row大小的新建筑找位置(从near附近, near为(-1,-1)时从地图中间), 找不到返回false
	public bool CreateBuildTest(intVec2D near, int col, int row, ref intVec2D result)
	{
		// The default start centres the building: a 3x3 building on a 40x40 map starts at (18,18).
		intVec2D from = near.x < 0 || near.y < 0 ? new intVec2D((mapCol - col) / 2, (mapRow - row) / 2) : near;
		return FindVacancy(from, col, row, ref result);
	}
	#endregion

	#region 建筑
	public void InsertBuidingInfo(int gmid, string name, int state, int l, int h, int mj, int uptime, int uptimeend, Vector3 angle, int active)
	{
		BuildingInfo info = new BuildingInfo();
		info.gmid = gmid;
		info.name = name;
		info.state = state;
		info.l = l;
		info.h = h;
		info.mj = mj;
		info.uptime = uptime;
		info.uptimeend = uptimeend;
		info.angle = angle;
		info.active = active;
		// Records are only appended; duplicate GMIDs are not checked.
		allBuidingInfo.Add(info);
	}

	//加载allBuidingInfo中的全部建筑(替换之前显示的城市的建筑), 每加载完一个计入主城的加载进度
	public void LoadAllBuiding()
	{
		// Current models are removed from the lists and tiles, then destroyed at once, before the
		// new city is loaded.
		foreach (JalralinModel model in AllBuildings())
		{
			RemoveBuilding(model);
			Object.DestroyImmediate(model.gameObject);
		}
		foreach (BuildingInfo info in allBuidingInfo)
		{
			InstanceByName(info.gmid, info.name, info.state, info.l, info.h, info.mj, info.uptime, info.uptimeend, info.angle, info.active, null, delegate(Object obj)
			{
				// Each finished building adds one to the main-city load count.
				TESceneMagBase.GetManager().LoadCountAdd(FristLoadEnum.Building);
			});
		}
		if (TESceneMagBase.GetManager().state == TESceneMagBase.SceneState.MyCity)
		{
			TECityRoleManager.Manger().LoadMyCityHero();
		}
	}

	/// <summary>
	/// 加载一个建筑
	/// </summary>
	/// <param name="name">建筑名: 类别+编号, 主城为base</param>
	/// <param name="state">1 已建成, 0 新建</param>
	/// <param name="l">左上角格子x</param>
	/// <param name="h">左上角格子y</param>
	/// <param name="mj">建筑等级</param>
	/// <param name="parent">为null时放在主城场景下</param>
	public static void InstanceByName(int gmid, string name, int state, int l, int h, int mj, int uptime, int uptimeend, Vector3 angle, int active, Transform parent, JalralinResLoaderManager.OnSynDone back)
	{
		JalralinResLoaderManager.LoadAssetBundle("city/" + name, name, true, true, typeof(GameObject), delegate(Object asset)
		{
			// The first character is the category and the rest is the index, so "r12" gives "r"
			// and 12.
			string category = name.Equals("base") ? "base" : name.Substring(0, 1);
			int cateIndex = name.Equals("base") ? 0 : int.Parse(name.Substring(1));
			GameObject go = (GameObject)Object.Instantiate(asset);
			go.SetActive(false);
			go.name = name;
			if (parent == null && TESceneMagBase.GetManager() != null)
			{
				parent = TESceneMagBase.GetManager().GetScene();
			}
			go.transform.parent = parent;
			JalralinModel model = go.GetComponent<JalralinModel>();
			if (model == null)
			{
				// An existing component is kept. Otherwise "r1" gets MoProducer, "n4" gets
				// FuncProducer, and any other name gets a plain JalralinModel.
				model = (JalralinModel)go.AddComponent(name.Equals("r1") ? typeof(MoProducer) : (name.Equals("n4") ? typeof(FuncProducer) : typeof(JalralinModel)));
			}
			model.category = category;
			model.cateIndex = cateIndex;
			model.GMID = gmid;
			// The level field holds the build state, so a new building has level 0.
			model.level = (byte)state;
			go.SetActive(true);
			// Size comes from buildData only when col is still 0.
			if (model.buildData != null && model.col == 0)
			{
				model.col = (byte)model.buildData.Col;
				model.row = (byte)model.buildData.Row;
			}
			model.setUnitForTopL(new intVec2D(l, h));
			model.Rotate = angle;
			model.setBuildingLevel(mj, uptime, uptimeend);
			model.Active = active;
			Manager().AddBuilding(model);
			if (back != null)
			{
				back(model);
			}
		});
	}

	private void AddBuilding(JalralinModel model)
	{
		// Adding the same model twice has no effect.
		List<JalralinModel> list = ListOf(model);
		if (!list.Contains(model))
		{
			list.Add(model);
		}
		if (model is FuncProducer)
		{
			// The training ground is the last FuncProducer registered.
			g_TrainingModel = (FuncProducer)model;
		}
		// A GMID of 12 with maxGMID 10 raises maxGMID to 13.
		if (model.GMID >= maxGMID)
		{
			maxGMID = model.GMID + 1;
		}
	}

	public void RemoveBuilding(JalralinModel model)
	{
		ListOf(model).Remove(model);
		// Tiles are freed at the model's current top-left using its col and row.
		freeTile(model.unitTopL, new intVec2D(model.col, model.row));
		if (SelectModel == model)
		{
			SelectModel = null;
		}
	}

	public JalralinModel FindBuildingWithKeys(string name, int ind, int gmid)
	{
		// "base" matches whatever the index is.
		return AllBuildings().Find(p => p.category.Equals(name) && (name.Equals("base") || p.cateIndex == ind) && p.GMID == gmid);
	}

	public JalralinModel GetModeWithName(string name)
	{
		return GetModeWithName(name, false);
	}

	//名为name的建筑, isBuilt时只找已建成的
	public JalralinModel GetModeWithName(string name, bool isBuilt)
	{
		// isBuilt skips buildings whose level is 0, that is, new ones.
		return AllBuildings().Find(p => KeyOf(p).Equals(name) && (!isBuilt || p.level > 0));
	}

	public int GetBuildingCount(string name)
	{
		return AllBuildings().FindAll(p => KeyOf(p).Equals(name)).Count;
	}

	//建筑正在建造中
	public static bool IsBuildState(GameObject obj)
	{
		JalralinModel model = obj.GetComponent<JalralinModel>();
		return model != null && model.state == ModelState.kBuild;
	}

	public void setBuildingState()
	{
		IsBuildingState = true;
	}

	public void IsShowBuildName(bool isShow)
	{
		foreach (JalralinModel model in AllBuildings())
		{
			model.IsShowBuildName(isShow);
		}
	}

	//向建筑(类别category, 编号index; 主城不看编号)发送状态事件, 建筑以OnBuildStateEvent(BuildingStateBase)接收
	public void SendBuildEvnet(string category, int index, int state)
	{
		SendBuildEvnet(category, index, state, null);
	}

	public void SendBuildEvnet(string category, int index, int state, object data)
	{
		BuildingStateBase e = new BuildingStateBase();
		e.state = state;
		e.data = data;
		foreach (JalralinModel model in AllBuildings())
		{
			if (model.category.Equals(category) && (category.Equals("base") || model.cateIndex == index))
			{
				// Buildings without an OnBuildStateEvent handler are skipped without error.
				model.gameObject.SendMessage("OnBuildStateEvent", e, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	//资源(0.魔晶)存入仓库的数量
	public void AddProToStorage(int kind, int num)
	{
		// The amount replaces the earlier value for that kind; it is not added to it.
		storageNum[kind] = num;
	}

	//放置新建筑(TESceneMagBase.LoadBuildByName): 选中它以便拖动, 显示BuildUI等待确定
	public void PlaceBuilding(JalralinModel model)
	{
		CurrentObj = model;
		SelectModel = model;
		ShowBuildUI(true);
		JalralinPlayerCtrl.shared.showIn(model);
	}

	private static void ShowBuildUI(bool isShow)
	{
		UIMain.shared.transform.parent.Find("BuildUI").gameObject.SetActive(isShow);
	}
	#endregion

	#region 服务器
	//BuildUI的确定: 在服务器上创建正在放置的新建筑; 成功时扣除建造费用(魔晶不足时如BuildInfo.BuyCallback以呼噜币兑换)并选中它, 失败时去掉它
	public void sendBuildCreateMessage()
	{
		// CurrentObj is cleared and BuildUI hidden before the request, so a second confirm does
		// nothing.
		JalralinModel model = CurrentObj;
		if (model == null)
		{
			return;
		}
		CurrentObj = null;
		ShowBuildUI(false);
		// The position is sent as "x_y", with the Y rotation as a whole number.
		TEServerAPI.BuildingCreateAPI(JalralinAccount.Manager().UserID, KeyOf(model), model.unitTopL.x + "_" + model.unitTopL.y, (int)model.Rotate.y, delegate(TEOperationCode code, TEResponse response)
		{
			if (model == null)
			{
				return;
			}
			if (response.responseCode != (int)ResponseCode.OK)
			{
				// On failure the view is hidden, the selection cleared, and the building
				// cancelled.
				JalralinPlayerCtrl.shared.hideView();
				SelectModel = null;
				model.buildCancel(0);
				return;
			}
			int startTime = (int)response.responseData[(byte)TEBuildParamCode.BuildingUptime];
			// The server's GMID replaces the local one before level, start time and cost are
			// applied.
			model.GMID = (int)response.responseData[(byte)TEPublicParamCode.GMID];
			model.setBuildingLevel((int)response.responseData[(byte)TEBuildParamCode.BuildingMijing], startTime, 0);
			model.buildUp(startTime);
			JalralinAccount.Manager().ResChange(model.buildData.Cost, "建造" + model.buildData.Name);
			SelectModel = model;
			UIOperate.shared.CreateBuild();
			JalralinPlayerCtrl.shared.touchByCreate(model);
		});
	}

	//杂物清除后服务器给的奖励 [[呼噜币|经验的奖励ID, 数量]..] 在 ObjectData 中; 清除的价格此时扣除(魔晶不足时以呼噜币兑换)
	public void sendBuildSellMessage(JalralinModel model)
	{
		TEServerAPI.BuildingSellAPI(JalralinAccount.Manager().UserID, model.GMID, delegate(TEOperationCode code, TEResponse response)
		{
			// Rewards are applied only for category "c" and only while UIOperate is open.
			if (response.responseCode != (int)ResponseCode.OK || model == null || !model.category.Equals("c") || UIOperate.shared == null)
			{
				return;
			}
			int fwb = 0, exp = 0;
			string reward = response.ObjectData();
			if (reward != null)
			{
				// Amounts are summed by ID: [[3,50],[1,20],[3,10]] gives 60 currency and 20
				// experience.
				foreach (LitJson.JsonData item in LitJson.JsonMapper.ToObject(reward))
				{
					if ((int)item[0] == ActivityManger.ResFwb) fwb += (int)item[1];
					if ((int)item[0] == ActivityManger.ResExp) exp += (int)item[1];
				}
			}
			JalralinAccount.Manager().ResChange(model.buildData.SellCost, "清理杂物");
			JalralinAccount.Manager().UserMjOrFWB(0, fwb, "清理杂物");
			JalralinAccount.Manager().GetExp(exp);
			UIOperate.shared.rabbishCalled(model, fwb, exp);
		});
	}

	public void sendBuildActiveMessage(JalralinModel model, int active)
	{
		TEServerAPI.BuildingActiveAPI(JalralinAccount.Manager().UserID, model.GMID, active, delegate(TEOperationCode code, TEResponse response)
		{
			if (response.responseCode == (int)ResponseCode.OK && model != null)
			{
				// The local flag changes only after the server accepts it.
				model.Active = active;
			}
		});
	}

	//正在放置的新建筑还不在服务器上, 它的位置在创建时发送
	public void sendBuildMoveMessage(JalralinModel model)
	{
		// Moves of the building still being placed are not sent.
		if (model == CurrentObj)
		{
			return;
		}
		TEServerAPI.BuildingMoveAPI(JalralinAccount.Manager().UserID, model.GMID, model.unitTopL.x + "_" + model.unitTopL.y, (int)model.Rotate.y, null);
	}
	#endregion

	#region 训练
	public MyHeroInfo GetIndexTrainingHero(int index)
	{
		MyHeroInfo hero = null;
		if (g_TrainingModel != null)
		{
			// Returns null when there is no training ground or the slot is empty.
			g_TrainingModel.trainingHeroDict.TryGetValue(index, out hero);
		}
		return hero;
	}

	public JalralinModel FindIdlyTraining()
	{
		// Returns the training ground, or null; free slots are not checked.
		return g_TrainingModel;
	}

	public bool HeroIsTraining(MyHeroInfo hero)
	{
		return hero != null && g_TrainingModel != null && g_TrainingModel.GetHeroByGMID(hero.HeroStaticGMID) != null;
	}

	//英雄开始(hero不为null)或结束训练
	public void ChangeTrainingHero(int heroGMID, MyHeroInfo hero)
	{
		if (g_TrainingModel == null)
		{
			return;
		}
		// Starting adds the hero to a free slot only if it is not already there, then moves its
		// city role.
		MyHeroInfo old = g_TrainingModel.GetHeroByGMID(heroGMID);
		if (hero != null)
		{
			if (old == null)
			{
				g_TrainingModel.AddTrainingByNull(hero);
			}
			TrainingHeroStateChange(null, hero, g_TrainingModel);
		}
		else if (old != null)
		{
			// Ending removes the hero's slot and cancels training on its city role.
			g_TrainingModel.trainingHeroDict.Remove(g_TrainingModel.FindHeroPoint(old));
			CityHero role = TECityRoleManager.Manger().FindCityHeroByInfo(old);
			if (role != null)
			{
				role.CancelTrainingByUI(true);
			}
		}
	}

	//按英雄的训练数据重新放入训练场
	public void InstanceTrainingHero()
	{
		if (g_TrainingModel == null)
		{
			return;
		}
		// Slots are cleared, then refilled with unlocked heroes that have both a training building
		// ID and an end time.
		g_TrainingModel.trainingHeroDict.Clear();
		foreach (MyHeroInfo hero in JalralinConfig.shared.GetHeroInfo())
		{
			if (!hero.IsLock && hero.InTrainedBuildID > 0 && hero.EndTraningTime > 0)
			{
				ChangeTrainingHero(hero.HeroStaticGMID, hero);
			}
		}
	}

	//训练场的第index个训练位
	private static Transform TrainingPoint(JalralinModel model, int index)
	{
		FuncProducer producer = model as FuncProducer;
		if (producer != null && producer.pts != null && index >= 0 && index < producer.pts.Length && producer.pts[index] != null)
		{
			return producer.pts[index];
		}
		// Falls back to the building's own transform when the slot point is missing.
		return model.transform;
	}

	//主城英雄走到训练场的训练位
	public void TrainingHeroStateChange(CityHero role, MyHeroInfo hero, JalralinModel model)
	{
		if (role == null)
		{
			role = TECityRoleManager.Manger().FindCityHeroByInfo(hero);
		}
		if (role == null || model == null)
		{
			return;
		}
		// The role stops walking and is moved straight to the slot point.
		role.PathStop();
		role.IsTraining = true;
		role.transform.position = TrainingPoint(model, model.FindHeroPoint(hero)).position;
		role.SetRoleAnimation(tRoleAnim.kRoleAnimTraining);
	}

	//在训练场展示英雄h, 去掉展示的old
	public void LoadHeroByShow(MyHeroInfo old, MyHeroInfo h, JalralinResLoaderManager.OnSynDone back)
	{
		if (old != null)
		{
			HideOtherHero(old);
		}
		if (h == null || g_TrainingModel == null || showHeros.ContainsKey(h))
		{
			return;
		}
		Transform point = TrainingPoint(g_TrainingModel, g_TrainingModel.FindTrainingNull());
		// The null placeholder blocks a second load for the same hero. If HideOtherHero removes it
		// before loading ends, the loaded role is destroyed in the callback.
		showHeros[h] = null;
		TECityRoleManager.Manger().MoveToUIShowHero(point, Vector3.zero, Vector3.zero, Vector3.one, h.KeyName + h.HeroID, tRoleAnim.kRoleAnimUIIdle, delegate(Object obj)
		{
			CityHero role = obj as CityHero;
			if (!showHeros.ContainsKey(h))
			{
				Object.Destroy(role.gameObject);
				return;
			}
			showHeros[h] = role.gameObject;
			if (back != null)
			{
				back(role);
			}
		});
	}

	public void HideOtherHero(MyHeroInfo hero)
	{
		GameObject obj;
		if (hero != null && showHeros.TryGetValue(hero, out obj))
		{
			// The entry is removed even while its load is still pending.
			showHeros.Remove(hero);
			if (obj != null)
			{
				Object.Destroy(obj);
			}
		}
	}
	#endregion
}

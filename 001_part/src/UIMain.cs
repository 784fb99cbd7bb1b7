/*
 * Runs the main city screen and registers itself in shared. Most nodes are optional: FindNode and
 * the SetActive helper let a missing node become null and be skipped. InstanceSelf subscribes to
 * the currency, experience and level events that refresh the top bar, and OnDestroy unsubscribes
 * the same list. UpdateSelf picks the normal or faction city bottom menu and refreshes the friend
 * dot and top bar. The buttons mostly open windows by resource path.
 */
using UnityEngine;

//主城主界面(Main/UI 的 MainUI 节点)
public class UIMain : JalralinUICtrl
{
	public static UIMain shared = null;

	public Camera uiCamera;

	//下方菜单, 帮会主城的下方菜单, 更多菜单
	public GameObject _down;
	public GameObject _factionCityDown;
	public GameObject _otherMenu;

	public GameObject _friendNoti;
	public GameObject _strengthTips;

	//上方: 玩家的名字, 等级, 符石, 魔晶
	public Transform _top;

	public override void SynInspector()
	{
		base.SynInspector();
		// The camera is a sibling node named Camera under the parent; if it is absent, uiCamera
		// keeps its current value.
		Transform cameraTrans = transform.parent.Find("Camera");
		if (cameraTrans != null)
		{
			uiCamera = cameraTrans.GetComponent<Camera>();
		}
		_down = FindNode("Down");
		_factionCityDown = FindNode("FactionCityDown");
		_otherMenu = FindNode("OtherMenu");
		_friendNoti = FindNode("Down/Friend/Noti");
		_strengthTips = FindNode("Down/Rankings/Tips");
		// Unlike the nodes fetched through FindNode, _top is used in SetTop without a null check.
		_top = transform.Find("Top");
	}

	private GameObject FindNode(string path)
	{
		Transform node = transform.Find(path);
		return node != null ? node.gameObject : null;
	}

	public override void Awake()
	{
		base.Awake();
		shared = this;
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		// Walks the same static array that InstanceSelf registered from, so every handler added is
		// removed again.
		foreach (EventId eve in _topEvents)
		{
			ClientEvent.singleton().unregisterEvent(eve, OnPlayerChange);
		}
		if (shared == this)
		{
			shared = null;
		}
	}

	private static readonly EventId[] _topEvents = { EventId.FWB, EventId.MJ, EventId.Exp, EventId.UpLevel };

	public override void InstanceSelf()
	{
		base.InstanceSelf();
		foreach (EventId eve in _topEvents)
		{
			ClientEvent.singleton().registerEvent(eve, OnPlayerChange);
		}
		UpdateSelf();
		// Reported to the scene manager only after the first UpdateSelf has filled the screen.
		TESceneMagBase.GetManager().LoadCountAdd(FristLoadEnum.UI);
	}

	public override void UpdateSelf()
	{
		base.UpdateSelf();
		bool factionCity = TESceneMagBase.GetManager().GetIsFactionCity();
		// Exactly one of the two bottom menus is shown, depending on whether the current city is a
		// faction city.
		SetActive(_down, !factionCity);
		SetActive(_factionCityDown, factionCity);
		SetActive(_otherMenu, false);
		SetFriendNoti();
		SetTop();
	}

	private void OnPlayerChange(EventId eve, EventBase data)
	{
		SetTop();
	}

	private void SetTop()
	{
		JalralinAccount account = JalralinAccount.Manager();
		TEPublicFunc.FillLabel(_top, "Name", account.PlayerName);
		TEPublicFunc.FillLabel(_top, "Level", account.Level.ToString());
		TEPublicFunc.FillLabel(_top, "Fwb", account.fwb.ToString());
		TEPublicFunc.FillLabel(_top, "Mj", account.mj.ToString());
	}

	private static void SetActive(GameObject obj, bool show)
	{
		if (obj != null)
		{
			obj.SetActive(show);
		}
	}

	//主界面不随背景点击关闭
	public override void OnPressBackGround()
	{
	}

	//放置新建筑的确定(BuildUI/yes)
	public void BtnBuildSure()
	{
		BuildingGM.Manager().sendBuildCreateMessage();
	}

	//好友红点: 未读私聊, 好友申请或未读邮件
	public void SetFriendNoti()
	{
		FriendData friends = FriendData.Manager();
		// The dot shows when any of these is true: there is an unread chat, the apply list is not
		// empty, or any friend in GetFriend(false) has GiveEquipCount above 0.
		SetActive(_friendNoti, friends.GetUnReadChatCount() > 0 || friends.GetApplyAgift().Count > 0 || friends.GetFriend(false).Exists(f => f.GiveEquipCount > 0));
	}

	//下方菜单: 商店, 联盟商店; 上方: 充值, VIP
	public void BtnShop()
	{
		OpenWindow("Shop/ShopUI");
	}

	public void BtnFactionShop()
	{
		OpenWindow("Faction/FactionShop");
	}

	public void BtnResBuy()
	{
		OpenWindow("ResBuy/UIResBuy");
	}

	public void BtnVip()
	{
		OpenWindow("VIP/VIPUINew");
	}

	private static void OpenWindow(string path)
	{
		// Opens on the Window layer with no scene, no callback and WindowModel.None.
		EldaTix.TEWindowManager.OpenWindow(null, path, TEWindow.WindowLayer.Window, null, EldaTix.WindowModel.None);
	}

	public void showStrengthTips(bool show)
	{
		SetActive(_strengthTips, show);
	}

	//新手引导
	public void OpenGuide(int id, int step, Camera parentCamera, Vector3 pos, GameObject parentObj, string func)
	{
		NewHelpGuide.Manager().OpenGuidUI(id, step, parentCamera, pos, parentObj, func, TESceneMagBase.GetManager().GetCurrentScene());
	}

	public bool IsShowOtherMenu
	{
		get
		{
			// Returns false when the node is missing.
			return _otherMenu != null && _otherMenu.activeSelf;
		}
	}

	public void SetOtherMenu(bool show)
	{
		SetActive(_otherMenu, show);
	}

	//每日答题, 幸运轮盘, GM工具
	public void BtnQandA()
	{
		OpenWindow("QandA/ui");
	}

	public void BtnRotary()
	{
		OpenWindow("Rotary/ui");
	}

	public void BtnAdmin()
	{
		OpenWindow("Admin/ui");
	}

	//收起更多菜单, 不影响下方菜单
	public void ChangeOtherMenuNotDwon(bool show)
	{
		// Does the same as SetOtherMenu.
		SetOtherMenu(show);
	}

	public void SetDown(bool show)
	{
		SetActive(_down, show);
	}

	public void SetFactionCityDown(bool show)
	{
		SetActive(_factionCityDown, show);
	}

	//战斗入口
	public void BtnPve()
	{
		FightEnter.Open();
	}

	//回到自己的主城
	public void PressGoHome()
	{
		// Loads the own city, reloads buildings with -1, then runs UpdateSelf so the bottom menu
		// matches the new city.
		TESceneMagBase.GetManager().LoadSceneByState(TESceneMagBase.SceneState.MyCity);
		JalralinConfig.shared.LoadAllBuilding(-1);
		UpdateSelf();
	}

	//等级礼包
	public void BtnLevelGift()
	{
		// Unlike the OpenWindow helper, this passes the current scene and its own window model.
		EldaTix.TEWindowManager.OpenWindow(TESceneMagBase.GetManager().GetCurrentScene(), "LevelGift/LevelGiftReward", TEWindow.WindowLayer.Window, null, EldaTix.WindowModel.LevelGiftReward);
	}
}

/*
 * Runs a two-layer building shop window: the first layer holds category buttons, and the second
 * shows either a scrolling building list or a BuyCoinUI exchange panel. Every category choice goes
 * through openChoiceType, whether it comes from a button, from enterShopItemWithIndex or from a
 * guide callback; it sets SelcetBuildType and fills and sorts _currentData, or shows the exchange
 * panel. Each list cell is named with its index into _currentData: tableView parses that name to
 * render the cell, and BtnBuy, PressRotation and InfoCallback parse it to find the building.
 * Buying checks the built count against the level requirement, charges through ManagerMoney, finds
 * a free grid spot, closes the window and loads the building. Guide hooks locate items by building
 * id for tutorial steps.
 */
using UnityEngine;
using EldaTix;
using System;
using System.Collections.Generic;

/// <summary>
/// Holds a GameObject reference together with a lock flag.
/// </summary>
public class EngraveListInfo
{
    public GameObject obj = null;
    public bool IsLock = false;
}

public class UIShop : JalralinUICtrl
{
    /// <summary>
    /// Index into _currentData of the item whose description window is opening; it must be set
    /// before OpenWindow because InfoCallback reads it when the window arrives.
    /// </summary>
    private int ChangeIndex = -1;

    public Transform Title = null;
    public Transform _firstLayer = null; 	// 第一层
    public Transform _secondLayer = null; 	// 第二层
    public Transform _camera = null;		// 相机
    public TEWrapContent _wrapContent = null;	// 建筑列表
    public Transform _BuyCoin = null;		// 钻石兑换符文
    public Transform _backBtn = null;		// 选择商店类型界面返回键
    public Transform  _btnVipOff = null;	// vip限时折扣

    /// <summary>
    /// The sorted list behind the wrap content. Cell names are indices into it, so replacing it
    /// changes what every live cell refers to, which is why openChoiceType refreshes the list after
    /// swapping it.
    /// </summary>
    private List<CityStaticData> _currentData = null;
    /// <summary>
    /// Category code shared with SetTitle: -1 for the first layer, 1 Func, 2 Pro, 3 Access, 4 Vip.
    /// tableView shows the New badge only when it is 1.
    /// </summary>
    private int SelcetBuildType = -1;

    /// <summary>
    /// True after entering through enterShopItemWithIndex. It stops RefreshGoodsFinish from
    /// scrolling back to item 0 and makes refreshFinish run GuideLogic. UpdateSelf and BtnBack
    /// clear it.
    /// </summary>
    private bool _isOpenWithIndex = false;
    /// <summary>
    /// Set by BtnBuy and read again by callbackShopFWBuy, so both refer to the same _currentData
    /// position.
    /// </summary>
    private int _selectedBuildID = 0;

    // Use this for initialization
    public override void Start()
    {
        base.Start();
    }

    // Use this for initialization
    public override void Awake()
    {
        base.Awake();
    }
	
    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    public override void OnDisable()
    {
        base.OnDisable();
    }

    public override void OnEnable()
    {
        base.OnEnable();
    }

    /// <summary>
    /// Resolves the layer fields by hierarchy path under Camera. Later code calls SetActive on them
    /// without null checks, so these paths must match the prefab.
    /// </summary>
    public override void SynInspector ()
    {
        base.SynInspector ();


        _firstLayer = transform.Find("Camera/FirstLayer");
        _secondLayer = transform.Find("Camera/SecondLayer");
        _camera = transform.Find("Camera");
        Title = transform.Find("Camera/PublicBG/Titlle");
        _BuyCoin = transform.Find("Camera/SecondLayer/BuyCoinUI");
        _backBtn = transform.Find("Camera/SecondLayer/backBtn");
        _btnVipOff = transform.Find("Camera/FirstLayer/CateLayer/btnVipOff");
		_wrapContent = transform.FindChild("Camera/SecondLayer/Scroll View/UIGrid").GetComponent<TEWrapContent>();
    }

    /// <summary>
    /// Order matters here: an empty _currentData exists before any category is chosen, so
    /// numberInTableView has a list to count. The three category labels are filled once, and
    /// UpdateSelf runs last to put the window in its first-layer state.
    /// </summary>
    public override void InstanceSelf()
    {
        base.InstanceSelf();
        SelcetBuildType = -1;
        _currentData = new List<CityStaticData>();

        TEPublicFunc.FillLabel(_firstLayer, "CateLayer/btnDefOff/Access/Sprite/Label", TELocalization.Localize("UIShop", "9"), true);
        TEPublicFunc.FillLabel(_firstLayer, "CateLayer/btnOtherOff/Func/Sprite/Label", TELocalization.Localize("UIShop", "8"), true);
        TEPublicFunc.FillLabel(_firstLayer, "CateLayer/btnResOff/Pro/Sprite/Label", TELocalization.Localize("UIShop", "10"), true);

		// The config lookup result is cast straight to bool, so it must return a boxed bool or the
		// cast throws.
		bool isvip = (bool)TEConfManager.Manager().FindVerInfo("VipBuy","Name", "bool");
		VipBuy(isvip);

        UpdateSelf();
    }

    /// <summary>
    /// Returns the window to the first layer: category buttons shown, list and exchange panel
    /// hidden, and the back button hidden inside a faction city. It also refreshes both currency
    /// labels from the account and sets the default title, which updates the new-building badge.
    /// </summary>
    public override void UpdateSelf()
    {
        base.UpdateSelf();
        _isOpenWithIndex = false;
        _firstLayer.gameObject.SetActive(true);
        _secondLayer.gameObject.SetActive(false);
        _BuyCoin.gameObject.SetActive(false);
        _backBtn.gameObject.SetActive(true);
        if (TESceneMagBase.GetManager().GetIsFactionCity())
            _backBtn.gameObject.SetActive(false);

        _wrapContent.transform.parent.gameObject.SetActive(false);
        SetMj(JalralinAccount.Manager().mj);
        SetFWB(JalralinAccount.Manager().fwb);
        SetTitle(-1);
    }

    private void VipBuy(bool isvip)
    {
        _btnVipOff.gameObject.SetActive(isvip);
    }
	
	/// <summary>
	/// Opens guide 2, step 9 on this window.
	/// </summary>
	public void DescToSection()
	{
		NewHelpGuide.Manager().OpenGuidUI(2, 9, gameObject);//先进入房子类型界面
	}

    /// <summary>
    /// 从外部进入Shop model
    /// </summary>
    /// <param name="index"></param>
    /// <param name="name"></param>
    public void enterShopItemWithIndex(int index, string name)
    {
        // Maps 1 to Func, 2 to Access, 3 to Pro and 4 to Vip; any other index opens nothing but
        // still reaches the lookup below.
        if (index == 1) //设施类
        {
            openChoiceType("Func");
        }
        if (index == 2) //功能类
        {
            openChoiceType("Access");
        }
        if (index == 3)// 资源类
        {
            openChoiceType("Pro");
        }
		if (index == 4)// VIP可购买的建筑界面
		{
			openChoiceType("Vip");
		}

        // For every index except 3, it searches whatever _currentData holds for the id and scrolls
        // to it. If nothing matches, it scrolls to 0. For example, if "f6" sits at position 4
        // after sorting, the call is ResetPosition(4).
        if (index != 3)
        {
            int _tindex = 0;
            for (int i = 0; i < _currentData.Count; i++)
            {
                if (_currentData[i].Id.Equals(name))
                {
                    _tindex = i;
                    break;
                }
            }
            // Set before ResetPosition so the finish callbacks see it: refreshFinish then runs
            // GuideLogic, and RefreshGoodsFinish does not override the scroll with item 0.
            _isOpenWithIndex = true;
			_wrapContent.ResetPosition(_tindex);
        }
    }

    /// <summary>
    /// Index 1 takes FuncB and index 2 takes AccessB; only the fetched list's length bounds the
    /// loop, while ids are matched in _currentData. The result is therefore a _currentData
    /// position, and it is 0 when no id matches, the same as a match at the first slot.
    /// </summary>
    public int FindShopItemIndex(int index,string name)
    {
        List<CityStaticData> ret = null;
        if (index == 1) //设施类
        {
            ret = CityBuildInfo.Instance().FuncB();
        }
        if (index == 2) //功能类
        {
            ret = CityBuildInfo.Instance().AccessB();
        }
        int _tindex = 0;
        for (int i = 0; i < ret.Count; i++)
        {
            if (_currentData[i].Id.Equals(name))
            {
                _tindex = i;
                break;
            }
        }
        return _tindex;
    }
	
	//--------------------------------------------- First Layer ---------------------------------------------------//
	public void BtnClose()
	{
		TEPublicFunc.CloseWindow(this.gameObject);
	}
	
    /// <summary>
    /// Shows the second layer with only the exchange panel. It makes the same request as the Pro
    /// category (false), not the one used for Vip (true).
    /// </summary>
    public void ShowBuyCoin()
    {
        _firstLayer.gameObject.SetActive(false);
        _secondLayer.gameObject.SetActive(true);
        _wrapContent.transform.parent.gameObject.SetActive(false);
        _BuyCoin.gameObject.SetActive(true);
        BuyCoinUI bCui = _BuyCoin.GetComponent<BuyCoinUI>();
        bCui.RequestExchangeList(false);
    }

    /// <summary>
    /// 顶部标题btn点击 选择购买商店类型，其按钮上文字为direction
    /// </summary>
    public void BtnChoiceType()
	{
        //建筑标题分类
        string text = UIButton.current.name;
        // The clicked button's GameObject name is the category key, so the buttons must be named
        // "Func", "Access", "Pro" or "Vip".
        openChoiceType(text);
    }

    private void openChoiceType(string str)
    {
        // Pro needs OpenPay. Without it the method only releases the camera event and shows a
        // flying message, leaving the layers unchanged.
        if (str.Equals("Pro") && !TESceneMagBase.GetManager().OpenPay)
        {
            this.CloseCameraEvent(false);
            TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIPublic", "1"), null, null).StartFly();
            return;
        }

        // Everything on the second layer is hidden first, so each branch below switches on only
        // what it needs.
        _firstLayer.gameObject.SetActive(false);
        _secondLayer.gameObject.SetActive(true);
        _wrapContent.transform.parent.gameObject.SetActive(false);
        _BuyCoin.gameObject.SetActive(false);
		
		// Vip and Pro show the exchange panel and return before the list code, so _currentData and
		// the wrap content keep their previous state.
		if (str.Equals("Vip")) // VIP可购买建筑
		{
			this.SelcetBuildType = 4;
            SetTitle(this.SelcetBuildType);
            _BuyCoin.gameObject.SetActive(true);
            BuyCoinUI bCui = _BuyCoin.GetComponent<BuyCoinUI>();
            bCui.RequestExchangeList(true);
			return;
		}
        if (str.Equals("Pro"))
        {
            this.SelcetBuildType = 2;
            SetTitle(this.SelcetBuildType);
            _BuyCoin.gameObject.SetActive(true);
            BuyCoinUI bCui = _BuyCoin.GetComponent<BuyCoinUI>(); 
            bCui.RequestExchangeList(false);
            return;
        }
        if (str.Equals("Func"))
        {
            this.SelcetBuildType = 1;
            _currentData = CityBuildInfo.Instance().FuncB();
        }
        else if (str.Equals("Access"))
        {
            _currentData = CityBuildInfo.Instance().AccessB();
            this.SelcetBuildType = 3;
        }
        // SortCurrentData runs on every opening, because counts and lock states can change between
        // visits.
        _currentData.Sort(SortCurrentData);

        _wrapContent.transform.parent.gameObject.SetActive(true);
        // Callbacks are registered only while the wrap content has no items, so repeated openings
        // do not stack duplicate handlers. Later openings just resize the existing list to the new
        // count.
        if (_wrapContent.GetDicItem.Count < 1)
        {
            _wrapContent.CreateFinish.Add(this.RefreshGoodsFinish);
            _wrapContent.CreateFinish.Add(this.createFinish);// 跳转
            _wrapContent.RefreshFinish.Add(this.RefreshGoodsFinish);
            _wrapContent.resetPosFinish.Add(this.refreshFinish);//跳转
            // UpdateItems is the per-cell filler that names each cell by its index and renders it.
            _wrapContent.CreateItemsList(new Vector2(280, 0), 5, _currentData.Count, UpdateItems);
        }
        else
        {
			_wrapContent.RefreshList(_currentData.Count);
        }
        SetTitle(this.SelcetBuildType);
    }

    /// <summary>
    /// 导航到指定位置
    /// </summary>
    private void RefreshGoodsFinish()
    {
        // Registered for both creation and refresh; it scrolls to the first item unless a
        // navigation target was set.
        if (!_isOpenWithIndex)
        {
            //如果不是导航过来，显示第一个item
			_wrapContent.ResetPosition(0);
		}
    }

    /// <summary>
    /// Comparator keyed on remaining = required-for-level minus already built. It produces three
    /// groups: unlocked with remaining &gt; 0 first, then locked, then unlocked with remaining
    /// &lt;= 0. Ties inside a group go to SerialNum. For example, an unlocked building that needs 3
    /// and has 1 built (remaining 2) sorts before any locked one. An unlocked building that needs 2
    /// and has 2 built (remaining 0) sorts after all locked ones. The remaining count of a locked
    /// item is computed but plays no part.
    /// </summary>
    private int SortCurrentData(CityStaticData a, CityStaticData b)
    {
        int anum = a.GetLevelRequiNum(JalralinAccount.Manager().Level);
        int anCount = BuildingGM.Manager().GetBuildingCount(a.Id);
        int bnum = b.GetLevelRequiNum(JalralinAccount.Manager().Level);
        int bnCount = BuildingGM.Manager().GetBuildingCount(b.Id);
        int _anum = anum - anCount;
        int _bnum = bnum - bnCount;

        if (!a.IsLock)	// a建筑未被锁
        {
            if (!b.IsLock)	// b建筑未被锁
            {
                // a和b都是需要建筑数-已造建筑数 >0 或者 <= 0均执行序列号排序
                if ((_anum > 0 && _bnum > 0) || (_anum <= 0 && _bnum <= 0))
                {
                    return SerialNum(a, b);
                }
                else if (_anum <= 0 && _bnum > 0)
                {
                    return 1;
                }
                else
                {
                    return -1;
                }
            }
            else	// a建筑没被锁，b建筑被锁
            {
                if (_anum > 0)
                {
                    return -1;
                }
                else
                {
                    return 1;
                }
            }
        }
        else
        {
            if (b.IsLock)
            {
                return SerialNum(a, b);
            }
            else
            {
                if (_bnum > 0)
                {
                    return 1;
                }
                else
                {
                    return -1;
                }
            }
        }
    }

    // 根据建筑升级序列号排序
    int SerialNum(CityStaticData a, CityStaticData b)
    {
        // Ascending by Serialnum, and 0 when equal, so equal serials keep no guaranteed order
        // under List.Sort.
        if (a.Serialnum > b.Serialnum)
            return 1;
        else if (a.Serialnum < b.Serialnum)
            return -1;
        return 0;
    }
	
	//--------------------------------------------- Second Layer ---------------------------------------------------//
	public void BtnBack()
	{
		// Returns to the category buttons and clears the navigation flag, so a later category
		// choice scrolls to item 0 again.
		_firstLayer.gameObject.SetActive(true);
		_secondLayer.gameObject.SetActive(false);
        _isOpenWithIndex = false;
        _wrapContent.transform.parent.gameObject.SetActive(false);
        _BuyCoin.gameObject.SetActive(false);
        SetTitle(-1);
	}
	
	public void BtnBuy(GameObject temObj)
	{
        //购买建筑
        _selectedBuildID = int.Parse(temObj.transform.parent.parent.parent.gameObject.name);
        CityStaticData csd = _currentData[_selectedBuildID];
		// Locked buildings return silently, with no message.
		if(csd.IsLock)
		{
			//该建筑被锁
			return;
		}
		int count = BuildingGM.Manager().GetBuildingCount(csd.Id);
		int num = csd.GetLevelRequiNum(JalralinAccount.Manager().Level);
		// Buying is allowed only while the built count is below the level requirement. For
		// example, with 3 allowed and 3 built, the else branch shows the "UIShop" "7" message
		// instead.
		if(count < num) //检查能否购买
		{
            string titleStr = "建造" + csd.Name;
            // Charges csd.Cost as GOLD. The method name callbackShopFWBuy is passed as a string,
            // and that method repeats the placement steps using _selectedBuildID.
            if (TEInstanceFunc.Instance().ManagerMoney(this.gameObject, "callbackShopFWBuy",
                TEInstanceFunc.ManagerMoneyType.GOLD, csd.Cost, titleStr))
            {
                //建造创建位置
                intVec2D createPos = new intVec2D(-1, -1);
                // CreateBuildTest searches from (-1,-1) for room for a Col by Row footprint and
                // writes the spot it finds into createPos. False means the map has no space.
                if (!BuildingGM.Manager().CreateBuildTest(new intVec2D(-1, -1), csd.Col, csd.Row,
                    ref createPos))
                {
                    //没有空余的点创建该建筑
                    TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("Build", "4"), null, this.gameObject.transform);
                }
                else
                {
                    string bName = csd.Id;
                    // The shop closes before the building loads at the found position.
                    TEPublicFunc.CloseWindow(this.gameObject);
                    TESceneMagBase.GetManager().LoadBuildByName(bName, null, createPos);

                    //statistic
                    JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Shop", "购买建筑：" + bName);
                }
            }
		}
		else
		{
			//需要建筑数量不足
			TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIShop", "7"), null, this.gameObject.transform);
		}
	}
	
    private void callbackShopFWBuy() 
	{
        // Bounds check on the stored index, since this runs after BtnBuy and _currentData could
        // have been replaced in between.
        if (this._selectedBuildID < this._currentData.Count)
        {
            CityStaticData csd = this._currentData[this._selectedBuildID];
            //建造创建位置
            intVec2D createPos = new intVec2D(-1, -1);
            if (!BuildingGM.Manager().CreateBuildTest(new intVec2D(-1, -1), csd.Col, csd.Row,
                ref createPos))
            {
                //没有空余的点创建该建筑
                TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("Build", "4"), null, this.gameObject.transform);
            }
            else
            {
                string buildName = csd.Id;
                TEPublicFunc.CloseWindow(this.gameObject);
                TESceneMagBase.GetManager().LoadBuildByName(buildName, null, createPos);
            }
        }
	}
	
	public void PressRotation(GameObject temObj)
	{
        // Here the pressed object's direct parent carries the index, one level up, unlike the
        // three levels in BtnBuy.
        ChangeIndex = int.Parse(temObj.transform.parent.name);
        TEScene _scene = TESceneMagBase.GetManager().GetCurrentScene();
        TEWindowManager.OpenWindow(_scene, "DescBuild/BuildDesc",
            TEWindow.WindowLayer.GrandsonWindow,
            new TEWindowManager.OpenWindowCallback(this.InfoCallback),
            EldaTix.WindowModel.Desc_Build);
	}

	private void InfoCallback(TEWindow win)
	{
        // The icon is briefly reparented to this window. Unity keeps its world position, so the
        // localPosition passed to ShowIcon is measured in the window's space. The icon is then put
        // back under Front so the cell stays intact.
        BuildDescUI itemDesc = win.GetComponent<BuildDescUI>();
        if (itemDesc != null)
        {
            Transform t1 = _wrapContent.transform.Find(string.Empty + ChangeIndex);
            Transform t = t1.Find("ItemAll/Front");
            GameObject ico = t.Find("BuildIco").gameObject;
            ico.transform.parent = this.transform;
            CityStaticData data = _currentData[ChangeIndex];
            itemDesc.ShowIcon(_camera, ico.transform, ico.transform.localPosition,
                new Vector3(1.5f, 1.5f, 1.5f), data, 0.5f, this.gameObject, string.Empty);
            ico.transform.parent = t;
        }
	}

	/// <summary>
	/// Closes the dim overlay.
	/// </summary>
	private void CloseBack()
	{
		//点击阴影关闭界面
		DimAnimation.Manager().CloseDim();
	}

    #region UIWrapContent Code
    public override int numberInTableView(JalralinTable table)
    {
        // Row count for the table view is the current list length.
        return _currentData.Count;
    }

    /********生成项**********/
    void UpdateItems(GameObject item, int index)
    {
        // The cell is named by its index before rendering, because tableView and the button
        // handlers read the index back from that name.
        item.name = index.ToString();
        tableView(null, item);
    }

    /********初始化项**********/
    public override void tableView(JalralinTable table, GameObject tableCell)
    {
        // The cell name is parsed back to an index, so only cells named by UpdateItems can be
        // rendered. A locked item gets black tints, a gray name, a hidden count and a hidden buy
        // button, and shows the lock label.
        int index = int.Parse(tableCell.transform.name);
        CityStaticData data = _currentData[index];

        //物品是否被锁
        if (data.IsLock)
        {
            ChangeColor(tableCell.transform.Find("ItemAll/ItemBG"), true);
            ChangeColor(tableCell.transform.Find("ItemAll/Front/SureBuy"), true);
        }
        else
        {
            ChangeColor(tableCell.transform.Find("ItemAll/ItemBG"), false);
            ChangeColor(tableCell.transform.Find("ItemAll/Front/SureBuy"), false);
        }

        //设置名称
        setBuildName(tableCell.transform, data);

        //可设置的建筑数量
        setBeBuildName(tableCell.transform, data);

        //建筑icon
        setBuildIco(tableCell.transform, data);

        //购买btn
        Transform trans = tableCell.transform.Find("ItemAll/Front/SureBuy");
        trans.gameObject.SetActive(!data.IsLock);

        //花费cost
        setBuildCost(tableCell.transform, data);

		//要求等级
        UILabel sNameLabel = tableCell.transform.Find("ItemAll/Front/Lock").GetComponent<UILabel>();
		int level = data.GetLevelRequiNum(JalralinAccount.Manager().Level);
		// A requirement of 0 is raised to 1 before asking for the lock level. For example, 0
		// becomes a GetLockLevelRequite(1) lookup.
		if(level == 0)
		{
			level = 1;
		}
        sNameLabel.text = string.Format(TELocalization.Localize("UIShop", "1"), data.GetLockLevelRequite(level));
        sNameLabel.gameObject.SetActive(data.IsLock);

        //下个建筑数量
        UILabel tTipsLabel = tableCell.transform.Find("ItemAll/Front/Tips").GetComponent<UILabel>();
        int nextLevel = data.GetNetxRequiLevel(JalralinAccount.Manager().Level);
        // The next-level tip (format key "2") shows only for unlocked items with a nonzero next
        // level, and never for "n4".
        if (data.Id.Equals("n4"))
        {
            tTipsLabel.gameObject.SetActive(false);
        }
        else if (nextLevel != 0 && !data.IsLock)
        {
            tTipsLabel.gameObject.SetActive(true);
            tTipsLabel.text = string.Format(TELocalization.Localize("UIShop", "2"), nextLevel);
        }
        else
        {
            tTipsLabel.gameObject.SetActive(false);
        }

        //有新建筑
        Transform newb = tableCell.transform.Find("ItemAll/Front/New");
        // The New badge shows only in category 1, for unlocked buildings that have none built yet.
        newb.gameObject.SetActive(false);
        if (!data.IsLock && SelcetBuildType == 1 &&
            BuildingGM.Manager().GetBuildingCount(data.Id) == 0)
        {
            newb.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Locked names turn gray; the others use a fixed dark color built from RGB 65, 50, 15 over
    /// 255.
    /// </summary>
    void setBuildName(Transform tran, CityStaticData data)
    {
        if (tran != null)
        {
            Transform t = tran.Find("ItemAll/Front/lbName");
            if (t != null)
            {
                t.GetComponent<UILabel>().text = data.Name;
                if (data.IsLock)
                {
                    t.GetComponent<UIWidget>().color = Color.gray;
                }
                else
                {
                    t.GetComponent<UIWidget>().color = new Color(65f / 255, 50f / 255, 15f / 255);
                }
            }
        }
    }

    /// <summary>
    /// Shows built over allowed; for example, 2 built with 3 allowed reads "2/3". It is hidden for
    /// locked items.
    /// </summary>
    void setBeBuildName(Transform tran, CityStaticData data)
    {
        if (tran != null)
        {
            Transform t = tran.Find("ItemAll/Front/beBuildNum");
			if(data.IsLock)
			{
				t.gameObject.SetActive(false);
				return;
			}
            if (t != null)
            {
                t.GetComponent<UILabel>().text = BuildingGM.Manager().GetBuildingCount(data.Id)
                + "/" + data.GetLevelRequiNum(JalralinAccount.Manager().Level);
                t.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The sprite path is built from the id; for example, "f1" gives
    /// "icon/Building/Ico_Buid_f1.png". The icon is tinted the same as the rest of the cell.
    /// </summary>
    void setBuildIco(Transform tran, CityStaticData data)
    {
        if (tran != null)
        {
            Transform t = tran.Find("ItemAll/Front/BuildIco");
            if (t != null)
            {
                MiniIconManager.Manager().LoadSpriteByName("icon/Building/Ico_Buid_" + data.Id + ".png",
                    t.gameObject, true);
            }
            if (data.IsLock)
            {
                ChangeColor(t, true);
            }
            else
            {
                ChangeColor(t, false);
            }
        }
    }

    /// <summary>
    /// Cost takes priority: nonzero Cost uses "button_m" at 39x49, otherwise a nonzero Token uses
    /// "button_f" at 46x45, otherwise the label shows 0 with "button_m". For example, Cost 0 and
    /// Token 50 shows "button_f" with "50".
    /// </summary>
    void setBuildCost(Transform tran, CityStaticData data)
    {
        if (tran != null)
        {
            Vector2 size = Vector2.zero;
            string spriteName = string.Empty;
            int cost = 0;
            if (data.Cost != 0)
            {
                spriteName = "button_m";
                cost = data.Cost;
                size = new Vector2(39, 49);
            }
            else if (data.Token != 0)
            {
                spriteName = "button_f";
                cost = data.Token;
                size = new Vector2(46, 45);
            }
            else
            {
                spriteName = "button_m";
                cost = 0;
                size = new Vector2(39, 49);
            }

            Transform t = tran.Find("ItemAll/Front/SureBuy/Sprite");
            if (t != null)
            {
                UISprite icoSprite = t.GetComponent<UISprite>();
                icoSprite.spriteName = spriteName;
                icoSprite.width = (int)size.x;
                icoSprite.height = (int)size.y;
            }

            //建筑图标更改
            if (data.IsLock)
            {
                ChangeColor(t, true);
            }
            else
            {
                ChangeColor(t, false);
            }

            Transform tl = tran.Find("ItemAll/Front/SureBuy/Label");
            if (tl != null)
                tl.GetComponent<UILabel>().text = string.Empty + cost;
            if (data.IsLock)
            {
                ChangeColor(tl, true, true);
            }
            else
            {
                ChangeColor(tl, false, true);
            }
        }
    }

	/// <summary>
	/// Writes the value into the PlayerData/Dimaond label and skips it quietly if that path is
	/// missing.
	/// </summary>
	private void SetMj(int s) 		
	{
        Transform tran = this.transform.Find("Camera/SecondLayer/PlayerData/Dimaond/Label");
        if (tran != null)
        {
            tran.GetComponent<UILabel>().text = s.ToString();
        }
	}
	
	/// <summary>
	/// Writes the value into the PlayerData/Rune label and skips it quietly if that path is
	/// missing.
	/// </summary>
	private void SetFWB(int s) 		
	{
        Transform tran = this.transform.Find("Camera/SecondLayer/PlayerData/Rune/Label");
        if (tran != null)
        {
            tran.GetComponent<UILabel>().text = s + string.Empty;
        }
	}

    /// <summary>
    /// Same tint as the three-argument form, with isBtn false.
    /// </summary>
    void ChangeColor(Transform t, bool IsChange)
    {
        ChangeColor(t, IsChange, false);
    }

	/// <summary>
	/// A null transform is skipped, but a transform without a UIWidget is not checked. A true
	/// IsChange tints black, and any other case tints white whatever isBtn is.
	/// </summary>
	void ChangeColor(Transform t,bool IsChange,bool isBtn)
	{
		if(t != null)
		{
            UIWidget widget = t.GetComponent<UIWidget>();
			if(IsChange)
			{
                widget.color = Color.black;
			}
			else
			{
                if (isBtn)
                {
                    widget.color = Color.white;
                }
                else
                {
                    widget.color = Color.white;
                }
			}
		}
	}

    // -1 = 所有     1 = 设施     2 = 资源     3 = 功能     4 = vip
    private void SetTitle(int index)
    {
        // Codes 1 to 4 pick localization keys "4", "5", "6" and "16". Any other code, including
        // -1, picks "3" and refreshes the Func button badge with GetNewUnm, hiding it when the
        // count is 0.
        if (Title != null)
        {
            string titleStr = string.Empty;
            switch (index)
            {
                case 1:
                    titleStr = TELocalization.Localize("UIShop", "4");
                    break;
                case 2:
                    titleStr = TELocalization.Localize("UIShop", "5");
                    break;
                case 3:
                    titleStr = TELocalization.Localize("UIShop", "6");
                    break;
				case 4:
					titleStr = TELocalization.Localize("UIShop", "16");//VIP
					break;
                default:
                    titleStr = TELocalization.Localize("UIShop", "3");
                    //添加新建筑提示
                    UILabel newUnmLabel = transform.Find("Camera/FirstLayer/CateLayer/btnOtherOff/Func/Tips/Label")
                        .GetComponent<UILabel>();
                    if (newUnmLabel != null)
                    {
						int newCityBuild = CityBuildInfo.Instance().GetNewUnm;
                        if (newCityBuild > 0)
                        {
                            newUnmLabel.transform.parent.gameObject.SetActive(true);
                            newUnmLabel.text = string.Empty + newCityBuild;
                        }
                        else
                        {
                            newUnmLabel.transform.parent.gameObject.SetActive(false);
                        }
                    }
                    break;
            }

            Title.GetComponent<UILabel>().text = titleStr;
        }
    }

    #endregion
    
    //异步方法。后处理
    private void createFinish()
    {
        // Runs TableFinish by name after 0.3 seconds, giving the list time to settle.
        this.Invoke("TableFinish", 0.3f);
    }

    private void refreshFinish()
    {
        // A navigated opening runs GuideLogic first, then takes the same delayed TableFinish as
        // creation.
        if (_isOpenWithIndex)
        {
            GuideLogic();
        }
        this.Invoke("TableFinish", 0.3f);
    }


    private void TableFinish()
    {
        // The camera event is released only once the new-player help is finished.
        if (TENewHelpManager.Manager().NewHelpIsFinish)
        {
            CloseCameraEvent(false);
        }
    }

    private void GuideLogic()
    {
        // Removes the Camera/Section child if present, then opens the first unfinished step of
        // guide 2 (step 6) or guide 8 (step 1), and only while this window is active.
        Transform _s = base.transform.Find("Camera/Section");
        if (_s != null)
            Destroy(_s.gameObject);

        if (!TEGuideManager.Manager().StepFinish(2) && this.gameObject.activeSelf)
        {
			NewHelpGuide.Manager().OpenGuidUI(2,6,gameObject);
        }
        else if (!TEGuideManager.Manager().StepFinish(8) && this.gameObject.activeSelf)
        {
            NewHelpGuide.Manager().OpenGuidUI(8, 1, gameObject);
        }
    }

    private void GuideByLoadFinish()
    {
        // Removes the Camera/Section child if present.
        Transform _s = base.transform.Find("Camera/Section");
        if (_s != null)
            Destroy(_s.gameObject);

        if (!TEGuideManager.Manager().StepFinish(2) && this.gameObject.activeSelf)
        {
        }
    }

    public Transform GuideTran(int id, int step)
    {
        // Maps a guide target to its live cell. It finds the _currentData index of "f6" for guide
        // 8 or "n4" for guide 13, then scans GetDicItem (cell to index) for the cell holding it.
        // It returns that cell's buy button, or null when no live cell holds the index or the id
        // and step match neither case.
        if (id == 8 && step == 1)
        {
            int _tindex = FindShopItemIndex(1, "f6");
            foreach (GameObject _tgo in _wrapContent.GetDicItem.Keys)
            {
                if (_wrapContent.GetDicItem[_tgo] == _tindex)
                {
                    return _tgo.transform.Find("ItemAll/Front/SureBuy");
                }
            }
        }
        else if (id == 13 && step == 1)
        {
            int _tindex = FindShopItemIndex(1, "n4");
            foreach (GameObject _tgo in _wrapContent.GetDicItem.Keys)
            {
                if (_wrapContent.GetDicItem[_tgo] == _tindex)
                {
                    return _tgo.transform.Find("ItemAll/Front/SureBuy");
                }
            }
        }
        return null;
    }

    private void SectionBack(GuideStaticData data)
    {
        //切换按钮 done
        //切换标签 done
        if (data.id / 100 == 2 && data.step == 5)
        {
            enterShopItemWithIndex(1, string.Empty);
           NewHelpGuide.Manager().OpenGuidUI(2, 6, gameObject);
        }
        else if (data.id / 100 == 2 && data.step == 7)
        {
            // Step 7 opens the description window for "f1", reusing InfoCallback through
            // ChangeIndex.
            ChangeIndex = FindShopItemIndex(1, "f1");
            TEScene _scene = TESceneMagBase.GetManager().GetCurrentScene();
            TEWindowManager.OpenWindow(_scene,
			                           "DescBuild/BuildDesc",
                                       TEWindow.WindowLayer.GrandsonWindow,
                                       new TEWindowManager.OpenWindowCallback(this.InfoCallback),
            						   EldaTix.WindowModel.Desc_Build);
        }
        else if (data.id / 100 == 2 && data.step == 9)
        {
            CityStaticData csd = _currentData[FindShopItemIndex(1, "f1")];
            intVec2D createPos = new intVec2D(-1, -1);
            if (!BuildingGM.Manager().CreateBuildTest(new intVec2D(-1, -1), csd.Col, csd.Row,
                ref createPos))
            {
                //没有空余的点创建该建筑
                TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("Build", "4"), null, this.gameObject.transform);
            }
            else
            {
                string bName = csd.Id;
                TEPublicFunc.CloseWindow(this.gameObject);
                // Step 9 still needs CreateBuildTest to succeed, but it loads "f1" at the fixed
                // spot (4,20) rather than createPos, then opens step 10 from the main UI.
                TESceneMagBase.GetManager().LoadBuildByName(bName, null, new intVec2D(4, 20));
                UIMain.shared.OpenGuide(2, 10, null, Vector3.zero, null, "NewHelpBear");
            }
        }
        else if (data.id / 100 == 8)
        {
            // Guide 8, step 1 places "f6" at the found spot and opens step 2.
            if (data.step == 1)
            {
                CityStaticData csd = _currentData[FindShopItemIndex(1, "f6")];
                intVec2D createPos = new intVec2D(-1, -1);
                if (!BuildingGM.Manager().CreateBuildTest(new intVec2D(-1, -1), csd.Col, csd.Row,
                    ref createPos))
                {
                    //没有空余的点创建该建筑
                    TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("Build", "4"), null, this.gameObject.transform);
                }
                else
                {
                    string bName = csd.Id;
                    TEPublicFunc.CloseWindow(this.gameObject);
                    TESceneMagBase.GetManager().LoadBuildByName(bName, null, createPos);
                    UIMain.shared.OpenGuide(8, 2, null, Vector3.zero, null, "NewHelpBear");
                }
            }
        }
        else if (data.id / 100 == 13 && data.step == 2)
        {
            // Guide 13, step 2 places "n4" at the found spot and opens step 3.
            CityStaticData csd = _currentData[FindShopItemIndex(1, "n4")];
            intVec2D createPos = new intVec2D(-1, -1);
            if (!BuildingGM.Manager().CreateBuildTest(new intVec2D(-1, -1), csd.Col, csd.Row,
                ref createPos))
            {
                //没有空余的点创建该建筑
                TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("Build", "4"), null, this.gameObject.transform);
            }
            else
            {
                string bName = csd.Id;
                TEPublicFunc.CloseWindow(this.gameObject);
                TESceneMagBase.GetManager().LoadBuildByName(bName, null, createPos);
                UIMain.shared.OpenGuide(13, 3, null, Vector3.zero, null, "NewHelpBear");
            }
        }
    }
}

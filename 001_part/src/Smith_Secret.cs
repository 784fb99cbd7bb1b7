/*
 * Runs the blacksmith's secret shop window: it lists server-provided offers, counts down to the
 * next free refresh, and handles refresh, purchase, detail view and navigation buttons. Offers
 * live in BagInfo's secretEquipList as a flat string list with six fields per offer: item id, item
 * type, count, first currency price, second currency price and sold status. The table view reads
 * offers through numberInTableView and tableView. The server reply paths call EquipListByUpdate
 * and BuyByUpdate to clear the wait indicator and redraw. Refreshes, whether paid, free or
 * timer-driven, advance BagInfo's SecretNextFree before sending the request. The overallQuality
 * flag links drawing to refreshing: it asks for confirmation before a refresh would discard an
 * unsold high-quality offer.
 */
using System;
using EldaTix;
using UnityEngine;
using KGFMobile;
using TEProtocol;

public class Smith_Secret : JalralinUICtrl
{
	#region 界面游戏变量
	public JalralinTable _EquipTable;//装备列表
    private UILabel _LastTimeLB;//剩余时间
    private UILabel _FinishNeedFwbLB;//立即刷新需要点券
    /// <summary>
    /// Offer index remembered by BtnBuyEquip so EquipBuyCalled, which may run later as a callback,
    /// buys the same row.
    /// </summary>
    private int _selectEquipIndex;
    /// <summary>
    /// Set by tableView when any unsold offer has quality 4 or more; makes BtnRefreshEquipList ask
    /// for confirmation first.
    /// </summary>
    private bool overallQuality = false;
    /// <summary>
    /// Kept from BuyByUpdate until ShowRewardInfo runs after the effect ends.
    /// </summary>
    private GoodsInfo _rewardInfo;//显示奖励的物品

    public Transform _coverShadeTran;//遮罩层
	#endregion

	#region 导出与实例化
	/// <summary>
	/// Resolves the table and shade by hierarchy path; InstanceSelf uses _coverShadeTran, so this
	/// must run first.
	/// </summary>
	public override void SynInspector()
	{
		base.SynInspector();
        _EquipTable = this.transform.Find("Camera/root/EquipList/UIGrid").GetComponent<JalralinTable>();
        _coverShadeTran = this.transform.Find("Camera/root/AnimationRoot/coverShade");
	}

	/// <summary>
	/// Registers this window as the table's listener, so the table pulls row count and cell content
	/// from the overrides below.
	/// </summary>
	public override void InstanceSelf()
	{
		base.InstanceSelf();
        _EquipTable.listener = this;
        _LastTimeLB = this.transform.Find("Camera/root/Attention/LastTime").GetComponent<UILabel>();
        _FinishNeedFwbLB = this.transform.Find("Camera/root/Attention/Refresh/Need").GetComponent<UILabel>();
        _coverShadeTran.gameObject.SetActive(false);
	}
	#endregion

	#region Unity函数扩展
	//MonoBehaviour Functions
	public override void Start ()
	{
		base.Start();
	}
	
	public override void Awake ()
	{
		base.Awake();
	}
	
	public override void OnDisable()
	{
		base.OnDisable();
	}

	public override void OnEnable()
	{
		base.OnEnable();
	}
	
	public override void OnDestroy ()
	{
		base.OnDestroy ();
	}
	
	/// <summary>
	/// Redraws every row from the current offer list and hides any leftover shade from an
	/// unfinished reward effect.
	/// </summary>
	public override void UpdateSelf ()
    {
		base.UpdateSelf ();
        _EquipTable.reloadWithResetPos(0, 0);
        _coverShadeTran.gameObject.SetActive(false);
	}
	#endregion

    /// <summary>
    /// Server reply after a purchase: redraws the list and, for goods with Part 1, 2 or 3, plays a
    /// gift effect before showing the reward.
    /// </summary>
    public void BuyByUpdate(int index, GoodsInfo goodsInfo)
    {
        Wait.stopWait(true);
        _EquipTable.reloadWithResetPos(0, 0);

        if (goodsInfo != null)
        {
            _rewardInfo = goodsInfo;
            if (goodsInfo.Part == 1 || goodsInfo.Part == 2 || goodsInfo.Part == 3)
            {
                // The shade stays up until ShowRewardInfo hides it when the effect object is
                // destroyed.
                _coverShadeTran.gameObject.SetActive(true);
                // FindEvent is passed as the callback that receives the spawned effect object.
                EntranceEffectEvent tEvent = new EntranceEffectEvent(this.transform, Vector3.zero, new Vector3(100f, 100f, 100f), "Panellihe", "UIEffect/Gift/libao", FindEvent);
                ClientEvent.singleton().sendEvent(EventId.PathEffect, tEvent);
            }
        }
    }

    /// <summary>
    /// Hooks the effect's auto-destruct so the reward icon appears only after the effect finishes.
    /// </summary>
    private void FindEvent(GameObject obj)
    {
        NcAutoDestruct comp = obj.GetComponent<NcAutoDestruct>();
        comp.onDestroy = ShowRewardInfo;
    }

    private void ShowRewardInfo()
    {
        // With the Achievement window open, the icon is shown after a one-second delay instead of
        // at once.
        if (EldaTix.TEWindowManager.isOpen(EldaTix.WindowModel.Achievement))
        {
            TEPublicFunc.DoNullBackcall(1.0f, delegate
            {
                _coverShadeTran.gameObject.SetActive(false);
                TEInstanceFunc.Instance().ShowIcon(this.transform.Find("Camera"), _rewardInfo, Vector3.zero, 18, 0.2f);
            });
        }
        else
        {
            _coverShadeTran.gameObject.SetActive(false);
            TEInstanceFunc.Instance().ShowIcon(this.transform.Find("Camera"), _rewardInfo, Vector3.zero, 18, 0.2f);
        }
    }

    //装备列表刷新
    public void EquipListByUpdate()
    {
        Wait.stopWait(true);
        _EquipTable.reloadWithResetPos(0, 0);
    }

    //刷新装备时间及立即刷新所需要点券
    public void EquipTimeRefresh()
    {
        // Labels are assigned in InstanceSelf; before that, the tick does nothing.
        if (_LastTimeLB == null || _FinishNeedFwbLB == null)
        {
            return;
        }
        int curTime = TEServerTimer.Instance().CurrentRecordLocal();
        // Includes the grid's own Transform, so a length of 1 means there are no active offer
        // cells.
        Transform[] trans = _EquipTable.transform.GetComponentsInChildren<Transform>(false);
        if (curTime >= BagInfo.Manage().SecretNextFree || trans.Length == 1)
        {
            BagInfo.Manage().SecretRefreshTime += 1;
            // A zero next-free time is treated as the current time, so the advance below yields
            // curTime + interval.
            if (BagInfo.Manage().SecretNextFree == 0)
            {
                BagInfo.Manage().SecretNextFree = curTime;
            }
            int interval = BaseArrayDef.ForgeShopTimeStage_Ver[(int)TKConfigurationRoot.Shared._verZone];
            int diff = curTime - BagInfo.Manage().SecretNextFree;
            // Moves SecretNextFree forward by whole intervals. For example, with interval 3600,
            // SecretNextFree 1000 and curTime 8300: diff is 7300, partCount 2 and yu 100, so it
            // becomes 1000 + 3600*3 = 11800.
            int partCount = diff / interval;
            int yu = diff % interval;
            if (yu > 0)
            {
                BagInfo.Manage().SecretNextFree += interval * (partCount + 1);
            }
            else
            {
                BagInfo.Manage().SecretNextFree += interval * 1;
            }
            Wait.startWait(TELocalization.Localize("UISmithy", "18"));
            Debug.LogWarning("send message 0");
            BagInfo.Manage().sendEquipSecretMessage(curTime, false);
        }
        else
        {
            int diffTime = BagInfo.Manage().SecretNextFree - curTime;
            // Shows the remaining seconds until the next free refresh, and beside it the price of
            // skipping that wait.
            _LastTimeLB.text = string.Format(TELocalization.Localize("UISmithy", "19"), JalralinDirector.timeRecentlyToString((long)diffTime));
            _FinishNeedFwbLB.text = "" + TEStaticDataManger.FinishCDUseFWB(diffTime, 1);
        }
    }

    //关闭窗口
    public void CloseWindows()
    {
        // Stores the remaining seconds until the free refresh, added to the current timestamp,
        // under "SmithTime" before the group closes.
        PlayerPrefs.SetInt("SmithTime", BagInfo.Manage().SecretNextFree - TEServerTimer.Instance().CurrentRecordLocal() + (int)TEPublicFunc.GetTimeStamp());

        EldaTix.TEWindowManager.CloseGroupWindws("Smith");
    }

    //返回铁匠铺
    public void Back()
    {
        PlayerPrefs.SetInt("SmithTime", BagInfo.Manage().SecretNextFree - TEServerTimer.Instance().CurrentRecordLocal() + (int)TEPublicFunc.GetTimeStamp());

        TEPublicFunc.CloseWindow(gameObject);
        Transform fromWin = TESceneMagBase.GetManager().FindUI("Smithy_Forge");
        // The forge is reopened when it is missing or inactive, so going back always lands on it.
        if (fromWin == null || !fromWin.gameObject.activeSelf)
        {
            TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();
            EldaTix.TEWindowManager.OpenWindow(scene, "Smithy/Forge", TEWindow.WindowLayer.Window, null, WindowModel.Smithy_UI);
        }
    }

	//进入英雄背包
	public void PressToHeroBag()
	{
        // Closes the whole smith group, saving "SmithTime", before opening the hero bag.
        CloseWindows();
		TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();
		EldaTix.TEWindowManager.OpenWindow(scene, "EditUI/HeroBag", TEWindow.WindowLayer.SubWindow, CallbackBag, WindowModel.EditBag);
		JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Smithy", "进入英雄背包");
	}

	/// <summary>
	/// Opened-window callback; the bag gets parameter 0 only if it carries a HeroBag component.
	/// </summary>
	private void CallbackBag(TEWindow win)
	{
		HeroBag heroBag = win.GetComponent<HeroBag>();
		if (heroBag != null)
			heroBag.SetParam(0);
	}

    /// <summary>
    /// Confirmation dialog result: on OK, clears the flag so the second call to BtnRefreshEquipList
    /// skips the dialog and refreshes.
    /// </summary>
    public void PressCancelRace(TEDialog dialog, TEDialog.Action act)
    {
        if (act == TEDialog.Action.OK)
        {
            overallQuality = false;
            BtnRefreshEquipList();
        }
    }
    //刷新神秘商店装备
    public void BtnRefreshEquipList()
    {
        if (overallQuality == true)
        {
            TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();
            EldaTix.TEWindowManager.DialogBox(this.transform, scene, TELocalization.Localize("UISmithy", "5"), TELocalization.Localize("UIPublic", "1"), PressCancelRace);
        }
        else
        {
            // Refresh path: free when the timer has run out, otherwise paid.
            overallQuality = false;
            int curTime = TEServerTimer.Instance().CurrentRecordLocal();
            if (curTime >= BagInfo.Manage().SecretNextFree)
            {
                BagInfo.Manage().SecretRefreshTime += 1;
                if (BagInfo.Manage().SecretNextFree == 0)
                {
                    BagInfo.Manage().SecretNextFree = curTime;
                }
                int interval = BaseArrayDef.ForgeShopTimeStage_Ver[(int)TKConfigurationRoot.Shared._verZone];
                int diff = curTime - BagInfo.Manage().SecretNextFree;
                int partCount = diff / interval;
                int yu = diff % interval;
                if (yu > 0)
                {
                    BagInfo.Manage().SecretNextFree += interval * (partCount + 1);
                }
                else
                {
                    BagInfo.Manage().SecretNextFree += interval * 1;
                }
                Wait.startWait(TELocalization.Localize("UISmithy", "18"));
                Debug.LogWarning("send message 1");
                BagInfo.Manage().sendEquipSecretMessage(curTime, false);
            }
            else
            {
                // Price of skipping the remaining wait; when ManagerMoney returns false, nothing
                // is sent.
                int fwbCount = TEStaticDataManger.FinishCDUseFWB(BagInfo.Manage().SecretNextFree - curTime, 1);
                if (TEInstanceFunc.Instance().ManagerMoney(this.gameObject, string.Empty, 1, fwbCount, string.Empty))
                {
                    // A paid refresh restarts the timer one full interval from now, whatever time
                    // was left.
                    BagInfo.Manage().SecretNextFree = curTime + BaseArrayDef.ForgeShopTimeStage_Ver[(int)TKConfigurationRoot.Shared._verZone];
                    Wait.startWait(TELocalization.Localize("UISmithy", "18"));
                    Debug.LogWarning("send message 2");
                    // The final flag tells the server whether this refresh is paid (true) or free
                    // (false).
                    BagInfo.Manage().sendEquipSecretMessage(curTime, true);
                }
            }
            JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Smithy", "刷新神秘商店商品");
        }
    }

    //购买
    public void BtnBuyEquip()
    {
        // The buy button's parent is named after the offer index; BtnShowEquip reads the button's
        // own name instead.
        int index = int.Parse(UIButton.current.transform.parent.gameObject.name);
        _selectEquipIndex = index;
        int currency1 = int.Parse(BagInfo.Manage().secretEquipList()[index * 6 + 3]);
        int currency2 = int.Parse(BagInfo.Manage().secretEquipList()[index * 6 + 4]);
        int status = int.Parse(BagInfo.Manage().secretEquipList()[index * 6 + 5]);
        if (status == 1)
        {
            TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UISmithy", "20"), null, null);
        }
        else
        {
            // Pays in the second currency type when the first price is positive, otherwise in type
            // 1. The amount is the larger of the two prices. "EquipBuyCalled" is also passed by
            // name, so the buy may continue from there.
            if (TEInstanceFunc.Instance().ManagerMoney(this.gameObject, "EquipBuyCalled",
                currency1 > 0 ? 2 : 1, Mathf.Max(currency1, currency2), "黑店购买"))
            {
                this.EquipBuyCalled();
            }
        }
    }

    //购买回调
    void EquipBuyCalled()
    {
        int itemId = int.Parse(BagInfo.Manage().secretEquipList()[_selectEquipIndex * 6]);
        int itemType = int.Parse(BagInfo.Manage().secretEquipList()[_selectEquipIndex * 6 + 1]);
        int itemCount = int.Parse(BagInfo.Manage().secretEquipList()[_selectEquipIndex * 6 + 2]);
        GoodsInfo goodsInfo = Local_Goods_Info.Manager().GetObj(itemId);

        // Item types 2 and 3 require one free slot in each of bags 1, 2 and 3. Other types check
        // the item's own Part for the full count.
        if (itemType == 3 || itemType == 2)
        {
            if (BagInfo.Manage().BagIsFull(1, 1, null) || BagInfo.Manage().BagIsFull(2, 1, null) || BagInfo.Manage().BagIsFull(3, 1, null))
            {
                TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UISmithy", "21"));
                return;
            }
        }
        else
        {
            // When the goods lookup returns null, the space check is skipped and the buy goes
            // ahead.
            if (goodsInfo != null && BagInfo.Manage().BagIsFull(goodsInfo.Part, itemCount, goodsInfo))
            {
                TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UISmithy", "22"));
                return;
            }
        }
        // Cleared so a refresh made before the list redraws does not ask for confirmation.
        overallQuality = false;
        Wait.startWait(TELocalization.Localize("UISmithy", "23"));
        BagInfo.Manage().sendEquipSecretBuyMessage(_selectEquipIndex);
        JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Smithy", "购买神秘商店商品：" + itemId);
    }

    //显示装备信息
    public void BtnShowEquip()
    {
        int index = int.Parse(UIButton.current.gameObject.name);
        int itemId = int.Parse(BagInfo.Manage().secretEquipList()[index * 6]);
        int itemCount = int.Parse(BagInfo.Manage().secretEquipList()[index * 6 + 2]);

        object obj = ActivityManger.Instance().getRewardObjectWithID(itemId, 10000, 1, 1);
        string str = obj.GetType().ToString();
        // Compares simple type names, so only these exact classes are handled; any other type
        // shows nothing.
        if (str == "GoodsInfo")
        {
            GoodsInfo info = (GoodsInfo)obj;
            // The shown count comes from the offer, not from the looked-up data.
            info.Num = itemCount;
            if (info.Part == 8)
            {
                TEInstanceFunc.Instance().ShowIcon(this.transform, info, Vector3.zero, 13, 0.2f);
            }
            else if (info.Part == 4)
            {
                TEInstanceFunc.Instance().ShowIcon(this.transform, info, Vector3.zero, 14, 0.2f);
            }
            else if (info.Part >= 5 && info.Part <= 7)
            {
                TEInstanceFunc.Instance().ShowIcon(this.transform, info, Vector3.zero, 15, 0.2f);
            }
            else
            {
                TEInstanceFunc.Instance().ShowIcon(this.transform, info, Vector3.zero, 10, 0.2f);
            }
        }
        else if (str == "RuneStoneParam" || str == "MagicSparParam" || str == "MagicPotionParam")
        {
            // The detail window reads the object from this static field, so it must be set before
            // the window opens.
            DescInfoUI.s_itemsObject = obj;
            TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();
            EldaTix.TEWindowManager.OpenWindow(scene, "DescInfo/DescInfoUI", TEWindow.WindowLayer.Dialog, null, WindowModel.Desc_Info);
        }
    }

    /// <summary>
    /// Integer division: a partial record at the end of the list is not shown.
    /// </summary>
    public override int numberInTableView(JalralinTable table)
    {
        return BagInfo.Manage().secretEquipList().Count / 6;
    }

    /// <summary>
    /// Fills one cell; the cell's name is its offer index in the flat list.
    /// </summary>
    public override void tableView(JalralinTable table, GameObject tableCell)
    {
        int index = int.Parse(tableCell.name);
        int itemId = int.Parse(BagInfo.Manage().secretEquipList()[index * 6]);
        int itemCount = int.Parse(BagInfo.Manage().secretEquipList()[index * 6 + 2]);
        int currency1 = int.Parse(BagInfo.Manage().secretEquipList()[index * 6 + 3]);
        int currency2 = int.Parse(BagInfo.Manage().secretEquipList()[index * 6 + 4]);
        int status = int.Parse(BagInfo.Manage().secretEquipList()[index * 6 + 5]);
        //显示装备的icon
        Transform itemIcon = tableCell.transform.Find("Texture");
        string iconName = ActivityManger.Instance().getRewardInfoDataWithID(itemId, 1, 1);
        MiniIconManager.Manager().LoadSpriteByName(iconName, itemIcon.gameObject, false);
        //装备法球石
        GameObject equipStoneBg = tableCell.transform.Find("SQ").gameObject;
        // The orb-stone background shows only for ids strictly between 6100 and 6400.
        equipStoneBg.SetActive((itemId > 6100 && itemId < 6400));
        //显示装备的品质
        int pin = int.Parse(ActivityManger.Instance().getRewardInfoDataWithID(itemId, 1, 2));
        UISprite sprite = tableCell.transform.GetComponent<UISprite>();
        sprite.spriteName = "pz_1";
        sprite.color = HeroInfoMan.GetPZColorByIndex(pin);
        //显示装备的名称
        string name = ActivityManger.Instance().getRewardInfoDataWithID(itemId, 1, 3);
        UILabel nameLabel = tableCell.transform.Find("Name").GetComponent<UILabel>();
        nameLabel.text = HeroInfoMan.GetPZStrColorByIndex(pin) + name;
        //显示装备个数
        UILabel numLabel = tableCell.transform.Find("Num").GetComponent<UILabel>();
        numLabel.text = "X" + itemCount;
        Transform BuyButton = tableCell.transform.Find("Buy");
        // Status 0 shows the buy button and status 1 shows the sold-out mark; any other value
        // hides both.
        BuyButton.gameObject.SetActive(status == 0);
        Transform SoldOut = tableCell.transform.Find("Statue");
        SoldOut.gameObject.SetActive(status == 1);
        UISprite curType = tableCell.transform.Find("Buy/Sprite").GetComponent<UISprite>();
        UILabel curLabel = tableCell.transform.Find("Buy/Need").GetComponent<UILabel>();
        // The price icon follows the same rule as payment in BtnBuyEquip: the first currency
        // whenever its price is positive.
        if (currency1 > 0)
        {
            curType.spriteName = "Sprite_MJS";
            curLabel.text = "" + currency1;
        }
        else
        {
            curType.spriteName = "button_f";
            curLabel.text = "" + currency2;
        }

        //如果是紫色及以上的话
        if (pin >= 4)
        {
            TEPublicFunc.AppendButtonEffect(BuyButton, new Vector3(0f, 19.8f, 0), new Vector3(218, 119, 0), true);
        }
        else
        {
            TEPublicFunc.DestroyButtonEffect(BuyButton, false);
        }
        // Only sets the flag and never clears it; it is cleared by a confirmed refresh, a buy, or
        // the non-dialog refresh branch.
        if (status == 0 && pin >= 4)
        {
            overallQuality = true;
        }
    }
}

/// <summary>
/// Plain data holder for one smithy entry; each property reads and writes its backing field without
/// checks.
/// </summary>
public class SmithyStaticData
{
    private string name;
    private int id;
    private int part;
    private string type;
    private int itemid;
    private int lv;
    private string icon;
    private int quality;
    private int integral;
    private int spendtype;
    private int shoptype;
    private bool isHas;

    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    public int Id
    {
        get { return id; }
        set { id = value; }
    }

    public string Icon
    {
        get { return icon; }
        set { icon = value; }
    }

    public int Part
    {
        get { return part; }
        set { part = value; }
    }

    public string Type
    {
        get { return type; }
        set { type = value; }
    }

    public int Itemid
    {
        get { return itemid; }
        set { itemid = value; }
    }

    public int Lv
    {
        get { return lv; }
        set { lv = value; }
    }

    public int Quality
    {
        get { return quality; }
        set { quality = value; }
    }

    public int Integral
    {
        get { return integral; }
        set { integral = value; }
    }

    public int Spendtype
    {
        get { return spendtype; }
        set { spendtype = value; }
    }

    public int Shoptype
    {
        get { return shoptype; }
        set { shoptype = value; }
    }

    public bool IsHas
    {
        get { return isHas; }
        set { isHas = value; }
    }
}

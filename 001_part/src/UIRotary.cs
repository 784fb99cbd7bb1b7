/*
 * Drives a prize wheel screen. It places the player's level rewards on the wheel slots, shows
 * whether the next spin is free or paid, and counts down the cooldown. Pressing start checks the
 * cost and bag space, starts an endless pointer tween and sends the spin request. The pointer
 * settles only after both the two-second minimum spin has passed and LotteryResultBack has
 * delivered the server's slot index. When it stops, the reward appears as an info panel, a
 * description dialog or an icon effect, depending on its type.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using TEProtocol;
using DG.Tweening;

public class UIRotary : JalralinUICtrl
{
    public Transform _tranRotary;

    public UILabel _labelTimes;

    public Transform _panelInfo;

    public Transform _btnGo;

    public UILabel _infoLabel;

    public UILabel _infoName;

    public UILabel _infoNum;

    public UISprite _infoIcon;

    public UISprite _infoPZ;

    public Transform _btnFree;

    public Transform _btnCoin;

    public UILabel _CoinNum;

    public Transform _tranPointer;

    public Transform _tranGear;

    /// <summary>
    /// Wheel entries for the player's level. Position i matches slot transform i in _rewTranList
    /// and the slot index the server returns.
    /// </summary>
    private List<RotaryInfo> RotaryInfoLsit = new List<RotaryInfo>();

    /// <summary>
    /// Goods reward from the latest spin result. Null, with DescInfoUI.s_itemsObject also null,
    /// means the reward is shown through the info panel instead.
    /// </summary>
    private GoodsInfo goodsInfo = new GoodsInfo();

    /// <summary>
    /// Slot index of the last spin result, or -1 when none is waiting. ClosePanelInfo reads it to
    /// credit currency rewards and then resets it.
    /// </summary>
    private int rewIndex = -1;

    /// <summary>
    /// End of the free-spin cooldown in Unix seconds, parsed from entry 3 of SpinTimesRewardList.
    /// </summary>
    private int downTime = 0;

    /// <summary>
    /// Remaining free spins, parsed from entry 2 of SpinTimesRewardList. At zero the coin button is
    /// always shown and the fixed per-zone price applies.
    /// </summary>
    private int freeTimes = 0;

    /// <summary>
    /// Accumulates real frame time so nTime drops by one for each full second.
    /// </summary>
    private float localTimeCount = 0;

    private long day = 0;
    private long hour = 0;
    private long min = 0;
    private long sec = 0;

    /// <summary>
    /// Together with timeOver, gates StopRotary. This one becomes true when the server result
    /// arrives.
    /// </summary>
    private bool megBack = false;

    /// <summary>
    /// Becomes true when the two-second minimum spin set up in OnClickStart has elapsed.
    /// </summary>
    private bool timeOver = false;

    /// <summary>
    /// Cooldown seconds left, measured against the device's UTC clock. Zero or less means the
    /// cooldown is over.
    /// </summary>
    private int nTime = 0;

    /// <summary>
    /// Final pointer z angle, (12 - slot) * 30 degrees. For example, slot 3 gives 270 and slot 0
    /// gives 360.
    /// </summary>
    private float targetPos;

    /// <summary>
    /// Slot transforms. SynInspector fills them from children named "0", "1", and so on when the
    /// list is empty.
    /// </summary>
    public List<Transform> _rewTranList = new List<Transform>();

    #region Override Method

    /// <summary>
    /// After closing, reopens the MinReport window in the current scene if the PVP report flag is
    /// set, and clears the flag first so this happens once.
    /// </summary>
    public override void CloseUI()
    {
        base.CloseUI();
        if (PVPReportManger.getInstance().m_IsShowThumbUp)
        {
            PVPReportManger.getInstance().m_IsShowThumbUp = false;
            TEScene m_NextScene = TESceneMagBase.GetManager().GetCurrentScene();
            EldaTix.TEWindowManager.OpenWindow(m_NextScene, "MinReport/MinReport", TEWindow.WindowLayer.Window, null, EldaTix.WindowModel.MinReport);
        }
    }
    /// <summary>
    /// Binds all child references by hierarchy path. Every later method assumes these Find calls
    /// succeeded.
    /// </summary>
    public override void SynInspector()
    {
        base.SynInspector();
        _tranRotary = transform.Find("Camera/Func/Rotary");
        _tranPointer = transform.Find("Camera/Func/Pointer");
        _tranGear = transform.Find("Camera/PublicBG/Gear");
        _btnGo = transform.Find("Camera/Func/BtnGO");
        _labelTimes = transform.Find("Camera/Func/LabelTimes").GetComponent<UILabel>();

        _panelInfo = transform.Find("Camera/PanelInfo");

        // Slots are looked up by name, not by sibling order. A missing name yields null, and
        // RefreshRotary skips null slots.
        if (_rewTranList == null || _rewTranList.Count <= 0)
        {
            Transform trList = _tranRotary.Find("List");
            for (int i = 0, max = trList.childCount; i < max; ++i)
            {
                _rewTranList.Add(trList.Find(i.ToString()));
            }
        }
        _btnFree = _btnGo.Find("Free");
        _btnCoin = _btnGo.Find("Coin");

        _CoinNum = _btnCoin.Find("Num").GetComponent<UILabel>();

        _infoLabel = _panelInfo.Find("info/Label").GetComponent<UILabel>();
        _infoIcon = _panelInfo.Find("info/Icon/Sprite").GetComponent<UISprite>();
        _infoPZ = _panelInfo.Find("info/Icon/pz").GetComponent<UISprite>();
        _infoName = _panelInfo.Find("info/Name").GetComponent<UILabel>();
        _infoNum = _panelInfo.Find("info/Icon/Num").GetComponent<UILabel>();
    }

    public override void InstanceSelf()
    {
        UpdateSelf();
    }

    public override void OnDisable()
    {
        base.OnDisable();

    }

    public override void OnEnable()
    {
        base.OnEnable();
    }

    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }
    #endregion

    #region Self function
    /// <summary>
    /// Rebuilds the whole screen from account and activity state. It loads the wheel list for the
    /// player's level, picks the free or coin button, sets the countdown text and price, then
    /// redraws the slots.
    /// </summary>
    public override void UpdateSelf()
    {
        ClientEvent.singleton().registerEvent(EventId.TaskEffectFinish,WhenTaskEffectFinish);
        _panelInfo.gameObject.SetActive(false);

        int level = JalralinAccount.Manager().MyInfo.Level;
        RotaryInfoLsit = RotaryData.Instance().GetRotaryListThisLevel(level);

        // The same read-then-update sequence is repeated in WhenCDisClear and LotteryResultBack,
        // so changes to this rule need to be made in all three places.
        downTime = int.Parse(ActivityManger.Instance().SpinTimesRewardList[3]);
        freeTimes = int.Parse(ActivityManger.Instance().SpinTimesRewardList[2]);

        nTime = downTime - (int)TEPublicFunc.GetTimeStamp(DateTime.UtcNow, new DateTime(1970, 1, 1, 0, 0, 0, 0));
        // The free button shows only when free spins remain and the cooldown has ended. In every
        // other case the coin button shows.
        if (freeTimes > 0)
        {
            if (nTime > 0)
            {
                _btnFree.gameObject.SetActive(false);
                _btnCoin.gameObject.SetActive(true);
            }
            else
            {
                _btnFree.gameObject.SetActive(true);
                _btnCoin.gameObject.SetActive(false);
            }
        }
        else
        {
            _btnFree.gameObject.SetActive(false);
            _btnCoin.gameObject.SetActive(true);
        }

        // While the cooldown is running the label is left as is. FixedUpdate writes the countdown
        // text after the first full second.
        if (nTime <= 0)
        {
            _labelTimes.text = string.Format(TELocalization.Localize("RotaryUI", "3"),freeTimes);
        }
        if (freeTimes <= 0)
        {
            _labelTimes.gameObject.SetActive(false);
        }

        // The price uses the server timer, not the device clock. With free spins left, it is the
        // cost of finishing the remaining cooldown, or 0 once it has ended. Without free spins, it
        // is a fixed price for the current version zone.
        int CurTime = TEServerTimer.Instance().CurrentRecordLocal();
        int needWB = 0;
        if (freeTimes > 0)
        {
            if (downTime > 0 && CurTime < downTime)
            {
                needWB = TEStaticDataManger.FinishCDUseFWB(downTime - CurTime, 0);
            }
        }
        else
        {
            needWB = BaseArrayDef.SpinRewardNeedFwb_Ver[(int)TKConfigurationRoot.Shared._verZone];
        }

        _CoinNum.text = needWB.ToString();
        RefreshRotary();
    }


    /// <summary>
    /// Spins the decorative gear every physics step and ticks the cooldown text down once per
    /// accumulated real second. Button visibility is not changed here when the countdown reaches
    /// zero.
    /// </summary>
    void FixedUpdate()
    {
        _tranGear.Rotate(Vector3.back, 0.3f);
        if (freeTimes > 0)
        {
            _labelTimes.gameObject.SetActive(true);
            if (nTime > 0)
            {
                float _delta = RealTime.deltaTime;
                localTimeCount += _delta;
                if (localTimeCount >= 1)
                {
                    // The counter is reset to zero rather than reduced by one, so any time beyond
                    // the full second is dropped.
                    nTime--;
                    TEPublicFunc.stringToTime(nTime, ref day, ref hour, ref min, ref sec);
                    _labelTimes.text = TEPublicFunc.TimeToString(nTime, false);

                    localTimeCount = 0;
                }
            }
            else if (nTime == 0)
            {
                _labelTimes.text = string.Format(TELocalization.Localize("RotaryUI", "3"),freeTimes);
            }
        }
        else if (freeTimes > 0 && _labelTimes.gameObject.activeSelf)
        {
            _labelTimes.gameObject.SetActive(false);
        }

    }
    //刷新轮盘
    void RefreshRotary()
    {
        // Iterates over the wheel list, so _rewTranList must have at least as many entries as
        // RotaryInfoLsit.
        for (int i = 0, max = RotaryInfoLsit.Count; i < max; ++i)
        {
            Transform _rewTran = _rewTranList[i];
            RotaryInfo _rotaryInfo = RotaryInfoLsit[i];
            if (_rewTran != null)
            {
                // Pz is a quality index turned into a frame colour, and Icon is used directly as
                // the sprite name.
                _rewTran.Find("Pz").GetComponent<UISprite>().color = HeroInfoMan.GetPZColorByIndex(_rotaryInfo.Pz);
                _rewTran.Find("Icon").GetComponent<UISprite>().spriteName = _rotaryInfo.Icon.ToString();
                _rewTran.Find("Num").GetComponent<UILabel>().text = string.Format("x{0}",_rotaryInfo.Num);
            }
        }
    }
    //点击开始抽奖
    public void OnClickStart()
    {
        // Counts filled slots in each bag type. Each is compared below against the shared
        // MaxBagCount.
        int _activityNum = BagInfo.Manage().getBagNum(eBagType.ItemBag);
        int _totemNum = BagInfo.Manage().getBagNum(eBagType.TotemBag);
        int _starNum = BagInfo.Manage().getBagNum(eBagType.StarBag);
        int _bagMaxCount = JalralinConfig.shared.MaxBagCount;
        string msg = TELocalization.Localize("RotaryUI", "6");

        int CurTime = TEServerTimer.Instance().CurrentRecordLocal();
        int needWB = 0;
        if (freeTimes > 0)
        {
            if (downTime > 0 && CurTime < downTime)
            {
                needWB = TEStaticDataManger.FinishCDUseFWB(downTime - CurTime, 0);
            }
        }
        else
        {
            needWB = BaseArrayDef.SpinRewardNeedFwb_Ver[(int)TKConfigurationRoot.Shared._verZone];
        }
        _CoinNum.text = needWB.ToString();

        #region ====== withCD
        // Both gates are cleared before a new spin so a stale result cannot stop this one early.
        megBack = timeOver = false;
        // Aborts before anything animates if ManagerMoney returns false for the required amount.
        if (!TEInstanceFunc.Instance().ManagerMoney(gameObject, string.Empty, 1, needWB, "轮盘消耗"))
        {
            return;
        }
        if (nTime > 0)
        {
            Debug.Log("消除CD的消息接口还没加...");
        }
        //非集中模式，需要判断背包的空间
        else
        {
            // Each check requires at least one free space. The first full bag fills the localized
            // message with that bag's name, shows it and cancels the spin.
            if (_bagMaxCount - _activityNum < 1)
            {
                msg = string.Format(msg, TELocalization.Localize("UIPublic", "62"));
                TEPublicFunc.AddFlySpriteAndLabel(msg);
                return;
            }
            if (_bagMaxCount - _totemNum < 1)
            {
                msg = string.Format(msg, TELocalization.Localize("UIPublic", "63"));
                TEPublicFunc.AddFlySpriteAndLabel(msg);
                return;
            }
            if (_bagMaxCount - _starNum < 1)
            {
                msg = string.Format(msg, TELocalization.Localize("UIPublic", "64"));
                TEPublicFunc.AddFlySpriteAndLabel(msg);
                return;
            }
            // Spars and potions use their own fixed limits of 60 and 30 entries instead of
            // MaxBagCount.
            if (MagicSparManger.getInstance().SparList.Count >= 60)
            {
                msg = string.Format(msg, TELocalization.Localize("UIPublic", "128"));
                TEPublicFunc.AddFlySpriteAndLabel(msg);
                return;
            }
            if (MagicPotionManger.getInstance().PotionList.Count >= 30)
            {
                msg = string.Format(msg, TELocalization.Localize("UIPublic", "134"));
                TEPublicFunc.AddFlySpriteAndLabel(msg);
                return;
            }

            // The tween value runs from 1 down to 0, so the pointer turns from its current angle
            // plus 360 back to that angle. It repeats endlessly at speed 2 per second, about half
            // a second per turn, until StopRotary replaces it.
            _toRote = _fromRate = _tranPointer.transform.localEulerAngles;
            _toRote.z += 360;
            BeginAnim(true, 1, 0, 2);
            CloseCameraEvent(true);
            // The reply arrives through LotteryResultBack, which sets megBack.
            ActivityManger.Instance().sendRotateRewardFromServer(CurTime);
        }

        TEMusicManger.addMusicEffect(TEAudioType.Function, "rotary_rotate", false);

        // The sound and the two-second timer are started whether or not the spin branch above ran.
        Invoke("SendToLottery", 2);

        #endregion
    }

    private Vector3 _fromRate;
    private Vector3 _toRote;
    protected Tween doVirtual;
    /// <summary>
    /// Tween callback that maps the progress value onto the pointer angle between _fromRate and
    /// _toRote.
    /// </summary>
    public void UpdateAnim(float v)
    {
        _tranPointer.localEulerAngles = Vector3.Lerp(_fromRate, _toRote, v);
    }

    /// <summary>
    /// Kills any running tween without completing it, so its OnComplete is not fired. The looping
    /// form has no completion callback, and only the one-shot form calls WhenRotarySpot.
    /// </summary>
    private void BeginAnim(bool loopForever, float start, float end, float time)
    {
        doVirtual.Kill(false);
        if (loopForever)
        {
            doVirtual = DOVirtual.Float(start, end, time, UpdateAnim).SetSpeedBased().SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
        }
        else
        {
            doVirtual = DOVirtual.Float(start, end, time, UpdateAnim).OnComplete(WhenRotarySpot);
        }
    }

    //点击rew
    public void OnClickRew(GameObject rew)
    {
        // Slot objects are named by their index, so the name doubles as the position in
        // RotaryInfoLsit. A non-numeric name would make int.Parse throw.
        int idex = int.Parse(rew.name);
        ShowGoodsInfo(idex);
    }
    //关闭后处理
    public void ClosePanelInfo()
    {
        // Icon 11 and Icon 10 rewards are credited through UserMjOrFWB with types 1 and 0.
        // Resetting rewIndex means the same result is credited at most once.
        if (rewIndex >= 0)
        {
            RotaryInfo _info = RotaryInfoLsit[rewIndex];
            if (_info.Icon == 11)
            {
                JalralinAccount.Manager().UserMjOrFWB(1, RotaryInfoLsit[rewIndex].Num, "轮盘抽奖获得");
            }
            else if (_info.Icon == 10)
            {
                JalralinAccount.Manager().UserMjOrFWB(0, RotaryInfoLsit[rewIndex].Num, "轮盘抽奖获得");
            }
            rewIndex = -1;
        }
        _panelInfo.gameObject.SetActive(false);
    }

    private void SendToLottery()
    {
        timeOver = true;
        //停止转盘等数据回来后停止
        StopRotary();
    }

    /// <summary>
    /// Runs when either gate is set, and acts only when the second one arrives. It then replaces
    /// the endless spin with a one-second, 0-to-1 tween ending in WhenRotarySpot.
    /// </summary>
    private void StopRotary()
    {
        if (megBack && timeOver)
        {
            BeginAnim(false, 0, 1, 1);
            // The tween reads _fromRate and _toRote in UpdateAnim, so they are set in this same
            // call. Euler z lies in [0, 360). If it is below the target, 360 is added so the
            // pointer keeps turning the same decreasing way. For example, z 100 and slot 3: 460
            // eases to 270.
            _fromRate = _tranPointer.transform.localEulerAngles;
            _toRote = new Vector3(0, 0, targetPos);
            if (_fromRate.z < _toRote.z)
            {
                _fromRate.z += 360;
            }
        }
    }

    /// <summary>
    /// Re-reads the free-spin count and cooldown and refreshes the buttons, countdown text and
    /// price, without touching the wheel slots.
    /// </summary>
    public void WhenCDisClear()
    {
        downTime = int.Parse(ActivityManger.Instance().SpinTimesRewardList[3]);
        freeTimes = int.Parse(ActivityManger.Instance().SpinTimesRewardList[2]);

        nTime = downTime - (int)TEPublicFunc.GetTimeStamp(DateTime.UtcNow, new DateTime(1970, 1, 1, 0, 0, 0, 0));
        if (freeTimes > 0)
        {
            if (nTime > 0)
            {
                _btnFree.gameObject.SetActive(false);
                _btnCoin.gameObject.SetActive(true);
            }
            else
            {
                _btnFree.gameObject.SetActive(true);
                _btnCoin.gameObject.SetActive(false);
            }
        }
        else
        {
            _btnFree.gameObject.SetActive(false);
            _btnCoin.gameObject.SetActive(true);
        }

        if (nTime <= 0)
        {
            _labelTimes.text = string.Format(TELocalization.Localize("RotaryUI", "3"), freeTimes);
        }
        if (freeTimes <= 0)
        {
            _labelTimes.gameObject.SetActive(false);
        }
        int needWB = 0;
        int CurTime = TEServerTimer.Instance().CurrentRecordLocal();
        if (freeTimes > 0)
        {
            if (downTime > 0 && CurTime < downTime)
            {
                needWB = TEStaticDataManger.FinishCDUseFWB(downTime - CurTime, 0);
            }
        }
        else
        {
            needWB = BaseArrayDef.SpinRewardNeedFwb_Ver[(int)TKConfigurationRoot.Shared._verZone];
        }

        _CoinNum.text = needWB.ToString();
    }

    private object rewardObj;
    /// <summary>
    /// Handles the server's spin result. It marks the reply as arrived, sets the stop angle,
    /// classifies the first reward, then refreshes the free or paid state.
    /// </summary>
    public void LotteryResultBack(int rawIndex, List<List<object>> rewardList)
    {
        goodsInfo = new GoodsInfo();
        megBack = true;
        if (rawIndex >= 0)
        {
            // StopRotary may start the stop tween right away, so targetPos must be set before it
            // is called. If rawIndex is negative, the previous target is kept.
            targetPos = (12 - rawIndex) * 30;
        }
        // The stop tween takes one second, so the reward fields set below are ready when
        // WhenRotarySpot reads them.
        StopRotary();
        rewardObj = rewardList;
        rewIndex = rawIndex;
        if (rewIndex < 0 || rewardList == null )
        {
            //转到“碎片X15”后，马上点击“抽一次”，其异常纠正方式如下：
            rawIndex = 0;
            return;
        }
        targetPos = (12 - rewIndex) * 30;

        List<object> rewardInfo = rewardList[0] as List<object>;

        object repObject = rewardInfo[0];
        // GetType().ToString() returns the namespace-qualified name, so these string comparisons
        // match only types declared outside a namespace.
        string TypeName = repObject.GetType().ToString();
        DescInfoUI.s_itemsObject = new object();
        DescInfoUI.s_itemsObject = null;
        // GoodsInfo rewards go to goodsInfo. Rune stone, spar and potion parameters go to
        // DescInfoUI.s_itemsObject for the description dialog. Any other type leaves both null,
        // which routes the reward to the slot info panel.
        if (TypeName.Equals("GoodsInfo"))
        {
            goodsInfo = rewardInfo[0] as GoodsInfo;
        }
        else if (TypeName == "RuneStoneParam" || TypeName == "MagicSparParam" || TypeName == "MagicPotionParam")
        {
            DescInfoUI.s_itemsObject = repObject;
        }
        else
        {
            goodsInfo = null;
        }

        downTime = int.Parse(ActivityManger.Instance().SpinTimesRewardList[3]);
        freeTimes = int.Parse(ActivityManger.Instance().SpinTimesRewardList[2]);

        nTime = downTime - (int)TEPublicFunc.GetTimeStamp(DateTime.UtcNow, new DateTime(1970, 1, 1, 0, 0, 0, 0));
        if (freeTimes > 0)
        {
            if (nTime > 0)
            {
                _btnFree.gameObject.SetActive(false);
                _btnCoin.gameObject.SetActive(true);
            }
            else
            {
                _btnFree.gameObject.SetActive(true);
                _btnCoin.gameObject.SetActive(false);
            }
        }
        else
        {
            _btnFree.gameObject.SetActive(false);
            _btnCoin.gameObject.SetActive(true);
        }

        if (nTime <= 0)
        {
            _labelTimes.text = string.Format(TELocalization.Localize("RotaryUI", "3"), freeTimes);
        }
        if (freeTimes <= 0)
        {
            _labelTimes.gameObject.SetActive(false);
        }

        int needWB = 0;
        int CurTime = TEServerTimer.Instance().CurrentRecordLocal();
        if (freeTimes > 0)
        {
            if (downTime > 0 && CurTime < downTime)
            {
                needWB = TEStaticDataManger.FinishCDUseFWB(downTime - CurTime, 0);
            }
        }
        else
        {
            needWB = BaseArrayDef.SpinRewardNeedFwb_Ver[(int)TKConfigurationRoot.Shared._verZone];
        }

        _CoinNum.text = needWB.ToString();
    }

    /// <summary>
    /// Runs when the stop tween completes. It re-enables camera events and picks how to show the
    /// reward.
    /// </summary>
    private void WhenRotarySpot()
    {
        CloseCameraEvent(false);
        // 指针转到奖励处后显示效果
        if (rewardObj == null)
        {
            return;
        }
        // Neither goods nor item object means a wheel-only reward. The slot panel is shown, and
        // closing it credits currency through ClosePanelInfo.
        if (goodsInfo == null && DescInfoUI.s_itemsObject == null)
        {
            ShowGoodsInfo(rewIndex);
        }
        else if (DescInfoUI.s_itemsObject != null)
        {
            // 图腾奖励 开启界面
            if (AchievementData.Manager().SaveTaskData.Count < 1)
            {
                TEScene m_NextScene = TESceneMagBase.GetManager().GetCurrentScene();
                EldaTix.TEWindowManager.OpenWindow(m_NextScene, "DescInfo/DescInfoUI", TEWindow.WindowLayer.Dialog, null, EldaTix.WindowModel.Desc_Info);
            }
        }
        else
        {
            // 物品奖励 屏幕中出现播特效
            if (AchievementData.Manager().SaveTaskData.Count < 1)
            {
                int _iconType = 0;
                // Part picks the icon effect style: below 4 uses 7, exactly 4 uses 14, and
                // anything above uses 23.
                if (goodsInfo.Part < 4)
                {
                    _iconType = 7;
                }
                else if (goodsInfo.Part == 4)
                {
                    _iconType = 14;
                }
                else
                {
                    _iconType = 23;
                }
                TEInstanceFunc.Instance().ShowIcon(transform.Find("Camera"), goodsInfo, Vector3.zero, _iconType, 0.2f);
            }
        }
        TEMusicManger.addMusicEffect(TEAudioType.Function, "rotary_reward", false);
    }

    //显示奖励的详细信息
    private void ShowGoodsInfo(int index)
    {

        // Indexes RotaryInfoLsit directly, so a negative or out-of-range index throws before the
        // null check.
        RotaryInfo _info = RotaryInfoLsit[index];
        if (_info != null)
        {
            _panelInfo.gameObject.SetActive(false);
            // The blur background is built asynchronously. The panel stays hidden until its
            // callback sets the backdrop, whose close handler calls ClosePanelInfo. The text
            // fields below are filled immediately.
            _tkUICamera.ShowBlurCackground(_panelInfo, 58, delegate(Texture tex)
              {
                  _tkUICamera.SetBkUITextrue(true, tex, delegate()
                  {
                      ClosePanelInfo();
                  });

                  _panelInfo.gameObject.SetActive(true);
              }, 0.4f, 0);

            _infoLabel.text = _info.Describe;
            _infoIcon.spriteName = _info.Icon.ToString();
            _infoName.text = _info.Name;
            _infoPZ.color = HeroInfoMan.GetPZColorByIndex(_info.Pz);
            _infoNum.text = string.Format("x{0}", _info.Num);
        }
    }
    #endregion

    /// <summary>
    /// Deferred display for when task effects finish. It repeats WhenRotarySpot's item and goods
    /// branches, but the goods icon here is not gated on pending task data.
    /// </summary>
    void WhenTaskEffectFinish(EventId eve, EventBase eveBase)
    {
        if (DescInfoUI.s_itemsObject != null)
        {
            if (AchievementData.Manager().SaveTaskData.Count < 1)
            {
                TEScene m_NextScene = TESceneMagBase.GetManager().GetCurrentScene();
                EldaTix.TEWindowManager.OpenWindow(m_NextScene, "DescInfo/DescInfoUI", TEWindow.WindowLayer.Dialog, null, EldaTix.WindowModel.Desc_Info);
            }
        }
        else if (goodsInfo != null)
        {
            // 物品奖励 屏幕中出现播特效
            int _iconType = 0;
            if (goodsInfo.Part < 4)
            {
                _iconType = 7;
            }
            else if (goodsInfo.Part == 4)
            {
                _iconType = 14;
            }
            else
            {
                _iconType = 23;
            }
            TEInstanceFunc.Instance().ShowIcon(transform.Find("Camera"), goodsInfo, Vector3.zero, _iconType, 0.2f);
        }
    }
}

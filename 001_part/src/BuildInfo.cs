/*
 * Shows one building's current and next-level stats in a window and drives its upgrade button,
 * which has three states: upgrade, speed up, or locked. SetParam fills the labels from the model
 * and the MJManager level table, then calls ButtonState. ButtonState hides every node, turns on
 * only the ones for the matching case and records that case in currentState. PressState acts on
 * the recorded case: it charges through ManagerMoney, sends the upgrade or speed-up message and
 * updates local data. MJManager reaches the window through g_Instance to push countdown updates or
 * to finish an upgrade.
 */
using UnityEngine;
using EldaTix;

public class BuildInfo : JalralinUICtrl
{
    public static BuildInfo g_Instance;

    override public void Awake()
    {
        base.Awake();
        // The most recently awakened window becomes the shared instance, which
        // MJManager.refreshMjUpTime and PressState read.
        g_Instance = this;
    }
    // Use this for initialization
    override public void Start()
    {
        base.Start();
    }
   public override void OnDisable() {
		base.OnDisable();
	}

	public  override void OnEnable() {
		base.OnEnable();
	}

	public  override void OnDestroy() {
		base.OnDestroy();
	}
    public UILabel buildName;
    public UILabel buildAttention;
    public Transform buttonState;
    public UILabel cLvInfo;
    public UILabel cSpeedInfo;
    public UILabel cFullInfo;
    public Transform NextLvInfo;
    public UILabel nLvInfo;
    public UILabel nSpeedInfo;
    public UILabel nFullInfo;
    public UILabel tips;
    public Transform upIcon;
    public Transform maxTips;
    [HideInInspector]
    public Transform buttonUpInfo;
    [HideInInspector]
    public Transform buttonSpeed;
    [HideInInspector]
    public Transform buttonMjUp;

    [HideInInspector]
    public JalralinModel _model;//产魔器等建筑物数据模型
    /// <summary>
    /// 设置建筑物相应的升级参数及升级状态
    /// </summary>
    /// <param name="model"></param>
    public void SetParam(JalralinModel model)
    {
        _model = model;
        buildName.text = model.buildData.Name;
        buildAttention.text = model.buildData.Desc;
        // GetParam returns null for a level missing from the table, so a null nStatic means the
        // building is at its last level; cStatic is used without a null check.
        MJStaticInfo cStatic = MJManager.GetManager().GetParam(model.mjLevel);//取得当前建筑物等级相应参数
        MJStaticInfo nStatic = MJManager.GetManager().GetParam(model.mjLevel + 1);//取得下一级的魔晶参数
        cLvInfo.text = "" + model.mjLevel;

        int addValue = 0;
        //药水增加产速
        MagicPotionInfo potion = MagicPotionManger.getInstance().getPotionInfo(TEProtocol.PotionUserType.User, JalralinAccount.Manager().UserID, TEProtocol.PotionType.MJProduce);
        if (potion != null)
        {
            // Effect is read in ten-thousandths. For example, Effect 2500 on a yield of 400 gives
            // 0.25 × 400 = 100 added, and the int cast truncates any fraction.
            float effect = potion.Effect * 0.0001f;
            addValue = (int)(cStatic.yield * effect);
        }
        int itemVipValue = JalralinAccount.Manager().GetVipItemValue("producter");             //vip增加产速
        // The VIP bonus rounds up. For example, a yield of 400 with a value of 130 gives 5.2,
        // which becomes 6.
        addValue += (int)Mathf.Ceil(cStatic.yield * itemVipValue * 0.0001f);
        //公会增加产速
        if (FactionPKData.GetManager().MyUnionInStored())
        {
            // The union bonus is added only when MyUnionInStored is true.
            addValue += TESkillManager.Manager().CalculateNumber(BuffType.MjMineT, cStatic.yield);
        }
        // The bracketed hex codes are colour tags in the label text, and the "+bonus" part appears
        // only when the summed bonus is positive.
        cSpeedInfo.text = "[573010]" + cStatic.yield + (addValue > 0 ? "[137109]+" + addValue : "") + "[573010]" + TELocalization.Localize("MJManager", "5");
        cFullInfo.text = "" + cStatic.full;

        //未满级时显示下一级的参数
        if (nStatic != null)
        {
            // The next-level labels are written only when a next level exists; at the last level
            // ButtonState hides NextLvInfo instead.
            nLvInfo.text = "" + (model.mjLevel + 1);
            nSpeedInfo.text = "" + nStatic.yield + TELocalization.Localize("MJManager", "5");
            nFullInfo.text = "" + nStatic.full;
        }
        ButtonState(cStatic, nStatic);
    }
    //按钮显示分3种状态 设置label
    private int currentState;
    /// <summary>
    /// Sets currentState to -1 when nothing can be pressed (last level or player level too low), to
    /// 1 when an upgrade can start, and to 2 while an upgrade is counting down.
    /// </summary>
    void ButtonState(MJStaticInfo cStatic, MJStaticInfo nStatic)
    {
        // Clears the grey tint every call because the locked branch below applies it.
        TEPublicFunc.WidgetChangeGray(buttonState, false);
        //按钮状态少初始化操作  所有节点都进行隐藏 再进行判断 设置按钮状态及显示数据
        if (buttonUpInfo == null)
        {
            // The child lookups run once and are cached in the hidden fields.
            buttonUpInfo = buttonState.Find("Up");
        }
        buttonUpInfo.transform.FindChild("Label").GetComponent<UILabel>().text = "[d2d2de]" + TELocalization.Localize("UIPublic", "72");
        if (buttonSpeed == null)
        {
            buttonSpeed = buttonState.Find("Speed");
        }
        if (buttonMjUp == null)
        {
            buttonMjUp = buttonState.Find("MjUp");
        }
        // Everything is reset first so that each branch below only has to switch on its own nodes.
        buttonUpInfo.gameObject.SetActive(false);
        buttonSpeed.gameObject.SetActive(false);
        buttonMjUp.gameObject.SetActive(false);
        NextLvInfo.gameObject.SetActive(true);
        tips.gameObject.SetActive(false);
        upIcon.gameObject.SetActive(false);
        maxTips.gameObject.SetActive(false);
        buttonState.gameObject.SetActive(true);
        currentState = -1;

        //最后一级时
        if (nStatic == null)
        {
            maxTips.gameObject.SetActive(true);
            buttonState.gameObject.SetActive(false);
            NextLvInfo.gameObject.SetActive(false);
            return;
        }


        //升级时设置的升级倒计时
        if (_model.mjUpEndTime > 0)
        {
            // An upgrade is running only if its end time is still ahead of the server-local clock.
            // If the end time has passed, control falls through to the level-check and upgrade
            // cases without raising the level.
            int currentTime = TEServerTimer.Instance().CurrentRecordLocal();
            int timeDel = _model.mjUpEndTime - currentTime;
            if (timeDel > 0)
            {
                currentState = 2;
                buttonSpeed.gameObject.SetActive(true);
                tips.gameObject.SetActive(true);
                upIcon.gameObject.SetActive(true);
                string text = string.Format(TELocalization.Localize("MJManager", "6"), nStatic.id, JalralinDirector.timeRecentlyToString(timeDel));
                SetNeedTime(text);
                // The speed-up price is derived from the remaining seconds by FinishCDUseFWB.
                setSpeedUpNum(TEStaticDataManger.FinishCDUseFWB(timeDel, 6));
                return;
            }
        }


        // The account level is compared with the next level's required lv. currentState stays -1,
        // so PressState ignores clicks while the button is greyed.
        if (JalralinAccount.Manager().Level < nStatic.lv)//等级不符合升级要求 换按钮状态  不可点
        {
            TEPublicFunc.WidgetChangeGray(buttonState, true);
            buttonUpInfo.gameObject.SetActive(true);
            tips.gameObject.SetActive(true);
            // Looks up the same next-level entry as nStatic to show the required level.
            MJStaticInfo useParam = MJManager.GetManager().GetParam(_model.mjLevel + 1);
            string text = string.Format(TELocalization.Localize("MJManager", "7"), useParam.lv);
            SetNeedTime(text);
            return;
        }
        //满足升级条件符合升级要求  可升级
        currentState = 1;
        buttonMjUp.gameObject.SetActive(true);
        buttonMjUp.Find("Label").GetComponent<UILabel>().text = "" + nStatic.cost;

    }
    public void BtnClose()
    {
        DimAnimation.Manager().CloseDim();
        TEPublicFunc.CloseWindow(gameObject);
    }
    //点击按钮  按钮状态  钱不够时会自动弹出货币不足窗口
    public void PressState()
    {
        // A state of -1 covers both the last level and the locked case.
        if (currentState == -1) return;
        MJStaticInfo cStatic = MJManager.GetManager().GetParam(_model.mjLevel);
        MJStaticInfo nStatic = MJManager.GetManager().GetParam(_model.mjLevel + 1);
        //处理按钮状态进行对应的操作  调用api进行信息更新 同时做点本地数据的更新
        if (currentState == 1)
        {
            // When ManagerMoney returns false the method stops here. The name "BuyCallback" is
            // passed along with it, and that method repeats the upgrade start.
            if (!TEInstanceFunc.Instance().ManagerMoney(gameObject, "BuyCallback", 2, nStatic.cost, "升级魔晶矿"))
            {
                return;
            }
            int time = TEServerTimer.Instance().CurrentRecordLocal();
            // Start and end time are both set to now plus the level duration. ButtonState then
            // sees a future end time and switches the window to state 2 before the server is told.
            _model.mjUpCurrentTime = _model.mjUpEndTime = time + nStatic.time;
            ButtonState(cStatic, nStatic);
            MJManager.GetManager().SendMjUpMessage(time, _model);
            // The local deduction uses the first UserMjOrFWB argument 1 here and 0 in the speed-up
            // branch.
            JalralinAccount.Manager().UserMjOrFWB(1, -nStatic.cost, "升级魔晶采集器");
            JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("BuildInfo", "点击升级魔晶采集器");
        }
        else if (currentState == 2)
        {
            int currentTime = TEServerTimer.Instance().CurrentRecordLocal();
            // Reads the model through g_Instance rather than this window.
            int timeDel = BuildInfo.g_Instance._model.mjUpEndTime - currentTime;
            int needNum = TEStaticDataManger.FinishCDUseFWB(timeDel, 6);
            if (!TEInstanceFunc.Instance().ManagerMoney(gameObject, "", 1, needNum, ""))
            {
                return;
            }
            MJManager.GetManager().SendSpeedUpMessage(currentTime, _model);
            // Finishes the upgrade locally at once: the level goes up and the window is redrawn.
            EndUpResetInfo();
            JalralinAccount.Manager().UserMjOrFWB(0, -needNum, "加速升级魔晶采集器");
            JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("BuildInfo", "点击加速升级魔晶采集器");
        }
    }
    //购买魔晶 后的回调
    void BuyCallback()
    {
        MJStaticInfo cStatic = MJManager.GetManager().GetParam(_model.mjLevel);
        MJStaticInfo nStatic = MJManager.GetManager().GetParam(_model.mjLevel + 1);
        // Records the resource change and then starts the upgrade the same way state 1 does, but
        // without the UserMjOrFWB deduction.
        JalralinAccount.Manager().ResChange(nStatic.cost, "魔晶矿升级  toLv:" + nStatic.id);
        int time = TEServerTimer.Instance().CurrentRecordLocal();
        _model.mjUpCurrentTime = _model.mjUpEndTime = time + nStatic.time;
        ButtonState(cStatic, nStatic);
        MJManager.GetManager().SendMjUpMessage(time, _model);
    }

    //加速结束恢复信息
    public void EndUpResetInfo()
    {
        // The timers are cleared before SetParam so that ButtonState does not treat the upgrade as
        // still running.
        _model.mjUpEndTime = 0;
        _model.mjUpCurrentTime = 0;
        _model.mjLevel++;
        _model.UpdateUpModelLv();
        SetParam(_model);
        // setBuildingLevel receives the new level and the two zeroed times.
        _model.setBuildingLevel(_model.mjLevel, _model.mjUpCurrentTime, _model.mjUpEndTime);
    }
    //设置等级时提示条件
    void SetNeedTime(string str)
    {
        tips.text = str;
        // Removes any label effect so the tip text is drawn plain.
        tips.effectStyle = UILabel.Effect.None;
    }
    //加速费用
    void setSpeedUpNum(int num)
    {
        Transform lable = buttonSpeed.Find("Label");
        // The speed-up price is written only if the button has a Label child.
        if (lable != null)
            lable.GetComponent<UILabel>().text = TEStaticDataManger.GetMoneyColor(0, num);
    }
    //更新倒计时
    public void UpdateMjUpState(int time)
    {
        // Called by MJManager.refreshMjUpTime with the remaining seconds; recomputes both the
        // speed-up price and the countdown text.
        setSpeedUpNum(TEStaticDataManger.FinishCDUseFWB(time, 6));
        MJStaticInfo nStatic = MJManager.GetManager().GetParam(_model.mjLevel + 1);
        string text = string.Format(TELocalization.Localize("MJManager", "6"), nStatic.id, JalralinDirector.timeRecentlyToString(time));
        SetNeedTime(text);
    }
}

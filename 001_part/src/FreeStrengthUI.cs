/*
 * Drives a strength popup that shows one of two panels, chosen by _isBuy: a free-reward panel with
 * the reward windows and the current multiplier, or a paid panel with the cost, the purchases left
 * and the window times. SynInspector finds the child panels and labels. InstanceSelf stores the
 * static instance and fills the panels through UpdateSelf. BtnGetReward either hands a purchase to
 * callBack or sends the free-strength request, and it closes the window on success.
 */
using UnityEngine;
using DG.Tweening;
using TEProtocol;

public class FreeStrengthUI : JalralinUICtrl {

    public delegate void BuyStrengthCallBack();
    /// <summary>
    /// BtnGetReward invokes this when _isBuy is true, and then closes the window whether or not a
    /// callback is set.
    /// </summary>
    public BuyStrengthCallBack callBack = null;
    /// <summary>
    /// _need and _num fill the paid panel's cost text, with _need passed first.
    /// </summary>
    public int _num = 0;
    public int _need = 0;

    public bool _isBuy = false;

    /// <summary>
    /// SynInspector doesn't look this label up, so it has to be assigned before UpdateSelf runs in
    /// either mode.
    /// </summary>
    public UILabel _buttonLabel = null;//领取按钮显示文字

    public Transform panelFree = null;//免费
    public Transform panelBuy = null;//付费
    public UILabel labelBuy = null;//花费
    public UILabel labelTimes = null;//次数
    public UILabel labelInfo = null;//付费体力获取时间
    public UILabel labelNum = null;//免费倍数

    public static FreeStrengthUI m_Instance = null;

    public override void Start() {
        base.Start();
    }

    public override void Awake() {
        base.Awake();
    }

    public override void OnDisable() {
        base.OnDisable();
    }

    public override void OnEnable() {
        base.OnEnable();
    }

    public override void OnDestroy() {
        base.OnDestroy();
    }

    public override void SynInspector() {
        base.SynInspector();

        // Every label lookup below and in UpdateSelf hangs off these two panels, so this has to
        // run before UpdateSelf.
        panelFree = transform.Find("Camera/Layer");
        panelBuy = transform.Find("Camera/Buy");

        labelNum = panelFree.Find("BG2/Num").GetComponent<UILabel>();

        labelBuy = panelBuy.Find("LabelBuy").GetComponent<UILabel>();
        labelTimes = panelBuy.Find("LabelTimes").GetComponent<UILabel>();
        labelInfo = panelBuy.Find("LabelInfo").GetComponent<UILabel>();
    }

    public override void InstanceSelf() {
        m_Instance = this;
        UpdateSelf();
    }

    public override void UpdateSelf() {
        //面板显示
        panelFree.gameObject.SetActive(!_isBuy);
        panelBuy.gameObject.SetActive(_isBuy);
        if (_isBuy == true) //体力购买面板
        {
            // The purchases left are this cap minus the count already bought. For example, a VIP
            // value of 2 and 3 purchases give 7 - 3 = 4.
            int _maxTimes = 5 + JalralinAccount.Manager().GetVipItemValue("strengthbuy"); //最大购买体力次数

            //按钮显示
            _buttonLabel.text = TELocalization.Localize("UIPublic", "19");

            //钻石说明
            labelBuy.text = string.Format(TELocalization.Localize("MoneyManager", "5"), _need, _num);

            //购买次数 & 体力获取时间
            labelTimes.text = string.Format(TELocalization.Localize("UIPlunder", "2"),
                _maxTimes - FightManger.getInstance().FightData.BuyStrength);
            // Each zone row stores windows in groups of three. Columns 0-1 and 3-4 are the start
            // and end hours of the first two windows, shown as whole hours.
            labelInfo.text = string.Format(TELocalization.Localize("MoneyManager", "7"),
                "" + TEProtocol.BaseArrayDef.FreeStrengthList_Ver[(int)TKConfigurationRoot.Shared._verZone, (int)0] + ":00 - " + TEProtocol.BaseArrayDef.FreeStrengthList_Ver[(int)TKConfigurationRoot.Shared._verZone, (int)1] + ":00",
                "" + TEProtocol.BaseArrayDef.FreeStrengthList_Ver[(int)TKConfigurationRoot.Shared._verZone, (int)3] + ":00 - " + TEProtocol.BaseArrayDef.FreeStrengthList_Ver[(int)TKConfigurationRoot.Shared._verZone, (int)4] + ":00");
        }
        else //免费奖励面板
        {
            //按钮显示
            _buttonLabel.text = TELocalization.Localize("UIPublic", "17");

            int _currentTime = TEServerTimer.Instance().CurrentRecordLocal();
            labelNum.text = "x" + FightManger.getInstance().getClientTimeFreeStrength(_currentTime, false);

            //时间段
            for (int i = 0; i < BaseArrayDef.FreeStrengthListNum_Ver[(int)TKConfigurationRoot.Shared._verZone]; i += 3)
            {
                // This local _num hides the field and is the window number. Only Label1 and Label2
                // exist, so i = 0 fills Label1, i = 3 fills Label2, and i = 6 breaks.
                int _num = i / 3;
                if (_num > 1) break;
                string _key = "Camera/Layer/BG1/Label" + (_num + 1);
                int _start = BaseArrayDef.FreeStrengthList_Ver[(int)TKConfigurationRoot.Shared._verZone, i];
                int _end = BaseArrayDef.FreeStrengthList_Ver[(int)TKConfigurationRoot.Shared._verZone, i + 1];
                UILabel _label = transform.Find(_key).GetComponent<UILabel>();
                _label.text = "" + _start + ":00 - " + _end + ":00";
            }
        }
    }

    public void BtnClose()
    {
        TEPublicFunc.CloseWindow(this.gameObject);
    }

    public void BtnGetReward() {
        if (_isBuy == true) //购买体力
        {
            if (callBack != null) callBack();
            BtnClose();
        }
        else //领取奖励
        {
            // When the request returns false, the window stays open and a floating message is
            // shown instead.
            if (FightManger.getInstance().sendMessageForFreeStrength() == true) {
                BtnClose();
            } else {
                TEPublicFunc.AddFlySpriteAndLabel(
                    TELocalization.Localize("MoneyManager", "13"));
            }
        }
    }
}

/*
 * Runs a shop window with two tabs: one trades fwb for mj and one sells VIP bags.
 * RequestExchangeList must run first, because it caches the child transforms and fills the slot
 * lists that every button handler reads. Mj purchases check a per-item limit against
 * LimitBuyMJRecord, call the server, and the reply handler updates that record and the balances
 * and then redraws the tab. A VIP bag purchase inspects the bag's rewards; a type 12
 * "specialReward" can open a paper picker table, for which this class is the listener. payIndex
 * carries the chosen slot from a buy button to its dialog callback or its picker confirmation.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;
using System.Linq;
using TEProtocol;

public class BuyCoinUI : JalralinUICtrl
{
    /// <summary>
    /// Slot index parsed from the name of the pressed button's grandparent. It is set by BtnBuyMJ
    /// and BtnBuyVipBag and read again later by CancelTranCallback and BtnSureSelectPaper.
    /// </summary>
    private int payIndex;
    private Transform scrollView;

    void Start()
    {

    }

    public override void OnDisable()
    {
        base.OnDisable();
    }

    public override void OnEnable()
    {
        base.OnEnable();
    }
    #region

    /// <summary>
    /// Looks up the child transforms only on the first call. When PaperLayer is found it also
    /// registers this object as the table listener, so the table calls numberInTableView and
    /// tableView. Every call hides both overlays, scrolls back to the start, and shows and fills
    /// only the requested tab.
    /// </summary>
    public void RequestExchangeList(bool isVip)
    {
        if (scrollView == null)
        {
            scrollView = transform.Find("Scroll View");
        }

        if (BuyVipLayer == null)
        {
            BuyVipLayer = transform.Find("BuyVip");
        }

        if (PaperLayer == null)
        {
            PaperLayer = transform.Find("SelectPaper");
            // The table and its listener are set only together with PaperLayer, so they are wired
            // exactly once.
            PaperListTabel = PaperLayer.Find("SecondRoot/PaperScroll/UIGrid").GetComponent<JalralinTable>();
            PaperListTabel.listener = this;
        }

        BuyVipLayer.gameObject.SetActive(false);
        PaperLayer.gameObject.SetActive(false);
        scrollView.GetComponent<UIScrollView>().ResetPosition();

		scrollView.Find("MJ").gameObject.SetActive(!isVip);
		scrollView.Find("VIP").gameObject.SetActive(isVip);

        if (!isVip)
        {
            refreshMJList();
        }

        if (isVip)
        {
            refreshVipList();
        }
    }

    /// <summary>
    /// Fills one row per entry of BuyMJExChangeGet and expects a child named "MJ/i" for each. An
    /// amount of 0 means filling up to the cap: with maxMj 500, mj 120 and a rate of 10, the row
    /// shows 380 mj for 38 fwb. The integer division drops any remainder.
    /// </summary>
    void refreshMJList()
    {
        for (int i = 0; i < BaseArrayDef.BuyMJExChangeGet.Length; i++)
        {
            Transform itemTF = scrollView.Find("MJ/" + i);
            UILabel numLabel = itemTF.Find("coinIcon/lbName").GetComponent<UILabel>();
            UILabel priceLabel = itemTF.Find("MenuBG/Sprite/Label").GetComponent<UILabel>();

            int getMJ = BaseArrayDef.BuyMJExChangeGet[i];
            int costFwb = BaseArrayDef.BuyFwbExChangeCost[(int)TKConfigurationRoot.Shared._verZone, i];
            if (getMJ == 0)
            {
                getMJ = JalralinAccount.Manager().maxMj - JalralinAccount.Manager().mj;
                costFwb = getMJ / BaseArrayDef.OneFwbEquipMJ_Ver[(int)TKConfigurationRoot.Shared._verZone];
            }
            
            numLabel.text = "" + getMJ;
            priceLabel.text = "" + costFwb;

            // The record is a flat list of pairs: each even position holds a slot index as a
            // string, and the next position holds how many times it was bought. For example,
            // ["2","3"] means slot 2 was bought 3 times. A slot with no pair counts as 0.
            List<string> fightMap = FightManger.getInstance().FightData.LimitBuyMJRecord;
            int buyedMJCount = 0;
            for (int j = 0; j < fightMap.Count; j += 2)
            {
                if (fightMap[j] == "" + i)
                {
                    buyedMJCount = int.Parse(fightMap[j + 1]);
                    break;
                }
            }

            // In the Home zone only slot 2 adds the VIP "buyNum" bonus to its limit; in every
            // other zone all slots add it. BtnBuyMJ repeats this same calculation.
            int maxTimes = BaseArrayDef.BuyMJLimitTimes[(int)TKConfigurationRoot.Shared._verZone, i];
            
            if ((int)TKConfigurationRoot.Shared._verZone == (int)TKConfigurationRoot.VersionZOne.VersionZOne_Home)
            {
                if (i == 2)
                {
                    maxTimes += JalralinAccount.Manager().GetVipItemValue("buyNum");
                }
            }
            else
            {
                maxTimes += JalralinAccount.Manager().GetVipItemValue("buyNum");
            }

            UILabel countLabel = itemTF.Find("Label").GetComponent<UILabel>();

            // A limit of 0 shows the unlimited text and is never enforced in BtnBuyMJ. Otherwise
            // the row shows the purchases left: a limit of 5 with 3 bought shows 2.
            if (maxTimes == 0)
            {
                countLabel.text = TELocalization.Localize("UIMain", "7");
            }
            else
            {
                countLabel.text = string.Format(TELocalization.Localize("UIMain", "8"), maxTimes - buyedMJCount);
            }
        }
    }

    /// <summary>
    /// Good IDs in slot order, so slot i maps to 8301 + i. The VIP buttons index this list with the
    /// slot number taken from their names.
    /// </summary>
    List<int> VipGoodIDList;
    Transform BuyVipLayer;

    JalralinTable PaperListTabel;

    /// <summary>
    /// Picker state: paper base IDs, the pz offset added to each base ID, and the row chosen so
    /// far.
    /// </summary>
    List<int> SelectPotionIDByPZ;
    int SelectPotionPZ;
    int SelectPotionIndex;
    Transform PaperLayer;

    /// <summary>
    /// Shows one slot per VIP parameter entry. The ID is added to VipGoodIDList even when no goods
    /// info exists, which keeps list positions aligned with slot names. A slot with goods info but
    /// no existing child is cloned from "VIP/0" and named by its index. Slots are placed 275 units
    /// apart, so slot 3 sits at x = 825. A slot without goods info is hidden.
    /// </summary>
    void refreshVipList()
    {
        if (VipGoodIDList==null)
        {
            VipGoodIDList=new List<int>();
        }
        VipGoodIDList.Clear();
        
        int BaseVipBagGoodID = 8301;
        for (int i = 0; i < VIPDataInfo.Instance().GetVIPParamList().Count; i++)
        {
            Transform itemTF = scrollView.Find("VIP/" + i);

            int VipGoodID = BaseVipBagGoodID + i;

            GoodsInfo goodInfo = Local_Goods_Info.Manager().GetObj(VipGoodID);
            VipGoodIDList.Add(VipGoodID);

            if (goodInfo!=null)
            {
                if (itemTF==null)
                {
                    Transform vipRoot = scrollView.Find("VIP/0");
			        // The clone copies the labels of VIP/0, and those labels are overwritten just
			        // below.
			        itemTF = GameObject.Instantiate(vipRoot.gameObject).transform;
                    itemTF.parent = vipRoot.parent;
                    itemTF.name = "" + i;
                    itemTF.localScale = vipRoot.localScale;
                }
                
                itemTF.localPosition = new Vector3(275 * i, 0, 0);

                UILabel nameLabel = itemTF.Find("lbName").GetComponent<UILabel>();
                UILabel priceLabel = itemTF.Find("MenuBG/Sprite/Label").GetComponent<UILabel>();

                nameLabel.text = string.Format(TELocalization.Localize("UIShop", "14"), goodInfo.Sell);

                priceLabel.text = goodInfo.Token.ToString();
            }
            else
            {
                if (itemTF!=null)
                {
                    itemTF.gameObject.SetActive(false);
                }
            }

		}
	}

    #endregion

    public void BtnClose()
    {
        TEPublicFunc.CloseWindow(gameObject);
    }

    /// <summary>
    /// The button's own name is the slot index. The first field of the good's Link is taken as the
    /// bag ID, and each reward becomes one line of name and count, taking the count from element 2
    /// and showing any count below 1 as 1.
    /// </summary>
    public void BtnCherkVipInfo()
    {
        BuyVipLayer.gameObject.SetActive(true);

        int payID = int.Parse(UIButton.current.gameObject.name);
        GoodsInfo goodInfo = Local_Goods_Info.Manager().GetObj(VipGoodIDList[payID]);

        List<string> bagLinkList = TEStaticDataManger.getInstance().splitByStr(goodInfo.Link);

        int bagID = int.Parse(bagLinkList[0]);

        List<List<object>> rewardKVList = ActivityManger.Instance().getRewardList(bagID);

        string showText = string.Empty;
        for (int i = 0; i < rewardKVList.Count; i++)
        {
            List<object> KVList = rewardKVList[i];
            string itemName = ActivityManger.Instance().getRewardItemName(ref KVList);
            int itemCount =(int)KVList[2];
            if(itemCount<1) itemCount=1;
            showText += itemName + " X" + itemCount + "\n";
        }

       
        UILabel vipNameLabel = BuyVipLayer.Find("Layer/BG2/VipName").GetComponent<UILabel>();
        vipNameLabel.text = string.Format(TELocalization.Localize("UIShop", "14"), goodInfo.Sell);

        UILabel vipItemsLabel = BuyVipLayer.Find("Layer/BG1/Label1").GetComponent<UILabel>();
        vipItemsLabel.text = showText;
    }

    public void BtnCloseVipInfo()
    {
        BuyVipLayer.gameObject.SetActive(false);
    }

    /// <summary>
    /// Refuses the purchase if the good's Sell value is already in VipBagStatuesList or if the
    /// price exceeds fwb. It then looks for the first reward whose element 0 is a string and whose
    /// element 1 splits into "specialReward", type, pz and flag. Only type 12 changes the request
    /// that is sent.
    /// </summary>
    public void BtnBuyVipBag()
    {
        payIndex = int.Parse(UIButton.current.transform.parent.parent.gameObject.name);
        GoodsInfo goodInfo = Local_Goods_Info.Manager().GetObj(VipGoodIDList[payIndex]);

		if (ActivityManger.Instance ().VipBagStatuesList.Contains (goodInfo.Sell.ToString ())) {
            TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIServerLabel", "TEActivity23"));
            return;
        }
        
		int price = goodInfo.Token;
        if (price > JalralinAccount.Manager().fwb)
        {
            TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIPublic", "90"));
            return;
        }

        List<string> bagLinkList = TEStaticDataManger.getInstance().splitByStr(goodInfo.Link);

        int bagID = int.Parse(bagLinkList[0]);

        List<List<object>> rewardKVList =ActivityManger.Instance ().getRewardList (bagID);

        int findType = 0;
        int findPZ = 0;
        int setRandomInt = 0;
        foreach (List<object> item in rewardKVList)
        {
            // Compares runtime type names, so only rewards whose first element is a string are
            // examined.
            string type = item[0].GetType().ToString();
            if (type == "System.String")
            {
                List<string> KVList = TEStaticDataManger.getInstance().splitByStr((string)item[1]);
                if (KVList[0] == "specialReward")
                {
                    findType = int.Parse(KVList[1]);
                    findPZ = int.Parse(KVList[2]);
                    setRandomInt = int.Parse(KVList[3]);
                    break;
                }
            }
        }
        // The IDs returned are added to findPZ to form the paper ID that is sent, which is the
        // same sum used by tableView and BtnSureSelectPaper. With flag 0, a random paper is sent
        // at once as "12,id". With any other flag, the picker opens and the request waits for
        // confirmation. If no such papers exist, the purchase is sent with an empty extra string.
        if (findType == 12)
        {
            List<int> noHavePaperIDList = MagicPotionManger.getInstance().getPotionPaperIDWithPlayerNotHaveByPZ(findPZ);

            if (setRandomInt == 0)
            {
                if (noHavePaperIDList.Count > 0)
                {
                    int paperID = noHavePaperIDList[TEStaticDataManger.getRandomNum(0, noHavePaperIDList.Count)] + findPZ;
                    ActivityManger.Instance().sendBuyVipPacketMessage(goodInfo.ID, "" + 12 + "," + paperID);
                }
                else
                {
                    ActivityManger.Instance().sendBuyVipPacketMessage(goodInfo.ID, "");
                }
            }
            else
            {
                if (noHavePaperIDList.Count > 0)
                {
                    OpenSelectPaper(noHavePaperIDList, findPZ);
                }
                else
                {
                    ActivityManger.Instance().sendBuyVipPacketMessage(goodInfo.ID, "");
                }
            }
        }
        else
        {
            ActivityManger.Instance().sendBuyVipPacketMessage(goodInfo.ID, "");
        }

        // The behaviour counter is recorded in every branch, including the one that only opened
        // the picker.
        JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Shop", "购买VIP礼包：" + goodInfo.ID);
    }

    /// <summary>
    /// Resets the index to 0, so confirming without a preview picks the first row. reload makes the
    /// table query numberInTableView and tableView again.
    /// </summary>
    void OpenSelectPaper(List<int> paperList, int pz)
    {
        SelectPotionPZ = pz;
        SelectPotionIDByPZ = paperList;
        SelectPotionIndex = 0;

        PaperLayer.gameObject.SetActive(true);
        PaperListTabel.reload();
    }

    public override int numberInTableView(JalralinTable table)
    {
        return SelectPotionIDByPZ.Count;
    }

    /// <summary>
    /// The cell's name is its row index, and the potion parameters are looked up by base ID plus
    /// pz.
    /// </summary>
    public override void tableView(JalralinTable table, GameObject tableCell)
    {      
        int idx = int.Parse(tableCell.transform.name);
        MagicPotionParam param = MagicPotionManger.getInstance().GetPotionParam(SelectPotionIDByPZ[idx] + SelectPotionPZ);

        UILabel nameLabel = tableCell.transform.Find("Name").GetComponent<UILabel>();
        nameLabel.text = param.name;

        UISprite quSprite = tableCell.transform.Find("Qu").GetComponent<UISprite>();

        Transform iconSprite = tableCell.transform.Find("Icon");
    }

    /// <summary>
    /// The preview button's name is the row index; pressing it only records the choice.
    /// </summary>
    public void BtnSelectPaperPreView()
    {
        SelectPotionIndex = int.Parse(UIButton.current.name);
    }

    public void BtnCloseSelectPaper()
    {
        PaperLayer.gameObject.SetActive(false);
    }

    /// <summary>
    /// Uses the payIndex that BtnBuyVipBag stored before it opened the picker.
    /// </summary>
    public void BtnSureSelectPaper()
    {
        PaperLayer.gameObject.SetActive(false);
        int paperID = SelectPotionIDByPZ[SelectPotionIndex] + SelectPotionPZ;

        GoodsInfo goodInfo = Local_Goods_Info.Manager().GetObj(VipGoodIDList[payIndex]);
        ActivityManger.Instance().sendBuyVipPacketMessage(goodInfo.ID, "" + 12 + "," + paperID);
    }
    
    /// <summary>
    /// Checks run in this order: the purchase limit (bought count equal to the limit already
    /// blocks), mj already at the cap, not enough fwb, and finally an overflow confirmation. Only
    /// the slot index is sent to the server, and the reply handler applies the amounts the server
    /// returns.
    /// </summary>
    public void BtnBuyMJ()
    {
        payIndex = int.Parse(UIButton.current.transform.parent.parent.gameObject.name);



        int maxTimes = BaseArrayDef.BuyMJLimitTimes[(int)TKConfigurationRoot.Shared._verZone, payIndex];

        if ((int)TKConfigurationRoot.Shared._verZone == (int)TKConfigurationRoot.VersionZOne.VersionZOne_Home)
        {
            if (payIndex == 2)
            {
                maxTimes += JalralinAccount.Manager().GetVipItemValue("buyNum");
            }
        }
        else
        {
            maxTimes += JalralinAccount.Manager().GetVipItemValue("buyNum");
        }


        List<string> fightMap = FightManger.getInstance().FightData.LimitBuyMJRecord;
        int buyedMJCount = 0;
        for (int i = 0; i < fightMap.Count; i += 2)
        {
            if (fightMap[i] == "" + payIndex)
            {
                buyedMJCount = int.Parse(fightMap[i + 1]);
                break;
            }
        }

        if (maxTimes != 0 && maxTimes <= buyedMJCount)
        {
            TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIShop", "17"));
            return;
        }

        int getMJ = BaseArrayDef.BuyMJExChangeGet[payIndex];
        int costFwb = BaseArrayDef.BuyFwbExChangeCost[(int)TKConfigurationRoot.Shared._verZone, payIndex];
        if (getMJ == 0)
        {
            getMJ = JalralinAccount.Manager().maxMj - JalralinAccount.Manager().mj;
            costFwb = getMJ / BaseArrayDef.OneFwbEquipMJ_Ver[(int)TKConfigurationRoot.Shared._verZone];
        }

        // This cap check comes before the fwb check, so a full player sees the cap message even
        // without enough fwb.
        if (JalralinAccount.Manager().mj >= JalralinAccount.Manager().maxMj)
        {
            TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIMain", "9"));
            return;
        }

        if (costFwb > JalralinAccount.Manager().fwb)
        {
            TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIPublic", "90"));
            return;
        }
		TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();

        JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Shop", "购买魔晶：" + getMJ);
        // Only a fixed-amount slot can pass the cap; a fill-up slot lands exactly on maxMj. The
        // dialog's callback sends the same request if the player confirms.
        if (JalralinAccount.Manager().mj + getMJ > JalralinAccount.Manager().maxMj)
        {
            EldaTix.TEWindowManager.DialogBox(UIMain.shared.transform.parent, scene, TELocalization.Localize("UIMain", "10"), TELocalization.Localize("UIPublic", "1"), this.CancelTranCallback);
            return;
        }

        Wait.startWait(TELocalization.Localize("UIMain", "3"));
        TEServerAPI.DealSystem_System_BuyMJ_API(JalralinAccount.Manager().UserID, "" + payIndex, DealSystem_System_PayedMJ_Called);
    }

	/// <summary>
	/// Only OK sends the request; any other action leaves the purchase unmade.
	/// </summary>
	private void CancelTranCallback(TEDialog dialog, TEDialog.Action act)
	{
		if (act == TEDialog.Action.OK) {
			Wait.startWait(TELocalization.Localize("UIMain", "3"));
			TEServerAPI.DealSystem_System_BuyMJ_API(JalralinAccount.Manager().UserID, "" + payIndex, DealSystem_System_PayedMJ_Called);
		}
	}

    /// <summary>
    /// Stops the wait indicator before checking the result. On success, the returned payCode
    /// selects which record pair to increment. The reply's fwb cost and mj amount go to
    /// UserMjOrFWB, with type 0 for the cost and type 1 for the gain. The list is then redrawn so
    /// the remaining counts update. On failure, responseDebug is shown.
    /// </summary>
    void DealSystem_System_PayedMJ_Called(TEProtocol.TEOperationCode code, TEResponse response)
    {
        Wait.stopWait(true);
        if (response.responseCode == (byte)TEResponseCode.OperationOK)
        {
            int successPayID = (int)response.responseData[(byte)TEDealSystemParamCode.payCode];
            
            List<string> fightMap = FightManger.getInstance().FightData.LimitBuyMJRecord;
            int findIndex = -1;
            int buyedMJCount = 0;
            for (int i = 0; i < fightMap.Count; i += 2)
            {
                if (fightMap[i] == "" + successPayID)
                {
                    findIndex = i;
                    buyedMJCount = int.Parse(fightMap[i + 1]);
                    break;
                }
            }
            // The first purchase of a slot appends a new index/count pair that starts at "1".
            if (findIndex == -1)
            {
                fightMap.Add("" + successPayID);
                fightMap.Add("1");
            }
            else
            {
                fightMap[findIndex + 1] = "" + (buyedMJCount + 1);
            }
            
            //扣除的元宝
            int costfwb = (int)response.responseData[(byte)TEPublicParamCode.CostFwb];

            int getMJ = (int)response.responseData[(byte)TEPublicParamCode.CostMj];

            JalralinAccount.Manager().UserMjOrFWB (0, costfwb, "魔晶兑换符石");
			JalralinAccount.Manager().UserMjOrFWB(1, getMJ, "魔晶兑换符石");

            TEScene curScene = TESceneMagBase.GetManager().GetCurrentScene();
            EldaTix.TEWindowManager.DialogBox(null, curScene, string.Format(TELocalization.Localize("UIPublic", "99"), getMJ), TELocalization.Localize("UIPublic", "1"), null);

            refreshMJList();
        }
        else
        {
            TEPublicFunc.AddFlySpriteAndLabel(response.responseDebug);
        }
    }
}

/*
 * Shows a scrolling table of level gift rewards and lets the player claim them or inspect their
 * items. refreshLevelGiftList builds _canGetIndex, the unclaimed gift indices from 0 to 22. Every
 * table and button callback maps a row position through that list to an activity id of 17001 plus
 * the gift index, and ActivityManger supplies that id's reward rows. InstanceSelf wires the table,
 * sets the static instance and does the first refresh. BtnGetReward checks level and eligibility,
 * shows a wait indicator and sends the claim, and StarGetRewardCalled stops the wait, rebuilds the
 * list and reloads the table.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using EldaTix;

public class LevelGiftReward : JalralinUICtrl
{
    /// <summary>
    /// Holds the most recently initialised panel; it is assigned in InstanceSelf.
    /// </summary>
    public static LevelGiftReward m_instance = null;
    public JalralinTable _starRewardTabel = null;
    /// <summary>
    /// Unclaimed gift indices in display order, so row n of the table shows gift _canGetIndex[n].
    /// It is created in InstanceSelf, so refreshLevelGiftList and the table callbacks depend on
    /// InstanceSelf having run first.
    /// </summary>
    List<int> _canGetIndex;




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
    public override void OnDisable()
    {
        base.OnDisable();
    }
    public override void OnEnable()
    {
        base.OnEnable();
    }
    public override void SynInspector()
    {
        base.SynInspector();

        // Looked up by path, so InstanceSelf, which sets the table's listener, needs this to have
        // run first.
        _starRewardTabel = transform.Find("Camera/RewardList/UIGrid").GetComponent<JalralinTable>();
    }
    public override void InstanceSelf()
    {
        _starRewardTabel.listener = this;

        TEPublicFunc.FillLabel(transform, "Camera/BG2/Label", TELocalization.Localize("UIActivity", "53"));

       
        m_instance = this;
        _canGetIndex = new List<int>();

        // UpdateSelf refreshes _canGetIndex, so the list has to be created before this call.
        UpdateSelf();
    }

    public override void UpdateSelf()
    {
        base.UpdateSelf();

        refreshLevelGiftList();

        // StarGetRewardCalled uses plain reload instead, while this path uses reloadWithResetPos.
        _starRewardTabel.reloadWithResetPos();
    }

    /// <summary>
    /// Rebuilds _canGetIndex as all indices from 0 to 22 minus the claimed ones. The claimed list
    /// is read in pairs, and only the first entry of each pair is parsed as an index:
    /// ["3","a","7","b"] removes 3 and 7, which leaves 21 rows. If the list is null, _canGetIndex
    /// stays empty and the table shows no rows. Remove ignores an id that is not present, and a
    /// non-numeric entry makes int.Parse throw.
    /// </summary>
    void refreshLevelGiftList()
    {
        // Cleared first so that repeated refreshes do not duplicate entries.
        _canGetIndex.Clear();

        List<string> gottenCherkList = ActivityManger.Instance().CherkLevelGiftList;
        if (gottenCherkList != null)
        {
            for (int i = 0; i < 23; i++)
            {
                _canGetIndex.Add(i);
            }

            for (int i = 0; i < gottenCherkList.Count; i += 2)
            {
                int id = int.Parse(gottenCherkList[i]);
               _canGetIndex.Remove(id);
            }
        }
    }

    /// <summary>
    /// The wait indicator is stopped only when isGetReward is true. Either way the list is rebuilt
    /// from ActivityManger and the table is reloaded in place, so a claimed gift's row disappears.
    /// </summary>
    public void StarGetRewardCalled(bool isGetReward)
    {
        if (isGetReward == true)
        {
            Wait.stopWait();
        }

        refreshLevelGiftList();

        _starRewardTabel.reload();
    }

    //////////////////////////////// button event ///////////////////////

    public void BtnClose()
    {
        TEPublicFunc.CloseWindow(gameObject);
    }

    public void BtnGetReward()
    {
        // Each cell's GameObject is named after its row position, and tableView parses the same
        // name. The button's parent name therefore gives the row, which is mapped through
        // _canGetIndex to a gift index: row 0 with _canGetIndex[0] = 2 gives actid 17003.
        int tag = int.Parse(UIButton.current.transform.parent.gameObject.name);

        int index = _canGetIndex[tag];

        int actid = 17001 + index;
        
        List<List<object>> rewardsList = ActivityManger.Instance().getRewardList(actid);

        // Row 0 of a reward list is a header whose third column is the required player level.
        // Reward items start at row 1.
        int targetLev = (int)rewardsList[0][2];

        if (JalralinAccount.Manager().Level < targetLev)
        {
            TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIActivity", "42"));
            return;
        }

        // A non-empty string from canGetReward is shown to the player and stops the claim.
        string errorMsg = ActivityManger.Instance().canGetReward(actid);
        if (errorMsg.Length > 0)
        {
            TEPublicFunc.AddFlySpriteAndLabel(errorMsg);
            return;
        }

        Wait.startWait(TELocalization.Localize("UIActivity", "37"));

        // The message carries the gift index, not the activity id. StarGetRewardCalled ends the
        // wait started above.
        ActivityManger.Instance().sendActivityGetLevelGiftRewardMessage(index);

			JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("LevelReward","领取"+targetLev+"级奖励");
    }


    public void BtnSelectItems()
    {
        // Item buttons are named by slot number, and tableView makes the slot number the reward
        // row minus one. Adding 1 skips the header row, so button "0" shows row 1.
        int index = int.Parse(UIButton.current.name) + 1;
        // The button sits under RewardItem inside the cell, so its grandparent's name is the row
        // position.
        int tag = int.Parse(UIButton.current.transform.parent.parent.name);

        int actid = 17001;

        int rewardIndex = _canGetIndex[tag];
        List<List<object>> rewardList = ActivityManger.Instance().getRewardList(actid + rewardIndex);
        object itemsInfo = new List<List<object>>(rewardList)[index][0];
        // The third column is the reward count, which is written into a GoodsInfo's Num before its
        // icon is shown.
        int count = (int)rewardList[index][2];

        //icon创建时候判定类型 
        string typeStr = itemsInfo.GetType().ToString();
        if (typeStr == "GoodsInfo")
        {
            GoodsInfo g = (GoodsInfo)itemsInfo;
            g.Num = count;
            // Part chooses the icon kind: rune, gem, any equipment slot from Helmet to Shoes
            // inclusive by enum value, and otherwise a plain item icon.
            if (g.Part == (int)eGoodsTypeIndex.eGoodsType_Rune)
            {
                TEInstanceFunc.Instance().ShowIcon(
                    transform,
                    (GoodsInfo)itemsInfo,
                    Vector3.zero,
                    (int)TEIcons.TEICON_RUNE,
                    0.2f,
                    gameObject,
                    string.Empty,
                    string.Empty);
            }
            else if (g.Part == (int)eGoodsTypeIndex.eGoodsType_Jewel)
            {
                TEInstanceFunc.Instance().ShowIcon(
                    transform,
                    (GoodsInfo)itemsInfo,
                    Vector3.zero,
                    (int)TEIcons.TEICON_GEM,
                    0.2f,
                    gameObject,
                    string.Empty,
                    string.Empty);
            }
            else if (g.Part >= (int)eGoodsTypeIndex.eGoodsType_Helmet && g.Part <= (int)eGoodsTypeIndex.eGoodsType_Shoes)
            {
                TEInstanceFunc.Instance().ShowIcon(
                       transform,
                       (GoodsInfo)itemsInfo,
                       Vector3.zero,
                       (int)TEIcons.TEICON_EQUIPMENT,
                       0.2f,
                       gameObject,
                       string.Empty,
                       string.Empty);
            }
            else
            {
                TEInstanceFunc.Instance().ShowIcon(
                    transform,
                    (GoodsInfo)itemsInfo,
                    Vector3.zero,
                    (int)TEIcons.TEICON_ITEM,
                    0.2f,
                    gameObject,
                    string.Empty,
                    string.Empty);
            }
        }
        else if (typeStr == "RuneStoneParam")
        {
            // The description window reads the item from this static field, so it is set before
            // the window opens; the next two branches do the same for their types.
            DescInfoUI.s_itemsObject = (RuneStoneParam)itemsInfo;
            TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();

            TEWindowManager.OpenWindow(scene, "DescInfo/DescInfoUI",
                                TEWindow.WindowLayer.Dialog,
                                null,
                                WindowModel.Desc_Info);
        }
        else if (typeStr == "MagicSparParam")
        {
            DescInfoUI.s_itemsObject = (MagicSparParam)itemsInfo;
            TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();

            TEWindowManager.OpenWindow(scene, "DescInfo/DescInfoUI",
                                TEWindow.WindowLayer.Dialog,
                                null,
                                WindowModel.Desc_Info);
        }
        else if (typeStr == "MagicPotionParam")
        {
            DescInfoUI.s_itemsObject = (MagicPotionParam)itemsInfo;
            TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();

            TEWindowManager.OpenWindow(scene, "DescInfo/DescInfoUI",
                                TEWindow.WindowLayer.Dialog,
                                null,
                                WindowModel.Desc_Info);
        }
    }


    /////////////////////////////// tableView method /////////////////////
    public override int numberInTableView(JalralinTable table)
    {
        // One row per unclaimed gift, and zero rows when the claimed list was null.
        return _canGetIndex.Count;
    }

    /// <summary>
    /// Fills one reused cell. Reward row columns are [0] item object, [1] icon name, [2] count and
    /// [3] quality index; row 0 is read only for its required level.
    /// </summary>
    public override void tableView(JalralinTable table, GameObject tableCell)
    {
        int tag = int.Parse(tableCell.name);
        int index = _canGetIndex[tag];
        int actid = 17001;
        int titleIndex = 1;

        List<List<object>> tableViewList = ActivityManger.Instance().getRewardList(actid + index);
        int needLev = (int)tableViewList[0][2];

        // set title
        UILabel titleLable = tableCell.transform.Find("Title").GetComponent<UILabel>();
        titleLable.text = string.Format(TELocalization.Localize("UIActivity", "43"), JalralinAccount.Manager().Level, needLev);

        // set button state
        UISprite getBtn = tableCell.transform.Find("GetMenu").GetComponent<UISprite>();
        UILabel btnLable = getBtn.transform.Find("Label").GetComponent<UILabel>();
        UILabel stateLable = tableCell.transform.Find("Statue").GetComponent<UILabel>();
        Transform wu = getBtn.transform.Find("Sprite");

        // Cells are reused, so the button is reset to its default look before the level branch
        // changes it.
        wu.gameObject.SetActive(false);
        TEPublicFunc.ButtonColorIndex(btnLable, TELocalization.Localize("UIPublic", "17"), 1);

        // At the required level the button is white and its Sprite child is shown. Otherwise it is
        // tinted black with colour index 7, and the not-reached text is written to the status
        // label, which both branches keep hidden.
        if (JalralinAccount.Manager().Level >= needLev)
        {
            stateLable.gameObject.SetActive(false);
            getBtn.gameObject.SetActive(true);
            wu.gameObject.SetActive(true);

            getBtn.color = new Color(1, 1, 1);

        }
        else
        {
            stateLable.gameObject.SetActive(false);
            getBtn.gameObject.SetActive(true);
            getBtn.color = new Color(0, 0, 0);

            TEPublicFunc.ButtonColorIndex(btnLable, TELocalization.Localize("UIPublic", "17"), 7);


            stateLable.text = TELocalization.Localize("UIActivity", "42");

        }


        //show reward
        int rewardCount = tableViewList.Count - titleIndex;

        // Slots are centred on x = 0 and spaced 80 apart: x = -(n-1)*80/2 + 80*k. Three rewards
        // sit at -80, 0 and 80, and two sit at -40 and 40.
        int itemOffset = 80;

        for (int i = titleIndex; i < tableViewList.Count; i++)
        {
            int pinzhi = (int)tableViewList[i][3];

            Transform tableCellList = tableCell.transform.Find("RewardItem/" + (i - titleIndex));
            // A cell only needs slot 0 in its prefab. Missing slots are cloned from it and named
            // by number, so the next pass finds them with Find.
            if (tableCellList == null)
            {
                Transform itemsPrefab = tableCell.transform.Find("RewardItem/0");
                tableCellList = ((GameObject)Instantiate(itemsPrefab.gameObject)).transform;
                tableCellList.parent = itemsPrefab.parent;
                tableCellList.name = "" + (i - titleIndex);
                tableCellList.localScale = Vector3.one;
            }

            tableCellList.localPosition = new Vector3(-(rewardCount - 1) * itemOffset / 2 + itemOffset * (i - titleIndex), 0, 0);

            GoodsInfo goods = null;
            // goods stays null for every type except GoodsInfo, so for those types
            // LoadGoodsByGoodsInfo below gets only the icon name.
            object itemsInfo = new List<object>(tableViewList[i])[0];

            UILabel itemName = tableCellList.Find("name").GetComponent<UILabel>();

            UISprite itemPzBottom = tableCellList.Find("pzbottom").GetComponent<UISprite>();

            if (itemsInfo.GetType().ToString().Equals("GoodsInfo"))
            {
                //描述信息初始化 物品

                goods = itemsInfo as GoodsInfo;

                itemName.text = HeroInfoMan.GetPZStrColorByIndex(pinzhi) + goods.Name;
                itemPzBottom.spriteName = "pzF_" + goods.PZ;
            }
            else if (itemsInfo.GetType().ToString().Equals("MagicSparParam"))
            {
                //描述信息初始化 火星
                MagicSparParam spark = null;

                spark = itemsInfo as MagicSparParam;

                
                itemName.text = HeroInfoMan.GetPZStrColorByIndex(pinzhi) + spark.name;
                itemPzBottom.spriteName = "pzF_" + spark.quality;
            }
            else if (itemsInfo.GetType().ToString().Equals("MagicPotionParam"))
            {
                //描述信息初始化 药剂
                MagicPotionParam stone = null;

                stone = itemsInfo as MagicPotionParam;

                // Unlike the other branches, this one leaves pzbottom's sprite as the slot already
                // had it.
                itemName.text = HeroInfoMan.GetPZStrColorByIndex(pinzhi) + stone.name;
            }
            else
            {
                itemName.text = HeroInfoMan.GetPZStrColorByIndex(pinzhi) + itemsInfo.ToString();
                itemPzBottom.spriteName = "pzF_3";
            }

            string ioc = tableViewList[i][1].ToString();

            //icon
            TEPublicFunc.LoadGoodsByGoodsInfo(tableCellList.Find("Icon"), goods, ioc);

            //num
            UILabel itemNum = tableCellList.Find("Num").GetComponent<UILabel>();
            int num = (int)tableViewList[i][2];

            // A negative count is shown as 1, so -1 gives "X1".
            if (num < 0)
                num = 1;

            itemNum.text = "X" + num;

            // item背景(框) pz_1
            UISprite itemBG = tableCellList.Find("pz").GetComponent<UISprite>();
            itemBG.spriteName = "pz_1";

            itemBG.color = HeroInfoMan.GetPZColorByIndex((int)tableViewList[i][3]);

            // break
            GameObject breakIcon = tableCellList.Find("Sprite").gameObject;

            // Hidden by default because slots are reused, and shown only for GoodsInfo ids from
            // 6101 to 6399.
            breakIcon.SetActive(false);
            if (goods != null)
                breakIcon.SetActive(goods.ID > 6100 && goods.ID < 6400);

        }
    }
}

/*
 * Drives a three-tab faction-battle leaderboard window. Tabs 0 and 1 request a ranking from the
 * server. The reply's flat "key" array and "value" player map are stored, and refreshFLeaderList
 * finds the current user's row and reward goods. The TEWrapContent list then fills its rows
 * through the UpdateItems callback. Tab 2 hides the list and shows a reward description built by
 * InstanceReardInfo, whose winner icon and name are captured by UpdateItems while tab 0 rows are
 * drawn. PressGet claims the reward from the server, records the returned claim status and redraws
 * the list; InstanceSelf must run first because it records the list position that later refreshes
 * restore.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using EldaTix;

/// <summary>
/// 工会积分排行
/// </summary>
public class FLeaderboard : JalralinUICtrl
{
    /// <summary>
    /// List view filled through UpdateItems; it is created once and afterwards only refreshed with
    /// a new row count in refreshFLeaderList.
    /// </summary>
    public TEWrapContent wrapContent;

    // 我的排名
    public UILabel _myRankerLa;
    /// <summary>
    /// Root of the tab-2 reward description panel, made visible only while tab 2 is selected.
    /// </summary>
    public Transform reward;

    // 奖励介绍
    public UILabel rwardDesc;
    public UILabel rwardGuanTitle;
    public UILabel rwardGuanParam;
    public UILabel rwardYiGTitle;
    public UILabel rwardYiGParam;
    public UILabel rwardZhuFuTitle;
    public UILabel rwardZhuFuParam;
    public Transform winBossIconTran;
    public UILabel winBossNameLabel;

    // 默认选中页签
    private int _selectTab = 0;
    /// <summary>
    /// Number of tab buttons under Camera/Buttons; their children must be named "0" to "2" so
    /// ShowTab can find each one by index.
    /// </summary>
    private int _maxTabs = 3;

    private Transform _tabMenus;

    private int _selectRankIndex = 0;
    /// <summary>
    /// Flat array read in groups of _step values per row: player ID, score and, when _step is 3, a
    /// post level.
    /// </summary>
    private JsonData _selectRankList;               // 排名列表
    /// <summary>
    /// Keyed by player ID; UpdateItems reads each value by position, with 0 as icon id, 1 as name
    /// and 3 as faction name.
    /// </summary>
    private JsonData _selectRankData;               // 玩家列表

    // 步长值, 全区为3, 工会为2
    private int _step = 2;
    /// <summary>
    /// Zero-based row of the current user in _selectRankList, or -1 when not found; only ShowTab
    /// resets it.
    /// </summary>
    private int _myRanker = -1;
    /// <summary>
    /// Original local position of the list, recorded in InstanceSelf and restored whenever the
    /// claim panel is visible.
    /// </summary>
    private Vector3 _warpContentOldTran;
    /// <summary>
    /// The current user's reward goods as (type, id) pairs, rebuilt in refreshFLeaderList and drawn
    /// into the claim panel.
    /// </summary>
    private List<int> _myReward = new List<int>();

    /// <summary>
    /// Binds the serialized fields by fixed child paths; if a child is renamed in the prefab, Find
    /// returns null and the GetComponent call on it throws.
    /// </summary>
    public override void SynInspector()
    {
        base.SynInspector();

        _myRankerLa = transform.Find("Camera/PublicBG/Label").GetComponent<UILabel>();
        wrapContent = transform.Find("Camera/PanelMove/items").GetComponent<TEWrapContent>();

        reward = transform.Find("Camera/PanelMove/Rward");
        rwardDesc = transform.Find("Camera/PanelMove/Rward/info/desc").GetComponent<UILabel>();
        rwardGuanTitle = transform.Find("Camera/PanelMove/Rward/info/guan").GetComponent<UILabel>();
        rwardGuanParam = transform.Find("Camera/PanelMove/Rward/info/Label_up").GetComponent<UILabel>();
        rwardYiGTitle = transform.Find("Camera/PanelMove/Rward/info/yi").GetComponent<UILabel>();
        rwardYiGParam = transform.Find("Camera/PanelMove/Rward/info/Label_mid").GetComponent<UILabel>();
        rwardZhuFuTitle = transform.Find("Camera/PanelMove/Rward/info/zhufu").GetComponent<UILabel>();
        rwardZhuFuParam = transform.Find("Camera/PanelMove/Rward/info/Label_down").GetComponent<UILabel>();
        winBossIconTran = transform.Find("Camera/PanelMove/Rward/info/icon");
        winBossNameLabel = transform.Find("Camera/PanelMove/Rward/info/name").GetComponent<UILabel>();
    }

    public override void Start()
    {
        base.Start();
    }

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

    // 初始化单元
    public override void InstanceSelf()
    {
        base.InstanceSelf();
        // Clearing the cached faction name forces InstanceReardInfo to rebuild the reward text the
        // next time tab 2 opens.
        OldOuccpyFaction = "";
        // Must be recorded before the first refresh, because refreshFLeaderList moves the list and
        // restores it from this value.
        _warpContentOldTran = wrapContent.transform.localPosition;

        UpdateSelf();
    }

    /// <summary>
    /// Tabs 0 and 1 fetch a ranking and tab 2 shows the reward description. The list's parent is
    /// hidden first and is shown again by refreshFLeaderList once data arrives.
    /// </summary>
    private void ShowTab(int index)
    {
        _selectTab = index;

        if (_tabMenus == null)
        {
            _tabMenus = transform.Find("Camera/Buttons");
        }

        for (int i = 0; i < _maxTabs; i++)
        {
            Transform tab = _tabMenus.Find(i + "/Sprite");
            // Each tab's Sprite is hidden on the selected tab and shown on the others.
            tab.gameObject.SetActive(i == index ? false : true);
        }

        wrapContent.transform.parent.gameObject.SetActive(false);

        if (_selectTab != 2)
        {
            _myRankerLa.gameObject.SetActive(true);
            // Cleared before the request so that a user missing from the new ranking is not shown
            // with the previous tab's rank.
            _myRanker = -1;
            getRankingListFromServer();
            reward.gameObject.SetActive(false);

            bool isShowReward = false;
            // _selectRankIndex still holds the index from the last server reply here. Claiming is
            // allowed only when occupyFactionGMID is positive and the stored claim value is below
            // the occupation start time. For example, a stored "0" with a start time of 5000 gives
            // true.
            string rewardStr = FactionPKData.GetManager().unionRewardGetStatue[_selectRankIndex];
            if (FactionPKData.GetManager().occupyFactionGMID > 0
                && int.Parse(rewardStr) < FactionPKData.GetManager().occupyFactionStartTime)
            {
                isShowReward = true;
            }

            Transform getRewardTran = wrapContent.transform.parent.Find("GetReward");
            if (_myRanker >= 0 && isShowReward)
            {
                getRewardTran.gameObject.SetActive(true);
            }

            wrapContent.gameObject.SetActive(true);
        }
        else
        {
            _myRankerLa.gameObject.SetActive(false);
            wrapContent.gameObject.SetActive(false);
            wrapContent.transform.parent.gameObject.SetActive(true);
            reward.gameObject.SetActive(true);

            // Tab 2 keeps the list parent visible for its frame but hides the list rows and the
            // claim panel.
            Transform getReward = wrapContent.transform.parent.Find("GetReward");
            InstanceReardInfo();
            getReward.gameObject.SetActive(false);
        }
    }

    // 更新单元内容
    public override void UpdateSelf()
    {
        base.UpdateSelf();
        // Each update returns the window to the first tab and issues a new ranking request.
        ShowTab(0);
    }

    // 关闭窗口
    public override void CloseUI()
    {
        EldaTix.TEWindowManager.CloseGroupWindws("FactionPK");
    }

    // 关闭窗口
    public void OnClickBack()
    {
        TEPublicFunc.CloseWindow(this.gameObject);
    }

    // 点击切换排行榜
    public void BtnClickRankList()
    {
        // The clicked button's object name is parsed as the tab index, so the buttons must be
        // named "0", "1" and "2". Reselecting the current tab returns early and sends no repeat
        // request.
        int index = int.Parse(UIButton.current.gameObject.name);
        if (_selectTab == index)
        {
            return;
        }

        ShowTab(index);
    }

    // 排行榜列表初始化单元
    private void UpdateItems(GameObject item, int index)
    {
        // Row callback for the list: index is the zero-based rank, and the item object is renamed
        // to it.
        item.name = index.ToString();

        Transform dt = item.transform;
        UILabel LabelName = dt.Find("LabelName").GetComponent<UILabel>();
        UILabel LabelFName = dt.Find("LabelFName").GetComponent<UILabel>();
        UILabel LabelDesc = dt.Find("LabelDesc").GetComponent<UILabel>();
        UILabel LabelRank = dt.Find("LabelRank").GetComponent<UILabel>();
        UISprite icon = dt.Find("icon").GetComponent<UISprite>();
        UISprite spriteK = dt.Find("SpriteK").GetComponent<UISprite>();
        UISprite spriteRank = dt.Find("SpriteRank").GetComponent<UISprite>();

        // 玩家ID
        string PlayerId = (string)this._selectRankList[index * _step];

        // 积分
        string Score = (string)this._selectRankList[index * _step + 1];

        // 官职等级
        string lv = this._step == 3 ? (string)this._selectRankList[index * _step + 2] : "10";

        // Values for a row start at index * _step. With _step 3 and index 2, the ID, score and
        // post level are entries 6, 7 and 8. With _step 2 there is no level entry and it falls
        // back to "10". pData is then looked up by that ID.
        JsonData pData = _selectRankData[PlayerId];

        // Ranks 1 to 3 use sprite art named "-1" to "-3"; the numeric label is shown only from
        // rank 4 on.
        LabelRank.text = (index + 1).ToString();
        LabelRank.gameObject.SetActive(index >= 3);

        spriteRank.gameObject.SetActive(index < 3);
        if (index < 3)
        {
            spriteRank.spriteName = string.Format("-{0}", index + 1);
            spriteRank.MakePixelPerfect();
        }

        // The top three get their own frame art at pixel-perfect size; every other rank gets a
        // generic frame fixed at 100x102.
        switch (index)
        {
            case 0:
                spriteK.spriteName = "Ranking_15";
                break;
            case 1:
                spriteK.spriteName = "Ranking_13";
                break;
            case 2:
                spriteK.spriteName = "Ranking_14";
                break;
            default:
                spriteK.spriteName = "Sprite_touk";
                break;
        }

        if (index < 3)
        {
            spriteK.MakePixelPerfect();
        }
        else
        {
            spriteK.SetDimensions(100, 102);
        }

        // pData[0] is the icon id, pData[1] the player name and pData[3] the faction name.
        MiniIconManager.Manager().LoadSpriteByName("Player_Icon_" + pData[0], icon.gameObject, true);
        LabelName.text = string.Format(TELocalization.Localize("UIRankings", "10"), pData[1]);
        LabelFName.text = TELocalization.Localize("FactionInfo", "1") + pData[3];

        // 排名奖励
        Transform rankRewardClone = dt.Find("List/clone");
        Transform scoreRewardClone = dt.Find("List1/clone");
        UILabel rankLabel = dt.Find("List/Title").GetComponent<UILabel>();
        UILabel scoreLabel = dt.Find("List1/Title").GetComponent<UILabel>();

        // Tab 0 shows two reward lists: one by rank and one by the row's post level. Other tabs
        // show a single rank reward and hide the second list.
        if (this._selectTab == 0)
        {
            // 排行
            List<int> rankGoods = FactionPKData.GetManager().thisTimeData.GetWinRan(index + 1);
            showRewardGameobject(rankGoods, rankRewardClone);

            rankLabel.text = TELocalization.Localize("FLeaderboard", "18");

            // 积分
            int scorePostIndex = int.Parse(lv);
            List<int> scoreGoods = FactionPKData.GetManager().thisTimeData.GetPostReard(scorePostIndex);
            showRewardGameobject(scoreGoods, scoreRewardClone);
            scoreRewardClone.parent.gameObject.SetActive(true);

            scoreLabel.text = TEPublicFunc.PostIndexToPostName(scorePostIndex)
                + TELocalization.Localize("FLeaderboard", "19");
            LabelDesc.text = TELocalization.Localize("FLeaderboard", "20") + Score;

            // The row with post level 1 supplies the icon and name used in tab 2's reward
            // description; these fields are set only when such a row is drawn.
            if (scorePostIndex == 1)
            {
                winBossIcon = pData[0].ToString();
                winBossName = (string)pData[1];
            }
        }
        else
        {
            List<int> scoreGoods = FactionPKData.GetManager().thisTimeData.GetRankReward(index + 1);
            showRewardGameobject(scoreGoods, rankRewardClone);

            rankLabel.text = TELocalization.Localize("FLeaderboard", "21");

            scoreRewardClone.parent.gameObject.SetActive(false);
            LabelDesc.text = TELocalization.Localize("FLeaderboard", "22") + Score;
        }
    }

    // 给每个积分排名物品框赋值
    private void showRewardGameobject(List<int> data, Transform cloneObj)
    {
        // Draws reward goods as slots under cloneObj's parent, with data holding (type, id) pairs.
        // For example, 6 entries make 3 slots named "0", "1" and "2" at x 0, 100 and 200. A slot
        // is cloned from cloneObj only when missing and is reused afterwards.
        int rewardCount = 0;
        // 隐藏之前所有的
        for (int i = 0; i < 10; i++)
        {
            // Hiding stops at the first missing name, which matches slots being created in order
            // from "0"; at most 10 are hidden.
            Transform item = cloneObj.parent.Find("" + i);
            if (item != null)
            {
                item.gameObject.SetActive(false);
            }
            else
            {
                break;
            }
        }


        // data must hold an even count, since each step reads two entries.
        for (int i = 0; i < data.Count; i += 2)
        {
            int goodsType = data[i];
            int goodsID = data[i + 1];

            int rewardIndex = rewardCount++;
            int v = rewardIndex * 100;

            Transform itemDt = cloneObj.parent.Find("" + rewardIndex);
            if (itemDt == null)
            {
                itemDt = TEPublicFunc.CloneGameObject(cloneObj.parent.gameObject, cloneObj.gameObject, "" + rewardIndex).transform;
            }

            itemDt.localPosition = new Vector3(v, 0, 0);

            // 获取物品信息
            string key = ActivityManger.Instance().getRewardInfoDataWithID(goodsType, goodsID, 1);
            MiniIconManager.Manager().LoadSpriteByName(key, itemDt.Find("Icon").gameObject, true);

            UILabel itemNum = itemDt.Find("Num").GetComponent<UILabel>();
            // The label shows the pair's second value after an "X".
            itemNum.text = "X" + goodsID;

            string qldu = ActivityManger.Instance().getRewardInfoDataWithID(goodsType, goodsID, 2);
            UISprite qldSprite = itemDt.Find("pz").GetComponent<UISprite>();
            qldSprite.spriteName = "pz_1";
            // The quality index both colours the frame sprite and prefixes the item name with the
            // matching colour string.
            qldSprite.color = HeroInfoMan.GetPZColorByIndex(int.Parse(qldu));

            string itemName = ActivityManger.Instance().getRewardInfoDataWithID(goodsType, goodsID, 3);
            TEPublicFunc.FillLabel(itemDt, "Name", HeroInfoMan.GetPZStrColorByIndex(int.Parse(qldu)) + itemName, true);

            itemDt.gameObject.SetActive(true);
        }
    }

    // 领取积分奖励
    public void PressGet(GameObject obj)
    {
        // Shows a wait indicator that the reply callback closes.
        Wait.startWait(TELocalization.Localize("UIActivity", "37"));
        // Sends _selectRankIndex, the ranking index from the last ranking reply, so the claim
        // refers to the list on screen.
        TEServerAPI.UnionBattleRankGetRewardAPI(JalralinAccount.Manager().UserID, _selectRankIndex, UnionBattleRankGetRewardCalled);

        // 增加行为记录
        JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("FactionPK", "点击领取工会奖励");
    }

    private void UnionBattleRankGetRewardCalled(TEProtocol.TEOperationCode code, TEResponse response)
    {
        // The wait is stopped for every reply; a failed reply changes nothing else.
        Wait.stopWait(true);
        if (response.responseCode == (int)TEProtocol.TEReturnCode.OK)
        {
            int UnionID = (int)response.responseData[(byte)TEParameter.Code.Competence];
            string rewardStr = (string)response.responseData[(byte)TEParameter.Code.Value];
            int selectIndex = (int)response.responseData[(byte)TEParameter.Code.State];

            // Stores the returned state as the claim status for that ranking index.
            // refreshFLeaderList then compares it with the occupation start time to decide whether
            // the claim panel stays visible.
            FactionPKData.GetManager().unionRewardGetStatue[UnionID] = selectIndex + "";

            // The reward string is JSON, handed to ActivityManger to grant and display the goods.
            JsonData data = JsonMapper.ToObject(rewardStr);
            ActivityManger.Instance().GetRewardobjectFromServer(data, false, "工会战奖励", true);

            // 刷新
            refreshFLeaderList();
        }
    }

    // 窗口加载排行榜奖励介绍
    public void InstanceReardInfo()
    {
        // Rebuilds only when the occupying faction name has changed since the last build, so
        // repeated tab switches reuse the existing labels.
        if (!OldOuccpyFaction.Equals(FactionPKData.GetManager().occupyFactionName))
        {
            OldOuccpyFaction = FactionPKData.GetManager().occupyFactionName;

            FPKStaticData staticFpkData = FactionPKData.GetManager().thisTimeData;
            rwardDesc.text = string.Format(TELocalization.Localize("FLeaderboard", "11"), staticFpkData.Name, OldOuccpyFaction);
            rwardGuanTitle.text = string.Format(TELocalization.Localize("FLeaderboard", "12"), OldOuccpyFaction);
            rwardYiGTitle.text = string.Format(TELocalization.Localize("FLeaderboard", "13"), OldOuccpyFaction);
            rwardZhuFuTitle.text = string.Format(TELocalization.Localize("FLeaderboard", "14"), OldOuccpyFaction);

            string rwardGuanMekneki = "";
            string rwarYiMekneki = "";
            string rwarZhMekneki = "";
            int curState = 0;

            // attBufList mixes markers and skill IDs. Values under 20 set curState, and each
            // following ID goes to the Guan list when the last marker was 1, otherwise to the YiG
            // list. Each skill's SkSpecial is split by commas and only field 1 is kept.
            for (int i = 0; i < staticFpkData.attBufList.Count; i++)
            {
                if (int.Parse(staticFpkData.attBufList[i]) < 20)
                {
                    curState = int.Parse(staticFpkData.attBufList[i]);
                }
                else
                {
                    int tSkillId = int.Parse(staticFpkData.attBufList[i]);
                    if (tSkillId != 0)
                    {
                        EquipSkillStatic tmpSkillData = EquipSkillInfo.Mananger().GetObj(tSkillId);
                        List<string> skillAttr = TEStaticDataManger.getInstance().splitByStr(tmpSkillData.SkSpecial, ",");

                        if (curState == 1)
                        {
                            if (!rwardGuanMekneki.Equals(string.Empty))
                            {
                                rwardGuanMekneki += ",";
                            }
                            rwardGuanMekneki += "" + int.Parse(skillAttr[1]);
                        }
                        else
                        {
                            if (!rwarYiMekneki.Equals(string.Empty))
                            {
                                rwarYiMekneki += ",";
                            }
                            rwarYiMekneki += int.Parse(skillAttr[1]);
                        }
                    }
                }
            }

            // Each resource buff ID is looked up as a skill; its SkSpecial field 1 is scaled by
            // 0.01 and formatted without decimals, so 1500 becomes "15%".
            for (int i = 0; i < staticFpkData.resourceBuffLsit.Count; i++)
            {
                BuffType bufType = (BuffType)System.Enum.ToObject(typeof(BuffType), int.Parse(staticFpkData.resourceBuffLsit[i]));
                EquipSkillStatic tmpSkillData = EquipSkillInfo.Mananger().GetObj(int.Parse(staticFpkData.resourceBuffLsit[i]));
                List<string> skillAttr = TEStaticDataManger.getInstance().splitByStr(tmpSkillData.SkSpecial, ",");

                int bufValue = 0;
                if (skillAttr != null && skillAttr.Count > 0)
                {
                    bufValue = int.Parse(skillAttr[1]);
                }

                if (!rwarZhMekneki.Equals(string.Empty))
                {
                    rwarZhMekneki += ",";
                }

                rwarZhMekneki += string.Format("{0:F0}", int.Parse(skillAttr[1]) * 0.01f) + "%";
            }

            // The Guan label uses the first collected value, the YiG label the first two and the
            // ZhuFu label the first five resource entries. The static data must supply at least
            // that many, or Split leaves too few parts.
            string[] rwardGuanMeknekis = rwardGuanMekneki.Split(',');
            rwardGuanParam.text = string.Format(TELocalization.Localize("FLeaderboard", "15"),
                string.Format("{0:F0}", int.Parse(rwardGuanMeknekis[0]) * 0.01f) + "%"
            );

            string[] rwardYiMekneki = rwarYiMekneki.Split(',');
            rwardYiGParam.text = string.Format(TELocalization.Localize("FLeaderboard", "16"),
                string.Format("{0:F0}", int.Parse(rwardYiMekneki[0]) * 0.01f) + "%",
                string.Format("{0:F0}", int.Parse(rwardYiMekneki[1]) * 0.01f) + "%"
            );

            string[] rwarZhMeknekis = rwarZhMekneki.Split(',');
            rwardZhuFuParam.text = string.Format(TELocalization.Localize("FLeaderboard", "17"),
                rwarZhMeknekis[0], rwarZhMeknekis[1], rwarZhMeknekis[2], rwarZhMeknekis[3], rwarZhMeknekis[4]);

            // 头像
            MiniIconManager.Manager().LoadSpriteByName("Player_Icon_" + winBossIcon, winBossIconTran.gameObject, false);
            winBossNameLabel.text = winBossName;
        }
    }

    
    /// <summary>
    /// 工会战排行榜
    /// </summary>
    private void getRankingListFromServer()
    {
        // The tab index is sent as the ranking type, and Rankings_MutilListAPICalled handles the
        // reply.
        Wait.startWait(TELocalization.Localize("UIPublic", "75"));
        TEServerAPI.UnionBattleRankingAPI(JalralinAccount.Manager().UserID, _selectTab, Rankings_MutilListAPICalled);
    }

    /// <summary>
    /// Written by UpdateItems from the row with post level 1 and read by InstanceReardInfo.
    /// </summary>
    private string winBossIcon;
    private string winBossName;
    /// <summary>
    /// Faction name that the reward text was last built for; the empty value forces a rebuild.
    /// </summary>
    private string OldOuccpyFaction = "";
    /// <summary>
    /// 工会战排行榜
    /// </summary>
    /// <param name="code"></param>
    /// <param name="response"></param>
    private void Rankings_MutilListAPICalled(TEProtocol.TEOperationCode code, TEResponse response)
    {
        Wait.stopWait(true);
        if (response.responseCode == (int)TEProtocol.TEReturnCode.OK)
        {
            // The server echoes the ranking index. Index 0 carries three values per row, including
            // the post level, and others carry two, which sets _step before any row is read.
            int selectIndex = (int)response.responseData[(byte)TEParameter.Code.Competence];

            string rankingData = (string)response.responseData[(byte)TEParameter.Code.Value];
            JsonData rankingDataJson = JsonMapper.ToObject(rankingData);

            _selectRankList = rankingDataJson["key"];
            _selectRankData = rankingDataJson["value"];
            if (selectIndex == 0)
            {
                this._step = 3;
            }
            else
            {
                this._step = 2;
            }


            // 当前的选择
            _selectRankIndex = selectIndex;

            // ShowTab hid the list parent, and this refresh shows it again at its end.
            refreshFLeaderList();
        }
    }

    // 刷新列表
    private void refreshFLeaderList()
    {
        // The row count is the flat length divided by _step; for example, 30 entries with _step 3
        // give 10 rows.
        int totalCount = this._selectRankList.Count / this._step;
        string myId = JalralinAccount.Manager().UserID + "";
        for (int i = 0; i < totalCount; i++)
        {
            // On finding the current user's ID, records the row and rebuilds _myReward from the
            // same rank and post lookups UpdateItems uses, then stops scanning.
            if ((string)this._selectRankList[i * _step] == myId)
            {
                this._myRanker = i;
                this._myReward.Clear();
                if (this._selectTab == 0)
                {
                    string lv = this._step == 3 ? (string)this._selectRankList[i * _step + 2] : "10";
                    this._myReward.AddRange(FactionPKData.GetManager().thisTimeData.GetWinRan(i + 1));
                    this._myReward.AddRange(FactionPKData.GetManager().thisTimeData.GetPostReard(int.Parse(lv)));
                }
                else
                {
                    this._myReward.AddRange(FactionPKData.GetManager().thisTimeData.GetRankReward(i + 1));
                }
                break;
            }
        }
        // The first refresh builds the list with a (0, -124) offset, 6 and the row count, using
        // UpdateItems as the row callback. Later refreshes only pass the new count.
        if (wrapContent.GetDicItem.Count > 0)
        {
            wrapContent.RefreshList(totalCount);
        }
        else
        {
            wrapContent.CreateItemsList(new Vector2(0, -124), 6, totalCount, UpdateItems);
        }


        bool isShowReward = false;
        string rewardStr = FactionPKData.GetManager().unionRewardGetStatue[_selectRankIndex];
        if (FactionPKData.GetManager().occupyFactionGMID > 0
            && int.Parse(rewardStr) < FactionPKData.GetManager().occupyFactionStartTime)
        {
            isShowReward = true;
        }

        // When the user is ranked and the reward is claimable, the claim panel shows the user's
        // goods and the list sits at its original position. Otherwise the list moves to the claim
        // panel's position and takes its space.
        Transform getRewardTran = wrapContent.transform.parent.Find("GetReward");
        if (_myRanker >= 0 && isShowReward)
        {
            getRewardTran.gameObject.SetActive(true);

            wrapContent.transform.localPosition = _warpContentOldTran;

            Transform rewardClone = wrapContent.transform.parent.Find("GetReward/List/clone");
            showRewardGameobject(_myReward, rewardClone);
        }
        else
        {
            getRewardTran.gameObject.SetActive(false);
            wrapContent.transform.localPosition = getRewardTran.localPosition;
        }

        wrapContent.transform.parent.gameObject.SetActive(true);

        // Shown as a one-based rank, or as a fallback text when the user is not in the list.
        if (_myRanker >= 0)
        {
            _myRankerLa.text = string.Format(TELocalization.Localize("UIRankings", "20"), this._myRanker + 1);
        }
        else
        {
            _myRankerLa.text = TELocalization.Localize("UIArenaLabel", "29");
        }
    }
}

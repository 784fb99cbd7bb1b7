/*
 * Runs the arena lobby screen. When it is created and on each refresh, it reads the player's race
 * stats, rank list and exchange table from the shared battle-mate manager, then fills labels,
 * medal and star sprites, and two recycled scroll lists through wrap-content callbacks. Every
 * collider under the window sends clicks to one handler, which chooses an action by the clicked
 * GameObject's name. Matchmaking runs through server callbacks: a successful request hides the
 * normal widgets, shows a searching effect and starts a per-second wait counter in Update. The end
 * callback either plays a found effect, whose self-destruct opens loading and then the fight
 * scene, or restores the lobby. Exchanges go through a detail popup whose confirm step checks
 * level, points and availability before sending the request.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using EldaTix;
using TEProtocol;

/// <summary>
/// Widget fields are public and can be set in the inspector, but SynInspector reassigns most of
/// them by hierarchy path, so renaming prefab nodes breaks the lookups.
/// </summary>
public class UIArena : JalralinUICtrl {
    // camera
    private Transform m_TranCamera;

    // bottom
    
    public UILabel m_LabelRank;
    /// <summary>
    /// Shows the player's current Integral; it is rewritten after init, exchanges, reward claims
    /// and rank responses.
    /// </summary>
    public UILabel m_LabelHonor;

    // front
    public UILabel m_LabelStar;
    /// <summary>
    /// Text comes from the localization key "4-&lt;n&gt;", where n is the pending reward factor or
    /// the first RaceRewardNeedTimes entry.
    /// </summary>
    public UILabel m_LabelFactor;
    public UILabel m_LabelFirstReward;
    /// <summary>
    /// Lives under BtnCancel, so the wait counter is visible only while the cancel button is shown
    /// during matchmaking.
    /// </summary>
    public UILabel _labelTime;

    // sprite
    public UISprite m_SpriteNum;
    public UISprite m_SpriteFirst;

    /// <summary>
    /// The three star sprites are enabled in order for 1 to 3 stars; their shared parent is hidden
    /// for any other count or for grades above 4. SpriteStar1's atlas also supplies the lock icon
    /// on exchange rows.
    /// </summary>
    public UISprite m_SpriteStar1;
    public UISprite m_SpriteStar2;
    public UISprite m_SpriteStar3;

    // tween
    public TweenPosition m_RankTween;
    /// <summary>
    /// Each tween slides a popup panel; InitArenaUI snaps both back to their from positions and
    /// TweenPositionPlay toggles them.
    /// </summary>
    public TweenPosition m_ExchangeTween;

    // wrap content
    public TEWrapContent m_RankWrapContent;
    /// <summary>
    /// Created once in InstanceSelf and afterwards only refreshed in UpdateSelf, and then only when
    /// it already holds items.
    /// </summary>
    public TEWrapContent m_ExchangeWrapContent;

    /// <summary>
    /// Shown only while a match search is running; hidden again on init, cancel or failed search.
    /// </summary>
    public GameObject m_BtnCancel;

    /// <summary>
    /// Every medal sprite gets the same grade sprite in SetMedalShow; entry 0's atlas is also used
    /// for the unlocked sign on exchange rows.
    /// </summary>
    public List<UISprite>  _spriteMedal;

    /// <summary>
    /// Normal lobby widgets, hidden while searching and reactivated on init, cancel and failed
    /// search.
    /// </summary>
    public GameObject[] m_GameObjects;

    /// <summary>
    /// Disabled during a search so that clicks reach only the cancel button, whose collider is
    /// re-enabled separately.
    /// </summary>
    public BoxCollider[] m_BoxColliders;
    /// <summary>
    /// Children under this anchor are destroyed when the window closes through BtnBack or BtnClose.
    /// </summary>
    public Transform _effectTran;
    /// <summary>
    /// The Bottom container that holds the first-win sprite and reward labels; it is shown only
    /// while fewer than three rewards have been taken today.
    /// </summary>
    public GameObject _btnFirst;

    /// <summary>
    /// Searching effect, looked up lazily by path under effectCamera. It is destroyed on cancel, on
    /// failure and on battle start, and a new one is requested by event, so the next lookup finds
    /// the replacement.
    /// </summary>
    private GameObject m_EffectGameObject;
    /// <summary>
    /// Found-opponent effect, spawned by InitArenaUI and fetched by name the first time a match
    /// ends with an opponent.
    /// </summary>
    private GameObject m_EffectFined;
    
    /// <summary>
    /// Both values are filled together by GetVictoryRewards; the factor is also the value sent when
    /// claiming the win reward.
    /// </summary>
    private int m_RewardIntegral;
    private int m_RewardFactor;

   

    //兑换
    private int m_ExchangeID;

    //首胜有无
    private bool m_IsCanReceive;

    //数据列表
    private List<SmithyStaticData> m_ExchangeData = new List<SmithyStaticData>();

    /// <summary>
    /// Replaced wholesale by each rank response; UpdateRankItem indexes into it.
    /// </summary>
    private List<ArenaRankData> m_ArenaRankDataList = new List<ArenaRankData>();
    /// <summary>
    /// Stays true until a non-empty rank list arrives, so the rank rows are created exactly once,
    /// from the first list with entries.
    /// </summary>
    private bool m_IsFirst = true;
    /// <summary>
    /// Seconds waited in the current search; it is reset on init, on each match response and on
    /// cancel, and reported when an opponent is found.
    /// </summary>
    public int  _deltaTime = 0;
    /// <summary>
    /// Accumulates frame time; each time it passes one second it drops by one and the counter may
    /// tick.
    /// </summary>
    private float _timeCount = 0;
    /// <summary>
    /// Format string with one placeholder for the waited seconds, localized once when the instance
    /// is created.
    /// </summary>
    private string _timeString = TELocalization.Localize("UIArenaLabel", "28");
    /// <summary>
    /// Gates the per-second counter in Update; it is set only after a successful match request.
    /// </summary>
    private bool _timeGo = false;
    public UIArena()
    {

    }
    // Use this for initialization
    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();
    }
    public override void OnEnable()
    {
        base.OnEnable();
    }
    public override void OnDisable()
    {
        base.OnDisable();
    }
    public override void OnDestroy()
    {
        base.OnDestroy();
    }
    public override void SynInspector()
    {
        base.SynInspector();

        // Later lookups go through m_TranCamera, so it must be resolved first. A missing node
        // makes Find return null and the chained GetComponent throw.
        m_TranCamera = this.transform.Find("Camera");

        // The time label and the effect anchor are found from this transform, not from the Camera
        // child.
        _labelTime = this.transform.Find("Camera/PanelBack0/BtnCancel/LabelTime").GetComponent<UILabel>();
        _effectTran = this.transform.Find("effectCamera/effectAnchor");
        // wrap content
        m_RankWrapContent = m_TranCamera.Find("PanelMove/PanelRank/Move/Items").GetComponent<TEWrapContent>();
        m_ExchangeWrapContent = m_TranCamera.Find("PanelMove2/PanelExchange/Move/Items").GetComponent<TEWrapContent>();

        // labels
        m_LabelRank = m_TranCamera.Find("PanelBottom/BtmLeift/LabelRank").GetComponent<UILabel>();
        m_LabelHonor = m_TranCamera.Find("PanelBottom/BtmRight/LabelHonor").GetComponent<UILabel>();
        m_LabelStar = m_TranCamera.Find("PanelFront/LabelStar").GetComponent<UILabel>();

        m_SpriteNum = m_TranCamera.Find("PanelFront/SpriteNum").GetComponent<UISprite>();
        m_SpriteStar1 = m_TranCamera.Find("PanelFront/GoupStar/SpriteStar1").GetComponent<UISprite>();
        m_SpriteStar2 = m_TranCamera.Find("PanelFront/GoupStar/SpriteStar2").GetComponent<UISprite>();
        m_SpriteStar3 = m_TranCamera.Find("PanelFront/GoupStar/SpriteStar3").GetComponent<UISprite>();
        m_SpriteFirst = m_TranCamera.Find("PanelBack0/Bottom/SpriteFirst").GetComponent<UISprite>();

        m_LabelFactor = m_TranCamera.Find("PanelBack0/Bottom/LabelFactor").GetComponent<UILabel>();
        m_BtnCancel = m_TranCamera.Find("PanelBack0/BtnCancel").gameObject;
        // label
        m_LabelFirstReward = m_TranCamera.Find("PanelBack0/Bottom/LabelFirstReward").GetComponent<UILabel>();

        // tween
        m_RankTween = m_TranCamera.Find("PanelMove/PanelRank").GetComponent<TweenPosition>();
        m_ExchangeTween = m_TranCamera.Find("PanelMove2/PanelExchange").GetComponent<TweenPosition>();

        // Hiding this container hides the first-win sprite and both reward labels along with the
        // button.
        this._btnFirst = m_TranCamera.Find("PanelBack0/Bottom").gameObject;
        
        
        
    }
    public override void InstanceSelf()
    {
        // Reward tiers are requested only when the manager's list is still empty, so reopening the
        // window does not re-request them.
        if (BattleMateManger.getInstance().RaceRankList.Count < 1)
        {
            BattleMateManger.getInstance().BattleMateRankRewardAPI();
        }
        base.InstanceSelf();
        // Passing true includes inactive children, so buttons that are hidden now still get the
        // click handler. Any existing onClick is overwritten.
        BoxCollider[] colliders = this.gameObject.GetComponentsInChildren<BoxCollider>(true);
        foreach (BoxCollider t in colliders)
        {
            if (t.GetComponent<UIEventListener>() == null)
            {
                t.gameObject.AddComponent<UIEventListener>().onClick = OnBtnClick;
            }
            else
            {
                t.GetComponent<UIEventListener>().onClick = this.OnBtnClick;
            }
        }
        // Must run before CreateItemsList because it loads m_ExchangeData; otherwise the list
        // would be created from the initial empty list with a count of 0.
        InitArenaUI();

        m_ExchangeWrapContent.CreateItemsList(new Vector2(245, -110), 6, this.m_ExchangeData.Count, this.UpdateExchangeItem);
    }
    public override void UpdateSelf()
    {
        InitArenaUI();
        
        // Refreshing is skipped until the list exists. RestrictWithinBounds pulls the scroll view
        // back in bounds if the new count shrank the content.
        if (m_ExchangeWrapContent.GetDicItem.Count > 0)
        {
            m_ExchangeWrapContent.RefreshList(this.m_ExchangeData.Count);

            m_ExchangeWrapContent.transform.parent.GetComponent<UIScrollView>().RestrictWithinBounds(true);
        }
        this.ShowGuide();
    }
    //初始化界面
    private void InitArenaUI()
    {
        // Asynchronous; ReturnArenaRankData fills the rank list and can itself call UpdateSelf,
        // which calls this method again.
        BattleMateManger.getInstance().sendBattleMateRankList(this.ReturnArenaRankData);
        m_ExchangeData = SmithyData.Instance().GetList(0, 2);
        // Returns whether a win reward can be claimed now and outputs the integral and factor used
        // by the labels below.
        m_IsCanReceive = BattleMateManger.getInstance().GetVictoryRewards(out m_RewardIntegral, out m_RewardFactor);

        // Resets the search timer so a reopened window does not keep counting from an earlier
        // search.
        this._deltaTime = 0;
        this._timeGo = false;

        // The first init asks for the searching effect to be spawned by event; later inits only
        // hide the one already found.
        if (m_EffectGameObject == null) {
            EntranceEffectEvent e = new EntranceEffectEvent(this.transform, Vector3.zero, new Vector3(1, 1, 1), "PanelEffect", "UI/Arena/PanelEffect");
            ClientEvent.singleton().sendEvent(EventId.PathEffect, e);
        } else {
            m_EffectGameObject.SetActive(false);
        }

        // Spawned on every init at scale 300 and inactive until a match ends with an opponent,
        // when it is found by the name EffectFined.
        EntranceEffectEvent fined = new EntranceEffectEvent(this.transform, Vector3.zero, new Vector3(300, 300, 300), "EffectFined", "UI/Arena/FinalHead");
        ClientEvent.singleton().sendEvent(EventId.PathEffect, fined);

        // Restores the idle lobby: widgets shown, colliders enabled, cancel hidden, panels at
        // their start positions.
        foreach (GameObject item in m_GameObjects) {
            item.SetActive(true);
        }

        foreach (BoxCollider item in m_BoxColliders) {
            item.enabled = true;
        }
        m_BtnCancel.SetActive(false);

        this.m_RankTween.transform.localPosition = this.m_RankTween.from;
        this.m_ExchangeTween.transform.localPosition = this.m_ExchangeTween.from;

        if (m_LabelHonor != null) {
            m_LabelHonor.text = BattleMateManger.getInstance().playerRaceP.Integral.ToString();
        }

        if (m_SpriteFirst != null) {
            m_SpriteFirst.gameObject.SetActive(m_IsCanReceive);
        }
        this._btnFirst.SetActive(BattleMateManger.getInstance().playerRaceP.TodayGetRewardsList.Count < 3);
        if (m_LabelFirstReward != null) {
            // A zero amount falls back to the first tier. For example, m_RewardIntegral 0 shows
            // "x" followed by RaceRewardIntegral[0].
            if (m_RewardIntegral > 0)
            {
                m_LabelFirstReward.text = string.Format("x{0}", m_RewardIntegral);
            }
            else { m_LabelFirstReward.text = string.Format("x{0}", BaseArrayDef.RaceRewardIntegral[0]); }
        }
        if (m_LabelFactor != null) {
            // Builds the localization key from the factor. For example, factor 5 looks up "4-5";
            // zero falls back to the key for RaceRewardNeedTimes[0].
            if (m_RewardFactor > 0)
            {
                m_LabelFactor.text = TELocalization.Localize("UIArenaLabel", string.Format("4-{0}", m_RewardFactor));
            }
            else
            {
                m_LabelFactor.text = TELocalization.Localize("UIArenaLabel", string.Format("4-{0}", BaseArrayDef.RaceRewardNeedTimes[0]));
            }
        }

        // SetMedalShow recomputes all three values from the star count, so only Star affects the
        // result.
        SetMedalShow(BattleMateManger.getInstance().playerRaceP.Star, BattleMateManger.getInstance().playerRaceP.Stage, BattleMateManger.getInstance().playerRaceP.Grade);
    }
    //点击事件
    void OnBtnClick(GameObject go) {
        // Leaves the screen completely: destroys the effect children and the searching effect,
        // closes this window and FightEnter_ui, and returns to the normal music.
        if (go.name.Equals("BtnBack")) {
            for (int i = 0; i < _effectTran.childCount; i++)
            {
                Destroy(_effectTran.GetChild(i).gameObject);
            }
            Destroy(m_EffectGameObject);
            TEPublicFunc.CloseWindow(this.gameObject);
            TEPublicFunc.CloseWindow("FightEnter_ui");
            TEMusicManger.Instance().addBGMusic("Normal", true);

        } else if (go.name.Equals("BtnClose")) {
            for (int i = 0; i < _effectTran.childCount; i++)
            {
                Destroy(_effectTran.GetChild(i).gameObject);
            }
            //关闭动画 复位
            this.m_RankTween.transform.parent.localEulerAngles = new Vector3(90, 0, 0);
            this.m_ExchangeTween.transform.parent.localEulerAngles = new Vector3(90, 0, 0);
            DimAnimation.Manager().CloseDim();
            
            TEPublicFunc.CloseWindow(this.gameObject);
            TEPublicFunc.CloseWindow("FightEnter_ui");
            TEMusicManger.Instance().addBGMusic("Normal", true);

        } else if (go.name.Equals("BtnRank")) {
            // Opens the rank panel if it is nearer its start position, otherwise closes it.
            TweenPositionPlay(this.m_RankTween);

        } else if (go.name.Equals("BtnExchange")) {
            TweenPositionPlay(this.m_ExchangeTween);

            // Records guide step 2 and hides the guide icon.
            this.AddCurrentStep(2,false);
        } else if (go.name.Equals("BtnFirst")) {
            //领取首胜
            if (this.m_IsCanReceive)
            {
                JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Arena", "领取"+this.m_RewardFactor+"胜奖励");
                BattleMateManger.getInstance().sendBattleMateGetWinReward(this.m_RewardFactor, this.ReturnGetArenaReward);

            }
            else if (BattleMateManger.getInstance().playerRaceP.TodayGetRewardsList.Count >= BaseArrayDef.RaceRewardNeedTimes.Length)
            {

                TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIArenaLabel", "22"));

            }
            else
            {

                TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIArenaLabel", "15"));

            }



        } else if (go.name.Equals("BtnMatch")) {


            // With war edit on and the formation not yet edited, the hero editor opens first;
            // EditBack hooks its result to BattleMateToMate so the search starts after editing.
            if (FightTeamManager.GetManager().IsWarEdit && !FightTeamManager.GetManager().IsFormEdit) {
                TEScene curScene = TESceneMagBase.GetManager().GetCurrentScene();
                TEWindowManager.OpenWindow(curScene, "EditUI/EditHero", TEWindow.WindowLayer.SubWindow, EditBack, WindowModel.EditHero);
            } else {
                // The wait spinner started here is stopped in ReturnArenaMateToMate.
                Wait.startWait(TELocalization.Localize("UIArenaLabel", "40"));
                BattleMateManger.getInstance().sendBattleMateToMate(this.ReturnArenaMateToMate);
            }



        } else if (go.name.Equals("SpriteMedal")) {
            // Records guide step 1 before ShowGuide re-evaluates which step to point at next.
            this.AddCurrentStep(1, false);
            this.ShowGuide();
            TEScene curScene = TESceneMagBase.GetManager().GetCurrentScene();
            TEWindowManager.OpenWindow(curScene, "Arena/ArenaGrade", TEWindow.WindowLayer.GrandsonWindow, null, WindowModel.Arena_Grade);
            
            JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Arena", "点击勋章查看段位奖励");
        } else if (go.name.Equals("BtnSpriteExchange")) {
            //这里是为了防止小兵也调用到这
            if (!int.TryParse(go.transform.parent.name, out m_ExchangeID))
            {
                return;
            }
            
            JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Arena", "点击兑换列表物品：" + this.m_ExchangeID);
            // When no reward object matches the id, the id is treated as a hero id instead.
            object itemsResult = ActivityManger.Instance().getRewardObjectWithID(this.m_ExchangeID);
            MyHeroInfo heroInfoResult = null;
            if (itemsResult == null)
            {
                heroInfoResult = JalralinConfig.shared.GetHeroInfoWithGMID(m_ExchangeID);
                if (heroInfoResult == null)
                {
                    return;
                }
                string TagName = TELocalization.Localize("UIArenaLabel", "6");
                // Only locked heroes reach the detail popup; others get message 42.
                if (!heroInfoResult.IsLock)
                {
                    TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIArenaLabel", "42"));
                    return;
                }
                // The confirm action is named by the string "ClickBtnExchange", which matches this
                // class's method of that name.
                TEInstanceFunc.Instance().ShowHeroParam(this.transform, heroInfoResult, "ClickBtnExchange", 1, TagName);
                
            }
            else {
                
                // Type.ToString gives the full type name, so these comparisons match only while
                // the types sit outside any namespace.
                string itemResultType = itemsResult.GetType().ToString();
                if (itemResultType == "GoodsInfo")
                {
                    GoodsInfo goodsInfo = (GoodsInfo)itemsResult;
                    // The branches differ only in the fourth ShowIcon argument, chosen by Part: 8,
                    // 4, 5 to 7, or anything else.
                    if (goodsInfo.Part == 8)
                    {
                        TEInstanceFunc.Instance().ShowIcon(this.transform.Find("Camera"), goodsInfo, Vector3.zero, 13, 0.2f, this.gameObject, "ClickBtnExchange", TELocalization.Localize("UIArenaLabel", "6"));
                    }
                    else if (goodsInfo.Part == 4)
                    {
                        TEInstanceFunc.Instance().ShowIcon(this.transform.Find("Camera"), goodsInfo, Vector3.zero, 14, 0.2f, this.gameObject, "ClickBtnExchange", TELocalization.Localize("UIArenaLabel", "6"));
                    }
                    else if (goodsInfo.Part >= 5 && goodsInfo.Part <= 7)
                    {
                        TEInstanceFunc.Instance().ShowIcon(this.transform.Find("Camera"), goodsInfo, Vector3.zero, 15, 0.2f, this.gameObject, "ClickBtnExchange", TELocalization.Localize("UIArenaLabel", "6"));
                    }
                    else
                    {
                        TEInstanceFunc.Instance().ShowIcon(this.transform.Find("Camera"), goodsInfo, Vector3.zero, 10, 0.2f, this.gameObject, "ClickBtnExchange", TELocalization.Localize("UIArenaLabel", "6"));
                    }
                }
                else if (itemResultType == "RuneStoneParam" || itemResultType == "MagicSparParam" || itemResultType == "MagicPotionParam")
                {
                    // The popup reads the item from this static field, so it must be set before
                    // OpenWindow; backDescInfoCalled then wires the buy button.
                    DescInfoUI.s_itemsObject = itemsResult;
                    TEScene curScene = TESceneMagBase.GetManager().GetCurrentScene();
                    TEWindowManager.OpenWindow(curScene, "DescInfo/DescInfoUI", TEWindow.WindowLayer.Dialog, backDescInfoCalled, WindowModel.Desc_Info);
                    
                }
            }


        } else if (go.name.Equals("BtnCancel")) {
            

            // The spinner is stopped by ReturnArenaCancelMate with true, whatever the response
            // code.
            Wait.startWait(TELocalization.Localize("UIArenaLabel", "21"));

            BattleMateManger.getInstance().sendBattleMateEnded(this.ReturnArenaCancelMate);

            JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Arena", "取消匹配");
        }

    }
    /// <summary>
    /// Connects the detail popup's buy button so that confirming it runs the exchange checks.
    /// </summary>
    void backDescInfoCalled(TEWindow win)
    {
        DescInfoUI descInfoUI = win.GetComponent<DescInfoUI>();

        descInfoUI.setBuyMenu(this.transform.Find("Camera"), true, TELocalization.Localize("UIArenaLabel", "6"), BtnGetRewardCalled);

    }
    
    /// <summary>
    /// Runs when the hero editor opens; the editor reports back through WhenWarEdit.
    /// </summary>
    private void EditBack(TEWindow win) {
        EditHero editHero = win.GetComponent<EditHero>();
        editHero.WhenWarEdit = BattleMateToMate;
    }
   
    /// <summary>
    /// Starts the search only when the editor reports that the fight should go ahead; false does
    /// nothing.
    /// </summary>
    private void BattleMateToMate(bool isEnterFight) {

        if (isEnterFight) {
            Wait.startWait(TELocalization.Localize("UIArenaLabel", "40"));
            BattleMateManger.getInstance().sendBattleMateToMate(this.ReturnArenaMateToMate);

        } else {
        }
    }
    /// <summary>
    /// A code of -1 means the popup was dismissed; any other code proceeds to the exchange.
    /// </summary>
    public void BtnGetRewardCalled(int code)
    {
        if (code == -1)
        {
            return;
        }
        this.ClickBtnExchange();
    }
   
    /// <summary>
    /// Applies checks in a fixed order, each ending with a message: star level, integral balance,
    /// reward availability (skipped for Part 21) and, for Part 10, a piece the hero already has.
    /// For example, Lv 10 with Star 8 stops at message 41.
    /// </summary>
    void ClickBtnExchange()
    {
        //按钮点击兑换
        SmithyStaticData smithyBaseResult = null;
        // Takes the first table entry whose Itemid equals the id parsed from the clicked row.
        foreach (SmithyStaticData item in m_ExchangeData)
        {
            if (item.Itemid == this.m_ExchangeID)
            {
                smithyBaseResult = item;
                break;
            }
        }

        //等级不足不能兑换
        if (smithyBaseResult.Lv > BattleMateManger.getInstance().playerRaceP.Star)
        {
            TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIArenaLabel", "41"));
            return;

        }
        else if (smithyBaseResult.Integral > BattleMateManger.getInstance().playerRaceP.Integral)
        {
            TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIArenaLabel", "14"));
            return;

        }

        if (smithyBaseResult.Part != 21)
        {
            // An empty string means the reward can be taken; any other text is shown as the
            // reason.
            string canGet = ActivityManger.Instance().canGetRewardWithID(this.m_ExchangeID);
            if (canGet.Length > 0)
            {
                TEPublicFunc.AddFlySpriteAndLabel(canGet);
                return;
            }
        }

        if (smithyBaseResult.Part == 10 && ClothesInfo.GetManager().HeroHavePart(smithyBaseResult.Itemid))
        {
            TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("HeroBag", "20"));
            return;
        }

        // Sends the table entry's Id, not its Itemid.
        BattleMateManger.getInstance().sendBattleMateExchangeGood(smithyBaseResult.Id, ReturnArenaExchange);
    }
    //匹配回调
    private void ReturnArenaMateToMate(int returnCode, string returnMessage) {

        //重置标记
        FightTeamManager.GetManager().IsFormEdit = false;

        this._deltaTime = 0;
   
        // A return code of 1 means the search started; any other code shows the server message and
        // leaves the lobby as it is.
        if (returnCode == 1) {

            TEMusicManger.addMusicEffect(TEAudioType.Function, "base_race_ranking", false);

            if (m_EffectGameObject == null) {
                // The searching effect lives under the sibling effectCamera; that camera's
                // orthographic size is set to 1 only on the first lookup.
                m_EffectGameObject = m_TranCamera.parent.Find("effectCamera/effectAnchor/PanelEffect").gameObject;
                m_EffectGameObject.transform.parent.parent.GetComponent<Camera>().orthographicSize = 1;
            }

            foreach (GameObject item in m_GameObjects) {
                item.SetActive(false);
            }

            m_EffectGameObject.SetActive(true);


            // The cancel collider is enabled before the other colliders are disabled, so only
            // cancel stays clickable during the search.
            m_BtnCancel.SetActive(true);
            m_BtnCancel.GetComponent<BoxCollider>().enabled = true;
            foreach (BoxCollider item in m_BoxColliders) {
                item.enabled = false;
            }

            this._deltaTime = 0;

            JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Arena", "开始匹配");

            // Starts the per-second counter shown in _labelTime.
            this._timeGo = true;
        } else {
            this._timeGo = false;
            TEPublicFunc.AddFlySpriteAndLabel(returnMessage);
            JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Arena", "匹配驳回：" + returnMessage);
        }

        // Registered after both outcomes; ReturnArenaMateEnded then handles the end of the search.
        BattleMateManger.getInstance().setBattleMateEndDel(ReturnArenaMateEnded);

        Wait.stopWait();

    }
    /// <summary>
    /// Ticks at most once per frame. For example, frame deltas of 0.6 and 0.6 give 1.2, which ticks
    /// and keeps 0.2. The label shows the count before it increments, so the first tick displays 0.
    /// </summary>
    void Update()
    {
        float fDetaTime = RealTime.deltaTime;
        _timeCount += fDetaTime;

        // The accumulator also runs while idle, so the first tick after a search starts can come
        // sooner than one second.
        if (_timeCount > 1)
        {
            _timeCount -= 1;
            if (this._timeGo)
            {
                _labelTime.text = string.Format(_timeString, this._deltaTime);

                this._deltaTime++;
            }
        }
    }
    /// <summary>
    /// A positive FriendID means an opponent was found; anything else ends the search and restores
    /// the lobby.
    /// </summary>
    private void ReturnArenaMateEnded(int FriendID) {
        // Disabled first so the search cannot be cancelled during the found-opponent transition.
        m_BtnCancel.GetComponent<BoxCollider>().enabled = false;

        if (FriendID > 0) {
            if (m_EffectGameObject == null) {
                m_EffectGameObject = m_TranCamera.parent.Find("effectCamera/effectAnchor/PanelEffect").gameObject;
            }

            //geff 停止
            if (m_EffectGameObject != null) {
                // Disabling the effect manager stops the searching animation without destroying
                // it, because enterBattleMateStart destroys it later.
                m_EffectGameObject.GetComponent<ArenaEffectManager>().enabled = false;
            }

            if (m_EffectFined == null) {
                m_EffectFined = m_TranCamera.parent.Find("effectCamera/effectAnchor/EffectFined").gameObject;
            }
            m_EffectFined.SetActive(true);

            // When the found effect destroys itself, enterBattleMateStart continues the flow into
            // battle.
            m_EffectFined.GetComponent<NcAutoDestruct>().onDestroy = this.enterBattleMateStart;

            JalralinDirector.dirShared._teCounter.CounterUserJJC(FriendID,this._deltaTime );
        } else {
            // The destroyed searching effect is requested again below, so the next search has one
            // to find.
            Destroy(m_EffectGameObject);
            foreach (GameObject item in m_GameObjects) {
                item.SetActive(true);
            }
            m_BtnCancel.SetActive(false);

            foreach (BoxCollider item in m_BoxColliders) {
                item.enabled = true;
            }

            EntranceEffectEvent e = new EntranceEffectEvent(this.transform, Vector3.zero, new Vector3(1, 1, 1), "PanelEffect", "UI/Arena/PanelEffect");
            ClientEvent.singleton().sendEvent(EventId.PathEffect, e);

            JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Arena", "匹配失败");
        }
    }
    /// <summary>
    /// Opens the loading window, then waits 0.5 s before switching scenes. Invoke finds
    /// EnterRaceWars by its string name, so both must stay in sync.
    /// </summary>
    private void enterBattleMateStart()
    {
        
        Destroy(m_EffectGameObject);
        TEScene curScene = TESceneMagBase.GetManager().GetCurrentScene();
        TEWindowManager.OpenWindow(curScene, "Loading/ui", TEWindow.WindowLayer.Dialog, backLoading, WindowModel.Loding_UI);
        this.Invoke("EnterRaceWars", 0.5f);

        EntranceEffectEvent e = new EntranceEffectEvent(this.transform, Vector3.zero, new Vector3(1, 1, 1), "PanelEffect", "UI/Arena/PanelEffect");
        ClientEvent.singleton().sendEvent(EventId.PathEffect, e);
    }
    void backLoading(TEWindow win)
    {
        // Configures the loading screen as soon as its window exists.
        loading sc = win.GetComponent<loading>();
        sc.SetParam(1);
    }
    /// <summary>
    /// Closes both windows before loading; IsRaceType 0 loads the fight scene with -2, any other
    /// value with -5.
    /// </summary>
    private void EnterRaceWars() {
        TEPublicFunc.CloseWindow("FightEnter_ui");
        TEPublicFunc.CloseWindow(this.gameObject);

        if (BattleMateManger.getInstance().roomInfo.IsRaceType == 0)
        {
            TESceneMagBase.GetManager().LoadSceneByState(TESceneMagBase.SceneState.Fight, -2);
        }
        else
        {
            //竞技场是-5
            TESceneMagBase.GetManager().LoadSceneByState(TESceneMagBase.SceneState.Fight, -5);
        }

    }
    /// <summary>
    /// Refreshes only the integral label; exchange rows keep the colors and signs from their last
    /// refresh.
    /// </summary>
    private void ReturnArenaExchange() {
        TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIArenaLabel", "18"));

        if (m_LabelHonor != null) {
            m_LabelHonor.text = BattleMateManger.getInstance().playerRaceP.Integral.ToString();
            
        }
    }
    /// <summary>
    /// The first non-empty list creates the rank rows; an empty first list hides the target
    /// instead. Later responses only refresh the count.
    /// </summary>
    private void ReturnArenaRankData(List<ArenaRankData> list, int getIntegral) {
        this.m_ArenaRankDataList = list;

        if (m_IsFirst) {

            if (m_ArenaRankDataList.Count > 0)
            {
                m_RankWrapContent.CreateItemsList(new Vector2(0, -50), 10, this.m_ArenaRankDataList.Count, this.UpdateRankItem);
                m_IsFirst = false;
            }
            else
            {
                m_RankWrapContent.Target.SetActive(false);
            }
            
        } else {

            m_RankWrapContent.RefreshList(list.Count);
        }

        int playerRank = BattleMateManger.getInstance().GetPlayerRank;

        if (m_LabelRank != null) {
            // A player rank of -1 shows text 29 instead of a number.
            if (playerRank == -1) {
                m_LabelRank.text = TELocalization.Localize("UIArenaLabel", "29");
            } else {
                m_LabelRank.text = playerRank.ToString();
            }
        }
        //设置荣誉值数量
        if (getIntegral > 0)
        {
            TEScene curScene = TESceneMagBase.GetManager().GetCurrentScene();
            TEWindowManager.DialogBox(transform, curScene, string.Format(TELocalization.Localize("UIArenaLabel", "35"), getIntegral), TELocalization.Localize("UIPublic", "1"));
            // Fetches the honor label again before writing the new integral.
            m_LabelHonor = m_TranCamera.Find("PanelBottom/BtmRight/LabelHonor").GetComponent<UILabel>();
            if(m_LabelHonor !=null){
                m_LabelHonor.text =BattleMateManger.getInstance().playerRaceP.Integral.ToString();
            }
            

            this.UpdateSelf();
        }

        this.ShowGuide();
    }
    //领取成功回调
    private void ReturnGetArenaReward() {
        TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIArenaLabel", "19"));

        m_IsCanReceive = BattleMateManger.getInstance().GetVictoryRewards(out m_RewardIntegral, out m_RewardFactor);


        if (m_SpriteFirst != null) {
            m_SpriteFirst.gameObject.SetActive(m_IsCanReceive);
        }
        this._btnFirst.SetActive(BattleMateManger.getInstance().playerRaceP.TodayGetRewardsList.Count < 3);
        if (m_LabelFirstReward != null) {
            if (m_RewardIntegral > 0)
            {
                m_LabelFirstReward.text = string.Format("x{0}", m_RewardIntegral);
            }
            else { m_LabelFirstReward.text = string.Format("x{0}", BaseArrayDef.RaceRewardIntegral[0]); }
        }
        if (m_LabelFactor != null) {
            if (m_RewardFactor > 0)
            {
                m_LabelFactor.text = TELocalization.Localize("UIArenaLabel", string.Format("4-{0}", m_RewardFactor));
            }
            else
            {
                m_LabelFactor.text = TELocalization.Localize("UIArenaLabel", string.Format("4-{0}", BaseArrayDef.RaceRewardNeedTimes[0]));
            }
            
        }

        if (m_LabelHonor != null)
        {
            m_LabelHonor.text = BattleMateManger.getInstance().playerRaceP.Integral.ToString();
        }

    }
    /// <summary>
    /// On success, restores the idle lobby and asks for a new searching effect to replace the
    /// destroyed one; on failure, shows the response's debug text.
    /// </summary>
    private void ReturnArenaCancelMate(TEResponse response) {
        Wait.stopWait(true);

        if (response.responseCode == 1) {
            
            this._deltaTime = 0;
            this._timeGo = false;
            Destroy(m_EffectGameObject);

            foreach (GameObject item in m_GameObjects) {
                item.SetActive(true);
            }
            m_BtnCancel.SetActive(false);

            foreach (BoxCollider item in m_BoxColliders) {
                item.enabled = true;
            }

            this._btnFirst.SetActive(BattleMateManger.getInstance().playerRaceP.TodayGetRewardsList.Count < 3);

            EntranceEffectEvent e = new EntranceEffectEvent(this.transform, Vector3.zero, new Vector3(1, 1, 1), "PanelEffect", "UI/Arena/PanelEffect");
            ClientEvent.singleton().sendEvent(EventId.PathEffect, e);
        } else {
            TEPublicFunc.AddFlySpriteAndLabel(response.responseDebug);
        }
    }

    //播放弹出框动画
    private void TweenPositionPlay(TweenPosition tween) {
        tween.transform.parent.localEulerAngles = Vector3.zero;
        //上拉下拉
        if (Vector3.Distance(tween.transform.localPosition, tween.to) >= Vector3.Distance(tween.transform.localPosition, tween.from)) {
            tween.Play(true);

            if (tween == this.m_RankTween) {
                JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Arena", "查看竞技排行");
            } else {
                JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Arena", "查看竞技兑换表");
            }
        } else {
            tween.Play(false);
        }
    }

    /// <summary>
    /// Row callback for the rank list; index is the data position, and the row object is renamed to
    /// it at the end.
    /// </summary>
    private void UpdateRankItem(GameObject item, int index) {
        if (m_ArenaRankDataList.Count < 1)
        {
            item.SetActive(false);
            return;
        }
        else
        {
            item.SetActive(true);
        }
        ArenaRankData data = m_ArenaRankDataList[index];
        if (data.Equals(null)) {
            return;
        }

        Transform trans = item.transform;
        trans.localEulerAngles = Vector3.zero;

        UILabel labelRank = trans.Find("LabelRankMove").GetComponent<UILabel>();
        UILabel labelTitle = trans.Find("LabelName").GetComponent<UILabel>();
        UILabel labelName = trans.Find("LabelGrade").GetComponent<UILabel>();
        UISprite spriteCrown = trans.Find("SpriteCrown").GetComponent<UISprite>();
        GameObject spriteSel = trans.Find("SpriteSel").gameObject;

        //排名
        if (labelRank != null) {
            // Ranks are shown from 1, so index 0 displays "1".
            labelRank.text = (index + 1).ToString();
        }
        //名字
        if (labelTitle != null) {
            labelTitle.text = data.Name;
        }
        //段位
        if (labelName != null) {

            // Stage 5 and above shows format 23 with Star minus 60; for example, Star 65 shows 5.
            // Lower stages show the grade name.
            if (data.Stage >= 5)
            {
                labelName.text = string.Format(TELocalization.Localize("UIArenaLabel", "23"), data.Star - 60);
            }
            else
            {
                // Substring from 0 over the full length yields the whole name.
                labelName.text = data.GradeName.Substring(0, data.GradeName.Length);
            }
        }
        //皇冠
        if (spriteCrown != null) {
            // Only the first three rows get a crown sprite; recycled rows at other indexes have it
            // disabled.
            switch (index) {
                case 0:
                    spriteCrown.spriteName = "Arena_sprite_1";
                    spriteCrown.enabled = true;
                    spriteCrown.MakePixelPerfect();
                    break;

                case 1:
                    spriteCrown.spriteName = "Arena_sprite_2";
                    spriteCrown.enabled = true;
                    spriteCrown.MakePixelPerfect();
                    break;

                case 2:
                    spriteCrown.spriteName = "Arena_sprite_3";
                    spriteCrown.enabled = true;
                    spriteCrown.MakePixelPerfect();
                    break;

                default:

                    spriteCrown.enabled = false;
                    break;
            }
        }

        if (spriteSel != null) {
            // Highlights the row whose UserID matches the logged-in account.
            spriteSel.SetActive(data.UserID.Equals(JalralinAccount.Manager().UserID));
        }

        item.name = index.ToString();
    }

    /// <summary>
    /// Row callback for the exchange list. It sets quality, icon, cost, lock sign and an optional
    /// hero-piece frame, and names the row after the Itemid so that OnBtnClick can parse it.
    /// </summary>
    private void UpdateExchangeItem(GameObject item, int index) {
        Transform trans = item.transform;
        trans.localEulerAngles = Vector3.zero;

        SmithyStaticData smithyBaseResult = m_ExchangeData[index];
        MyHeroInfo mhInfo = null;
        // Part 21 entries are heroes; their info supplies the icon path built below.
        if (smithyBaseResult.Part == 21)
        {
            mhInfo = JalralinConfig.shared.GetHeroInfoWithGMID(smithyBaseResult.Itemid); 
        }
        if (smithyBaseResult == null) {
            return;
        }

        UILabel labelItemCost = trans.Find("LabelMoney").GetComponent<UILabel>();
        UISprite spriteQuality = trans.Find("SpriteQuality").GetComponent<UISprite>();
        Transform SpriteMain = trans.Find("SpriteMain");
        UISprite spriteSign = trans.Find("SpriteSign").GetComponent<UISprite>();
        UIEventListener btnSpriteEx = trans.Find("BtnSpriteExchange").GetComponent<UIEventListener>();

        //品质
        if (spriteQuality != null) {
            spriteQuality.spriteName = "pz_1";
            // Ids from 400 to 499 use one quality color higher. For example, Itemid 420 with
            // Quality 2 uses color index 3.
            if (smithyBaseResult.Itemid >= 400 && smithyBaseResult.Itemid < 500)
            {
                spriteQuality.color = HeroInfoMan.GetPZColorByIndex(smithyBaseResult.Quality + 1);
            }
            else
            {
                spriteQuality.color = HeroInfoMan.GetPZColorByIndex(smithyBaseResult.Quality);
            }
            
        }

        if (SpriteMain != null) {
            if (smithyBaseResult.Part == 21)
            {
                // Part 21 icons come from the hero's KeyName and HeroID with the suffix "_1.png";
                // Itemid 19 is then resized to 94 by 94.
                TEPublicFunc.LoadGoodsByGoodsInfo(SpriteMain.transform, null, "icon/Ico_hm_" + mhInfo.KeyName + mhInfo.HeroID + "_1.png", true);

                if (smithyBaseResult.Itemid == 19)
                {
                    UISprite spriteMainUIS = SpriteMain.GetComponent<UISprite>();
                    spriteMainUIS.height = 94;
                    spriteMainUIS.width = 94;
                }
            }
            else if (smithyBaseResult.Part == 10)
            {
                // Part 10 icons are loaded with false as the last argument and sized to 68 by 68;
                // every other part passes true.
                UISprite spriteMainUIS = SpriteMain.GetComponent<UISprite>();
                MiniIconManager.Manager().LoadSpriteByName("icon/" + smithyBaseResult.Icon + ".png", SpriteMain.gameObject, false);
                spriteMainUIS.height = 68;
                spriteMainUIS.width = 68;
            }
            else
            {
                MiniIconManager.Manager().LoadSpriteByName("icon/" + smithyBaseResult.Icon + ".png", SpriteMain.gameObject, true);
            }

        }

        //消耗声望值
        if (labelItemCost != null) {
            // An entry whose Lv is at or below the player's Star shows its cost in white.
            // Otherwise the cost is gray and the text names the grade required, or shows text 3
            // when the lookup returns no star.
            if (smithyBaseResult.Lv <= BattleMateManger.getInstance().playerRaceP.Star)
            {
                labelItemCost.text = string.Format("x{0}", smithyBaseResult.Integral);
                labelItemCost.color = Color.white;
            }
            else
            {
                int stage;
                int grade;
                int star = 0;
                BattleMateManger.getInstance().GetGradeInfoByStars(smithyBaseResult.Lv, out star, out stage, out grade);
                if (star > 0)
                {
                    labelItemCost.text = string.Format(TELocalization.Localize("UIArenaLabel", "30"),
                    ArenaData.Instance().GetGradeNameOrGradeTitleByStateAndGrade(stage, grade, false));
                }
                else
                {
                    labelItemCost.text = TELocalization.Localize("UIPlayerInfo", "3");
                }
                labelItemCost.color = Color.gray;
            }
            

        }

        if (btnSpriteEx != null) {
            // Assigned on every refresh because rows are recycled between entries.
            btnSpriteEx.onClick = OnBtnClick;
        }

        if (spriteSign != null) {
            // Unlocked rows take the sign from the medal atlas, locked rows take the lock from the
            // star atlas, and the size is reset to the sprite's own.
            if (smithyBaseResult.Lv <= BattleMateManger.getInstance().playerRaceP.Star)
            {
                spriteSign.atlas = _spriteMedal[0].atlas;
                spriteSign.spriteName = "Arena_sprite_5";
            }
            else
            {
                spriteSign.atlas = m_SpriteStar1.atlas;
                spriteSign.spriteName = "Sprite_lock";
            }
            spriteSign.MakePixelPerfect();
        }

        item.SetActive(true);
        item.name = smithyBaseResult.Itemid.ToString();

        // The frame is hidden by default and shown only when a matching owned hero is found below.
        GameObject itemIcon = SpriteMain.parent.Find("frame").gameObject;
        itemIcon.SetActive(false);
        //有英雄碎片才显示碎片框
        object itemsResult = ActivityManger.Instance().getRewardObjectWithID(smithyBaseResult.Itemid);
        if (itemsResult != null)
        {
            string itemResultType = itemsResult.GetType().ToString();
            if (itemResultType == "GoodsInfo")
            {
                GoodsInfo goodsInfo = (GoodsInfo)itemsResult;
                if (goodsInfo != null && goodsInfo.Part == 10)
                {
                    // Takes the second and third digits of the goods ID as the hero id. For
                    // example, ID 10345 gives "03", which is 3.
                    int heroId = int.Parse(goodsInfo.ID.ToString().Substring(1, 2));
                    MyHeroInfo hero = GetHeroInfoById(heroId);
                    if (hero != null)
                    {
                        itemIcon.SetActive(true);
                        MiniIconManager.Manager().LoadSpriteByName("icon/Ico_hm_" + hero.KeyName + hero.HeroID + "_" + hero.Pz + ".png",
                            itemIcon.transform.Find("icon").gameObject, false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Finds the static hero with this ID and parses its KeyName without the first character; for
    /// example, "h12" gives 12. It returns the first owned hero with that HeroID whose clothes
    /// lookup is not null, or null.
    /// </summary>
    private MyHeroInfo GetHeroInfoById(int heroId){
        List<MyHeroInfo> shareHero = JalralinConfig.shared.GetHeroInfo();
        var staticHero = (from z in JalralinConfig.shared.heroStaticID
                          where z.ID == heroId
                          select z).FirstOrDefault();
        int z2 = int.Parse(staticHero.KeyName.Substring(1, staticHero.KeyName.Length - 1));
        for (int j = 0; j < shareHero.Count; j++)
        {
            if (shareHero[j].HeroID == z2)
            {
                var clothesInfos = ClothesInfo.GetManager().FindClothesByHero(shareHero[j]);
                if (clothesInfos == null)
                {
                    continue;
                }
                return shareHero[j];
            }
        }

        return null;
    }

    /// <summary>
    /// The parameters are only inputs to GetGradeInfoByStars, which overwrites all three. Here
    /// grade receives the output that UpdateExchangeItem calls stage, and lv receives the third
    /// output.
    /// </summary>
    private void SetMedalShow(int star, int grade, int lv) {

        BattleMateManger.getInstance().GetGradeInfoByStars(star, out  star, out grade, out lv);

        for (int i = 0; i < _spriteMedal.Count; i++)
        {
            if (_spriteMedal[i] != null)
            {
                // Grades 1 to 5 each pick a medal sprite; any other value leaves the current
                // sprite unchanged.
                switch (grade)
                {
                    case 1:
                        this._spriteMedal[i].spriteName = "Arena_sprite_qt_s";
                        break;
                    case 2:
                        this._spriteMedal[i].spriteName = "Arena_sprite_by_s";
                        break;
                    case 3:
                        this._spriteMedal[i].spriteName = "Arena_sprite_hj_s";
                        break;
                    case 4:
                        this._spriteMedal[i].spriteName = "Arena_sprite_bj_s";
                        break;
                    case 5:
                        this._spriteMedal[i].spriteName = "Arena_sprite_zs_s";
                        break;
                }
                _spriteMedal[i].MakePixelPerfect();
                // Flipped medals sit at x -0.5 and the others at 0.5, both at y 46, to offset the
                // flip.
                if (_spriteMedal[i].flip == UIBasicSprite.Flip.Horizontally)
                {
                    this._spriteMedal[i].transform.localPosition = new Vector2(-0.5f, 46);
                }
                else
                {
                    this._spriteMedal[i].transform.localPosition = new Vector2(0.5f, 46);
                }
            }


        }

        if (m_SpriteNum != null)
        {
            // The level maps in reverse order; for example, lv 2 shows n4. Values outside 1 to 5
            // keep the previous sprite.
            switch (lv)
            {
                case 1:
                    this.m_SpriteNum.spriteName = "Arena_sprite_n5";
                    break;
                case 2:
                    this.m_SpriteNum.spriteName = "Arena_sprite_n4";
                    break;
                case 3:
                    this.m_SpriteNum.spriteName = "Arena_sprite_n3";
                    break;
                case 4:
                    this.m_SpriteNum.spriteName = "Arena_sprite_n2";
                    break;
                case 5:
                    this.m_SpriteNum.spriteName = "Arena_sprite_n1";
                    break;
            }
            // Grades above 4 hide the level number entirely.
            if (grade > 4)
            {
                m_SpriteNum.enabled =false;
            }
            else
            {
                m_SpriteNum.enabled = true;
            }
            m_SpriteNum.MakePixelPerfect();
        }
        
        if (this.m_LabelStar != null) {
            this.m_LabelStar.text = star.ToString();
            // The numeric label is hidden when the star sprites can show the count. For example,
            // star 2 at grade 3 uses sprites, while star 7 shows "7" and the default case below
            // hides the sprites.
            if (star <= 3 && grade < 5)
            {
                m_LabelStar.enabled =false;
            }
            else
            {
                m_LabelStar.enabled = true;
            }
        }

        if (m_SpriteStar1 != null && m_SpriteStar2 != null && m_SpriteStar3 != null)
        {


            m_SpriteStar1.transform.parent.gameObject.SetActive(true);

            // Star counts 1 to 3 enable that many sprites; any other count hides the whole group.
            switch (star)
            {
                case 1:
                    m_SpriteStar1.enabled = true;
                    m_SpriteStar2.enabled = false;
                    m_SpriteStar3.enabled = false;
                    break;
                case 2:
                    m_SpriteStar1.enabled = true;
                    m_SpriteStar2.enabled = true;
                    m_SpriteStar3.enabled = false;

                    break;
                case 3:
                    m_SpriteStar1.enabled = true;
                    m_SpriteStar2.enabled = true;
                    m_SpriteStar3.enabled = true;
                    break;
                default:
                    m_SpriteStar1.transform.parent.gameObject.SetActive(false);
                    break;
            }

            //大师级别,没有星级显示
            if (grade > 4)
            {
                m_SpriteStar1.transform.parent.gameObject.SetActive(false);
            }
        }

    }


   

    /// <summary>
    /// Only re-runs the guide check.
    /// </summary>
    void createFinish() {
        this.ShowGuide();
    }

    /// <summary>
    /// Does nothing once the arena guide is finished or the window is inactive. Otherwise step -1
    /// is recorded and the guide dialog is opened, with SectionBack named as its callback; after
    /// that, the icon points at the first unfinished step, 0 or 1.
    /// </summary>
    public void ShowGuide()
    {
        if (!TEGuideManager.Manager().StepFinish(FuncEnum.Athletics) && this.gameObject.activeSelf)
        {
            if (!TEGuideManager.Manager().FinishByStep(FuncEnum.Athletics, -1))
            {//-1 引导进入
                TEGuideManager.Manager().AddStep(FuncEnum.Athletics, -1);
                NewHelpGuide.Manager().OpenGuidUI(22, 1, null, Vector3.zero, this.gameObject, "SectionBack", TESceneMagBase.GetManager().GetCurrentScene());
            }
            else
            {
                if (!TEGuideManager.Manager().FinishByStep(FuncEnum.Athletics, 0))
                {
                    ShowGuideIcon(this.transform, "Camera/Guide", true);
                    MoveToNextStep(this.transform, "Camera/Guide", 0);
                }
                else if (!TEGuideManager.Manager().FinishByStep(FuncEnum.Athletics, 1))
                {
                    ShowGuideIcon(this.transform, "Camera/Guide", true);
                    MoveToNextStep(this.transform, "Camera/Guide", 1);
                }
            }
        }
    }
    /// <summary>
    /// Called by the guide dialog; records step 0 and hides the icon.
    /// </summary>
    void SectionBack()
    {
        this.AddCurrentStep(0, false);
    }
    /// <summary>
    /// Records the step and sets the icon's visibility, but only while the guide is unfinished.
    /// </summary>
    void AddCurrentStep(int step, bool isShowGuide)
    {
        if (!TEGuideManager.Manager().StepFinish(FuncEnum.Athletics))
        {
            TEGuideManager.Manager().AddStep(FuncEnum.Athletics, step);
            ShowGuideIcon(this.transform, "Camera/Guide", isShowGuide);
        }
    }
    void ShowGuideIcon(Transform tran, string path, bool isShow)
    {
        Transform mTransform = tran.Find(path);
        // The path must exist under the given transform, because Find returns null otherwise.
        mTransform.gameObject.SetActive(isShow);
    }
    void MoveToNextStep(Transform tran, string path, int step)
    {
        Transform mTransform = tran.Find(path);
        // Step 0 centers the icon and step 1 moves it to (295, -280); other steps leave it where
        // it is.
        if (step == 0) {
            mTransform.transform.localPosition = new Vector3(0, 0, 0);
        } else if(step == 1) {
            mTransform.transform.localPosition = new Vector3(295, -280, 0);
        }
    }
}

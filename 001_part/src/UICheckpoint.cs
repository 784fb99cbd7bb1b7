/*
 * Drives a two-level PVE stage picker: a scrolling list of islands, and for a chosen island a list
 * of 30 stages in normal or hard mode, with a details pane, fight entry and a repeated-clear
 * (raid) panel. InstanceSelf builds the island list and chains the island model loads. Clicking an
 * island or calling OpenPoint goes through OpenPointList, which fills _pointList via CreatePoint
 * and then the reward and power readout via refreshPveItemsList. A global stage number maps to
 * island and local stage as sequence = island * 30 + local. _isNormal, _islandID, _point and
 * _pveData are the shared state that later handlers read, so _pveData must be set before the
 * details pane refreshes. Raids run on a 0.1 second tick from FixedUpdate, which sends one server
 * request at a time, and RaidCalled feeds the results list.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using EldaTix;
using GsmData;
using TEProtocol;

/// <summary>
/// One live instance is published through Instance in InstanceSelf and cleared when the window
/// closes from the island list or through CloseWindow.
/// </summary>
public class UICheckpoint : JalralinUICtrl
{
    // select island -> select copy
    public static UICheckpoint Instance;
    // first UI
    public Transform _mainTran;
    /// <summary>
    /// Island cells; UpdateIslands names each cell by its 0-based index, which OnClickIslan parses
    /// and GuideTran compares against 0.
    /// </summary>
    public TEWrapContent _wrapContentIsland;

    // second UI
    public TEWrapContent _wrapContentNormal;
    public TEWrapContent _wrapContentDiffl;

    /// <summary>
    /// While _secondLayer is active the stage list is showing; HandlerCamera, WhenRecieveEvent and
    /// OnClickBack branch on its activeSelf.
    /// </summary>
    public Transform _secondLayer;
    public Transform _panelScrollView;
    public Transform _Itemslist;

    public UILabel _secondName;        // 标题名字
    public UILabel _seconGeneralStar;  // 普通星星
    public UILabel _seconDifficultyStar;  // 困难星星
    public UISprite _seconSpriteLock;    // 锁

    public UILabel _starLabel;    // 星奖励UI上剩余星星数量
    public UILabel _starDiffLabel;    // 星奖励UI上剩余困难星星数量
    public UILabel _labelConsume;  //传送卷　

    public UILabel _labelTime;    //恢复时间
    public UILabel _labelNum;  //购买传送卷

    public Transform _modelParent;     // 模型
    public Transform _reelTips;        //卷轴tips

    public UISprite spriteF;           //体力进度

    public Animator spriteJ;            //加号动画

    public GameObject _effect;          //区域特效

    public Transform _panelRaids;       //扫荡按钮
    /// <summary>
    /// Results list in the raid panel: one row per finished raid plus, while raids remain, one
    /// pending row, each filled by UpdateRaid.
    /// </summary>
    public TEWrapContent _wrapContent;
    public Transform before;
    public Transform after;
    public UILabel labelTitle;
    public UILabel inputLabel;
    public UILabel labelJuan;
    public UISprite btnRaids;
    public UISprite raidsSpriteR;

    public Transform _btnNormal;
    public Transform _btnDiffl;
    public UILabel _labelCombat;//战斗力　
    public GameObject _spriteCombat; //战力不足图片

    public UILabel m_LblLevelName;    //关卡名字

    public Camera m_2dCamera;
    public Camera m_3dCamera;

    public UICamera _UICamera;

    public GameObject m_TR;
    public GameObject m_Top;
    public GameObject m_Bg;
    public GameObject m_Dot;
    public UIPanel m_Panel;
    public GameObject m_TopBg;
    public GameObject m_BottomBg;
    /// <summary>
    /// Looked up under the 2D camera on every read; the setter discards assignments.
    /// </summary>
    GameObject m_Mask
    {
        get
        {
            GameObject Go = _mainTran.Find("Camera/blurMask").gameObject;
            return Go;
        }
        set { }
    }

    /// <summary>
    /// Switches between the island view and the stage view. With flag true, or with flag false
    /// while the stage layer is open, it hides the top-right block and the island scroll, shows the
    /// 3D top bar and disables the mask collider. Only the remaining case restores the island view:
    /// it puts the 2D camera one depth below the 3D camera, calls CloseCameraEvent(false) and
    /// re-enables EasyTouch.
    /// </summary>
    void HandlerCamera(bool flag = false)
    {
        if (flag || (!flag && _secondLayer.gameObject.activeSelf))
        {
            CloseCameraEvent(true);
            m_TR.SetActive(false);
            m_Top.SetActive(true);
            _panelScrollView.gameObject.SetActive(false);
            m_Mask.GetComponent<BoxCollider>().enabled = false;
        }
        else if (!flag)
        {
            m_TR.SetActive(true);
            m_Top.SetActive(false);
            _panelScrollView.gameObject.SetActive(true);
            m_Mask.GetComponent<BoxCollider>().enabled = true;
            m_2dCamera.depth = m_3dCamera.depth - 1;
            CloseCameraEvent(false);
            TESceneMagBase.GetManager().ChangeEasyTouch(true);
        }
    }

    /// <summary>
    /// m_Dot and its UIPanel found here are the panel whose clip region ScrollBg animates;
    /// HandlerCamera(false) then sets the starting view.
    /// </summary>
    public override void Start()
    {
        base.Start();
        m_Dot = _secondLayer.Find("right_content/dot").gameObject;
        // The 3D camera is drawn one step after the 2D one; HandlerCamera keeps the same one-step
        // gap.
        m_3dCamera.depth = m_2dCamera.depth + 1;
        // Matches a 4:3 screen (width over height within 0.001 of 1.3333334, e.g. 1024x768) and
        // sets the 3D field of view to 66 for it.
        if (Mathf.Abs(((float)Screen.width / Screen.height) - (1.3333334f)) <= 0.001f)
        {
            m_3dCamera.fieldOfView = 66;
        }
        m_Panel = m_Dot.GetComponent<UIPanel>();
        HandlerCamera(false);
        JalralinCamera.shared.GenBlurTextrue((Texture tex) =>
        {
            return;
        });
    }

    public override void Awake()
    {
        base.Awake();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        // Pairs with the registration in UpdateSelf, so OnLevel is no longer called once the
        // window is destroyed.
        ClientEvent.singleton().unregisterEvent(EventId.NewFuncClear, OnLevel);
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
    /// Binds fields by fixed child paths of this window's prefab; renaming any node listed here
    /// leaves the matching field unset and breaks the handlers that use it.
    /// </summary>
    public override void SynInspector()
    {
        base.SynInspector();
        _mainTran = transform;

        _panelScrollView = _mainTran.Find("Camera/PanelScrollView");
        m_2dCamera = _mainTran.Find("Camera").GetComponent<Camera>();
        m_3dCamera = _mainTran.Find("3dCamera").GetComponent<Camera>();

        m_TR = _mainTran.Find("Camera/TR").gameObject;
        m_Top = _mainTran.Find("3dCamera/top").gameObject;
        m_Bg = _mainTran.Find("Camera/BG").gameObject;

        // Stage-layer content lives under the 3D camera, while island content lives under the 2D
        // camera.
        _secondLayer = m_3dCamera.transform.Find("parent/SecondLayer");
        _wrapContentIsland = _panelScrollView.Find("Items").GetComponent<TEWrapContent>();
        _wrapContentNormal = _secondLayer.Find("left_content/Move/Normal/NormalView/Items").GetComponent<TEWrapContent>();
        _wrapContentDiffl = _secondLayer.Find("left_content/Move/Diffl/DifflView/Items").GetComponent<TEWrapContent>();
        _Itemslist = _secondLayer.Find("right_content/dot/Scroll/UIGrid");

        _secondName = m_Top.transform.Find("title/LabelName").GetComponent<UILabel>();
        _seconGeneralStar = _secondLayer.Find("left_content/frame/LabelGeneralStar").GetComponent<UILabel>();
        _seconDifficultyStar = _secondLayer.Find("left_content/frame/LabelDifficultyStar").GetComponent<UILabel>();
        _seconSpriteLock = _secondLayer.Find("info/SpriteLock").GetComponent<UISprite>();

        _starLabel = m_TR.transform.Find("Normal/Label").GetComponent<UILabel>();
        _starDiffLabel = m_TR.transform.Find("Diff/Label").GetComponent<UILabel>();
        _labelConsume = _secondLayer.Find("right_content/dot/frame/LabelNum").GetComponent<UILabel>();

        _labelTime = _reelTips.Find("LabelTime").GetComponent<UILabel>();
        _labelNum = _reelTips.Find("LabelNum").GetComponent<UILabel>();

        _modelParent = _secondLayer.Find("info/ModelParent");
        _reelTips = m_TR.transform.Find("Strength/SpriteTips");
        
        spriteF = m_TR.transform.Find("Strength/Sprite/SpriteF").GetComponent<UISprite>();
        spriteJ = m_TR.transform.Find("Strength/GameObject/SpriteJ").GetComponent<Animator>();

        before = _panelRaids.Find("PanelRaids/Before");
        after = _panelRaids.Find("PanelRaids/After");
        labelTitle = _panelRaids.Find("PanelRaids/LabelTitle").GetComponent<UILabel>();


        inputLabel = before.Find("Input/Label").GetComponent<UILabel>();
        labelJuan = before.Find("LabelJuan").GetComponent<UILabel>();
        btnRaids = _secondLayer.Find("right_content/dot/frame/BtnRaids").GetComponent<UISprite>();
        raidsSpriteR = _secondLayer.Find("right_content/dot/frame/BtnRaids/SpriteR").GetComponent<UISprite>();
        m_LblRaids = _panelRaids.Find("PanelRaids/BG/BtnStar/Label").GetComponent<UILabel>();
        m_LblLevelName = _secondLayer.Find("right_content/dot/frame/level_name").GetComponent<UILabel>();

        m_TopBg = _secondLayer.Find("right_content/scroll/top").gameObject;
        m_BottomBg = _secondLayer.Find("right_content/scroll/bottom").gameObject;
        m_Normal = m_3dCamera.transform.Find("parent/SecondLayer/left_content/frame/BtnNormal").gameObject;
        m_Deff = m_3dCamera.transform.Find("parent/SecondLayer/left_content/frame/BtnDiffl").gameObject;
    }
    // public island index
    public Dictionary<int, GameObject> _islands = new Dictionary<int, GameObject>();
    /// <summary>
    /// Current mode: true for normal stages (data difficulty 0), false for hard (difficulty 1).
    /// CreatePoint, refreshPveItemsList and the switch and raid handlers read it.
    /// </summary>
    bool _isNormal = true;

    //current island index
    int _islandID;

    // private List
    List<PveParam> _pointList = new List<PveParam>();
    // Items 信息 比如 固定类型 事件类型
    // 1 == EVENT  2 == FIX 
    //1.item道具类型2.道具id3.道具数量4.道具品质5.道具类型 1=EVENT  2=FIX
    List<List<object>> _selectedItemsList = new List<List<object>>();

    // count create Islands
    int MaxListIndex = 4;

    PveParam _pveData;                      // current pve data
    Transform _lastPoint;                   // prefab last pve data
    /// <summary>
    /// 0-based index of the selected stage cell, or -1 for none; OnClickPoint ignores clicks on the
    /// cell whose name equals this value.
    /// </summary>
    int m_LastSelectIndex = -1;
    /// <summary>
    /// Star strip width per star in pixels: a 27 icon plus a 6 gap, so a 2-star stage gets 2 * 33 =
    /// 66.
    /// </summary>
    int m_StarIconWidth = 27, m_StarIconInterval = 6;

    /// <summary>
    /// Builds the island list and starts the chained model loads through IslandCreateFinish.
    /// CloseCameraEvent(true) here is paired with CloseCameraEvent(false) in IslandCreateFinish or,
    /// while the guide runs, in LoadFinish.
    /// </summary>
    public override void InstanceSelf()
    {
        CloseCameraEvent(true);

        _secondLayer.gameObject.SetActive(false);
        _panelScrollView.gameObject.SetActive(true);

        if (_wrapContentIsland != null)
        {
            Vector2 cellSize = new Vector2((float)Screen.width + 20, (float)Screen.height + 20);
            _wrapContentIsland.CreateFinish.Add(IslandCreateFinish);
            // Restarts the model chain at island 0; Loadland walks landIndex up to MaxListIndex.
            landIndex = 0;
            _wrapContentIsland.CreateItemsList(new Vector2(420, 600), 5, MaxListIndex, UpdateIslands);
        }
        UpdateSelf();
        Instance = this;
    }
    /// <summary>
    /// Resets the window to the island list each time it is shown. It refreshes the island cells
    /// and re-enables their colliders, reactivates island models that closing hid and hides the
    /// area effect. It also refreshes stamina and the star reward icons.
    /// </summary>
    public override void UpdateSelf()
    {
        _secondLayer.gameObject.SetActive(false);
        _panelScrollView.gameObject.SetActive(true);

        // Skipped while no island cells exist yet.
        if (_wrapContentIsland.GetDicItem.Count > 0)
        {
            _wrapContentIsland.RefreshList(MaxListIndex);
            _wrapContentIsland.ResetPosition();
            foreach (GameObject go in _wrapContentIsland.GetDicItem.Keys)
            {
                go.GetComponent<BoxCollider>().enabled = true;
            }
        }
        int count = 0;
        // Island models are only deactivated by closing and by fight entry, so they are turned
        // back on here; entries still null are models whose load has not finished.
        foreach (int index in _islands.Keys)
        {
            GameObject ins = null;
            _islands.TryGetValue(index, out ins);
            if (ins != null)
            {
                ins.SetActive(true);
                count++;
            }
        }


        // The area effect requested in OpenPointList is found under this path. The first time it
        // is found it is only cached; afterwards it is hidden.
        Transform tran = transform.Find("effectCamera/effectAnchor/PanelEffect");
        if (_effect == null && tran != null)
        {
            _effect = tran.gameObject;
        }
        else if (_effect != null)
        {
            _effect.SetActive(false);
        }

        SetModeShow(_isNormal);


        refreshStrength();

        // Subscribes OnLevel to NewFuncClear; OnDestroy removes the handler.
        ClientEvent.singleton().registerEvent(EventId.NewFuncClear, OnLevel);

        SetIcoState();

        // Leaves raid state stopped, so TimeUpdate sends no request after reopening.
        isStarRaid = false;

        _panelRaids.gameObject.SetActive(false);
    }
    /// <summary>
    /// On NewFuncClear, clears the wait indicator and, if the window is showing, starts the close
    /// sequence.
    /// </summary>
    void OnLevel(EventId eve, EventBase eveBase)
    {
        Wait.stopWait(true);
        if (gameObject.activeSelf)
        {
            OnClickClose();
        }
    }
    public UILabel m_LblRaids;
    /// <summary>
    /// The opened star reward window reports its close back here, so SetIcoState recomputes the
    /// reward icons.
    /// </summary>
    void RewardBack(TEWindow window)
    {
        window.GetComponent<starRewardUI>().onClose = OnRewardClose;
    }
    void OnRewardClose()
    {
        SetIcoState();
    }
    #region 岛屿界面
    /// <summary>
    /// Runs when the island cells are built. It starts sequential model loading, then either opens
    /// guide 6 step 3, whose LoadFinish callback re-enables camera events, or re-enables them
    /// directly.
    /// </summary>
    void IslandCreateFinish()
    {
        // 创建岛屿模型
        Loadland();

        if (!TEGuideManager.Manager().StepFinish(6) && gameObject.activeSelf)
        {
            GuideLogic();
        }
        else
        {
            CloseCameraEvent(false);
        }
    }
    /// <summary>
    /// Fills _pointList with the 30 stages of _islandID for the current mode and builds or
    /// refreshes the matching cell list. _pointList indexes are 0-based local stages, so callers
    /// read _pointList[point - 1] for a 1-based point. The first build registers RefreshFinish, so
    /// the list scrolls to the player's position once cells exist; later builds clear the selection
    /// and refresh in place.
    /// </summary>
    private void CreatePoint(bool isCloseCamera)
    {
        // create pointList
        _pointList.Clear();

        // 画布
        _wrapContentNormal.gameObject.SetActive(_isNormal);
        _wrapContentDiffl.gameObject.SetActive(!_isNormal);

        if (_isNormal)
        {
            // Island 0 covers sequences 1 to 30, island 1 covers 31 to 60 and island 2 covers 61
            // to 90.
            for (int i = _islandID * 30 + 1; i <= _islandID * 30 + 30; ++i)
            {
                PveParam pveData = PveDataInfo.Instance().GetPveParam(i, 0);
                _pointList.Add(pveData);
            }

            // A list with no cells has not been built for this mode yet.
            if (_wrapContentNormal.GetDicItem.Count < 1)
            {
                _wrapContentNormal.CreateFinish.Add(RefreshFinish);
                _wrapContentNormal.CreateItemsList(new Vector2(300, -80), 7, 30, UpdatePointItems);
            }
            else
            {
                // Clearing the remembered selection lets UpdatePointItems pick the cell at _point
                // again during the refresh.
                _lastPoint = null;
                m_LastSelectIndex = -1;
                _wrapContentNormal.RefreshList(30);
            }

        }
        else
        {
            for (int i = _islandID * 30 + 1; i <= _islandID * 30 + 30; ++i)
            {
                PveParam pveData = PveDataInfo.Instance().GetPveParam(i, 1);
                _pointList.Add(pveData);
            }

            if (_wrapContentDiffl.GetDicItem.Count < 1)
            {
                _wrapContentDiffl.CreateFinish.Add(RefreshFinish);
                _wrapContentDiffl.CreateItemsList(new Vector2(300, -80), 7, 30, UpdatePointItems);
            }
            else
            {
                _lastPoint = null;
                m_LastSelectIndex = -1;
                _wrapContentDiffl.RefreshList(30);
            }
        }

        HidePrefab();
        GuideLogicSelect();
    }
    /// <summary>
    /// Scrolls the active list to a stage derived from how many entries the player has in the easy
    /// or hard list, then marks it selected. Example: 45 easy entries on island 1 give 45 - 30 - 1
    /// = 14, the fifteenth cell. A result past 29 clamps to 29, and one below 0 clamps to 0.
    /// </summary>
    void HandlerInitPos()
    {
        int _point = FightManger.getInstance().EasyPveList.Count - _islandID * 30 - 1;
        if (!_isNormal)
        {
            _point = FightManger.getInstance().HardPveList.Count - _islandID * 30 - 1;
        }
        if (_point > 30 - 1)
        {
            _point = 29;
        }
        else if (_point < 0)
        {
            _point = 0;
        }

        // relsate items
        if (_isNormal)
        {
            _wrapContentNormal.ResetPosition(_point);
        }
        else
        {
            _wrapContentDiffl.ResetPosition(_point);
        }

        //first item enter prefab
        TEWrapContent tempWrapeContent = _isNormal ? _wrapContentNormal : _wrapContentDiffl;
        // The selection key is the cell name, which UpdatePointItems sets to the 0-based index.
        tempWrapeContent.ChangeSelectAction(_point + string.Empty);
    }
    #endregion
    #region 画岛屿
    /// <summary>
    /// Fills one island cell with its localized name, its normal and hard star totals out of 90 and
    /// its lock state. An island counts as open when its first normal stage (index * 30 + 1) has a
    /// record from GetGuanInfo; a locked island hides both star counts.
    /// </summary>
    void UpdateIslands(GameObject item, int index)
    {
        UIEventListener listener = item.GetComponent<UIEventListener>();
        Transform tran = item.transform;
        UILabel label = tran.Find("LabelName").GetComponent<UILabel>();
        UILabel generalStar = tran.Find("LabelGeneralStar").GetComponent<UILabel>();
        UILabel difficultyStar = tran.Find("LabelDifficultyStar").GetComponent<UILabel>();
        UISprite spriteLock = tran.Find("SpriteLock").GetComponent<UISprite>();

        if (label != null)
        {
            label.text = TELocalization.Localize("UIPoints", string.Format("2-{0}", index + 1));
        }

        if (listener != null)
        {
            listener.onClick = OnClickIslan;
        }
        if (generalStar != null)
        {
            // Star sums use difficulty 0 for normal and 1 for hard, per island index.
            generalStar.text = string.Format("{0}/90", FightManger.getInstance().GetGuanStars(0, index));
        }

        if (difficultyStar != null)
        {
            difficultyStar.text = string.Format("{0}/90", FightManger.getInstance().GetGuanStars(1, index));
        }
        if (spriteLock != null)
        {
            if (FightManger.getInstance().GetGuanInfo(index * 30 + 1, 0) != null)
            {
                spriteLock.enabled = false;
                generalStar.gameObject.SetActive(true);
                difficultyStar.gameObject.SetActive(true);
            }
            else
            {
                spriteLock.enabled = true;
                generalStar.gameObject.SetActive(false);
                difficultyStar.gameObject.SetActive(false);
            }
        }
        // OnClickIslan parses this name back to the island index, and the guide compares it
        // against 0.
        item.name = index.ToString();
    }
    /// <summary>
    /// Next island whose model Loadland fetches; InstanceSelf resets it to 0.
    /// </summary>
    int landIndex = 0;
    /// <summary>
    /// Loads island models one at a time. Each completed load increments landIndex and calls
    /// Loadland again, so island n starts only after island n-1 is parented. The chain stops at
    /// MaxListIndex, at an island whose ModelParent already has children, or at an index already
    /// present in _islands.
    /// </summary>
    void Loadland()
    {
        if (landIndex < MaxListIndex)
        {
            // island model parent
            Transform tranModel = _wrapContentIsland.GetItemsByIndex(landIndex).transform.Find("ModelParent");

            if (tranModel.childCount < 1)
            {
                GameObject ins = null;
                if (!_islands.TryGetValue(landIndex, out ins))
                {
                    // A null placeholder marks the load as in flight, so a second chain does not
                    // request the same model.
                    _islands[landIndex] = null;

                    // Prefab names are 1-based: island 0 loads ctFab_1.
                    LoadModelByName("uiModel/pve", string.Format("ctFab_{0}", landIndex + 1), tranModel, new Vector3(0.8f, 0.8f, 0.8f), landIndex, (Object initObj) =>
                    {
                        // instantiate with parent
                        GameObject insObj = (GameObject)initObj;
                        insObj.transform.parent = tranModel;

                        landIndex++;
                        Loadland();
                    });
                }
            }
        }
    }
    #endregion

    #region 画关卡点
    // point prefab call back
    void UpdatePointItems(GameObject item, int index)
    {
        // index is the 0-based local stage, so the cell shows _pointList[index].
        PveParam _data = _pointList[index];
        Transform tran = item.transform;
        // PveParam.difficulty is 1-based, so it is reduced by one for GetGuanInfo; a null record
        // means the stage is not open yet.
        GuankaInfo guanka = FightManger.getInstance().GetGuanInfo(_data.sequence, _data.difficulty - 1);



        UIEventListener listener = item.GetComponent<UIEventListener>();
        Transform tranNumber = tran.Find("LabelNum");
        UISprite bg = tran.Find("SpriteBg").GetComponent<UISprite>();
        GameObject spriteStar = tran.Find("Sprite").gameObject;
        GameObject spriteLock = tran.Find("SpriteLock").gameObject;

        if (listener != null)
        {
            listener.onClick = OnClickPoint;
        }
        if (tranNumber != null)
        {
            tranNumber.gameObject.SetActive(true);
            tranNumber.GetComponent<UILabel>().text = string.Format(TELocalization.Localize("UIPublic", "135"), (index + 1).ToString());
        }

        // Locked stages show the lock, a black background and no stars; open ones show one star
        // segment per earned star.
        spriteLock.SetActive(guanka == null);
        if (guanka == null)
        {
            if (spriteStar != null)
            {
                spriteStar.SetActive(false);
            }
            bg.color = Color.black;
        }
        else
        {
            bg.color = Color.white;
            if (spriteStar != null)
            {
                spriteStar.SetActive(guanka.Stars != 0);
                // Width scales with stars, e.g. 3 stars give 3 * 33 = 99.
                spriteStar.GetComponent<UISprite>().width = guanka.Stars * (m_StarIconWidth + m_StarIconInterval);
            }
        }
        item.transform.localScale = Vector3.one;
        // The name carries the index that OnClickPoint parses and ChangeSelectAction matches.
        item.name = index.ToString();
        // The cell at the field _point becomes the selection unless one is already held; -1 in
        // m_LastSelectIndex forces it to be replaced.
        if (index == _point)
        {
            if (_lastPoint == null || m_LastSelectIndex == -1)
            {
                _lastPoint = item.transform;
                m_LastSelectIndex = index;
            }
        }
        else
        {
        }
    }

    // refresh pve items list
    void refreshPveItemsList(int level)
    {
        // Takes a 1-based local stage and fills the detail pane: level name, stamina cost, power
        // comparison and reward grid. The cost and power come from _pveData, so _pveData must
        // already point at the same stage. The local stage becomes a global sequence here, e.g.
        // local 5 on island 2 is 65.
        level = _islandID * 30 + level;
        _selectedItemsList.Clear();

        int _difficulty = 0;
        if (!_isNormal)
        {
            _difficulty = 1;
        }
        PveParam pveParam = PveDataInfo.Instance().GetPveParam(level, _difficulty);

        m_LblLevelName.text = pveParam.name;

        GuankaInfo guanka = FightManger.getInstance().GetGuanInfo(level, _difficulty);
        bool isClear = false;
        // isClear is true while the stage has no stars yet (no record, or 0 stars); it selects
        // which reward types are listed below.
        if ((guanka == null) || (guanka != null && guanka.Stars == 0))
        {
            isClear = true;
        }
        TEPublicFunc.UpdateAllHeroParam();

        _labelConsume.text = string.Format(TELocalization.Localize("UIPoints", "9"), _pveData.strength.ToString());
        string colorStr = "ffff00";
        string maxPower = TEPublicFunc.getPKMaxPower();
        // Only the first comma-separated field of the max power string is used; dif becomes that
        // value divided by the stage's required power.
        float dif = float.Parse(TEStaticDataManger.getInstance().splitByStr(maxPower, ",")[0]);
        dif = dif / _pveData.power;

        string power = _pveData.power.ToString();
        // Colour bands: a ratio of at least 1.1 is green, strictly between 0.9 and 1.1 is yellow,
        // and at most 0.9 is red. Example: 8000 against 10000 gives 0.8, red with the value shown.
        // Below 0.7 the value is blanked, and the label gives way to _spriteCombat.
        if (dif < 1.1f && dif > 0.9f)
        {
            colorStr = "ffff00";
        }
        else if (dif >= 1.1f)
        {
            colorStr = "00ff00";
        }
        else if (dif <= 0.9F)
        {
            colorStr = "ff0000";
            if (dif < 0.7f)
            {
                power = string.Empty;
            }
        }
        _spriteCombat.SetActive(dif < 0.7f);
        _labelCombat.gameObject.SetActive(dif >= 0.7f);
        _labelCombat.text = string.Format(TELocalization.Localize("UIPoints", "14"), colorStr, power);

        int num = -1;
        int interval = 128;
        List<List<object>> data = ActivityManger.Instance().getRewardList(pveParam.rewardId, -1);
        // Hide prefab
        for (int i = 0; i < _Itemslist.childCount; ++i)
        {
            // Hides every grid child first, so entries left over from a stage with more rewards do
            // not stay visible.
            _Itemslist.GetChild(i).gameObject.SetActive(false);
        }
        for (int i = 0; i < data.Count; ++i)
        {
            List<object> list = data[i];
            int type = (int)list[4];

            // Reward type filter: before the first clear, types 1 and up are listed; after it,
            // type 0 and types above 1. Type 1 therefore appears only before the first clear, and
            // type 0 only after it.
            if (((isClear && type >= 1) || (!isClear && (type == 0 || type > 1))))
            {
                num++;
                // Grid entries are named by their position. Children from earlier calls are
                // reused, and entry 0 is cloned for new slots 128 units apart, so the third shown
                // reward sits at x = 256.
                Transform tran = _Itemslist.Find(string.Empty + num);
                if (tran == null)
                {
                    Transform temp = _Itemslist.transform.Find("0");
                    tran = ((GameObject)Instantiate(temp.gameObject)).transform;
                    tran.parent = temp.parent;
                    tran.name = string.Empty + num;
                    tran.localScale = Vector3.one;
                    tran.localPosition = new Vector3(interval * num, temp.localPosition.y, 0);
                }

                tran.gameObject.SetActive(true);
                MiniIconManager.Manager().LoadSpriteByName("icon/" + list[1] + ".png", tran.Find("Icon").gameObject, false);

                UILabel labelNum = tran.Find("Num").GetComponent<UILabel>();
                labelNum.text = "X" + list[2];

                UISprite sp = tran.Find("pz").GetComponent<UISprite>();
                sp.spriteName = "pz_1";
                sp.color = HeroInfoMan.GetPZColorByIndex((int)list[3]);

                UILabel name = tran.Find("Name").GetComponent<UILabel>();
                name.text = ActivityManger.Instance().getRewardItemName(ref list, true);
                // Kept in display order, so BtnSelectItems can index this list by the clicked
                // entry's name.
                _selectedItemsList.Add(list);
            }

        }

    }
    #endregion
    #region 指数变化
    /// <summary>
    /// Raises the pressed sprite of the active mode's button above the other one. On an unlocked
    /// island it also shows only the star count for that mode.
    /// </summary>
    void SetModeShow(bool mode)
    {
        GameObject normalH = _btnNormal.Find("Press").gameObject;
        GameObject normalL = _btnNormal.Find("Sprite").gameObject;
        GameObject difficultH = _btnDiffl.Find("Press").gameObject;
        GameObject difficultL = _btnDiffl.Find("Sprite").gameObject;

        normalH.GetComponent<UISprite>().depth = mode ? 1 : 0;
        difficultH.GetComponent<UISprite>().depth = mode ? 0 : 1;

        if (FightManger.getInstance().GetGuanInfo(_islandID * 30 + 1, 0) != null)
        {
            _seconGeneralStar.gameObject.SetActive(mode);
            _seconDifficultyStar.gameObject.SetActive(!mode);
        }
    }

    /// <summary>
    /// Styles the mode buttons by toggling the pressed and idle sprites of both buttons on and off
    /// instead of changing depth.
    /// </summary>
    void ChangeButtonSta(bool mode)
    {
        GameObject normalH = _btnNormal.Find("Press").gameObject;
        GameObject normalL = _btnNormal.Find("Sprite").gameObject;
        GameObject difficultH = _btnDiffl.Find("Press").gameObject;
        GameObject difficultL = _btnDiffl.Find("Sprite").gameObject;

        normalH.SetActive(!mode);
        difficultH.SetActive(mode);
        normalL.SetActive(mode);
        difficultL.SetActive(!mode);
    }
    #endregion
    #region 开启单项界面
    /// <summary>
    /// Assigned as the window's event callback in OpenPointList; re-applies the stage-view camera
    /// setup when an event arrives while the stage layer is open.
    /// </summary>
    void WhenRecieveEvent()
    {
        if (_secondLayer.gameObject.activeSelf)
        {
            HandlerCamera(true);
        }
    }
    #region 体力
    /// <summary>
    /// Updates the stamina readout. Capacity is base MaxStrength plus the VIP bonus, e.g. 30 of 60
    /// gives a fill of 0.5. The timer text is the full message at capacity and otherwise the time
    /// left until NextStrength. The purchase label shows 5 minus the purchases made.
    /// </summary>
    public void refreshStrength()
    {
        int strength = FightManger.getInstance().FightData.MaxStrength + JalralinAccount.Manager().GetVipItemValue(AccountParamS.Strength);
        UILabel label = m_TR.transform.Find("Strength/Num").GetComponent<UILabel>();
        label.text = string.Format("{0}/{1}", FightManger.getInstance().FightData.Strength, strength);
        spriteF.fillAmount = FightManger.getInstance().FightData.Strength * 1.0f / strength;
        // The plus-button animation runs only at 0 stamina or less, and is moved back to its
        // origin whenever it is on.
        spriteJ.enabled = FightManger.getInstance().FightData.Strength <= 0;
        if (spriteJ.enabled)
        {
            spriteJ.transform.localPosition = Vector3.zero;
        }

        int timeSpan = TEServerTimer.Instance().CurrentRecordLocal();
        _labelTime.gameObject.SetActive(false);

        if (FightManger.getInstance().FightData.Strength >= strength)
        {
            _labelTime.text = TELocalization.Localize("UIPlunder", "3");
        }
        else
        {
            // Seconds to the next point are NextStrength minus the current local server time.
            _labelTime.text = string.Format(TELocalization.Localize("UIPlunder", "1"), JalralinDirector.timeRecentlyToString((long)(FightManger.getInstance().FightData.NextStrength - timeSpan), 1));
        }

        _labelNum.text = string.Format(TELocalization.Localize("UIPlunder", "2"), 5 - FightManger.getInstance().FightData.BuyStrength);
    }
    #endregion

    /// <summary>
    /// Opens the stage view for islandId at a 1-based local point (1..30) in the current mode.
    /// Order matters: CreatePoint must fill _pointList before _pveData is read from it, and
    /// _pveData must be set before refreshPveItemsList uses its cost and power. Afterwards the list
    /// scrolls to the point and the raid button is tinted by eligibility.
    /// </summary>
    public void OpenPointList(int islandId, int point)
    {
        GameObject ins = null;
        _islands.TryGetValue(islandId, out ins);

        _secondLayer.gameObject.SetActive(true);
        _panelScrollView.gameObject.SetActive(false);


        #region 关闭单项界面
        GetComponent<TEWindow>()._whenRecieveEvent = WhenRecieveEvent;
        #endregion
        HandlerCamera(true);

        TEPublicFunc.FillLabel(_secondLayer, "Bg/Label", TELocalization.Localize("UIPoints", "34"), true);

        _secondName.text = TELocalization.Localize("UIPoints", "2-" + (islandId + 1));
        _seconGeneralStar.text = string.Format("{0}/90", FightManger.getInstance().GetGuanStars(0, islandId));
        _seconDifficultyStar.text = string.Format("{0}/90", FightManger.getInstance().GetGuanStars(1, islandId));

        // The first opening requests the area effect through a PathEffect event, and EffectLoad
        // caches it; later openings just show it.
        if (_effect == null)
        {
            EntranceEffectEvent ev = new EntranceEffectEvent(transform, new Vector3(297, -226, -10), Vector3.one * 138, "PanelEffect", "UIEffect/pve/Plunder_2", EffectLoad);
            ClientEvent.singleton().sendEvent(EventId.PathEffect, ev);
        }
        else
        {
            _effect.SetActive(true);
        }

        SetModeShow(_isNormal);

        // Locked island: shows the lock and hides both star counts, overriding SetModeShow above.
        if (FightManger.getInstance().GetGuanInfo(islandId * 30 + 1, 0) != null)
        {
            _seconSpriteLock.enabled = false;
        }
        else
        {
            _seconSpriteLock.enabled = true;

            _seconGeneralStar.gameObject.SetActive(false);
            _seconDifficultyStar.gameObject.SetActive(false);
        }

        CreatePoint(true);

        // Points are 1-based, so point 1 reads _pointList[0].
        _pveData = _pointList[point - 1];
        refreshPveItemsList(point);

        // relsate items
        if (_isNormal)
        {
            _wrapContentNormal.ResetPosition(point - 1);
            _wrapContentNormal.ChangeSelectAction((point - 1) + string.Empty);
        }
        else
        {
            _wrapContentDiffl.ResetPosition(point - 1);
            _wrapContentDiffl.ChangeSelectAction((point - 1) + string.Empty);
        }

        GuankaInfo guanka = FightManger.getInstance().GetGuanInfo(_pveData.sequence, _pveData.difficulty - 1);
        int states = 0;
        if (guanka != null)
        {
            states = guanka.Stars;
        }
        int vip = JalralinAccount.Manager().MyInfo.VipLevel;
        // Raid eligibility: no record or 0 stars always tints the button black. Below VIP 3 a
        // stage needs 3 stars; at VIP 3 or above any star is enough. OnClickSwitch, HanderState
        // and OnClickRaids apply the same test.
        if (guanka == null || states < 1 || (states < 3 && vip < 3) || (states < 1 && vip >= 3))
        {
            btnRaids.color = raidsSpriteR.color = Color.black;
        }
        else
        {
            btnRaids.color = raidsSpriteR.color = Color.white;
        }
    }

    /// <summary>
    /// Called once the stage cells are first created, so the first scroll and selection happen only
    /// after the cells exist.
    /// </summary>
    void RefreshFinish()
    {
        HandlerInitPos();
    }

    #endregion

    /// <summary>
    /// Loads a prefab from an asset bundle and instantiates it under parent with zero position and
    /// rotation and the given scale. It stores the result in _islands under index and hands it to
    /// delFunc. The prefab must carry JalralinShowModel, whose rotation flag is turned off.
    /// </summary>
    public void LoadModelByName(string path, string fileName, Transform parent, Vector3 scale, int index, JalralinResLoaderManager.OnSynDone delFunc)
    {
        JalralinResLoaderManager.LoadAssetBundle(path, fileName, false, true, typeof(GameObject), (Object obj) =>
        {
            GameObject go = (GameObject)Instantiate((GameObject)obj);
            go.transform.parent = parent;
            go.name = fileName;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = scale;
            go.transform.localEulerAngles = Vector3.zero;
            this._islands[index] = go;

            go.GetComponent<JalralinShowModel>()._isRota = false;

            delFunc(go);

        });
    }

    /// <summary>
    /// Sets the normal and hard star reward icons and counters. For each difficulty it walks the
    /// reward tiers in order (ids 101 onward for hard, 1 onward for normal, at most 100) and stops
    /// at the first unclaimed tier or at a missing id. Example: tiers 10, 20 and 30 with 25 stars
    /// and only tier 10 claimed. Tier 10 passes; tier 20 is reached but unclaimed, so the icon
    /// animates and the label shows 25/20.
    /// </summary>
    public void SetIcoState()
    {
        UISprite Top = m_TR.transform.Find("IconN").GetComponent<UISprite>();
        UISprite Bottom = m_TR.transform.Find("IconD").GetComponent<UISprite>();
        UISpriteAnimation topAni = Top.GetComponent<UISpriteAnimation>();
        UISpriteAnimation bottomAni = Bottom.GetComponent<UISpriteAnimation>();


        for (int i = 0; i < 100; i++)
        {
            bool b1 = false;
            starRewardParam tempItem = PveDataInfo.Instance().GetStarRewardParam(100 + i + 1);
            if (tempItem == null)
            {
                break;
            }
            if (FightManger.getInstance().GetGuanAllStars(1) >= tempItem.StarNum)
            {
                b1 = !FightManger.getInstance().isGetStarReward(1, tempItem.StarNum);
            }
            _starDiffLabel.text = string.Format("{0}/{1}", FightManger.getInstance().GetGuanAllStars(1), tempItem.StarNum);
            bottomAni.enabled = b1;
            // A reached but unclaimed tier keeps its animation and ends the walk; otherwise the
            // static sprite is shown, and the walk continues only past tiers already claimed.
            if (!b1)
            {
                Bottom.spriteName = "Ka_7x1";
            }
            else if (b1)
            {
                break;
            }
            if (!FightManger.getInstance().isGetStarReward(1, tempItem.StarNum))
            {
                break;
            }
        }
        for (int i = 0; i < 100; i++)
        {
            starRewardParam tempItem = PveDataInfo.Instance().GetStarRewardParam(0 + i + 1);
            if (tempItem == null)
            {
                break;
            }
            bool b = false;

            if (FightManger.getInstance().GetGuanAllStars(0) >= tempItem.StarNum)
            {
                b = !FightManger.getInstance().isGetStarReward(0, tempItem.StarNum);
            }
            _starLabel.text = string.Format("{0}/{1}", FightManger.getInstance().GetGuanAllStars(0), tempItem.StarNum);
            topAni.enabled = b;
            if (!b)
            {
                Top.spriteName = "Ka_7x1";
            }
            else if (b)
            {
                break;
            }
            if (!FightManger.getInstance().isGetStarReward(0, tempItem.StarNum))
            {
                break;
            }
        }
    }

    #region 切换难度
    /// <summary>
    /// Tilts each active draggable stage cell in both lists to 8 degrees about the Y axis.
    /// </summary>
    void HidePrefab()
    {
        UIDragScrollView[] diff = _wrapContentDiffl.transform.GetComponentsInChildren<UIDragScrollView>();
        foreach (UIDragScrollView tran in diff)
        {
            tran.transform.localEulerAngles = new Vector3(0, 8);
        }

        UIDragScrollView[] normal = _wrapContentNormal.transform.GetComponentsInChildren<UIDragScrollView>();
        foreach (UIDragScrollView tran2 in normal)
        {
            tran2.transform.localEulerAngles = new Vector3(0, 8);
        }
    }
    /// <summary>
    /// Shows the list for the current mode and slides the two list holders over 0.2 seconds. In
    /// normal mode the normal holder moves in to x 15 and the hard holder out to 685; in hard mode
    /// the normal holder moves to -685 and the hard holder to 0. Meanwhile the hard holder's parent
    /// panel fades from 0 to 1.
    /// </summary>
    void SwitchDiff()
    {
        Transform tran1 = _wrapContentNormal.transform.parent.parent;
        Transform tran2 = _wrapContentDiffl.transform.parent.parent;

        GameObject go = tran2.parent.gameObject;

        go.GetComponent<UIPanel>().alpha = 0;
        _wrapContentNormal.gameObject.SetActive(_isNormal);
        _wrapContentDiffl.gameObject.SetActive(!_isNormal);

        if (_isNormal)
        {
            TweenPosition.Begin(tran1.gameObject, 0.2f, new Vector3(15, tran1.transform.localPosition.y)).callWhenFinished = "WhenTweenFinished";
            TweenPosition.Begin(tran2.gameObject, 0.2f, new Vector3(685, tran2.transform.localPosition.y));
        }
        else
        {
            TweenPosition.Begin(tran1.gameObject, 0.2f, new Vector3(-685, tran1.transform.localPosition.y));
            TweenPosition.Begin(tran2.gameObject, 0.2f, new Vector3(0, tran2.transform.localPosition.y)).callWhenFinished = "WhenTweenFinished";
        }

        TweenAlpha.Begin(go, 0.2f, 1);
        tran1.parent.GetComponent<UIPanel>().Refresh();
        tran1.parent.GetComponent<UIPanel>().Invalidate(true);

        HidePrefab();
    }

    void WhenTweenFinished()
    {

    }
    #endregion

    #region Effects

    /// <summary>
    /// Ignores the passed object, re-finds the effect by its path under effectAnchor and caches it
    /// in _effect.
    /// </summary>
    private void EffectLoad(GameObject ef)
    {
        ef = transform.Find("effectCamera/effectAnchor/PanelEffect").gameObject;
        _effect = ef;
    }


    void CreateFinish()
    {
        SwitchDiff();
    }

    #endregion
    float localTimeCount = 0;
    int pressTime;
    /// <summary>
    /// Accumulates real frame time and runs TimeUpdate once per 0.1 seconds, keeping the remainder,
    /// so raid timing counts in 0.1 second ticks; at most one tick runs per call.
    /// </summary>
    void FixedUpdate()
    {
        float localDetals = RealTime.deltaTime;
        localTimeCount += localDetals;

        if (localTimeCount > 0.1f)
        {
            localTimeCount -= 0.1f;
            TimeUpdate();
        }
    }

    public Transform _targetStar;
    public Transform _tranDiffl;
    public Transform _tranNormal;
    int _point = 0;
    /// <summary>
    /// Opens a stage from a global 1-based sequence and a difficulty, where values above 1 become 1
    /// and values below 0 become 0. Example: point 65 with difficulty 0 gives _islandID = 64 / 30 =
    /// 2 and local point 65 - 60 = 5. StarAmin runs 0.8 seconds after opening.
    /// </summary>
    public void OpenPoint(int point, int difficulty)
    {
        if (point < 1)
        {
            point = 1;
        }
        if (difficulty > 1)
        {
            difficulty = 1;
        }
        if (difficulty < 0)
        {
            difficulty = 0;
        }

        if (difficulty == 0)
        {
            _isNormal = true;
        }
        else
        {
            _isNormal = false;
        }
        _islandID = (point - 1) / 30;
        point -= (_islandID * 30);

        OpenPointList(_islandID, point);
        refreshPveItemsList(point);

        Invoke("StarAmin", .8f);
    }
    /// <summary>
    /// Tuning for ScrollBg: the clip height swings between m_Max 401 and m_Min 1, the top
    /// background between 140 and -56, and the bottom background between -255 and -56, moving 200
    /// units over a pass.
    /// </summary>
    float m_ScrollSpeed = 200;
    float m_TopBgMaxY = 140;
    float m_BgMinY = -56;
    float m_BottomBgMinY = -255;
    Vector4 m_V4 = new Vector4();
    float m_Max = 401;
    float m_Min = 1;
    float m_Time = 0.4f;
    /// <summary>
    /// Animates the dot panel's clip height and the top and bottom backgrounds over 0.5 seconds
    /// with InQuint easing. With flag true it collapses: the height runs from 401 toward 0 and both
    /// backgrounds close toward -56; with flag false it opens from -56. The first completion sets
    /// the minimum height and calls ScrollBg(false); the second sets the maximum, sets m_Start and
    /// stops. m_Count must therefore be 0 before a closing pass.
    /// </summary>
    void ScrollBg(bool flag)
    {
        m_TopBg.transform.localPosition = new Vector3(-40.5f, flag ? m_TopBgMaxY : m_BgMinY, 87.5f);
        m_BottomBg.transform.localPosition = new Vector3(-36, flag ? m_BottomBgMinY : m_BgMinY, 82.5f);

        TEPublicFunc.DoVirtualFloat(0, 1, .5f, (float s) =>
        {
            if (flag)
            {
                m_V4.w = m_Max * (1 - s);
            }
            else
            {
                m_V4.w = m_Max * s;
            }
            // Keeps the clip height above zero by replacing anything at or below 0.1 with 1.
            if (m_V4.w <= 0.1f)
            {
                m_V4.w = 1;
            }
            m_Panel.baseClipRegion = m_V4;
            Vector3 top = m_TopBg.transform.localPosition;
            Vector3 bottom = m_BottomBg.transform.localPosition;
            float v = 0;
            v = (m_ScrollSpeed) * s;
            if (flag)
            {
                top.y = m_TopBgMaxY - v;
                bottom.y = m_BottomBgMinY + v;
            }
            else
            {
                top.y = m_BgMinY + v;
                bottom.y = m_BgMinY - v;
            }
            // Clamping stops the backgrounds crossing -56; with v = 200 * s, the top reaches -56
            // from 140 at s = 0.98.
            top.y = Mathf.Clamp(top.y, m_BgMinY, m_TopBgMaxY);
            bottom.y = Mathf.Clamp(bottom.y, m_BottomBgMinY, m_BgMinY);
            m_TopBg.transform.localPosition = top;
            m_BottomBg.transform.localPosition = bottom;
        }, Ease.InQuint).OnComplete(() =>
        {
            m_Count++;
            if (m_Count == 1)
            {
                m_V4.w = m_Min;
                m_Flag = false;
            }
            else if (m_Count == 2)
            {
                m_V4.w = m_Max;
                m_Flag = true;
                m_Start = true;
                return;
            }
            ScrollBg(false);
        });
    }
    /// <summary>
    /// Flies earned stars from a stage cell to the mode's star counter. It does anything only after
    /// EnterFight has set lastFight. The count is the stage's current stars minus previousStar,
    /// e.g. 1 before and 3 now sends 2 clones, the second delayed 0.2 seconds. Clones named 0C, 1C
    /// and 2C from an earlier run are destroyed first.
    /// </summary>
    void StarAmin()
    {
        if (lastFight != 0)
        {
            TEWrapContent temp = null;
            Vector3 local, sta;
            local = new Vector3();
            sta = new Vector3();
            // 最后一场战斗位置

            GuankaInfo pveInfo = new GuankaInfo();

            // del  last 
            for (int i = 0; i < 3; i++)
            {
                Transform last = _targetStar.parent.Find(i + "C");
                if (last != null)
                {
                    DestroyImmediate(last.gameObject);
                }
            }

            // Each mode picks its own star sprite, destination transform and list.
            if (_isNormal)
            {
                _targetStar.GetComponent<UISprite>().spriteName = "TC_Ystar";
                sta = _targetStar.parent.InverseTransformPoint(_tranNormal.position);
                temp = _wrapContentNormal;
            }
            else
            {
                _targetStar.GetComponent<UISprite>().spriteName = "TC_Rstar";
                sta = _targetStar.parent.InverseTransformPoint(_tranDiffl.position);
                temp = _wrapContentDiffl;
            }
            // If the current stage is the one last fought, stars start from its cell. Otherwise
            // they start from the cell before it, using the previous sequence, unless _point - 1
            // is not above 0, in which case the current cell is used.
            if (_pveData.levelId == lastFight)
            {
                local = temp.GetItemsByIndex(_point).transform.position;
                pveInfo = FightManger.getInstance().GetGuanInfo(_pveData.sequence, _pveData.difficulty - 1);
            }
            else if (_point - 1 > 0)
            {
                {
                    local = temp.GetItemsByIndex(_point - 1).transform.position;
                    pveInfo = FightManger.getInstance().GetGuanInfo(_pveData.sequence - 1, _pveData.difficulty - 1);
                }
            }
            else
            {
                local = temp.GetItemsByIndex(_point).transform.position;
                pveInfo = FightManger.getInstance().GetGuanInfo(_pveData.sequence, _pveData.difficulty - 1);
            }


            // Source and destination are both in the star parent's local space before tweening.
            local = _targetStar.parent.InverseTransformPoint(local);

            for (int i = 0; i < pveInfo.Stars - previousStar; i++)
            {
                GameObject go = Instantiate(_targetStar.gameObject) as GameObject;
                Transform tran = go.transform;
                tran.parent = _targetStar.parent;
                tran.localScale = _targetStar.localScale;
                tran.localEulerAngles = _targetStar.localEulerAngles;
                tran.localPosition = local;
                tran.name = i + "C";

                go.SetActive(true);
                go.GetComponent<UISprite>().depth = 60;
                TweenPosition tp = TweenPosition.Begin(go, 0.4f, sta);
                tp.delay = i * 0.2f;
            }
        }
    }

    #region pve点击按钮
    #region 关卡碰撞
    /// <summary>
    /// One 0.1 second tick of the raid panel. Holding + or - repeats the step on each tick after 5
    /// ticks (0.5 seconds). Every 11 ticks while a row is pending, the countdown shows 3 -
    /// raidDownTime / 10 in integer division, e.g. 12 gives 2. Once more than 15 ticks have passed
    /// since the last request, with a raid running, raids remaining and no reply awaited, it checks
    /// bag space and sends the next raid.
    /// </summary>
    void TimeUpdate()
    {
        if (isNumChange)
        {
            pressTime++;
        }
        if (pressTime >= 5)
        {
            // Same step rule as OnclickNumChange: + applies only while the current cost is below
            // stamina, and - only above zero.
            strengthNum = needNum * raidNum;
            if ((numChangeObj).name == "Btn+" && strengthNum < FightManger.getInstance().FightData.Strength)
            {
                raidNum++;
            }
            else if ((numChangeObj).name == "Btn-" && raidNum > 0)
            {
                raidNum--;
            }
            strengthNum = needNum * raidNum;
            labelJuan.text = string.Format(TELocalization.Localize("UIPoints", "15"), strengthNum, FightManger.getInstance().FightData.Strength);
            inputLabel.text = raidNum.ToString();
        }

        raidDown++;
        if (raidDown > 10 && isDowning)
        {
            raidDown = 0;
            raidTime.text = (3 - raidDownTime / 10).ToString();
        }

        raidDownTime++;
        if (raidDownTime > 15 && isStarRaid && raidNum > 0 && megReturn)
        {
            if (effectXXX == null)
            {
                effectXXX = transform.Find("effectCamera/effectAnchor/EffectXXX");
            }

            raidDownTime = 0;
            if (isDowning)
            {
                isDowning = false;
            }
            // megReturn stays cleared until RaidCalled, so at most one request is outstanding.
            if (JudgeBagNum())
            {
                megReturn = false;
                Wait.startWait(TELocalization.Localize("UIPoints", "17"));
                // 发送扫荡请求
                FightManger.getInstance().sendVisitRaidFinishBattleAction(_pveData.levelId, RaidCalled);
            }
        }
    }

    #region 扫荡

    /// <summary>
    /// Raid panel state. needNum is the stamina per raid and strengthNum the total cost of raidNum
    /// raids. isNumChange and numChangeObj track a held step button, and isStarRaid is true while
    /// raids are running.
    /// </summary>
    bool isPressFight;
    bool isNumChange;
    GameObject numChangeObj;
    int strengthNum;
    int needNum;
    bool isStarRaid;
    #region 扫荡回掉

    UILabel btnLabel;

    UILabel labelJuanS;
    public UILabel _labelSurplus;
    public BoxCollider[] boxColliders;
    Transform effectXXX;
    /// <summary>
    /// False while a raid request awaits its reply; ExitRaid refuses to close the panel then.
    /// </summary>
    bool megReturn = true;
    /// <summary>
    /// Fills one row of the raid results list. A row at or beyond the finished count is the pending
    /// one: it shows the doing sprite and the countdown label and restarts the tick timing. A
    /// finished row clears earlier reward clones, keeps template 0 and lays out one entry per
    /// reward from _finishInfoList.
    /// </summary>
    void UpdateRaid(GameObject item, int index)
    {
        item.name = index.ToString();
        Transform tran = item.transform;
        UILabel label1 = tran.Find("LabelTimes").GetComponent<UILabel>();
        UISprite sprite = tran.Find("SpriteStatus").GetComponent<UISprite>();
        UILabel label2 = tran.Find("LabelNum").GetComponent<UILabel>();
        Transform He = tran.Find("PanelReward");
        UILabel label3 = tran.Find("Label").GetComponent<UILabel>();

        if (label1 != null)
        {
            label1.text = string.Format(TELocalization.Localize("UIPoints", "18"), index + 1);
        }

        if (FightManger.getInstance()._finishInfoList.Count < index + 1)
        {
            raidObj = item;
            sprite.spriteName = "doing";
            sprite.MakePixelPerfect();
            label2.enabled = true;
            raidTime = label2;
            He.gameObject.SetActive(false);
            label3.enabled = false;
            isDowning = true;
            raidDownTime = 0;
        }
        else
        {
            sprite.spriteName = "finish";
            sprite.MakePixelPerfect();
            label2.text = string.Empty;
            label2.enabled = false;
            He.gameObject.SetActive(true);
            label3.enabled = true;

            BattleFinishInfo finishInfo = FightManger.getInstance()._finishInfoList[index];
            if (finishInfo == null)
            {
                return;
            }

            // Only clones are destroyed; entry 0 stays as the template and is hidden until reused.
            Transform temp1 = He.Find("0");
            for (int i = 0; i < He.childCount; i++)
            {
                if (He.GetChild(i).name != "0")
                {
                    Destroy(He.GetChild(i).gameObject);
                }
                else
                    temp1.gameObject.SetActive(false);
            }


            for (int i = 0; i < finishInfo.goodsInfo.Count; i++)
            {
                List<object> itemParam = finishInfo.goodsInfo[i];
                // The first reward reuses the template; later ones are clones placed 60 units
                // apart.
                GameObject go = temp1.gameObject;
                if (i > 0)
                {
                    go = Instantiate(temp1.gameObject) as GameObject;
                }
                Transform temp = go.transform;
                temp.parent = temp1.parent;
                temp.localScale = new Vector2(0.75f, 0.75f);
                temp.localPosition = new Vector2(temp1.localPosition.x + 60 * i, temp1.localPosition.y);
                GoodsInfo info = null;
                // The type is checked by name; any other first element passes a null GoodsInfo
                // along with the id in element 1.
                if (itemParam[0].GetType().ToString().Equals("GoodsInfo"))
                {
                    info = itemParam[0] as GoodsInfo;
                }
                TEPublicFunc.LoadGoodsByGoodsInfo(temp.Find("ico"), info, itemParam[1].ToString(), true);
                temp.Find("ico").GetComponent<UISprite>().width = 75;
                UILabel num = temp.Find("LabelGNum").GetComponent<UILabel>();
                num.text = "x" + itemParam[2];

                UISprite pz = temp.Find("Sprite").GetComponent<UISprite>();
                pz.spriteName = "pz_1";
                pz.color = HeroInfoMan.GetPZColorByIndex((int)itemParam[3]);

                UILabel name = temp.Find("LabelName").GetComponent<UILabel>();
                name.text = ActivityManger.Instance().getRewardItemName(ref itemParam, true);
                go.SetActive(true);
            }
            // Centres the row: with 3 rewards at 0, 60 and 120, the holder moves by -30 * 2 = -60.
            He.localPosition = new Vector2(-30 * (finishInfo.goodsInfo.Count - 1), temp1.localPosition.y);
        }
    }
    /// <summary>
    /// Handles a raid reply. On success it lowers raidNum and refreshes the list, with one extra
    /// pending row while raids remain, or with just the finished rows and the run stopped when none
    /// remain. It then scrolls to the newest row. On failure it shows the server text and exits the
    /// raid. megReturn is set first so the next tick can send again.
    /// </summary>
    void RaidCalled(TEResponse response)
    {
        megReturn = true;
        if (response.responseCode == 1)
        {
            TEMusicManger.addMusicEffect(TEAudioType.Function, "base_getReward", false);
            raidNum--;

            _labelSurplus.text = string.Format(TELocalization.Localize("UIPoints", "19"), raidNum);

            // Rows to show: the finished count plus one pending row, e.g. 2 finished with raids
            // left gives 3.
            int id = FightManger.getInstance()._finishInfoList.Count + 1;

            if (raidNum <= 0)
            {
                _labelSurplus.text = TELocalization.Localize("UIPoints", "20");
                if (effectXXX == null)
                {
                    effectXXX = transform.Find("effectCamera/effectAnchor/EffectXXX");
                }
                effectXXX.gameObject.SetActive(false);
                isStarRaid = false;
                id = FightManger.getInstance()._finishInfoList.Count;
            }
            _wrapContent.RefreshList(0, id);

            refreshStrength();

            // Scrolls to the last finished row, index count - 1, or to 0 when there is at most
            // one.
            int _difficulty = FightManger.getInstance()._finishInfoList.Count - 1;
            if (FightManger.getInstance()._finishInfoList.Count <= 1)
            {
                _difficulty = 0;

            }
            _wrapContent.ResetPosition(_difficulty);

        }
        else
        {
            TEPublicFunc.AddFlySpriteAndLabel(response.responseDebug);
            ExitRaid();
        }
        Wait.stopWait(true);
    }

    #endregion
    #endregion

    GameObject raidObj;
    UILabel raidTime;
    int raidDown;
    int raidDownTime;
    public GameObject m_Normal;
    public GameObject m_Deff;
    bool isDowning;
    /// <summary>
    /// Checks free space in bag types 1, 2 and 3 against MaxBagCount and needs at least 2 free
    /// slots in each; the first type short of space picks the message. On failure it shows a dialog
    /// and ends the raid. Example: MaxBagCount 100 with 99 items in type 1 leaves 1 slot and fails.
    /// </summary>
    bool JudgeBagNum()
    {

        bool b = true;
        int personNum = BagInfo.Manage().getBagNum(1);
        int fashionNum = BagInfo.Manage().getBagNum(2); ;
        int petNum = BagInfo.Manage().getBagNum(3);
        int MaxBagCount = JalralinConfig.shared.MaxBagCount;
        string str = TELocalization.Localize("UIPoints", "21");
        if (MaxBagCount - personNum < 2)
        {
            str = string.Format(str, TELocalization.Localize("UIPublic", "62"));
            b = false;
        }
        else if (MaxBagCount - fashionNum < 2)
        {
            str = string.Format(str, TELocalization.Localize("UIPublic", "63"));
            b = false;
        }
        else if (MaxBagCount - petNum < 2)
        {
            str = string.Format(str, TELocalization.Localize("UIPublic", "63"));
            b = false;
        }

        if (!b)
        {
            TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();
            TEWindowManager.DialogBox(transform, scene, str, TELocalization.Localize("UIPublic", "1"), null);
            ExitRaid();
        }
        return b;
    }
    #endregion
    #endregion
    #region 按钮点击
    /// <summary>
    /// Opens the stage view for a clicked island, parsed from the cell name; a locked island shows
    /// a message instead. The start stage comes from the easy list count: 45 entries on island 1
    /// give 14, opened as point 15, and values above 29 become 29. The mode is reset to normal.
    /// </summary>
    void OnClickIslan(GameObject go)
    {
        int index = 0;

        if (int.TryParse(go.name, out index))
        {
            if (FightManger.getInstance().GetGuanInfo(index * 30 + 1, 0) == null)
            {
                TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIPoints", "11"), null, null);
                return;
            }
            _islandID = index;
            int pointIndex = FightManger.getInstance().EasyPveList.Count - _islandID * 30 - 1;
            if (pointIndex > 30 - 1)
            {
                pointIndex = 30 - 1;
            }
            _point = pointIndex;
            _isNormal = true;
            OpenPointList(_islandID, _point + 1);
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// 返回
    /// </summary>
    public void OnClickBack()
    {
        // Back steps one level: from the stage view to the island list, or from the island list
        // out of the window after hiding the island models. In both cases HandlerCamera(false)
        // runs afterwards to restore the island camera setup.
        if (_secondLayer.gameObject.activeSelf)
        {
            // 关闭第二层界面（玩法界面）
            _secondLayer.gameObject.SetActive(false);
            _panelScrollView.gameObject.SetActive(true);

            Transform tran = transform.Find("effectCamera/effectAnchor/PanelEffect");
            if (tran != null)
            {
                _effect = tran.gameObject;
            }
            if (_effect != null)
            {
                _effect.SetActive(false);
            }

            if (_wrapContentIsland.GetDicItem.Count > 0)
            {
                _wrapContentIsland.RefreshList(MaxListIndex);
            }

        }
        else
        {
            Instance = null;
            foreach (int index in _islands.Keys)
            {
                GameObject ins = null;
                _islands.TryGetValue(index, out ins);
                if (ins != null)
                {
                    ins.SetActive(false);
                }
            }
            OnClickClose();

        }
        HandlerCamera(false);

    }
    /// <summary>
    /// 返回岛屿选择
    /// </summary>
    public void OnClickSecondBack()
    {
        // Returns to the island list and resets the mode to normal, so the next island opens in
        // normal mode.
        _secondLayer.gameObject.SetActive(false);
        _panelScrollView.gameObject.SetActive(true);
        HandlerCamera(false);

        Transform tran = transform.Find("effectCamera/effectAnchor/PanelEffect");
        if (tran != null)
        {
            _effect = tran.gameObject;
        }
        if (_effect != null)
        {
            _effect.SetActive(false);
        }

        _isNormal = true;

        if (_wrapContentIsland.GetDicItem.Count > 0)
        {
            _wrapContentIsland.RefreshList(MaxListIndex);
        }
    }

    /// <summary>
    /// 点击离开
    /// </summary>
    public void OnClickClose()
    {
        // Hides the area and raid effects, then closes 0.05 seconds later through CloseWindow.
        _panelScrollView.gameObject.SetActive(true);


        Transform tran = transform.Find("effectCamera/effectAnchor/PanelEffect");
        if (tran != null)
        {
            _effect = tran.gameObject;
        }
        if (_effect != null)
        {
            _effect.SetActive(false);
        }

        if (_wrapContentIsland.GetDicItem.Count > 0)
        {
            _wrapContentIsland.RefreshList(MaxListIndex);
        }

        if (effectXXX == null)
        {
            effectXXX = (Transform)transform.Find("effectCamera/effectAnchor/EffectXXX");
        }
        if (effectXXX != null)
        {
            effectXXX.gameObject.SetActive(false);
        }

        Invoke("CloseWindow", 0.05f);
    }
    /// <summary>
    /// Final teardown: clears Instance and hides the island models, which stay in _islands. It
    /// closes the dim layer, this window and FightEnter_ui, re-enables EasyTouch and restores the
    /// Normal background music.
    /// </summary>
    void CloseWindow()
    {
        Instance = null;
        foreach (int index in _islands.Keys)
        {
            GameObject ins = null;
            _islands.TryGetValue(index, out ins);
            if (ins != null)
            {
                ins.SetActive(false);
            }
        }

        DimAnimation.Manager().CloseDim();
        if (effectXXX != null)
        {
            effectXXX.gameObject.SetActive(false);
        }
        TEPublicFunc.CloseWindow(base.gameObject);
        TEPublicFunc.CloseWindow("FightEnter_ui");

        TESceneMagBase.GetManager().ChangeEasyTouch(true);
        TEMusicManger.Instance().addBGMusic("Normal", true);

    }
    /// <summary>
    /// 点击切换
    /// </summary>
    public void OnClickSwitch(GameObject o)
    {
        // Switches between normal and hard by the name of the button that fired the event: the
        // mode is normal only for BtnNormal. Before the switch it re-enables colliders of the list
        // that was showing. It then rebuilds _pointList and takes the player's current stage from
        // the easy or hard list count, clamped to 0..29, as _point and _pveData. Finally it
        // scrolls there, refreshes the details and tints the raid button.
        EnableCollider(true);
        m_LastSelectIndex = -1;
        _isNormal = UIEventTrigger.current.name.Equals("BtnNormal");

        _wrapContentNormal.gameObject.SetActive(_isNormal);
        _wrapContentDiffl.gameObject.SetActive(!_isNormal);

        SetModeShow(_isNormal);
        CreatePoint(false);
        // 赋值当前点
        int _point = FightManger.getInstance().EasyPveList.Count - _islandID * 30 - 1;
        if (!_isNormal)
        {
            _point = FightManger.getInstance().HardPveList.Count - _islandID * 30 - 1;
        }
        if (_point > 30 - 1)
        {
            _point = 30 - 1;
        }
        else if (_point < 0)
        {
            _point = 0;
        }
        this._point = _point;
        // Reads the list that CreatePoint has just rebuilt for the new mode.
        _pveData = _pointList[this._point];
        HandlerInitPos();
        refreshPveItemsList(this._point + 1);

        GuankaInfo guanka = FightManger.getInstance().GetGuanInfo(_pveData.sequence, _pveData.difficulty - 1);
        int states = 0;

        if (guanka != null)
        {
            states = guanka.Stars;
        }
        int vip = JalralinAccount.Manager().MyInfo.VipLevel;
        if (guanka == null || states < 1 || (states < 3 && vip < 3) || (states < 1 && vip >= 3))
        {
            btnRaids.color = raidsSpriteR.color = Color.black;
        }
        else
        {
            btnRaids.color = raidsSpriteR.color = Color.white;
        }
    }
    #endregion

    #region 关卡碰撞
    /// <summary>
    /// m_Start gates point clicks: it is false while the detail pane drops, and Drop or the second
    /// ScrollBg completion sets it back.
    /// </summary>
    bool m_Flag = true;
    bool m_Start = true;
    float m_OriX = 30.3f;
    float m_SportTime = 0.5f;

    Transform m_Right;
    float m_MinV = -600;
    float m_MaxV = 650;
    int m_Count;
    UIPanel m_ScrollPanel;
    /// <summary>
    /// Turns each active collider in the current mode's list on or off; OnClickPoint disables them
    /// during the drop animation.
    /// </summary>
    void EnableCollider(bool flag)
    {
        Transform tran = _isNormal ? _wrapContentNormal.transform : _wrapContentDiffl.transform;
        BoxCollider[] boxColliders = tran.GetComponentsInChildren<BoxCollider>();

        foreach (BoxCollider go in boxColliders)
        {
            go.enabled = flag;
        }
    }

    /// <summary>
    /// Re-tints the raid button for _pveData; it is invoked 0.6 seconds after a point click, after
    /// HandlerOpen has switched _pveData at 0.5 seconds.
    /// </summary>
    void HanderState()
    {
        #region 状态
        GuankaInfo guanka = FightManger.getInstance().GetGuanInfo(_pveData.sequence, _pveData.difficulty - 1);
        int states = 0;
        if (guanka == null)
        {
            states = 0;
        }
        else
        {
            states = guanka.Stars;
        }
        int vip = JalralinAccount.Manager().MyInfo.VipLevel;
        if (guanka == null || states < 1 || (states < 3 && vip < 3) || (states < 1 && vip >= 3))
        {
            btnRaids.color = raidsSpriteR.color = Color.black;
        }
        else
        {
            btnRaids.color = raidsSpriteR.color = Color.white;
        }

        #endregion
    }

    // 关卡面板滑出
    IEnumerator HandlerOpen(int index, GuankaInfo guanka, PveParam data)
    {
        // Waits until the detail pane is off screen (the first half of Drop), then switches
        // _pveData and refreshes the details with the 1-based stage.
        yield return new WaitForSeconds(0.5f);
        // 刷新界面
        _pveData = _pointList[index];
        refreshPveItemsList(index + 1);

        if (guanka != null)
        {
            m_LblLevelName.text = data.name;
        }
    }

    /// <summary>
    /// 关卡界面Drop funcation
    /// </summary>
    /// <returns></returns>
    IEnumerator Drop()
    {
        // Drops the right pane to y -600 with InBack over m_SportTime, jumps it to y 650 and
        // brings it back to 0 with OutBack, then re-enables clicks and colliders. HandlerOpen
        // swaps the content while the pane is away.
        m_Right = _secondLayer.transform.Find("right_content");
        m_Right.transform.DOLocalMoveY(m_MinV, m_SportTime, false).SetEase(Ease.InBack);
        yield return new WaitForSeconds(m_SportTime);
        m_Right.localPosition = new Vector3(m_OriX, m_MaxV, 0);
        m_Right.DOLocalMoveY(0, m_SportTime, false).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(m_SportTime);
        m_Start = true;
        EnableCollider(true);
    }
    /// <summary>
    /// 底部设置Function
    /// </summary>
    void SetAplha()
    {
        m_ScrollPanel.alpha = 1;
    }

    public void OnClickPoint(GameObject go)
    {
        int index = 0;

        // Ignores clicks on the selected cell and clicks while a drop is running.
        if (m_LastSelectIndex.ToString().Equals(go.name) || !m_Start)
        {
            return;
        }
        if (int.TryParse(go.name, out index))
        {
            // Blocks new clicks and colliders until Drop completes.
            m_Start = false;
            EnableCollider(false);
            PveParam pveData = _pointList[index];
            GuankaInfo guanka = FightManger.getInstance().GetGuanInfo(pveData.sequence, pveData.difficulty - 1);
            m_LastSelectIndex = int.Parse(go.name);
            // 关卡界面下拉
            StartCoroutine(Drop());

            StartCoroutine(HandlerOpen(index, guanka, pveData));

            m_Count = 0;
            m_Flag = true;
            // Resets the ScrollBg sequence state and takes the panel's current clip region as its
            // starting value.
            m_V4 = m_Panel.baseClipRegion;
        }

        // CancelInvoke keeps rapid clicks down to one scheduled HanderState.
        CancelInvoke("HanderState");
        Invoke("HanderState", .6f);
    }

    /// <summary>
    /// 体力条
    /// </summary>
    public void OnPressStrength()
    {

    }

    /// <summary>
    /// 释放体力条
    /// </summary>
    public void OnReleaseStrength()
    {
        _reelTips.localPosition = new Vector2(3000, _reelTips.localPosition.y);
    }

    #region 开启战斗通用方法
    /// <summary>
    /// Fight button: while a description window is open, a click only closes it (see IsCanClick).
    /// </summary>
    public void PressFight()
    {
        if (!IsCanClick())
        {
            return;
        }
        EnterFight(true);
    }

    /// <summary>
    /// Starts a fight for _pveData; isPressFight blocks re-entry until EditBack or EnterPVEWars
    /// clears it. enterFight false is the return path from the hero editor and just shows this
    /// window again. When the server request starts, it either opens the hero editor first, or
    /// opens loading, hides the island models and loads the fight 0.5 seconds later. When the
    /// request does not start and stamina is short, the buy dialog opens instead.
    /// </summary>
    void EnterFight(bool enterFight)
    {
        if (isPressFight)
        {
            return;
        }
        if (!enterFight)
        {
            gameObject.SetActive(true);
            return;
        }
        if (FightManger.getInstance().sendVisitEnterBattleAction(_pveData.sequence, 1, _pveData.difficulty - 1, 0))
        {
            isPressFight = true;
            if (_effect == null)
            {
                _effect = transform.Find("effectCamera/effectAnchor/PanelEffect").gameObject;
            }
            _effect.SetActive(false);

            if (FightTeamManager.GetManager().IsWarEdit && !FightTeamManager.GetManager().IsFormEdit)
            {
                TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();
                TEWindowManager.OpenWindow(scene,
                                         "EditUI/EditHero",
                                         TEWindow.WindowLayer.SubWindow,
                                         EditBack,
                                         WindowModel.EditHero);
            }
            else
            {
                TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();
                TEWindowManager.OpenWindow(scene,
                                         "Loading/ui",
                                         TEWindow.WindowLayer.Dialog,
                                         backLoading,
                                         WindowModel.Loding_UI);

                foreach (int index in _islands.Keys)
                {
                    GameObject ins;
                    _islands.TryGetValue(index, out ins);
                    if (ins != null)
                    {
                        ins.SetActive(false);
                    }
                }

                Invoke("EnterPVEWars", 0.5f);

                lastFight = _pveData.levelId;
                // Saved for StarAmin, which compares the stars after the fight against this count
                // to decide how many to animate.
                previousStar = FightManger.getInstance().GetGuanInfo(_pveData.sequence, _pveData.difficulty - 1).Stars;

            }
        }
        else
        {
            if (FightManger.getInstance().FightData.Strength < _pveData.strength)
            {
                FightManger.getInstance().openBuyStrengthUI(transform, refreshStrength, true);
            }
        }
    }
    void EditBack(TEWindow win)
    {
        isPressFight = false;
        // The hero editor calls EnterFight when it finishes, with false meaning return here; this
        // window is hidden meanwhile.
        win.GetComponent<EditHero>().WhenWarEdit = EnterFight;
        gameObject.SetActive(false);
    }
    void backLoading(TEWindow win)
    {
        loading load = win.GetComponent<loading>();
        load.SetParam(1);
    }
    /// <summary>
    /// Closes this window and FightEnter_ui, loads the fight scene for the stage, and reports the
    /// fight with a hard flag set when difficulty is 2.
    /// </summary>
    void EnterPVEWars()
    {
        FightTeamManager.GetManager().IsFormEdit = false;
        isPressFight = false;
        TEPublicFunc.CloseWindow(base.gameObject);
        TEPublicFunc.CloseWindow("FightEnter_ui");

        // Every 30th sequence is an island's last stage (e.g. 60); only those set IsPlayFightShot.
        if (_pveData.sequence % 30 == 0)
        {
            TESceneMagBase.GetManager().IsPlayFightShot = true;
        }
        else
        {
            TESceneMagBase.GetManager().IsPlayFightShot = false;
        }

        PveParam param = PveDataInfo.Instance().GetPveParam(_pveData.sequence, _pveData.difficulty - 1);
        TESceneMagBase.GetManager().LoadSceneByState(TESceneMagBase.SceneState.Fight, param.levelId);
        TESceneMagBase.GetManager().ChangeEasyTouch(true);

        JalralinDirector.dirShared._teCounter.Counter_FightPve(param.name, _pveData.difficulty == 2);
    }
    #endregion
    /// <summary>
    /// 体力条的+按钮
    /// </summary>
    public void BtnBuyStrength()
    {
        FightManger.getInstance().openBuyStrengthUI(transform, refreshStrength, true);

        JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Checkpoint", "打开传送卷购买");
    }

    /// <summary>
    /// 卷轴评星奖励
    /// </summary>
    public void BtnGuanKaStarReward()
    {
        // s_Difficulty tells the shared star reward window which tier list to show: 0 here, 1 in
        // OnClickDiffReward.
        starRewardUI.s_Difficulty = 0;
        TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();
        TEWindowManager.OpenWindow(scene,
                                 "CheckpointUI/starReward",
                                 TEWindow.WindowLayer.GrandsonWindow,
                                 RewardBack,
                                 WindowModel.Fight_StartReward);

        JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Checkpoint", "打开普通关卡评星奖励");
    }

    /// <summary>
    /// 困难评星奖励
    /// </summary>
    public void OnClickDiffReward()
    {
        starRewardUI.s_Difficulty = 1;
        TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();
        TEWindowManager.OpenWindow(scene,
                                 "CheckpointUI/starReward",
                                 TEWindow.WindowLayer.GrandsonWindow,
                                 RewardBack,
                                 WindowModel.Fight_StartReward);

        JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Checkpoint", "打开困难关卡评星奖励");
    }
    #endregion

    #region items
    /// <summary>
    /// 选择物品or武将打开描述界面
    /// </summary>
    public void BtnSelectItems()
    {
        // Opens a description for a reward in the grid. The button name is the entry's position,
        // matching the _selectedItemsList order from refreshPveItemsList; positions past its end
        // are ignored. The first element's type name selects rune stone or goods display, and
        // goods go to ShowIcon variants by Part.
        UIButton button = UIButton.current;
        int index = int.Parse(button.name);
        if (index >= _selectedItemsList.Count)
        {
            return;
        }
        List<object> list = new List<List<object>>(_selectedItemsList)[index];
        object obj = list[0];
        if (obj.GetType().ToString() == "RuneStoneParam")
        {

            DescInfoUI.s_itemsObject = obj;
            TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();
            TEWindowManager.OpenWindow(scene,
                                     "DescInfo/DescInfoUI",
                                     TEWindow.WindowLayer.Dialog,
                                     null,
                                     WindowModel.Desc_Info);
        }
        else if (obj.GetType().ToString() == "GoodsInfo")
        {
            GoodsInfo goodsInfo = (GoodsInfo)obj;
            if (goodsInfo.Part == 8)		//英雄图鉴
            {
                TEInstanceFunc.Instance().ShowIcon(transform, goodsInfo, Vector3.zero, 13, 0.2f);
            }
            else if (goodsInfo.Part == 4)	//装备
            {
                // Equipment descriptions are parented under the Camera child and call
                // SelectDescBack on this object.
                TEInstanceFunc.Instance().ShowIcon(transform.Find("Camera"), goodsInfo, Vector3.zero, 4, 0.2f, gameObject, "SelectDescBack", string.Empty);
            }
            else if (goodsInfo.Part >= 5 && goodsInfo.Part <= 7)		//聊天
            {
                TEInstanceFunc.Instance().ShowIcon(transform, goodsInfo, Vector3.zero, 15, 0.2f);
            }
            else
            {
                TEInstanceFunc.Instance().ShowIcon(transform, goodsInfo, Vector3.zero, 7, 0.2f);
            }
        }
    }
    #endregion

    #region 扫荡
    /// <summary>
    /// 打开扫荡
    /// </summary>
    public void OnClickRaids()
    {
        if (!IsCanClick())
        {
            return;
        }

        // Not enough stamina for even one clear: shows a notice and opens the buy dialog.
        if (FightManger.getInstance().FightData.Strength < _pveData.strength)
        {
            TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIPoints", "10"));
            FightManger.getInstance().openBuyStrengthUI(transform, refreshStrength, true);
            return;
        }
        GuankaInfo guanka = FightManger.getInstance().GetGuanInfo(_pveData.sequence, _pveData.difficulty - 1);
        int states = 0;
        if (guanka != null)
        {
            states = guanka.Stars;
        }
        int vip = JalralinAccount.Manager().MyInfo.VipLevel;
        nowTimes = -1;
        isStarRaid = false;
        isNumChange = false;
        needNum = 1;
        // Hard stages cost 2 stamina per raid and normal ones 1. The default count is stamina /
        // cost, limited to defaultNum when stamina covers it: 7 stamina on hard gives 3, then 2,
        // while 3 stamina on hard stays at 1.
        if (_pveData.difficulty > 1)
            needNum = 2;
        raidNum = FightManger.getInstance().FightData.Strength / needNum;
        if (labelJuanS == null)
        {
            labelJuanS = before.Find("LabelJuanS").GetComponent<UILabel>();
        }
        if (FightManger.getInstance().FightData.Strength >= defaultNum * needNum)
        {
            raidNum = defaultNum;
        }
        strengthNum = needNum * raidNum;
        // Results from earlier raids are cleared before the eligibility checks below run.
        FightManger.getInstance()._finishInfoList.Clear();
        if (guanka == null || states < 1)
        {
            TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIPoints", "22"));
            return;
        }
        // Same star and VIP rule that tints the raid button; a failing stage stops here with its
        // own message.
        if ((vip < 3 && states < 3) || (vip >= 3 && states < 1))
        {
            TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIPoints", "36"));
            return;
        }
        if (_effect == null)
        {
            _effect = transform.Find("effectCamera/effectAnchor/PanelEffect").gameObject;
        }

        HandlerCamera(true);
        string str = string.Empty + TELocalization.Localize("UIPoints", "23");
        _effect.SetActive(false);
        if (btnLabel != null)
        {
            btnLabel.text = str;
        }
        m_LblRaids.text = str;
        _panelRaids.gameObject.SetActive(false);

        // The raid panel appears once the blurred backdrop is ready; tapping the backdrop goes to
        // OnClickCloseRaid.
        _tkUICamera.ShowBlurCackground(_panelRaids, 38, (Texture tex) =>
         {
             _tkUICamera.SetBkUITextrue(true, tex, () =>
             {
                 OnClickCloseRaid();
             });
             _panelRaids.Find("blurChildMask").GetComponent<UIWidget>().alpha = 1;
             _panelRaids.gameObject.SetActive(true);
         }, 0.4f, 0);

        before.gameObject.SetActive(true);
        after.gameObject.SetActive(false);
        labelTitle.text = TELocalization.Localize("UIPoints", "24");
        inputLabel.text = raidNum.ToString();
        labelJuan.text = string.Format(TELocalization.Localize("UIPoints", "15"), strengthNum, FightManger.getInstance().FightData.Strength);
        labelJuanS.text = string.Format(TELocalization.Localize("UIPoints", "25"), FightManger.getInstance().FightData.Strength);
        // Clears result rows left from a previous run.
        if (_wrapContent.GetDicItem.Count > 0)
        {
            _wrapContent.ResetPosition();
            _wrapContent.DestroyItems();
        }
        megReturn = true;
    }

    /// <summary>
    /// Start and stop button of the raid panel. In the setup state it rejects 0 raids or a cost
    /// above stamina, switches to the results state and creates the first pending row. It also
    /// shows the raid effect, requested once by PathEffect and then reused; TimeUpdate does the
    /// sending. In the results state the button stops the run through ExitRaid.
    /// </summary>
    public void OnClickRaidsStar(UILabel label)
    {
        btnLabel = label;
        if (before.gameObject.activeSelf)
        {
            if (raidNum == 0)
            {
                TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIPoints", "26"));
                return;
            }
            // Catches a count that the + button pushed past stamina, e.g. 5 stamina at 2 each lets
            // the count reach 3, for a cost of 6.
            if (strengthNum > FightManger.getInstance().FightData.Strength)
            {
                TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIPoints", "27"));
                return;
            }
            labelTitle.text = TELocalization.Localize("UIPoints", "28");
            before.gameObject.SetActive(false);
            after.gameObject.SetActive(true);
            isStarRaid = true;
            _labelSurplus.text = string.Format(TELocalization.Localize("UIPoints", "19"), raidNum);
            _wrapContent.CreateItemsList(new Vector2(0, -170), 3, 1, UpdateRaid);
            label.text = string.Empty + TELocalization.Localize("UIPoints", "29");

            if (effectXXX == null)
            {
                EntranceEffectEvent ev = new EntranceEffectEvent(transform, new Vector3(0, 0, 0), new Vector3(100, 100, 100), "EffectXXX", "UI/CheckpointUI/saodang", EffectBack);
                ClientEvent.singleton().sendEvent(EventId.PathEffect, ev);
            }
            else
            {
                effectXXX.localPosition = Vector3.zero;
                effectXXX.gameObject.SetActive(true);
            }
        }
        else
        {
            label.text = string.Empty + TELocalization.Localize("UIPoints", "23");
            ExitRaid();
        }
    }


    void EffectBack(GameObject obj)
    {
        effectXXX = obj.transform;
    }


    /// <summary>
    /// Press and release of the + and - buttons drive the hold-to-repeat in TimeUpdate; release
    /// also resets the hold timer.
    /// </summary>
    public void OnPressNumChange(GameObject obj)
    {
        numChangeObj = obj;
        isNumChange = true;
    }

    public void OnReleaseNumChange()
    {
        isNumChange = false;
        pressTime = 0;
    }

    /// <summary>
    /// One step of the raid count. + applies only while the current cost is below stamina, so the
    /// count can end one step over; - stops at 0. The labels show cost against stamina and the
    /// count.
    /// </summary>
    public void OnclickNumChange(GameObject obj)
    {
        strengthNum = needNum * raidNum;
        if ((obj).name == "Btn+" && strengthNum < FightManger.getInstance().FightData.Strength)
        {
            raidNum++;
        }
        else if ((obj).name == "Btn-" && raidNum > 0)
        {
            raidNum--;
        }
        strengthNum = needNum * raidNum;
        labelJuan.text = string.Format(TELocalization.Localize("UIPoints", "15"), strengthNum, FightManger.getInstance().FightData.Strength);
        inputLabel.text = raidNum.ToString();
    }


    /// <summary>
    /// A backdrop tap closes the panel only before raids start.
    /// </summary>
    public void OnClickCloseRaid()
    {
        if (!isStarRaid)
        {
            ExitRaid();
        }
    }

    /// <summary>
    /// Closes the raid panel, restoring the area effect and hiding the raid effect; while a request
    /// awaits its reply it shows a notice and refuses.
    /// </summary>
    public void ExitRaid()
    {
        if (megReturn == false)
        {
            TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIPoints", "30"));

            return;
        }

        if (_effect == null && transform.Find("effectCamera/effectAnchor/PanelEffect"))
        {
            _effect = transform.Find("effectCamera/effectAnchor/PanelEffect").gameObject;
        }
        if (_effect != null)
        {
            _effect.SetActive(true);
        }

        isStarRaid = false;
        if (effectXXX == null)
        {
            effectXXX = (Transform)transform.Find("effectCamera/effectAnchor/EffectXXX");
        }
        else
        {
            effectXXX.gameObject.SetActive(false);
        }

        _panelRaids.gameObject.SetActive(false);


    }
    #endregion
    int lastFight;      // 上一场战斗
    int previousStar;   // 刚刚开始战斗时上一场战斗获得的星星数量

    // 怪物图鉴
    int type;
    /// <summary>
    /// Monster catalog for the current stage: passes the stage's levelId as type and sets this
    /// window's UI camera event mask to 0.
    /// </summary>
    public void OnClickSM()
    {
        if (!IsCanClick())
        {
            return;
        }
        HandlerCamera(true);
        type = _pveData.levelId;
        TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();
        TEWindowManager.OpenWindow(scene,
                                 "CheckpointUI/MonsterUI",
                                 TEWindow.WindowLayer.GrandsonWindow,
                                 OpenMonsterUI,
                                 WindowModel.MonsterUI);

        _UICamera.eventReceiverMask = 0;
        JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Checkpoint", "查看关卡" + _pveData.levelId + "图鉴");
    }

    public void OnClickBM()
    {
        // type 1 is passed instead of a levelId; OpenMonsterUI sets a title only for values of
        // 1000 or more.
        type = 1;
        TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();
        TEWindowManager.OpenWindow(scene,
                                 "CheckpointUI/MonsterUI",
                                 TEWindow.WindowLayer.GrandsonWindow,
                                 OpenMonsterUI,
                                 WindowModel.MonsterUI);

        JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Checkpoint", "打开大图鉴");
    }

    /// <summary>
    /// Checks the listed description windows in the order written. If one is open in the scene, it
    /// closes that one only and returns false; true means nothing blocks the click.
    /// </summary>
    bool IsCanClick()
    {
        TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();
        Transform temp = null;
        Transform descForge = scene.transform.Find("Desc_forgeUI");
        Transform monster = scene.transform.Find("CheckpointUI_MonsterUI");
        Transform catalyst = scene.transform.Find("DescForge_forgeUI");
        Transform rune = scene.transform.Find("DescRune_runePDesc");
        Transform born = scene.transform.Find("Desc2_soulUI");
        Transform equip = scene.transform.Find("DescEQ_ui");
        if (descForge != null)
        {
            temp = descForge;
        }
        else if (monster != null)
        {
            temp = monster;
        }
        else if (catalyst != null)
        {
            temp = catalyst;
        }
        else if (rune != null)
        {
            temp = rune;
        }
        else if (born != null)
        {
            temp = born;
        }
        else if (equip != null)
        {
            temp = equip;
        }

        if (temp != null)
        {
            TEPublicFunc.CloseWindow(temp.gameObject);
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Applies type to the opened MonsterUI, adds the current stage name as its title for values of
    /// 1000 or more, then refreshes it.
    /// </summary>
    void OpenMonsterUI(TEWindow window)
    {
        window.GetComponent<MonsterUI>()._type = type;
        if (type >= 1000)
        {
            window.GetComponent<MonsterUI>()._title = _pveData.name;
        }
        window.GetComponent<MonsterUI>().UpdateSelf();
    }

    #region 新手引导

    /// <summary>
    /// Guide 6 step 3 opens only while step 6 is unfinished and the window is active; LoadFinish
    /// re-enables camera events once it is up.
    /// </summary>
    void GuideLogic()
    {
        // 普通关闭
        if (!TEGuideManager.Manager().StepFinish(6) && gameObject.activeSelf)
        {
            NewHelpGuide.Manager().OpenGuidUI(6, 3, gameObject, "LoadFinish");
        }
    }

    void LoadFinish()
    {
        CloseCameraEvent(false);
    }

    void GuideLogicSelect()
    {
        if (!TEGuideManager.Manager().StepFinish(6) && gameObject.activeSelf)
        {
            NewHelpGuide.Manager().OpenGuidUI(6, 5, gameObject);
        }
    }
    /// <summary>
    /// Guide callback; id / 100 picks the guide, e.g. 603 gives 6. Step 3 opens island 0 at point 1
    /// in normal mode, step 4 marks the first stage cell selected and opens step 5, and step 5
    /// fights the first stage.
    /// </summary>
    void SectionBack(GuideStaticData data)
    {
        if (data.id / 100 == 6 && data.step == 3)
        {
            // 岛屿界面 
            _isNormal = true;
            OpenPointList(0, 1);
            
        }
        // 关卡点的选择
        else if (data.id / 100 == 6 && data.step == 4)
        {
            foreach (GameObject obj in _wrapContentNormal.GetDicItem.Keys)
            {
                if (_wrapContentNormal.GetDicItem[obj] == 0)
                {
                    obj.transform.Find("SpriteSel").gameObject.SetActive(true);
                }
            }
            NewHelpGuide.Manager().OpenGuidUI(6, 5, gameObject);
        }
        // 开始战斗
        else if (data.id / 100 == 6 && data.step == 5)
        {
            _pveData = _pointList[0];
            PressFight();
        }
    }

    /// <summary>
    /// Target transform for guide 6: the island cell with index 0 for step 3, the normal stage cell
    /// with index 0 for step 4 and the go button for step 5; anything else returns null.
    /// </summary>
    public Transform GuideTran(int id, int step)
    {
        if (id == 6 && step == 3)
        {
            foreach (GameObject obj in _wrapContentIsland.GetDicItem.Keys)
            {
                if (_wrapContentIsland.GetDicItem[obj] == 0)
                {
                    return obj.transform;
                }
            }
        }
        else if (id == 6 && step == 4)
        {
            foreach (GameObject obj in _wrapContentNormal.GetDicItem.Keys)
            {
                if (_wrapContentNormal.GetDicItem[obj] == 0)
                {
                    return obj.transform;
                }
            }
        }
        else if (id == 6 && step == 5)
        {
            return _secondLayer.Find("right_content/dot/frame/BtnGo");
        }

        return null;
    }
    #endregion
    int nowTimes = -1;

    /// <summary>
    /// Raid count; OnClickRaids recalculates it before each run, and RaidCalled counts it down.
    /// </summary>
    int raidNum = 1;
    /// <summary>
    /// Upper limit for the default raid count in OnClickRaids.
    /// </summary>
    int defaultNum = 2;
}

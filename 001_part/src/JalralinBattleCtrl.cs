/*
 * Runs one turn-based battle on a tile map. It loads the scene and every unit's asset bundles,
 * counts the loads still pending, and calls OnLoadSceneFinish when that count reaches zero. Each
 * turn has an operating phase, in which touches select units and move them while spending the
 * camp's magic pool, and then a battle phase. In the battle phase FixedUpdate lets each unit in
 * btHeros act in speed order, and HeroAnimPlaying counts the actions still running. Units report
 * back through OnUnitEvent, which frees the dead, unlocks input and moves on to the next actor;
 * after the last actor the camp flips, buffers tick and victory is checked. Ending the battle
 * blurs the screen, fills the finish message according to the dungeon id, and destroys this object
 * one second later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using EldaTix;

public class JalralinBattleCtrl : JalralinRootCtrl
{
    /// <summary>
    /// Hook lists for other components. OnEnterOp runs at the start of every operating phase and
    /// again whenever NextTurn hands the phase to another camp-0 player. OnHeroMoved runs after a
    /// finished move, through SendMoveDelegate. OnBeginBattle runs once the battle phase has
    /// started.
    /// </summary>
    public delegate void BattleDelegate();
    public List<BattleDelegate> OnEnterOp = new List<BattleDelegate>();
    public List<BattleDelegate> OnHeroMoved = new List<BattleDelegate>();
    public List<BattleDelegate> OnBeginBattle = new List<BattleDelegate>();

    public JalralinMagicCtrl _magicCtrl;
    public JalralinBtAmbient _btAmbient;

    /// <summary>
    /// Three buckets. Index 0 is the left camp and index 1 the right camp, each holding only units
    /// already placed on the map. Index 2 repeats those camp-0 units that belong to the local
    /// player, and it is the list the skill UI is built from. Units created with negative
    /// coordinates go to waitingForBattleRole instead.
    /// </summary>
    public List<JalralinBtLogicCharactor>[] units = { new List<JalralinBtLogicCharactor>(), new List<JalralinBtLogicCharactor>(), new List<JalralinBtLogicCharactor>() };

	private int _playerCtrlType;
    
	[HideInInspector]
	private int _loadAssetNum;
    [HideInInspector]
    public bool isOnline;
    [HideInInspector]
    public bool allowInput;
    //是否可以自动战斗
    [HideInInspector]
    public bool allowPlayerCtrl;
    [HideInInspector]
    protected int _curCampIdx;
    [HideInInspector]
    protected int _selfPlayerSide;
    public int CurCampIdx//当前回合是哪个阵营
    { get { return _curCampIdx; }set { _curCampIdx = value; } }
    public int SelfPlayerSide// 自己是属于哪个阵营 0/1
    { get { return _selfPlayerSide; } }
    [HideInInspector]
    protected int _curPlayerIdx;
    public int CurPlayerIdx//当前回合属于哪个玩家
    { get { return _curPlayerIdx; }set { _curPlayerIdx = value; } }
    [HideInInspector]
    public bool isFinish;
    [HideInInspector]
    public int[] enterHeroNum = new int[2];
    protected int _battleTime;
    [HideInInspector]
    public int[] playerMagic = { 5, 5 };
    
	[HideInInspector]
	protected int _playerCount = 1;
    public int PlayerCount
    { get { return _playerCount; } }

    protected int turnNum;
    public int TurnNum
    { get { return turnNum; } set { turnNum = value; } }

    //活动回合
    [HideInInspector]
    public int advCurrentTitle = -1;

    //英雄动作正在播放
    protected int _heroAnimPlaying;
    /// <summary>
    /// Counter of unit actions and buffer animations still running. battleLogic, NextTurn and the
    /// BufferCheck state only go on when it is zero. It is raised before DoDm and by
    /// EnterCheckBufferState, and lowered once per EventNextHero. Each set is also logged.
    /// </summary>
    public int HeroAnimPlaying
    { get { return _heroAnimPlaying; } set { _heroAnimPlaying = value; JalralinDeBuger.Log("HeroAnimPlaying   "+_heroAnimPlaying); } }
    [HideInInspector]
    public List<JalralinBtLogicCharactor> btHeros = new List<JalralinBtLogicCharactor>();
    /// <summary>
    /// Units reported through EventHeroDeath are queued here and only freed at the next
    /// EventNextHero. This keeps btHeros and the units lists unchanged while an action is still
    /// playing.
    /// </summary>
    protected List<JalralinBtLogicCharactor> dieList = new List<JalralinBtLogicCharactor>();
    [HideInInspector]
    public List<JalralinBtLogicCharactor> waitingForBattleRole = new List<JalralinBtLogicCharactor>();
    /// <summary>
    /// Cursor into btHeros for the battle phase. BeginBattle resets it to 0, battleLogic advances
    /// it, and FreeHero moves it back when a unit before it is removed, so the next actor is not
    /// skipped.
    /// </summary>
    protected int heroIdx;
    /// <summary>
    /// Particles created during the operating phase. Move-tip entries use the key "mv" plus the
    /// unit's instance id, so each unit has at most one entry; EnterBattleByOpFinish and
    /// EventStartMove remove them.
    /// </summary>
    protected Dictionary<string, JalralinParticle> opParticles = new Dictionary<string, JalralinParticle>();

    public Dictionary<string, int> _battleReward = new Dictionary<string, int>();
    private ECamera btEasyCamera;

    protected JalralinBtLogicCharactor selectedUnit;
    protected JalralinBtLogicCharactor preSelectedMoveUnit;
    LayerMask rayMask = default(LayerMask);

    protected bool isOpenHeroInfo;
    private JalralinBtLogicCharactor touchStartHero;
    public int _battleDuration;
    private JalralinTileNode orgUnitTile;
    /// <summary>
    /// A unit whose magic skill finished while JalralinBtLogicCharactor.animTimer was still
    /// running. Its finish is postponed until the next EventNextHero, so the skill UI closes only
    /// after the animation.
    /// </summary>
    protected JalralinBtLogicCharactor _magicFinsihToWaiting;
    /// <summary>
    /// Comma-separated model names of the local player's camp-0 heroes. It is built in
    /// InPutCharacterData and passed to the vigor calculation in PostBattleInfo together with the
    /// turn count.
    /// </summary>
    private string enterFightHero = string.Empty;
    static public JalralinBattleCtrl shared=null;
    
    /// <summary>
    /// The static shared reference is set first, so that the magic controller, ambient and AI
    /// components created next can already reach this controller. All three receive this instance
    /// directly.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        shared = this;
        _magicCtrl = new JalralinMagicCtrl(this);
        _loadAssetNum = 0;
		_btAmbient = gameObject.AddComponent<JalralinBtAmbient>();
		aiCtrl = gameObject.AddComponent<JalralinAICtrl>();
		aiCtrl.Init(this);
    }

    /// <summary>
    /// Takes the battle camera out of EasyTouch's touch cameras and empties the hook and unit
    /// lists. Any later call into these lists from another component would find null.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        EasyTouch.instance.touchCameras.Remove(btEasyCamera);
        shared = null;
        _magicCtrl = null;
        _battleReward = null;
        waitingForBattleRole.Clear();
        waitingForBattleRole = null;
        OnHeroMoved.Clear();
        OnHeroMoved = null;
        OnBeginBattle.Clear();
        OnBeginBattle = null;
        OnEnterOp.Clear();
        OnEnterOp = null;
        btHeros.Clear();
        btHeros = null;
        dieList.Clear();
        dieList = null;
        Object.Destroy(advTipsTile);
        advTipsTile=null;
    }

    protected override void Start() 
    {
        base.Start();
        // Combines the tile layer and unit layer into one raycast mask. For example, tiles on
        // layer 8 and units on layer 9 give (1<<8)|(1<<9) = 768, so touch raycasts hit only tiles
        // and units.
        rayMask = (1 << mapCtrl.tilesLayer) | (1 << unitsLayer);
        btEasyCamera = EasyTouch.SetCamera(btMainCamera.mCamera);
    }

    /// <summary>
    /// Debug start: builds a battle from the debug roster on scene 12, turns off both AI sides,
    /// allows fighting, and sets a turn time large enough that the turn timer never runs out in
    /// practice.
    /// </summary>
    void DebugLoadAll()
    {
        //初始化战骨图标
        MiniIconManager.Manager();
        Init(BattleConfig.shared.JalralinBattleDebug(), 12, BtType.KMonster);
        JalralinAICtrl.shared.rightSwitch = false;
        JalralinAICtrl.shared.leftSwitch = false;
        //测试阶段状态标识（此处涉及各种场景伤害效果测试）
        UIBattle.shared.isAllowFight = true;
        //使战斗不限时
        BattleConfig.shared.aTurnTime = 9999999;
        timeScale = 1.0f;
    }
    /// <summary>
    /// Picks the ambient event mode from the current dungeon id. Ids -9 and -10 also get the
    /// limited-activity monster list, and -12 gets a mode with no list. Every other id, and every
    /// debug run, uses kNone with a null list.
    /// </summary>
    void InitBtAmbient()
    {
        JalralinBtAmbient.AmbientType type = JalralinBtAmbient.AmbientType.kNone;
        List<MonsterIdInfo> monsterList = null;
        if (!debugState)
        {
            //马战
            if (TESceneMagBase.GetManager().GetFubenID() == -9)
            {
                monsterList = LimitActivityInfoMan.Manger().limitMjFight;
                type = JalralinBtAmbient.AmbientType.kTdMod;
            }
            //分身
            else if (TESceneMagBase.GetManager().GetFubenID() == -10)
            {
                monsterList = LimitActivityInfoMan.Manger().limitMjFight;
                type = JalralinBtAmbient.AmbientType.kCloneMod;
            }
            else if (TESceneMagBase.GetManager().GetFubenID() == -12)
            {
                monsterList = null;
                type = JalralinBtAmbient.AmbientType.kDemoMod;
            }
        }
        _btAmbient.Init(this, type, monsterList);
    }

    /// <summary>
    /// The roster size is added to _loadAssetNum before any character load starts, so a finished
    /// character load cannot bring the counter to zero partway through the roster. The scene load
    /// adds its own one afterwards. The static data, the extrude camera and the ambient are set up
    /// while the loads are pending.
    /// </summary>
    public override void Init(List<RoleInitNode> d, int sceneId, BtType type)
    {
        base.Init(d, sceneId, type);
        btType = type;
        _loadAssetNum += d.Count;
        foreach (RoleInitNode role in d)
        {
            MakeCharacter(role, false, SubLoadAssetTimer);
        }
        LoadSceneModel(sceneId);
        //静态数据初始化
        JalralinBtLogicCharactor.InitStaticData();
        InstanceExtrude(btMainCamera.camera);
        //战斗氛围初始化
        InitBtAmbient();
	}

    /// <summary>
    /// Runs once every pending load has finished. It records the start time for the duration,
    /// builds the skill UI from units[2] with UIClickMaxSk as its click handler, and sorts both
    /// camps. Only the debug branch enters the operating phase directly from here.
    /// </summary>
    protected override void OnLoadSceneFinish()
    {
        base.OnLoadSceneFinish();
        _battleTime = (int)Time.realtimeSinceStartup;
        
        UIBattle.shared.InstanceFightTips();
        UIBattle.shared.CreateSkill(UIClickMaxSk,units[2]);
        SortUnitHeroList();
        _btAmbient.OnFirstOpBattleStartDelegate();
        //战斗开始
        if (!debugState)
        {
            //结束加载
            ClientEvent.singleton().sendEvent(EventId.LoadingStartEnd, new LoadingEndEvent(1, 1));

            if (TESceneMagBase.GetManager() != null && TESceneMagBase.GetManager().IsPlayFightShot)
            {
                JalralinEnterSceneEffect.shared.StartEnterScene();
            }
            else   //没有战斗放大的情况下，PVE战斗
            {
                //新手期已经结束不显示VS界面直接显示PVE战斗界面
                if ((TESceneMagBase.GetManager().GetFubenID()>0 || TESceneMagBase.GetManager().GetFubenID() <= -6)
                    && TEGuideManager.Manager().StepFinish(0))
                {
                    UIBattle.shared.PveFightUIShow();
                }
                else
                {
                    //PVE战斗需要显示VS界面
                    TEScene bc = TESceneMagBase.GetManager().GetCurrentScene();
                    //创建VS界面
                    TEWindowManager.OpenWindow(bc,
                        "FightVS/ui",
                        TEWindow.WindowLayer.SubWindow,
                        VSCallback, WindowModel.FightVS);
                }
            }

            // While guide step 0 is unfinished, the player cannot move the battle camera.
            if (!TEGuideManager.Manager().StepFinish(0))
            {
                btMainCamera.enableCtrl = false;
            }
        }
        else
        {
            this.EnterOperating();
        }
    }

    /// <summary>
    /// Callback from OpenWindow for the VS window. It hands the recorded opponent to the FightVS
    /// component. A null window is skipped.
    /// </summary>
    void VSCallback(TEWindow win)
    {
        //设置VS界面的参数
        if (win != null)
        {
            FightVS fightObj = win.GetComponent<FightVS>();

            fightObj.SetParam(TESceneMagBase.GetManager().GetRecordPlayer());
        }
    }

    /// <summary>
    /// Loads the scene prefab "scene/&lt;id&gt;" from bundle group "pb", and from "pb1" for scene
    /// 2. The counter goes up before the load starts. The callback parents the copy under this
    /// object 0.05 below the origin, stores the key for later unloading, and then decrements the
    /// counter.
    /// </summary>
    public void LoadSceneModel(int sceneId)
    {
        string key = "scene/" + sceneId;
        string loadPath = "pb";
        //如果是自建地图固定从pb1中取场景
        if (sceneId == 2)
        {
            loadPath = "pb1";
        }
        _loadAssetNum++;
        JalralinResLoaderManager.LoadAssetBundle(key, loadPath, true, true, typeof(GameObject),
            (asset) =>
            {
                GameObject obj = Object.Instantiate(asset as GameObject) as GameObject;
                {
                    obj.transform.parent = transform;
                    obj.name = "scene" + sceneId;
                    obj.transform.localPosition = new Vector3(0, -0.05f, 0);
                    //新手引导造物主伸出祭天手的场景
                    if (sceneId == 5)
                    {
                        // Scene 5 has a child "fwdzz" that is shown only when the dungeon id is
                        // -9, and hidden for every other id.
                        obj.transform.Find("fwdzz").gameObject.SetActive(TESceneMagBase.GetManager().GetFubenID() == -9);
                    }
                    //记录下来等待删除
                    assetBundleNames.Add(key);
                    SubLoadAssetTimer();
                }
            }
        );
    }

    /// <summary>
    /// Calls OnLoadSceneFinish only on the step that lands exactly on zero. Further calls after
    /// that would push the counter below zero and not start the battle again.
    /// </summary>
    private void SubLoadAssetTimer()
    {
        _loadAssetNum--;
        if (_loadAssetNum == 0)
        {
            OnLoadSceneFinish();
        }
    }

    /// <summary>
    /// Forwards to the main overload with target null and ptcName "none". Calls through this
    /// overload therefore always create the unit at once, without a spawn particle, whatever target
    /// and ptcName were passed.
    /// </summary>
    public void AsyncMakeCharacter(JalralinVoidDelegate del,string name, int posX, int posY, byte campSide, RoleInitNode roleNode = null, Transform target = null, string ptcName = "none") 
    {
        AsyncMakeCharacter(del,roleNode,name,posX,posY,campSide,null,"none");
    }

    /// <summary>
    /// With a particle name, it spawns that effect on target and creates the unit in the effect's
    /// callback after a 1.3-second delay. With "none" it creates the unit at once. A given roleNode
    /// is changed in place: its position and camp are overwritten. Without one, a monster node is
    /// built from name at level-style arguments 1, 1.
    /// </summary>
    public void AsyncMakeCharacter(JalralinVoidDelegate del, RoleInitNode roleNode, string name, int posX, int posY, byte campSide, Transform target = null, string ptcName = "none")
    {
        if (!ptcName.Equals("none"))
        {
            JalralinParticle par = JalralinEffectCtrl.shared.Make(ptcName);
            par.StartEffectDeleay(target, 1.3f, (() =>
            {
                RoleInitNode Node =null ;
                if (roleNode != null)
                {
                     Node = roleNode;
                    Node.pt.x = posX;
                    Node.pt.y = posY;
                }
                else
                {
                    Node = BattleData.CreateMonster(name, 1, 1, posX, posY);
                }
                Node.campeIdx = campSide;
                shared.MakeCharacter(Node, true, del);

            }));
        }
        else
        {
            RoleInitNode Node = null;
            if (roleNode != null)
            {
                Node = roleNode;
                Node.pt.x = posX;
                Node.pt.y = posY;
            }
            else
            {
                Node = BattleData.CreateMonster(name, 1, 1, posX, posY);
            }
            Node.campeIdx = campSide;
            shared.MakeCharacter(Node, true, del);
        }
    }

    /// <summary>
    ///  创建战斗英雄
    /// </summary>
    /// <param Name="d"></param>
    /// <param Name="del"></param>
    public void MakeCharacter(RoleInitNode d, bool isBuffer, JalralinVoidDelegate del = null)
    {
        // The node's name is replaced by its model id, so every key and object name below uses the
        // model id.
        d.name = d.dataP.moXingID;
        string assetKey = "public/" + d.name;
        JalralinResLoaderManager.LoadAssetBundle(assetKey, "btFab", true, true, typeof(GameObject),
            (asset) =>
            {
                bool useCityModel = false;
                JalralinBtLogicCharactor hero = InPutCharacterData(asset, d, isBuffer, assetKey, out useCityModel);
                string btskKey = "battle/" + d.name;
                JalralinResLoaderManager.LoadAssetBundle(btskKey,string.Empty, true, true, typeof(Object),
                    (assetCfg) =>
                    {
                        hero.LoadRoleSound();
                        hero.LoadRoleParticles();
                        if (d._initParticle != null)
                        {
                            hero.PutInitParticles(d._initParticle);
                        }
                    });
                if (del != null)
                {
                    del();
                }
            });



    }
    /// <summary>
    /// Instantiates the unit, mirrors camp-1 positions, attaches a city hero model when one exists,
    /// and files the unit in the battle lists. useCityModel reports whether a city hero was found.
    /// </summary>
    JalralinBtLogicCharactor InPutCharacterData(Object asset, RoleInitNode d, bool isBuffer, string assetKey, out bool useCityModel)
    {
        GameObject btObj = Object.Instantiate(asset) as GameObject;
        btObj.name = d.name;
        JalralinBtLogicCharactor hero = btObj.GetComponent<JalralinBtLogicCharactor>();
        hero.isAttacked = isBuffer;
        hero.tdMoveDistance = d.TDMoveDistance;
        #region 调整英雄位置，使得左边英雄虽然index相，但是坐标对称
        // Mirrors the x index of camp 1 so that both camps can share the same indices. With
        // nodesXCount 12, x = 2 becomes 12 - 2 - 1 = 9. A waiting unit at x = -2 becomes -(12 - 2
        // - 1) = -9, which keeps the negative sign that marks it as not yet placed.
        if (d.campeIdx == 1)
        {
            if (d.pt.x >= 0 && d.pt.y >= 0)
            {
                d.pt.x = mapCtrl.nodesXCount - d.pt.x - 1;
            }
            else
            {
                d.pt.x = -(mapCtrl.nodesXCount - Mathf.Abs(d.pt.x) - 1);
            }
        }
        #endregion
        hero.transform.parent = d.campeIdx == 0 ? leftRootTrans : rightRootTrans;
        #region 获取城内物体
        CityHero ch = null;
        // A city hero model is looked up only for the local player's camp-0 units, only when the
        // city role manager exists, and only after guide step 0.
        if (d.campeIdx == 0 && d.playerSide == _selfPlayerSide && TECityRoleManager.instance != null && TEGuideManager.Manager().StepFinish(0))
        {
            ch = TECityRoleManager.instance.FindHero(d.name);
        }
        useCityModel = ch != null;
        #endregion
        hero.Init(OnUnitEvent, mapCtrl, d.gmId, d.pt,
            d.dataP.tileSize, d.pj, d.dataP, d.skLists, d.skSwitch, d.campeIdx, d.gmId, ch);
        hero.PlayerSide = d.playerSide;
        // In team dungeons, camp-0 PlayerSide becomes the player's index in _teamPlayersId, so
        // turn order can count players from 0. For example, ids [1001, 1005] and PlayerSide 1005
        // give 1. An id missing from the list gives -1.
        if (_battleType == BattleType.kTeamFB && hero.CampSide == 0)
        {
            hero.PlayerSide = _teamPlayersId.IndexOf(hero.PlayerSide);
        }
        // Only units with both coordinates at zero or above enter the battle lists. Others are
        // hidden and kept in waitingForBattleRole until RePutInBattle places them.
        if (d.pt.x >= 0 && d.pt.y >= 0)
        {
            units[hero.CampSide].Add(hero);
            btHeros.Add(hero);
        }
        else
        {
            hero.fbxModel.SetRenderEnabled(false);
            waitingForBattleRole.Add(hero);
        }
        // Local player's units also go into units[2]. Their names are appended to enterFightHero
        // with commas between them: starting empty, "a" and then "b" give "a,b". The Contains test
        // looks for the name followed by a comma.
        if (hero.CampSide == 0 && hero.PlayerSide == _selfPlayerSide)
        {
            units[2].Add(hero);
            string enterStr = d.name;
            if (!enterFightHero.Equals(string.Empty))
            {
                enterStr += ",";
            }
            if (!enterFightHero.Contains(enterStr))
            {
                if (!enterFightHero.Equals(string.Empty))
                {
                    enterFightHero += ",";
                }
                enterFightHero += d.name;
            }
        }
        return hero;
    }

    /// <summary>
    /// Places a waiting or removed unit back on the map at btPos, adds it to its camp and to
    /// btHeros, and sorts again, so camp order stays by descending _gmId.
    /// </summary>
    public void RePutInBattle(JalralinBtLogicCharactor charactor, UnitPt btPos)
    {
        charactor.InitBattleNaviUnit(OnUnitEvent, mapCtrl, btPos, 1);
        units[charactor.CampSide].Add(charactor);
        btHeros.Add(charactor);
        SortUnitHeroList();
    }
    /// <summary>
    /// Orders units by descending _gmId. For example, ids 7 and 3 sort as 7, 3. Equal ids compare
    /// as 0.
    /// </summary>
    protected int CompareUnitHeroList(JalralinBtLogicCharactor x, JalralinBtLogicCharactor y)
    {
        int ret = 0;
        if (x._gmId > y._gmId)
        {
            ret = -1;
        }
        else if (x._gmId < y._gmId)
        {
            ret = 1;
        }
        return ret;
    }
    protected void SortUnitHeroList()
    {
        units[0].Sort(CompareUnitHeroList);
        units[1].Sort(CompareUnitHeroList);
    }
    /// <summary>
    /// true returns the number of dead left-camp units and false the number of dead right-camp
    /// units, both from enterHeroNum.
    /// </summary>
    public int DieHeroNum(bool self)
    {
        if (self)
        {
            return enterHeroNum[0];
        }
        else
            return enterHeroNum[1];
    }
    /// <summary>
    /// Starts an operating phase. It raises the turn count, restores magic, resets units, places
    /// move tips and sorts the action order, then sets state to Operating. After that it runs the
    /// OnEnterOp hooks and opens input. Player control is allowed only when camp 0 is active.
    /// </summary>
    public virtual void EnterOperating()
    {
        //战斗正式开始  移动镜头
        JalralinDeBuger.Log("EnterOperating");
        if (_curCampIdx == 0)
        {
            //查找第一个弄的英雄
            bool hasHero = false;
            // For camp 0, finds the lowest player index that owns a camp-0 unit. For example, with
            // three players where player 0 has no units, the turn goes to player 1. If none owns a
            // unit, the index ends equal to _playerCount.
            _curPlayerIdx = 0;
            while (_curPlayerIdx < _playerCount)
            {
                foreach (JalralinBtLogicCharactor c in units[0])
                {
                    if (c.PlayerSide == _curPlayerIdx)
                    {
                        hasHero = true;
                        break;
                    }
                }
                if (hasHero)
                {
                    break;
                }
                _curPlayerIdx++;
            }
        }
        turnNum++;
        UIBattle.shared.StartTurnTimer();
        // Turn banner state: 1 when the right camp is active, 0 when it is the local player's
        // turn, 2 when another camp-0 player acts.
        int opState = 0;
        if (_curCampIdx == 1)
        {
            opState = 1;
        }
        else if (_curPlayerIdx == _selfPlayerSide)
        {
            opState = 0;
        }
        else
        {
            opState = 2;
        }
        UIBattle.shared.ShowOpState(opState, turnNum);
        for (int i = 0; i < 2; i++)
        {
            SetPlayerMagic(i, BattleConfig.turnResumeMagic);
        }

        foreach (JalralinBtLogicCharactor hero in btHeros)
        {
            hero.SimMagicValue();
            // Each unit is reset with a flag telling whether its own camp is the active one. Units
            // with a magic skill refresh their energy bar, and that refresh only reaches the UI
            // for camp 0.
            hero.Reset(_curCampIdx == hero.CampSide);

            if (hero.btNode.HasMagicSk())
            {
                UpdateMagicSkillPer(hero);
            }
            if (hero.CampSide == 0 && hero.CanMoveState() && _curCampIdx == 0)
            {
                JalralinParticle particle = JalralinEffectCtrl.shared.Make("mvTip");
                JalralinEffectCtrl.shared.Spawn(particle, hero.fbxModel.headPt);

                JalralinParticle old = null;
                // One move-tip particle per unit, keyed by instance id. If the key already exists,
                // the new particle is only logged and is not tracked.
                string key = "mv" + hero.GetInstanceID();
                if (!opParticles.TryGetValue(key, out old))
                {
                    opParticles.Add(key, particle);
                }
                else
                {
                    JalralinDeBuger.Log("------------Error__  " + key);
                }
            }
        }
        btHeros.Sort(CompareBattleHeroTo);//when dex is same then the self happen m other left
        state = BtState.Operating;

        UIBattle.shared.GuideStepSelect();
       
        foreach (BattleDelegate del in OnEnterOp)
        {
            del();
        }


        // Input opens last, after the hooks have run. allowPlayerCtrl stays false during the right
        // camp's turn, so touches are ignored then.
        allowInput = true;
        allowPlayerCtrl = _curCampIdx == 0;
    }

    /// <summary>
    /// Outside debug, only the local player may end their own camp-0 turn, and only while input is
    /// open. Debug skips these checks.
    /// </summary>
    public bool BtnNextTurn()
    {
        if (!debugState)
        {
            if (_curCampIdx == 1 || _curPlayerIdx != _selfPlayerSide || !allowInput)
            {
                return false;
            }
        }
        return NextTurn();
    }

	/// <summary>
	/// Ends the current operating turn, but only while input is open and nothing is animating. It
	/// first clears the selection and any pending move-range display. Then it hands the turn to the
	/// next camp-0 player who owns a unit and returns true without starting the battle. Once no
	/// such player is left, it resets the player index to 0 and starts the battle phase.
	/// </summary>
	public virtual bool NextTurn()
    {
        if (allowInput)
        {
            if (JalralinBtLogicCharactor.animTimer == 0 && HeroAnimPlaying == 0)
            {
                UIBattle.shared.StopTurnTimer();
                UIBattle.shared.ShowOrHideTips(_curCampIdx == 0, false);
                if (selectedUnit)
                {
                    OnClearNaviUnitSelection(selectedUnit);
                }
                if (IsInvoking("DelayMoveFinish"))
                {
                    CancelInvoke("DelayMoveFinish");
                }
                DelayMoveFinish();
                // Skips players without units. For example, with _playerCount 3 and the turn at
                // player 0, if player 1 owns nothing and player 2 does, the turn goes to player 2.
                // If neither does, the loop ends and the battle phase begins.
                while (_curCampIdx == 0 && _curPlayerIdx + 1 < _playerCount)
                {
                    _curPlayerIdx++;
                    //显示是谁的回合
                    int op = 0;
                    if (_curPlayerIdx != _selfPlayerSide)
                    {
                        op = 2;
                    }
                    //如果无英雄则一直往后移
                    bool noHero = true;
                    foreach (JalralinBtLogicCharactor c in units[0])
                    {
                        if (c.PlayerSide == _curPlayerIdx)
                        {
                            noHero = false;
                            break;
                        }
                    }
                    if (noHero)
                    {
                        continue;
                    }
                    UIBattle.shared.StartTurnTimer();
                    UIBattle.shared.ShowOpState(op, turnNum);
                    //刷新回合
                    foreach (BattleDelegate del in OnEnterOp)
                    {
                        del();
                    }
                    return true;
                }
                _curPlayerIdx = 0;
                EnterBattleByOpFinish();
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Leaves the operating phase: it sorts the actors by speed, cancels magic still armed in the
    /// active camp, and removes magic tips and every move tip. Keys are collected first and removed
    /// afterwards, because a Dictionary cannot be changed while it is being enumerated.
    /// </summary>
    private void EnterBattleByOpFinish()
    {
        btHeros.Sort(CompareBattleHeroTo);//when dex is same then the self happen m other left
        _magicCtrl.CancelActiveMagic(units[_curCampIdx], _curCampIdx == 0 && _curPlayerIdx == _selfPlayerSide);
        //取消魔法提示
        _magicCtrl.CleanMagicTipParticles();
        //取消移动范围光效
        List<string> clearList = new List<string>();
        foreach (KeyValuePair<string, JalralinParticle> p in opParticles)
        {
            if (p.Key.StartsWith("mv"))
            {
                clearList.Add(p.Key);
                JalralinEffectCtrl.shared.FreeParticle(p.Value);
            }
        }
        foreach (string key in clearList)
        {
            opParticles.Remove(key);
        }

        BeginBattleAction();
    }

    /// <summary>
    /// Ticks the buffers of every unit. It iterates a copy, so changes to btHeros during these
    /// calls cannot break the enumeration. If the buffers started animations, HeroAnimPlaying is
    /// raised, and FixedUpdate stays in BufferCheck until the matching EventNextHero lowers it.
    /// </summary>
    protected void EnterCheckBufferState()
    {
        JalralinDeBuger.Log("EnterCheckBufferState");
        state = BtState.BufferCheck;
        //回合开始
        List<JalralinBtLogicCharactor> tempBufferCheckBattleHero = new List<JalralinBtLogicCharactor>(btHeros);
        foreach (JalralinBtLogicCharactor item in tempBufferCheckBattleHero)
        {
            item.ActiveBufferTimer();
        }
        if (JalralinBtLogicCharactor.animTimer > 0)
        {
            HeroAnimPlaying++;
        }
    }
	
    /// <summary>
    /// The fixed-step loop. When closeBattleSwitch is set, the battle ends as an offline loss once
    /// animations stop. Battling advances one actor per step through battleLogic. BufferCheck, once
    /// idle, ends the battle if a camp is empty; otherwise it fires the per-turn ambient hook.
    /// </summary>
    protected void FixedUpdate()
    {
        if (closeBattleSwitch && HeroAnimPlaying == 0)
        {
            SendBattleFinishMessage(BtEndType.LOSE_OFFLINE);
            return;
        }
        switch (state)
        {
            case BtState.Battling:
                battleLogic();
                break;
            case BtState.BufferCheck:
                if (HeroAnimPlaying == 0)
                {
                    if (units[0].Count == 0 || units[1].Count == 0)
                    {
                        SendBattleFinishMessage(BtEndType.LOSE_DIE);
                    }
                    else
                    {
                        _btAmbient.OnTriggerEachTurnAmbientDelegate(false);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Subscribes to the touch dispatcher. OnDisable removes exactly the same handlers, so
    /// disabling and enabling the object never registers a handler twice.
    /// </summary>
    void OnEnable()
    {
        JalralinTouchDispatcher.touchUp += Touch_TouchUp;
        JalralinTouchDispatcher.touchStart += Touch_Start;
        JalralinTouchDispatcher.longTapStart.Add(LongTapStart);
        JalralinTouchDispatcher.longTap.Add(LongTap);
        JalralinTouchDispatcher.longTapEnd.Add(LongEnd);
    }

    void OnDisable()
    {
        JalralinTouchDispatcher.touchUp -= Touch_TouchUp;
        JalralinTouchDispatcher.touchStart -= Touch_Start;
        JalralinTouchDispatcher.longTapStart.Remove(LongTapStart);
        JalralinTouchDispatcher.longTap.Remove(LongTap);
        JalralinTouchDispatcher.longTapEnd.Remove(LongEnd);
    }

	/// <summary>
	/// Time the current long press has been held on a unit, added up frame by frame in LongTap.
	/// LongEnd compares it with 0.8 seconds.
	/// </summary>
	private float LongTapDeltaTime;
    /// <summary>
    /// Every new touch first closes an open hero info panel. In control type 1, selection happens
    /// on touch start. In type 0 it happens on touch release.
    /// </summary>
    protected void Touch_Start(Gesture gesture)
    {
        if (isOpenHeroInfo)
        {
            CancelHeroInfo();
        }
        if (_playerCtrlType == 1)
        {
            //自动战斗情况下 显示英雄属性
            StartSelectHero(gesture);
        }
    }
    
    /// <summary>
    /// While a long press stays on a unit, adds the frame time and lets the UI show the hold
    /// progress.
    /// </summary>
    protected void LongTap(Gesture gesture)
    {
        if (touchStartHero != null)
        {
            LongTapDeltaTime += Time.deltaTime;
            UIBattle.shared.ShowHeroInfo(LongTapDeltaTime);
        }
    }

    /// <summary>
    /// Opens the parameter panel only if the press lasted more than 0.8 seconds and the release ray
    /// still hits the same unit that LongTapStart recorded. Otherwise the long-press state is
    /// cleared.
    /// </summary>
    protected void LongEnd(Gesture gesture)
    {
        if (touchStartHero != null && LongTapDeltaTime > 0.8f)
        {
            Ray r = btMainCamera.mCamera.ScreenPointToRay(gesture.position);
            RaycastHit hit;
            GameObject ht = null;
            if (Physics.Raycast(r, out hit, Mathf.Infinity, rayMask))
            {
                ht = hit.collider.gameObject;
                //选中KGridGo
                if (ht.layer == unitsLayer)
                {
                    JalralinBtLogicCharactor unitCtrl = ht.GetComponent<JalralinBtLogicCharactor>();//找出KGridGo的脚本
                    if (unitCtrl == touchStartHero)
                    {
                        UIBattle.shared.ShowHeroParam(unitCtrl);
                        isOpenHeroInfo = true;
                    }
                }
            }
        }
        if (!isOpenHeroInfo)
        {
            CancelHeroInfo();
        }
    }

    /// <summary>
    /// Clears earlier long-press state, then records the unit under the finger with the first
    /// frame's time. A press on a tile or on empty space records nothing, so LongTap and LongEnd do
    /// nothing.
    /// </summary>
    protected void LongTapStart(Gesture gesture)
    {
        CancelHeroInfo();
        Ray r = btMainCamera.mCamera.ScreenPointToRay(gesture.position);
        RaycastHit hit;
        GameObject ht = null;
        if (Physics.Raycast(r, out hit, Mathf.Infinity, rayMask))
        {
            ht = hit.collider.gameObject;
            //选中KGridGo
            if (ht.layer == unitsLayer)
            {
                JalralinBtLogicCharactor unitCtrl = ht.GetComponent<JalralinBtLogicCharactor>();//找出KGridGo的脚本
                LongTapDeltaTime = Time.deltaTime;
                touchStartHero = unitCtrl;
            }
        }
    }

    /// <summary>
    /// Resets all long-press state. The UI is told only if it still exists, because this can run
    /// during teardown.
    /// </summary>
    void CancelHeroInfo()
    {
        touchStartHero = null;
        LongTapDeltaTime = 0;
        isOpenHeroInfo = false;
        if (UIBattle.shared != null)
        {
            UIBattle.shared.StopShowHeroInfo();
        }
    }

    /// <summary>
    /// Accepts only a single touch with finger 0, only in the Operating state, and outside debug
    /// only when input and player control are open. A hit tile is handled as a move target. A hit
    /// unit replaces the current selection. A miss clears the selection.
    /// </summary>
    protected void StartSelectHero(Gesture gesture)
    {
        if (gesture.touchCount != 1 || gesture.fingerIndex != 0)
            return;
        if (state != BtState.Operating)
        {
            return;
        }
        if (!debugState)
        {
            if (!allowInput || !allowPlayerCtrl)
            {
                return;
            }
        }
        preSelectedMoveUnit = null;
        bool notSelectTile = true;
        Ray r = btMainCamera.mCamera.ScreenPointToRay(gesture.position);
        RaycastHit hit;
        GameObject ht = null;
        if (Physics.Raycast(r, out hit, Mathf.Infinity, rayMask))
        {
            ht = hit.collider.gameObject;
            //选中Tile
            if (ht.layer == mapCtrl.tilesLayer)
            {
                notSelectTile = false;
                OnTileNodeClick(ht.GetComponent<JalralinTileNode>());
                TEPublicFunc.SendTouchEvent(ht.transform);
            }//选中KGridGo
            else if (ht.layer == unitsLayer)
            {
                JalralinBtLogicCharactor unitCtrl = ht.GetComponent<JalralinBtLogicCharactor>();//找出KGridGo的脚本
                notSelectTile = false;
                if (selectedUnit != null)
                {
                    OnClearNaviUnitSelection(selectedUnit);
                }
                OnNaviUnitClick(unitCtrl);
                TEPublicFunc.SendTouchEvent(ht.transform);
            }
        }

        if (notSelectTile)
        {
            OnClearNaviUnitSelection(null);
            UIBattle.shared.Touch_SelectHero(null);
        }

        // After every handled touch, magic armed on a unit is activated again through the magic
        // controller.
        if (_magicCtrl._activeMagicHero != null)
        {
            _magicCtrl.ActiveMagicSkill(_magicCtrl._activeMagicHero);
        }

    }
    /// <summary>
    /// A touch release first stops a running camera action and does nothing else. In control type
    /// 0, releases held for more than 0.4 seconds are ignored, because long presses open hero info
    /// instead.
    /// </summary>
    protected void Touch_TouchUp(Gesture gesture)
    {
        if (TECameraAction.shared.playing)
        {
            StopCameraAnimation();
            return;
        }
        

        if (gesture.touchCount != 1 || gesture.fingerIndex != 0 || (gesture.actionTime > 0.4f && _playerCtrlType == 0)) return;
        if (state != BtState.Operating)
        {
            return;
        }
        if (!debugState)
        {
            if (!allowInput || !allowPlayerCtrl)
            {
                return;
            }
        }
        preSelectedMoveUnit = null;
        bool notSelectTile = true;
        Ray r = btMainCamera.mCamera.ScreenPointToRay(gesture.position);
        RaycastHit hit;
        GameObject ht = null;
        // The magic click layer is tested before tiles and units, so a magic target wins over
        // anything behind it, and a hit on it never changes the unit selection.
        if (Physics.Raycast(r, out hit, Mathf.Infinity, (1 << clikMagicLayer))) 
        {
            ht = hit.collider.gameObject;
            JalralinMagicClick clickobj = ht.GetComponent<JalralinMagicClick>();
            clickobj.ClikTarget();
            //此处不加断电原因在于，设置断点时不会点中目标导致提前break
        }
        else if (Physics.Raycast(r, out hit, Mathf.Infinity, rayMask))
        {
            ht = hit.collider.gameObject;
            //选中Tile
            if (ht.layer == mapCtrl.tilesLayer)
            {
                notSelectTile = false;
                OnTileNodeClick(ht.GetComponent<JalralinTileNode>());
                //方便EasyTouch的CERTER可以获取到对对象的信息
                TEPublicFunc.SendTouchEvent(ht.transform);
            }//选中KGridGo
            else if (ht.layer == unitsLayer && _playerCtrlType == 0)
            {
                JalralinBtLogicCharactor unitCtrl = ht.GetComponent<JalralinBtLogicCharactor>();//找出KGridGo的脚本
                notSelectTile = false;

                UIBattle.shared.Touch_SelectHero(unitCtrl);
                if (selectedUnit != null)
                {
                    OnClearNaviUnitSelection(selectedUnit);
                }
                OnNaviUnitClick(unitCtrl);
                TEPublicFunc.SendTouchEvent(ht.transform);
            }
        }

        if (notSelectTile)
        {
            OnClearNaviUnitSelection(null);
            UIBattle.shared.Touch_SelectHero(null);
        }

        if (_magicCtrl._activeMagicHero != null)
        {
            _magicCtrl.ActiveMagicSkill(_magicCtrl._activeMagicHero);
        }

    }
    /// <summary>
    /// With a unit selected, a visible tile becomes its move target. An invisible tile is only
    /// logged. Any tile click hides the dungeon tip tile.
    /// </summary>
    protected virtual void OnTileNodeClick(JalralinTileNode node)
    {
        if (selectedUnit != null)
        {
            if (node.IsVisiable())
            {
                MoveHeroTo(selectedUnit, node);
            }
            else
            {
                JalralinDeBuger.Log("On clik Tile!");
            }
        }

        if (advTipsTile != null)
        {
            advTipsTile.SetActive(false);
        }
    }

    /// <summary>
    /// Starts a move toward node1 and reports whether it began. The start tile is stored so that
    /// EventFinishMove can hide its neighbour highlights. A unit with operating magic armed has
    /// that magic activated first.
    /// </summary>
    public virtual bool MoveHeroTo(JalralinBtLogicCharactor hero, JalralinTileNode node1)
    {
        orgUnitTile = hero.naviUnit.node;
        if (hero.btNode.GetCurMagicState() == tMagicActState.kOpMagic)
        {
            _magicCtrl.ActiveMagicSkill(hero);
        }
        
        if (hero.StartMoveTo(node1))
        {
            if (state == BtState.Operating)
            {
                // During the operating phase a move costs 1 magic and locks input until
                // EventFinishMove.
                SetPlayerMagic(_curCampIdx, -1);
                CheckZeroMagic();
                DelayMoveFinish();
                // Adds the elapsed time, capped at BattleConfig.opTurnTime, to the timer's start,
                // which restarts the turn timer. For example, with opTurnTime 10: after 4 seconds
                // StartTime moves by 4, so the elapsed time is 0 again; after 15 seconds it moves
                // by 10, leaving 5 seconds counted.
                float left = Time.realtimeSinceStartup - UIBattle.shared.StartTime;
                UIBattle.shared.StartTime += left  < BattleConfig.opTurnTime ? left : BattleConfig.opTurnTime;
                allowInput = false;
                //删除该英雄的移动范围提示
                hero.HideTgRange();
            }

            OnUnitEvent(hero, CtrlEvent.EventStartMove, 0);

            return true;
        }

        return false;

    }

    public virtual void BeAttackerHitMessage(HitNode n)
    { }
    /// <summary>
    /// Lights the end-round effect once camp 0 has nothing left to do, that is, when the pool is
    /// empty or no unit has moves left. For example, a pool of 2 with every currMoves at 0 still
    /// lights it. The right camp never triggers it.
    /// </summary>
    protected void CheckZeroMagic()
    {
        if (_curCampIdx == 1)
        {
            return;
        }
        //魔法值未用完
        if (playerMagic[0] > 0)
        {
            foreach (JalralinBtLogicCharactor hero in units[_curCampIdx])
            {
                if (hero.currMoves > 0)
                {
                    return;
                }
            }
        }
        UIBattle.shared.SetRoundEffect(true);
        UIBattle.shared.ShowOrHideTips(_curCampIdx == 0, false);
    }
	/// <summary>
	/// With AI control on, touches stop selecting units, and the current selection is dropped.
	/// </summary>
	public void AutoPlayer(bool isAICtrl)
    {
        allowPlayerCtrl = !isAICtrl;
        OnClearNaviUnitSelection(null);
    }
    /// <summary>
    /// Makes the clicked unit the selection. Outside debug, its arrow is shown only when the active
    /// camp still has magic, the unit belongs to the active camp, and both the turn and the unit
    /// belong to the local player.
    /// </summary>
    protected virtual void OnNaviUnitClick(JalralinBtLogicCharactor unitGo)
    {
        OnClearNaviUnitSelection(null);
        selectedUnit = unitGo;
        if (debugState)
        {
            selectedUnit.SelectHero(true);
        }
        else
        {
            //技能已使用完
            bool showEnemyRotArrow = playerMagic[_curCampIdx] > 0
                    //是当前回合单位
                    && _curCampIdx == selectedUnit.CampSide
                    //是自己属性玩家对应的回合
                    && _curPlayerIdx == _selfPlayerSide
                    //是自己属性玩家对应的单位
                    && selectedUnit.PlayerSide == _selfPlayerSide;
            selectedUnit.SelectHero(showEnemyRotArrow);
        }
    }
    public void OnOpUnitTile(JalralinBtLogicCharactor c,UnitPt r)
    {
        // Converts grid coordinates into an index into the flat node array. For example, x 3 and y
        // 2 with 12 columns give 3 + 2 * 12 = 27. The tip tile is moved onto that node.
        advCurrentTitle = r.x + r.y * mapCtrl.nodesXCount;

        JalralinTileNode t = mapCtrl.nodes[advCurrentTitle];

        UIBattle.shared.Touch_SelectHero(c);
        if (advTipsTile != null)
        {
            advTipsTile.transform.position = t.gameObject.transform.position;
            advTipsTile.SetActive(true);
        }
    }
    public void AiShowOpUnitTile(JalralinBtLogicCharactor c, JalralinTileNode node)
    {
        if (advTipsTile != null)
        {
            advTipsTile.transform.position = node.gameObject.transform.position;
            advTipsTile.SetActive(true);
        }
    }
    /// <summary>
    /// Clicking a unit of the other camp keeps the current selection, for example while choosing a
    /// target. Every other case hides the tip tile and cancels the selection. With nothing
    /// selected, every tile highlight is hidden.
    /// </summary>
    protected virtual void OnClearNaviUnitSelection(JalralinBtLogicCharactor clickedAnotherUnit)
    {
        bool needCancel = true;
        if (clickedAnotherUnit != null && selectedUnit != null && clickedAnotherUnit.CampSide != selectedUnit.CampSide)
        {
            needCancel = false;
        }
        if (needCancel)
        {
            if (advTipsTile != null)
            {
                advTipsTile.SetActive(false);
            }
            if (selectedUnit != null)
            {
                selectedUnit.CancelSelect();
                selectedUnit = null;
            }
            else { mapCtrl.ShowAllTileNodes(false); }
        }

       
    }
    /// <summary>
    /// Locks input and opens the battle phase. Each unit is readied before BeginBattle switches the
    /// state to Battling, and the OnBeginBattle hooks run after it.
    /// </summary>
    private void BeginBattleAction()
    {
        allowInput = false;
        state = BtState.StartOpWaiting;
        //取消无敌状态
        foreach (JalralinBtLogicCharactor hero in btHeros)
        {
            hero.ReadyForBattle();
        }
        BeginBattle();
        foreach (BattleDelegate del in OnBeginBattle)
        {
            del();
        }
    }
    /// <summary>
    /// Resets the actor cursor so battleLogic starts again from the front of the sorted btHeros
    /// list.
    /// </summary>
    protected virtual void BeginBattle()
    {
        state = BtState.Battling;
        heroIdx = 0;
    }
    protected virtual void BeginFinishAction()
    {
        BattleFinish();
    }
    //战斗胜利判定
    public bool CheckBattleIsFinish()
    {
        // An empty camp ends the battle: NPC_DIE when the right camp is empty, including when both
        // are empty, otherwise LOSE_DIE. A full turn count ends it only when turnNum equals
        // BattleConfig.maxTurnNum exactly.
        if (units[0].Count == 0 || units[1].Count == 0)
        {
            return SendBattleFinishMessage(units[1].Count == 0 ? BtEndType.NPC_DIE : BtEndType.LOSE_DIE);
        }
        else if (turnNum == BattleConfig.maxTurnNum)
        {
            JalralinDeBuger.Log("战斗结束,达到最大回合数");
            return SendBattleFinishMessage(BtEndType.LOSE_MAXTURN);
        }
        return false;
    }
    /// <summary>
    /// Closes a battle phase. It flips the active camp (0 becomes 1, and 1 + 1 = 2 gives 2 % 2 =
    /// 0), ticks the buffers, and then checks for the end of the battle.
    /// </summary>
    protected void BattleFinish()
    {
        state = BtState.BattleFinish;
        //所有战斗中的英雄更新CD
        selectedUnit = null;
        _curCampIdx += 1;
        _curCampIdx %= 2;
        JalralinDeBuger.Log("battleFinish");
        OnClearNaviUnitSelection(null);
        EnterCheckBufferState();
        CheckBattleIsFinish();
    }


    //攻击方胜利的消息
    public virtual bool SendBattleFinishMessage(BtEndType flag)
    {
        return SendBattleFinishMessageWithResult(false, flag);
    }
    //isSurrender:是否投降
    public virtual bool SendBattleFinishMessageWithResult(bool isSurrender, BtEndType flag)
    {
        // The first end message wins; later calls return false. When the ambient reports a
        // LOSE_DIE as handled, the method returns false before isFinish is set, so the same battle
        // can still end later.
        if (isFinish) { return false; }
        if (_btAmbient._type != JalralinBtAmbient.AmbientType.kNone && flag == BtEndType.LOSE_DIE)
        {   // 氛围事件中会阻隔战斗的反馈
            if (_btAmbient.OnBattleFinishTriggerDelegate(flag))
            {
                return false;
            }
        }
        state = BtState.EndBattle;
        isFinish = true;

        // During guide step 0, the guide gets a first-battle notice and the method returns false.
        // State and isFinish are already set at that point, but CloseBattle is not called.
        if (!debugState)
        {
            //打完第一场发送消息
            if (!TEGuideManager.Manager().StepFinish(0))
            {
                UIBattle.shared.NewHelp_OneEnd();
                return false;
            }
            //战斗时间
            _battleDuration = (int)Time.realtimeSinceStartup - _battleTime;
            JalralinDeBuger.Log("战斗结束消息:" + flag + "----战斗时长: " + ((int)Time.realtimeSinceStartup - _battleTime));
        }
        // Only WIN_SUCCEED and NPC_DIE count as a win for the screen blur. The server message is
        // built later by PostBattleInfo, which runs inside CloseBattle's callback.
        bool win = (flag == BtEndType.WIN_SUCCEED || flag == BtEndType.NPC_DIE);
        CloseBattle(win, () =>
        {
            PostBattleInfo(isSurrender, flag);
        });
        return true;
    }

    /// <summary>
    /// Fills FightManger's finish message according to the dungeon id and sends it. It first works
    /// out the win flag and star count, then applies the fields each dungeon type expects.
    /// </summary>
    private void PostBattleInfo(bool isSurrender, BtEndType flag)
    {
        /*结束战斗计算------*/
        string enegryCost = TEVigorManager.Manager().FightEndVigorC(enterFightHero, turnNum);
        FightManger.getInstance().FinishMessage.heroCostEnergy = enegryCost;
        /*-------英雄消耗精力参数------end*/

        TESceneManager tempSceneManger = TESceneMagBase.GetManager();

        bool isSingleVipFuben = false;

        //VIP 的情况下
        bool sendMessageIsWin = false;
        int starCount = 0;

        // Without surrender, WIN_SUCCEED is a win. For dungeons -2 and -11, reaching the turn
        // limit with both camps alive is a separate outcome. Otherwise the win depends on the
        // right camp being empty, which gives 3 stars. Surrender is always a loss.
        if (!isSurrender)
        {
            if (flag == BtEndType.WIN_SUCCEED)
            {
                sendMessageIsWin = true;
            }
            else
            {
                //读条 判断战斗的胜负
                if (tempSceneManger.GetFubenID() == -2 || tempSceneManger.GetFubenID() == -11)
                {
                    if (turnNum == BattleConfig.maxTurnNum && units[0].Count > 0 && units[1].Count > 0)
                    {
                        isSingleVipFuben = true;
                    }
                }
                //VIP读条没成功
                if (!isSingleVipFuben)
                {
                    //因为自己主角死亡带来的战斗失败
                    if (units[0].Count == 0 || units[1].Count == 0)
                    {
                        sendMessageIsWin = units[1].Count == 0;
                        if (sendMessageIsWin) starCount = 3;
                    }
                    else if (turnNum == BattleConfig.maxTurnNum)
                    {
                        sendMessageIsWin = false;
                    }
                }
            }
        }
        else
        {
            sendMessageIsWin = false;
        }
        int fubenId = tempSceneManger.GetFubenID();

        FightManger.getInstance().IsBattleServered = false;
        //竞技场
        if (fubenId == 0 || fubenId == -4)
        {
            FightManger.getInstance().FinishMessage.BeAttackID = tempSceneManger.GetRecordPlayer().UserID;
            FightManger.getInstance().FinishMessage.star = starCount;
            
            FightManger.getInstance().OfflineReSendBattleFinishMessage();
        }
        //试炼之地
        else if (fubenId == -1)
        {
            FightManger.getInstance().FinishMessage.BeAttackID = tempSceneManger.GetRecordPlayer().UserID;
            FightManger.getInstance().FinishMessage.star = starCount;
            FightManger.getInstance().OfflineReSendBattleFinishMessage();
        }
        //VIP 副本、擂台赛、要塞战
        else if (fubenId == -2 || fubenId == -5 || fubenId == -6 || fubenId == -11)
        {
            // battleMessage codes: "-1" for the turn-limit outcome, "0" for a win, "-2" for a
            // loss, "-4" for surrender.
            bool tempSendWin = false;
            if (!isSurrender)
            {

                if (isSingleVipFuben)
                {
                    FightManger.getInstance().FinishMessage.battleMessage = "-1";
                }
                else if (sendMessageIsWin)
                {
                    tempSendWin = true;
                    FightManger.getInstance().FinishMessage.battleMessage = "0";
                }
                else
                {
                    FightManger.getInstance().FinishMessage.battleMessage = "-2";
                }
            }
            else
            {
                FightManger.getInstance().FinishMessage.battleMessage = "-4";
            }
            // Stars start at 1, gain 1 for finishing within 10 turns, and gain 1 when the
            // DieHeroNum count is zero. For example, a win in 8 turns with no left-camp deaths
            // gives 3. A win can reach 3 only without losses.
            starCount = 1;
            if (turnNum <= 10)
            {
                starCount = starCount + 1;
            }
            if (DieHeroNum(tempSendWin) == 0)
            {
                starCount = starCount + 1;
            }
            FightManger.getInstance().FinishMessage.star = starCount;
            //这些部分参数有差异,但是战报都发这样的格式的消息
            if (fubenId == -11)
            {
                FightManger.getInstance().FinishMessage.deadHero = JalralinBtNetCtrl.shared.GetWbBossDataDamageValue();
                FightManger.getInstance().FinishMessage.attackRound = JalralinBtNetCtrl.shared.GetWbBeBossDataDamageValue();
                //如果是军团战斗并且击败了守方团长
                if (sendMessageIsWin && starCount > 0)
                {
                    //设置军团繁荣度加成
                    FactionData.Manager().AddEnergy(starCount);
                    FactionPKData.GetManager().isEnergySpar = true;
                }
            }


            FightManger.getInstance().OfflineReSendBattleFinishMessage();
        }
        //军团战
        else if (fubenId == -3)
        {
            FightManger.getInstance().FinishMessage.BeAttackID = FightManger.getInstance().FightData.HeroHandelLevelDBID;
            FightManger.getInstance().FinishMessage.isWin = sendMessageIsWin;
            FightManger.getInstance().FinishMessage.deadHero = DieHeroNum(true);
            FightManger.getInstance().FinishMessage.attackRound = turnNum;
            FightManger.getInstance().OfflineReSendBattleFinishMessage();
        }
        else if (fubenId == -7)
        {
            JalralinBtNetCtrl.shared.PostWdBossDataMessage(true);
        }
        else if (fubenId == -8 || fubenId == -9 || fubenId == -10)
        {
            // Rewards are copied for display. On a win they are encoded as id_count pairs: each
            // key loses its first two characters before parsing. For example, "ab205" → 3 and
            // "ab17" → 1 give "205_3_17_1" once the trailing underscore is cut. A win with no
            // rewards keeps "0".
            FightManger.getInstance()._battleReward = new Dictionary<string, int>(_battleReward);
            //战报
            string temp_battleMessage = "0";
            if (!sendMessageIsWin)
            {
                temp_battleMessage = "-1";
            }
            else
            {
                string tempItemidString = string.Empty;
                foreach (var item in _battleReward)
                {
                    int _num = item.Value;
                    int _itemId = int.Parse(item.Key.Substring(2, item.Key.Length - 2));
                    tempItemidString += _itemId + "_" + _num + "_";
                }
                if (tempItemidString.Length > 0)
                    temp_battleMessage = tempItemidString.Substring(0, tempItemidString.Length - 1);
            }
            //这些部分参数有差异,但是战报都发这样的格式的消息
            //分身布阵挑战失败 战报为N
            if (fubenId == -10)
            {
                // For dungeon -10 the result depends only on CloneFBCLoop. A value of 0 sends a
                // loss with "-1". Any other value sends a win with that value as the message.
                sendMessageIsWin = false; //这里是分身布阵的关键,需要继续激发战斗

                if (_btAmbient.CloneFBCLoop == 0 && !sendMessageIsWin)
                {
                    FightManger.getInstance().FinishMessage.battleMessage = "-1";
                }
                else
                {
                    sendMessageIsWin = true;
                    FightManger.getInstance().FinishMessage.battleMessage = _btAmbient.CloneFBCLoop.ToString();//最后依次被击杀的怪ID
                }
            }
            else
            {
                FightManger.getInstance().FinishMessage.battleMessage = temp_battleMessage;
            }
            FightManger.getInstance().FinishMessage.isWin = sendMessageIsWin;
            FightManger.getInstance().FinishMessage.deadHero = DieHeroNum(true);
            FightManger.getInstance().FinishMessage.attackRound = turnNum;
            FightManger.getInstance().OfflineReSendBattleFinishMessage();
        }
        else if (fubenId == -12)
        {
            // For dungeon -12 the message is sent, the Loading window opens, and one second later
            // ShowLoadingUI returns to the city scene.
            FightManger.getInstance().OfflineReSendBattleFinishMessage();
            Invoke("ShowLoadingUI",1);
            TEScene bc = TESceneMagBase.GetManager().GetCurrentScene();
            TEWindowManager.OpenWindow(bc,
                "Loading/ui",
                TEWindow.WindowLayer.Dialog,
                backLoading, WindowModel.Loding_UI);
        }//还没有进行剧情战斗
        else if (TEGuideManager.Manager().StepFinish(0)==false)
        {
            //战斗结束
            FightManger.getInstance().IsBattleServered = true;
        }
        else
        {
            FightManger.getInstance().FinishMessage.BeAttackID = fubenId;
            FightManger.getInstance().FinishMessage.isWin = sendMessageIsWin;
            FightManger.getInstance().FinishMessage.deadHero = DieHeroNum(true);
            FightManger.getInstance().FinishMessage.attackRound = turnNum;
            FightManger.getInstance().OfflineReSendBattleFinishMessage();
        }
    }

    /// <summary>
    /// Callback from OpenWindow for the Loading window. It sets the loading component's parameter
    /// to 1.
    /// </summary>
    void backLoading(TEWindow win)
    {
        loading l = win.GetComponent<loading>();
        l.SetParam(1);
        

    }

    /// <summary>
    /// Closes the "Fight" window group, loads the player's city, and turns the city, main UI, scene
    /// and listener back on.
    /// </summary>
    void ShowLoadingUI()
    {
        EldaTix.TEWindowManager.CloseGroupWindws("Fight");
        TESceneMagBase.GetManager().LoadSceneByState(TESceneMagBase.SceneState.MyCity);
        TESceneMagBase.GetManager().ShowCity(true);
        TESceneMagBase.GetManager().ShowMainUI(true);
        
        TESceneMagBase.GetManager().ShowScene(true);
        TESceneMagBase.GetManager().HideListener(true);
    }

    /// <summary>
    /// Takes the win flag from FightManger's stored finish info and closes with it.
    /// </summary>
    public void CloseBattle(TEInstanceFunc.PublicDelegate delCall)
    {
        BattleFinishInfo finish = FightManger.getInstance().finishBattleInfo;
        CloseBattle(finish.isWin,delCall);
    }

    /// <summary>
    /// Set on the first CloseBattle call. Every later call returns at once, so teardown and delCall
    /// run only once.
    /// </summary>
    bool isCloseBattleEnter;
    /// <summary>
    /// Blurs the battle camera, 0 for a win and 1 for a loss, over 0.4 seconds. The blurred texture
    /// then becomes the UI background. delCall, which sends the finish message, runs before the
    /// battle UI ends. Then the unit sounds stop, camp-0 models return to the city, the AI is
    /// released, windows close, and destruction is scheduled.
    /// </summary>
    public void CloseBattle(bool win, TEInstanceFunc.PublicDelegate delCall)
    {

        if (isCloseBattleEnter)
        {
            return;
        }
        isCloseBattleEnter = true;

        // 最后战斗特效的处理和摧毁
        JalralinBtNetCtrl.shared.btMainCamera.GenBlurTextrue((win ? 0.0f : 1.0f), 0.4f , (tex) =>
        {
            

            if (UIBattle.shared != null)
            {
                UIBattle.shared._tkUICamera.SetBkUITextrue(false, tex);
                UIBattle.shared.transform.Find("Camera/Panel").gameObject.SetActive(false);
                    UIBattle.shared.transform.Find("Camera/TeamBattle").gameObject.SetActive(false);
                UIBattle.shared.transform.Find("Camera/Tips").gameObject.SetActive(false);
            }
           
            delCall();

            CloseExtrudeUI();

            if (UIBattle.shared != null)
            {
                UIBattle.shared.EndBattle();
            }
            TESceneManager currManager = TESceneMagBase.GetManager();
            Transform dia = currManager.transform.Find("TESceneMain/DialogBox_ui");
            if (dia != null)
            {
                TEPublicFunc.CloseWindow(dia.gameObject);
            }
            //停止英雄武技SOUND
            foreach (JalralinBtLogicCharactor c in btHeros)
            {
                c.OnCompBattle();
            }
            for (int i = 0, count = units[0].Count; i < count; i++)
            {
                units[0][i].GetBackFbxModelToCity();
            }
            /*清理AI*/
            JalralinAICtrl.shared.OnRelease();

            if (UIBattle.shared != null)
            {
                UIBattle.shared.StopTurnTimer();
            }

            Transform vObj = TESceneMagBase.GetManager().transform.Find("TESceneMain/FightVS_ui");
            if (vObj != null)
            {
                TEPublicFunc.CloseWindow(vObj.gameObject);
            }
            StartCoroutine_Auto(DestoryBattle());
        });

        
    }
    /// <summary>
    /// Waits one second after teardown, then clears the shared reference, destroys the battle
    /// object and restores timeScale to 1.
    /// </summary>
    protected IEnumerator DestoryBattle()
    {
        yield return new WaitForSeconds(1);
        shared = null;
        Destroy(gameObject);
        timeScale = 1;
        TESceneMagBase.GetManager().HideListener(true);
    }

    /// <summary>
    /// Sends the battle camera into a render texture at the original resolution and shows it on the
    /// UI's "test" texture. After the end of the frame it schedules CloseBattle by name 0.1 seconds
    /// later.
    /// </summary>
    IEnumerator CloneImage()
    {
        RenderTexture render = new RenderTexture((int)JalralinDirector.dirShared.orgResolutionSize.x, (int)JalralinDirector.dirShared.orgResolutionSize.y, 0);
        shared.btMainCamera.mCamera.targetTexture = render;
        render.antiAliasing = 1;
        render.wrapMode = TextureWrapMode.Clamp;
        render.filterMode = FilterMode.Bilinear;
        Transform test =UIBattle.shared.transform.Find("Camera/Panel/test");
        test.gameObject.SetActive(true);
        UITexture text = test.GetComponent<UITexture>();
        text.mainTexture = render;
        text.width = (int)JalralinDirector.dirShared.orgResolutionSize.x;
        text.height = (int)JalralinDirector.dirShared.orgResolutionSize.y;
        yield return new WaitForEndOfFrame();
        Invoke("CloseBattle", 0.1f);
    }
    /// <summary>
    /// Starts at most one actor per fixed step while nothing is animating. Units that cannot act
    /// are skipped in the same step. For example, with four units where index 1 cannot act, the
    /// step skips 1 and starts 2, and the next idle step resumes at 3. Passing the end finishes the
    /// phase.
    /// </summary>
    private void battleLogic()
    {
        if (HeroAnimPlaying == 0)
        {
            if (state == BtState.Battling)
            {
                while (true)
                {
                    if (heroIdx >= btHeros.Count)
                    {
                        if (HeroAnimPlaying == 0)
                        {
                            BeginFinishAction();
                        }
                        break;
                    }
                    else
                    {
                        JalralinBtLogicCharactor hero = btHeros[heroIdx++];
                        if (hero.CanDm())
                        {
                            HeroAnimPlaying++;
                            hero.DoDm();
                            break;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Orders actors by descending curDmSpeed. On equal speed across camps, the camp that is not
    /// active goes first. Within one camp, the higher PlayerSide * 1000 + StatiGMID goes first:
    /// player 1 with id 5 gives 1005, which beats player 0 with id 900, giving 900.
    /// </summary>
    public int CompareBattleHeroTo(JalralinBtLogicCharactor x, JalralinBtLogicCharactor y)
    {
        int ret = 0;
        if (x.curDmSpeed > y.curDmSpeed)
        {
            ret = -1;
        }
        else if (x.curDmSpeed < y.curDmSpeed)
        {
            ret = 1;
        }
        else if (x.CampSide != y.CampSide)
        {
            if (_curCampIdx == x.CampSide)
            {
                ret = 1;
            }
            else
            {
                ret = -1;
            }
        }
        else
        {
            int pga = x.PlayerSide * 1000 + x.btNode.StatiGMID;
            int pgb = y.PlayerSide * 1000 + y.btNode.StatiGMID;
            if (pga > pgb)
            {
                ret = -1;
            }
            else if (pga < pgb)
            {
                ret = 1;
            }
        }
        return ret;
    }

    /// <summary>
    /// Waits 0.3 seconds, then posts EventNextHero with no unit, so the next actor can start. It
    /// also restores the units lifted onto the extrude layer.
    /// </summary>
    protected IEnumerator PostNextCharacter()
    {
        yield return new WaitForSeconds(0.3f);
        OnUnitEvent(null, CtrlEvent.EventNextHero, 0);
        CloseExtrudeUI();
    }

    public void AnimTimerToZeroDelegate()
    {
        StartCoroutine_Auto(PostNextCharacter());
    }
    /// <summary>
    /// 接收到英雄的消息
    /// </summary>
    /// <param name="unit">英雄</param>
    /// <param name="eventCode">事件编码</param>
    /// <param name="exValue">附加参数</param>
    public virtual void OnUnitEvent(JalralinBtCharactor unit, CtrlEvent eventCode, int exValue)
    {
        JalralinBtLogicCharactor c = unit as JalralinBtLogicCharactor;
        switch (eventCode)
        {
            case CtrlEvent.EventStartMove:
                {
                    if (c.CampSide == 0 && opParticles.ContainsKey("mv"+c.GetInstanceID()))
                    {
                        JalralinParticle par = opParticles["mv" + c.GetInstanceID()];
                        JalralinEffectCtrl.shared.FreeParticle(par);
                        opParticles.Remove("mv" + c.GetInstanceID());
                    }
                    break;
                }
            case CtrlEvent.EventOpMagicCanNotBattleFinish:
                {
                    _magicCtrl.FinishOpMagicSkill(c);
                    break;
                }
            // If no animation is running, the magic finish is handled at once. Otherwise it is
            // stored and handled at the next EventNextHero. Only one unit is stored, so a second
            // report before then replaces the first.
            case CtrlEvent.EventMagicSkFinish:
                {
                    if (JalralinBtLogicCharactor.animTimer == 0)
                    {
                        FinishMagicByCharactor(c);
                    }
                    else
                    {
                        _magicFinsihToWaiting = c;
                    }
                    break;
                }
            case CtrlEvent.EvenetUnlockInPut:
                {
                    allowInput = true;
                    break;
                }
            // During the operating phase, a live unit that finishes its move hides the neighbour
            // highlights around its start tile and shows its target range. The range hides 2
            // seconds later through DelayMoveFinish, or sooner on the next turn change. Input
            // unlocks, and the move hooks run.
            case CtrlEvent.EventFinishMove:
                {
                    if (state == BtState.Operating && c.life > 0)
                    {
                        orgUnitTile.HideNeighbours();
                        if (advTipsTile != null)
                        {
                            advTipsTile.SetActive(false);
                        }
                        c.showTgRange();
                        allowInput = true;
                        preSelectedMoveUnit = c;
                        if (IsInvoking("DelayMoveFinish"))
                        {
                            CancelInvoke("DelayMoveFinish");
                        }
                        Invoke("DelayMoveFinish", 2.0f);
                        UIBattle.shared.HeroMoveFinish(c);
                        SendMoveDelegate();

                    }//AI 星耀氛围事件逻辑触发
                    else if (state == BtState.AmbientCheck)
                    {
                        SendMoveDelegate();
                        //是第一场战斗
                        if (!TEGuideManager.Manager().StepFinish(0))
                        {
                            UIBattle.shared.HeroMoveFinish(c);
                        }
                    }
                    break;
                }
            // Runs when an action ends. It completes deferred magic, frees queued dead units, and
            // lowers the action counter. In the operating phase, an empty camp at counter zero
            // ends the phase. Input always unlocks, and NextHeroMessage lets subclasses react.
            case  CtrlEvent.EventNextHero:
                {
                    if (_magicFinsihToWaiting != null)
                    {
                        FinishMagicByCharactor(_magicFinsihToWaiting);
                    }
                    _magicFinsihToWaiting = null;
                    foreach (JalralinBtLogicCharactor tempUints in dieList)
                    {
                        FreeHero(tempUints);
                    }
                    dieList.Clear();
                    HeroAnimPlaying--;

                    if (state == BtState.Operating)
                    {
                        if (HeroAnimPlaying == 0)
                        {
                            if (units[0].Count == 0 || units[1].Count == 0)
                            {
                                BeginFinishAction();
                            }
                        }
                    }
                    _btAmbient.HeroAnimPlayingZero();
                    allowInput = true;
                    NextHeroMessage();
                    break;
                }
            // A dying unit's skill slot goes to UI state 1 at once, while the unit itself is
            // removed at the next EventNextHero.
            case CtrlEvent.EventHeroDeath:
                {
                    SetUIMagicState(c, 1);
                    dieList.Add(c);
                    break;
                }
        }
    }

    /// <summary>
    /// Finishes the skill through the operating-magic path when the unit is in kOpMagic state,
    /// otherwise through the public-magic path. The UI is told in both cases.
    /// </summary>
    void FinishMagicByCharactor(JalralinBtLogicCharactor u)
    {
        if (u.btNode.GetCurMagicState() == tMagicActState.kOpMagic)
        {
            _magicCtrl.FinishOpMagicSkill(u);
        }
        else
        {
            _magicCtrl.FinishPubMagicSkill(u);
        }
        //需要处理结束后的UI表现
        UIBattle.shared.HeroMagicFinish(u);
    }
    void SendMoveDelegate()
    {
        // Iterates a copy, so hooks may add or remove entries in OnHeroMoved while they run.
        List<BattleDelegate> tempMoveBattleDelegate = new List<BattleDelegate>(OnHeroMoved);
        foreach (BattleDelegate del in tempMoveBattleDelegate)
        {
            del();
        }
        tempMoveBattleDelegate.Clear();
        tempMoveBattleDelegate = null;
    }

    protected virtual void NextHeroMessage()
    {
    }
    
    /// <summary>
    /// Hides the range display of the unit that moved last. Because the field is cleared, later
    /// calls do nothing until another move finishes.
    /// </summary>
    void DelayMoveFinish()
    {
        if (preSelectedMoveUnit)
        {
            preSelectedMoveUnit.HideTgRange();
            preSelectedMoveUnit = null;
        }
    }

    /// <summary>
    /// Removes a dead unit from btHeros, its camp list and units[2], frees its particles and
    /// destroys it. Its camp's death count goes up even if the unit is not found.
    /// </summary>
    void FreeHero(JalralinBtLogicCharactor u)
    {
        // The index is taken before removal so heroIdx can be corrected. For example, with
        // [A,B,C,D] and heroIdx 3 pointing at D, freeing B at index 1 leaves [A,C,D] with heroIdx
        // 2, still pointing at D.
        int freeIdx = btHeros.IndexOf(u);
        enterHeroNum[u.CampSide]++;
        if (btHeros.Remove(u))
        {
            if (units[u.CampSide].Remove(u))
            {
                if (u.CampSide == 0 && u.PlayerSide == _selfPlayerSide)
                {
                    units[2].Remove(u);
                }
                if (state == BtState.Operating && u.CampSide == 0)
                {
                    //防止一回合没有走的情况下，选中该角色移动范围提示清除
                    List<string> clearList = new List<string>();
                    foreach (KeyValuePair<string, JalralinParticle> p in opParticles)
                    {
                        if (p.Key.StartsWith(u.cateName))
                        {
                            clearList.Add(p.Key);
                            JalralinEffectCtrl.shared.FreeParticle(p.Value);
                        }
                    }
                    foreach (string key in clearList)
                    {
                        opParticles.Remove(key);
                    }
                }
                _magicCtrl.FreeMagicSkillRdParticle(u);
                u.OnCompBattle();
                u.GetBackFbxModelToCity();
                Destroy(u.gameObject);
            }
            else
            {
                JalralinDeBuger.Log("英雄死亡,但无法找到在units内对应的元素删除");
            }
        }
        else
        {
            JalralinDeBuger.Log("英雄死亡,但无法找到在battleHero内对应的元素删除");
        }
        if (heroIdx > 0 && freeIdx >= 0 && freeIdx < heroIdx)
        {
            heroIdx--;
        }
    }
    protected void SetPlayerMagic(int playerIndex, int value)
    {
        // A right camp under AI, or any battle with more than one player, is refilled to the
        // maximum whatever value is. Otherwise value is added and the result clamped. For example,
        // with maximum 10: 2 - 1 gives 1, and 2 - 5 gives 0. The UI receives the fraction, for
        // example 1 / 10 = 0.1.
        if ((playerIndex == 1 && aiCtrl.rightSwitch) || _playerCount > 1)
        {
            playerMagic[playerIndex] = BattleConfig.maxMaigc;
        }
        else playerMagic[playerIndex] += value;
        if (playerMagic[playerIndex] < 0)
        {
            playerMagic[playerIndex] = 0;
        }
        else if (playerMagic[playerIndex] > BattleConfig.maxMaigc)
        {
            playerMagic[playerIndex] = BattleConfig.maxMaigc;
        }
        StartCoroutine_Auto(UIBattle.shared.SetMagicNum(playerIndex == 0, playerMagic[playerIndex] * 1.0f / BattleConfig.maxMaigc));

    }

    //获得此位置上的英雄 因主角不能重叠，有则为此单位
    public JalralinBtLogicCharactor GetTileHeroBy(int x, int y)
    {
        // Returns the first unit on the tile at (x, y), or null when the tile does not exist or
        // holds no unit.
        JalralinTileNode tempTileMagicHero = mapCtrl.getTileNodeBy(x, y);
        if (tempTileMagicHero != null)
        {
            JalralinBtLogicCharactor magicRole = null;
            if (tempTileMagicHero.units.Count > 0)
            {
                magicRole = tempTileMagicHero.units[0].character;
                return magicRole;
            }

            
        }
        return null;
    }

    void StopCameraAnimation()
    {
        TECameraAction.shared.Stop();
    }

    public virtual void Post_UseOpMagicSkill(int cGId, int sX, int sY, int eX, int eY)
    {
    }
    //自己激活技能回合
    public bool IsMyOperating()
    {
        // True only in the operating phase, with camp 0 active, and only on the local player's
        // turn.
        if(state==BtState.Operating && _curCampIdx==0 && _curPlayerIdx==_selfPlayerSide)
        {
            return true;
        }
        return false;
    }
    
    public void SetUIMagicState(JalralinBtLogicCharactor c, int state)
    {
        // Only camp-0 units have skill slots in the UI, so all other units are ignored.
        if (c.CampSide != 0) { return; }
        UIBattle.shared.SetSkillStatu(c.GetInstanceID(),  state);
    }
    public void UpdateMagicSkillPer(JalralinBtLogicCharactor c)
    {
        if (c.CampSide != 0)
        { return; }
        UIBattle.shared.UpdateEnergy(c.GetInstanceID(), c.btNode.PerMagic());
    }
    /// <summary>
    /// Skill button handler. Only while camp 0 is operating and the slot is not in state 1, the
    /// dead state, it finds the unit by instance id and returns the magic controller's result.
    /// Otherwise it returns -1.
    /// </summary>
    public int UIClickMaxSk(int initId, int uiState)
    {
        if (_curCampIdx==0 && state == BtState.Operating && uiState != 1)
        {
            JalralinBtLogicCharactor c = null;
            List<JalralinBtLogicCharactor> cLists = units[_curCampIdx];
            foreach (JalralinBtLogicCharactor cLoop in cLists)
            {
                if (cLoop.GetInstanceID() == initId)
                {
                    c = cLoop;
                    break;
                }
            }
            return _magicCtrl.ActiveMagicSkill(c);
        }
        return -1;
    }

    #region 方舟技能附带状态
    public void CharactorSkillFight(JalralinBtLogicCharactor activer, List<JalralinBtModule> mod)
    {
        LoadExtrudeUI(btMainCamera.camera, activer, mod);
    }
    #endregion

    #region  导演挤出UI摄像机
    /// <summary>
    /// Parallel lists: laMask[i] holds the layer that extrudeObj[i] had before LoadExtrudeUI moved
    /// it, and CloseExtrudeUI restores from it by index.
    /// </summary>
    private List<GameObject> extrudeObj = new List<GameObject>();
    private Transform exObj;
    Transform planeTran;
    List<LayerMask> laMask = new List<LayerMask>();
    /// <summary>
    /// Raises the acting unit and every other module body onto display layer 26 and shows the
    /// extrude camera and its plane. Each object's earlier layer is saved in the same order. A
    /// pending hide of the camera is cancelled first.
    /// </summary>
    void LoadExtrudeUI(Camera parentC, JalralinBtLogicCharactor activer, List<JalralinBtModule> mod)
    {
        exObj = null;
        CancelInvoke("HideExobj");
        laMask.Clear();
        extrudeObj.Add(activer.gameObject);
        for (int i = 0; i < mod.Count; i++)
        {
            if (mod[i].body != activer)
                extrudeObj.Add(mod[i].body.gameObject);
        }
        //加载   
        exObj = parentC.transform.Find("extrudeCameraUI");
        if (exObj != null)
        {
            exObj.gameObject.SetActive(true);
            planeTran.gameObject.SetActive(true);
        }
        foreach (GameObject item in extrudeObj)
        {
            laMask.Add(item.layer);
            JalralinBtLogicCharactor c = item.GetComponent<JalralinBtLogicCharactor>();
            if (c != null && c.fbxModel != null)
            {
                c.fbxModel.SetDisLayer(26);
            }
        }

        if (exObj != null)
        {
            exObj.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Restores each raised object's layer: through its model when it is a unit, otherwise on every
    /// child transform. It then clears both lists, hides the plane at once, and hides the camera
    /// object 3 seconds later.
    /// </summary>
    public void CloseExtrudeUI()
    {
        if (exObj != null)
        {
            if (extrudeObj.Count > 0)
            {
                for (int i = 0; i < extrudeObj.Count; i++)
                {
                    GameObject item = extrudeObj[i];
                    if (item != null)
                    {
                        JalralinBtLogicCharactor c = item.GetComponent<JalralinBtLogicCharactor>();
                        if (c != null && c.fbxModel != null)
                        {
                            c.fbxModel.SetDisLayer((int)laMask[i]);
                        }
                        else
                        {
                            Transform[] trm = item.GetComponentsInChildren<Transform>();
                            foreach (Transform t in trm)
                            {
                                t.gameObject.layer = (int)laMask[i];
                            }
                        }
                    }
                }
                laMask.Clear();
                extrudeObj.Clear();
            }

            if (exObj != null)
            {
                planeTran.gameObject.SetActive(false);

                CancelInvoke("HideExobj");
                Invoke("HideExobj", 3.0f);
            }
        }
    }

    void HideExobj()
    {
        if (exObj != null)
        {
            exObj.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Loads the extrude camera prefab only once and clones it under the battle camera as
    /// "extrudeCameraUI", the name LoadExtrudeUI looks for. The DOTween call fades its plane from
    /// transparent black to 0.58 alpha over one second.
    /// </summary>
    private void InstanceExtrude(Camera parentC)
    {
        //加载   
        if (exObj == null)
        {
            JalralinResLoaderManager.LoadAssetBundle("UI/Extrude", "extrudeUI", true, true, typeof(GameObject), (obj =>
            {
                exObj = TEPublicFunc.CloneGameObject(parentC.gameObject, (GameObject)obj, "extrudeCameraUI").transform;
                if (planeTran == null)
                {
                    planeTran = exObj.Find("Plane");
                }
                else { planeTran.gameObject.SetActive(true); }
                if (planeTran != null)
                {
                
                    planeTran.renderer.material.DOColor(new Color(0, 0, 0, 0.58f), 1.0f).ChangeStartValue(new Color(0, 0, 0, 0)); 
                }
            }));
        }
    }
    #endregion
}

/*
 * Runs a potion-brewing screen. The player picks a recipe paper from a scrolling list, pays to
 * start brewing, then either waits or pays gold coins to finish early, collects the result into a
 * bag grid, and later uses or sells potions from that bag. The shared state lives in the
 * MagicPotionManger singleton: the paper list, the bag's PotionList, the potion now brewing
 * (BeTrained) and the bag capacity. This class reads that state, draws the panels and forwards
 * player actions to the manager. UpdateSelf is the central refresh: it builds or refreshes both
 * wrap lists, reopens the selected paper and, through refreshTrainMenuList, shows one of three
 * brewing states (idle, brewing, ready). Using a potion branches on useType: 1 targets a hero, 2,
 * 3 and 5 target equipment of one bag kind, and the rest of the code paths apply to the player
 * account.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EldaTix;
using TEProtocol;

public class MagicPotionUI : JalralinUICtrl
{

    /// <summary>
    /// Table of heroes that can receive a useType 1 potion; its row count and cells come from
    /// numberInTableView and tableView.
    /// </summary>
    private JalralinTable _ObjectList;
    private JalralinTable _potionPaperList;
    private JalralinTable _usedPotionList;
    /// <summary>
    /// Wrap list of recipe papers. UpdatePotion fills each cell and names it after its index in
    /// PotionPaperList.
    /// </summary>
    public TEWrapContent _potionWrapContent;
    /// <summary>
    /// Wrap list of bag slots, built with 30 cells. UpdetePotionList fills each cell by routing it
    /// to tableView with a null table.
    /// </summary>
    public TEWrapContent _wrapContent;
    /// <summary>
    /// Lid of the brewing bottle; showBottleCapAction switches its Animator on or off and resets
    /// its pose.
    /// </summary>
    public Transform bottleCap;
    public Transform PotionMode;
    public Transform collectLayer;
    public Transform IntrainedMenu;
    public UILabel backfwLB;
    public UILabel NameLB;
    public UILabel TimeLB;
    /// <summary>
    /// Three effect objects, only one of which is active at a time. showPotionEffect selects them:
    /// index 1 while brewing, 2 when idle and 4 when a potion is ready to collect.
    /// </summary>
    public Transform potionEffect1;
    public Transform potionEffect2;
    public Transform potionEffect3;
    public UILabel speedLB;

    /// <summary>
    /// Bag slot last opened in the info panel. Use and sell read PotionList at this index; it is
    /// set to -1 after a potion is used.
    /// </summary>
    private int _currentSelected = -1;
    /// <summary>
    /// Index into PotionPaperList of the recipe shown in the paper panel; UpdateSelf sets it to 0
    /// on first use.
    /// </summary>
    private int _currentSelectedPaper = -1;

    /// <summary>
    /// Row chosen in the target table (heroes or equipment). It is reset to -1 before row 0 is
    /// forced, so that the same-index early return in choicePotionUser does not skip the selection.
    /// </summary>
    private int _currentUserIndex = -1;

    /// <summary>
    /// Bag potion being applied. BtnUsePotion and refreshEquipTypeList set it; the table callbacks
    /// and the confirm path read its ID.
    /// </summary>
    private MagicPotionInfo _currentMagicPotion;

    /// <summary>
    /// Target cell currently scaled up to 1.1, kept so it can be shrunk back to 1 when another row
    /// is chosen.
    /// </summary>
    private Transform _currentUserOBC;
    /// <summary>
    /// Flat list of string pairs for the chosen hero: even entries are potion ids and odd entries
    /// are use counts. The number of pairs is Count / 2, so ["1005","2","1007","1"] holds two
    /// pairs.
    /// </summary>
    private List<string> _currentUserdPotion;
    /// <summary>
    /// Only used to display the cancel refund, which is half of this value: 3000 * 0.5 shows as
    /// "+1500".
    /// </summary>
    private int _trainedPrice = 3000;
    /// <summary>
    /// Set in InstanceSelf so other code can reach the live panel statically.
    /// </summary>
    public static MagicPotionUI m_Instance = null;

    /// <summary>
    /// Button that started brewing, captured by the first BtnTrainPotion. It is disabled while a
    /// build request is pending and enabled again in the idle state and in RandomPotionCalled.
    /// </summary>
    private UIButton _randTrainedMenu;

    /// <summary>
    /// Equipment of the kind that matches the current potion's useType. refreshEquipTypeList
    /// replaces it and _currentUserIndex indexes into it.
    /// </summary>
    private List<GoodsInfo> _playerGoodsList;

    private JalralinTable _equipTabelList;
    /// <summary>
    /// Full-screen blocker shown during the speed-up and sell animations so that clicks are
    /// swallowed.
    /// </summary>
    public Transform _coverTouch;

    /// <summary>
    /// Anchor under the effect camera; sell effects are positioned in its local space.
    /// </summary>
    public Transform _effectAnchor;

    public Transform paperLayer;

    /// <summary>
    /// Shows how many uses of the current potion remain on the chosen hero; it is cleared on each
    /// target selection.
    /// </summary>
    public UILabel _CanUesd;
    /// <summary>
    /// Holds the last equipment use tip formatted in choicePotionUser.
    /// </summary>
    public string enchantAtt;

    public Transform Guide;

    public Transform PotionLayer;

    /// <summary>
    /// Count of sell confirmations shown today. Start resets it each new day and SellPotion writes
    /// it to PlayerPrefs.
    /// </summary>
    private int remindTimes;

	#region 基类方法

	/// <summary>
	/// Resolves scene references by hierarchy path. The paths must match the prefab: a missing node
	/// makes Find return null, and the chained GetComponent calls then throw.
	/// </summary>
	public override void SynInspector()
	{
        base.SynInspector();

        this._coverTouch = this.transform.Find("Camera/CoverTouch");
        this._effectAnchor = this.transform.Find("effectCamera/effectAnchor");
        this.paperLayer = this.transform.Find("Camera/ZLayer5");
        this.PotionLayer = this.transform.Find("Camera/InfoLayer");

        this.bottleCap = this.transform.Find("Camera/ThreeLayer/PotionMode/eft_mod_0042/Plane001/Plane002");
        this.PotionMode = this.transform.Find("Camera/ThreeLayer/PotionMode");
        this.collectLayer = this.transform.Find("Camera/ThreeLayer/CollPotion");
        this.IntrainedMenu = this.transform.Find("Camera/ThreeLayer/InTrained");
        this.backfwLB = this.transform.Find("Camera/ThreeLayer/InTrained/cancel/Label").GetComponent<UILabel>();
        this.NameLB = this.transform.Find("Camera/ThreeLayer/InTrained/Name").GetComponent<UILabel>();
        this.TimeLB = this.transform.Find("Camera/ThreeLayer/InTrained/Time").GetComponent<UILabel>();
        // The three effects are searched under PotionMode, so PotionMode has to be resolved on the
        // line above first.
        this.potionEffect1 = this.PotionMode.Find("potion_18_1");
        this.potionEffect2 = this.PotionMode.Find("potion_18_2");
        this.potionEffect3 = this.PotionMode.Find("potion_18_4");
        this.speedLB = this.transform.Find("Camera/ThreeLayer/InTrained/speed/Label").GetComponent<UILabel>();
	}

	public override void Start()
	{
        base.Start();
        // Daily reset. todayTime is the timestamp of local midnight. If it is later than the
        // stored day, the stored day moves forward and the sell reminder count goes back to 0.
        // Opening the panel a second time on the same day keeps the count.
        int remindToday = PlayerPrefs.GetInt("todayMP");
        int todayTime = (int)TEPublicFunc.GetTimeStamp(new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, 0, 0, 0, 0));
        if (todayTime > remindToday)
        {
            PlayerPrefs.SetInt("todayMP", todayTime);
            PlayerPrefs.SetInt("remindMagicPotion", 0);
        }
        this.remindTimes = PlayerPrefs.GetInt("remindMagicPotion");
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
    public override void OnDestroy()
	{
		base.OnDestroy();
	}						
			
	/// <summary>
	/// Wires every table to this class as its listener and creates the empty lists. UpdateSelf runs
	/// only after that, because it fills the wrap lists through callbacks that read these fields.
	/// </summary>
	public override void InstanceSelf() {
        MagicPotionUI.m_Instance = this;
        this._potionPaperList = this.transform.Find("Camera/SecondLayer/PageScroll/UIGrid").GetComponent<JalralinTable>();
        this._potionPaperList.listener = this;


        this._ObjectList = this.transform.Find("Camera/ZLayer2/PotionScroll/UIGrid").GetComponent<JalralinTable>();
        this._ObjectList.listener = this;

        this._usedPotionList = this.transform.Find("Camera/ZLayer2/potionInfo/UsedPotionList/UIGrid").GetComponent<JalralinTable>();
        this._usedPotionList.listener = this;

        this._currentUserdPotion = new List<string>();


        this._equipTabelList = this.transform.Find("Camera/ZLayer3/SecondRoot/Bag/Scroll/UIGrid").GetComponent<JalralinTable>();
        this._equipTabelList.listener = this;

        this._playerGoodsList = new List<GoodsInfo>();

        // _coverTouch comes from SynInspector, so that method must have run before this one.
        this._coverTouch.gameObject.SetActive(false);

        this.Guide = this.transform.Find("Camera/Guide");
        this.UpdateSelf();

        // The effect camera copies the main camera's orthographic size and draws one depth level
        // above it. Effects placed under effectAnchor therefore line up with UI positions and
        // render on top of them.
        this.transform.Find("effectCamera").GetComponent<Camera>().orthographicSize = this.transform.Find("Camera").GetComponent<Camera>().orthographicSize;
        this.transform.Find("effectCamera").GetComponent<Camera>().depth = this.transform.Find("Camera").GetComponent<Camera>().depth + 1f;
        TEPublicFunc.LoadPlayerPZEffect(this.GetType(), this.transform.Find("effectCamera/effectAnchor"), 1);
    }

    public override void UpdateSelf()
    {
        base.UpdateSelf();

		this._coverTouch.gameObject.SetActive(false);


        // The first call creates the paper cells: origin (0, -70), 7 visible, one cell per paper.
        // Later calls only refresh to the current paper count.
        if (this._potionWrapContent.GetDicItem.Count < 1)
        {
            this._potionWrapContent.CreateItemsList(new Vector2(0f, -70f), 7, MagicPotionManger.getInstance().PotionPaperList.Count, new TEWrapContent.updateItem(this.UpdatePotion));
        }
        else
        {
            this._potionWrapContent.RefreshList(MagicPotionManger.getInstance().PotionPaperList.Count);
        }

        // With no paper chosen yet, the first one is shown. openPaperData indexes PotionPaperList
        // directly, so at least one paper must exist.
        if (this._currentSelectedPaper == -1)
        {
            this._currentSelectedPaper = 0;
        }
        openPaperData(this._currentSelectedPaper);


        // The bag grid always has 30 cells. Slots at or beyond the player's capacity are drawn
        // locked by tableView.
        if (this._wrapContent.GetDicItem.Count < 1)
        {
            this._wrapContent.CreateItemsList(new Vector2(96, -130), 3, 15, 30, new TEWrapContent.updateItem(this.UpdetePotionList));
        }
        else
        {
            this._wrapContent.RefreshList(30);
        }

        this.refreshTrainMenuList();
        this.refrshLBTime();

        this.PotionMode.gameObject.SetActive(true);
        // The paper panel stays open only while nothing is brewing (BeTrained.ID <= 0);
        // openPaperData may already have hidden it.
        this.paperLayer.gameObject.SetActive(MagicPotionManger.getInstance().BeTrained.ID <= 0);

        this.ShowGuide();
    }

    //先将音频的停掉再播放
    public void ControlPotionMusic(bool isStopOld, bool isPlay)
    {
        if (isStopOld)
        {
            TEMusicManger.StopMusicEffect("f4_create");
        }
        if (isPlay)
        {
            TEMusicManger.addMusicEffect(TEAudioType.Function, "f4_create", true);
        }
    }

    /// <summary>
    /// Shows one of three states for BeTrained. With DBID &lt; 0 it is idle: effect 2 and no sound.
    /// With endTime still ahead it is brewing: effect 1, name, time and refund labels, and the
    /// looping sound. Otherwise it is finished: effect 4, the cap animation plays and the collect
    /// layer is shown.
    /// </summary>
    public void refreshTrainMenuList()
    {

        MagicPotionInfo NewPaperInfo = MagicPotionManger.getInstance().BeTrained;
        
        string potionName = string.Empty;
        int potionTime = 0;
        int potionQuality = 0;

        // Name, duration and quality are looked up only for a positive ID; otherwise they stay
        // empty and 0.
        if (NewPaperInfo.ID > 0) 
        {
            MagicPotionParam NewPaperParam = MagicPotionManger.getInstance().GetPotionParam(NewPaperInfo.ID);

            potionName = NewPaperParam.name;
            potionTime = NewPaperParam.protime;
            potionQuality = NewPaperParam.quality;
        }
        if (NewPaperInfo.DBID < 0)
        {
            this.IntrainedMenu.gameObject.SetActive(false);
            this.collectLayer.gameObject.SetActive(false);
            // _randTrainedMenu exists only after the first BtnTrainPotion, which is why it is
            // checked for null.
            if ( this._randTrainedMenu ) this._randTrainedMenu.enabled = true;
            this.showPotionEffect(2);
            this.showBottleCapAction(true, false);
            this.ControlPotionMusic(true, false);
        }
        else
        {
            int currentTime = TEServerTimer.Instance().CurrentRecordLocal();
            if (NewPaperInfo.endTime > currentTime)
            {
                this.IntrainedMenu.gameObject.SetActive(true);
                this.collectLayer.gameObject.SetActive(false);
                this.NameLB.text = string.Format(TELocalization.Localize("UIMagicPotion", "29"), HeroInfoMan.GetPZStrColorByIndex(potionQuality) + "[" + potionName + "] ");
                this.backfwLB.text = "+" + this._trainedPrice * 0.5;
                // The remaining time is capped at the recipe's full duration. For example, endTime
                // - now = 4000 with protime = 3600 shows 3600.
                int protime = NewPaperInfo.endTime - TEServerTimer.Instance().CurrentRecordLocal();
                if (protime > potionTime)
                {
                    protime = potionTime;
                }

                this.TimeLB.text = string.Format(TELocalization.Localize("UIMagicPotion", "28"), JalralinDirector.timeRecentlyToString(protime));
                this.showPotionEffect(1);
                this.showBottleCapAction(true, true);
                this.ControlPotionMusic(true, true);
            }
            else
            {
                this.IntrainedMenu.gameObject.SetActive(false);
                this.collectLayer.gameObject.SetActive(true);
                this.showPotionEffect(4);
                this.showBottleCapAction(false, false);
                this.ControlPotionMusic(true, false);
            }
        }
    }

    /// <summary>
    /// When isShow is false and the Animator is off, the Animator is switched on and replays state
    /// 0. Every other call sets the Animator's enabled flag to !isShow and snaps the cap back to a
    /// fixed rest pose.
    /// </summary>
    private void showBottleCapAction(bool isShow, bool isAnimate)
    {
        if (!isShow && !this.bottleCap.GetComponent<Animator>().enabled)
        {
            this.bottleCap.GetComponent<Animator>().enabled = !isShow;
            this.bottleCap.GetComponent<Animator>().Play(0);
        }
        else
        {
            this.bottleCap.GetComponent<Animator>().enabled = !isShow;
            this.bottleCap.localPosition = new Vector3(0.0001479238f, 0.006182329f, -0.0001476218f);
            this.bottleCap.localEulerAngles = Vector3.zero;

        }
    }

    /// <summary>
    /// Index 1, 2 or 4 activates effect 1, 2 or 3 respectively; any other index hides all three.
    /// </summary>
    private void showPotionEffect(int index)
    {
        if (index == 1)
        {
            this.potionEffect1.gameObject.SetActive(true);
            this.potionEffect2.gameObject.SetActive(false);
            this.potionEffect3.gameObject.SetActive(false);
        }
        else if (index == 2)
        {
            this.potionEffect1.gameObject.SetActive(false);
            this.potionEffect2.gameObject.SetActive(true);
            this.potionEffect3.gameObject.SetActive(false);
        }
        else if (index == 4)
        {
            this.potionEffect1.gameObject.SetActive(false);
            this.potionEffect2.gameObject.SetActive(false);
            this.potionEffect3.gameObject.SetActive(true);
        }
        else
        {
            this.potionEffect1.gameObject.SetActive(false);
            this.potionEffect2.gameObject.SetActive(false);
            this.potionEffect3.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Refreshes the countdown and the gold cost to finish now, with the time capped at protime as
    /// in refreshTrainMenuList. When the remaining time is 0 or less, including when nothing is
    /// brewing and endTime lies in the past, it falls back to refreshTrainMenuList to change state.
    /// </summary>
    public void refrshLBTime()
    {
        MagicPotionInfo NewPaperInfo = MagicPotionManger.getInstance().BeTrained;
        int time = NewPaperInfo.endTime - TEServerTimer.Instance().CurrentRecordLocal();
        if (NewPaperInfo.ID > 0)
        {
            MagicPotionParam NewPaperParam = MagicPotionManger.getInstance().GetPotionParam(NewPaperInfo.ID);
            if (time > NewPaperParam.protime)
            {
                time = NewPaperParam.protime;
            }
        }
        if (time > 0)
        {
            this.TimeLB.text = string.Format(TELocalization.Localize("UIMagicPotion", "28"), JalralinDirector.timeRecentlyToString(time));
            // The cost label uses FinishCDUseFWB with argument 2, the same call BtnSpeedTrained
            // uses to charge.
            this.speedLB.text = "" + TEStaticDataManger.FinishCDUseFWB(time, 2);
        }
        else
        {
            this.refreshTrainMenuList();
        }
    }

    /******************
    * 面板开启关闭
    ******************/
    public void BtnClose() {
		// Closes the window, hides the 3D bottle model and stops the brewing loop.
		TEPublicFunc.CloseWindow(this.gameObject);
        this.PotionMode.gameObject.SetActive(false);

        this.ControlPotionMusic(true, false);
    }

    public void BtnSelectPaper() {

        // UpdatePotion names each paper cell after its index, so the pressed button's name parses
        // back to a PotionPaperList index.
        this._currentSelectedPaper = int.Parse(UIButton.current.gameObject.name);
        openPaperData(this._currentSelectedPaper);

	}

    /// <summary>
    /// Highlights the chosen paper and hides the panel. If the potion now brewing has the same
    /// useType and type as this recipe, it returns with the panel still hidden. Otherwise it fills
    /// in the description, name, quality tint, icon, duration and cost, and shows the panel.
    /// </summary>
    private void openPaperData(int selectIndex)
    {
        this.paperLayer.gameObject.SetActive(false);
        this._potionWrapContent.ChangeSelectAction(selectIndex.ToString());

        MagicPotionInfo PaperInfo = MagicPotionManger.getInstance().PotionPaperList[selectIndex];
        MagicPotionParam PaperParam = MagicPotionManger.getInstance().GetPotionParam(PaperInfo.ID);

        int beTrained = MagicPotionManger.getInstance().BeTrained.ID;
        if (beTrained > 0)
        {
            MagicPotionParam trainedParam = MagicPotionManger.getInstance().GetPotionParam(beTrained);
            if (trainedParam.useType == PaperParam.useType && trainedParam.type == PaperParam.type)
            {
                return;
            }
        }
        this.paperLayer.gameObject.SetActive(true);
        UILabel describeLB = this.paperLayer.Find("SelectData/Des").GetComponent<UILabel>();
        describeLB.text = PaperParam.describe;

        UILabel nmaeLB = this.paperLayer.Find("SelectData/Name").GetComponent<UILabel>();
        nmaeLB.text = HeroInfoMan.GetPZStrColorByIndex(PaperParam.quality) + PaperParam.name;

        UISprite qualitySP = this.paperLayer.Find("SelectData/Qu").GetComponent<UISprite>();
        qualitySP.spriteName = "pz_1";
        qualitySP.color = HeroInfoMan.GetPZColorByIndex(PaperParam.quality);

        // The icon comes from the param whose ID is 1000 below the paper's; paper 2005 shows the
        // icon of param 1005.
        MagicPotionParam targetPotionParam = MagicPotionManger.getInstance().GetPotionParam(PaperInfo.ID - 1000);
        
        Transform iconST = this.paperLayer.Find("SelectData/Icon");
        MiniIconManager.Manager().LoadSpriteByName("icon/" + targetPotionParam.icon + ".png", iconST.gameObject, false);
        
        UILabel timeLB = this.paperLayer.Find("Cost/time").GetComponent<UILabel>();
        // The duration goes through the skill manager's MagicPotionT calculation, so the time
        // shown can differ from the raw protime.
        int protime = TESkillManager.Manager().CalculateNumber(EldaTix.BuffType.MagicPotionT, PaperParam.protime);
        timeLB.text = JalralinDirector.timeRecentlyToString(protime);

        UILabel needLB = this.paperLayer.Find("Cost/need").GetComponent<UILabel>();
        needLB.text = "" + PaperParam.cost;

        Transform improveMenu = this.paperLayer.Find("improveMenu");
        // The brew button is shown only while nothing is brewing.
        improveMenu.gameObject.SetActive(MagicPotionManger.getInstance().BeTrained.ID <= 0);
    }
    
    public void BtnCloseView5() {
		this.paperLayer.gameObject.SetActive(false);
	}

    //train a potion
    public void BtnTrainPotion() {
        MagicPotionInfo PaperInfo = MagicPotionManger.getInstance().PotionPaperList[_currentSelectedPaper];
        MagicPotionParam PaperParam = MagicPotionManger.getInstance().GetPotionParam(PaperInfo.ID);
        int cost = PaperParam.cost;

        // Guide step 1 is recorded before the money check, so the guide moves on even if the
        // player cannot pay.
        this.AddCurrentStep(1, true);
        this.MoveToNextStep(this.transform, "Camera/Guide", 1);

        // Remembers the pressed button so that TrainPotionCalled can disable it.
        if (this._randTrainedMenu == null) this._randTrainedMenu = UIButton.current;

        // ManagerMoney checks user_money against the cost and receives the names TrainPotionCalled
        // and GotoBuyCoin on this GameObject. A true result starts brewing at once.
        if (TEInstanceFunc.Instance().ManagerMoney(this.gameObject, "TrainPotionCalled", "GotoBuyCoin", (int)need_money_type.user_money, cost, "炼制药剂"))
        {
            this.TrainPotionCalled();
        }

        JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("MagicPotionUI", "点击炼制药水");

	}


    /// <summary>
    /// Passes the cost to ResChange, disables the brew button to block a second request, and sends
    /// the build request with the paper's DBID. Needs _currentSelectedPaper to be a valid index and
    /// _randTrainedMenu to be set.
    /// </summary>
    private void  TrainPotionCalled()
    {
        this.paperLayer.gameObject.SetActive(false);

        MagicPotionInfo PaperInfo = MagicPotionManger.getInstance().PotionPaperList[_currentSelectedPaper];
        MagicPotionParam PaperParam = MagicPotionManger.getInstance().GetPotionParam(PaperInfo.ID);
        JalralinAccount.Manager().ResChange(PaperParam.cost, "炼制药剂");

        _randTrainedMenu.enabled = false;
        MagicPotionManger.getInstance().sendPotionBuildMessage(PaperInfo.DBID);
    }


    /// <summary>
    /// Enables the brew button again and redraws the brewing state; _randTrainedMenu must already
    /// be set, so BtnTrainPotion must have run first.
    /// </summary>
    public void RandomPotionCalled()
    {
        _randTrainedMenu.enabled = true;
        this.refreshTrainMenuList();
    }

    public void BtnCancelTrained()
    {
        // Only forwards the request to the manager; this method changes no panel state itself.
        MagicPotionManger.getInstance().cancelTrainedPotion();
        
    }

    /// <summary>
    /// Charges gold coins based on the remaining seconds; if the time has already run out, nothing
    /// happens. On success it blocks input, spends the coins, spawns the speed-up effect, sends the
    /// speed message with the current time and hides the brewing menu. Two seconds later
    /// FinishTrainedPotion removes the effect and opens the collect view.
    /// </summary>
    public void BtnSpeedTrained()
    {
        AddCurrentStep(2, true);
        this.MoveToNextStep(this.transform, "Camera/Guide", 2);

        int currentTime = TEServerTimer.Instance().CurrentRecordLocal();
        MagicPotionInfo NewPaperInfo = MagicPotionManger.getInstance().BeTrained;
        Transform InTrained;
        int time = NewPaperInfo.endTime - currentTime;
        if (time > 0 )
        {
            int cost = TEStaticDataManger.FinishCDUseFWB(time, 2);
            if (TEInstanceFunc.Instance().ManagerMoney(this.gameObject, string.Empty, "GotoBuyCoin", (int)need_money_type.gold_coins, cost))
            {
                this._coverTouch.gameObject.SetActive(true);
                // The cost is passed negated as the second argument.
                JalralinAccount.Manager().UserMjOrFWB(0, -cost, "加速制造药水");

                Transform aa = this.transform.Find("Camera/ThreeLayer/PotionMode");
                EntranceEffectEvent tem3 = new EntranceEffectEvent(aa, Vector3.zero, Vector3.one, "potion_18_3", "UI/MagicPotion/potion_18_3");
                ClientEvent.singleton().sendEvent(EventId.PathPosEffect, tem3);

                // The brewing effect and the cap animation play while the speed-up effect runs.
                this.showPotionEffect(1);
                this.showBottleCapAction(false, false);

                MagicPotionManger.getInstance().sendPotionSpeedMessage(NewPaperInfo, currentTime);
                InTrained = this.transform.Find("Camera/ThreeLayer/InTrained");
                InTrained.gameObject.SetActive(false);
                TEMusicManger.addMusicEffect(TEAudioType.Function, "base_speedMenu", false);
                // Invoke looks the method up by name, so renaming FinishTrainedPotion breaks this
                // call without a compile error.
                this.Invoke("FinishTrainedPotion", 2f);
            }
        }
    }

    /// <summary>
    /// Hides the 3D bottle and stops the brewing loop. Its name is handed to ManagerMoney as the
    /// alternative to paying.
    /// </summary>
    private void GotoBuyCoin()
    {
        this.PotionMode.gameObject.SetActive(false);

        this.ControlPotionMusic(true,false);
    }

    /// <summary>
    /// Unblocks input and removes the "potion_18_3" effect that BtnSpeedTrained spawned under
    /// PotionMode. DestroyImmediate removes it within the same frame. It then marks the potion
    /// finished in the manager and opens the collect view.
    /// </summary>
    private void FinishTrainedPotion()
    {
        this._coverTouch.gameObject.SetActive(false);
        
        Transform OldEffect = this.PotionMode.Find("potion_18_3");
        if (OldEffect)
        {
            GameObject.DestroyImmediate(OldEffect.gameObject);
        }
        JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("MagicPotionUI", "药水炼制加速");
        MagicPotionManger.getInstance().finishTrainedPotion();
        this.BtnOpenCollectView();
    }

    public void BtnOpenCollectView()
    {
        TEMusicManger.addMusicEffect(TEAudioType.Function, "f4_collect", false);

        // Records guide step 3 without showing the guide icon.
        this.AddCurrentStep(3, false);

        MagicPotionInfo NewPaperInfo = MagicPotionManger.getInstance().BeTrained;
        StartCoroutine(LoadPotionEffect(NewPaperInfo));

    }

    /// <summary>
    /// Re-enables camera input once the reveal delay has passed.
    /// </summary>
    private void CanClick()
    {
        CloseCameraEvent(false);
    }

    /// <summary>
    /// Two-stage reveal of a brewed potion. Camera input is blocked and CanClick re-enables it 1.6
    /// s later; CancelInvoke first so overlapping calls leave only one CanClick pending. The
    /// blurred background opens the ZLayer confirm layer, and tapping that background collects the
    /// potion. The icon and quality frame appear at once; the name and description appear after the
    /// 1.6 s wait.
    /// </summary>
    private IEnumerator LoadPotionEffect(MagicPotionInfo potionInfo)
    {
        Transform sureCollectLayer = this.transform.Find("Camera/ZLayer");
        sureCollectLayer.gameObject.SetActive(false);
        CloseCameraEvent(true);
        CancelInvoke("CanClick");
        Invoke("CanClick", 1.6f);

        _tkUICamera.ShowBlurCackground(sureCollectLayer, -10, delegate(Texture tex)
        {
            _tkUICamera.SetBkUITextrue(true, tex, delegate(){ 
                this.BtnCollectPotion();
            });
            sureCollectLayer.gameObject.SetActive(true);
        }, 0.4f, 0);


        Transform InfaData = sureCollectLayer.Find("InfoData");
        InfaData.gameObject.SetActive(false);
        Transform paperAttention = sureCollectLayer.Find("InfoData/Label");
        paperAttention.gameObject.SetActive(false);

        MagicPotionParam potionParam = MagicPotionManger.getInstance().GetPotionParam(potionInfo.ID);
        
        Vector3 v = new Vector3(-64f, 12f, 0f);
        TEPublicFunc.PlayerPZEffect(this.GetType(), 0, potionParam.quality, v, Vector3.one);

        MiniIconManager.Manager().LoadSpriteByName("icon/" + potionParam.icon + ".png", sureCollectLayer.Find("currentPotion/Icon").gameObject, false);
        TEPublicFunc.SetPzMBGByColor(sureCollectLayer.Find("currentPotion/SpritePZ").GetComponent<UISprite>(), potionParam.quality);

        int quality = potionParam.quality;
        string describe = potionParam.describe;
        yield return new WaitForSeconds(1.6f);
        InfaData.gameObject.SetActive(true);

        // The extra notice is shown when usetips is the literal text "null", not a null reference.
        if (potionParam.usetips == "null")
        {
            paperAttention.gameObject.SetActive(true);
        }

        UILabel potionName = sureCollectLayer.Find("InfoData/Title").GetComponent<UILabel>();
        potionName.text = HeroInfoMan.GetPZStrColorByIndex(quality) + potionParam.name;
        UILabel potionDes = sureCollectLayer.Find("InfoData/Des").GetComponent<UILabel>();
        potionDes.text = describe;
        
        this.ShowGuide();

        yield return 0;
    }

    /// <summary>
    /// Collects only when something is brewing (DBID &gt; 0) and the bag has room. With 5 potions
    /// and 5 slots, 5 + 1 &gt; 5 shows the bag-full message and returns without refreshing.
    /// Otherwise the whole panel refreshes through UpdateSelf.
    /// </summary>
    public void BtnCollectPotion()
    {
        Transform sureCollectLayer = this.transform.Find("Camera/ZLayer");
        sureCollectLayer.gameObject.SetActive(false);


        if (MagicPotionManger.getInstance().BeTrained.DBID > 0)
        {
            if (MagicPotionManger.getInstance().PotionList.Count + 1 > MagicPotionManger.getInstance().BeUserSpace)
            {
                TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIMagicPotion", "6"), null, this.gameObject.transform);
                return;
            }

            MagicPotionManger.getInstance().collectTrainedPotion();
        }

        this.UpdateSelf();
    }

    public void CollectPotionCalled(MagicPotionInfo NewPaperInfo)
    {
        StartCoroutine(LoadPotionEffect(NewPaperInfo));
    }

    public void BtnSelectedPotion()
    {
        AddCurrentStep(4, false);

        // UpdetePotionList names bag cells after their index, so the name parses back to a slot
        // index.
        int selectedIndex = int.Parse(UIButton.current.gameObject.name);
        this.showPotionInfoData(selectedIndex);

    }

    public void BtnCloseInfoLayer()
    {
        Transform InfoLayer = this.transform.Find("Camera/InfoLayer");
        InfoLayer.gameObject.SetActive(false);
    }

    /// <summary>
    /// Bails out on an empty bag or a selection past its end. A potion with useType 1 opens the
    /// hero chooser (ZLayer2), useType 2, 3 or 5 opens the equipment chooser, and any other value
    /// opens the plain confirm layer (ZLayer4).
    /// </summary>
    public void BtnUsePotion()
    {
        
        if (MagicPotionManger.getInstance().PotionList.Count <= 0)
        {
            return;
        }
        if (_currentSelected >= MagicPotionManger.getInstance().PotionList.Count)
        {
            return;
        }
        this.BtnCloseInfoLayer();
        this._currentMagicPotion = MagicPotionManger.getInstance().PotionList[_currentSelected];
        int potionId = this._currentMagicPotion.ID;
        MagicPotionParam currentPotionParam = MagicPotionManger.getInstance().GetPotionParam(potionId);

        if (currentPotionParam.useType == 1)
        {
            Transform sureCollectLayer = this.transform.Find("Camera/ZLayer2");
            sureCollectLayer.gameObject.SetActive(false);
            // The layer stays hidden until the blurred background texture is ready, then it is
            // shown; tapping the blurred background closes it.
            _tkUICamera.ShowBlurCackground(sureCollectLayer, -2, delegate(Texture tex)
            {
                _tkUICamera.SetBkUITextrue(true, tex, delegate() { 
                    this.BtnCloseUsePotionView2();
                });
                sureCollectLayer.gameObject.SetActive(true);
            }, 0.4f, 0);
            UILabel titleLabel = sureCollectLayer.Find("Title").GetComponent<UILabel>();
            titleLabel.text = TELocalization.Localize("UIMagicPotion", "7");
            UILabel effectLabel = this.transform.Find("Camera/ZLayer2/Des/potionEffect").GetComponent<UILabel>();
            // The localized template has its "&" replaced with the potion description.
            effectLabel.text = TELocalization.Localize("UIMagicPotion", "10").Replace("&", currentPotionParam.describe);
            UILabel potionName = this.transform.Find("Camera/ZLayer2/potionInfo/SelectData/Name").GetComponent<UILabel>();
            potionName.text = HeroInfoMan.GetPZStrColorByIndex(currentPotionParam.quality) + currentPotionParam.name;
            UISprite qualitySP = this.transform.Find("Camera/ZLayer2/potionInfo/SelectData/Qu").GetComponent<UISprite>();
            qualitySP.spriteName = "pz_1";
            qualitySP.color = HeroInfoMan.GetPZColorByIndex(currentPotionParam.quality);
            MiniIconManager.Manager().LoadSpriteByName("icon/" + currentPotionParam.icon + ".png", this.transform.Find("Camera/ZLayer2/potionInfo/SelectData/Icon").gameObject, false);
            // Reloads the hero table, clears the previous target so the same-index check does not
            // skip the reselect, then selects the cell named "0".
            this._ObjectList.reload();
            this._currentUserIndex = -1;
            this._currentUserOBC = null;
            this.choicePotionUser(0, this._ObjectList.transform.Find("0").transform);
        }
        else if (currentPotionParam.useType == 5 || currentPotionParam.useType == 3 || currentPotionParam.useType == 2)
        {

            this.OpenEquipListView();
        }
        else
        {
            Transform potionLayer4 = this.transform.Find("Camera/ZLayer4");
            potionLayer4.gameObject.SetActive(false);
            _tkUICamera.ShowBlurCackground(potionLayer4, -2, delegate(Texture tex)
            {
                _tkUICamera.SetBkUITextrue(true, tex, delegate() { 
                    this.BtnCloseUsePotionView4();
                });
                potionLayer4.gameObject.SetActive(true);
            }, 0.4f, 0);
            UILabel describeLB = this.transform.Find("Camera/ZLayer4/Des").GetComponent<UILabel>();
            UILabel potionName = this.transform.Find("Camera/ZLayer4/Name").GetComponent<UILabel>();
            potionName.text = HeroInfoMan.GetPZStrColorByIndex(currentPotionParam.quality) + currentPotionParam.name;
            describeLB.text = currentPotionParam.describe;
        }

        JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("MagicPotionUI", string.Format("使用药水：{0}{1}", currentPotionParam.id, currentPotionParam.quality));
	}


    /// <summary>
    /// Quality 4 and above always asks for confirmation, using a stronger message. Lower qualities
    /// ask only for the first 5 times per day and then sell directly: with remindTimes = 5 and
    /// quality 2, no dialog appears. Each dialog shown increments remindTimes.
    /// </summary>
    public void BtnDestroyPotion()
    {

        if (MagicPotionManger.getInstance().PotionList.Count <= 0)
        {
            return;
        }
        if (_currentSelected >= MagicPotionManger.getInstance().PotionList.Count)
        {
            return;
        }
        MagicPotionInfo potionInfo = MagicPotionManger.getInstance().PotionList[_currentSelected];
        MagicPotionParam potionParam = MagicPotionManger.getInstance().GetPotionParam(potionInfo.ID);
        string sTips = TELocalization.Localize("UIMagicPotion", "57");
        if (potionParam.quality >= 4)
        {
            sTips = TELocalization.Localize("UIMagicPotion", "56");
        }
        TEScene currentScene = TESceneMagBase.GetManager().GetCurrentScene();

        if ( ( remindTimes < 5 ) || potionParam.quality >= 4 )
        {
            remindTimes++;
            TEWindowManager.DialogBox(UIMain.shared.transform.parent, currentScene, sTips,
             TELocalization.Localize("UIPublic", "1"), new TEDialog.Callback(PzTipsCallback));
        }
        else
        {
            this.SellPotion(potionInfo, potionParam);
        }

    }

    /// <summary>
    /// Reads the potion at _currentSelected again when OK is pressed and sells it.
    /// </summary>
    void PzTipsCallback(TEDialog dialog, TEDialog.Action act)
    {
        if (act == TEDialog.Action.OK)
        {
            MagicPotionInfo potionInfo = MagicPotionManger.getInstance().PotionList[_currentSelected];
            MagicPotionParam potionParam = MagicPotionManger.getInstance().GetPotionParam(potionInfo.ID);

            this.SellPotion(potionInfo, potionParam);
        }
    }

    /// <summary>
    /// Closes the info panel, stores today's reminder count, removes the potion through the manager
    /// and blocks input while RemovePotionFromList animates.
    /// </summary>
    private void SellPotion(MagicPotionInfo potionInfo, MagicPotionParam potionParam)
    {
        this.BtnCloseInfoLayer();

        PlayerPrefs.SetInt("remindMagicPotion", remindTimes);

        MagicPotionManger.getInstance().destroyBagPotion(potionInfo);

        this._coverTouch.gameObject.SetActive(true);

        StartCoroutine(this.RemovePotionFromList(_currentSelected));
        JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("MagicPotionUI", string.Format("出售药水：{0}{1}", potionParam.id, potionParam.quality));

    }

    /// <summary>
    /// Starts the sell effect at the removed cell's position, converted into effectAnchor's local
    /// space, or at the origin when there is no cell. After 0.7 s it creates or refreshes the
    /// 30-cell grid, and 0.5 s after that it unblocks input.
    /// </summary>
    private IEnumerator RemovePotionFromList(int index)
    {
        Vector3 startPostion = Vector3.zero;

        Transform items = null;
        if (this._wrapContent.GetItemsByIndex(index) != null)
        {
            items = this._wrapContent.GetItemsByIndex(index).transform;
        }
        if (items != null)
        {
            Vector3 pos = items.position;
            startPostion = _effectAnchor.InverseTransformPoint(pos);
        }

        EntranceEffectEvent tem3 = new EntranceEffectEvent(this.transform, startPostion, new Vector3(256f, 256f, 256f), "strengEffect", "UIEffect/MagicTrain/ui_34_1");
        ClientEvent.singleton().sendEvent(EventId.PathEffect, tem3);
        TEMusicManger.addMusicEffect(TEAudioType.Function, "f3_dis", false);
        yield return new WaitForSeconds(0.7f);
        
        if (this._wrapContent.GetDicItem.Count < 1)
        {
            this._wrapContent.CreateItemsList(new Vector2(120f, -120f), 3, 15, 30, new TEWrapContent.updateItem(this.UpdetePotionList));
        }
        else
        {
            this._wrapContent.RefreshList(30);
        }
        TEMusicManger.addMusicEffect(TEAudioType.Function, "f4_destroy", false);
        yield return new WaitForSeconds(0.5f);
        this._coverTouch.gameObject.SetActive(false);
    }

    /******************
     * 选择用药者
     ******************/
    
    public void BtnChoicePotionUser()
    {
        UIButton current = UIButton.current;
        // Target cells are named after their row index, which becomes the selected index.
        int selectedIndex = int.Parse(current.name);
        this.choicePotionUser(selectedIndex, current.transform);
    }

    /// <summary>
    /// Choosing the same row again does nothing. Note that _currentUserIndex is updated before the
    /// hero lock check, so a locked hero stays recorded even though the method returns with only a
    /// message.
    /// </summary>
    public void choicePotionUser(int selectedIndex, Transform currentMenuTran)
    {
        if (selectedIndex == this._currentUserIndex) return;

        this._currentUserIndex = selectedIndex;

        int potionId = this._currentMagicPotion.ID;
        MagicPotionParam currentPotionParam = MagicPotionManger.getInstance().GetPotionParam(potionId);

        if (currentPotionParam.useType == 1)
        {
            // For hero potions, the chosen row indexes the hero list directly, in the same order
            // the hero table uses.
            MyHeroInfo userJsonInfo = JalralinConfig.shared.GetHeroInfo()[this._currentUserIndex];
            int HeroId = TEStaticDataManger.getInstance().getHeroID(userJsonInfo.KeyName, userJsonInfo.HeroID);
            HeroHearParam defaultHeroParam = HeroHearInfo.Instance().GetHeroHearParam(HeroId);


            if (userJsonInfo.IsLock)
            {
                TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIMagicPotion", "14"), null, this.gameObject.transform);
                return;
            }
            UILabel cantPotionLabel = this.transform.Find("Camera/ZLayer2/Des/Des2").GetComponent<UILabel>();
            UILabel titleLabel = this.transform.Find("Camera/ZLayer2/Des/Des").GetComponent<UILabel>();
            titleLabel.text = TELocalization.Localize("UIMagicPotion", "58").Replace("&", defaultHeroParam.name);
            // The hero's id/count pairs are copied so the used-potion table and the remaining-uses
            // scan below can read them.
            this._currentUserdPotion.Clear();
            this._currentUserdPotion.AddRange(userJsonInfo.PotionList);
            this._usedPotionList.reload();
            cantPotionLabel.text = TELocalization.Localize("UIMagicPotion", "11").Replace("&", defaultHeroParam.name);
            // Count / 2 == 0 means fewer than two entries, that is, no pairs, so the "no potions
            // used" label shows.
            cantPotionLabel.gameObject.SetActive(this._currentUserdPotion.Count / 2 == 0);
        }
        else if (currentPotionParam.useType == 2 || currentPotionParam.useType == 3 || currentPotionParam.useType == 5)
        {
            UILabel titleLabel = this.transform.Find("Camera/ZLayer3/SecondRoot/Des").GetComponent<UILabel>();
            UILabel hasEnchant  = titleLabel.transform.parent.Find("haveDes").GetComponent<UILabel>();
            titleLabel.gameObject.SetActive(false);
            hasEnchant.gameObject.SetActive(false);

            // Equipment labels stay hidden unless the index falls inside _playerGoodsList. When
            // valid, usetips is formatted with the tinted item name and Effect * 0.01, so Effect
            // 250 shows 2.5.
            if (this._currentUserIndex >= 0 && this._currentUserIndex < this._playerGoodsList.Count)
            {
                GoodsInfo equipInfo = this._playerGoodsList[this._currentUserIndex];
                MagicPotionInfo potionInfo = MagicPotionManger.getInstance().PotionList[_currentSelected];

                string colorName = HeroInfoMan.GetPZStrColorByIndex(equipInfo.PZ) + "[" + equipInfo.Name + "][ffffff]";
                titleLabel.text = string.Format(currentPotionParam.usetips, colorName, potionInfo.Effect * 0.01);
                enchantAtt = titleLabel.text;
                hasEnchant.text = equipInfo.EquipHaveyaoji();
                titleLabel.gameObject.SetActive(true);
                hasEnchant.gameObject.SetActive(true);
            }
        }

        // Shrinks the previously chosen cell back to 1 and tweens the new one to 1.1 over 0.1 s.
        if (this._currentUserOBC)
        {
            this._currentUserOBC.localScale = Vector3.one;
        }
        if (currentMenuTran)
        {
            this._currentUserOBC = currentMenuTran;
            TweenScale.Begin(this._currentUserOBC.gameObject, 0.1f, new Vector3(1.1f, 1.1f, 1.1f));
        }

        this._CanUesd.text = string.Empty;
        // Scans the id/count pairs for this potion and shows validtime minus uses; validtime 5
        // with 2 uses shows 3.
        for (int i = 0; i < this._currentUserdPotion.Count / 2; i++)
        {
            int userPotionId = int.Parse(this._currentUserdPotion[i * 2]);
            if (userPotionId == currentPotionParam.id)
            {
                this._CanUesd.text = string.Format(TELocalization.Localize("UIMagicPotion", "4"), currentPotionParam.validtime - int.Parse(this._currentUserdPotion[i * 2 + 1]));
            }
        }
    }

    /// <summary>
    /// Shows a copy of the chosen equipment in the icon viewer, passing BtnSureUsePotion by name
    /// together with the confirm label.
    /// </summary>
    public void BtnCherkGoodPreView()
    {
        if (this._currentUserIndex >= 0 && this._currentUserIndex < this._playerGoodsList.Count)
        {
            GoodsInfo goodsInfo = _playerGoodsList[this._currentUserIndex];
            GoodsInfo currentItem = new GoodsInfo(goodsInfo);

            TEInstanceFunc.Instance().ShowIcon(this.transform.Find("Camera"), currentItem , Vector3.zero, 16, 0.2f, this.gameObject, "BtnSureUsePotion", TELocalization.Localize("UIPublic", "1"));

        }
    }

    /// <summary>
    /// Runs checks before SureUsePotion. Equipment that already carries a potion asks for
    /// confirmation after a 0.05 s delay, and an out-of-range equipment index does nothing. For
    /// useType 4, type 25 is refused while ProtectTime is still ahead, type 24 is refused if a
    /// HeroneTong personal potion is already active, and other types ask when the same potion is
    /// already active. All other cases apply at once.
    /// </summary>
    public void BtnSureUsePotion()
    {
        MagicPotionParam potionParam = MagicPotionManger.getInstance().GetPotionParam(this._currentMagicPotion.ID);
        if (potionParam.useType == 2 || potionParam.useType == 5 || potionParam.useType == 3)
        {

            if (this._currentUserIndex < this._playerGoodsList.Count)
            {
                GoodsInfo equipInfo = _playerGoodsList[this._currentUserIndex];
                if (equipInfo.PotionList.Count > 0)
                {
                    TEPublicFunc.DoNullBackcall(0.05f, delegate () {
                        TEScene currScene = TESceneMagBase.GetManager().GetCurrentScene();
                        TEWindowManager.DialogBox(this.transform, currScene, TELocalization.Localize("UIMagicPotion", "30"), TELocalization.Localize("UIMagicPotion", "18"), new TEDialog.Callback(this.SureUsePotionCallback));
                    });

                    return;
                }
            }
            else
            {
                return;
            }
        }
        else if (potionParam.useType == 4)
        {
            if (potionParam.type==25)
            {
                int serverTime = TEServerTimer.Instance().CurrentRecordLocal();
                if (FightManger.getInstance().FightData.ProtectTime > serverTime)
                {
                    TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIMagicPotion", "36"));
                    return;
                }
            }
            else if (potionParam.type == 24)
            {
                MagicPotionInfo cherkUsein = MagicPotionManger.getInstance().getPotionInfo(PotionUserType.PersonPotion, JalralinAccount.Manager().UserID, PotionType.HeroneTong);
                if (cherkUsein != null)
                {
                    TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIMagicPotion", "37"));
                    return;
                }
            }
            else
            {
                MagicPotionInfo samePotion = MagicPotionManger.getInstance().cherkTheSamePotion(this._currentMagicPotion, JalralinAccount.Manager().UserID);
                if (samePotion != null)
                {
                    TEScene currScene = TESceneMagBase.GetManager().GetCurrentScene();
                    TEWindowManager.DialogBox(this.transform, currScene, TELocalization.Localize("UIMagicPotion", "17"), TELocalization.Localize("UIMagicPotion", "18"), new TEDialog.Callback(this.SureUsePotionCallback));
                    return;
                }
            }
           
        }
        this.SureUsePotion();
    }

    /// <summary>
    /// Only OK continues to SureUsePotion; any other action drops the use.
    /// </summary>
    private void SureUsePotionCallback(TEDialog dialog, TEDialog.Action act)
    {
        if (act == TEDialog.Action.OK)
        {
            this.SureUsePotion();
        }
    }


    /// <summary>
    /// Works out the target id for the potion's useType, updates the local copies, closes all three
    /// use panels, sends usePotion, refreshes the grid and clears the selection. If userId is still
    /// -1, because no case matched or the equipment index was out of range, the panels close and
    /// nothing is sent.
    /// </summary>
    public void SureUsePotion()
    {
        int userId = -1;
        MagicPotionParam potionParam = MagicPotionManger.getInstance().GetPotionParam(this._currentMagicPotion.ID);

        if (potionParam.useType == 1)
        {
            MyHeroInfo userJsonInfo = JalralinConfig.shared.GetHeroInfo()[this._currentUserIndex];
            userId = userJsonInfo.HeroStaticGMID;
            // Type 23 raises the hero's level by one locally after three checks. The hero's level
            // must be below the account level, below Pz * 20 (Pz 3 caps it at 60), and the hero
            // must not be in training. The hero list is then re-sorted.
            if (potionParam.type == 23)
            {
                if (userJsonInfo.Level >= JalralinAccount.Manager().Level)
                {
                    TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIMagicPotion", "27"));
                    return;
                }
                if (userJsonInfo.Level >= userJsonInfo.Pz * 20)
                {
                    TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIMagicPotion", "24"));
                    return;
                }
                if (userJsonInfo.EndTraningTime > 0)
                {
                    TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIMagicPotion", "25"));
                    return;
                }
                userJsonInfo.Level += 1;
                JalralinConfig.shared.HeroSort();
            }
            else
            {

                // Finds this potion's id in the hero's pair list; the use count is the entry after
                // it. A count at or above validtime is refused. Otherwise the count goes up by
                // one, or a new pair with count 1 is appended. ["1005","2"] with validtime 3
                // becomes ["1005","3"], and the next use is refused.
                int userLocation = userJsonInfo.PotionList.IndexOf("" + _currentMagicPotion.ID);
                int userPotionLimit = 0;
                if (userLocation >= 0)
                {
                    userPotionLimit = int.Parse(userJsonInfo.PotionList[userLocation + 1]);
                    int validtime = potionParam.validtime;
                    if (userPotionLimit >= validtime)
                    {
                        TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIMagicPotion", "26").Replace("&", "" + validtime));
                        return;
                    }
                }

                if (userLocation >= 0)
                {
                    userJsonInfo.PotionList[userLocation + 1] = "" + (userPotionLimit + 1);
                }
                else
                {
                    userJsonInfo.PotionList.Add("" + _currentMagicPotion.ID);
                    userJsonInfo.PotionList.Add("" + (userPotionLimit + 1));

                }
            }
        }

        if (potionParam.useType == 2 || potionParam.useType == 5 || potionParam.useType == 3)
        {
            if (this._currentUserIndex < this._playerGoodsList.Count)
            {
                GoodsInfo equipInfo = _playerGoodsList[this._currentUserIndex];
                userId = equipInfo.GMID;
                // Equipment holds a single potion: the list is cleared and then set to this id,
                // replacing any earlier one. This is why BtnSureUsePotion asks first.
                equipInfo.PotionList.Clear();
                equipInfo.PotionList.Add("" + _currentMagicPotion.ID);
                this.refreshEquipTypeList();
            }
        }

        if (potionParam.useType == 4)
        {
            userId = JalralinAccount.Manager().UserID;
        }

        this.BtnCloseUsePotionView2();
		this.BtnCloseUsePotionView3();
		this.BtnCloseUsePotionView4();
        if (userId == -1) return;
        MagicPotionManger.getInstance().usePotion(this._currentMagicPotion, userId);

        if (this._wrapContent.GetDicItem.Count < 1)
        {
            this._wrapContent.CreateItemsList(new Vector2(120f, -120f), 3, 15, 30, new TEWrapContent.updateItem(this.UpdetePotionList));
        }
        else
        {
            this._wrapContent.RefreshList(30);
        }

        // The selection is cleared, so the info panel must be reopened before the next use or
        // sell.
        this._currentSelected = -1;

        TEMusicManger.addMusicEffect(TEAudioType.Function, "f4_use", false);
    }


    public void BtnCloseUsePotionView2()
    {
        Transform potionLayer2 = this.transform.Find("Camera/ZLayer2");
        potionLayer2.gameObject.SetActive(false);
    }

    /******************
     * 装备视图
     ******************/

    private void OpenEquipListView()
    {
        // Hides the equipment layer until the blurred background is ready, as the other layers do,
        // then fills the list for the current potion.
        Transform potionLayer3 = this.transform.Find("Camera/ZLayer3");
        potionLayer3.gameObject.SetActive(false);
        _tkUICamera.ShowBlurCackground(potionLayer3, -2, delegate(Texture tex)
        {
            _tkUICamera.SetBkUITextrue(true, tex, delegate() { 
                this.BtnCloseUsePotionView3();
            });
            potionLayer3.gameObject.SetActive(true);
        }, 0.4f, 0);
        this.refreshEquipTypeList();

    }

    public void BtnChoiceEquipType()
    {

    }

    private void refreshEquipTypeList()
    {
        // Maps useType 2, 3 and 5 to bag kinds 1, 2 and 3 with their tab sprite; any other useType
        // keeps kind 1 and an empty sprite. The goods list is replaced, the table is reloaded to
        // the top, and row 0 is selected by forcing _currentUserIndex to -1.
        this._currentMagicPotion = MagicPotionManger.getInstance().PotionList[_currentSelected];
        MagicPotionParam potionParam = MagicPotionManger.getInstance().GetPotionParam(this._currentMagicPotion.ID);

        int currentType = 1;
        string spriteName = string.Empty;
        if (potionParam.useType == 2)
        {
            currentType = 1;
            spriteName = "wuqi";
        }
        else if (potionParam.useType == 3)
        {
            currentType = 2;
            spriteName = "fangju";
        }
        else if (potionParam.useType == 5)
        {
            currentType = 3;
            spriteName = "shipin";
        }
        
             
        this._playerGoodsList.Clear();
        this._playerGoodsList = BagInfo.Manage().GetKindAllGoods(currentType);
        this._equipTabelList.reloadWithResetPos(0);

        UISprite choiceType = this.transform.Find("Camera/ZLayer3/SecondRoot/Bag/Func/0/Sprite").GetComponent<UISprite>();
        choiceType.spriteName = spriteName;

        this._currentUserIndex = -1;
        this._currentUserOBC = null;
        this.choicePotionUser(0, this._equipTabelList.transform.Find("0").transform);
    }

    public void BtnCloseUsePotionView3()
    {
        Transform potionLayer3 = this.transform.Find("Camera/ZLayer3");
        potionLayer3.gameObject.SetActive(false);
    }
    public void BtnCloseUsePotionView4()
    {
        Transform potionLayer4 = this.transform.Find("Camera/ZLayer4");
        potionLayer4.gameObject.SetActive(false);
    }

    /// <summary>
    /// The index is stored before it is validated, so an empty or locked slot still becomes
    /// _currentSelected even though no panel opens. The use and sell guards compare it against
    /// PotionList.Count. A valid slot opens the info layer behind a blurred background and shows
    /// the name, description, quality, icon and "+cost" in the remove menu.
    /// </summary>
    private void showPotionInfoData(int index)
    {
        this._currentSelected = index;
        if (MagicPotionManger.getInstance().PotionList.Count == 0 || index >= MagicPotionManger.getInstance().PotionList.Count || index >= MagicPotionManger.getInstance().BeUserSpace)
        {
            return;
        }
        this.PotionLayer.gameObject.SetActive(false);
        _tkUICamera.ShowBlurCackground(this.PotionLayer.transform, -2, delegate(Texture tex)
        {
            _tkUICamera.SetBkUITextrue(true, tex, delegate() { 
                this.BtnCloseInfoLayer();
            });
            this.PotionLayer.gameObject.SetActive(true);
        }, 0.4f, 0);

        MagicPotionInfo potionInfo = MagicPotionManger.getInstance().PotionList[_currentSelected];
        MagicPotionParam potionParam = MagicPotionManger.getInstance().GetPotionParam(potionInfo.ID);
        UILabel potionName = this.PotionLayer.Find("InfoBG/Data/Build/BaseData/Name").GetComponent<UILabel>();
        potionName.text = HeroInfoMan.GetPZStrColorByIndex(potionParam.quality) + potionParam.name;
        UILabel nmaeLB = this.PotionLayer.Find("InfoBG/Data/Build/BaseData/Des").GetComponent<UILabel>();
        nmaeLB.text = potionParam.describe;
        UISprite qualitySP = this.PotionLayer.Find("InfoBG/Data/Build/BaseData/Qu").GetComponent<UISprite>();
        qualitySP.spriteName = "pz_1";
        qualitySP.color = HeroInfoMan.GetPZColorByIndex(potionParam.quality);
        UILabel nameLB = this.PotionLayer.Find("InfoBG/Data/Build/removeMenu/Cost").GetComponent<UILabel>();
        nameLB.text = "+" + potionParam.cost;
        MiniIconManager.Manager().LoadSpriteByName("icon/" + potionParam.icon + ".png", this.PotionLayer.Find("InfoBG/Data/Build/BaseData/Icon").gameObject, false);
    }
	#endregion

	#region JalralinTable 回调


    //----------table 需要条数
    public override int numberInTableView(JalralinTable table)
    {
        // The hero table has rows only for useType 1 potions and 0 otherwise. The used list has
        // one row per pair, the equipment table one row per item, and any other table gets
        // MaxSpace.
        if (table == this._ObjectList)
        {
            MagicPotionParam currentPotionParam = MagicPotionManger.getInstance().GetPotionParam(this._currentMagicPotion.ID);
            if (currentPotionParam.useType == 1)
            {
              return JalralinConfig.shared.GetHeroInfo().Count;
            }
            else if (currentPotionParam.useType == 2)
            {
                return 0;
            }
            else
            {
                return 0;
            }
        }
        else if (table == this._usedPotionList)
        {
            return this._currentUserdPotion.Count / 2;
        }
        else if (table == this._equipTabelList)
        {
            return this._playerGoodsList.Count;
        }
        else
        {
            return MagicPotionManger.getInstance().MaxSpace;
        }
    }

    private void UpdetePotionList(GameObject item, int index)
    {


        // The cell is named after its index first, because tableView parses that name back.
        item.name = index.ToString();
        this.tableView(null, item);
    }

    private void UpdatePotion(GameObject item, int index) {
        // Paper cells show only the recipe name, tinted by quality.
        item.name = index.ToString();

        MagicPotionInfo NewPaperInfo = MagicPotionManger.getInstance().PotionPaperList[index];
        MagicPotionParam NewPaperParam = MagicPotionManger.getInstance().GetPotionParam(NewPaperInfo.ID);

        UILabel potionName = item.transform.Find("Name").GetComponent<UILabel>();

        potionName.text = HeroInfoMan.GetPZStrColorByIndex(NewPaperParam.quality) + NewPaperParam.name;


       
    }

    /**
    *通过委托来确定每一个OB显示的信息.
    */
    public override void tableView(JalralinTable table, GameObject tableCell)
    {
        // A null table means a bag grid cell from _wrapContent. A slot is filled only below both
        // Count and BeUserSpace, and it is locked at or beyond BeUserSpace. With capacity 10 and 4
        // potions, cells 0-3 are filled, 4-9 are empty and unlocked, and 10-29 are locked.
        if (table == null)
        {
            int belongIndex = int.Parse(tableCell.name);

            MagicPotionInfo potionInfo = null;

            MagicPotionParam potionParam = null;

            if (belongIndex < MagicPotionManger.getInstance().PotionList.Count && belongIndex < MagicPotionManger.getInstance().BeUserSpace)
            {
                potionInfo = MagicPotionManger.getInstance().PotionList[belongIndex];
                potionParam = MagicPotionManger.getInstance().GetPotionParam(potionInfo.ID);
            }

            UISprite qualitySP = tableCell.transform.Find("Qu").GetComponent<UISprite>();
            if (potionInfo != null)
            {
                qualitySP.gameObject.SetActive(true);
                qualitySP.spriteName = "pz_1";
                qualitySP.color = HeroInfoMan.GetPZColorByIndex(potionParam.quality);
            }
            else
            {
                qualitySP.gameObject.SetActive(false);
            }
            UILabel potionName = tableCell.transform.Find("Name").GetComponent<UILabel>();
            if (potionInfo != null)
            {
                potionName.gameObject.SetActive(true);
                potionName.text = HeroInfoMan.GetPZStrColorByIndex(potionParam.quality) + potionParam.name;
            }
            else
            {
                potionName.gameObject.SetActive(false);
            }

            Transform icon = tableCell.transform.Find("Icon");
            if (potionInfo != null)
            {
                icon.gameObject.SetActive(true);
                MiniIconManager.Manager().LoadSpriteByName("icon/" + potionParam.icon + ".png", icon.gameObject, false);
            }
            else
            {
                icon.gameObject.SetActive(false);
            }

            UISprite lockSP = tableCell.transform.Find("Lock").GetComponent<UISprite>();
            if (belongIndex < MagicPotionManger.getInstance().BeUserSpace)
            {
                lockSP.gameObject.SetActive(false);
            }
            else
            {
                lockSP.gameObject.SetActive(true);
            }

        }

        if (table == this._ObjectList)
        {
            MagicPotionParam currentPotionParam = MagicPotionManger.getInstance().GetPotionParam(this._currentMagicPotion.ID);
            if (currentPotionParam.useType == 1)
            {
                int index = int.Parse(tableCell.name);
                MyHeroInfo userJsonInfo = JalralinConfig.shared.GetHeroInfo()[index];

                // Locked heroes have their cell hidden, and the method returns before any further
                // setup.
                if (userJsonInfo.IsLock)
                {
                    tableCell.gameObject.SetActive(false);
                    return;
                }
                tableCell.transform.localScale = Vector3.one;

                tableCell.gameObject.SetActive(true);
                Transform iconTF = tableCell.transform.Find("Icon");
                // The hero icon file name is built from KeyName, HeroID and Pz.
                MiniIconManager.Manager().LoadSpriteByName("icon/" + "Ico_hm_" + userJsonInfo.KeyName + userJsonInfo.HeroID + "_" + userJsonInfo.Pz + ".png", iconTF.gameObject, false);

                UILabel tLevelUser = tableCell.transform.Find("LV").GetComponent<UILabel>();
                tLevelUser.text = "LV." + userJsonInfo.Level;

                TEPublicFunc.SetPzMBGByColor(tableCell.transform.Find("QU"), "pzC_1", userJsonInfo.Pz);


                Transform userStarTran = tableCell.transform.Find("Stars");
                this.SetCircleStar(userStarTran, userJsonInfo.Star);


                UISprite lockSP = tableCell.transform.Find("Lock").GetComponent<UISprite>();
                lockSP.gameObject.SetActive(userJsonInfo.IsLock);
            }
        }


        //used potion table
        if (table == this._usedPotionList)
        {
            // Row i reads pair i, that is, entries 2i and 2i+1; row 1 reads entries 2 and 3. The
            // label shows "(uses/validtime)".
            int index = int.Parse(tableCell.name);

            int potionId = int.Parse(this._currentUserdPotion[index * 2]);
            int potionUserTimes = int.Parse(this._currentUserdPotion[index * 2 + 1]);

            MagicPotionParam currentPotionParam = MagicPotionManger.getInstance().GetPotionParam(potionId);

            UISprite qualitySP = tableCell.transform.Find("Qu").GetComponent<UISprite>();
            qualitySP.spriteName = "pz_1";
            qualitySP.color = HeroInfoMan.GetPZColorByIndex(currentPotionParam.quality);

            
            UILabel potionName = tableCell.transform.Find("Name").GetComponent<UILabel>();
            potionName.text = HeroInfoMan.GetPZStrColorByIndex(currentPotionParam.quality) + currentPotionParam.name;
            Transform icon = tableCell.transform.Find("Icon");

            MiniIconManager.Manager().LoadSpriteByName("icon/" + currentPotionParam.icon + ".png", icon.gameObject, false);

            UILabel times = tableCell.transform.Find("LastTime").GetComponent<UILabel>();
            times.text = "(" + potionUserTimes + "/" + currentPotionParam.validtime + ")";
        }

        if (table == this._equipTabelList)
        {
            tableCell.transform.localScale = Vector3.one;
            int index = int.Parse(tableCell.name);
            GoodsInfo equipInfo = this._playerGoodsList[index];

            UISprite qualitySP = tableCell.transform.Find("Qu").GetComponent<UISprite>();
            qualitySP.spriteName = "pz_1";
            qualitySP.color = HeroInfoMan.GetPZColorByIndex(equipInfo.PZ);

            //是否附加过魔药
            UISprite enchantStatus = tableCell.transform.Find("Enchant").GetComponent<UISprite>();
            // The enchant marker shows when the item already carries a potion.
            enchantStatus.gameObject.SetActive(equipInfo.PotionList.Count > 0);

            UILabel potionName = tableCell.transform.Find("Name").GetComponent<UILabel>();
            // The item name is hidden in Chinese and shown, tinted by quality, in other languages.
            if (TKConfigurationRoot.Language == Language.Chinese)
            {
                potionName.gameObject.SetActive(false);
            }
            else 
            {
                potionName.text = HeroInfoMan.GetPZStrColorByIndex(equipInfo.PZ) + equipInfo.Name;
            }
            Transform icon = tableCell.transform.Find("Icon");
            TEPublicFunc.LoadGoodsByGoodsInfo(icon, equipInfo, "icon/" + equipInfo.Icon + ".png", false);
            
            // The hero frame shows only for equipment worn by a hero (UserID > 0) whose record is
            // found by GMID; otherwise it is hidden again and the method returns.
            Transform userFram = tableCell.transform.Find("HeroFrame");
            userFram.gameObject.SetActive(equipInfo.UserID > 0);
            if (equipInfo.UserID > 0)
            {
                MyHeroInfo userJsonInfo = JalralinConfig.shared.GetHeroInfoWithGMID(equipInfo.UserID);
                if (userJsonInfo == null)
                {
                    userFram.gameObject.SetActive(false);
                    return;
                }

                Transform iconTF = userFram.Find("Icon");
                MiniIconManager.Manager().LoadSpriteByName("icon/" + "Ico_hm_" + userJsonInfo.KeyName + userJsonInfo.HeroID + "_" + userJsonInfo.Pz + ".png", iconTF.gameObject, false);
            }
        }
    }









    /*
		圆圈图片的缩放 星星开始的角度
	 */
    private void SetCircleStar(Transform tran, int star)
    {
        // Stars 1 to 5 each move and rotate the arc to a fixed pose; any other value keeps the
        // previous pose.
        switch (star)
        {
            case 1:
                tran.localPosition = new Vector2(46f, 44f);
                tran.localEulerAngles = new Vector3(0f, 0f, -30f);
                break;
            case 2:
                tran.localPosition = new Vector2(34f, 48f);
                tran.localEulerAngles = new Vector3(0f, 0f, -23f);
                break;
            case 3:
                tran.localPosition = new Vector2(22f, 52f);
                tran.localEulerAngles = new Vector3(0f, 0f, -16f);
                break;
            case 4:
                tran.localPosition = new Vector2(14f, 54f);
                tran.localEulerAngles = new Vector3(0f, 0f, -10f);
                break;
            case 5:
                tran.localPosition = new Vector2(-0f, 54f);
                tran.localEulerAngles = new Vector3(0f, 0f, 0f);
                break;
        }
        // Enables each child sprite named "Star" plus a number no greater than star, so star 3
        // shows Star1 to Star3. Children whose suffix is not a number are left untouched.
        UISprite[] starArr = tran.GetComponentsInChildren<UISprite>(true);
        foreach (UISprite temSP in starArr)
        {
            int tempNumb = 0;
            if (int.TryParse(temSP.name.Replace("Star", string.Empty), out tempNumb))
            {
                temSP.enabled = tempNumb <= star;
            }
        }
    }









    #endregion

    #region 引导
    public void ShowGuide()
    {
        // A finished guide, or a panel that is not active, hides the icon. Otherwise the first
        // unfinished step wins. Step -1 is recorded and opens the intro dialog, which calls back
        // to SectionBack. Steps 0 to 3 show and place the icon for that step. If all steps are
        // done, the icon is hidden.
        if (TEGuideManager.Manager().StepFinish(FuncEnum.MagicPotion) || !this.gameObject.activeSelf)
        {
            this.ShowGuideIcon(this.transform, "Camera/Guide", false);
            return;
        }
        if (TEGuideManager.Manager().FinishByStep(FuncEnum.MagicPotion, -1) == false)
        {
            TEGuideManager.Manager().AddStep(FuncEnum.MagicPotion, -1);
            NewHelpGuide.Manager().OpenGuidUI(21, 1, null, Vector3.zero, this.gameObject, "SectionBack", TESceneMagBase.GetManager().GetCurrentScene());
            return;
        }
        if (TEGuideManager.Manager().FinishByStep(FuncEnum.MagicPotion, 0) == false)
        {
            this.ShowGuideIcon(this.transform, "Camera/Guide", true);
            this.MoveToNextStep(this.transform, "Camera/Guide", 0);
            return;
        }
        if (TEGuideManager.Manager().FinishByStep(FuncEnum.MagicPotion, 1) == false)
        {
            this.ShowGuideIcon(this.transform, "Camera/Guide", true);
            this.MoveToNextStep(this.transform, "Camera/Guide", 1);
            return;
        }
        if (TEGuideManager.Manager().FinishByStep(FuncEnum.MagicPotion, 2) == false)
        {
            this.ShowGuideIcon(this.transform, "Camera/Guide", true);
            this.MoveToNextStep(this.transform, "Camera/Guide", 2);
            return;
        }
        if (TEGuideManager.Manager().FinishByStep(FuncEnum.MagicPotion, 3) == false)
        {
            this.ShowGuideIcon(this.transform, "Camera/Guide", true);
            this.MoveToNextStep(this.transform, "Camera/Guide", 3);
            return;
        }
        this.ShowGuideIcon(this.transform, "Camera/Guide", false);
    }
    void SectionBack()
    {
        // After the intro dialog, records step 0 and places the icon at its first position.
        this.AddCurrentStep(0, true);
        this.MoveToNextStep(this.transform, "Camera/Guide", 0);
    }
    void AddCurrentStep(int step, bool isShowGuide)
    {
        // Steps are recorded only while the MagicPotion guide is unfinished; afterwards the calls
        // have no effect.
        if (!TEGuideManager.Manager().StepFinish(FuncEnum.MagicPotion))
        {
            TEGuideManager.Manager().AddStep(FuncEnum.MagicPotion, step);
            this.ShowGuideIcon(this.transform, "Camera/Guide", isShowGuide);
        }
    }
    void ShowGuideIcon(Transform tran, string path, bool isShow)
    {
        this.Guide.gameObject.SetActive(isShow);
    }
    void MoveToNextStep(Transform tran, string path, int step)
    {
        // Steps 0 and 1 share one position and step 2 hides the icon. Step 3 re-parents the icon
        // onto the first bag cell, or detaches it when that cell is missing, then zeroes its local
        // position. The off-then-on toggle at the end runs OnDisable and then OnEnable on its
        // components.
        if (step == 0)
        {
            this.Guide.transform.localPosition = new Vector3(-70f, -247f, 0f);
            return;
        }
        if (step == 1)
        {
            this.Guide.transform.localPosition = new Vector3(-70f, -247f, 0f);
            return;
        }
        if (step == 2)
        {
            this.Guide.gameObject.SetActive(false);
            return;
        }
        if (step == 3)
        {
            this.Guide.gameObject.SetActive(true);
            this.Guide.transform.parent = null;
            if (this._wrapContent.GetItemsByIndex(0) != null)
            {
                this.Guide.transform.parent = this._wrapContent.GetItemsByIndex(0).transform;
            }
            this.Guide.transform.localPosition = new Vector3(0f, 0f, 0f);
            this.Guide.gameObject.SetActive(false);
            this.Guide.gameObject.SetActive(true);
        }
    }
    #endregion









}

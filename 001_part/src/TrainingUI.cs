/*
 * Runs a five-slot hero training screen that sits over a training building in the city scene.
 * Awake hides the scene objects found above the building, and Start tweens the main camera toward
 * the building; OnDestroy puts both back. UpdateSelf builds the bottom slot icons and the
 * scrolling hero list, then picks either the slot of a hero already in training or the first hero
 * in the list. The other methods share two pieces of state: _currentSelected, an index into
 * JalralinConfig.shared.GetHeroInfo(), and selIndex, a bottom slot from 0 to 4. noTrainingHero
 * holds the one hero being previewed in a slot before it starts training. Starting, cancelling and
 * speeding up training, and buying a slot, each pass a money or confirmation check before they
 * change hero timing fields, counters and the visible buttons.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using EldaTix;

/// <summary>
/// Screen controller for the training building: keeps slot selection, list selection and the
/// previewed hero model in step with each other.
/// </summary>
public class TrainingUI : JalralinUICtrl
{
    /// <summary>
    /// Recycled hero list; each entry is filled by UpdateItems and named after its hero index.
    /// </summary>
    public TEWrapContent _wrapContent;
    public Transform _firstLayer;
    public Transform _secondLayer;
    /// <summary>
    /// The start, cancel and speed-up button roots; the code shows either start alone or cancel and
    /// speed-up together.
    /// </summary>
    public Transform _trainingMenu;
    public Transform _cancelTraining;
    public Transform _speedUpTraining;
    public Transform _preHeroCameraRoot;
    public Transform _heroCamera;
    public Transform _heroFromCameraRoot;
    /// <summary>
    /// Parent of the five bottom slot icons, whose children are named "0" to "4".
    /// </summary>
    public Transform _btmTran;
    public Transform _btnUnLock;
    //选中的索引
    private int _currentSelected = -1;
    /// <summary>
    /// Set in UpdateSelf and UpdateButtonShow alongside _currentSelected.
    /// </summary>
    private int _lasSelected = -1;
    /// <summary>
    /// The "Animation/n4" node of the training building; ShowHeroByIdx rotates it, and its numbered
    /// children carry the "suo" animations.
    /// </summary>
    private Transform model;

    public override void SynInspector()
    {
        base.SynInspector();
        // The two layers are resolved first because every later lookup here is relative to one of
        // them.
        this._firstLayer = this.transform.FindChild("Camera/FirstLayer");
        this._secondLayer = this.transform.FindChild("Camera/SecondLayer");
        this._trainingMenu = this._firstLayer.FindChild("TraingMenus/trainingMenu");
        this._cancelTraining = this._firstLayer.FindChild("TraingMenus/cancelTraining");
        this._speedUpTraining = this._firstLayer.FindChild("TraingMenus/speedUpTraining");
        this._btmTran = this._firstLayer.Find("Btm");
        this._wrapContent = this._firstLayer.FindChild("Scroll View/Scroll View/UIGrid").GetComponent<TEWrapContent>();
        this._heroFromCameraRoot = this._secondLayer.Find("HeroInfo/HeroFrom/HeroCameraRoot");
        this._btnUnLock = this._firstLayer.Find("TraingMenus/BtnUnlock");
    }
    /// <summary>
    /// Static handle to the live screen, overwritten by each Awake.
    /// </summary>
    public static TrainingUI m_instance = null;
    public override void Awake()
    {
        base.Awake();
        m_instance = this;
        // The effect is loaded under the name "IHE_2", and OnDestroy frees it by that same name.
        TEEffectCtrl.Manager().LoadEffectByPath(this.transform.Find("Camera/FirstLayer/Effect"), "IHE_2", "UI/Training/IHE_2", 1, (UnityEngine.Object asset) => { });
        _mainCamera = JalralinCamera.shared.mCamera;
        // The mask is stored here so that Start can write it back to the camera.
        _orgMainCameraMask = _mainCamera.cullingMask;

        trainBuilding = BuildingGM.Manager().g_TrainingModel;
        // Awake reads trainBuilding here, so g_TrainingModel must already exist when the screen
        // wakes.
        model = trainBuilding.transform.Find("Animation/n4");

        _cameraEndPos = trainBuilding.transform.position;
        // The camera target is a fixed offset from the building: a building at (10, 0, 20) gives
        // (13.05, 2.336, 11.65).
        _cameraEndPos += new Vector3(3.05f, 2.336f, -8.35f);

        var modeNode = BuildingGM.Manager().GetModeWithName("n4");
        // Sphere cast of radius 4 straight down, from y = 10 at a point 5 units toward -z from the
        // n4 node, with layer mask 1024 and range 1000.
        Vector3 topPos = new Vector3(modeNode.transform.position.x, 10, modeNode.transform.position.z - 5);
        Vector3 bottomPos = new Vector3(modeNode.transform.position.x, -10, modeNode.transform.position.z - 5);
        Vector3 dir = bottomPos - topPos;
        RaycastHit[] hits = Physics.SphereCastAll(topPos, 4f, dir.normalized, 1000f, 1024);
        // Created on first use and cleared, so the list holds only hits from this Awake.
        if (HideObject == null)
        {
            HideObject = new List<RaycastHit>();
        }
        HideObject.Clear();

        for (int i = 0; i < hits.Length; i++)
        {
            var item = hits[i];
            // Every hit except "n4_1" is deactivated and remembered, so OnDestroy can switch it
            // back on.
            if (!item.transform.name.Equals("n4_1"))
            {
                HideObject.Add(item);
                item.transform.gameObject.SetActive(false);
            }
        }
    }

    protected int _orgMainCameraMask = 0;
    protected Camera _mainCamera = null;
    /// <summary>
    /// orgPos and orgRotate hold the camera pose captured in Start, which OnDestroy tweens back to.
    /// </summary>
    protected Vector3 orgPos = Vector3.zero;
    protected Vector3 orgRotate = Vector3.zero;
    private List<RaycastHit> HideObject;
    /// <summary>
    /// The same building object as BuildingGM.Manager().g_TrainingModel, cached in Awake.
    /// </summary>
    protected FuncProducer trainBuilding = null;
    protected Vector3 _cameraEndPos = Vector3.zero;
    /// <summary>
    /// The last non-training hero loaded as a preview; it is passed for replacement on the next
    /// preview and hidden once a slot with a training hero is selected.
    /// </summary>
    private MyHeroInfo oldHero = null;
    private Transform Guide;

    /// <summary>
    /// Rebuilt by UpdateBottomList and searched by name, so it only holds slot transforms that
    /// exist under _btmTran.
    /// </summary>
    List<Transform> btmIcons = new List<Transform>();
    /// <summary>
    /// Maps a slot index to a previewed hero that is not yet training; AddNotTrainingHero keeps it
    /// at one entry at most.
    /// </summary>
    Dictionary<int, MyHeroInfo> noTrainingHero = new Dictionary<int, MyHeroInfo>();


    public override void Start()
    {
        base.Start();
        _mainCamera = JalralinCamera.shared.mCamera;
        // Writes back the mask saved in Awake before the camera starts to move.
        _mainCamera.cullingMask = _orgMainCameraMask;
        Vector3 endVec = new Vector3(7.4f, -24.6f, 0f);
        // The pose is read before DOMove starts, so orgPos and orgRotate are the pre-tween values
        // that OnDestroy returns to.
        orgPos = _mainCamera.transform.position;
        orgRotate = _mainCamera.transform.localEulerAngles;
        // Both tweens last 1 second: one moves to the offset computed in Awake, the other turns to
        // Euler angles (7.4, -24.6, 0).
        _mainCamera.transform.DOMove(_cameraEndPos, 1f);

        _mainCamera.transform.DORotate(endVec, 1f).OnComplete(() => { });
        JalralinPlayerCtrl.shared.hideView();
        if (UIMain.shared != null)
        {
            // A culling mask of 0 makes the UIMain camera draw nothing while the screen is open;
            // OnDestroy sets it to 512.
            UIMain.shared.uiCamera.cullingMask = 0;
        }
    }
    public override void OnDestroy()
    {
        base.OnDestroy();
        for (int i = 0; i < this.HideObject.Count; i++)
        {
            RaycastHit item = this.HideObject[i];
            // Objects hidden in Awake may have been destroyed since, so only those whose transform
            // still exists are reactivated.
            if (item.transform != null)
            {
                item.transform.gameObject.SetActive(true);
            }
        }
        this.HideObject.Clear();
        this.HideObject = null;
        TEEffectCtrl.Manager().FreeParticle("IHE_2", 0);
        // Tweens the camera back to the pose saved in Start, over the same 1 second.
        _mainCamera.transform.DOMove(orgPos, 1f);
        _mainCamera.transform.DORotate(orgRotate, 1f);
        if (UIMain.shared != null)
        {
            UIMain.shared.uiCamera.cullingMask = 512;
        }
    }
    public override void OnDisable()
    {
        base.OnDisable();
    }

    public override void OnEnable()
    {
        base.OnEnable();
    }
    public override void InstanceSelf()
    {
        // Rebuilds the whole screen as soon as the instance is created.
        this.UpdateSelf();
    }

    public override void UpdateSelf()
    {
        //根据显示的数据布置界面上的UI界面
        UpdateBottomList();

        // Selection is reset to the first hero, so the hero list must hold at least one entry or
        // the indexing below throws.
        _currentSelected = 0;
        _lasSelected = 0;
        var selected = JalralinConfig.shared.GetHeroInfo()[_currentSelected];

        // The training cost label is only filled when the hero can still gain a level.
        if (selected.Level < selected.MaxLevel)
        {
            this.setTrainingNum(HeroUpLevelInfo.Instance().GetParam(selected.Level + 1).Cost);
        }
        //计算训练栏位
        if (BuildingGM.Manager().g_TrainingModel != null)
        {
            // The usable slot count follows the account level, so it is recomputed on each
            // refresh.
            JalralinConfig.shared.TrainingCount = BuildingGM.Manager().g_TrainingModel.buildData.GetLevelRequiNum(JalralinAccount.Manager().Level, false);
        }

        // The list items are created on the first refresh only; later refreshes just pass the new
        // hero count.
        if (_wrapContent.GetDicItem.Count < 1)
        {
            _wrapContent.CreateItemsList(new Vector2(320f, -140f), 5, JalralinConfig.shared.GetHeroInfo().Count, this.UpdateItems);
        }
        else
        {
            _wrapContent.RefreshList(JalralinConfig.shared.GetHeroInfo().Count);
        }

        // -1 means no slot holds a training hero, so the first hero is shown; otherwise that slot
        // is selected and its hero is found in the list through KeyName + HeroID.
        int selInx = BuildingGM.Manager().g_TrainingModel.FindTrainingHeroIndex();
        if (selInx == -1)
        {
            this.showTrainingStatue(_currentSelected);
            _wrapContent.ListChangeSelectAction(_currentSelected);
        }
        else
        {
            ChangeBtmStatus(selInx, true);
            selIndex = selInx;
            MyHeroInfo h = BuildingGM.Manager().GetIndexTrainingHero(selIndex);
            int sel = JalralinConfig.shared.GetHeroIndexByName(h.KeyName + h.HeroID);
            // SelectedByName takes the list index as a string, the same form BtnSelectedHero gets
            // from an item's name.
            SelectedByName(sel + "");
            _wrapContent.ListChangeSelectAction(_currentSelected);
        }
        base.UpdateSelf();

        // Runs after base.UpdateSelf so that the guide state is checked against a screen that is
        // already built.
        ShowGuide();
    }
    /// <summary>
    /// 显示英雄属性列表
    /// </summary>
    public override void UpdateAttribute()
    {
        base.UpdateAttribute();
    }

    public override void UINetReConnected()
    {
        // After a reconnect, any money dialog still open is closed before the base handling runs.
        Transform dialogBox = TESceneMagBase.GetManager().FindUI("DialogBox_Money");
        if (dialogBox != null && dialogBox.gameObject.activeSelf)
        {
            TEPublicFunc.CloseWindow(dialogBox.gameObject);
        }
        base.UINetReConnected();
    }

    /// <summary>
    /// Last slot index chosen, written by ShowHeroByIdx and OnClickBtmIcon.
    /// </summary>
    int clickIndex = 0;


    public void ShowHeroByIdx(int index)
    {
        clickIndex = index;
        // The model turns 72 degrees per slot, so five slots make a full turn: slot 0 faces 140
        // degrees, slot 2 faces -4, slot 4 faces -148.
        model.DORotate(new Vector3(0, 140 - index * 72, 0), 1f);

        Vector3 target = _cameraEndPos;
        // The target is flattened to y = 0 so that heroes turn only around their vertical axis
        // toward the camera.
        target.y = 0;
        if (TECityRoleManager.instance.myCityHero != null)
        {
            foreach (var item in TECityRoleManager.instance.myCityHero)
            {
                // Every city hero marked as training gets its UI shown, the training animation and
                // a turn toward the camera.
                if (item.Value != null && item.Value.IsTraining)
                {
                    item.Value.OpenUIIsShow(true);
                    item.Value.SetRoleAnimation(tRoleAnim.kRoleAnimTraining);
                    item.Value.transform.DOLookAt(target, 1f);
                }
            }
        }

        if (btmIcons.Count > 0)
        {
            // Selecting the matching icon does not loop: ChangeBtmStatus has already set selIndex,
            // so OnClickBtmIcon returns before it calls ChangeBtmStatus again.
            Transform tt = btmIcons.Find(t => t.name == index.ToString());
            if (tt != null)
            {
                OnClickBtmIcon(tt.gameObject);
            }
        }
    }

    private void UpdateBottomList()
    {
        btmIcons.Clear();
        for (int i = 0; i < 5; i++)
        {
            MyHeroInfo h = null;
            // TryGetValue leaves h null for a slot with no training hero, which hides the icon,
            // quality frame and background below.
            trainBuilding.trainingHeroDict.TryGetValue(i, out h);
            Transform btm = _btmTran.Find(i.ToString());
            // A slot whose child transform is missing is skipped and left out of btmIcons.
            if (btm)
            {
                btmIcons.Add(btm);
                UISprite icon = btm.Find("Icon").GetComponent<UISprite>();
                UISprite qu = btm.Find("Qu").GetComponent<UISprite>();

                Transform unLock = btm.Find("lockRoot");
                btm.Find("Sprite").gameObject.SetActive(h != null);
                icon.gameObject.SetActive(h != null);
                qu.gameObject.SetActive(h != null);


                // Clicking the selected slot again only refreshes the unlock button, because
                // OnClickBtmIcon returns early when the index equals selIndex.
                if (btm.name == selIndex.ToString())
                {
                    OnClickBtmIcon(btm.gameObject);
                }
                

                if (h != null)
                {
                    MiniIconManager.Manager().LoadSpriteByName(string.Format("icon/Ico_hm_{0}{1}_{2}.png", h.KeyName, h.HeroID, h.Pz), icon.gameObject);
                    qu.spriteName = string.Format("pzC_{0}", h.Pz);
                }
                // A slot is locked when its index is past either the level-based TrainingCount or
                // the bought count; with TrainingCount 3 and 2 bought, slots 2, 3 and 4 are
                // locked.
                bool isShow = i > JalralinConfig.shared.TrainingCount - 1 || i > BuildingGM.Manager().g_TrainingModel.g_buyTrainingCount - 1;
                if (isShow)
                {
                    unLock.gameObject.SetActive(true);
                    Transform buy = unLock.Find("buy");
                    Transform toL = unLock.Find("lock");
                    buy.gameObject.SetActive(false);
                    toL.gameObject.SetActive(false);
                    // RequiNumberLevel takes a 1-based slot number; the buy node appears when the
                    // account level reaches it, otherwise the lock label shows that level.
                    int need = BuildingGM.Manager().g_TrainingModel.buildData.RequiNumberLevel(i + 1);
                    if (JalralinAccount.Manager().Level >= need)
                    {
                        buy.gameObject.SetActive(true);
                    }
                    else
                    {
                        toL.gameObject.SetActive(true);
                        TEPublicFunc.FillLabel(toL, "Label", string.Format(TELocalization.Localize("UIPublic", "48"), need), true);
                    }
                }
                else
                {
                    int num = i + 1;
                    // Unlocked slots past the first turn on the "suo" animation of the model child
                    // named by their 1-based number; slot 0 never does.
                    if (num > 1)
                    {
                        model = BuildingGM.Manager().g_TrainingModel.transform.Find("Animation/n4");
                        var anim = model.Find(num + "/suo").GetComponent<Animation>();
                        anim.enabled = true;
                    }
                    unLock.gameObject.SetActive(false);
                }
            }
        }
    }

    public void OnClickSwitch(GameObject button)
    {
        // "R" moves right; any other button name moves left. Both wrap within 0 to 4.
        if (button.name.Equals("R"))
        {
            if (selIndex < 4)
                selIndex++;
            else
                selIndex = 0;
        }
        else
        {
            if (selIndex > 0)
                selIndex--;
            else
                selIndex = 4;
        }

        ChangeBtmStatus(selIndex);
    }

    int selIndex;

    public void OnClickBtmIcon(GameObject icon)
    {
        // The slot index comes from the icon's name, so icons must keep the names "0" to "4".
        int inx = int.Parse(icon.name);
        clickIndex = inx;
        bool show = inx > JalralinConfig.shared.TrainingCount - 1 || inx > BuildingGM.Manager().g_TrainingModel.g_buyTrainingCount - 1;
        int need = BuildingGM.Manager().g_TrainingModel.buildData.RequiNumberLevel(inx + 1);
        // The unlock button only appears for a locked slot whose required level the account has
        // reached.
        _btnUnLock.gameObject.SetActive(show && (JalralinAccount.Manager().Level >= need));

        if (show)
        {

            if (JalralinAccount.Manager().Level >= need)
            {
                UILabel buyLabel = _btnUnLock.Find("Label").GetComponent<UILabel>();
                UISprite buyRes = _btnUnLock.Find("Coin").GetComponent<UISprite>();
                // The price row is indexed by the number of slots bought so far; element 0 picks
                // the currency and element 1 is the amount.
                List<int> re2 = BuildingGM.Manager().g_TrainingModel.buildData.TrainingBuyNum[BuildingGM.Manager().g_TrainingModel.g_buyTrainingCount];
                string resName = TELocalization.Localize("UIPublic", "10");
                int numff = re2[1];
                buyRes.spriteName = "button_f";
                buyLabel.text = TEStaticDataManger.GetMoneyColor(0, numff);
                // A row whose element 0 is 2 switches the sprite, label colour and currency name
                // to the second kind.
                if (re2[0] == 2)
                {
                    resName = TELocalization.Localize("UIPublic", "79");
                    buyRes.spriteName = "button_m";
                    buyLabel.text = TEStaticDataManger.GetMoneyColor(1, numff);
                }

                buyRes.MakePixelPerfect();
            }
            else
            {
                // A locked slot above the account level only shows a floating notice.
                TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UITraining", "25"));
            }
        }

        // Clicking the slot that is already selected stops here, which also ends the re-entry from
        // ShowHeroByIdx.
        if (inx == selIndex)
        {
            return;
        }
        ChangeBtmStatus(inx);
    }

    //解锁
    public void OnClickUnlock()
    {
        TEScene activScene = TESceneMagBase.GetManager().GetCurrentScene();
        int count = BuildingGM.Manager().g_TrainingModel.g_buyTrainingCount;
        // The same price row as OnClickBtmIcon, chosen by the number of slots bought so far.
        List<int> re = BuildingGM.Manager().g_TrainingModel.buildData.TrainingBuyNum[count];
        string resName = TELocalization.Localize("UIPublic", "10");
        int num = re[1];
        if (re[0] == 2)
        {
            resName = TELocalization.Localize("UIPublic", "79");
        }

        // The dialog is skipped when more heroes are training than slots have been bought.
        if (JalralinConfig.shared.CurrentTrainingC > BuildingGM.Manager().g_TrainingModel.g_buyTrainingCount)
        {
            return;
        }
        string noticeText = string.Format(TELocalization.Localize("UITraining", "24"), num, resName);

        // The dialog is parented under UIMain's parent, and its answer goes to UnlockCallback.
        EldaTix.TEWindowManager.DialogBox(UIMain.shared.transform.parent, activScene, noticeText, TELocalization.Localize("UIPublic", "1"), UnlockCallback);
    }

    private void UnlockCallback(TEDialog dialog, TEDialog.Action act)
    {
        // Only the OK action goes on to payment; any other action does nothing.
        if (act == TEDialog.Action.OK)
        {
            int count = BuildingGM.Manager().g_TrainingModel.g_buyTrainingCount;
            List<int> re = BuildingGM.Manager().g_TrainingModel.buildData.TrainingBuyNum[count];

            int num = re[1];
            // The currency passed to ManagerMoney is 1 by default and 2 when the row's element 0
            // is 2.
            int type = 1;
            if (re[0] == 2)
            {
                type = 2;
            }
            // The request is sent only when ManagerMoney returns true; "BuyCoinUnlock" names the
            // method below, which sends the same request without this check.
            if (TEInstanceFunc.Instance().ManagerMoney(gameObject, "BuyCoinUnlock", type, num, "解锁训练位"))
            {
                int updateTime = TEServerTimer.Instance().CurrentRecordLocal();
                // The purchase goes to the server as a building level-up stamped with the local
                // record time; UpgradeBack handles the reply.
                TEServerAPI.BuildingLevelUpAPI(JalralinAccount.Manager().UserID, BuildingGM.Manager().g_TrainingModel.GMID, updateTime, new TEServerEvent.ServerEventDelegate(this.UpgradeBack));
            }
        }
    }

    private void BuyCoinUnlock()
    {
        List<int> re = BuildingGM.Manager().g_TrainingModel.buildData.TrainingBuyNum[BuildingGM.Manager().g_TrainingModel.g_buyTrainingCount];
        int num = re[1];

        int updateTime = TEServerTimer.Instance().CurrentRecordLocal();
        // Sends the same purchase request as UnlockCallback, with UpgradeBack as the callback.
        TEServerAPI.BuildingLevelUpAPI(JalralinAccount.Manager().UserID, BuildingGM.Manager().g_TrainingModel.GMID, updateTime, new TEServerEvent.ServerEventDelegate(this.UpgradeBack));
    }

    private void UpgradeBack(TEProtocol.TEOperationCode code, TEResponse response)
    {
        //服务器返回升级成功
        if (response.responseCode == 1)
        {
            // Any responseCode other than 1 only shows the debug text as a floating notice.
            BuildingGM.Manager().g_TrainingModel.g_buyTrainingCount += 1;
            int sel = selIndex + 1;
            // The lock animation played is the one on the model child numbered selIndex + 1, the
            // selected slot counted from 1.
            Animation anima = model.Find(sel + "/suo").GetComponent<Animation>();
            anima.enabled = true;
            UpdateBottomList();
            int count = BuildingGM.Manager().g_TrainingModel.g_buyTrainingCount;
            // The bought count was raised above, so count - 1 is the row of the slot just paid
            // for.
            List<int> re = BuildingGM.Manager().g_TrainingModel.buildData.TrainingBuyNum[count - 1];
            int num = re[1];

            // Currency 2 is charged through ResChange; the other currency is charged through
            // UserMjOrFWB with a negative amount.
            if (re[0] == 2)
            {
                JalralinAccount.Manager().ResChange(num, "解锁训练位");
            }
            else
            {
                JalralinAccount.Manager().UserMjOrFWB(0, -num, "解锁训练位");
            }
        }
        else
        {
            TEPublicFunc.AddFlySpriteAndLabel(response.responseDebug);
        }
    }

    private void ChangeBtmStatus(int sIndex, bool isClickList = false)
    {
        selIndex = sIndex;
        foreach (var item in btmIcons)
        {
            // The selected slot shows its "Sel" child and is scaled to 1.1; every other slot goes
            // back to scale 1.
            item.Find("Sel").gameObject.SetActive(item.name.Equals(selIndex.ToString()));
            if (item.name.Equals(selIndex.ToString()))
                item.localScale = Vector3.one * 1.1f;
            else
                item.localScale = Vector3.one;
        }
        MyHeroInfo h = BuildingGM.Manager().GetIndexTrainingHero(selIndex);

        // On an empty slot with no preview of its own, the first previewed hero that is not really
        // training is hidden and dropped, and the list scrolls back to the top.
        if (h == null && !noTrainingHero.ContainsKey(selIndex))
        {
            foreach (var item in noTrainingHero.Keys)
            {
                MyHeroInfo hero = GetNotTraninigHero(item);

                if (!HeroIsTraining(hero))
                {
                    BuildingGM.Manager().HideOtherHero(hero);
                    RemoveNoTraniningHero(item);
                    _wrapContent.SelectTopRoot();
                    // The loop stops right after removing an entry, so the dictionary is not
                    // enumerated again after it changes.
                    break;
                }
            }
        }
        else if (h == null && noTrainingHero.ContainsKey(selIndex))
        {
            MyHeroInfo hero = GetNotTraninigHero(selIndex);
            MyHeroInfo hh = JalralinConfig.shared.GetHeroInfo()[_currentSelected];
            // On an empty slot that holds a preview, that preview is hidden only when the list now
            // points at a different hero.
            if (hero != hh)
            {
                BuildingGM.Manager().HideOtherHero(hero);
                RemoveNoTraniningHero(selIndex);
            }
        }

        if (h != null)
        {
            int selInx = JalralinConfig.shared.GetHeroIndexByName(h.KeyName + h.HeroID);

            HideUpInfo(true);
            // When the call comes from the list (isClickList), the list is already on that hero,
            // so it is not scrolled or reselected.
            if (!isClickList)
            {
                _currentSelected = selInx;
                _wrapContent.ResetPosition(selInx);
                _wrapContent.ListChangeSelectAction(selInx);
            }

            //清除没训练英雄信息 
            if (oldHero != null)
            {
                BuildingGM.Manager().HideOtherHero(oldHero);
                oldHero = null;
            }
        }
        else
        {
            HideUpInfo(false);
            var noHero = GetNotTraninigHero(selIndex);
            // The list goes back to the top only when nothing is previewed, either in this slot or
            // from before.
            if (noHero == null && oldHero == null)
                _wrapContent.SelectTopRoot();
        }
        // List-driven calls skip this because showTrainingStatue calls UpdateButtonShow itself
        // after this method returns.
        if (!isClickList)
        {
            UpdateButtonShow(h);
        }
        // Always ends by turning the model and training heroes toward the chosen slot.
        ShowHeroByIdx(selIndex);
    }

    public void BtnClose()
    {
        // The building event is sent before the window closes.
        BuildingGM.Manager().SendBuildEvnet("n", 4, -1, null);
        this.gameObject.SetActive(false);
        TEPublicFunc.CloseWindow(this.gameObject);
    }

    public void BtnSelectedHero(GameObject button)
    {
        // List items are named after their hero index, so the button name is the index.
        SelectedByName(button.name);
    }

    private void SelectedByName(string buttonN)
    {
        // The string must parse as an int, or int.Parse throws.
        int num = int.Parse(buttonN);
        MyHeroInfo h = JalralinConfig.shared.GetHeroInfo()[num];
        // A locked hero opens the hero detail panel with "GotoBear" as its action and stops here.
        if (h.IsLock)
        {
            TEInstanceFunc.Instance().ShowHeroParam(this.transform, h, "GotoBear", 1, TELocalization.Localize("HeroEdit", "21"), null);
            return;
        }

        //训练栏位检测
        int maxLevel = h.MaxLevel;
        int inx = num;

        // The slot to check is capped at the bought count: hero 4 with 2 slots bought checks slot
        // 2, whose required level is RequiNumberLevel(3).
        if (inx > BuildingGM.Manager().g_TrainingModel.g_buyTrainingCount)
        {
            inx = BuildingGM.Manager().g_TrainingModel.g_buyTrainingCount;
        }
        int need = BuildingGM.Manager().g_TrainingModel.buildData.RequiNumberLevel(inx + 1);
        bool show = inx > JalralinConfig.shared.TrainingCount - 1 || inx > BuildingGM.Manager().g_TrainingModel.g_buyTrainingCount - 1;
        bool isTraining = BuildingGM.Manager().HeroIsTraining(h);


        // A hero already training only has its status shown; none of the slot checks below apply.
        if (isTraining)
        {
            showTrainingStatue(num);
            return;
        }


        // When every bought slot is in use, the next slot is locked and the level allows it, the
        // slot is selected and the purchase dialog opens instead of training.
        if (!isTraining && JalralinConfig.shared.CurrentTrainingC >= BuildingGM.Manager().g_TrainingModel.g_buyTrainingCount && show && JalralinAccount.Manager().Level >= need)
        {
            if (btmIcons.Count > 0)
            {
                Transform tt = btmIcons.Find(t => t.name == inx.ToString());
                if (tt != null)
                {
                    OnClickBtmIcon(tt.gameObject);
                    OnClickUnlock();
                }
            }
            return;
        }


        // When every level-based slot is in use, the next required level is shown if it is
        // non-zero, the attempt is logged, and nothing is selected.
        if (JalralinConfig.shared.CurrentTrainingC >= JalralinConfig.shared.TrainingCount)
        {
            int minLevel = BuildingGM.Manager().g_TrainingModel.buildData.GetNetxRequiLevel(JalralinAccount.Manager().Level);
            if (minLevel != 0)
            {
                string noticeText = string.Format(TELocalization.Localize("UITraining", "11"), minLevel);
                TEPublicFunc.AddFlySpriteAndLabel(noticeText);
            }
            JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Training", "训练栏位满了：" + h.KeyName + h.HeroID + ",LV." + h.Level);
            return;
        }


        // Otherwise the hero is shown and, if a slot is free, previewed in it.
        showTrainingStatue(num);
    }

    /// <summary>
    /// 按钮按下去的时候需要所有的按钮全部失效
    /// </summary>
    /// <param name="button">Button.</param>
    /// <param name="isPressed">If set to <c>true</c> is pressed.</param>
    private void BtnOnPress(GameObject button, bool isPressed)
    {
        // Assumes every UIButton under the pressed button's parent has a BoxCollider; on release
        // every collider is turned back on, the pressed button's included.
        if (isPressed)
        {
            foreach (var buAll in button.transform.parent.GetComponentsInChildren<UIButton>())
            {
                if (!buAll.gameObject.Equals(button))
                {
                    buAll.GetComponent<BoxCollider>().enabled = false;
                }
            }
        }
        else
        {
            foreach (var buAll in button.transform.parent.GetComponentsInChildren<UIButton>())
            {
                buAll.GetComponent<BoxCollider>().enabled = true;
            }
        }
    }

    /// <summary>
    /// 跳转到酒馆
    /// </summary>
    private void GotoBear()
    {
        // The training window closes before the tavern window opens.
        TEPublicFunc.CloseWindow(this.gameObject);
        // _currentSelected is read after the close, so it still names the hero chosen here.
        MyHeroInfo h = JalralinConfig.shared.GetHeroInfo()[_currentSelected];
        TEScene activScene = TESceneMagBase.GetManager().GetCurrentScene();
        EldaTix.TEWindowManager.OpenWindow(activScene, "HeroBear/heroBearUI", TEWindow.WindowLayer.Window, null, EldaTix.WindowModel.HeroBear_UI);
        JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Training", "去酒馆招募：" + h.KeyName + h.HeroID);
    }

    /// <summary>
    /// 开始训练
    /// </summary>
    //准备开始训练
    public void BtnStartTraining()
    {
        // Records guide step 1 and hides the guide icon before any of the checks below.
        AddCurrentStep(1, false);
        MyHeroInfo h = JalralinConfig.shared.GetHeroInfo()[_currentSelected];
        int maxLevel = h.MaxLevel;



        // With 5 slots, the number of bottom slots, all in use, a different notice is shown, in
        // place of the next-level hint.
        if (JalralinConfig.shared.CurrentTrainingC >= JalralinConfig.shared.TrainingCount && JalralinConfig.shared.TrainingCount >= 5)
        {
            TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UITraining", "10"));
            return;
        }
        if (JalralinConfig.shared.CurrentTrainingC >= JalralinConfig.shared.TrainingCount)
        {
            int minLevel = BuildingGM.Manager().g_TrainingModel.buildData.GetNetxRequiLevel(JalralinAccount.Manager().Level);
            if (minLevel != 0)
            {
                string noticeText = string.Format(TELocalization.Localize("UITraining", "11"), minLevel);
                TEPublicFunc.AddFlySpriteAndLabel(noticeText);
            }

            JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Training", "训练栏位满了：" + h.KeyName + h.HeroID + ",LV." + h.Level);
            return;
        }

        // A hero cannot train to a level above the account level, so a hero at the account level
        // or higher is refused.
        if (h.Level >= JalralinAccount.Manager().Level)
        {
            TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UITraining", "4"), null, base.gameObject.transform);
            return;
        }

        if (h.Level >= maxLevel)
        {
            string noticeText = TELocalization.Localize("UITraining", "16");
            TEPublicFunc.AddFlySpriteAndLabel(string.Format(noticeText, maxLevel), null, base.gameObject.transform);
            return;
        }



        // The cost is the next level's Cost charged in currency 2; training starts at once only
        // when ManagerMoney returns true.
        if (TEInstanceFunc.Instance().ManagerMoney(gameObject, "startTrainingAction", 2, HeroUpLevelInfo.Instance().GetParam(h.Level + 1).Cost, "训练" + h.KeyName + h.HeroID))
        {
            startTrainingAction();
            JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Training", "训练英雄：" + h.KeyName + h.HeroID);
        }
    }
    private void startTrainingAction()
    {
        MyHeroInfo h = JalralinConfig.shared.GetHeroInfo()[_currentSelected];
        // A positive InTrainedBuildID means the hero is already assigned to a training building,
        // so nothing changes.
        if (h.InTrainedBuildID > 0)
        {//检测这个英雄是否在训练中
            TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIImproveHero", "11"), null, null);
            return;
        }
        _trainingMenu.gameObject.SetActive(false);
        _cancelTraining.gameObject.SetActive(true);
        _speedUpTraining.gameObject.SetActive(true);
        // Cost and time come from the parameters of level Level + 1, the level being trained
        // toward.
        int needMJNum = HeroUpLevelInfo.Instance().GetParam(h.Level + 1).Cost;
        JalralinAccount.Manager().ResChange(needMJNum, "训练资源" + h.KeyName + h.HeroID + "toLv:" + (h.Level + 1));

        // The cancel label shows half the cost by integer division: a cost of 101 shows 50, which
        // matches the refund in CancelUpLevel.
        this.setCancelNum(HeroUpLevelInfo.Instance().GetParam(h.Level + 1).Cost / 2);

        int currentTime = TEServerTimer.Instance().CurrentRecordLocal();
        int trainingTime = HeroUpLevelInfo.Instance().GetParam(h.Level + 1).Time;
        // The base time goes through the HeroTrainingT buff before it is stored.
        trainingTime = TESkillManager.Manager().CalculateNumber(EldaTix.BuffType.HeroTrainingT, trainingTime);
        h.CurrentTrainingTime = currentTime;
        // The end time is the start time plus the buffed duration: a start of 1000 and a duration
        // of 300 give 1300.
        h.EndTraningTime = currentTime + trainingTime;
        h.UpdateTimeTraind = currentTime;

        // The hero is tied to whichever idle training building FindIdlyTraining returns.
        JalralinModel bu = BuildingGM.Manager().FindIdlyTraining();

        h.InTrainedBuildID = bu.GMID;

        BuildingGM.Manager().ChangeTrainingHero(h.HeroStaticGMID, h);

        JalralinConfig.shared.CurrentTrainingC += 1;

        int flyNum = trainingTime;
        // Heroes at level 9 or below pass 0 seconds to the speed-up price.
        if (h.Level <= 9)
        {
            flyNum = 0;
        }
        this.setSpeedUpNum((int)(TEStaticDataManger.FinishCDUseFWB(flyNum, 5)));
        this.ShowUpEffect(true);
        _wrapContent.RefreshList(JalralinConfig.shared.GetHeroInfo().Count);
        TEHeroManger.getInstance().HeroLVUpAction(h);
        TEMusicManger.addMusicEffect(TEAudioType.Function, "n4_trained", false);

        // Bottom icons are rebuilt last so that the new hero appears in its slot.
        UpdateBottomList();
    }
    //取消训练
    public void BtnCancelTraining()
    {
        TEScene activScene = TESceneMagBase.GetManager().GetCurrentScene();
        // The confirmation goes to CancelTranCallback.
        EldaTix.TEWindowManager.DialogBox(this.transform, activScene, TELocalization.Localize("UITraining", "3"), TELocalization.Localize("UIPublic", "1"), CancelTranCallback, true);
    }

    private void CancelTranCallback(TEDialog dialog, TEDialog.Action act)
    {
        if (act == TEDialog.Action.OK)
        {
            int currentTime = TEServerTimer.Instance().CurrentRecordLocal();
            // Cancelling acts on the hero in the selected slot, not on the list selection.
            MyHeroInfo h = BuildingGM.Manager().GetIndexTrainingHero(selIndex);
            // Training that has no time left cannot be cancelled; only a notice is shown.
            if (TEHeroManger.getInstance().getLastTrainedTime(h, currentTime) <= 0)
            {
                TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UITraining", "1"), null, base.gameObject.transform);
                return;
            }

            // The city hero is released first with isRemove false, so its slot entry stays;
            // CancelUpLevel then clears the hero's training fields and refunds.
            TrainingFinishHeroC(h, false);

            CancelUpLevel(h);
            this._trainingMenu.gameObject.SetActive(true);
            this._cancelTraining.gameObject.SetActive(false);
            this._speedUpTraining.gameObject.SetActive(false);
            JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Training", "取消训练英雄：" + h.KeyName + h.HeroID);
            this.ShowUpEffect(false);
            UpdateBottomList();
        }
    }
    //加速训练
    public void BtnSpeedUpTraining()
    {
        int currentTime = TEServerTimer.Instance().CurrentRecordLocal();
        // Speed-up acts on the hero selected in the list, and prices the remaining time through
        // FinishCDUseFWB.
        MyHeroInfo h = JalralinConfig.shared.GetHeroInfo()[_currentSelected];
        int need = TEStaticDataManger.FinishCDUseFWB(TEHeroManger.getInstance().getLastTrainedTime(h, currentTime), 5);

        // Heroes at level 9 or below are charged nothing.
        if (h.Level <= 9)
        {
            need = 0;
        }

        // Payment is asked for in currency 1 under the name "BtnClose"; the finishing steps below
        // run only when ManagerMoney returns true.
        if (TEInstanceFunc.Instance().ManagerMoney(gameObject, "BtnClose", 1, need, ""))
        {
            this.ShowUpEffect(false);

            TEHeroManger.getInstance().HeroFinishTrained(h, true);
            UpLevelScuuess(h, true);
            // The charge is taken only after the hero has been finished and the display updated.
            JalralinAccount.Manager().UserMjOrFWB(0, -need, "加速训练");
            TEHeroManger.getInstance().HeroSpeedLVUpAction(h, currentTime);
            TEMusicManger.addMusicEffect(TEAudioType.Function, "base_speedMenu", false);
            JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Training", "立即完成英雄训练：" + h.KeyName + h.HeroID);
        }
    }

    public void TrainingFinishHeroC(MyHeroInfo upHero, bool isRemove)
    {
        CityHero ch = TECityRoleManager.Manger().FindCityHeroByInfo(upHero);
        // FindHeroPoint gives the slot holding the hero; a match with the selected slot keeps the
        // hero there as a preview.
        int hi = trainBuilding.FindHeroPoint(upHero);
        if (hi == selIndex)
        {
            ch.CancelTrainingByUI();
            AddNotTrainingHero(selIndex, upHero);
        }
        else
        {
            // A hero outside the selected slot is released with the extra true argument and is not
            // kept as a preview.
            ch.CancelTrainingByUI(true);
        }
        // isRemove also drops the hero from its slot and rebuilds the bottom icons.
        if (isRemove)
        {
            trainBuilding.trainingHeroDict.Remove(hi);
            UpdateBottomList();
        }
    }

    public void HideShowInfo()
    {
        // Closes the preview layer and, when the selected hero is training, puts its training
        // animation back.
        this._secondLayer.gameObject.SetActive(false);
        MyHeroInfo h = JalralinConfig.shared.GetHeroInfo()[_currentSelected];
        this.ShowUpEffect(true);
    }

    /// <summary>
    /// 显示升级模型快照-并且缓存训练界面
    /// </summary>
    public void PressShowInfo()
    {
        // The second layer stays hidden until the blurred snapshot is ready; the callback sets
        // HideShowInfo as the handler that closes it.
        _secondLayer.gameObject.SetActive(false);
        _tkUICamera.ShowBlurCackground(this._secondLayer, -2, (Texture tex) =>
        {
            _tkUICamera.SetBkUITextrue(true, tex, HideShowInfo);
            this._secondLayer.gameObject.SetActive(true);
        });

        //显示当前升一级的属性状态         
        MyHeroInfo h = JalralinConfig.shared.GetHeroInfo()[_currentSelected];
        // The displayed name is the quality colour prefix plus the static name looked up by
        // KeyName and HeroID.
        int pid = TEStaticDataManger.getInstance().getHeroID(h.KeyName, h.HeroID);
        HeroHearParam heroHeart = HeroHearInfo.Instance().GetHeroHearParam(pid);
        UILabel _heroNameLabel = this._secondLayer.transform.Find("HeroInfo/HeroName").GetComponent<UILabel>();
        _heroNameLabel.text = HeroInfoMan.GetPZStrColorByIndex(h.Pz) + heroHeart.name;

        HeroStaticInfo h1 = h.GetStaticByHero(h);
        // Each attribute row compares the value at the current level with the value at the next
        // level.
        this.showOneHeroInfo("Atk", h1.Atk, h1.AtkAddPer);
        this.showOneHeroInfo("Blood", h1.Blood, h1.BloodAddPer);
        this.showOneHeroInfo("Def", h1.Def, h1.DefAddPer);
        this.showOneHeroInfo("MagicAtk", h1.MagicAtk, h1.MagicAtkAddPer);
        this.showOneHeroInfo("MagicDef", h1.MagicDef, h1.MagicDefAddPer);

        //先显示英雄已经有的等级，然后加上需要的英雄等级
        setMaxLevel(h.Level);
        // Shows the current level next to the next one and logs the preview.
        JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Training", "英雄升级预览：" + h.KeyName + h.HeroID);
    }

    private void showOneHeroInfo(string baseKeys, int currentValue, float currentImproveValue)
    {
        MyHeroInfo h = JalralinConfig.shared.GetHeroInfo()[_currentSelected];
        string baseKey = baseKeys;
        // Both values come from the same base value and growth rate, at Level and at Level + 1.
        int thisLevelValue = TEStaticDataManger.getInstance().AttribAddPer(currentValue, currentImproveValue, h.Level);
        int upLevelValue = TEStaticDataManger.getInstance().AttribAddPer(currentValue, currentImproveValue, h.Level + 1);


        UILabel plevel = _secondLayer.transform.FindChild("ProbList/" + baseKey + "/basePro/baseLB").GetComponent<UILabel>();
        UISprite baseSpirit = _secondLayer.transform.FindChild("ProbList/" + baseKey + "/basePro/add").GetComponent<UISprite>();
        plevel.text = "" + thisLevelValue;
        // The bar fill is the current value over the next value: 90 and 100 give 0.9 and a "+10"
        // label; a next value of 0 gives a non-finite fill, not an exception.
        baseSpirit.fillAmount = (float)(thisLevelValue * 1.0f / upLevelValue);

        UILabel alevel = _secondLayer.transform.FindChild("ProbList/" + baseKey + "/basePro/addLB").GetComponent<UILabel>();
        UISprite addSpirit = _secondLayer.transform.FindChild("ProbList/" + baseKey + "/basePro/base").GetComponent<UISprite>();
        alevel.text = "+" + (upLevelValue - thisLevelValue);
        // The second sprite is always full, so it marks the next-level total behind the partial
        // bar.
        addSpirit.fillAmount = 1;
    }

    public void UpLevelScuuess(MyHeroInfo hero, bool isFinish)
    {
        // The hero list is re-sorted first because the level change can move the hero to a new
        // index.
        JalralinConfig.shared.HeroSort();

        // The hero shown in the selected slot is the training hero there, or else its preview.
        MyHeroInfo finish = BuildingGM.Manager().GetIndexTrainingHero(selIndex);
        if (finish == null)
            finish = GetNotTraninigHero(selIndex);

        _wrapContent.RefreshList(JalralinConfig.shared.GetHeroInfo().Count);
        // When the finished hero is the one on screen, it is found again by name in the sorted
        // list and reselected; otherwise the list scrolls to the top.
        if (finish == hero)
        {
            //找到完成训练的英雄的名字
            _currentSelected = FindUpHeroPos(finish);
            _wrapContent.ListChangeSelectAction(_currentSelected);
            HideUpInfo(true);
            // Buttons are hidden for a hero at max level with quality 5 or more, or with
            // InTrainedBuildID -1; "[ffde00]" is an NGUI colour tag on the message.
            if ((hero.Level >= hero.MaxLevel && finish.Pz >= 5) || hero.InTrainedBuildID == -1)
            {
                // The level panel is replaced with a text message only at level 100 or above.
                if (hero.Level >= 100)
                {

                    HideUpInfo(false);
                    string str = string.Empty;
                    if (hero.InTrainedBuildID == -1)
                    {
                        str = "[ffde00]" + TELocalization.Localize("UIPublic", "119");
                    }
                    else
                    {
                        str = "[ffde00]" + TELocalization.Localize("UITraining", "15");
                    }
                    SetNeedTime(0, str);
                }

                this._trainingMenu.gameObject.SetActive(false);
                this._cancelTraining.gameObject.SetActive(false);
                this._speedUpTraining.gameObject.SetActive(false);
            }
            else
            {
                // A hero that can still grow gets the next level's time and cost and the start
                // button back.
                this.SetNeedTime(HeroUpLevelInfo.Instance().GetParam(hero.Level + 1).Time, string.Format(TELocalization.Localize("UITraining", "12"), ""));
                this.setTrainingNum(HeroUpLevelInfo.Instance().GetParam(hero.Level + 1).Cost);

                this._trainingMenu.gameObject.SetActive(true);
                this._cancelTraining.gameObject.SetActive(false);
                this._speedUpTraining.gameObject.SetActive(false);
            }
            this.ShowUpEffect(false);
            if (this.gameObject.activeSelf)
                TEMusicManger.addMusicEffect(TEAudioType.Function, "base_speedMenu", false);
        }
        else
            _wrapContent.SelectTopRoot();
    }


    /// <summary>
    /// 升级结束找到升级英雄的位置
    /// </summary>
    /// <returns>The up hero position.</returns>
    /// <param name="hero">Hero.</param>
    private int FindUpHeroPos(MyHeroInfo hero)
    {
        // Linear search that matches on KeyName followed by HeroID; returns -1 when no hero
        // matches.
        for (int i = 0; i < JalralinConfig.shared.GetHeroInfo().Count; ++i)
        {
            MyHeroInfo h = JalralinConfig.shared.GetHeroInfo()[i];
            if ((h.KeyName + "" + h.HeroID).Equals(hero.KeyName + "" + hero.HeroID))
            {
                return i;
            }
        }
        return -1;
    }

    private void CancelUpLevel(MyHeroInfo hero)
    {
        // The refund is half the next level's cost by integer division, the same amount shown by
        // setCancelNum.
        int giveBackMM = HeroUpLevelInfo.Instance().GetParam(hero.Level + 1).Cost / 2;
        this.SetNeedTime(HeroUpLevelInfo.Instance().GetParam(hero.Level + 1).Time, string.Format(TELocalization.Localize("UITraining", "12"), ""));
        // The training counter never drops below 0.
        JalralinConfig.shared.CurrentTrainingC -= 1;
        if (JalralinConfig.shared.CurrentTrainingC < 0)
            JalralinConfig.shared.CurrentTrainingC = 0;
        // The timing fields go back to -1, which UpdateButtonShow reads as not training.
        hero.EndTraningTime = -1;
        hero.CurrentTrainingTime = -1;
        hero.UpdateTimeTraind = -1;
        BuildingGM.Manager().ChangeTrainingHero(hero.HeroStaticGMID, null);
        // InTrainedBuildID is set to 0, not -1, because UpdateButtonShow treats -1 as a state with
        // no start button.
        hero.InTrainedBuildID = 0;
        _wrapContent.RefreshList(JalralinConfig.shared.GetHeroInfo().Count);
        // The refund goes through UserMjOrFWB with currency 1 and a positive amount.
        JalralinAccount.Manager().UserMjOrFWB(1, giveBackMM, "取消训练" + hero.KeyName + hero.HeroID);
        TEHeroManger.getInstance().HeroCancelLVUpAction(hero);
    }


    //选择英雄之后的具体显示
    private void showTrainingStatue(int selectedIndex)
    {
        _currentSelected = selectedIndex;
        MyHeroInfo h = JalralinConfig.shared.GetHeroInfo()[_currentSelected];
        // A hero already held by the building is found by its static GMID.
        MyHeroInfo tranHero = trainBuilding.GetHeroByGMID(h.HeroStaticGMID);
        // The hero is previewed only when a level-based slot is free and the hero is not already
        // training.
        if ((JalralinConfig.shared.TrainingCount - JalralinConfig.shared.CurrentTrainingC) > 0 &&
            tranHero == null)
        {
            // The previous preview is passed for replacement only when it is another hero;
            // reloading the same hero passes null.
            BuildingGM.Manager().LoadHeroByShow(h != oldHero ? oldHero : null, h, (obj) =>
            {
                CityHero role = obj as CityHero;
                Vector3 target = _cameraEndPos;
                target.y = 0;
                role.SetRoleAnimation(tRoleAnim.kRoleAnimUIIdle);
                role.transform.DOLookAt(target, 1f);
            });

            // oldHero is overwritten only after LoadHeroByShow has been given the previous value.
            oldHero = h;
            // The preview goes into the first empty slot, and it is registered after
            // ChangeBtmStatus so that the cleanup there does not remove it.
            selIndex = trainBuilding.FindTrainingNull();
            ChangeBtmStatus(selIndex, true);
            AddNotTrainingHero(selIndex, h);
        }
        else if (tranHero != null)
        {
            // A hero already training selects its own slot.
            selIndex = trainBuilding.FindHeroPoint(tranHero);
            ChangeBtmStatus(selIndex, true);
        }
        else
        {

        }

        // Buttons are refreshed for the chosen hero in every branch, including the case where
        // nothing can be selected.
        this.UpdateButtonShow(h);
    }
    private void UpdateButtonShow(MyHeroInfo my)
    {
        // An empty selection hides all three buttons and the time label.
        if (my == null)
        {
            this._trainingMenu.gameObject.SetActive(false);
            this._cancelTraining.gameObject.SetActive(false);
            this._speedUpTraining.gameObject.SetActive(false);
            SetNeedTime(0, "");
            return;
        }
        // A positive CurrentTrainingTime means training is under way, so the remaining time,
        // cancel and speed-up are shown.
        if (my.CurrentTrainingTime > 0)
        {
            //非首次进入训练
            HideUpInfo(true);
            _lasSelected = _currentSelected;
            int currentTime = TEServerTimer.Instance().CurrentRecordLocal();
            int needTime = TEHeroManger.getInstance().getLastTrainedTime(my, currentTime);

            SetNeedTime(needTime, string.Format(TELocalization.Localize("UITraining", "13"), ""));

            this._trainingMenu.gameObject.SetActive(false);
            this._cancelTraining.gameObject.SetActive(true);
            this._speedUpTraining.gameObject.SetActive(true);
            // As in startTrainingAction, heroes at level 9 or below pass 0 seconds to the speed-up
            // price.
            int flyNum = needTime;
            if (my.Level <= 9)
            {
                flyNum = 0;
            }
            this.setSpeedUpNum((int)TEStaticDataManger.FinishCDUseFWB(flyNum, 5));

            this.setCancelNum(HeroUpLevelInfo.Instance().GetParam(my.Level + 1).Cost / 2);
            // The training animation is set 0.1 seconds later through LoadHeroChange.
            base.Invoke("LoadHeroChange", 0.1f);
        }
        else
        {
            HideUpInfo(true);
            // Heroes at max level with quality 5 or more, at level 100 or above, or with
            // InTrainedBuildID -1 get no buttons.
            if ((my.Level >= my.MaxLevel && my.Pz >= 5) || my.Level >= 100 || my.InTrainedBuildID == -1)
            {
                // Only level 100 or above, or -1, replaces the info panel with a message; a maxed
                // hero below level 100 keeps the panel.
                if (my.Level >= 100 || my.InTrainedBuildID == -1)
                {
                    HideUpInfo(false);

                    string str = string.Empty;
                    if (my.InTrainedBuildID == -1)
                    {
                        str = "[ffde00]" + TELocalization.Localize("UIPublic", "119");
                    }
                    else
                    {
                        str = "[ffde00]" + TELocalization.Localize("UITraining", "15");
                    }


                    SetNeedTime(0, str);
                }
                this._trainingMenu.gameObject.SetActive(false);
                this._cancelTraining.gameObject.SetActive(false);
                this._speedUpTraining.gameObject.SetActive(false);
            }
            else
            {
                int needTime = HeroUpLevelInfo.Instance().GetParam(my.Level + 1).Time;
                bool isInUni = FactionPKData.GetManager().MyUnionInStored();
                if (isInUni)
                {
                    // Inside the union state the time is cut by the first buff value and
                    // truncated: 600 seconds with 0.2 gives 480.
                    needTime = (int)(needTime * (1 - TEProtocol.BaseArrayDef.UnionBattleExtralBuff[0]));
                }
                SetNeedTime(needTime, string.Format(TELocalization.Localize("UITraining", "12"), ""));
                this._trainingMenu.gameObject.SetActive(true);
                this._cancelTraining.gameObject.SetActive(false);
                this._speedUpTraining.gameObject.SetActive(false);
            }
            this.ShowUpEffect(false);
        }

        // Maxed heroes lose the start button glow; the others get the cost label.
        if ((my.Level >= my.MaxLevel && my.Pz >= 5) || my.Level >= 100)
        {
            TEPublicFunc.DestroyButtonEffect(_trainingMenu);
        }
        else
        {
            this.setTrainingNum(HeroUpLevelInfo.Instance().GetParam(my.Level + 1).Cost);
            // The glow shows only when mj covers the cost and a level-based slot is free.
            if (JalralinAccount.Manager().mj >= HeroUpLevelInfo.Instance().GetParam(my.Level + 1).Cost &&
                JalralinConfig.shared.CurrentTrainingC < JalralinConfig.shared.TrainingCount)
            {
                TEPublicFunc.AppendButtonEffect(_trainingMenu, false, 3005);
            }
            else
            {
                TEPublicFunc.DestroyButtonEffect(_trainingMenu);
            }
        }
    }

    void LoadHeroChange()
    {
        // Called by name through Invoke in UpdateButtonShow.
        this.ShowUpEffect(true);
    }

    public void ShowUpEffect(bool isShow)
    {
        // Inactive screens do nothing, and a selected hero that is not training is always set to
        // idle, whatever isShow says.
        if (gameObject.activeSelf)
        {
            MyHeroInfo myhero = JalralinConfig.shared.GetHeroInfo()[_currentSelected];
            if (myhero.CurrentTrainingTime <= 0)
            {
                isShow = false;
            }
            CityHero hero = TECityRoleManager.Manger().FindHero(myhero);
            if (hero != null)
            {
                if (isShow)
                {
                    hero.SetRoleAnimation(tRoleAnim.kRoleAnimTraining);
                }
                else
                {
                    hero.SetRoleAnimation(tRoleAnim.kRoleAnimUIIdle);
                }
            }
        }
    }


    /// <summary>
    /// 回调函数，给每个物体附值
    /// </summary>
    /// <param name="item">标签</param> 
    /// <param name="index">位置</param>
    public void UpdateItems(GameObject item, int index)
    {
        // The item is renamed to its index, and BtnSelectedHero parses that name back.
        item.name = index.ToString();
        MyHeroInfo h = JalralinConfig.shared.GetHeroInfo()[index];
        int pid = TEStaticDataManger.getInstance().getHeroID(h.KeyName, h.HeroID);
        HeroHearParam heroHeart = HeroHearInfo.Instance().GetHeroHearParam(pid);
        // The press handler is reassigned on every refresh, so recycled items all share
        // BtnOnPress.
        item.GetComponent<UIButton>().onPress = BtnOnPress;
        string fclas = h.KeyName + h.HeroID;

        //头像是否置灰
        TEPublicFunc.WidgetChangeGray(item.transform.Find("bkBG/bkQu"), h.IsOverdue);

        // Overdue heroes get a greyed frame and a status label; the label is hidden for everyone
        // else.
        if (h.IsOverdue)
        {
            TEPublicFunc.FillLabel(item.transform, "HeroBeSelected", TELocalization.Localize("UIPublic", "120"), true);
        }
        else
        {
            TEPublicFunc.FillLabel(item.transform, "HeroBeSelected", "", false);
        }


        UISprite iconh = item.transform.FindChild("bkBG/bkIco").GetComponent<UISprite>();
        MiniIconManager.Manager().LoadSpriteByName(string.Format("icon/Ico_hm_{0}_{1}.png", fclas, h.Pz), iconh.gameObject, true);

        // Locked or overdue heroes get a black portrait.
        if (h.IsLock || h.IsOverdue)
        {
            iconh.color = new Color(0, 0, 0);
        }
        else
        {
            iconh.color = new Color(255, 255, 255);
        }

        UILabel lab = item.transform.Find("bkBG/LV").GetComponent<UILabel>();
        // Locked heroes hide both their level and their stars.
        lab.gameObject.SetActive(!h.IsLock);
        lab.text = "Lv." + h.Level;

        Transform star = item.transform.Find("bkBG/star/Stars");

        star.gameObject.SetActive(!h.IsLock);
        SetCircleStar(star, h);

        if (TKConfigurationRoot.Language == TKLanguage.Zh_CN)
        {
            string content = heroHeart.name;
            List<string> strs = TEStaticDataManger.getInstance().splitByStr(content, ":");
        }

        int qu = h.Pz;
        // Locked heroes use quality 1 for both frame sprites, whatever their real quality.
        if (h.IsLock)
            qu = 1;
        item.transform.FindChild("bkBG/bkQu").GetComponent<UISprite>().spriteName = string.Format("pzC_{0}", qu);
        item.transform.FindChild("bkBG/Sprite").GetComponent<UISprite>().spriteName = string.Format("pzCB_{0}", qu);
    }

    private void SetCircleStar(Transform tran, MyHeroInfo hero)
    {
        // Star counts 1 to 5 each set an arc position and tilt; any other count keeps the current
        // transform.
        switch (hero.Star)
        {
            case 1:
                tran.localPosition = new Vector2(-110, 44);
                tran.localEulerAngles = new Vector3(0, 0, -30);
                break;
            case 2:
                tran.localPosition = new Vector2(-122, 48);
                tran.localEulerAngles = new Vector3(0, 0, -23);
                break;
            case 3:
                tran.localPosition = new Vector2(-134, 54);
                tran.localEulerAngles = new Vector3(0, 0, -16);
                break;
            case 4:
                tran.localPosition = new Vector2(-144, 54);
                tran.localEulerAngles = new Vector3(0, 0, -10);
                break;
            case 5:
                tran.localPosition = new Vector2(-158, 56);
                tran.localEulerAngles = new Vector3(0, 0, 0);
                break;
            default:

                break;
        }

        // Inactive children are included; a child named "StarN" is enabled when N is at most the
        // hero's star count, so 3 stars enable Star1 to Star3.
        foreach (var item in tran.GetComponentsInChildren<UISprite>(true))
        {
            int result = 0;
            if (int.TryParse(item.name.Replace("Star", ""), out result))
            {
                item.enabled = result <= hero.Star;
                TEPublicFunc.WidgetChangeGray(item.transform, hero.IsOverdue);
            }
        }
    }

    public void UpdateSelectHeroTranindStatue(int currentTime)
    {
        // The slot's training hero is used, or else its preview; only a hero with training under
        // way updates the countdown and speed-up price.
        MyHeroInfo h = BuildingGM.Manager().GetIndexTrainingHero(selIndex);
        if (h == null)
        {
            h = GetNotTraninigHero(selIndex);
        }

        if (h != null && h.CurrentTrainingTime > 0)
        {
            int needTime = TEHeroManger.getInstance().getLastTrainedTime(h, currentTime);
            // Heroes at level 9 or below again price the speed-up with 0 seconds.
            int flyNum = needTime;
            if (h.Level <= 9)
            {
                flyNum = 0;
            }
            this.setSpeedUpNum((int)TEStaticDataManger.FinishCDUseFWB(flyNum, 5));
            SetNeedTime(needTime, string.Format(TELocalization.Localize("UITraining", "13"), ""));
        }
    }

    //设置训练时间
    private void SetNeedTime(long num, string str)
    {
        Transform time = this._firstLayer.Find("TraingMenus/NoTrain");
        if (time != null)
        {
            // An empty prefix hides the label; otherwise it shows the prefix, two spaces and the
            // formatted time.
            if (!str.Equals(""))
            {
                time.gameObject.SetActive(true);
                time.GetComponent<UILabel>().text = str + "  " + JalralinDirector.timeRecentlyToString(num);
            }
            else
            {
                time.gameObject.SetActive(false);
            }
        }
    }
    //设置加速训练的钱数量
    private void setSpeedUpNum(int num)
    {
        Transform speedup = this._speedUpTraining.Find("Info/Label");
        if (speedup != null)
        {
            // A price of 0 shows localized text in place of a number.
            if (num == 0)
            {
                speedup.GetComponent<UILabel>().text = TELocalization.Localize("UIPublic", "68");
            }
            else
            {
                speedup.GetComponent<UILabel>().text = TEStaticDataManger.GetMoneyColor(0, num);
            }
        }
    }

    //设置取消培训的钱
    private void setCancelNum(int num)
    {
        Transform cancel = this._cancelTraining.Find("Label");
        if (cancel != null)
        {
            // The cancel refund is shown as a plain number, with no currency colouring.
            cancel.GetComponent<UILabel>().text = "" + num;
        }
    }
    //设置开始培训费用
    private void setTrainingNum(int num)
    {
        Transform train = this._trainingMenu.Find("Label");
        if (train != null)
        {
            // The start cost is formatted with money colour type 1.
            train.GetComponent<UILabel>().text = TEStaticDataManger.GetMoneyColor(1, num);
        }
    }

    //设置等级数据
    private void setMaxLevel(int Level)
    {
        Transform cancel = this._secondLayer.transform.Find("HeroLVData/LvNum");
        Transform canceld = this._secondLayer.transform.Find("HeroLVData/Lv1Num");
        if (cancel != null)
        {
            // Shows the current level and the level after it.
            cancel.GetComponent<UILabel>().text = Level + "";
            canceld.GetComponent<UILabel>().text = "" + (Level + 1);
        }
    }

    //升级界面显示隐藏
    private void HideUpInfo(bool isShow)
    {
        Transform h = this.transform.Find("Camera/FirstLayer/InfoMenu");
        if (h != null)
        {
            // true shows the InfoMenu panel and false hides it.
            h.gameObject.SetActive(isShow);
        }
    }

    private void AddNotTrainingHero(int index, MyHeroInfo h)
    {
        // Clearing before Add keeps at most one preview, and Add cannot meet an existing key.
        noTrainingHero.Clear();
        noTrainingHero.Add(index, h);
    }

    private MyHeroInfo GetNotTraninigHero(int index)
    {
        MyHeroInfo hero = null;
        // Returns null when the slot has no preview.
        noTrainingHero.TryGetValue(index, out hero);
        return hero;
    }

    private void RemoveNoTraniningHero(int index)
    {
        noTrainingHero.Remove(index);
    }

    private bool HeroIsTraining(MyHeroInfo h)
    {
        // A hero with no city object counts as not training.
        CityHero city = TECityRoleManager.Manger().FindCityHeroByInfo(h);
        if (city != null)
        {
            return city.IsTraining;
        }
        return false;
    }


    /// <summary>
    /// 显示新手教程内容
    /// </summary>
    public void ShowGuide()
    {
        //新手引导
        if (!TEGuideManager.Manager().StepFinish(FuncEnum.Training)
            && base.gameObject.activeSelf)
        {
            // Guide step -1 is recorded and the guide UI opens with "SectionBack" as its callback;
            // after that, the icon is shown until step 0 is done.
            if (!TEGuideManager.Manager().FinishByStep(FuncEnum.Training, -1))
            {
                TEGuideManager.Manager().AddStep(FuncEnum.Training, -1);
                NewHelpGuide.Manager().OpenGuidUI(14, 1, null, Vector3.zero, this.gameObject, "SectionBack", TESceneMagBase.GetManager().GetCurrentScene());
            }
            else if (!TEGuideManager.Manager().FinishByStep(FuncEnum.Training, 0))
            {
                ShowGuideIcon(transform, "Camera/Guide", true);
            }
            else
            {
                ShowGuideIcon(transform, "Camera/Guide", false);
            }
        }
        else
        {
            ShowGuideIcon(transform, "Camera/Guide", false);
        }
    }

    private void SectionBack()
    {
        // Marks step 0 done and shows the guide icon.
        AddCurrentStep(0, true);
    }

    private void AddCurrentStep(int step, bool isShowGuide)
    {
        // Records the guide step, then sets the icon's visibility.
        TEGuideManager.Manager().AddStep(FuncEnum.Training, step);
        ShowGuideIcon(transform, "Camera/Guide", isShowGuide);
    }

    private void ShowGuideIcon(Transform tran, string path, bool isShow)
    {
        // The guide transform is found once from path and cached; later calls reuse it.
        if (Guide == null)
            Guide = transform.Find(path);
        // The icon is moved under the start button and centred on it each time.
        Guide.transform.parent = _trainingMenu;
        Guide.transform.localPosition = Vector3.zero;
        Guide.gameObject.SetActive(isShow);
    }
}

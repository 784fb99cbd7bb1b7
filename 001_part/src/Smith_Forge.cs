/*
 * Runs a blacksmith forging screen with a scrollable list of blueprints and up to four material
 * slots. GetData loads the blueprints for the chosen kind and type from SmithyData. Picking one in
 * ScrollListIndex fills slots 0 to 2 with bag materials and slot 3 with the product, and marks
 * each slot missing, needing a choice, or short in count by turning on its child widgets.
 * PressForgeBtn reads those widgets back and sends a forge request. ForgeSucceedCalled then drives
 * a timed Invoke chain (EffectTwo, DestoryGoods, SuccessForge, SuccessForgeFinish) that ends by
 * reselecting the same blueprint. Most methods share the selection fields, the slot dictionary and
 * the IsStartForge flag, and guide steps 8 and 9 gate the list controls.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using EldaTix;


public class Smith_Forge : JalralinUICtrl {
    /// <summary>
    /// Set in InstanceSelf and not cleared in OnDestroy, so it points at the last instance that ran
    /// InstanceSelf.
    /// </summary>
    public static Smith_Forge Instance   = null;
    /// <summary>
    /// Recycled list of blueprint rows. UpdateItems names each row by its index into _data, and the
    /// click handlers parse that name back into the index.
    /// </summary>
    public TEWrapContent       _wrapContent;

    /// <summary>
    /// Parent under which the loaded scene prefab and the forge effect are cloned.
    /// </summary>
    public Transform _scene;
    /// <summary>
    /// Speech bubble placed above the smith figure once the scene loads; UpdateSelf sets its text
    /// and fades it in.
    /// </summary>
    public UISprite     _tranTask; 
   
    /// <summary>
    /// Taken from the "laotou" child of the loaded scene; it stays null until the asset bundle
    /// callback has run.
    /// </summary>
    SmithManaged smithManaged;
    /// <summary>
    /// Its eventReceiverMask switches between layer 15 (scene clickable), 0 during new-player help,
    /// and layer 0 while a forge runs.
    /// </summary>
    UICamera sceneCamera;
    public TweenAlpha tweenAlpha;

    public Transform _scroll;
    public Transform _DefBtn;
    public Transform _AccessBtn;
    public Transform _SelectLabel;
    public Transform _ForgeBtn;
    public Transform _effect;
    public UILabel LvLbl;

    /// <summary>
    /// The category passed to AnimationScroll, which lays out only the values 5, 6 and 7;
    /// UpdateSelf starts at 5.
    /// </summary>
    int _currentKind;
    /// <summary>
    /// Index of the type tab under Camera/List; SetSelect skips deselecting when it is 0.
    /// </summary>
    int CurrentType;
    /// <summary>
    /// Blueprint rows for the current kind and type; an index here equals a row name in
    /// _wrapContent.
    /// </summary>
    List<SmithyStaticData> _data;
    /// <summary>
    /// Maps slots 0 to 2 to the matching bag goods, or to null when none are owned; slot 3 never
    /// gets a key. UpdateForgeGoodsByIndex fills it with Dictionary.Add, so a slot's key must be
    /// gone before that slot is refilled.
    /// </summary>
    Dictionary<int, List<GoodsInfo>> _FrogeGoodsBagList;
    /// <summary>
    /// Selected row index, or -1 when no blueprint is selected.
    /// </summary>
    int _currentSelectScroll;
    /// <summary>
    /// Survives SuccessForge resetting _currentSelectScroll to -1, so SuccessForgeFinish can
    /// reselect the same row.
    /// </summary>
    int _lastSelectScroll;
    /// <summary>
    /// Together with the next two fields, the id of the missing material in slot 0, 1 or 2; 0 means
    /// no missing material was recorded.
    /// </summary>
    int _NotGetID1;
    int _NotGetID2;
    int _NotGetID3;
    /// <summary>
    /// Product shown in slot 3. PressForgeBtn rejects a forge while it is null.
    /// </summary>
    GoodsInfo _NewGoods;
    /// <summary>
    /// Slot the player last pressed, used by BuyByUpdate and OnSelectBack; SetSelect resets it to
    /// -1 when it is given a kind.
    /// </summary>
    int _currentShowForgeGoodsIndex;
    GoodsInfo _currentDrawing;
    SmithyStaticData _currentSmithyData;
    public UILabel taskLabel;
    Transform forgeBtn;
    /// <summary>
    /// One less than the blueprint's ForgeList length. The effect and fade loops run over the slot
    /// indices below it.
    /// </summary>
    int ForgeListCount;
    /// <summary>
    /// True from ForgeSucceedCalled until SuccessForge. While set, back, list clicks and the forge
    /// button do nothing.
    /// </summary>
    bool IsStartForge;
      

    /// <summary>
    /// Paths are resolved under this window; _tranTask must already be assigned in the inspector
    /// for the label and tween lookups to work.
    /// </summary>
    public override void SynInspector() {
        base.SynInspector();
        _scroll      = transform.Find("Camera/Left/Scroll View"); 
        _DefBtn      = transform.Find("Camera/Left/List/DefBtn");
        _AccessBtn   = transform.Find("Camera/Left/List/AccessBtn");
        _SelectLabel = transform.Find("Camera/RightFunc/SelectLabel");
        _ForgeBtn    = transform.Find("Camera/RightFunc/ForgeBtn");
        _effect      = transform.Find("Camera/Effect");
        taskLabel = _tranTask.GetComponentInChildren<UILabel>();
        tweenAlpha = _tranTask.GetComponent<TweenAlpha>();
      
    }

    public override void Start() {
        base.Start();
    }

    public override void Awake() {
        base.Awake();

    }

    public override void OnDestroy() {
        base.OnDestroy();
    }

    /// <summary>
    /// Registers the slot-choice event and requests the scene bundle. UpdateSelf runs right after
    /// and tolerates sceneCamera being null, because the load callback may not have set it yet.
    /// </summary>
    public override void InstanceSelf() {
        Instance = this;
        base.InstanceSelf();
        // Created before UpdateSelf, because UpdateSelf reaches ResetForgeGoods, which clears this
        // dictionary.
        _FrogeGoodsBagList = new Dictionary<int,List<GoodsInfo>>();
        ClientEvent.singleton().registerEvent(EventId.ForgeGoodsSelect,OnSelectBack);
        JalralinResLoaderManager.LoadAssetBundle("scene/8", "tjp", false, false, typeof(GameObject), (UnityEngine.Object asset) =>
        {
            GameObject temp = TEPublicFunc.CloneGameObject(_scene.gameObject, (GameObject)asset, "scene");
            temp.transform.localPosition = Vector3.zero;
            temp.transform.localEulerAngles = Vector3.zero;
            // The same 320 scale is used for the forge effect spawned in EffectTwo.
            temp.transform.localScale = new Vector3(320, 320, 320);
            // The clone is named "scene", which sends EffectLoadCallback into its setup branch.
            EffectLoadCallback(temp);

        });
 
        UpdateSelf();

        // The scene camera copies the UI camera's orthographic size and is placed one depth below
        // it, so it draws first.
        SetOrthographicSize(transform.Find("Scene/HeroCamera"), transform.Find("Camera"));
    }

    /// <summary>
    /// Moves the object and all children, inactive ones included, to layer 15 so that sceneCamera's
    /// 1 &lt;&lt; 15 mask reaches them. Only an object named "scene" gets the smith, camera and
    /// bubble setup; any other object only gets the layer change.
    /// </summary>
    void EffectLoadCallback(GameObject obj)
    {
        foreach (Transform tran in obj.GetComponentsInChildren<Transform>(true))
        {
            tran.gameObject.layer = 15;
        }
        if (obj.name.Equals("scene"))
        {
            smithManaged = obj.transform.Find("laotou").GetComponent<SmithManaged>();
            smithManaged._onClick = OnClickScene;
            sceneCamera = obj.transform.parent.Find("HeroCamera").GetComponent<UICamera>();
         
            // Until new-player help is finished, mask 0 stops the scene from taking clicks.
            if (TENewHelpManager.Manager().NewHelpIsFinish)
            {
                sceneCamera.eventReceiverMask = (LayerMask)(1 << 15);
            }
            else
            {
                sceneCamera.eventReceiverMask = 0;
            }

            // Projects the smith's world position to the screen through the scene camera, then
            // back into this window's camera space. This places the bubble 80 units above the
            // smith. z is zeroed before the back-projection.
            Vector3 p = sceneCamera.GetComponent<Camera>().WorldToScreenPoint(smithManaged.transform.position);
            p.z = 0;
            Vector3 tl = GetComponentInChildren<Camera>().ScreenToWorldPoint(p);
            _tranTask.transform.localPosition = new Vector3(tl.x, tl.y + 80, 0);
            // The bubble grows only for tall text: a label of 90 gives a bubble of 130, while a
            // label of 66 or less keeps its size.
            if (taskLabel.height > 66)
            {
                _tranTask.height = taskLabel.height + 40;  
            }
        }
    }

    /// <summary>
    /// Runs on every refresh of the window. It restores scene clicks, picks the bubble text and
    /// finger hint from the "SmithTime" timestamp in PlayerPrefs, and resets the view to kind 5,
    /// type 0.
    /// </summary>
    public override void UpdateSelf() {
        base.UpdateSelf();
        // Unlike the load callback, this sets layer 15 whatever the help state is, once the camera
        // exists.
        if (sceneCamera != null && sceneCamera.eventReceiverMask != (int)(1 << 15))
        {
            sceneCamera.eventReceiverMask = (1 << 15);
        }
        _tranTask.alpha = 1;
        // The hint shows when no time is stored or when the current timestamp has reached the
        // stored one.
        if (!PlayerPrefs.HasKey("SmithTime") || TEPublicFunc.GetTimeStamp() >= PlayerPrefs.GetInt("SmithTime"))
        {
            if (fingerEffect != null)
            {
                fingerEffect.SetActive(true);
            }
            else
            {
                // The finger effect is requested only once. EffectEventCallBack keeps the object,
                // so later refreshes just reactivate it.
                EntranceEffectEvent effevent = new EntranceEffectEvent(transform.Find("effectCamera/effectAnchor"), new Vector3(0, 0, 0), Vector3.one * 100, "Finger", "UIEffect/finger/finger", EffectEventCallBack);
                ClientEvent.singleton().sendEvent(EventId.PathPosEffect, effevent);
                Invoke("HideFingerEffect", 3.5f);
            }

            taskLabel.text = TELocalization.Localize("UISmithy", "27");
        }
        else
        {
            taskLabel.text = TELocalization.Localize("UISmithy", "16");
        }
        tweenAlpha.Play(true);
        if (TENewHelpManager.Manager().NewHelpIsFinish)
        {
            SmithyData.Instance().CompareData(-1);
        }
        SetSelect(5, 0);
    }
    /// <summary>
    /// The first camera takes the second's orthographic size and a depth one lower, so both frame
    /// the same area.
    /// </summary>
    void SetOrthographicSize(Transform effectCamera, Transform tmpCamera)
    {
        effectCamera.GetComponent<Camera>().orthographicSize = tmpCamera.GetComponent<Camera>().orthographicSize;
        effectCamera.GetComponent<Camera>().depth = tmpCamera.GetComponent<Camera>().depth - 1;
    }
    #region 初始化数据
    GameObject fingerEffect = null;
    void EffectEventCallBack(GameObject obj)
    {
        obj.SetActive(true);
        fingerEffect = obj;
    }
    void HideFingerEffect()
    {
        fingerEffect.SetActive(false);
    }
    #endregion
    #region 图纸列表
    /// <summary>
    /// Passing -1 for kind or type keeps the current value. The method swaps tab highlights,
    /// repositions the list, reloads the data, empties all slots, and shows the hint label in place
    /// of the forge button until a row is picked.
    /// </summary>
    public void SetSelect(int kind,int type)
    {
        _wrapContent.ChangeSelectAction(_currentSelectScroll.ToString());
        if (kind != -1)
        {
            _currentKind = kind;
            _currentSelectScroll = -1;
            _currentShowForgeGoodsIndex = -1;
        }

        // AnimationType with true gives a tab its NoSelect look. The old tab is switched off
        // before CurrentType changes.
        if(CurrentType != 0)
        {
            AnimationType(CurrentType, true);
        }
        if(type != -1)
        {
            CurrentType = type;
        }
        AnimationType(CurrentType, false);
        AnimationScroll(_currentKind);
        GetData();
        ResetForgeGoods();
        _SelectLabel.gameObject.SetActive(true);
        _ForgeBtn.gameObject.SetActive(false);
    }
    /// <summary>
    /// Refreshes only the slot last pressed, after its material is obtained. It needs a selected
    /// row, because it reads _data[_currentSelectScroll]. Effects light when that one slot comes
    /// back complete.
    /// </summary>
    public void BuyByUpdate()
    {
        bool isShow = true;
        GoodsInfo goods = Local_Goods_Info.Manager().GetObj(_data[_currentSelectScroll].Itemid);
        // Removing the key first matters, because UpdateForgeGoodsByIndex adds it again with
        // Dictionary.Add, which throws on a duplicate key.
        _FrogeGoodsBagList.Remove(_currentShowForgeGoodsIndex);
        ResetGoodsEffect(3, false);
        if (_SelectLabel.gameObject.activeSelf)
        {
            _SelectLabel.gameObject.SetActive(false);
            _ForgeBtn.gameObject.SetActive(true);
        }
        //重新设置锻造缺失物品的图标
        Transform t = transform.Find("Camera/ForgeGoods/" + _currentShowForgeGoodsIndex);
       
        if(t!=null)
        {
            t.Find("Label").gameObject.SetActive(false);
            t.Find("Num").gameObject.SetActive(false);
            t.Find("Sprite").gameObject.SetActive(false);
            t.Find("Texture").gameObject.SetActive(false); 
        }

        // Clears the recorded missing id for this slot; UpdateForgeGoodsByIndex sets it again if
        // the material is still absent.
        if (_currentShowForgeGoodsIndex == 0)
        {
            _NotGetID1 = 0;
        }
        else if (_currentShowForgeGoodsIndex == 1)
        {
            _NotGetID2 = 0;
        }
        else if (_currentShowForgeGoodsIndex == 2)
        {
            _NotGetID3 = 0;
        }
        UpdateForgeGoodsByIndex(goods, _currentShowForgeGoodsIndex, out isShow);
        ForgeListCount = goods.ForgeList.Count - 1;
        if(isShow)
        {
            ResetGoodsEffect(ForgeListCount, true);
        }
    }
    /// <summary>
    /// Restores the slot icon alpha that DestoryGoods and ForgeSucceedCalled fade to 0.
    /// </summary>
    void OnEnable()
    {
        for(int j=0;j<4;j++)
        {
            Transform t = transform.Find("Camera/ForgeGoods/" + j);
            if (t != null)
            {
                UIWidget widget=t.Find("Texture").GetComponent<UIWidget>();
                widget.alpha=1;
                
            }
        }
     
        SetEffect(transform, "Camera/Effect/ui_11_1", true);
        if (_effect != null)
        {
            _effect.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Turns off the per-slot effects 0 to 2 and the main effect; OnEnable turns the main effect
    /// back on.
    /// </summary>
    void OnDisable()
    {
       
        ResetGoodsEffect(3, false);
    
        SetEffect(transform, "Camera/Effect/ui_11_1", false);
    }

    public void PressClose()
    {
        EldaTix.TEWindowManager.CloseGroupWindws("Smith");
        _effect.gameObject.SetActive(false);
    }

    /// <summary>
    /// Ignored while a forge runs. After closing, it reopens the Smithy_ui window when that window
    /// is missing or inactive.
    /// </summary>
    public void PressBack()
    {
        if (IsStartForge)
        {
            return;
        }
        TEPublicFunc.CloseWindow(gameObject);
        _effect.gameObject.SetActive(false);
        Transform w = TESceneMagBase.GetManager().FindUI("Smithy_ui");
        if (w == null || !w.gameObject.activeSelf)
        {
            TEScene prevScene = TESceneMagBase.GetManager().GetCurrentScene();
            TEWindowManager.OpenWindow(prevScene, "Smithy/ui", TEWindow.WindowLayer.Window, null, EldaTix.WindowModel.Smithy_UI);
        }
    }

    /// <summary>
    /// Reached through smithManaged._onClick. It does nothing while either description popup is
    /// visible, so clicks through an open popup don't switch windows.
    /// </summary>
    void OnClickScene(GameObject obj)
    {
        Transform desc = TESceneMagBase.GetManager().FindUI("DescEQ_ui");
        Transform forgeDesc = TESceneMagBase.GetManager().FindUI("DescForge_forgeUI");
        if ((desc != null && desc.gameObject.activeSelf) || (forgeDesc != null && forgeDesc.gameObject.activeSelf))
        {
            return;
        }
        TEScene curScene = TESceneMagBase.GetManager().GetCurrentScene();
        TEWindowManager.OpenWindow(curScene, "Smithy/Secret", TEWindow.WindowLayer.SubWindow, null, EldaTix.WindowModel.Smithy_Secret);
        TEPublicFunc.CloseWindow(gameObject);
        JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Smithy", "点击神秘商人");
    }

    public void PressToHeroBag()
    {
        TEPublicFunc.CloseWindow(gameObject);
        TEScene curScene = TESceneMagBase.GetManager().GetCurrentScene();
        TEWindowManager.OpenWindow(curScene, "EditUI/HeroBag", TEWindow.WindowLayer.SubWindow,CallbackBag , EldaTix.WindowModel.EditBag);
        JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Smithy", "进入背包");
    }

    /// <summary>
    /// HeroBag receives parameter 0 once the window has opened.
    /// </summary>
    void CallbackBag(TEWindow win)
    {
        HeroBag bag = win.GetComponent<HeroBag>();
        if (bag != null)
        {
            bag.SetParam(0);
        }
    }
    
    /// <summary>
    /// The slot index comes from the button's name. Slot 3 shows the product. For slots 0 to 2, a
    /// null or missing list means nothing is owned, so the recorded missing id is looked up. When
    /// that item's only link is SmitySelect, a plain popup is shown; otherwise a selectable popup
    /// is shown that calls SelectDescBack on this object. Owned goods show as a list, except the
    /// Gold part, which takes the same link path as missing items.
    /// </summary>
    void PressForgeGoods(GameObject obj)
    {
        int index = int.Parse(obj.name);
        _currentShowForgeGoodsIndex = index;
        List<GoodsInfo> list = null;
        if (index == 3 && _NewGoods != null)
        {
            TEInstanceFunc.Instance().ShowIcon(transform.Find("Camera"), _NewGoods, obj.transform.localPosition, 7, 0.2f);
        }
        else
        {
            // Slot 3 without a product also reaches this point; it never has a key, so id stays 0
            // and nothing is shown.
            _FrogeGoodsBagList.TryGetValue(index, out list);
            if (list == null)
            {
                int id = 0;
                if (index == 0)
                {
                    id = _NotGetID1;
                }
                else if (index == 1)
                {
                    id = _NotGetID2;
                }
                else if (index == 2)
                {
                    id = _NotGetID3;
                }
                // An id of 0 means no missing material was recorded for this slot, so the press
                // does nothing.
                if (id != 0)
                {
                    GoodsInfo goods = Local_Goods_Info.Manager().GetObj(id);
                    List<ForgeLinkInfo> link = goods.GetLink();
                    if (link.Count == 1 && link[0].Type == (int)ForgeType.SmitySelect)
                    {
                        TEInstanceFunc.Instance().ShowIcon(transform.Find("Camera"), goods, new Vector3(), (int)ShowIconType.ForgeSelectNotGoods,0.2f);
                    }
                    else
                    {
                        TEInstanceFunc.Instance().ShowIcon(transform.Find("Camera"), goods,obj.transform.localPosition, (int)ShowIconType.ForgeSelect,0.2f,gameObject,"SelectDescBack",string.Empty);
                    }
                }
            }
            else if (list.Count > 0)
            {
                GoodsInfo goods = list[0];
                if (goods.Part != (int)EquipPart.Gold)
                {
                    TEInstanceFunc.Instance().ShowIcon(transform.Find("Camera"), list, obj.transform.localPosition, (int)ShowIconType.ForgeHave,0.2f);
                }
                else
                {
                    List<ForgeLinkInfo> link = goods.GetLink();
                    if (link.Count == 1 && link[0].Type == (int)ForgeType.SmitySelect)
                    {
                        TEInstanceFunc.Instance().ShowIcon(transform.Find("Camera"), goods, new Vector3(), (int)ShowIconType.ForgeSelectNotGoods,0.2f);
                    }
                    else
                    {
                        TEInstanceFunc.Instance().ShowIcon(transform.Find("Camera"), goods, obj.transform.localPosition, (int)ShowIconType.ForgeSelect, 0.2f, gameObject, "SelectDescBack", string.Empty);
                    }
                }
 
            }
        }
    }
    /// <summary>
    /// Handles the ForgeGoodsSelect event by hiding the choice marker on the last pressed slot, so
    /// GoodsIsAllHave(1) stops blocking the forge.
    /// </summary>
    void OnSelectBack(EventId eve,EventBase eveData)
    {
        if (_currentShowForgeGoodsIndex != -1)
        {
            Transform t = transform.Find("Camera/ForgeGoods/" + _currentShowForgeGoodsIndex);
            SetShowSelect(t, false);
        }
    }

    /// <summary>
    /// Called from a description popup with a link. It restores scene clicks, finds the blueprint
    /// by NeedLevel and ID, switches to kind NeedLevel with type 0, and then selects the row index
    /// that GetSmityhData wrote through ref.
    /// </summary>
    void SelectDescBack(ForgeLinkInfo info)
    {
        sceneCamera.eventReceiverMask = (1 << 15);
        int index = 0;       
        SmithyStaticData data = SmithyData.Instance().GetSmityhData(info.NeedLevel, info.ID,ref index);
        if (data != null)
        {
            SetSelect(info.NeedLevel, 0);
            ScrollListIndex(index, false);
        }
    }

    /// <summary>
    /// The category buttons work only after guide step 9 is finished.
    /// </summary>
    bool IsCanClickList()
    {
        return TEGuideManager.Manager().StepFinish(9);
    }
    /// <summary>
    /// Needs guide steps 9 and 8 finished and a kind other than the current one. Unlike SetSelect,
    /// it leaves the hint label and forge button as they are.
    /// </summary>
    void PressAtkScroll(GameObject obj)
    {
        if(!IsCanClickList())
        {
            return;
        }
        if(_currentKind==(int)SmithyKind.Atk ||!TEGuideManager.Manager().StepFinish(8))
        {
            return;
        }
        _currentKind = (int)SmithyKind.Atk;
        _wrapContent.SelectTopRoot();
        AnimationScroll(_currentKind);
        GetData();
        JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Smithy", "查看武器图纸");
    }

    /// <summary>
    /// Same gate and steps as PressAtkScroll, for the Def kind.
    /// </summary>
    void PressDefScroll(GameObject obj)
    {
        if (!IsCanClickList())
        {
            return;
        }
        if (_currentKind == (int)SmithyKind.Def || !TEGuideManager.Manager().StepFinish(8))
        {
            return;
        }
        _currentKind = (int)SmithyKind.Def;
        _wrapContent.SelectTopRoot();
        AnimationScroll(_currentKind);
        GetData();
        JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Smithy", "查看防具图纸");
    }

    /// <summary>
    /// Same gate and steps as PressAtkScroll, for the Access kind.
    /// </summary>
    void PressAccessScroll(GameObject obj)
    {
        if (!IsCanClickList())
        {
            return;
        }
        if (_currentKind == (int)SmithyKind.Access || !TEGuideManager.Manager().StepFinish(8))
        {
            return;
        }
        _currentKind =(int)SmithyKind.Access;
        _wrapContent.SelectTopRoot();
        AnimationScroll(_currentKind);
        GetData();
        JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Smithy", "查看饰品图纸");
    }
    /// <summary>
    /// The type comes from the tab's name. It needs guide step 8, and reloading the data also
    /// clears the slots and the selection.
    /// </summary>
    void PressType(GameObject obj)
    {
        int type = int.Parse(obj.name);
        if (CurrentType == type || !TEGuideManager.Manager().StepFinish(8))
        {
            return;
        }
        AnimationType(CurrentType, true);
        CurrentType = type;
        AnimationType(CurrentType, false);
        GetData();
    }

    /// <summary>
    /// An owned blueprint is selected. For one not owned, the item's popup is shown with
    /// SelectDescBack as its callback, so the player can follow a link to it.
    /// </summary>
    void PressScrollList(GameObject obj)
    {
        if(IsStartForge)
        {
            return;
        }
        int index = int.Parse(obj.name);
        if (_currentSelectScroll == index)
        {
            return;
        }
        if (_data[index].IsHas)
        {
            ScrollListIndex(index, false);
            JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Smithy", "选择图纸：" + _data[index].Id);
        }
        else
        {

            TEInstanceFunc.Instance().ShowIcon(transform.Find("Camera"), Local_Goods_Info.Manager().GetObj(_data[index].Itemid),obj.transform.localPosition, (int)ShowIconType.ForgeSelect,0.2f,gameObject,"SelectDescBack",string.Empty);
            JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Smithy", "查看图纸掉落：" + _data[index].Id);
        }
    }
    /// <summary>
    /// The main selection routine. It stores the index in both current and last, swaps the hint for
    /// the forge button, and clears the slots and dictionary before refilling them. A blueprint
    /// with more than 4 ForgeList entries leaves the slots empty.
    /// </summary>
    void ScrollListIndex(int index,bool isBuyUpdate)
    {
        ResetGoodsEffect(3, false);
        Transform lastItemTran = _wrapContent.transform.Find(_currentSelectScroll.ToString());
        _currentSelectScroll = index;
        _lastSelectScroll = _currentSelectScroll;
        Transform itemTran = _wrapContent.transform.Find(_currentSelectScroll.ToString());
        _wrapContent.ChangeSelectAction(_currentSelectScroll.ToString());
        if (_SelectLabel.gameObject.activeSelf)
        {
            _SelectLabel.gameObject.SetActive(false);
            _ForgeBtn.gameObject.SetActive(true);
        }
        ResetForgeGoods();
        _FrogeGoodsBagList.Clear();
        _currentSmithyData = _data[_currentSelectScroll];
        _currentDrawing = Local_Goods_Info.Manager().GetObj(_data[_currentSelectScroll].Itemid);
        if (_currentDrawing.ForgeList.Count > 4)
        {
            return;
        }
        // Slot 2 is locked when the blueprint lists 3 or fewer entries. An entry with Type -1 is
        // drawn in slot 3, not at its own index.
        if(_currentDrawing.ForgeList.Count<=3)
        {
            Transform t = transform.Find("Camera/ForgeGoods/" + 2);
            t.Find("Lock").gameObject.SetActive(true);
        }
        else if(_currentDrawing.ForgeList.Count>3)
        {
            Transform t = transform.Find("Camera/ForgeGoods/" + 2);
            t.Find("Lock").gameObject.SetActive(false);
        }
        bool isShow = true;
        for (int i = 0; i < _currentDrawing.ForgeList.Count;i++ )
        {
            bool itemShow;
            UpdateForgeGoodsByIndex(_currentDrawing, i,out itemShow);
            // A single unready slot keeps the whole set of effects off.
            isShow &= itemShow;
        }
        // Example: with 3 entries all ready, ForgeListCount is 2, so effects 0 and 1 light.
        ForgeListCount = _currentDrawing.ForgeList.Count - 1;
        if (isShow)
        {
            ResetGoodsEffect(ForgeListCount, true);
        }
    }

    /// <summary>
    /// Fills slot i from entry i of the blueprint and reports through IsShow whether that slot is
    /// ready.
    /// </summary>
    void UpdateForgeGoodsByIndex(GoodsInfo good,int i,out bool IsShow)
    {
        bool isShow = true;
        Transform t = transform.Find("Camera/ForgeGoods/" + i);
        // Hides any count left over from a previous blueprint; only rune entries turn it back on.
        t.Find("Num").gameObject.SetActive(false);
        ForgeGoodsInfo forge = good.ForgeList[i];
        GoodsInfo goods = Local_Goods_Info.Manager().GetObj(forge.ItemId);
        // Type -1 marks the product. It is drawn in slot 3 with its level, copied into _NewGoods,
        // and given no dictionary key.
        if (forge.Type == -1)
        {
            t = transform.Find("Camera/ForgeGoods/" + 3);
            SetIcon(t, goods, false);         
            if (LvLbl != null)
            {
                LvLbl.gameObject.SetActive(true);
                LvLbl.text = "Lv." + goods.Lv;
            }
            _NewGoods = new GoodsInfo(goods);
        }
        else
        {
            List<GoodsInfo> list = BagInfo.Manage().FindGoodsListByID(goods.Part, goods.ID);
            if (list.Count > 0)
            {
                int count = 0;
                // Rune entries sum every stack and cap the total at the bag's _otherMaxCount. The
                // label shows count over need: with 3 of 5 it reads "[ff0000]3[85F20E]/5" with the
                // Label marker on, and the slot is not ready.
                if (forge.Type == (int)ForgeType.Rune)
                {
                    for (int j = 0; j < list.Count; j++)
                    {
                        count = count + list[j].Num;
                    }
                    if (count >= BagInfo.Manage()._otherMaxCount)
                    {
                        count = BagInfo.Manage()._otherMaxCount;
                    }

                    string s = string.Empty;
                    if (count >= forge.ForgeNum)
                    {
                        s = "[85F20E]" + count + "/" + forge.ForgeNum;
                    }
                    else
                    {
                        s = "[ff0000]" + count + "[85F20E]/" + forge.ForgeNum;
                        isShow = false;
                    }
 
                    t.Find("Label").gameObject.SetActive(count < forge.ForgeNum);
                    SetGoodsNum(t, s);
               
                }
                SetIcon(t, goods,false);
                
                // More than one matching non-rune item means the player must choose, so the choice
                // marker shows and the slot is not ready.
                if (list.Count > 1 && forge.Type != (int)ForgeType.Rune)
                {
                    SetShowSelect(t, true);
                    isShow = false;
                }
                if (count < forge.ForgeNum)
                {
                    SetGoodsNotGet(t);
                }
            }

            else
            {
                // Nothing owned: the icon is blacked out, the missing marker shows, and the id is
                // kept for PressForgeGoods.
                isShow = false;
                SetIcon(t, goods, true);
                SetGoodsNotGet(t);
                if (i == 0)
                {
                    _NotGetID1 = goods.ID;
                }
                else if (i == 1)
                {
                    _NotGetID2 = goods.ID;
                }
                else if (i == 2)
                {
                    _NotGetID3 = goods.ID;
                }

                if (forge.Type == (int)ForgeType.Rune)
                {
                    SetGoodsNum(t, "[ff0000]" + 0 + "[85F20E]/" + forge.ForgeNum);
                }
            }
            // Null stands for "none owned", which PressForgeGoods tests for. Add throws when the
            // key already exists, so callers clear the key first.
            if (list.Count == 0)
            {
                _FrogeGoodsBagList.Add(i, null);
            }
            else
            {
                _FrogeGoodsBagList.Add(i, list);
            }
        }
        IsShow = isShow;
 
    }

    /// <summary>
    /// The checks run in a set order: a product exists, the bag has room, no forge is running, then
    /// GoodsIsAllHave for missing, unchosen and short slots, each with its own message. Only after
    /// all of them does the scene lose clicks and the request go out.
    /// </summary>
    private void PressForgeBtn(GameObject obj)
    {
        if (_NewGoods == null)
        {
            TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UISmithy", "17"), null, null);
            return;
        }
        if (BagInfo.Manage().BagIsFull(_NewGoods.Part, 1, _NewGoods))
        {
            TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIPublic", "92"), null, null);
            return;
        }
        if (IsStartForge)
        {
            return;
        }
        if (!GoodsIsAllHave(0))
        {
            TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UISmithy", "24"), null, gameObject.transform);
            return;
        }
        if (!GoodsIsAllHave(1))
        {
            TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UISmithy", "25"), null, gameObject.transform);
            return;
        }
        if (!GoodsIsAllHave(2))
        {
            TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UISmithy", "26"), null, gameObject.transform);
            return;
        }
        // Mask layer 0 only, so the layer 15 scene stops taking clicks during the forge.
        sceneCamera.eventReceiverMask = (LayerMask)(1 << 0);
       
        
        // Online, the overlay blocks input while the request is sent by item id. Offline,
        // ForgeSucceedCalled(null) is called and only hides the overlay again.
        if (TESceneMagBase.isNetWork)
        {
            Transform S = transform.Find("Camera/MixEquipBG");
            S.gameObject.SetActive(true);
            BagInfo.Manage().sendEquipForgeMessage(_currentSmithyData.Itemid);

            JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Smithy", "点击打造：" + _currentSmithyData.Itemid);
        }
        else
        {
            ForgeSucceedCalled(null);
        }
    }

    /// <summary>
    /// Public entry for the forge result. Null only hides the overlay. Goods start the sequence:
    /// EffectTwo runs at 0.5 s and DestoryGoods at 1.5 s, EffectTwo schedules SuccessForge at 4.0
    /// s, and that schedules SuccessForgeFinish at 5.0 s.
    /// </summary>
    public void ForgeSucceedCalled(GoodsInfo forgeGoods)
    {

        if (forgeGoods == null)
        {
            Transform S = transform.Find("Camera/MixEquipBG");
            S.gameObject.SetActive(false);
            return;
        }
        if (forgeGoods != null)
        {
            _NewGoods = forgeGoods;
        }
        
        CloseCameraEvent(true);
        IsStartForge = true;
        Transform t = transform.Find("Camera/ForgeGoods/" + 3);
        if (t != null)
        {
            UIWidget widget = t.Find("Texture").GetComponent<UIWidget>();
            widget.alpha = 0;
        }
        Invoke("EffectTwo", 0.5f);
        Invoke("DestoryGoods", 1.5f);
    }

    /// <summary>
    /// Fades the product icon back in over 3 seconds and plays the smith's toBeat animation. It
    /// spawns the forge effect under _scene, and EffectLoadCallback moves it to layer 15.
    /// </summary>
    void EffectTwo()
    {
        Transform t = transform.Find("Camera/ForgeGoods/" + 3);
        if (t != null)
        {
            TweenAlpha.Begin(t.Find("Texture").gameObject, 3, 1);
        }
        smithManaged.SetBool(SmithManaged.AnimStatus.toBeat, true);
        EntranceEffectEvent effevent = new EntranceEffectEvent(_scene, new Vector3(139, 14, -20), new Vector3(320, 320, 320), "effect", "UIEffect/smithy/tiejiang", EffectLoadCallback);
        ClientEvent.singleton().sendEvent(EventId.PathPosEffect, effevent);
        Invoke("SuccessForge", 3.5f);
    }
    /// <summary>
    /// Changes only widgets: it hides the counts and fades input slots 0 to ForgeListCount-1 to
    /// alpha 0 over 0.5 s.
    /// </summary>
    void DestoryGoods()
    {
        for (int i = 0; i < ForgeListCount;i++ )
        {
            Transform t = transform.Find("Camera/ForgeGoods/" + i);
            if(t!=null)
            {
                t.Find("Num").gameObject.SetActive(false);
                TweenAlpha.Begin(t.Find("Texture").gameObject, 0.5f, 0);
            }
        }

    }
    /// <summary>
    /// Ends the forge. It clears the flag and effects, hides the row's Select marker, and shows the
    /// result popup. ResetForgeGoods also sets _NewGoods to null. The selection goes to -1, so the
    /// reselect one second later is not skipped as the same row.
    /// </summary>
    void SuccessForge()
    {
        IsStartForge = false;
        ResetGoodsEffect(3, false);
        Transform itemTran = _wrapContent.transform.Find(_currentSelectScroll.ToString());
        if(itemTran!=null)
        {
            itemTran.Find("Select").gameObject.SetActive(false);
        }
        if(_NewGoods!=null)
        {
            TEInstanceFunc.Instance().ShowIcon(transform.Find("Camera"), _NewGoods, new Vector3(0, 0, 0), (int)ShowIconType.ForgeSucceed, 0.2f);
            ResetForgeGoods();
        }
        _currentSelectScroll = -1;
        Invoke("SuccessForgeFinish", 1f);

    }
    /// <summary>
    /// Window callback that switches camera events back on and tells DescUI the guided forge is
    /// finished.
    /// </summary>
    void ForgeSuccessBack(TEWindow win)
    {
       
        CloseCameraEvent(false);
        DescUI desc = win.GetComponent<DescUI>();
        desc.GuideForgeFinish();
    }
    /// <summary>
    /// Removes the overlay, restores scene clicks, and rebuilds the slots for the last selected
    /// blueprint.
    /// </summary>
    void SuccessForgeFinish()
    {
        Transform S = transform.Find("Camera/MixEquipBG");
        S.gameObject.SetActive(false);
        sceneCamera.eventReceiverMask = (1 << 15);
        ScrollListIndex(_lastSelectScroll, false);
    }
    /// <summary>
    /// Removes one item by where it is: worn items (UserID not -1) come off the hero, the Gold part
    /// loses 1 from its stack by GMID, and anything else is removed from the bag by GMID.
    /// </summary>
    void DestroyGoods(GoodsInfo goods)
    {
        if (goods == null)
        {
            return;
        }
        if (goods.UserID != -1)
        {
            BagInfo.Manage().RemoveGoodsByKindFromHero(goods.Part, goods.UserID);
        }
        else if (goods.Part == (int)EquipPart.Gold)
        {
            BagInfo.Manage().RemoveGoodsMapByKindFromBag(goods.Part, goods.GMID, 1);
        }
        else
        {
            BagInfo.Manage().RemoveGoodsByKindFromBag(goods.Part, goods.GMID);
        }
    }
    #endregion
    #region 锻造新装备
    /// <summary>
    /// Fill callback for _wrapContent. Renaming the item to its index is what the click handlers
    /// parse. Blueprints not owned get a black sprite.
    /// </summary>
    public void UpdateItems(GameObject item, int index)
    {
        item.name = index.ToString();
        SmithyStaticData data = _data[index];
        UIWidget sp=item.transform.Find("Sprite").GetComponent<UISprite>();
        if(_data[index].IsHas)
        {
            sp.color = new Color(1,1,1);
        }
        else
        {
            sp.color = new Color(0, 0, 0);
        }
        Transform t = item.transform.Find("Label");
        if (t != null)
        {
            t.GetComponent<UILabel>().text = HeroInfoMan.GetPZStrColorByIndex(data.Quality) + data.Name;
        }
        TEPublicFunc.FillLabel(item.transform, "Lv", "Lv " + data.Lv, true);
    }

    /// <summary>
    /// Registered in GetData when the list is first built, so the guide starts only after the rows
    /// exist.
    /// </summary>
    public void TableLoadFinish()
    {
        GuideLogic();
    }

    #endregion

    //------------------------------------动画---------------------------------------------
    #region 动画
    void AnimationScroll(int index)
    {
        // Repositions and re-clips the scroll view for kind 5, 6 or 7 and tweens _DefBtn and
        // _AccessBtn; any other value leaves the positions unchanged. Example: kind 6 moves the
        // view to y -56, tweens _DefBtn up to 141 and keeps _AccessBtn at -298.
        _wrapContent.ChangeSelectAction("-1");
        float time = 0.2f;
        Vector3 posScro=_scroll.localPosition;
        Vector3 posAtk=_DefBtn.localPosition;
        Vector3 posDef=_AccessBtn.localPosition;
       
        Vector4 clip = _wrapContent.ScrollView.panel.baseClipRegion;
        switch(index)
        {
            case 5:
                _wrapContent.ScrollView.transform.localPosition = new Vector3(172,-7,0);
                _wrapContent.ScrollView.panel.baseClipRegion = new Vector4(clip.x,34,clip.z,clip.w);
                _wrapContent.ScrollView.panel.clipOffset = new Vector2(-66, -3);
                posScro.y = -6;
                posAtk.y = -242;
                posDef.y = -298;
                break;
            case 6:
                _wrapContent.ScrollView.transform.localPosition = new Vector3(172, -56, 0);
                _wrapContent.ScrollView.panel.baseClipRegion = new Vector4(clip.x,-24, clip.z, clip.w);
                _wrapContent.ScrollView.panel.clipOffset = new Vector2(-66, 55);
                posScro.y = -56;
                posAtk.y = 141;
                posDef.y = -298;
                break;
           case 7:
                _wrapContent.ScrollView.transform.localPosition = new Vector3(172, -117, 0);
                _wrapContent.ScrollView.panel.baseClipRegion = new Vector4(clip.x, -76, clip.z, clip.w);

                _wrapContent.ScrollView.panel.clipOffset = new Vector2(-66, 107);
                posScro.y = -110;
                posAtk.y = 141;
                posDef.y = 87;
                break;
        }
        
         TweenPosition.Begin(_DefBtn.gameObject, time, posAtk);
         TweenPosition.Begin(_AccessBtn.gameObject, time, posDef);
    }
    /// <summary>
    /// isSelect true turns on NoSelect and false turns on Select. A missing tab is ignored.
    /// </summary>
    void AnimationType(int index, bool isSelect)
    {
        Transform item = transform.Find("Camera/List/" + index);
        if (item != null)
        {
            GameObject select = item.Find("Select").gameObject;
            GameObject noselect = item.Find("NoSelect").gameObject;
            select.SetActive(!isSelect);
            noselect.SetActive(isSelect);
        }
     
    }

    #endregion

    #region 逻辑处理
    /// <summary>
    /// Empties the slots, reloads the rows for the current kind and type, and clears the selection.
    /// The first call builds the rows and registers TableLoadFinish; later calls only refresh to
    /// the new count.
    /// </summary>
    void GetData()
    {
        ResetForgeGoods();
        if(_data!=null)
        {
            _data.Clear();
        }
      ResetForgeGoods();
      _data= SmithyData.Instance().GetDataByType(_currentKind, CurrentType, 1);
      _currentSelectScroll = -1;
      
      if(_wrapContent.GetDicItem.Count<1)
      {
          _wrapContent.CreateFinish.Add(new TEWrapContent.CreateComplete(TableLoadFinish));
          _wrapContent.CreateItemsList(new Vector2(0, -64), 7, _data.Count, UpdateItems);
      }
      else
      {
          _wrapContent.RefreshList(_data.Count);
      }
    }

    /// <summary>
    /// The Label child marks a missing material; GoodsIsAllHave(0) reads it.
    /// </summary>
    void SetGoodsNotGet(Transform tran)
    {
        Transform t = tran.Find("Label");
        if(t!=null)
        {
            t.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// An empty string hides the count instead of showing blank text.
    /// </summary>
    void SetGoodsNum(Transform tran,string num)
    {
        Transform t = tran.Find("Num");
        if (t != null)
        {
            if (!num.Equals(string.Empty))
            {
                t.GetComponent<UILabel>().text = num;
                t.gameObject.SetActive(true);
            }
            else
            {
                t.gameObject.SetActive(false);
            }
            
        }
    }
    /// <summary>
    /// The Sprite child marks a slot that needs a choice; GoodsIsAllHave(1) reads it.
    /// </summary>
    void SetShowSelect(Transform tran,bool IsShow)
    {
        Transform t = tran.Find("Sprite");
        if (t != null)
        {
            t.gameObject.SetActive(IsShow);
        }
    }

    /// <summary>
    /// isChangeCool true tints the icon black to show the item is not owned.
    /// </summary>
    void SetIcon(Transform tran, GoodsInfo goods,bool isChangeCool)
    {
        Transform t = tran.Find("Texture");
        if (t != null)
        {
            t.gameObject.SetActive(true);
            TEPublicFunc.LoadGoodsByGoodsInfo(t, goods, "icon/" + goods.Icon + ".png", false);
            ChangeColor(t, isChangeCool);
        }
    }
    void ChangeColor(Transform t, bool IsChange)
    {
        if (t != null)
        {
            UIWidget widget = t.GetComponent<UIWidget>();
            if (IsChange)
            {
                widget.color = new Color(0, 0, 0);
            }
            else
            {
                widget.color = Color.white;
            }
        }
    }
    /// <summary>
    /// Hides all four slots' widgets and clears the dictionary, the product and the missing ids. A
    /// hidden Texture makes GoodsIsAllHave skip that slot.
    /// </summary>
    void ResetForgeGoods()
    {
        if(LvLbl!=null)
        {
            LvLbl.gameObject.SetActive(false);
        }
        for (int i=0;i<4;i++)
        {
            Transform t = transform.Find("Camera/ForgeGoods/" + i);
            if (t != null)
            {
                t.Find("Label").gameObject.SetActive(false);
                t.Find("Num").gameObject.SetActive(false);
                t.Find("Sprite").gameObject.SetActive(false);
                t.Find("Texture").gameObject.SetActive(false);
            }
        }
        _FrogeGoodsBagList.Clear();
        _NewGoods = null;
        _NotGetID1 = 0;
        _NotGetID2 = 0;
        _NotGetID3 = 0;
    }

    /// <summary>
    /// Decides from widget state, not bag data, and looks only at slots whose Texture is shown.
    /// Type 0 fails on a missing marker, 1 on a choice marker, and 2 when the count is short:
    /// "[ff0000]3[85F20E]/5" loses its codes to become "3/5", and 3 &lt; 5 fails.
    /// </summary>
    bool GoodsIsAllHave(int type)
    {
       
        for (int i = 0; i < 4; i++)
        {
            Transform t = transform.Find("Camera/ForgeGoods/" + i);
            if (t.Find("Texture").gameObject.activeSelf)
            {
                if(type==0)
                {
                    if (t.Find("Label").gameObject.activeSelf)
                    {
                        return false;
                    }
                }
                else if(type==1)
                {
                    if (t.Find("Sprite").gameObject.activeSelf)
                    {
                        return false;
                    }
                }
                else if(type==2)
                {
                    if (t.Find("Num").gameObject.activeSelf)
                    {
                        string s = t.Find("Num").GetComponent<UILabel>().text;
                        s=TEPublicFunc.StrRemoveBBCode(s);
                        string[] str = s.Split('/');
                        if (int.Parse(str[0]) < int.Parse(str[1]))
                        {
                            return false;
                        }
                    }
                }
            }
        }
      
        return true;
    }
    void SetEffect(Transform parent,string path,bool isShow)
    {
        Transform t = parent.Find(path);
        if (t != null)
        {
            t.gameObject.SetActive(isShow);
        }
    }
    /// <summary>
    /// Sets Camera/Effect/0 up to index-1; passing 3 covers effects 0, 1 and 2.
    /// </summary>
    void ResetGoodsEffect(int index,bool isShow)
    {
        for (int i = 0; i < index;i++)
        {
            Transform t = transform.Find("Camera/Effect/"+i);
            if(t!=null)
            {
                t.gameObject.SetActive(isShow);
            }
        }
        
    }

    /// <summary>
    /// Opens guide 9 at step 2 only while that guide is unfinished and the window is active.
    /// </summary>
    public void GuideLogic()
    {
        if (!TEGuideManager.Manager().StepFinish(9) && this.gameObject.activeSelf)//判断是否完成步骤
        {
            NewHelpGuide.Manager().OpenGuidUI(9, 2,this.gameObject);       
        }
    }

    /// <summary>
    /// data.id / 100 gives the guide number, so id 903 counts as guide 9. Step 2 opens step 3, step
    /// 3 selects row 0 and opens step 4, and step 4 presses the forge button in code.
    /// </summary>
    private void SectionBack(GuideStaticData data)
    {
        if (data.id / 100 == 9 && data.step == 2)
        {
            NewHelpGuide.Manager().OpenGuidUI(9, 3, this.gameObject);
        }
        else if(data.id / 100 == 9 && data.step ==3)
        {
            ScrollListIndex(0,false);
            NewHelpGuide.Manager().OpenGuidUI(9, 4, this.gameObject);
        }
        else if (data.id / 100 == 9 && data.step ==4)
        {
             PressForgeBtn(transform.Find("Camera/RightFunc/ForgeBtn").gameObject);  
        }
    }

    /// <summary>
    /// Returns the target for each guide step: row "0"'s label for step 3, the forge button for
    /// step 4, and null otherwise.
    /// </summary>
    public Transform GuideTran(int id, int step)
    {
        if(id==9 && step ==3)
        {
            return _wrapContent.transform.Find("0/Label");
        }
        else if (id == 9 && step == 4)
        {
            return transform.Find("Camera/RightFunc/ForgeBtn");
        }
        
        return null;
    }
    #endregion
}

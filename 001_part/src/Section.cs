/*
 * Runs one step of an on-screen tutorial guide. SetParam registers the object and SetData loads
 * the static record for a guide id and step. SetData then hides all five kind panels, shows the
 * one picked by the record's type and rebuilds the shade. GetArrowTarget picks the scene or UI
 * transform a step points at, and Get3DArrowPos maps it into this UI's space and stores it in
 * ShadePos, which SetShade reads for the circle cutout. PressStep and PressGuideArrow move to the
 * next step when nextKind is 1, or else report the record to the upper-layer and parent objects
 * through SendMessage. Some battle steps move objects onto a separate layer seen by a loaded
 * extrude UI until CloseExtrudeUI puts them back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Section : MonoBehaviour
{
    /// <summary>
    /// Set by GetArrowTarget on every call and read right after by Get3DArrowPos. 1 means the
    /// target sits in a UI hierarchy, 3 means it is seen through JalralinCamera.shared.mCamera, and
    /// any other value means it is seen through the battle main camera.
    /// </summary>
    int PosKind = 1;
    /// <summary>
    /// Copied from data.type in SetData. 1 and 2 show a dialogue box, 3 shows timed task text, 4
    /// shows a pointer, and 5 to 7 show the tip panel.
    /// </summary>
    int _type;

    /// <summary>
    /// Assigned in Start, so it stays unset until the first frame after this component is enabled.
    /// </summary>
    public static Section Instance;
    Transform kind1, kind2, kind3, kind4, kind5;
    Transform dianji, WordTask;

    /// <summary>
    /// Static guide record for the current id and step. Almost every method reads it, so SetData
    /// must run before any press or display call.
    /// </summary>
    GuideStaticData data;

    int _id, _step;
    Vector3 _parentPos;
    GameObject _parentObj;
    string _func;
    Camera _myCamera;

    GameObject _UpLayerObj;
    string _UpLayerFunc;

    int ShadeSize = 200;
    /// <summary>
    /// Far off-screen x by default, so the circle cutout falls outside the view when no step places
    /// an arrow.
    /// </summary>
    Vector3 ShadePos = new Vector3(-10000, 0, 0);
    /// <summary>
    /// Gates both press handlers. SetData clears it. Types 4 to 7 set it right away, and types 1
    /// and 2 set it only when ShowKindDianJi fires after AllowTime.
    /// </summary>
    bool IsAllowPress;

    /// <summary>
    /// Delay in seconds before ShowKindDianJi runs. SetData resets it to 0.5 and raises it to 1
    /// when guide audio starts playing.
    /// </summary>
    float AllowTime = 1;
    Transform currDianjiTran;
    Transform closeShade;

    Transform TrumpetTran;
    Transform five_DianJi;
    Transform five_Tips;
    Transform five_Time;
    Transform five_Icon;
    Transform five_root;
    /// <summary>
    /// Seconds left on the type 7 timer, lowered by Five_Time once a second.
    /// </summary>
    int countDown;
    /// <summary>
    /// Clone of the extrude UI made under the battle camera in LoadExtrudeUI and destroyed by
    /// CloseExtrudeUI.
    /// </summary>
    GameObject exObj;
    /// <summary>
    /// Parallel to laMask: entry i is an object moved onto the extrude layer, and laMask[i] holds
    /// the layer it had before. The int layer is stored through LayerMask's implicit int
    /// conversion.
    /// </summary>
    List<GameObject> extrudeObj = new List<GameObject>();
    List<LayerMask> laMask = new List<LayerMask>();

    // Use this for initialization
    void Start()
    {
        Instance = this;
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnEnable()
    {
        // Fetched again on every enable. SetData uses these panels, so the object must be enabled
        // before SetParam or SetData is called.
        kind1 = transform.Find("root/Kind1");
        kind2 = transform.Find("root/Kind2");
        kind3 = transform.Find("root/Kind3");
        kind4 = transform.Find("root/Kind4");
        kind5 = transform.Find("root/Kind5");

        dianji = kind4.Find("dianji");
        WordTask = kind3.Find("Sprite");
    }

    void OnDisable()
    {
    }

    void Close()
    {
    }

    void CloseByKind()
    {
        // Invoked seven seconds after a type 3 step shows. It only hands the record to the upper
        // layer; it does not move to another step.
        if (_UpLayerObj != null)
        {
            _UpLayerObj.SendMessage(_UpLayerFunc, data);
        }
    }

    /// <summary>
    /// Stores the object and method name that CloseByKind and both press handlers notify with the
    /// current record when a step closes.
    /// </summary>
    public void UpLayerBack(GameObject parentObj, string func)
    {
        _UpLayerObj = parentObj;
        _UpLayerFunc = func;
    }

    public void SetParam(int id, int step, Camera parentCamera, Camera myCamera,
        Vector3 parentPos, GameObject parentObj, string func)
    {
        _myCamera = myCamera;
        _parentPos = parentPos;
        _parentObj = parentObj;
        _func = func;
        // Registers with the guide manager before the first step loads, so the manager's list
        // holds this object even if loading the data fails.
        TEGuideManager.Manager()._sectionList.Add(gameObject);
        SetData(id, step);
    }

    public void SetData(int id, int step)
    {
        _id = id;
        _step = step;

        // Publishes the current id and step through static fields for other code to read.
        TEPublicFunc.GuideID = _id;
        TEPublicFunc.GuideStep = _step;

        // Only guides 23 and 21 move the panel in depth; every other id keeps whatever local
        // position it already had.
        if (_id == 23)
        {
            transform.localPosition = new Vector3(0, 0, -170);
        }
        else if (_id == 21)
        {
            transform.localPosition = new Vector3(0, 0, -230);
        }

        // counter
        JalralinDirector.dirShared._teCounter.Counter_NewGuider(id, step, TEPublicFunc.LastStepTime(true));
        // Static records are keyed as id * 100 + step; for example, id 2 step 5 looks up 205.
        data = TEGuideManager.Manager().GetStaticGuide(id * 100 + step);
        JalralinDeBuger.Log(id + "   " + step);
        _type = data.type;

        // Reset on every step so an earlier step's longer delay does not carry over.
        AllowTime = 0.5f;

        // Guide 4 step 1 gets no audio. Elsewhere, if audio starts, the delay becomes 1, which
        // also lets InstanceKind1_2 show the speaker sprite.
        if (id == 4 && step == 1)
        {
            // 从 type4开始的 不播放音频。
        }
        else if (TENewHelpManager.Manager().PlayNewHelpAudio(id, step))
        {
            AllowTime = 1;
        }

        // Cleared before the panel is built so a stale arrow position from the previous step
        // cannot place this step's cutout.
        ShadePos = new Vector3(-10000, 0, 0);
        IsAllowPress = false;

        // Every panel is hidden first so exactly one matches the new type; types outside 1 to 7
        // leave all five hidden.
        kind1.gameObject.SetActive(false);
        kind2.gameObject.SetActive(false);
        kind3.gameObject.SetActive(false);
        kind4.gameObject.SetActive(false);
        kind5.gameObject.SetActive(false);

        if (_type == 1)
        {
            InstanceKind1_2(kind1);
        }
        else if (_type == 2)
        {
            InstanceKind1_2(kind2);
        }
        else if (_type == 3)
        {
            kind3.gameObject.SetActive(true);
            // The task sprite gets a fixed size and sits 40 units above the pointer position with
            // z flattened. IsAllowPress stays false here, so the timed CloseByKind is what
            // finishes this kind.
            kind3.Find("Sprite").GetComponent<UISprite>().SetDimensions(270, 108);
            Vector3 v3 = Get3DArrowPos(WordTask);
            v3.z = 0;
            v3.y += 40;
            WordTask.localPosition = v3;

            TEPublicFunc.FillLabel(WordTask, "Label", data.text, true);
            Invoke("CloseByKind", 7);
        }
        else if (_type == 4)
        {
            kind4.gameObject.SetActive(true);
            // Positioning the pointer first also stores ShadePos, which the SetShade call at the
            // end depends on.
            dianji.localPosition = Get3DArrowPos(dianji);

            // 如果需要挤出部分UI界面，需要先这里初始化下Camera等操作。
            ExtrudeObj();

            IsAllowPress = true;
        }
        else if (_type == 5 || _type == 6 ||
            _type == 7)
        {
            kind5.gameObject.SetActive(true);
            ShowKind5();
            IsAllowPress = true;
        }

        // Must come last, because it reads the ShadePos that the panel setup above may have
        // changed through Get3DArrowPos.
        SetShade();
    }

    void SetShade()
    {
        // shadeType 0 uses the square overlay, 1 and 2 use the circle overlay (child S for 1, C
        // for 2), and 3 or any other value shows no shade.
        Transform square = transform.Find("Shade/Sprite");
        Transform circle = transform.Find("Shade/Transparency");
        square.gameObject.SetActive(false);
        circle.gameObject.SetActive(false);

        Vector2 winSize = TESceneManager.getWinSize();
        // Shade quad side length: the larger window dimension plus 100. For example, a 1136 by 640
        // window gives 1236.
        float size = Mathf.Max(winSize.x, winSize.y) + 100;
        switch (data.shadeType)
        {
            case 0:
                square.gameObject.SetActive(true);
                break;
            case 1:
            case 2:
                circle.gameObject.SetActive(true);
                break;
            case 3: break;
            default:
                break;
        }

        Transform current = null;
        int _shadeType = 1;
        // When neither overlay was turned on, current falls to the inactive circle and the
        // activeSelf check below skips all shade work.
        if (square.gameObject.activeSelf)
        {
            current = square;
        }
        else
        {
            _shadeType = 2;
            current = circle;
        }

        Color c;
        // Picks the shade transparency by step: 0.1 for guide 1 steps 10 and 11 and guide 2 step
        // 8, 0.2 for guide 1 steps 6 to 9 and 12 to 14, and 0.4 for everything else.
        if ((_id == 1 && (_step == 10 || _step == 11)) ||
            (_id == 2 && _step == 8))
        {
            c = new Color(1, 1, 1, .1f);
        }
        else if (_id == 1 && ((_step >= 6 && _step <= 9) || (_step >= 12 && _step <= 14)))
        {
            c = new Color(1, 1, 1, .2f);
        }
        else
        {
            c = new Color(1, 1, 1, .4f);
        }

        if (current.gameObject.activeSelf)
        {
            if (_shadeType == 1)
            {
                // The square keeps only the chosen alpha, tinted almost black.
                c = new Color(0.01f, 0, 0, c.a);
                SetColor(current, c);
            }
            else
            {
                Transform S = circle.Find("S");
                S.gameObject.SetActive(false);
                Transform C = circle.Find("C");
                C.gameObject.SetActive(false);

                Transform activeShade = null;
                if (data.shadeType == 1)
                {
                    activeShade = S;
                }
                else
                {
                    activeShade = C;
                }

                activeShade.gameObject.SetActive(true);

                activeShade.localScale = new Vector3(size, 1, size);
                // Reading Renderer.material gives this renderer its own material instance, so the
                // values set below affect only this shade.
                Material m = activeShade.GetComponent<MeshRenderer>().material;
                m.SetColor("_Tint", new Color(0, 0, 0, c.a));

                // These ratios say how many times the cutout fits across the quad. For example,
                // size 1236 and sizeVect.x 200 give UScale 6.18 and _u 2.59.
                float UScale = size / (float)data.sizeVect.x;
                float VScale = size / (float)data.sizeVect.y;
                m.SetFloat("_UScale", UScale);
                m.SetFloat("_VScale", VScale);

                float _u = (UScale - 1) / 2f;
                float _v = (VScale - 1) / 2f;
                // Equals sizeVect.x and sizeVect.y, so the arrow offset is measured in cutout
                // widths. With ShadePos.x 100 and offsetVect.x 0, posU = 100 / 200 + 2.59 = 3.09,
                // and _u is set to -3.09. The x offset is subtracted while the y offset is added.
                float _UScale = size / UScale;
                float _VScale = size / VScale;
                float posU = (ShadePos.x - data.offsetVect.x) / _UScale + _u;
                float posV = (ShadePos.y + data.offsetVect.y) / _VScale + _v;

                m.SetFloat("_u", -posU);
                m.SetFloat("_v", -posV);
                m.renderQueue = 2000;
            }
        }
    }

    void SetColor(Transform tran, Color c)
    {
        tran.GetComponent<UIWidget>().color = c;
    }

    public void PressStep()
    {
        // Presses are ignored until the step allows them; see IsAllowPress.
        if (!IsAllowPress)
            return;

        // Types 4 to 7 do not advance here; they advance through PressGuideArrow. The completion
        // counter below still records the press for them.
        if (_type != 4 && _type != 5
            && _type != 6 && _type != 7)
        {
            if (data.nextKind == 1)
            {
                // nextKind 1 loads the next step of the same guide on this same object.
                SetData(_id, _step + 1);
            }
            else
            {
                Close();

                if (_UpLayerObj != null)
                {
                    _UpLayerObj.SendMessage(_UpLayerFunc, data);
                }

                // Restores the extruded objects' layers before the parent is told the guide ended.
                CloseExtrudeUI();

                if (_parentObj != null)
                {
                    // Guide 0 from step 8 on passes the record to the parent method; every other
                    // step calls it with no argument.
                    if (_id == 0 && _step >= 8)
                    {
                        _parentObj.SendMessage(_func, data);
                    }
                    else
                    {
                        _parentObj.SendMessage(_func);
                    }
                }
            }
        }
        JalralinDirector.dirShared._teCounter.CounterUserGuide("完成引导：" + data.id);
    }

    public void PressGuideArrow()
    {
        // Guide 0 steps 10 and 11 never advance through the arrow press.
        if (!IsAllowPress ||
            (_id == 0 && (_step == 10 || _step == 11)))
        {
            return;
        }

        // Done first so layers are restored before the next step's ExtrudeObj clears and refills
        // the lists.
        CloseExtrudeUI();

        if (data.nextKind == 1)
        {
            // For guide 0, the parent hears about each step before the next one loads.
            if (_id == 0 && _step >= 1)
            {
                _parentObj.SendMessage(_func, data);
            }
            SetData(_id, _step + 1);
        }
        else
        {
            Close();

            // 关闭当前ui
            if (_UpLayerObj != null)
            {
                _UpLayerObj.SendMessage(_UpLayerFunc, data);
            }

            if (_parentObj != null)
            {
                if ((_id == 0 && _step >= 1) ||
                    (_id == 6 && _step >= 6))
                {
                    _parentObj.SendMessage(_func, data);
                }
                else
                {
                    _parentObj.SendMessage(_func, data);
                }
            }
            else if (_func.Equals("NewHelpCamera"))
            {
                NewHelpGuide.Manager().NewHelpCamera(data);
            }
        }
        JalralinDirector.dirShared._teCounter.CounterUserGuide("完成引导：" + data.id);
    }

    Vector3 Get3DArrowPos(Transform localObj)
    {
        Vector3 localPos = Vector3.zero;
        // GetArrowTarget also sets PosKind, so it must run before the branch below.
        Transform target = GetArrowTarget();

        Camera c = null;
        // 计算localObj相对于父节点的位置
        if (PosKind == 1)
        {
            // UI case: the target is briefly placed under localObj's parent so its world position
            // can be copied onto localObj and read back in local space. The original parent is
            // then restored. The result is nudged 20 right and 20 down; for example, (100, 50)
            // becomes (120, 30).
            Transform parent = target.parent;
            target.parent = localObj.parent;
            Vector3 p = target.position;
            p.z = 0;
            localObj.position = p;
            localPos = localObj.localPosition;
            localPos.x += 20;
            localPos.y -= 20;
            localPos.z = 0;
            target.parent = parent;
        }
        else if (PosKind == 3)
        {
            c = JalralinCamera.shared.mCamera;
        }
        else
        {
            c = JalralinBattleCtrl.shared.btMainCamera.camera;
        }

        if (c != null)
        {
            // World case: the target is projected to a screen point with the scene or battle
            // camera, then unprojected with this UI's camera. The same 20-unit nudge and zero
            // depth follow.
            Vector3 pos = c.WorldToScreenPoint(target.position);
            pos.z = 0;
            localObj.position = _myCamera.GetComponent<Camera>().ScreenToWorldPoint(pos);
            localPos = localObj.localPosition;
            localPos.x += 20;
            localPos.y -= 20;
            localPos.z = 0;
        }

        // Every call also moves the shade cutout to this point, so the last caller before SetShade
        // decides where the hole appears.
        ShadePos = localPos;
        return localPos;
    }

    Transform GetArrowTarget()
    {
        // Reset on each call. Branches below set 2 for targets in the battle world and 3 for the
        // base building in the scene; all others keep 1.
        PosKind = 1;
        Transform result = null;

        // Chosen by id, then by step. Any id and step pair not listed here returns null.
        if (_id == 0)
        {
            if (_step == 3)
            {
                result = UIBattle.shared.GuideTran(_id, _step);
                PosKind = 2;
            }
            else if (_step == 4)
            {
                result = JalralinBattleCtrl.shared.mapCtrl[21].transform;
                PosKind = 2;
            }
            else if (_step == 6)
            {
                result = UIBattle.shared.SelectCtrl.transform.parent;
            }
            else if (_step == 7)
            {
                result = JalralinBattleCtrl.shared.mapCtrl[12].transform;
                PosKind = 2;
            }
            else if (_step == 9)
            {
                result = UIBattle.shared.GuideTran(_id, _step);
            }
            else if (_step == 10)
            {
                result = UIBattle.shared.transform.Find("Camera/Panel/TopRight/btnAuto/Sprite");
            }
            else if (_step == 11)
            {
                result = JalralinBattleCtrl.shared.mapCtrl[24].transform;
                PosKind = 2;
            }
            else if (_step == 12)
            {
                result = UIBattle.shared.GuideTran(_id, _step);
            }
            else if (_step == 13)
            {
                result = UIBattle.shared.GuideTran(_id, _step);
            }
            else if (_step == 14)
            {
                result = UIBattle.shared.SelectCtrl.transform.parent;
            }
        }
        else if (_id == 1)
        {
            if (_step == 2)
            {
                result = TESceneMagBase.GetManager().GetScene().Find("modelRoot/buildings/base0_1");
                PosKind = 3;
            }
        }
        else if (_id == 2)
        {
            if (_step == 1)
            {
                result = UIMain.shared.transform.Find("Down/DownRight/root/btnTask/off/Sprite");
            }
            else if (_step == 3)
            {
                TaskUI ui = TESceneMagBase.GetManager().FindUI("Task_UI").GetComponent<TaskUI>();
                result = ui.GuideTran(_id, _step, 139);
            }
            else if (_step == 4)
            {
                result = UIMain.shared.transform.Find("Down/DownRight/root/btnShop/off/Sprite");
            }
            else if (_step == 5)
            {
                result = TESceneMagBase.GetManager().FindUI("Shop_ShopUI").Find("Camera/FirstLayer/CateLayer/btnOtherOff/Func");
            }
            else if (_step == 7)
            {
                UIShop ui = TESceneMagBase.GetManager().FindUI("Shop_ShopUI").GetComponent<UIShop>();
                // The shop grid names its children by item index, so the index returned for
                // category 1 and key "f1" becomes part of the path.
                int index = ui.FindShopItemIndex(1, "f1");
                result = ui.transform.Find("Camera/SecondLayer/Scroll View/UIGrid/" + index + "/ItemAll");
            }
            else if (_step == 8)
            {
                BuildDescUI ui = TESceneMagBase.GetManager().FindUI("DescBuild_BuildDesc").GetComponent<BuildDescUI>();
                result = ui.GuideTran(2, 8);
            }
            else if (_step == 9)
            {
                UIShop ui = TESceneMagBase.GetManager().FindUI("Shop_ShopUI").GetComponent<UIShop>();
                int index = ui.FindShopItemIndex(1, "f1");
                result = ui.transform.Find("Camera/SecondLayer/Scroll View/UIGrid/" + index + "/ItemAll/Front/SureBuy");
            }
            else if (_step == 10)
            {
                result = UIMain.shared.transform.parent.Find("BuildUI/yes");
            }
        }
        else if (_id == 3)
        {
            if (_step == 1)
            {
                result = UIMain.shared.transform.parent.Find("BuildOp/btnEnter/Sprite");
            }
            else
            {
                UIHearBear ui = TESceneMagBase.GetManager().FindUI("HeroBear_heroBearUI").GetComponent<UIHearBear>();
                result = ui.GuideTran(_id, _step);

                if (_step == 3)
                {
                    // Side effect: guide 3 step 3 also moves the tip label in the kind 5 panel.
                    transform.Find("root/Kind5/root/Tips").localPosition = new Vector3(-250, 260, 0);
                }
            }
        }
        else if (_id == 4)
        {
            if (_step == 1)
            {
                result = UIMain.shared.transform.Find("Down/DownLeft/root/btnHeroInfo/off/Sprite");
            }
            else if (_step == 2)
            {
                EditUI ui = TESceneMagBase.GetManager().FindUI("EditUI_UI").GetComponent<EditUI>();
                result = ui.GuideTran(_id, _step);
            }
            else if (_step == 4)
            {
                EditHero ui = TESceneMagBase.GetManager().FindUI("EditUI_EditHero").GetComponent<EditHero>();
                result = ui.GuideTran(_id, _step);
            }
        }
        else if (_id == 5)
        {
            if (_step == 1)
            {
                result = UIMain.shared.transform.Find("Down/DownRight/root/btnTask/off/Sprite");
            }
            else if (_step == 2)
            {
                TaskUI ui = TESceneMagBase.GetManager().FindUI("Task_UI").GetComponent<TaskUI>();
                result = ui.GuideTran(_id, _step, 139);
            }
            else if (_step == 3)
            {
                TaskUI ui = TESceneMagBase.GetManager().FindUI("Task_UI").GetComponent<TaskUI>();
                result = ui.GuideTran(_id, _step, 271);
            }
        }
        else if (_id == 6)
        {
            if (_step == 1)
            {
                result = UIMain.shared.transform.Find("Down/DownLeft/root/btnPve/off/Sprite");
            }
            else if (_step == 2)
            {
                FightEnter ui = TESceneMagBase.GetManager().FindUI("FightEnter_ui").GetComponent<FightEnter>();
                result = ui.GuideTran(_id, _step);
            }
            else if (_step == 3 || _step == 4 || _step == 5)
            {
                UICheckpoint ui = TESceneMagBase.GetManager().FindUI("CheckpointUI_CheckpointUI").GetComponent<UICheckpoint>();
                result = ui.GuideTran(_id, _step);
            }
            else if (_step >= 7 && _step <= 10)
            {
                result = UIBattle.shared.GuideTran(_id, _step);
                PosKind = 2;
            }
            else if (_step == 11 || _step == 13)
            {
                result = UIBattle.shared.GuideTran(_id, _step);
            }
        }
        else if (_id == 8)
        {
            if (_step == 1)
            {
                UIShop ui = TESceneMagBase.GetManager().FindUI("Shop_ShopUI").GetComponent<UIShop>();
                result = ui.GuideTran(_id, _step);
            }
            else if (_step == 2)
            {
                result = UIMain.shared.transform.parent.Find("BuildUI/yes");
            }
        }
        else if (_id == 9)
        {
            if (_step == 1)
            {
                result = UIMain.shared.transform.parent.Find("BuildOp/btnEnter/Sprite");
            }
            else if (_step == 3 || _step == 4)
            {
                Smith_Forge ui = TESceneMagBase.GetManager().FindUI("Smithy_Forge").GetComponent<Smith_Forge>();
                result = ui.GuideTran(_id, _step);
            }
            else if (_step == 5)
            {
                DescUI ui = TESceneMagBase.GetManager().FindUI("DescEQ_ui").GetComponent<DescUI>();
                result = ui.GuideTran(_id, _step);
            }
        }
        else if (_id == 10)
        {
            if (_step == 2 || _step == 4 || _step == 5)
            {
                HeroBag ui = TESceneMagBase.GetManager().FindUI("EditUI_HeroBag").GetComponent<HeroBag>();
                result = ui.GuideTran(_id, _step);
            }
            else if (_step == 3)
            {
                DescUI ui = TESceneMagBase.GetManager().FindUI("DescEQ_ui").GetComponent<DescUI>();
                result = ui.GuideTran(_id, _step);
            }
        }
        else if (_id == 11)
        {
            if (_step == 1)
            {
                result = UIMain.shared.transform.Find("Down/DownRight/root/btnTask/off/Sprite");
            }
        }
        else if (_id == 12)
        {
            if (_step == 1)
            {
                result = UIBattle.shared.GuideTran(_id, _step);
            }
        }
        else if (_id == 13)
        {
            if (_step == 1)
            {
                EditHero ui = TESceneMagBase.GetManager().FindUI("EditUI_EditHero").GetComponent<EditHero>();
                result = ui.GuideTran(_id, _step);
            }
        }
        else if (_id == 17)
        {
            if (_step == 2)
            {
                MagicTrainBagUI ui = TESceneMagBase.GetManager().FindUI("MagicTrain_MagicTrainBagUI").GetComponent<MagicTrainBagUI>();
                result = ui.GuideTran(_id, _step);
            }
        }
        else if (_id == 23)
        {
            if (_step == 3)
            {
                RunePDesc ui = TESceneMagBase.GetManager().FindUI("DescRune_runePDesc").GetComponent<RunePDesc>();
                result = ui.GuideTran(_id, _step);
            }
            else
            {
                RunePillarUI ui = TESceneMagBase.GetManager().FindUI("RunePillar_ui").GetComponent<RunePillarUI>();
                result = ui.GuideTran(_id, _step);
            }
        }
        else if (_id == 32)
        {
            if (_step == 1)
            {
                result = UIBattle.shared.GuideTran(_id, _step);
            }
        }
        return result;
    }

    #region kind5
    void ExtrudeObj()
    {
        // Cleared without restoring layers, so a caller that extruded objects earlier must call
        // CloseExtrudeUI first, as PressGuideArrow does.
        extrudeObj.Clear();
        laMask.Clear();
        if (_id == 1)
        {
            if (_step == 5)
            {
                foreach (JalralinBtLogicCharactor bt in JalralinBattleCtrl.shared.units[0])
                {
                    // Steps 5 and 6 take the first unit in side 0 whose body is named "c3".
                    if (bt.btNode.body.name.Equals("c3"))
                    {
                        extrudeObj.Add(bt.gameObject);
                        laMask.Add(bt.gameObject.layer);
                        break;
                    }
                }
            }
            else if (_step == 6)
            {
                // Step 6 also extrudes the whole map; step 7 extrudes map cell 14 and step 11
                // extrudes cell 24.
                extrudeObj.Add(JalralinBattleCtrl.shared.mapCtrl.gameObject);
                laMask.Add(JalralinBattleCtrl.shared.mapCtrl.gameObject.layer);

                foreach (JalralinBtLogicCharactor bt in JalralinBattleCtrl.shared.units[0])
                {
                    if (bt.btNode.body.name.Equals("c3"))
                    {
                        extrudeObj.Add(bt.gameObject);
                        laMask.Add(bt.gameObject.layer);
                        break;
                    }
                }
            }
            else if (_step == 7)
            {
                extrudeObj.Add(JalralinBattleCtrl.shared.mapCtrl[14].gameObject);
                laMask.Add(JalralinBattleCtrl.shared.mapCtrl[14].gameObject.layer);
            }
            else if (_step == 10)
            {
                // The loop breaks after one pass, so only the first unit in side 0 is extruded.
                foreach (JalralinBtLogicCharactor bt in JalralinBattleCtrl.shared.units[0])
                {
                    extrudeObj.Add(bt.gameObject);
                    laMask.Add(bt.gameObject.layer);
                    break;
                }
            }
            else if (_step == 11)
            {
                extrudeObj.Add(JalralinBattleCtrl.shared.mapCtrl[24].gameObject);
                laMask.Add(JalralinBattleCtrl.shared.mapCtrl[24].gameObject.layer);
            }
        }

        // Only guide 1 steps 5, 6, 7, 10 and 11 fill the lists; every other step loads no extrude
        // UI.
        if (extrudeObj.Count > 0 && laMask.Count > 0)
        {
            this.LoadExtrudeUI(JalralinBattleCtrl.shared.btMainCamera.camera);
        }
    }

    void InstanceKind1_2(Transform kindTran)
    {
        kindTran.gameObject.SetActive(true);

        TrumpetTran = kindTran.Find("root/Info/Chat/Sprite");

        Transform trumpet = kindTran.Find("root/Info/Chat");
        // 第一种引导对话框类型 调整位置
        if (_id == 1 && _step >= 8 && _step <= 11)
        {
            // Guide 1 steps 8 to 11 lower the dialogue box by 80; every other step puts it back at
            // y 0.
            trumpet.localPosition = new Vector3(trumpet.localPosition.x, -80, 0);
        }
        else
        {
            trumpet.localPosition = new Vector3(trumpet.localPosition.x, 0, 0);
        }

        Transform icon = kindTran.Find("root/Info/Texture");
        if (icon != null)
        {
            int value = data.iconId;
            // Values of zero or below fall back to icon 1; for example, iconId 0 gives sprite
            // "N_1".
            value = value <= 0 ? 1 : value;
            icon.GetComponent<UISprite>().spriteName = "N_" + value;
            icon.GetComponent<UISprite>().MakePixelPerfect();
        }

        TrumpetTran.gameObject.SetActive(false);

        string text = data.text;

        // The speaker sprite shows only when audio raised AllowTime to 1.
        if (AllowTime >= 1)
        {
            TrumpetTran.gameObject.SetActive(true);
        }

        ShowText(kindTran, text);

        Transform btnLabel = kindTran.Find("root/Info/Chat/BG/ButtonLabel");
        btnLabel.gameObject.SetActive(false);

        // The pointer and close shade start hidden and are revealed by ShowKindDianJi once the
        // delay passes.
        currDianjiTran = kindTran.Find("dianji");

        currDianjiTran.gameObject.SetActive(false);
        closeShade = kindTran.Find("CloseShade");
        closeShade.gameObject.SetActive(false);

        // Each effect schedules ShowKindDianJi, which is what allows presses. Effect 2 shows the
        // button caption, picked by whether a shade other than the square is used. Effect 3 also
        // aims the pointer at the target. Any other value schedules nothing and leaves presses
        // blocked.
        switch (data.showEffect)
        {
            case 1:
                Invoke("ShowKindDianJi", AllowTime);
                break;
            case 2:
                btnLabel.gameObject.SetActive(true);
                if (data.shadeType != 0)
                {
                    btnLabel.GetComponent<UILabel>().text = TELocalization.Localize("UIGuide", "3");
                }
                else
                {
                    btnLabel.GetComponent<UILabel>().text = TELocalization.Localize("UIGuide", "1");
                }

                CancelInvoke("ShowKindDianJi");
                Invoke("ShowKindDianJi", AllowTime);
                break;
            case 3:
                CancelInvoke("ShowKindDianJi");
                Invoke("ShowKindDianJi", AllowTime);
                currDianjiTran.localPosition = Get3DArrowPos(currDianjiTran);
                break;
        }
    }

    void ShowText(Transform kindTran, string dataText)
    {
        // The label starts 300 wide and one 20-unit line tall; its height after filling gives the
        // line count.
        int oneHeight = 20;
        int fixedWidth = 300;
        int defaultLine = 5;

        UILabel label = kindTran.Find("root/Info/Chat/Label").GetComponent<UILabel>();
        int dir = 1;
        // Type 2 lays the box out right-aligned and mirrors the button x through dir = -1. Its
        // pivot goes back to TopLeft at the end.
        if (data.type == 2)
        {
            label.pivot = UIWidget.Pivot.TopRight;
            label.SetDimensions(fixedWidth, oneHeight);
            label.transform.localPosition = new Vector3(-14, 171, 0);
            dir = -1;
        }
        else
        {
            label.SetDimensions(fixedWidth, oneHeight);
            label.transform.localPosition = new Vector3(-461, 179, 0);
        }

        TEPublicFunc.FillLabel(label.transform, string.Empty, dataText, true);
        label.text = label.text.Replace("\n", string.Empty);

        UISprite bg = kindTran.Find("root/Info/Chat/BG/Sprite").GetComponent<UISprite>();
        bg.SetDimensions(324, 160);

        UILabel doGuideLabel = kindTran.Find("root/Info/Chat/BG/ButtonLabel").GetComponent<UILabel>();
        // 162 is half of the 324-wide background, which centres the caption.
        doGuideLabel.transform.localPosition = new Vector3(162 - (doGuideLabel.width / 2), -128);

        // For example, a filled height of 140 gives 140 / 20 + 1 = 8 lines.
        int line = label.height / oneHeight + 1;

        if (line > defaultLine)
        {
            // Each line past five widens the box by a fifth of 300. With 8 lines the offset is (8
            // - 5) / 5 * 300 = 180, so the label becomes 480 wide and the background 504. The
            // caption is centred at 252 minus half its width.
            int offset = (int)((line - defaultLine) / (defaultLine * 1.0f) * fixedWidth);
            label.SetDimensions(offset + fixedWidth, 50);
            bg.SetDimensions(offset + fixedWidth + 24, 160);
            doGuideLabel.transform.localPosition = new Vector3((((offset + fixedWidth + 24) / 2) - (doGuideLabel.width / 2)) * dir, -128);
        }
        else
        {
            doGuideLabel.transform.localPosition = new Vector3((162 - (doGuideLabel.width / 2)) * dir, -128);
        }

        if (data.type == 2)
        {
            label.pivot = UIWidget.Pivot.TopLeft;
        }
    }

    void ShowKindDianJi()
    {
        // From here on presses are accepted for type 1 and 2 steps.
        IsAllowPress = true;
        // Records 1201, 1301 and 1702 show the close shade instead of the pointer; the pointer
        // shows only for effect 3.
        if (data.id == 1201 || data.id == 1301 ||
            data.id == 1702)
        {
            closeShade.gameObject.SetActive(true);
        }
        else if (data.showEffect == 3)
        {
            currDianjiTran.gameObject.SetActive(true);
        }
    }

    void ShowKind5()
    {
        // The tip panel parts are looked up once and then reused on later steps.
        if (five_DianJi == null)
        {
            five_DianJi = kind5.Find("dianji");
        }

        if (five_Tips == null)
        {
            five_Tips = kind5.Find("root/Tips");
        }

        if (five_Time == null)
        {
            five_Time = kind5.Find("root/Time");
        }

        if (five_Icon == null)
        {
            five_Icon = kind5.Find("root/ShowIcon");
        }

        if (five_root == null)
        {
            five_root = kind5.Find("root");
        }

        bool dianji = false;
        bool isShowTime = false;
        // Type 5 shows the pointer at once, type 6 shows text only, and type 7 counts down and
        // reveals the pointer through Five_Time.
        switch (_type)
        {
            case 5:
                dianji = true;
                isShowTime = false;
                break;
            case 6:
                dianji = false;
                isShowTime = false;
                break;
            case 7:
                dianji = false;
                isShowTime = true;
                countDown = 1;
                five_Time.GetComponent<UILabel>().text = string.Empty + countDown;
                // The first tick comes after one second; with countDown starting at 1, that first
                // tick ends the timer.
                InvokeRepeating("Five_Time", 1, 1);
                break;
            default:
                break;
        }

        five_DianJi.gameObject.SetActive(dianji);
        five_Time.gameObject.SetActive(isShowTime);
        five_Tips.gameObject.SetActive(true);
        // Hidden first so ConvertLabel can turn the icon back on when the text asks for it.
        five_Icon.gameObject.SetActive(false);
        five_Tips.GetComponent<UILabel>().text = ConvertLabel();

        if (dianji)
        {
            five_DianJi.localPosition = Get3DArrowPos(five_DianJi);
        }

        // Tip panels can also pull battle objects forward for the listed guide 1 steps.
        ExtrudeObj();
    }

    string ConvertLabel()
    {
        string text = data.text;

        // The marker turns on the icon and is removed everywhere; for example, "Tap&&here" becomes
        // "Taphere".
        if (text.Contains("&&"))
        {
            text = text.Replace("&&", string.Empty);
            five_Icon.gameObject.SetActive(true);
        }

        return text;
    }

    void Five_Time()
    {
        countDown--;
        if (countDown <= 0)
        {
            // Stops the repeat so the pointer is placed only once.
            CancelInvoke("Five_Time");
            five_DianJi.gameObject.SetActive(true);

            // Guide 1 step 12 clears the timer text and aims the pointer at its target, which also
            // moves ShadePos.
            if (_id == 1 && _step == 12)
            {
                five_Time.GetComponent<UILabel>().text = string.Empty;
                five_DianJi.localPosition = Get3DArrowPos(five_DianJi);
            }
            else
            {
                five_Time.GetComponent<UILabel>().text = TELocalization.Localize("UIPublic", "89");

                // Other steps show a localized caption and put the pointer on the timer label,
                // shifted by the root's y and down 15. For example, a label at y -40 under a root
                // at y 100 ends at y 45.
                five_DianJi.transform.localPosition = five_Time.transform.localPosition;
                Vector3 v3 = five_DianJi.transform.localPosition;
                v3.y += five_root.transform.localPosition.y;
                v3.y -= 15;
                five_DianJi.transform.localPosition = v3;
            }
        }
        else
        {
            five_Time.GetComponent<UILabel>().text = string.Empty + countDown;
        }
    }

    public void LoadExtrudeUI(Camera parentC)
    {
        // Loading finishes in a callback, so layers change only once the asset is ready. The clone
        // is placed under the given camera's object.
        JalralinResLoaderManager.LoadAssetBundle("UI/Extrude", "extrudeUI", true, true, typeof(GameObject),
            delegate(UnityEngine.Object obj)
            {
                exObj = TEPublicFunc.CloneGameObject(parentC.gameObject, (GameObject)obj, "extrudeUI");
                foreach (GameObject go in extrudeObj)
                {
                    go.gameObject.layer = 26;
                    // GetComponentsInChildren includes the object itself but skips inactive
                    // children, so only the active part of each hierarchy moves to layer 26.
                    Transform[] ts = go.GetComponentsInChildren<Transform>();
                    foreach (Transform tran in ts)
                    {
                        tran.gameObject.layer = 26;
                    }
                }
                exObj.SetActive(true);
            });
    }

    public void CloseExtrudeUI()
    {
        if (extrudeObj.Count > 0)
        {
            // Every active descendant of extrudeObj[i] is set to laMask[i], the layer its root
            // object had when recorded.
            for (int i = 0; i < extrudeObj.Count; i++)
            {
                GameObject go = extrudeObj[i];
                Transform[] ts = go.GetComponentsInChildren<Transform>();
                foreach (Transform tran in ts)
                {
                    tran.gameObject.layer = laMask[i];
                }
            }
        }

        if (exObj != null)
        {
            // Destroyed immediately, and the reference is cleared so a repeated call skips this
            // step.
            DestroyImmediate(exObj);
            exObj = null;
        }
    }
}
#endregion

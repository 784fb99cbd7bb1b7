/*
 * Handles tapping and dragging city buildings through touch events. touchStart and touchUp are
 * subscribed only while this object is enabled. A tap on a building selects it through BuildingGM,
 * opens UIOperate, plays a sound and a short "Jump" animation, and places this object and its four
 * direction markers around the building; a tap on the floor clears the selection. If touchStart
 * hits a building while one is already selected, it registers dragStart, which then registers
 * draging and dragEnd to lift, move and drop the building. SaveModel keeps the last shown or moved
 * building, and IsReturn gates every gesture.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DG.Tweening;

public class JalralinPlayerCtrl : MonoBehaviour {
    /// <summary>
    /// The four markers that showIn places at +z, -z, -x and +x around a building, so the array
    /// needs at least four entries.
    /// </summary>
    public Transform[] dirModel;
    public int modelIntLayer;
	public LayerMask modelLayer;
    public LayerMask floorLayer;
    public LayerMask uiLayer;
    public RuntimeAnimatorController runController;
    public Transform _line;
	/// <summary>
	/// Saved by touchStart and cast again in dragStart, so the drag picks the building under the
	/// first touch and not under the finger's current position.
	/// </summary>
	Ray touchStartRay; 
	JalralinModel movingModel;
	Vector3 preTouchPos; 
	/// <summary>
	/// The sum of floor-plane deltas since the drag began; dragStart resets it and each draging
	/// call passes the whole total to moving.
	/// </summary>
	Vector3 dragingOff;
	/// <summary>
	/// Set when touchStart registers dragStart so the handler is not added twice; hideView clears
	/// it, and so does the touchUp that follows a drag.
	/// </summary>
	bool canMove;
    public static JalralinPlayerCtrl shared = null;
    /// <summary>
    /// touchUp only treats a model hit as a tap when the touch also began on a model.
    /// </summary>
    bool isStartTouchModel;
    /// <summary>
    /// Set by draging so that the touchUp which follows ends the drag instead of being handled as a
    /// tap.
    /// </summary>
    bool isDrag;
    JalralinModel SaveModel;
    [HideInInspector]
    public Transform BuildEffectParent; //建筑特效
    /// <summary>
    /// Found by SetBuildEffect, which must run before ShowBuildSelect or BuildSelectReset can use
    /// it.
    /// </summary>
    Transform BuildSelectEffect;//底座特效

    /// <summary>
    /// Buildings that were given an Animator for the jump; RemoveAnimModel empties it.
    /// </summary>
    private List<JalralinModel> AnimModel;

    void OnDestroy()
    {
        JalralinPlayerCtrl.shared = null;
    }
    
	void OnEnable(){
		JalralinTouchDispatcher.touchStart += touchStart;
		JalralinTouchDispatcher.touchUp += touchUp;
    }

	void OnDisable(){
		JalralinTouchDispatcher.touchStart -= touchStart;
		JalralinTouchDispatcher.touchUp -= touchUp;
	}

    void Awake()
    {
        
    }
	// Use this for initialization
	void Start () {
        JalralinPlayerCtrl.shared = this;
	}

    public void SetBuildEffect()
    {
        BuildEffectParent = TESceneMagBase.GetManager().GetScene().Find("BuildEffect");
        BuildSelectEffect = BuildEffectParent.Find("BuildSelect");
    }

    /// <summary>
    /// Uses model if given, otherwise SaveModel, and does nothing when both are null. Category "c"
    /// never gets the base effect. On show, the effect is parented to the building at local zero so
    /// it follows the building.
    /// </summary>
    public void ShowBuildSelect(bool isShow, JalralinModel model)
    {
        JalralinModel showModel = model;
        if (SaveModel == null && model == null)
        {
            return;
        }

        if (model != null)
        {
            showModel = model;
        }
        else
        {
            showModel = SaveModel;
        }
        if (showModel.category.Equals("c"))
        {
            return;
        }
        if (isShow)
        {
            Vector3 scale = new Vector3(1f,1f,1f);
            // The 1x4 and 4x1 footprints are tested first; without this, col 1 row 4 would fall
            // into the col 1 case and get 0.35 instead of 1. For example, col 2 row 2 gives 0.5,
            // while col 4 with row 4 matches no case and keeps 1.
            if (showModel.col == 1 && showModel.row == 4)
            {
                scale = Vector3.one;
            }
            else if (showModel.col == 4 && showModel.row == 1)
            {
                scale = Vector3.one;
            }
            else if (showModel.col == 6)
            {
                scale = new Vector3(1.5f,1.5f,1.5f);
            }
            else if (showModel.col == 5)
            {
                scale = new Vector3(1.25f, 1.25f, 1.25f);
            }
            else if (showModel.col == 3)
            {
                scale = new Vector3(0.75f, 0.75f, 0.75f);
            }
            else if (showModel.col == 2)
            {
                scale = new Vector3(0.5f, 0.5f, 0.5f);
            }
            else if (showModel.col == 1)
            {
                scale = new Vector3(0.35f, 0.35f, 0.35f);
            }
            BuildSelectEffect.gameObject.SetActive(true);
            BuildSelectEffect.localScale = scale;
            BuildSelectEffect.parent = showModel.transform;
            BuildSelectEffect.localPosition = new Vector3(0, 0, 0);
        }else
        {
            BuildSelectReset();
        }
    }


    /// <summary>
    /// Puts the effect back under BuildEffectParent before hiding it, so it stops following the
    /// last building and can be reused.
    /// </summary>
    public void BuildSelectReset()
    {
        BuildSelectEffect.parent = BuildEffectParent;
        BuildSelectEffect.gameObject.SetActive(false);
    }

    /// <summary>
    /// 建筑的世界坐标配置在动画父级上
    /// </summary>
    public void BuildUpOrDown(bool isUpOrDown, JalralinModel build)
    {
        SaveModel = build;
        if (isUpOrDown)
        {
            SaveModel.transform.Find("Animation").DOMoveY(1f, 0.4f).SetEase(Ease.OutBack);
        }
        else
        {
            if (build.level == 0)
            {
                return;
            }
            SaveModel.transform.Find("Animation").DOMoveY(0, 0.4f).SetEase(Ease.OutBack);
            Vector3 bulidScale = new Vector3(1,1,1);
            if (SaveModel.col == 6)
            {
                bulidScale = new Vector3(1.5f, 1.5f, 1.5f);
            }
            else if (SaveModel.col == 5)
            {
                bulidScale = new Vector3(1.25f, 1.25f, 1.25f);
            }else if (SaveModel.col == 3)
            {
                bulidScale = new Vector3(0.75f, 0.75f, 0.75f);
            }else if (SaveModel.col == 2)
            {
                bulidScale = new Vector3(0.5f, 0.5f, 0.5f);
            }
            else if (SaveModel.col == 1)
            {
                bulidScale = new Vector3(0.35f, 0.35f, 0.35f);
            }
            EntranceEffectEvent evt = new EntranceEffectEvent(SaveModel.transform, new Vector3(0, 0, 0), bulidScale, "BuildDown", "UIEffect/cityEffect/BuildDown");
            ClientEvent.singleton().sendEvent(EventId.PathPosEffect, evt);
            if (SaveModel.col == 6)
            {
                TEMusicManger.addMusicEffect(TEAudioType.Function, "base_PutBuild_big", false);
            }
            else
            {
                TEMusicManger.addMusicEffect(TEAudioType.Function, "base_PutBuild_small", false);
            }

        }
    }

    /// <summary>
    /// Each marker sits at footprint/2.5 from the centre. For example, row 3 puts the z markers at
    /// ±1.2. A 1x1 building gets addv 1, so its markers sit at 0.8 and not 0.4.
    /// </summary>
    public void showIn(JalralinModel building){
        int addv = 0;
		if(building.row == 1 && building.col == 1){
			addv = 1;
		}

        dirModel[0].transform.localPosition = new Vector3(0, 0, (building.row + addv) / 2.5f);
        dirModel[1].transform.localPosition = new Vector3(0, 0, (-building.row - addv) / 2.5f);
        dirModel[2].transform.localPosition = new Vector3((-building.col - addv) / 2.5f, 0, 0);
        dirModel[3].transform.localPosition = new Vector3((building.col + addv) / 2.5f, 0, 0);
        for (int i = 0; i < 4; i++)
        {
            dirModel[i].gameObject.SetActive(true);
        }
		transform.position = building.transform.position;
		// Stops a sink tween left by hideView, which would otherwise pull this object down after
		// it has moved.
		DOTween.Kill("visAction");
        // ShowBuildSelect(true, null) reads SaveModel, so it has to be set first.
        SaveModel = building;
        ShowBuildSelect(true, null);
	}

	/// <summary>
	/// Resets every touch flag, so the next touchStart has to arm dragging again.
	/// </summary>
	public void hideView(){
        canMove = false;
        isDrag = false;
        isStartTouchModel = false;
		if(UIOperate.shared){
			UIOperate.shared.hide();
		}
		DOTween.Kill("visAction");
        // Sinks this object to y -1 unless the BuildUI sibling of UIMain is active. The tween is
        // kept alive and tagged "visAction" so showIn and later hideView calls can kill it.
        if (UIMain.shared && !UIMain.shared.transform.parent.Find("BuildUI").gameObject.activeSelf)
        {
            transform.DOMoveY(-1, 0.4f).SetId("visAction").SetAutoKill(false);
        }
		JalralinTouchDispatcher.dragStart.Remove(new JalralinTouchHandler(dragStart));
        ShowBuildSelect(false, null);
	}

	/// <summary>
	/// Records whether the touch began on a usable model. Dragging is armed only when some building
	/// is already selected and the touched one is not in build state. isStartTouchModel is set
	/// before that check.
	/// </summary>
	void touchStart(Gesture gesture){
        if(IsReturn(1))
            return;
        
        touchStartRay = JalralinDirector.dirShared.sceneCamera.ScreenPointToRay(gesture.position);
		RaycastHit hit;
        if (Physics.Raycast(touchStartRay, out hit, float.PositiveInfinity, modelLayer)){
            JalralinModel buildModel = hit.collider.gameObject.GetComponent<JalralinModel>();
            if (buildModel == null)
            {
                return;
            }
            if (buildModel.DeleteMessage == 1)
            {
                return;
            }
            isStartTouchModel = true;
            if (BuildingGM.IsBuildState(buildModel.gameObject)||BuildingGM.Manager().SelectModel == null)
            {
                return;
            }
            if (!canMove)
            {
                canMove = true;
                JalralinTouchDispatcher.dragStart.Add(new JalralinTouchHandler(dragStart));
            }
        }else {
            isStartTouchModel = false;
        }


	}

    //新建建筑时的选择处理
    public void touchByCreate(JalralinModel TemModel)
    {
        JalralinModel buildModel = TemModel;
        if (buildModel.category + buildModel.cateIndex == "r1")
        {
            MoProducer producer = (MoProducer)buildModel;
            if (producer.collect() >0)
            {
                return;
            }
        }
        if (BuildingGM.IsBuildState(buildModel.gameObject))
        {
            return;
        }
        UIOperate.shared.show(buildModel);
        showIn(buildModel);
    }

	/// <summary>
	/// Only finger 0 counts.
	/// </summary>
	void touchUp(Gesture gesture){
        if (gesture.fingerIndex != 0)
        {
            return;
        }
        if(IsReturn(1))
            return;
        
		if(isDrag){
			canMove = false;
			isDrag = false;
            return;
		}

        // A pending building-state flag takes up this whole touch and is cleared by it.
        if (BuildingGM.Manager().IsBuildingState)
        {
            BuildingGM.Manager().IsBuildingState = false;
            return;
        }
        Ray ray = JalralinDirector.dirShared.sceneCamera.ScreenPointToRay(gesture.position);
        RaycastHit modelHit;
        // Layer 29 is tested first, so tapping a hero that is not training takes the tap.
        if (Physics.Raycast(ray, out modelHit, float.PositiveInfinity, 1 << 29))
        {
            CityHero hero = modelHit.collider.gameObject.GetComponent<CityHero>();
            if (hero != null && !hero.IsTraining)
            {
                return;
            }
        }
        // If a model is hit but the touch did not begin on one, control falls through to the floor
        // test below.
        if (Physics.Raycast(ray, out modelHit, float.PositiveInfinity, modelLayer) && isStartTouchModel){
            JalralinModel buildModel = modelHit.collider.gameObject.GetComponent<JalralinModel>();
            if (buildModel == null)
            {
                return;
            }
            if (buildModel.DeleteMessage == 1)
            {
                return;
            }
            JalralinModel SelectModel = BuildingGM.Manager().SelectModel;
            // With any building already selected, a tap on any model only deselects, so picking
            // another building takes a second tap.
            if (SelectModel != null)
            {
                if (SelectModel == buildModel)
                {
                    hideView();
                    BuildingGM.Manager().SelectModel = null;
                    return;
                }else if (SelectModel != buildModel)
                {
                    hideView();
                    BuildingGM.Manager().SelectModel = null;
                    return;
                }
            }
            
            // Set before the CurrentObj and build-state checks, so those cases leave the building
            // selected without opening the UI.
            BuildingGM.Manager().SelectModel = buildModel;
            if (BuildingGM.Manager().CurrentObj != null)
            {
                return;
            }
            if (BuildingGM.IsBuildState(buildModel.gameObject))
            {
                return;
            }
            UIOperate.shared.show(buildModel);
            if (buildModel.category == "c")
            {
                TEMusicManger.addMusicEffect(TEAudioType.BuildingTouch, "robbish", false);
            }
            else if (buildModel.category == "d" || buildModel.category == "z")
            {
                TEMusicManger.addMusicEffect(TEAudioType.BuildingTouch, "ador", false);
            }
            else if (buildModel.category == "base")
            {
                TEMusicManger.addMusicEffect(TEAudioType.BuildingTouch, buildModel.category, false);
            }
            else
            {
                TEMusicManger.addMusicEffect(TEAudioType.BuildingTouch, buildModel.category + buildModel.cateIndex, false);
            }
			showIn(buildModel);
            Transform buildFrame = buildModel.transform.Find("Animation");
            if (buildFrame != null)
            {
                // The Animator is added only when missing and is given runController. AddAnimModel
                // removes it again 0.3s later.
                AddAnimModel(buildModel);
                Animator animator = buildFrame.GetComponent<Animator>();
                if (animator == null)
                {
                    animator = buildFrame.gameObject.AddComponent<Animator>();
                }
                animator.runtimeAnimatorController = runController;
                animator.Play("Jump");
            }

        }else if (Physics.Raycast(ray, out modelHit, float.PositiveInfinity, floorLayer)){
			hideView();
            // The selection is cleared only while no CurrentObj is pending.
            if (BuildingGM.Manager().CurrentObj == null)
            {
                BuildingGM.Manager().SelectModel = null;
            }
        }

	}

    /// <summary>
    /// Hides the markers and the base effect but leaves BuildingGM's selection as it is.
    /// </summary>
    public void animEnd()
    {
        for (int i = 0; i < 4; i++)
        {
            dirModel[i].gameObject.SetActive(false);
        }
        ShowBuildSelect(false,null);
    }

	void dragStart(Gesture gesture){
		if(!canMove || gesture.fingerIndex != 0){ return; }
        if (IsReturn(2))
            return;
        
		RaycastHit hit;
        // The movingModel null check means a building is only picked once per drag.
        if (Physics.Raycast(touchStartRay, out hit, float.PositiveInfinity, modelLayer) && movingModel == null)
        {

        movingModel = hit.collider.gameObject.GetComponent<JalralinModel>();
        movingModel.GetComponent<BoxCollider>().isTrigger = true;
        JalralinModel SelectModel = BuildingGM.Manager().SelectModel;
        // Bases, a building other than the current selection, category "c" and buildings in build
        // state are all rejected by clearing movingModel.
        if (movingModel.category.Equals("base"))
        {
            movingModel = null;
            return;
        }

        if (SelectModel != null && SelectModel != movingModel)
        {
            movingModel = null;
            return;
        }

        dragingOff = Vector2.zero;
        if (movingModel.category.Equals("c") || BuildingGM.IsBuildState(movingModel.gameObject))
        {
            movingModel = null;
            return;
        }

        BuildingGM.Manager().SelectModel = movingModel;
		movingModel.startMove();
		JalralinTouchDispatcher.draging.Add(new JalralinTouchHandler(draging));
		JalralinTouchDispatcher.dragEnd.Add(new JalralinTouchHandler(dragEnd));
        UIOperate.shared.playBtnAction(movingModel, false, false);
        BuildUpOrDown(true, movingModel);
        _line.gameObject.SetActive(true);
        // Keeps this object's own height and follows the building only in x and z.
        transform.position = new Vector3(movingModel.transform.position.x, transform.position.y, movingModel.transform.position.z);
        }

        // This runs even when no building was picked, so the first draging delta is measured from
        // the point where the touch began.
        if (Physics.Raycast(touchStartRay, out hit, float.PositiveInfinity, floorLayer))
		{
			preTouchPos = hit.point;
		}
	}

	/// <summary>
	/// Only the XZ part of each floor delta is added. For example, floor hits at (0,0,0), then
	/// (1,0,2), then (1.5,0,2) give offsets of (1,0,2) and then (1.5,0,2). This method is
	/// registered only after dragStart has accepted a model, so movingModel is set.
	/// </summary>
	void draging(Gesture gesture){
		if(!canMove || gesture.fingerIndex != 0)
            return;
        if (IsReturn(2))
            return;
        
		Ray ray = JalralinDirector.dirShared.sceneCamera.ScreenPointToRay(gesture.position); 
		RaycastHit hit;
        if (Physics.Raycast(ray, out hit, float.PositiveInfinity, floorLayer))
        {
			Vector3 off = hit.point - preTouchPos;
			dragingOff = dragingOff  + (new Vector3(off.x, 0, off.z));
            preTouchPos = hit.point;
            movingModel.moving(dragingOff);
			isDrag = true;
            transform.position = new Vector3(movingModel.transform.position.x, transform.position.y, movingModel.transform.position.z);
        }

	}

	void dragEnd(Gesture gesture){
		if(!canMove || gesture.fingerIndex != 0){ return; }

		if (movingModel)
		{
            // When moved() returns true, this object also takes the building's y. Otherwise it
            // keeps its own height.
            bool isSave = movingModel.moved();
            if (isSave)
            {
                transform.position = movingModel.transform.position;
            }
            else
            {
                transform.position = new Vector3(movingModel.transform.position.x, transform.position.y, movingModel.transform.position.z);
            }
        }

        // Lowers the building, restores its solid collider and removes the per-drag handlers.
        // canMove stays true until the following touchUp sees isDrag.
        BuildUpOrDown(false, movingModel);
        movingModel.GetComponent<BoxCollider>().isTrigger = false;
        movingModel = null;
		JalralinTouchDispatcher.draging.Remove(new JalralinTouchHandler(draging));
		JalralinTouchDispatcher.dragEnd.Remove(new JalralinTouchHandler(dragEnd));
        UIOperate.shared.playBtnAction(true, false);
        _line.gameObject.SetActive(false);
	}

    /// <summary>
    /// &amp;&amp; binds tighter than ||, so any gesture is blocked when viewing another user's city
    /// that is not a faction city, or while the tutorial is unfinished. Only kind 2, dragging, also
    /// needs FactionBase permission in a faction city, and the user is shown a message when it is
    /// missing.
    /// </summary>
    private bool IsReturn(int kind)
    {
        if (!TESceneMagBase.GetManager().GetIsFactionCity() && TESceneMagBase.GetManager().OtherUserID() > 0 ||
            !TENewHelpManager.Manager().NewHelpIsFinish)
        {
            return true;              
        }
        
        if (kind == 2 && TESceneMagBase.GetManager().GetIsFactionCity())
        {
            bool flag = JalralinAccount.Manager().IsFJurisdictionByKind(FactionJurisdictionKind.FactionBase);
            if (!flag)
            {   
                TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIFaction", "50"));
            }

            return !flag;
        }
        
        return false;
    }
	
    


    /// <summary>
    /// Each call schedules its own RemoveAnimModel. The first one to fire clears every queued
    /// model, and later ones find the list empty.
    /// </summary>
    private void AddAnimModel(JalralinModel model)
    {
        if (AnimModel == null)
        {
            AnimModel = new List<JalralinModel>();
        }
        AnimModel.Add(model);
        this.Invoke("RemoveAnimModel",0.3f);
    }

    /// <summary>
    /// The model null check skips buildings destroyed in the meantime. The Animator is removed at
    /// once, so the next jump adds a new one.
    /// </summary>
    private void RemoveAnimModel()
    {
        for (int i = 0; i < AnimModel.Count; i++)
        {
            JalralinModel model = AnimModel[i];
            if (model != null)
            {
                Transform buildFrame = model.transform.Find("Animation");
                if (buildFrame != null)
                {
                    Animator animator = buildFrame.GetComponent<Animator>();
                    GameObject.DestroyImmediate(animator);
                }
            }
        }
        AnimModel.Clear();
    }

}

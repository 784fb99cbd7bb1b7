/*
 * Represents a building placed on a tile grid. It keeps its top-left tile, converts between tile
 * coordinates and world position, and claims or frees its col by row footprint through BuildingGM.
 * Dragging follows a fixed order: startMove attaches the shared tile plane, each moving call snaps
 * to whole units and colours the plane red or green from map bounds and trigger overlaps, and
 * moved either restores the old tiles or commits the new ones and sends a move message. It also
 * handles build, cancel and finish level changes, custom rotation of the Animation child, task
 * markers on the base, and a slot-indexed dictionary of training heroes.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class JalralinModel:TEBuild
{
    //是否选中要删除
    public int DeleteMessage = 0;
	public string category; 
	public int cateIndex;
	/// <summary>
	/// Backing value for Active.
	/// </summary>
	int _active = 0;
	public int skinIndex; //0 青铜 1白银 2黄金
	
	public ModelState state;	
	public byte col;		
	/// <summary>
	/// col and row are the footprint width and height in tiles, used for placement, bounds checks
	/// and the tile plane.
	/// </summary>
	public byte row;			
	public int GMID = -1;
	public int sideLayer = 1;							
	public Transform buildPt;		//打击点
	public Transform buildNamePt;	

	public Rigidbody mRigbody;
	Transform mTransform;	
	
	public GameObject[] textureObj;          //模型贴图
	
	public Vector4[] SpecialCollide;			//特殊情况下的格子控制
	public Vector4[] BounceCollide;
	//为了兼容以前碰撞机制
	[HideInInspector]
	public bool curMoving;
	[HideInInspector]
	public bool collision;
	/// <summary>
	/// World position when the drag began; moving offsets from this point, not from the current
	/// position.
	/// </summary>
	Vector3 startMovePt;	
	/// <summary>
	/// Trigger entries minus exits from colliders outside layer 9; above zero means the building
	/// overlaps something.
	/// </summary>
	int TriggerCount;
	
	TimerTips buildTimer;
	protected JsonData dataCfg;
	
	/// <summary>
	/// Current custom Euler rotation of the Animation child; SetRoate steps its y value.
	/// </summary>
	Vector3 RoatePos;	
	/// <summary>
	/// (-1,-1) means no tiles are held, so setUnitForTopL frees nothing on the first placement.
	/// </summary>
	intVec2D _unitTopL = new intVec2D(-1,-1);			
	public byte level;					
	/// <summary>
	/// Top-left tile captured by startMove, which moved compares against to detect a real change of
	/// tile.
	/// </summary>
	intVec2D saveOldTopL = new intVec2D(-1,-1);			
	public CityStaticData buildData;					
	/// <summary>
	/// When true, Start claims no tiles and OnDestroy frees none; Start sets it in another player's
	/// city.
	/// </summary>
	public bool IsTempCopy = false;					
	
	[HideInInspector]
	public Transform xunEffect;						
	[HideInInspector]
	public Transform newHero;	
	[HideInInspector]
	public int g_buyTrainingCount = 1;					
	
	[HideInInspector]
	public  int				mjLevel = 1;					// 模型的等级
	[HideInInspector]
	public int				mjUpCurrentTime;				// 上次升级时间
	[HideInInspector]
	public int				mjUpEndTime;					// 升级完成时间					
	[HideInInspector]
	public Dictionary<int,MyHeroInfo>	trainingHeroDict = new Dictionary<int, MyHeroInfo>();				
	
	public CityModelPacker fbxModel;
	
	GameObject m_NewHeroEffect;
	
	public  intVec2D unitTopL { get{return _unitTopL;}}
	   
	public int nxGold{ get{return 0;}}	
	public int nxTime{ get{return 0;}}		

	/// <summary>
	/// Returns the footprint centre with tile y mapped to negative world z; example: pt (10,4), col
	/// 3, row 2 gives (11.5,0,-5), with y=1 for "base".
	/// </summary>
	public Vector3 topLToWpt(intVec2D pt)
	{	
		if(category.Equals("base"))
		{
            return new Vector3(pt.x + col / 2.0f, 1, -(pt.y + row / 2.0f));
		}
		
        return new Vector3(pt.x + col / 2.0f, 0, -(pt.y + row / 2.0f));
	}	
	
	public intVec2D WptToTopL()
	{
		// Inverse of topLToWpt: (11.5,0,-5) with a 3x2 footprint gives back (10,4).
		return new intVec2D(this.mTransform.position.x - col / 2.0f, mTransform.position.z * -1 - row / 2.0f);	
	}
	
	// set unit for top left
	public void setUnitForTopL(intVec2D ve)
	{		
		// (-1,-1) is passed as the old position, with this building as owner.
		this.setUnitForTopL(ve.x,ve.y,new intVec2D(-1,-1),this);
	}	
	
	// set unit for top left
	public void setUnitForTopL(float x, float y)
	{
		// The int casts truncate toward zero, e.g. 3.7 becomes 3.
		this.setUnitForTopL((int)x,(int)y,new intVec2D(-1,-1),this);
	}	
	
	public void setUnitForTopL(int x, int y,intVec2D old,JalralinModel model)
	{		
		// Old tiles are released before the new ones are claimed, so the old and new footprints
		// may overlap.
		if(_unitTopL.x != -1 && _unitTopL.y != -1)
		{
			BuildingGM.Manager().freeTile(_unitTopL, new intVec2D(col, row));
		}
				
		_unitTopL.x = x;
		_unitTopL.y = y;
		// set model position.
		this.mTransform.position = topLToWpt(_unitTopL);
		// set new unit for transform.
		BuildingGM.Manager().setTileIsOwn(_unitTopL, new intVec2D(col, row),old,model);
	}
	
	/// <summary>
	/// Moves the transform only and changes no tile ownership; "base" also gets height 1, a fixed
	/// yaw and a 1.3 scale.
	/// </summary>
	public void SetTopLByUnit(int x, int y)
	{	
		_unitTopL.x = x;
		_unitTopL.y = y;
		// set model position.
		this.mTransform.position = topLToWpt(_unitTopL);	
		
		if(category.Equals("base"))
		{
            mTransform.position = new Vector3(mTransform.position.x, 1, mTransform.position.z);
			mTransform.localEulerAngles = new Vector3(0,-37,0);		
			mTransform.localScale = new Vector3(1.3f,1.3f,1.3f);
		}
	}	
	
	protected void OnDestroy()
	{
		// Frees the footprint unless this is a temporary copy.
		if(BuildingGM.Manager() != null && !IsTempCopy)
		{
			BuildingGM.Manager().freeTile(_unitTopL, new intVec2D(col, row));
		}
	}
		
	protected virtual void Awake()
	{		
		// A kinematic rigidbody without gravity lets trigger callbacks fire against static
		// colliders without physics moving the building.
		this.mTransform = base.transform;
		if(mRigbody == null)
		{
			mRigbody = this.gameObject.AddComponent<Rigidbody>();
			mRigbody.isKinematic = true;
			mRigbody.useGravity = false;
			mRigbody.Sleep();
		}	

		if(buildData == null)
		{
			// Static data is looked up by "base" alone or by category plus index, e.g. "n4".
			if(category.Equals("base"))
				buildData = CityBuildInfo.Instance().GetObj(category);
			else
				buildData = CityBuildInfo.Instance().GetObj(category+cateIndex);	
		}
		
		RoatePos = new Vector3(0,0,0);
		// setLevel is virtual, so a subclass override already runs during Awake.
		setLevel(level);
	}		
	
	/////////////////////
	/// Unity启动后的方法
	////////////////////
	Transform WenHao = null;					// 问号
	Transform GanTanHao = null;					// 感叹号
	protected virtual void Start()
	{
		if (TESceneMagBase.GetManager ().state == TESceneMagBase.SceneState.OtherCity){
			IsTempCopy = true;	
		}
		
		if(IsTempCopy == false)
		{
			// Reads the current world position back into tiles and claims them.
			updateUnitTopLPos(this);
		}
		
		// Only base 0 looks up the markers that onTaskState toggles.
		if(category.Equals("base") && cateIndex == 0)
		{
			WenHao = transform.Find("pt/wenhao_1");
			GanTanHao = transform.Find("pt/gantanhao");
						
			if(buildNamePt != null)
			{
				TEPublicFunc.LoadBuildName(category + cateIndex, buildNamePt, true);		// 加载建筑名字
			}
		}
		else if(category.Equals("n") && cateIndex == 4)
		{
			xunEffect = transform.Find("xunEffect");
		}
		else if(category.Equals("f") && cateIndex == 1)
		{
			newHero = transform.Find("ef");
			// The effect is refreshed before its flag is read.
			LoadNewHeroEffect.GetInstance.ShowNewHeroEffect();
			newHero.gameObject.SetActive(LoadNewHeroEffect.GetInstance.m_IsHaveNewHero);
		}
		
		// Polls once a second from the start; it only acts when newHero was found.
		InvokeRepeating("HandlerHeroBearEffect",0,1f);
	}
	
	// 处理英雄熊特效(压枪的方法)
	void HandlerHeroBearEffect()
	{
		if(newHero != null){
			newHero.gameObject.SetActive(LoadNewHeroEffect.GetInstance.m_IsHaveNewHero);
		}
	}
	
	public virtual void setBuildingLevel(int lv,int StartTrainTime,int EndTrainTime)
	{
		mjLevel = lv;
		mjUpCurrentTime = StartTrainTime;
		mjUpEndTime = EndTrainTime;
		
		if(category == "n" && cateIndex == 4){
			// For "n" 4 the training count equals the building level.
			g_buyTrainingCount = mjLevel;
		}
	}
	
	public virtual void setLevel(byte lv)
	{
		level = lv;
	}
	
	// 升十级建筑要换模型
	public void FirstModelUp()
	{
		if(category.Equals("r") && cateIndex == 1)
		{
			// The model tier rises every ten levels: 0–9 gives 1, 10–19 gives 2, and 25 gives 3.
			int newLv = mjLevel/10 + 1;
			setLevel((byte)newLv);
			fbxModel.SetLevel(newLv);
		}
	}
	
	public void UpdateUpModelLv(){
		if(category.Equals("r") && cateIndex == 1)
		{
			int newLv = mjLevel/10 + 1;
			// The tier is reapplied only when it differs from level, unlike FirstModelUp.
			if(level != newLv){
				setLevel((byte)newLv);
				fbxModel.SetLevel(newLv);
			}	
		}	
	}
	
	/// <summary>
	/// 更新单位的左上角坐标(从服务器解包或者从短信包中解析时调用仅仅调用一次)
	/// </summary>
	public void updateUnitTopLPos(JalralinModel model)
	{
		intVec2D old = this.WptToTopL();
		// Frees any held tiles and reclaims them from the current world position.
		setUnitForTopL(old.x, old.y,new intVec2D(-1,-1),model);
	}
	
	public void updateUnitTopLPos(intVec2D old,JalralinModel model)
	{
		intVec2D pos = this.WptToTopL();
		// Passes the caller's old top-left on to setTileIsOwn.
		setUnitForTopL(pos.x, pos.y,old,model);
	}
	
	
	/// <summary>
	/// 碰撞和移动操作
	/// </summary>
	public void startMove()
	{	
		startMovePt = mTransform.position;
		this.curMoving = true;	
		
		// moved destroys the rigidbody, so a drag has to fetch or recreate it.
		if(mRigbody == null)
			mRigbody = this.gameObject.GetComponent<Rigidbody>();
		if(mRigbody == null)
			mRigbody = this.gameObject.AddComponent<Rigidbody>();
		this.mRigbody.useGravity = false;
  		this.mRigbody.isKinematic = true;	
		this.mRigbody.mass = 1f;		
		// Overlap counts restart for each drag.
		TriggerCount = 0;	
		
		if(!BuildingGM.Manager()._titlePlane.activeSelf){
			BuildingGM.Manager()._titlePlane.SetActive(true);	
		}		

		// Parenting makes the shared plane follow the building while it is dragged.
		BuildingGM.Manager()._titlePlane.transform.parent = mTransform;
		
		BuildingGM.Manager()._titlePlane.transform.localScale = new Vector3(col,row,1);	
		BuildingGM.Manager()._titlePlane.transform.localPosition = new Vector3(0,0,0);
		
		
		Material mat =  BuildingGM.Manager()._titlePlane.renderer.material;
		mat.mainTexture = JalralinDirector.dirShared.greenDz;
		// A tiling of col by row repeats the texture once per tile.
		mat.mainTextureScale = new Vector2(col,row);

		saveOldTopL.x = _unitTopL.x;
		saveOldTopL.y = _unitTopL.y;
		
		Vector3 pos = mTransform.localPosition;
		// Lifts the building slightly during the drag; moved lowers it again.
		pos.y += 0.1f;
		mTransform.localPosition = pos;
	}
	
	/// <summary>
	/// 碰撞和移动操作
	/// </summary>

	public void moving(Vector3 off)
	{	
		// The offset is truncated to whole units on x and z, e.g. (2.7,0,-1.2) moves by +2 and -1,
		// and the height is kept.
		mTransform.position = new Vector3(startMovePt.x+(int)off.x, startMovePt.y,startMovePt.z+(int)off.z);		
		intVec2D pt = this.WptToTopL();
		// Example: with mapCol 40 and col 3, x=37 fits (37+3=40) but x=38 collides (41>40).
		collision = (pt.x < 0 || (pt.x + this.col) > JalralinDirector.dirShared.mapCol || pt.y < 0 || (pt.y + this.row) > JalralinDirector.dirShared.mapRow) || TriggerCount > 0;
		if(collision)
		{
			changeToColliderState();
		}
		else
		{
			changeToNormalState();
		}
		if(buildTimer) buildTimer.follow();
	}
	
	
	
	/// <summary>
	/// 碰撞和移动操作
	/// </summary>
	
	public bool moved()
	{
		bool isCollision = collision;
		if(isCollision)
		{
			// moving never changes _unitTopL, so this re-places the building on its pre-drag tiles
			// and resets its position.
			setUnitForTopL(_unitTopL);
			this.collision = false;

			TEMusicManger.addMusicEffect (TEAudioType.Function, "base_PutBuild_no", false);
		}
		else
		{
			// Claims tiles at the dropped position, passing the previous top-left as old.
			updateUnitTopLPos(_unitTopL,this);	
			//发送
			BuildingGM.Manager().sendBuildMoveMessage(this);
			// Only on a real tile change: for "n" 4 with heroes in training, xunEffect is hidden
			// and each hero is re-notified with this building.
			if(saveOldTopL.x != _unitTopL.x || saveOldTopL.y != _unitTopL.y)
			{
				if(category.Equals("n") && cateIndex == 4){
					if(BuildingGM.Manager().g_TrainingModel.trainingHeroDict.Count > 0){
						xunEffect.gameObject.SetActive(false);
						foreach(int point in BuildingGM.Manager().g_TrainingModel.trainingHeroDict.Keys)
						{
							BuildingGM.Manager().TrainingHeroStateChange(null,BuildingGM.Manager().g_TrainingModel.trainingHeroDict[point],this);
						}
					}
				}
			}
		}		
		curMoving = false;
		
		GameObject.Destroy(mRigbody);
		mRigbody = null;
		// Resets the shared plane to the normal texture at 1x1 tiling and parents it back under
		// the effect parent.
		Material mat =  BuildingGM.Manager()._titlePlane.renderer.material;
		if(category.Equals("d"))
		{
			if(cateIndex == 76 || cateIndex == 63)
			{
				mat.mainTexture = JalralinDirector.dirShared.normalDz;
			}
			else
			{
				mat.mainTexture = JalralinDirector.dirShared.normalDz;
			}
		}
		else
		{
			mat.mainTexture = JalralinDirector.dirShared.normalDz;
		}
		mat.mainTextureScale = new Vector2(1,1);
		BuildingGM.Manager()._titlePlane.transform.parent = JalralinPlayerCtrl.shared.BuildEffectParent;
		
		Vector3 pos = mTransform.localPosition;
		// Undoes the lift from startMove.
		pos.y -= 0.1f;
		mTransform.localPosition = pos;

		if(buildTimer) buildTimer.follow();
		return isCollision;
	}
		
	void changeToColliderState()
	{	
		Material mat =  BuildingGM.Manager()._titlePlane.renderer.material;
		mat.mainTexture = JalralinDirector.dirShared.redDz;
	}
	
	void changeToNormalState()
	{
		Material mat =  BuildingGM.Manager()._titlePlane.renderer.material;
		mat.mainTexture = JalralinDirector.dirShared.greenDz;
	}	
	
	void OnTriggerEnter(Collider other)
    {	
		// Colliders on layer 9 never count as overlaps.
		if(other.gameObject.layer == 9)
			return;
		TriggerCount++;
    }	
	
	void OnTriggerExit(Collider other)
    {	
		if(other.gameObject.layer == 9)
			return;
        	TriggerCount--;
    }
	
	
	/// <summary>
	/// 建造和升级操作
	/// </summary>	
	public virtual void buildUp (int startTime)
	{	
		// Enters the build state and finishes at once, raising the level by one.
		state =  ModelState.kBuild;
		buildFinish(startTime);
	}		
	
	public virtual void buildCancel(int startTime)
	{
		// Level 0 means the building was never completed, so cancelling removes it: it is hidden
		// now and destroyed after 0.1 s.
		if(level == 0)	
		{
			this.gameObject.SetActive(false);
			Destroy(gameObject, 0.1f);
		}
		else
		{
			startWork(startTime);
			state = ModelState.kNormal;			
		}	
		if (buildTimer) {
			buildTimer.gameObject.SetActive (false);
			Destroy(buildTimer.gameObject, 0.1f);
		}
	}	
	
	public virtual void buildFinish(int startTime)
	{
		startWork(startTime);
		setLevel((byte)(level+1));	
		state = ModelState.kNormal;
		if(buildTimer != null)
		{
			buildTimer.gameObject.SetActive(false);
			Destroy(buildTimer.gameObject, 0.1f);
		}
	}

	/// <summary>
	/// Completes the build once the timer reports at least 100 percent.
	/// </summary>
	protected void buildUpdate(TimerTips timer, float percent, int startTime)
	{
		if(percent >= 1f)
		{
			buildFinish(startTime);			
		}		
		
	}
	
	/// <summary>
	/// 暂时无效
	/// </summary>
	public virtual void pauseWork()
	{
	}
	/// <summary>
	/// 开始建筑的工作效果 比如显示模型等
	/// </summary>
	public virtual void startWork(int startTime)
	{
	}
	
	/// <summary>
	/// 设置模型的自定义旋转
	/// </summary>
	public void SetRoate()
	{
		// Steps the yaw by 45°: 135 becomes 180, which is stored as -180, so the values cycle
		// through eight angles back to 0.
		Vector3 pt = RoatePos;
		pt.y = pt.y + 45;
		if(pt.y == 180)
			pt.y = -180;
		Transform obj = mTransform.Find("Animation/"+ category + cateIndex);	
		if(obj != null)
		obj.localEulerAngles = new Vector3(obj.localEulerAngles.x,pt.y,obj.localEulerAngles.z);
		RoatePos = pt;
	}
	
	/// <summary>
	/// 设置建筑的活动效果
	/// </summary>
	/// <value>
	/// The active.
	/// </value>
	public int Active
	{			
		// Any non-zero value shows the "ui_52" child and zero hides it; nothing happens if that
		// child is absent.
		set{
			_active = value;
			Transform shade = mTransform.Find("ui_52");
			if(shade != null)
			{
				if(_active == 0)
				{
					shade.gameObject.SetActive(false);
				}
				else
				{
					shade.gameObject.SetActive(true);
				}
			}
		}
		
		get{
			return _active;
		}
	}
	
	/// <summary>
	/// 建筑自定义拥有旋转 比如仓库的子建筑就是自定旋转的
	/// </summary>
	/// <value>
	/// The rotate.
	/// </value>
	public Vector3 Rotate
	{
		set{
			RoatePos = value;
			Transform obj = mTransform.Find("Animation/"+ category + cateIndex);	
			// The whole Euler value is applied; the stored value is kept even when the child is
			// missing.
			if(obj != null)
			obj.localRotation = Quaternion.Euler(this.RoatePos);	
		}
		get{
			return RoatePos;
		}
	}

	Animator baseAnim = null;								// 主城的动画播放器
	public bool isBaseShow;									// 主城是否显示动画
	public bool isBaseTask;									// 是否主城和任务	
	
	// 监听接受任务状态
	private void onTaskState(EventId eve,EventBase eveBase)
	{
		BuildingStateBase data = (BuildingStateBase)eveBase;
		
		switch(data.state)
		{
		case 1:				// 显示问号
			isBaseTask = false;
			isBaseShow = true;
			WenHao.gameObject.SetActive(true);
			GanTanHao.gameObject.SetActive(false);
			break;
		case 2:				// 显示感叹号
			isBaseTask = true;
			isBaseShow = false;
			WenHao.gameObject.SetActive(false);
			GanTanHao.gameObject.SetActive(true);
			break;
		case 3:				// 隐藏问号和感叹号
			isBaseTask = false;
			isBaseShow = false;
			WenHao.gameObject.SetActive(false);
			GanTanHao.gameObject.SetActive(false);
			break;
		}
		
		if(category.Equals("base"))
		{
			if(baseAnim == null){
				baseAnim = transform.Find("Animation/base").GetComponent<Animator>();
			}
			
			// 播放待机动画
			if(!isBaseShow && !isBaseTask)
			{
				CancelInvoke("ShowBaseAnimation");
				Invoke("ShowBaseAnimation",5 + JalralinAccount.Manager().Level);
			}
			
			baseAnim.SetBool("IsPlay",isBaseShow);
			baseAnim.SetBool("IsTask",isBaseTask);					// 不是任务的时候播放闲置动画
		}
	}
	
	public void BaseCancleInvoke(){
		CancelInvoke("ShowBaseAnimation");
	}
	
	private void ShowBaseAnimation()
	{
		BuildingGM.Manager().SendBuildEvnet("base",4,2);		// 播放主城动画
	}
	
	/// <summary>
	/// 是否显示建筑名字
	/// </summary>
	public void IsShowBuildName(bool isShow)
	{
		if(buildNamePt != null){
			buildNamePt.gameObject.SetActive(isShow);	
		}
	}
	
	/// <summary>
	/// 加入一个训练英雄
	/// </summary>
	public void AddTrainingByNull(MyHeroInfo h){
		// 寻找null的点
		int point = 0;
		bool isEnd = false;
		// Finds the smallest non-negative key not in use, e.g. keys {0,1,3} give slot 2.
		do{
			if(!trainingHeroDict.ContainsKey(point)){
				isEnd = true;	
			}else{
				point ++;	
			}
		}while(!isEnd);
		
		// 给点赋值
		trainingHeroDict.Add(point,h);		
	}
	
	/// <summary>
	/// 训练中寻找null的点
	/// </summary>
	/// <returns>
	/// The training null.
	/// </returns>
	public int FindTrainingNull(){
		// 寻找null的点
		int point = 0;
		bool isEnd = false;
		// Same search as AddTrainingByNull, but without adding.
		do{
			if(!trainingHeroDict.ContainsKey(point)){
				isEnd = true;
			}else{
				point ++;	
			}
		}while(!isEnd);	
		
		return point;
	}
	
	/// <summary>
	/// 寻找训练中模型的位置
	/// </summary>
	public int FindTrainingHeroIndex(){
		int point = -1;
		bool isEnd = false;
		// Checks keys -1 to 4 in order and returns the first occupied one, or -1 when none of them
		// is occupied.
		do{
			if(trainingHeroDict.ContainsKey(point)){
				isEnd = true;
			}else{
				point ++;
			}
			
			if(point >= 5){
				point = -1;
				isEnd = true;
			}
		}while(!isEnd);	
		
		return point;
	}
	
	/// <summary>
	/// 根据英雄的GMID去训练中英雄中查找
	/// </summary>
	public MyHeroInfo GetHeroByGMID(int HGMID){
		// Returns the first match in dictionary enumeration order, or null.
		foreach(int k in trainingHeroDict.Keys){
			MyHeroInfo hInfo = null;
			trainingHeroDict.TryGetValue(k,out hInfo);
			if(hInfo.HeroStaticGMID == HGMID){
				return hInfo;	
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// 寻找英雄在训练中的坐标
	/// </summary>
	public int FindHeroPoint(MyHeroInfo h){
		foreach(int k in trainingHeroDict.Keys){
			MyHeroInfo hInfo = null;
			trainingHeroDict.TryGetValue(k,out hInfo);
			if(h == hInfo){
				return k;	
			}
		}
		
		// Matches by reference; when nothing is found it returns 0, which cannot be told apart
		// from a hero in slot 0.
		return 0;
	}
}

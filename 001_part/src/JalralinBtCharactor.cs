/*
 * Base battle character on a tile grid: it binds to a NaviUnit for tile occupancy and paths, works
 * out move and attack tile ranges from the module's skill data, drives Animator parameters through
 * one state flag, and spawns and frees particle effects and sound clips whose names are built from
 * cateName. InitBattleNaviUnit must run before anything that reads naviUnit or unitPos, and Init
 * must run before asset names are built. NaviUnit calls OnMovementStarted and OnMovementStopped;
 * the stop path tweens back to the camp facing and only then raises EventFinishMove through
 * onUnitEvent. ReadyParticle can keep an effect in rdToDm that DmParticle then reuses.
 * Continuous-control effects are tracked in ctrlEverEf and ctrlBuffers until FreeCtrlParticles and
 * FreeBeCtrlParticles release them. Subclasses join in through the virtual hooks, chiefly
 * ChangeAnimStateDelegate and BehaviorDelegate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;
using LitJson;
/// <summary>
/// Shared base for battle units; the virtual Start, Awake, Init, Reset, ChangeAnimStateDelegate,
/// BehaviorDelegate, animDelegate and OnMovementStarted are the points where subclasses add
/// behaviour.
/// </summary>
public class JalralinBtCharactor : JalralinBeHaviour {

    /// <summary>
    /// jobType casts btNode.skP._roleJob to this enum; kPower switches range highlights to the
    /// damage flag, and every other job uses the help flag.
    /// </summary>
    public enum tRoleJob
    {
        kPower,
        kDoctor,
        kSupport,
    }
    

    /// <summary>行为委托类型
    /// kDel_Shift 地图位移
    /// kDel_Xy xy轴移动
    /// kDel_AnimDmDone 动画攻击播放完成
    /// kDel_AnimHitDone 动画受击播放完成
    /// </summary>
    public enum tDelType
    {
        /// <summary>
        /// Within this class only kDel_Shift is raised, from StartMoveTo; the other values are not
        /// passed here.
        /// </summary>
        kDel_Shift,
        kDel_Xy,
        kDel_AnimDmDone,
        kDel_AnimHitDone,
    }
    /// <summary>
    /// Used directly by Init, OnMoveFaceToActionFinish, SetHeroShaderSate and SpawnParticle, so it
    /// must be assigned; only SetRoleAnimation and CurAnimIsNamed test it for null.
    /// </summary>
    public JalralinCharacotrModel fbxModel;
    public RuntimeAnimatorController fbxController;
    public RuntimeAnimatorController fbxWController;
    /// <summary>
    /// 动画状态标记
    /// </summary>
    protected tRoleAnim animFlag = tRoleAnim.kRoleAnimNone;

    /// <summary>
    /// Within this class the flag is written only by SetRoleAnimation.
    /// </summary>
    public tRoleAnim AnimFlag
    {
        get { return animFlag; }
    }

    /// <summary>
    /// 准备时创建的特效，要被转化为攻击特效
    /// </summary>
    protected JalralinParticle rdToDm = null;

    /// <summary>
    /// 持续性攻击buffer技能的那个buffer特效
    /// </summary>
   
    protected JalralinParticle ctrlEverEf = null;

    /// <summary>
    /// 受持续性技能的buffer特效
    /// </summary>
    protected Dictionary<CtrlSk, JalralinParticle> ctrlBuffers = new Dictionary<CtrlSk, JalralinParticle>();
    /// <summary>
    /// Keyed by buffer skin name; HitParticles adds an entry the first time a skin appears, so each
    /// skin effect is spawned at most once per character. No method in this class removes entries.
    /// </summary>
    protected Dictionary<string, JalralinParticle> bufferParticles = new Dictionary<string, JalralinParticle>();

    protected List<JalralinParticle> selfParticles = new List<JalralinParticle>();

    /// <summary>
    /// 是己方icon阵营（不是地图号是ctrl里　ｓｉｄｅ的第几个数）
    /// </summary>
    protected int _playerSide = 0;
    /// <summary>
    /// 是己方icon阵营（不是地图号是ctrl里　ｓｉｄｅ的第几个数）
    /// </summary>

    public int PlayerSide
    {
        get { return _playerSide; }
        set
        {
            _playerSide = value;
        }
    }
    /// <summary>
    /// 阵列号0-1/1-1
    /// </summary>
    protected int _campSide = 0;
    /// <summary>
    /// 阵列号0-1/1-1
    /// </summary>
    public int CampSide
    {
        // Written only by Init. Camp 0 faces 90 degrees, camp 1 faces 270; camp 1 also mirrors
        // relative attack offsets on x and falls back to skill index 1 when an effect name is
        // missing.
        get { return _campSide; }
    }

    /// <summary>
    /// 该角色每回合可移动的格子数
    /// </summary>
    [HideInInspector]
    public int currMoves = 0;

    /// <summary>
    /// 最大移动格子数
    /// role control
    /// </summary>
    protected int maxMoves = 1;
    /// <summary>
    /// Edge length of the square block ConvetTilePos collects; stored by InitBattleNaviUnit.
    /// </summary>
    [HideInInspector]
    public int _tileSize = 1;

    /// <summary>
    /// Set in StartMoveTo after a successful MoveTo and cleared only when the return rotation ends
    /// in OnMoveFaceToActionFinish.
    /// </summary>
    [HideInInspector]
    public bool isMoving = false;

    /// <summary>
    /// Prefix of every effect, sound bundle and particle asset name built here; Init copies the
    /// GameObject name into it.
    /// </summary>
    [HideInInspector]
    public string cateName;

    public float RoleHeight = 1f;

    /// <summary>
    /// Needs btNode and btNode.skP assigned; the integer is cast with no range check.
    /// </summary>
    public tRoleJob jobType
    {
        get
        {
            return (tRoleJob)btNode.skP._roleJob;
        }
    }

    public JalralinBtModule btNode;
    /// <summary>
    /// First occupied cell, used as the anchor for range offsets; needs naviUnit initialised with
    /// at least one position.
    /// </summary>
    public UnitPt unitPos { get { return naviUnit._unitPos[0]; } }
    
    public List<UnitPt> unitAllPos { get { return naviUnit._unitPos; } }
    public NaviUnit naviUnit = null;

    /// <summary>
    /// Last attack range, filled by GetDmRange; HideTgRange clears highlights on exactly these
    /// tiles, so showTgRange hides the old set before refilling it.
    /// </summary>
    protected List<JalralinTileNode> tgRangs = new List<JalralinTileNode>();
    /// <summary>
    /// exValue carries extra data; this class raises only EventFinishMove with exValue 0.
    /// </summary>
    public delegate void UnitEventDelegate(JalralinBtCharactor unit,CtrlEvent eventCode,int exValue);

    protected virtual void Start()
    {
    }

   protected UnitEventDelegate onUnitEvent = null;

	/// <summary>
	/// 初始化自动寻路
	/// </summary>
	/// <param name="mapnav">地图节点控制器</param>
	/// <param name="unitPos">移动设配器初始位置</param>
    public virtual void InitBattleNaviUnit(UnitEventDelegate callback, MapNav mapnav, UnitPt unitPos, int tileSize)
    {
        // Callback and tile size are stored before the NaviUnit exists, so they are in place for
        // anything the link step triggers.
        onUnitEvent = callback;
        _tileSize = tileSize;
        // A new NaviUnit replaces any previous one; it receives the four movement callbacks that
        // later drive the walk animation and the finish event.
        naviUnit = new NaviUnit();
        naviUnit.Init(this, mapnav, OnMovementStarted, OnMovementStopped, OnMovementDelayed, OnMovementContinue);

		// Links to the starting cell and snaps the transform to it, so the model appears on its
		// tile immediately.
		SetUnitPos(unitPos, true);
    }

    /// <summary>
    /// 是否占据该坐标
    /// </summary>
    /// <param name="checkPt"></param>
    /// <returns></returns>
    public bool HasUnitPos(UnitPt checkPt)
    {
        // Units can occupy several cells, so every occupied point is compared using UnitPt
        // equality.
        foreach (UnitPt pt in naviUnit._unitPos)
        {
            if (checkPt == pt)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 设置角色所在格子
    /// </summary>
    /// <param name="pos">格子坐标</param>
    /// <param name="synWorldTrans">是否同步世界坐标</param>
    public void SetUnitPos(UnitPt pos, bool synWorldTrans = false)
    {
        // Row-major index y * width + x; on a 9-wide map, (2,3) gives 3 * 9 + 2 = 29. The position
        // is not validated here.
        int idx = pos.y * naviUnit.mapnav.nodesXCount + pos.x;
        naviUnit.LinkTo(naviUnit.mapnav[idx]);
        if (synWorldTrans)
        {
            // Without the flag only the logical cell changes and the transform stays where it is.
            transform.position = naviUnit.node.transform.position;
        }
    }

    /// <summary>
    /// 根据地图索引设置角色所在格子
    /// </summary>
    /// <param name="idx">地图索引</param>
    /// <param name="synWorldTrans">是否同步世界坐标</param>
    public void SetUnitPosByMapIdx(int idx, bool synWorldTrans = false)
    {
        naviUnit.LinkTo(naviUnit.mapnav[idx]);
        if (synWorldTrans)
        {
            transform.position = naviUnit.node.transform.position;
        }
    }

    /// <summary>
    /// 离开当前格子
    /// </summary>
    public void UnLinkTile()
    {
        naviUnit.LinkTo(null);
    }
    

    /// <summary>
    /// 显示角色可移动范围
    /// </summary>
    public void ShowMoveTiles()
    {
        // Highlights only when Sleep returns 0, movement is not limited and moves remain this
        // turn; moveType 1 is passed to ShowNeighbours as a boolean.
        if (btNode.Sleep() == 0 && !btNode.LimitMove() && currMoves > 0)
        {
            naviUnit.node.ShowNeighbours(currMoves, btNode.moveType == 1);
        }
    }
    protected virtual void Awake()
    {



    }
    public virtual void Init(int side)
    {
        cateName= name;
        _campSide = side;
        // Resets the model scale, which also undoes growth applied by ModelScaleAnim.
        fbxModel.transform.localScale = Vector3.one;
    }



    protected virtual void OnDestroy()
    {
        naviUnit = null;
        // Drops the clip lists filled by LoadRoleSound.
        charactorSounds.Clear();
    }
    /// <summary>
    /// 重置角色可移动格子数
    /// </summary>
    /// <param name="myTurn"></param>
    public virtual void Reset(bool myTurn)
    {
        // StartMoveTo sets currMoves to 0, so the unit moves at most once between resets.
        currMoves = maxMoves;
    }

    public void SetRoleAnimation(tRoleAnim type)
    {
        // Attack index defaults to 1.
        SetRoleAnimation(type, 1);
    }
    /// <summary>
    /// 根据状态改变动画
    /// </summary>
    /// <param name="type"></param>
    public void SetRoleAnimation(tRoleAnim type,int idx)
    {
        // A subclass can return true to take over or block the change; animFlag then keeps its old
        // value and the Animator is not touched.
        if (ChangeAnimStateDelegate(animFlag, type))
        {
            return;
        }

        if (fbxModel == null)
        {
            return;
        }
        // First release the parameter that held the old state. Leaving Atk for Atking keeps
        // atkFlag, so the attack index stays set while the atking bool is raised on top of it.
        switch (animFlag)
        {
            case tRoleAnim.kRoleAnimWalk:
                fbxModel.animator.SetFloat("speed", 0);
                break;
            case tRoleAnim.kRoleAnimDeath:
                fbxModel.animator.SetBool("death", false);
                break;
            case tRoleAnim.kRoleAnimAtk:
                if (type != tRoleAnim.kRoleAnimAtking)
                {
                    fbxModel.animator.SetInteger("atkFlag", 0);
                }
                break;
            case tRoleAnim.kRoleAnimHit:
                fbxModel.animator.SetBool("hit", false);
                break;
            case tRoleAnim.kRoleAnimAtking:
                fbxModel.animator.SetBool("atking", false);
                break;
        }

        // Then raise the parameter for the new state. Idle clears both atkFlag and speed, so it
        // also ends an attack; Atk writes idx, e.g. SetRoleAnimation(kRoleAnimAtk, 2) sets atkFlag
        // to 2.
        switch (type)
        {
            case tRoleAnim.kRoleAnimIdle:
                fbxModel.animator.SetInteger("atkFlag", 0);
                fbxModel.animator.SetFloat("speed", 0);
                break;
            case tRoleAnim.kRoleAnimWalk:
                fbxModel.animator.SetFloat("speed", 1);
                break;
            case tRoleAnim.kRoleAnimDeath:
                fbxModel.animator.SetBool("death", true);
                break;
            case tRoleAnim.kRoleAnimAtk:
                fbxModel.animator.SetInteger("atkFlag", idx);
                break;
            case tRoleAnim.kRoleAnimHit:
                fbxModel.animator.SetBool("hit", true);
                break;
            case tRoleAnim.kRoleAnimAtking:
                fbxModel.animator.SetBool("atking", true);
                break;
        }

        JalralinDeBuger.Log("cur----" + name + "----animFlag---" + type +"-----old---"+animFlag);

        // Stored after both switches so the log shows old and new; repeating the same state still
        // runs both, e.g. Hit to Hit sets hit false and then true.
        animFlag = type;
    }

    /// <summary>
    /// 与动画名相比
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    protected bool CurAnimIsNamed(string name)
    {
        // Checks Animator layer 0 only; returns false without a model.
        if (fbxModel != null)
        {
            return fbxModel.animator.GetCurrentAnimatorStateInfo(0).IsName(name);
        }
        return false;
    }
    protected virtual void animDelegate(int f)
    {

    }
    /// <summary>
    /// Returning true blocks SetRoleAnimation before any Animator parameter changes.
    /// </summary>
    protected virtual bool ChangeAnimStateDelegate(tRoleAnim old, tRoleAnim n)
    {
        return false;
    }

    public virtual void OnMovementStarted()
    { 
        // Called by NaviUnit when a path starts.
        SetRoleAnimation(tRoleAnim.kRoleAnimWalk); 
    }

    public void OnMovementStopped()

    {
        // Stops the walk, then turns back to the camp facing; the finish event waits for the 0.3
        // second rotation to complete.
        SetRoleAnimation(tRoleAnim.kRoleAnimIdle);
        BackOrgRotate(0.3f, OnMoveFaceToActionFinish);
    }
 
    /// <summary>
    /// 转头朝原角度
    /// </summary>
    /// <param name="time"></param>
    /// <param name="OnCmplete"></param>
    public void BackOrgRotate(float time, TweenCallback OnCmplete )
    {
        // Target yaw depends only on CampSide; the DOTween callback runs when the rotation
        // completes.
        transform.DORotate(new Vector3(0, CampSide == 0 ? 90 : 270, 0), time).SetEase(Ease.InOutQuart).OnComplete(OnCmplete);
    }

    public void OnMoveFaceToActionFinish()
    {
        // onUnitEvent is the callback stored by InitBattleNaviUnit and must be non-null here;
        // isMoving and shader state 0 are reset after the owner hears of the finish.
        onUnitEvent(this, CtrlEvent.EventFinishMove,0);
        isMoving = false;
        fbxModel.SetHeroShaderSate(0);
    }


    public void OnMovementDelayed()
    {

    }
    public void OnMovementContinue()
    {

    }

    /// <summary>
    /// 获取攻击范围
    /// </summary>
    public void GetDmRange()
    {
        // Clears first so that the cache holds only the current range.
        tgRangs.Clear();
        CollectDmRange(tgRangs);
    }

    //攻击范围内的格子加入into
    public void CollectDmRange(List<JalralinTileNode> into)
    {
        // Nothing is added when the skill has no target offsets.
        if (btNode.skP.tgPos != null)
        {
            // A single offset with x of -999 means the whole map: every node is added, then the
            // cells this unit occupies are removed.
            if (btNode.skP.tgPos.Count == 1 && btNode.skP.tgPos[0].x == -999)
            {
				int mapcount = naviUnit.mapnav.nodes.Length;
				for (int i = 0; i < mapcount; i++) {
					JalralinTileNode ztile = naviUnit.mapnav.nodes[i];
					into.Add (ztile);
				}

				for (int i = 0; i < naviUnit._tileNodes.Count; i++) {
					into.Remove (naviUnit._tileNodes [i]);
				} 
			} else {
				// Otherwise each offset is either an absolute cell or a shift from the anchor
				// cell.
				for (int i = 0; i < btNode.skP.tgPos.Count; i++)
				{
					UnitPt anchor = btNode.skP.tgPos[i];
					UnitPt curr = unitPos;
                    // x values from 800 to 899 mark absolute coordinates: x 803 targets column 3,
                    // mirrored for camp 1 to nodesXCount - 3 - 1 (5 on a 9-wide map). A y above 0
                    // is likewise read as 800 plus the row; a y of 0 or less keeps the unit's own
                    // row.
                    if (anchor.x / 100 == 8)
                    {

                        if (anchor.x > 0)
                        {
                            curr.x = anchor.x - 800;
                            if (CampSide == 1)
                            {
                                curr.x = JalralinBattleCtrl.shared.mapCtrl.nodesXCount - curr.x - 1;
                            }
                        }

                        if (anchor.y > 0)
                        {
                            curr.y = anchor.y - 800;
                        }
                    }
                    else
                    {

                        // Relative offsets have x negated for camp 1: offset (2,1) from (4,3)
                        // gives (6,4) for camp 0 and (2,4) for camp 1.
                        anchor.x = anchor.x * (CampSide == 1 ? -1 : 1);


                        curr.x = anchor.x + curr.x;
                        curr.y = anchor.y + curr.y;
                    }

					
					

					// Cells off the map are skipped rather than clamped.
					if (!naviUnit.mapnav.isValidUnitPos (curr)) {
						continue;
					} 
					JalralinTileNode tn = naviUnit.mapnav.nodes [curr.x + curr.y * naviUnit.mapnav.nodesXCount];
					into.Add (tn);
				}
			}
       


        }
    }

    /// <summary>
    /// Adds a _tileSize by _tileSize block of nodes shifted from the anchor cell. A zero offset on
    /// an axis starts the block at the unit's own coordinate; other offsets are scaled by _tileSize
    /// and applied by their sign. With _tileSize 2 and anchor (1,0) from (3,5), x covers 5 to 6 and
    /// y covers 5 to 6.
    /// </summary>
    void ConvetTilePos(UnitPt anchor, List<JalralinTileNode> tileLists)
    {
        UnitPt curr = unitPos;
        int abX = anchor.x * _tileSize;
        int abY = anchor.y * _tileSize;
        if (abX == 0)
        {
            abX = _tileSize;
        }
        if (abY == 0)
        {
            abY = _tileSize;
        }

        if (abX < 0)
        {
            abX *= -1;
        }
        if (abY < 0)
        {
            abY *= -1;
        }

        int tempx = 0;
        int tempy = 0;
        for (int i = 0; i < _tileSize; i++)
        {
            for (int j = 0; j < _tileSize; j++)
            {
                if (anchor.x == 0)
                {
                    tempx = curr.x + i;
                }
                else if (anchor.x < 0)
                {
                    tempx = curr.x - abX + i;
                }
                else
                {
                    tempx = curr.x + abX + i;
                }

                if (anchor.y == 0)
                {
                    tempy = curr.y + j;
                }
                else if (anchor.y > 0)
                {
                    tempy = curr.y + abY + j;
                }
                else
                {
                    tempy = curr.y - abY + j;
                }

                // Null nodes are skipped, and nothing is added when tileLists is null.
                JalralinTileNode tn = naviUnit.mapnav.getTileNodeBy(tempx, tempy);

                if (tn != null && tileLists != null)
                {
                    tileLists.Add(tn);
                }
            }
        }
    }


    /// <summary>
    /// 隐藏范围高亮
    /// </summary>
    public void HideTgRange()
    {
        // The flag to clear is chosen by the current job, matching the flag showTgRange sets.
        foreach (JalralinTileNode tile in tgRangs)
        {
            if (jobType == tRoleJob.kPower)
            {
                tile.IsShowDm = false;
            }
            else
            {
                tile.IsShowHelp  = false;
            }
        }

    }

    /// <summary>
    /// 显示范围高亮
    /// </summary>
    public void showTgRange()
    {
        // Hide the previous set first, because GetDmRange replaces tgRangs.
        HideTgRange();
        GetDmRange();
        // The loop variable is JalralinBtTile, so every collected node must be of that type or the
        // foreach cast throws.
        foreach (JalralinBtTile tile in tgRangs)
        {
            if (jobType == tRoleJob.kPower)
            {
                tile.IsShowDm = true;
            }
            else
            {
                tile.IsShowHelp = true;
            }
        }
    }

    /// <summary>
    /// 根据移动类型计算可移动的格子
    /// </summary>
    /// <param name="checkBuffer">移动是否受影响:比如睡了</param>
    /// <param name="curPt">当前坐标</param>
    /// <param name="moveType">移动类型：0 十字，1日字</param>
    /// <param name="maxMoveStep">最大移动格子数</param>
    /// <returns>可移动的格子</returns>
    public List<UnitPt> MoveTiles(bool checkBuffer, UnitPt curPt, int moveType, int maxMoveStep)
    {
        // The current cell is always the first entry, so the list is never empty, even when
        // movement is blocked.
        List<UnitPt> list = new List<UnitPt>();
        list.Add(curPt);
        // When checkBuffer is false, sleep and movement limits are not consulted.
        if (checkBuffer)
        {
            if ((btNode.Sleep() != 0 || btNode.LimitMove()))//睡眠无移动或者被限制住了
            {
                return list;
            }
        }
        // moveType 1 tests straight lines in four directions, each cell on its own, so an occupied
        // cell does not cut off the cells beyond it. With maxMoveStep 2 from (3,3) it tests
        // columns 1, 2, 4 and 5 on row 3 and rows 1, 2, 4 and 5 in column 3, up to 8 cells.
        if (moveType == 1)
        {
            for (int i = 1; i <= maxMoveStep; i++)
            {
                UnitPt pLeft = curPt;
                UnitPt pRight = curPt;
                UnitPt pTop = curPt;
                UnitPt pDown = curPt;
                pLeft.x -= i;
                pRight.x += i;
                pTop.y -= i;
                pDown.y += i;
                if (TileIsCanMove(pLeft))//移动范围棋子不能为障碍棋子或者携带者
                {
                    list.Add(pLeft);
                }

                if (TileIsCanMove(pRight))
                {
                    list.Add(pRight);
                }
                if (TileIsCanMove(pTop))
                {
                    list.Add(pTop);
                }
                if (TileIsCanMove(pDown))
                {
                    list.Add(pDown);
                }
            }
        }
        else
        {
            //左上角开始遍历
            UnitPt pLeftTop = curPt;
            // Any other moveType tests a full square of side 2 * maxMoveStep + 1 centred on curPt;
            // maxMoveStep 1 from (3,3) covers rows 2 to 4 and columns 2 to 4.
            pLeftTop.x -= maxMoveStep;
            pLeftTop.y -= maxMoveStep;
            int maxValue = maxMoveStep * 2;
            for (int i = 0; i <= maxValue; i++)
            {
                for (int j = 0; j <= maxValue; j++)
                {
                    UnitPt pNext = pLeftTop;
                    pNext.x += j;
                    pNext.y += i;
                    if (TileIsCanMove(pNext))
                    {
                        list.Add(pNext);
                    }
                }
            }

        }
        return list;
    }

    /// <summary>
    /// 判断我是否可以移动到传入点
    /// </summary>
    /// <param name="pt"></param>
    /// <returns></returns>
    bool TileIsCanMove(UnitPt pt)
    {
        MapNav map = JalralinBattleCtrl.shared.mapCtrl;
        if (map.isValidUnitPos(pt))
        {
            // Reads the shared battle map rather than naviUnit.mapnav. An invalid position returns
            // false before indexing; a valid node is free only with no units and no lock.
            JalralinTileNode node = map[pt.x + pt.y * map.nodesXCount];
            //移动范围棋子不能为障碍棋子或者携带者
            if (node.units.Count == 0 && !node.isLock)
            {
                return true;
            }

        }
        return false;
    }

    public bool StartMoveTo(JalralinTileNode targetNode)
    { 
        // Moving to the current node is refused and returns false with no state changed.
        if (naviUnit.node != targetNode)
        {
            // On success the whole move budget is spent, the subclass hook sees kDel_Shift, and
            // isMoving stays true until OnMoveFaceToActionFinish.
            if (naviUnit.MoveTo(targetNode))
            {
                currMoves = 0;
                BehaviorDelegate(tDelType.kDel_Shift);
                isMoving = true;
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// StartMoveTo ignores the return value.
    /// </summary>
    protected virtual bool BehaviorDelegate(tDelType type)
    {
        return false;
    }

    public virtual void SetHeroShaderSate(int state)
    {
		fbxModel.SetHeroShaderSate(state);
    }
 
    /// <summary>
    /// 命中时的特效
    /// </summary>
    /// <param name="attacker"></param>
    /// <param name="doHitNode"></param>
    /// <param name="life"></param>
    protected void HitParticles(JalralinBtLogicCharactor attacker,  HitNode doHitNode, float life)
    {
        
        // One persistent effect is spawned per buffer skin not yet shown; the inner loop only sets
        // hit when the name is already a key in bufferParticles.
        foreach (BufferNode be in doHitNode.buffer) // 可能有 同时附带多个buffer
        {
            bool hit = false;
            if (be.skinName != null)
            {
                JalralinParticle efParticle = null;
                foreach (KeyValuePair<string, JalralinParticle> item in bufferParticles)
                {

                    if (be.skinName == item.Key)
                    {
                        hit = true;
                    }
                }
                if (!hit)
                {
                    // Skins whose names start with "big" also grow the model by 0.5 on each axis
                    // through ModelScaleAnim.
                    if(be.skinName.StartsWith("big"))
                    {
                        ModelScaleAnim(fbxModel.transform, 0.5f);
                    }

                    efParticle = SpawnParticle(be.skinName);
                    // Recorded even when SpawnParticle returned null, so a missing effect is not
                    // tried again for that skin.
                    bufferParticles.Add(be.skinName, efParticle);
                }
            }
        }

        //显示boss 释放的技能攻击
        foreach (CtrlSk ctrler in doHitNode.beCtrlBuffer)
        {
            // Keyed by CtrlSk instance; a known key with a null effect gets a new spawn, while an
            // existing effect is left as it is.
            if (!ctrlBuffers.ContainsKey(ctrler))
            {
                JalralinParticle theParticle = SpawnParticle(ctrler.skinName);
                ctrlBuffers.Add(ctrler, theParticle);
            }
            else
            {

                JalralinParticle efParticle = null;
                ctrlBuffers.TryGetValue(ctrler, out efParticle);
                if (efParticle == null)
                {
                    efParticle = SpawnParticle(ctrler.skinName);
                    
                    ctrlBuffers[ctrler] = efParticle;
                }
            }
        }

        // A non-negative JtIndex moves this character to that map node; AddAnimTimer in DoJTEffect
        // and SubAnimTimer in the callback are paired around the 0.5 second tween.
        if (doHitNode.JtIndex >= 0)
        {
            DoJTEffect(doHitNode.JtIndex, ()=>{
                JalralinBtLogicCharactor.SubAnimTimer();
            });
        }

        // Each broken control link frees both sides: the controller's own looping effect and the
        // controlled unit's buffer effect.
        foreach (CtrlSk ctrler in doHitNode.breakCtrlBuffer)
        {
            ctrler.ctrler.body.FreeCtrlParticles(ctrler);
            ctrler.beCtrler.body.FreeBeCtrlParticles(ctrler);
        }
        // Last comes the attacker's plain hit effect.
        HitParticle(ref attacker, doHitNode);
    }

    public void DoJTEffect(int idx, TweenCallback action)
    {
        // Spawns the "jt" effect at the current tile; only the transform moves, and the tile link
        // is not changed here.
        SpawnParticle("jt", naviUnit.node.transform);
        JalralinTileNode to = JalralinBattleCtrl.shared.mapCtrl[idx];
        JalralinBtLogicCharactor.AddAnimTimer();
        transform.DOMove(to.transform.position, 0.5f).SetEase(Ease.OutExpo).OnComplete( ()=>{
            action();
        });
    }

    /// <summary>
    /// Adds per to each axis over one second and keeps a mirrored x mirrored: x -1 with per 0.5
    /// becomes -1.5, and y 1 becomes 1.5.
    /// </summary>
    public static void ModelScaleAnim(Transform animTg, float per)
    {
        Vector3 orgS = animTg.localScale;
        orgS = new Vector3((orgS.x < 0 ? -1f * per : per) + orgS.x,orgS.y + per, orgS.z + per);
        animTg.DOScale(orgS,1).SetEase(Ease.InSine); 
    }
    //攻击准备
    protected JalralinParticle ReadyParticle(int skIdx, int idx)
    {
        // Names follow cateName_skIdx_rd_idx; with cateName "a", skIdx 2 and idx 1 the name is
        // a_2_rd_1.
        string ef = cateName + "_" + skIdx + "_rd_" + idx;
        JalralinParticle pa = SpawnParticle(ef);
        // Camp 1 falls back to the skill 1 effect. A missing effect throws instead of returning
        // null, unlike DmParticle.
        if (pa == null && CampSide == 1)
        {
            pa = SpawnParticle(cateName + "_1_rd_" + idx);
            if (pa == null)
            {
                throw new Exception("ready Particles is null : " + cateName + "_1_rd_" + idx);
            }
        }
        if (pa == null)
        {
            throw new Exception("ready Particles is null : " + ef);
        }
        // Flagged effects are kept so that the next DmParticle reuses them as the damage effect;
        // otherwise any earlier kept effect is dropped.
        if (pa.RdEfToDmEf)
        {
            rdToDm = pa;
        }
        else
        {
            rdToDm = null;
        }
        return pa;
    }

    /// <summary>
    /// Same lookup and fallback as ReadyParticle, but with _hd_ names built from the attacker's
    /// cateName, and nothing is kept.
    /// </summary>
    protected JalralinParticle AllHitParticle(string atkerCateName, int skIdx, int idx)
    {
        string ef = atkerCateName + "_" + skIdx + "_hd_" + idx;
        JalralinParticle pa = SpawnParticle(ef);
        if (pa == null && CampSide == 1)
        {
            pa = SpawnParticle(atkerCateName + "_1_hd_" + idx);
            if (pa == null)
            {
                throw new Exception("ready Particles is null : " + atkerCateName + "_1_rd_" + idx);
            }
        }
        if (pa == null)
        {
            throw new Exception("ready Particles is null : " + ef);
        }
        return pa;
    }
    public JalralinParticle DmParticle(int skIdx, int idx)
    {
        //如果存在由RD转化过来的话直接取这个
        JalralinParticle pa = rdToDm;
          
        // rdToDm is not cleared here, so the same effect comes back on every call until
        // ReadyParticle runs again.
        if (pa == null)
        {
            pa = SpawnParticle(cateName + "_" + skIdx + "_dm_" + idx);
        }
        // Unlike the ready and hit lookups, a missing damage effect returns null.
        if (pa == null)
        {
            return null;
        }
        // A self-control effect is freed at once when no control buffers are active, and the
        // caller still receives the reference; otherwise it is kept as ctrlEverEf until
        // FreeCtrlParticles.
        if (pa.IsSelfCtrlParticle)
        {
            if (btNode.ctrlBuffer.Count == 0)
            {
                FreeParticles(pa);
            }
            else
            {
                ctrlEverEf = pa;
            }
            
        }
        return pa;

    }

    protected void FreeParticles(JalralinParticle p)
    {
      
        JalralinEffectCtrl.shared.FreeParticle(p);
    }

    public JalralinParticle SpawnParticle(string efName)
    {
        
        return SpawnParticle(efName, null);
    }
    public JalralinParticle SpawnParticle(string efName, Transform target)
    {
        // Returns null without placing anything when the effect controller cannot make the name;
        // callers then throw or fall back.
        JalralinParticle pa = JalralinEffectCtrl.shared.Make(efName);

        if (pa == null)
        {
            return null;
        }

        Transform spawnPos = null;
        JalralinBtCharactor setFrom = this;
        // The effect's toType picks the anchor transform. The two first-target cases also make
        // that target the owner passed to Init, and they need btNode.dmList to have an entry.
        switch (pa.toType)
        {
            case JalralinParticle.TransToType.ToHead:
                spawnPos = fbxModel.headPt;
                break;
            case JalralinParticle.TransToType.ToHit:
                spawnPos = fbxModel.hitPt;
                break;
            case JalralinParticle.TransToType.ToWp:			
                    spawnPos = fbxModel.wpPt;
            break;
            case JalralinParticle.TransToType.ToLHead:
                spawnPos = fbxModel.leftHead;
                break;
            case JalralinParticle.TransToType.ToRHead:
                spawnPos = fbxModel.rightHead;
                break;
            case JalralinParticle.TransToType.ToFirstTargetZero:
                setFrom = btNode.dmList[0].body;
                spawnPos = setFrom.transform;
                break;    
            case JalralinParticle.TransToType.ToFirstTargetHit:
                setFrom = btNode.dmList[0].body;
                spawnPos = setFrom.fbxModel.hitPt;
                break;
            case JalralinParticle.TransToType.ToSceneCenter:
                int sceneW = JalralinBattleCtrl.shared.mapCtrl.nodesXCount;
                int sceneH = JalralinBattleCtrl.shared.mapCtrl.nodesYCount;
                // Centre node by row-major index: on a 9 by 5 map, (5 / 2) * 9 + 9 / 2 = 2 * 9 + 4
                // = 22.
                spawnPos = JalralinBattleCtrl.shared.mapCtrl[(sceneH / 2) * sceneW + sceneW / 2].transform;  
               break;
            default:
                spawnPos = this.transform;
                break;

        }
        JalralinEffectCtrl.shared.Spawn(pa, spawnPos);


        // lookAtTarget aims at the first damage target; lookAtAtker needs a transform, so the
        // one-argument overload never applies it.
        if (pa.lookAtTarget)
        {
            pa.SetLookAtFor(btNode.dmList[0].body.transform);
        }
        else if (pa.lookAtAtker && target != null)
        {
            pa.SetLookAtFor(target);
        }

        pa.Init(setFrom);
        return pa;
    }
    /// <summary>
    /// 命中特效
    /// </summary>
    /// <param name="attacker"></param>
    /// <param name="doHitNode"></param>
    protected void HitParticle(ref JalralinBtLogicCharactor attacker, HitNode doHitNode)
    {
        string ef = string.Empty;
        // Tries the attacker's cateName_choseSkIdx_hit, then the shared hit_0 effect.
        ef = attacker.cateName + "_" + attacker.btNode.choseSkIdx + "_hit";
        JalralinParticle pa = SpawnParticle(ef);

        if (pa == null)
        {
            pa = SpawnParticle("hit_0");
        }
    }
    /// <summary>
    /// 延迟后命中
    /// </summary>
    /// <param name="h"></param>
    /// <returns></returns>
    public IEnumerator WaitForSecondsToDoHit(HitNode h)
    {
        // The timer is raised before the wait and lowered after the hit. The delay is divided by
        // timeScale: 0.6 at timeScale 2 waits 0.3 scaled seconds. A zero delay skips the wait.
        JalralinBtLogicCharactor.AddAnimTimer();
        if (h.delayOnDoDelegate != 0)
        {
            yield return new WaitForSeconds (h.delayOnDoDelegate / Time.timeScale);
        }
        h.beAtker.body.DoBeHit(h);
        JalralinBtLogicCharactor.SubAnimTimer();
    }
    /// <summary>
    /// 播放补充攻击
    /// 炸弹，箱子，J炸弹
    /// </summary>
    /// <param name="orgHit"></param>
    /// <param name="hits"></param>
    public void ExAttackHit(HitNode orgHit, List<HitNode> hits)
    {
        // Extra hits are dispatched by flag; bomb and box effects appear on the original target,
        // and J-bomb hits are collected for one shared effect after the loop.
        List<HitNode> JnomList = new List<HitNode>();

        foreach (HitNode hn in hits)
        {
            
            JalralinBtModule b = hn.beAtker;
            if (hn.flag == DmFlag.DmFlagBoom)//炸弹
            {
                // boom_1 must exist and carry a JalralinBullet, which receives the single hit and
                // this unit's skill speed.
                JalralinParticle boomP = orgHit.beAtker.body.SpawnParticle("boom_1");
                
                JalralinBullet bt = boomP.GetComponent<JalralinBullet>();
                bt.Init(new List<HitNode>() { hn }, btNode.skP.skSpeed, boomP);
            }

            if (hn.flag == DmFlag.DmFlagBoxBoom)//箱子
            {
                // Box hits show boxBoom and land after the hit's own delay through a coroutine on
                // the hit unit.
                orgHit.beAtker.body.SpawnParticle("boxBoom");
                b.body.StartCoroutine_Auto(b.body.WaitForSecondsToDoHit(hn));
            }

            if (hn.flag == DmFlag.DmFlagJBoom)//J炸弹
            {
                JnomList.Add(hn);
            }

            // Checked separately from the branches above: DelayInvoke hits wait for their delay,
            // while ExNornal hits apply at once.
            if (hn.flag == DmFlag.DmFlagDelayInvoke)//延迟挨砍
            {
                b.body.StartCoroutine_Auto(b.body.WaitForSecondsToDoHit(hn));
            }
            else if (hn.flag == DmFlag.DmFlagExNornal)//正常替补攻击没有延迟
            {
                b.body.DoBeHit(hn);
            }
        }
         
        if (JnomList.Count > 0)
        {
            // All J-bomb hits share one effect named from the attacker's cateName and chosen
            // skill, falling back to jBom_1; it receives the list, 0.5 and the attacker's skill
            // speed.
            string ef = orgHit.atker.body.cateName + "_" + orgHit.atker.choseSkIdx + "_jBom";
            JalralinParticle jbom = orgHit.beAtker.body.SpawnParticle(ef);

            if (jbom == null)
            {
                jbom = orgHit.beAtker.body.SpawnParticle("jBom_1");
            }
            JalralinJBom jb = jbom.GetComponent<JalralinJBom>();
            jb.Init(JnomList, 0.5f, orgHit.atker.skP.skSpeed);

        }
    }



    /// <summary>
    /// 自身的持续技能释放完成后切换动画-取消动画
    /// </summary>
    /// <param name="sk"></param>
    public void FreeCtrlParticles(CtrlSk sk)
    {
        // Frees the caster-side looping effect kept by DmParticle and drops an ongoing Atking
        // animation to Idle.
        if (ctrlEverEf != null)
        {
            JalralinEffectCtrl.shared.FreeParticle(ctrlEverEf);
            ctrlEverEf = null;
        }
        if (animFlag == tRoleAnim.kRoleAnimAtking)
        {
            SetRoleAnimation(tRoleAnim.kRoleAnimIdle);
        }
    }


    public void FreeBeCtrlParticles(CtrlSk sk)
    {
        JalralinParticle ef = null;
        // An entry is removed only when an effect is stored; an entry holding null stays.
        ctrlBuffers.TryGetValue(sk, out ef);
        if (ef != null)
        {
            FreeParticles(ef);
            ctrlBuffers.Remove(sk);
        }
    }

    #region sounds

    /// <summary>
    /// 角色战斗音效
    /// </summary>
    public enum tCharactorBattleSoundType
    {
        /// <summary>
        /// Member names become clip file names, so renaming one changes which clips load.
        /// </summary>
        touch = 0,
        atk,
        dmhit,
        hit,
        die,
    };

    protected Dictionary<tCharactorBattleSoundType, List<AudioClip>> charactorSounds = new Dictionary<tCharactorBattleSoundType, List<AudioClip>>();

    public void LoadRoleSound()
    {
        // Covers every member from touch (0) to die, relying on the values being contiguous.
        for (int i = 0; i < (int)tCharactorBattleSoundType.die + 1; i++)
        {
            int startIdx = 1;
            tCharactorBattleSoundType type = (tCharactorBattleSoundType)i;
            AudioClip temp = null;
            List<AudioClip> effs = new List<AudioClip>();
            while (true)
            {
                // Clips are numbered from 1 in bundle battle/cateName, e.g. sound/atk1 and
                // sound/atk2, until the first missing number; with atk1, atk2 and atk4 present,
                // two load.
                temp = (AudioClip)JalralinResLoaderManager.Shared().GetCacheAsset("battle/" + cateName, "sound/" + type.ToString()+startIdx, typeof(AudioClip));
                startIdx ++;
                if (temp != null)
                {
                    effs.Add(temp);
                }
                else
                {
                    break;
                }
            }
            // Each type gets a list, possibly empty, replacing any earlier load.
            charactorSounds[type] = effs;
        }
    }

    /// <summary>
    /// 获取角色某方面的攻击音效
    /// </summary>
    /// <param name="type">那方面</param>
    /// <param name="audioIdx">某个音效的索引， -1为随机</param>
    /// <returns></returns>
    public AudioClip GetAudioClipByTpe(tCharactorBattleSoundType type,int audioIdx = -1)
    {
        List<AudioClip> eflist = null;
        // A missing or empty list gives null.
        if (!charactorSounds.TryGetValue(type, out eflist) || eflist.Count == 0)
        {
            return null;
        }
        if (audioIdx == -1)
        {
            // -1 picks at random; the integer Range excludes its upper bound, so every index is
            // valid.
            return eflist[UnityEngine.Random.Range(0, eflist.Count)];
        }
        // Indices past the end return null; negative values other than -1 reach the indexer and
        // throw.
        if (audioIdx < eflist.Count)
        {
            return eflist[audioIdx];
        }
        return null;
    }
    #endregion

    /// <summary>
    /// 加载角色对应的ctrl下的所有特效
    /// </summary>
    public void LoadRoleParticles()
    {
        // Takes every GameObject in bundle battle/cateName whose name begins with cateName_ and
        // registers it with the effect controller.
        List<UnityEngine.Object> list = JalralinResLoaderManager.Shared().GetCacheAssets("battle/" + cateName, cateName + "_", typeof(GameObject));
        for (int i = 0, length = list.Count; i < length; i++)
        {
            GameObject o = (GameObject)list[i];
            string name = o.name;
            // Stops at the first name that is already registered, so the rest of the list is not
            // pushed.
            if (JalralinEffectCtrl.shared.ParticleContain(name))
            {
                break;
            }
            JalralinEffectCtrl.shared.PushPartclePrefab(name, o);
   
           
        }
    }
}

/*
 * Drives one battle hero: it gets a model, either borrowed from a city hero or instantiated, and
 * builds a JalralinBtModule (btNode) that holds its combat data. It then turns attack, hit, death
 * and camera keys sent by the model's animation into damage delivery, HP labels, particles and
 * sounds. All instances share the static animTimer counter. It goes up when an attack, hit or
 * death animation starts (ChangeAnimStateDelegate) or a roller animation begins, and down when the
 * matching finish key arrives; reaching zero notifies JalralinBattleCtrl. Start works on whatever
 * fbxModel holds when it runs, so Init must have replaced it first for the animation delegate to
 * reach this unit's own copy.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using DG.Tweening;

public class JalralinBtLogicCharactor : JalralinBtCharactor
{
    #region var
    /// <summary>
    /// Shared by every character, so it counts animations still running across the whole battle
    /// rather than per unit; InitStaticData resets it.
    /// </summary>
    protected static int _animTimer = 0;
    /// <summary>
    /// Set only when Init received a city hero whose model was borrowed; GetBackFbxModelToCity uses
    /// it to hand the model back.
    /// </summary>
    protected CityHero cityHero;

    [HideInInspector]
    public int _gmId = 0;
    [HideInInspector]
    public int curDmSpeed;
    [HideInInspector]
    public int tdMoveDistance = 1;
    [HideInInspector]
    public bool isAttacked = false;
    public UIHeroItem uiItem;
    [HideInInspector]
    protected BeHitInfo beHitInfo;

    /// <summary>
    /// Holds the position passed to Init when either coordinate is negative; in that case no
    /// navigation unit is created.
    /// </summary>
    public UnitPt waitCharactorPT;
    #endregion
    #region method
    protected struct BeHitInfo
    {
        public JalralinBtModule attacker;
        public DmFlag dmFlag;
    }
    /// <summary>
    /// Called by ChangeAnimStateDelegate when a tracked animation starts, and before the roller
    /// animation in the kEx_GH skill.
    /// </summary>
    public static void AddAnimTimer()
    {
        animTimer++;
    }
    /// <summary>
    /// Example: with two animations running, the first finish takes the count from 2 to 1 and stops
    /// a playing camera action; the second takes it to 0 and fires AnimTimerToZeroDelegate.
    /// </summary>
    public static void SubAnimTimer()
    {
        animTimer--;
        if (TECameraAction.shared.playing && animTimer == 1)
        {
            TECameraAction.shared.Stop();
        }

        if (animTimer == 0)
        {
            JalralinBattleCtrl.shared.AnimTimerToZeroDelegate();
        }
    }

    /// <summary>
    /// Needed because the counter is static and would otherwise carry leftover counts from one
    /// battle into the next.
    /// </summary>
    public static void InitStaticData()
    {
        _animTimer = 0;
    }
    public static int animTimer
    {
        get { return _animTimer; }
        // The setter only logs; a negative count gets a louder log line but is not clamped.
        set
        {
            _animTimer = value;
            if (_animTimer < 0)
            {
                JalralinDeBuger.Log("!!!!!!!!!!!!!!!!!!!!!!!!!animTimer" + _animTimer);
            }
            else
            {
                JalralinDeBuger.Log("animTimer" + _animTimer);
            }
        }
    }
    public int life
    {
        get
        {
            return btNode.life;
        }
    }
    protected override void Awake()
    {
        base.Awake();
    }
    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        fbxModel.animDelArr.Add(new JalralinCharacotrModel.AnimDelegate(animDelegate));
        fbxModel.ResetAnimCtrl(fbxController);
        if (fbxWController != null)
        {
            fbxModel.ResetWAnimCtrl(fbxWController);
        }
        SetRoleAnimation(tRoleAnim.kRoleAnimIdle);
        Vector3 rote = transform.localEulerAngles;
        rote.y = (_campSide == 0) ? 90 : 270;
        transform.localEulerAngles = rote;
        uiItem = BattleConfig.shared.MakeHpLinkTo(this);
        SetHeroShaderSate(0);
    }
    /// <summary>
    /// Places the unit (or stores its waiting position), chooses or builds the model, applies elite
    /// scaling, then creates btNode. Moves and curDmSpeed come from the config and module, so
    /// btNode is only usable after this call.
    /// </summary>
    public void Init(UnitEventDelegate callback, MapNav mapnav, int gId, UnitPt unitPos, int tileSize, int Pj, HeroPm baseCfg, List<HeroSkillPm> skLists, JalralinSkSwitch skSw, int playerSide, int GId,CityHero _cityHero)
    {
        Init(playerSide);
        _gmId = gId;

        if (unitPos.x >= 0 && unitPos.y >= 0)
        {
            InitBattleNaviUnit(callback, mapnav, unitPos, tileSize);
        }
        else
        {
            waitCharactorPT = unitPos;
        }
            

        // Reusing the city model: its path walk is stopped and its tweens killed so city movement
        // does not keep moving it during battle.
        if (_cityHero != null)
        {
            fbxModel = _cityHero.fbxModel;
            _cityHero.PathStop();
            fbxModel.DOKill(false);
            cityHero = _cityHero;
            // Layer 29 is the same layer GetBackFbxModelToCity sets when the model is returned.
            if (fbxModel.gameObject.layer != 29)
                fbxModel.SetDisLayer(29);
        }
        else
        {
            // fbxModel starts as a prefab reference and is replaced here by a private copy.
            fbxModel = (JalralinCharacotrModel)Instantiate(fbxModel);
            fbxModel.Init();
            // Elite units with isEPz above 1 raise Pj to at least isEPz; for example Pj 2 and
            // isEPz 4 gives 4, while Pj 5 stays 5.
            if (baseCfg.isElite && baseCfg.isEPz > 1)
            {
                Pj = (Pj > baseCfg.isEPz) ? Pj : baseCfg.isEPz;
            }
            {
                if (baseCfg.isHaveClothes)
                {
                    fbxModel.loadExSkin();
                    fbxModel.LoadParticleByLv(5, TEInstanceFunc.Instance()._gameQuality.isDisplayHeroEffect);

                }
                else
                {
                    // Skin search: try levels Pj down to 1. If even level 1 fails, try Pj up to 5.
                    // For Pj 3 the order is 3, 2, 1, then 3, 4, 5. If Pj is 0 or less, neither
                    // loop runs.
                    for (int i = Pj; i > 0; i--)
                    {
                        if (fbxModel.loadSkinByLv(i))
                        {
                            break;
                        }
                        else
                        {
                            if (i == 1)
                            {
                                for (int j = Pj; j <= 5; j++)
                                {
                                    if (fbxModel.loadSkinByLv(j))
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // Units whose cateName starts with "m" get no level particles; DoDm makes the
                    // same prefix check.
                    if (!cateName.StartsWith("m"))
                    {
                        fbxModel.LoadParticleByLv(Pj, TEInstanceFunc.Instance()._gameQuality.isDisplayHeroEffect);
                    }
                }
            }
        }

        // Parents the model under this unit and clears its local transform, so it sits at the
        // unit's origin no matter where the borrowed or new model was before.
        fbxModel.transform.parent = transform;
        fbxModel.transform.localPosition = Vector3.zero;
        fbxModel.transform.localEulerAngles = Vector3.zero;
        fbxModel.transform.localScale = Vector3.one;


        // Scales the bone uniformly by eScale; for example eScale 1.5 turns a scale of (1,1,1)
        // into (1.5,1.5,1.5).
        if (baseCfg.isElite)
        {
            if (fbxModel.bone != null)
            {
                Vector3 scale = fbxModel.bone.localScale;
                fbxModel.bone.localScale = new Vector3(scale.x * baseCfg.eScale,
                                                        scale.y * baseCfg.eScale,
                                                        scale.z * baseCfg.eScale);
            }
        }
        if (TESceneMagBase.GetManager() != null && TESceneMagBase.GetManager().GetFubenID() == -3 && playerSide == 1)
            fbxModel.GenNormalIsGolden();

        // Clears the last-hit record so the hit-sound key cannot use an attacker from an earlier
        // battle.
        beHitInfo.attacker = null;
        beHitInfo.dmFlag = DmFlag.DmFlagNone;
        maxMoves = baseCfg.moveStep;

        currMoves = maxMoves;


        // A fresh module is built on each Init. curDmSpeed is read only after btNode.Init has
        // filled it.
        btNode = new JalralinBtModule();
        btNode.Init(this, baseCfg, skSw, skLists);
        curDmSpeed = btNode.DmSpeed;

        SwitchToOrgSk();

    }


    /// <summary>
    /// Kept in selfParticles so that OnDestroy can return them to JalralinEffectCtrl.
    /// </summary>
    public void PutInitParticles(List<string> ptcs)
    {
        foreach (var tcs in ptcs)
        {
            var ptc = SpawnParticle(tcs);
            selfParticles.Add(ptc);
        }
    }

     /// <summary>
     /// Undoes the borrowing from Init: it drops this unit's animation delegate and restores the
     /// city controllers, parent, shader, visibility and layer. It then nulls fbxModel so this unit
     /// no longer drives it. The newly built delegate in Remove matches the stored one because
     /// delegate equality compares target and method.
     /// </summary>
     public void GetBackFbxModelToCity()
    {
        if (fbxModel != null && cityHero)
        {
            fbxModel.animDelArr.Remove(new JalralinCharacotrModel.AnimDelegate(animDelegate));
            fbxModel.ResetAnimCtrl(cityHero.fbxController);
            fbxModel.ResetWAnimCtrl(cityHero.fbxWController);
            fbxModel.ResetTransParent(cityHero.transform, true);
            fbxModel.SetHeroShaderSate(0);
            fbxModel.SetRenderEnabled(true);
            fbxModel.SetDisLayer(29);
            fbxModel = null;
        }
    }
    public void OnCompBattle()
    {
        // Stops any iTween move still running on this object when the battle completes.
        if (isMoving)
        {
            iTween.Stop(gameObject);
        }
        if (fbxModel != null)
        {
            fbxModel.OnCompBattle();
        }
    }
    public void SwitchToMagicSk()
    {
        btNode.SwitchToMagicSk();
    }
    public void SwitchToOrgSk()
    {
        btNode.SwitchToOrgSk();
    }
    #region 
    /// <summary>
    /// Runs when the death animation is set or on the free key. It unlinks the tile, raises
    /// EventHeroDeath and breaks both the control this unit applies and the control applied to it.
    /// </summary>
    private void FreeCharacter()
    {
        UnLinkTile();
        if (onUnitEvent != null)
        {
            onUnitEvent(this, CtrlEvent.EventHeroDeath, 2);
        }
        btNode.BreakBeCtrl(true);
        btNode.BreakCtrl(true);
    }
    #endregion
    #region monoBehavior
    protected override void OnDestroy()
    {
        if (uiItem != null)
        {
            Destroy(uiItem.gameObject);
            uiItem = null;
        }
        // Particles are freed only while the effect controller still exists; either way btNode is
        // dropped before base cleanup.
        if (JalralinEffectCtrl.shared != null)
        {
            foreach (var bufferP in bufferParticles)
            {
                JalralinEffectCtrl.shared.FreeParticle(bufferP.Value);
            }
            bufferParticles.Clear();
            bufferParticles = null;

            foreach (var selfP in selfParticles)
            {
                JalralinEffectCtrl.shared.FreeParticle(selfP);
            }
            selfParticles.Clear();
            selfParticles = null;
        }
        btNode = null;
        base.OnDestroy();
    }
    #endregion
    #region baibian
    public void ReadyForBattle()
    {
        currMoves = maxMoves;
    }
    public void SimMagicValue()
    {
        btNode.AddExMagic(() => { return; });
    }
    /// <summary>
    /// Advances the buffer timers, then frees particles whose buffers have ended; the list of
    /// changed nodes is not used here.
    /// </summary>
    public virtual void ActiveBufferTimer()
    {
        if (btNode != null)
        {
            List<BufferNode> list;
            JalralinBuffer.BufferTimer(btNode.buffer,out list);
            ReCheckBufferPartilces();
        }
    }
    /// <summary>
    /// With isAddFactor true, only entries of that type with a positive factor are removed; with
    /// false, only negative ones. Entries with a zero factor always stay. Matches are collected
    /// first, because removing during the foreach would break the enumeration.
    /// </summary>
    public void RemoveBuffer(JalralinBuffer.Type type, bool isAddFactor)
    {
        List<BufferNode> list = new List<BufferNode>();
        foreach (var b in btNode.buffer)
        {
            if ((b.type == type&&b.factor>0&&isAddFactor)||(b.type == type&&b.factor<0&&!isAddFactor))
            {
                list.Add(b);
            }
        }
        foreach (var b in list)
        {
            btNode.buffer.Remove(b);
        }
        ReCheckBufferPartilces();
    }
    /// <summary>
    /// A particle is kept while some buffer's skinName equals its key. The free pass is separate,
    /// since the dictionary cannot change while it is enumerated.
    /// </summary>
    public void ReCheckBufferPartilces()
    {
        Dictionary<string, JalralinParticle> freeBuffer = new Dictionary<string, JalralinParticle>();
        foreach (var buffer in bufferParticles)
        {
            bool isLive = false;
            foreach (var ext in btNode.buffer)
            {
                if (buffer.Key == ext.skinName)
                {
                    isLive = true;
                    break;
                }
            }
            if (!isLive)
            {
                freeBuffer.Add(buffer.Key,buffer.Value);
            }
        }

        foreach (var gb in freeBuffer)
        {
            bufferParticles.Remove(gb.Key);
            JalralinEffectCtrl.shared.FreeParticle(gb.Value);
        }
    }
    public override void Reset(bool myTurn)
    {
        base.Reset(myTurn);
        BattleRest();
    }
    public void BattleRest()
    {
        btNode.Reset();
    }
    /// <summary>
    /// Movable only when awake (Sleep returns 0), not move-limited and with moves left.
    /// </summary>
    public bool CanMoveState()
    {
        return btNode.Sleep() == 0 &&
                !btNode.LimitMove() &&currMoves!=0;
    }
    /// <summary>
    /// Picks the label colour. A non-negative value on the attacker side, any heal type, or a
    /// non-negative Sk_ChangHp shows the therapy colour. Example: DoBeHit passes isBeAtker true, so
    /// -30 of Sk_Wl shows the attack colour, while AtkerHit passes false, so +10 shows the therapy
    /// colour. Sk_None with a negative value shows nothing.
    /// </summary>
    public void ShowUIHp(int v,bool bj,SkTrigger.SkType type,bool isBeAtker)
    {
        if (v >= 0 && !isBeAtker ||type == SkTrigger.SkType.Sk_Zl||  type == SkTrigger.SkType.Sk_ZlByHp || (v >= 0 && type == SkTrigger.SkType.Sk_ChangHp))
        {
            uiItem.ValueTo(v, BattleConfig.shared.lbTherapyColor, bj);
        }
        else if (type == SkTrigger.SkType.Sk_Wl)
        {
            uiItem.ValueTo(v, BattleConfig.shared.lbAttackColor, bj);
        }
        else if (type == SkTrigger.SkType.Sk_Fs)
        {
            uiItem.ValueTo(v, BattleConfig.shared.lbMagicColor, bj);
        }
        else if (type == SkTrigger.SkType.Sk_TrueDm)
        {
            uiItem.ValueTo(v, BattleConfig.shared.lbRealHarmColor, bj);
        }
        else if (type != SkTrigger.SkType.Sk_None)
        {
            uiItem.ValueTo(v, BattleConfig.shared.lbAttackColor, bj);
        }
    }
    /// <summary>
    /// Applies one hit node: it measures the life change, shows a label or marker, posts tips,
    /// picks a hit or death animation, notifies the attacker and returns the node to the pool.
    /// </summary>
    public void DoBeHit(HitNode doHitNode)
    {
        if (fbxModel == null || JalralinBattleCtrl.shared == null)
        {
            return;
        }
        doHitNode.useCout++;
        JalralinBattleCtrl.shared.BeAttackerHitMessage(doHitNode);
        // tmpLife becomes the life delta; for example life 100 dropping to 70 gives -30.
        int tmpLife = life;
        btNode.DoBeHitData(doHitNode);
        tmpLife = life - tmpLife;

        beHitInfo.attacker = doHitNode.atker;
        beHitInfo.dmFlag = doHitNode.flag;
        if (doHitNode.isImmune)
        {
            uiItem.ShowText("$", BattleConfig.shared.lbRealHarmColor);
        }

        // A miss that changed no life shows a marker text instead of a number.
        if (doHitNode.isMissHitLife && tmpLife == 0)
        {
            uiItem.ShowText("#", BattleConfig.shared.lbRealHarmColor);
        }
        else
        {
            ShowUIHp(tmpLife, doHitNode.bj, doHitNode.lifeType, true);
        }
        // Tips are posted only after the new-player help and guide step 12 are done, and each tip
        // only if it is not already shown.
        if (TENewHelpManager.Manager().NewHelpIsFinish && TEGuideManager.Manager().StepFinish(12))
        {
            if (!UIBattle.shared.tipsManager.IsShow("CSSD"))
                UIBattle.shared.tipsManager.AddNewmultipletTips("CSSD");

            if (doHitNode.bj)
            {
                if (!UIBattle.shared.tipsManager.IsShow("BJ"))
                    UIBattle.shared.tipsManager.AddNewmultipletTips("BJ");
            }
            // Each damage-part key with a positive value adds a tip named after that key, except
            // FSYS, WLYS and TRUE.
            foreach (var d in doHitNode.dmP.Keys)
            {
                float value = 0;
                doHitNode.dmP.TryGetValue(d, out value);
                if (value > 0)
                {
                    if (!UIBattle.shared.tipsManager.IsShow(d.ToString()))
                        if (d != HitNode.DmPType.FSYS && d != HitNode.DmPType.WLYS && d != HitNode.DmPType.TRUE)
                            UIBattle.shared.tipsManager.AddNewmultipletTips(d.ToString());
                }
            }
            UIBattle.shared.ShowFightTips();
        }
        // Heal hits and zero-value heals skip all hit and death animation.
        if ((tmpLife == 0 && doHitNode.lifeType == SkTrigger.SkType.Sk_Zl)||doHitNode.lifeType == SkTrigger.SkType.Sk_ZlByHp)
        {
            //不作处理
        }
        else
        {
            if (tmpLife < 0)
            {
                if (doHitNode.bj)
                {
                    TECameraAction.shared.PlayTimeScale();
                }
                if (life <= 0)
                {
                    // In demo mode a lethal hit instead resets life to 20% of max; for example
                    // maxLife 500 gives 100.
                    if (JalralinBattleCtrl.shared._btAmbient._type == JalralinBtAmbient.AmbientType.kDemoMod)
                    {
                        btNode.life = (int)(btNode.maxLife*0.2f);
                        uiItem.UpdateHpSprite();
                    }
                    else
                    {
                        // During an attack or hit animation, death is not started here;
                        // OnAttackDone and OnHitDone check for zero life and start it when those
                        // animations end.
                        if (animFlag != tRoleAnim.kRoleAnimAtk && animFlag != tRoleAnim.kRoleAnimHit)
                        {
                            // A paused animator would never reach the death keys, so it is resumed
                            // first.
                            if (fbxModel.animator.speed == 0)
                            {
                                fbxModel.animator.speed = 1;
                            }
                            SetRoleAnimation(tRoleAnim.kRoleAnimDeath);
                            SetHeroShaderSate(3);
                        }
                    }
                }
                else if (!CurAnimIsNamed("hit"))
                {
                    // A paused animator gets no hit animation, so no animation count is added that
                    // could not be finished.
                    if (fbxModel != null && fbxModel.animator.speed == 0)
                    {
                        //不作处理
                    }
                    else
                    {
                        SetRoleAnimation(tRoleAnim.kRoleAnimHit);
                        SetHeroShaderSate(3);
                    }
                }
            }
        }
        // Buffer damage has no attacker body to notify or hit particles to spawn.
        if (doHitNode.flag != DmFlag.DmFlagBuffer)
        {
            doHitNode.atker.body.AtkerHit(doHitNode);
            HitParticles(doHitNode.atker.body, doHitNode, life);
        }

        if (doHitNode.cleanBuffer.Count > 0)
        {
            ReCheckBufferPartilces();
        }

        // Must come last: the node goes back to the pool and is not used after this.
        if (HitNodePool.shared.Free(doHitNode))
        {
        }
    }
    /// <summary>
    /// Runs on the attacker, called from the target's DoBeHit, and shows the attacker's own HP
    /// change. An idle attacker left at zero life starts its death here.
    /// </summary>
    protected void AtkerHit(HitNode hitNode)
    {
        if (hitNode.atkHp != 0)
        {
            ShowUIHp(hitNode.atkHp, false, hitNode.lifeType, false);
        }
        if (btNode != null && life == 0 && animFlag == tRoleAnim.kRoleAnimIdle)
        {
            SetRoleAnimation(tRoleAnim.kRoleAnimDeath);
            SetHeroShaderSate(3);
        }
    }
    public bool CanDm()
    {
        if (isAttacked)
        {
            return false;
        }
        if (btNode.Sleep() != 0)
        {
            return false;
        }
        if (!btNode.CanAttack())
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Requires dmList to hold at least one entry when skP.dirPos is null. A self-target or a
    /// directional skill faces the default side (90 or 270 degrees), otherwise the unit turns
    /// toward its first target.
    /// </summary>
    protected void FaceToTarget()
    {
        if (btNode.skP.dirPos == null)
        {
            JalralinBtModule fcTg = btNode.dmList[0];
            if (fcTg == btNode)
            {
                transform.DORotate(new Vector3(0, (CampSide == 0) ? 90 : 270, 0), 0.5f).SetEase(Ease.InOutQuart);
            }
            else
            {
                transform.DOLookAt(fcTg.body.transform.position, 0.7f);
            }
        }
        else
        {
            transform.DORotate(new Vector3(0, (CampSide == 0) ? 90 : 270, 0), 0.5f).SetEase(Ease.InOutQuart);
        }
    }
    /// <summary>
    /// 攻击计划
    /// </summary>
    public void DoDm()
    {
        // Hit nodes are built before the attack animation starts, because its damage keys call
        // SendDoHitNode, which reads btNode.attackNode.
        isAttacked = true;
        FaceToTarget();
        {
            BuildTargetsHitNode();
        }

        int idx = (int)btNode.choseSkIdx;
        SetRoleAnimation(tRoleAnim.kRoleAnimAtk, idx);
        if (btNode.body.cateName.StartsWith("m"))
        {
        }
        else if (btNode.choseSkIdx > 1)
        {
            JalralinBattleCtrl.shared.CharactorSkillFight(this, btNode.dmList);
        }
    }
    /// <summary>
    /// Builds hit nodes for dmList and may start the big camera once per battle. A target counts as
    /// killed when beAtkHp plus its life equals 0. Example: life 20 and beAtkHp -20 gives 0, and a
    /// ratio of -0.2 passes the below-0.3 test. If the power test also passes, the camera plays at
    /// once; otherwise tgCount grows, and killing as many targets as side 1 has units also plays
    /// it.
    /// </summary>
    public void BuildTargetsHitNode()
    {
        btNode.GenAttackNode(btNode.dmList, DmFlag.DmFlagNormal, false);
        int fbId = 0;
        if (!JalralinBattleCtrl.shared.debugState)
        {
            fbId = TESceneMagBase.GetManager().GetFubenID();
        }
        if (!TECameraAction.shared.isPlayedBigCamera)
        {
            if (fbId == -2 || CampSide != 1)
            {
                bool canPlayCamerAction = false;
                int tgCount = 0;
                foreach (var hitnode in btNode.attackNode.tgHitNodes)
                {
                    var beAtker = hitnode.beAtker.body;
                    if (hitnode.beAtkHp + hitnode.beAtker.life == 0)
                    {
                        if ((hitnode.beAtkHp/(float)hitnode.beAtker.maxLife) < 0.3f
                           &&beAtker.btNode.power / btNode.power > 0.6f)
                        {
                            canPlayCamerAction = true;
                            break;
                        }
                        tgCount++;
                    }
                }
                // Outside debug, the camera is withheld until guide step 0 is finished.
                if (!JalralinBattleCtrl.shared.debugState && !TEGuideManager.Manager().StepFinish(0))
                {
                    return;
                }
        
                if (canPlayCamerAction
                    || JalralinBattleCtrl.shared.units[1].Count == tgCount)///把对方英雄都打死了 拉镜头
                {
                    const float delay = 1f;
                    const float move = 2f;
                    const float bigScale = 0.7f;
                    TECameraAction.shared.Play(this,delay,move,bigScale);
                }
            }
            
        }
    }

    /// <summary>
    /// 参数由动作片段调用，第一参数即给战斗脚本标记，便于进行战斗计算（平砍依次累加，技能的指标也依次累加）当前进行的伤害，飞行道具的抛射物也通过该参数调用获取
    /// </summary>
    /// <param name="idx">
    /// a:平砍
    /// 0:普通格挡，1、2、3依次为三点粒子，most：大招
    /// </param>
    public void SendDoHitNode(int idx)
    {
        JalralinParticle dmP = DmParticle(btNode.choseSkIdx, idx);
        if (fbxModel.throwWp != null && dmP != null)
        {
            fbxModel.throwWp.Init(this, btNode.attackNode.tgHitNodes, btNode.skP.skSpeed, dmP);
        }
        else if (dmP != null && dmP.isBullet)
        {
            JalralinBullet bullet = dmP.GetComponent<JalralinBullet>();
            bullet.Init(btNode.attackNode.tgHitNodes, btNode.skP.skSpeed, dmP);
        }
        else
        {
            btNode.attackNode.ActiveNormal(false,idx);
        }
    }
    public void PlayAllBeHit(int skIdx, int idx)
    {

        foreach (var dl in btNode.dmList)
        {
            dl.body.AllHitParticle(cateName, skIdx, idx);
        }
    }
    /// <summary>
    /// The ready particle is assumed to exist; only when it carries a JalralinDirAttack does it
    /// also receive the targets.
    /// </summary>
    public void PlayReadyAttker(int skIdx, int idx)
    {
        JalralinParticle p = ReadyParticle(skIdx, idx);
        JalralinDirAttack da = p.GetComponent<JalralinDirAttack>();
        if (da != null)
        {
            da.Init(this, btNode.attackNode.tgHitNodes, p);
        }
    }
    /// <summary>
    /// The first element of skP.exSk encodes the operation type; a null list means kEx_None.
    /// </summary>
    public tExOpSkTpye OpMagicSkFlag()
    {
        if (btNode.skP.exSk == null)
        {
            return tExOpSkTpye.kEx_None;
        }
        else
            return (tExOpSkTpye)btNode.skP.exSk[0];
    }
    /// <summary>
    /// Unlike the overload above, this reads skLists directly and has no null check.
    /// </summary>
    public tExOpSkTpye OpMagicSkFlag(int skdIdx)
    {
        return (tExOpSkTpye)btNode.skLists[skdIdx].exSk[0];
    }
    /// <summary>
    /// Returns the mode actually carried out, or kEx_None when the target or state is refused, so
    /// the caller can tell whether the skill went off.
    /// </summary>
    public tExOpSkTpye PlayMagicSkill(MonoBehaviour target)
    {
        tExOpSkTpye mod = OpMagicSkFlag();
        if (mod == tExOpSkTpye.kEx_None)
        {
            return mod;
        }
        List<int> sguide = btNode.skP.exSk;

        switch (mod)
        {
            case tExOpSkTpye.kEx_YXHW://角色交换
                    JalralinBtLogicCharactor other = (target as JalralinBtLogicCharactor);
                    // The swap needs a different unit of the same camp and this unit awake. On
                    // arrival, the particle callback swaps both map positions and breaks the other
                    // unit's control.
                    if (other != this && other.CampSide == CampSide && btNode.Sleep() == 0)
                    {
                        var ptc1 = SpawnParticle(cateName + "_mv_1");
                        ptc1.AnimTo(other.gameObject.transform.position, delegate()
                        {
                            CancelSelect();
                            // The old index is saved first because SetUnitPosByMapIdx moves this
                            // unit's node.
                            int tmpIdx = naviUnit.node.idx;
                            SetUnitPosByMapIdx(other.naviUnit.node.idx, true);
                            other.SetUnitPosByMapIdx(tmpIdx, true);
                            other.btNode.BreakCtrl(true);
                            other.btNode.BreakBeCtrl(true);
                            SpawnParticle(cateName + "_mv_0");
                            onUnitEvent(this, CtrlEvent.EvenetUnlockInPut, 1);
                            onUnitEvent(this, CtrlEvent.EventOpMagicCanNotBattleFinish, 1);
                        });

                    }
                    else
                    {
                        mod = tExOpSkTpye.kEx_None;
                        onUnitEvent(this, CtrlEvent.EventOpMagicCanNotBattleFinish, 1);
                    }
                    break;
            case tExOpSkTpye.kEx_ZY://占一块地
                    JalralinBtTile toTile = (target as JalralinBtTile);
                    // The occupy move needs an empty tile and an awake unit.
                    // EventOpMagicCanNotBattleFinish is raised on both outcomes.
                    if (toTile.units.Count == 0 && btNode.Sleep() == 0)
                    {
                        var ptc2 = SpawnParticle(cateName + "_mv_1");
                        ptc2.AnimTo(toTile.transform.position, delegate()
                        {
                            CancelSelect();
                            SetUnitPosByMapIdx(toTile.idx, true);
                            SpawnParticle(cateName + "_mv_0");
                            onUnitEvent(this, CtrlEvent.EvenetUnlockInPut, 1);
                        });

                    }
                    else
                    {
                        mod = tExOpSkTpye.kEx_None;
                    }
                    onUnitEvent(this, CtrlEvent.EventOpMagicCanNotBattleFinish, 1);
                    break;
            case tExOpSkTpye.kEx_GH://英雄换位
                    int targetIdx = 0;
                    JalralinBtLogicCharactor tg = target as JalralinBtLogicCharactor;
                    // isChange is true when GetPtByDir finds no point; the target is then moved to
                    // targetIdx.
                    bool isChange = (!SkTrigger.GetPtByDir(unitPos, CampSide != 0, 5, 1, out targetIdx));
                    if (btNode.Sleep() == 0)
                    {
                        PlayToSkillDm(target, sguide, ref mod);
                        
                        BattleRest();//归0
                        CancelSelect();
                        if (isChange)
                        {
                            tg.SetUnitPosByMapIdx(targetIdx, false);
                            tg.btNode.BreakCtrl(true);
                            tg.btNode.BreakBeCtrl(true);
                        }
                        var ptc = SpawnParticle(cateName + "_mv_0");
                        ptc.TimerPlay(1.0f, delegate()
                        {
                            var rollPtc = SpawnParticle(cateName + "_mv_1");
                            // Balanced by SubAnimTimer in the roller completion callback, so the
                            // battle waits for the roller animation.
                            AddAnimTimer();
                            StartCoroutine(rollPtc.PlayRollerAnim(tg, fbxModel._rollerTran, 1.05f, 0.3f, 0.1f, delegate()
                            {
                                SubAnimTimer();
                                onUnitEvent(this, CtrlEvent.EvenetUnlockInPut, 1);
                            }));

                        });
                    }
                    // Set after the branch, so kEx_SkPlay is returned whatever PlayToSkillDm set
                    // and whether or not the unit was awake.
                    mod = tExOpSkTpye.kEx_SkPlay;
                    break;
            case tExOpSkTpye.kEx_SkPlay:
                PlayToSkillDm(target, sguide, ref mod);
                break;
        }
        return mod;
    }
    /// <summary>
    /// opSk[1] is the trigger type. Same-camp targets are accepted for kEx_WorthSkill and
    /// kEx_SelfOneLowHp, other-camp targets for kEx_TgOneLowHp and kEx_TgOneHighHp. Example:
    /// kEx_TgOneLowHp on an ally is refused and flag becomes kEx_None.
    /// </summary>
    void PlayToSkillDm(MonoBehaviour target, List<int> opSk, ref tExOpSkTpye flag)
    {
        JalralinBtLogicCharactor tmpTg = (target as JalralinBtLogicCharactor);
        tExSkTriggerType dmTriggerType = (tExSkTriggerType)opSk[1];
        bool isEnableTg = tmpTg._campSide == CampSide &&
            (dmTriggerType == tExSkTriggerType.kEx_WorthSkill ||
               dmTriggerType == tExSkTriggerType.kEx_SelfOneLowHp);
               
        if (!isEnableTg)
        {
            isEnableTg = tmpTg._campSide != CampSide && (dmTriggerType == tExSkTriggerType.kEx_TgOneLowHp
                || dmTriggerType == tExSkTriggerType.kEx_TgOneHighHp);
        }
        if (isEnableTg && btNode.Sleep() == 0)
        {
            PlayBaseSk(tmpTg.btNode);
        }
        else
        {
            flag = tExOpSkTpye.kEx_None;
        }
    }
    /// <summary>
    /// Narrows dmList to the single chosen target before DoDm builds hit nodes from it.
    /// </summary>
    protected void PlayBaseSk(JalralinBtModule beHit)
    {
        JalralinBattleCtrl.shared.HeroAnimPlaying++;
        btNode.dmList.Clear();
        btNode.dmList.Add(beHit);
        DoDm();
    }
    #endregion
    #region event
    //btFbxModel dispath
    private void OnAttackDone()
    {
        // BehaviorDelegate returns true when a control buffer keeps the unit attacking; only
        // otherwise does it go back to idle.
        if (!BehaviorDelegate(tDelType.kDel_AnimDmDone))
        {
            if (animFlag == tRoleAnim.kRoleAnimAtk || animFlag == tRoleAnim.kRoleAnimAtking)
            {
                SetRoleAnimation(tRoleAnim.kRoleAnimIdle);
            }
        }

        if (life == 0)
        {
            SetRoleAnimation(tRoleAnim.kRoleAnimDeath);
            SetHeroShaderSate(3);
        }
        else if (life < 0)
        {
            JalralinDeBuger.Log("攻击计算有误");
        }
        // Balances the count added when the attack animation started.
        SubAnimTimer();

        if (btNode.isEnableMagicSkState)
        {
            onUnitEvent(this, CtrlEvent.EventMagicSkFinish, 1);
        }
    }
    private void OnHitDone()
    {
        if (!BehaviorDelegate(tDelType.kDel_AnimHitDone))
        {
            SetRoleAnimation(tRoleAnim.kRoleAnimIdle);
        }
        if (life == 0)
        {
            SetRoleAnimation(tRoleAnim.kRoleAnimDeath);
            SetHeroShaderSate(3);
        }
    }
    private void OnDeathDone()
    {
        SetHeroShaderSate(6);
        // The delay is divided by the time scale; for example a scale of 2 gives 0.2 seconds.
        // OnCompDeath then ends the death's count.
        TEPublicFunc.DoNullBackcall(0.4f / JalralinRootCtrl.timeScale, delegate()
        {
            OnCompDeath();
        });
    }
    private void ExFreeCharacter()
    {
        FreeCharacter();
        OnCompDeath();
    }
    private void OnCompDeath()
    {
        SubAnimTimer();
    }
    #endregion
    #region animDelegate
    /// <summary>
    /// Counts one animation per change into attack, hit or death. Hit to death adds nothing. Attack
    /// to hit adds nothing and returns true to mark no sub effect. Setting the same state again
    /// adds nothing. Entering death always runs FreeCharacter at once.
    /// </summary>
    protected override bool ChangeAnimStateDelegate(tRoleAnim old, tRoleAnim n)
    {
        bool isNoSubEffect = false;
        if (n == tRoleAnim.kRoleAnimAtk || n == tRoleAnim.kRoleAnimDeath || n == tRoleAnim.kRoleAnimHit)
        {
            if (old == tRoleAnim.kRoleAnimHit && n == tRoleAnim.kRoleAnimDeath)
            {
                //no Add;
            }
            else if (old == tRoleAnim.kRoleAnimAtk && n == tRoleAnim.kRoleAnimHit)
            {
                isNoSubEffect = true;
            }
            else if (old != n)
            {
                 AddAnimTimer();
            }
        }
        if (n == tRoleAnim.kRoleAnimDeath)
        {
            FreeCharacter();
        }

        return isNoSubEffect;
    }
    protected override void animDelegate(int f)
    {
        base.animDelegate(f);
        JalralinBattleCtrl ss = JalralinBattleCtrl.shared;
        // After the battle ends no key is handled, which keeps keys arriving from other units from
        // lowering the shared counter.
        if (ss.state == BtState.EndBattle)
        {
            return;
        }//关卡结束，不进行动画相关的到对方的容易减计数器，造成bug
        // Range keys are tested from the highest base down, so each >= test takes the offsets
        // above its base. Example: kRoleAnimKeyDm + 2, below kRoleAnimKeyMulDm, calls
        // SendDoHitNode(2).
        tHeroAnimKey key = (tHeroAnimKey)f;
        if (key >= tHeroAnimKey.kRoleAnimKeyWorldNotify)
        {
            // The offset above kRoleAnimKeyWorldNotify goes to the weapon animation controller as
            // its flag.
            fbxModel.SetWAnimFlag((int)key - (int)tHeroAnimKey.kRoleAnimKeyWorldNotify);
        }
        else if (key == tHeroAnimKey.kRoleAnimKeyAtkChangeStateFinish)
        {
            SetHeroShaderSate(0);
        }
        else if (key >= tHeroAnimKey.kRoleAnimKeyAtkChangeBefroEffect)
        {
            byte idx = (byte)(key - tHeroAnimKey.kRoleAnimKeyAtkChangeBefroEffect);
            SetHeroShaderSate(idx);
        }
        else if (key >= tHeroAnimKey.kRoleAnimKeyFollow)
        {
            byte floowKey = (byte)(key - tHeroAnimKey.kRoleAnimKeyFollow);
            // The offset selects an entry of fbxModel.camPt for the camera path.
            ss.btMainCamera.FloowTransPathToRun(fbxModel.camPt[floowKey]);
        }
        else if (key == tHeroAnimKey.kRoleCamActionFinish)
        {
            ss.btMainCamera.ToOrgParent();
        }
        else if (key == tHeroAnimKey.kRoleSelect)
        {
            TEMusicManger.PlaySoundEffect(GetAudioClipByTpe(tCharactorBattleSoundType.touch), false);
        }
        else if (key == tHeroAnimKey.kRoleAnimKeyMusicDie)
        {
            TEMusicManger.PlaySoundEffect(GetAudioClipByTpe(tCharactorBattleSoundType.die), false);
        }
        else if (key == tHeroAnimKey.kRoleAnimKeyMusicHit)
        {
            TEMusicManger.PlaySoundEffect(GetAudioClipByTpe(tCharactorBattleSoundType.hit), false);
            if (beHitInfo.dmFlag == DmFlag.DmFlagNormal)
            {
                // Attacker sounds are indexed by choseSkIdx minus 1.
                TEMusicManger.PlaySoundEffect(beHitInfo.attacker.body.GetAudioClipByTpe(tCharactorBattleSoundType.dmhit, (int)(btNode.choseSkIdx - 1)), false);
            }
            else if (beHitInfo.dmFlag == DmFlag.DmFlagBoom || beHitInfo.dmFlag == DmFlag.DmFlagBoxBoom)
            {
                TEMusicManger.PlaySoundEffect(ss.GetPublicSound("boom"), false);
            }
            else if (beHitInfo.dmFlag == DmFlag.DmFlagJBoom)
            {
                TEMusicManger.PlaySoundEffect(ss.GetPublicSound("jBoom"), false);
            }
        }
        //slow in slow out
        else if (key == tHeroAnimKey.kRoleAnimKeyAtkDieUp)
        {
            // The die-up key slows animation to 0.05; the die-down key brings it back up to 0.6.
            TECameraAction.shared.AnimTimeScale(0.05f);
        }
        else if (key == tHeroAnimKey.kRoleAnimKeyAtkDieDown)
        {
            TECameraAction.shared.AnimTimeScale(0.6f);

        }
        else if (key == tHeroAnimKey.kRoleAnimKeyAtkFinish)
        {
            OnAttackDone();
        }
        else if (key == tHeroAnimKey.kRoleAnimKeyFree)
        {
            ExFreeCharacter();
        }
        else if (key >= tHeroAnimKey.kRoleAnimKeyAtkBegin)
        {
            TEMusicManger.PlaySoundEffect(GetAudioClipByTpe(tCharactorBattleSoundType.atk, (int)(btNode.choseSkIdx - 1)), true);
        }
        else if (f >= 200)
        {
            // keys in this range are not handled here
        }
        else if (key >= tHeroAnimKey.kRoleAnimKeyMulDm)
        {
            byte idx = (byte)(key - tHeroAnimKey.kRoleAnimKeyMulDm);
            SendDoHitNode((int)idx);
        }
        else if (key >= tHeroAnimKey.kRoleAnimKeyDm)
        {
            byte idx = (byte)(key - tHeroAnimKey.kRoleAnimKeyDm);
            SendDoHitNode((int)idx);
        }
        else if (key >= tHeroAnimKey.kRoleAnimKeyReadyDmP)
        {
            byte idx = (byte)(key - tHeroAnimKey.kRoleAnimKeyReadyDmP);
            PlayReadyAttker((int)btNode.choseSkIdx, idx);
        }
        else if (key >= tHeroAnimKey.kRoleAnimKeyAllBeHitP)
        {
            byte idx = (byte)(key - tHeroAnimKey.kRoleAnimKeyAllBeHitP);
            PlayAllBeHit((int)btNode.choseSkIdx, idx);
        }

        else if (key == tHeroAnimKey.kRoleAnimKeyHit)
        {
            // The hit animation's count is released here, after OnHitDone has picked idle,
            // continued attacking or death.
            OnHitDone();
            SubAnimTimer();
        }
        else if (key == tHeroAnimKey.kRoleAnimKeyDie)
        {
            OnDeathDone();
        }
    }
    #endregion
    #region 动画声音选择
    /// <summary>
    /// Plays the select sound by sending the kRoleSelect key straight to animDelegate.
    /// </summary>
    public void SelectHero(bool showMove)
    {
        if (showMove)
        {
            ShowMoveTiles();
        }

        showTgRange();

        naviUnit.node.IsShowMove = false;

        animDelegate((int)tHeroAnimKey.kRoleSelect);
    }
    public List<int> GetOpSk()
    {
        return btNode.skP.exSk;
    }
    public void CancelSelect()
    {
        HideTgRange();
        naviUnit.node.HideNeighbours();
    }
    #endregion
    /// <summary>
    /// Acts only while the module has a control buffer. For attack-done it keeps the unit in the
    /// attacking loop while it lives and any target still has life. For hit-done it does so while
    /// it lives. A true result tells the caller not to return to idle.
    /// </summary>
    protected override bool BehaviorDelegate(tDelType type)
    {
        bool isCtrl = false;
        if (btNode.ctrlBuffer.Count > 0)
        {
            switch (type)
            {
                // Shift breaks the control this unit applies; the result stays false.
                case tDelType.kDel_Shift://强占的降低自己的体力也需要重新表现
                    btNode.BreakCtrl(true);
                    break;
                case tDelType.kDel_AnimDmDone:
                    if (life == 0)
                    {
                        break;
                    }
                    foreach (var ks in btNode.dmList)
                    {
                        if (ks.life > 0)
                        {
                            if (animFlag != tRoleAnim.kRoleAnimAtking)
                            {
                                SetRoleAnimation(tRoleAnim.kRoleAnimAtking);
                            }
                            isCtrl = true;
                            break;
                        }

                    }
                    break;
                case tDelType.kDel_AnimHitDone:
                    if (life == 0)
                    {
                        break;
                    }
                    if (btNode.ctrlBuffer.Count > 0)
                    {
                        if (animFlag != tRoleAnim.kRoleAnimAtking)
                        {
                            SetRoleAnimation(tRoleAnim.kRoleAnimAtking);
                        }
                        isCtrl = true;
                    }
                    break;
            }
        }
        return isCtrl;
    }
    #endregion
}

/*
 * Drives the active (magic) skill of battle heroes. ActiveMagicSkill switches a hero into its
 * magic skill, either firing at once or entering a targeting state. For targeting,
 * ActiveOpMagicSkillState marks candidate units or tiles with "tgMagic" particles, and
 * DoOpMagicForTarget plays the skill on the chosen one. The Cancel and Finish methods restore the
 * hero and the UI state. All marker and ready particles live in opParticles until freed through
 * JalralinEffectCtrl.
 */
using UnityEngine;
using System.Collections.Generic;

//处理主动技能

public class JalralinMagicCtrl {

	public delegate void MagicDelegate();

	public List<MagicDelegate> OnOpMagicSkFinish;
	/// <summary>
	/// Keys are "tgt" plus a target's instance id for target markers, and a hero's instance id plus
	/// "rdp" for that hero's ready-state particle.
	/// </summary>
	protected Dictionary<string,JalralinParticle> opParticles;
	private JalralinBattleCtrl _battleCtrl;
	/// <summary>
	/// The hero currently waiting for a target. ActiveMagicSkill cancels it when another hero
	/// activates, and CleanMagicParticles resets it to null.
	/// </summary>
	public JalralinBtLogicCharactor _activeMagicHero;





	public JalralinMagicCtrl(JalralinBattleCtrl btCtrl) {
		_battleCtrl = btCtrl;
		OnOpMagicSkFinish = new List<MagicDelegate>();
		opParticles = new Dictionary<string,JalralinParticle> ();
	}


	/// <summary>
	/// Runs the finish callbacks list down and frees every tracked particle, both markers and ready
	/// particles.
	/// </summary>
	protected void OnDestroy() {
		OnOpMagicSkFinish.Clear();
		OnOpMagicSkFinish = null;
		foreach (var item in opParticles) {
			JalralinEffectCtrl.shared.FreeParticle(item.Value);		
		}
		opParticles.Clear();
	}

	/// <summary>
	/// Cancels every hero in tmpArr that is waiting for a target, and resets the skill UI only for
	/// the player's own heroes.
	/// </summary>
	public void CancelActiveMagic(List<JalralinBtLogicCharactor> tmpArr, bool isSelfHeros){	//清除定点主动技能状态
		for (int i = 0; i < tmpArr.Count; i++) {
			JalralinBtLogicCharactor h = tmpArr[i];
			if (h.btNode.GetCurMagicState() == tMagicActState.kOpMagic) {
				CancelOpMagicSkill(h);
				if (isSelfHeros) {
					UIBattle.shared.SetSkillStatu(h.GetInstanceID(), 0);
				}
			}
		}
		CleanMagicParticles();
	}



	/// <summary>
	/// exSk is laid out as [op type, trigger type, then tile codes]. Tile-triggered skills mark the
	/// listed tiles, and all others mark units taken from the damage list or from a whole camp.
	/// </summary>
	public void ActiveOpMagicSkillState(JalralinBtLogicCharactor hero) {
		if (!hero.btNode.HasOpMagicSk())
			return;

		List<int> exSk = hero.btNode.skP.exSk;
		tExSkTriggerType tgType = (tExSkTriggerType)exSk[1];
		tExOpSkTpye opType = (tExOpSkTpye)exSk[0];
        if (tgType == tExSkTriggerType.kEx_WithTile)
        {
            for (int i = 2; i < exSk.Count; i++)
            {
                // Each tile code packs x times 100 plus y. Example: 1203 gives x 12, y 3, which is
                // map index 12 + 3 * nodesXCount.
                int x = exSk[i] / 100;
                int y = exSk[i] % 100;
                JalralinTileNode node = _battleCtrl.mapCtrl[x + y * _battleCtrl.mapCtrl.nodesXCount];
                LinkMagicTarget(hero, node,node.transform);
            }
        }
        else
        {
            int targetCampSide = 1;
            if (tgType == tExSkTriggerType.kEx_SelfWithOther || tgType == tExSkTriggerType.kEx_Self || tgType == tExSkTriggerType.kEx_SelfOneLowHp)
            {
                targetCampSide = hero.CampSide;
            }
            else {
                // Camp sides are 0 and 1, so this selects the other side.
                targetCampSide = (hero.CampSide + 1) % 2;
            }
			
            hero.btNode.GetDmList(true);//不选择死亡目标	
            hero.showTgRange();
			hero.btNode.magicTg.Clear();
            if (opType == tExOpSkTpye.kEx_YXHW){
                foreach (JalralinBtLogicCharactor role in JalralinBattleCtrl.shared.units[targetCampSide])
                {
                    if (role == hero)
                        continue;
                    LinkMagicTarget(hero, role, role.fbxModel.hitPt);
					hero.btNode.magicTg.Add(role);
                }
            }
            else {
                foreach (JalralinBtModule module in hero.btNode.dmList)
                {
                    switch (opType)
                    {
                        case tExOpSkTpye.kEx_ZY:
                            // The tile is skipped if it already has a marker, because
                            // LinkMagicTarget uses Dictionary.Add, which throws on a repeated key.
                            int outIndex = -1;
                            if (!SkTrigger.BkLimit(hero.unitPos, module.body.unitPos, 5, 1, out outIndex, hero._tileSize, hero._tileSize))
                            {
                                JalralinTileNode node = _battleCtrl.mapCtrl[outIndex];
                                if (opParticles.ContainsKey("tgt" + node.GetInstanceID()))
                                    break;
                                LinkMagicTarget(hero, node,node.transform);
								hero.btNode.magicTg.Add(node);
                            }

                            break;
                        case tExOpSkTpye.kEx_GH:
                            // Units midway through a jump cannot be targeted, except in demo mode.
                            if (module.moveType == (int)BtMoveType.kJumpFlyTo && module.moveStep == 0 && _battleCtrl._btAmbient._type != JalralinBtAmbient.AmbientType.kDemoMod)
                            //跳跃到目标地时，无法锁定，但是演示的时候例外
                                break;
                            LinkMagicTarget(hero, module.body, module.body.fbxModel.hitPt);
							hero.btNode.magicTg.Add(module.body);
                            break;
                        case tExOpSkTpye.kEx_YXHW:
                            break;
                        default:
                            //锁定单位
                            LinkMagicTarget(hero, module.body, module.body.fbxModel.hitPt);
							hero.btNode.magicTg.Add(module.body);
                            break;
                    }
                }
            }
            
        }
        SpawnReadyMagicParticle(hero);
    }

	//准备主动技能
	private void LinkMagicTarget(JalralinBtLogicCharactor sponsor,MonoBehaviour target, Transform toTransform){
		JalralinParticle tmpParticle = JalralinEffectCtrl.shared.Make("tgMagic");
		JalralinMagicClick selectRole = tmpParticle.GetComponent<JalralinMagicClick>();
		selectRole.LinkFor(sponsor, target);
		JalralinEffectCtrl.shared.Spawn(tmpParticle,toTransform);
		// The key is built from the target's instance id, so a target can be marked at most once
		// until the markers are cleaned.
		this.opParticles.Add("tgt" + target.GetInstanceID(), tmpParticle);
	}


	protected void CancelOpMagicSkill(JalralinBtLogicCharactor h)
	{
		// Nothing happens for a null hero or one already in its normal state. The UI and skill
		// percentage are refreshed only when the cancel succeeds.
		if (h == null || h.btNode.GetCurMagicState() == tMagicActState.kOrg) return;
		h.HideTgRange();
		if (h.btNode.CancelMagicSkill())
		{
			FreeMagicSkillRdParticle(h);
			_battleCtrl.UpdateMagicSkillPer(h);
			_battleCtrl.SetUIMagicState(h, 0);
		}
		CleanMagicParticles();
	}

	public void FinishOpMagicSkill(JalralinBtLogicCharactor h)
	{
		// The move count is saved and put back so that the reset does not change it.
		int buffMove = h.currMoves;
		h.Reset(_battleCtrl.CurCampIdx == h.CampSide);
		h.currMoves = buffMove;
		h.HideTgRange();
		PostOpMagicDelegate();
		FinishPubMagicSkill(h);
	}

	public void FinishPubMagicSkill(JalralinBtLogicCharactor h)
	{
		CleanMagicParticles();
		FreeMagicSkillRdParticle(h);
		h.SwitchToOrgSk();
		_battleCtrl.UpdateMagicSkillPer(h);
		_battleCtrl.SetUIMagicState(h, 0);
	}

	public void PostOpMagicDelegate()
	{
		foreach (MagicDelegate func in OnOpMagicSkFinish)
		{
			func();
		}
	}

	
	public void CleanMagicTipParticles() {
		List<string> cleanArYS = new List<string>();
		foreach (var item in this.opParticles)
		{
			if (item.Key.StartsWith("tgt"))
			{
				cleanArYS.Add(item.Key);
				JalralinEffectCtrl.shared.FreeParticle(item.Value);
			}
		}
		foreach (string key in cleanArYS)
			opParticles.Remove(key);
	}

	public void FreeMagicSkillRdParticle(JalralinBtLogicCharactor h)
	{
		// Frees this hero's ready particle if one is present, and does nothing otherwise.
		string key = h.GetInstanceID().ToString() + "rdp";
		JalralinParticle rdP = null;
		if (!opParticles.TryGetValue(key, out rdP))
			return;
		opParticles.Remove(key);
		JalralinEffectCtrl.shared.FreeParticle(rdP);
	}

	private void SpawnReadyMagicParticle(JalralinBtLogicCharactor hero)
	{
		JalralinParticle rdMagic = JalralinEffectCtrl.shared.Make("rdMagic");
      
        opParticles.Add(hero.GetInstanceID().ToString() + "rdp", rdMagic);
        JalralinEffectCtrl.shared.Spawn(rdMagic, hero.transform);
        TEMusicManger.PlaySoundEffect(_battleCtrl.GetPublicSound("opMagicSk"), false);
	}

	/// <summary>
	/// Same as CleanMagicTipParticles, but it also clears _activeMagicHero.
	/// </summary>
	protected void CleanMagicParticles() {
		List<string> cleanArYS = new List<string>();
		foreach (var item in this.opParticles)
		{
			if (item.Key.StartsWith("tgt"))
			{
				JalralinEffectCtrl.shared.FreeParticle(item.Value);
				cleanArYS.Add(item.Key);
			}
		}
		foreach (string key in cleanArYS)
			opParticles.Remove(key);
		_activeMagicHero = null;
	}

	/// <summary>
	/// Returns -1 when the hero is asleep or has no magic skill. Otherwise it passes on the result
	/// of SwitchToMagicSk, or leaves -1 when the hero is cancelled instead.
	/// </summary>
	public int ActiveMagicSkill(JalralinBtLogicCharactor hero){	//直接获取指向
        int ret = -1;
            if (_activeMagicHero != null && hero != _activeMagicHero && _activeMagicHero.btNode.GetCurMagicState() == tMagicActState.kOpMagic)
            {
                CancelOpMagicSkill(_activeMagicHero);
                _activeMagicHero = null;
            }
        // Any other hero still waiting for a target has already been cancelled by this point, even
        // if this hero turns out to be asleep.
        if (hero.btNode.Sleep() != 0) {
            return ret;
        }

        if (hero.btNode.HasMagicSk())
        {
            if (hero.btNode.GetCurMagicState() == tMagicActState.kOrg)
            {
                ret = hero.btNode.SwitchToMagicSk();
                // Result 0 means the skill is ready without a target, so the ready particle is
                // shown and the finish callbacks run at once.
                if (ret == 0)
                {

                    _battleCtrl.SetUIMagicState(hero, 2);
                    SpawnReadyMagicParticle(hero);
                    
                    if (hero.CampSide == 0)
                    {
                        _battleCtrl.Post_UseOpMagicSkill(hero._gmId, hero.unitPos.x, hero.unitPos.y, -1, -1);
                    }
                    
                    PostOpMagicDelegate();
                    
                }
                else if (ret == 1)
                {
                    _battleCtrl.SetUIMagicState(hero, 2);
                    if (hero.CampSide == 0)
                    {
                        _battleCtrl.Post_UseOpMagicSkill(hero._gmId, hero.unitPos.x, hero.unitPos.y, -1, -1);
                    }
                    ActiveOpMagicSkillState(hero);
                    _activeMagicHero = hero;
                }
            }
            else
            {
                // Pressing a hero that is already in magic state cancels it. Like activation, this
                // is reported for camp 0 only.
                if(hero.CampSide==0)
                    _battleCtrl.Post_UseOpMagicSkill(hero._gmId, hero.unitPos.x, hero.unitPos.y, -1, -1);
                CancelOpMagicSkill(hero);
            }
            _battleCtrl.UpdateMagicSkillPer(hero);
			
        }
        return ret;
    }
		
	
	public void DoOpMagicForTarget(JalralinBtLogicCharactor activer,MonoBehaviour unit){	//直接获取指向
		CleanMagicParticles();
        tExOpSkTpye type = tExOpSkTpye.kEx_None;
		UnitPt tg1 = activer.unitPos;
		int targetId = -1;
		UnitPt tg2;
        // The type match is exact, so subclasses of either type fall to the last branch.
        if (unit.GetType() == typeof(JalralinBtLogicCharactor))
        {
            JalralinBtLogicCharactor LogicRole = (JalralinBtLogicCharactor)unit;
            targetId = LogicRole._gmId ;
            tg2 = LogicRole.unitPos;
        }
        else if(unit.GetType() == typeof(JalralinBtTile))
        {
            JalralinBtTile _unit = (JalralinBtTile)unit;
            targetId = _unit.idx;
            tg2 = _unit.unitPos;
        }
        else
        {
            // Targets that are neither a unit nor a tile are reported with id -1 and position
            // (-1,-1).
            tg2.x = -1;
            tg2.y = -1;
        }
        type = activer.PlayMagicSkill(unit);
        if (activer.CampSide == 0) {
            _battleCtrl.Post_UseOpMagicSkill(targetId, tg1.x, tg1.y, tg2.x, tg2.y);		
        }
        // Input stays locked while a played skill runs.
        if (type != tExOpSkTpye.kEx_None) {
			JalralinBattleCtrl.shared.allowInput = false;
        }
    }
}

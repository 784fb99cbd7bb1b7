/*
 * Holds one battle unit's combat state on top of UnitBtRoot: the active skill, the ultimate state
 * paid for with energy, and the targets and hits it produces. GetDmList gathers targets from the
 * body's range. GenAttackNode turns a target list into HitNodes with computed heal or damage and
 * triggered effects. DoBeHitData then applies a hit's life, buffer, control and knockback changes
 * to both sides. The AI methods back up control links and discard simulated hits, so planning can
 * run attacks without leaving their changes behind.
 */
using UnityEngine;
using System.Collections.Generic;

//战斗单位的技能, 目标, 伤害计算与受击结算
public class JalralinBtModule : UnitBtRoot
{
	//当前技能序号, 1普通攻击 2大招
	public byte choseSkIdx = 1;
	//当前技能的目标
	public List<JalralinBtModule> dmList = new List<JalralinBtModule>();
	//主动技能可以选择的目标(单位或格子)
	public List<MonoBehaviour> magicTg = new List<MonoBehaviour>();
	protected tMagicActState magicState = tMagicActState.kOrg;
	protected List<CtrlSk> backCtrl;
	protected List<CtrlSk> backBeCtrl;

	/// <summary>
	/// Init(baseCfg) must run before life is read from maxLife, and skLists needs at least one
	/// entry for SwitchToOrgSk.
	/// </summary>
	public void Init(JalralinBtLogicCharactor unit, HeroPm baseCfg, JalralinSkSwitch sw, List<HeroSkillPm> sks)
	{
		body = unit;
		skSwitch = sw;
		skLists = sks;
		Init(baseCfg);
		life = maxLife;
		SwitchToOrgSk();
	}

	#region magic
	public tMagicActState GetCurMagicState()
	{
		return magicState;
	}

	public bool isEnableMagicSkState
	{
		get { return magicState != tMagicActState.kOrg; }
	}

	public bool HasMagicSk()
	{
		return skLists.Count > 1;
	}

	public bool HasOpMagicSk()
	{
		return HasMagicSk() && skLists[1].exSk != null;
	}

	/// <summary>
	/// 消耗满能量切换到大招: 0立即生效(战斗阶段释放), 1需要指定目标, -1不能释放
	/// </summary>
	public int SwitchToMagicSk()
	{
		// UseMagic is reached only when a second skill exists, so energy is not touched otherwise.
		if (!HasMagicSk() || !UseMagic())
		{
			return -1;
		}
		choseSkIdx = 2;
		skP = skLists[1];
		// A null exSk means no target is chosen, giving kPubMagic and a return of 0; otherwise the
		// state is kOpMagic and the return is 1.
		magicState = skP.exSk == null ? tMagicActState.kPubMagic : tMagicActState.kOpMagic;
		return magicState == tMagicActState.kOpMagic ? 1 : 0;
	}

	public void SwitchToOrgSk()
	{
		choseSkIdx = 1;
		skP = skLists[0];
		magicState = tMagicActState.kOrg;
	}

	//取消还没释放的大招, 退回能量
	public bool CancelMagicSkill()
	{
		if (magicState == tMagicActState.kOrg)
		{
			return false;
		}
		SwitchToOrgSk();
		// Energy goes back to full after leaving the ultimate.
		SetMagicToMax();
		return true;
	}
	#endregion

	#region attack
	/// <summary>
	/// 当前技能范围内的目标: 输出技能选敌方, 治疗和辅助选己方
	/// </summary>
	public List<JalralinBtModule> GetDmList(bool notDead)
	{
		// dmList is reused and returned as is, so each call overwrites what the previous caller
		// received.
		dmList.Clear();
		// kPower skills aim at the other camp: camp 0 gives (0+1)%2 = 1 and camp 1 gives 0. Other
		// jobs aim at their own camp.
		int side = skP._roleJob == (byte)JalralinBtCharactor.tRoleJob.kPower ? (body.CampSide + 1) % 2 : body.CampSide;
		List<JalralinTileNode> range = new List<JalralinTileNode>();
		body.CollectDmRange(range);
		foreach (JalralinTileNode tile in range)
		{
			foreach (NaviUnit u in tile.units)
			{
				JalralinBtModule m = u.character.btNode;
				// A unit standing on several range tiles is added once; with notDead, only units
				// whose curHitLife is above 0 count.
				if (u.character.CampSide == side && !dmList.Contains(m) && (!notDead || m.curHitLife > 0))
				{
					dmList.Add(m);
				}
			}
		}
		return dmList;
	}

	public bool CanAttack()
	{
		// Outside an ultimate, this restores the normal skill before range is measured, undoing
		// any skill GenAttackNode's random switch left in skP.
		if (magicState == tMagicActState.kOrg)
		{
			SwitchToOrgSk();
		}
		return GetDmList(true).Count > 0;
	}

	/// <summary>
	/// 对目标生成命中: 伤害或治疗, 技能的附加效果, 目标的被动
	/// </summary>
	public AttackNode GenAttackNode(List<JalralinBtModule> targets, DmFlag flag, bool simulate)
	{
		attackNode.Clear();
		// Random switching applies only to real attacks in the normal state whose skIdx fits
		// skLists; with rate 30, a roll below 30 switches.
		if (!simulate && magicState == tMagicActState.kOrg && skSwitch != null && skSwitch.skIdx <= skLists.Count
			&& JalralinBattleCtrl.shared.RandomTo(0, 100) < skSwitch.rate)
		{
			choseSkIdx = skSwitch.skIdx;
			skP = skLists[choseSkIdx - 1];
		}
		foreach (JalralinBtModule tg in targets)
		{
			HitNode hit = MakeHitNode(this, tg, simulate, flag);
			CalcHit(hit);
			attackNode.tgHitNodes.Add(hit);
			SkTrigger.Active(attackNode, hit, skP.tgEf);
			// The target's passive triggers run in order, and the first one returning true stops
			// the rest for this hit.
			if (tg.skP.pasEf != null)
			{
				foreach (SkTrigger tr in tg.skP.pasEf)
				{
					if (tr.PasTrigger(attackNode, hit))
					{
						break;
					}
				}
			}
		}
		return attackNode;
	}

	protected void CalcHit(HitNode h)
	{
		JalralinBtModule tg = h.beAtker;
		h.lifeType = skP.dmType;
		switch (skP.dmType)
		{
			case SkTrigger.SkType.Sk_Wl:
			case SkTrigger.SkType.Sk_Fs:
			case SkTrigger.SkType.Sk_TrueDm:
				CalcDamage(h);
				break;
			case SkTrigger.SkType.Sk_Zl:
				// The heal scales with the caster's FS, passes through the caster's Zl, then
				// through the target's Zs.
				h.beAtkHp = (int)tg.Zs(Zl((int)(FS * skP.dmFactor) + skP.dmValue));
				break;
			case SkTrigger.SkType.Sk_ZlByHp:
				h.beAtkHp = (int)tg.Zs(Zl((int)(tg.maxLife * skP.dmFactor) + skP.dmValue));
				break;
			default:
				// Other types take the flat dmValue unchanged.
				h.beAtkHp = skP.dmValue;
				break;
		}
		// Positive values are capped: with maxLife 100, curHitLife 110 and beAtkHp 20, the result
		// is min(20, max(0, 100 - 110 + 20)) = 10.
		if (h.beAtkHp > 0)
		{
			h.beAtkHp = Mathf.Min(h.beAtkHp, Mathf.Max(0, tg.maxLife - tg.curHitLife + h.beAtkHp));
		}
	}

	/// <summary>
	/// 伤害 = (攻击*系数+附加 - 对方护甲(已计算穿甲) + 穿透) * (1+穿透%) * (1-对方减伤) + 真实伤害,
	/// 暴击率 = 暴击 - 对方韧性, 暴击伤害1.5倍+暴击加成; 按伤害吸血, 对方按伤害反伤
	/// </summary>
	protected void CalcDamage(HitNode h)
	{
		JalralinBtModule tg = h.beAtker;
		JalralinBattleCtrl ctrl = JalralinBattleCtrl.shared;
		// Simulated hits never miss or crit; a real hit misses when the target's sbP minus this
		// unit's mzP beats RandomOne.
		if (!h.simulate && tg.BaseP.sbP - BaseP.mzP > ctrl.RandomOne())
		{
			h.isMissHitLife = true;
			return;
		}
		bool wl = skP.dmType == SkTrigger.SkType.Sk_Wl;
		float dm;
		float p;
		if (skP.dmType == SkTrigger.SkType.Sk_TrueDm)
		{
			// True damage skips defense and scales the higher of Wl and FS.
			dm = Mathf.Max(Wl, FS) * skP.dmFactor + skP.dmValue;
		}
		else if (wl)
		{
			dm = (Wl * skP.dmFactor + skP.dmValue - tg.HjDef(this, out p) + Wlms) * (1 + WlmsP) * (1 - tg.Wlys);
			h.dmP[HitNode.DmPType.WLYS] = tg.Wlys;
		}
		else
		{
			dm = (FS * skP.dmFactor + skP.dmValue - tg.MkDef(this, out p) + Fsms) * (1 + FsmsP) * (1 - tg.Mfys);
			h.dmP[HitNode.DmPType.FSYS] = tg.Mfys;
		}
		// The defended part never drops below 1 before TrueDm is added: a result of -5 becomes 1 +
		// TrueDm.
		dm = Mathf.Max(1, dm) + TrueDm;
		h.dmP[HitNode.DmPType.TRUE] = TrueDm;
		if (!h.simulate && BjP - tg.R > ctrl.RandomOne())
		{
			// With BjSX 0.2, a crit turns 100 damage into 170.
			dm *= 1.5f + BjSX;
			h.bj = true;
		}
		// Damage is stored as a negative life change for the target.
		h.beAtkHp = -(int)dm;
		float xx = wl ? WlxxP : FsxxP;
		float fs = wl ? tg.WlfsP : tg.FsfsP;
		// Physical damage of 200 with WlxxP 0.1, Wlxx 5, WlfsP 0.05 and Wlfs 3 gives 20 + 5 - 10 -
		// 3 = 12 life to the attacker. True damage uses the FS-side values because wl is false for
		// it.
		h.atkHp = (int)(dm * xx) + (wl ? Wlxx : Fsxx) - (int)(dm * fs) - (wl ? tg.Wlfs : 0);
		h.dmP[wl ? HitNode.DmPType.WLXX : HitNode.DmPType.FSXX] = xx;
		h.dmP[wl ? HitNode.DmPType.WLFS : HitNode.DmPType.FSFS] = fs;
	}

	/// <summary>
	/// 受击结算: 生命, buffer, 控制, 击退
	/// </summary>
	public void DoBeHitData(HitNode h)
	{
		// The hit leaves both units' active lists before its effects apply.
		h.atker.activeHits.Remove(h);
		activeHits.Remove(h);
		life = Mathf.Clamp(life + h.beAtkHp, 0, maxLife);
		if (h.atkHp != 0)
		{
			h.atker.life = Mathf.Clamp(h.atker.life + h.atkHp, 0, h.atker.maxLife);
		}
		foreach (BufferNode b in h.buffer)
		{
			// Each buffer goes onto its own beAtker's list, which can be a unit other than this
			// one.
			JalralinBuffer.PushToBuffer(b.beAtker.buffer, b);
		}
		foreach (BufferNode b in h.cleanBuffer)
		{
			buffer.Remove(b);
		}
		foreach (CtrlSk c in h.beCtrlBuffer)
		{
			// Each control link is registered on both the controller and the controlled unit.
			c.ctrler.ctrlBuffer.Add(c);
			c.beCtrler.beCtrlBuffer.Add(c);
		}
		// Knockback moves only a surviving unit; a negative JtIndex means no move.
		if (h.JtIndex >= 0 && life > 0)
		{
			body.SetUnitPosByMapIdx(h.JtIndex, false);
		}
		CheckCtrlLink(h);
	}
	#endregion

	#region AI
	//AI模拟移动前备份控制关系
	public void AIBackUpLinkPosBuffer()
	{
		backCtrl = new List<CtrlSk>(ctrlBuffer);
		backBeCtrl = new List<CtrlSk>(beCtrlBuffer);
	}

	public void GetBackCtrlBuffer()
	{
		// Without an earlier AIBackUpLinkPosBuffer there is nothing to restore.
		if (backCtrl == null)
		{
			return;
		}
		// Only links missing now are added back, each to both sides; links gained during
		// simulation stay.
		foreach (CtrlSk c in backCtrl)
		{
			if (!ctrlBuffer.Contains(c))
			{
				ctrlBuffer.Add(c);
				c.beCtrler.beCtrlBuffer.Add(c);
			}
		}
		foreach (CtrlSk c in backBeCtrl)
		{
			if (!beCtrlBuffer.Contains(c))
			{
				beCtrlBuffer.Add(c);
				c.ctrler.ctrlBuffer.Add(c);
			}
		}
	}

	//撤销模拟的命中
	public void AICancelAttack()
	{
		// FindAll builds a separate list, so removing from activeHits inside the loop is allowed.
		// Only simulated hits are returned to the pool.
		foreach (HitNode h in activeHits.FindAll(n => n.simulate))
		{
			h.atker.activeHits.Remove(h);
			h.beAtker.activeHits.Remove(h);
			HitNodePool.shared.Free(h);
		}
		attackNode.Clear();
	}
	#endregion
}

/*
 * Parses one skill effect from its config string and applies it to a hit. Active runs each
 * SkTrigger in an effect list against a hit; PasTrigger does the same for one passive and reports
 * whether it fired. Apply writes its results into the HitNode or AttackNode (immunity, buffers,
 * control, knockback cell, splash hits, dispels) or into the battle reward table. IsFree,
 * GetPtByDir and BkLimit search the map for empty cells.
 */
using System.Collections.Generic;

/// <summary>
/// 技能效果. 配置串"条件?类型|参数|参数...", 条件: 0每次命中 1受到伤害 2受到治疗 3被击杀
/// 作为命中附加效果(tgEf)在生成命中时检查, 作为被动(pasEf)在持有者受击时检查
/// </summary>
public class SkTrigger
{
	public enum SkType
	{
		Sk_Wl = 0,		//物理伤害
		Sk_Zl = 1,		//治疗
		Sk_ChangHp = 2,	//改变生命(中毒)
		Sk_Fs = 3,		//法术伤害
		Sk_TrueDm = 4,	//真实伤害
		Sk_ZlByHp = 5,	//按生命上限治疗
		Sk_Buffer = 6,	//buffer: buffer类型|数值|回合|叠加层数|特效|1加给自己
		Sk_Ctrl = 7,	//持续控制: 控制类型|特效
		Sk_Jt = 8,		//击退一格
		Sk_Boom = 9,	//溅射相邻的单位: 伤害比例
		Sk_Clean = 10,	//驱散减益buffer
		Sk_Reward = 17,	//掉落奖励: 物品|最少|最多
		Sk_None = 99,
	}

	public int cond;
	public SkType type;
	public string[] args;

	public SkTrigger(string cfg)
	{
		// E.g. "1?6|3|0.2|2|1" gives cond 1, type Sk_Buffer and args [6,3,0.2,2,1]; args[0] holds
		// the type itself, so parameters start at args[1].
		string[] s = cfg.Split('?');
		cond = int.Parse(s[0]);
		args = s[1].Split('|');
		type = (SkType)int.Parse(args[0]);
	}

	public static void Active(AttackNode atk, HitNode hit, List<object> effects)
	{
		if (effects == null)
		{
			return;
		}
		foreach (object ef in effects)
		{
			// Entries that are not SkTrigger are skipped.
			SkTrigger tr = ef as SkTrigger;
			if (tr != null && tr.Check(hit))
			{
				tr.Apply(atk, hit);
			}
		}
	}

	//受击时的被动, 返回是否触发
	public bool PasTrigger(AttackNode atk, HitNode hit)
	{
		if (!Check(hit))
		{
			return false;
		}
		Apply(atk, hit);
		return true;
	}

	protected bool Check(HitNode hit)
	{
		switch (cond)
		{
			case 1:
				// Damage shows as negative beAtkHp and healing as positive; any condition not
				// listed here always passes.
				return hit.beAtkHp < 0;
			case 2:
				return hit.beAtkHp > 0;
			case 3:
				return hit.beAtker.curHitLife <= 0;
		}
		return true;
	}

	protected void Apply(AttackNode atk, HitNode hit)
	{
		JalralinBtModule tg = hit.beAtker;
		switch (type)
		{
			case SkType.Sk_Buffer:
				{
					JalralinBuffer.Type bf = (JalralinBuffer.Type)int.Parse(args[1]);
					// When retargeted to hit.atker, the immunity check below runs on the attacker.
					if (args.Length > 6 && args[6] == "1")
					{
						tg = hit.atker;
					}
					// A non-negative result from IsCanMissSk marks the hit immune and skips the
					// effect.
					if (tg.IsCanMissSk((int)type, (int)bf) >= 0)
					{
						hit.isImmune = true;
						break;
					}
					float factor = float.Parse(args[2]);
					// args[3] and args[4] are parsed as integers; an empty or missing args[5]
					// passes null.
					BufferNode node = JalralinBuffer.MakeBuffer(hit.buffer, bf, hit.atker, tg, factor, int.Parse(args[3]), int.Parse(args[4]), 1, args.Length > 5 && args[5].Length > 0 ? args[5] : null);
					if (node != null && bf == JalralinBuffer.Type.kBf_DotHp)
					{
						// For damage-over-time buffers exParam records the sign of the factor: "2"
						// when negative, "1" otherwise.
						node.exParam = factor < 0 ? "2" : "1";
					}
				}
				break;
			case SkType.Sk_Ctrl:
				if (tg.IsCanMissSk((int)type, 0) >= 0)
				{
					hit.isImmune = true;
					break;
				}
				CtrlSk ctrl = new CtrlSk();
				ctrl.ctrler = hit.atker;
				ctrl.beCtrler = tg;
				ctrl.type = (CtrlSk.CtrlBfFlag)int.Parse(args[1]);
				ctrl.skinName = args.Length > 2 ? args[2] : null;
				hit.beCtrlBuffer.Add(ctrl);
				break;
			case SkType.Sk_Jt:
				{
					int idx;
					// Knockback needs a living target and stores the destination cell index only
					// when BkLimit finds a free cell one step behind it.
					if (tg.curHitLife > 0 && !BkLimit(hit.atker.body.unitPos, tg.body.unitPos, 1, 1, out idx, tg.body._tileSize, tg.body._tileSize))
					{
						hit.JtIndex = idx;
					}
				}
				break;
			case SkType.Sk_Boom:
				{
					float p = float.Parse(args[1]);
					UnitPt c = tg.body.unitPos;
					MapNav map = JalralinBattleCtrl.shared.mapCtrl;
					List<JalralinBtModule> done = new List<JalralinBtModule>();
					// Units this attack already hits are excluded, so splash reaches each unit at
					// most once.
					foreach (HitNode h in atk.tgHitNodes)
					{
						done.Add(h.beAtker);
					}
					// Scans the 3×3 block around the target's cell, taking the first unit on each
					// tile and only units on the target's side.
					for (int y = c.y - 1; y <= c.y + 1; y++)
					{
						for (int x = c.x - 1; x <= c.x + 1; x++)
						{
							JalralinTileNode t = map.getTileNodeBy(x, y);
							if (t == null || t.units.Count == 0)
							{
								continue;
							}
							JalralinBtModule other = t.units[0].character.btNode;
							if (done.Contains(other) || other.body.CampSide != tg.body.CampSide)
							{
								continue;
							}
							done.Add(other);
							HitNode boom = UnitBtRoot.MakeHitNode(hit.atker, other, hit.simulate, DmFlag.DmFlagBoom);
							// The splash hit gets the scaled HP change, truncated; e.g. -200 at
							// ratio 0.5 gives -100.
							boom.beAtkHp = (int)(hit.beAtkHp * p);
							boom.lifeType = hit.lifeType;
							atk.tgHitNodes.Add(boom);
						}
					}
				}
				break;
			case SkType.Sk_Clean:
				// A negative factor marks a debuff; matches are gathered into cleanBuffer instead
				// of being removed here, so tg.buffer is not changed while it is being iterated.
				foreach (BufferNode b in tg.buffer)
				{
					if (b.factor < 0)
					{
						hit.cleanBuffer.Add(b);
					}
				}
				break;
			case SkType.Sk_Reward:
				// Simulated hits give no rewards; amounts add up per "it"+item key over several
				// hits, and the upper bound is passed as args[3]+1.
				if (!hit.simulate)
				{
					string key = "it" + args[1];
					int num = JalralinBattleCtrl.shared.RandomTo(int.Parse(args[2]), int.Parse(args[3]) + 1);
					int old = 0;
					JalralinBattleCtrl.shared._battleReward.TryGetValue(key, out old);
					JalralinBattleCtrl.shared._battleReward[key] = old + num;
				}
				break;
		}
	}

	//size*size的格子都在地图内且空着
	protected static bool IsFree(MapNav map, int x, int y, int size)
	{
		for (int j = 0; j < size; j++)
		{
			for (int i = 0; i < size; i++)
			{
				JalralinTileNode t = map.getTileNodeBy(x + i, y + j);
				// Tiles that are off the map, occupied or locked fail the check.
				if (t == null || t.units.Count > 0 || t.isLock)
				{
					return false;
				}
			}
		}
		return true;
	}

	//在pt前方(toLeft时向左)step到range格内找第一个空格子, 返回是否找不到
	public static bool GetPtByDir(UnitPt pt, bool toLeft, int range, int step, out int idx)
	{
		MapNav map = JalralinBattleCtrl.shared.mapCtrl;
		int dir = toLeft ? -1 : 1;
		for (int d = step; d <= range; d++)
		{
			if (IsFree(map, pt.x + dir * d, pt.y, 1))
			{
				// Returns false on success, with idx = x + y × nodesXCount; e.g. x 3, y 2 on a map
				// 9 wide gives 21.
				idx = pt.x + dir * d + pt.y * map.nodesXCount;
				return false;
			}
		}
		idx = -1;
		return true;
	}

	//从from看过去占toSize格的to身后step到range格内找第一个能放下size的空格子, 返回是否找不到
	public static bool BkLimit(UnitPt from, UnitPt to, int range, int step, out int idx, int toSize, int size)
	{
		MapNav map = JalralinBattleCtrl.shared.mapCtrl;
		int dx = System.Math.Sign(to.x - from.x);
		int dy = System.Math.Sign(to.y - from.y);
		idx = -1;
		// Direction is the sign of the offset on each axis; when from and to share a cell there is
		// no direction and the search fails.
		if (dx == 0 && dy == 0)
		{
			return true;
		}
		for (int d = step; d <= range; d++)
		{
			// Moving in the positive direction starts past the far edge of to's toSize footprint,
			// and moving in the negative direction leaves room for the size footprint. E.g. to.x
			// 4, dx 1, toSize 2, d 1: x = 4 + 1×(1+1) = 6.
			int x = to.x + dx * (d + (dx > 0 ? toSize - 1 : size - 1));
			int y = to.y + dy * (d + (dy > 0 ? toSize - 1 : size - 1));
			if (IsFree(map, x, y, size))
			{
				idx = x + y * map.nodesXCount;
				return false;
			}
		}
		return true;
	}
}

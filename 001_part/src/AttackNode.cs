/*
 * Collects the hits of one attack, then either delivers them or scores them for the AI.
 */
using System.Collections.Generic;
using UnityEngine;

//一次攻击的所有命中
public class AttackNode
{
	public List<HitNode> tgHitNodes = new List<HitNode>();

	public void Clear()
	{
		tgHitNodes.Clear();
	}

	/// <summary>
	/// 送达所有命中, 之后清空(多段攻击动画只在第一段送达); 模拟时命中留在双方的activeHits里
	/// </summary>
	/// <param name="hitIdx">动画的命中事件序号</param>
	public void ActiveNormal(bool simulate, int hitIdx = 0)
	{
		// The hits are copied and the list is cleared first, so a later call in the same attack
		// delivers nothing.
		List<HitNode> hits = new List<HitNode>(tgHitNodes);
		tgHitNodes.Clear();
		if (simulate)
		{
			return;
		}
		HitNode org = null;
		List<HitNode> exHits = new List<HitNode>();
		foreach (HitNode h in hits)
		{
			if (h.flag == DmFlag.DmFlagNormal || h.flag == DmFlag.DmFlagBuffer)
			{
				if (org == null)
				{
					org = h;
				}
			}
			else
			{
				exHits.Add(h);
			}
		}
		// The first normal or buffer hit acts as the origin. Hits with other flags are passed to
		// the attacker's ExAttackHit as one group and skipped below, but only when an origin
		// exists.
		if (org != null && exHits.Count > 0)
		{
			org.atker.body.ExAttackHit(org, exHits);
		}
		foreach (HitNode h in hits)
		{
			if (org == null || !exHits.Contains(h))
			{
				h.Active(false);
			}
		}
	}

	/// <summary>
	/// AI用: 这次攻击的价值(造成的伤害和治疗, 击杀加上目标的战力)
	/// </summary>
	/// <param name="center">centerWeight只计算与它有关的命中</param>
	public float Weight(JalralinBtLogicCharactor center, out int centerWeight)
	{
		float ret = 0;
		centerWeight = 0;
		foreach (HitNode h in tgHitNodes)
		{
			int w = Mathf.Abs(h.beAtkHp) + h.atkHp;
			// A hit that lowers HP and leaves the target at zero or below adds the target's power.
			// For example, 30 damage plus 5 healing plus a kill on a 100-power unit scores 135.
			if (h.beAtkHp < 0 && h.beAtker.curHitLife <= 0)
			{
				w += h.beAtker.power;
			}
			ret += w;
			if (h.atker.body == center || h.beAtker.body == center)
			{
				centerWeight += w;
			}
		}
		return ret;
	}
}

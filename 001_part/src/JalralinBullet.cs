/*
 * Copies the hit list and clears the caller's copy, stops following, flies to the first target's
 * hit point at speed units per second, and applies every hit there. An empty list frees the
 * particle at once; otherwise the anim timer is held until arrival.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

//飞行道具: 飞到第一个目标, 到达时送达所有命中
public class JalralinBullet : MonoBehaviour
{
	public void Init(List<HitNode> hits, float speed, JalralinParticle p)
	{
		List<HitNode> list = new List<HitNode>(hits);
		hits.Clear();
		p.fllowTrans = null;
		if (list.Count == 0)
		{
			JalralinEffectCtrl.shared.FreeParticle(p);
			return;
		}
		JalralinBtLogicCharactor.AddAnimTimer();
		Vector3 to = list[0].beAtker.body.fbxModel.hitPt.position;
		transform.LookAt(to);
		transform.DOMove(to, speed).SetSpeedBased().OnComplete(() =>
		{
			foreach (HitNode h in list)
			{
				h.beAtker.body.DoBeHit(h);
			}
			JalralinEffectCtrl.shared.FreeParticle(p);
			JalralinBtLogicCharactor.SubAnimTimer();
		});
	}
}

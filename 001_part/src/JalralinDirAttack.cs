/*
 * Sweeps the effect forward from the attacker out to the farthest target's distance, applying each
 * hit when the sweep reaches that target; each pending hit holds the anim timer until it lands.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

//从攻击者向前推进的攻击特效, 经过每个目标时命中
public class JalralinDirAttack : MonoBehaviour
{
	public float speed = 8f;

	public void Init(JalralinBtLogicCharactor atker, List<HitNode> hits, JalralinParticle p)
	{
		List<HitNode> list = new List<HitNode>(hits);
		hits.Clear();
		p.fllowTrans = null;
		Vector3 from = atker.transform.position;
		float far = 0;
		foreach (HitNode h in list)
		{
			HitNode hit = h;
			float dis = Vector3.Distance(from, hit.beAtker.body.transform.position);
			far = Mathf.Max(far, dis);
			JalralinBtLogicCharactor.AddAnimTimer();
			// A target 4 units away at speed 8 is hit after 0.5 seconds; false makes the delay
			// follow scaled time.
			DOVirtual.DelayedCall(dis / speed, () =>
			{
				hit.beAtker.body.DoBeHit(hit);
				JalralinBtLogicCharactor.SubAnimTimer();
			}, false);
		}
		transform.DOMove(from + atker.transform.forward * far, speed).SetSpeedBased().OnComplete(() =>
		{
			JalralinEffectCtrl.shared.FreeParticle(p);
		});
	}
}

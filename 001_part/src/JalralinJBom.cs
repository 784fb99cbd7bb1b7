/*
 * After delay seconds, jumps to each target's hit point in list order and applies that hit on
 * arrival before the next jump, then frees the particle. The anim timer is held from Init until
 * the last jump ends, even with no hits.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

//弹跳炸弹: delay秒后依次跳到每个目标并命中
public class JalralinJBom : MonoBehaviour
{
	protected List<HitNode> hits;
	protected float speed;

	public void Init(List<HitNode> list, float delay, float jumpSpeed)
	{
		hits = new List<HitNode>(list);
		speed = jumpSpeed;
		GetComponent<JalralinParticle>().fllowTrans = null;
		JalralinBtLogicCharactor.AddAnimTimer();
		DOVirtual.DelayedCall(delay, () => { JumpTo(0); }, false);
	}

	protected void JumpTo(int i)
	{
		if (i >= hits.Count)
		{
			JalralinEffectCtrl.shared.FreeParticle(GetComponent<JalralinParticle>());
			JalralinBtLogicCharactor.SubAnimTimer();
			return;
		}
		HitNode h = hits[i];
		transform.DOMove(h.beAtker.body.fbxModel.hitPt.position, speed).SetSpeedBased().OnComplete(() =>
		{
			h.beAtker.body.DoBeHit(h);
			JumpTo(i + 1);
		});
	}
}

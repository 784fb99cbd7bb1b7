/*
 * Throws the weapon from the attacker's hand to the first target, applies every hit there, flies
 * back to the hand point and reattaches. isRunning stays true for the whole round trip, and the
 * anim timer is held from launch until return. An empty hit list only frees the particle.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

//投掷出去再飞回的武器, 到达第一个目标时送达所有命中
public class JalralinThrowWp : MonoBehaviour
{
	[HideInInspector]
	public bool isRunning = false;
	protected JalralinBtLogicCharactor owner;

	public void Init(JalralinBtLogicCharactor atker, List<HitNode> hits, float speed, JalralinParticle p)
	{
		List<HitNode> list = new List<HitNode>(hits);
		hits.Clear();
		if (list.Count == 0)
		{
			JalralinEffectCtrl.shared.FreeParticle(p);
			return;
		}
		owner = atker;
		isRunning = true;
		// The particle tracks the flying weapon.
		p.fllowTrans = transform;
		JalralinBtLogicCharactor.AddAnimTimer();
		// Reparenting to the battle root frees the weapon from the hand's movement during flight.
		transform.parent = JalralinBattleCtrl.shared.BattleRootTrans;
		transform.DOMove(list[0].beAtker.body.fbxModel.hitPt.position, speed).SetSpeedBased().OnComplete(() =>
		{
			foreach (HitNode h in list)
			{
				h.beAtker.body.DoBeHit(h);
			}
			transform.DOMove(owner.fbxModel.wpPt.position, speed).SetSpeedBased().OnComplete(() =>
			{
				ComWpToOrg();
				JalralinEffectCtrl.shared.FreeParticle(p);
				JalralinBtLogicCharactor.SubAnimTimer();
			});
		});
	}

	//回到手上
	public void ComWpToOrg()
	{
		isRunning = false;
		// Killing the tweens lets a call during flight snap the weapon back at once; without an
		// owner or model, it only stops the flight.
		transform.DOKill(false);
		if (owner != null && owner.fbxModel != null)
		{
			transform.parent = owner.fbxModel.wpPt;
			transform.localPosition = Vector3.zero;
			transform.localEulerAngles = Vector3.zero;
		}
	}
}

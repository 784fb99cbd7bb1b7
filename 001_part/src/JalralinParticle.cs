/*
 * Battle effect that can follow one transform and face another each LateUpdate, and hands itself
 * back to JalralinEffectCtrl when done. AnimTo, TimerPlay and PlayRollerAnim end by calling Free,
 * which returns the particle through the effect controller when one exists. FreeParticle drops the
 * follow, look-at and owner references, can stop tweens and coroutines, and then runs onFree.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

//战斗特效: 出生点, 跟随, 朝向, 飞行
public class JalralinParticle : MonoBehaviour
{
	public enum TransToType
	{
		ToSelf,
		ToHead,
		ToHit,
		ToWp,
		ToLHead,
		ToRHead,
		ToFirstTargetZero,
		ToFirstTargetHit,
		ToSceneCenter,
	}

	public TransToType toType = TransToType.ToSelf;
	public bool lookAtTarget = false;
	public bool lookAtAtker = false;
	public bool isBullet = false;
	//准备特效在攻击时继续用作攻击特效
	public bool RdEfToDmEf = false;
	//持续控制技能的特效, 控制结束才释放
	public bool IsSelfCtrlParticle = false;
	//按角色身高缩放
	public bool IsHeightChange = false;
	public bool ZeroLocalAngle = false;
	[HideInInspector]
	public Transform fllowTrans;
	protected Transform lookAtTrans;
	protected JalralinBtCharactor owner;

	public void Init(JalralinBtCharactor from)
	{
		owner = from;
	}

	//重新播放
	public void Reset()
	{
		gameObject.SetActive(true);
	}

	public void SetLookAtFor(Transform target)
	{
		lookAtTrans = target;
	}

	void LateUpdate()
	{
		// Running in LateUpdate places the effect after this frame's movement of the followed
		// object; callers set fllowTrans to null before tweening the effect themselves.
		if (fllowTrans != null)
		{
			transform.position = fllowTrans.position;
		}
		if (lookAtTrans != null)
		{
			transform.LookAt(lookAtTrans.position);
		}
	}

	public void FreeParticle(bool isStop, TweenCallback onFree)
	{
		if (isStop)
		{
			// DOKill(false) kills tweens without completing them, so AnimTo's callback and Free do
			// not run; stopping coroutines ends PlayRollerAnim.
			transform.DOKill(false);
			StopAllCoroutines();
		}
		fllowTrans = null;
		lookAtTrans = null;
		owner = null;
		if (onFree != null)
		{
			onFree();
		}
	}

	protected void Free()
	{
		if (JalralinEffectCtrl.shared != null)
		{
			JalralinEffectCtrl.shared.FreeParticle(this);
		}
	}

	//飞到目标点后回调并释放
	public void AnimTo(Vector3 to, TweenCallback onDone)
	{
		fllowTrans = null;
		transform.LookAt(to);
		// The tween is speed-based at 10 units per second, so a 5 unit flight takes 0.5 seconds.
		transform.DOMove(to, 10f).SetSpeedBased().OnComplete(() =>
		{
			onDone();
			Free();
		});
	}

	//播放time秒后回调并释放
	public void TimerPlay(float time, TweenCallback onDone)
	{
		DOVirtual.DelayedCall(time, () =>
		{
			onDone();
			Free();
		}, false);
	}

	//在target上播放, delay秒后回调
	public void StartEffectDeleay(Transform target, float delay, TweenCallback onDone)
	{
		JalralinEffectCtrl.shared.Spawn(this, target);
		TimerPlay(delay, onDone);
	}

	/// <summary>
	/// 把tg从原位置抛起height高再落到它所在的格子, 特效跟随roller
	/// </summary>
	public IEnumerator PlayRollerAnim(JalralinBtLogicCharactor tg, Transform roller, float height, float upTime, float downTime, TweenCallback onDone)
	{
		fllowTrans = roller;
		Transform t = tg.transform;
		t.DOMoveY(t.position.y + height, upTime);
		// Each wait matches its tween's duration, so the fall starts once the rise ends and lands
		// on the tile held by the unit's NaviUnit.
		yield return new WaitForSeconds(upTime);
		t.DOMove(tg.naviUnit.node.transform.position, downTime);
		yield return new WaitForSeconds(downTime);
		Free();
		onDone();
	}
}

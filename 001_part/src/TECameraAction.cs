/*
 * Drives one battle's kill close-up and crit slow motion by moving the battle camera with DOTween
 * and changing the root time scale. The shared instance is rebuilt whenever the battle controller
 * changes, so flags such as isPlayedBigCamera last for one battle. Play starts a close-up,
 * AnimTimeScale changes speed during it, and Stop restores the camera and the speed.
 */
using UnityEngine;
using DG.Tweening;

//战斗镜头动作(每场战斗一个): 击杀特写和慢动作, 暴击顿帧
public class TECameraAction
{
	private static TECameraAction _shared = null;
	protected JalralinBattleCtrl ctrl;
	protected Vector3 orgPos;
	protected float orgScale = 1f;
	public bool playing = false;
	//特写每场只播一次
	public bool isPlayedBigCamera = false;
	//暴击慢动作前的时间速度, 没有暴击慢动作时为0
	protected float critScale = 0f;

	public static TECameraAction shared
	{
		get
		{
			if (_shared == null || _shared.ctrl != JalralinBattleCtrl.shared)
			{
				_shared = new TECameraAction();
				_shared.ctrl = JalralinBattleCtrl.shared;
			}
			return _shared;
		}
	}

	/// <summary>
	/// delay秒后镜头向hero推近move, 并把时间放慢到bigScale
	/// </summary>
	public void Play(JalralinBtLogicCharactor hero, float delay, float move, float bigScale)
	{
		Transform cam = ctrl.btMainCamera.transform;
		playing = true;
		isPlayedBigCamera = true;
		orgPos = cam.position;
		// During a crit slowdown, the speed saved before it becomes the base, so the close-up does
		// not lock in the slowed rate.
		orgScale = critScale > 0 ? critScale : JalralinRootCtrl.timeScale;
		cam.DOMove(Vector3.MoveTowards(orgPos, hero.transform.position, move), 0.3f).SetDelay(delay).OnComplete(() =>
		{
			if (playing)
			{
				// Checked again because Stop may have run during the delay or the move.
				JalralinRootCtrl.timeScale = orgScale * bigScale;
			}
		});
	}

	//特写中按动画改变时间速度
	public void AnimTimeScale(float scale)
	{
		if (playing)
		{
			JalralinRootCtrl.timeScale = orgScale * scale;
		}
	}

	//暴击时短暂慢动作, 同时的几次暴击不叠加
	public void PlayTimeScale()
	{
		if (playing || critScale > 0)
		{
			return;
		}
		critScale = JalralinRootCtrl.timeScale;
		JalralinRootCtrl.timeScale = critScale * 0.3f;
		// A speed of 1 drops to 0.3 and is restored after 0.15 s. The last argument makes that
		// delay ignore Unity's time scale, so the slowdown does not stretch the wait.
		DOVirtual.DelayedCall(0.15f, () => { JalralinRootCtrl.timeScale = critScale; critScale = 0f; }, true);
	}

	public void Stop()
	{
		if (!playing)
		{
			return;
		}
		playing = false;
		// orgScale was saved in Play, so the speed from before the close-up comes back.
		JalralinRootCtrl.timeScale = orgScale;
		if (ctrl != null)
		{
			Transform cam = ctrl.btMainCamera.transform;
			cam.DOKill(false);
			cam.DOMove(orgPos, 0.3f);
		}
	}
}

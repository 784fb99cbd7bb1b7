/*
 * Battle camera that passes drag and pinch gestures to the base controller only while enableCtrl
 * is set. It can attach itself to a shot point and tween there over 0.3 seconds. ToOrgParent later
 * tweens it back to the saved parent, position and rotation.
 */
using UnityEngine;
using DG.Tweening;

//战斗摄像机: enableCtrl时可拖动缩放; 特写时跟随角色的镜头点
public class BattleCameraCtrl : JalralinCameraCtrl
{
	public bool enableCtrl = true;
	public FullScreenFXMgr fxgm;
	protected Transform orgParent;
	protected Vector3 orgPos;
	protected Vector3 orgAngles;
	protected bool isFollowing = false;

	public override void Draging(Gesture gesture)
	{
		if (enableCtrl)
		{
			base.Draging(gesture);
		}
	}

	public override void PichIn(Gesture gesture)
	{
		if (enableCtrl)
		{
			base.PichIn(gesture);
		}
	}

	public override void PichOut(Gesture gesture)
	{
		if (enableCtrl)
		{
			base.PichOut(gesture);
		}
	}

	//飞到镜头点并跟随它
	public void FloowTransPathToRun(Transform pt)
	{
		// Only the first follow saves the original pose, so chaining several shot points still
		// returns to the pose from before any following.
		if (!isFollowing)
		{
			orgParent = transform.parent;
			orgPos = transform.position;
			orgAngles = transform.eulerAngles;
			isFollowing = true;
		}
		transform.parent = pt;
		transform.DOMove(pt.position, 0.3f);
		transform.DORotate(pt.eulerAngles, 0.3f);
	}

	public void ToOrgParent()
	{
		// Does nothing unless a follow is active, so the saved pose is never applied twice.
		if (!isFollowing)
		{
			return;
		}
		isFollowing = false;
		transform.parent = orgParent;
		transform.DOMove(orgPos, 0.3f);
		transform.DORotate(orgAngles, 0.3f);
	}
}

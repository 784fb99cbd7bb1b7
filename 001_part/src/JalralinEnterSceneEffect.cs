/*
 * Lazily created singleton that moves the battle camera distance units back along its forward
 * axis, then tweens it to its starting spot over time seconds. Only offline battles call
 * UIBattle.shared.FirstShow when it arrives.
 */
using UnityEngine;
using DG.Tweening;

//进入战斗的镜头: 从后方推到战斗镜头的位置, 然后开始战斗(联网战斗等服务器开始)
public class JalralinEnterSceneEffect
{
	private static JalralinEnterSceneEffect _shared = null;
	public float distance = 6f;
	public float time = 1.5f;

	public static JalralinEnterSceneEffect shared
	{
		get
		{
			if (_shared == null)
			{
				_shared = new JalralinEnterSceneEffect();
			}
			return _shared;
		}
	}

	public void StartEnterScene()
	{
		Transform cam = JalralinBattleCtrl.shared.btMainCamera.transform;
		Vector3 to = cam.position;
		cam.position = to - cam.forward * distance;
		cam.DOMove(to, time).OnComplete(() =>
		{
			if (!JalralinBattleCtrl.shared.isOnline)
			{
				UIBattle.shared.FirstShow();
			}
		});
	}
}

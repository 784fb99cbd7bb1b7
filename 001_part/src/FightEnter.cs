/*
 * Battle entry menu whose buttons all call OpenWin, which opens the window named by the button's
 * parent and own object names joined with a slash.
 */
using UnityEngine;
using EldaTix;

//战斗入口界面(关卡、英雄试炼、限时活动、竞技场...): 每个按钮打开一个界面, 按钮节点 Camera/Wins/<目录>/<名字> 打开界面 "<目录>/<名字>"
public class FightEnter : JalralinUICtrl
{
	public const string ViewPath = "FightEnter/ui";

	public static void Open()
	{
		TEWindowManager.OpenWindow(TESceneMagBase.GetManager().GetCurrentScene(), ViewPath, TEWindow.WindowLayer.Window, null, WindowModel.None);
	}

	public void OpenWin()
	{
		Transform btn = UIButton.current.transform;
		TEWindowManager.OpenWindow(TESceneMagBase.GetManager().GetCurrentScene(), btn.parent.name + "/" + btn.name, TEWindow.WindowLayer.Window, null, WindowModel.None);
	}

	public Transform GuideTran(int id, int step)
	{
		// Only guide 6 at step 2 gets a target here; every other pair returns null.
		if (id == 6 && step == 2)
		{
			return transform.Find("Camera/Wins/CheckpointUI/CheckpointUI");
		}
		return null;
	}
}

using UnityEngine;

//战斗入口界面(关卡、英雄试炼、限时活动、竞技场)
public class FightEnter : JalralinUICtrl
{
	public Transform GuideTran(int id, int step)
	{
		if (id == 6 && step == 2)
		{
			return transform.Find("Camera/BtnPve");
		}
		return null;
	}
}

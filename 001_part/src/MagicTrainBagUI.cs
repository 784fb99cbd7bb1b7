using UnityEngine;

//魔法训练背包界面
public class MagicTrainBagUI : JalralinUICtrl
{
	//引导步骤指向的节点
	public Transform GuideTran(int id, int step)
	{
		return transform.Find("Camera/Guide" + id + "_" + step);
	}
}

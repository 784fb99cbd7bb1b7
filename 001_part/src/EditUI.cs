using UnityEngine;

//英雄编辑主界面
public class EditUI : JalralinUICtrl
{
	//引导步骤指向的节点
	public Transform GuideTran(int id, int step)
	{
		return transform.Find("Camera/Guide" + id + "_" + step);
	}
}

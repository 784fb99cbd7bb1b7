using UnityEngine;

//秘文描述界面
public class RunePDesc : JalralinUICtrl
{
	//引导步骤指向的节点
	public Transform GuideTran(int id, int step)
	{
		return transform.Find("Camera/Guide" + id + "_" + step);
	}
}

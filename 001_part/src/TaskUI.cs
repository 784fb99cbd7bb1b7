/*
 * Points guidance at the row named by taskId under Camera/Tasks.
 */
using UnityEngine;

//任务界面
public class TaskUI : JalralinUICtrl
{
	//引导指向某个任务的那一行
	public Transform GuideTran(int id, int step, int taskId)
	{
		return transform.Find("Camera/Tasks/" + taskId);
	}
}

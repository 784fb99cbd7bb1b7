/*
 * Lazily created singleton that holds batches of finished tasks not yet claimed; each claim
 * removes the oldest batch from the front of the list.
 */
using System.Collections.Generic;

public class AchievementData
{
	private static AchievementData instance = null;
	public static AchievementData Manager()
	{
		if(instance == null)
		{
			instance = new AchievementData();
		}
		return instance;
	}

	// 完成而未领取的任务, 每项一次完成的任务列表
	private List<List<TaskInfo>> saveTaskData = new List<List<TaskInfo>>();

	public List<List<TaskInfo>> SaveTaskData
	{
		get { return saveTaskData; }
	}

	public void TaskReciveFinish()
	{
		if(saveTaskData.Count > 0)
		{
			saveTaskData.RemoveAt(0);
		}
	}
}

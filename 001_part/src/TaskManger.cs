/*
 * Keeps the server's task records by task id and detects tasks that have just reached their target
 * count. Each server update replaces the stored record, and a task counts as newly finished only
 * if its earlier record was missing or unfinished; those are saved as one batch in
 * AchievementData. The oldest saved batch is shown in FinishUI while the player is in the main
 * city and no FinishUI is open. Claiming sends task ids, removes them locally on success and
 * closes FinishUI; going offline clears the records.
 */
using System.Collections.Generic;
using LitJson;
using NativeDb;
using TEProtocol;

//任务: 服务器的任务列表(JSON [[任务ID, 玩家ID, 类别, 类型, 完成数, 需要数, 时间, 是否显示], ...]), 任务说明和奖励在task表(列 id, desc, reward)
//完成而未领取的任务放入AchievementData等待领取
public class TaskManger
{
	private static TaskManger instance = null;
	public static TaskManger getInstance()
	{
		if (instance == null)
		{
			instance = new TaskManger();
		}
		return instance;
	}

	//任务ID -> 服务器记录
	private Dictionary<int, JsonData> taskList = new Dictionary<int, JsonData>();

	/// <summary>
	/// Field indexes inside a record are resolved through JalralinConfig.TEServerKey with ListTwo.
	/// </summary>
	private static int Key(TETaskParamCode code)
	{
		return JalralinConfig.TEServerKey(code, TEPublicParamCode.ListTwo);
	}

	public void reciveServerTaskMesasge(string taskJson)
	{
		JsonData data = JsonMapper.ToObject(taskJson);
		List<TaskInfo> finishList = new List<TaskInfo>();
		for (int i = 0; i < data.Count; i++)
		{
			JsonData task = data[i];
			int id = (int)task[0];
			// Checked before overwriting, so a task reported finished twice is queued once.
			bool wasFinish = taskList.ContainsKey(id) && IsFinish(taskList[id]);
			taskList[id] = task;
			if (IsFinish(task) && !wasFinish)
			{
				finishList.Add(NewTaskInfo(id));
			}
		}
		if (finishList.Count > 0)
		{
			AchievementData.Manager().SaveTaskData.Add(finishList);
		}
		// Runs even with nothing new, so earlier batches can show once the player reaches the
		// city.
		ShowFinishedTasks();
	}

	//在主城时弹出最早一批完成的任务(FinishUI)领取奖励
	public void ShowFinishedTasks()
	{
		TESceneManager manager = TESceneMagBase.GetManager();
		List<List<TaskInfo>> saved = AchievementData.Manager().SaveTaskData;
		if (saved.Count == 0 || FinishUI.m_Instance != null || manager == null || manager.state != SceneState.MyCity)
		{
			return;
		}
		// The batch is read, not removed, here.
		List<TaskInfo> tasks = saved[0];
		EldaTix.TEWindowManager.OpenWindow(manager.GetCurrentScene(), "FinishUI/ui", TEWindow.WindowLayer.Dialog, delegate(TEWindow win)
		{
			win.GetComponent<FinishUI>().refreshTaskListCalled(tasks);
		}, EldaTix.WindowModel.None);
	}

	private static bool IsFinish(JsonData task)
	{
		// Finished means the done count has reached the needed count.
		return (int)task[Key(TETaskParamCode.number)] >= (int)task[Key(TETaskParamCode.maxNumber)];
	}

	private static TaskInfo NewTaskInfo(int id)
	{
		TaskInfo info = new TaskInfo();
		info.TaskID = id;
		// A task missing from the local task table keeps an empty description and reward id 0.
		JalralinLocalItem item = JalralinLocalConfig.Shared().GetLocalItem("task", id.ToString());
		if (item != null)
		{
			info.taskDesc = item.GetValue("desc", string.Empty);
			info.rewardID = item.GetValue("reward", 0);
		}
		return info;
	}

	//领取已完成任务的奖励, ids为以逗号分隔的任务ID
	public void sendTaskFinishListMessage(string ids)
	{
		TEServerAPI.TaskFinishListAPI(JalralinAccount.Manager().UserID, ids, delegate(TEOperationCode code, TEResponse response)
		{
			// The wait indicator stops on every response, success or error.
			Wait.stopWait();
			if (response.responseCode != (int)ResponseCode.OK)
			{
				TEPublicFunc.AddFlySpriteAndLabel(response.getServerDebug());
				return;
			}
			foreach (string id in TEStaticDataManger.getInstance().splitByStr(ids, ","))
			{
				// Once removed, a task the server reports finished again is queued as newly
				// finished.
				taskList.Remove(int.Parse(id));
			}
			string rewards = response.ObjectData();
			if (rewards != null)
			{
				// Rewards are granted only when the response carries object data.
				ActivityManger.Instance().GetRewardobjectFromServer(JsonMapper.ToObject(rewards), false, "任务奖励", true);
			}
			if (FinishUI.m_Instance != null)
			{
				TEPublicFunc.CloseWindow(FinishUI.m_Instance.gameObject);
			}
		});
	}

	public void NetOffLineMessage()
	{
		taskList.Clear();
	}
}

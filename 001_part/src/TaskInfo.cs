/*
 * Holds one task's id, text and reward id; the reward list is fetched again on each call for the
 * given level.
 */
using System.Collections.Generic;

//一个任务: 描述和奖励(奖励表id, 数量随玩家等级)
public class TaskInfo
{
	public int TaskID;
	public string taskDesc = string.Empty;
	public int rewardID;

	public List<List<object>> refreshReward(int level)
	{
		return ActivityManger.Instance().getRewardList(rewardID, level);
	}
}

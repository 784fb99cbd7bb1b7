//评星奖励参数
public class starRewardParam
{
	private int starNum;
	/// <summary>
	/// The star count paired with RewardId; the setters store values unchecked.
	/// </summary>
	public int StarNum
	{
		get{return starNum;}
		set{starNum = value;}
	}

	private int rewardId;
	public int RewardId
	{
		get{return rewardId;}
		set{rewardId = value;}
	}
}

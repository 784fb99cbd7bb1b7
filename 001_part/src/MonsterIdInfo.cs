//活动副本的怪物信息
public class MonsterIdInfo
{
	private int monsterId;
	/// <summary>
	/// Plain get and set properties over private fields with no checks, so values such as Min above
	/// Max are stored as given.
	/// </summary>
	public int MonsterId
	{
		get{return monsterId;}
		set{monsterId = value;}
	}

	private int round;
	public int Round
	{
		get{return round;}
		set{round = value;}
	}

	private int min;
	public int Min
	{
		get{return min;}
		set{min = value;}
	}

	private int max;
	public int Max
	{
		get{return max;}
		set{max = value;}
	}

	private int moveDistance;
	public int MoveDistance
	{
		get{return moveDistance;}
		set{moveDistance = value;}
	}

	private int monsterPos;
	public int MonsterPos
	{
		get{return monsterPos;}
		set{monsterPos = value;}
	}

	private int rewardType;
	public int RewardType
	{
		get{return rewardType;}
		set{rewardType = value;}
	}

	/// <summary>
	/// MinReward and MaxReward are likewise never compared or ordered.
	/// </summary>
	private int minReward;
	public int MinReward
	{
		get{return minReward;}
		set{minReward = value;}
	}

	private int maxReward;
	public int MaxReward
	{
		get{return maxReward;}
		set{maxReward = value;}
	}
}

//加载结束事件: 已加载数量与总数
public class LoadingEndEvent : EventBase
{
	private int count;
	private int max;

	public LoadingEndEvent(int count, int max)
	{
		this.count = count;
		this.max = max;
	}

	public int Count
	{
		get
		{
			return count;
		}
	}

	public int Max
	{
		get
		{
			return max;
		}
	}
}

//加载结束事件: 加载总数
public class LoadingEndEvent : EventBase
{
	/// <summary>
	/// Set only in the constructor and exposed read-only through Max.
	/// </summary>
	private int max;

	public LoadingEndEvent(int count, int max)
	{
		this.max = max;
	}

	public int Max
	{
		get
		{
			return max;
		}
	}
}

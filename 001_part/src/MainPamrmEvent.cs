//主界面资源数值变化的事件数据
public class MainPamrmEvent : EventBase
{
	public int oldValue;
	public int newValue;

	/// <summary>
	/// Carries both values so listeners can see the change, for example 100 to 80.
	/// </summary>
	public MainPamrmEvent(int oldValue, int newValue)
	{
		this.oldValue = oldValue;
		this.newValue = newValue;
	}
}

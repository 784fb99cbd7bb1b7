//玩家升级的事件数据
public class UpLevelEvent : EventBase
{
	/// <summary>
	/// The level reached, carried by the event to its listeners.
	/// </summary>
	public int level;

	public UpLevelEvent(int level)
	{
		this.level = level;
	}
}

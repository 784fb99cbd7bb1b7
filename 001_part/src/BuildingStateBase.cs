public class BuildingStateBase : EventBase
{
	public int state;
}

/// <summary>
/// Event payload carrying a building's integer state and an untyped data object.
/// </summary>
public class BuildingStateBase : EventBase
{
	public int state;
	public object data;
}

/// <summary>
/// Holds only a nested enum with two values: Idle (0) and Voice (1).
/// </summary>
public class OpenRandomNewHero
{
	//酒馆小熊动画状态
	public enum Act_BearAction
	{
		Idle = 0,
		Voice
	}
}

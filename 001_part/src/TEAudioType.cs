/// <summary>
/// Audio categories: background music, fight music, building touch and function sounds.
/// </summary>
public enum TEAudioType
{
	BGMusic,
	FightMusic,
	BuildingTouch,
	Function
}

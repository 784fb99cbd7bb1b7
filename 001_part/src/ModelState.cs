/// <summary>
/// Two model states, kNormal (0) and kBuild (1).
/// </summary>
public enum ModelState
{
	kNormal,
	kBuild
}

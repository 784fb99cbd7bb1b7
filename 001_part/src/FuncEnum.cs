//功能引导ID
public static class FuncEnum
{
	/// <summary>
	/// Constants are compiled into their callers, so a change needs the callers rebuilt.
	/// </summary>
	public const int Training = 14;
	public const int Rankings = 18;
	public const int MagicPotion = 21;
	public const int Athletics = 22;
	public const int HeroHandle = 29;
}

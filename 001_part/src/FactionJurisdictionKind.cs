/// <summary>
/// Static holder for a single integer constant, FactionBase, equal to 1.
/// </summary>
public static class FactionJurisdictionKind
{
	public const int FactionBase = 1;
}

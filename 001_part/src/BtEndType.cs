//战斗结束原因
public enum BtEndType
{
	/// <summary>
	/// Values are implicit, 0 through 4, in declaration order.
	/// </summary>
	WIN_SUCCEED,
	NPC_DIE,
	LOSE_DIE,
	LOSE_MAXTURN,
	LOSE_OFFLINE,
}

//移动类型(配置中的moveType)
public enum BtMoveType
{
	/// <summary>
	/// The explicit value 2 must equal the moveType number used in the config.
	/// </summary>
	kJumpFlyTo = 2,
}

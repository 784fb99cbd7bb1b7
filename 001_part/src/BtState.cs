//战斗状态
public enum BtState
{
	/// <summary>
	/// Values start at 0, so BattleEnd is the default value of the enum.
	/// </summary>
	BattleEnd,
	Operating,
	StartOpWaiting,
	Battling,
	BattleFinish,
	BufferCheck,
	AmbientCheck,
	LockBattleFinish,
	EndBattle,
}

//战斗单位发给战斗控制器的事件
public enum CtrlEvent
{
	/// <summary>
	/// Implicit values start at 0 and follow declaration order.
	/// </summary>
	EventStartMove,
	EventFinishMove,
	EventHeroDeath,
	EventNextHero,
	EventMagicSkFinish,
	EventOpMagicCanNotBattleFinish,
	EvenetUnlockInPut,
}

/*
 * Task fields 15 to 20, then Task_ actions 21 to 26.
 */
namespace TEProtocol
{
	public enum TETaskParamCode
	{
		taskClass = 15,
		type,
		number,
		maxNumber,
		lastTime,
		isShow,
		Task_AllList,
		Task_FinishTask,
		Task_FinishMutilTask,
		Task_ActiveStatue,
		Task_EnterBuildStatue,
		Task_RecordSpecialStatue
	}
}

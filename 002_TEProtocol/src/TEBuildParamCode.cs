/*
 * Building keys 15 to 31: field names first, then Building_ actions from 23. The trailing aliases
 * reuse 15 to 18 and 20 to 22, so UpdateTime, 19, has no second name.
 */
namespace TEProtocol
{
	public enum TEBuildParamCode
	{
		CateName = 15,
		unitTop,
		rotateY,
		Stroge,
		UpdateTime,
		Level,
		StartTrainTime,
		EndTrainTime,
		Building_Create,
		Building_Move,
		Building_Delete,
		Building_Sell,
		Building_Collect,
		Building_Active,
		Building_LevelUp,
		Building_SpeedLevelUp,
		Building_UpdateStatue,
		BuildingKeyName = CateName,
		BuildingUnitTopL = unitTop,
		BuildingAngle = rotateY,
		BuilingActive = Stroge,
		BuildingMijing = Level,
		BuildingUptime = StartTrainTime,
		Building_UpEndTime = EndTrainTime
	}
}

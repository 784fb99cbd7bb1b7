using TEProtocol;

public class TEParameter
{
	//keys of the guild-war (UnionBattleAction) replies
	public enum Code
	{
		Value = (int)TEPublicParamCode.ObjectData,
		State = (int)TEPublicParamCode.ClientTime,
		Competence = (int)TEUnionBattleParamCode.Param1
	}
}

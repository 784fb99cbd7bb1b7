/*
 * Aliases three response keys onto shared codes. Competence has the same value as
 * TEUnionBattleParamCode.Param1.
 */
using TEProtocol;

public class TEParameter
{
	//联盟战(UnionBattleAction)应答的键
	public enum Code
	{
		Value = (int)TEPublicParamCode.ObjectData,
		State = (int)TEPublicParamCode.ClientTime,
		Competence = (int)TEUnionBattleParamCode.Param1
	}
}

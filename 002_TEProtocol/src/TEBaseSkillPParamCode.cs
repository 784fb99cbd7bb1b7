/*
 * Skill keys: SkillID is 15, SkillLV is 16 and SkillExp is 17.
 */
namespace TEProtocol
{
	public enum TEBaseSkillPParamCode
	{
		SkillID = 15,
		SkillLV,
		SkillExp
	}
}

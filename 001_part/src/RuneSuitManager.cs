/*
 * One rune suit: the quality and count of runes it needs, the count currently met, and the skills
 * and description it grants.
 */
using System.Collections.Generic;

//符文套装：装备NeedNumber个品质不低于NeedPz的符文激活套装技能
public class RuneSuitManager
{
	public int NeedPz;
	public int NeedNumber;
	public int CurrentNumber;
	public SuitInfo GInfo = new SuitInfo();

	public class SuitInfo
	{
		public List<int> SkillIDs = new List<int>();
		public string Describe = string.Empty;

		public string GetSkill()
		{
			return Describe;
		}
	}
}

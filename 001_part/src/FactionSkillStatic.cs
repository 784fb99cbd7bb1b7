/*
 * One row of the union skill table; GetExpParam picks the experience segment that applies at a
 * level.
 */
using System.Collections.Generic;

//联盟修炼技能的静态数据
public class FactionSkillStatic
{
	public int ID;
	public string Name = string.Empty;
	public string Icon = string.Empty;
	//每次修炼消耗的魔晶和贡献
	public int CostRes;
	public int Contribute;
	//加成的属性(PN表的键)
	public List<string> damageTypeList = new List<string>();
	//0百分比(万分之一) 1数值
	public int ValueType;
	//每级加成
	public int LvAdd;
	//按等级分段的升级经验
	public List<FSkillExpInfo> expList = new List<FSkillExpInfo>();

	public int GetLvAdd(int lv)
	{
		return lv * LvAdd;
	}

	public FSkillExpInfo GetExpParam(int lv)
	{
		// Starts from the first segment, then keeps the last one in list order whose Lv is at most
		// lv. With segments at 1, 10 and 20, level 15 gets the 10 segment and level 0 gets the
		// first.
		FSkillExpInfo ret = expList.Count > 0 ? expList[0] : new FSkillExpInfo();
		foreach (FSkillExpInfo info in expList)
		{
			if (info.Lv <= lv)
			{
				ret = info;
			}
		}
		return ret;
	}
}

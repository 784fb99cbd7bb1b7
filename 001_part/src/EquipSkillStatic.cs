//装备技能表的一行
public class EquipSkillStatic
{
	/// <summary>
	/// Backing fields for the properties below; EquipSkillInfo fills them from the equipskill
	/// table.
	/// </summary>
	private int id;
	private int skillType;
	private string skSpecial;

	public int ID
	{
		get { return id; }
		set { id = value; }
	}

	//1属性加成, 2战斗触发(tgEf), 3技能切换(skSwitch)
	public int SkillType
	{
		get { return skillType; }
		set { skillType = value; }
	}

	//参数以","连接; 属性加成为"EquipEffectType,万分比数值"
	public string SkSpecial
	{
		get { return skSpecial; }
		set { skSpecial = value; }
	}
}

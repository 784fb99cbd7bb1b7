//a row of the equipment skill table
public class EquipSkillStatic
{
	private int id;
	private int skillType;
	private string skSpecial;

	public int ID
	{
		get { return id; }
		set { id = value; }
	}

	//1 attribute bonus, 2 battle trigger (tgEf), 3 skill switch (skSwitch)
	public int SkillType
	{
		get { return skillType; }
		set { skillType = value; }
	}

	//parameters joined by ","; for an attribute bonus "EquipEffectType,value in 1/10000"
	public string SkSpecial
	{
		get { return skSpecial; }
		set { skSpecial = value; }
	}
}

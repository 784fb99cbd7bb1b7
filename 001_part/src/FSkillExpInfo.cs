//联盟修炼技能从Lv级开始的升级经验: UpExp + 等级*AppendExp
public class FSkillExpInfo
{
	public int Lv;
	public int UpExp;
	public int AppendExp;
}

using System.Collections.Generic;

//一个技能的配置
public class HeroSkillPm
{
	//0输出 1治疗 2辅助(JalralinBtCharactor.tRoleJob)
	public byte _roleJob;
	//作用格子, 相对自己(右边阵营x取反); {-999,0}为除自己外的全图; x或y为800+n时是第n列/行
	public List<UnitPt> tgPos;
	//朝前方释放, 不转向目标
	public List<UnitPt> dirPos;
	public SkTrigger.SkType dmType = SkTrigger.SkType.Sk_Wl;
	//攻击力系数和附加值
	public float dmFactor = 1f;
	public int dmValue;
	//飞行道具速度
	public float skSpeed = 10f;
	//命中附加效果(SkTrigger)
	public List<object> tgEf = new List<object>();
	//被动效果, 受击时触发
	public List<SkTrigger> pasEf;
	//主动技能: [0]tExOpSkTpye, [1]tExSkTriggerType, 之后为格子x*100+y
	public List<int> exSk;
	//免疫的效果: 效果类型, 或 buffer类型*100+效果类型
	public List<int> misSk;
}

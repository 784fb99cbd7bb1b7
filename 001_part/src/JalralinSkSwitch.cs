//装备技能的技能切换: 普通攻击时有rate%的几率改用第skIdx个技能, 配置"rate|skIdx"
public class JalralinSkSwitch
{
	public int rate;
	public byte skIdx;

	public JalralinSkSwitch(string cfg)
	{
		// "30|2" gives rate 30 and skIdx 2; missing or non-numeric parts throw.
		string[] s = cfg.Split('|');
		rate = int.Parse(s[0]);
		skIdx = byte.Parse(s[1]);
	}
}

//药剂静态数据（potion表）
public class MagicPotionParam
{
	/// <summary>
	/// Plain row with no logic; type and useType hold PotionType and PotionUserType values as ints.
	/// </summary>
	public int id;
	public int icon;
	public string name;
	public string describe;
	public int quality;
	public int type;		//PotionType
	public int useType;		//PotionUserType
	public int cost;
	public int protime;		//炼制时间
	public int validtime;	//有效次数/时间
	public string usetips;	//配方为"null"
}

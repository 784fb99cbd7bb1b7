//符石静态数据
public class RuneStoneParam
{
	/// <summary>
	/// Plain fields for one rune stone's static entry: ID, icon, name, description, quality.
	/// </summary>
	public int id;
	public int icon;
	public string name;
	public string describe;
	public int quality;
}

//材料的获得途径, SmitySelect 时为铁匠铺中 NeedLevel 分类下的图纸 ID
public class ForgeLinkInfo
{
	private int id;
	public int ID
	{
		get{return id;}
		set{id = value;}
	}

	private int type;
	public int Type
	{
		get{return type;}
		set{type = value;}
	}

	/// <summary>
	/// GoodsInfo.GetLink sets this from the third value of a link entry, or 0 if it is missing.
	/// </summary>
	private int needLevel;
	public int NeedLevel
	{
		get{return needLevel;}
		set{needLevel = value;}
	}
}

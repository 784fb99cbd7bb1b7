//图纸的一项打造材料, Type 为 -1 时是打造出的物品
public class ForgeGoodsInfo
{
	/// <summary>
	/// GoodsInfo's copy constructor shares these objects by reference, so an edit shows in both
	/// copies.
	/// </summary>
	private int itemId;
	public int ItemId
	{
		get{return itemId;}
		set{itemId = value;}
	}

	private int type;
	public int Type
	{
		get{return type;}
		set{type = value;}
	}

	private int forgeNum;
	public int ForgeNum
	{
		get{return forgeNum;}
		set{forgeNum = value;}
	}
}

//物品部位
public enum eGoodsTypeIndex
{
	/// <summary>
	/// The values are not contiguous; 2 and 5 to 10 have no name.
	/// </summary>
	eGoodsType_Helmet = 1,
	eGoodsType_Shoes = 3,
	eGoodsType_Jewel = 4,
	eGoodsType_Rune = 11
}

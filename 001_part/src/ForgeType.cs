//打造材料的类型
public enum ForgeType
{
	Rune = 1,			//按数量消耗的符文材料
	SmitySelect = 2,	//由铁匠铺打造获得
}

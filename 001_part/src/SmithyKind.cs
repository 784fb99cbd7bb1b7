//铁匠铺图纸分类
public enum SmithyKind
{
	/// <summary>
	/// Blueprint categories, passed as the part or kind filter to SmithyData.
	/// </summary>
	Atk = 5,
	Def = 6,
	Access = 7,
}

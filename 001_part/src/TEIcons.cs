//物品描述框类型
public enum TEIcons
{
	/// <summary>
	/// Numeric kinds of item description box: equipment, item, gem, rune.
	/// </summary>
	TEICON_EQUIPMENT = 7,
	TEICON_ITEM = 10,
	TEICON_GEM = 14,
	TEICON_RUNE = 15
}

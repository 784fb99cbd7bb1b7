//主动技能的目标类型(exSk[1])
public enum tExSkTriggerType
{
	/// <summary>
	/// Numbered from 0 for kEx_Self through 6 for kEx_WorthSkill.
	/// </summary>
	kEx_Self,
	kEx_SelfWithOther,
	kEx_SelfOneLowHp,
	kEx_TgOneLowHp,
	kEx_TgOneHighHp,
	kEx_WithTile,
	kEx_WorthSkill,
}

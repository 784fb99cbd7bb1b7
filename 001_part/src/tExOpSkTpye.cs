//主动技能的操作类型(exSk[0])
public enum tExOpSkTpye
{
	/// <summary>
	/// kEx_None is 0, the default; the rest follow as 1 to 4.
	/// </summary>
	kEx_None,
	kEx_YXHW,
	kEx_ZY,
	kEx_GH,
	kEx_SkPlay,
}

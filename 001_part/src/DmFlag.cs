//命中方式
public enum DmFlag
{
	/// <summary>
	/// Values count from 0 in declaration order; DmFlagNone is 0.
	/// </summary>
	DmFlagNone,
	DmFlagNormal,
	DmFlagBuffer,
	DmFlagBoom,
	DmFlagBoxBoom,
	DmFlagJBoom,
	DmFlagDelayInvoke,
	DmFlagExNornal,
}

//进入主城时需要等待加载完成的内容
public enum FristLoadEnum
{
	/// <summary>
	/// Implicit enum values: UI is 0 and Building is 1.
	/// </summary>
	UI,
	Building,
}

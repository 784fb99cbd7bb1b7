//大招状态: 普通, 立即释放的大招, 需要指定目标的大招
public enum tMagicActState
{
	kOrg,
	kPubMagic,
	kOpMagic,
}

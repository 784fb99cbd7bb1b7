//战斗单位类型
public enum BtType
{
	KMonster,
}

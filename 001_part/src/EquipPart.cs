//物品部位
public enum EquipPart
{
	Gold = 9,		//可叠加的材料
}

//物品详情弹框(TEInstanceFunc.ShowIcon)的类型
public enum ShowIconType
{
	EQUIPMENT_SELECT = 4,		//装备, 可选择
	COMMON = 7,					//普通物品
	BINGSHU = 13,				//兵书
	EQUIPMENT = 14,				//装备
	PART = 15,					//部件
	ForgeSelect = 19,			//打造材料: 显示获得途径, 可跳转
	ForgeSelectNotGoods = 20,	//打造材料: 只能在铁匠铺打造
	ForgeHave = 21,				//打造材料: 背包中已有的列表
	ForgeSucceed = 22,			//打造成功
}

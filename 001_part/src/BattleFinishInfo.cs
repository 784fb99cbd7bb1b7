using System.Collections.Generic;

//服务器返回的战斗结算
public class BattleFinishInfo
{
	public bool isWin;
	public int star;
	public int exp;
	//世界boss为排名文字
	public string DeadheroID = string.Empty;
	//奖励: [GoodsInfo或id, 图标, 数量, 品质]
	public List<List<object>> goodsInfo = new List<List<object>>();
}

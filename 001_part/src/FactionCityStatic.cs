//联盟等级静态数据
public class FactionCityStatic
{
	public int Level;
	public int Num;				//成员上限
	public int MaxRes;			//资源上限
	public int Cost;			//维护费
	public int SkLv;			//修炼等级上限
	public int MinDonateFWB;	//最少捐赠呼噜币
	public int MinDonateMJ;		//最少捐赠魔晶
	public int FwbConverRes;	//每份呼噜币换联盟资源
	public int FwbConversion;	//每份呼噜币换贡献
	public int MjConverRes;
	public int MjConversion;
}

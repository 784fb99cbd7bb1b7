//英雄图鉴(herohear表的一行)
public class HeroHearParam
{
	public int id;				//英雄静态ID
	public string keyname;		//模型名, 如 a1
	public string name;
	public int lv;				//开放的玩家等级
	public int isLock;			//1 已开放
}

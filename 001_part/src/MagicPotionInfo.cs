//玩家拥有的一瓶药剂（配方、炼制中、背包、已使用）
public class MagicPotionInfo
{
	/// <summary>
	/// Defaults to -1, while every other field except users starts at 0.
	/// </summary>
	public int DBID = -1;
	public int ID = 0;
	public int Effect = 0;
	public int isLive = 0;
	public int users = -1;		//使用对象ID，-1未使用
	public int startTime = 0;
	public int endTime = 0;
	public int userType = 0;	//PotionUserType
}

//一级VIP的特权
public class VIPParam
{
	public int exp;				//升到此级所需经验(/20)
	/// <summary>
	/// Like every field here, it is read from the vip table column of the same name in lowercase,
	/// with 0 as the default.
	/// </summary>
	public int token;
	public int rareDrop;
	public int Sweep;
	public int friendNum;
	public int plunderUp;
	public int producter;
	public int strength;
	public int plunderRefresh;
	public int point;
	public int strengthBuy;
	public int buyNum;
	public int freeName;
	public int plunderDown;
	public int mjactivities;
	public int fwactivities;
}

//玩家自己的记录(也用于被访问的玩家)
public class PlayerInfo
{
	/// <summary>
	/// Plain fields with only C# defaults, so the strings start null and the ints start at 0 until
	/// they are filled.
	/// </summary>
	public int UserID;
	public string Name;
	public int IconID;
	public int Level;
	public int Exp;
	public int RegistrationTime;
	public int OnLineTime;
	public int LastTime;

	public int VipLevel;
	public int VipExp;
	public int VipEndTime;
	public int VipNextStatue;

	public int FightPower;
	public string FightTitle;
	public int Ranking;
	public int TrumpetNum;

	public string Faction;
	public int FactionGMID;
	public int FactionPost;
	public int CContribute;
	public int MContribute;
	public int DayMaxDonateFWB;
	public int DayMaxDonateMj;
}

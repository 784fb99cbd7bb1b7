//玩家已修炼的联盟技能
public class PlayerFactionSkill
{
	/// <summary>
	/// Plain record; this class does not tie Lv and CurrentExp together.
	/// </summary>
	public int ID;
	public int Lv;
	public int CurrentExp;
}

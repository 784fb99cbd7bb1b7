//玩家某一关卡的通关信息
public class GuankaInfo
{
	/// <summary>
	/// Backing field for Stars; the setter stores any value unchecked.
	/// </summary>
	private int stars;
	public int Stars
	{
		get{return stars;}
		set{stars = value;}
	}
}

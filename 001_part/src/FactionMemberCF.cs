//联盟成员贡献变化事件：成员在列表中的下标
public class FactionMemberCF : EventBase
{
	public int index;

	/// <summary>
	/// Stores the given index unchanged; no range check is made.
	/// </summary>
	public FactionMemberCF(int index)
	{
		this.index = index;
	}
}

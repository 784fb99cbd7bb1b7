/*
 * Rune stone fields 15 to 18, then Stone_ actions 19 to 23.
 */
namespace TEProtocol
{
	public enum TERuneStoneParamCode
	{
		id = 15,
		stones,
		holeNum,
		uses,
		Stone_Destroy,
		Stone_Dismiss,
		Stone_Grave,
		Stone_Insert,
		Stone_Unload
	}
}

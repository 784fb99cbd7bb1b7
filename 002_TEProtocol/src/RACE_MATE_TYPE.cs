/*
 * Four match kinds, numbered 0 to 3 from FRIEND to COMPLETE.
 */
namespace TEProtocol
{
	public enum RACE_MATE_TYPE
	{
		FRIEND,
		SYSTEM,
		BOTH,
		COMPLETE
	}
}

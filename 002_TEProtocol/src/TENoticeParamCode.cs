/*
 * Single key, Notice_AllData, with the value 15.
 */
namespace TEProtocol
{
	public enum TENoticeParamCode
	{
		Notice_AllData = 15
	}
}

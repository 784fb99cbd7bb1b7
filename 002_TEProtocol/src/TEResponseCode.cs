/*
 * OK and OperationOK both equal TEReturnCode.Ok as int constants.
 */
namespace TEProtocol
{
	public static class TEResponseCode
	{
		public const int OK = (int)TEReturnCode.Ok;

		public const int OperationOK = OK;
	}
}

/*
 * TS and CS are aliases of id, 15, and num, 16.
 */
namespace TEProtocol
{
	public enum TEHeroSoulPParamCode
	{
		id = 15,
		num,
		TS = id,
		CS = num
	}
}

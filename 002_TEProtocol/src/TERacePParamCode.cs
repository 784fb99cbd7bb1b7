/*
 * Race keys in order from Stage, 15, to SeasontStartTime, 24.
 */
namespace TEProtocol
{
	public enum TERacePParamCode
	{
		Stage = 15,
		Grade,
		Star,
		Integral,
		WinTimes,
		AllTimes,
		ZeroTime,
		TodayWinTimes,
		TodayGetRewards,
		SeasontStartTime
	}
}

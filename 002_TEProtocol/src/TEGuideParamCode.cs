/*
 * GuideStep is 16 and Guide_step is 20; the two names differ only in case and an underscore.
 */
namespace TEProtocol
{
	public enum TEGuideParamCode
	{
		GuideID = 15,
		GuideStep,
		NewPlayerName,
		NewPlayerIcon,
		OtherParam,
		Guide_step,
		Guide_changeName,
		Guide_changeIcon,
		Guide_record,
		Guide_LockMail,
		Guide_RecordGameStatue,
		Guide_ZeroTimeStatue
	}
}

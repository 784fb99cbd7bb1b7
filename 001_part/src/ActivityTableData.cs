//活动界面的分页
public class ActivityTableData
{
	public enum ACTIVITYKIND
	{
		/// <summary>
		/// The value 8 is compared with ActivityUI's current tab index.
		/// </summary>
		ACTIVITYKIND_BUYVIP = 8,
	}
}

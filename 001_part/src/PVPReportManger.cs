/// <summary>
/// Lazy singleton with one flag, m_IsShowThumbUp, which NetOffLineMessage sets back to false.
/// </summary>
public class PVPReportManger
{
	private static PVPReportManger instance = null;
	public static PVPReportManger getInstance()
	{
		if(instance == null)
		{
			instance = new PVPReportManger();
		}
		return instance;
	}

	public bool m_IsShowThumbUp = false;

	public void NetOffLineMessage()
	{
		m_IsShowThumbUp = false;
	}
}

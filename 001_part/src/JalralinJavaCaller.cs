//bridge to the Android side of the client; here there is no device behind it
public class JalralinJavaCaller
{
	//the device's phone number, null when it is not known
	public static string TeleNumberResult()
	{
		return null;
	}
}

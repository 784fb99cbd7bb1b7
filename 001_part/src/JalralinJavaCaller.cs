using System.Collections.Generic;

//bridge to the Android side of the client; here the calls are only recorded
public class JalralinJavaCaller
{
	public static readonly List<string> Calls = new List<string>();

	//the device's phone number, null when it is not known
	public static string TeleNumberResult()
	{
		Calls.Add("TeleNumberResult");
		return null;
	}
}

//通往客户端Android端的桥; 这里背后没有设备
public class JalralinJavaCaller
{
	//设备的手机号, 未知时为null
	public static string TeleNumberResult()
	{
		return null;
	}
}

using System.Collections.Generic;

//掠夺列表界面
public class PlunderUI : JalralinUICtrl
{
	//可掠夺的玩家
	public static List<PlunderData> g_Data = new List<PlunderData>();
}

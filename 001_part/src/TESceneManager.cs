/*
 * Screen-size helpers attached to the scene manager.
 */
using UnityEngine;

//场景管理器(挂在场景管理节点上), 屏幕尺寸
public class TESceneManager : TESceneMagBase
{
	//UI 设计高度
	public const float UIHeight = 640f;

	public static Vector2 getWinSize()
	{
		return new Vector2(Screen.width, Screen.height);
	}

	//屏幕像素与 UI 坐标之比
	public static float getUIScale()
	{
		// Float division: a screen 1080 pixels high gives 1080 / 640 = 1.6875.
		return Screen.height / UIHeight;
	}

	//设备分辨率
	public static Vector2 getResolutionSize()
	{
		return new Vector2(Screen.currentResolution.width, Screen.currentResolution.height);
	}
}

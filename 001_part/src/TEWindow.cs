/*
 * Tags a window's root with its layer, model, prefab path and callbacks, and takes the window out
 * of the window manager's queue when its object is destroyed.
 */
using UnityEngine;
using EldaTix;

//窗口根节点上的窗口信息
public class TEWindow : MonoBehaviour
{
	//窗口层级, 由下至上
	public enum WindowLayer
	{
		Base,
		Window,
		SubWindow,
		GrandsonWindow,
		Dialog,
		Loading,
	}

	public delegate void WhenRecieveEvent();

	public WindowModel winModel = WindowModel.None;

	public WindowLayer layer = WindowLayer.Window;

	//预制路径 "目录/预制"
	public string path = string.Empty;

	//上层窗口关闭, 本窗口重新回到最上层时调用
	public WhenRecieveEvent _whenRecieveEvent;

	//常驻窗口(等待窗口): 关闭时只移出打开队列, 节点保留
	public bool _resident = false;

	void OnDestroy()
	{
		TEWindowManager.RemoveFromQueue(this);
	}
}

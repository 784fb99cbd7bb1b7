/*
 * Lets views register a GameObject under a message name, and later sends that message with an int
 * state to every view registered under it.
 */
using System.Collections.Generic;
using UnityEngine;

//数据变化通知界面：界面按消息名登记，数据变化时收到同名消息
public class TEBaseModel
{
	private static TEBaseModel instance = null;

	private Dictionary<string, List<GameObject>> viewObjects = new Dictionary<string, List<GameObject>>();

	public static TEBaseModel Manager()
	{
		if (instance == null)
		{
			instance = new TEBaseModel();
		}
		return instance;
	}

	public void RegisterViewObject(string message, GameObject view)
	{
		List<GameObject> list = null;
		if (!viewObjects.TryGetValue(message, out list))
		{
			list = new List<GameObject>();
			viewObjects.Add(message, list);
		}
		// Repeated registration is ignored, so a view gets each update once.
		if (!list.Contains(view))
		{
			list.Add(view);
		}
	}

	//向登记的界面发送消息，已销毁的去掉
	public void UpdateViewObject(string message, int state)
	{
		List<GameObject> list = null;
		if (!viewObjects.TryGetValue(message, out list))
		{
			return;
		}
		// Destroyed views compare equal to null and are pruned first. Iterating a copy means views
		// that register during the send do not change this loop.
		list.RemoveAll(view => view == null);
		foreach (GameObject view in list.ToArray())
		{
			view.SendMessage(message, state, SendMessageOptions.DontRequireReceiver);
		}
	}
}

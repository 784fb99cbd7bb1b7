/*
 * Singleton that, once created, listens for PathEffect and PathPosEffect client events and spawns
 * the named prefab under a window's effect anchor. Both events go through OnEffect. Only
 * PathEffect first destroys an existing child with the same name, so repeated PathPosEffect events
 * add more copies. GetInstance must run before these events fire, because the handlers are
 * registered in the constructor.
 */
using UnityEngine;

//处理加载界面特效的事件: PathEffect 同名特效只保留一个(新的替换旧的), PathPosEffect 每次新加一个
public class EffectEvent
{
	private static EffectEvent instance = null;
	public static EffectEvent GetInstance()
	{
		if (instance == null)
		{
			instance = new EffectEvent();
		}
		return instance;
	}

	private EffectEvent()
	{
		ClientEvent.singleton().registerEvent(EventId.PathEffect, OnEffect);
		ClientEvent.singleton().registerEvent(EventId.PathPosEffect, OnEffect);
	}

	private void OnEffect(EventId eve, EventBase data)
	{
		EntranceEffectEvent e = (EntranceEffectEvent)data;
		if (e._parent == null)
		{
			return;
		}
		//窗口的特效放在它的特效摄像机下
		Transform parent = e._parent.Find("effectCamera/effectAnchor");
		if (parent == null)
		{
			parent = e._parent;
		}
		Transform old = parent.Find(e._name);
		if (eve == EventId.PathEffect && old != null)
		{
			// Destroy only takes effect at the end of the frame, so the old object is detached
			// first and later Finds by this name in the same frame reach the new copy.
			old.parent = null;
			Object.Destroy(old.gameObject);
		}
		GameObject prefab = Resources.Load(e._path, typeof(GameObject)) as GameObject;
		if (prefab == null)
		{
			return;
		}
		GameObject obj = Object.Instantiate(prefab);
		obj.name = e._name;
		obj.transform.parent = parent;
		obj.transform.localPosition = e._pos;
		obj.transform.localScale = e._scale;
		obj.transform.localEulerAngles = e._rotation;
		if (e._callback != null)
		{
			e._callback(obj);
		}
	}
}

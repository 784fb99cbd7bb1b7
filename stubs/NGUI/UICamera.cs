// Stand-in for NGUI's UICamera: the event camera, and the entry points through which the host delivers a touch.
//   UICamera.Click(go)          "OnPress" true, "OnPress" false, then "OnClick" unless a handler set
//                               currentTouch.clickNotification to None; each sent to go with Notify (SendMessage)
//   UICamera.Drag(go, delta)    "OnPress" true, "OnDrag" delta, "OnPress" false, then "OnClick" as Click does
//   UICamera.Hold(go, frames)   "OnPress" true, frames run, "OnPress" false, then "OnClick" as Click does
// All set currentTouch while the messages run, and return false, sending nothing, when go is inactive, its collider
// is disabled, or the UICamera above go is disabled or masks go's layer out.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public enum ClickNotification { None, Always }

	public class MouseOrTouch
	{
		public ClickNotification clickNotification = ClickNotification.Always;
	}

	public LayerMask eventReceiverMask = -1;

	public static MouseOrTouch currentTouch;
	static bool mNotifying;

	public static bool Click(GameObject go) { return Touch(go, null); }

	// A press, one drag of delta, the release, then "OnClick" unless a drag handler cancelled it.
	public static bool Drag(GameObject go, Vector2 delta) { return Touch(go, delta); }

	// A press held while frames run, then the release and "OnClick".
	public static bool Hold(GameObject go, System.Action frames) { return Touch(go, null, frames); }

	static bool Touch(GameObject go, Vector2? drag, System.Action frames = null)
	{
		if (!Begin(go)) return false;
		try
		{
			Notify(go, "OnPress", true);
			frames?.Invoke();
			if (drag.HasValue) Notify(go, "OnDrag", drag.Value);
			Notify(go, "OnPress", false);
			if (currentTouch.clickNotification != ClickNotification.None) Notify(go, "OnClick", null);
		}
		finally { End(); }
		return true;
	}

	static bool Begin(GameObject go)
	{
		if (!NGUITools.GetActive(go)) return false;
		Collider col = go.GetComponent<Collider>();
		if (col != null && !col.enabled) return false;
		UICamera cam = NGUITools.FindInParents<UICamera>(go);
		if (cam != null && (!cam.enabled || (cam.eventReceiverMask & (1 << go.layer)) == 0)) return false;
		currentTouch = new MouseOrTouch();
		return true;
	}

	static void End()
	{
		currentTouch = null;
	}

	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (mNotifying) return;
		mNotifying = true;
		// Sends only to go. NGUI's Notify also forwards the message to
		// UICamera.genericEventHandler when one is set.
		try { if (NGUITools.GetActive(go)) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver); }
		finally { mNotifying = false; }
	}
}

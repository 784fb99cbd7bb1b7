// Stand-in for NGUI's event receivers (UIEventListener, UIButton, UIButtonMessage, UIEventTrigger, UIInput, UIProgressBar, UISlider).
// The project's copy of NGUI gave the click receivers a static TruesBtnSoundCalled(soundID): each calls it on a click
// that it handles, with 1 (a button), or for UIButtonMessage with its IsPlayButSound (WinClose = 2, Mute = 3).
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	public static Action<int> TruesBtnSoundCalled;

	public VoidDelegate onClick;
	public BoolDelegate onPress;

	protected void OnClick()
	{
		if (onClick == null) return;
		if (TruesBtnSoundCalled != null) TruesBtnSoundCalled(1);
		onClick(gameObject);
	}

	protected void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

public class UIButton : UIWidgetContainer
{
	public static UIButton current;
	public static Action<int> TruesBtnSoundCalled;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	public UIEventListener.BoolDelegate onPress;

	// Off when the component is disabled or its collider is (a button without a collider counts as on).
	public bool isEnabled
	{
		get
		{
			// NGUI's isEnabled needs an enabled Collider or Collider2D and reports false when
			// there is none.
			if (!enabled) return false;
			Collider col = GetComponent<Collider>();
			return col == null || col.enabled;
		}
	}

	protected void OnPress(bool isPressed) { if (isEnabled && onPress != null) onPress(gameObject, isPressed); }

	protected void OnClick()
	{
		if (current != null || !isEnabled) return;
		if (TruesBtnSoundCalled != null) TruesBtnSoundCalled(1);
		EventDelegate.Execute(ref current, this, onClick);
	}
}

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnPress, OnRelease }
	public enum TruesBtn { Normal = 1, WinClose = 2, Mute = 3 }

	public static Action<int> TruesBtnSoundCalled;

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	public TruesBtn IsPlayButSound = TruesBtn.Normal;

	protected void OnPress(bool isPressed)
	{
		if (enabled && (isPressed ? trigger == Trigger.OnPress : trigger == Trigger.OnRelease)) Send();
	}

	protected void OnClick() { if (enabled && trigger == Trigger.OnClick) Send(); }

	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		if (target == null) target = gameObject;
		if (TruesBtnSoundCalled != null) TruesBtnSoundCalled((int)IsPlayButSound);
		target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIEventTrigger : MonoBehaviour
{
	public static UIEventTrigger current;
	public static Action<int> TruesBtnSoundCalled;

	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();
	public List<EventDelegate> onClick = new List<EventDelegate>();

	protected void OnPress(bool pressed) { EventDelegate.Execute(ref current, this, pressed ? onPress : onRelease); }

	protected void OnClick()
	{
		if (current == null && EventDelegate.IsValid(onClick) && TruesBtnSoundCalled != null) TruesBtnSoundCalled(1);
		EventDelegate.Execute(ref current, this, onClick);
	}
}

public class UIInput : MonoBehaviour
{
	public static UIInput current;

	public UILabel label;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			if (value == null) value = "";
			if (mValue == value) return;
			mValue = value;
			if (label != null) label.text = value;
			EventDelegate.Execute(ref current, this, onChange);
		}
	}
}

public class UIProgressBar : UIWidgetContainer
{
	public static UIProgressBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();
	float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue == v) return;
			mValue = v;
			EventDelegate.Execute(ref current, this, onChange);
		}
	}
}

//a drag moves the value by the drag's width over the slider's (its collider's)
public class UISlider : UIProgressBar
{
	void OnDrag(Vector2 delta) { value += delta.x / GetComponent<BoxCollider>().size.x; }
}

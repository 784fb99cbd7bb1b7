// Stands in for EasyTouch (Hedgehog Team): no input of its own; the host's click on a scene object becomes a tap.
// Host entry: EasyTouch.Tap(picked) makes picked what rays hit (EngineLoop.ClickTarget), then raises On_TouchStart,
// On_TouchDown and On_TouchUp (one finger, a short tap, at the screen's centre);
// EasyTouch.Drag(picked, delta, frame) is a one-finger drag from the centre by delta pixels: TouchStart, DragStart, Drag in
// steps, the last one twice as the finger rests (frame runs a frame after each), DragEnd, TouchUp; nothing while SetEnabled(false).
#pragma warning disable CS0067
using System.Collections.Generic;
using UnityEngine;

public class EasyTouch
{
	public delegate void GestureHandler(Gesture gesture);

	public static event GestureHandler On_Cancel;
	public static event GestureHandler On_Cancel2Fingers;
	public static event GestureHandler On_TouchStart;
	public static event GestureHandler On_TouchDown;
	public static event GestureHandler On_TouchUp;
	public static event GestureHandler On_TouchStart2Fingers;
	public static event GestureHandler On_TouchUp2Fingers;
	public static event GestureHandler On_DragStart;
	public static event GestureHandler On_Drag;
	public static event GestureHandler On_DragEnd;
	public static event GestureHandler On_Drag2Fingers;
	public static event GestureHandler On_LongTapStart;
	public static event GestureHandler On_LongTap;
	public static event GestureHandler On_LongTapEnd;
	public static event GestureHandler On_PinchIn;
	public static event GestureHandler On_PinchOut;
	public static event GestureHandler On_Twist;

	public static readonly EasyTouch instance = new EasyTouch();

	public List<ECamera> touchCameras = new List<ECamera>();
	bool enable = true;

	public static bool GetEnabled()
	{
		return instance.enable;
	}

	public static void SetEnabled(bool enable)
	{
		instance.enable = enable;
	}

	public static ECamera SetCamera(Camera cam)
	{
		ECamera eCamera = new ECamera();
		instance.touchCameras.Add(eCamera);
		return eCamera;
	}

	public static void Tap(GameObject picked)
	{
		if (!instance.enable) return;
		EngineLoop.ClickTarget = picked;
		Raise(On_TouchStart, 0f);
		Raise(On_TouchDown, 0f);
		Raise(On_TouchUp, 0.1f);
	}

	public static void Drag(GameObject picked, Vector2 delta, System.Action frame = null)
	{
		if (!instance.enable) return;
		EngineLoop.ClickTarget = picked;
		Raise(On_TouchStart, 0f);
		Raise(On_DragStart, 0f);
		for (int i = 1; i <= 5; i++)
		{
			Raise(On_Drag, 0.1f * i, delta * (Mathf.Min(i, 4) / 4f));
			frame?.Invoke();
		}
		Raise(On_DragEnd, 0.5f, delta);
		Raise(On_TouchUp, 0.5f, delta);
	}

	static void Raise(GestureHandler handler, float actionTime, Vector2 moved = default)
	{
		if (handler != null)
		{
			handler(new Gesture { fingerIndex = 0, touchCount = 1, actionTime = actionTime, position = new Vector2(Screen.width / 2f, Screen.height / 2f) + moved });
		}
	}

	//a long press on picked: TouchStart and LongTapStart when held is 0, LongTap for each later frame (the host runs the
	//frames), LongTapEnd and TouchUp when released
	public static void LongTap(GameObject picked, float held, bool released)
	{
		if (!instance.enable) return;
		EngineLoop.ClickTarget = picked;
		if (released)
		{
			Raise(On_LongTapEnd, held);
			Raise(On_TouchUp, held);
		}
		else if (held == 0)
		{
			Raise(On_TouchStart, 0f);
			Raise(On_LongTapStart, 0f);
		}
		else Raise(On_LongTap, held);
	}
}

public class ECamera
{
}

public class Gesture
{
	public int fingerIndex;
	public int touchCount;
	public Vector2 position;
	public float actionTime;
}

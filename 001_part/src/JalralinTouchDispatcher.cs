/*
 * Relays EasyTouch gestures through static members, so listeners can subscribe without a reference
 * to this component. OnEnable hooks each EasyTouch event it handles, and both OnDisable and
 * OnDestroy unhook them; removing a handler that is not attached does nothing, so the second call
 * changes nothing. Touch start, down, up, cancel and two-finger events go to C# events, which call
 * every subscriber. Drag, long tap, pinch and twist go through lists in which only the most
 * recently added handler is called, so a newer screen takes over these gestures by adding itself
 * and gives them back by removing itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class JalralinTouchDispatcher : MonoBehaviour
{
	/// <summary>
	/// Holds whichever instance ran Awake most recently.
	/// </summary>
	public static JalralinTouchDispatcher shared = null ;
	void Awake(){
		shared = this ;
	}
	
	public static event JalralinTouchHandler touchStart;
	public static event JalralinTouchHandler touchDown;
	public static event JalralinTouchHandler touchUp;
	/// <summary>
	/// Reads and sets EasyTouch's global enabled flag, so it affects all EasyTouch input, not only
	/// this dispatcher.
	/// </summary>
	public bool _enable{
		get{
			return	EasyTouch.GetEnabled();
		}
		set{
			EasyTouch.SetEnabled(value) ;
		}
	}

	
	void OnEnable()
	{
		EasyTouch.On_TouchStart += On_TouchStart ;
		EasyTouch.On_TouchDown += On_TouchDown ;
		EasyTouch.On_TouchUp += On_TouchUp ;
		EasyTouch.On_DragStart += On_DragStart ;
		EasyTouch.On_Drag += On_Drag ;
		EasyTouch.On_DragEnd += On_DragEnd ;
		EasyTouch.On_TouchUp2Fingers += On_TouchUp2Fingers ;
		EasyTouch.On_TouchStart2Fingers += On_TouchStart2Fingers ;
		EasyTouch.On_PinchIn += On_PinchIn ;
		EasyTouch.On_PinchOut += On_PinchOut ;
		EasyTouch.On_Twist += On_Twist ;
		EasyTouch.On_Cancel2Fingers += On_Cancel2Fingers ;
		EasyTouch.On_Drag2Fingers += On_Drag2Fingers ;
		EasyTouch.On_Cancel += On_Cancel ;
		EasyTouch.On_LongTap += On_LongTap ;
		EasyTouch.On_LongTapStart += On_LongTapStart ;
		EasyTouch.On_LongTapEnd += On_LongTapEnd ;
	}
	
	void OnDisable()
	{
		UnsubscribeEvent() ;
	}
	
	void OnDestroy()
	{
		UnsubscribeEvent() ;
	}
	
	
	
	void UnsubscribeEvent()
	{
		EasyTouch.On_TouchStart -= On_TouchStart ;
		EasyTouch.On_TouchDown -= On_TouchDown ;
		EasyTouch.On_TouchUp -= On_TouchUp ;
		EasyTouch.On_DragStart -= On_DragStart ;
		EasyTouch.On_Drag -= On_Drag ;
		EasyTouch.On_DragEnd -= On_DragEnd ;
		EasyTouch.On_TouchUp2Fingers -= On_TouchUp2Fingers ;
		EasyTouch.On_TouchStart2Fingers -= On_TouchStart2Fingers ;
		EasyTouch.On_PinchIn -= On_PinchIn ;
		EasyTouch.On_PinchOut -= On_PinchOut ;
		EasyTouch.On_Twist -= On_Twist ;
		EasyTouch.On_Cancel -= On_Cancel ;
		EasyTouch.On_Cancel2Fingers -= On_Cancel2Fingers ;
		EasyTouch.On_Drag2Fingers -= On_Drag2Fingers ;
		EasyTouch.On_LongTap -= On_LongTap ;
		EasyTouch.On_LongTapStart -= On_LongTapStart ;
		EasyTouch.On_LongTapEnd -= On_LongTapEnd ;
	}


	
	/// <summary>
	/// The null check is needed because raising an event that has no subscribers would throw a
	/// NullReferenceException.
	/// </summary>
	void On_Cancel(Gesture gesture){
		if(cancel != null){
			cancel(gesture);
		}
	}
	void On_Cancel2Fingers(Gesture gesture){
		if(cancel2Fingers != null){
			cancel2Fingers(gesture);
		}
	}
	
	
	void On_TouchDown(Gesture gesture){
		if(touchDown != null){
			touchDown(gesture);
		}
	}

	
	void On_TouchUp(Gesture gesture){	
		if(touchUp != null){
			touchUp(gesture);
		}
	}

	
	void On_TouchStart(Gesture gesture){	
		if(touchStart != null){
			touchStart(gesture);
		}
	}

	/// <summary>
	/// Only the last handler in dragStart runs. Earlier entries get the gesture again only after
	/// the later entries are removed.
	/// </summary>
	void On_DragStart(Gesture gesture){
 
		if(dragStart.Count>0){
			((JalralinTouchHandler)dragStart[dragStart.Count-1])(gesture);
		}
	}
	
	void On_DragEnd(Gesture gesture){
 
		if(dragEnd.Count>0){
			((JalralinTouchHandler)dragEnd[dragEnd.Count-1])(gesture);
		}
	}
	
	void On_Drag(Gesture gesture){
 
		if(draging.Count>0){
			((JalralinTouchHandler)draging[draging.Count-1])(gesture);
		}
	}
	
	void On_Drag2Fingers(Gesture gesture){
		if(drag2Fingers != null){
			drag2Fingers(gesture);
		}
	}
	
	
	/// <summary>
	/// Multicast events: each subscriber runs, in the order it subscribed.
	/// </summary>
	public static event JalralinTouchHandler cancel;
	public static event JalralinTouchHandler cancel2Fingers;
	public static event JalralinTouchHandler touchUp2Fingers;
	/// <summary>
	/// raise on two touch start 
	/// </summary>
	public static event JalralinTouchHandler touchStart2Fingers;
	
	public static event JalralinTouchHandler drag2Fingers;
	
	/// <summary>
	/// These static lists outlive any dispatcher instance, so a handler stays registered until its
	/// owner removes it.
	/// </summary>
	public static List<JalralinTouchHandler> dragStart 						= new List<JalralinTouchHandler> () ;
	public static List<JalralinTouchHandler> draging 						= new List<JalralinTouchHandler> () ;
	public static List<JalralinTouchHandler> dragEnd 						= new List<JalralinTouchHandler> () ;
	
	protected void On_LongTap(Gesture gesture){	
		if(longTap.Count> 0){
			((JalralinTouchHandler)longTap[longTap.Count-1])(gesture) ;
		}
	}
	
	protected void On_LongTapStart(Gesture gesture){	
		if(longTapStart.Count> 0){
			((JalralinTouchHandler)longTapStart[longTapStart.Count-1])(gesture) ;	
		}
	}
	
	protected void On_LongTapEnd(Gesture gesture){	
		if(longTapEnd.Count> 0){
			((JalralinTouchHandler)longTapEnd[longTapEnd.Count-1])(gesture) ;	
		}
	}
	
	/// <summary>
	/// Use the same rule as the drag lists, where the last entry wins, for the three long-tap
	/// callbacks.
	/// </summary>
	public static List<JalralinTouchHandler> longTap 						= new List<JalralinTouchHandler> () ;
	public static List<JalralinTouchHandler> longTapStart 					= new List<JalralinTouchHandler> () ;
	public static List<JalralinTouchHandler> longTapEnd 						= new List<JalralinTouchHandler> () ;
	
	
	void On_TouchUp2Fingers(Gesture gesture){
		if(touchUp2Fingers != null){
			touchUp2Fingers(gesture);
		}
	}
	
	void On_TouchStart2Fingers(Gesture gesture){	
		if(touchStart2Fingers != null){
			touchStart2Fingers(gesture);
		}

	}
	
	void On_PinchIn(Gesture gesture){
		if(pichIn.Count>0){
			((JalralinTouchHandler)pichIn[pichIn.Count-1])(gesture) ;
		}
	}
	
	void On_PinchOut(Gesture gesture){
		if(pichOut.Count>0){
			((JalralinTouchHandler)pichOut[pichOut.Count-1])(gesture) ;
		}
	}
	
	/// <summary>
	/// Pinch and twist handlers, of which only the last entry is called.
	/// </summary>
	public static List<JalralinTouchHandler> pichIn							= new List<JalralinTouchHandler> () ;
 	public static List<JalralinTouchHandler> pichOut							= new List<JalralinTouchHandler> () ;
	public static List<JalralinTouchHandler> twist							= new List<JalralinTouchHandler> () ;
	
	void On_Twist(Gesture gesture){
		if(twist.Count>0){
			((JalralinTouchHandler)twist[twist.Count-1])(gesture) ;
		}
	}
	
	/// <summary>
	/// Goes through _enable, so it changes EasyTouch's state for the whole application.
	/// </summary>
	private void setEnable(bool flag){
		_enable = flag;
	}
	
}

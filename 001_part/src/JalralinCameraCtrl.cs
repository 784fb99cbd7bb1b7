/*
 * Camera that pans over the ground plane on drag and zooms on pinch by stepping the field of view
 * within fixed limits. While the component is enabled, its handlers sit at the front of the touch
 * dispatcher's lists; they are removed when it is disabled.
 */
using UnityEngine;

public class JalralinCameraCtrl : JalralinBaseCamera
{
	public Camera mCamera;
	public float zoomStep = 2f;
	public float minFieldOfView = 20f;
	public float maxFieldOfView = 60f;
	Vector2 dragPos;

	public override void Awake()
	{
		base.Awake();
		mCamera = GetComponent<Camera>();
	}

	void OnEnable()
	{
		// Inserting at index 0 puts these handlers ahead of any that are already registered.
		JalralinTouchDispatcher.dragStart.Insert(0, DragStart);
		JalralinTouchDispatcher.draging.Insert(0, Draging);
		JalralinTouchDispatcher.dragEnd.Insert(0, DragingEnd);
		JalralinTouchDispatcher.pichIn.Insert(0, PichIn);
		JalralinTouchDispatcher.pichOut.Insert(0, PichOut);
		JalralinTouchDispatcher.twist.Insert(0, Twist);
	}

	void OnDisable()
	{
		JalralinTouchDispatcher.dragStart.Remove(DragStart);
		JalralinTouchDispatcher.draging.Remove(Draging);
		JalralinTouchDispatcher.dragEnd.Remove(DragingEnd);
		JalralinTouchDispatcher.pichIn.Remove(PichIn);
		JalralinTouchDispatcher.pichOut.Remove(PichOut);
		JalralinTouchDispatcher.twist.Remove(Twist);
	}

	public virtual void DragStart(Gesture gesture)
	{
		dragPos = gesture.position;
	}

	public virtual void Draging(Gesture gesture)
	{
		Plane ground = new Plane(Vector3.up, Vector3.zero);
		Ray fromRay = mCamera.ScreenPointToRay(dragPos);
		Ray toRay = mCamera.ScreenPointToRay(gesture.position);
		float fromDist, toDist;
		// Both screen points are projected onto the y=0 plane; moving by from minus to keeps the
		// touched ground point under the finger.
		ground.Raycast(fromRay, out fromDist);
		ground.Raycast(toRay, out toDist);
		Vector3 from = fromRay.GetPoint(fromDist);
		Vector3 to = toRay.GetPoint(toDist);
		Vector3 off = from - to;
		// Zeroing y keeps the camera height fixed while panning.
		off.y = 0;
		transform.position += off;
		// Saving the new position means each call applies only the movement since the previous
		// event.
		dragPos = gesture.position;
	}

	public virtual void DragingEnd(Gesture gesture)
	{
		Draging(gesture);
	}

	public virtual void Twist(Gesture gesture)
	{
	}

	public virtual void PichIn(Gesture gesture)
	{
		// Pinching in widens the view, which zooms out; e.g. 59 + 2 is clamped to 60.
		mCamera.fieldOfView = Mathf.Clamp(mCamera.fieldOfView + zoomStep, minFieldOfView, maxFieldOfView);
	}

	public virtual void PichOut(Gesture gesture)
	{
		mCamera.fieldOfView = Mathf.Clamp(mCamera.fieldOfView - zoomStep, minFieldOfView, maxFieldOfView);
	}
}

/*
 * Moves a child named "plane" along the pathPoints waypoints at a constant speed and turns it to
 * face each target. PathOver is raised when the last point is passed or when the path cannot
 * start. StartPath must be called first; Update then moves the plane each frame.
 */
using System;
using UnityEngine;

public class AirplanePath : MonoBehaviour
{
	public Transform[] pathPoints;
	public float speed = 5f;
	public event EventHandler<PathOverEventArgs> PathOver;

	Transform plane;
	/// <summary>
	/// The value -1 means idle, and Update does nothing until StartPath sets it to 1.
	/// </summary>
	int nextPoint = -1;

	public void StartPath()
	{
		plane = transform.Find("plane");
		if(plane == null || pathPoints == null || pathPoints.Length == 0)
		{
			EndPath();
			return;
		}
		plane.position = pathPoints[0].position;
		nextPoint = 1;
	}

	void Update()
	{
		if(nextPoint < 0)
			return;
		if(nextPoint >= pathPoints.Length)
		{
			EndPath();
			return;
		}
		Vector3 target = pathPoints[nextPoint].position;
		plane.position = Vector3.MoveTowards(plane.position, target, speed * Time.deltaTime);
		// The plane moves on to the next point only once MoveTowards has placed it exactly on the
		// current target.
		if(target - plane.position != Vector3.zero)
		{
			plane.rotation = Quaternion.LookRotation(target - plane.position);
		}
		else
		{
			nextPoint++;
		}
	}

	void EndPath()
	{
		nextPoint = -1;
		if(PathOver != null)
		{
			PathOver(this, new PathOverEventArgs());
		}
	}
}

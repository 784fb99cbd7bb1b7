/*
 * Places this object at the target's world position plus offset on each follow call; nothing moves
 * without a target.
 */
using UnityEngine;

public class TimerTips : MonoBehaviour
{
	public Transform target;
	public Vector3 offset;

	public void follow()
	{
		if(target != null)
		{
			transform.position = target.position + offset;
		}
	}
}

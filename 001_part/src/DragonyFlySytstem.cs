/*
 * Exposes the latest awakened instance through shared, cleared only when that same instance is
 * destroyed.
 */
using UnityEngine;

public class DragonyFlySytstem : MonoBehaviour
{
	public static DragonyFlySytstem shared = null;
	public AirplanePath airSystem;

	void Awake()
	{
		shared = this;
	}

	void OnDestroy()
	{
		if(shared == this)
			shared = null;
	}
}

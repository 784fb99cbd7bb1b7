// Stands in for FXMaker's NcAutoDestruct (the project's copy, with onDestroy): m_fLifeTime seconds after it is
// enabled it calls onDestroy, then AutoDestruct, which destroys its GameObject.
using System;
using UnityEngine;

public class NcAutoDestruct : NcEffectBehaviour
{
	public float m_fLifeTime = 2;
	public Action onDestroy;
	float startTime;

	void OnEnable()
	{
		startTime = Time.time;
	}

	void Update()
	{
		if (m_fLifeTime <= 0 || Time.time - startTime < m_fLifeTime) return;
		startTime = float.MaxValue;
		if (onDestroy != null) onDestroy();
		AutoDestruct();
	}

	protected virtual void AutoDestruct()
	{
		Destroy(gameObject);
	}
}

/*
 * Picks a day, dusk or night period from the local clock hour at Awake. It rechecks every 60
 * seconds from one minute after Start and raises the static _onChange event only when the period
 * changes. It also hands out materials from publicMaterials by flag.
 */
using System;
using UnityEngine;

public class JalralinTimerMaterialCtrl : MonoBehaviour
{
	public enum tTimeService
	{
		DayTime,
		Dusk,
		Night
	}

	public enum tPublicMaterial
	{
		kNull
	}

	public delegate void TimeChangeDelegate(tTimeService time);

	public static JalralinTimerMaterialCtrl shared = null;
	public static event TimeChangeDelegate _onChange;

	public int duskHour = 17;
	public int nightHour = 19;
	public int dayHour = 6;
	public Material[] publicMaterials;
	tTimeService timeService;

	public tTimeService TimeService
	{
		get { return timeService; }
	}

	void Awake()
	{
		shared = this;
		timeService = ServiceByHour(DateTime.Now.Hour);
	}

	void Start()
	{
		InvokeRepeating("CheckTime", 60f, 60f);
	}

	void OnDestroy()
	{
		if(shared == this)
			shared = null;
	}

	/// <summary>
	/// With the defaults 6, 17 and 19, hour 18 is Dusk, 12 is DayTime, and 3 and 20 are Night.
	/// </summary>
	tTimeService ServiceByHour(int hour)
	{
		if(hour >= dayHour && hour < duskHour)
			return tTimeService.DayTime;
		if(hour >= duskHour && hour < nightHour)
			return tTimeService.Dusk;
		return tTimeService.Night;
	}

	void CheckTime()
	{
		tTimeService now = ServiceByHour(DateTime.Now.Hour);
		if(now == timeService)
			return;
		timeService = now;
		if(_onChange != null)
		{
			_onChange(timeService);
		}
	}

	public Material GetMaterialByFlag(tPublicMaterial flag)
	{
		// Flags map to the array slot one below their value, so kNull (0) gives -1 and returns
		// null.
		int index = (int)flag - 1;
		if(publicMaterials == null || index < 0 || index >= publicMaterials.Length)
			return null;
		return publicMaterials[index];
	}
}

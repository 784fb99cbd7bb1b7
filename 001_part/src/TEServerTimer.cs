/*
 * Keeps the server's time on the client as the last server time received plus the local real time
 * elapsed since then. The first set of Record also creates a GameObject whose Clock component
 * refreshes several timed managers and open UIs every second.
 */
using UnityEngine;

//客户端的服务器时钟: 登录时的服务器时间, 由本地时钟推进
public class TEServerTimer
{
	static TEServerTimer s_Instance = null;

	int _record = 0;
	float _recordLocal = 0;
	Clock _clock;

	//跟随服务器时钟的倒计时, 每秒一次(竞技场的一天, 祭坛战的结束)
	class Clock : MonoBehaviour
	{
		void Start()
		{
			// The first tick comes one second after Start, then one every second. Tick is found by
			// its name, so renaming it stops the timer.
			InvokeRepeating("Tick", 1f, 1f);
		}

		void Tick()
		{
			MJManager.GetManager().refreshMjUpTime();
			TEHeroManger.getInstance().refreshHeroTrainedTime();
			if (MagicPotionUI.m_Instance != null && MagicPotionUI.m_Instance.gameObject.activeSelf)
			{
				MagicPotionUI.m_Instance.refrshLBTime();
			}
			Transform secret = TESceneMagBase.GetManager().FindUI("Smithy_Secret");
			if (secret != null && secret.gameObject.activeSelf)
			{
				secret.GetComponent<Smith_Secret>().EquipTimeRefresh();
			}
			BattleMateManger.getInstance().refreshBattleMateData();
			if (FactionPK.M_Instanse != null && FactionPK.M_Instanse.gameObject.activeSelf)
			{
				FactionPK.M_Instanse.UpdateEndTime();
			}
		}
	}

	//登录时服务器当天开始的unix时间及星期几
	public int TodayRecord = 0;
	public int DayOfWeek = 0;

	public static TEServerTimer Instance()
	{
		if (s_Instance == null)
		{
			s_Instance = new TEServerTimer();
		}
		return s_Instance;
	}

	//最近一次得知的服务器unix时间
	public int Record
	{
		get { return _record; }
		set
		{
			_record = value;
			// The local time is captured with each set, so elapsed time counts from the latest
			// server value.
			_recordLocal = Time.realtimeSinceStartup;
			if (_clock == null)
			{
				_clock = new GameObject("TEServerTimer").AddComponent<Clock>();
			}
		}
	}

	//当前的服务器unix时间
	public int CurrentRecordLocal()
	{
		// Elapsed seconds are truncated. With Record set to 1000 at local 50.0 and now 53.7, this
		// gives 1000 + 3 = 1003.
		return _record + (int)(Time.realtimeSinceStartup - _recordLocal);
	}
}

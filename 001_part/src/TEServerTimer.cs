using UnityEngine;

//the client's server clock: the server's time at login, run on by the local clock
public class TEServerTimer
{
	static TEServerTimer s_Instance = null;

	int _record = 0;
	float _recordLocal = 0;
	Clock _clock;

	//the countdowns that follow the server clock, once a second (the arena's day, the altar war's end)
	class Clock : MonoBehaviour
	{
		void Start()
		{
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

	//the unix time of the start of the server's day, and its day of the week, at login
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

	//the server's unix time when it was last told
	public int Record
	{
		get { return _record; }
		set
		{
			_record = value;
			_recordLocal = Time.realtimeSinceStartup;
			if (_clock == null)
			{
				_clock = new GameObject("TEServerTimer").AddComponent<Clock>();
			}
		}
	}

	//the server's unix time now
	public int CurrentRecordLocal()
	{
		return _record + (int)(Time.realtimeSinceStartup - _recordLocal);
	}
}

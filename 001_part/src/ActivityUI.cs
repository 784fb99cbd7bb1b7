using UnityEngine;

//活动界面, 按分页(ActivityTableData.ACTIVITYKIND)显示
public class ActivityUI : JalralinUICtrl
{
	public static ActivityUI m_Instance = null;

	private int _currentIndex = 0;

	public override void Awake()
	{
		base.Awake();
		m_Instance = this;
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		if (m_Instance == this)
		{
			m_Instance = null;
		}
	}

	//切换到第index个分页, isRefresh时重新刷新界面
	public void UpdateSelfWithIndex(int index, bool isRefresh = true)
	{
		_currentIndex = index;
		Transform kinds = transform.Find("Camera/Kinds");
		if (kinds != null)
		{
			for (int i = 0; i < kinds.childCount; i++)
			{
				Transform kind = kinds.GetChild(i);
				kind.gameObject.SetActive(kind.name == _currentIndex.ToString());
			}
		}
		if (isRefresh)
		{
			UpdateSelf();
		}
	}
}

using System.Collections.Generic;

//炼晶实验室（天晶抽取）
public class MagicTrainBaseUI : JalralinUICtrl
{
	public static MagicTrainBaseUI m_Instance = null;

	//最近一次抽到的天晶
	public List<MagicSparInfo> randomSparList = new List<MagicSparInfo>();

	public override void InstanceSelf()
	{
		m_Instance = this;
		this.UpdateSelf();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		if (m_Instance == this)
		{
			m_Instance = null;
		}
	}

	//抽取返回，失败时为null
	public void showRandomSpar(List<MagicSparInfo> sparList)
	{
		Wait.stopWait();
		randomSparList.Clear();
		if (sparList != null)
		{
			randomSparList.AddRange(sparList);
		}
		this.UpdateSelf();
	}
}

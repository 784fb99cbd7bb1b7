/*
 * Tracks a hero's vigor between 0 and MaxVigor, regaining one point per VigorRestoreTime minutes
 * of server time in UpdateVigor. CalculateInt and CalculateFloat halve a stat once vigor reaches
 * 0.
 */
using UnityEngine;

//英雄精力: 每VigorRestoreTime分钟恢复一点, 精力耗尽时属性减半
public class VigorBase
{
	public const int MaxVigor = 10;

	public int VigorCount = MaxVigor;		//当前精力
	public int VigorSTime;		//开始恢复下一点精力的时间

	//按经过的时间恢复精力
	public void UpdateVigor(MyHeroInfo hero)
	{
		int now = TEServerTimer.Instance().CurrentRecordLocal();
		int interval = JalralinConfig.shared.VigorRestoreTime * 60;
		if (VigorCount >= MaxVigor || VigorSTime <= 0)
		{
			VigorCount = VigorSTime <= 0 ? MaxVigor : VigorCount;
			VigorSTime = now;
			return;
		}
		// With a 5-minute restore time, 700 seconds gives 2 points and moves VigorSTime on by 600,
		// keeping the other 100 seconds.
		int gained = (now - VigorSTime) / interval;
		if (gained > 0)
		{
			VigorCount = Mathf.Min(MaxVigor, VigorCount + gained);
			VigorSTime = VigorCount >= MaxVigor ? now : VigorSTime + gained * interval;
		}
	}

	public int CalculateInt(int value)
	{
		return VigorCount > 0 ? value : value / 2;
	}

	public float CalculateFloat(float value)
	{
		return VigorCount > 0 ? value : value * 0.5f;
	}
}

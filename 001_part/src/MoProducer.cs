/*
 * A building that stores magic crystals: the stored amount plus hourly yield since produceStart,
 * capped at the level's full value. Collecting credits as much as the account has room for, keeps
 * the rest stored and restarts the clock.
 */
using UnityEngine;

// 魔晶采集器: 按等级的产速(每小时)产出魔晶, 存满为止
public class MoProducer : JalralinModel
{
	private int inStroge;
	private int produceStart;

	public int InStroge
	{
		get { return inStroge; }
		set { inStroge = value; }
	}

	protected override void Start()
	{
		base.Start();
		if(produceStart == 0)
		{
			produceStart = TEServerTimer.Instance().CurrentRecordLocal();
		}
	}

	public int Produced(int time)
	{
		MJStaticInfo info = MJManager.GetManager().GetParam(mjLevel);
		if(info == null)
			return inStroge;
		// Widened to long so long spans cannot overflow; e.g. 100 stored plus 1800 s at yield 600
		// gives 400, then capped at full.
		long made = inStroge + (long)Mathf.Max(0, time - produceStart) * info.yield / 3600;
		return (int)System.Math.Min(made, info.full);
	}

	public void RestartProduce(int time)
	{
		produceStart = time;
	}

	public void RestartProduceFromPotionFinish(int time)
	{
		inStroge = Produced(time);
		produceStart = time;
	}

	public int collect()
	{
		int time = TEServerTimer.Instance().CurrentRecordLocal();
		int produced = Produced(time);
		int num = Mathf.Min(produced, JalralinAccount.Manager().maxMj - JalralinAccount.Manager().mj);
		if(num <= 0)
			return 0;
		inStroge = produced - num;
		produceStart = time;
		JalralinAccount.Manager().UserMjOrFWB(1, num, "采集魔晶");
		TEServerAPI.BuildingCollectAPI(JalralinAccount.Manager().UserID, GMID, time, null);
		return num;
	}
}

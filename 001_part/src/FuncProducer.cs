/*
 * After base setup, stores the training slot count for the player's level in shared config, then
 * has BuildingGM place the training heroes.
 */
using UnityEngine;

//功能建筑（训练场）
public class FuncProducer : JalralinModel
{
	//训练位节点 Animation/n4/1..5
	public Transform[] pts;

	//训练场放好后, 训练位数按玩家等级, 训练中的英雄回到训练位
	protected override void Start()
	{
		base.Start();
		JalralinConfig.shared.TrainingCount = buildData.GetLevelRequiNum(JalralinAccount.Manager().Level, false);
		BuildingGM.Manager().InstanceTrainingHero();
	}
}

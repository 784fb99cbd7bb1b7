using UnityEngine;

//功能建筑（训练场）
public class FuncProducer : JalralinModel
{
	//训练位节点 Animation/n4/1..5
	public Transform[] pts;
}

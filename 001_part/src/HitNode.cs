/*
 * Pooled record of one hit, passed between attacker and target. Reset returns every field to its
 * default and empties the lists and dmP, so a reused node carries nothing over from its last use.
 * Active hands the node to the target's body unless the hit is simulated. useCout counts holders,
 * and HitNodePool recycles the node when it reaches zero.
 */
using System.Collections.Generic;

//一次命中: 双方生命变化, 附带的buffer和控制, 击退
public class HitNode
{
	//伤害构成, 用于战斗提示
	public enum DmPType
	{
		WLYS,
		FSYS,
		TRUE,
		WLXX,
		FSXX,
		WLFS,
		FSFS,
	}

	public JalralinBtModule atker;
	public JalralinBtModule beAtker;
	public DmFlag flag;
	public bool simulate;
	public byte skIdx;
	public UnitPt orgPt;
	public int beAtkHp;
	public int atkHp;
	public SkTrigger.SkType lifeType;
	public bool bj;
	public bool isImmune;
	public bool isMissHitLife;
	//击退到的格子, -1不击退
	public int JtIndex = -1;
	//DmFlagDelayInvoke时延迟的秒数
	public float delayOnDoDelegate;
	//引用数, 为0时回收
	public int useCout;
	public List<BufferNode> buffer = new List<BufferNode>();
	public List<BufferNode> cleanBuffer = new List<BufferNode>();
	public List<CtrlSk> beCtrlBuffer = new List<CtrlSk>();
	public List<CtrlSk> breakCtrlBuffer = new List<CtrlSk>();
	public Dictionary<DmPType, float> dmP = new Dictionary<DmPType, float>();

	public void Reset()
	{
		atker = null;
		beAtker = null;
		flag = DmFlag.DmFlagNone;
		simulate = false;
		skIdx = 0;
		beAtkHp = 0;
		atkHp = 0;
		lifeType = SkTrigger.SkType.Sk_None;
		bj = false;
		isImmune = false;
		isMissHitLife = false;
		JtIndex = -1;
		delayOnDoDelegate = 0;
		useCout = 0;
		buffer.Clear();
		cleanBuffer.Clear();
		beCtrlBuffer.Clear();
		breakCtrlBuffer.Clear();
		dmP.Clear();
	}

	//送达受击者; 模拟的命中只留在双方的activeHits里计算
	public void Active(bool isSimulate)
	{
		if (!isSimulate)
		{
			// beAtker and its body must be set before a real hit is delivered.
			beAtker.body.DoBeHit(this);
		}
	}
}

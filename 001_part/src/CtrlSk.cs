//持续控制: ctrler持续作用在beCtrler上, 目标离开ctrler的技能范围时解除
public class CtrlSk
{
	public enum CtrlBfFlag
	{
		CtrlBF_None,
		CtrlBF_Sleep,
	}

	public JalralinBtModule ctrler;
	public JalralinBtModule beCtrler;
	/// <summary>
	/// Which control flag applies; the enum offers None or Sleep.
	/// </summary>
	public CtrlBfFlag type;
	public string skinName;
}

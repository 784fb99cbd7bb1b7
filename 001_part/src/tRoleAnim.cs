//角色动画状态
public enum tRoleAnim
{
	/// <summary>
	/// kRoleAnimNone is 0, the enum's default value.
	/// </summary>
	kRoleAnimNone,
	kRoleAnimIdle,
	kRoleAnimWalk,
	kRoleAnimAtk,
	kRoleAnimAtking,
	kRoleAnimHit,
	kRoleAnimDeath,
	kRoleAnimUIIdle,
	kRoleAnimTraining,
	kAttack_Failed,
}

//动画事件的参数, 区间型的键加上序号使用
public enum tHeroAnimKey
{
	kRoleAnimKeyHit = 1,
	kRoleAnimKeyDie = 2,
	kRoleAnimKeyAllBeHitP = 10,
	kRoleAnimKeyReadyDmP = 20,
	/// <summary>
	/// Gaps between values such as 30 and 40 leave room for a key plus an index; for example, 30 +
	/// 5 gives 35.
	/// </summary>
	kRoleAnimKeyDm = 30,
	kRoleAnimKeyMulDm = 40,
	kRoleAnimKeyAtkBegin = 300,
	kRoleAnimKeyFree = 400,
	kRoleAnimKeyAtkFinish = 401,
	kRoleAnimKeyAtkDieUp = 402,
	kRoleAnimKeyAtkDieDown = 403,
	kRoleAnimKeyMusicHit = 404,
	kRoleAnimKeyMusicDie = 405,
	kRoleSelect = 406,
	kRoleCamActionFinish = 407,
	kRoleAnimKeyFollow = 500,
	kRoleAnimKeyAtkChangeBefroEffect = 600,
	kRoleAnimKeyAtkChangeStateFinish = 700,
	/// <summary>
	/// The highest value; every other key lies below 1000.
	/// </summary>
	kRoleAnimKeyWorldNotify = 1000,
}

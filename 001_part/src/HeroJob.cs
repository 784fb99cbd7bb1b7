//AI优先考虑的职业
public static class HeroJob
{
	/// <summary>
	/// Const alias for the kPower role job.
	/// </summary>
	public const JalralinBtCharactor.tRoleJob Duzhe = JalralinBtCharactor.tRoleJob.kPower;
}

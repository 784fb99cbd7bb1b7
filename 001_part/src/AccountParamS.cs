//账号VIP参数表的字段名
public static class AccountParamS
{
	/// <summary>
	/// Key string that must match the field name in the table.
	/// </summary>
	public const string Strength = "strength";
}

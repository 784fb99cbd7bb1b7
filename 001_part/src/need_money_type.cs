//支付货币类型
public enum need_money_type
{
	/// <summary>
	/// Numbered from 1, so the default value 0 matches neither member.
	/// </summary>
	gold_coins = 1,
	user_money = 2
}

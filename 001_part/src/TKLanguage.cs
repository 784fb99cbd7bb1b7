/*
 * Exposes GLanguage.CN under the name Zh_CN.
 */
using EldaTix;

public static class TKLanguage
{
	public const GLanguage Zh_CN = GLanguage.CN;
}

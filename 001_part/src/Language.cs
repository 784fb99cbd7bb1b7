/*
 * Defines the Chinese language constant as GLanguage.CN.
 */
using EldaTix;

public static class Language
{
	public const GLanguage Chinese = GLanguage.CN;
}

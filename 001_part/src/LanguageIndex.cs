/*
 * Language index constant mapping Chinese to GLanguage.CN.
 */
using EldaTix;

//语言索引
public static class LanguageIndex
{
	public const GLanguage Chinese = GLanguage.CN;
}

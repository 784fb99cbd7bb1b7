/*
 * Client language choice; CN is 0 and EN is 1 by default enum numbering.
 */
namespace EldaTix
{
	//客户端语言
	public enum GLanguage
	{
		CN,
		EN,
	}
}

/*
 * Maps quality numbers to colors and names and formats hero names. Quality is clamped into the
 * color table, so values below 0 use the first color and values above 6 use the last.
 */
using UnityEngine;

//品质的颜色和名称: 1白 2绿 3蓝 4紫 5橙 6红
public class HeroInfoMan
{
	private static readonly string[] PZColors = { "ffffff", "ffffff", "3ce63c", "3c8cff", "c850ff", "ff9600", "ff3c3c" };

	private static string PZColorHex(int pz)
	{
		return PZColors[Mathf.Clamp(pz, 0, PZColors.Length - 1)];
	}

	public static Color GetPZColorByIndex(int pz)
	{
		string hex = PZColorHex(pz);
		// Each two-digit hex pair becomes a channel from 0 to 1, e.g. ff gives 1.
		return new Color(System.Convert.ToInt32(hex.Substring(0, 2), 16) / 255f, System.Convert.ToInt32(hex.Substring(2, 2), 16) / 255f, System.Convert.ToInt32(hex.Substring(4, 2), 16) / 255f);
	}

	//NGUI文字颜色标记
	public static string GetPZStrColorByIndex(int pz)
	{
		return "[" + PZColorHex(pz) + "]";
	}

	//英雄名, 按品质着色
	public static string GetHeroName(MyHeroInfo h)
	{
		HeroHearParam heroHeart = HeroHearInfo.Instance().GetHeroHearParam(TEStaticDataManger.getInstance().getHeroID(h.KeyName, h.HeroID));
		return GetPZStrColorByIndex(h.Pz) + heroHeart.name;
	}

	public static string GetPzName(int pz)
	{
		return TELocalization.Localize("PZ", pz.ToString());
	}

	//星级在星框上显示的星数, 每满5星换一层星框
	public static int GetQuFrameworkInt(int star)
	{
		if (star <= 0)
		{
			return 0;
		}
		// Example: star 5 gives 5, star 6 gives 1, star 10 gives 5.
		return (star - 1) % 5 + 1;
	}
}

//英雄精力
public class TEVigorManager
{
	private static TEVigorManager instance = null;

	public static TEVigorManager Manager()
	{
		if (instance == null)
		{
			instance = new TEVigorManager();
		}
		return instance;
	}

	//战斗结束，出战英雄各消耗一点精力：返回"英雄GMID,剩余精力"，以";"分隔
	public string FightEndVigorC(string enterFightHero, int turnNum)
	{
		string result = string.Empty;
		if (string.IsNullOrEmpty(enterFightHero))
		{
			return result;
		}
		// Names are comma separated; names with no hero are skipped, and vigor stops at zero, so a
		// hero already at 0 is still reported with 0. Example: heroes with 3 and 0 vigor give
		// "id1,2;id2,0".
		foreach (string name in enterFightHero.Split(','))
		{
			MyHeroInfo hero = JalralinConfig.shared.GetHeroInfoWithName(name);
			if (hero == null)
			{
				continue;
			}
			if (hero.vigorBase.VigorCount > 0)
			{
				hero.vigorBase.VigorCount -= 1;
			}
			if (result.Length > 0)
			{
				result += ";";
			}
			result += hero.HeroStaticGMID + "," + hero.vigorBase.VigorCount;
		}
		return result;
	}

	//英雄升级后按新等级修正精力
	public void HeroUpLevel(MyHeroInfo hero)
	{
		// Delegates to the hero's vigor data, passing the hero itself.
		hero.vigorBase.UpdateVigor(hero);
	}
}

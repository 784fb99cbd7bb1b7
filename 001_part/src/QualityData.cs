/*
 * Lazy singleton whose private constructor reads the quality table on the first Manager call; when
 * the table is missing, the list stays empty. Both lookups use List.Find, which returns the first
 * matching row or null.
 */
using System.Collections.Generic;

//英雄品阶: quality表(列 id = 品质*100+星级, quality = 品阶)
public class QualityData
{
	private static QualityData instance = null;
	public static QualityData Manager()
	{
		if (instance == null)
		{
			instance = new QualityData();
		}
		return instance;
	}

	private List<QualityInfo> infoList = new List<QualityInfo>();

	private QualityData()
	{
		Dictionary<string, JalralinLocalItem> table = JalralinLocalConfig.Shared().GetTable("quality");
		if (table == null)
		{
			return;
		}
		foreach (KeyValuePair<string, JalralinLocalItem> p in table)
		{
			QualityInfo info = new QualityInfo();
			info.Id = p.Value.GetValue("id", 0);
			info.Quality = p.Value.GetValue("quality", 0);
			infoList.Add(info);
		}
	}

	//英雄当前品质和星级的品阶
	public QualityInfo GetCurrentInfoById(MyHeroInfo hero)
	{
		// Quality 3 with 2 stars gives id 302.
		int id = hero.Pz * 100 + hero.Star;
		return infoList.Find(p => p.Id == id);
	}

	//品阶对应的品质和星级
	public QualityInfo GetCurrentInfoByQu(int quality)
	{
		// When several rows share a quality, the first one in table order is returned.
		return infoList.Find(p => p.Quality == quality);
	}
}

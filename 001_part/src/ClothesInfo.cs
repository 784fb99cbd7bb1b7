/*
 * Tracks which costumes exist for each hero and which the player owns. LoadAllHeroClothes groups
 * the skin table's ids by the hero number taken from their digits. InstanceClothesByService fills
 * the owned list from server rows. FindClothesByHero joins the two, keeping only owned ids that
 * also resolve to goods data.
 */
using System.Collections.Generic;
using LitJson;

//英雄时装: skin表中ID为1HHxxx的时装属于静态ID为HH的英雄; 登录数据"5"是玩家拥有的时装 [GMID, 玩家ID, 时装ID]
public class ClothesInfo
{
	private static ClothesInfo instance = null;
	public static ClothesInfo GetManager()
	{
		if (instance == null)
		{
			instance = new ClothesInfo();
		}
		return instance;
	}

	//英雄静态ID -> 该英雄的全部时装ID
	private Dictionary<int, List<int>> heroClothes = new Dictionary<int, List<int>>();
	//玩家拥有的时装ID
	private List<int> haveClothes = new List<int>();

	private static int HeroOfClothes(int clothesID)
	{
		string str = clothesID.ToString();
		// Takes the second and third digits: 105001 gives "05", that is 5. Ids of two digits or
		// fewer map to hero 0.
		return str.Length > 2 ? int.Parse(str.Substring(1, 2)) : 0;
	}

	public void LoadAllHeroClothes()
	{
		// Clearing first lets this be called again to rebuild the grouping.
		heroClothes.Clear();
		Dictionary<string, JalralinLocalItem> table = JalralinLocalConfig.Shared().GetTable("skin");
		if (table == null)
		{
			return;
		}
		foreach (KeyValuePair<string, JalralinLocalItem> p in table)
		{
			int id = p.Value.GetValue("id", 0);
			int heroID = HeroOfClothes(id);
			List<int> list;
			if (!heroClothes.TryGetValue(heroID, out list))
			{
				list = new List<int>();
				heroClothes.Add(heroID, list);
			}
			list.Add(id);
		}
	}

	//服务器的时装列表, isReset为true时替换原有的
	public void InstanceClothesByService(JsonData data, bool isReset)
	{
		if (isReset)
		{
			haveClothes.Clear();
		}
		for (int i = 0; i < data.Count; i++)
		{
			// Column 2 of each row is the costume id; ids already held are skipped, so a non-reset
			// call merges.
			int id = (int)data[i][2];
			if (!haveClothes.Contains(id))
			{
				haveClothes.Add(id);
			}
		}
	}

	public bool HeroHavePart(int clothesID)
	{
		return haveClothes.Contains(clothesID);
	}

	//英雄拥有的时装, 没有时为null
	public List<GoodsInfo> FindClothesByHero(MyHeroInfo hero)
	{
		List<int> all;
		if (!heroClothes.TryGetValue(hero.HeroStaticGMID, out all))
		{
			return null;
		}
		List<GoodsInfo> result = new List<GoodsInfo>();
		foreach (int id in all)
		{
			GoodsInfo goods = Local_Goods_Info.Manager().GetObj(id, 2);
			if (goods != null && haveClothes.Contains(id))
			{
				result.Add(goods);
			}
		}
		// Returns null instead of an empty list, so callers must check for null.
		return result.Count > 0 ? result : null;
	}
}

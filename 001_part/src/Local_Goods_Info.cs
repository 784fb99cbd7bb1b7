/*
 * Loads the equipment and skin tables once, under kinds 1 and 2, into dictionaries keyed by id.
 * The damage, runeapp and skill columns become integer lists, and forge becomes ForgeGoodsInfo
 * triples. GetObj looks up the kind and then the id, returning a new GoodsInfo built from the
 * stored one, or null if either key is absent.
 */
using System.Collections.Generic;

//物品静态数据: equipment表(物品)和skin表(时装)
//列 id, name, icon, part, quality, lv, sell, token, link, damage("类型,数值,.."), runeapp, skill("ID,等级,.."), forge("物品ID,类型,数量,..")
public class Local_Goods_Info
{
	private static Local_Goods_Info instance = null;
	public static Local_Goods_Info Manager()
	{
		if (instance == null)
		{
			instance = new Local_Goods_Info();
		}
		return instance;
	}

	//1.物品 2.时装
	private Dictionary<int, Dictionary<int, GoodsInfo>> goodsList = new Dictionary<int, Dictionary<int, GoodsInfo>>();

	private Local_Goods_Info()
	{
		goodsList.Add(1, LoadTable("equipment"));
		goodsList.Add(2, LoadTable("skin"));
	}

	private Dictionary<int, GoodsInfo> LoadTable(string name)
	{
		Dictionary<int, GoodsInfo> result = new Dictionary<int, GoodsInfo>();
		Dictionary<string, JalralinLocalItem> table = JalralinLocalConfig.Shared().GetTable(name);
		// A missing table leaves that kind empty rather than failing.
		if (table == null)
		{
			return result;
		}
		foreach (KeyValuePair<string, JalralinLocalItem> p in table)
		{
			JalralinLocalItem item = p.Value;
			GoodsInfo info = new GoodsInfo();
			info.ID = item.GetValue("id", 0);
			info.Name = item.GetValue("name", string.Empty);
			info.Icon = item.GetValue("icon", string.Empty);
			info.Part = item.GetValue("part", 0);
			info.PZ = item.GetValue("quality", 0);
			info.Lv = item.GetValue("lv", 0);
			info.Sell = item.GetValue("sell", 0);
			info.Token = item.GetValue("token", 0);
			info.Link = item.GetValue("link", string.Empty);
			info.DamageData = GoodsInfo.ToIntList(item.GetValue("damage", string.Empty));
			info.RuneAppDamageData = GoodsInfo.ToIntList(item.GetValue("runeapp", string.Empty));
			info.SkillData = GoodsInfo.ToIntList(item.GetValue("skill", string.Empty));
			List<int> forge = GoodsInfo.ToIntList(item.GetValue("forge", string.Empty));
			// Only complete triples are read: "101,1,2,102,1,3" gives two entries, and one or two
			// trailing numbers are ignored.
			for (int i = 0; i + 2 < forge.Count; i += 3)
			{
				ForgeGoodsInfo f = new ForgeGoodsInfo();
				f.ItemId = forge[i];
				f.Type = forge[i + 1];
				f.ForgeNum = forge[i + 2];
				info.ForgeList.Add(f);
			}
			// A repeated id overwrites the earlier row.
			result[info.ID] = info;
		}
		return result;
	}

	public GoodsInfo GetObj(int id)
	{
		// Without a kind, lookups use kind 1.
		return GetObj(id, 1);
	}

	//新的物品对象, 没有此物品时为null
	public GoodsInfo GetObj(int id, int kind)
	{
		Dictionary<int, GoodsInfo> list;
		GoodsInfo info;
		if (!goodsList.TryGetValue(kind, out list) || !list.TryGetValue(id, out info))
		{
			return null;
		}
		return new GoodsInfo(info);
	}
}

/*
 * Loads the smithy table once, in the singleton's constructor, into one list sorted by Id that
 * serves the smithy, arena exchange and guild shops. GetList filters that list by shop type and
 * part, and GetDataByType narrows the result by a type tag. GetSmityhData searches the smithy
 * shop's result for one entry and its index. CompareData writes an IsHas flag onto the shared
 * entries from the bag, and ClearAllData resets those flags.
 */
using System.Collections.Generic;

//铁匠铺、竞技场兑换、公会商店的静态数据
public class SmithyData
{
	public static SmithyData instance = null;
	public static SmithyData Instance()
	{
		if (instance == null)
		{
			instance = new SmithyData();
		}
		return instance;
	}

	private List<SmithyStaticData> dataList;

	public SmithyData()
	{
		dataList = new List<SmithyStaticData>();
		LoadAllData();
	}

	private void LoadAllData()
	{
		JalralinLocalConfig localConfig = JalralinLocalConfig.Shared();
		foreach (KeyValuePair<string, JalralinLocalItem> p in localConfig.GetTable("smithy"))
		{
			SmithyStaticData data = new SmithyStaticData();
			data.Id = p.Value.GetValue("id", 0);
			data.Name = p.Value.GetValue("name", string.Empty);
			data.Part = p.Value.GetValue("part", 0);
			data.Type = p.Value.GetValue("type", string.Empty);
			data.Itemid = p.Value.GetValue("itemid", 0);
			data.Lv = p.Value.GetValue("lv", 0);
			data.Icon = p.Value.GetValue("icon", string.Empty);
			data.Quality = p.Value.GetValue("quality", 0);
			data.Integral = p.Value.GetValue("integral", 0);
			data.Spendtype = p.Value.GetValue("spendtype", 0);
			data.Shoptype = p.Value.GetValue("shoptype", 0);
			dataList.Add(data);
		}
		// Sorting by Id fixes the order of every filtered list below, and the index returned by
		// GetSmityhData depends on that order.
		dataList.Sort(delegate(SmithyStaticData a, SmithyStaticData b) { return a.Id.CompareTo(b.Id); });
	}

	//商店(shopType 1 铁匠铺 2 竞技场 3 公会)中部位为part的物品, part为0时全部
	public List<SmithyStaticData> GetList(int part, int shopType)
	{
		List<SmithyStaticData> result = new List<SmithyStaticData>();
		foreach (SmithyStaticData data in dataList)
		{
			if (data.Shoptype == shopType && (part == 0 || data.Part == part))
			{
				result.Add(data);
			}
		}
		return result;
	}

	//铁匠铺中某分类的图纸, type为0时不区分类型
	public List<SmithyStaticData> GetDataByType(int kind, int type, int shopType)
	{
		List<SmithyStaticData> result = new List<SmithyStaticData>();
		foreach (SmithyStaticData data in GetList(kind, shopType))
		{
			// The type column is split on commas and compared as whole pieces, so type 3 matches
			// "1,3" but not "13".
			if (type == 0 || TEStaticDataManger.getInstance().splitByStr(data.Type, ",").Contains(type.ToString()))
			{
				result.Add(data);
			}
		}
		return result;
	}

	//找到某分类中的图纸和它在列表中的位置
	public SmithyStaticData GetSmityhData(int kind, int id, ref int index)
	{
		// Only the smithy shop (shopType 1) is searched, with no type filter. When the id is not
		// found, null comes back and index keeps its value.
		List<SmithyStaticData> list = GetDataByType(kind, 0, 1);
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].Id == id)
			{
				index = i;
				return list[i];
			}
		}
		return null;
	}

	//对照背包, 标记玩家拥有的铁匠铺图纸; itemId为-1时全部
	public void CompareData(int itemId)
	{
		foreach (SmithyStaticData data in dataList)
		{
			if (data.Shoptype != 1 || (itemId != -1 && data.Itemid != itemId))
			{
				continue;
			}
			// Ownership comes from the item's part and ID looked up in the bag. Only smithy-shop
			// entries are touched, and itemId -1 refreshes all of them.
			GoodsInfo goods = Local_Goods_Info.Manager().GetObj(data.Itemid);
			data.IsHas = BagInfo.Manage().FindGoodsListByID(goods.Part, goods.ID).Count > 0;
		}
	}

	//重新登录时清除玩家相关的数据
	public void ClearAllData()
	{
		foreach (SmithyStaticData data in dataList)
		{
			data.IsHas = false;
		}
	}
}

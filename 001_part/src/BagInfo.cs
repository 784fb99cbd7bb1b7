/*
 * Client-side inventory singleton that groups items by part in lists created on first access, and
 * also keeps the mystery shop's state. Server calls for shop refresh, shop purchase and forging
 * update the bag and currencies from the response. Each call then notifies the matching window
 * found by name; the refresh and purchase calls stop the wait indicator when that window is
 * absent. NetOffLineMessage clears the bag and shop data.
 */
using System.Collections.Generic;
using LitJson;
using TEProtocol;

//背包: 按部位存放玩家的物品. 部位1-3(装备)每种最多MaxBagCount件, 其他部位同ID叠放, 一堆最多_otherMaxCount个
public class BagInfo
{
	private static BagInfo instance = null;
	public static BagInfo Manage()
	{
		if (instance == null)
		{
			instance = new BagInfo();
		}
		return instance;
	}

	//部位 -> 物品
	private Dictionary<int, List<GoodsInfo>> bagList = new Dictionary<int, List<GoodsInfo>>();

	/// <summary>
	/// Stack limit for non-equipment parts, compared with the total count of all stacks that share
	/// an item ID.
	/// </summary>
	public int _otherMaxCount = (int)BaseDef.LimitMetiralMaxNum;

	//神秘商店下次免费刷新的时间
	public int SecretNextFree = 0;
	//神秘商店的刷新次数
	public int SecretRefreshTime = 0;
	//神秘商店的物品, 每件6项: 物品ID, 类型, 数量, 魔晶价格, 呼噜币价格, 是否已购买
	private List<string> _secretEquipList = new List<string>();

	private static bool IsEquipPart(int part)
	{
		return part >= 1 && part <= 3;
	}

	/// <summary>
	/// An empty list is created and stored for a new part, so reads never hit a missing key.
	/// </summary>
	private List<GoodsInfo> Bag(int part)
	{
		List<GoodsInfo> list;
		if (!bagList.TryGetValue(part, out list))
		{
			list = new List<GoodsInfo>();
			bagList.Add(part, list);
		}
		return list;
	}

	public List<GoodsInfo> GetKindAllGoods(int part)
	{
		// Returns a copy, so callers can keep iterating while the bag changes.
		return new List<GoodsInfo>(Bag(part));
	}

	public int getBagNum(int part)
	{
		return Bag(part).Count;
	}

	public int getBagNum(eBagType type)
	{
		// eBagType values are converted with +1, so type 0 maps to part 1.
		return getBagNum((int)type + 1);
	}

	public List<GoodsInfo> FindGoodsListByID(int part, int id)
	{
		return Bag(part).FindAll(p => p.ID == id);
	}

	//放入num个物品后背包是否放不下
	public bool BagIsFull(int part, int num, GoodsInfo goods)
	{
		// Equipment parts count entries against MaxBagCount; for example, 48 held plus 3 new
		// against a limit of 50 is full.
		if (IsEquipPart(part))
		{
			return Bag(part).Count + num > JalralinConfig.shared.MaxBagCount;
		}
		if (goods == null)
		{
			// Without a sample item, a non-equipment part is never reported as full.
			return false;
		}
		int have = 0;
		foreach (GoodsInfo info in FindGoodsListByID(part, goods.ID))
		{
			have += info.Num;
		}
		return have + num > _otherMaxCount;
	}

	public bool MyBagIsFull(int part, int num, SmithyStaticData data)
	{
		return BagIsFull(part, num, Local_Goods_Info.Manager().GetObj(data.Itemid));
	}

	public void AddGoodByKind(int part, GoodsInfo goods)
	{
		List<GoodsInfo> bag = Bag(part);
		// Stackable parts merge into the entry with the same GMID; equipment parts always add a
		// new entry.
		if (!IsEquipPart(part))
		{
			GoodsInfo same = bag.Find(p => p.GMID == goods.GMID);
			if (same != null)
			{
				same.Num += goods.Num;
				return;
			}
		}
		bag.Add(goods);
	}

	public void RemoveGoodsByKindFromBag(int part, int gmid)
	{
		Bag(part).RemoveAll(p => p.GMID == gmid);
	}

	//从一堆物品中去掉num个
	public void RemoveGoodsMapByKindFromBag(int part, int gmid, int num)
	{
		GoodsInfo goods = Bag(part).Find(p => p.GMID == gmid);
		if (goods == null)
		{
			return;
		}
		// Removing more than the stack holds still deletes the entry.
		goods.Num -= num;
		if (goods.Num <= 0)
		{
			Bag(part).Remove(goods);
		}
	}

	//卸下英雄(静态ID heroID)该部位的装备
	public void RemoveGoodsByKindFromHero(int part, int heroID)
	{
		MyHeroInfo hero = JalralinConfig.shared.GetHeroInfoWithGMID(heroID);
		if (hero != null)
		{
			hero.UpdateEqit(part, null);
		}
	}

	//服务器发来的物品(物品记录的JSON数组)放入背包
	public List<GoodsInfo> getEquipObjectFromServerBuy(string items)
	{
		List<GoodsInfo> result = new List<GoodsInfo>();
		JsonData data = JsonMapper.ToObject(items);
		for (int i = 0; i < data.Count; i++)
		{
			GoodsInfo goods = new GoodsInfo(data[i]);
			goods.UserID = -1;
			// Stackable records can merge into an existing entry; the returned object is then not
			// the one kept in the bag.
			AddGoodByKind(goods.Part, goods);
			result.Add(goods);
		}
		return result;
	}

	public List<string> secretEquipList()
	{
		return _secretEquipList;
	}

	//花费的呼噜币和魔晶
	private static void PayCost(TEResponse response, string log)
	{
		object cost;
		// Costs are subtracted, with type 0 for the FWB amount and type 1 for the Mj amount;
		// unboxing with (int) throws if the response stores another numeric type.
		if (response.responseData.TryGetValue((byte)TEPublicParamCode.CostFwb, out cost))
		{
			JalralinAccount.Manager().UserMjOrFWB(0, -(int)cost, log);
		}
		if (response.responseData.TryGetValue((byte)TEPublicParamCode.CostMj, out cost))
		{
			JalralinAccount.Manager().UserMjOrFWB(1, -(int)cost, log);
		}
	}

	private static T FindWindow<T>(string name) where T : UnityEngine.Component
	{
		UnityEngine.Transform win = TESceneMagBase.GetManager().FindUI(name);
		return win == null ? null : win.GetComponent<T>();
	}

	//刷新神秘商店, isPay时用呼噜币立即刷新
	public void sendEquipSecretMessage(int clientTime, bool isPay)
	{
		TEServerAPI.EquipSecretAPI(JalralinAccount.Manager().UserID, clientTime, isPay, delegate(TEOperationCode code, TEResponse response)
		{
			if (response.responseCode == (int)ResponseCode.OK)
			{
				// The response data is a comma-separated string, split into the list of six fields
				// per item.
				_secretEquipList = TEStaticDataManger.getInstance().splitByStr(response.ObjectData(), ",");
				PayCost(response, "神秘商店刷新");
			}
			else
			{
				TEPublicFunc.AddFlySpriteAndLabel(response.getServerDebug());
			}
			Smith_Secret win = FindWindow<Smith_Secret>("Smithy_Secret");
			if (win != null)
			{
				win.EquipListByUpdate();
			}
			else
			{
				// With no shop window open, nothing else ends the wait, so the indicator is
				// stopped here.
				Wait.stopWait(true);
			}
		});
	}

	//购买神秘商店的第index件物品
	public void sendEquipSecretBuyMessage(int index)
	{
		TEServerAPI.EquipSecretBuyAPI(JalralinAccount.Manager().UserID, index, delegate(TEOperationCode code, TEResponse response)
		{
			GoodsInfo goods = null;
			if (response.responseCode == (int)ResponseCode.OK)
			{
				// Marks the sixth field of the bought item as purchased; for example, index 3 sets
				// entry 23.
				_secretEquipList[index * 6 + 5] = "1";
				PayCost(response, "黑店购买");
				string items = response.ObjectData();
				if (!string.IsNullOrEmpty(items))
				{
					List<GoodsInfo> list = getEquipObjectFromServerBuy(items);
					goods = list.Count > 0 ? list[0] : null;
				}
			}
			else
			{
				TEPublicFunc.AddFlySpriteAndLabel(response.getServerDebug());
			}
			Smith_Secret win = FindWindow<Smith_Secret>("Smithy_Secret");
			if (win != null)
			{
				win.BuyByUpdate(index, goods);
			}
			else
			{
				Wait.stopWait(true);
			}
		});
	}

	//打造图纸itemID: 成功后去掉材料, 放入打造出的物品
	public void sendEquipForgeMessage(int itemID)
	{
		TEServerAPI.EquipForgeAPI(JalralinAccount.Manager().UserID, itemID, delegate(TEOperationCode code, TEResponse response)
		{
			GoodsInfo newGoods = null;
			if (response.responseCode == (int)ResponseCode.OK)
			{
				GoodsInfo drawing = Local_Goods_Info.Manager().GetObj(itemID);
				if (drawing != null)
				{
					foreach (ForgeGoodsInfo forge in drawing.ForgeList)
					{
						// Materials with type -1 are not consumed.
						if (forge.Type != -1)
						{
							RemoveGoodsByID(forge.ItemId, forge.ForgeNum);
						}
					}
				}
				string items = response.ObjectData();
				// An empty item payload gives an empty list, so newGoods stays null.
				List<GoodsInfo> list = string.IsNullOrEmpty(items) ? new List<GoodsInfo>() : getEquipObjectFromServerBuy(items);
				newGoods = list.Count > 0 ? list[0] : null;
			}
			else
			{
				TEPublicFunc.AddFlySpriteAndLabel(response.getServerDebug());
			}
			Smith_Forge win = FindWindow<Smith_Forge>("Smithy_Forge");
			if (win != null)
			{
				win.ForgeSucceedCalled(newGoods);
			}
		});
	}

	//从背包去掉num个静态ID为id的物品
	private void RemoveGoodsByID(int id, int num)
	{
		GoodsInfo sample = Local_Goods_Info.Manager().GetObj(id);
		if (sample == null)
		{
			return;
		}
		// FindGoodsListByID returns a new list, so removing entries from the bag during this loop
		// is allowed.
		foreach (GoodsInfo goods in FindGoodsListByID(sample.Part, id))
		{
			if (num <= 0)
			{
				break;
			}
			// Each equipment entry is removed whole and counts as 1, while stacks give up to the
			// remaining need. For example, needing 5 from stacks of 3 and 4 removes 3, then 2,
			// leaving 2 in the second stack.
			int take = IsEquipPart(sample.Part) ? 1 : System.Math.Min(num, goods.Num);
			RemoveGoodsMapByKindFromBag(sample.Part, goods.GMID, IsEquipPart(sample.Part) ? goods.Num : take);
			num -= take;
		}
	}

	public void NetOffLineMessage()
	{
		bagList.Clear();
		_secretEquipList.Clear();
		SecretRefreshTime = 0;
	}
}

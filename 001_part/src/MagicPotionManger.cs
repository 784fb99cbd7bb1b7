/*
 * Keeps the player's potions on the client, sorted into recipes, the one potion being brewed, the
 * bag, and potions in use. loadMagicPotionList rebuilds every list from a server JSON array. Most
 * actions change the lists locally alongside their server call; a brew result and a collected
 * potion's effect arrive in callbacks instead. Static potion data comes from the local "potion"
 * table and is cached by id. Effect queries filter BeUsedList by user type, user id and potion
 * type.
 */
using LitJson;
using System.Collections.Generic;
using TEProtocol;

//药剂室：配方、炼制、背包、使用
public class MagicPotionManger
{
	private static MagicPotionManger m_Instance;
	/// <summary>
	/// Bag: brewed potions that have not been used yet.
	/// </summary>
	public readonly List<MagicPotionInfo> PotionList;
	/// <summary>
	/// Recipes the player owns.
	/// </summary>
	public readonly List<MagicPotionInfo> PotionPaperList;
	/// <summary>
	/// Potions applied to a hero, a piece of equipment or the player.
	/// </summary>
	public readonly List<MagicPotionInfo> BeUsedList;
	/// <summary>
	/// Potion being brewed; cancelTrainedPotion does nothing while its DBID is negative.
	/// </summary>
	public MagicPotionInfo BeTrained;

	public readonly int MaxSpace;
	public readonly int BeUserSpace;
	/// <summary>
	/// Rows parsed from the local "potion" table, keyed by potion id; only rows that were found are
	/// stored.
	/// </summary>
	private readonly Dictionary<int, MagicPotionParam> PotionParamDIC;

	private MagicPotionManger()
	{
		PotionList = new List<MagicPotionInfo>();
		PotionPaperList = new List<MagicPotionInfo>();
		BeUsedList = new List<MagicPotionInfo>();
		BeTrained = new MagicPotionInfo();
		this.MaxSpace = 30;
		this.BeUserSpace = 30;
		PotionParamDIC = new Dictionary<int, MagicPotionParam>();
	}

	public static MagicPotionManger getInstance()
	{
		if (m_Instance == null)
		{
			m_Instance = new MagicPotionManger();
		}
		return m_Instance;
	}

	public MagicPotionParam GetPotionParam(int potionID)
	{
		MagicPotionParam potionParam = null;
		PotionParamDIC.TryGetValue(potionID, out potionParam);
		// An id missing from the table reads the table again on every call, because misses are not
		// cached.
		if (potionParam == null)
		{
			JalralinLocalItem localItem = JalralinLocalConfig.Shared().GetLocalItem("potion", potionID.ToString());
			if (localItem == null)
			{
				return null;
			}
			potionParam = new MagicPotionParam();
			potionParam.id = potionID;
			potionParam.icon = localItem.GetValue("icon", 0);
			potionParam.name = localItem.GetValue("name", null);
			potionParam.describe = localItem.GetValue("describe", null);
			potionParam.quality = localItem.GetValue("quality", 0);
			potionParam.type = localItem.GetValue("type", 0);
			potionParam.useType = localItem.GetValue("useType", 0);
			potionParam.cost = localItem.GetValue("cost", 0);
			potionParam.protime = localItem.GetValue("protime", 0);
			potionParam.validtime = localItem.GetValue("validtime", 0);
			// usetips defaults to the string "null", which AddPotion and the recipe query use to
			// tell recipes apart.
			potionParam.usetips = localItem.GetValue("usetips", "null");
			PotionParamDIC.Add(potionID, potionParam);
		}
		return potionParam;
	}

	#region 数据加载
	//药剂记录：[GMID, UserID, id, effect, isLive, users, startTime, endTime, userType]
	private MagicPotionInfo newPotionInfoWithData(JsonData item)
	{
		MagicPotionInfo info = new MagicPotionInfo();
		// Every field must be in the JSON as an int; a missing key or a value of another type
		// throws.
		info.DBID = (int)item[JalralinConfig.TEServerKey(TEPublicParamCode.DBID, TEPublicParamCode.DBID)];
		info.ID = (int)item[JalralinConfig.TEServerKey(TEPotionParamCode.id, TEPublicParamCode.DBID)];
		info.Effect = (int)item[JalralinConfig.TEServerKey(TEPotionParamCode.effect, TEPublicParamCode.DBID)];
		info.isLive = (int)item[JalralinConfig.TEServerKey(TEPotionParamCode.isLive, TEPublicParamCode.DBID)];
		info.users = (int)item[JalralinConfig.TEServerKey(TEPotionParamCode.users, TEPublicParamCode.DBID)];
		info.startTime = (int)item[JalralinConfig.TEServerKey(TEPotionParamCode.startTime, TEPublicParamCode.DBID)];
		info.endTime = (int)item[JalralinConfig.TEServerKey(TEPotionParamCode.endTime, TEPublicParamCode.DBID)];
		info.userType = (int)item[JalralinConfig.TEServerKey(TEPotionParamCode.userType, TEPublicParamCode.DBID)];
		return info;
	}

	//配方(usetips为"null")、炼制中(isLive为0)、背包(未使用)、已使用
	private void AddPotion(MagicPotionInfo info)
	{
		MagicPotionParam param = GetPotionParam(info.ID);
		// The checks run in order, so a recipe record goes to PotionPaperList whatever its isLive
		// or users. A second record with isLive 0 replaces BeTrained.
		if (param != null && param.usetips == "null")
		{
			PotionPaperList.Add(info);
		}
		else if (info.isLive == 0)
		{
			BeTrained = info;
		}
		else if (info.users <= 0)
		{
			PotionList.Add(info);
		}
		else
		{
			BeUsedList.Add(info);
		}
	}

	public void loadMagicPotionList(JsonData potionData)
	{
		// Clearing first makes a reload replace the lists instead of adding to them.
		NetOffLineMessage();
		if (potionData == null)
		{
			return;
		}
		for (int i = 0; i < potionData.Count; i++)
		{
			AddPotion(newPotionInfoWithData(potionData[i]));
		}
	}

	public void NetOffLineMessage()
	{
		PotionList.Clear();
		PotionPaperList.Clear();
		BeUsedList.Clear();
		BeTrained = new MagicPotionInfo();
	}
	#endregion

	#region 查询
	//对象身上生效的某类药剂
	public MagicPotionInfo getPotionInfo(PotionUserType userType, int userID, PotionType type)
	{
		int now = TEServerTimer.Instance().CurrentRecordLocal();
		foreach (MagicPotionInfo info in BeUsedList)
		{
			MagicPotionParam param = GetPotionParam(info.ID);
			// Returns the first match whose endTime is still ahead of the server-synced clock.
			// Every used potion's id is expected to exist in the table.
			if (info.userType == (int)userType && info.users == userID && param.type == (int)type && info.endTime > now)
			{
				return info;
			}
		}
		return null;
	}

	public MagicPotionInfo cherkTheSamePotion(MagicPotionInfo potion, int userID)
	{
		MagicPotionParam param = GetPotionParam(potion.ID);
		// Finds an active potion of the same type on the same kind of user, using this potion's
		// static useType and type.
		return getPotionInfo((PotionUserType)param.useType, userID, (PotionType)param.type);
	}

	//武器、防具、饰品用的药剂
	private static bool IsEquipUser(int userType)
	{
		return userType == (int)PotionUserType.Weapon || userType == (int)PotionUserType.Armor || userType == (int)PotionUserType.Acc;
	}

	private int SumEffect(int userID, PotionType type, bool isEquip)
	{
		int sum = 0;
		foreach (MagicPotionInfo info in BeUsedList)
		{
			// Equipment sums match any of the three equipment user types, and hero sums match only
			// Hero. endTime is not checked here, so expired entries still count.
			if (info.users == userID && IsEquipUser(info.userType) == isEquip && (isEquip || info.userType == (int)PotionUserType.Hero) && GetPotionParam(info.ID).type == (int)type)
			{
				sum += info.Effect;
			}
		}
		return sum;
	}

	public int getEquipPotionEffect(GoodsInfo equip, PotionType type)
	{
		return SumEffect(equip.GMID, type, true);
	}

	public int getHeroPotionEffect(MyHeroInfo hero, PotionType type)
	{
		return SumEffect(hero.HeroStaticGMID, type, false);
	}

	//两个时间之间的进度：经过的时间，加上主角身上该类加速药剂生效期间的额外进度
	public int getSpeedPotionProduceAll(PotionType type, int startTime, int endTime, int rate)
	{
		if (endTime <= startTime)
		{
			return 0;
		}
		// Base progress is elapsed time times rate; each matching player potion adds its overlap ×
		// rate × Effect/10000. E.g. 0–100 at rate 2 with a potion active 50–200 at Effect 5000:
		// 200 + 50×2×0.5 = 250.
		int produce = (endTime - startTime) * rate;
		int userID = JalralinAccount.Manager().UserID;
		foreach (MagicPotionInfo info in BeUsedList)
		{
			if (info.userType != (int)PotionUserType.Players || info.users != userID || GetPotionParam(info.ID).type != (int)type)
			{
				continue;
			}
			int from = System.Math.Max(startTime, info.startTime);
			int to = System.Math.Min(endTime, info.endTime);
			if (to > from)
			{
				// An Effect of 10000 doubles progress during the overlap; the product is truncated
				// to int.
				produce += (int)((to - from) * rate * info.Effect * 0.0001f);
			}
		}
		return produce;
	}

	//某品质玩家还没有的配方：返回配方ID减去品质
	public List<int> getPotionPaperIDWithPlayerNotHaveByPZ(int pz)
	{
		List<int> result = new List<int>();
		foreach (KeyValuePair<string, JalralinLocalItem> kvp in JalralinLocalConfig.Shared().GetTable("potion"))
		{
			int id = kvp.Value.GetValue("id", 0);
			MagicPotionParam param = GetPotionParam(id);
			// Skips ids missing from the table, potions that are not recipes, other qualities and
			// recipes already owned.
			if (param == null || param.usetips != "null" || param.quality != pz || PotionPaperList.Exists(p => p.ID == id))
			{
				continue;
			}
			// Each id is returned minus pz; e.g. id 305 with pz 5 gives 300.
			result.Add(id - pz);
		}
		return result;
	}
	#endregion

	#region 操作
	public void sendPotionBuildMessage(int paperDBID)
	{
		TEServerAPI.PotionBuildAPI(JalralinAccount.Manager().UserID, paperDBID, PotionBuildCalled);
	}

	private void PotionBuildCalled(TEOperationCode code, TEResponse response)
	{
		if (response.responseCode == TEResponseCode.OK)
		{
			// On success the server's record becomes the brewing potion; the UI refresh below runs
			// whether or not the call succeeded.
			BeTrained = newPotionInfoWithData(JsonMapper.ToObject((string)response.responseData[(byte)ParameterCode.SendJson]));
			JalralinDirector.dirShared._teCounter.Counter_PotionCreate(GetPotionParam(BeTrained.ID).name);
		}
		else
		{
			TEPublicFunc.AddFlySpriteAndLabel(response.responseDebug);
		}
		if (MagicPotionUI.m_Instance != null && MagicPotionUI.m_Instance.gameObject.activeSelf)
		{
			MagicPotionUI.m_Instance.RandomPotionCalled();
		}
	}

	public void cancelTrainedPotion()
	{
		if (BeTrained.DBID < 0)
		{
			return;
		}
		TEServerAPI.PotionDeleteAPI(JalralinAccount.Manager().UserID, BeTrained.DBID, PotionActionCalled);
		// Passes half of CreatePotionCost to UserMjOrFWB without waiting for the server; integer
		// division rounds down, so 1001 gives 500.
		JalralinAccount.Manager().UserMjOrFWB(1, (int)BaseDef.CreatePotionCost / 2, "取消炼制药剂");
		BeTrained = new MagicPotionInfo();
		if (MagicPotionUI.m_Instance != null && MagicPotionUI.m_Instance.gameObject.activeSelf)
		{
			MagicPotionUI.m_Instance.UpdateSelf();
		}
	}

	public void sendPotionSpeedMessage(MagicPotionInfo potion, int currentTime)
	{
		TEServerAPI.PotionSpeedAPI(JalralinAccount.Manager().UserID, potion.DBID, currentTime, PotionActionCalled);
		// The end time is set locally at once, so queries treat the potion as finished before the
		// server replies.
		potion.endTime = currentTime;
	}

	public void finishTrainedPotion()
	{
		int now = TEServerTimer.Instance().CurrentRecordLocal();
		if (BeTrained.endTime > now)
		{
			// Only moves endTime back to now; a potion that has already finished keeps its earlier
			// end time.
			BeTrained.endTime = now;
		}
	}

	public void collectTrainedPotion()
	{
		MagicPotionInfo potion = BeTrained;
		// The potion moves to the bag at once with users -1; PotionCollectCalled fills in its
		// Effect later, matched by DBID.
		TEServerAPI.PotionCollectAPI(JalralinAccount.Manager().UserID, potion.DBID, PotionCollectCalled);
		potion.isLive = 1;
		potion.users = -1;
		PotionList.Add(potion);
		BeTrained = new MagicPotionInfo();
	}

	//服务器确定药剂效果
	private void PotionCollectCalled(TEOperationCode code, TEResponse response)
	{
		if (response.responseCode != TEResponseCode.OK || !response.responseData.ContainsKey((byte)ParameterCode.SendJson))
		{
			return;
		}
		MagicPotionInfo info = newPotionInfoWithData(JsonMapper.ToObject((string)response.responseData[(byte)ParameterCode.SendJson]));
		// A potion used or sold before the reply is no longer in PotionList, so the effect from
		// the server is dropped.
		MagicPotionInfo potion = PotionList.Find(p => p.DBID == info.DBID);
		if (potion != null)
		{
			potion.Effect = info.Effect;
		}
	}

	public void usePotion(MagicPotionInfo potion, int userID)
	{
		MagicPotionParam param = GetPotionParam(potion.ID);
		PotionList.Remove(potion);
		if (IsEquipUser(param.useType))
		{
			// Equipment holds one potion per user type, so earlier potions of that type on the
			// same item are removed; hero and player potions stay alongside new ones.
			BeUsedList.RemoveAll(p => p.users == userID && p.userType == param.useType);
		}
		potion.users = userID;
		potion.userType = param.useType;
		// Only player potions get a time window; all others keep the startTime and endTime they
		// already had.
		if (param.useType == (int)PotionUserType.Players)
		{
			potion.startTime = TEServerTimer.Instance().CurrentRecordLocal();
			potion.endTime = potion.startTime + param.validtime;
		}
		BeUsedList.Add(potion);
		// Hero parameters are recomputed after BeUsedList changes, so the new effect takes hold.
		TEPublicFunc.UpdateAllHeroParam();
		TEServerAPI.PotionUseAPI(JalralinAccount.Manager().UserID, potion.DBID, userID, param.useType, PotionActionCalled);
	}

	public void destroyBagPotion(MagicPotionInfo potion)
	{
		PotionList.Remove(potion);
		// The potion's cost goes to UserMjOrFWB before the server call is sent.
		JalralinAccount.Manager().UserMjOrFWB(1, GetPotionParam(potion.ID).cost, "出售药水");
		TEServerAPI.PotionDeleteAPI(JalralinAccount.Manager().UserID, potion.DBID, PotionActionCalled);
	}

	private void PotionActionCalled(TEOperationCode code, TEResponse response)
	{
		// Failures are only shown to the player; the local changes already made stay in place.
		if (response.responseCode != TEResponseCode.OK)
		{
			TEPublicFunc.AddFlySpriteAndLabel(response.responseDebug);
		}
	}
	#endregion
}

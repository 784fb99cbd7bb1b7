/*
 * Keeps the player's activity state on the client: first recharge, total recharge, two month
 * cards, level gifts, VIP packs, and quiz and spin-wheel progress. It also turns reward data into
 * five-element entries of [object, icon, count, quality, display type]. Login data fills the state
 * through LoadActivityDataFromServer, and NetOffLineMessage resets it to defaults, including from
 * the constructor. Rows from the local reward table go through getRewardList and server reward
 * JSON goes through ParseServerReward; both resolve each ID with RewardEntry. Most request methods
 * call a TEServerAPI endpoint and, on an OK response, update the matching state and apply the
 * returned rewards with GetRewardobjectFromServer.
 */
using System;
using System.Collections.Generic;
using LitJson;
using TEProtocol;

/// <summary>
/// 活动和奖励.
/// 奖励表reward: 列items为"物品ID,数量[,显示类型]|...", 物品ID为0时是条件(数量为需要的等级),
/// 为-1时是特殊奖励"-1,类型,品质,是否自选"; need为条件等级时也可单独配置.
/// 物品ID: 1经验 2魔晶 3呼噜币(同GM工具) 4竞技币 5军团币 6VIP经验, 英雄静态ID, 时装ID, 物品ID, 药剂ID, 符咒ID.
/// 一项奖励为 [物品对象, 图标, 数量, 品质, 显示类型].
/// 服务器发来的奖励为JSON [[物品ID, 数量, 玩家物品GMID(物品才有)], ...].
/// </summary>
public class ActivityManger
{
	private static ActivityManger instance = null;
	/// <summary>
	/// Lazily created on first call. The constructor resets every field through NetOffLineMessage.
	/// </summary>
	public static ActivityManger Instance()
	{
		if (instance == null)
		{
			instance = new ActivityManger();
		}
		return instance;
	}

	/// <summary>
	/// RewardEntry treats the whole range ResExp..ResVipExp as resources, so these six IDs must
	/// stay consecutive.
	/// </summary>
	public const int ResExp = 1;
	public const int ResMj = 2;
	public const int ResFwb = 3;
	public const int ResJc = 4;
	public const int ResUnionFlag = 5;
	public const int ResVipExp = 6;

	//首充: 0未充值 1可领取 2已领取
	public int FirstRushGift = 0;
	//首充的倍数
	public string FirstExchangeTimes = "1";
	//累计充值
	public int TotalMoney = 0;
	//两种月卡: [每天呼噜币, 价格, 下次可领取时间(0未购买), 已领取天数, 剩余天数]
	public List<List<int>> MCMoneyStatuesList = new List<List<int>>();
	//已领取的等级礼包序号
	public List<string> CherkLevelGiftList = new List<string>();
	//已购买的VIP礼包
	public List<string> VipBagStatuesList = new List<string>();
	//答题: [开始时间, 答对数, 已答数, 下一题ID, 是否领取了礼包]
	public List<string> AnswerQuestionList = new List<string>();
	//轮盘: [今日次数, 累计次数, 免费次数, 下次免费时间, 获得的奖励数]
	public List<string> SpinTimesRewardList = new List<string>();
	//答题礼包的奖励
	public List<List<object>> GetQandARewardList = new List<List<object>>();

	/// <summary>
	/// Filling the lists with defaults here lets card indexes 0 and 1 and list indexes 0 to 4 be
	/// read before any login data arrives.
	/// </summary>
	private ActivityManger()
	{
		NetOffLineMessage();
	}

	/// <summary>
	/// Pads the split result with "0" entries up to count, so fixed indexes such as
	/// AnswerQuestionList[4] can always be read. If splitByStr yields two parts and count is 5,
	/// three "0" entries are appended; longer input is kept whole.
	/// </summary>
	private static List<string> SplitList(string str, int count)
	{
		List<string> list = TEStaticDataManger.getInstance().splitByStr(str, ",");
		while (list.Count < count)
		{
			list.Add("0");
		}
		return list;
	}

	/// <summary>
	/// Gives the position of an activity field inside the server row, as resolved by
	/// JalralinConfig.TEServerKey with the ListTwo layout.
	/// </summary>
	private static int Key(TEActivityParamCode code)
	{
		return JalralinConfig.TEServerKey(code, TEPublicParamCode.ListTwo);
	}

	//登录数据"14": 玩家的活动记录 [GMID, 玩家ID, TEActivityParamCode从days起的各项]
	public void LoadActivityDataFromServer(JsonData data, bool isFirst)
	{
		// When the first element is itself an array, that inner row is used as the record.
		if (data.Count > 0 && data[0].IsArray)
		{
			data = data[0];
		}
		FirstRushGift = (int)data[Key(TEActivityParamCode.FirstRushGift)];
		TotalMoney = (int)data[Key(TEActivityParamCode.TotalMoney)];
		MCMoneyStatuesList.Clear();
		// Each card combines its price columns from the local table with the server's next-claim
		// time and collected days.
		MCMoneyStatuesList.Add(MonthCard(0, (int)data[Key(TEActivityParamCode.MCTime1)], (int)data[Key(TEActivityParamCode.MCCollect1)]));
		MCMoneyStatuesList.Add(MonthCard(1, (int)data[Key(TEActivityParamCode.MCTime2)], (int)data[Key(TEActivityParamCode.MCCollect2)]));
		CherkLevelGiftList = TEStaticDataManger.getInstance().splitByStr((string)data[Key(TEActivityParamCode.LevelGiftGet)], ",");
		VipBagStatuesList = TEStaticDataManger.getInstance().splitByStr((string)data[Key(TEActivityParamCode.VipBagLimit)], ",");
		AnswerQuestionList = SplitList((string)data[Key(TEActivityParamCode.AnswerQuestion)], 5);
		SpinTimesRewardList = SplitList((string)data[Key(TEActivityParamCode.SpinTimesReward)], 5);
		RefreshServerActivityStatue((string)data[Key(TEActivityParamCode.ServerActivityReward)]);
		// Open windows are refreshed only on a reload, not on the first login data.
		if (!isFirst)
		{
			refreshShowAttentionTips();
		}
	}

	//月卡(monthcard表: 列fwb, rmb), time为下次可领取时间, collect为已领取天数
	private List<int> MonthCard(int index, int time, int collect)
	{
		JalralinLocalItem item = JalralinLocalConfig.Shared().GetLocalItem("monthcard", index.ToString());
		// A missing monthcard row gives a price of 0 rather than failing.
		int fwb = item == null ? 0 : item.GetValue("fwb", 0);
		int rmb = item == null ? 0 : item.GetValue("rmb", 0);
		// The fifth value is the days left on a 30-day card. Time 0 (not bought) gives 0; time > 0
		// with 12 days collected gives 18.
		return new List<int> { fwb, rmb, time, collect, time > 0 ? 30 - collect : 0 };
	}

	//全服活动的设置, JSON对象(如 {"FirstExchangeTimes":"2"})
	public void RefreshServerActivityStatue(string activityString)
	{
		// Only the FirstExchangeTimes key is read. An empty string or a missing key keeps the
		// previous value.
		if (string.IsNullOrEmpty(activityString))
		{
			return;
		}
		JsonData data = JsonMapper.ToObject(activityString);
		if (data.IsObject && data.ContainsKey("FirstExchangeTimes"))
		{
			FirstExchangeTimes = data["FirstExchangeTimes"].ToString();
		}
	}

	//刷新打开着的活动和充值界面
	public void refreshShowAttentionTips()
	{
		// Each window is refreshed only if its static instance exists.
		if (ActivityUI.m_Instance != null)
		{
			ActivityUI.m_Instance.UpdateSelf();
		}
		if (UIResBuy._instance != null)
		{
			UIResBuy._instance.SetFirstRecharge();
		}
	}

	//购买了月卡(0或1), 当天即可领取
	public void ActiveMCMoney(int index)
	{
		// The index must be 0 or 1. Setting the next-claim time to now makes the card claimable at
		// once, and the remaining days restart at 30.
		List<int> card = MCMoneyStatuesList[index];
		card[2] = TEServerTimer.Instance().CurrentRecordLocal();
		card[3] = 0;
		card[4] = 30;
	}

	#region 奖励
	public List<List<object>> getRewardList(int rewardID)
	{
		return getRewardList(rewardID, 0);
	}

	//奖励表中的奖励; level大于0时部件(ID在1000到7000之间)换为该等级的部件
	public List<List<object>> getRewardList(int rewardID, int level)
	{
		List<List<object>> result = new List<List<object>>();
		JalralinLocalItem item = JalralinLocalConfig.Shared().GetLocalItem("reward", rewardID.ToString());
		if (item == null)
		{
			return result;
		}
		// A positive need column puts a level-condition entry ahead of the item entries.
		int need = item.GetValue("need", 0);
		if (need > 0)
		{
			result.Add(NeedEntry(need));
		}
		foreach (string str in TEStaticDataManger.getInstance().splitByStr(item.GetValue("items", string.Empty), "|"))
		{
			List<int> values = GoodsInfo.ToIntList(str);
			// ID 0 is a level condition whose count is the required level.
			if (values[0] == 0)
			{
				result.Add(NeedEntry(values[1]));
			}
			else if (values[0] == -1)
			{
				// The special reward packs type, quality and the choice flag into its icon string
				// and uses values[2] as its quality, so it needs four numbers.
				result.Add(new List<object> { TELocalization.Localize("UIActivity", "specialReward"), "specialReward," + values[1] + "," + values[2] + "," + values[3], 1, values[2], 0 });
			}
			else
			{
				// Part IDs are first shifted to the given level. IDs that RewardEntry cannot
				// resolve are dropped from the list.
				List<object> entry = RewardEntry(PartWithLevel(values[0], level), values[1]);
				if (entry != null)
				{
					// The optional third number sets the display type, and 1 is the default.
					// "2001,5,3" gives count 5 and display type 3.
					entry[4] = values.Count > 2 ? values[2] : 1;
					result.Add(entry);
				}
			}
		}
		return result;
	}

	private static List<object> NeedEntry(int level)
	{
		// The "Lv" string has no special type, so getRewardItemName shows it through ToString.
		return new List<object> { "Lv", "need", level, 1, 0 };
	}

	private static int PartWithLevel(int id, int level)
	{
		// Only IDs strictly between 1000 and 7000 are shifted, and only for a positive level.
		if (level <= 0 || id <= 1000 || id >= 7000)
		{
			return id;
		}
		// The hundreds digit picks the step per 10 levels: type 1 adds 2, types 2 and 3 add 3, and
		// others add 0. For id 2105 at level 25: 105 / 100 = 1, so 2105 + 2 * 2 = 2109. The
		// original ID is kept if no goods exists under the new one.
		int type = id % 1000 / 100;
		int newID = id + (level / 10) * (type == 1 ? 2 : (type == 2 || type == 3 ? 3 : 0));
		return Local_Goods_Info.Manager().GetObj(newID) != null ? newID : id;
	}

	//一项奖励 [物品对象, 图标, 数量, 品质, 显示类型], 没有此物品时为null
	private List<object> RewardEntry(int id, int count)
	{
		// Lookups run in this order: resources, heroes, goods, potions, then spars. The first
		// match wins. A resource's object is its localized name string, and its icon is "res_"
		// plus the ID.
		if (id >= ResExp && id <= ResVipExp)
		{
			return new List<object> { TELocalization.Localize("Reward", id.ToString()), "res_" + id, count, 1, 1 };
		}
		HeroHearParam hero = HeroHearInfo.Instance().GetHeroHearParam(id);
		if (hero != null)
		{
			// The owned hero is used when present; otherwise a new MyHeroInfo carries only the
			// static ID. Quality falls back to 1 when Pz is not positive.
			MyHeroInfo heroInfo = JalralinConfig.shared.GetHeroInfoWithGMID(id);
			if (heroInfo == null)
			{
				heroInfo = new MyHeroInfo();
				heroInfo.HeroStaticGMID = id;
			}
			return new List<object> { heroInfo, "Ico_hm_" + hero.keyname + "_1", count, heroInfo.Pz > 0 ? heroInfo.Pz : 1, 1 };
		}
		// IDs of 100000 and above are looked up with kind 2, all others with kind 1. The requested
		// count is written into the goods object.
		GoodsInfo goods = Local_Goods_Info.Manager().GetObj(id, id >= 100000 ? 2 : 1);
		if (goods != null)
		{
			goods.Num = count;
			return new List<object> { goods, goods.Icon, count, goods.PZ, 1 };
		}
		MagicPotionParam potion = MagicPotionManger.getInstance().GetPotionParam(id);
		if (potion != null)
		{
			return new List<object> { potion, potion.icon.ToString(), count, potion.quality, 1 };
		}
		// A spar is built only when the spar table has a row for the ID.
		if (JalralinLocalConfig.Shared().GetLocalItem("spar", id.ToString()) != null)
		{
			MagicSparParam spar = MagicSparManger.getInstance().GetSparParam(id);
			return new List<object> { spar, spar.icon.ToString(), count, spar.quality, 1 };
		}
		return null;
	}

	public string getRewardItemName(ref List<object> item)
	{
		return getRewardItemName(ref item, false);
	}

	//奖励的名字, isColor时带品质颜色
	public string getRewardItemName(ref List<object> item, bool isColor)
	{
		// Strings such as resource names, "Lv" and the special-reward label fall through to
		// ToString. With isColor, the colour prefix is chosen by the quality stored at item[3].
		object obj = item[0];
		string name;
		if (obj is GoodsInfo)
		{
			name = ((GoodsInfo)obj).Name;
		}
		else if (obj is MyHeroInfo)
		{
			HeroHearParam hero = HeroHearInfo.Instance().GetHeroHearParam(((MyHeroInfo)obj).HeroStaticGMID);
			name = hero == null ? string.Empty : hero.name;
		}
		else if (obj is MagicPotionParam)
		{
			name = ((MagicPotionParam)obj).name;
		}
		else if (obj is MagicSparParam)
		{
			name = ((MagicSparParam)obj).name;
		}
		else
		{
			name = obj.ToString();
		}
		return isColor ? HeroInfoMan.GetPZStrColorByIndex((int)item[3]) + name : name;
	}

	/// <summary>
	/// 物品的信息
	/// </summary>
	/// <param name="kind">1.图标路径 2.品质 3.名字</param>
	public string getRewardInfoDataWithID(int id, int count, int kind)
	{
		List<object> entry = RewardEntry(id, count);
		if (entry == null)
		{
			// For an unknown ID, the quality query answers "1" and every other query answers an
			// empty string.
			return kind == 2 ? "1" : string.Empty;
		}
		switch (kind)
		{
			case 1:
				return "icon/" + entry[1] + ".png";
			case 2:
				return entry[3].ToString();
			// Any kind other than 1 or 2 returns the name.
			default:
				return getRewardItemName(ref entry);
		}
	}

	//物品对象(物品, 时装, 药剂, 符咒; 资源为名字), 英雄和没有的物品为null
	public object getRewardObjectWithID(int id)
	{
		return getRewardObjectWithID(id, 10000, 1, 1);
	}

	//rate为掉落概率(万分之一), 只取count个的物品对象
	public object getRewardObjectWithID(int id, int rate, int count, int isShow)
	{
		// Heroes return null even though RewardEntry can build them. Any other ID returns the
		// first element of its entry.
		if (HeroHearInfo.Instance().GetHeroHearParam(id) != null)
		{
			return null;
		}
		List<object> entry = RewardEntry(id, count);
		return entry == null ? null : entry[0];
	}

	//奖励的JSON [[物品ID, 数量, GMID], ...] 转为奖励列表
	private List<List<object>> ParseServerReward(JsonData data)
	{
		List<List<object>> result = new List<List<object>>();
		for (int i = 0; i < data.Count; i++)
		{
			JsonData node = data[i];
			List<object> entry = RewardEntry((int)node[0], (int)node[1]);
			if (entry == null)
			{
				continue;
			}
			if (entry[0] is GoodsInfo && node.Count > 2)
			{
				((GoodsInfo)entry[0]).GMID = (int)node[2];
			}
			result.Add(entry);
		}
		return result;
	}

	/// <summary>
	/// 服务器发来的奖励: 物品放入背包, 英雄解锁, isAddRes时加资源
	/// </summary>
	/// <param name="isShowTips">飘字显示获得的奖励</param>
	/// <param name="log">资源变化的记录</param>
	public List<List<object>> GetRewardobjectFromServer(JsonData data, bool isShowTips, string log, bool isAddRes)
	{
		// Goods go into the bag under their Part with UserID -1, and locked heroes are unlocked.
		// String objects are resources and are added only when isAddRes is set.
		List<List<object>> result = ParseServerReward(data);
		foreach (List<object> entry in result)
		{
			object obj = entry[0];
			int count = (int)entry[2];
			if (obj is GoodsInfo)
			{
				GoodsInfo goods = (GoodsInfo)obj;
				goods.UserID = -1;
				BagInfo.Manage().AddGoodByKind(goods.Part, goods);
			}
			else if (obj is MyHeroInfo)
			{
				MyHeroInfo hero = (MyHeroInfo)obj;
				if (hero.IsLock)
				{
					TEHeroManger.getInstance().HeroBearAction(hero.HeroStaticGMID, 0, false);
				}
			}
			else if (isAddRes && obj is string)
			{
				// The resource ID is recovered from the "res_<id>" icon by dropping its first four
				// characters, so "res_3" gives 3.
				AddRes(int.Parse(((string)entry[1]).Substring(4)), count, log);
			}
			if (isShowTips)
			{
				List<object> item = entry;
				TEPublicFunc.AddFlySpriteAndLabel(getRewardItemName(ref item, true) + " X" + count);
			}
		}
		return result;
	}

	private void AddRes(int id, int count, string log)
	{
		JalralinAccount account = JalralinAccount.Manager();
		// UserMjOrFWB takes kind 0 for ResFwb and kind 1 for ResMj. IDs outside the six resources
		// are ignored.
		switch (id)
		{
			case ResFwb:
				account.UserMjOrFWB(0, count, log);
				break;
			case ResMj:
				account.UserMjOrFWB(1, count, log);
				break;
			case ResExp:
				account.GetExp(count);
				break;
			case ResJc:
				account.jc += count;
				break;
			case ResUnionFlag:
				account.unionFlag += count;
				break;
			case ResVipExp:
				account.GetVipExp(count);
				break;
		}
	}

	//系统邮件的附件(奖励JSON)
	public List<List<object>> getMailRewardList(string goodsStr)
	{
		return ParseServerReward(JsonMapper.ToObject(goodsStr));
	}

	//奖励能否领取: 背包放不下时返回提示
	public string canGetMailReward(List<List<object>> rewardList)
	{
		// Returns the first bag-full message it meets; an empty string means everything fits. Only
		// goods entries are checked.
		foreach (List<object> entry in rewardList)
		{
			GoodsInfo goods = entry[0] as GoodsInfo;
			if (goods != null && BagInfo.Manage().BagIsFull(goods.Part, (int)entry[2], goods))
			{
				return TELocalization.Localize("UIPublic", "92");
			}
		}
		return string.Empty;
	}

	public string canGetReward(int rewardID)
	{
		// Checks the reward as listed in the local table, not as the server will grant it.
		return canGetMailReward(getRewardList(rewardID));
	}

	public string canGetRewardWithID(int id)
	{
		List<object> entry = RewardEntry(id, 1);
		List<List<object>> list = new List<List<object>>();
		if (entry != null)
		{
			list.Add(entry);
		}
		return canGetMailReward(list);
	}
	#endregion

	#region 服务器请求
	private static JsonData RewardData(TEResponse response)
	{
		// An empty payload is parsed as an empty array, so no rewards are applied.
		string data = response.ObjectData();
		return !string.IsNullOrEmpty(data) ? JsonMapper.ToObject(data) : JsonMapper.ToObject("[]");
	}

	//购买VIP礼包, special为自选的特殊奖励"类型,ID"
	public void sendBuyVipPacketMessage(int goodID, string special)
	{
		// The wait indicator is stopped on every response.
		Wait.startWait(string.Empty);
		TEServerAPI.ActivityBuyVipPacketAPI(JalralinAccount.Manager().UserID, goodID, special, delegate(TEOperationCode code, TEResponse response)
		{
			Wait.stopWait(true);
			if (response.responseCode != (int)ResponseCode.OK)
			{
				TEPublicFunc.AddFlySpriteAndLabel(response.getServerDebug());
				return;
			}
			GoodsInfo goods = Local_Goods_Info.Manager().GetObj(goodID);
			if (goods != null)
			{
				// On success, goods.Sell is recorded as bought, and goods.Token is deducted with
				// currency kind 0, the kind AddRes uses for ResFwb.
				VipBagStatuesList.Add(goods.Sell.ToString());
				JalralinAccount.Manager().UserMjOrFWB(0, -goods.Token, "购买VIP礼包" + goodID);
			}
			GetRewardobjectFromServer(RewardData(response), true, "VIP礼包", true);
		});
	}

	public void sendActivityGetFirstRushRewardMessage()
	{
		TEServerAPI.ActivityFirstRushRewardAPI(JalralinAccount.Manager().UserID, delegate(TEOperationCode code, TEResponse response)
		{
			if (response.responseCode != (int)ResponseCode.OK)
			{
				TEPublicFunc.AddFlySpriteAndLabel(response.getServerDebug());
				return;
			}
			// 2 marks the first-recharge reward as claimed.
			FirstRushGift = 2;
			GetRewardobjectFromServer(RewardData(response), true, "首充奖励", true);
			refreshShowAttentionTips();
		});
	}

	//领取第index个等级礼包
	public void sendActivityGetLevelGiftRewardMessage(int index)
	{
		TEServerAPI.ActivityLevelGiftRewardAPI(JalralinAccount.Manager().UserID, index, delegate(TEOperationCode code, TEResponse response)
		{
			bool isOK = response.responseCode == (int)ResponseCode.OK;
			if (isOK)
			{
				// The list stores pairs of gift index and claim time.
				CherkLevelGiftList.Add(index.ToString());
				CherkLevelGiftList.Add(TEServerTimer.Instance().CurrentRecordLocal().ToString());
				GetRewardobjectFromServer(RewardData(response), true, "等级礼包", true);
			}
			else
			{
				TEPublicFunc.AddFlySpriteAndLabel(response.getServerDebug());
			}
			// The wait indicator and the gift window are told the result on success and on
			// failure.
			Wait.stopWait();
			if (LevelGiftReward.m_instance != null)
			{
				LevelGiftReward.m_instance.StarGetRewardCalled(isOK);
			}
		});
	}

	//领取月卡(0或1)今天的呼噜币
	public void sendActivityGetMCRewardMessage(int index, int clientTime)
	{
		TEServerAPI.ActivityMCRewardAPI(JalralinAccount.Manager().UserID, index, clientTime, delegate(TEOperationCode code, TEResponse response)
		{
			if (response.responseCode != (int)ResponseCode.OK)
			{
				TEPublicFunc.AddFlySpriteAndLabel(response.getServerDebug());
				return;
			}
			List<int> card = MCMoneyStatuesList[index];
			// The next claim opens one day after the start of today. Remaining days are 30 minus
			// collected, never below 0: 29 collected becomes 30 collected and 0 remaining.
			card[2] = TEServerTimer.Instance().TodayRecord + 86400;
			card[3] += 1;
			card[4] = Math.Max(0, 30 - card[3]);
			GetRewardobjectFromServer(RewardData(response), true, "月卡", true);
			if (UIResBuy._instance != null)
			{
				UIResBuy._instance.RefreshExchange();
			}
		});
	}

	//开始答题, 下一题为nextID
	public void sendAnswerQuestionEnterMessage(bool isRight, int nextID)
	{
		// Only the next question ID changes before the whole record is sent.
		AnswerQuestionList[3] = nextID.ToString();
		SendAnswer();
	}

	//答一题
	public void sendAnswerQuestionRewardMessage(bool isRight, int nextID)
	{
		if (isRight)
		{
			// Index 1 counts right answers, index 2 counts answered questions, and index 3 holds
			// the next question ID. The counts are updated locally before sending.
			AnswerQuestionList[1] = (int.Parse(AnswerQuestionList[1]) + 1).ToString();
		}
		AnswerQuestionList[2] = (int.Parse(AnswerQuestionList[2]) + 1).ToString();
		AnswerQuestionList[3] = nextID.ToString();
		SendAnswer();
	}

	private void SendAnswer()
	{
		// The five-field record is sent as a comma string. Rewards are applied without tips, and a
		// failed response changes nothing.
		TEServerAPI.ActivityAnswerRewardAPI(JalralinAccount.Manager().UserID, string.Join(",", AnswerQuestionList.ToArray()), delegate(TEOperationCode code, TEResponse response)
		{
			if (response.responseCode == (int)ResponseCode.OK)
			{
				GetRewardobjectFromServer(RewardData(response), false, "答题奖励", true);
			}
		});
	}

	//领取答题礼包
	public void sendAnswerQuestionGiftRewardMessage()
	{
		// The claimed flag is set before the request and stays set whatever the response.
		AnswerQuestionList[4] = "1";
		TEServerAPI.ActivityAnswerGiftRewardAPI(JalralinAccount.Manager().UserID, delegate(TEOperationCode code, TEResponse response)
		{
			if (response.responseCode == (int)ResponseCode.OK)
			{
				// The granted rewards are kept in GetQandARewardList.
				GetQandARewardList = GetRewardobjectFromServer(RewardData(response), false, "答题礼包", true);
			}
			else
			{
				TEPublicFunc.AddFlySpriteAndLabel(response.getServerDebug());
			}
		});
	}

	//轮盘抽奖: 服务器返回转到的格子(GMID), 奖励, 新的轮盘状态和花费的呼噜币(CostFwb); 魔晶和呼噜币由轮盘界面关闭时加上
	public void sendRotateRewardFromServer(int clientTime)
	{
		TEServerAPI.ActivityRotateRewardAPI(JalralinAccount.Manager().UserID, clientTime, delegate(TEOperationCode code, TEResponse response)
		{
			int index = -1;
			List<List<object>> rewardList = null;
			if (response.responseCode == (int)ResponseCode.OK)
			{
				object cost;
				if (response.responseData.TryGetValue((byte)TEPublicParamCode.CostFwb, out cost))
				{
					// The spin cost is deducted only when the response carries CostFwb.
					JalralinAccount.Manager().UserMjOrFWB(0, -(int)cost, "轮盘消耗");
				}
				index = (int)response.responseData[(byte)TEPublicParamCode.GMID];
				SpinTimesRewardList = SplitList((string)response.responseData[(byte)TEActivityParamCode.SpinTimesReward], 5);
				// isAddRes is false here, so resources won in the spin are not added at this
				// point.
				rewardList = GetRewardobjectFromServer(RewardData(response), false, "轮盘抽奖获得", false);
			}
			else
			{
				TEPublicFunc.AddFlySpriteAndLabel(response.getServerDebug());
			}
			// On failure the open wheel still receives index -1 and a null reward list.
			UIRotary rotary = JalralinUICtrl._UIs.Find(p => p is UIRotary) as UIRotary;
			if (rotary != null)
			{
				rotary.LotteryResultBack(index, rewardList);
			}
		});
	}
	#endregion

	public void NetOffLineMessage()
	{
		// Month cards become all-zero lists, and the quiz and wheel records become padded lists,
		// so their fixed indexes stay valid while logged out.
		FirstRushGift = 0;
		TotalMoney = 0;
		MCMoneyStatuesList.Clear();
		MCMoneyStatuesList.Add(MonthCardEmpty());
		MCMoneyStatuesList.Add(MonthCardEmpty());
		CherkLevelGiftList.Clear();
		VipBagStatuesList.Clear();
		AnswerQuestionList = SplitList(string.Empty, 5);
		SpinTimesRewardList = SplitList(string.Empty, 5);
		GetQandARewardList.Clear();
	}

	private static List<int> MonthCardEmpty()
	{
		return new List<int> { 0, 0, 0, 0, 0 };
	}
}

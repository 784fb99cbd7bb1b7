/*
 * Shows a scrolling list of limited activities taken from LimitedInfo, lets the player inspect
 * rewards, and starts a fight when they press go. InstanceSelf sizes the clip panel and finds the
 * TEWrapContent. UpdateSelf then builds or refreshes rows, with UpdateMainList filling each row.
 * OnClickGo checks level, open state, and remaining attempts or keys before GotoLoading enters
 * combat. When attempts run out, a dialog leads to BuyBattleNum, a server request, and
 * ActivityBuyFubenAtkTimesCalled, which resumes the same launch. nowIndex and price carry the
 * chosen row and cost across these callbacks, and type carries the scene type into EnterFight.
 */
using UnityEngine;
using EldaTix;
using System;
using SOE;
using DG.Tweening;
using LitJson;
using TEProtocol;
using System.Collections.Generic;

public class LimitedUI : JalralinUICtrl {

	public Transform tranMove;
	public UIPanel movePanel;
	private TEWrapContent wrapContent;
	private List<LimitedData> limitedDataList = new List<LimitedData>();
	public UILabel _keyNum;
	private int type;
	/// <summary>
	/// Replaced for each row that UpdateMainList fills, so it holds the rewards of whichever row
	/// was drawn last.
	/// </summary>
	private List<List<object>> rewardList = new List<List<object>>();

	public LimitedUI():base()
	{

	}
	public override void Start ()
	{
		base.Start();
	}

	public override void Awake()
	{
		base.Awake();
	}
	
	public override void OnDisable ()
	{
		base.OnDisable ();	
	}

	public override void OnEnable ()
	{
		base.OnEnable ();
	}

	public override void OnDestroy ()
	{
		base.OnDestroy ();
	}

	public override void SynInspector ()
	{
		base.SynInspector ();
		
		// movePanel must sit on this same Camera/Move transform.
		tranMove = transform.Find("Camera/Move");
		movePanel = tranMove.GetComponent<UIPanel>();
	}

	public override void InstanceSelf ()
	{
		if(tranMove != null)
		{
			// The clip area matches the window in UI units. A 1920x1080 window at scale 1.5 gives
			// 1280x720.
			float uiscale = TESceneManager.getUIScale();
			Vector2 size = TESceneManager.getWinSize() / uiscale;
			movePanel.baseClipRegion = new Vector4(movePanel.baseClipRegion.x, 
			                                       movePanel.baseClipRegion.y,
			                                       size.x,
			                                       size.y);
			
			wrapContent = tranMove.GetChild(0).GetComponent<TEWrapContent>();
		}
		
		// UpdateSelf uses wrapContent, which is only assigned inside the block above.
		UpdateSelf();
	}
	
	public void BtnSelectItems()
	{
		// The slot index comes from the slot name that UpdateMainList sets ("0", "1", …). The row
		// index comes from the item four parents up, which UpdateMainList names after its list
		// index.
		int nameNum = int.Parse(UIButton.current.transform.parent.gameObject.name);
		int index = int.Parse(UIButton.current.transform.parent.parent.parent.parent.gameObject.name);
		LimitedData data = limitedDataList[index];
		List<List<object>> rew = new List<List<object>>();
		if (data.RewID == 5001) {
			rew = new List<List<object>> (ActivityManger.Instance ().getRewardList (data.RewID, 0));
		} else {
			// Rewards step by level bracket. With RewID 3000 at level 25, the lookup uses 3000 +
			// 24/10 = 3002 with -1. RewID 5001 always uses its own ID with 0.
			int rewLv = data.RewID + (JalralinAccount.Manager ().Level - 1) / 10;
			rew = new List<List<object>> (ActivityManger.Instance ().getRewardList (rewLv, -1));
		}

		object o = new List<List<object>> (rew)[nameNum] [0];
		// Each reward entry is used as: [0] the item object, [1] the icon name, [2] the count and
		// [3] a quality index.
		int num = (int)rew [nameNum] [2];
		string objType = o.GetType ().ToString ();
		if (objType == "GoodsInfo") {
			GoodsInfo goods = (GoodsInfo)o;
			goods.Num = num;
			// The goods part picks the mode passed to ShowIcon: 13 for part 8, 14 for part 4, 15
			// for parts 5–7 and 10 otherwise.
			if (goods.Part == 8) {
				TEInstanceFunc.Instance ().ShowIcon (transform, (GoodsInfo)o, Vector3.zero, 13, 0.2f, gameObject, string.Empty, string.Empty);
			} else if (goods.Part == 4) {
				TEInstanceFunc.Instance ().ShowIcon (transform, (GoodsInfo)o, Vector3.zero, 14, 0.2f, gameObject, string.Empty, string.Empty);
			} else if (goods.Part >= 5 && goods.Part <= 7) {
				TEInstanceFunc.Instance ().ShowIcon (transform, (GoodsInfo)o, Vector3.zero, 15, 0.2f, gameObject, string.Empty, string.Empty);
			} else {
				TEInstanceFunc.Instance ().ShowIcon (transform, (GoodsInfo)o, Vector3.zero, 10, 0.2f, gameObject, string.Empty, string.Empty);
			}
		} else if (objType == "RuneStoneParam" || objType == "MagicSparParam" || objType == "MagicPotionParam") {
			// The item is handed to DescInfoUI through a static field before its window opens.
			DescInfoUI.s_itemsObject = o;
			//打开物品描述页面
			TEScene tescene = TESceneMagBase.GetManager ().GetCurrentScene ();
			TEWindowManager.OpenWindow (tescene, "DescInfo/DescInfoUI", TEWindow.WindowLayer.Dialog, null, WindowModel.Desc_Info);
		}
	}
	
	public override void UpdateSelf()
	{
		limitedDataList = LimitedInfo.Instance().GetLimitedDataList();
		_keyNum.text = "x"+FightManger.getInstance().FightData.ActivityFubenKeys.ToString();
		// The first call creates the row items at 320x526 with 5 as the count argument. Later
		// calls only change the row count and scroll back to the start.
		if(wrapContent.GetDicItem.Count < 1)
		{
			wrapContent.CreateItemsList(new Vector2(320, 526), 5, limitedDataList.Count, new TEWrapContent.updateItem(UpdateMainList));
		}else{
			wrapContent.RefreshList(limitedDataList.Count);
			wrapContent.ResetPosition();
		}
	}
	
	/// <summary>
	/// Row callback from TEWrapContent, which passes a reused item and its list index.
	/// </summary>
	private void UpdateMainList(GameObject item, int index)
	{
		LimitedData data = limitedDataList[index];
		if(data == null)
		{
			return;
		}
		rewardList.Clear();
		// A RewID of zero or less gives the row no rewards.
		if (data.RewID > 0) {
			if(data.RewID == 5001)
			{
				rewardList = new List<List<object>>(ActivityManger.Instance().getRewardList(data.RewID, 0));
			}else{
				int rewLv = data.RewID + (JalralinAccount.Manager().Level - 1) / 10;
				rewardList = new List<List<object>>(ActivityManger.Instance().getRewardList(rewLv, -1));
			}
		}else{
			rewardList = new List<List<object>>();
		}
		// The item is named after its index so that BtnSelectItems can map a click back to
		// limitedDataList.
		item.name = index.ToString();
		Transform trans = item.transform;
		UILabel day = trans.Find("Day").GetComponent<UILabel>();
		UILabel num = trans.Find("Num").GetComponent<UILabel>();
		UISprite icon = trans.Find("icon").GetComponent<UISprite>();
		UISprite sprText = trans.Find("SpriteText").GetComponent<UISprite>();
		UISprite bth = trans.Find("BtnGo").GetComponent<UISprite>();
		UISprite key = trans.Find("SpriteKey").GetComponent<UISprite>();
		UILabel bthLab = trans.Find("BtnGo/Label").GetComponent<UILabel>();
		Transform rewItem = trans.Find("Rew/Items");
		
		icon.spriteName = string.Format("Sprite_{0}T", data.Img);
		icon.MakePixelPerfect();
		sprText.spriteName = string.Format("Sprite_{0}Z_T", data.Img);
		sprText.MakePixelPerfect();
		
		// Activities that are not open have their icon, text and button tinted black.
		if(TEPlayManager.Manager().PlayIsOpen(data.FBid))
		{
			icon.color = Color.white;
			sprText.color = Color.white;
			bth.color = Color.white;
		}else{
			icon.color = Color.black;
			sprText.color = Color.black;
			bth.color = Color.black;
			bthLab.color = new Color(217/255f, 217/255f, 217/255f);
		}
		
		
		int crwLevel = 0;
		LimitedData limitedData = LimitedInfo.Instance ().GetLimitDataWithID (data.ID);
		num.text = string.Empty;
		Transform buyNum = bth.transform.Find ("Buy");
		GameObject go = bth.transform.Find ("Label").gameObject;
		go.SetActive (true);
		buyNum.gameObject.SetActive (false);
		// A positive LimitNum means counted attempts. ActivityFubenLimit is a flat list of
		// id,count pairs, so ["1","2"] means activity 1 was played twice. With LimitNum 3 that
		// shows "1/3".
		if (limitedData.LimitNum > 0) {
			key.gameObject.SetActive(false);
			int isPlay = 0;
			for(int i = 0; i < FightManger.getInstance().FightData.ActivityFubenLimit.Count; i+=2)
			{
				int id = int.Parse(FightManger.getInstance().FightData.ActivityFubenLimit[i]);
				if(id == data.ID)
				{
					isPlay = int.Parse(FightManger.getInstance().FightData.ActivityFubenLimit[i+1]);
					break;
				}
			}
			int numB = limitedData.LimitNum - isPlay;
			if (numB > 0) {
				crwLevel = numB;
				num.text = string.Format ("{0}/{1}", crwLevel, data.LimitNum);
				num.gameObject.SetActive (data.LimitNum > 0);
			} else if (data.LimitNum > 0) {
				UILabel price = buyNum.Find ("Num").GetComponent<UILabel> ();
				go.SetActive (false);
				buyNum.gameObject.SetActive (true);
				price.text = this.price.ToString ();
			}
		}else if(limitedData.LimitNum == 0)
		{
			key.gameObject.SetActive(true);
			num.text = TELocalization.Localize ("LimitedUI", "18");
		}
		
		day.text = TEPlayManager.Manager().PlayOpenTimeByID(data.FBid);
		
		// All slots are hidden first so that a reused row shows none of its previous rewards.
		for (int i = 0; i < rewItem.childCount; i++) {
			rewItem.GetChild(i).gameObject.SetActive(false);
		}
		// Missing slots are cloned from slot "0" and shifted 75 units per index, so slot 2 sits
		// 150 units to the right of the template.
		float off = 75;
		for (int i = 0; i < rewardList.Count; i++) 
		{
			List<object> onee = rewardList[i];
			if(onee == null)
			{
				// A null entry stops the loop, so that slot and any later slots stay hidden.
				return;
			}
			Transform one = rewItem.Find(i.ToString());
			if(one == null)
			{
				Transform template = rewItem.transform.Find("0");
				one = ((GameObject)UnityEngine.Object.Instantiate(template.gameObject)).transform;
				one.parent = template.parent;
				one.name = (i).ToString();
				one.localScale = Vector3.one;
				one.localPosition = new Vector3(template.localPosition.x + off * i, template.localPosition.y, 0);
			}
			Transform o = one.Find("ico");
			UISprite pz = one.Find("pz").GetComponent<UISprite>();
			UILabel name = one.Find("Name").GetComponent<UILabel>();
			UILabel n = one.Find("Num").GetComponent<UILabel>();
			
			MiniIconManager.Manager().LoadSpriteByName("icon/" + onee[1] + ".png", o.gameObject, false);
			n.text = "x" + onee[2];
			// On row 3, when the language setting is 0, the count of slot "1" is hidden.
			if(index == 3 && (int)TKConfigurationRoot.Shared._language == 0 && one.name == "1")
			{
				n.gameObject.SetActive(false);
			}else{
				n.gameObject.SetActive(true);
			}

			pz.spriteName =  "pz_1";
			pz.color = HeroInfoMan.GetPZColorByIndex((int)onee[3]);
			name.text = ActivityManger.Instance().getRewardItemName(ref onee, true);
			one.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Draws one reward from rewardList onto a standalone item, using the same fields as
	/// UpdateMainList.
	/// </summary>
	private void UpdateRewList(GameObject item, int index)
	{
		List<object> one = rewardList[index];
		if(one == null)
		{
			return;
		}
		Transform trans = item.transform;
		Transform o = trans.Find("ico");
		UISprite pz = trans.Find("pz").GetComponent<UISprite>();
		UILabel name = trans.Find("Name").GetComponent<UILabel>();
		UILabel n = trans.Find("Num").GetComponent<UILabel>();
		
		MiniIconManager.Manager().LoadSpriteByName("icon/" + one[1] + ".png", o.gameObject, false);
		n.text = "x" + one[2];
		pz.spriteName = "pz_1";
		pz.color = HeroInfoMan.GetPZColorByIndex((int)one[3]);
		name.text = ActivityManger.Instance().getRewardItemName(ref one, true);
	}

	/// <summary>
	/// nowIndex is the row index as text, kept for the buy dialog, the server reply and the retry
	/// in IntoBattle. price is replaced by the zone cost before any purchase.
	/// </summary>
	string nowIndex;
	int price = 100;
	/// <summary>
	/// str is the row index. The level check runs first, then the open check; each failure shows a
	/// floating message and stops.
	/// </summary>
	public void OnClickGo(string str)
	{
		nowIndex = str;
		int index = int.Parse(str);
		LimitedData data = limitedDataList[index];
		if(data.LV > JalralinAccount.Manager().MyInfo.Level)
		{
			TEPublicFunc.AddFlySpriteAndLabel(string.Format(TELocalization.Localize("LimitedUI", "15"), data.LV));
			return;
		}
		if (!TEPlayManager.Manager().PlayIsOpen(data.FBid))
		{
			TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("LimitedUI", "16"));
			return;
		}
		// A configured Path opens that window and closes this UI, but execution then continues
		// into the attempt checks below.
		if(data.Path != null && data.Path != "null")
		{
			TEScene tescene = TESceneMagBase.GetManager().GetCurrentScene();
			TEWindowManager.OpenWindow(tescene, data.Path, TEWindow.WindowLayer.Window , null, WindowModel.BossUI);
			CloseUI();
		}
		LimitedData limitedData = LimitedInfo.Instance().GetLimitDataWithID(data.ID);
		
		if(limitedData.LimitNum > 0)
		{
			int isPlay = 0;
			// This reads the played count from the same id,count pairs the row display uses.
			// ActivityFubenBuy holds purchases in the same pair form.
			for(int i = 0; i < FightManger.getInstance().FightData.ActivityFubenLimit.Count; i+=2)
			{
				int id = int.Parse(FightManger.getInstance().FightData.ActivityFubenLimit[i]);
				if(id == data.ID)
				{
					isPlay = int.Parse(FightManger.getInstance().FightData.ActivityFubenLimit[i+1]);
					break;
				}
			}
			int buyPlay = 0;
			for(int i = 0; i < FightManger.getInstance().FightData.ActivityFubenBuy.Count; i+=2)
			{
				int id = int.Parse(FightManger.getInstance().FightData.ActivityFubenBuy[i]);
				if(id == data.ID)
				{
					buyPlay = int.Parse(FightManger.getInstance().FightData.ActivityFubenBuy[i+1]);
					break;
				}
			}
			int num = limitedData.LimitNum - isPlay;
			if(num <= 0)
			{
				// The purchase cap is the zone base plus a VIP bonus for IDs 1 and 2. For example,
				// a base of 2, a bonus of 1 and 3 bought leaves 0, so only a message is shown,
				// which differs with VIP level.
				int buymax = BaseArrayDef.ActivityFubenBuyTime_Ver[(int)TKConfigurationRoot.Shared._verZone];
				if(data.ID == 1)
				{
					buymax += JalralinAccount.Manager().GetVipItemValue("mjactivities");
				}else if(data.ID == 2)
				{
					buymax += JalralinAccount.Manager().GetVipItemValue("fwactivities");
				}
				price = BaseArrayDef.ActivityFubenBuyCost_Ver[(int)TKConfigurationRoot.Shared._verZone];
				if(buymax - buyPlay > 0)
				{
					//弹出次数购买框
					TEScene tescene = TESceneMagBase.GetManager().GetCurrentScene();
					TEWindowManager.DialogBox(null, tescene, string.Format(TELocalization.Localize("LimitedUI", "21"), price), TELocalization.Localize("UIPublic", "1"), BuyBattleNum);
				}else{
					if(JalralinAccount.Manager().MyInfo.VipLevel > 0)
					{
						TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("LimitedUI", "20"));
					}else{
						TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("LimitedUI", "19"));
					}
				}
				return;
			}
		}else if(limitedData.LimitNum == 0)
		{
			// Key-based activities need at least one key.
			if(FightManger.getInstance().FightData.ActivityFubenKeys <= 0)
			{
				TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("LimitedUI", "14"));
				return;
			}
		}
		// The row index picks the start ID and scene type: row 0 uses 6100 and -8, row 1 uses 6200
		// and -9, and row 2 uses 6300 and -10. Any other row launches nothing.
		switch (str) {
		case "0":
			GotoLoading(6100, -8, data.ID);
			break;
		case "1":
			GotoLoading(6200, -9, data.ID);
			break;
		case "2":
			GotoLoading(6300, -10, data.ID);
			break;
		default:
			break;
		}
		
	}
	
	private void BuyBattleNum(TEDialog dialog, TEDialog.Action act)
	{
		// Only the OK action proceeds. The server call is made and the local deduction is applied
		// only when ManagerMoney returns true.
		if(act == TEDialog.Action.OK)
		{
			LimitedData data = limitedDataList[int.Parse(nowIndex)];
			if(TEInstanceFunc.Instance().ManagerMoney(gameObject, string.Empty, 1, price, "购买活动次数:"+data.Name))
			{
				TEServerAPI.ActivityBuyFubenAtkTimesAPI(TEServerTimer.Instance().CurrentRecordLocal(), JalralinAccount.Manager().UserID, data.ID, ActivityBuyFubenAtkTimesCalled);
				JalralinAccount.Manager().UserMjOrFWB(0, -price, "购买活动次数:"+data.Name);
			}
		}
	}
	
	//购买活动副本次数返回
	void ActivityBuyFubenAtkTimesCalled(TEOperationCode code, TEResponse response)
	{
		// On success, both pair lists are rebuilt from the returned user data by splitting on "|".
		// The fight for the stored row then starts directly. On failure, the server's debug text
		// is shown.
		if(response.responseCode == (int)ResponseCode.RC_OK)
		{
			LimitedData data = limitedDataList[int.Parse(nowIndex)];
			int allPay = (int)response.responseData[(byte)TEServerResponseKey.atk_bought_times];
			int cost = (int)response.responseData[(byte)TEServerResponseKey.true_point];
			
			JsonData m = JsonMapper.ToObject((string)response.responseData[(byte)TEServerResponseKey.user_data]);
			string ActivityFubenLimit = (string)m[JalralinConfig.TEServerKey(TEFightDataParamCode.ActivityFubenLimit, TEPublicParamCode.String)];
			if(FightManger.getInstance().FightData.ActivityFubenLimit != null)
			{
				FightManger.getInstance().FightData.ActivityFubenLimit.Clear();
				FightManger.getInstance().FightData.ActivityFubenLimit = null;
			}
			FightManger.getInstance().FightData.ActivityFubenLimit = TEStaticDataManger.getInstance().splitByStr(ActivityFubenLimit, "|");
			string ActivityFubenBuy= (string)m[JalralinConfig.TEServerKey(TEFightDataParamCode.ActivityFubenBuy, TEPublicParamCode.String)];
			if(FightManger.getInstance().FightData.ActivityFubenBuy != null)
			{
				FightManger.getInstance().FightData.ActivityFubenBuy.Clear();
				FightManger.getInstance().FightData.ActivityFubenBuy = null;
			}
			FightManger.getInstance().FightData.ActivityFubenBuy = TEStaticDataManger.getInstance().splitByStr(ActivityFubenBuy, "|");
			switch (nowIndex) {
			case "0":
				GotoLoading(6100, -8, data.ID);
				break;
			case "1":
				GotoLoading(6200, -9, data.ID);
				break;
			case "2":
				GotoLoading(6300, -10, data.ID);
				break;
			default:
				break;
			}
		}else{
			TEPublicFunc.AddFlySpriteAndLabel(response.responseDebug);
		}
	}

	/// <summary>
	/// IsOpen first requires today's DayOfWeek number (Sunday = 0) to appear in Wek. TimeList is
	/// then read as start,end pairs in seconds from midnight, and an empty list counts as open.
	/// </summary>
	private bool IsOpen(LimitedData info, bool isFlyLabel)
	{
		List<int> time = info.TimeList;
		int cur = (int)TEPublicFunc.GetTimeStamp();
		int day = (int)TEPublicFunc.GetTimeStamp(new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0, 0));
		List<string> week = new List<string>(info.Wek.Split(','));
		string b = week.Find(s => ((int)DateTime.Now.DayOfWeek).ToString() == s);
		if(b == null || b == string.Empty)
		{
			if(isFlyLabel)
			{
				TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("LimitedUI", "17"));
			}
			return false;
		}
		bool isHave = time.Count < 1;
		for (int i = 0; i < time.Count; i+=2) {
			// With midnight at stamp D and pair [36000, 43200], the activity is open when the
			// current time lies from D+36000 to D+43200.
			if(cur >= time[i] + day && cur <= time[i+1] + day)
			{
				isHave = true;
				break;
			}
		}
		if(!isHave)
		{
			if(isFlyLabel)
			{
				TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("LimitedUI", "16"));
			}
			return false;
		}
		return true;
	}
	
	private void GotoLoading(int startID, int tType, int activityID)
	{
		// While war editing is on and form editing is off, the hero editor opens instead. EditBack
		// makes its confirm call IntoBattle, which runs OnClickGo again.
		if(FightTeamManager.GetManager().IsWarEdit && !FightTeamManager.GetManager().IsFormEdit)
		{
			TEScene tescene = TESceneMagBase.GetManager().GetCurrentScene();
			TEWindowManager.OpenWindow(tescene, "EditUI/EditHero", TEWindow.WindowLayer.SubWindow, EditBack, WindowModel.EditHero);
		}else{
			// The difficulty tier is level/10 + 1, capped at 10. Level 37 gives 4, so start 6100
			// uses ID 6104.
			int crwLevel = JalralinAccount.Manager().Level / 10 + 1;
			if(crwLevel > 10) crwLevel = 10;
			// Type -8 generates box monsters. The other types build a zombie list.
			if(tType == -8)
			{
				LimitActivityInfoMan.Manger().GenBoxMonster(crwLevel + startID, activityID);
			}else{
				LimitActivityInfoMan.Manger().GetZombieList(crwLevel + startID, activityID);
			}
			TEScene tescene = TESceneMagBase.GetManager().GetCurrentScene();
			TEWindowManager.OpenWindow(tescene, "Loading/ui", TEWindow.WindowLayer.Dialog, backLoading, WindowModel.Loding_UI);
			// type is stored for EnterFight, which runs 0.5 seconds after the loading window
			// opens.
			type = tType;
			TEPublicFunc.DoNullBackcall(0.5f, delegate {
				EnterFight();
			});
		}
	}
	
	private void backLoading(TEWindow win)
	{
		// Passes 1 to the loading window's SetParam.
		loading l = win.GetComponent<loading>();
		l.SetParam(1);
	}
	
	private void EditBack(TEWindow win)
	{
		EditHero win1 = win.GetComponent<EditHero>();
		win1.WhenWarEdit = IntoBattle;
	}
	
	private void IntoBattle(bool enterFight)
	{
		if(!enterFight)
		{
			return;
		}
		
		OnClickGo(nowIndex);
	}
	
	private void EnterFight ()
	{
		CloseUI ();
		//进入战斗场景
		TESceneMagBase.GetManager().LoadSceneByState(TESceneMagBase.SceneState.Fight, type);
	}
}

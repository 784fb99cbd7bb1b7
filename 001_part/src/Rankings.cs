/*
 * Runs a ranking-challenge screen. Instancing requests four effects through ClientEvent and then
 * calls UpdateSelf, which dims the background, starts a wait indicator and asks the server for the
 * challenge list. backcallChallenge loads RankingsData, draws up to seven entries in ShowInfo, and
 * then either chains a report request or stops the wait itself, so each reply path closes the
 * wait. Pressing an entry starts a battle when TerraceTimes reaches the entry's UserNum; otherwise
 * it offers a purchase priced by BuyChallengePoint. The report layer fills its rows through
 * UpdateItems and tableView, which pass the list index through each cell's name; RankingsInfo and
 * RankingsReport hold the data shown.
 */
using System.Collections.Generic;
using UnityEngine;

using EldaTix;
using TEProtocol;
using TkKGF;
using DG.Tweening;

public class Rankings : JalralinUICtrl
{
	/// <summary>
	/// Report panel; InstanceSecondLayer keeps it hidden until the blurred background is ready.
	/// </summary>
	public Transform _secondLayer;
	/// <summary>
	/// Badge for the unread report count; SetMessage hides it when the count is not positive.
	/// </summary>
	public Transform _message;
	/// <summary>
	/// Report row list; it is built on the first open and only refreshed after that.
	/// </summary>
	public TEWrapContent _wrapContent;
	/// <summary>
	/// Colour SetLabel uses when isColor is true, which ShowInfo passes only for the player's own
	/// entry.
	/// </summary>
	public Color _selfColor;
	/// <summary>
	/// Colour SetLabel uses when isColor is false and kind is 0.
	/// </summary>
	public Color _otherColor;
	
	/// <summary>
	/// Set by effectBack once the effect object exists; ShowEffect checks it for null because
	/// loading may not have finished.
	/// </summary>
	private GameObject eff_book;
	
	/// <summary>
	/// Holds the visit reply between callbackUserInfo and backVisitLoading, because the window
	/// opens before its callback can receive the data.
	/// </summary>
	private string _tempVisitData;  
	
	/// <summary>
	/// Static handle assigned in Awake, so the most recently awakened instance wins.
	/// </summary>
	public static Rankings m_instance = null;
    //-----------------------------------------------------------------
    public override void Start ()
    {              
		base.Start();
    }
	
    public override void OnDestroy ()
    {
        base.OnDestroy();
    }
	
	public override void OnDisable()
	{		
		base.OnDisable();
	}
	
	public override void OnEnable()
    {
        base.OnEnable();
    }
	
	public override void Awake()
	{
		base.Awake();
		m_instance = this;
	}
	
    public override void InstanceSelf()
    {
        base.InstanceSelf();
		
		// The first three list slots each get their own effect; the fourth request, on Camera,
		// passes effectBack so that object can be toggled later.
		EntranceEffectEvent eventData1 = new EntranceEffectEvent(this.transform.Find("Camera/Root/List/0"), new Vector3(4f, 20f, -100f), new Vector3(100,100,100), "EffectSXGY", "UIEffect/Pvp/huangjin_1");
		ClientEvent.singleton().sendEvent(EventId.PathPosEffect, eventData1);
		eventData1 = new EntranceEffectEvent(this.transform.Find("Camera/Root/List/1"), new Vector3(4f, 20f, -100f), new Vector3(100,100,100), "EffectSXGY", "UIEffect/Pvp/huangjin_2");
		ClientEvent.singleton().sendEvent(EventId.PathPosEffect, eventData1);					
		eventData1 = new EntranceEffectEvent(this.transform.Find("Camera/Root/List/2"), new Vector3(4f, 20f, -100f), new Vector3(100,100,100), "EffectSXGY", "UIEffect/Pvp/huangjin_3");
		ClientEvent.singleton().sendEvent(EventId.PathPosEffect, eventData1);				
		eventData1 = new EntranceEffectEvent(this.transform.Find("Camera/"), new Vector3(0, 0, 0), new Vector3(110,110,110), "MagicBook", "UI/Rankings/MagicBook", effectBack);
		ClientEvent.singleton().sendEvent(EventId.PathPosEffect, eventData1);
					
		UpdateSelf();
    }
	public void effectBack(GameObject obj)
	{
		eff_book = obj;
	}
	public void ShowEffect(bool isShow)
	{
		if(eff_book != null)
			eff_book.SetActive(isShow);
	}
    public override void UpdateSelf()
    {
        base.UpdateSelf();
		
		// The dim coroutine runs on the scene manager; PressClose undoes it with CloseDim.
		TESceneMagBase.GetManager().StartCoroutine(DimAnimation.Manager().ShowDimByCamera(UIMain.shared.transform.parent.Find("Camera").gameObject));	

		// Every path through backcallChallenge and backcallReport stops this wait.
		Wait.startWait(string.Empty);
		TEServerAPI.Rankings_GetChallenge(TEServerTimer.Instance().CurrentRecordLocal(), backcallChallenge);
		ShowEffect(true);
    }
	
	private void backcallChallenge(TEOperationCode code, TEResponse response)
	{
		if(response.responseCode == 1)
		{
			// Shown as used/maximum, where the maximum is 10 plus the VIP "point" value; for
			// example, 7 uses with a VIP value of 3 show "7/13". backcallChallengeCount repeats
			// this formula.
			int maxNum = 10 + JalralinAccount.Manager().GetVipItemValue("point");
			SetLabel(this.transform, "Camera/Root/Func/Num", FightManger.getInstance().FightData.TerraceTimes + "/" + maxNum, false, 1);
			
			// Key 0 holds the serialized list, which RankingsData parses before ShowInfo reads
			// GetList.
			string data = (string)response.responseData[(byte)0];
			RankingsData.Manager().InstanceData(data);
			ShowInfo();
			
			// Reports are requested only when RankingsData allows it; otherwise the badge is
			// refreshed from the data already held.
			if(RankingsData.Manager().CanReadServerForReprot())
			{
				TEServerAPI.Rankings_GetReport(backcallReport);
			}
			else
			{
				SetMessage();
				Wait.stopWait();
			}
			
			// Invoked by name after 0.5 s, so renaming ShowGuide stops the guide without a compile
			// error.
			Invoke("ShowGuide", 0.5f);
		}
		else
		{
			Wait.stopWait();
		}
	}
	
	private void backcallReport(TEOperationCode code, TEResponse response)
	{
		if(response.responseCode == 1)
		{
			// The int at key 3 is passed to the account manager before the report string at key 0
			// is parsed.
			int money = (int)response.responseData[(byte)3];
            JalralinAccount.Manager().UserMjOrFWB(0, money, "强者录累计获得");
			string data = (string)response.responseData[(byte)0];
			RankingsData.Manager().InstanceReport(data);
			SetMessage();
		}		
		// Runs whether or not the report request succeeded.
		Wait.stopWait();
	}
	
	public void PressClose()
	{	
		// Hides the effect and dim before closing, because neither belongs to this window's
		// hierarchy.
		ShowEffect(false);
		DimAnimation.Manager().CloseDim();
		TEPublicFunc.CloseWindow(gameObject);
	}
	
	/// <summary>
	/// External closes go through PressClose so the effect and dim are also cleared.
	/// </summary>
	public override void CloseUI()
	{
		PressClose();
	}
	
	public int BuyChallengePoint()
	{               
        // The price doubles with each purchase: BuyTerrace 0 gives 10, 1 gives 20, 3 gives 80.
        int money = 10 * (int)Mathf.Pow(2, FightManger.getInstance().FightData.BuyTerrace);
		return money;
	}
	
	public void PressList()
	{   
        // The button's parent name is an index into GetList; ShowInfo finds the slots as "0" to
        // "6". A non-numeric name makes int.Parse throw.
        int index = int.Parse(UIButton.current.transform.parent.name);
		RankingsInfo info = RankingsData.Manager().GetList[index];		
        // A challenge needs TerraceTimes of at least the entry's UserNum, the number ShowInfo puts
        // on the button.
        if(FightManger.getInstance().FightData.TerraceTimes >= info.UserNum)
        {
			// Indices 0 to 2, the top three slots, set IsPlayFightShot before the battle request.
			if(index <= 2)
			{
				TESceneMagBase.GetManager().IsPlayFightShot = true;
			}
			FightManger.getInstance().sendRankEnterBattleAction(info.UserID, info.UserNum, info.Rankings);
        	JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Rankings", "挑战第" + info.Rankings + "名");
            JalralinDirector.dirShared._teCounter.CounterUserRanking(info.Rankings);
        }else
        {
			TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();	
			// Offers a purchase instead; the price and 10 fill the localized format, and the
			// answer goes to backcallChallengeCount.
			TEWindowManager.DialogBox(transform, scene, string.Format(TELocalization.Localize("UIRankings", "17"), BuyChallengePoint(), 10), TELocalization.Localize("UIPublic", "1"), backcallChallengeCount);
        }
	}
	
	/// <summary>
	/// Opens the loading window first, then after 0.5 s EnterRankingWars, invoked by name, closes
	/// this window and loads the fight scene.
	/// </summary>
	public void enterBattleStart()
	{
		TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();	
		TEWindowManager.OpenWindow(scene, "Loading/ui", TEWindow.WindowLayer.Dialog, backLoading, WindowModel.Loding_UI);
		Invoke("EnterRankingWars", 0.5f);
	}
	
	void backLoading(TEWindow win)
	{
		loading load = win.GetComponent<loading>();
		load.SetParam(1);       
	}
	
	void EnterRankingWars()
	{
		TEPublicFunc.CloseWindow(gameObject);
		TESceneMagBase.GetManager().LoadSceneByState(TESceneMagBase.SceneState.Fight, -1);
		JalralinDirector.dirShared._teCounter.Counter_FightRace();
	}
	
	private void backcallChallengeCount(TEDialog dialog, TEDialog.Action act)
	{
		// Only OK acts, and the label is redrawn only when sendBuyTerraceAction returns true,
		// reading TerraceTimes after that call.
		if(act == TEDialog.Action.OK)
		{
			if(FightManger.getInstance().sendBuyTerraceAction())
			{
				int count = FightManger.getInstance().FightData.TerraceTimes;
				int maxNum = 10 + JalralinAccount.Manager().GetVipItemValue("point");
				SetLabel(this.transform, "Camera/Root/Func/Num", count + "/" + maxNum, false, 1);
			}
		}
	}
	
	public void PressAdd()
	{
		// At most five purchases; the fifth is still allowed because the check is BuyTerrace >= 5.
		if(FightManger.getInstance().FightData.BuyTerrace >= 5)
		{
			TEPublicFunc.AddFlySpriteAndLabel(string.Format(TELocalization.Localize("UIRankings", "18"), 5), null, null);
			return;
		}
		// Refuses when 10 more would pass 99: at 90 the total 100 is refused, at 89 the total 99
		// is allowed.
		if((FightManger.getInstance().FightData.TerraceTimes + 10) > 99)
		{
			TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIRankings", "19"), null, null);
			return;
		}		
        // The dialog opens only when ManagerMoney accepts the current price; the counter below is
        // logged either way once the limits pass.
        if(TEInstanceFunc.Instance().ManagerMoney(gameObject, string.Empty, 1, BuyChallengePoint(), string.Empty))
        {        
			TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();
            TEWindowManager.DialogBox(transform, scene, string.Format(TELocalization.Localize("MoneyManager", "6"), BuyChallengePoint(), 10), TELocalization.Localize("UIPublic", "1"), backcallChallengeCount);
        }
        JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Rankings", "购买战斗点");
	}
	
	public void PressAward()
	{
		// Records guide step 1 and hides the guide icon before opening the detail window.
		AddCurrentStep(1, false);
		TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();	
		TEWindowManager.OpenWindow(scene, "Rankings/Detail", TEWindow.WindowLayer.SubWindow, null, WindowModel.Rankings_Detail);
        JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Rankings", "查看详细排名");
	}
	
	public void PressInfo()
	{   
		InstanceSecondLayer();
        JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Rankings", "查看战报");
	}
	
	public void OnClickLeaderboard()
	{
		AddCurrentStep(1, false);
		TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();	
		TEWindowManager.OpenWindow(scene, "Rankings/UILeaderboard", TEWindow.WindowLayer.SubWindow, null, WindowModel.Rankings_Leaderboard);
		JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Rankings", "查看排行榜");
	}
	
	public void SetMessage()
	{
        if(RankingsData.Manager().ReportUnReadNum > 0)
		{
			_message.gameObject.SetActive(true);
			SetLabel(_message, "Label", RankingsData.Manager().ReportUnReadNum + string.Empty, false, 1);
		}else
		{
			_message.gameObject.SetActive(false);		
		}		
	}
	
	private void ShowInfo()
	{
		// Becomes true at the player's own entry and stays true, so the entries drawn after it are
		// disabled and greyed while the earlier ones stay challengeable.
		bool isSelf = false;
		List<RankingsInfo> list = RankingsData.Manager().GetList;
		// There are seven fixed slots; any slot past the list length is hidden.
		for(int i = 0; i < 7; i++)
		{
			Transform tran = transform.Find("Camera/Root/List/" + i);
			RankingsInfo info = null;
			if(list.Count > i)
			{
				info = list[i];
			}
			if(info != null)
			{
				// Filled slots hide SpriteBg and show Button; the player's own slot hides Button
				// again further down.
				SetSprite(tran, "SpriteBg", false);
				SetSprite(tran, "Button", true);
				tran.gameObject.SetActive(true);
				SetPlayerIcon(tran, "Icon", info.IconID);
				
				if(info.UserID == JalralinAccount.Manager().UserID)
				{
					isSelf = true;
					// A rank of 0 or below shows localized text instead of "NO.n".
					if (info.Rankings > 0) 
					{
						SetLabel(tran, "Rankings", "NO." + info.Rankings, true, 0);
					} 
					else 
					{
						SetLabel(tran, "Rankings", TELocalization.Localize("UIArenaLabel", "29"), true, 0);
					}
					SetLabel(tran, "Name", info.Name, true, 0);
					SetLabel(tran, "Power", string.Format(TELocalization.Localize("UIPublic", "25"), info.Power), false, 2);
					SetSprite(tran, "Button", false);
					
					Transform RankingsTran = tran.Find("Rankings");
					// The player's own entry uses y 25 for rank and -5 for power; other entries
					// are moved below according to their slot.
					RankingsTran.localPosition = new Vector3(RankingsTran.localPosition.x, 25.0f, 0.0f);
					
					Transform PowerTran = tran.Find("Power");
					PowerTran.localPosition = new Vector3(PowerTran.localPosition.x, -5.0f, 0.0f);
				}else
				{
					SetLabel(tran, "Rankings", "NO." + info.Rankings, false, 0);				
					SetLabel(tran, "Name", info.Name, false, 0);
					SetLabel(tran, "Power", string.Format(TELocalization.Localize("UIPublic", "25"), info.Power), false, 2);
					tran.Find("Button").GetComponent<BoxCollider>().enabled = !isSelf;
					
					if(isSelf)
					{
						tran.Find("Button").GetComponent<UIWidget>().color = Color.black;
						tran.Find("Button/Label").GetComponent<UIWidget>().color = Color.gray;
					}else
					{
						tran.Find("Button").GetComponent<UIWidget>().color = Color.white;
						tran.Find("Button/Label").GetComponent<UIWidget>().color = Color.white;                        
                        
						// Only enabled entries get their challenge cost written; the label is
						// null-checked.
						UILabel label = tran.Find("Button/Num").GetComponent<UILabel>();
						if(label != null)
							label.text = info.UserNum.ToString();
					}
					
					Transform RankingsTran = tran.Find("Rankings");
					Transform PowerTran = tran.Find("Power");
					// Slots 0 to 2 place rank and power at y 55 and 25; later slots use 43 and 13.
					if(i < 3)
					{
						RankingsTran.localPosition = new Vector3(RankingsTran.localPosition.x, 55.0f, 0.0f);						
						PowerTran.localPosition = new Vector3(PowerTran.localPosition.x, 25.0f, 0.0f);
					}else
					{
						RankingsTran.localPosition = new Vector3(RankingsTran.localPosition.x, 43.0f, 0.0f);						
						PowerTran.localPosition = new Vector3(PowerTran.localPosition.x, 13.0f, 0.0f);
					}
				}
			}else
			{
				tran.gameObject.SetActive(false);			
			}
		}
	}
	
	/// <summary>
	/// Picks the colour: isColor gives _selfColor; otherwise kind 0 gives _otherColor and any other
	/// kind gives white. A missing path is skipped, but a found node must carry a UILabel.
	/// </summary>
	private void SetLabel(Transform tran, string path, string text, bool isColor, int kind)
	{
		Transform des = tran.Find(path);
		if(des != null)
		{
			des.GetComponent<UILabel>().text = text;
			if(isColor)
			{
				des.GetComponent<UILabel>().color = _selfColor;
			}else
			{
				if(kind == 0)
				{
					des.GetComponent<UILabel>().color = _otherColor;						
				}else
				{
					des.GetComponent<UILabel>().color = Color.white;
				}
			}
		}	
	}
	
	/// <summary>
	/// A missing path is ignored.
	/// </summary>
	private void SetSprite(Transform tran, string path, bool isShow)
	{
		Transform des = tran.Find(path);
		if(des != null)
		{
			des.gameObject.SetActive(isShow);
		}		
	}
	
	private void SetPlayerIcon(Transform tran1, string path, int iconID)
	{
		Transform des = tran1.Find(path);
		if(des != null)
		{
			// The icon file name is built from iconID, and depth is forced to 3 after the load
			// call.
			MiniIconManager.Manager().LoadSpriteByName("icon/PlayerIcon/Player_Icon_" + iconID + ".png", des.gameObject, false);
			des.GetComponent<UISprite>().depth = 3;
		}
	}
	
	/// <summary>
	/// Hides the layer, then requests a blurred background. Its callback installs the texture with
	/// CloseSecond as the close action, shows the layer, and builds or refreshes the list. The
	/// unread clearing below runs at once, before that callback.
	/// </summary>
	private void InstanceSecondLayer()
	{
		_secondLayer.gameObject.SetActive(false);
		this._tkUICamera.ShowBlurCackground(_secondLayer.transform, -2, delegate(Texture tex) { 
			this._tkUICamera.SetBkUITextrue(true, tex, delegate() { 
				CloseSecond(); });
			                _secondLayer.gameObject.SetActive(true);
			if(_wrapContent.GetDicItem.Count < 1)
			{
				if(RankingsData.Manager().GetReportList.Count > 0)
				{
					// Created only when there are reports, with UpdateItems filling each row; an
					// empty first open hides the list target instead.
					_wrapContent.CreateItemsList(new Vector2(0, -90), 6, RankingsData.Manager().GetReportList.Count, UpdateItems);
				}else
				{
					_wrapContent.Target.SetActive(false);
				}
			}else
			{
				_wrapContent.RefreshList(RankingsData.Manager().GetReportList.Count);
			}
        }, 0.4f, 0);
        // The server clear is sent without a callback, and the local count is zeroed immediately
        // so SetMessage hides the badge.
        if(RankingsData.Manager().ReportUnReadNum > 0)
        {
            TEServerAPI.Rankings_ReportUnReadClear(null);
            RankingsData.Manager().ReportUnReadNum = 0;
            UIMain.shared.showStrengthTips(false);
        }
		
		SetMessage();
	}
	public void CloseSecond()
	{
		_secondLayer.gameObject.SetActive(false);		
	}
	
    public override int numberInTableView(JalralinTable table)
    {
        // A null report list counts as zero rows.
        if(RankingsData.Manager().GetReportList == null)
		{
			return 0;
		}
		return RankingsData.Manager().GetReportList.Count;
    }
    
    private void UpdateItems(GameObject item, int index)
    {
        // The index is stored in the name because tableView reads it back with int.Parse.
        item.name = index + string.Empty;
        tableView(null, item);
    }

    public override void tableView(JalralinTable table, GameObject tableCell)
    {		
		int id = int.Parse(tableCell.name);
		RankingsReport info = RankingsData.Manager().GetReportList[id];
		SetLabel(tableCell.transform, "Info/Name", info.BattleMessage, false, 1);		
		
		// "New" shows only while UnRead is 0, and UnRead is then set to 1 locally, so the marker
		// appears on the row's first draw only.
		tableCell.transform.Find("Info/New").gameObject.SetActive(false);
		if(info.UnRead == 0)
		{
			tableCell.transform.Find("Info/New").gameObject.SetActive(true);
			info.UnRead = 1;	
		}
		
		UILabel label = tableCell.transform.Find("Info/Time").GetComponent<UILabel>();
		// Elapsed time is the current record time minus ReportTime, formatted and followed by a
		// localized suffix.
		label.text = JalralinDirector.timeRecentlyToString(TEServerTimer.Instance().CurrentRecordLocal() - info.ReportTime) + TELocalization.Localize("UIArenaChat", "8");
    }	
	
    public void BtnClickPlayer()
    {
        int index = int.Parse(UIButton.current.transform.parent.name);
        RankingsInfo info = RankingsData.Manager().GetList[index];
        // Clicking the player's own entry does nothing.
        if (info.UserID == JalralinAccount.Manager().UserID)
        {
            return;
        }
        Wait.startWait(TELocalization.Localize("UIPublic", "74"));
        TEServerAPI.VisitPlayerBasePAPI(JalralinAccount.Manager().UserID, info.UserID, callbackUserInfo);
    }
	
	private void callbackUserInfo(TEOperationCode code, TEResponse response)
	{
		// The wait stops before the code is checked, and the counter is logged even on failure.
		Wait.stopWait(true);
        if (response.responseCode == 1)
        {
			_tempVisitData = (string)response.responseData[(byte)0];
			TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();	
            TEWindowManager.OpenWindow(scene, "Desc/VisitInfoUI", TEWindow.WindowLayer.Dialog, backVisitLoading, WindowModel.Desc_Visit);
        }
        JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Rankings", "查看玩家信息");
	}
	
	void backVisitLoading(TEWindow win)
	{
		VisitInfoUI load = win.GetComponent<VisitInfoUI>();
		// Hands the stored reply and this controller to the visit window.
		load.SetParam(_tempVisitData, this, false);
	}
	#region 新手引导
	public void ShowGuide()
	{
		// Checks activeSelf because this runs 0.5 s after the reply and the window may be closed
		// by then.
		if(!TEGuideManager.Manager().StepFinish(FuncEnum.Rankings) && gameObject.activeSelf)
		{
			// Step -1 not done: it is recorded and guide 18 opens with "SectionBack" as the
			// callback name on this object. Step -1 done but step 0 not: the icon shows. Both
			// done: the icon is hidden.
			if(!TEGuideManager.Manager().FinishByStep(FuncEnum.Rankings, -1))
			{
				TEGuideManager.Manager().AddStep(FuncEnum.Rankings, -1);
				NewHelpGuide.Manager().OpenGuidUI(18, 1, null, Vector3.zero, this.gameObject, "SectionBack", TESceneMagBase.GetManager().GetCurrentScene());
			}else if(!TEGuideManager.Manager().FinishByStep(FuncEnum.Rankings, 0))
			{
				ShowGuideIcon(transform, "Camera/Guide", true);
			}else
			{
                ShowGuideIcon(transform, "Camera/Guide", false);
			}
		}else
		{
			ShowGuideIcon(transform, "Camera/Guide", false);
		}
	}
	
    /// <summary>
    /// Reached only through the name string given to OpenGuidUI; it records step 0 and shows the
    /// icon.
    /// </summary>
    private void SectionBack()
    {
        AddCurrentStep(0, true);
    }
    
	private void AddCurrentStep(int step, bool isShowGuide)
	{
		// Does nothing once the Rankings guide is finished.
		if(!TEGuideManager.Manager().StepFinish(FuncEnum.Rankings))
		{
			TEGuideManager.Manager().AddStep(FuncEnum.Rankings, step);
			ShowGuideIcon(transform, "Camera/Guide", isShowGuide);
		}
	}
	
	private void ShowGuideIcon(Transform tran, string path, bool isShow)
	{
		Transform ff = tran.Find(path);
		// Assumes the path exists; a missing node would throw here.
		ff.gameObject.SetActive(isShow);
	}
	#endregion
}
/// <summary>
/// Adds a rank and UserNum to PlunderData; PressList compares UserNum with TerraceTimes.
/// </summary>
public class RankingsInfo : PlunderData
{
	private int rankings;
	private int userNum;
	
	public int Rankings
	{
		get
		{
			return this.rankings;
		}
		set
		{
			this.rankings = value;
		}
	}
	
	public int UserNum
	{
		get
		{
			return this.userNum;
		}
		set
		{
			this.userNum = value;
		}
	}
}
public class RankingsReport
{
	private int reportTime;
	private int attackID;
	private string atatckName;
	private string battleMessage;
	/// <summary>
	/// 0 means the report has not been drawn yet; tableView sets it to 1 after showing the marker.
	/// </summary>
	private int unRead;
	
	public int ReportTime
	{
		get
		{
			return this.reportTime;
		}
		set
		{
			this.reportTime = value;
		}
	}
	
	public int AttackID
	{
		get
		{
			return this.attackID;
		}
		set
		{
			this.attackID = value;
		}
	}
	
	public string AtatckName
	{
		get
		{
			return this.atatckName;
		}
		set
		{
			this.atatckName = value;
		}
	}
	
	public string BattleMessage
	{
		get
		{
			return this.battleMessage;
		}
		set
		{
			this.battleMessage = value;
		}
	}
	
	public int UnRead
	{
		get
		{
			return this.unRead;
		}
		set
		{
			this.unRead = value;
		}
	}
}

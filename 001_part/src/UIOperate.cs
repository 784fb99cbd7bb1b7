/*
 * Runs the pop-up row of operation buttons over a selected city building (JalralinModel) and the
 * actions those buttons trigger. show stores the selection in target and calls playBtnAction,
 * which picks buttons from the target's category, cateIndex and buildData flags, lays them out in
 * a centred row and tweens them up; hide and most actions tween them back down. Button handlers
 * read target to open windows, copy, sell, clear, collect, toggle or rotate the building, and the
 * sell and copy-purchase dialogs pass the model to their callbacks through sellData. Start sets
 * the static shared reference, the tmp list and the tween settings, so it must run before other
 * code uses UIOperate.shared. PayParam is a separate holder for payment fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class UIOperate : MonoBehaviour {
	public Transform btnBuild;
	public Transform btnCancel;
	public Transform btnInfo;
	public Transform btnEnter;
	public Transform btnCopy;
	public Transform btnSell;
	public Transform btnRoate;
	public Transform BuildingInfo;
	public Transform btnClear;
	public Transform btnFWS;
	public Transform btnUp;
	public Transform btnCollect;
	/// <summary>
	/// Layout of the button row: x is the gap between button centres, and y is the travel, since
	/// buttons rest hidden at -y and shown at +y.
	/// </summary>
	public Vector2 halfRect;
	public bool visiable;
	/// <summary>
	/// Building the buttons act on; set by show or BtnEnter and cleared by hide. playBtnAction
	/// returns early while it is null.
	/// </summary>
	private JalralinModel target;
	/// <summary>
	/// Buttons placed by the last showing call; the hide branch tweens exactly these down, so the
	/// list is only cleared when showing.
	/// </summary>
	private List<Transform> tmp;
	public bool IsShowBuildUI;
	public static UIOperate shared = null;
	/// <summary>
	/// Tween settings carry an ID so KillDoTweenByID can stop one direction before the other
	/// starts; SetAutoKill(false) keeps finished tweens alive, so they are killed by ID.
	/// </summary>
	private TweenParams upP;
	private TweenParams downP;
	/// <summary>
	/// Set by CreateBuild and cleared by the first finished show tween, which uses it to light the
	/// Enter button's BG for f, n and base buildings once new-player help is finished.
	/// </summary>
	private bool IsCreateBuilding;
	/// <summary>
	/// Blocks a second copy while one is starting; set when a copy begins and cleared 0.4 s later
	/// by ChangeCopy through Invoke.
	/// </summary>
	private bool IsStarCopy;
	private JalralinModel TempSave;
	/// <summary>
	/// Model kept for dialog callbacks, since target can change or be cleared while a dialog is
	/// open.
	/// </summary>
	private JalralinModel sellData;
	void OnDestroy () {
		tmp = null;
	}

	void Start () {
		shared = this;
		tmp = new List<Transform>();
		upP = new TweenParams();
		upP.SetEase(Ease.OutBack).SetAutoKill(false).SetId("OperateUp");
		downP = new TweenParams();
		downP.SetEase(Ease.OutBack).SetAutoKill(false).SetId("OperateDown");
	}
	
	public void BtnLvUp() {
		// Only the r building with cateIndex 1 opens BuildInfo; winCallback hands target to the
		// window once it exists.
		if(target.category.Equals("r") && target.cateIndex == 1) {
			TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();
			EldaTix.TEWindowManager.OpenWindow(scene, "BuildInfo/ui", TEWindow.WindowLayer.SubWindow , winCallback , EldaTix.WindowModel.BuildInfo);
			JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("MainUI", "主页-点击升级魔晶矿按钮");
		}
	}
	
	public void BtnCancel() {
		target.buildCancel(TEServerTimer.Instance().CurrentRecordLocal());
	}	
	
	public void BtnInfo() {
		if(target == null || target.buildData == null)
			return;
		// Only base buildings react here, and they open the task UI rather than BuildInfo.
		if(target.category.Equals("base")) {
			TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();
			EldaTix.TEWindowManager.OpenWindow( scene , "Task/TaskUI" , TEWindow.WindowLayer.Window , null , EldaTix.WindowModel.Task_UI );
		}
	}

	private void winCallback(TEWindow win) {
		if(win != null) {
			BuildInfo buildCtrl = win.GetComponent<BuildInfo>();
			buildCtrl.SetParam(target);
		}
	}
	public void BtnEnterBuild()
	{
		// Hides the Enter highlight that a finished show tween may have switched on for a newly
		// created building.
		btnEnter.Find("Sprite/BG").gameObject.SetActive(false);
		BtnEnter(target);
	}
	/// <summary>
	/// 进入建筑后台窗口
	/// </summary>
	public void BtnEnter(JalralinModel model) {

		// target is set before playBtnAction so the hide tween runs for this model; false for
		// HideMainUI leaves the main UI where it is while the window opens.
		target = model;
		playBtnAction(false,false);
		UIMain.shared.SetOtherMenu(false);
		if(model == null)
			return;

		// btnName stays empty when cateIndex matches no case, and that empty name is still sent to
		// the counter.
		string btnName = string.Empty;
		if(model.category.Equals("f")) {
			switch(model.cateIndex) {
			case 1 :
				TEScene sceneHero = TESceneMagBase.GetManager().GetCurrentScene();
				EldaTix.TEWindowManager.OpenWindow( sceneHero , "HeroBear/heroBearUI" , TEWindow.WindowLayer.Window, null, EldaTix.WindowModel.HeroBear_UI);
				btnName = "酒馆进入按钮";
				break;	
			case 2 :
				TEScene scene2 = TESceneMagBase.GetManager().GetCurrentScene();
				EldaTix.TEWindowManager.OpenWindow( scene2 , "ImproveHero/ui" , TEWindow.WindowLayer.Window, null, EldaTix.WindowModel.ImproveHero_UI );
				btnName = "力量祭坛进入按钮";
				break;
			case 3 :
				TEScene scene26 = TESceneMagBase.GetManager().GetCurrentScene();
				EldaTix.TEWindowManager.OpenWindow( scene26 , "MagicTrain/MagicTrainBaseUI" , TEWindow.WindowLayer.Window,null,EldaTix.WindowModel.MagicTrainBase );
				btnName = "炼晶实验室进入按钮";
				break;
			case 4 :
				TEScene scene52 = TESceneMagBase.GetManager().GetCurrentScene();
				EldaTix.TEWindowManager.OpenWindow( scene52 , "MagicPotion/MagicPotionUI" , TEWindow.WindowLayer.Window, null, EldaTix.WindowModel.MagicPotion);
				btnName = "药剂室进入按钮";
				break;
			case 5 :
				TEScene scene5 = TESceneMagBase.GetManager().GetCurrentScene();
				EldaTix.TEWindowManager.OpenWindow( scene5 , "RunePillar/ui" , TEWindow.WindowLayer.Window, null, EldaTix.WindowModel.RunePillar );
				btnName = "符文之石进入按钮";
				break;
			case 6 :
				TEScene scene3 = TESceneMagBase.GetManager().GetCurrentScene();
				EldaTix.TEWindowManager.OpenWindow( scene3 , "Smithy/Forge" , TEWindow.WindowLayer.Window, null, EldaTix.WindowModel.Smithy_UI);
				btnName = "铁匠铺进入按钮";
				break;
			case 7 :
				TEScene scene76986 = TESceneMagBase.GetManager().GetCurrentScene();
				EldaTix.TEWindowManager.OpenWindow(scene76986, "Auctions/AuctionsUI", TEWindow.WindowLayer.Window, null, EldaTix.WindowModel.AuctionsUI);
				btnName = "交易所进入按钮";
				break;
			}
			JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("EnterBuild",btnName);
			
		} else if(model.category.Equals("n")) {
			switch(model.cateIndex) {
			case 1 :
				TEScene scene6 = TESceneMagBase.GetManager().GetCurrentScene();
				EldaTix.TEWindowManager.OpenWindow(scene6, "Friend/ChatRoom", TEWindow.WindowLayer.Window,
				    CallbackChatRoomInstance, EldaTix.WindowModel.Friend_ChatRoom);
				btnName = "邮箱进入按钮";
				break;
			case 2 :
				TEScene scene75 = TESceneMagBase.GetManager().GetCurrentScene();
				EldaTix.TEWindowManager.OpenWindow(scene75, "SoundControl/SoundControlUI", TEWindow.WindowLayer.Window, null, EldaTix.WindowModel.SoundControl);
				btnName = "鼓乐台进入按钮";
				break;
			case 3 :
				TEScene scene7 = TESceneMagBase.GetManager().GetCurrentScene();
				// Players with a nonzero FactionGMID get the faction chat room; others get the
				// faction UI.
				if(JalralinAccount.Manager().MyInfo.FactionGMID != 0) {
					EldaTix.TEWindowManager.OpenWindow(scene7, "Faction/FChatRoom", TEWindow.WindowLayer.Window, null, EldaTix.WindowModel.Faction_Room);
				} else {
					EldaTix.TEWindowManager.OpenWindow(scene7, "Faction/ui", TEWindow.WindowLayer.Window, null, EldaTix.WindowModel.Faction_UI);
				}
				btnName = "联盟大厅进入按钮";
				break;
			case 4 :
				TEScene scene8 = TESceneMagBase.GetManager().GetCurrentScene();
				EldaTix.TEWindowManager.OpenWindow(scene8, "Training/TrainingUI", TEWindow.WindowLayer.Window,
				    null, EldaTix.WindowModel.Training);
				btnName = "训练场进入按钮";
				break;
			}
			JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("EnterBuild",btnName);
		} else if(model.category.Equals("base")) {
			TEScene scene9 = TESceneMagBase.GetManager().GetCurrentScene();
			EldaTix.TEWindowManager.OpenWindow( scene9 , "How/ui", TEWindow.WindowLayer.Window, null, EldaTix.WindowModel.HowToPlay);
			JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("EnterBuild","远古大厅进入按钮");
		} else if(model.category.Equals("r") && model.cateIndex == 1) {
			TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();
			EldaTix.TEWindowManager.OpenWindow(scene, "BuildInfo/ui", TEWindow.WindowLayer.SubWindow , winCallback , EldaTix.WindowModel.BuildInfo);
		}
	}
	
	private void CallbackChatRoomInstance(TEWindow win)
	{
		if (win != null) {
			FriendChatRoom myChatRoom = win.GetComponent<FriendChatRoom>();
			if(myChatRoom != null)
			{
				myChatRoom.SetSelect(0, false);
			}
		}
	}
	
	/// <summary>
	/// A copy needs, in order: this building id's count below the level limit, the cost affordable
	/// with resource type 1 and no copy in progress, and CreateBuildTest accepting a Col by Row
	/// footprint from unitTopL. Example: 2 built with a limit of 3 proceeds; 3 of 3 shows the limit
	/// notice.
	/// </summary>
	public void BtnCopy() {
		if(target == null || target.buildData == null)
			return;
		CityStaticData csd = target.buildData;
		int hasCount = BuildingGM.Manager().GetBuildingCount(csd.Id);
		int maxCount = csd.GetLevelRequiNum(JalralinAccount.Manager().Level);
		if(hasCount < maxCount)
		{
			// Passed by ref to CreateBuildTest, and the resulting value goes to LoadBuildByName.
			intVec2D iv2d = new intVec2D(-1, -1);
			if(JalralinAccount.Manager().IsEnough(1, csd.Cost) && IsStarCopy == false)
			{
				if (!BuildingGM.Manager().CreateBuildTest(target.unitTopL, csd.Col, csd.Row, ref iv2d)) {
					TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("Build", "4") , null , UIMain.shared.transform);
				}else {
					string tempName = csd.Id;
					BuildingGM.Manager().SelectModel = null;
					TESceneMagBase.GetManager().LoadBuildByName(tempName, target, iv2d);
					playBtnAction(false , true);
					IsStarCopy = true;
					Invoke("ChangeCopy",0.4f);
				}
				
			}else
			{
				if(IsStarCopy == false)
				{
					// DescResInsu reports the short resource in insufficientType: 1 opens a
					// purchase dialog whose OK still starts the copy, 2 shows a floating notice,
					// any other value shows nothing.
					int insufficientType = 0;
					string noticeStr = JalralinAccount.Manager().DescResInsu(csd.Cost,ref insufficientType);
					if(insufficientType == 1)//魔晶不足
					{
						sellData = target;
						TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();
						EldaTix.TEWindowManager.DialogBox( UIMain.shared.transform.parent , scene , noticeStr , TELocalization.Localize("UIPublic" , "1"), new TEDialog.Callback( callbackBuildFWBuy));
					}
					else if(insufficientType == 2) {//符文币不足
						TEPublicFunc.AddFlySpriteAndLabel(noticeStr, null, null);
					}
				}
			}
		}else
		{
			TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIShop" , "7") , null , UIMain.shared.transform);
		}
	}
	
	/// <summary>
	/// On OK, starts a copy of sellData with iv2d left at (-1,-1), since no placement test runs
	/// here; other actions do nothing.
	/// </summary>
	void callbackBuildFWBuy(TEDialog dialog , TEDialog.Action act)
	{
		if(act == TEDialog.Action.OK)
		{
			intVec2D iv2d = new intVec2D(-1, -1);
			CityStaticData csd = sellData.buildData;
			string tempName = csd.Id;
			BuildingGM.Manager().SelectModel = null;
			TESceneMagBase.GetManager().LoadBuildByName(tempName, sellData, iv2d);
			playBtnAction(false , true);
			IsStarCopy = true;
			Invoke("ChangeCopy",0.4f);
		}
	}
	
	void ChangeCopy()
	{
		IsStarCopy = false;
	}
	
	public void BtnSell() {
		if(target == null || target.buildData == null)
			return;
		TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();
		// The confirmation normally names the building and its SellCost; when mj is at or above
		// maxMj another localized notice replaces it, and OK still sells.
		string notice = string.Format(TELocalization.Localize("UIMain", "1"),target.buildData.Name,target.buildData.SellCost);
		if(JalralinAccount.Manager().mj >= JalralinAccount.Manager().maxMj)
		{
			notice = TELocalization.Localize("Build", "3");
		}
		sellData = target;
		EldaTix.TEWindowManager.DialogBox( UIMain.shared.transform.parent , scene , notice ,TELocalization.Localize("UIPublic" , "1") , new  TEDialog.Callback( CancelTranCallback));
	}
	
	/// <summary>
	/// On OK, removes the building from BuildingGM, plays ClearBuild which destroys the object
	/// after 1.6 s, credits SellCost with type 1, and sends the sell message once: DeleteMessage
	/// going from 0 to 1 stops a repeat send.
	/// </summary>
	void CancelTranCallback(TEDialog dialog , TEDialog.Action act)
	{
		if(act == TEDialog.Action.OK)
		{
			CityStaticData csd = sellData.buildData;
			playBtnAction(false , true);
			JalralinPlayerCtrl.shared.animEnd();
			BuildingGM.Manager().SelectModel = null;
			BuildingGM.Manager().RemoveBuilding(sellData);
			StartCoroutine(ClearBuildAnimation(sellData, "ClearBuild", 1, 1.6f,true));
			JalralinAccount.Manager().UserMjOrFWB(1, csd.SellCost, "贩卖建筑:" + csd.Name);
			if(sellData.DeleteMessage == 0) {
				sellData.DeleteMessage = 1;
				BuildingGM.Manager().sendBuildSellMessage(sellData);
			}
		}
	}
	
	/// <summary>
	/// Plays an effect at the model, disables its Animator and shrinks the Animation child to zero
	/// over scaleTime, then destroys the whole object after EndAnimTime. With isChangeScale the
	/// effect scale follows col: 5 or more gives 1.25, 3 to 4 gives 0.75, 2 gives 0.5, smaller
	/// gives 0.3; otherwise it stays 1.
	/// </summary>
	private IEnumerator ClearBuildAnimation(JalralinModel model, string path, float scaleTime, float EndAnimTime, bool isChangeScale)
	{
		
		Vector3 scale = new Vector3(1f,1f,1f);
		if(isChangeScale)
		{
			if(model.col >= 5)
			{
				scale = new Vector3(1.25f, 1.25f, 1.25f);
			} else if(model.col >= 3 && model.col <= 4)
			{
				scale = new Vector3(0.75f, 0.75f, 0.75f);
			}else if(model.col == 2)
			{
				scale = new Vector3(0.5f, 0.5f, 0.5f);
			}else
			{
				scale = new Vector3(0.3f,0.3f,0.3f);
			}
		}
		EntranceEffectEvent entEvent = new EntranceEffectEvent(model.transform, new Vector3(0, 0, 0), scale,  path , "UIEffect/cityEffect/" + path);
		ClientEvent.singleton().sendEvent(EventId.PathPosEffect,entEvent);
		Transform animator = model.transform.Find("Animation");
		if(animator != null)
		{
			Animator anim = animator.GetComponent<Animator>();
			if(anim != null)
				anim.enabled = false;
			TweenScale.Begin(animator.gameObject,scaleTime,new Vector3(0,0,0));
		}
		
		yield return new WaitForSeconds(EndAnimTime);
		
		DestroyImmediate(model.gameObject);
	}
	
	void ClearBuild() {
		DestroyImmediate(TempSave.gameObject);
		TempSave = null;
	}
	
	public void PressClear() {
		
		// ManagerMoney gets this object, the name callbackFWBuy, resource type 2 and SellCost; on
		// true the buttons hide and the sell message is sent once per model through DeleteMessage.
		// callbackFWBuy repeats those steps.
		if(target != null && TEInstanceFunc.Instance().ManagerMoney(gameObject , "callbackFWBuy" , 2 , target.buildData.SellCost , "清理杂物")) {
			playBtnAction(false , true);
			JalralinPlayerCtrl.shared.animEnd();
			if(target.DeleteMessage == 0)
			{
				target.DeleteMessage = 1;
				BuildingGM.Manager().sendBuildSellMessage(target);
			}
		}
	}

	void callbackFWBuy()
	{
		playBtnAction(false , true);
		JalralinPlayerCtrl.shared.animEnd();
		if(target.DeleteMessage == 0)
		{
			target.DeleteMessage = 1;
			BuildingGM.Manager().sendBuildSellMessage(target);
		}
	}
	
	/// <summary>
	/// c buildings with cateIndex 1 or 2 play base_clear_stone, other c play base_clear_tree. The
	/// effect path is built from cateIndex, e.g. 3 gives Clear3, without size scaling; the model is
	/// removed and a resource animation runs only when getFwb is positive.
	/// </summary>
	public void rabbishCalled(JalralinModel mode, int getFwb, int getExp) {
		if(mode.category == "c") {
			if(mode.cateIndex == 1 || mode.cateIndex == 2) {
				TEMusicManger.addMusicEffect(TEAudioType.Function, "base_clear_stone", false);
			}else {
				TEMusicManger.addMusicEffect(TEAudioType.Function, "base_clear_tree", false);
			}
		}
		StartCoroutine(ClearBuildAnimation(mode, "Clear" + mode.cateIndex, 0.7f, 1f,false));
		BuildingGM.Manager().RemoveBuilding(mode);
		if(getFwb > 0) {
			GetFWB(mode, getFwb);
		}
	}
	
	private void GetFWB(JalralinModel mode, int num) {
		TESceneMagBase.GetManager().AddAppendResAnim(mode.transform, num, 1);
	}
	
	public void PressCollect() {
		if(target == null || target.buildData == null)
			return;
		
		// The joined string matches only category r with cateIndex 1, and that model is cast
		// directly to MoProducer; buttons and selection are cleared in every case.
		if((target.category + target.cateIndex).Equals("r1")) {
			MoProducer mpMode = (MoProducer)target;
			mpMode.collect();
		}
		hide();
		JalralinPlayerCtrl.shared.hideView();
		BuildingGM.Manager().SelectModel = null;
	}	
	
	public void PressFWS() {
		if(target == null || target.buildData == null)
			return;
		// UIButton.current is the button that fired this handler. Active 1 sends 0 and shows
		// MainUI_FWS, any other value sends 1; target.Active itself is not changed here.
		UISprite state = UIButton.current.transform.Find("Sprite").GetComponent<UISprite>();
		if(state != null)
		{
			if(target.Active == 1)
			{
				state.spriteName = "MainUI_FWS";
				BuildingGM.Manager().sendBuildActiveMessage(target,0);
				TEMusicManger.addMusicEffect(TEAudioType.Function, "f5_unActive", false);
			}else
			{
				state.spriteName = "MainUI (19)";
				BuildingGM.Manager().sendBuildActiveMessage(target,1);
				TEMusicManger.addMusicEffect(TEAudioType.Function, "f5_active", false);
			}
		}
	}
	
	public void BtnRoate() {
		if(target == null || target.buildData == null)
			return;
		target.SetRoate();
		BuildingGM.Manager().sendBuildMoveMessage(target);
	}
	
	public void CreateBuild()
	{
		IsCreateBuilding = true;
	}
	
	public void show(JalralinModel _target) {

		// Level 0 models get no buttons; hiding first tweens away the previous target's buttons
		// before target is replaced.
		if(_target.level == 0) {
			return;
		}
		hide();				//若当前有操作按钮 则先隐藏
		target = _target;
		playBtnAction(true,true);
		visiable = true;
	}
	
	public void hide() {		//隐藏操作按钮
	
		playBtnAction(false , true);
		target = null;
		visiable = false;
	}
	
	/// <summary>
	/// Keeps the current target and only changes visibility.
	/// </summary>
	public void playBtnAction(bool visiable,bool HideMainUI) {
		playBtnAction(null , visiable,HideMainUI);
	}
	/// <summary>
	/// 播放操作按钮动作
	/// </summary>
	public void playBtnAction(JalralinModel _target , bool visiable,bool HideMainUI) {

		// Does nothing without a target; a non-null _target different from target replaces it.
		if(target == null)
			return;
		if(_target != null && _target != target)
			target = _target;
		if(target.level == 0)
			return;
		//如果目标已经是选中状态了，不显示操作界面
		if(BuildingGM.IsBuildState(target.gameObject) && visiable == true) {
			return;
		}
		// The main or faction-city bottom UI moves opposite to the buttons, so showing buttons
		// hides it.
		if(HideMainUI)
		{
			if(TESceneMagBase.GetManager().GetIsFactionCity()) {
				UIMain.shared.SetFactionCityDown(!visiable);
			}
			else{
				UIMain.shared.SetDown(!visiable);
			}
		}

		if(visiable) {

			if(UIMain.shared.IsShowOtherMenu)
			{
				UIMain.shared.ChangeOtherMenuNotDwon(false);
			}
			tmp.Clear();
			// In a faction city only f, n and base buildings get a button, Enter; the name label
			// is set for them and emptied otherwise.
			if(TESceneMagBase.GetManager().state == TESceneMagBase.SceneState.FactionCity) {
				if(target.category.Equals("f") || target.category.Equals("n") || target.category.Equals("base")) {
					tmp.Add(btnEnter);
					btnEnter.Find("Sprite/BG").gameObject.SetActive(false);
					BuildingInfo.GetComponent<UILabel>().text = target.buildData.Name + (target.category.Equals("d") ? TELocalization.Localize("UIMain", "2") : string.Empty);
				} else {
					BuildingInfo.GetComponent<UILabel>().text = string.Empty;
				}
			} else {
				//r1
				if(target.category.Equals("r") && target.cateIndex == 1) {
					tmp.Add(btnCollect);
					tmp.Add(btnUp);
				} else if(target.category.Equals("r")) {
					tmp.Add(btnInfo);		//资源
				} else if(target.category.Equals("f") || target.category.Equals("n") || target.category.Equals("base")) {
					tmp.Add(btnEnter);		//功能
					btnEnter.Find("Sprite/BG").gameObject.SetActive(false);
				} else if(target.category.Equals("c")) {
					tmp.Add(btnClear);		//清除
					btnClear.Find("Sprite/Num").GetComponent<UILabel>().text = string.Empty + target.buildData.SellCost;
				}
				// Sell and copy are added after the category button, and list order sets
				// left-to-right position.
				if(target.buildData.IsSell == 1) {
					tmp.Add(btnSell);
				}
				if(target.buildData.Repetition == 1) {									//如果该类别可复制
					CityStaticData csd = target.buildData;
					int hasCount = BuildingGM.Manager().GetBuildingCount(csd.Id);
					int maxCount = csd.GetLevelRequiNum(JalralinAccount.Manager().Level);
					// At the limit the copy button is still listed but tinted black, except for r,
					// f and n, which get none; below the limit it is tinted white. Example: a z
					// building at 3 of 3 shows a black copy button, and pressing it gives the
					// limit notice.
					if(hasCount >= maxCount) {
						if(!target.category.Equals("r") && !target.category.Equals("f") && !target.category.Equals("n")) {
							tmp.Add(btnCopy);
							UIWidget background = btnCopy.Find("Sprite").GetComponent<UIWidget>();
							background.color = new Color(0,0,0);
							UIWidget backgroundSprite = btnCopy.Find("Sprite/Sprite").GetComponent<UIWidget>();
							backgroundSprite.color = new Color(0,0,0);
						}
					} else {
						UIWidget background = btnCopy.Find("Sprite").GetComponent<UIWidget>();
						background.color = new Color(255,255,255);
						UIWidget backgroundSprite = btnCopy.Find("Sprite/Sprite").GetComponent<UIWidget>();
						backgroundSprite.color = new Color(255,255,255);
						tmp.Add(btnCopy);
					}
				}
				// Only z buildings get the rotate button.
				if(target.category.Equals("z")) {			
					tmp.Add (btnRoate);
				}

				BuildingInfo.GetComponent<UILabel>().text = target.buildData.Name + (target.category.Equals("d") ? TELocalization.Localize("UIMain", "2") : string.Empty);
			}

			// Kill(true) completes the hide tweens before positions are reset, so they cannot pull
			// the buttons back down during the show.
			KillDoTweenByID("OperateDown");
			for(int i = 0; i < tmp.Count; i ++) {
				// Centres the row on x = 0: three buttons with halfRect.x 100 sit at -100, 0 and
				// 100. Each starts at -halfRect.y and rises to +halfRect.y, delayed 0.1 s per
				// index.
				Vector3 data = new Vector3(-(tmp.Count - 1) * halfRect.x / 2 + halfRect.x * i, -halfRect.y, 0);
				tmp[i].localPosition = data;
				// The first tween to finish reads IsCreateBuilding and clears it, so later ones
				// see false; target is read when the tween completes, not when it is created.
				tmp[i].transform.DOLocalMoveY(halfRect.y, 0.2f).SetDelay(0.1f * i).SetAs(upP).OnComplete(delegate() {
					if(TENewHelpManager.Manager().NewHelpIsFinish)
					{
						if(target.category.Equals("f") || target.category.Equals("n") || target.category.Equals("base"))
						{
							if(IsCreateBuilding)
							{
								btnEnter.Find("Sprite/BG").gameObject.SetActive(true);
							}
						}
					}
					IsCreateBuilding = false;
				});
				tmp[i].transform.DOLocalMoveX(data.x, 0.2f).SetDelay(0.1f * i).SetAs(upP);
			}
			// The name label rises to 80 above the buttons.
			BuildingInfo.transform.DOLocalMoveY(halfRect.y + 80, 0.4f).SetDelay(0.1f).SetAs(upP);
			IsShowBuildUI = true;
		} else {
			// Stops show tweens, then sends the label and each listed button back to -halfRect.y;
			// tmp keeps its buttons until the next show.
			KillDoTweenByID("OperateUp");
			BuildingInfo.transform.DOLocalMoveY(-halfRect.y, 0.4f).SetDelay(0.1f).SetAs(downP);
			for(int i = 0; i < tmp.Count; i ++) {
				tmp[i].transform.DOLocalMoveY(-halfRect.y, 0.4f).SetDelay(0.1f * i).SetAs(downP);
			}
			IsShowBuildUI = false;
		}
	}
	/// <summary>
	/// Kill(true) completes each tween first, so objects jump to their end values; TweensById
	/// returns null when no tween has the ID.
	/// </summary>
	void KillDoTweenByID(string key) {
		List<Tween> list = DOTween.TweensById(key);
		if(list != null) {
			foreach(Tween w in list) {
				w.Kill(true);
			}
		}
	}
	void SetSellGold(int gold)
	{
		// The label is written only when the sell button has a Sprite/Gold child.
		Transform sprGold = btnSell.transform.Find("Sprite/Gold");
		if(sprGold != null)
		{
			sprGold.GetComponent<UILabel>().text = gold + "";
		}
	}
}

/// <summary>
/// PayID, FWB, RMB and Extral are held only in the form EnValue returns and converted back through
/// DesValue on each read; PlatformString, PayCode and ShowInShop are stored as given.
/// </summary>
public class PayParam
{
	private int _PayID;
	private string _PlatformString;
	private string _PayCode;
	private int _FWB;
	private int _RMB;
	private int _Extral;
	private int showInShop;	
	public PayParam()
	{
	}
	
	public int PayID
	{
		get{ return TEStaticDataManger.DesValue(_PayID);}
		set{ _PayID = TEStaticDataManger.EnValue(value);}
	}
	
	public string PlatformString
	{
		get{ return _PlatformString;}
		set{ _PlatformString = value;}
	}
	
	public string PayCode
	{
		get{ return _PayCode;}
		set{ _PayCode = value;}
	}
	
	public int FWB
	{
		get{ return TEStaticDataManger.DesValue(_FWB);}
		set{ _FWB = TEStaticDataManger.EnValue(value);}
	}
	
	public int RMB
	{
		get{ return TEStaticDataManger.DesValue(_RMB);}
		set{ _RMB = TEStaticDataManger.EnValue(value);}
	}
	
	public int Extral
	{
		get{ return TEStaticDataManger.DesValue(_Extral);}
		set{ _Extral = TEStaticDataManger.EnValue(value);}
	}

	public int ShowInShop
	{
		get{return showInShop;}
		set{showInShop = value;}
	}
}

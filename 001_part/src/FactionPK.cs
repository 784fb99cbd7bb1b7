/*
 * Runs a faction-contest panel. Start loads a 3D scene under heroIcon that holds an animated ball
 * and ten energy-crystal slots. It also shows a hero model that is stoned or freed depending on
 * occupation state, and repeating invokes keep the labels in step with the server clock. The fight
 * button either claims the round reward or sends a match request; a successful reply starts a
 * countdown that EndPK closes as cancel, failure or success. Events for wins, occupation end and
 * energy changes refresh labels, hero and crystals. State is shared through FactionPKData and
 * FactionData, and isMatch locks closing and the other buttons while matching.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using DG.Tweening;
using EldaTix;
using TEProtocol;
using System;

public class FactionPK : JalralinUICtrl {
	/// <summary>
	/// Set in Awake to the most recently awakened panel.
	/// </summary>
	public static FactionPK M_Instanse;

	public Transform secondLayer;
	public UILabel pkInfoLabel;
	public UILabel tipsLabel;
	public UILabel occupyLabel;
	public UILabel energyNumberLabel;

	public Transform heroIcon;
	public Transform effectParent;

	/// <summary>
	/// Stays null until the asset-bundle callback in Start has found the ball in the loaded scene.
	/// </summary>
	private FactionPKBall _ball;
	/// <summary>
	/// Filled by the LoadHero callback; CloseUI, StoneRemove, RecruitHero and SetNum act on it.
	/// </summary>
	private CityHero _currentHero;
	private HeroHearParam heroParam;
	/// <summary>
	/// Copied from FactionPKData in Awake and refreshed every second by SetNum; supplies the hero
	/// id, name and Ballnumber.
	/// </summary>
	private FPKStaticData thisTimeData;
	private bool fightIsOpen = false;
	/// <summary>
	/// True from StartMatching until EndPK or until MatchingTimer reaches zero; it blocks CloseUI,
	/// PressRule and PressRewardInfo, and turns PressPK into a cancel.
	/// </summary>
	private bool isMatch = false;
	/// <summary>
	/// Seconds left in the matching countdown; StartMatching sets 31 and EndPK sets -1.
	/// </summary>
	private int matchTime = 30;
	private JalralinStoneParticle sParticle;
	/// <summary>
	/// Set only after all ten crystals are parented into the scene; until then UpdateSparEffect
	/// leaves the crystals alone, because saveSpar is still empty.
	/// </summary>
	private bool isLoadSparFinish = false;
	private List<GameObject> saveSpar;
	/// <summary>
	/// Count of crystal instances requested from the effect manager and freed in OnDestroy; the
	/// parenting loop in Start uses a literal 10.
	/// </summary>
	private int fSparCount=10;
	public override void Start ()
	{
		base.Start ();
		
		saveSpar = new List<GameObject>();
		
		// Start does not wait for this callback, so heroParam, LoadHero and the first label
		// updates below run right after the request.
		JalralinResLoaderManager.LoadAssetBundle("scene/10","jt",false,true,typeof(GameObject),delegate(UnityEngine.Object obj) {
			GameObject scene=(GameObject)GameObject.Instantiate(((GameObject)obj));
			scene.transform.parent=heroIcon;
			scene.name="scene";
			scene.transform.localPosition=new Vector3(77,-233,1676);
			scene.transform.localScale=new Vector3(130,130,130);
			scene.transform.localEulerAngles=new Vector3(11.25f,-180,0);
			// Every later SetAnimation call goes through this component.
			_ball=scene.transform.Find("ball").GetComponent<FactionPKBall>();
			
			// 加载匹配特效
			TEEffectCtrl.Manager().LoadEffectByPath(scene.transform,"FMatching","scene/10/Matching",1,delegate(UnityEngine.Object asset) { 
													        
			});
			//预备加载能量珠
			TEEffectCtrl.Manager().LoadEffectByPath(effectParent,"FSpar","scene/10/10_energy",fSparCount,delegate(UnityEngine.Object asset) { 
				// Crystals are looked up as FSpar_0..FSpar_9 under the effect manager's default
				// parent and moved into slot jt/nl_i. This keeps saveSpar index i equal to slot i.
				for(int i=0;i<10;i++){
					Transform child=TEEffectCtrl.Manager().defaultParent.Find("FSpar_"+i);
					child.parent=scene.transform.Find("jt/nl_"+i);
					saveSpar.Add(child.gameObject);
				}
				// The flag goes up only after all crystals are placed; then the crystals are sized
				// to the current energy and any pending gain animation is played.
				isLoadSparFinish = true;
				UpdateSparEffect();
				GenEnergySpar();
			});
			
		});
		// thisTimeData was already filled in Awake, which runs before Start.
		heroParam=HeroHearInfo.Instance().GetHeroHearParam(thisTimeData.Heroid);
		LoadHero();
		SetEnergyNumber(EventId.FactionPK_EnergyC,null);
		// SetNum runs at once and then every second for the panel's lifetime.
		InvokeRepeating("SetNum",0f,1);
	}

	/// <summary>
	/// Preloads five single-instance effects under effectParent; later MakeEffect and FreeParticle
	/// calls refer to them by name and index 0.
	/// </summary>
	public override void Awake () {
		M_Instanse = this;
		isLoadSparFinish = false;
		thisTimeData = FactionPKData.GetManager().thisTimeData;

		TEEffectCtrl.Manager().LoadEffectByPath(effectParent,"FMSucc","scene/10/MSucc",1,delegate(UnityEngine.Object asset) { 
			                                        
		});
		TEEffectCtrl.Manager().LoadEffectByPath(effectParent,"FMFinish","scene/10/MatchingFinish",1,delegate(UnityEngine.Object asset) { 
			                                        
		});
		TEEffectCtrl.Manager().LoadEffectByPath(effectParent,"FMFinishSpar","scene/10/MFinishSpar",1,delegate(UnityEngine.Object asset) { 
			                                        
		});
		
		//战胜
		TEEffectCtrl.Manager().LoadEffectByPath(effectParent,"StoneEnd","scene/10/StoneEnd",1,delegate(UnityEngine.Object asset) { 
			                                        
		});
		//招募成功
		TEEffectCtrl.Manager().LoadEffectByPath(effectParent,"RecruitHero","scene/10/RecruitHero",1,delegate(UnityEngine.Object asset) { 
			                                        
		});

		base.Awake();
	}
	
	public override void OnDisable()
	{
		base.OnDisable ();
	}
	public override void OnEnable()
	{
		
		base.OnEnable();
	}
	
	/// <summary>
	/// Registers the three event handlers. OpenUIShowLabel(false) refreshes the labels without
	/// granting the occupation energy bonus.
	/// </summary>
	public override void InstanceSelf()
	{
		base.InstanceSelf();
		ClientEvent.singleton().registerEvent(EventId.FactionPK_Win,OnFactionPKWin);
		ClientEvent.singleton().registerEvent(EventId.FactionPK_OccupyEnd,OnFactionPKOccupyEnd);
		ClientEvent.singleton().registerEvent(EventId.FactionPK_EnergyC,SetEnergyNumber);
		fightIsOpen = false;
		OpenUIShowLabel(false);
	}
	public override void UpdateSelf()
	{
		base.UpdateSelf();
		// Passing false keeps the refresh from adding the +3 energy bonus again.
		OpenUIShowLabel(false);

	}
	/// <summary>
	/// Frees the ten crystals and four of the preloaded effects. FMatching and FMSucc are freed on
	/// the matching paths in EndPK and EnterBattle.
	/// </summary>
	public override void OnDestroy(){
		
		for (int i = 0; i < fSparCount; i++) {
			TEEffectCtrl.Manager().FreeParticle("FSpar",i);
		}
		TEEffectCtrl.Manager().FreeParticle("FMFinish",0);
		TEEffectCtrl.Manager().FreeParticle("FMFinishSpar",0);
		TEEffectCtrl.Manager().FreeParticle("StoneEnd",0);
		TEEffectCtrl.Manager().FreeParticle("RecruitHero",0);
		
		base.OnDestroy();
	}
	
	public override void CloseUI ()
	{
		// The panel cannot close while matching; the match must first be cancelled through
		// PressPK.
		if (isMatch) {
			return;
		}
		base.CloseUI ();
		// Stops the countdown started by UpdateTime, frees the hero's stone without animation and
		// restores the Normal background music.
		if(IsInvoking("TimeChange")){
			CancelInvoke("TimeChange");
		}
		
		if (_currentHero!=null) {
			_currentHero.FreeStone (false,delegate {
			});
		}
		
		TEMusicManger.Instance().addBGMusic ("Normal", true);
	}
	
	/// <summary>
	/// flag is passed on to ShowOccupy, where it decides whether the player's own occupation grants
	/// energy.
	/// </summary>
	private void OpenUIShowLabel(bool flag=true){
		pkInfoLabel.text=TELocalization.Localize("UIFactionPK","5");
		
		// unionRewardGetStatue[2] holds, as a string, the unix time of the last reward claim. A
		// value earlier than occupyFactionStartTime means this round's reward is still unclaimed;
		// for example, "1000" against a start of 2000 shows the hero-name text. int.Parse throws
		// if the entry is not numeric.
		if (FactionPKData.GetManager().MyUnionInStored()) {
			bool statue=false;
			string timeStamp=FactionPKData.GetManager().unionRewardGetStatue[2];
			if(int.Parse(timeStamp)<FactionPKData.GetManager().occupyFactionStartTime){
				statue=true;
			}
			if(statue){
				pkInfoLabel.text=string.Format(TELocalization.Localize("HeroBearUI","2"),thisTimeData.Name);;
			}else{
				pkInfoLabel.text=TELocalization.Localize("HeroBearUI","3");
			}
		}
		UpdateTime(true);
		ShowOccupy(flag);
	}
	
	private void ShowOccupy(bool flag=true){
		
		// Hidden first and shown again only when the altar is occupied.
		occupyLabel.transform.parent.gameObject.SetActive(false);
		
		if (FactionPKData.GetManager().isOccupy) { // 此时该工会被占领
			// When the occupier is the player's faction and flag is true, the local EnergyCount
			// grows by 3. OnFactionPKWin and OnFactionPKOccupyEnd pass true, so each such event
			// adds 3 again.
			if(FactionPKData.GetManager().occupyFactionGMID==JalralinAccount.Manager().MyInfo.FactionGMID && flag){
				FactionData.Manager().GetMyFactionInfo.EnergyCount += 3;
			}
			
			occupyLabel.transform.parent.gameObject.SetActive(true);
			// Both bounds are unix seconds converted with Time_UNIXSTAMP and printed with the
			// default DateTime format.
			DateTime startDeadlineTime= TEStaticDataManger.Time_UNIXSTAMP((long)FactionPKData.GetManager().occupyFactionStartTime);
			DateTime endDeadlineTime= TEStaticDataManger.Time_UNIXSTAMP((long)FactionPKData.GetManager().occupyFactionEndTime);
			string timeStr=startDeadlineTime.ToString()+"-"+endDeadlineTime.ToString();
			
			occupyLabel.text=string.Format(TELocalization.Localize("UIFactionPK","4"),FactionPKData.GetManager().occupyFactionName)+"\nTime: "+timeStr;
			
		} 
	}
	
	/// <summary>
	/// Sets tipsLabel and fightIsOpen from the server time. isInvoke decides whether the one-second
	/// TimeChange repeat may be started.
	/// </summary>
	private void UpdateTime(bool isInvoke){
		int nowTime=TEServerTimer.Instance().CurrentRecordLocal();
		int surplusTime=FactionPKData.GetManager().surplusTime;
		// In every branch the close time ends up as the larger of surplusTime and
		// occupyFactionEndTime; for example, surplus 5000 and end 6000 give 6000.
		if(FactionPKData.GetManager().occupyFactionGMID==0||(FactionPKData.GetManager().occupyFactionGMID>0&&FactionPKData.GetManager().occupyFactionEndTime>=surplusTime)){
			surplusTime=Mathf.Max(surplusTime,FactionPKData.GetManager().occupyFactionEndTime);
		}
		//大于就是关闭
		if (nowTime >= surplusTime) {
			if(FactionPKData.GetManager().occupyFactionGMID>0){
				JalralinDeBuger.Log("被占领的祭坛还原");
			}
			
			string timeString=JalralinDirector.timeRecentlyToString(FactionPKData.GetManager().occupyFactionEndTime-nowTime);
			tipsLabel.text=string.Format(TELocalization.Localize("UIFactionPK","8"),timeString);
			CancelInvoke("TimeChange");
			fightIsOpen = true;
			JalralinDeBuger.Log("进入下一次开启时间");
		} else {
			// Occupied but not yet closed: the occupier's name is shown and fighting is off.
			if(FactionPKData.GetManager().occupyFactionGMID>0){
				
				tipsLabel.text=string.Format(TELocalization.Localize("UIFactionPK","16"),FactionPKData.GetManager().occupyFactionName);
				fightIsOpen = false;
			}else{
				// 在开启时间之前或者战斗结束时间之后
				string startTimeLabel=null;
				// Before the start it counts down to the start, after the end it counts down to
				// the close time, and between the two the window is open and shows the remaining
				// time.
				if (nowTime < FactionPKData.GetManager().occupyFactionStartTime) {
					startTimeLabel = JalralinDirector.timeRecentlyToString(FactionPKData.GetManager().occupyFactionStartTime-nowTime);
				} else if (nowTime > FactionPKData.GetManager().occupyFactionEndTime) {
					startTimeLabel = JalralinDirector.timeRecentlyToString(surplusTime-nowTime);
				}else{
					fightIsOpen = true;
					string endTime=JalralinDirector.timeRecentlyToString(FactionPKData.GetManager().occupyFactionEndTime-nowTime);
					
					tipsLabel.text=string.Format(TELocalization.Localize("UIFactionPK","8"),endTime);
					
					if(FactionPKData.GetManager().occupyFactionGMID>0){
						
						JalralinDeBuger.Log("在祭坛开启中");
					}
				}
				if(startTimeLabel!=null){
					fightIsOpen = false;
					tipsLabel.text=string.Format(TELocalization.Localize("UIFactionPK","10"),startTimeLabel);
					// TimeChange passes false, so the ticker's own calls never stack another
					// InvokeRepeating.
					if(isInvoke){
						InvokeRepeating("TimeChange",1,1);
					}
					
				}
				
			}
			
		}
	}
	
	/// <summary>
	/// Named target for InvokeRepeating and CancelInvoke in UpdateTime and CloseUI.
	/// </summary>
	void TimeChange(){
		UpdateTime(false);
	}
	
	/// <summary>
	/// Acts only when nobody occupies the altar, and only inside the open window. While matching,
	/// the countdown text keeps tipsLabel.
	/// </summary>
	public void UpdateEndTime(){
		if(FactionPKData.GetManager().occupyFactionGMID>0){
			return;
		}
		int nowTime=TEServerTimer.Instance().CurrentRecordLocal();
		if(nowTime> FactionPKData.GetManager().occupyFactionStartTime && nowTime<FactionPKData.GetManager().occupyFactionEndTime){
			int time=FactionPKData.GetManager().occupyFactionEndTime-nowTime;
			string timeString=JalralinDirector.timeRecentlyToString(time);
			if(!isMatch){
				tipsLabel.text=string.Format(TELocalization.Localize("UIFactionPK","8"),timeString);
			}
			// With under 3 seconds left, FightTimeEnd is scheduled one second after the end; for
			// example, time 2 gives a 3 s delay.
			if(time<3){
				Invoke("FightTimeEnd",time+1);
			}
			
		}
	}
	
	/// <summary>
	/// If a match is still running, PressPK sends the cancel request because isMatch is true; the
	/// labels are then rebuilt and the ticker may restart.
	/// </summary>
	void FightTimeEnd(){
		if(isMatch){
			PressPK();
		}
		UpdateTime(true);
		
	}
	
	// 点击规则
	public void PressRule(){
		// Blocked while matching, like the reward and close actions.
		if(isMatch){
			TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIFactionPK","17"));
			return;
		}
		InstanceSecond();
	}
	
	/// 点击奖励记录
	public void PressRewardInfo(){
		if(isMatch){
			TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIFactionPK","17"));
			return;
		}
		// The reward record window opens only while the altar is occupied.
		if (!FactionPKData.GetManager().isOccupy) {
			TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIFactionPK","18"));
			return;
		}
		TEScene nextScene = TESceneMagBase.GetManager().GetCurrentScene();
		
		TEWindowManager.OpenWindow(nextScene, "FactionPK/FUI", TEWindow.WindowLayer.SubWindow, null,WindowModel.FLeaderboard);
		JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("FactionPK", "查看奖励记录");
	}
	
	/// 点击战斗
	public void PressPK(){
		// isMatch is not cleared here; EndPK clears it, or MatchingTimer does when it reaches
		// zero.
		if (isMatch) { //取消匹配
			FactionPKService.GetManager().sendUnionBattleEnded();
			JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("FactionPK", "取消匹配");
			return;
		}
		
		// Players without a faction (GMID of 0 or less) get only a message.
		if (JalralinAccount.Manager().MyInfo.FactionGMID <= 0) {
			JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("FactionPK", TELocalization.Localize("UIFactionPK","6"));
			TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIFactionPK","6"));
			
			return;
			
		}
		
		// A stored union gets the reward claim if it is unclaimed, using the same timestamp test
		// as OpenUIShowLabel. Otherwise it gets message 12, and only a non-stored union starts a
		// match.
		if (FactionPKData.GetManager().MyUnionInStored()) {
			bool statue=false;
			string timeStamp=FactionPKData.GetManager().unionRewardGetStatue[2];
			if(int.Parse(timeStamp)<FactionPKData.GetManager().occupyFactionStartTime){
				statue=true;
			}
			if(statue){
				Wait.startWait(TELocalization.Localize("UIActivity","37"));
				// Claims with type 2, the same index the timestamp checks read.
				TEServerAPI.UnionBattleRankGetRewardAPI(JalralinAccount.Manager().UserID,2,UnionBattleRankGetRewardCalled);
				JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("FactionPK", "招募美杜莎");
				TEMusicManger.addMusicEffect(TEAudioType.Function, "FPK_Recruit", false);
			}else{
				JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("FactionPK", TELocalization.Localize("UIFactionPK","12"));
				TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIFactionPK","12"));
				return;
			}
			
		}else{
			JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("FactionPK", "点击开始战斗");
			StartPK();
		}
		
	}
	/// <summary>
	/// On response code 1, reads the type at index 15, the reward JSON at index 0 and the time at
	/// index 8. Storing the time marks the reward claimed for later checks; the reward is then
	/// granted and the recruit effect plays. Any other code only closes the wait indicator.
	/// </summary>
	void UnionBattleRankGetRewardCalled(TEOperationCode code, TEResponse response){
		Wait.stopWait(true);
		if(response.responseCode==1){
			int type=(int)response.responseData[15];
			string ro=(string)response.responseData[0];
			int time=(int)response.responseData[8];
			FactionPKData.GetManager().unionRewardGetStatue[type]=time.ToString();
			
			JsonData tempObject=JsonMapper.ToObject(ro);
			ActivityManger.Instance().GetRewardobjectFromServer(tempObject,false,"工会战奖励",true);
			pkInfoLabel.text=TELocalization.Localize("HeroBearUI","3");
			RecruitHero();
		}
	}
	// 战胜
	void OnFactionPKWin(EventId eve,EventBase eventData){
		
		// Events that arrive while the panel is inactive are ignored.
		if(this.gameObject.activeSelf){
			ShowOccupy(true);
			if (FactionPKData.GetManager().MyUnionInStored()) {
				bool statue=false;
				string timeStamp=FactionPKData.GetManager().unionRewardGetStatue[2];
				if(int.Parse(timeStamp)<FactionPKData.GetManager().occupyFactionStartTime){
					statue=true;
				}
				if(statue){
					pkInfoLabel.text=string.Format(TELocalization.Localize("HeroBearUI","2"),thisTimeData.Name);
				}else{
					pkInfoLabel.text=TELocalization.Localize("HeroBearUI","3");
				}
				// Needs _currentHero to be loaded, since StoneRemove frees its stone.
				StoneRemove();
			}
			
		}
		
	}
	// 由占用变成没有
	void OnFactionPKOccupyEnd(EventId eve,EventBase eventData){
		// Occupation ended: labels refresh with the bonus flag, the hero reloads and the crystals
		// are resized.
		if(this.gameObject.activeSelf){
			OpenUIShowLabel(true);
			LoadHero();
			UpdateSparEffect();
		}
		
	}
	
	// 开始PK
	void StartPK(){
		// The wait indicator stays up until OnPKBack runs.
		Wait.startWait(TELocalization.Localize("UIArenaLabel","40"));
		FactionPKService.GetManager().SendFactionPK(OnPKBack);
		
	}
	
	void OnPKBack(TEOperationCode code, TEResponse response){
		Wait.stopWait(true);
		// Success starts the countdown, plays ball animation 1 and a looping match sound, and
		// places the matching effect. Failure zeroes the local EnergyCount and shows the server's
		// debug text.
		if(response.responseCode==1){
			StartMatching();
			_ball.SetAnimation(1);
			TEMusicManger.addMusicEffect(TEAudioType.Function, "FPK_Match",true);
			
			// 匹配开始加一个粒子特效
			TEEffectCtrl.Manager().MakeEffect("FMatching",0,new Vector3(0.2f,0.18f,3),new Vector3(1,1,1),new Vector3(0,0,0));
		}else{
			FactionData.Manager().GetMyFactionInfo.EnergyCount = 0;
			JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("FactionPK", response.responseDebug);
			TEPublicFunc.AddFlySpriteAndLabel(response.responseDebug);
		}
	}
	
	// 结束PK type=0点击取消匹配 type=1匹配失败 type=2匹配成功
	public void EndPK(int statue){
		isMatch=false;
		pkInfoLabel.text=TELocalization.Localize("UIFactionPK","5");
		matchTime= -1;
		TEMusicManger.StopMusicEffect("FPK_Match");
		MatchingTimer();
		
		if (statue == 0) {
			JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("FactionPK", "点击取消匹配");
			TEEffectCtrl.Manager().FreeParticle("FMatching",0);
			_ball.SetAnimation(0);
		} else if (statue == 1) { // 失败
			TEEffectCtrl.Manager().FreeParticle("FMatching",0);
			_ball.SetAnimation(0);
			// After 0.1 s, ShowEffect grants one energy point unless the altar is occupied.
			Invoke("ShowEffect",0.1f);
		} else if (statue==2) { //成功
			JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("FactionPK", "匹配成功，进入战斗");
			JalralinDirector.dirShared._teCounter.CounterUserFactionPK();
			TEEffectCtrl.Manager().MakeEffect("FMSucc",0,new Vector3(52,-251,0),new Vector3(100,100,100),new Vector3(0,180,0));
			_ball.SetAnimation(3);
			// Leaves 1.3 s for the success effect and ball animation 3 before EnterBattle.
			Invoke("EnterBattle",1.3f);
			
		}
	}
	/// <summary>
	/// Marks a pending crystal animation and plays it right away through GenEnergySpar.
	/// </summary>
	void ShowEffect(){
		if(!FactionPKData.GetManager().isOccupy){ 
			FactionData.Manager().AddEnergy(1);
			PlayeEnergyEffect(1);
			JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("FactionPK", TELocalization.Localize("UIFactionPK","15"));
			TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIFactionPK","15"));
		}
	}
	
	//进入战斗
	void EnterBattle(){
		_ball.SetAnimation(0);
		TEEffectCtrl.Manager().FreeParticle("FMatching",0);
		TEEffectCtrl.Manager().FreeParticle("FMSucc",0);
		enterBattleMateStart();
	}
	
	// 进入战斗初始化
	private void enterBattleMateStart() {
		TEScene nextScene = TESceneMagBase.GetManager().GetCurrentScene();
		// backLoading sets the loading window's param to 1. After 0.5 s, EnterRaceWars closes this
		// panel and loads the Fight state with -11.
		TEWindowManager.OpenWindow(nextScene, "Loading/ui", TEWindow.WindowLayer.Dialog,new TEWindowManager.OpenWindowCallback(backLoading), WindowModel.Loding_UI);
		
		Invoke("EnterRaceWars",0.5f);
		
		EntranceEffectEvent tempEvent = new EntranceEffectEvent(this.transform, Vector3.zero, new Vector3(1,1,1),"PanelEffect", "UI/Arena/PanelEffect");
		ClientEvent.singleton().sendEvent(EventId.PathEffect,tempEvent);
		
	}
	
	private void backLoading(TEWindow win){
		loading sc = win.GetComponent<loading>();
		sc.SetParam(1);
	}
	
	void EnterRaceWars(){
		TEPublicFunc.CloseWindow("FightEnter_ui");
		TEPublicFunc.CloseWindow(this.gameObject);
		TESceneMagBase.GetManager().LoadSceneByState(TESceneMagBase.SceneState.Fight,-11);
	}
	
	private void PlayeEnergyEffect(int count){
		
		FactionPKData.GetManager().isEnergySpar=true;
		GenEnergySpar();
	}
	
	/// <summary>
	/// Any earlier timer is cancelled first so that only one repeat runs. The first tick fires at
	/// once and shows 31.
	/// </summary>
	void StartMatching(){
		
		if(IsInvoking("MatchingTimer")){
			CancelInvoke("MatchingTimer");
		}
		InvokeRepeating("MatchingTimer",0,1);
		matchTime=31;
		pkInfoLabel.text=TELocalization.Localize("UIFactionPK","19");
		isMatch=true;
	}
	
	/// <summary>
	/// Shows 31 down to 1 on successive ticks; at 0 it ends matching locally and shows the time
	/// left until occupyFactionEndTime.
	/// </summary>
	void MatchingTimer(){
		if (matchTime > 0) {
			string tempString=matchTime+ (string.Empty);
			tipsLabel.text=string.Format(TELocalization.Localize("UIFactionPK","13"),tempString);
		} else {
			pkInfoLabel.text=TELocalization.Localize("UIFactionPK","5");
			
			int nowTime=TEServerTimer.Instance().CurrentRecordLocal();
			string timeString=JalralinDirector.timeRecentlyToString(FactionPKData.GetManager().occupyFactionEndTime-nowTime);
			tipsLabel.text=string.Format(TELocalization.Localize("UIFactionPK","8"),timeString);
			isMatch=false;
			CancelInvoke("MatchingTimer");
		}
		matchTime--;
	}
	
	#region 加载美杜沙
	/// <summary>
	/// If the player's own faction occupies the altar and the reward is already claimed, no hero is
	/// loaded. Otherwise the hero model is placed under HeroCameraRoot. It plays its walk sound, or
	/// defers it if the clip is not ready, and is freed for the occupier and stoned for everyone
	/// else.
	/// </summary>
	public void LoadHero(){
		
		if (FactionPKData.GetManager().isOccupy && FactionPKData.GetManager().occupyFactionGMID == JalralinAccount.Manager().MyInfo.FactionGMID) { 
			bool statue=false;
			string timeStamp=FactionPKData.GetManager().unionRewardGetStatue[2];
			if(int.Parse(timeStamp)<FactionPKData.GetManager().occupyFactionStartTime){
				statue=true;
			}
			if(!statue){
				return;
			}
		}
			
		
		TECityRoleManager.Manger().MoveToUIShowHero(heroIcon.Find("HeroCameraRoot"),new Vector3(0.16f,-0.27f,5),new Vector3(0,-180,0),new Vector3(1,1,1),
		                                            heroParam.keyname, tRoleAnim.kRoleAnimUIIdle,delegate(UnityEngine.Object asset) {
			_currentHero = (CityHero)asset;
			AudioClip clip = _currentHero.GetAudioClipByTpe(JalralinCityRole.tCharactorCitySoundType.walk,-1);
			if(clip!=null){
				TEMusicManger.PlaySoundEffect(clip,false);
			}else{
				_currentHero.SetDelayPlay(JalralinCityRole.tCharactorCitySoundType.walk);
			}
			
			if (FactionPKData.GetManager().isOccupy && FactionPKData.GetManager().occupyFactionGMID == JalralinAccount.Manager().MyInfo.FactionGMID) { 
				_currentHero.FreeStone(false,delegate {
					
				});
			}else{
				_currentHero.ChangeStone(false);
			}
		});
	}
	
	#endregion
	
	#region 内置弹出框
	private UILabel infoLabel;
	//spec tip弹出
	private void InstanceSecond(){
		
		secondLayer.gameObject.SetActive(true);
		JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("FactionPK", "查看挑战规则");
		
		// The label is looked up and filled only on the first open; later opens reuse that text.
		if(infoLabel==null){
			infoLabel=secondLayer.Find("root/HeroDescribe/Label").GetComponent<UILabel>();
			infoLabel.text=string.Format(TELocalization.Localize("UIFactionPK","7"),thisTimeData.Name);
		}
	}
	public void CloseSecond(){
		secondLayer.gameObject.SetActive(false);
	}
	
	#endregion
	/// <summary>
	/// 更新碎片特效
	/// </summary>
	private void UpdateSparEffect(){
		int myEnergy=0;
		if(FactionData.Manager().GetMyFactionInfo!=null){
			myEnergy= FactionData.Manager().GetMyFactionInfo.EnergyCount;
		}
		
		int sparNumber=10;
		int allNumber=thisTimeData.Ballnumber;
		if (myEnergy > allNumber) {
			myEnergy=allNumber;
		}
		
		if(isLoadSparFinish){
			int need=myEnergy/(allNumber / sparNumber)+1;
			float value=myEnergy % (allNumber / sparNumber) * 1f / (allNumber / sparNumber)*(0.5f);
			for (int i = 0; i < fSparCount; ++i) {
				GameObject oneSpark = saveSpar[i];
				if(i<need){
					oneSpark.SetActive(true);
				}else{
					// Crystals past need are skipped, not hidden, so they keep whatever state they
					// had.
					continue;
				}
				oneSpark.transform.localPosition = Vector3.zero;
				oneSpark.transform.localScale = Vector3.one;
				oneSpark.transform.localEulerAngles = Vector3.zero;
				
				foreach (Transform tran in oneSpark.transform.GetComponentsInChildren<Transform>(true)) {
					MeshRenderer mesh = tran.GetComponent<MeshRenderer>();
					if (mesh != null) {
						tran.gameObject.SetActive (true);
						// Renderer.material returns a per-renderer material instance, so each
						// crystal keeps its own fill value.
						Material mat = mesh.material;
						
						float setValueNum=0.5f;
						if(i+1==need){
							setValueNum=value;
						}
						mat.SetFloat("_Vaule",setValueNum );
						
					}
					else {
						//设置粒子图片大小
						tran.gameObject.SetActive (true);
						ParticleSystem particleSys= tran.GetComponent<ParticleSystem>();
						if(particleSys!=null){
							float valueP=0.15f;
							float value1=myEnergy % (allNumber / sparNumber) * 1f / (allNumber / sparNumber)*(0.15f);
							if(i+1==need){
								valueP=value1;
							}
							particleSys.startSize=valueP;
						}
						
					}
				}

				
			}
		}
		
	}
	
	
	/// <summary>
	/// The effect and the stone release are bracketed by CloseCameraEvent(true), and
	/// CloseCameraEvent(false) runs once FreeStone calls back.
	/// </summary>
	private void StoneRemove(){
		CloseCameraEvent(true);
		TEEffectCtrl.Manager().MakeEffect("StoneEnd",0,new Vector3(0,-95,630),new Vector3(85,85,85),Vector3.zero);
		
		_currentHero.FreeStone(true,delegate {
			CloseCameraEvent(false);
		});
		
	}
	
	private void RecruitHero(){
		
		TEEffectCtrl.Manager().MakeEffect("RecruitHero",0,new Vector3(0,-106,420),new Vector3(50,50,50),Vector3.zero);
		
		// Raises the hero to local Y 300 over 2 seconds with DOTween.
		_currentHero.transform.DOLocalMoveY(300,2);
		
	}
	
	
	/// <summary>
	/// Clearing the shared flag first makes each request play the animation once.
	/// </summary>
	private void GenEnergySpar(){
		if (FactionPKData.GetManager().isEnergySpar) {
			FactionPKData.GetManager().isEnergySpar=false;
			CloseCameraEvent(true);
			StartCoroutine(PlayEnergySpar());
		}
	}
	
	/// <summary>
	/// Timeline: FMFinish at 0 s, then the boom sound and FMFinishSpar at 1 s, then the crystal
	/// resize and CloseCameraEvent(false) at 2 s.
	/// </summary>
	private IEnumerator PlayEnergySpar(){
		TEEffectCtrl.Manager().MakeEffect("FMFinish",0,new Vector3(0,0,0),new Vector3(100,100,100),new Vector3(0,0,0));
		yield return new WaitForSeconds(1);
		TEMusicManger.addMusicEffect(TEAudioType.Function, "FPK_Boom", false);
		
		TEEffectCtrl.Manager().MakeEffect("FMFinishSpar",0,new Vector3(0,-198,0),new Vector3(100,100,100),new Vector3(0,0,0));
		yield return new WaitForSeconds(1);
		UpdateSparEffect();
		CloseCameraEvent(false);
	}
	/// <summary>
	/// Handler for FactionPK_EnergyC; shows energy over Ballnumber, for example 37/100.
	/// </summary>
	public void SetEnergyNumber(EventId eve, EventBase eventData){
		energyNumberLabel.text=FactionData.Manager().GetMyFactionInfo.EnergyCount + "/"+thisTimeData.Ballnumber;
	}
	/// <summary>
	/// Each second, refreshes thisTimeData and the energy label. The hero is stoned again only when
	/// the end time equals the current second exactly.
	/// </summary>
	public void SetNum(){
		thisTimeData = FactionPKData.GetManager().thisTimeData;
		energyNumberLabel.text=FactionData.Manager().GetMyFactionInfo.EnergyCount + "/"+thisTimeData.Ballnumber;
		
		long timeNow=TEServerTimer.Instance().CurrentRecordLocal();
		long occupyFactionStartTime=FactionPKData.GetManager().occupyFactionStartTime-timeNow;
		
		long surplusTime=FactionPKData.GetManager().surplusTime-timeNow;
		
		long occupyFactionEndTime=FactionPKData.GetManager().occupyFactionEndTime-timeNow;
		
		if(occupyFactionEndTime==0 && _currentHero!=null){
			_currentHero.ChangeStone(false);
		}
		
		
	}
}

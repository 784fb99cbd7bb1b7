/*
 * Keeps the client's hero training and recruitment state in step with the server. It works on the
 * shared hero list from JalralinConfig.shared and the CurrentTrainingC counter, and sends server
 * requests whose callbacks mostly do nothing. Polling goes refreshHeroTrainedTime, then
 * getLastTrainedTime, then HeroFinishTrained, then HeroUpdateStatusAPIAction. The instance comes
 * from getInstance, and its constructor subscribes OnLevel to account level-up events.
 */
using System.Collections.Generic;
using TEProtocol;
public class TEHeroManger
{
	//处理英雄英雄加速训练辅助类
	static TEHeroManger m_Instance;
	
	public TEHeroManger()
	{
		ClientEvent.singleton().registerEvent(EventId.UpLevel,OnLevel);
	}
	
	public static TEHeroManger getInstance()
	{
		if(m_Instance==null)
		{
			m_Instance=new TEHeroManger();
			return m_Instance;
		}
		return m_Instance;
	}
	
	/// <summary>
	/// Only heroes with InTrainedBuildID -1 follow the account level. Heroes set to 0 after
	/// training, or to a building id, keep their own level.
	/// </summary>
	private void OnLevel(EventId eve,EventBase eveData)
	{
		List<MyHeroInfo> list = JalralinConfig.shared.GetHeroInfo();
		foreach(MyHeroInfo temphero in list)
		{
			if(temphero.InTrainedBuildID==-1)
			{
				temphero.Level=JalralinAccount.Manager().Level;
			}
		}
	}
	
	~TEHeroManger()
	{
		m_Instance=null;
	}
	
	/// <summary>
	/// Remaining time is EndTraningTime - CurrentTrainingTime - potion production since
	/// UpdateTimeTraind. For example, 1000 - 400 - 100 = 500. The result can go negative once
	/// production overshoots, and callers treat any value of zero or less as finished. A
	/// CurrentTrainingTime of zero or less, including the -1 set on finish, means the hero is not
	/// training.
	/// </summary>
	public  int getLastTrainedTime(MyHeroInfo myHero,int CurrentTime,bool showProduce)
	{
		if(myHero.CurrentTrainingTime<=0) return 0;
		int lasttime =myHero.UpdateTimeTraind;
		int produceAll=MagicPotionManger.getInstance().getSpeedPotionProduceAll(PotionType.Pt_HeroTrainning,lasttime,CurrentTime,1);
		
		if(showProduce)
		{
			JalralinDeBuger.Log("ProduceAll:"+produceAll+",startTime:"+myHero.CurrentTrainingTime+",UpdateTimeTraind="+CurrentTime);
		}
		int lastTime=(int)myHero.EndTraningTime-(int)myHero.CurrentTrainingTime-produceAll;
		return lastTime;
	}
	
	public int getLastTrainedTime(MyHeroInfo myHero,int CurrentTime)
	{
		return getLastTrainedTime(myHero,CurrentTime,false);
	}
	
	
	///切换场景计时器修改方法
	public void UpdateCurrentHeroTraninedTime(int currentTime)
	{
		List<MyHeroInfo> list = JalralinConfig.shared.GetHeroInfo();
		foreach(MyHeroInfo hero in list)
		{
			if(hero.CurrentTrainingTime>0)
			{
				int produceAll=MagicPotionManger.getInstance().getSpeedPotionProduceAll(PotionType.Pt_HeroTrainning, hero.UpdateTimeTraind, currentTime, 1);
				hero.CurrentTrainingTime+=produceAll;
				hero.UpdateTimeTraind = currentTime;
				JalralinDeBuger.Log("ProduceAll:"+produceAll+",startTime:"+hero.CurrentTrainingTime+",UpdateTimeTraind="+currentTime);
			}
		}
	}
	
	/// <summary>
	/// Linear search by HeroStaticGMID. It returns the first match, or null when nothing matches.
	/// </summary>
	public MyHeroInfo getMyHeroInfoByID(int heroID)
	{
		MyHeroInfo tem=null;
		List<MyHeroInfo> list = JalralinConfig.shared.GetHeroInfo();
		foreach(MyHeroInfo temp in list)
		{
			if(temp.HeroStaticGMID==heroID)
			{
				tem=temp;
				break;
			}
		}
		return tem;
	}
	
	
	/// <summary>
	/// Finishes each training hero whose remaining time is zero or less, passing isFinish false so
	/// the server gets a status update. While TrainingUI is shown, the loop stops after the first
	/// finished hero and shows its level-up, leaving any others for a later call.
	/// </summary>
	public void refreshHeroTrainedTime()
	{
		List<MyHeroInfo> list=JalralinConfig.shared.GetHeroInfo();
		if(list==null) return;
		int CurrentTime=TEServerTimer.Instance().CurrentRecordLocal();
		for(int i=0;i<list.Count;i++)
		{
			MyHeroInfo tempHero=list[i];
			if(tempHero.CurrentTrainingTime>0)
			{
				int lastTime= getInstance().getLastTrainedTime (tempHero,CurrentTime);
				if(lastTime<=0)
				{
					HeroFinishTrained(tempHero,false);
					if(TrainingUI.m_instance!=null&&TrainingUI.m_instance.gameObject.activeSelf)
					{
						TrainingUI.m_instance.UpLevelScuuess(tempHero,false);
						break;
					}
				}
			}
		}
		if(TrainingUI.m_instance!=null&&TrainingUI.m_instance.gameObject.activeSelf)
		{
			TrainingUI.m_instance.UpdateSelectHeroTranindStatue (CurrentTime);
		}
	}
	
	/// <summary>
	/// Setting the three time fields to -1 makes other methods treat the hero as no longer
	/// training. The building is cleared through BuildingGM only when TrainingUI is closed;
	/// otherwise TrainingUI handles it. The training counter is clamped at zero so an extra finish
	/// cannot make it negative.
	/// </summary>
	public void HeroFinishTrained (MyHeroInfo tem, bool isFinish)
	{
		if(tem==null) return;
		tem.UpdateTimeTraind=-1;
		tem.EndTraningTime=-1;
		tem.CurrentTrainingTime=-1;
		if(TrainingUI.m_instance==null||!TrainingUI.m_instance.gameObject.activeSelf)
		{
			BuildingGM.Manager().ChangeTrainingHero(tem.HeroStaticGMID,null);
		}
		else
		{
			TrainingUI.m_instance.TrainingFinishHeroC(tem,true);
		}
		tem.InTrainedBuildID=0;
		tem.Level++;
		JalralinConfig.shared.CurrentTrainingC--;
		if(JalralinConfig.shared.CurrentTrainingC<0)
		{
			JalralinConfig.shared.CurrentTrainingC=0;
		}
		TEVigorManager.Manager().HeroUpLevel(tem);	//升级将升级的有可能的活力增加到主角上
		// With isFinish true, the hero is updated locally only and no status request is sent.
		if(!isFinish)
		{
			getInstance().HeroUpdateStatusAPIAction (tem);
		}
	}
	
	/// <summary>
	/// Recruits and unlocks a hero by its GMID. If no hero matches, it returns null and does only
	/// the optional server call and the SDK logging. The count excludes locked heroes and is taken
	/// before this hero is unlocked, so 0, 2 and 6 log the first, third and seventh hero.
	/// </summary>
	public MyHeroInfo HeroBearAction(int heroID,int InTrained,bool sendMsg)
	{	
		if(sendMsg)
		{
			TEServerAPI.HeroBuildAPI(JalralinAccount.Manager().UserID,heroID,new TEServerEvent.ServerEventDelegate(HeroBuildCalled));
		}
		MyHeroInfo tem=null;
		int countHeroCanPlay=0;
		List<MyHeroInfo> list =  JalralinConfig.shared.GetHeroInfo();
		foreach(MyHeroInfo temp in list)
		{
			if(temp.HeroStaticGMID==heroID)
			{
				tem=temp;
			}
			if(!temp.IsLock)
			{
				countHeroCanPlay++;
			}
		}	
		
		if(countHeroCanPlay==0)
		{
			TESDKManager.GetManager().SDKLog("1th_hero","playerID="+JalralinAccount.Manager().UserID.ToString());
		}
		else if(countHeroCanPlay==2)
		{
			TESDKManager.GetManager().SDKLog("3th_hero","playerID="+JalralinAccount.Manager().UserID.ToString());
		}
		else if(countHeroCanPlay==6)
		{
			TESDKManager.GetManager().SDKLog("7th_hero","playerID="+JalralinAccount.Manager().UserID.ToString());
		}
		if(tem!=null)
		{
			tem.UserID=JalralinAccount.Manager().UserID;
			tem.IsLock=false;
			tem.IsOverdue=false;
			tem.InTrainedBuildID=InTrained;
			// With InTrained -1, the hero takes the account level and the current Pj. The quality
			// Id packs Pz*100+Star, so an Id of 305 gives Pz 3 and Star 5.
			if(InTrained==-1)
			{
				tem.Level=JalralinAccount.Manager().Level;
				tem.Pj=FactionPKData.GetManager().thisTimeData.Pj;
				QualityInfo info=QualityData.Manager().GetCurrentInfoByQu(tem.Pj);
				tem.Pz=info.Id/100;
				tem.Star=info.Id-tem.Pz*100;
			}
			else
			{
				tem.Pz=1;
				tem.Star=1;
				tem.Pj=1;
			}
			
			// Vigor is cleared before UpdateVigor, so it is rebuilt from the newly set state. The
			// list is then re-sorted before the hero joins the fight team.
			tem.vigorBase.VigorSTime=0;
			tem.vigorBase.VigorCount=0;
			
			tem.vigorBase.UpdateVigor(tem);	//征召的时候更新活力
			
			JalralinConfig.shared.HeroSort();
			
			FightTeamManager.GetManager().AddNewHero(tem);
			tem.ResetParem();
		}
		return tem;
	}
	
	private void HeroBuildCalled(TEOperationCode code,TEResponse response)
	{}
	//普通训练
	public void HeroLVUpAction(MyHeroInfo my)
	{
		JalralinDirector.dirShared._teCounter.Counter_HeroTrain(my.KeyName+my.HeroID,my.Level,my.Star);
		TEServerAPI.HeroLVUpAPI(JalralinAccount.Manager().UserID,my.HeroStaticGMID,my.InTrainedBuildID,(int)my.CurrentTrainingTime,FactionPKData.GetManager().MyUnionInStored(),new TEServerEvent.ServerEventDelegate(HeroLVUpCalled));
	}
	//加速训练
	public void HeroSpeedLVUpAction(MyHeroInfo my,int clientTime)
	{
		TEPublicFunc.UpdateAllHeroParam();

		string pkPower=TEPublicFunc.getPKMaxPower();
		string heroPower=TEPublicFunc.getMaxPowerFromHeros();
		JalralinDirector.dirShared._teCounter.Counter_HeroSpeedTrain(my.KeyName+my.HeroID,my.Level,my.Star);
		TEServerAPI.HeroSpeedLVUpAPI(JalralinAccount.Manager().UserID,my.HeroStaticGMID,clientTime,pkPower,heroPower,my.vigorBase.VigorSTime,my.vigorBase.VigorCount,new TEServerEvent.ServerEventDelegate(HeroLVUpCalled));
	}
	//取消训练
	public void HeroCancelLVUpAction(MyHeroInfo my)
	{
		JalralinDirector.dirShared._teCounter.Counter_CancelTrain(my.KeyName+my.HeroID,my.Level,my.Star);
		TEServerAPI.HeroCancelLVUpAPI(JalralinAccount.Manager().UserID,my.HeroStaticGMID,new TEServerEvent.ServerEventDelegate(HeroLVUpCalled));
	}
	
	private void HeroLVUpCalled(TEOperationCode code,TEResponse response)
	{}
	
	/// <summary>
	/// The client time is read from TEServerTimer, which is the same clock refreshHeroTrainedTime
	/// uses.
	/// </summary>
	public void HeroUpdateStatusAPIAction(MyHeroInfo my)
	{
		TEPublicFunc.UpdateAllHeroParam();
		string pkPower=TEPublicFunc.getPKMaxPower();
		string heroPower=TEPublicFunc.getMaxPowerFromHeros();
		int clientTime=TEServerTimer.Instance().CurrentRecordLocal();
		TEServerAPI.HeroUpdateStatusAPI(JalralinAccount.Manager().UserID,my.HeroStaticGMID,clientTime,pkPower,heroPower,my.vigorBase.VigorSTime,my.vigorBase.VigorCount,new TEServerEvent.ServerEventDelegate(HeroUpdateStatusAPICalled));
	}
	
	private void HeroUpdateStatusAPICalled(TEOperationCode code,TEResponse response)
	{}
	
	public void HeroPZUpAction(MyHeroInfo my)
	{
		TEPublicFunc.UpdateAllHeroParam();

		string pkPower=TEPublicFunc.getPKMaxPower();
		string heroPower=TEPublicFunc.getMaxPowerFromHeros();
		TEServerAPI.HeroPZUpAPI(JalralinAccount.Manager().UserID,my.HeroStaticGMID,pkPower,heroPower,my.vigorBase.VigorSTime,my.vigorBase.VigorCount,new TEServerEvent.ServerEventDelegate(HeroPZUpCalled));
	}
	
	private void HeroPZUpCalled(TEOperationCode code,TEResponse response)
	{}
	
	/// <summary>
	/// Sends the order first, then mirrors it in the local team list. A hero not yet in the fight
	/// list is copied from the queue when both exist. A hero already there with FightPos above zero
	/// gets its position updated. Otherwise Remove is called with the queue entry.
	/// </summary>
	public void HeroTeamOrderAction(int GMID,int FightPos,int teamID=1)
	{
		string pkPower=TEPublicFunc.getPKMaxPower();
		TEServerAPI.HeroTeamOrderAPI(JalralinAccount.Manager().UserID,GMID,FightPos,pkPower,teamID,new TEServerEvent.ServerEventDelegate(HeroTeamOrderCalled));
		
		List<HeroTeam> list=FightTeamManager.GetManager().FightHeroByKind(teamID);
		HeroTeam tem=FightTeamManager.GetManager().QueueHeroByKind(teamID).Find(p=>p.Hero.HeroStaticGMID==GMID);
		if(list==null||list.Find(p=>p.Hero.HeroStaticGMID==GMID)==null)
		{
			if(list!=null&&tem!=null) list.Add(tem);
		}else if(FightPos>0)
		{
			list.Find(p=>p.Hero.HeroStaticGMID==GMID).HeroFightPos=FightPos;
		}
		else
		{
			list.Remove(tem);
		}
	}
	
	private void HeroTeamOrderCalled(TEOperationCode code,TEResponse response)
	{}
	
	
	public void HeroHearExtralSoul(int clientTime,int HeroID)
	{
		TEServerAPI.HeroHearExtralSoulAPI(JalralinAccount.Manager().UserID,clientTime,HeroID,new TEServerEvent.ServerEventDelegate(HeroHearExtralSoulCalled));
	}
	
	/// <summary>
	/// On success, the mj cost goes to UserMjOrFWB and the next free-draw time is stored. An Item
	/// key means the draw gave items, which go to the bag, and QH and QHCount are passed to the UI.
	/// Without it, QH is a hero GMID, and that hero is recruited locally with InTrained 0 and no
	/// server call, so it gets quality 1.
	/// </summary>
	private void HeroHearExtralSoulCalled(TEOperationCode code, TEResponse response)
	{
		if(response.responseCode==ResponseCODE.Success)
		{
	        int mjCost = (int)response.responseData[(byte)ParameterCode.mj];
        	int extralSoulTime = (int)response.responseData[(byte)ParameterCode.EndSlipFreeTime];
			FightManger.getInstance().FightData.HeroExtralSoulTime=extralSoulTime;
        	JalralinAccount.Manager().UserMjOrFWB(0, mjCost, "抽取英雄碎片");
			
			int heroGMID=0;
			int qh=0;
			int qhCount=0;
			if(response.responseData.ContainsKey((byte)ParameterCode.Item))
			{
				string items = (string)response.responseData[(byte)ParameterCode.Item];
				BagInfo.Manage().getEquipObjectFromServerBuy(items);
				qh=(int)response.responseData[(byte)ParameterCode.QH];
				qhCount=(int)response.responseData[(byte)ParameterCode.QHCount];
			}
			else
			{
				heroGMID=(int)response.responseData[(byte)ParameterCode.QH];
				getInstance().HeroBearAction(heroGMID,0,false);
			}
			//抽取成功回调
			if(UIHearBear.m_Instance!=null&&UIHearBear.m_Instance.gameObject.activeSelf)
			{
				UIHearBear.m_Instance.HeroHearExtralSoulBack(qh,qhCount,heroGMID>0);
			}
		}
	}
}

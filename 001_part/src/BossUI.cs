/*
 * Runs the world boss lobby window: boss health, the time window, the player's damage and attack
 * cost, a damage ranking and a reward list. While the window is enabled, it asks the server for
 * boss data every 3 seconds and redraws from the cached reply every second. It also shows the boss
 * model while enabled and removes it on disable. Each reply is a JSON array holding the boss data,
 * the ranking and the player data; the reply caches all three and redraws both the ranking and the
 * boss panel. Two tab buttons switch between the ranking and the drop list. Attacking sends a
 * fight request (paid while the cooldown runs), and AttackBossCalled opens a loading window and
 * enters the fight scene one second later.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using EldaTix;
public class BossUI : JalralinUICtrl 
{
	public UILabel			BossNameLB;
	public UILabel			BossBloodLB;
	public UIProgressBar	BossBloodPr;
	public UILabel			BossStartTimeLB;
	public UISprite			BossStatueSprite;
	public UILabel			BossAtkTimeLB;
	public Transform		BossIcon;
	public Transform 		FreeAtk;
	public Transform 		PurchaseAtk;
	public UILabel			PurchaseAtkLB;
	public UILabel			_myRanking;
	public UILabel			_myHurt;
	public GameObject 		m_BtnHurtRank;
	public GameObject 		m_BtnDrop;
	public GameObject		m_HurtList;
	public GameObject		m_HurtRankBg;
	public GameObject		m_RewardList;
	public GameObject 		m_HurtPress;
	public GameObject 		m_HurtNormal;
	public GameObject 		m_DropPress;
	public GameObject 		m_DropNormal;
	public UILabel			m_LblDrop;
	public UILabel			m_LblHurt;
	public GameObject 		m_Tip;
	public GameObject		m_BoosTip;
	/// <summary>
	/// The attack cost computed by the last refreshBossData; BtnAttack charges it when it is
	/// positive.
	/// </summary>
	private int				_needFwbSpeed;
	public TEWrapContent	_damageTableList;
	public Transform  		_rewardTableList;
	private JsonData		_BossData;
	private JsonData		_RankListData;
	private JsonData		_PlayerBossData;
	/// <summary>
	/// The ranking key list is flat, with two entries per row (the row key, then the damage as a
	/// string), so row i starts at i*2.
	/// </summary>
	private int 			_step = 2;
	private List<string> 	_bossModleList;
	private List<List<object>> _bossRewardList;
	/// <summary>
	/// Kept in the cache removed by OnDisable, and matched with the model key loaded in OnEnable.
	/// </summary>
	static JalralinResLoaderManager.OnSynDone re;
	
	public override void SynInspector ()
	{
		base.SynInspector();
		m_BtnHurtRank =  transform.Find("Camera/Root/PublicBG/title_/rank/btn_hurtrank/hurt_Rank").gameObject;
		m_BtnDrop = transform.Find("Camera/Root/PublicBG/title_/rank/btn_drop/drop").gameObject;	
		m_HurtList = transform.Find("Camera/Root/PublicBG/title_/rank/DamageList").gameObject;
		m_HurtRankBg = transform.Find("Camera/Root/PublicBG/title_/rank/rank_bg").gameObject;
		m_RewardList = transform.Find("Camera/Root/PublicBG/title_/achor/Reward").gameObject;
		m_HurtPress =m_BtnHurtRank.transform.Find("press").gameObject;	
		m_HurtNormal = m_BtnHurtRank.transform.Find("normal").gameObject;
		m_DropPress = m_BtnDrop.transform.Find("press").gameObject;
		m_DropNormal = m_BtnDrop.transform.Find("normal").gameObject;
		m_LblDrop  = m_BtnDrop.transform.Find("Label").GetComponent<UILabel>();
		m_LblHurt = m_BtnHurtRank.transform.Find("Label").GetComponent<UILabel>();
		m_Tip = transform.Find("Camera/Root/PublicBG/title_/achor/Tips").gameObject;
		m_BoosTip = m_Tip.transform.parent.Find("Label").gameObject;
		_rewardTableList=m_RewardList.transform.Find("UIGrid");
		_damageTableList = transform.Find("Camera/Root/PublicBG/title_/rank/DamageList/UIGrid").GetComponent<TEWrapContent>();
	}
	
	public override void Start ()
	{
		base.Start();
	}
	
	public override void Awake ()
	{
		base.Awake();
	}
	
	public override void OnDestroy ()
	{
		base.OnDestroy();
	}
	
	public override void InstanceSelf ()
	{
		UpdateSelf();

	}
	public override void UpdateSelf ()
	{
		
	}
	
	/// <summary>
	/// Pressing a tab that is already selected does nothing; otherwise ChangeContent(false) shows
	/// the damage ranking.
	/// </summary>
	public void HurtRank()
	{
		if(m_HurtPress.activeSelf)
		{
			return;
		}
		ChangeContent();
	
	}
	public void DropList()
	{
		if(m_DropPress.activeSelf)
		{
			return;
		}
		ChangeContent(true);
	}
	
	/// <summary>
	/// flag false selects the damage tab and flag true the drop list. Each pair of press and normal
	/// sprites is toggled in opposite ways, and the selected tab's label gets the [fcdf45] colour
	/// tag while the other gets [c3ab31].
	/// </summary>
	private void ChangeContent(bool flag = false)
	{
		m_Tip.SetActive(!flag);
		m_BoosTip.SetActive(flag);
		m_HurtNormal.SetActive(flag);
		m_HurtPress.SetActive(!flag);
		m_LblHurt.text = (!flag ?"[fcdf45]":"[c3ab31]") +  TELocalization.Localize("UIBossBattle","7");
		m_DropPress.SetActive(flag);
		m_DropNormal.SetActive(!flag);
		m_LblDrop.text = (!flag ?"[c3ab31]":"[fcdf45]")  + TELocalization.Localize("UIBossBattle","16");
		m_HurtList.SetActive(!flag);
		m_HurtRankBg.SetActive(!flag);
		m_RewardList.SetActive(flag);
	}
	
	void OnEnable()
	{
		// The data request starts at once and then repeats every 3 seconds. The redraw starts
		// after 0.5 seconds and repeats every second, so the countdown advances between replies;
		// refreshBossData returns early until the first reply arrives.
		InvokeRepeating("requestDamageList",0.0f,3.0f);
		InvokeRepeating("refreshBossData",0.5f,1.0f);
		TECityModelManager.Manager().LoadModel("m9000",BossIcon.transform,new Vector3(-18.8f, -177.3f, - 379.6f), new Vector3(25.4f, -156.4f, -  2.3f),new Vector3(85,85,80),9,delegate(Object asset) {
		});
		
	}
	
	void OnDisable()
	{
		CancelInvoke("requestDamageList");
		CancelInvoke("refreshBossData");
		// Built on first disable; it holds the same model key that OnEnable loads, so that exactly
		// that model is removed.
		if(_bossModleList == null)
		{
			_bossModleList = new List<string>();
			_bossModleList.Add("m9000");
		}
		TECityModelManager.Manager().RemvoeByKey(_bossModleList);
	}
	
	private void requestDamageList()
	{
		TEServerAPI.BossBattle_BossDataAPI(JalralinAccount.Manager().UserID, BossBattle_BossDataCalled);
	}
	
	private void BossBattle_BossDataCalled(TEProtocol.TEOperationCode code, TEResponse response)
	{
		if (response.responseCode == 1)
		{
			string data = (string)response.responseData[(byte)TEProtocol.ParameterCode.ValString];
			JsonData retJD = JsonMapper.ToObject(data);
			// Element 0 is the boss data, element 1 the ranking and element 2 this player's data;
			// both refresh calls read these cached fields.
			_BossData = retJD[0];
			_RankListData = retJD[1];
			_PlayerBossData = retJD[2];
			refreshDamageList();
			refreshBossData();
		}
		else if (response.responseCode == 2)
		{
			// Response code 2 shows the server's debug text as a floating tip.
			TEPublicFunc.AddFlySpriteAndLabel(response.responseDebug);
		}
	}
	
	public void refreshBossData()
	{
		if(_BossData == null)
		{
			return;
		}
		// Times here are whole-second records from the server timer; each part of the boss data is
		// a string and is parsed to int.
		int serverRecord = TEServerTimer.Instance().CurrentRecordLocal();
		int startTime = int.Parse((string)_BossData[0]);
		int endTime = int.Parse((string)_BossData[1]);
		int bossId = int.Parse((string)_BossData[2]);
		string bossRecord = (string)_BossData[4];
		string _overCheck = (string)_BossData[5];
		int total = 0;
		int record = 0;
		// The health record is split on "_" into groups of four; fields 1 and 2 of each group are
		// the remaining and maximum health. For example, two groups with 300/500 and 200/500 give
		// 500/1000, a bar at 0.5 and "50%", with the percentage cut down to a whole number.
		List<string> _ret = TEStaticDataManger.getInstance().splitByStr(bossRecord, "_");
		for(int i = 0; i < _ret.Count; i += 4)
		{
			int remain = int.Parse(_ret[i+1]);
			int max = int.Parse(_ret[i+2]);
			total += max;
			record += remain;
		}
		PveParam bossPveData = PveDataInfo.Instance().GetPveParam(bossId);
		BossNameLB.text = bossPveData.name; 
		BossBloodPr.value = record *1.0f/total;
		BossBloodLB.text = string.Format("{0}%", (int)(record*100.0f/total));
		

		// One day after TodayRecord. A start before that point shows both times relative to
		// TodayRecord with template "2"; a later start shows them relative to the next day with
		// template "3".
		int todayRecord = TEServerTimer.Instance().TodayRecord + 24 * 60 * 60;
		if(startTime < todayRecord)
		{ 
			string timestart = JalralinDirector.timeRecentlyToString(startTime - TEServerTimer.Instance().TodayRecord,2);
			string timeend = JalralinDirector.timeRecentlyToString(endTime - TEServerTimer.Instance().TodayRecord,2);	
			BossStartTimeLB.text = string.Format(TELocalization.Localize("UIBossBattle","2"),timestart,timeend);
		}
		else
		{
			string timestart = JalralinDirector.timeRecentlyToString(startTime - todayRecord,2);
			string timeend = JalralinDirector.timeRecentlyToString(endTime - todayRecord,2);
			BossStartTimeLB.text = string.Format(TELocalization.Localize("UIBossBattle","3"),timestart,timeend);
		}

	
		// A non-empty over flag shows Sprite_BossGL. Inside the start–end window the sprite is
		// hidden. In every other case Sprite_BossPL is shown.
		if(_overCheck.Length > 0)
		{
			BossStatueSprite.spriteName = "Sprite_BossGL";
			BossStatueSprite.MakePixelPerfect();
			BossStatueSprite.gameObject.SetActive(true);
		}
		else if(serverRecord >= startTime && serverRecord <= endTime)
		{
		
			BossStatueSprite.gameObject.SetActive(false);
		}
		else
		{
			BossStatueSprite.spriteName = "Sprite_BossPL";
			BossStatueSprite.MakePixelPerfect();
			BossStatueSprite.gameObject.SetActive(true);
		}
		
		// Player data holds the last attack time, the time the next free attack is allowed, and
		// the damage so far.
		int playerLastTime = (int)_PlayerBossData[0];
		int playerAtkTime = (int)_PlayerBossData[1];
		int playerDamage = (int)_PlayerBossData[2];
		// Damage recorded before this boss's start time belongs to an earlier round and is shown
		// as 0.
		if(playerLastTime < startTime)
		{
			playerDamage = 0;
		}
		string _damage = playerDamage.ToString ();
		// Large values show whole thousands; for example, 2500 shows as "2K".
		if(playerDamage >=1000)
		{
				_damage = string.Format("{0}K",playerDamage/1000);
		}
		
		_myHurt.text = string.Format(TELocalization.Localize("UIBossBattle","6"),_damage);
		// Seconds left until the next attack; when the cooldown is over, needFwb stays 0 and only
		// the free attack button shows.
		int coldTime = playerAtkTime - serverRecord;
		int needFwb = 0;
		if(coldTime > 0)
		{
			if(TKConfigurationRoot.Shared._verZone != 0)
				needFwb = TEStaticDataManger.FinishCDUseFWB(coldTime,3);
			else
				needFwb = TEProtocol.BaseArrayDef.WorldBossEnterFwb_Ver[(int)TKConfigurationRoot.Shared._verZone];
			
		}
		
		PurchaseAtk.gameObject.SetActive(needFwb > 0 );
		PurchaseAtkLB.text = needFwb.ToString();
		FreeAtk.gameObject.SetActive(needFwb == 0 );
		
		BossAtkTimeLB.gameObject.SetActive(false);
		if(coldTime > 0)
		{
			BossAtkTimeLB.text = string.Format(string.Format(TELocalization.Localize("UIBossBattle","10"),JalralinDirector.timeRecentlyToString (coldTime)));
		}
		else
		{
			BossAtkTimeLB.text = string.Empty;
		}
		_needFwbSpeed = needFwb;
		// The attack controls (two levels above PurchaseAtk) show only inside the time window
		// while the boss is not over, and the cooldown label only when attacking costs something.
		if(serverRecord >= startTime && serverRecord <= endTime && _overCheck.Length == 0)
		{
			PurchaseAtk.parent.parent.gameObject.SetActive(true);
			BossStartTimeLB.gameObject.SetActive(false);
			BossAtkTimeLB.gameObject.SetActive(needFwb > 0);
		}
		else
		{
			PurchaseAtk.parent.parent.gameObject.SetActive(false);
			BossStartTimeLB.gameObject.SetActive(true);
		}
		refreshBossReward(bossPveData.rewardId);
	}
	
	/// <summary>
	/// Runs on every redraw and reuses cells by name. Each cell is cloned from cell "0" when
	/// missing and placed 90 units to the right per index at y = 5. The list is stored for
	/// BtnSelectReward.
	/// </summary>
	void refreshBossReward(int rewardID)
	{
	    List<List<object>> items = ActivityManger.Instance().getRewardList(rewardID);
		Transform	template = _rewardTableList.transform.Find("0");
		for (int i = 0; i < items.Count; i++)
        {
	        List<object> goods = items[i];
			Transform tabelCell = _rewardTableList.Find(i+"");
			if(tabelCell == null)
			{
				tabelCell = ((GameObject)Instantiate(template.gameObject)).transform;
				tabelCell.parent = template.parent;
				tabelCell.name = ""+i;
				tabelCell.localScale = template.localScale;
			}
			tabelCell.localPosition = new Vector3(template.localPosition.x + 90*i,5,0.0f);
			tabelCell.gameObject.SetActive(true);
			GoodsInfo goodsInfo = null;
			if (goods[0].GetType().ToString().Equals("GoodsInfo"))
			{	
				goodsInfo = goods[0] as GoodsInfo;
			}
			TEPublicFunc.LoadGoodsByGoodsInfo(tabelCell.transform.Find("Icon"),goodsInfo,goods[1].ToString());
			
			UILabel countLB = tabelCell.Find("Num").GetComponent<UILabel>();
			countLB.text = "X"+goods[2];
			UISprite pzObj = tabelCell.Find("pz").GetComponent<UISprite>();
			pzObj.spriteName = "pz_1";
			pzObj.color = HeroInfoMan.GetPZColorByIndex((int)goods[3]);
			
			UILabel nameLB = tabelCell.Find("Name").GetComponent<UILabel>();
			nameLB.text = ""+ActivityManger.Instance().getRewardItemName(ref goods,true);
        }
		_bossRewardList = items;
	}
	
	public void BtnSelectReward()
	{
		if(_bossRewardList == null)
		{
			return;
		}
		// The clicked cell's name is its index into the reward list, as set in refreshBossReward.
		int index = int.Parse(UIButton.current.name);
		object goodsInfo = _bossRewardList[index][0] as object;
		
		// Type names choose the popup. A rune stone is handed to DescInfoUI through its static
		// field before the window opens.
		if(goodsInfo.GetType().ToString() == "RuneStoneParam")
	    {
			DescInfoUI.s_itemsObject = goodsInfo;
			TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();
	        TEWindowManager.OpenWindow(
				scene,
				"DescInfo/DescInfoUI",
				TEWindow.WindowLayer.Dialog,
				null,
				EldaTix.WindowModel.Desc_Info);
	    }
		else if(goodsInfo.GetType().ToString() == "GoodsInfo")
		{
			GoodsInfo info	=	(GoodsInfo) goodsInfo;
			// Writes the reward count into the GoodsInfo object itself so that the icon popup
			// shows it.
			info.Num = (int)_bossRewardList[index][2];
			// The Part value picks the ShowIcon mode: 8 gives 13, 4 gives 14, 5 to 7 give 15, and
			// every other part gives 7.
			if(info.Part == 8)//陷阱解锁道具
			{
				TEInstanceFunc.Instance().ShowIcon(this.transform,info,Vector3.zero,13);//陷阱解锁道具
			}
			else if(info.Part == 4)//宝石解锁道具
			{
				TEInstanceFunc.Instance().ShowIcon(this.transform,info,Vector3.zero,14);//宝石解锁道具
			}
			else if(info.Part >= 5 && info.Part <= 7)//阵法解锁道具
			{
				TEInstanceFunc.Instance().ShowIcon(this.transform,info,Vector3.zero,15);//阵法解锁道具
			}
			else
			{
				TEInstanceFunc.Instance().ShowIcon(this.transform,info,Vector3.zero,7);
			}
		}
	}

	public void refreshDamageList()
	{
		// Starts with the localized "not ranked" placeholder and replaces it with i+1 when a row's
		// player name equals the player's own name.
		_myRanking.text = string.Format(TELocalization.Localize("UIBossBattle","5"),TELocalization.Localize("UIArenaLabel","29"));
		JsonData keyList = _RankListData["key"];
		int dataLen = keyList.Count/_step;
		for(int i = 0; i < dataLen; i++)
		{
			if((string)_RankListData["value"][(string)keyList[i*_step]][1] == JalralinAccount.Manager().MyInfo.Name)
			{
				_myRanking.text = string.Format(TELocalization.Localize("UIBossBattle","5"),i + 1 + string.Empty);
			}
		}
        // The wrap list is built once, with 10 pooled items 55 units apart; later replies only
        // change its row count, and UpdateTeamItems fills each visible row.
        if (_damageTableList.GetDicItem.Count < 1)
        {
            _damageTableList.CreateItemsList(new Vector2(0, -55), 10, dataLen, new TEWrapContent.updateItem(UpdateTeamItems));
        }
        else
        {
            _damageTableList.RefreshList(dataLen);
        }
	}
	private void UpdateTeamItems(GameObject item, int index)
	{
		item.name = index.ToString();
		JsonData keyList = _RankListData["key"];
		JsonData valueList = _RankListData["value"];
		string nameStr = (string)keyList[index*_step];
		int hurt = int.Parse((string)keyList[index*_step + 1]);
		// The row key looks up the value entry, whose element 1 is the player name shown and
		// compared with the player's own name.
		JsonData pbInfo = valueList[nameStr];
		
		Transform oneTeam = item.transform;
		UILabel nameLB = oneTeam.Find("Name").GetComponent<UILabel>();
		UILabel rankLB = oneTeam.Find("Rank").GetComponent<UILabel>();
		UILabel damageLB = oneTeam.Find("Damage").GetComponent<UILabel>();
		UISprite headIcon = oneTeam.Find("Icon").GetComponent<UISprite>();
		Transform myName = oneTeam.Find("My");
		// The colour tier falls with rank: rows 0, 1 and 2 get tiers 5, 4 and 3, and every later
		// row gets 1. Only the top three also get the Sprite_HG1 to Sprite_HG3 badge.
		int pz = 5-index;
		if(pz < 3)
		{
			pz = 1;
		}
		rankLB.text = HeroInfoMan.GetPZStrColorByIndex(pz)+(index+1).ToString();
		
		if(index < 3)	
		{
			headIcon.spriteName ="Sprite_HG"+(index+1);
			headIcon.gameObject.SetActive(true);
		}
		else
		{
			headIcon.gameObject.SetActive(false);
		}
		
		string strHurt = hurt.ToString();
		if(hurt >=1000)
		{
			
			strHurt = string.Format("{0}K",hurt/1000);
		}
		
		
		
		
		damageLB.text = HeroInfoMan.GetPZStrColorByIndex(pz) + strHurt;
		
		string name = (string)pbInfo[1];

		nameLB.text = HeroInfoMan.GetPZStrColorByIndex(pz)+name;
		
		if(name == JalralinAccount.Manager().MyInfo.Name)
		{
			myName.gameObject.SetActive(true);
		}
		else
		{
			myName.gameObject.SetActive(false);
		}
	}
	
	public void BtnClose()
    {
        TEPublicFunc.CloseWindow(this.gameObject);
    }
	
	public void BtnAttack()
	{
		if(this._needFwbSpeed > 0)
		{
			// A paid attack is sent only if ManagerMoney succeeds in charging the cost; a free
			// attack also records the world boss behaviour counter.
			if(TEInstanceFunc.Instance().ManagerMoney(this.gameObject,"BtnClose",1,_needFwbSpeed))
            {
				FightManger.getInstance().sendBossBattleFightAction();
			}
		}
		else
		{
			FightManger.getInstance().sendBossBattleFightAction();
			JalralinDirector.dirShared._teCounter.CounterUserBehaviorWBOSS();
		}
	}
	
	public void AttackBossCalled()
	{
		TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();
        TEWindowManager.OpenWindow(
			scene,
			"Loading/ui",
			TEWindow.WindowLayer.Dialog,
			backLoading,
			EldaTix.WindowModel.Loding_UI);
		// The loading window opens first; one second later ShowLoadingUI closes this window and
		// loads the fight scene with argument -7.
		Invoke("ShowLoadingUI",1.0f);
		BossIcon.gameObject.SetActive(false);
	}
	
	void ShowLoadingUI()
	{
        BtnClose();
        EnterRaceWars();
	}
	
	void backLoading(TEWindow win)
	{
        loading loadNode = win.GetComponent<loading>();
        loadNode.SetParam(1);	
	}
	
	private void EnterRaceWars()
	{
		TESceneMagBase.GetManager().LoadSceneByState(TESceneMagBase.SceneState.Fight,-7);
	}
}

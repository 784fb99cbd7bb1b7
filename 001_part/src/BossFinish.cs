/*
 * Shows the result panel after a boss fight and returns the player to the city when it is closed.
 * InstanceSelf reads win or loss from the fight manager's finish message, plays a sound and starts
 * StartEndFinishAnimte, which sends the win or lose effect event and then marks the result as
 * ready to show. SetParam receives the battle result separately: the rank text, the exp and the
 * reward cells. Whichever of the two finishes second starts playerWinAnimate, and _isShowedResult
 * makes sure it runs once. A background press is accepted only after the result has arrived and
 * its reveal has finished, and it opens the loading window before switching scenes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using EldaTix;

public class BossFinish : JalralinUICtrl
{
	
	public Transform tWin;
	public Transform desReward;
	public Transform _Itemslist;				// resolve result goods
	public Transform _serverAttention;			// show nomal info to user
	private bool		_canClosePveWins;
	/// <summary>
	/// Becomes true 0.6 seconds after InstanceSelf, once the win or lose effect has been sent;
	/// SetParam starts the reward reveal only if this is already set.
	/// </summary>
	private bool		_canShowPveResult;
	private bool		_isShowedResult;
	/// <summary>
	/// True once the reward reveal has finished, or at once on a loss; OnPressBackGround clears it
	/// so that a second press is ignored.
	/// </summary>
	private bool _isClose;
	private int			_getExp;
	private	bool _IsWin = false;
	/// <summary>
	/// Static, so a value set before this window is instanced reaches InstanceSelf; SetParam resets
	/// it to 0 after using it.
	/// </summary>
	protected static int m_Damage;
	private bool m_IsHaveDamage;
	private JsonData _PlayerBossData;
	public override void Start ()
	{
		base.Start();
	}
	
	public override void Awake ()
	{
		base.Awake();
	}
	
	public override void OnDisable ()
	{
		base.OnDisable();
 	}
	
	public override void OnEnable ()
	{
		base.OnEnable();
	}
	
	public override void OnDestroy ()
	{
		base.OnDestroy();
	}
	
	public override void SynInspector ()
	{
		base.SynInspector();
		
		_Itemslist = transform.Find("Camera/Root/Win/Items/UIGrid");
		_serverAttention=transform.Find("Camera/Root/ServerChat");
		tWin = transform.Find("Camera/Root/Win");
		desReward = tWin.Find("Label");
	}
	
	public override void InstanceSelf ()
	{
		// Captures whether any damage was dealt; SetParam later uses this to choose the rank text.
		m_IsHaveDamage = m_Damage > 0 ? true : false;
		_canClosePveWins = false;
		_canShowPveResult = false;
		_isShowedResult = false;
		// The fight counts as a win when the finish message has at least one star, and only then
		// is the Win node shown.
		_IsWin = FightManger.getInstance().FinishMessage.star > 0;
		tWin.gameObject.SetActive(_IsWin);
		if (_IsWin)
		{
			TEMusicManger.addMusicEffect(TEAudioType.Function, "base_succeed", false);
		}
		else
		{
			TEMusicManger.addMusicEffect(TEAudioType.Function, "base_fail", false);
		}
		desReward.gameObject.SetActive(false);
		StartCoroutine(StartEndFinishAnimte());
	}
	
	public override void UpdateSelf ()
	{
	}
	
	void CloseWindows()
	{
		TEPublicFunc.CloseWindow(gameObject,true);
	}
	
	public override void OnPressBackGround ()
	{
		// Closing needs both a received result (SetParam) and a finished reveal; until then
		// background presses are ignored.
		if (!_canClosePveWins)
		{
			return;
		}
		
		if (!_isClose)
		{
			return;
		}
		_isClose = false;
		
    	Transform fightUI = TESceneMagBase.managerGameObject.transform.Find("TESceneMain/FightUI_ui");
        if (fightUI != null)
        {
			fightUI.GetComponent<UIBattle>().EffectRoot.gameObject.SetActive(false);
		}
		
		// The loading window opens now and covers the screen while ShowLoadingUI, one second
		// later, closes this window and loads the city.
		Invoke("ShowLoadingUI",1.0f);
		TEWindowManager.OpenWindow(
			TESceneMagBase.GetManager().GetCurrentScene(),
			"Loading/ui",
			TEWindow.WindowLayer.Dialog,
			backLoading,
			EldaTix.WindowModel.Loding_UI);
	}
	
	void backLoading(TEWindow win)
	{
		loading loadNode = win.GetComponent<loading>();
		loadNode.SetParam(1);	
	}
	
	void ShowLoadingUI()
	{
        CloseWindows();
        TEWindowManager.CloseGroupWindws("Fight");
    	TESceneMagBase.GetManager().LoadSceneByState(TESceneMagBase.SceneState.MyCity);
    	TESceneMagBase.GetManager().ShowCity(true);
		TESceneMagBase.GetManager().ShowMainUI(true);
		TESceneMagBase.GetManager().ShowScene(true);
		TESceneMagBase.GetManager().HideListener(true);
	}
	
	private IEnumerator StartEndFinishAnimte()
	{
		// The 0.1 + 0.5 second waits let the effect play; only after them may the reward reveal
		// start.
		yield return new WaitForSeconds(0.1f);
		
		Vector3 sameScale = new Vector3(100,100,100);		
		if (_IsWin)
		{
			EntranceEffectEvent Win = new EntranceEffectEvent(transform,new Vector3(0,140,0) ,sameScale,new Vector3(0,0,0),"Win","UIEFLanguage/BattleUI/Win");
			ClientEvent.singleton().sendEvent(EventId.PathEffect,Win);
		}
		else
		{
			EntranceEffectEvent lose = new EntranceEffectEvent(transform,new Vector3(0,160,0) ,sameScale,new Vector3(0,0,0),"lose","UIEFLanguage/BattleUI/lose");
			ClientEvent.singleton().sendEvent(EventId.PathEffect,lose);
		}
		yield return new WaitForSeconds(0.5f);
		_canShowPveResult = true;
		
		
		// If SetParam has not been called yet, the server notice stays up until it arrives;
		// otherwise the reveal starts here.
		if (!_canClosePveWins)
		{
			_serverAttention.gameObject.SetActive(true);
		}
		else if (!_isShowedResult)
		{
			JalralinDeBuger.Log("播放结束战斗中获得结果");
			_isShowedResult = true;
			StartCoroutine(playerWinAnimate());
		}
	}
	public static int Damage
	{
		get{return m_Damage;}
		set{ m_Damage = value;}
	}
	private void requestDamageList()
	{
		TEServerAPI.BossBattle_BossDataAPI(JalralinAccount.Manager().UserID, BossBattle_BossDataCalled);
	}
	
	/// <summary>
	/// Refreshes m_IsHaveDamage from the player entry (element 2 of the response), whose element 2
	/// is the damage; any response other than 1 leaves it false.
	/// </summary>
	private void BossBattle_BossDataCalled(TEProtocol.TEOperationCode code, TEResponse response)
	{
		m_IsHaveDamage = false;
		if (response.responseCode == 1)
		{
			String data = (String)response.responseData[(byte)TEProtocol.ParameterCode.ValString];
			JsonData retJD = JsonMapper.ToObject(data);
			_PlayerBossData = retJD[2];
			int damage = (int)_PlayerBossData[2];
			
			Debug.LogWarning(damage);
			m_IsHaveDamage = false;
			if(damage > 0) 
				m_IsHaveDamage = true;
		}
		else if (response.responseCode == 2)
		{
			m_IsHaveDamage = false;
		}
		
	}
	private IEnumerator playerWinAnimate()
	{
		
		Transform tWin = transform.Find("Camera/Root/Win");
		// The exp bar animates from the exp stored by SetParam, so the reveal must start after
		// SetParam.
		FightEndEXP expObj = transform.Find("Camera/Root/Win/Exp").GetComponent<FightEndEXP>();
		expObj.gameObject.SetActive(true);
		expObj.StartUpdate(_getExp,0);
		yield return new WaitForSeconds(0.2f);
		Transform desReward = tWin.Find("Label");
		TEPublicFunc.AlphaActionWithNode(desReward,0.2f,0.0f,1.0f);
		desReward.gameObject.SetActive(true);
		// Cells are looked up by the names "0", "1", … that SetParam gives them and are faded in
		// 0.2 seconds apart; with three cells, the reveal takes about 0.8 seconds including the
		// first wait.
		for (int i = 0; i < _Itemslist.childCount; i++)
		{
			Transform tabelCell = _Itemslist.transform.Find(""+i);
			tabelCell.gameObject.SetActive(true);
			TEPublicFunc.AlphaActionWithNode(tabelCell,0.2f,0.0f,1.0f);
			yield return new WaitForSeconds(0.2f);
		}
		_isClose = true;
	}
	public void SetParam(
			BattleFinishInfo battleFinishInfo
			)
	{
		_getExp = battleFinishInfo.exp;
		// Only the first result is applied; a later call updates only the stored exp.
		if (_canClosePveWins)
		{
			return;
		}
		JalralinDeBuger.Log("获得战斗结果了");
		_canClosePveWins = true;
		_isClose = false;
		_serverAttention.gameObject.SetActive(false);
		UILabel rank = transform.Find("Camera/Root/Label").GetComponent<UILabel>();
		rank.gameObject.SetActive(true);
		rank.text = battleFinishInfo.DeadheroID;
		
		// With no damage recorded, the rank label shows a localized message instead of the
		// DeadheroID text.
		if(!m_IsHaveDamage)
		{
			rank.text = TELocalization.Localize("UIBossBattle","18");
		}
		m_IsHaveDamage = false;
		m_Damage = 0;
		// A loss builds no reward cells and allows closing at once.
		if(!_IsWin)//失败无奖励
		{
			_isClose = true;
			return;
		}
		int index = -1;
		int offset = 100;
		
        for (int i = 0; i < battleFinishInfo.goodsInfo.Count; i++)
        {
	        // Each goods entry holds the item object at [0], the id at [1], the count at [2] and
	        // the quality index at [3].
	        List<object> goods = battleFinishInfo.goodsInfo[i];
			
			index ++;
			Transform tabelCell = _Itemslist.Find(""+index);
			// Missing cells are cloned from cell "0" and placed 100 units apart; for example,
			// index 2 goes to x = 200.
			if(tabelCell == null)
			{
				Transform template = _Itemslist.transform.Find("0");
				tabelCell = ((GameObject)Instantiate(template.gameObject)).transform;
				tabelCell.parent = template.parent;
				tabelCell.name = ""+index;
				tabelCell.localScale = Vector3.one;
				tabelCell.localPosition = new Vector3(offset*index,0,0); 
			}
			// Hidden here so that playerWinAnimate can reveal it later.
			tabelCell.gameObject.SetActive(false);
			GoodsInfo goodsInfo = null;
			// The item object is passed on only when it is a GoodsInfo; otherwise null goes in
			// together with the id string.
			if (goods[0].GetType().ToString().Equals("GoodsInfo"))
			{	
				goodsInfo = goods[0] as GoodsInfo;
			}
			TEPublicFunc.LoadGoodsByGoodsInfo(tabelCell.Find("Icon"),goodsInfo,goods[1].ToString(),true);
			
			UILabel tmplb = tabelCell.Find("Num").GetComponent<UILabel>();
			tmplb.text = "X"+goods[2];
			UISprite pzObj = tabelCell.Find("pz").GetComponent<UISprite>();
			pzObj.spriteName = "pz_1";
			pzObj.color = HeroInfoMan.GetPZColorByIndex((int)goods[3]);
			
			UILabel tmpName = tabelCell.Find("Name").GetComponent<UILabel>();
			tmpName.text = ActivityManger.Instance().getRewardItemName(ref goods,true);
				
        }
		// With no goods, the grid is hidden.
		_Itemslist.gameObject.SetActive(battleFinishInfo.goodsInfo.Count > 0);
		JalralinDeBuger.Log("播放结果:"+(_isShowedResult?1:0)+",播放结果开启:"+(_canShowPveResult?1:0));
		// The effect has already finished, so the reveal starts here.
		if (!_isShowedResult && _canShowPveResult)
		{
			_isShowedResult = true;
			StartCoroutine(playerWinAnimate());
		}
	}
}

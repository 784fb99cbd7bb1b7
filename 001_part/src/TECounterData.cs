/*
 * Collects gameplay statistics and sends them to the TalkingData game analytics SDK
 * (TalkingDataGA, TDGAAccount, TDGAVirtualCurrency, TDGAItem, TDGAMission). Until Init runs, most
 * public reporting calls are queued in _buffer. Each queued entry is a list whose first element is
 * the event name and whose remaining elements are the call's arguments. Init starts the SDK
 * session, turns queuing off and replays the queue in order through the same public methods. The
 * Counter* helpers that have bodies build a string-keyed attribute dictionary, often from the
 * current account info, and report it through OnEvent, so they share its queuing and enable
 * checks. A successful Login must come before SetLv has an account to update.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System;

//数据统计
public class TECounterData
{
    /// <summary>
    /// 是否是新用户
    /// </summary>
    public bool isNewUser = false;
   
	/// <summary>
	/// Created only by a successful Login and read by SetLv. While it is null, level updates are
	/// ignored.
	/// </summary>
	protected TDGAAccount m_account = null;
    /// <summary>
    /// Checked only on the live path, after a call has been queued. Queued calls are kept even
    /// while this is false, and Init sets it back to true before replaying them.
    /// </summary>
    public bool _enableTalkingData = true;
    /// <summary>
    /// 统计是否未初始化，若未初始化，则暂存统计信息
    /// </summary>
    private bool _toBuffer = true;
    /// <summary>
    /// 用于缓存统计数据的List
    /// </summary>
    private List<object> _buffer = new List<object>();

    /// <summary>
    /// _id and _step hold the guide step that Counter_NewGuider last began. -1 in both means no
    /// step has been begun since construction.
    /// </summary>
    private int _id = -1;
    private int _step = -1;

    static public string InServerVension = string.Empty;
    
    /// <summary>
    /// Init is meant to run once. It starts the SDK session, clears _toBuffer and then replays the
    /// queue. _toBuffer must be cleared before the loop: if it were still set, each replayed call
    /// would append to the list being iterated, and foreach throws when its list changes.
    /// </summary>
    public void Init()
    {
        _enableTalkingData = true;

        OnStart();
        _toBuffer = false;

        // The null check lets a second Init call pass: the first call sets the buffer to null at
        // its end.
        if (_buffer != null && _buffer.Count > 0)
        {
            // Each entry is the List<object> built by one queuing method, so the casts below must
            // match the order and types that method stores. For example, OnPurchase stores [name,
            // item, itemNumber, price], so buf[3] is the double price.
            foreach (List<object> buf in _buffer)
            {
                string eventName = (string)buf[0];

                // A queued SimStart calls OnStart a second time, because Init has already called
                // it once above.
                if (eventName == "SimStart")
                {
                    SimStart();
                }
                else if (eventName == "OnEnd")
                {
                    OnEnd();
                }
                else if (eventName == "OnKill")
                {
                    OnKill();
                }
                else if (eventName == "Login")
                {
                    // The player id and level come back out in the order Login stored them.
                    Login((int)buf[1], (int)buf[2]);
                }
                else if (eventName == "SetLv")
                {
                    SetLv((int)buf[1]);
                }
                else if (eventName == "OnReward")
                {
                    OnReward((double)buf[1], (string)buf[2]);
                }
                else if (eventName == "OnPurchase")
                {
                    OnPurchase((string)buf[1], (int)buf[2], (double)buf[3]);
                }
                else if (eventName == "OnUse")
                {
                    OnUse((string)buf[1], (int)buf[2]);
                }
                else if (eventName == "OnBegin")
                {
                    OnBegin((string)buf[1]);
                }
                else if (eventName == "OnCompleted")
                {
                    OnCompleted((string)buf[1]);
                }
                else if (eventName == "OnFailed")
                {
                    OnFailed((string)buf[1]);
                }
                else if (eventName == "OnEvent")
                {
                    OnEvent((string)buf[1], (Dictionary<string, object>)buf[2]);
                }
                else
                {
                    // Any name not matched above is only logged, and the loop goes on to the next
                    // entry.
                    JalralinDeBuger.Log("Counter Buffer出错!!!!");
                }
            }
            // After the loop the whole buffer is dropped. Every append in this class is guarded by
            // _toBuffer, which stays false from here on, so later calls never touch the null list.
            _buffer.Clear();
        }
        
        _buffer = null;
    }

    /// <summary>
    /// Before Init this only queues a start request. After Init it sends the session start
    /// directly.
    /// </summary>
    public void SimStart()
    {  
        if (_toBuffer)
        {
            _buffer.Add(new List<object>()
            {
                "SimStart"
            });
            return;
        }
        
		OnStart();
    }

   
	/// <summary>
	/// Opens the SDK session with the app id, passing the configured g_counterID as text in the
	/// second argument. It does nothing while _enableTalkingData is false.
	/// </summary>
	private void OnStart()
    {
        if (!_enableTalkingData)
        {
            return;
        }
		
		TalkingDataGA.OnStart("YOUR_TALKINGDATA_APP_ID", TKConfigurationRoot.Shared.g_counterID.ToString());
    }

    /// <summary>
    /// OnEnd and OnKill queue and return before Init, so nothing reaches the SDK until the queue is
    /// replayed.
    /// </summary>
    public void OnEnd()
    {
        if (_toBuffer)
        {
            _buffer.Add(new List<object>()
            {
                "OnEnd"
            });
            return;
        }

        if (!_enableTalkingData)
        {
            return;
        }
		
		TalkingDataGA.OnEnd();
    }
    
    public void OnKill()
    {
        if (_toBuffer)
        {
            _buffer.Add(new List<object>()
            {
                "OnKill"
            });
            return;
        }

        if (!_enableTalkingData)
        {
            return;
        }
		
		TalkingDataGA.OnKill();
    }

    /// <summary>
    /// Unlike the session methods, the queuing branch here does not return. The later _toBuffer
    /// check is what stops the call before Init. A PlayerID of 0 is still queued, but on replay it
    /// returns before any SDK call.
    /// </summary>
    public void Login(int PlayerID, int level)
    {
        if (_toBuffer)
        {
            _buffer.Add(new List<object>()
            {
                "Login",
                PlayerID,
                level
            });
        }

        if (PlayerID == 0)
        {
            return;
        }
        if (!_enableTalkingData)
        {
            return;
        }
		if (_toBuffer)
        {
            return;
        }
		
		
		// The account is set only when the host string for server index 1 is non-empty. Otherwise
		// m_account keeps its earlier value, which can be null, and SetLv then ignores levels.
		string host = TEPhotonClient.getGameServerHost(1);
        if (host.Length == 0)
        {
            return;
        }
        m_account = TDGAAccount.SetAccount(PlayerID.ToString());
		
        m_account.SetLevel(level);
		m_account.SetGameServer(host);
		m_account.SetAccountType(AccountType.REGISTERED);
		// The account name joins host, device memory size in MB and player id. For example, host
		// "s1", 2048 MB and id 77 give "s1_2048->77". The same text is written to the log below.
		m_account.SetAccountName(host + "_" + UnityEngine.SystemInfo.systemMemorySize.ToString() + "->" + PlayerID);
        JalralinDeBuger.Log("统计------Login--:" + host + "_" + UnityEngine.SystemInfo.systemMemorySize.ToString() + "->" + PlayerID);
    }

    /// <summary>
    /// Reaches the SDK only after Init and after a Login that created an account. Before Init the
    /// level is queued, and on replay a Login queued ahead of it supplies the account.
    /// </summary>
    public void SetLv(int level)
    {
        if (_toBuffer)
        {
            _buffer.Add(new List<object>()
            {
                "SetLv",
                level
            });
        }
        if (!_enableTalkingData)
        {
            return;
        }
		if (_toBuffer || m_account == null)
        {
            return;
        }
		
        m_account.SetLevel(level);
    }

    /// <summary>
    /// This call is not queued, so payments reported before Init are dropped. It sends a charge
    /// request and then at once its success for the same order id, so both are recorded together.
    /// </summary>
    public void OnPaymentSuccess(string orderID, string chargeName, double chargeNum, string moneyType, double needMoney, string platform)
    {
        if (!_enableTalkingData)
        {
            return;
        }
		if (_toBuffer)
        {
            return;
        }
		
        TDGAVirtualCurrency.OnChargeRequest(orderID,chargeName,chargeNum,moneyType,needMoney,platform);
        TDGAVirtualCurrency.OnChargeSuccess(orderID);
    }

    public void SetCoinNum(long num, string coinType)
    {
    }

    /// <summary>
    /// 统计虚拟货币获得
    /// </summary>
    /// <param name="chargeNum">获得的虚拟币数量</param>
    /// <param name="reason">获得虚拟币的原因说明</param>
    public void OnReward(double chargeNum, string reason)
    {
        // The queued entry is [name, amount, reason]; Init casts them back as double and string.
        if (_toBuffer)
        {
            _buffer.Add(new List<object>()
            {
                "OnReward",
                chargeNum,
                reason
            });
        }
        if (!_enableTalkingData)
        {
            return;
        }
		if (_toBuffer)
        {
            return;
        }
		
        TDGAVirtualCurrency.OnReward(chargeNum, reason);
    }

    /// <summary>
    /// 购买道具时统计
    /// </summary>
    /// <param name="item">购买的道具的名称</param>
    /// <param name="itemNumber">购买的数量</param>
    /// <param name="priceInVirtualCurrency">消耗的虚拟币数量</param>
    public void OnPurchase(string item, int itemNumber, double priceInVirtualCurrency)
    {
        // As in the other queuing methods, the queuing branch falls through. The second _toBuffer
        // check below keeps the call from reaching the SDK before Init.
        if (_toBuffer)
        {
            _buffer.Add(new List<object>()
            {
                "OnPurchase",
                item,
                itemNumber,
                priceInVirtualCurrency
            });
        }
        if (!_enableTalkingData)
        {
            return;
        }
		if (_toBuffer)
        {
            return;
        }
		
        TDGAItem.OnPurchase(item, itemNumber, priceInVirtualCurrency);
    }

    /// <summary>
    /// 道具使用时统计
    /// </summary>
    /// <param name="item">使用的道具名称</param>
    /// <param name="itemNum">使用的道具数量</param>
    public void OnUse(string item, int itemNum)
    {
        // Queued as [name, item, count]; replay passes them back to this method unchanged.
        if (_toBuffer)
        {
            _buffer.Add(new List<object>()
            {
                "OnUse",
                item,
                itemNum
            });
        }

        if (!_enableTalkingData)
        {
            return;
        }
		if (_toBuffer)
        {
            return;
        }
		
        TDGAItem.OnUse(item, itemNum);

    }

    /// <summary>
    /// 统计任务开始事件
    /// </summary>
    /// <param name="missionID">任务的ID或名称</param>
    public void OnBegin(string missionID)
    {
        // OnBegin, OnCompleted and OnFailed report missions by their string id, so begin and end
        // calls must use the same text to be paired.
        if (_toBuffer)
        {
            _buffer.Add(new List<object>()
            {
                "OnBegin",
                missionID
            });
        }

        if (!_enableTalkingData)
        {
            return;
        }
		if (_toBuffer)
        {
            return;
        }
		
        TDGAMission.OnBegin(missionID);
    }

    /// <summary>
    /// 统计任务完成事件
    /// </summary>
    /// <param name="missionID">任务的ID或名称</param>
    public void OnCompleted(string missionID)
    {
        if (_toBuffer)
        {
            _buffer.Add(new List<object>()
            {
                "OnCompleted",
                missionID
            });
        }
        if (!_enableTalkingData)
        {
            return;
        }
		if (_toBuffer)
        {
            return;
        }
		
        TDGAMission.OnCompleted(missionID);
    }

    /// <summary>
    /// 统计任务失败事件
    /// </summary>
    /// <param name="missionID">任务的ID或名称</param>
    public void OnFailed(string missionID)
    {
        if (_toBuffer)
        {
            _buffer.Add(new List<object>()
            {
                "OnFailed",
                missionID
            });
        }
        if (!_enableTalkingData)
        {
            return;
        }
		if (_toBuffer)
        {
            return;
        }
		
        // Every failure is sent with the same fixed reason string, whatever the caller's actual
        // cause.
        TDGAMission.OnFailed(missionID, "投降");
    }

    /// <summary>
    /// This is the common sink for every Counter* helper. The queue keeps the caller's dictionary
    /// by reference, so changes made to that dictionary before Init show up in the replayed event.
    /// </summary>
    public void OnEvent(string eventID, Dictionary<string, object> eventData)
    {
        if (_toBuffer)
        {
            _buffer.Add(new List<object>()
            {
                "OnEvent",
                eventID,
                eventData
            });
        }

        if (!_enableTalkingData)
        {
            return;
        }
		if (_toBuffer)
        {
            return;
        }
		
        TalkingDataGA.OnEvent(eventID, eventData);

    }

    /// <summary>
    /// 统计使用其它资源
    /// </summary>
    /// <param name="resKey"></param>
    public void OtherResOnReward(string resKey,int value,string log)
    {
        // The event id is "使用-" plus resKey. The single attribute packs log and value together;
        // for example, log "x" and value 5 give "x(5)".
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("event",log + "(" + value + ")");
        OnEvent("使用-" + resKey,dic);
    }

    /// <summary>
    /// 购买英雄
    /// </summary>
    /// <param name="heroName"></param>
    /// <param name="playerlv"></param>
    public void BuyHero(string heroName, int playerlv)
    {
        // Each hero name forms its own event id, and the player level is attached as an int.
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("playerLv",playerlv);
        OnEvent("购买英雄-" + heroName,dic);
    }

    /// <summary>
    /// 力量祭坛
    /// </summary>
    public void Counter_ExtralSoul(bool IsMJSoul,int Times,int Cost)
    {
        // Picks the label. With Cost above 0 the label carries the Times count, so IsMJSoul true
        // and Times 10 give "魔晶召唤10次". With Cost 0 or below a free label without a count is used.
        // The event id is fixed, so only this label and Cost tell the calls apart.
        Dictionary<string, object> dic = new Dictionary<string, object>();
        string eventItem = string.Empty;
        if (IsMJSoul)
        {
            if (Cost > 0)
            {
                eventItem = "魔晶召唤" + Times + "次";
            }
            else
            {
                eventItem = "免费魔晶召唤";
            }
        }
        else
        {
            if (Cost > 0)
            {
                eventItem = "符石召唤" + Times + "次";
            }
            else
            {
                eventItem = "免费符石召唤";
            }
        }
        dic.Add("Cost",Cost);
        dic.Add("event", eventItem);

		OnEvent("力量祭坛-",dic);
    }

    /// <summary>
    /// 合成
    /// </summary>
    public void Counter_MixSoul()
    {
        Dictionary<string, object> dic = new Dictionary<string, object>(); 
		dic.Add("title", "合成");
        OnEvent("Soul_Mix",dic);
    }
	

    /// <summary>
    /// 训练英雄
    /// </summary>
    public void Counter_HeroTrain(string cate, int lv, int star)
    {
        // cate is appended to the event id, so each category is counted as a separate event, with
        // lv and star as ints.
        Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add("lv",lv);
        dic.Add("star",star);
        OnEvent("训练英雄" + cate,dic);
    }
    /// <summary>
    /// 加速训练英雄
    /// </summary>
    public void Counter_HeroSpeedTrain(string cate, int lv, int star)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add("lv",lv);
        dic.Add("star",star);

        OnEvent("加速训练英雄"+cate, dic);
    }

    /// <summary>
    /// 取消训练英雄
    /// </summary>
    public void Counter_CancelTrain(string cate, int lv, int star)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add("lv",lv);
        dic.Add("star", star);
        OnEvent("取消训练英雄"+cate,dic);
    }

    /// <summary>
    /// 熔炉
    /// </summary>
    public void Counter_SparCreate(int times)
    {
        // SparCreate, SparReslove and SparStrength all report under "Spar_create" and differ only
        // in their title attribute.
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("title","熔炼:" + times + "次");
        OnEvent("Spar_create",dic);
    }
    /// <summary>
    /// 分解
    /// </summary>
    public void Counter_SparReslove()
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("title", "分解");
        OnEvent("Spar_create",dic);
    }
    /// <summary>
    /// 强化
    /// </summary>
    public void Counter_SparStrength(int qu)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("title","强化");
        // Quality values 1 to 4 each map to a name. Any other value sends the event without a "qu"
        // key.
        if (qu == 1)
        {
            dic.Add("qu","优秀");
        }
        else if (qu == 2)
        {
            dic.Add("qu","稀有");
        }
        else if (qu == 3)
        {
            dic.Add("qu","传奇");
        }
        else if (qu == 4)
        {
            dic.Add("qu","史诗");
        }
        OnEvent("Spar_create",dic);
    }
    /// <summary>
    /// 铁匠
    /// </summary>
    public void Counter_SmithyForge(int level)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("title","打造");
        // Here the level is sent as text through string concatenation, unlike lv in the hero
        // training events, which is an int.
        dic.Add("level",string.Empty + level);
        OnEvent("Smithy_forge",dic);
    }
 
    public void Counter_SmithySkip()
    {
        Dictionary<string, object> dic = new Dictionary<string, object>(); 
        dic.Add("title", "跳转");
        OnEvent("Smithy_Skip",dic);
    }
 
    public void Counter_FriendFreeGift()
    {
    }
    /// <summary>
    /// 切磋
    /// </summary>
    public void Counter_FriendFight()
    {
		Dictionary<string, object> dic = new Dictionary<string, object>(); 
        dic.Add("title", "切磋");
        OnEvent("Friend_Fight",dic);
    }
    /// <summary>
    /// 聊天
    /// </summary>
    public void Counter_FriendChat()
    {
		Dictionary<string, object> dic = new Dictionary<string, object>(); 
        dic.Add("title", "聊天");
        OnEvent("Friend_Chat",dic);
    }
    /// <summary>
    /// 移除
    /// </summary>
    public void Counter_FriendDelete()
    {
    }
    /// <summary>
    /// 添加
    /// </summary>
    public void Counter_FriendAdd()
    {
		Dictionary<string, object> dic = new Dictionary<string, object>(); 
        dic.Add("title", "添加");
        OnEvent("Friend_Add",dic);
    }
    /// <summary>
    /// 拜访
    /// </summary>
    public void Counter_FriendVisit()
    {
		Dictionary<string, object> dic = new Dictionary<string, object>(); 
        dic.Add("title", "拜访");
        // This call reports under the event id "Friend_Delete" with the title 拜访.
        OnEvent("Friend_Delete",dic);
    }
    /// <summary>
    /// 镶嵌
    /// </summary>
    public void Counter_RuneStoneEquip()
    {
		Dictionary<string, object> dic = new Dictionary<string, object>(); 
        dic.Add("title", "镶嵌");
        OnEvent("RuneStone_Equip",dic);
    }
    /// <summary>
    /// 药水
    /// </summary>
    public void Counter_PotionCreate(string potionName)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("title","制作药水");
        dic.Add("name",potionName);
        OnEvent("Potion_Create",dic);
    }

    /// <summary>
    /// CompletedTask and BeginTask pass the task id straight to the mission methods, so they follow
    /// the same queuing rules.
    /// </summary>
    public void CompletedTask(string finishTaskID)
    {
        OnCompleted(finishTaskID);
    }

    public void BeginTask(string finishTaskID)
    {
        OnBegin(finishTaskID);
    }

    public void Counter_SocialChat()
    {
		Dictionary<string, object> dic = new Dictionary<string, object>(); 
        dic.Add("title", "发送聊天");
        OnEvent("Social_Chat",dic);
    }
    /// <summary>
    /// 战报分享
    /// </summary>
    public void Counter_SocialReport()
    {
		Dictionary<string, object> dic = new Dictionary<string, object>(); 
        dic.Add("title", "查看战报");
        OnEvent("Social_Report",dic);
    }
    public void Counter_SocialRevenge()
    {
    }

    public void Counter_FightPve(string pveName,bool dif)
    {
		Dictionary<string, object> dic = new Dictionary<string, object>(); 
        dic.Add("title", pveName);

        // A true dif sends the hard label and false sends the easy label, under the same
        // "Fight_Pve" id.
        if (dif)
        {
            dic.Add("dif","困难");
        }
        else
        {
            dic.Add("dif","容易");
        }
        OnEvent("Fight_Pve",dic);
    }
    public void Counter_FightPvp()
    {
    }
    public void Counter_FightPvpPlunderMJ(int plunderMJ)
    {
    }

    public void Counter_FightRanking()
    {
		Dictionary<string, object> dic = new Dictionary<string, object>(); 
        dic.Add("title", "挑战按钮");
        OnEvent("Fight_Ranking",dic);
    }

    public void Counter_FightRankingTerrace()
    {
		Dictionary<string, object> dic = new Dictionary<string, object>(); 
        dic.Add("title", "购买战斗点");
        OnEvent("Fight_Ranking_Terrace",dic);
    }
    public void Counter_FightRace()
    {
    }
    public void Counter_FightRaceExchange()
    {
		Dictionary<string, object> dic = new Dictionary<string, object>(); 
        dic.Add("title", "竞技场兑换");
        OnEvent("Fight_Race_Exchange",dic);
    }

    public void Counter_CleanRubbish()
    {
		Dictionary<string, object> dic = new Dictionary<string, object>(); 
        dic.Add("title", "清理按钮");

        OnEvent("Clean_Rubbish",dic);
    }

    public void Counter_ShopBuyAdor(string name,int cost)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>(); 
        dic.Add("title", "购买装饰物");
        dic.Add("cost",string.Empty + cost);
        OnEvent("Shop_BuyAdor",dic);
    }

    /// <summary>
    /// Treats each guide step as a mission. It completes the step begun last, if any, then begins
    /// the new one and remembers it. For example, (1,1) then (1,2): the first call only begins
    /// "new1_1", and the second completes "new1_1" and begins "new1_2". An event with the same id
    /// also records timeInterval and the current fps.
    /// </summary>
    public void Counter_NewGuider(int id,int steps,float timeInterval)
    {
        // Both sentinels still at -1 means this is the first step, so there is nothing to
        // complete.
        if (_id != -1 && _step != -1)
        {
            OnCompleted("new" + _id + "_" + _step);
        }
        OnBegin("new" + id + "_" + steps);
        _id = id;
        _step = steps;

        Dictionary<string, object> dic = new Dictionary<string, object>(); 
        dic.Add("timeInterval",timeInterval);
        dic.Add("fps",JalralinDirector.dirShared.Fps);
        OnEvent("new" + id + "_" + steps, dic);
    }
    
    public void Counter_NewHelpOtherChick(int id,int steps,string buttonAction,int posX,int posY)
    {
        // All numeric inputs are turned into strings before they are added.
        Dictionary<string, object> dic = new Dictionary<string, object>(); 
        dic.Add("title", "引导中其它点击");
        dic.Add("id",string.Empty + id);
        dic.Add("steps",string.Empty + steps);
        dic.Add("buttonAction",buttonAction);
        dic.Add("posX",string.Empty + posX);
        dic.Add("posY",string.Empty + posY);
        OnEvent("NewHelpOtherChick",dic);
    }

    public void Counter_PlayerExit()
    {
        Dictionary<string, object> dic = new Dictionary<string, object>(); 
        // The title records guide progress at exit as "id_step"; guide 4 at step 2 gives "4_2".
        int GuideID = TEPublicFunc.GuideID;
        int GuideStep = TEPublicFunc.GuideStep;
        dic.Add("title",GuideID + "_" + GuideStep);
        OnEvent("PlayerExit",dic);
    }

    public void Counter_OpenGame()
    {
        // When the director or the scene manager does not exist yet, the method returns and
        // nothing is queued or sent.
        if (JalralinDirector.dirShared == null || TESceneMagBase.GetManager() == null)
            return;
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("title","打开了游戏");
		dic.Add("vension", TKConfigurationRoot.Shared.vension);
        OnEvent("Open_Game",dic);
    }

    public void Counter_LoginGame(string name)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("title",name);
        OnEvent("Login_Game",dic);
    }
    /// <summary>
    /// 金币获得
    /// </summary>
    public void CounterGetCoin(string approach,int num)
    {
        // The account-based helpers from here on read JalralinAccount.Manager().MyInfo at call
        // time, so that info must already exist.
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("UserID",JalralinAccount.Manager().MyInfo.UserID);
        dic.Add("RegistrationTime",JalralinAccount.Manager().MyInfo.RegistrationTime);
        dic.Add("NewUser",isNewUser.ToString());
        // The level is sent in buckets of ten by integer division: level 37 gives 30, and level 9
        // gives 0.
        dic.Add("PlayerLevel",(JalralinAccount.Manager().MyInfo.Level / 10) * 10);
        dic.Add("Approach",approach);
        dic.Add("GetNum",num);

        OnEvent("Get_Coin",dic);
    }
    /// <summary>
    /// 金币消耗
    /// </summary>
    public void CounterConsumeCoin(string approach,int num)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("UserID",JalralinAccount.Manager().MyInfo.UserID);
        dic.Add("RegistrationTime",JalralinAccount.Manager().MyInfo.RegistrationTime);
        dic.Add("NewUser",isNewUser.ToString());
        dic.Add("PlayerLevel",(JalralinAccount.Manager().MyInfo.Level / 10) * 10);
        dic.Add("Approach",approach);
        dic.Add("ConsumeNum",num);

        OnEvent("Consume_Coin",dic);
    }
	/// <summary>
    /// 魔晶获得
    /// </summary>
    public void CounterGetMagicCrystal(string approach,int num)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("UserID",JalralinAccount.Manager().MyInfo.UserID);
        dic.Add("RegistrationTime",JalralinAccount.Manager().MyInfo.RegistrationTime);
        dic.Add("NewUser",isNewUser.ToString());
        dic.Add("PlayerLevel",(JalralinAccount.Manager().MyInfo.Level / 10) * 10);
        dic.Add("Approach",approach);
        dic.Add("GetNum",num);

        OnEvent("Get_Crystal",dic);
    }
    /// <summary>
    /// 魔晶消耗
    /// </summary>
    public void CounterConsumeMagicCrystal(string approach,int num)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("UserID",JalralinAccount.Manager().MyInfo.UserID);
        dic.Add("RegistrationTime",JalralinAccount.Manager().MyInfo.RegistrationTime);
        dic.Add("NewUser",isNewUser.ToString());
        dic.Add("PlayerLevel",(JalralinAccount.Manager().MyInfo.Level / 10) * 10);
        dic.Add("Approach",approach);
        // The consumed amount goes under the key "GetNum", while Consume_Coin uses "ConsumeNum".
        dic.Add("GetNum",num);

        OnEvent("Consume_Crystal",dic);
    }
    /// <summary>
    /// 基础用户行为
    /// </summary>
    public void CounterUserBehaviorInMain(string funtion , string behavior)
    {
        // The event id is "UserBehavior_" plus funtion. CounterTime is the local time in the
        // current culture's default format.
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("UserID",JalralinAccount.Manager().MyInfo.UserID);
        dic.Add("RegistrationTime",JalralinAccount.Manager().MyInfo.RegistrationTime);
        dic.Add("NewUser",isNewUser.ToString());
        dic.Add("CounterTime",DateTime.Now.ToString());
        dic.Add("PlayerLevel",(JalralinAccount.Manager().MyInfo.Level / 10) * 10);
        dic.Add("Behavior",behavior);

        OnEvent("UserBehavior_" + funtion,dic);
    }
    /// <summary>
    /// 基础用户行为
    /// </summary>
    public void CounterUserBehaviorInMain(string behavior)
    {
        // This overload reads only the device identifier, not account info, and always reports
        // under "UserBehavior_Login".
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("UserID",SystemInfo.deviceUniqueIdentifier);
        dic.Add("Behavior",behavior);

        OnEvent("UserBehavior_Login",dic);
    }
    /// <summary>
    /// 用户登录入口选择
    /// </summary>
    public void CounterUserBehaviorLodin(string approach)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("Device",SystemInfo.deviceUniqueIdentifier);
        dic.Add("Approach",approach);
        dic.Add("LodinTime",DateTime.Now.ToString());
        // The approach forms part of the event id, so approach "guest" gives "UserLodin_guest".
        OnEvent("UserLodin_" + approach,dic);
    }
    /// <summary>
    /// 世界BOSS
    /// </summary>
    public void CounterUserBehaviorWBOSS()
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("UserID",JalralinAccount.Manager().MyInfo.UserID);
        // JoinTime is year-month-day-hour with no zero padding, so hour 9 appears as "9". Each
        // part comes from a separate DateTime.Now read.
        dic.Add("JoinTime",DateTime.Now.Year + "-" + DateTime.Now.Month + "-" + DateTime.Now.Day + "-" + DateTime.Now.Hour);
        dic.Add("PlayerLevel",(JalralinAccount.Manager().MyInfo.Level / 10) * 10);

        OnEvent("WorldBoss",dic);
    }

    /// <summary>
    /// 玩家英雄统计
    /// </summary>
    public void CounterUserHeroInfo(int num,float lv,float pz)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("UserID",JalralinAccount.Manager().MyInfo.UserID);
        dic.Add("PlayerLevel",(JalralinAccount.Manager().MyInfo.Level / 10) * 10);
        dic.Add("HeroNum",num);
        dic.Add("HeroLv",lv);
        dic.Add("HeroPz",pz);
        OnEvent("玩家英雄信息",dic);
    }

    /// <summary>
    /// 玩家分享
    /// </summary>
    public void CounterUserShare(string type)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("UserID",JalralinAccount.Manager().MyInfo.UserID);
        dic.Add("PlayerLevel",(JalralinAccount.Manager().MyInfo.Level / 10) * 10);
        dic.Add("ShareTime",DateTime.Now.ToString());
        dic.Add("ShareTepy",type);
        OnEvent("UserShare",dic);
    }
    /// <summary>
    /// 玩家第一次充值
    /// </summary>
    public void CounterUserFirstRecharge(int num)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("UserID",JalralinAccount.Manager().MyInfo.UserID);
        dic.Add("RegistrationTime",JalralinAccount.Manager().MyInfo.RegistrationTime);
        dic.Add("NewUser",isNewUser.ToString());
        dic.Add("PlayerLevel",(JalralinAccount.Manager().MyInfo.Level / 10) * 10);
        dic.Add("RechargeTime",DateTime.Now.ToString());
        dic.Add("RechargeNum",num);

        OnEvent("UserFirstRecharge",dic);
    }

    /// <summary>
    /// 玩家VIP的一些信息
    /// </summary>
    public void CounterUserVIPInfo(string type)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("UserID",JalralinAccount.Manager().MyInfo.UserID);
        dic.Add("RegistrationTime",JalralinAccount.Manager().MyInfo.RegistrationTime);
        dic.Add("NewUser",isNewUser.ToString());
        dic.Add("PlayerLevel",(JalralinAccount.Manager().MyInfo.Level / 10) * 10);
        dic.Add("BuyVIPTime",DateTime.Now.ToString());
        dic.Add("BuyType",type);
        dic.Add("VIPLevel",JalralinAccount.Manager().MyInfo.VipLevel);

        OnEvent("UserVIPInfo",dic);
    }
    
    /// <summary>
    /// 玩家指引信息
    /// </summary>
    public void CounterUserGuide(string guide)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("UserID",JalralinAccount.Manager().MyInfo.UserID);
        dic.Add("GuideTime",DateTime.Now.ToString());
        dic.Add("Guide",guide);

        OnEvent("UserGuide",dic);
    }
    /// <summary>
    /// 竞技场
    /// </summary>
    public void CounterUserJJC(int id,int time)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("UserID",JalralinAccount.Manager().MyInfo.UserID);
        dic.Add("RegistrationTime",JalralinAccount.Manager().MyInfo.RegistrationTime);
        dic.Add("NewUser",isNewUser.ToString());
        // The arena, faction, ranking, fight-team and fight-result events send the raw level, not
        // the ten-level bucket.
        dic.Add("PlayerLevel",(JalralinAccount.Manager().MyInfo.Level));
        dic.Add("FightPower",JalralinAccount.Manager().MyInfo.FightPower);
        dic.Add("CounterTime",DateTime.Now.ToString());
        dic.Add("MateTime",time);
        dic.Add("MateID", "匹配成功：" + id);

        OnEvent("UserArena",dic);
    }
    /// <summary>
    /// 势力PK
    /// </summary>
    public void CounterUserFactionPK()
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("UserID",JalralinAccount.Manager().MyInfo.UserID);
        dic.Add("RegistrationTime",JalralinAccount.Manager().MyInfo.RegistrationTime);
        dic.Add("NewUser",isNewUser.ToString());
        dic.Add("PlayerLevel",(JalralinAccount.Manager().MyInfo.Level));
        dic.Add("FightPower",JalralinAccount.Manager().MyInfo.FightPower);
        dic.Add("Faction",JalralinAccount.Manager().MyInfo.Faction);
        dic.Add("FactionID",JalralinAccount.Manager().MyInfo.FactionGMID);
        // This also needs the faction data manager to have the player's own faction info loaded.
        dic.Add("FactionLevel",FactionData.Manager().GetMyFactionInfo.FactionLevel);
        dic.Add("CounterTime",DateTime.Now.ToString());

        OnEvent("UserFactionPK",dic);
    }

    /// <summary>
    /// 排行榜挑战
    /// </summary>
    public void CounterUserRanking(int num)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("UserID",JalralinAccount.Manager().MyInfo.UserID);
        dic.Add("RegistrationTime",JalralinAccount.Manager().MyInfo.RegistrationTime);
        dic.Add("NewUser",isNewUser.ToString());
        dic.Add("PlayerLevel",(JalralinAccount.Manager().MyInfo.Level));
        dic.Add("FightPower",JalralinAccount.Manager().MyInfo.FightPower);
        // Here CounterTime is only the hour of day as an int, from 0 to 23.
        dic.Add("CounterTime",DateTime.Now.Hour);
        dic.Add("Challenge",num);

        OnEvent("UserRanking",dic);
    }

    /// <summary>
    /// 玩家战斗队形
    /// </summary>
    /// <param name="teams">1防守，2攻击</param>
    /// <param name="list">出战英雄</param>
    public void CounterUserFightList(string teams,List<HeroTeam> list)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("UserID",JalralinAccount.Manager().MyInfo.UserID);
        dic.Add("RegistrationTime",JalralinAccount.Manager().MyInfo.RegistrationTime);
        dic.Add("NewUser",isNewUser.ToString());
        dic.Add("PlayerLevel",(JalralinAccount.Manager().MyInfo.Level));
        dic.Add("FightPower",JalralinAccount.Manager().MyInfo.FightPower);
        dic.Add("CounterTime",DateTime.Now.ToString());
        string temp = string.Empty;
        for (int i = 0,length = list.Count; i < length; ++i)
        {
            HeroTeam heroTeam = list[i];
            // The argument indices are out of order, so the third bracket holds Pz ({4}) and the
            // last holds the vigor count ({3}). Hero "a" with id 5, pos 2, vigor 3 and Pz 4 gives
            // "｛[a5],[2],[4],[3]｝". Entries are joined with no separator, and an empty list gives
            // "".
            temp += string.Format("｛[{0}{1}],[{2}],[{4}],[{3}]｝", heroTeam.Hero.KeyName, heroTeam.Hero.HeroID, heroTeam.HeroFightPos, heroTeam.Hero.vigorBase.VigorCount, heroTeam.Hero.Pz); 
        }

        dic.Add("FightTeam",temp);

        // teams is appended to the id; per the parameter notes "1" means defence and "2" attack,
        // giving "UserFightTeam1" or "UserFightTeam2".
        OnEvent("UserFightTeam" + teams,dic);
    }

    /// <summary>
    /// 战斗结果
    /// </summary>
    public void CounterUserFightEnd(int id,bool isWin,int duration)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("UserID",JalralinAccount.Manager().MyInfo.UserID);
        dic.Add("RegistrationTime",JalralinAccount.Manager().MyInfo.RegistrationTime);
        dic.Add("NewUser",isNewUser.ToString());
        dic.Add("PlayerLevel",(JalralinAccount.Manager().MyInfo.Level));
        dic.Add("FightPower",JalralinAccount.Manager().MyInfo.FightPower);
        dic.Add("CounterTime",DateTime.Now.ToString());
        dic.Add("FightID",id);
        dic.Add("FightResult",isWin.ToString());
        dic.Add("FightDuration",duration);
        
        OnEvent("UserFightResult",dic);
    }

    /// <summary>
    /// 资源检查器
    /// </summary>
    /// <param name="behavior"></param>
    public void CounterResourcesChecker(string behavior)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        // The UserID key holds the device identifier here, not an account id.
        dic.Add("UserID",SystemInfo.deviceUniqueIdentifier);
        dic.Add("CounterTime",DateTime.Now.ToString());
        dic.Add("Behavior",behavior);

        OnEvent("ResourcesChecker",dic);
    }
    /// <summary>
    /// 热更新统计
    /// </summary>
    public void CounterUserHotUpdate(string device,string behavior)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        // The caller's device string is stored under UserID.
        dic.Add("UserID",device);
        dic.Add("CounterTime",DateTime.Now.ToString());
        
        dic.Add("Behavior",behavior);
        
        OnEvent("UserBehaviorHotUpdate",dic);
    }
}

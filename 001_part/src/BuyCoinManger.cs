/*
 * Loads the recharge price list from the server, starts purchases through the device payment SDK,
 * and credits confirmed purchases. On non-device builds outside OuterSide server mode, it fakes a
 * successful payment result instead of calling the SDK. Each successful payment result becomes a
 * four-element record, which is added to _payLogList and saved encrypted to persistent storage
 * before sendBuyFWBAPI reports it to the server. A record is deleted only when
 * DealSystem_System_Payed_Called gets an OK reply echoing the same log text, and
 * sendOffLinePurchaseMessage reloads and resends whatever is still stored. The _old* fields hold a
 * snapshot of the last purchase started by sendBuyFWBMessage, read later by the analytics logs and
 * by the failure branch of the confirmation handler.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System;
using TEProtocol;

public class BuyCoinManger : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so getInstance returns null until this component's Start has run; a later
    /// instance overwrites it.
    /// </summary>
    private static BuyCoinManger _Instance;

    //商店充值的列表
    public List<PayParam> payParamList;

    //补发相关
    private List<object> _payLogList = new List<object>();
    /// <summary>
    /// Snapshot taken by sendBuyFWBMessage: the currency before buying, the buyer's ID, and the
    /// bought amount and price. A failed confirmation compares the current currency with _oldFwbNum
    /// so that a gain can still be reported.
    /// </summary>
    private int _oldFwbNum;
    private int _oldUserID;
    private int _oldBuyFwb;
    private int _oldBuyMoney;

    /// <summary>
    /// Only one pending list callback is kept: a second sendRequestPayList before the first reply
    /// replaces it, and every reply calls the latest one.
    /// </summary>
    private RequestExchangeListCalled RequestExchangeListDel;

    public delegate void RequestExchangeListCalled();

    public static BuyCoinManger getInstance()
    {
        return _Instance;
    }

    void Start()
    {
        _Instance = this;
    }

    public List<PayParam> ShopPayParamList
    {
        get
        {
            // Returns a new list of the entries whose ShowInShop is 1, in the FWB order set by the
            // list reply. payParamList must already be filled, since it is null before the first
            // reply and after NetOffLineMessage.
            List<PayParam> showList = new List<PayParam>();
            for (int i = 0; i < payParamList.Count; i++)
            {
                if (payParamList[i].ShowInShop == 1)
                {
                    showList.Add(payParamList[i]);
                }
            }
            showList = new List<PayParam>(showList);
            return showList;
        }
    }

    /// <summary>
    /// Converts a price in RMB to the amount charged. In the Home zone it maps onto a .99 price
    /// ladder: RMB 30 gives 29 / 6 = 4.83, truncated to 4, so 4.99, and RMB 1 to 6 give 0.99. Other
    /// zones return RMB unchanged.
    /// </summary>
    public float GetPayMoneyWithLAN(int RMB)
    {
        if ((int)TKConfigurationRoot.Shared._verZone == (int)TKConfigurationRoot.VersionZOne.VersionZOne_Home)
        {
            return 0.99f + (int)((RMB - 1) / 6f);
        }

        return RMB;
    }

    /// <summary>
    /// Drops the price list, so the next list reply builds a fresh one.
    /// </summary>
    public void NetOffLineMessage()
    {
        if (payParamList != null)
        {
            payParamList.Clear();
            payParamList = null;
        }
    }


    #region 类型交易列表
    /// <summary>
    /// Orders pay entries by ascending FWB; entries with equal FWB get no fixed order, since
    /// List.Sort is not stable.
    /// </summary>
    private int sortPayList(PayParam a, PayParam b)
    {
        if (a.FWB < b.FWB)
        {
            return -1;
        }
        else if (a.FWB > b.FWB)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Stores del, then asks the server for the pay list; del is invoked from
    /// DealSystem_System_PayList_Called whether the request succeeds or fails.
    /// </summary>
    public void sendRequestPayList(RequestExchangeListCalled del)
    {
        RequestExchangeListDel = del;
        TEServerAPI.DealSystem_System_PayList_API(JalralinAccount.Manager().UserID, "wPay", DealSystem_System_PayList_Called);
    }

    void DealSystem_System_PayList_Called(TEProtocol.TEOperationCode code, TEResponse response)
    {
        if (response.responseCode == (byte)TEResponseCode.OperationOK)
        {
			// Reuses the existing list when there is one, so references held elsewhere see the
			// refreshed entries.
			if (payParamList == null)
			{
				payParamList = new List<PayParam>();
			}
			else
			{
				payParamList.Clear ();
			}

            string bagString = (string)response.responseData[(byte)TEPublicParamCode.ObjectData];

            // The payload is a JSON object whose values are arrays: PayID, platform, pay code,
            // FWB, RMB, extra amount and, when there are seven items, the ShowInShop flag. The
            // keys are ignored.
            IDictionary dic = (IDictionary)LitJson.JsonMapper.ToObject(bagString);
            ICollection keys = dic.Values;
            foreach (LitJson.JsonData item in keys)
            {
                PayParam param = new PayParam();

                param.PayID = (int)item[0];
                param.PlatformString = (string)item[1];
                param.PayCode = (string)item[2];
                param.FWB = (int)item[3];
                param.RMB = (int)item[4];
                param.Extral = (int)item[5];

                param.ShowInShop = 0;

                // Entries with only six items stay hidden from ShopPayParamList.
                if (item.Count == 7)
                {
                    param.ShowInShop = (int)item[6];
                }
                else
                {
                    param.ShowInShop = 0;
                }

                payParamList.Add(param);
            }
            payParamList.Sort(sortPayList);
        }
        else
        {
            TEPublicFunc.AddFlySpriteAndLabel(response.responseDebug);
        }

        // Runs after both branches, so the caller is notified on failure too, with the list left
        // as it was.
        RequestExchangeListDel();
    }
    #endregion
    #region 兑换事件
    /// <summary>
    /// Handles the semicolon-separated result from the payment SDK or the faked path: field 0 is
    /// the status, 1 the provider, 2 the pay code, 3 the RMB price and 4 the order number. An empty
    /// string only stops the wait indicator.
    /// </summary>
    public void BuyCoinCalled(string resultString, string channel)
    {
        Wait.stopWait(true);
        JalralinDeBuger.Log("BuyCoinUICalled:" + resultString);

        if (resultString.Length == 0)
        {
            return;
        }

        string[] results = resultString.Split(';');
        if (results.Length > 0 && results[0] == "success")
        {
            // The record holds the user ID, the channel, the raw result and a fixed marker string
            // that readPayRecord checks. It is saved before the server call, so a purchase whose
            // confirmation never arrives can be resent by sendOffLinePurchaseMessage.
            List<object> message = new List<object>();
            message.Add(JalralinAccount.Manager().UserID);
            message.Add(channel);
            message.Add(resultString);
            message.Add("touchdev2013");

            _payLogList.Add(message);
            savePayRecord();

            sendBuyFWBAPI((int)message[0], (string)message[1], (string)message[2]);

            // results[3] must parse as an integer; the same converted price goes into the SDK
            // event and into both log messages.
            float buyRMB = GetPayMoneyWithLAN(int.Parse(results[3]));
            TESDKManager.GetManager().SDKLog("purchase_success", "playerID=" + JalralinAccount.Manager().UserID.ToString());
            // Each listed pay code logs its own SDK event name with the charged price; other codes
            // log nothing here.
            if (results[2] == "0001")
            {
                TESDKManager.GetManager().SDKLog("500", "pay/"+buyRMB);
            }
            else if (results[2] == "0002")
            {
                TESDKManager.GetManager().SDKLog("1000", "pay/" + buyRMB);
            }
            else if (results[2] == "0003")
            {
                TESDKManager.GetManager().SDKLog("2000", "pay/" + buyRMB);
            }
            else if (results[2] == "0004")
            {
                TESDKManager.GetManager().SDKLog("5000", "pay/" + buyRMB);
            }
            else if (results[2] == "0005")
            {
                TESDKManager.GetManager().SDKLog("10000", "pay/" + buyRMB);
            }
            else if (results[2] == "0008")
            {
                TESDKManager.GetManager().SDKLog("Bigpackage", "pay/" + buyRMB);
            }
            else if (results[2] == "0010")
            {
                TESDKManager.GetManager().SDKLog("monthly_card", "pay/" + buyRMB);
            }
            else if (results[2] == "0011")
            {
                TESDKManager.GetManager().SDKLog("quarter_card", "pay/" + buyRMB);
            }
            else if (results[2] == "0012")
            {
                TESDKManager.GetManager().SDKLog("sixmonths_card", "pay/" + buyRMB);
            }

            Dictionary<string, object> eventDic = new Dictionary<string, object>();
            eventDic.Add("payno", results[4]);
            eventDic.Add("pay_money", buyRMB);
            // add_coin comes from the last sendBuyFWBMessage, not from the result string.
            eventDic.Add("add_coin", _oldBuyFwb.ToString());
            eventDic.Add("payfrom", results[1]);
            TEPHPClient.getInstance().SendScribeActionLogMsg("Payment", string.Empty, JalralinAccount.Manager().UserID.ToString(),
                JalralinAccount.Manager().Level, "server" + TEPhotonClient.getGameServerHost(0), eventDic, null);
            TEPHPClient.getInstance().SendScribePurchaseLogMsg(results[4], LoginUI.S_LoginGameInSDKUID, JalralinAccount.Manager().UserID.ToString(),
            buyRMB.ToString(), _oldBuyFwb.ToString(), JalralinAccount.Manager().Level, "server" + TEPhotonClient.getGameServerHost(0), null);
        }
        else
        {
            // Only googlePay failures with at least five fields show the message carried in field
            // 4.
            if (results.Length > 4 && results[1] == "googlePay")
            {
                TEPublicFunc.AddFlySpriteAndLabel(results[4]);
            }
            TESDKManager.GetManager().SDKLog("purchase_failure", "playerID=" + JalralinAccount.Manager().UserID.ToString());
        }
    }

    private string getOutTradeNo()
    {
        // Builds a hex order number for the faked payment path by multiplying each GUID byte plus
        // one into a long, then subtracting the current tick count.
        long i = 1;
		byte[] array = System.Guid.NewGuid ().ToByteArray ();
        foreach (byte b in array)
            i *= ((int)b + 1);
        return string.Format("{0:x}", i - DateTime.Now.Ticks); 
    }
    /// <summary>
    ///买符文币消息
    /// </summary>
    public void sendBuyFWBMessage(string PayCode, string PlatformName, int RMB, int FWB, bool recordOldFwb = true)
    {
        // Records the purchase snapshot, then on Android or iOS hands the order to the SDK, with
        // server host, RMB, pay code and player ID joined by '-' as the order description. On
        // other platforms outside OuterSide mode it builds a six-field success string itself and
        // passes it to BuyCoinCalled with channel wPay. On other platforms in OuterSide mode
        // nothing is sent.
        Wait.stopWait(true);
        //记录旧的自己的符文币数量,方便购买完成后，对比符文币增加数量

        //记录最后购买的信息
        _oldFwbNum = JalralinAccount.Manager().fwb;
        _oldUserID = JalralinAccount.Manager().UserID;
        _oldBuyFwb = FWB;
        _oldBuyMoney = RMB;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            float payRMB = GetPayMoneyWithLAN(RMB);

            // Pay code 0007 is always charged 0.01, whatever the RMB argument.
            if (PayCode == "0007")
            {
                payRMB = 0.01f;
            }

            string serverName = TEPhotonClient.getGameServerHost(0);
            int playerID = JalralinAccount.Manager().UserID;

            string goodName = "" + FWB + "符石";
            // VIP codes carry no FWB, so they get a duration name instead; any other zero-FWB code
            // keeps the numeric name.
            if (FWB == 0)
            {
                if (PayCode == "0010")
                {
                    goodName = "一个月VIP";
                }
                else if (PayCode == "0011")
                {
                    goodName = "三个月VIP";
                }
                else if (PayCode == "0012")
                {
                    goodName = "六个月VIP";
                }
            }

            string goodDesc = "价值" + RMB + "符石";

            TESDKManager.GetManager().SKDPay(goodName, goodDesc, serverName + "-" + RMB + "-" + PayCode + "-" + playerID,(double)payRMB); 
        }
        else if (TKConfigurationRoot.Shared.serverMode != TEPhotonClient.ServerMode.OuterSide)
            {
                string serverName = TEPhotonClient.getGameServerHost(1);
                // A host starting with the [out] prefix stops the faked purchase before any pay
                // record is created.
                if (serverName.Length > 5 && serverName.Substring(0, 5) == "[out]")
                {
                    TEPublicFunc.AddFlySpriteAndLabel("在公司版本进入外服不开放充值");
                    return;
                }

                string ordID = getOutTradeNo();

                // Produces the same six-field layout the SDK returns, with the generated order
                // number in field 4; DealSystem_System_Payed_Called later checks for exactly six
                // fields.
                string messageEvent = string.Format("{0};{1};{2};{3};{4};{5}","success", "TestTrueSkom", PayCode, RMB, ordID, "成功");

                BuyCoinCalled(messageEvent, "wPay");
            }
    }

    /// <summary>
    /// Reloads the stored unconfirmed records and resends each one; each send starts the wait
    /// indicator, and each confirmed reply removes its record.
    /// </summary>
    public void sendOffLinePurchaseMessage()
    {
        readPayRecord();
        foreach (List<object> message in _payLogList)
        {
            sendBuyFWBAPI((int)message[0], (string)message[1], (string)message[2]);
        }
    }

    private void sendBuyFWBAPI(int playerUserID, string PlatformName, string logMessage)
    {
        Wait.startWait(TELocalization.Localize("UIMain", "3"));
        TEServerAPI.DealSystem_System_BuyFwb_API(playerUserID, PlatformName, logMessage, DealSystem_System_Payed_Called);
    }
    
    /// <summary>
    /// Handles the confirmation reply. On OK it credits currency and applies pay-code effects for
    /// the current user, then deletes the matching pay record. On failure codes other than 3 it
    /// only reports, and the record stays stored for the next resend.
    /// </summary>
    void DealSystem_System_Payed_Called(TEProtocol.TEOperationCode code, TEResponse response)
    {
        Wait.stopWait(true);       
        if (response.responseCode == (byte)TEResponseCode.OperationOK)
        {
            int addFwb = (int)response.responseData[(byte)TEPublicParamCode.CostFwb];

            int userIDcode = (int)response.responseData[(byte)TEPublicParamCode.UserID];
			// The server echoes the raw result string sent by sendBuyFWBAPI; it is parsed for pay
			// code and price and also used to find the record to delete.
			string areaName = (string)response.responseData [(byte)TEDealSystemParamCode.logMessage];

            double buyMoney = 0;
            string payCode = string.Empty;
            string[] strs = areaName.Split(';');
            // Only six-field results are parsed; otherwise payCode stays empty and buyMoney stays
            // 0, so no pay-code effect runs and the money total does not change.
            if (strs.Length == 6)
            {
                payCode = strs[2];
                buyMoney = double.Parse(strs[3]);

                if (TKConfigurationRoot.Shared.serverMode == TEPhotonClient.ServerMode.OuterSide)
                {
                    string provider =  strs[1];
                    string orderId = strs[4];
                    string accId = TKConfigurationRoot.Shared.g_counterID.ToString();
                    JalralinDirector.dirShared._teCounter.OnPaymentSuccess(orderId, payCode, buyMoney, provider, addFwb, accId);
                }
            }
            
            // Effects apply only when the reply is for the logged-in user and the amount is
            // non-zero. Crediting and the dialog need a positive amount, while a negative one
            // still runs the pay-code branches below.
            if (addFwb != 0 && userIDcode == JalralinAccount.Manager ().UserID)
            {
				if (addFwb > 0)
				{
	                JalralinAccount.Manager ().UserMjOrFWB (0, addFwb, "付费获得" + payCode);

	                TEScene curScene = TESceneMagBase.GetManager ().GetCurrentScene ();
	                EldaTix.TEWindowManager.DialogBox (null, curScene, string.Format (TELocalization.Localize ("UIPublic", "98"), addFwb), TELocalization.Localize ("UIPublic", "1"), null);
	            }

                // Adds the truncated price to the running total.
                ActivityManger.Instance().TotalMoney += (int)buyMoney;
				//mc卡
				int idx_refresh = 0;
				if (payCode == "0008") {
					ActivityManger.Instance().ActiveMCMoney(0);
					if (UIResBuy._instance != null) UIResBuy._instance.RefreshExchange ();
					idx_refresh = 5;
				}
				else if (payCode == "0009") {
					ActivityManger.Instance().ActiveMCMoney(1);
					if (UIResBuy._instance != null) UIResBuy._instance.RefreshExchange ();
					idx_refresh = 5;
				}
				//value Days
				else if (payCode == "0010" || payCode == "0011" || payCode == "0012") {
					// Days come from the last two digits of the pay code: 0010 gives (10-10)*90 =
					// 0, replaced by 30; 0011 gives 90; 0012 gives 180.
					int addDays = (int.Parse(payCode.Substring(2,2))-10) * 30 * 3;
					if (addDays == 0) addDays = 30;
					int vipLv = JalralinAccount.Manager().MyInfo.VipLevel;
					int endTime = JalralinAccount.Manager().MyInfo.VipEndTime;
					int serverTodayRecord = TEServerTimer.Instance().TodayRecord;
					// An expired or just-ending VIP restarts from the server's current day record,
					// while an active one is extended from its end time, at 86400 seconds per day.
					if (serverTodayRecord >= endTime)
					{
						//如果已经超过或者到期则直接添加
						JalralinAccount.Manager().MyInfo.VipEndTime = serverTodayRecord + addDays * 86400;
						JalralinAccount.Manager ().MyInfo.VipNextStatue = TEServerTimer.Instance ().TodayRecord;

					}
					else
					{
						JalralinAccount.Manager().MyInfo.VipEndTime = endTime + addDays * 86400;
					}

					// vipLv is read before any change, so a first-time 180-day buyer passes both
					// checks, is raised to 1 and then to 4, and two level events are sent.
					if (vipLv == 0)
					{
						JalralinAccount.Manager().MyInfo.VipLevel = 1;
						JalralinAccount.Manager().MyInfo.VipExp = 0;
						ClientEvent.singleton().sendEvent(EventId.VipLv,new EventBase());
					}

					if (addDays == 6 * 30 && vipLv < 4)
					{
						JalralinAccount.Manager().MyInfo.VipLevel = 4;
						JalralinAccount.Manager().MyInfo.VipExp = 0;
						ClientEvent.singleton().sendEvent(EventId.VipLv,new EventBase());
					}

						// idx_refresh tells ActivityUI what to refresh: 5 after the 0008/0009
						// packs, 8 after VIP, otherwise 0.
						idx_refresh = 8;
				}
				// The presence of ObjectData in the reply marks the first recharge, whatever its
				// value.
				if (response.responseData.ContainsKey((byte)TEPublicParamCode.ObjectData)) {
					ActivityManger.Instance().FirstRushGift = 1;
					if (UIResBuy._instance != null)
                    {
                        UIResBuy._instance.SetFirstRecharge();
                        UIResBuy._instance.RefreshExchange();
                    }
				}
				if (ActivityUI.m_Instance != null && ActivityUI.m_Instance.gameObject.activeSelf)
				{
					ActivityUI.m_Instance.UpdateSelfWithIndex(idx_refresh);
				}

				ActivityManger.Instance ().refreshShowAttentionTips ();
            }
            else
            {
                TEPublicFunc.AddFlySpriteAndLabel(response.responseDebug);
            }
            //订单确认
            for (int i = 0; i < _payLogList.Count; i++)
            {
                List<object> message = (List<object>)_payLogList[i];
                if ((string)message[2] == areaName)
                {
                    _payLogList.RemoveAt(i);
                    savePayRecord();
                    break;
                }
            }
        }
        else if(response.responseCode != 3)
        {
            // Without a usable reply, the gain is estimated from the snapshot: 120 now against 20
            // stored shows 100, but only if the same user is logged in.
            int addFwb = JalralinAccount.Manager().fwb - _oldFwbNum;
            if (JalralinAccount.Manager().UserID == _oldUserID && addFwb > 0)
            {
                TEScene curScene = TESceneMagBase.GetManager().GetCurrentScene();
                EldaTix.TEWindowManager.DialogBox(null, curScene, string.Format(TELocalization.Localize("UIPublic", "98"), addFwb), TELocalization.Localize("UIPublic", "1"), null);
            }
            else
            {
                TEPublicFunc.AddFlySpriteAndLabel(response.responseDebug);
            }
        }
    }

    #endregion

    void readPayRecord()
    {
        // Replaces the in-memory records with the decrypted file contents. It keeps only entries
        // with four fields, the marker string last and a positive user ID, then saves the result,
        // so dropped entries also leave storage. When nothing is loaded, an empty record is
        // written.
        _payLogList.Clear();
        string payLogStr = JalralinConfig.LoadPersistentDataFile("playerPurchase", false);
        
        if (payLogStr != null)
        {
            //解密字符
            string decayLogStr = new string(JalralinEncrypt.DecryptBytes(payLogStr.ToCharArray()));

            string[] strs = decayLogStr.Split('/');
            for (int i = 0; i < strs.Length; i++)
            {
                string str = strs[i];
                // The brackets come from savePayRecord's format and are removed before the fields
                // are split on commas.
                str = str.Replace("[", string.Empty);
                str = str.Replace("]", string.Empty);
                string[] messages = str.Split(',');

                if (messages.Length != 4 || messages[3] != "touchdev2013")
                {
                    continue;
                }

                int userID = 0;
                int.TryParse(messages[0], out userID);
                if (userID > 0)
                {
                    List<object> message = new List<object>();
                    message.Add(userID);
                    message.Add(messages[1]);
                    message.Add(messages[2]);
                    message.Add(messages[3]);
                    _payLogList.Add(message);
                    JalralinDeBuger.Log("漏单补发:" + str);
                }
            }

            
        }
        savePayRecord();
    }

    void savePayRecord()
    {
        // Serializes each record as [a,b,c,d] and joins records with '/', e.g. user 42 on channel
        // wPay becomes [42,wPay,result,marker]. An empty list saves an encrypted empty string.
        string decayLogStr = "";
        foreach (List<object> message in _payLogList)
        {
            string str = "[";
            for (int i = 0; i < message.Count; i++)
            {
                str += message[i] + ",";
            }
            // Drops the comma after the last field before closing the bracket.
            str = str.Substring(0, str.Length - 1);
            str += "]";
            decayLogStr += str + "/";
        }

        if (decayLogStr.Length > 0)
        {
            // Drops the '/' after the last record.
            decayLogStr = decayLogStr.Substring(0, decayLogStr.Length - 1);
        }

        //加密字符
        string encayLogStr = new string(JalralinEncrypt.EncryptBytes(decayLogStr.ToCharArray()));
        JalralinConfig.SaveToPersistentData("playerPurchase", encayLogStr, true);
    }
}

/*
 * Queues form-encoded HTTP POST requests to server-side PHP scripts and runs them one at a time on
 * a single component attached to the director's game object. The Send methods build a WWWForm,
 * append a script path to the host from TEPhotonClient.getPHPHost(), wrap form, URL and optional
 * callback in a TEPHPRequest and hand it to pushPHPRequestToQuene; SendScreenShot does this from a
 * coroutine after capturing the screen. That method appends to the shared list and, when no
 * request is in flight, starts PHPServerQuenes, which sends the head entry, reports status and
 * text to its callback, removes it and restarts itself for the next one. The _InRequested flag is
 * the only guard against two draining coroutines at once, and clearQuene resets the list, the flag
 * and this component's coroutines together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// PHP 脚本请求
/// </summary>
public class TEPHPClient : MonoBehaviour
{
    //处理请求
    private bool _InRequested = false;
    /// <summary>
    /// Pending requests in send order; index 0 is the one in flight and is removed only after its
    /// callback has run.
    /// </summary>
    private List<TEPHPRequest> _phpRequestList = new List<TEPHPRequest>();
    /// <summary>
    /// Lazily created single instance shared by every caller through getInstance.
    /// </summary>
    static TEPHPClient m_PHPSingle = null;
    
    //获取
    public static TEPHPClient getInstance()
    {
        // Created once, on first access, and added to the director's game object, so its
        // coroutines live as long as that object; JalralinDirector.dirShared must exist by then.
        if(m_PHPSingle==null)
        {
            m_PHPSingle = JalralinDirector.dirShared.gameObject.AddComponent<TEPHPClient>();
        }
        
        return m_PHPSingle;
    }
    
	void Start()
    {
	
	}
    
    //清除队列
    public void clearQuene()
    {
        // Clearing the list alone would leave a running coroutine; StopAllCoroutines ends it,
        // along with any screenshot capture in progress on this component, and resetting the flag
        // lets the next push start a fresh chain.
        _phpRequestList.Clear();
        StopAllCoroutines();
        _InRequested = false;
    }
    
    //推送数据
    void pushPHPRequestToQuene(TEPHPRequest phpRequest)
    {
        // A null request is not queued but still reaches the start check; with an empty list the
        // started coroutine finds nothing and ends without setting the flag.
        if (phpRequest != null) 
        {
            _phpRequestList.Add(phpRequest);
        }
        
        // StartCoroutine runs the iterator synchronously up to its first yield, so _InRequested is
        // already true when this call returns and a second push in the same frame only appends.
        if(!_InRequested)
        {
            StartCoroutine(PHPServerQuenes());
        }
    }
    
    /// <summary>
    /// Drains the list one request per coroutine instance: the head is sent, polled to completion,
    /// reported and removed, and a new instance is started for the next head, so requests never
    /// overlap and finish in queue order.
    /// </summary>
    IEnumerator PHPServerQuenes()
    {
        if (_phpRequestList.Count > 0) 
        {
            _InRequested = true;
            
            // The head is read but not removed yet, so it stays in the list while the download
            // runs and the flag keeps new chains from starting.
            TEPHPRequest tempRequest = _phpRequestList[0];
            
            JalralinDeBuger.Log("开始请求:"+tempRequest.requestHost);
            
            // Passing a form makes WWW send a POST with the form's fields as the body.
            WWW w = new WWW(tempRequest.requestHost,tempRequest.requestForm);
            
            yield return new WaitForEndOfFrame();
            
            // Completion is polled once per frame end; until this request finishes, the whole
            // queue behind it waits.
            while (!w.isDone)
            {
                yield return new WaitForEndOfFrame();
            }
            
            string result = string.Empty;
            // Status handed to callbacks: 1 with the response text, 0 with the WWW error message
            // in place of text, e.g. a failed connection gives requestRet(0, errorText).
            int statue =1;
            
            if(w.error != null)
            {
                result = w.error;
                statue = 0;
            }
            else
            {
                result = w.text;
            }
            
            // The callback runs before removal, so it may push new requests, which are appended
            // behind this one because the flag is still true, or call clearQuene.
            if(tempRequest.requestRet != null) tempRequest.requestRet(statue,result);
            
            JalralinDeBuger.Log("结束请求:" + tempRequest.requestHost + ",状态:" + statue + ",返回:" + result);
            
            // Guarded for the case where the list was emptied during the callback, since
            // RemoveAt(0) on an empty list throws.
            if(_phpRequestList.Count>0) _phpRequestList.RemoveAt(0);
            
            // Trace: with A and B queued, A is removed, count is 1, and a new PHPServerQuenes
            // sends B; after B the count is 0 and the flag goes false so the next push starts a
            // new chain.
            if (_phpRequestList.Count==0)
            {
                _InRequested=false;
            }
            else
            {
                StartCoroutine(PHPServerQuenes());
            }
        }
    }
    
    /// <summary>
    /// 错误日志采集
    /// </summary>
    public void SendErrorLog(string errorString)
    {
        // Report with no callback, so the outcome only appears in the log written by
        // PHPServerQuenes; device model and memory size travel with the message, client version
        // and user ID.
        WWWForm _newForm = new WWWForm ();
        
        _newForm.AddField("deviceModel", SystemInfo.deviceModel);
        _newForm.AddField("systemMemorySize", SystemInfo.systemMemorySize);
        
        _newForm.AddField ("ErrorString", errorString);
        _newForm.AddField ("ErrorVension", TKConfigurationRoot.Shared.vension);
        _newForm.AddField ("UserID", JalralinAccount.Manager().UserID);
        
        // Script paths are appended directly to getPHPHost(), so the host value must end with a
        // separator for the URL to be valid.
        string errorHost = TEPhotonClient.getPHPHost() + "touch_2013/gameErrorCollect.php";
        TEPHPRequest errorRequest = new TEPHPRequest(_newForm,errorHost, null);
        
        pushPHPRequestToQuene(errorRequest);
    }
    
    //统计数据
    /// <summary>
    /// 每个渠道的请求
    /// </summary>
    /// <param name="retDelegate">Ret delegate.</param>
    public void SendDeviceLog(TEInstanceFunc.PublicRetDelegate retDelegate = null)
    {
        // Both guards return before anything is queued, so retDelegate is never called in that
        // case.
        if (JalralinDirector.dirShared == null) return;
        if (TESceneMagBase.GetManager() == null) return;
        
        WWWForm _newForm = new WWWForm ();
        
        _newForm.AddField("deviceModel", SystemInfo.deviceModel);
        _newForm.AddField("uniqueNumber", SystemInfo.deviceUniqueIdentifier);
        _newForm.AddField("systemMemorySize", SystemInfo.systemMemorySize);
        
        _newForm.AddField ("channelString", TKConfigurationRoot.Shared.g_counterID.ToString());
        // Action selects the operation inside gameCounterCollect.php: 1 here for the device
        // record, 2 in SendDeviceEnterServerID.
        _newForm.AddField ("Action", 1);
        
        string localCollecter = TEPhotonClient.getPHPHost() + "touch_2013/gameCounterCollect.php";
        TEPHPRequest tempRequest = new TEPHPRequest(_newForm,localCollecter, retDelegate);
        
        pushPHPRequestToQuene(tempRequest);
    }
    
    /// <summary>
    /// Posts the device record ID and the server list string to the same counter script as
    /// SendDeviceLog, told apart by Action 2; del receives the status and response text.
    /// </summary>
    public void SendDeviceEnterServerID(int deviceDataID, string serverList, TEInstanceFunc.PublicRetDelegate del)
    {
        WWWForm _newForm = new WWWForm ();
        
        _newForm.AddField("deviceDataID", deviceDataID);
        _newForm.AddField("serverList", serverList);
        
        _newForm.AddField ("Action", 2);
        
        string localCollecter = TEPhotonClient.getPHPHost() + "touch_2013/gameCounterCollect.php";
        TEPHPRequest tempRequest = new TEPHPRequest(_newForm,localCollecter, del);
        pushPHPRequestToQuene(tempRequest);
    }
    
    /// <summary>
    /// 屏幕点击位置采集
    /// </summary>
    /// <param name="parentUI">Parent UI.</param>
    public void SendScreenUIClickLog(string parentUI,int posX,int posY)
    {
        // The click position is sent as integers beside the parent UI name, with no callback.
        WWWForm _newForm = new WWWForm ();
        
        _newForm.AddField("parentUI", parentUI);
        _newForm.AddField("touchPosX", posX);
        _newForm.AddField("touchPosY", posY);
        
        string localCollecter = TEPhotonClient.getPHPHost() + "touch_2013/gameScreenTouchCollect.php";
        
        TEPHPRequest tempRequest = new TEPHPRequest(_newForm,localCollecter, null);
        pushPHPRequestToQuene(tempRequest);
    }
    
    /// <summary>
    /// 获取最新游戏资源版本
    /// </summary>
    public void SendRequestForGameResVension(TEInstanceFunc.PublicRetDelegate del)
    {
        // The response text reaches del unparsed, so interpreting the version is up to the caller;
        // Platform is the RuntimePlatform enum name, e.g. "Android".
        WWWForm _newForm = new WWWForm ();
        _newForm.AddField("ChannelString", TKConfigurationRoot.Shared.g_counterID.ToString());
        _newForm.AddField("Platform", Application.platform.ToString());
        
        string localCollecter = TEPhotonClient.getPHPHost() + "touch_2013/admin_GameResVension_client.php";
        
        TEPHPRequest tempRequest = new TEPHPRequest(_newForm,localCollecter, del);
        pushPHPRequestToQuene(tempRequest);
    }
    
    //用户账户3-2
    /// <summary>
    /// 用户登录
    /// 账户方式
    /// </summary>
    /// <param name="UserName">User name.</param>
    /// <param name="PassWord">Pass word.</param>
    /// <param name="sdkChannnel">Sdk channnel.</param>
    public void SendLoginDataWithUserName(string UserName, string PassWord, string sdkChannnel, TEInstanceFunc.PublicRetDelegate del)
    {
        // Actions 1 to 4 on gameAccountLogin.php are used by this method and the next three, one
        // value each, so the script tells them apart only by that field.
        WWWForm _newForm = new WWWForm ();
        _newForm.AddField("UserName", UserName);
        _newForm.AddField("PassWord", PassWord);
        // The channel comes from the parameter here, whereas the binding call takes it from the
        // configuration's g_counterID.
        _newForm.AddField("ChannelString", sdkChannnel);
        _newForm.AddField("Platform", Application.platform.ToString());
        _newForm.AddField("Action", 1);
        
        string localCollecter = TEPhotonClient.getPHPHost() + "touch_2013/gameAccountLogin.php";
        
        TEPHPRequest tempRequest = new TEPHPRequest(_newForm,localCollecter, del);
        pushPHPRequestToQuene(tempRequest);
    }
    
    /// <summary>
    /// 绑定账户名
    /// </summary>
    public void SendLoginUserNameBlid(string UserName, string PassWord, string MailName, string NewPassWord, string MailUserName, TEInstanceFunc.PublicRetDelegate del)
    {
        WWWForm _newForm = new WWWForm ();
        _newForm.AddField("UserName", UserName);
        _newForm.AddField("PassWord", PassWord);
        _newForm.AddField("MailName", MailName);
        _newForm.AddField("NewPassWord", NewPassWord);
        _newForm.AddField("MailUserName", MailUserName);
        _newForm.AddField("ChannelString", TKConfigurationRoot.Shared.g_counterID.ToString());
        _newForm.AddField("Action", 2);
        
        string localCollecter = TEPhotonClient.getPHPHost() + "touch_2013/gameAccountLogin.php";
        
        TEPHPRequest tempRequest = new TEPHPRequest(_newForm,localCollecter, del);
        pushPHPRequestToQuene(tempRequest);
    }
    
    /// <summary>
    /// 使用激活码升级账户
    /// </summary>
    /// <param name="Keys">Keys.</param>
    public void SendActiveCodeWithKeys(string Keys, TEInstanceFunc.PublicRetDelegate del)
    {
        WWWForm _newForm = new WWWForm ();
        // Only the code and Action 3 are sent, with no user field.
        _newForm.AddField("ActiveCode", Keys);
        _newForm.AddField("Action", 3);
        
        string localCollecter = TEPhotonClient.getPHPHost() + "touch_2013/gameAccountLogin.php";
        
        TEPHPRequest tempRequest = new TEPHPRequest(_newForm,localCollecter, del);
        pushPHPRequestToQuene(tempRequest);
    }
    
    /// <summary>
    /// 生成激活码
    /// </summary>
    /// <param name="Keys">激活码</param>
    public void SendActiveCodeForGetWithKey(string Keys, TEInstanceFunc.PublicRetDelegate del)
    {
        WWWForm _newForm = new WWWForm ();
        // Same field as SendActiveCodeWithKeys; only Action 4 distinguishes the two.
        _newForm.AddField("ActiveCode", Keys);
        _newForm.AddField("Action", 4);
        
        string localCollecter = TEPhotonClient.getPHPHost() + "touch_2013/gameAccountLogin.php";
        
        TEPHPRequest tempRequest = new TEPHPRequest(_newForm,localCollecter, del);
        pushPHPRequestToQuene(tempRequest);
    }
    
    //意见反馈
    public void SendFeedBackDataWithKey(string title, string feedMsg, string feedServerID, string feedServerName, int feedUserID, string feedPlayerName, int feedLevel, TEInstanceFunc.PublicRetDelegate del = null)
    {
        // Every feedback value is posted as given; del defaults to null, in which case the result
        // is only logged.
        WWWForm _newForm = new WWWForm ();
        _newForm.AddField("feedTitle", title);
        _newForm.AddField("feedMsg", feedMsg);
        _newForm.AddField("feedServerID", feedServerID);
        _newForm.AddField("feedServerName", feedServerName);
        _newForm.AddField("feedUserID", feedUserID);
        _newForm.AddField("feedPlayerName", feedPlayerName);
        _newForm.AddField("feedLevel", feedLevel);
        
        string localCollecter = TEPhotonClient.getPHPHost() + "touch_2013/game_FeedBack_Collect.php";
        TEPHPRequest tempRequest = new TEPHPRequest(_newForm,localCollecter, del);
        pushPHPRequestToQuene(tempRequest);
    }
    
    //截图功能
    /// <summary>
    /// 发送截屏
    /// </summary>
    public void SendScreenShot()
    {
        // Capture has to wait for the end of the frame, so the work runs in a coroutine on this
        // component; clearQuene's StopAllCoroutines also cancels it before it queues anything.
        StartCoroutine(ScreenShotAction());
    }
    
    IEnumerator ScreenShotAction()
    {
        // ReadPixels copies from the rendered frame buffer, which is complete only after
        // WaitForEndOfFrame; the capture size comes from TESceneManager.getResolutionSize.
        Vector2 winSize = TESceneManager.getResolutionSize ();
        yield return new WaitForEndOfFrame ();
        
        // RGB24 with no mipmaps; the float size is truncated to int, e.g. 1280.0 x 720.0 becomes a
        // 1280 x 720 texture.
        Texture2D tex = new Texture2D ((int)winSize.x, (int)winSize.y, TextureFormat.RGB24, false);
        tex.ReadPixels (new Rect (0, 0, winSize.x, winSize.y), 0, 0);
        tex.Apply ();
        
        // EncodeToJPG returns a separate byte array, which the form keeps, so the texture is not
        // needed after this line.
        byte[] bytes = tex.EncodeToJPG ();
        
        WWWForm newForm = new WWWForm ();
        
        // getGameServerHost(2) names the server in the uploaded report.
        newForm.AddField ("serverName", TEPhotonClient.getGameServerHost(2));
        newForm.AddField ("userID", JalralinAccount.Manager().UserID);
        newForm.AddField ("channelID", TKConfigurationRoot.Shared.g_counterID.ToString());
        newForm.AddBinaryData ("PhotonPIC", bytes, "photo.jpg");
        
        // Destroy frees the texture's memory; the JPEG bytes already in the form are what gets
        // uploaded.
        Destroy (tex);
        tex = null;
        
        string localCollecter = TEPhotonClient.getPHPHost()+"touch_2013/gameSnapCollect.php";
        TEPHPRequest tempRequest = new TEPHPRequest(newForm,localCollecter, null);
        pushPHPRequestToQuene(tempRequest);
    }

    //数据采集3-5
    /// <summary>
    /// 活动数据采集
    /// </summary>
    public void SendScribeActionLogMsg(string action,string uid,string playerID, int playerLv,string serverName,Dictionary<string,object> ParamData,TEInstanceFunc.PublicRetDelegate del=null)
    {
        // Outside the VerOn version zone the call returns without queuing, so del is never
        // invoked; the other three scribe methods share this gate.
        if(TKConfigurationRoot.Shared._verZone!=GameVerZone.VerOn)return;

        string speParam = string.Empty;

        if(ParamData!=null)
        {
            // Builds a JSON-like object by hand: keys are quoted, values are inserted with their
            // ToString form and no quotes. Example: gold=5, lv=3 yields "gold":5,"lv":3, then the
            // trailing comma is cut to give {"gold":5,"lv":3}.
            foreach (KeyValuePair<string,object> pairValue in ParamData) 
            { 
                speParam += "\""+pairValue.Key+"\":"+pairValue.Value+",";
            }
            // An empty dictionary gives {}; a null one leaves speParam empty, so v1 is sent as an
            // empty string.
            speParam = "{"+(speParam.Length>0?speParam.Substring (0,speParam.Length-1):string.Empty)+"}";
        }
        
        WWWForm _newForm = new WWWForm ();

        _newForm.AddField ("appid","YOUR_APP_ID");
        _newForm.AddField ("ts", "2015-01-02 06:55:00");

        _newForm.AddField ("device_id", SystemInfo.deviceUniqueIdentifier);
        _newForm.AddField ("idfa", string.Empty);

        _newForm.AddField ("uid", uid);
        _newForm.AddField ("role_id", playerID);

        _newForm.AddField ("scene", string.Empty);
        _newForm.AddField ("level", playerLv);

        _newForm.AddField ("ip", string.Empty);
        _newForm.AddField ("os", string.Empty);
        _newForm.AddField ("osversion",4);
        _newForm.AddField ("phonetype", SystemInfo.deviceModel);
        _newForm.AddField ("imei", string.Empty);
        _newForm.AddField ("channel", "googleplay_andr");
        _newForm.AddField ("server", serverName);

        _newForm.AddField ("action", action);
        _newForm.AddField ("v1", speParam);
        // ScribeAction tells game_scribe_log.php which record this is; this method and the three
        // following ones send 1, 2, 3 and 4.
        _newForm.AddField ("ScribeAction", "1");
        // OpenScribeAction is added only when serverMode is not grand.
        if (TKConfigurationRoot.Shared.serverMode!=ServerMode.grand) 
        {
            _newForm.AddField ("OpenScribeAction", "wd");
        }
        
        string localCollecter = TEPhotonClient.getPHPHost()+"touch_2013/game_scribe_log.php";
        TEPHPRequest tempRequest = new TEPHPRequest(_newForm,localCollecter, del);
        pushPHPRequestToQuene(tempRequest);
    }

    /// <summary>
    /// 角色创建数据采集
    /// </summary>
    public void SendScribePlayerLogMsg(string uid,string playerID, string playerName,int playerLv,int playerExp, int playerFwb,int friendNum,int playerVipLV,string playerTotalLoginNum,string playerConnectLoginNum,string serverName,string derverAddTime,string playerLoginTime,string playerLastLoginTime,TEInstanceFunc.PublicRetDelegate del=null)
    {
        // Same version gate as SendScribeActionLogMsg; posts ScribeAction 2 with the account,
        // login counts and times, level, VIP level, experience, currency and friend count.
        if(TKConfigurationRoot.Shared._verZone!=GameVerZone.VerOn)return;

        WWWForm _newForm = new WWWForm ();
        _newForm.AddField ("uid", uid);
        _newForm.AddField ("device_id", SystemInfo.deviceUniqueIdentifier);
        _newForm.AddField ("device_addtime", derverAddTime);
        _newForm.AddField ("idfa", string.Empty);
        _newForm.AddField ("add_time", playerLoginTime);
        _newForm.AddField ("sex", playerID);
        _newForm.AddField ("first_login_ip", string.Empty);
        _newForm.AddField ("last_login_time", playerLastLoginTime);
        _newForm.AddField ("last_login_ip", string.Empty);
        _newForm.AddField ("total_num", playerTotalLoginNum);

        _newForm.AddField ("login_num", playerConnectLoginNum);
        _newForm.AddField ("role_id", playerID);
        _newForm.AddField ("role_name", playerName);
        _newForm.AddField ("occupational", "0");
        _newForm.AddField ("role_sex", "0");
        _newForm.AddField ("create_time", playerLoginTime);
        _newForm.AddField ("level", playerLv);
        _newForm.AddField ("vip_level", playerVipLV);

        _newForm.AddField ("exp", playerExp);
        _newForm.AddField ("goldingot", playerFwb);
        _newForm.AddField ("friends_num", friendNum);

        _newForm.AddField ("osversion", SystemInfo.deviceModel);
        _newForm.AddField ("phonetype", SystemInfo.deviceModel);
        _newForm.AddField ("imei", string.Empty);
        _newForm.AddField ("channel", "googleplay_andr");
        _newForm.AddField ("server", serverName);
        _newForm.AddField ("ScribeAction", "2");
        
        string localCollecter = TEPhotonClient.getPHPHost()+"touch_2013/game_scribe_log.php";
        TEPHPRequest tempRequest = new TEPHPRequest(_newForm,localCollecter, del);
        pushPHPRequestToQuene(tempRequest);
    }

    /// <summary>
    /// 付费数据采集
    /// </summary>
    public void SendScribePurchaseLogMsg(string payno, string uid, string playerID, string puchaseMoney, string getFwb,int playerLV,string serverName,TEInstanceFunc.PublicRetDelegate del)
    {
        // Gated like the other scribe calls; posts ScribeAction 3 with the order number, amount
        // paid and currency granted, all as caller-supplied strings.
        if(TKConfigurationRoot.Shared._verZone!=GameVerZone.VerOn)return;

        WWWForm _newForm = new WWWForm ();
        
        _newForm.AddField ("payno", payno);
        _newForm.AddField ("paydate", "2015-01-02 06:55:00");
        _newForm.AddField ("device_id", SystemInfo.deviceUniqueIdentifier);
        _newForm.AddField ("idfa", string.Empty);
        _newForm.AddField ("uid", uid);
        _newForm.AddField ("role_id", playerID);
        _newForm.AddField ("pay_money", puchaseMoney);
        _newForm.AddField ("add_coin", getFwb);
        _newForm.AddField ("payfrom", "googlepay");
        _newForm.AddField ("level", playerLV);
        _newForm.AddField ("osversion", SystemInfo.deviceModel);
        _newForm.AddField ("phonetype", SystemInfo.deviceModel);
        _newForm.AddField ("imei", string.Empty);
        _newForm.AddField ("channel", "googleplay_andr");
        _newForm.AddField ("server", serverName);
        _newForm.AddField ("ScribeAction", "3");
        
        string localCollecter = TEPhotonClient.getPHPHost()+"touch_2013/game_scribe_log.php";
        TEPHPRequest tempRequest = new TEPHPRequest(_newForm,localCollecter, del);
        pushPHPRequestToQuene(tempRequest);
    }

    /// <summary>
    /// 付费道具消耗
    /// </summary>
    public void SendScribeFwbCostLogMsg(string uid, string subTime,string playerID, int playerLV, int needFwb,string reason,string serverName, TEInstanceFunc.PublicRetDelegate del = null)
    {
        // Gated like the other scribe calls; posts ScribeAction 4 with the uid, the caller's time
        // string, the amount spent as money and the reason as wpname.
        if(TKConfigurationRoot.Shared._verZone!=GameVerZone.VerOn)return;

        WWWForm newForm = new WWWForm ();
        newForm.AddField ("billno", string.Empty);
        newForm.AddField ("uid", uid);
        newForm.AddField ("device_id", SystemInfo.deviceUniqueIdentifier);
        newForm.AddField ("idfa", string.Empty);
        newForm.AddField ("role_id", 4);
        newForm.AddField ("subtime", subTime);
        newForm.AddField ("money", needFwb);
        newForm.AddField ("wpnum", 4);
        newForm.AddField ("price", 4);
        newForm.AddField ("wpid", 4);
        newForm.AddField ("wptype", 4);
        newForm.AddField ("wpname",reason);
        newForm.AddField ("level", playerLV);
        newForm.AddField ("osversion", SystemInfo.deviceModel);
        newForm.AddField ("phonetype", SystemInfo.deviceModel);
        newForm.AddField ("imei", string.Empty);
        newForm.AddField ("channel", "googleplay_andr");
        newForm.AddField ("server", serverName);
        newForm.AddField ("ScribeAction", "4");
        
        
        string localCollecter = TEPhotonClient.getPHPHost()+"touch_2013/game_scribe_log.php";
        TEPHPRequest tempRequest = new TEPHPRequest(newForm,localCollecter, del);
        pushPHPRequestToQuene(tempRequest);
    }

    //百度推送
    public void SendPushDataWithParams(string channelID,string title,string msg,int deloyTime)
    {
        // Posts the channel, title, message and delay to the push script with Action 1; no
        // callback is attached, so only the log shows the result.
        WWWForm _newForm = new WWWForm ();
        _newForm.AddField ("channelID",channelID);
        _newForm.AddField ("title", title);
        _newForm.AddField ("msg", msg);
        _newForm.AddField ("deloyTime",deloyTime);
        _newForm.AddField ("Action",1);
        
        string localCollecter = TEPhotonClient.getPHPHost()+"touch_2013/game_Baidu_Push.php";
        TEPHPRequest tempRequest = new TEPHPRequest(_newForm,localCollecter, null);
        pushPHPRequestToQuene(tempRequest);
    }

    /// <summary>
    /// Action 2 on the same push script, carrying only the channel ID; like scheduling, it has no
    /// callback.
    /// </summary>
    public void CancelPushDataWithParams(string channelID)
    {
        WWWForm _newForm = new WWWForm ();
        _newForm.AddField ("channelID",channelID);
        _newForm.AddField ("Action",2);
        
        string localCollecter = TEPhotonClient.getPHPHost()+"touch_2013/game_Baidu_Push.php";
        TEPHPRequest tempRequest = new TEPHPRequest(_newForm, localCollecter, null);
        pushPHPRequestToQuene(tempRequest);
    }   
}

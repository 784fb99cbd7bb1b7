/*
 * Keeps one Photon UDP connection to the game server alive for a Unity object: it builds a flat
 * server list from JSON, picks the host, connects and sets up encryption, then pumps the peer
 * every 0.07 seconds from Start. Requests go out through sendServerRequest, which registers a
 * callback per operation code with TEServerEvent; OnOperationResponse dispatches to that callback,
 * unregisters it, and also forwards task, VIP experience and activity payloads. Server-pushed
 * events go to the onServerEvent delegate, or are queued in TEServerEvent until a receiver is
 * attached. A dropped connection is retried up to three times, five seconds apart; after that
 * IntoOffLine shows a dialog whose answer either reports the reason upward or forces a new
 * connection. The static server list, selected index and retry counter are shared by host lookup
 * and the retry logic.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ExitGames.Client.Photon;

using LitJson;
using TEProtocol;

/// <summary>
/// 服务器连接调用类
/// </summary>
public partial class TEPhotonClient : MonoBehaviour,IPhotonPeerListener
{
    /// <summary>
    /// Created lazily in openConnectServer and set to null on every disconnect path, so a new peer
    /// is built for each reconnect.
    /// </summary>
    protected PhotonPeer peer =null;

    //服务器地址及应用名称
    private string ServerAddress = "localhost:5055";
    protected string ServerApplication = "TEServer";

    //判断是否已经连接到服务器，连接之后会回调状态OnStatusChange方法
    public bool ServerConnected =false;

    //标示断网是否需要重连
    bool _AutoConnect=true;
    //标示是否继续循环接收服务器数据
    bool _updateReciveServer=false;
    /// <summary>
    /// Set while the offline dialog is up; it makes IntoOffLine return true at once, which keeps
    /// ServceUpdate from pumping until offLineMenuCalled clears it.
    /// </summary>
    bool _isOutLine=false;

    //开启连接
    void openConnectServer()
    {
        //连接上什么也不做，要么不会调用到该方法
        if(ServerConnected)
        {
            return;
        }
        // Stopping first ensures only one wait indicator is shown when a retry reopens the
        // connection.
        Wait.stopWait();
        Wait.startWait(TELocalization.Localize("PhotonTips","1"));

        _AutoConnect  =true;
        ServerConnected =false;
        // Every disconnect path nulls the peer, so after a drop this builds a fresh one rather
        // than reusing a stopped peer.
        if(peer==null)
        {
            peer = new PhotonPeer(this, ConnectionProtocol.Udp);
        }
        Connect ();
        // Connect only starts the attempt; the status callbacks arrive once ServceUpdate starts
        // calling peer.Service, which this flag enables.
        _updateReciveServer=true;
        s_InloadingNoQuene = true;
    }
#region Veersion & Config
	/// <summary>
	/// Three entries per server in the order id, name, host, so server n sits at indices 3n to
	/// 3n+2; two servers give six entries, the second host at index 5.
	/// </summary>
	public static readonly List<string> serverList = new List<string> ();
    public static readonly bool IsOperationServer = false;

    /// <summary>
    /// Index into the server triples, not a server id; getGameServerHost resets it to 0 when it is
    /// past the end.
    /// </summary>
    public static int s_DefaultServer = 0;
    /// <summary>
    /// When false, ServceUpdate skips the peer entirely, so no callbacks at all are delivered;
    /// openConnectServer sets it back to true.
    /// </summary>
    public static bool s_InloadingNoQuene = true;
    /// <summary>
    /// Clears before refilling, so a second call replaces the list; each JSON element must carry
    /// id, serverName and serverHost strings.
    /// </summary>
    public static void LoadServerList(JsonData data)
    {
		JalralinDeBuger.Log("重新清空当前元素列表");
		serverList.Clear ();
        if (IsOperationServer)
        {
            serverList.Add ("1");
            serverList.Add ("运营版本");
            serverList.Add ("tk1.game.example");
        }
        else
        {
            for(int i=0;i<data.Count;i++)
            {
                JsonData d = data[i];
                string sid =(string)d["id"];
                string sname = (string)d["serverName"];
                string shost = (string)d["serverHost"];
                serverList.Add(sid);
                serverList.Add(sname);
                serverList.Add(shost);
            }
        }
    }

    /// <summary>
    /// 服务器模式
    /// </summary>
    public enum ServerMode
    {
        WD,
        Company,    //公司服
        OuterSide   //测试服
    }

    //自动连接时，最大连接次数
    static int _autoMaxConnectTimes=3;
    //自动连接时，当前连接跳数
    static int _autoConnectServerTimes=0;

    /// <summary>
    /// Set by Start and cleared by OnDestroy; singleton() adds a new component when it is null.
    /// </summary>
    static TEPhotonClient p_Singleton=null;
    public static string getPHPHost()
    {
        string Host = "http://game.example:89";

        string serverName = TEPhotonClient.getGameServerHost(1);

        ServerMode serverMode = TKConfigurationRoot.Shared.serverMode;
        // The HTTP base depends only on the configured server mode and, for OuterSide, the version
        // zone; the selected game server plays no part.
        if (serverMode == ServerMode.Company) {
            Host = "http://game.example:89";
        } else if (serverMode == ServerMode.WD) {
			Host =  "http://localhost:8080";
        } else if (serverMode == ServerMode.OuterSide)
        {
            if (TKConfigurationRoot.Shared._verZone == 0)
            {
                Host = "http://203.0.113.10";
            }
            else
            {
                Host = "http://php.game.example";
            }
	   }

		// The same path suffix is appended for every mode.
		return Host+"/TrueSkom2013/";
    }


    /// <summary>
    /// 根据id获取服务器地址...
    /// </summary>
    /// <returns>The game server host.</returns>
    /// <param name="address">Address.0服务器id，1服务器名称，2服务器地址.</param>
    public static string getGameServerHost(int address=2)
	{
        string host = string.Empty;
        // Wraps an out-of-range selection: with six entries (two servers) an index of 2 becomes 0;
        // with an empty list the index becomes 0 and the bounds check below yields an empty
        // string.
        if (s_DefaultServer >= serverList.Count / 3) {
            s_DefaultServer = 0;
        }

        // When the server reports a non-empty version that differs from the client's, fixed id,
        // name and host values are returned and the list is ignored.
        if (TECounterData.InServerVension != TKConfigurationRoot.Shared.vension
			 && TECounterData.InServerVension.Length > 0)
		{
			if(address == 0)
			{
				host = "1";
			}
			else if(address == 1)
			{
				host = "审核服";
			}
			else if(address == 2)
			{
				host = "game.example";
			}
		}
		else if (s_DefaultServer * 3 + address < serverList.Count) {
			host = serverList [s_DefaultServer * 3 + address];
		}
        return host;
	}

    /// <summary>
    /// 根据serverid获取服务器选中的Index
    /// </summary>
    /// <returns>The game server index.</returns>
    /// <param name="serverID">Server I.</param>
    public static int getGameServerIndex(int serverID)
    {
        int index = 0;
        if (TECounterData.InServerVension != TKConfigurationRoot.Shared.vension
             && TECounterData.InServerVension.Length > 0) {
            index = 0;
        } else {
            // Ids are compared as strings; list ids 3 and 7 with serverID 7 match at i = 3, giving
            // index 1. No match returns 0, the same as the first server.
            for (int i = 0; i < serverList.Count; i += 3) {
                if (serverList[i] == serverID + string.Empty) {
                    index = i / 3;
                    break;
                }
            }
        }
        return index;
    }

    //获取单例，不存在时挂到导演节点上
    public static TEPhotonClient singleton()
    {
        if (p_Singleton == null)
        {
            // The component is added to the director's object; Start later assigns p_Singleton
            // again to the same instance.
            p_Singleton = JalralinDirector.dirShared.gameObject.AddComponent<TEPhotonClient>();
        }
        return p_Singleton;
    }

    public void OnDestroy()
    {
        p_Singleton = null;
    }

    void Start()
    {
        // Polling starts immediately and repeats every 0.07 seconds for the component's lifetime.
        p_Singleton = this;
        //控制器，发送及释放管理，接受管理
        InvokeRepeating ("ServceUpdate",0,0.07f);
    }
	
	internal virtual	void Connect ()
	{
		ServerAddress =getGameServerHost(2)+":5055";
        // A false return is only logged; the caller still turns pumping on.
        if (!this.peer.Connect(ServerAddress, this.ServerApplication))
        {
			JalralinDeBuger.Log("up is not Connects");
        }
	}
#endregion
    private void ServceUpdate()
    {
        if(_updateReciveServer)
        {
            // Pausing pumping here also freezes retry and offline handling, because IntoOffLine
            // below is not reached.
            if (!s_InloadingNoQuene)
            {
                return;
            }

            // IntoOffLine returns true when retries are used up or the offline dialog is already
            // shown, which stops pumping the peer.
            if(this.IntoOffLine(null))
            {
                return;
            }

            if (this.peer != null)
            {
                // Service sends queued outgoing data and dispatches incoming callbacks (status,
                // responses, events) on this thread.
                this.peer.Service();
            }
        }    
    }


    public void OnOperationResponse(OperationResponse operationResponse)
    {
        int returnCode =operationResponse.ReturnCode;
        string debugString =operationResponse.DebugMessage;
        Dictionary<byte, object> parame =operationResponse.Parameters;
        // A null parameter dictionary is only logged; the response is still built and dispatched,
        // and the payload checks below guard against null.
        if(parame==null)
        {
            JalralinDeBuger.Log("server Failed.");
        }

        TEResponse response = new TEResponse( parame,returnCode, debugString);
        //调用内容应摆放到顶层，原版时底层
        try
        {
            // Dispatch runs in a try so a failing handler is logged and the payload forwarding and
            // unregistering below still run.
            bool ret = TEServerEvent.singleton().sendEvent((TEOperationCode)operationResponse.OperationCode, response);
            if (!ret)
            {
                JalralinDeBuger.Log("没有事件接受者:" + System.Convert.ToString(operationResponse.OperationCode));
            }
        }
        catch (global::System.Exception exception)
        {
            JalralinDeBuger.Log("消息处理错误:" + System.Convert.ToString(operationResponse.OperationCode)+",错误:"+exception.ToString());
        }

        //这里做字典解析,针对主线任务
        if(parame!=null && parame.ContainsKey((byte)TEConfig.TEOperationData.tk_TaskJsonString))
        {
            JalralinDeBuger.Log("accept server response task list");
            string ss=(string)parame[ (byte)TEConfig.TEOperationData.tk_TaskJsonString];
			TaskManger.getInstance().reciveServerTaskMesasge(ss);
        }

        if (parame!=null && parame.ContainsKey((byte)TEConfig.TEOperationData.tk_VipExp))
        {
            JalralinDeBuger.Log("accept server auto VipExp");
            int perrCount = (int)parame[ (byte)TEConfig.TEOperationData.tk_VipExp];
            JalralinAccount.Manager().GetVipExp(perrCount);
        }

        //活动消息处理
        if (parame!=null && parame.ContainsKey((byte)TEOperationData.tk_ServerActivityString))
        {
            JalralinDeBuger.Log("accept ServerActivityString");
            string ActivityString = (string)parame[(byte)TEOperationData.tk_ServerActivityString];
            ActivityManger.Instance().RefreshServerActivityStatue(ActivityString);
        }

        // Removes the registration made by sendServerRequest, so each request is answered once.
        TEServerEvent.singleton().unregisterEvent((TEOperationCode)operationResponse.OperationCode);

        TEOperationCode curOperationCode = (TEOperationCode)operationResponse.OperationCode;
        // A return code of 24 clears all registrations, queued events and receivers, then fires
        // onServerConnect as after a fresh connection.
        if (returnCode == 24) {
            removeAllServerEvent(true);
            if (onServerConnect != null) onServerConnect.Invoke();
		}

        JalralinDeBuger.Log("接口返回:"+curOperationCode.ToString()+","+response.responseDebug);

        
    }


    public void OnStatusChanged(StatusCode statusCode)
    {
        
        JalralinDeBuger.Log( "PeerStatusCallback:" + statusCode.ToString()); 
         
        if (statusCode == StatusCode.Connect)
        {
            // ServerConnected stays false until encryption is established, so sendServerRequest
            // refuses to send during the handshake.
            this.peer.EstablishEncryption();
        }
        else if(statusCode == StatusCode.EncryptionEstablished)
        {
            // A successful connection restores the full retry budget.
            _autoConnectServerTimes=0;
			
            ServerConnected=true;
            Wait.stopWait();

            JalralinDeBuger.Log("connected,create counter");

            if (onServerConnect!=null)
                onServerConnect();
        }
        //------异常描述，重新连接
        else if(statusCode == StatusCode.Disconnect||statusCode == StatusCode.DisconnectByServer||statusCode == StatusCode.DisconnectByServerLogic||statusCode == StatusCode.DisconnectByServerUserLimit)
        {
            // Disconnect reports are handled only while pumping is on; the forced paths turn
            // pumping off and handle teardown themselves.
            if(!_updateReciveServer)
            {
                return;
            }

            if (this.peer != null)
            {
                // The thread is stopped and the peer dropped so the next openConnectServer starts
                // from a new peer.
                this.peer.StopThread();
                this.peer = null;
            }

            _updateReciveServer=false;
            ServerConnected =false;
            OffineReasonString="Server:"+statusCode.ToString();
            removeAllServerEvent(true);


            if(_AutoConnect)
            {
                // The counter goes 1, 2, 3 on successive drops, each scheduling openConnectServer
                // after five seconds; the fourth falls through to IntoOffLine, where 4 > 3 shows
                // the dialog.
                _autoConnectServerTimes++;
                if(_autoConnectServerTimes <= _autoMaxConnectTimes)
                {
                    Wait.stopWait();
                    Wait.startWait(TELocalization.Localize("PhotonTips","1"));
                    // Cancelling first leaves at most one pending reconnect.
                    this.CancelInvoke("openConnectServer");
                    this.Invoke("openConnectServer",5);
                    return;
                }

                Wait.stopWait();
				IntoOffLine();
            }
            else
            {
                JalralinDeBuger.Log("当前不需要联网自动");
            }

        }

    }

    public void DebugReturn(DebugLevel level, string message)
    {
		JalralinDeBuger.Log("Debug messsage : " + message);        
    }

    #region 离线消息接受

    //事件处理器，发送消息中此事件离线消息接受
    public delegate void OnServerEvent(TEEventResponse eventResponse);

    public void OnEvent(EventData eventData)
    {
        //事件调用
        if (onServerEvent != null) {
            // Queued events are delivered before the current one so a receiver sees them in
            // arrival order.
            TEEventResponse _event=null;
            while ((_event = TEServerEvent.singleton().getFirstServerEvent())!=null)
            {			
                JalralinDeBuger.Log("收到离线eventCode:" + _event.Code);
                onServerEvent(_event);
                TEServerEvent.singleton().removeFirstServerEvent();
            }   
        }

        //当前在线时，消息接受及逻辑处理
        TEEventResponse _ev = new TEEventResponse(eventData.Code,eventData.Parameters);

        if (onServerEvent != null) {
            {
				JalralinDeBuger.Log("收到在线eventCode:" + eventData.Code);
                onServerEvent(_ev);
            }
        } else {
			// With no receiver the event is queued and delivered by setServerEventCollecter or the
			// next OnEvent that finds a receiver.
			JalralinDeBuger.Log("暂时没有接受者，保留数据2");
            TEServerEvent.singleton().saveServerEvent(_ev);
        }

        // Task and VIP payloads are forwarded whether or not an event receiver exists.
        if(eventData.Parameters!=null)
        {
            //这里做字典解析,针对主线任务
            if(eventData.Parameters.ContainsKey((byte)TEConfig.TEOperationData.tk_TaskJsonString))
            {
                JalralinDeBuger.Log("accept server auto task list");
                string ss=(string)eventData.Parameters[ (byte)TEConfig.TEOperationData.tk_TaskJsonString];
				TaskManger.getInstance().reciveServerTaskMesasge(ss);
            }
            if (eventData.Parameters.ContainsKey((byte)TEConfig.TEOperationData.tk_VipExp))
            {
                JalralinDeBuger.Log("accept server auto VipExp");
                int perrCount = (int)eventData.Parameters[ (byte)TEConfig.TEOperationData.tk_VipExp];
                JalralinAccount.Manager().GetVipExp(perrCount);
            }
        }

    }

    //事件接受者一旦添加，直接将队列中消息全部发送完毕
    //事件接受者/Coutner/removelisten 函数取消注册
    public void setServerEventCollecter(OnServerEvent method)
    {
        // Null removes every receiver; otherwise the method is added to the multicast delegate, so
        // adding it twice makes it run twice per event.
        if (method == null)
            onServerEvent = null;
        else
        {

            onServerEvent += method;
            // Attaching a receiver flushes all queued events to it at once.
            if (onServerEvent != null) {
                TEEventResponse _event=null;
                while ((_event = TEServerEvent.singleton().getFirstServerEvent())!=null)
                {			
					JalralinDeBuger.Log("收到离线eventCode:" + _event.Code);
                    onServerEvent(_event);
                    TEServerEvent.singleton().removeFirstServerEvent();
                }   
            }
        }
    }
    #endregion

    /// <summary>
    /// 发送协议
    /// </summary>
    /// <param name="code">CODE码.</param>
    /// <param name="parameter">Parameter数据.</param>
    /// <param name="del">接口返回数据事件.</param>
    public bool sendServerRequest(TEOperationCode code,Dictionary<byte, object> parameter,TEServerEvent.ServerEventDelegate del)
    {
        // Requires an established, encrypted connection; the caller gets false and no callback is
        // registered.
        if(!this.ServerConnected)
        {
            JalralinDeBuger.Log("此时允许掉线,不能发送接口");
            return false;
        }

        // With auto-connect off, only UserLogin may be sent.
        if (!_AutoConnect)
        {
            if(code !=TEOperationCode.UserLogin)
            {
                JalralinDeBuger.Log("此时允许掉线,不能发送接口");
                return false;
            }
        } 
		
		// A default logging handler is registered so the response still finds a receiver and is
		// unregistered.
		if(del == null)
		{
			JalralinDeBuger.Log("没有事件接受者，使用默认的OnServerResponseCalled，避免数据返回重复");
			TEServerEvent.singleton().registerEvent(code, new TEServerEvent.ServerEventDelegate(OnServerResponseCalled));
		}
		else
		{
			JalralinDeBuger.Log("发送接口code:" + code.ToString());
        	TEServerEvent.singleton().registerEvent(code, del);
		}

        // Adds the version zone to the caller's dictionary with Dictionary.Add, which throws if
        // that key is already present, so a fresh dictionary without it must be passed each time.
        parameter.Add((byte)TEOperationData.tk_Vension, (int)TKConfigurationRoot.Shared._verZone);

        // Sends the operation reliably on channel 0 with encryption.
        this.peer.OpCustom((byte)code, parameter, true, 0, true);

        return true;
    }

    private void OnServerResponseCalled(TEOperationCode code, TEResponse response)
    {
		JalralinDeBuger.Log("没有事件接受者Code:"+code.ToString()+",response:"+response.responseDebug);
    }

    //设置自动连接服务器标识,通常设置为真，不用false，在网络断开后不自动连接操作。
    public void ResetServerConnectStatue(bool autoConnect)
    {
        // Turning auto-connect on while disconnected starts a reconnect at once;
        // ForceReconnectServer sets the flag true itself, so the assignment below only matters for
        // false.
        if (autoConnect && !ServerConnected) {
            ForceReconnectServer(true);
        }
        _AutoConnect = autoConnect;
    }
    
    //强制断开服务器连接
    public void ForceIntoOffLine(string attention = null, bool showUI = true) {

        // Setting the counter above the maximum and auto-connect true lets IntoOffLine pass its
        // checks and show the dialog; with showUI false the client stays disconnected and no
        // dialog appears.
        _AutoConnect            = true;
        _updateReciveServer     = false;
		OffineReasonString = "与服务器断开连接";
        _autoConnectServerTimes = _autoMaxConnectTimes + 1;
        if (this.peer != null) {
            this.peer.StopThread();
            
            //服务器已经连接，主动调用断开连接，会导致DisconnectByLocal,断开原因为自动重连接情况，此时断开连接：已经人为的断开连接
            //修改断开连接原因
            if (ServerConnected) {
                // Disconnect is called only when a connection exists; the peer is dropped either
                // way.
                this.peer.Disconnect();
            }
            this.peer = null;
        }
        ServerConnected     = false;
        if (showUI)
        IntoOffLine(attention);
    }

    /// <summary>
    /// 强制重连
    /// </summary>
    /// <param name="byMsg">true时，删除服务器消息，false时，保存服务器消息</param>
    public void ForceReconnectServer(bool byMsg)
    {

        if (this.peer != null) {
            this.peer.StopThread();
            //服务器已经连接，主动调用断开连接，会导致DisconnectByLocal,断开原因为自动重连接情况，此时断开连接：已经人为的断开连接
            //修改断开连接原因
            if (ServerConnected) {
                this.peer.Disconnect();
            }

            this.peer = null;
        }
        _AutoConnect= true;
        _updateReciveServer     = false;
        ServerConnected         = false;
        // Resetting the counter gives the new connection the full three retries.
        _autoConnectServerTimes = 0;
        removeAllServerEvent(byMsg);

        Wait.stopWait();
        Wait.startWait(TELocalization.Localize("UIPublic", "100"));
        this.CancelInvoke("openConnectServer");
        // The reconnect runs after one second; cancelling first drops any pending five-second
        // retry.
        this.Invoke("openConnectServer", 1.0f);
    }

   //强制清楚服务器事件
	public void removeAllServerEvent(bool ByMsg)
	{
		// Also drops every event receiver, so subscribers must register again through
		// setServerEventCollecter.
		TEServerEvent.singleton().removeAllServerEvent(ByMsg);
		onServerEvent=null;
		
	}

#region  断网处理

    //报错字符串记录，如断线之类的问题，然后处理弹框上显示的文字
    string OffineReasonString="enengy error!";

    //执行断网处理方法
    private bool IntoOffLine(string attention=null)
    {
		// Returns false while auto-connect is off or retries remain, true once offline;
		// ServceUpdate stops pumping on true.
		if (!_AutoConnect) {
			return false;		
		}

        if(_isOutLine)
        {
            return true;
        }

        if (_autoConnectServerTimes > _autoMaxConnectTimes)
        {

            _AutoConnect = true;
            // Marks the dialog as shown so later ticks return early instead of opening another.
            _isOutLine=true;
            _updateReciveServer=false;
            _autoConnectServerTimes=_autoMaxConnectTimes+1;

            
            removeAllServerEvent(true);

            Wait.stopWait();

            JalralinDeBuger.Log("offline,kill counter");

			TEScene currentScene= TESceneMagBase.GetManager().GetCurrentScene();
			if(attention==null)
			{
				attention =TELocalization.Localize("PhotonTips","2");
			}

            //出现与服务器断开时，强制弹出帐户重新登陆界面
            EldaTix.TEWindowManager.DialogBox( null,currentScene,attention, TELocalization.Localize("PhotonTips","3"), TELocalization.Localize("PhotonTips","4"), offLineMenuCalled, false,false,false,true);

                if (this.peer == null)
                {
                    JalralinDeBuger.Log("this.peer is NULL!");
                }
                 

                // Listeners learn of the disconnect after the dialog is shown.
                if (onServerDisConnect!=null)
                    onServerDisConnect(OffineReasonString);

                return true;
        }
        return false;
    }

    //断网弹出框
    private void offLineMenuCalled(TEDialog dialog,TEDialog.Action act)
    {       
        // Clearing the flag and counter lets a later failure run the full retry cycle and show the
        // dialog again.
        _isOutLine=false;
        _autoConnectServerTimes=0;

        if (act ==  TEDialog.Action.Cancel)
        {
            // Cancel only reports the reason upward; any other answer reconnects and keeps queued
            // server messages.
            if (onServerOffLine != null) onServerOffLine(OffineReasonString);
        }
        else
        {
            TESceneMagBase.SceneState state =TESceneMagBase.GetManager().state;
            if (state == TESceneMagBase.SceneState.Fight)
            {
                // In a fight scene, fullscreen camera effects are faded out before reconnecting.
                if (JalralinBattleCtrl.shared != null)
                {
                    JalralinBattleCtrl.shared.btMainCamera.fxgm.FadeFullscreenEffectsOut();
                }
            }

            ForceReconnectServer(false);
        }
        

    }

    #endregion

    #region Monobehaviour interface
    
    /// <summary>
    /// 从上层继承到该函数，node根节点生成该类
    /// </summary>
    void OnEnable ()
	{
        isPause = false;
        isFocus = false;
        JalralinDeBuger.Log("Photon:进入游戏");
        // Unix seconds, compared with the time on return to the foreground.
        clientTime = Convert.ToInt32(TEStaticDataManger.UNIX_TIMESTAMP(DateTime.Now));
    }

    //切后台，切前台，进入 暂停
    /// <summary>
    /// Ons the application pause.
    /// 设置一个后台时间，(大于这个时间都需要重新在判断时间,前台判断时间)，服务器断开连接,登陆时更新这个时间
    /// iOS Android的后台时间不同，需要区分一下
    /// </summary>

    bool isPause = false;
    bool isFocus = false;
    /// <summary>
    /// On Android the first pause runs the background work and a pause while already paused only
    /// sets isFocus; on iOS every call does.
    /// </summary>
    void OnApplicationPause()
    {
        bool doRequest = false;

        if (Application.platform == RuntimePlatform.Android) {
            if (!isPause) {
                doRequest = true;
            }  else {
                isFocus = true;
            }
            isPause = true;
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            doRequest = true; 
        }

        if (doRequest) {
            TEPublicFunc.OnPush();

            JalralinDeBuger.Log("Photon:Unity 进入后台");

            if (TENewHelpManager.Manager() != null && TENewHelpManager.Manager().NewHelpIsFinish == false)
            {
                JalralinDirector.dirShared._teCounter.Counter_PlayerExit();
            }

           

            // Stored so OnApplicationFocus can measure how long the app was away.
            clientTime = Convert.ToInt32(TEStaticDataManger.UNIX_TIMESTAMP(DateTime.Now));
            JalralinDeBuger.Log("Photon:进入后台时间," + clientTime);

        }
    }

    void OnApplicationQuit()
    {
        JalralinDirector.dirShared._teCounter.OnKill();
    }

	/// <summary>
	/// On Android, after a pause the first focus call only sets isFocus and the next one runs the
	/// foreground work and resets both flags; on iOS every call does.
	/// </summary>
	void OnApplicationFocus ()
	{
        bool doRequest =false;
        if (Application.platform == RuntimePlatform.Android) {
            if (isFocus) {
                isPause = false;
                isFocus = false;
                doRequest = true;
            }

            if (isPause) {
                isFocus = true;
            }
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            doRequest = true;
        }

        if (doRequest) {
            JalralinDeBuger.Log("Photon:重新进入前台");
            
                JalralinDirector.dirShared._teCounter.SimStart();

            int clit = Convert.ToInt32(TEStaticDataManger.UNIX_TIMESTAMP(DateTime.Now));

            // While the tutorial is unfinished and the scene is past Starting, no resync is
            // attempted.
            if (TENewHelpManager.Manager().NewHelpIsFinish == false
                && (TESceneMagBase.GetManager() != null) && (TESceneMagBase.GetManager().state != TESceneMagBase.SceneState.Starting))
            {
                JalralinDeBuger.Log("Photon:新手引导期间不连接服务器");
            }
            else if ((p_Singleton != null )   //初始化完毕
                && ServerConnected      //是否已经连接
                && Mathf.Abs(clit - clientTime) > 5 //间隔大于5需要重连
                && !_AutoConnect //登陆/注册
                )
            {
                JalralinDeBuger.Log("Photon:超时连接需要同步服务器数据," + clit);

                //重连服务器
                removeAllServerEvent(true);
                if (onServerConnect != null) onServerConnect();
            }
            
			// The timestamp is refreshed on every foreground return, whether or not a resync ran.
			clientTime = clit;
			FlyWordCache.GetInstance().RemoveAllFlyWord();
        }
        
	}
	#endregion

}

/// <summary>
/// 服务器回调
/// </summary>
public partial class TEPhotonClient
{
    private int clientTime;

    //事件函数传递函数
    public delegate void OnServerConnect();
    public delegate void OnServerDisConnect(string disConnectString);

    public delegate void OnServerOffLine(string offLineReason);

    /// <summary>
    /// Private multicast receiver, changed only by setServerEventCollecter and cleared by
    /// removeAllServerEvent.
    /// </summary>
    private OnServerEvent onServerEvent = null;
    //断开服务器连接回调，传遍断开原因到上层
    public OnServerOffLine onServerOffLine = null;
    //成功连接服务器回调
    public OnServerConnect onServerConnect = null;
    //实际已经断开服务器，传遍原因到上层
    public OnServerDisConnect onServerDisConnect = null;
}

/*
 * Logs the player in with a typed account name, then either enters the main city or, after a
 * reconnect, refreshes the player's data. BtnLogin sets the shared client's connect and offline
 * callbacks, so every later connect event runs SendLogin again. The static s_InGame flag picks the
 * path. While it is false, login sends UserID 0, loads all base data and then calls EnterCity,
 * which sets the flag. Once it is true, login sends the known UserID and only refreshes data. Both
 * paths end by registering OnServerEvent, which routes pushed server events by code to their
 * managers.
 */
using System.Collections.Generic;
using UnityEngine;
using EldaTix;
using TEProtocol;
using LitJson;

//登录界面: 输入帐号, 连接游戏服务器并登录, 加载玩家数据后进入主城; 断线重连后用同一帐号重新登录并刷新数据
public class LoginUI : JalralinUICtrl
{
	//平台登录的用户ID
	public static string S_LoginGameInSDKUID = string.Empty;
	//登录的设备标识
	public static string S_LoginGameInDevice = string.Empty;

	/// <summary>
	/// Set in InstanceSelf and cleared in OnDestroy only while it still points to this object;
	/// EnterCity uses it to close the login window if that window is still open.
	/// </summary>
	public static LoginUI m_Instance = null;

	//已进入主城: 再次登录是断线重连
	static bool s_InGame = false;

	public UIInput _account;
	public UILabel _server;

	public override void SynInspector()
	{
		base.SynInspector();
		// Both child paths must exist under this window's transform, because the result of Find is
		// used directly.
		_account = transform.Find("Camera/Root/Account").GetComponent<UIInput>();
		_server = transform.Find("Camera/Root/Server").GetComponent<UILabel>();
	}

	public override void InstanceSelf()
	{
		base.InstanceSelf();
		m_Instance = this;
		UpdateSelf();
	}

	public override void UpdateSelf()
	{
		base.UpdateSelf();
		_server.text = TEPhotonClient.getGameServerHost(1);
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		if (m_Instance == this)
		{
			m_Instance = null;
		}
	}

	//静态数据加载完后打开登录界面
	public static void OpenLogin(TEScene scene)
	{
		// Resetting the flag makes the next successful login take the first-login path: full
		// base-data load, then EnterCity.
		s_InGame = false;
		TEWindowManager.OpenWindow(scene, "Login/ui", TEWindow.WindowLayer.Window, null, WindowModel.None);
	}

	public void BtnLogin()
	{
		// Trimming means an input of only spaces counts as empty, which shows the localized fly
		// message and sends nothing.
		string account = _account.value.Trim();
		if (account.Length == 0)
		{
			TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UILogin", "1"));
			return;
		}
		S_LoginGameInSDKUID = account;
		// The device id comes from Unity's SystemInfo and is sent with the account by SendLogin,
		// including on relogins.
		S_LoginGameInDevice = SystemInfo.deviceUniqueIdentifier;
		JalralinAccount.Manager().PlayerUserName = account;

		TEPhotonClient client = TEPhotonClient.singleton();
		// The callbacks are assigned, not added, so pressing the button again replaces them
		// instead of stacking duplicate logins.
		client.onServerConnect = SendLogin;
		client.onServerOffLine = BackToLogin;
		client.ResetServerConnectStatue(true);
		// When the client is already connected, login is sent at once instead of waiting for
		// onServerConnect.
		if (client.ServerConnected)
		{
			SendLogin();
		}
	}

	//连上服务器(或重连)后登录
	static void SendLogin()
	{
		Wait.startWait(TELocalization.Localize("UILogin", "2"));
		// The UserID argument is 0 before entering the city and the stored UserID once s_InGame is
		// true.
		TEServerAPI.UserLoginAPI(s_InGame ? JalralinAccount.Manager().UserID : 0, S_LoginGameInSDKUID, S_LoginGameInDevice, LoginCalled);
	}

	static void LoginCalled(TEOperationCode code, TEResponse response)
	{
		// The wait indicator is stopped before the result is checked, so it also closes when login
		// fails.
		Wait.stopWait(true);
		// Any code other than RC_OK shows the server's localized message and returns with s_InGame
		// unchanged, so a retry follows the same path.
		if (response.responseCode != (int)TEReturnCode.RC_OK)
		{
			TEWindowManager.DialogBox(null, TESceneMagBase.GetManager().GetCurrentScene(), TELocalization.LocalizeFromServer(response.responseDebug), TELocalization.Localize("UIPublic", "1"), null);
			return;
		}
		// The login JSON is stored from the ObjectData parameter before either branch, so both the
		// refresh and the full load read the new data.
		JalralinConfig.shared.SetLoginJsonString((string)response.responseData[(byte)TEPublicParamCode.ObjectData]);
		if (s_InGame)
		{
			// Relogin branch: refreshes the existing base data, reports the login to the counter
			// again and re-registers the event handler, with no scene change.
			JalralinConfig.shared.RefreshAllBaseData();
			JalralinDirector.dirShared._teCounter.Login(JalralinAccount.Manager().UserID, JalralinAccount.Manager().Level);
			ListenServerEvent();
		}
		else
		{
			// EnterCity is passed as the completion callback and runs only after all base data has
			// loaded.
			JalralinConfig.shared.LoadAllBaseData(EnterCity);
		}
	}

	//数据加载完成: 进入主城, 打开主界面
	static void EnterCity()
	{
		// Set first, so any connect event from now on logs in again with the stored UserID.
		s_InGame = true;
		TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();
		if (m_Instance != null)
		{
			TEPublicFunc.CloseWindow(m_Instance.gameObject, true);
		}
		// The loading window opens on the dialog layer, and BackLoading configures it after it
		// opens; the city scene, first UI, buildings and friend data are then started in this
		// order.
		TEWindowManager.OpenWindow(scene, "Loading/ui", TEWindow.WindowLayer.Dialog, BackLoading, WindowModel.Loding_UI);
		TESceneMagBase.GetManager().LoadSceneByState(TESceneMagBase.SceneState.MyCity);
		JalralinConfig.shared.InstanceFirstUI();
		JalralinConfig.shared.LoadAllBuilding(-1);
		FriendData.Manager().InstanceData();
		JalralinDirector.dirShared._teCounter.Login(JalralinAccount.Manager().UserID, JalralinAccount.Manager().Level);
		ListenServerEvent();
	}

	static void BackLoading(TEWindow win)
	{
		win.GetComponent<loading>().SetParam(1);
	}

	//断线后选择返回登录
	static void BackToLogin(string reason)
	{
		JalralinConfig.shared.NetOfflineRemoveAllData();
	}

	static void ListenServerEvent()
	{
		// The collector is first reset to null and then set to OnServerEvent; this runs after both
		// first entry and relogin.
		TEPhotonClient.singleton().setServerEventCollecter(null);
		TEPhotonClient.singleton().setServerEventCollecter(OnServerEvent);
	}

	//服务器推送的事件交给各自的处理者
	static void OnServerEvent(TEEventResponse ev)
	{
		// The event parameters are keyed by TEPublicParamCode bytes; most handlers read the
		// ObjectData entry.
		Dictionary<byte, object> data = ev.Parameters;
		switch ((TEEventCode)ev.Code)
		{
			// The five friend events share refreshFriendData, and the return code passed with each
			// tells the manager which change happened.
			case TEEventCode.FriendAsk:
				FriendData.Manager().refreshFriendData(EventJson(data), (int)TEReturnCode.FRIEND_TO_FOLLOW);
				break;
			case TEEventCode.FriendGift:
				FriendData.Manager().refreshFriendData(EventJson(data), (int)TEReturnCode.FRIEND_TO_FOLLOW1);
				break;
			case TEEventCode.FriendNice:
				FriendData.Manager().refreshFriendData(EventJson(data), (int)TEReturnCode.FRIEND_TO_FOLLOW2);
				break;
			case TEEventCode.FriendAccept:
				FriendData.Manager().refreshFriendData(EventJson(data), (int)TEReturnCode.FRIEND_ACCEPTED);
				break;
			case TEEventCode.FriendDelete:
				FriendData.Manager().refreshFriendData(EventJson(data), (int)TEReturnCode.FRIEND_DELETE);
				break;
			case TEEventCode.FriendStatue:
				// The status event carries the friend's id under UserID and the status as an int
				// under ObjectData; each is cast directly.
				FriendData.Manager().refreshFriendStatue((int)data[(byte)TEPublicParamCode.UserID], (int)data[(byte)TEPublicParamCode.ObjectData]);
				break;
			case TEEventCode.GMAction:
				FriendData.Manager().reciveSystemMailFromServer((string)data[(byte)TEPublicParamCode.ObjectData]);
				break;
			case TEEventCode.union_Action:
				// The union, battle and auction managers receive the whole parameter dictionary
				// and read their own keys.
				FactionData.Manager().reciverUnionServerMessage(data);
				break;
			case TEEventCode.MateBattleAction:
				BattleMateManger.getInstance().reciverBattleMateServerMessage(data);
				break;
			case TEEventCode.TeamBattleAction:
				TeamBattleManger.getInstance().reciverBattleMateServerMessage(data);
				break;
			case TEEventCode.UnionBattleAction:
				FactionPKService.GetManager().reciverBattleMateServerMessage(data);
				break;
			case TEEventCode.AuctionAction:
				AuctionsManger.getInstance().serverMessageWithSells(data);
				break;
			case TEEventCode.ActivityAction:
				ActivityManger.Instance().RefreshServerActivityStatue((string)data[(byte)TEPublicParamCode.ObjectData]);
				break;
			case TEEventCode.InOtherClient:
				// Another client logging into the same account forces this one offline with a
				// localized reason.
				TEPhotonClient.singleton().ForceIntoOffLine(TELocalization.Localize("UILogin", "3"));
				break;
			default:
				// Event codes with no case are only logged.
				JalralinDeBuger.Log("no handler for event " + ev.Code);
				break;
		}
	}

	static JsonData EventJson(Dictionary<byte, object> data)
	{
		// ObjectData must hold a string of JSON, because the cast to string fails for any other
		// type.
		return JsonMapper.ToObject((string)data[(byte)TEPublicParamCode.ObjectData]);
	}
}

/*
 * Runs a team chat panel that sends typed or preset messages through TeamBattleManger and lists
 * the room's chat history in a recycled scroll list. showUIFromOtherControl picks a city or
 * non-city layout from the scene state and fills the preset tips, which UpdateTipsItems binds to
 * rows. Sending adds the message to the local history with reciveMsg, and then
 * refreshUIFromEnterSurFace redraws the rows that UpdateMsgItems fills from ChatMessageList. Start
 * must run first, since it creates ChatTipsList before the first show.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;




public class TeamChatUI : MonoBehaviour
{
	/// <summary>
	/// Set in Start to the most recently started panel.
	/// </summary>
	public static TeamChatUI m_Instance;
	/// <summary>
	/// 聊天Scroll
	/// </summary>
	public UIPanel ChatScrollView;
	public UITexture ChatScrollTexture;
	/// <summary>
	/// 聊天 滑动
	/// </summary>
	public TEWrapContent ChatViewWrap = null;
	/// <summary>
	/// 聊天信息提示滑动
	/// </summary>
	public TEWrapContent ChatTipsWrap = null;
	public Transform ChatTabeLayer;
	public Transform ChatTipsLayer;
	/// <summary>
	/// 聊天输入框
	/// </summary>
	public UIInput ChatMessageInput;
	/// <summary>
	/// 战斗界面输入框
	/// </summary>
	public UIInput ChatFightMessageInput;
	
	public Transform NoramBGTran;
	public Transform FightBGTran;
	/// <summary>
	/// 聊天提示list
	/// </summary>
	private List<string> ChatTipsList;
	/// <summary>
	/// 是否显示聊天提示
	/// </summary>
	private bool IsShowTips = false;
	public delegate void CloseThisUI(GameObject obj);
	public CloseThisUI _closeThisUI;
	/// <summary>
	/// 传回来的 参数
	/// </summary>
	public GameObject _obj;
	
	/// <summary>
	/// Holds the layout last applied, so that showUIFromOtherControl rebuilds only when the scene
	/// moves into or out of the city; it starts as true.
	/// </summary>
	bool InBaseCity = true;//界面是否在城内
	
	void Start()
	{
		m_Instance = this;
		ChatTipsList = new List<string>();
		
		showUIFromOtherControl(true);
		
		refreshUIFromEnterSurFace();
    }
	
	void OnEnabled()
    {

    }
	
	
	
	/// <summary>
	/// 控制此UI的显示与关闭
	/// </summary>
	/// <param name="isShow">If set to <c>true</c> is show.</param>
	public void showUIFromOtherControl (bool isShow)
	{
		if(isShow == false)
		{
			this.gameObject.SetActive(false);
		}
		else
		{
			// Set to true just before the toggle, so showing always ends with the tips hidden: the
			// layer slides to y -400 and fades to 0.
			IsShowTips = true;
			BtnControlChatTips();
			
			bool InBaseMap = false;
			if(TESceneMagBase.GetManager().state == TESceneMagBase.SceneState.MyCity)
	        {
				InBaseMap = true;
	        }
			
			// Rebuild only on a change of location or when there are no tips yet; the list is
			// empty on the first show after Start, so the rebuild always runs once.
			if(InBaseCity != InBaseMap || ChatTipsList.Count == 0 )
			{
				NoramBGTran.gameObject.SetActive(InBaseMap);
				FightBGTran.gameObject.SetActive(!InBaseMap);
				
				ChatTipsList.Clear();
				if(InBaseMap)
				{
					ChatTipsList.Add(TELocalization.Localize("MultiplayerBoss","36"));
					ChatTipsList.Add(TELocalization.Localize("MultiplayerBoss","37"));
					ChatTipsList.Add(TELocalization.Localize("MultiplayerBoss","38"));
					ChatTipsList.Add(TELocalization.Localize("MultiplayerBoss","39"));
					ChatTipsList.Add(TELocalization.Localize("MultiplayerBoss","40"));
					
					ChatScrollTexture.height = 227;
					ChatScrollTexture.transform.localPosition = new Vector3(-16,9,0);
					ChatViewWrap.transform.localPosition = new Vector3(0,ChatViewWrap.transform.localPosition.y,0);
					ChatScrollView.clipSoftness = new Vector2(-200,ChatScrollView.clipSoftness.y);
					ChatScrollView.baseClipRegion = new Vector4(375,-104,386,230);
					ChatViewWrap.GetOffset = new Vector4(ChatViewWrap.GetOffset.x,-2,305,-104);
					ChatTabeLayer.localPosition = Vector3.zero;
				}
				else
				{
					ChatTipsList.Add(TELocalization.Localize("MultiplayerBoss","41"));
					ChatTipsList.Add(TELocalization.Localize("MultiplayerBoss","42"));
					ChatTipsList.Add(TELocalization.Localize("MultiplayerBoss","43"));
					ChatTipsList.Add(TELocalization.Localize("MultiplayerBoss","44"));
					ChatTipsList.Add(TELocalization.Localize("MultiplayerBoss","45"));
					
					ChatScrollTexture.height = 315;
					ChatScrollTexture.transform.localPosition = new Vector3(312,16,0);
					ChatViewWrap.transform.localPosition = new Vector3(316,ChatViewWrap.transform.localPosition.y,0);
					ChatScrollView.clipSoftness = new Vector2(-516,ChatScrollView.clipSoftness.y);
					ChatScrollView.baseClipRegion = new Vector4(705,58,386,314);
					ChatViewWrap.GetOffset = new Vector4(ChatViewWrap.GetOffset.x,195,-516,ChatScrollView.clipSoftness.y);
					ChatTabeLayer.localPosition = new Vector3(340,120,0);
				}
				
				// Rows are created once, with 5 pooled items spaced 55 apart downwards; later
				// rebuilds only update the item count.
				if(ChatTipsWrap.GetDicItem.Count <= 0)
				{
					ChatTipsWrap.CreateItemsList(new Vector2(0,-55),5,ChatTipsList.Count,UpdateTipsItems);
				}
				else
				{
					ChatTipsWrap.RefreshList(ChatTipsList.Count);
				}
			}
			
			this.gameObject.SetActive(true);
			InBaseCity = InBaseMap;
		}
		
		
	}
	
	
	
	/// <summary>
	/// Callback from ChatTipsWrap; renaming the row to its index lets BtnSendChatTips read the
	/// index back.
	/// </summary>
	private void UpdateTipsItems(GameObject item,int index)
	{
        item.name = index.ToString();		
		UILabel label = item.transform.Find("Label").GetComponent<UILabel>();
		label.text = ChatTipsList[index]; 
	}
	
	#region 界面点击事件
	
	public void BtnSendChatMessage()
	{
		UIInput Input = ChatMessageInput;
		// Outside the city the fight-layout input is the one shown, so the text is read from it.
		if( ! InBaseCity )
        {
			Input = ChatFightMessageInput;
		}
		
        if(Input.value.Length == 0)
        {
			TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("MultiplayerBoss","46"));
		}
		else
		{
			TeamBattleManger.getInstance().sendTeamBattleChatMsg(Input.value);
			// Echo the message into the local history under the player's own ID and icon, then
			// redraw so it appears at once; the input is cleared only after both uses of its
			// value.
			TeamBattleManger.getInstance().TeamRoomInfo.reciveMsg(JalralinAccount.Manager().UserID,null,JalralinAccount.Manager().IconID,Input.value);
			refreshUIFromEnterSurFace();
			Input.value = string.Empty;
		}
	}
	
	public void BtnSendChatTips()
	{
		// The clicked button's parent is the row that UpdateTipsItems named; int.Parse throws if
		// that name is not a number.
		int index = int.Parse(UIButton.current.transform.parent.name);
		string content = ChatTipsList[index];
		
		TeamBattleManger.getInstance().sendTeamBattleChatMsg(content);
		TeamBattleManger.getInstance().TeamRoomInfo.reciveMsg(JalralinAccount.Manager().UserID,null,JalralinAccount.Manager().IconID,content);
		refreshUIFromEnterSurFace();
	}
	
	/// <summary>
	/// 控制聊天提示的开关
	/// </summary>
	public void BtnControlChatTips()
	{
		// Each call flips the state: shown moves the layer to y 0 and fades in, hidden moves it to
		// -400 and fades out, both over 0.5 seconds.
		IsShowTips = ! IsShowTips;
		int pos = 0;
		if(! IsShowTips) pos = -400;
		ChatTipsLayer.DOLocalMoveY(pos,0.5f).SetEase(Ease.OutBack);
		if(IsShowTips)
		{
			TweenAlpha.Begin(ChatTipsWrap.transform.parent.gameObject,0.5f,1);
		}
		else
		{
			TweenAlpha.Begin(ChatTipsWrap.transform.parent.gameObject,0.5f,0);
		}
	}
	
	public void refreshUIFromEnterSurFace()
	{
		// ChatMessageList holds two entries per message, so 14 entries make 7 rows.
		int count = TeamBattleManger.getInstance().TeamRoomInfo.ChatMessageList.Count /2;
		if( ChatViewWrap.GetDicItem.Count <=  0)
		{
			ChatViewWrap.CreateItemsList(new Vector2(0,-60),6,count,UpdateMsgItems);
		}
		else
		{
			ChatViewWrap.RefreshList(count);
			// With more messages than the 6 pooled rows, reset to the last index; for 7 messages
			// that is ResetPosition(6).
			if(count > 6)
			{
				ChatViewWrap.ResetPosition(count-1);
			}
		}
	}
	
	private void UpdateMsgItems(GameObject item,int index)
	{
        item.name = index.ToString();
        List<object> msgList = TeamBattleManger.getInstance().TeamRoomInfo.ChatMessageList;
		// Row index maps to the pair at 2*index and 2*index+1; for row 3 that is entries 6 and 7.
		int roleID = (int)msgList[2*index];
		string content = (string)msgList[2*index+1];
		UILabel label = item.transform.Find("Message").GetComponent<UILabel>();
		label.text = content; 
	}
	
	
	
	public void OnClickBack()
	{
		// Nothing happens when no close callback is set; otherwise the callback receives the
		// stored _obj.
		if(_closeThisUI != null)
		{
			_closeThisUI(_obj);
		}
	}
		
	#endregion
	
}

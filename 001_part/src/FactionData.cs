/*
 * Keeps the client's faction state in one lazily created shared instance: the listed and searched
 * factions, the player's own faction with its members, the join applicant list and per-post head
 * counts. Parse methods turn server JSON into FactionInfo and FactionMember objects and fill
 * limits from the FactionCityData table by faction level. reciverUnionServerMessage dispatches
 * pushed notices by action type and updates that state, the account's faction fields, the chat
 * record and any open chat room. Most member operations assume the own faction and its Member list
 * were loaded first through InstanceMyFaction or LoadFactionMember. The login path leaves Member
 * null.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;
using EldaTix;

public class FactionData
{
	//所有帮会信息
    private List<FactionInfo> _factionInfo = null;
	//搜索帮会列表
    private List<FactionInfo> _searchInfo = null;
	//我的帮会信息
    private FactionInfo _myFactionInfo = null;
	//我的帮会申请列表
    private List<FactionMember> ApplyPlayer = null;

	/// <summary>
	/// Post ids in rank order, which the constructor builds as {1, 2, 3, 4, 10}. The last entry is
	/// the post given to new or demoted members.
	/// </summary>
	private List<int> postID = null;

	/// <summary>
	/// Member count per post id. UpdatePostNumber rebuilds it, and it stays empty until that method
	/// first runs.
	/// </summary>
	private Dictionary<int, int> eachPostNumber = null;
	
	//帮会请求申请的数量
	public int FactionApplyCount = 0;
	
	//帮会静态数据
	private FactionCityStatic factionCData = null;

	public FactionData()
	{
		_factionInfo = new List<FactionInfo>();
		eachPostNumber = new Dictionary<int, int>();
		postID = new List<int>();
		// The loop yields 1 to 4 and then maps 5 to 10: i = 4 gives pId 5, which is stored as 10.
		for (int i = 0; i < 5; i++)
		{
			int pId = i + 1;
			if(pId == 5)
				pId = 10;
			postID.Add(pId);
		}
	}

	public static FactionData instance = null;

	/// <summary>
	/// Creates the shared instance on the first call. Several methods of this class also reach the
	/// state through this call instead of through this.
	/// </summary>
	public static FactionData Manager()
	{
		if (instance == null)
		{
			instance = new FactionData();
		}
		return instance;
	}

	// 当前所有帮会信息
	public List<FactionInfo> GetFactionInfo
	{
		get
		{
			return _factionInfo;
		}
	}

	// 搜索帮会列表
	public List<FactionInfo> GetSearchFactionInfo
	{
		get
		{
			return _searchInfo;
		}
	}
	
	// 自身帮会信息
	public FactionInfo GetMyFactionInfo
	{
		get
		{
			return _myFactionInfo;
		}
		set
		{
			_myFactionInfo = value;
		}
	}

	//帮会职位ID
	public List<int> PostID
	{
		// Replacing this list changes the post given to new and demoted members and the slots that
		// UpdatePostNumber fills.
		get{return postID;}
		set{postID = value;}
	}
	// 职位的下标 == 帮会职位ID的index
	public int PostToIndex(int pID)
	{
		// Linear search. An unknown id also returns 0, which is the index of post 1.
		for (int i = 0; i < PostID.Count; i++)
		{
			int temp = PostID[i];
			if(temp == pID)
			{
				return i;
			}
		}
		return 0;
	}
	// 获取某个职位的玩家数量
	public int GetPostNumber(int postId)
	{
		// A missing post id leaves num at 0, so this returns 0 until UpdatePostNumber has run.
		int num = 0;
		eachPostNumber.TryGetValue(postId, out num);
		return num;
	}
	// 获取某个职位允许人数
	public int GetPostMaxNum(int pId)
	{
		// Returns -1 for any id other than 1 to 4, including the ordinary post 10. For 1 to 4 it
		// reads the fixed limits set when the own faction was parsed; for example, pId 2 gives
		// ElderNum, which is 3. GetMyFactionInfo must be non-null in that case.
		int num = -1;
		switch (pId)
		{
		case 1:
			num = FactionData.Manager().GetMyFactionInfo.BossNum;
			break;
		case 2:
			num = FactionData.Manager().GetMyFactionInfo.ElderNum;
			break;
		case 3:
			num = FactionData.Manager().GetMyFactionInfo.CaptainNum;
			break;
		case 4:
			num = FactionData.Manager().GetMyFactionInfo.ElcheeNum;
			break;
		default:
			break;
		}
		return num;
	}
	//更新每个职位的成员数量
	public void UpdatePostNumber()
	{
		if (_myFactionInfo == null)
			return;
		// Five counters, one per PostID slot. Posts 1 to 4 go to slots 0 to 3, and any other
		// PostIndex, such as 10 or 0, goes to slot 4. PostID must therefore hold at most five ids,
		// because slot i is read for PostID[i].
		List<int> tempList = new List<int>();
		tempList.Add(0);
		tempList.Add(0);
		tempList.Add(0);
		tempList.Add(0);
		tempList.Add(0);
		for (int i = 0; i < _myFactionInfo.Member.Count; i++)
		{
			FactionMember temp = _myFactionInfo.Member[i];
			switch (temp.PostIndex)
			{
			case 1:
				tempList[0]++;
				break;
			case 2:
				tempList[1]++;
				break;
			case 3:
				tempList[2]++;
				break;
			case 4:
				tempList[3]++;
				break;
			default:
				tempList[4]++;
				break;
			}
		}
		// The dictionary is cleared before the refill so Add never meets an existing key. For
		// example, members with posts 1, 10 and 10 give {1:1, 2:0, 3:0, 4:0, 10:2}.
		eachPostNumber.Clear();
		for (int i = 0; i < postID.Count; i++)
		{
			eachPostNumber.Add(postID[i], tempList[i]);
		}
	}
	
	// 解析所有帮会数据
	public int InstanceFaction(string responseUnionData)
	{
		// Replaces the whole list. Each entry is a JSON array read by position: 0 id, 1 name, 2
		// description, 3 state, 5 boss name, 6 notice, 7 and 8 current and max members, 10 level.
		// Other positions are ignored, and the explicit casts throw if a position holds a
		// different JSON type.
		_factionInfo.Clear();
		JsonData data = JsonMapper.ToObject(responseUnionData);
		for (int i = 0; i < data.Count; i++)
		{
			FactionInfo info = new FactionInfo();
			info.GMID = (int)data[i][0];
			info.FactionNmae = (string)data[i][1];
			info.FactionDes = (string)data[i][2];
			info.State = (int)data[i][3];
			info.BossName = (string)data[i][5];
			info.FactionNotice = (string)data[i][6];
			// 帮会现有人数和最大人数
			info.MemberNum = (int)data[i][7];
			info.MaxMemberNum = (int)data[i][8];

			info.FactionLevel = (int)data[i][10];
			
			_factionInfo.Add (info);
		}
		return _factionInfo.Count;
	}
	
	// 解析搜索帮会数据
	public int InstanceSearchFaction(string responseUnionData)
	{
		// The search list is created on first use, so GetSearchFactionInfo returns null until a
		// search result has been parsed.
		if (_searchInfo == null)
		{
			_searchInfo = new List<FactionInfo>();		
		}
		
		_searchInfo.Clear();
		JsonData data = JsonMapper.ToObject(responseUnionData);
		for (int i = 0; i < data.Count; i++)
		{
			FactionInfo info = new FactionInfo();
			info.GMID = (int)data[i][0];
			info.FactionNmae = (string)data[i][1];
			info.FactionDes = (string)data[i][2];
			info.State = (int)data[i][3];
			info.BossName = (string)data[i][5];
			info.FactionNotice = (string)data[i][6];
			// 帮会现有人数和最大人数
			info.MemberNum = (int)data[i][7];
			
			info.FactionLevel = (int)data[i][10];

			// Unlike InstanceFaction, this takes the member cap from the static table for the
			// faction's level rather than from position 8.
			FactionCityStatic temp = FactionCityData.Manager().GetFactionStatic(info.FactionLevel);
			info.MaxMemberNum = temp.Num;

			_searchInfo.Add (info);
		}
		return _searchInfo.Count;
	}

	/// <summary>
	/// Instances my faction login in.
	/// 登陆时加载自身帮会数据
	/// </summary>
	/// <param name="UnionData">Union data.</param>
	public void InstanceMyFactionFromLoginIn(JsonData UnionData)
	{
		// Cleared first, so a null or empty payload leaves the player with no faction.
		_myFactionInfo = null;
		if (UnionData == null || UnionData.Count <= 0)
			return;
		_myFactionInfo = new FactionInfo();
		_myFactionInfo.GMID = (int)UnionData[0];
		_myFactionInfo.FactionNmae = (string)UnionData[1];
		_myFactionInfo.FactionDes = (string)UnionData[2];
		_myFactionInfo.State = (int)UnionData[3];

		// Level and resource amount are read at keys computed by JalralinConfig.TEServerKey. The
		// other fields use fixed positions.
		_myFactionInfo.FactionLevel = (int)UnionData[JalralinConfig.TEServerKey(TEProtocol.TEUnionParamCode.TEUnionParamCode_Level, TEProtocol.TEUnionParamCode.TEUnionParamCode_UnionInfo)];
		
		// The post limits are fixed on the client at 1, 3, 1 and 1, and GetPostMaxNum returns
		// these values.
		_myFactionInfo.BossNum = 1;
		_myFactionInfo.ElderNum = 3;
		_myFactionInfo.ElcheeNum = 1;
		_myFactionInfo.CaptainNum = 1;
		// Resource cap, maintain cost and member cap come from the static table row for the level.
		// factionCData keeps the last row looked up.
		factionCData = FactionCityData.Manager().GetFactionStatic(_myFactionInfo.FactionLevel);
		_myFactionInfo.MaxResNum = factionCData.MaxRes;
		_myFactionInfo.MaintainNum = factionCData.Cost;
		_myFactionInfo.MaxMemberNum = factionCData.Num;

		_myFactionInfo.ResNum = (int)UnionData[JalralinConfig.TEServerKey(TEProtocol.TEUnionParamCode.TEUnionParamCode_ResourceAmount, TEProtocol.TEUnionParamCode.TEUnionParamCode_UnionInfo)];
		_myFactionInfo.BossName = (string)UnionData[5];
		_myFactionInfo.FactionNotice = (string)UnionData[6];
		
		// 帮会现有人数
		_myFactionInfo.MemberNum = (int)UnionData[7];

		// Members are not part of this payload. Member stays null until LoadFactionMember runs,
		// and the notice handlers skip member work while it is null.
		_myFactionInfo.Member = null;
		_myFactionInfo.EnergyCount = 0;
	}
	
	// 解析本帮会数据
	public void InstanceMyFaction(string unionDataString)
	{
		// The payload is a two-element array. Element 0 is the faction info in the same layout as
		// the login path, and element 1 is the member array handed to LoadFactionMember.
		JsonData data = JsonMapper.ToObject(unionDataString);


		JsonData info = data[0];
		JsonData member = data[1];

		_myFactionInfo = null;
		_myFactionInfo = new FactionInfo();
		_myFactionInfo.GMID = (int)info[0];
		_myFactionInfo.FactionNmae = (string)info[1];
		_myFactionInfo.FactionDes = (string)info[2];
		_myFactionInfo.State = (int)info[3];
		
		_myFactionInfo.FactionLevel = (int)info[JalralinConfig.TEServerKey(TEProtocol.TEUnionParamCode.TEUnionParamCode_Level, TEProtocol.TEUnionParamCode.TEUnionParamCode_UnionInfo)];
		
		_myFactionInfo.BossNum = 1;
		_myFactionInfo.ElderNum = 3;
		_myFactionInfo.ElcheeNum = 1;
		_myFactionInfo.CaptainNum = 1;

		factionCData = FactionCityData.Manager().GetFactionStatic(_myFactionInfo.FactionLevel);
		_myFactionInfo.MaxResNum = factionCData.MaxRes;
		_myFactionInfo.MaintainNum = factionCData.Cost;
		_myFactionInfo.MaxMemberNum = factionCData.Num;
		
		_myFactionInfo.ResNum = (int)info[JalralinConfig.TEServerKey(TEProtocol.TEUnionParamCode.TEUnionParamCode_ResourceAmount, TEProtocol.TEUnionParamCode.TEUnionParamCode_UnionInfo)];
		_myFactionInfo.BossName = (string)info[5];
		_myFactionInfo.FactionNotice = (string)info[6];
		
		// 帮会现有人数
		_myFactionInfo.MemberNum = (int)info[7];

		LoadFactionMember(member);
	}
	
	// 解析本帮会的所有人员信息
	public void LoadFactionMember(JsonData memberData)
	{
		// Rebuilds Member from scratch. Each entry is read by position: 0 user id, 1 icon, 2
		// level, 3 post, 4 name, 5 contribution, 6 last online value. A member counts as online
		// only when position 6 equals 1.
		_myFactionInfo.Member = new List<FactionMember>();
		for (int i = 0; i < memberData.Count; i++)
		{
			JsonData info = memberData[i];
			FactionMember mem = new FactionMember();
			mem.UserID = (int)info[0];
			mem.IconID = (int)info[1];
			mem.Level = (int)info[2];
			mem.PostIndex = (int)info[3];
			mem.Name = (string)info[4];
			mem.IsOnLine = true;
			mem.MContribute = (int)info[5];
			mem.LastOnLineTime = (int)info[6];
			mem.IsOnLine = mem.LastOnLineTime == 1;
			_myFactionInfo.Member.Add(mem);
			// 设置玩家的GMID、帮会名称、职位
			if (mem.UserID == JalralinAccount.Manager().UserID)
			{
				JalralinAccount.Manager().MyInfo.FactionGMID = _myFactionInfo.GMID;
				JalralinAccount.Manager().MyInfo.Faction = _myFactionInfo.FactionNmae;
				JalralinAccount.Manager().MyInfo.FactionPost = mem.PostIndex;
			}
		}
		// Sorting with compare puts online members first. UpdatePostNumber then recounts posts
		// from the rebuilt list.
		_myFactionInfo.Member.Sort(new Comparison<FactionMember>(compare));
		UpdatePostNumber();
	}

	/// <summary>
	/// Raises the level by one locally, reloads the caps from the table and then raises FactionUp
	/// so listeners refresh. The own faction must be loaded.
	/// </summary>
	public void FactionUpgrade()
	{
		_myFactionInfo.FactionLevel++;
		factionCData = FactionCityData.Manager().GetFactionStatic(_myFactionInfo.FactionLevel);
		_myFactionInfo.MaxResNum = factionCData.MaxRes;
		_myFactionInfo.MaintainNum = factionCData.Cost;
		_myFactionInfo.MaxMemberNum = factionCData.Num;
		// 发通知并刷新
		ClientEvent.singleton().sendEvent(EventId.FactionUp, new EventBase());
	}
	
	public void FactionResChange(int num)
	{
		int old = _myFactionInfo.ResNum;

		// The addition happens inside the constructor argument, so the event carries the old and
		// the new value. For example, ResNum 50 with num -20 sends (50, 30) and leaves ResNum at
		// 30.
		MainPamrmEvent e = new MainPamrmEvent(old, _myFactionInfo.ResNum += num);
		ClientEvent.singleton().sendEvent(EventId.FactionResChange, e);
	}
	
	public void FactionResUpdate(int all)
	{
		// Arguments are evaluated left to right, so the first is the old ResNum and the second is
		// the assigned total. For example, 30 and then all = 80 sends (30, 80).
		MainPamrmEvent e = new MainPamrmEvent(_myFactionInfo.ResNum, _myFactionInfo.ResNum = all);
		ClientEvent.singleton().sendEvent(EventId.FactionResChange, e);
	}

	/// <summary>
	/// Searches only the full faction list, not the search results, and returns null when no GMID
	/// matches.
	/// </summary>
	public FactionInfo GetFactionInfoByGMID(int GMID)
	{
		for (int i = 0; i < _factionInfo.Count; i++)
		{
			FactionInfo info = _factionInfo[i];
			if (info.GMID == GMID)		
				return info;
		}
		return null;
	}

	/// <summary>
	/// Removes the first member with this user id and lowers MemberNum by one. When none match it
	/// returns false and changes nothing.
	/// </summary>
	public bool RemoveFaction(int userID)
	{
		for (int i = 0; i < _myFactionInfo.Member.Count; i++)
		{
			FactionMember info = _myFactionInfo.Member[i];
			if (info.UserID == userID)
			{
				_myFactionInfo.Member.RemoveAt(i);
				_myFactionInfo.MemberNum --;
				return true;
			}
		}	
		return false;
	}
	
	//有申请的时候，先判断该玩家是否已经在该列表里面了，如果没有再加入到列表中
	public bool AddFaction(FactionMember member)
	{
		// 判断重复性
		for (int i = 0; i < _myFactionInfo.Member.Count; i++) {
			FactionMember info = _myFactionInfo.Member [i];
			// Duplicates are matched by user id only, and a repeat returns false before anything
			// changes.
			if (info.UserID == member.UserID) {
				return false;
			}
		}
		//获取成员职位信息
		member.PostIndex = PostID[PostID.Count - 1];

		// At this point PostIndex has been overwritten with the last PostID entry, which is 10 by
		// default. After the add, the list is resorted, an open chat room is rebuilt and the
		// pending apply count drops by one.
		_myFactionInfo.Member.Add (member);
		_myFactionInfo.MemberNum ++;

		_myFactionInfo.Member.Sort (new Comparison<FactionMember> (compare));
		if((FChatRoom.Instance != null) && FChatRoom.Instance.gameObject.activeSelf)
		{
			FChatRoom.Instance.InstanceFaction();
		}

		SetAppleCount (-1);
		return true;
	}

	public void SortList()
	{
		_myFactionInfo.Member.Sort (new Comparison<FactionMember> (compare));
	}

	//作比较的方法
	public int compare(FactionMember a,FactionMember b){
		//在线的排列在前
		if (a.IsOnLine && !b.IsOnLine) {
			// Online members sort ahead of offline ones regardless of post or level.
			return -1;} else if (!a.IsOnLine && b.IsOnLine) {
			return 1;
		}
		//职位高的排前
		if (a.PostIndex > b.PostIndex) {
			// A lower PostIndex sorts first, so post 1 leads and the default post 10 comes last
			// among members with the same online state.
			return 1;} else if (a.PostIndex < b.PostIndex) {
			return -1;
		}
		//都不满足那么就按照等级高低排序
		if (a.Level > b.Level) {
			// Higher level sorts first. When online state, post and level are all equal the result
			// is 0, and List.Sort does not keep the prior order of such members.
			return -1;} else if (a.Level < b.Level) {
			return 1;
		}

		return 0;
	}

	/// <summary>
	/// Finds the local player's entry by account user id and returns null if it is absent. Member
	/// must be non-null.
	/// </summary>
	public FactionMember MyFactionMemberInfo()
	{
		for (int i = 0; i < _myFactionInfo.Member.Count; i++)
		{
			FactionMember info = _myFactionInfo.Member[i];
			if (info.UserID == JalralinAccount.Manager().UserID)
				return info;
		}
		return null;
	}

	/// <summary>
	/// On a match, index receives the position in the current sorted Member list. On a miss, index
	/// keeps the caller's value and null is returned.
	/// </summary>
	public FactionMember MyFactionMemberWithID(int memberID, ref int index)
	{
		for (int i = 0; i < _myFactionInfo.Member.Count; i++)
		{
			FactionMember info = _myFactionInfo.Member[i];
			if (info.UserID == memberID)
			{
				index = i;
				return info;
			}
		}
		return null;
	}

	// 解析申请列表
	public void InstanceApplyList(string askListString)
	{
		if (ApplyPlayer == null)
			ApplyPlayer = new List<FactionMember>();
		// Rebuilt on each parse and read by position: 0 user id, 1 message, 2 icon, 3 level, 4
		// name. PostIndex is set to 0, which matches none of the PostID entries.
		ApplyPlayer.Clear();
		JsonData data = JsonMapper.ToObject(askListString);
		for (int i = 0; i < data.Count; i++)
		{
			JsonData temp = data[i];
			FactionMember play = new FactionMember();
			play.UserID = (int)temp[0];
			play.ApplyMessage = (string)temp[1];
			play.IconID = (int)temp[2];
			play.Level = (int)temp[3];
			play.Name = (string)temp[4];
			play.PostIndex = 0;
			ApplyPlayer.Add(play);	
		}
	}
		
	/// <summary>
	/// Null until InstanceApplyList has run once.
	/// </summary>
	public List<FactionMember> ApplyList
	{
		get
		{
			return ApplyPlayer;
		}
	}
		
	public void RemoveApplyList(int userid)
	{
		// Removes only the first entry with this user id. ApplyPlayer must already exist.
		for (int i = 0; i < ApplyPlayer.Count; i++)
		{
			FactionMember player = ApplyPlayer[i];
			if (player.UserID == userid)
			{
				ApplyPlayer.RemoveAt(i);
				return;
			}
		}
	}

	// 退出公会餐厅
	public void ExitFactionToMyCity()
	{
		// Acts only while the current scene is the faction city: it closes the FactionCity window
		// group and sends the player home.
		if (TESceneMagBase.GetManager().GetIsFactionCity())
		{
			//隐藏帮会内部餐厅点击窗口
			EldaTix.TEWindowManager.CloseGroupWindws("FactionCity");
			UIMain.shared.PressGoHome();
		}
	}
	//刷新帮会相关主界面数据
	public void reciverUnionRefreshUI()
	{
		// Acts only when the chat room is open and the account no longer has a faction id. It then
		// closes the room and shows a dialog whose callback, CancelTranKick, clears contribution
		// and leaves the faction city.
		TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();
		// 真正的被踢出帮会
		if  ((FChatRoom.Instance != null) && FChatRoom.Instance.gameObject.activeSelf)
		{
			// 已经有帮会，那么就忽略该消息
			if (JalralinAccount.Manager().MyInfo.FactionGMID != 0)
				return;
			TEPublicFunc.CloseWindow(FChatRoom.Instance.gameObject);
			EldaTix.TEWindowManager.DialogBox(FChatRoom.Instance.transform,
			                                scene,
			                                TELocalization.Localize("UIFaction", "59"),
			                                TELocalization.Localize("UIPublic", "1"),
			                                CancelTranKick);
		}
	}

	// 解析帮会通知
	public void reciverUnionServerMessage(Dictionary<byte, object> responseData)
	{
		//帮会事件类型
		int param = (int)responseData [(byte)TEProtocol.TEUnionParamCode.TEUnionParamCode_ActionType];
		
		// 帮会消息提示：事件列表类型（数据结构：事件名称 + 参数 + 时间） (47)
		if (param == (int)TEProtocol.TEUnionParamCode.TEUnionMessage_Event)
		{
			// With no own faction loaded, the building notice is still sent. The message is stored
			// and the sound played in either case.
			if (_myFactionInfo == null)
			{
				BuildingGM.Manager().SendBuildEvnet("n", 3, 1);
			}
			
			string msg = (string) responseData [(byte)TEProtocol.TEUnionParamCode.TEUnionParamCode_ChatChannel];
			ChatSysData.Manager().AddFactionMessageFromServer (msg);
			// 声音提示
			TEMusicManger.addMusicEffect (TEAudioType.Function, "base_union_msg", false);
		}
		
		// 帮会通告信息(38)
		if (param == (int)TEProtocol.TEUnionParamCode.TEUnionParamCode_Bulletin)
		{
			// 当不在我的帮会场景时不发送事件
			if (_myFactionInfo != null)
			{
				// The notice text arrives under the invitation-name-or-notice key. It is stored on
				// the own faction and pushed to an open chat room.
				string tips = (string) responseData [(byte)TEProtocol.TEUnionParamCode.TEUnionParamCode_InvitationNameOrNotice];
				_myFactionInfo.FactionNotice = tips;
				if((FChatRoom.Instance != null) && FChatRoom.Instance.gameObject.activeSelf)
				{
					FChatRoom.Instance.SetNoticeInfo(tips);
				}
			}
		}
		
		// 解析加入帮会申请列表(39)
		if (param == (int)TEProtocol.TEUnionParamCode.TEUnionParamCode_ApplyList)
		{
			// Each applicant notice raises the pending count by one, and AddFaction lowers it by
			// one on acceptance.
			SetAppleCount(1);
			//有新的申请消息，刷新帮会申请提醒
			BuildingGM.Manager().SendBuildEvnet("n", 3, 1);
		}
		
		// 申请加入帮会已通过(41)
		if (param == (int)TEProtocol.TEUnionParamCode.TEUnionParamCode_AgreeJoin)
		{
			// The joining member arrives as a JSON array string under the chat channel key.
			// Positions 0 to 6 follow the member layout, 7 is the faction id and 8 is the post.
			string memberString = (string) responseData [(byte)TEProtocol.TEUnionParamCode.TEUnionParamCode_ChatChannel];
			JsonData member = JsonMapper.ToObject(memberString);
			// When the joiner is the local player, only the account fields change, and the faction
			// name is set to empty. The own FactionInfo is not loaded here.
			if (JalralinAccount.Manager().UserID == (int)member[0])
			{
				// 自身数据更改
				JalralinAccount.Manager().MyInfo.Faction = string.Empty;
				JalralinAccount.Manager().MyInfo.FactionGMID = (int)member[7];
				JalralinAccount.Manager().MyInfo.FactionPost = (int)member[8];
				// The skill, hero and ornament refresh runs only when the joined faction is the
				// one recorded as occupying.
				if (FactionPKData.GetManager().occupyFactionGMID > 0 && FactionPKData.GetManager().occupyFactionGMID == JalralinAccount.Manager().MyInfo.FactionGMID)
				{
					// 刷新加成
					TESkillManager.Manager().InstanceFactionPKSkill();
					TEPublicFunc.UpdateAllHeroParam();
					// 刷新光环
					TECityRoleManager.Manger().UpdateOrnament(true);
				}
				TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIFaction", "60"));
			}
			else	// 新成员加入帮会
			{
				// 一定在帮会中....
				if (_myFactionInfo != null && _myFactionInfo.Member != null)
				{
					FactionMember info = new FactionMember();
					info.UserID = (int)member[0];
					info.IconID = (int)member[1];
					info.Level = (int)member[2];
					info.PostIndex = (int)member[3];
					info.Name = (string)member[4];
					info.MContribute = (int)member[5];
					info.LastOnLineTime = (int)member[6];
					info.IsOnLine = info.LastOnLineTime == 1;
					if (AddFaction(info)) {
						TEPublicFunc.AddFlySpriteAndLabel(string.Format(TELocalization.Localize("UIFaction", "61"), info.Name));
					}
					if( (FChatRoom.Instance != null) && FChatRoom.Instance.gameObject.activeSelf )
					{
						FChatRoom.Instance.UpdateSelf();
					}
					
					if (FactionChatRecord.shared != null)
					{
						FactionChatRecord.Manager().AddMessageFromPostChange(info.Name, info.UserID, TELocalization.Localize("UIFaction", "58"));
					}
				}
			}
		}
		
		// 玩家被踢出帮会(43)
		if (param == (int)TEProtocol.TEUnionParamCode.TEUnionParamCode_TranKick)
		{
			// The value read under OtherGMID is compared with user ids, both here and inside
			// MyFactionMemberWithID.
			int kickGMID = (int)responseData[(byte)TEProtocol.TEUnionParamCode.TEUnionParamCode_OtherGMID];
			
			if (_myFactionInfo != null && _myFactionInfo.Member != null) {
				int index = 0;
				FactionMember info = MyFactionMemberWithID (kickGMID, ref index);
				if (info != null) {
					// When the local player is removed, the open room is closed with a dialog,
					// chat history is cleared, the own faction is dropped and the account faction
					// fields are reset.
					if (kickGMID == JalralinAccount.Manager().UserID) {
						Transform chatRoom = TESceneMagBase.GetManager().GetCurrentScene().transform.Find("Faction_FChatRoom");
						if (chatRoom != null && chatRoom.gameObject.activeSelf)
						{
							TEPublicFunc.CloseWindow(chatRoom.gameObject);
							TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();
							EldaTix.TEWindowManager.DialogBox(FChatRoom.Instance.transform,
							                                     scene,
							                                     string.Format(TELocalization.Localize("UIFaction", "62"), JalralinAccount.Manager().MyInfo.Faction),
							                                     TELocalization.Localize("UIPublic", "1"),
							                                     CancelTranKick);
						}

						FactionChatRecord.Manager().GetList().Clear();

						Manager().GetMyFactionInfo = null;
						
						// This check runs before FactionGMID is reset to 0 below, because after
						// the reset it could not match.
						if (FactionPKData.GetManager().occupyFactionGMID > 0 && FactionPKData.GetManager().occupyFactionGMID == JalralinAccount.Manager().MyInfo.FactionGMID)
						{
							TECityRoleManager.Manger().UpdateOrnament(false);
							TEPublicFunc.UpdateAllHeroParam();
						}
						
						JalralinAccount.Manager().MyInfo.Faction = string.Empty;
						JalralinAccount.Manager().MyInfo.FactionGMID = 0;
						BuildingGM.Manager().SendBuildEvnet("n", 3, 2);
					} else {
						RemoveFaction(kickGMID);
						TEPublicFunc.AddFlySpriteAndLabel(string.Format(TELocalization.Localize("UIFaction", "63"), info.Name));
						if((FChatRoom.Instance != null) && FChatRoom.Instance.gameObject.activeSelf)
						{
							FChatRoom.Instance.UpdateSelf();
						}
						if (FactionChatRecord.shared != null) {
							FactionChatRecord.Manager().AddMessageFromPostChange(info.Name, info.UserID, TELocalization.Localize("UIFaction", "64"));
						}
					}
				}
			} else if (kickGMID == JalralinAccount.Manager().UserID) {				
				Manager().GetMyFactionInfo = null;
				JalralinAccount.Manager().MyInfo.Faction = string.Empty;
				JalralinAccount.Manager().MyInfo.FactionGMID = 0;
				FactionPKData.GetManager().ResetUnionRewardGetStatue();
			}
		}
		//成员退帮通知(44)
		if (param == (int)TEProtocol.TEUnionParamCode.TEUnionParamCode_LeaveUnion) 
		{
			// A leave is applied only when the member list is loaded and the user is found. The
			// name is read before RemoveFaction so the label and the chat record can use it.
			if (_myFactionInfo != null && _myFactionInfo.Member != null) {
				int kickGMID = (int)responseData 
					[(byte)TEProtocol.TEUnionParamCode.TEUnionParamCode_OtherGMID];
				int index = 0;
				FactionMember info = MyFactionMemberWithID (kickGMID, ref index);
				if(info != null)
				{
					TEPublicFunc.AddFlySpriteAndLabel(info.Name + TELocalization.Localize("UIFaction", "65"));
					
					RemoveFaction(kickGMID);
					
					if((FChatRoom.Instance != null) && FChatRoom.Instance.gameObject.activeSelf)
					{
						FChatRoom.Instance.UpdateSelf();
					}

					if(FactionChatRecord.shared != null )
					{
						FactionChatRecord.Manager().AddMessageFromPostChange(info.Name, info.UserID, TELocalization.Localize("UIFaction", "65"));
					}
				}
			}
		}
		
		// 帮会解散(45)
		if (param == (int)TEProtocol.TEUnionParamCode.TEUnionParamCode_DissolutionUnion)
		{
			// Applied whether or not the own faction is loaded. Any open chat room is closed with
			// a dialog, and then chat history, the own faction and the account faction fields are
			// cleared.
			Transform chatRoom = TESceneMagBase.GetManager().GetCurrentScene().transform.Find("Faction_FChatRoom");
			if (chatRoom != null && chatRoom.gameObject.activeSelf)
			{
				TEPublicFunc.CloseWindow(chatRoom.gameObject);
				TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();
				EldaTix.TEWindowManager.DialogBox(FChatRoom.Instance.transform,
				                                     scene,
				                                     string.Format(TELocalization.Localize("UIFaction", "65"), JalralinAccount.Manager().MyInfo.Faction),
				                                     TELocalization.Localize("UIPublic", "1"),
				                                     CancelTranKick);
			}
			FactionChatRecord.Manager().GetList().Clear();
			Manager().GetMyFactionInfo = null;
			JalralinAccount.Manager().MyInfo.Faction = string.Empty;
			JalralinAccount.Manager().MyInfo.FactionGMID = 0;
		}
		
		// 改变职位(42)
		if (param == (int)TEProtocol.TEUnionParamCode.TEUnionParamCode_ChangePosition)
		{
			if (_myFactionInfo != null && _myFactionInfo.Member != null)
			{
				int otherGMID = (int)responseData [(byte)TEProtocol.TEUnionParamCode.TEUnionParamCode_OtherGMID];
				int postIndex = (int)responseData [(byte)TEProtocol.TEUnionParamCode.TEUnionParamCode_PositionType];
				int index = 0;
				FactionMember info = MyFactionMemberWithID (otherGMID, ref index);
				if (info != null)
				{
					// Handing over post 1 first demotes the first member found holding it to the
					// last PostID entry, updating the account post if that member is the local
					// player. The target then receives post 1.
					if (postIndex == 1)
					{
						// 霸主变更
						for (int i = 0; i < _myFactionInfo.Member.Count; i++)
						{
							FactionMember m = _myFactionInfo.Member[i];
							if (m.PostIndex == 1)
							{
								m.PostIndex = PostID[PostID.Count - 1];
								if (m.UserID == JalralinAccount.Manager().UserID)
									JalralinAccount.Manager().MyInfo.FactionPost = m.PostIndex;
								break;
							}
						}
						info.PostIndex = postIndex;
						if (otherGMID == JalralinAccount.Manager().UserID)
						{
							string content1 = string.Format (TELocalization.Localize ("UIFaction", "46"),TELocalization.Localize("UIPublic", "83"));
							TEPublicFunc.AddFlySpriteAndLabel(content1);
							
							// The account post is updated. The skill, hero and ornament refresh
							// follows only when the player's faction is the occupying one.
							JalralinAccount.Manager().MyInfo.FactionPost = postIndex;
							// 帮会领地刷新
							if (JalralinAccount.Manager().MyInfo.FactionGMID == FactionPKData.GetManager().occupyFactionGMID)
							{
								// 刷新加成
								TESkillManager.Manager().InstanceSkill();
								TEPublicFunc.UpdateAllHeroParam();
								// 刷新光环
								TECityRoleManager.Manger().UpdateOrnament(true);
							}
						}
						else
						{
							// 添加提示
							string content1 = string.Format (TELocalization.Localize ("UIFaction", "46"),info.Name);
							TEPublicFunc.AddFlySpriteAndLabel(content1);
						}
					}
					else
					{
						// Any other post is assigned directly, without moving a current holder.
						info.PostIndex = postIndex;
						if (otherGMID == JalralinAccount.Manager().UserID)
						{
							TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize ("UIPublic", "83") + string.Format(TELocalization.Localize("UIFaction", "40"), TEPublicFunc.PostIndexToPostName(postIndex)));
							JalralinAccount.Manager().MyInfo.FactionPost = postIndex;
						}
						else
						{
							// 添加提示
							TEPublicFunc.AddFlySpriteAndLabel(info.Name + string.Format(TELocalization.Localize("UIFaction", "40"), TEPublicFunc.PostIndexToPostName(postIndex)));
						}
					}
					
					if (FactionChatRecord.shared != null)
					{
						FactionChatRecord.Manager().AddMessageFromPostChange(info.Name, info.UserID, string.Format(TELocalization.Localize("UIFaction", "40"), TEPublicFunc.PostIndexToPostName(postIndex)));
					}
					//排序后刷新
					SortList();
					// The list is resorted because compare orders by post, and then an open chat
					// room redraws from the new order.
					if((FChatRoom.Instance != null) && FChatRoom.Instance.gameObject.activeSelf)
					{
						FChatRoom.Instance.UpdateSelf();
					}
				}
			}
		}

		//帮会升级通知
		if (param == (int)TEProtocol.TEUnionParamCode.TEUnionParamCode_Upgrade) 
		{
			if (_myFactionInfo != null) 
			{
				int MaxMemberNum = (int)responseData 
					[(byte)TEProtocol.TEUnionParamCode.TEUnionParamCode_MaxMemberNum];
				int FRes = 
					(int)responseData [(byte)TEProtocol.TEUnionParamCode.TEUnionParamCode_ResourceAmount];
				int NLevel = 
					(int)responseData [(byte)TEProtocol.TEUnionParamCode.TEUnionParamCode_Level];

				// Unlike FactionUpgrade, the level comes from the server and the member cap from
				// the notice rather than the table. Resource cap and maintain cost still come from
				// the table.
				_myFactionInfo.FactionLevel = NLevel;
				factionCData = FactionCityData.Manager().GetFactionStatic(_myFactionInfo.FactionLevel);
				_myFactionInfo.MaxResNum = factionCData.MaxRes;
				_myFactionInfo.MaintainNum = factionCData.Cost;
				_myFactionInfo.MaxMemberNum = MaxMemberNum;

				// 发送帮会升级的通知 刷新帮会信息界面
				ClientEvent.singleton().sendEvent(EventId.FactionUp, new EventBase());

				// Runs after FactionUp, and its event carries the old and the server's resource
				// totals.
				FactionResUpdate(FRes);
				
				// 添加提示
				if( FactionChatRecord.shared != null)
				{
					string msg1 = string.Format(TELocalization.Localize("UIFaction", "43"), 
					                                  _myFactionInfo.FactionLevel);
					FactionChatRecord.Manager().AddMessageFromPostChange(_myFactionInfo.FactionNmae, -1, msg1);
				}
			}
		}
		//捐赠通知
		if (param == (int)TEProtocol.TEUnionParamCode.TEUnionParamCode_UnionDonate) 
		{
			if (_myFactionInfo != null && _myFactionInfo.Member != null) 
			{
				int FRes = 
					(int)responseData [(byte)TEProtocol.TEUnionParamCode.TEUnionParamCode_ResourceAmount];
				int userID = (int)responseData [(byte)TEProtocol.TEUnionParamCode.TEUnionParamCode_OtherGMID];		
				int index = 0;
				FactionMember info = MyFactionMemberWithID (userID, ref index);
				if (info != null) {
					string name = info.Name;

					FactionCityStatic cityStatic = FactionCityData.Manager ().GetFactionStatic (FactionData.Manager ().GetMyFactionInfo.FactionLevel);

					int da0 = (int)responseData 
						[(byte)TEProtocol.TEUnionParamCode.TEUnionParamCode_NobleMetalResource];
					int da1 = (int)responseData 
						[(byte)TEProtocol.TEUnionParamCode.TEUnionParamCode_LuxuryResource];
					// Only whole donation units count, by integer division. For example, da0 = 250
					// with MinDonateFWB 100 and FwbConverRes 5 gives (250 / 100) * 5 = 10
					// resource, and the remaining 50 adds nothing. The same unit counts times the
					// conversion fields give the member's contribution gain.
					int newda0 = (da0 / cityStatic.MinDonateFWB) * cityStatic.FwbConverRes;
					int newda1 = (da1 / cityStatic.MinDonateMJ) * cityStatic.MjConverRes;
					int res = newda0 + newda1;

					int c0 = (da0 / cityStatic.MinDonateFWB) * cityStatic.FwbConversion;
					int c1 = (da1 / cityStatic.MinDonateMJ) * cityStatic.MjConversion;
					int cont = c0 + c1;
					info.MContribute += cont;
					// The event carries the member's index in the sorted list as found above.
					FactionMemberCF e = new FactionMemberCF(index);
					ClientEvent.singleton().sendEvent(EventId.FactionMemberContChange, e);
					FactionResUpdate(FRes);
					if(FactionChatRecord.shared != null)
					{
						// The chat line names the da1 amount first and the da0 amount second, and
						// joins them with a separator only when both are positive. res is the
						// table-derived resource, not FRes.
						string daS0 = da1 > 0? da1 + TELocalization.Localize("UIPublic", "79"):string.Empty;
						string daS1 = da0 > 0? da0 + TELocalization.Localize("UIPublic", "10"):string.Empty;
						string dalast =  daS0 + (!daS0.Equals(string.Empty) && !daS1.Equals(string.Empty) ?TELocalization.Localize("UIFaction", "45"):string.Empty) + daS1;
						string msg1 = string.Format(TELocalization.Localize ("UIFaction", "44"), 
						                                  dalast, res);
						FactionChatRecord.Manager().AddMessageFromPostChange(name,-1, msg1);
					}
				}
			}
		}

		//成员在线状态改变
		if (param == (int)TEProtocol.TEUnionParamCode.TEUnionParamCode_MemberStatus) {
			if (_myFactionInfo != null && _myFactionInfo.Member != null) {
				int userID = (int)responseData 
					[(byte)TEProtocol.TEUnionParamCode.TEUnionParamCode_OtherGMID];
				int onLine = 
					(int)responseData [(byte)TEProtocol.TEUnionParamCode.TEUnionParamCode_ChatChannel];
				int index = 0;
				FactionMember info = MyFactionMemberWithID (userID, ref index);
				if (info != null) {
					// The member is online when the value is 1. Going offline stamps
					// LastOnLineTime with the current local record time, and going online sets it
					// to 0.
					info.IsOnLine = onLine == 1 ? true : false;
					info.LastOnLineTime = info.IsOnLine ? 0 : TEServerTimer.Instance().CurrentRecordLocal();
				}
			}
		}
	}

	// 被人踢出帮会
	private void CancelTranKick(TEDialog dialog, TEDialog.Action act)
	{
		//清理成就里的玩家贡献为零
		JalralinAccount.Manager().ChangeContribute(-JalralinAccount.Manager().MyInfo.CContribute);
		// Contribution is cleared by passing the negated current CContribute to ChangeContribute.
		// MContribute is then zeroed before the player leaves the faction city.
		JalralinAccount.Manager().MyInfo.MContribute = 0;
		
		//退出公会
		ExitFactionToMyCity();
	}
	
	public void SetAppleCount(int index)
	{
		// Adds the delta and clamps at 0; for example, 0 plus -1 gives -1, which is stored as 0.
		// The chat room badge is updated only while the own faction is loaded and a room instance
		// exists.
		FactionApplyCount += index;
		if (FactionApplyCount <= 0)
			FactionApplyCount = 0;
		if (_myFactionInfo != null)
		{
			if (FChatRoom.Instance != null)
				FChatRoom.Instance.SetApplyCount(FactionApplyCount);
		}
	}
	// 增加体力值
	public void AddEnergy(int count)
	{
		// The own faction must be loaded. The new total is not clamped, and FactionPK_EnergyC is
		// raised for listeners.
		_myFactionInfo.EnergyCount += count;
		ClientEvent.singleton().sendEvent(EventId.FactionPK_EnergyC, new EventBase());
	}

	// 重置帮会体力值
	public void ResetEnergy(int count)
	{
		// Sets the total outright instead of adding to it, and raises the same event as AddEnergy.
		_myFactionInfo.EnergyCount = count;
		ClientEvent.singleton().sendEvent(EventId.FactionPK_EnergyC, new EventBase());
	}
}

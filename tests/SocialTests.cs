using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using EldaTix;
using ExitGames.Client.Photon;
using PhpServer;
using TEProtocol;
using UnityEngine;
using Xunit;

public class SocialTests
{
	/// <summary>
	/// UI path prefix of the friend mailbox window; grid rows under it are addressed by their
	/// index, 0 first.
	/// </summary>
	const string Room = "Friend_ChatRoom/Camera/";
	/// <summary>
	/// UI path prefix of the guild hall window, used for its info labels, member grid and the
	/// `UpFaction` panel.
	/// </summary>
	const string Hall = "Faction_FChatRoom/Camera/";

	//a friend record as the server sends it: [GMID, owner, friend, kind, gifts, next gift, ask, unread, mails, praises, next praise, online, icon, level, name]
	static string Friend(int id, string name, int level, int online = 1, int kind = 0)
	{
		// Only id, kind, online, level and name vary; every other field is fixed. For example,
		// `Friend(10003, "Carl", 30, online: 0)` yields a record whose online field is 0, so the
		// mailbox treats that friend as offline.
		return $"[9,10001,{id},{kind},0,0,\"\",0,0,0,0,{online},1,{level},\"{name}\"]";
	}

	//the union_allData reply: my guild's record and its members [id, icon, level, post, name, contribution, online (1) or last time]
	static void GuildReply(int count, string members)
	{
		// Fixed guild record used by most guild tests: id 501, level 2, resources 800, member cap
		// 20, with member 10002 as leader. Only the member count comes from `count`, so it should
		// match the number of rows in `members`.
		GuildReplyOf("[501,\"晨星\",\"\",1,10002,\"Alice\",\"周末一起打联盟战\"," + count + ",20,800,2,0,0,0]", members);
	}

	static void GuildReplyOf(string guild, string members)
	{
		// Queues a successful `union_allData` answer whose payload is a two-element array: the
		// guild record, then the member array.
		Fixture.Reply(TEOperationCode.UnionAction, (int)TEUnionParamCode.union_allData, 1, (0, "[" + guild + ",[" + members + "]]"));
	}

	static void PushFriend(TEEventCode code, string json)
	{
		// Friend events carry their JSON in the `ObjectData` parameter only; other event kinds in
		// this class build their own parameter dictionaries.
		Fixture.Push(code, new Dictionary<byte, object> { { (byte)TEPublicParamCode.ObjectData, json } });
	}

	static void PushUnion(TEUnionParamCode action, params (TEUnionParamCode key, object value)[] data)
	{
		// Casts each typed union key to the byte key the event payload uses, and passes the action
		// as an int.
		Fixture.PushAction(TEEventCode.union_Action, (int)action, data.Select(d => ((byte)d.key, d.value)).ToArray());
	}

	static void EnterMailbox()
	{
		// Opens the mailbox through the main window's `n1` entry.
		Fixture.Enter("n1");
	}

	static string[] Rows(string grid, string label, int count)
	{
		// Reads the same child label from rows 0 to `count - 1`; a missing row gives null in its
		// slot rather than throwing.
		return Enumerable.Range(0, count).Select(i => Fixture.Label(grid + i + "/" + label)).ToArray();
	}

	[Fact]
	public void LoginLoadsFriendsAndSystemMailAndSendsTheLoginLogs()
	{
		// The friend list holds only the id -1 entry, which stands for system mail. Its reply is
		// registered in the start callback so it is ready when login requests it.
		Fixture.Start(() => Fixture.Reply(TEOperationCode.FriendAction, (int)TESocialParamCode.Social_FriendList, 1, (0, "{\"FriendList\":[" + Friend(-1, "", 0) + "],\"GiftList\":[]}")));
		TKConfigurationRoot.Shared._verZone = GameVerZone.VerOn;
		Fixture.Login();
		int index = 0;
		//the logs go over real HTTP: frames run while real time passes
		Fixture.UntilPhpAnswers(() => PhpServerStandIn.Requests.Count(r => r.Script == "game_scribe_log.php") >= 2);

		Assert.Single(Fixture.Sent(TEOperationCode.FriendAction, (int)TESocialParamCode.Social_FriendList));
		// After the list loads, the client asks for the mail goods of friend -1, which is how the
		// system mail entry gets its two mails.
		Assert.Equal(-1, Fixture.Sent(TEOperationCode.FriendChatAction, (int)TESocialChatParamCode.Social_Mail_GoodsList).Single().Parameters[(byte)TESocialChatParamCode.FriendID]);
		// `index` is passed by ref so the lookup can report the entry's position in the list; the
		// tests only use the returned record.
		FriendInfo system = FriendData.Manager().GetFriendByID(-1, ref index);
		// The system entry's empty name from the server is replaced by a localized name.
		Assert.Equal(TELocalization.Localize("UIFriend", "82"), system.Name);
		Assert.Equal(2, system.GiveEquipCount);
		Assert.Equal(new[] { "维护补偿", "欢迎来到晨星大陆" }, system.CG.Select(m => m.message));
		Assert.Equal(500, system.CG[0].GoodsInfo.Single()[2]);
		Assert.Empty(FriendData.Manager().GetApplyAgift());
		// Unread system mail raises the notification marker on the main window's friend button.
		Assert.Contains("Noti\n", Fixture.Show("Main_UI/MainUI/Down/Friend"));

		var logs = PhpServerStandIn.Requests.Where(r => r.Script == "game_scribe_log.php").ToList();
		Assert.Equal(("Login", "1", "10001"), (logs[0].Fields["action"], logs[0].Fields["ScribeAction"], logs[0].Fields["role_id"]));
		// `friends_num` is 1 because the system mail entry counts as a friend.
		Assert.Contains("\"friends_num\":1,", logs[0].Fields["v1"]);
		Assert.Matches("\"network\":\\w+,\"isp\":\\w+\\}$", logs[0].Fields["v1"]);
		// The second log post uses scribe action 2 and sends `role_name` and `friends_num` as
		// separate fields, not inside `v1`.
		Assert.Equal(("2", "Tester", "1"), (logs[1].Fields["ScribeAction"], logs[1].Fields["role_name"], logs[1].Fields["friends_num"]));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void MailboxListsSystemMailThenOnlineMailUnreadLevelAndShowsTheSelectedFriendsMail()
	{
		Fixture.StartAndLogin();
		EnterMailbox();
		// Waits until the second mail row exists, so that both the friend grid and the system mail
		// list are filled.
		Fixture.RunUntil(() => Fixture.Label(Room + "MailList/UIGrid/1/Message") != null);
		const string grid = Room + "FriendList/UIGrid/";
		// System mail comes first and the offline friend (10003) last, after the online ones.
		Assert.Equal(new[] { "系统邮件", "Alice", "Bert", "Dora", "Carl" }, Rows(grid, "Name", 5));
		// The system row has no level text; the friends show "Lv." plus the level from their
		// record.
		Assert.Equal(new[] { "", "Lv.6", "Lv.4", "Lv.9", "Lv.30" }, Rows(grid, "Lv", 5));
		Assert.Equal(("2", "1", "2"), (Fixture.Label(grid + "0/Mail"), Fixture.Label(grid + "1/Mail"), Fixture.Label(grid + "2/Unread")));
		// The system mail row is selected by default, so its mails fill the mail list.
		Assert.Contains("Sel", Fixture.Show(grid + "0"));
		Assert.Contains("OnLine", Fixture.Show(grid + "3"));
		Assert.DoesNotContain("OnLine", Fixture.Show(grid + "4"));
		Assert.Equal(new[] { "维护补偿", "欢迎来到晨星大陆" }, Rows(Room + "MailList/UIGrid/", "Message", 2));

		Fixture.Click(grid + "1");
		Fixture.Wait(0.3f);
		// Selecting a friend requests that friend's mail goods; `Last` skips the request made at
		// login for the system entry.
		Assert.Equal(10002, Fixture.Sent(TEOperationCode.FriendChatAction, (int)TESocialChatParamCode.Social_Mail_GoodsList).Last().Parameters[(byte)TESocialChatParamCode.FriendID]);
		Assert.Contains("Sel", Fixture.Show(grid + "1"));
		// With no mail from the selected friend, the list shows one localized placeholder line and
		// nothing in row 1.
		Assert.Equal(TELocalization.Localize("UIFriend", "59"), Fixture.Label(Room + "MailList/UIGrid/0/Message"));
		Assert.Null(Fixture.Label(Room + "MailList/UIGrid/1/Message"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void FriendPushesAddRequestsAndFriendsAndRemoveADeletedFriend()
	{
		Fixture.StartAndLogin();
		// Seeds a free-gift entry for 10004 so the delete push below can be seen to remove it.
		FreeGiftManger.Manager().freeGiftList.Add(new FreeGiftInfo { FriendID = 10004 });
		// Earlier entries come from login; only those appended by the pushes are compared.
		int requests = FriendData.Manager().GetApplyAgift().Count;

		PushFriend(TEEventCode.FriendAsk, Friend(10007, "Fay", 3, kind: 1));
		Fixture.AssertFly("UIFriend", "61", "Fay");
		PushFriend(TEEventCode.FriendGift, Friend(10003, "Carl", 30));
		Fixture.AssertFly("UIFriend", "62", "Carl");
		PushFriend(TEEventCode.FriendNice, Friend(10004, "Dora", 9));
		Fixture.AssertFly("UIFriend", "79", "Dora");
		var added = FriendData.Manager().GetApplyAgift().Skip(requests).Select(f => (f.UserId, f.Kind));
		// The kind stored for each entry follows the event code (ask 1, gift 2, nice 3), not the
		// kind field in the record. The gift and nice records carry kind 0, yet become 2 and 3.
		Assert.Equal(new[] { (10007, 1), (10003, 2), (10004, 3) }, added);

		EnterMailbox();
		PushFriend(TEEventCode.FriendAccept, Friend(10007, "Fay", 3));
		// Accepting lists the friend as online: 10007 takes row 4, ahead of the offline 10003,
		// which moves down.
		Fixture.AssertFly("UIFriend", "60", "Fay");
		Assert.Equal("Fay", Fixture.Label(Room + "FriendList/UIGrid/4/Name"));

		PushFriend(TEEventCode.FriendDelete, "[10004,\"Dora\"]");
		Fixture.AssertFly("UIFriend", "63", "Dora");
		int index = 0;
		// A null result means the friend record for 10004 is gone.
		Assert.Null(FriendData.Manager().GetFriendByID(10004, ref index));
		Assert.DoesNotContain(FriendData.Manager().GetApplyAgift(), f => f.UserId == 10004);
		Assert.Empty(FreeGiftManger.Manager().freeGiftList);
		// After deleting 10004, row 3 is filled by 10007 and the offline friend stays last.
		Assert.Equal(new[] { "系统邮件", "Alice", "Bert", "Fay", "Carl" }, Rows(Room + "FriendList/UIGrid/", "Name", 5));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void FriendOnlineStateChangesItsRowAndSystemMailIsCounted()
	{
		Fixture.StartAndLogin();
		EnterMailbox();
		// Waits for the last row so that all five rows are built before the selection and online
		// changes.
		Fixture.RunUntil(() => Fixture.Label(Room + "FriendList/UIGrid/4/Name") == "Carl");
		Fixture.Click(Room + "FriendList/UIGrid/1");
		// 10003 coming online (value 1) moves it out of the last row and in among the online
		// friends.
		Fixture.Push(TEEventCode.FriendStatue, new Dictionary<byte, object> { { (byte)TEPublicParamCode.UserID, 10003 }, { (byte)TEPublicParamCode.ObjectData, 1 } });
		Assert.Equal("Carl", Fixture.Label(Room + "FriendList/UIGrid/3/Name"));
		Assert.Contains("OnLine", Fixture.Show(Room + "FriendList/UIGrid/3"));
		Fixture.Push(TEEventCode.FriendStatue, new Dictionary<byte, object> { { (byte)TEPublicParamCode.UserID, 10002 }, { (byte)TEPublicParamCode.ObjectData, 0 } });
		// 10002 going offline moves it to the end. The selection moves with it to row 4 instead of
		// staying on row 1.
		Assert.Equal("Alice", Fixture.Label(Room + "FriendList/UIGrid/4/Name"));
		Assert.Contains("Sel", Fixture.Show(Room + "FriendList/UIGrid/4"));
		Assert.DoesNotContain("Sel", Fixture.Show(Room + "FriendList/UIGrid/1"));
		int index = 0;
		// Going offline stamps `LastTime` with the local server time, so it must fall within the
		// last second.
		Assert.InRange(FriendData.Manager().GetFriendByID(10002, ref index).LastTime, TEServerTimer.Instance().CurrentRecordLocal() - 1, TEServerTimer.Instance().CurrentRecordLocal());

		// A GM action push with target -1 adds one mail to the system entry, raising the mail
		// count and list length from 2 to 3.
		PushFriend(TEEventCode.GMAction, "{\"0\":[13,0,-1,10001,\"\",1735689000]}");
		FriendInfo system = FriendData.Manager().GetFriendByID(-1, ref index);
		Assert.Equal((3, 3), (system.GiveEquipCount, system.CG.Count));
		// The new mail has empty text, so it shows the localized placeholder message.
		Assert.Equal(TELocalization.Localize("UIFriend", "59"), system.CG[2].message);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void AFriendIsInvitedToADuelFromTheMailboxAndTheInvitationWithdrawnFromTheBadge()
	{
		Fixture.StartAndLogin();
		EnterMailbox();
		// The duel button stays hidden while the system mail row is selected.
		Assert.False(Fixture.Shown(Room + "BtnBattle"));
		Fixture.Click(Room + "FriendList/UIGrid/1");
		Fixture.Click(Room + "BtnBattle");
		Fixture.Wait(0.2f);
		// Creating the room sends the selected friend's id, and the client enters the room before
		// any server answer.
		Assert.Equal(10002, Fixture.Sent(TEOperationCode.MateBattleAction, (int)TEMateBattleParamCode.MateBattle_CreateRoom).Single().Parameters[(byte)TEMateBattleParamCode.BattleFriendID]);
		Assert.True(BattleMateManger.getInstance().roomInfo.InRoom);
		Assert.True(Fixture.Shown("Main_UI/MainUI/BattleMate/View"));

		Fixture.Click("Main_UI/MainUI/BattleMate/View/BtnCancel");
		Fixture.Wait(0.2f);
		// Cancelling sends exactly one exit request and leaves the room locally.
		Assert.Single(Fixture.Sent(TEOperationCode.MateBattleAction, (int)TEMateBattleParamCode.MateBattle_ExitRoom));
		Assert.False(BattleMateManger.getInstance().roomInfo.InRoom);
		Assert.False(Fixture.Shown("Main_UI/MainUI/BattleMate/View"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void DeletePushForSomeoneNotListedOnlyTellsThePlayer()
	{
		Fixture.StartAndLogin();
		int friends = FriendData.Manager().GetFriend(false).Count;
		PushFriend(TEEventCode.FriendDelete, "[10099,\"Zed\"]");
		// An unknown id still shows a fly text, but a different one from the listed case, and the
		// friend count is unchanged.
		Fixture.AssertFly("UIFriend", "64", "Zed");
		Assert.Equal(friends, FriendData.Manager().GetFriend(false).Count);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void GuildHallShowsTheLoginsGuildAndListsTheMembersTheServerSends()
	{
		// The members are sent unsorted with posts 10, 3 and 1. 10003's last field holds a time
		// instead of 1, so that member is offline.
		Fixture.StartAndLogin(() => GuildReply(3, "[10003,2,30,10,\"Carl\",40,1735600000],[10001,1,5,3,\"Tester\",120,1],[10002,3,6,1,\"Alice\",300,1]"));
		FactionInfo guild = FactionData.Manager().GetMyFactionInfo;
		// The reply carries level 2, resources 800 and cap 20. The maximum resources of 1000 and
		// the maintenance of 50 are not in the reply, so the client supplies them for level 2.
		Assert.Equal(("晨星", 2, 800, 1000, 20, 50), (guild.FactionNmae, guild.FactionLevel, guild.ResNum, guild.MaxResNum, guild.MaxMemberNum, guild.MaintainNum));
		Assert.Equal(("Alice", "周末一起打联盟战", 3), (guild.BossName, guild.FactionNotice, guild.MemberNum));
		// Before the hall opens, the player's post (2) still comes from the login data.
		Assert.Equal(2, JalralinAccount.Manager().MyInfo.FactionPost);

		Fixture.EnterGuildHall();
		Assert.Equal(("晨星", "Lv.2", "800/1000", "周末一起打联盟战"), (Fixture.Label(Hall + "Info/Name"), Fixture.Label(Hall + "Info/Level"), Fixture.Label(Hall + "Info/Res"), Fixture.Label(Hall + "Info/Notice")));
		// Rows are ordered by post, lowest number first: post 1, then 3, then 10.
		Assert.Equal(new[] { "Alice", "Tester", "Carl" }, Rows(Hall + "Members/Grid/", "Name", 3));
		Assert.Equal(new[] { "盟主", "队长", "成员" }, Rows(Hall + "Members/Grid/", "Post", 3));
		Assert.Equal("Lv.30", Fixture.Label(Hall + "Members/Grid/2/Lv"));
		Assert.DoesNotContain("OnLine", Fixture.Show(Hall + "Members/Grid/2"));
		// Listing the members overwrites the player's post with the post in the player's own
		// member row (3).
		Assert.Equal(3, JalralinAccount.Manager().MyInfo.FactionPost);

		GameServerStandIn.Drop();
		// After a dropped connection, the client reconnects and asks for the guild data again; the
		// second request is awaited.
		Fixture.RunUntil(() => Fixture.Sent(TEOperationCode.UnionAction, (int)TEUnionParamCode.union_allData).Count() == 2);
		Fixture.Wait(0.3f);
		// The reloaded list is built again from the queued reply, so the player's row is
		// unchanged.
		Assert.Equal("Tester", Fixture.Label(Hall + "Members/Grid/1/Name"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void GuildPushesChangeTheMembersShownInTheHall()
	{
		Fixture.StartAndLogin();
		Fixture.EnterGuildHall();
		// Clears the recorded traffic and replies so that the guild reply queued next is the one
		// the refresh uses.
		GameServerStandIn.Clear();
		GuildReply(4, "[10001,1,5,2,\"Tester\",120,1],[10002,3,6,1,\"Alice\",300,1],[10003,2,30,10,\"Carl\",40,1735600000],[10008,1,7,10,\"Hana\",0,1]");
		// An accept push for a new member makes the hall refetch the member list, which now has
		// four rows.
		PushUnion(TEUnionParamCode.union_accept, (TEUnionParamCode.TEUnionParamCode_ChatChannel, "[10008,1,7,10,\"Hana\",0,1,501,10]"));
		Fixture.AssertFly("UIFaction", "61", "Hana");
		Fixture.RunUntil(() => Fixture.Label(Hall + "Members/Grid/3/Name") != null);
		// With equal posts of 10, online member 10008 comes before offline member 10003.
		Assert.Equal(new[] { "Alice", "Tester", "Hana", "Carl" }, Rows(Hall + "Members/Grid/", "Name", 4));

		PushUnion(TEUnionParamCode.union_postChange, (TEUnionParamCode.memberID, 10003), (TEUnionParamCode.unionPost, 3));
		Assert.Contains("FlyWord: Carl" + string.Format(TELocalization.Localize("UIFaction", "40"), "队长") + "\n", Fixture.Show());
		// A post change relabels the row in place; member 10003 stays in row 3 instead of being
		// sorted up.
		Assert.Equal("队长", Fixture.Label(Hall + "Members/Grid/3/Post"));
		// In the member status push the online flag travels under the chat-channel key.
		PushUnion(TEUnionParamCode.union_MemberStatue, (TEUnionParamCode.memberID, 10003), (TEUnionParamCode.TEUnionParamCode_ChatChannel, 1));
		int index = 0;
		Assert.True(FactionData.Manager().MyFactionMemberWithID(10003, ref index).IsOnLine);

		PushUnion(TEUnionParamCode.union_kick, (TEUnionParamCode.memberID, 10003));
		Fixture.AssertFly("UIFaction", "63", "Carl");
		PushUnion(TEUnionParamCode.union_Exit, (TEUnionParamCode.memberID, 10002));
		Assert.Contains("FlyWord: Alice" + TELocalization.Localize("UIFaction", "65") + "\n", Fixture.Show());
		// Kicking one member and the exit of another removes both rows and lowers the member count
		// from 4 to 2.
		Assert.Equal(new[] { "Tester", "Hana" }, Rows(Hall + "Members/Grid/", "Name", 2));
		Assert.Null(Fixture.Label(Hall + "Members/Grid/2/Name"));
		Assert.Equal(2, FactionData.Manager().GetMyFactionInfo.MemberNum);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void GuildPushesForTheWholeGuild()
	{
		Fixture.StartAndLogin();
		Fixture.EnterGuildHall();
		List<EventId> events = new List<EventId>();
		foreach (EventId e in new[] { EventId.FactionUp, EventId.FactionResChange, EventId.FactionMemberContChange })
		{
			// Records only these three guild events; the expected list below fixes which pushes
			// raise them and in what order.
			ClientEvent.singleton().registerEvent(e, (id, data) => events.Add(id));
		}
		PushUnion(TEUnionParamCode.union_sendChat, (TEUnionParamCode.TEUnionParamCode_ChatChannel, "Alice: 今晚八点集合"));
		// A guild chat push is stored under chat channel 1 and plays the guild message sound.
		Assert.Equal("Alice: 今晚八点集合", ChatSysData.Manager().ChatById(1).Single().msg);
		Assert.Contains(TEMusicManger.Instance().GetComponents<AudioSource>(), a => a.clip != null && a.clip.name == "base_union_msg");

		PushUnion(TEUnionParamCode.union_editor, (TEUnionParamCode.notice, "明天升级联盟"));
		Assert.Equal("明天升级联盟", Fixture.Label(Hall + "Info/Notice"));
		PushUnion(TEUnionParamCode.union_Apply);
		PushUnion(TEUnionParamCode.union_Apply);
		// Each apply push adds one to the hall's pending count; two pushes show "2", and the `n3`
		// button gets the `wenhao_1` marker.
		Assert.Equal("2", Fixture.Label(Hall + "Info/ApplyCount"));
		Assert.Contains("wenhao_1", Fixture.Show("n3"));

		PushUnion(TEUnionParamCode.union_LevelUp, (TEUnionParamCode.maxnum, 30), (TEUnionParamCode.Res, 150), (TEUnionParamCode.LV, 4));
		FactionInfo guild = FactionData.Manager().GetMyFactionInfo;
		// The level-up push sets the level, member cap and resources. The maximum resources of
		// 4000 are not in the push, so the client supplies them for level 4.
		Assert.Equal((4, 30, 4000, 150), (guild.FactionLevel, guild.MaxMemberNum, guild.MaxResNum, guild.ResNum));
		Assert.Equal(("Lv.4", "150/4000"), (Fixture.Label(Hall + "Info/Level"), Fixture.Label(Hall + "Info/Res")));

		PushUnion(TEUnionParamCode.union_GiveThings, (TEUnionParamCode.memberID, 10002), (TEUnionParamCode.Res, 400),
			(TEUnionParamCode.TEUnionParamCode_NobleMetalResource, 25), (TEUnionParamCode.TEUnionParamCode_LuxuryResource, 3000));
		int index = 0;
		// Contribution grows from the 300 in the member row by 35 for the donated noble metal 25
		// and luxury 3000. Resources come from the push's `Res` value, 400, replacing the earlier
		// 150 rather than adding to it.
		Assert.Equal(300 + 2 * 10 + 3 * 5, FactionData.Manager().MyFactionMemberWithID(10002, ref index).MContribute);
		Assert.Equal(400, guild.ResNum);
		Assert.Equal("400/4000", Fixture.Label(Hall + "Info/Res"));
		Assert.Equal(new[] { EventId.FactionUp, EventId.FactionResChange, EventId.FactionMemberContChange, EventId.FactionResChange }, events);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void APlayerWithNoGuildListsSearchesAppliesToAndCreatesAGuild()
	{
		const string Win = "Faction_ui/Camera/";
		// Alters two fields of the login data so the player starts without a guild. The guild
		// reply is used later, once the new guild is created.
		Fixture.LoginWith(l => { l["2"][12] = 0; l["16"][0] = new JsonArray(); },
			() => GuildReplyOf("[505,\"新盟\",\"\",1,10001,\"Tester\",\"\",1,15,0,1,0,0,0]", "[10001,1,5,1,\"Tester\",0,1]"));
		Fixture.Enter("n3");
		// Without a guild, `n3` opens the guild list window instead of the hall.
		Assert.Equal(new[] { "星火", "苍穹" }, Rows(Win + "List/Grid/", "Name", 2));
		Assert.Equal(("8/20", "需要审核"), (Fixture.Label(Win + "List/Grid/0/Num"), Fixture.Label(Win + "List/Grid/1/State")));
		Fixture.Click(Win + "Search/BtnSearch");
		// Searching with an empty name shows a fly text and sends no request.
		Fixture.AssertFly("UIFaction", "14");
		Assert.Empty(Fixture.Sent(TEOperationCode.UnionAction, (int)TEUnionParamCode.union_Search));
		Fixture.Type(Win + "Search/Name", "晨");
		Fixture.Click(Win + "Search/BtnSearch");
		Fixture.Wait(0.2f);
		Assert.Equal("晨", Fixture.Sent(TEOperationCode.UnionAction, (int)TEUnionParamCode.union_Search).Single().Parameters[(byte)TEUnionParamCode.Name]);
		// The search result replaces the whole list: one full guild that is not recruiting, and no
		// second row.
		Assert.Equal(("晨曦", "15/15", "暂不收人"), (Fixture.Label(Win + "List/Grid/0/Name"), Fixture.Label(Win + "List/Grid/0/Num"), Fixture.Label(Win + "List/Grid/0/State")));
		Assert.Null(Fixture.Label(Win + "List/Grid/1/Name"));

		Fixture.Click(Win + "List/Grid/0/BtnApply");
		Fixture.Wait(0.2f);
		// Applying sends the id of the guild in the clicked row.
		Assert.Equal(504, Fixture.Sent(TEOperationCode.UnionAction, (int)TEUnionParamCode.union_Apply).Single().Parameters[(byte)TEUnionParamCode.unionID]);
		Fixture.AssertFly("UIFaction", "15");

		Fixture.Type(Win + "Create/Name", "新盟");
		Fixture.Click(Win + "Create/BtnCreate");
		// Creating a guild closes the list window and opens the hall, which fills from the queued
		// reply.
		Fixture.RunUntil(() => Fixture.Label(Hall + "Members/Grid/0/Name") != null);
		Assert.Equal("新盟", Fixture.Sent(TEOperationCode.UnionAction, (int)TEUnionParamCode.union_create).Single().Parameters[(byte)TEUnionParamCode.Name]);
		Assert.Null(TEWindowManager.isOpen(WindowModel.Faction_UI));
		Assert.Equal(("新盟", "盟主"), (Fixture.Label(Hall + "Info/Name"), Fixture.Label(Hall + "Members/Grid/0/Post")));
		// The new guild's id and leader post 1 are written to the player's account.
		Assert.Equal((505, 1), (JalralinAccount.Manager().MyInfo.FactionGMID, JalralinAccount.Manager().MyInfo.FactionPost));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheHallListsApplicationsAndAcceptsOrRefusesThem()
	{
		const string Applys = Hall + "UpFaction/Applys/Grid/";
		Fixture.StartAndLogin();
		Fixture.EnterGuildHall();
		// Two apply pushes give two pending applications for the list to show.
		PushUnion(TEUnionParamCode.union_Apply);
		PushUnion(TEUnionParamCode.union_Apply);
		Fixture.Click(Hall + "UpFaction/BtnApplyList");
		Fixture.Wait(0.2f);
		Assert.Equal(new[] { "Gordon", "Hilda" }, Rows(Applys, "Name", 2));
		Assert.Equal(("Lv.8", "一起打联盟战吧"), (Fixture.Label(Applys + "0/Lv"), Fixture.Label(Applys + "0/Message")));

		Fixture.Click(Applys + "0/BtnAccept");
		Fixture.Wait(0.3f);
		// Accepting row 0 sends that applicant's id. The row leaves the list and the pending count
		// drops to 1.
		Assert.Equal(10021, Fixture.Sent(TEOperationCode.UnionAction, (int)TEUnionParamCode.union_accept).Single().Parameters[(byte)TEUnionParamCode.memberID]);
		Fixture.AssertFly("UIFaction", "61", "Gordon");
		Assert.Equal(new[] { "Hilda" }, Rows(Applys, "Name", 1));
		Assert.Equal("1", Fixture.Label(Hall + "Info/ApplyCount"));

		Fixture.Click(Applys + "0/BtnRefuse");
		Fixture.Wait(0.2f);
		Assert.Equal(10022, Fixture.Sent(TEOperationCode.UnionAction, (int)TEUnionParamCode.union_refuse).Single().Parameters[(byte)TEUnionParamCode.memberID]);
		Assert.Null(Fixture.Label(Applys + "0/Name"));
		// Once no applications remain, the count label disappears instead of showing 0.
		Assert.Null(Fixture.Label(Hall + "Info/ApplyCount"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheHallLevelsTheGuildUpAndDonatesWithinTheMinimumAndTheDaysLimit()
	{
		Fixture.StartAndLogin();
		Fixture.EnterGuildHall();
		Fixture.Click(Hall + "UpFaction/BtnLevelUp");
		Fixture.Wait(0.2f);
		Assert.Single(Fixture.Sent(TEOperationCode.UnionAction, (int)TEUnionParamCode.union_LevelUp));
		// With no guild level-up reply, the hall still shows level 3 and a maximum of 2000,
		// keeping the 800 resources.
		Assert.Equal(("Lv.3", "800/2000"), (Fixture.Label(Hall + "Info/Level"), Fixture.Label(Hall + "Info/Res")));

		int mj = JalralinAccount.Manager().mj;
		Fixture.Type(Hall + "UpFaction/Donate/MJ", "500");
		Fixture.Click(Hall + "UpFaction/Donate/BtnDonate");
		// A donation under 1000 is refused before anything is sent.
		Assert.Contains("每次至少捐献1000魔晶", Fixture.FlyTexts());
		Fixture.Type(Hall + "UpFaction/Donate/MJ", "1000");
		Fixture.Click(Hall + "UpFaction/Donate/BtnDonate");
		Fixture.Wait(0.2f);
		var donate = Fixture.Sent(TEOperationCode.UnionAction, (int)TEUnionParamCode.union_GiveThings).Single();
		// Donating 1000 sends 1000 luxury resource and 0 noble metal. The player's balance drops
		// by 1000, and the guild's resources rise by 10, from 800 to 810.
		Assert.Equal((1000, 0), ((int)donate.Parameters[(byte)TEUnionParamCode.TEUnionParamCode_LuxuryResource], (int)donate.Parameters[(byte)TEUnionParamCode.TEUnionParamCode_NobleMetalResource]));
		Assert.Equal(mj - 1000, JalralinAccount.Manager().mj);
		Assert.Equal("810/2000", Fixture.Label(Hall + "Info/Res"));

		Fixture.Type(Hall + "UpFaction/Donate/MJ", "5000");
		Fixture.Click(Hall + "UpFaction/Donate/BtnDonate");
		// After donating 1000, the day's remaining allowance is 4000, so 5000 is refused.
		Assert.Contains("今日还可捐献4000魔晶", Fixture.FlyTexts());
		Fixture.Type(Hall + "UpFaction/Donate/MJ", "");
		Fixture.Type(Hall + "UpFaction/Donate/FWB", "600");
		Fixture.Click(Hall + "UpFaction/Donate/BtnDonate");
		// Noble metal over its daily allowance of 50 is refused as well, so only the first
		// donation was ever sent.
		Assert.Contains("今日还可捐献50符石", Fixture.FlyTexts());
		Assert.Single(Fixture.Sent(TEOperationCode.UnionAction, (int)TEUnionParamCode.union_GiveThings));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void AMembersPostIsChangedWithinThePostsLimit()
	{
		Fixture.StartAndLogin();
		Fixture.EnterGuildHall();
		// Row 2 is member 10003, which becomes the target of the post buttons.
		Fixture.Click(Hall + "Members/Grid/2");
		Assert.Equal("Carl", Fixture.Label(Hall + "UpFaction/Post/Member"));
		Fixture.Click(Hall + "UpFaction/Post/1");
		// Post 1 is refused with a fly text and nothing is sent.
		Fixture.AssertFly("UIFaction", "23");
		Assert.Empty(Fixture.Sent(TEOperationCode.UnionAction, (int)TEUnionParamCode.union_postChange));
		Fixture.Click(Hall + "UpFaction/Post/3");
		Fixture.Wait(0.3f);
		var change = Fixture.Sent(TEOperationCode.UnionAction, (int)TEUnionParamCode.union_postChange).Single();
		Assert.Equal((10003, 3), ((int)change.Parameters[(byte)TEUnionParamCode.memberID], (int)change.Parameters[(byte)TEUnionParamCode.unionPost]));
		// The post change is applied to the row label right away.
		Assert.Equal("队长", Fixture.Label(Hall + "Members/Grid/2/Post"));
		Fixture.Click(Hall + "Members/Grid/1");
		Fixture.Click(Hall + "UpFaction/Post/3");
		// Selecting the player's own row (post 3) and choosing post 3 is refused with the same fly
		// text.
		Fixture.AssertFly("UIFaction", "23");
		Assert.Single(Fixture.Sent(TEOperationCode.UnionAction, (int)TEUnionParamCode.union_postChange));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ALeaderWhoHandsTheLeadershipToAMemberIsLeaderNoMore()
	{
		// Here the player (10001) is leader and 10002 holds post 10.
		Fixture.StartAndLogin(() => GuildReply(2, "[10001,1,5,1,\"Tester\",120,1],[10002,3,6,10,\"Alice\",300,1]"));
		Fixture.EnterGuildHall();
		Assert.Equal(1, JalralinAccount.Manager().MyInfo.FactionPost);
		// Giving post 1 to another member demotes the player to post 10 and reorders the rows.
		PushUnion(TEUnionParamCode.union_postChange, (TEUnionParamCode.memberID, 10002), (TEUnionParamCode.unionPost, 1));
		Fixture.AssertFly("UIFaction", "46", "Alice");
		Assert.Equal(new[] { "Alice", "Tester" }, Rows(Hall + "Members/Grid/", "Name", 2));
		Assert.Equal(new[] { "盟主", "成员" }, Rows(Hall + "Members/Grid/", "Post", 2));
		Assert.Equal(10, JalralinAccount.Manager().MyInfo.FactionPost);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void KickedOutOfTheGuildTheHallClosesWithADialogAndTheGuildIsCleared()
	{
		Fixture.StartAndLogin();
		Fixture.EnterGuildHall();
		// A kick naming the player's own id ends the membership instead of removing a row.
		PushUnion(TEUnionParamCode.union_kick, (TEUnionParamCode.memberID, 10001));
		Assert.Null(TEWindowManager.isOpen(WindowModel.Faction_Room));
		Assert.Equal(string.Format(TELocalization.Localize("UIFaction", "62"), "晨星"), Fixture.Label("DialogBox_ui/Camera/Root/Text"));
		Assert.Null(FactionData.Manager().GetMyFactionInfo);
		// The account's guild id goes back to 0 and the guild name to empty.
		Assert.Equal((0, ""), (JalralinAccount.Manager().MyInfo.FactionGMID, JalralinAccount.Manager().MyInfo.Faction));
		Assert.Contains("gantanhao", Fixture.Show("n3"));
		Fixture.Click("DialogBox_ui/Camera/Root/BtnOK");

		// An accept push carrying the player's own id joins the player to guild 502 with post 10.
		PushUnion(TEUnionParamCode.union_accept, (TEUnionParamCode.TEUnionParamCode_ChatChannel, "[10001,1,5,10,\"Tester\",0,1,502,10]"));
		Fixture.AssertFly("UIFaction", "60");
		Assert.Equal((502, 10), (JalralinAccount.Manager().MyInfo.FactionGMID, JalralinAccount.Manager().MyInfo.FactionPost));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void DissolvedGuildClosesTheHallWithADialogAndIsCleared()
	{
		Fixture.StartAndLogin();
		Fixture.EnterGuildHall();
		PushUnion(TEUnionParamCode.union_disMiss);
		Assert.Null(TEWindowManager.isOpen(WindowModel.Faction_Room));
		Assert.Equal(TELocalization.Localize("UIFaction", "65"), Fixture.Label("DialogBox_ui/Camera/Root/Text"));
		Assert.Null(FactionData.Manager().GetMyFactionInfo);
		Assert.Equal(0, JalralinAccount.Manager().MyInfo.FactionGMID);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void MainWindowShowsTheLastTwoWorldChatLinesTheOwnInGreen()
	{
		Fixture.StartAndLogin();
		const string table = "Main_UI/MainUI/WorldChat/Table/";
		Assert.Null(Fixture.Label(table + "0/LabelName"));
		List<ChatBase> world = ChatSysData.Manager().ChatById(0);
		// Lines are added straight to the world chat list, then the main window is told to
		// refresh.
		world.Add(new ChatBase { userID = 10002, msg = "Alice: 有人组队吗" });
		world.Add(new ChatBase { userID = 10001, msg = "Tester: 我来" });
		TEBaseModel.Manager().UpdateViewObject("UpdateNewChat", 0);
		// Only the player's own line (user 10001) gets the green colour prefix.
		Assert.Equal(("Alice: 有人组队吗", "[00ff00]Tester: 我来"), (Fixture.Label(table + "0/LabelName"), Fixture.Label(table + "1/LabelName")));
		world.Add(new ChatBase { userID = 10003, msg = "Carl: 算我一个" });
		TEBaseModel.Manager().UpdateViewObject("UpdateNewChat", 0);
		// With three lines, only the last two are shown, and the older line moves up to row 0.
		Assert.Equal(("[00ff00]Tester: 我来", "Carl: 算我一个"), (Fixture.Label(table + "0/LabelName"), Fixture.Label(table + "1/LabelName")));
		Assert.Null(Fixture.Label(table + "2/LabelName"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void GuildChatLineReadsItsAttachedItem()
	{
		Fixture.Start();
		FactionChatData line = new FactionChatData();
		line.GoodsStr = "[7,10002,0,2,2001,\"\",\"\",\"\"]";
		// The item string is parsed when read: elements 0, 4 and 3 give the id, item id and count.
		Assert.Equal((7, 2001, 2), (line.GoodsInfo.GMID, line.GoodsInfo.ID, line.GoodsInfo.Num));
		line.GoodsStr = "[]";
		// An empty array yields no item (null), not an empty one.
		Assert.Null(line.GoodsInfo);
	}
}

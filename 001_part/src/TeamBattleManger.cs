/*
 * Keeps the local state of a team-boss room and connects the game server to the team-battle
 * windows. Each send method starts a TEServerAPI request, and its paired callback stops any wait
 * indicator, updates TeamRoomInfo and refreshes whatever window it finds under TESceneMain.
 * Server-pushed events come in through reciverBattleMateServerMessage, which dispatches on an
 * event code and applies the same kinds of updates. Hero lineup slots live in
 * TeamRoomInfo.InStatueList; the lookups search keys 0 to 14. Changes in readiness or membership
 * re-arm a countdown that refreshTeamBattleData must be polled to advance, and when the countdown
 * ends it requests fight entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using TEProtocol;
using EldaTix;
using UnityEngine;

/// <summary>
/// 组队战数管理器
/// </summary>
public class TeamBattleManger
{

    /// <summary>
    /// 接收战斗指令需要的代理
    /// </summary>
    public delegate void BtNetDelegate(String jsData);

    //战斗消息处理入口
    public event BtNetDelegate battlingDelegate;

    /// <summary>
    /// Created on the first getInstance call and only assigned there, so the room state it holds
    /// lasts for the life of the process.
    /// </summary>
    private static TeamBattleManger m_Instance;

    /// <summary>
    /// Holds the result of the last readiness check in teamBattleFightTimeFight, and gates every
    /// countdown step in refreshTeamBattleData.
    /// </summary>
    private bool _isOpenTimeFight = false;  //是否可以开启获取战斗的计时器
    /// <summary>
    /// Time from TEServerTimer of the last countdown step. It is set to 0 when the countdown is
    /// disarmed.
    /// </summary>
    private int _isOpenTimer = 0; //开启战斗计时器的计时点
    /// <summary>
    /// Counts down once per step, starting from 5 when armed. Reaching -1 triggers the fight
    /// request, so the values 5 through 0 are each announced once.
    /// </summary>
    private int _isOpenTimerLimit = 5; //开启战斗计时器的时间范围

    //组队战房间列表
    public JsonData TeamRoomList = null;

    //组队战房间本地数据
    public TETeamRoomInfo TeamRoomInfo = null;

    /// <summary>
    /// 单列 只初始化一次
    /// </summary>
    private TeamBattleManger()
    {
        // Stays null until the first successful room-list response replaces it.
        TeamRoomList = null;

        // Created once and never replaced in this class. New rooms, joins and exits reset it
        // through NewTeamRoom and cleanRoom instead.
        TeamRoomInfo = new TETeamRoomInfo();
    }

    /// <summary>
    /// Creates the instance on the first call and returns the same object on every later call.
    /// </summary>
    public static TeamBattleManger getInstance()
    {
        if (m_Instance == null)
        {
            m_Instance = new TeamBattleManger();
            return m_Instance;
        }
        else
        {
            return m_Instance;
        }
    }

    /// <summary>
    /// 战斗开始前的 超时保护机制
    /// </summary>
    public void refreshTeamBattleData() 
    {
        // Does nothing unless this client is in a room and the countdown is armed. A caller has to
        // invoke it repeatedly for the countdown to move.
        if (TeamRoomInfo.InRoom && _isOpenTimeFight)
        {
            // Reads the same clock that teamBattleFightTimeFight used when arming, so the two
            // values can be compared.
            int curTime = TEServerTimer.Instance().CurrentRecordLocal();
            // Takes at most one step per call, because _isOpenTimer is moved to the current time.
            // A gap of several units between polls still counts as a single step.
            if (curTime - _isOpenTimer >= 1)
            {
                // 发送系统聊天消息，倒计时
                getInstance().TeamRoomInfo.reciveMsg(-1, null, 0, string.Format(TELocalization.Localize("MultiplayerBoss", "12"), _isOpenTimerLimit));

                // The chat window is only redrawn when it exists and is active; otherwise the
                // message just sits in TeamRoomInfo.
                if (TeamChatUI.m_Instance != null && TeamChatUI.m_Instance.gameObject.activeSelf)
                {
                    TeamChatUI.m_Instance.refreshUIFromEnterSurFace();
                }
                // Decrements after the message, so the message shows the value before the
                // decrement. Armed at 5, the steps show 5, 4, 3, 2, 1, 0 and leave the counter at
                // -1.
                _isOpenTimerLimit--;
                _isOpenTimer = curTime;
            }
            // Checked in the same call as the last step, so the request goes out right after the 0
            // message is posted.
            if (_isOpenTimerLimit == -1)
            {
                // Every client whose countdown reaches -1 sends this request. Disarming right
                // after it stops later polls from sending it again.
                getInstance().sendTeamBattleEnterFight();
                _isOpenTimeFight = false;
            }
        }
    }

    #region -------------操作组队战房间数据服务-------------
    /// <summary>
    /// 接收组队战交互服务器返回的数据
    /// </summary>
    /// <param name="responseData"></param>
    public void reciverBattleMateServerMessage(Dictionary<byte, object> responseData) 
    {
        // 服务器返回的操作类型
        int eventCode = (int)responseData[(byte)12];

        // 接受发送的消息ID
        int sendID = (int)responseData[(byte)14];

        //队员加入组队战的服务器消息
        if (eventCode == (int)JalralinBtRequest.OperationCode.OC_TEAM_BATTLE_E_TEAM_ADD_FRIEND)
        {
            // The member-join payload is a JSON array of member ID, an integer, a name and another
            // integer, passed to addActorWithFactor in that order. The final false is the same
            // flag that the room creator gets as true.
            JsonData jsonCalledData = JsonMapper.ToObject((String)responseData[(byte)0]);
            TeamRoomInfo.addActorWithFactor((int)jsonCalledData[0], (int)jsonCalledData[1], (String)jsonCalledData[2], (int)jsonCalledData[3], false);

            // 更新房间背景信息
            Transform teamEditor = TESceneMagBase.GetManager().transform.Find("TESceneMain/TeamBattle_TeamEditorUI");
            // An editor that is missing or inactive is left alone. The countdown is not
            // re-evaluated in this branch.
            if (null != teamEditor && teamEditor.gameObject.activeSelf)
            {
                TeamEditorUI editorUI = teamEditor.GetComponent<TeamEditorUI>();
                editorUI.refreshTeamList();
            }

            // Logging only; the join has already been applied to TeamRoomInfo above.
            JalralinDeBuger.Log("组队战成员加入");
        }
        //队员变更组队战的服务器消息
        else if (eventCode == (int)JalralinBtRequest.OperationCode.OC_TEAM_BATTLE_E_TEAM_CHANGE_PEOPLE)
        {
            // This one event covers two cases: this client has left the room (the sender is our
            // own user ID), or another member has left.
            JalralinDeBuger.Log("组队战成员变更");
            //队员离开
            if (sendID == JalralinAccount.Manager().UserID)
            {
                //队员离开清除数据
                TeamRoomInfo.cleanRoom();
                // 判断是否开启战斗计时
                teamBattleFightTimeFight();
                //关闭编队界面
                Transform teamEditor = TESceneMagBase.GetManager().transform.Find("TESceneMain/TeamBattle_TeamEditorUI");
                // The editor is closed here even when it is inactive, since this client is no
                // longer in a room.
                if (null != teamEditor)
                {
                    TEPublicFunc.CloseWindow(teamEditor.gameObject);
                }

                //关闭第二个编队界面
                Transform heroEditorUI = TESceneMagBase.GetManager().transform.Find("TESceneMain/Desc_HeroDesc");

                // The hero description window can stay open over the editor, so it is closed as
                // well.
                if (heroEditorUI != null)
                {
                    TEPublicFunc.CloseWindow(heroEditorUI.gameObject);
                }
                //打开申请界面
                if (TESceneMagBase.GetManager().state == TESceneMagBase.SceneState.MyCity)
                {
                    // The room list is reopened only in the MyCity scene state. In any other state
                    // the player only sees the floating notice below.
                    TEScene enterScene = TESceneMagBase.GetManager().GetCurrentScene();
                    TEWindowManager.OpenWindow(enterScene, "TeamBattle/TeamUI", TEWindow.WindowLayer.Window, null, WindowModel.TeamUI);
                }

                TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("MultiplayerBoss", "13"));
            }
            else
            {
                // outID stays 0 outside a fight. During a fight it becomes the leaver's index in
                // _teamPlayersId, or -1 if that list does not contain the sender. It is captured
                // before the room data is changed.
                int outID = 0;
                // 如果是人在战斗界面就先转移英雄然后再刷新房间信息
                if (TESceneMagBase.GetManager().state == TESceneMagBase.SceneState.Fight && null != JalralinBtNetCtrl.shared)
                {
                    outID = JalralinBtNetCtrl.shared._teamPlayersId.IndexOf(sendID);
                }

                //剔除本机内的数据
                TETeamRoomActor outActor = TeamRoomInfo.getActorFromRoom(sendID);
                // The actor is fetched before it is removed, so its name is still available for
                // the notice shown further down.
                TeamRoomInfo.removeActorFromRoom(sendID);
                //分割房间信息
                List<string> changeTeamData = TEStaticDataManger.getInstance().splitByStr((String)responseData[(byte)0], ",");
                // The payload is comma-separated: new leader ID, Limit, ActorUsers. For example,
                // "1001,4,3" marks actor 1001 as master, sets Limit to 4 and sets ActorUsers to 3.
                // The leader is looked up after the leaver has been removed.
                TETeamRoomActor masterActor = TeamRoomInfo.getActorFromRoom(int.Parse(changeTeamData[0]));
                // Sets the flag on whichever member the server names. If an ordinary member left,
                // this may be the same leader as before.
                masterActor.IsMaster = true;
                // Both counts are parsed with int.Parse, so a field that is not numeric throws
                // FormatException.
                TeamRoomInfo.Limit = int.Parse(changeTeamData[1]);
                TeamRoomInfo.ActorUsers = int.Parse(changeTeamData[2]);

                //刷新房间列表
                Transform teamEditor = TESceneMagBase.GetManager().transform.Find("TESceneMain/TeamBattle_TeamEditorUI");
                // As in the prepare branch, the countdown is re-evaluated only when the editor is
                // open and active.
                if (null != teamEditor && teamEditor.gameObject.activeSelf)
                {
                    TeamEditorUI editorUI = teamEditor.GetComponent<TeamEditorUI>();
                    editorUI.refreshTeamList();

                    // 判断是否开启战斗计时
                    teamBattleFightTimeFight();
                }

                // Uses the actor captured before removal, whose name no longer appears in the room
                // list.
                TEPublicFunc.AddFlySpriteAndLabel(string.Format(TELocalization.Localize("MultiplayerBoss", "14"), outActor.ActorName));

                // 开始转移战斗的room数据
                if (TESceneMagBase.GetManager().state == TESceneMagBase.SceneState.Fight && null != JalralinBtNetCtrl.shared)
                {
                    //如果是队长离开 之前玩家转换到第0号位置战斗
                    int idxSide = JalralinBtNetCtrl.shared._teamPlayersId.IndexOf(masterActor.ActorID);
                    // idxSide is the new leader's position in the fight's player list. Only the
                    // client on that side calls TurnOverHeros, moving the leaver's heroes from
                    // outID onto the leader's side.
                    if (JalralinBattleCtrl.shared.SelfPlayerSide == idxSide)
                    {
                        // outID is the index captured before the room changed, so it still points
                        // at the departed player.
                        JalralinBtNetCtrl.shared.TurnOverHeros(outID, idxSide);
                    }

                    // 刷新战斗现场的人
                    JalralinBtNetCtrl.shared.UpdateRoomPlayerInfo(false);

                    //是操作时被剔除掉人 切换到队长 继续做出操作
                    if (JalralinBattleCtrl.shared.state == BtState.Operating && JalralinBattleCtrl.shared.CurCampIdx == 0 && JalralinBattleCtrl.shared.CurPlayerIdx == outID && masterActor.ActorID == JalralinAccount.Manager().UserID)
                    {
                        // If the battle was waiting for the departed player to act in camp 0, the
                        // leader's client advances the turn.
                        JalralinBtNetCtrl.shared.NextTurn();
                    }
                    else if (JalralinBattleCtrl.shared.CurCampIdx == 0 && JalralinBattleCtrl.shared.CurPlayerIdx >= JalralinBattleCtrl.shared.PlayerCount)
                    {
                        // Otherwise, a current index that is now past the end of the list is
                        // clamped to the last player. With PlayerCount 2 and CurPlayerIdx 2, it
                        // becomes 1.
                        JalralinBtNetCtrl.shared.CurPlayerIdx = JalralinBattleCtrl.shared.PlayerCount - 1;
                    }
                }
            }
        }
        //组队战队员准备或取消准备
        else if (eventCode == (int)JalralinBtRequest.OperationCode.OC_TEAM_BATTLE_E_CONTROL_PREPARE)
        {
            // Logging only; the ready flag is applied from the payload on the lines below.
            JalralinDeBuger.Log("组队战控制准备状态");
            // The sender is looked up by ID among the members currently stored in TeamRoomInfo.
            TETeamRoomActor actor = TeamRoomInfo.getActorFromRoom(sendID);
            // Only the exact payload "1" means ready; any other string clears the flag.
            actor.InPrepare = (String)responseData[(byte)0] == "1" ? true : false;

            //刷新房间列表
            Transform teamEditor = TESceneMagBase.GetManager().transform.Find("TESceneMain/TeamBattle_TeamEditorUI");
            // Refreshing the list and re-evaluating the countdown both depend on the editor being
            // open and active.
            if (null != teamEditor && teamEditor.gameObject.activeSelf)
            {
                TeamEditorUI editorUI = teamEditor.GetComponent<TeamEditorUI>();
                editorUI.refreshTeamList();

                // 判断是否开启战斗计时
                teamBattleFightTimeFight();
            }
        }
        //上下阵英雄
        else if (eventCode == (int)JalralinBtRequest.OperationCode.OC_TEAM_BATTLE_E_SET_HERO)
        {
            // The payload is a JSON array of status, slot index and hero string. Together with the
            // sender, it goes through the same HeroDatPMCalled path as this client's own set-hero
            // response.
            JsonData jsonCalledData = JsonMapper.ToObject((String)responseData[(byte)0]);
            // Forwards the slot and hero string with the sender ID, so the lineup records who owns
            // the hero.
            HeroDatPMCalled(sendID, (int)jsonCalledData[0], (int)jsonCalledData[1], (String)jsonCalledData[2]);
            JalralinDeBuger.Log("组队战上阵英雄");
        }
        //改变英雄的坐标
        else if (eventCode == (int)JalralinBtRequest.OperationCode.OC_TEAM_BATTLE_E_EDITOR_POS)
        {
            // The string is forwarded as is. HeroPosEditorCalled expects
            // "actorID,heroID,targetPos".
            string heroDataString = (String)responseData[(byte)0];
            HeroPosEditorCalled(heroDataString);
            // Logging only; the slot swap is done by HeroPosEditorCalled above.
            JalralinDeBuger.Log("组队战变更英雄坐标");
        }
        //收到服务器通知的进入战斗
        else if (eventCode == (int)JalralinBtRequest.OperationCode.OC_TEAM_BATTLE_E_ENTER_FIGHT)
        {
            // Uses the same path as a successful own EnterFight response, so every member loads
            // the fight whether or not it sent the request.
            JalralinDeBuger.Log("进入战斗房间");
            // Clears every ready flag, opens the loading window and requests the fight scene.
            EnterTeamBossBattle();
        }
        // 收到服务器通知的开始战斗
        else if (eventCode == (byte)JalralinBtRequest.OperationCode.OC_TEAM_BATTLE_E_START_FIGHT)
        {
            JalralinDeBuger.Log("开始组队战");
            // The payload is a single integer; a value that is not numeric throws FormatException
            // before SetTurnRandom is called.
            int firstIdx = int.Parse((String)responseData[(byte)0]);
            // Assumes JalralinBtNetCtrl.shared exists; this branch does not check it for null.
            JalralinBtNetCtrl.shared.SetTurnRandom(firstIdx);
        }
        // 收到服务器发送的对战动作 
        else if (eventCode == (byte)JalralinBtRequest.OperationCode.OC_TEAM_BATTLE_E_PLAY_FIGHT)
        {
            // The raw action string is handed unchanged to the battlingDelegate subscriber.
            String calledDate = (String)responseData[(byte)0];

            // A handler must be subscribed before fight actions arrive. The event is invoked
            // directly, so with no subscriber this call throws NullReferenceException.
            battlingDelegate(calledDate);

            // The action string is logged after it has been dispatched to the subscriber.
            JalralinDeBuger.Log("组队战:" + calledDate);

        }
        // 服务器发送被动结束的消息
        else if (eventCode == (byte)JalralinBtRequest.OperationCode.OC_TEAM_BATTLE_E_END_FIGHT)
        {
            // Logging only; the result payload is handled below.
            JalralinDeBuger.Log("组队战被动结束");
            // Results and reward picks from an earlier fight are discarded before the new result
            // is read.
            if (TeamRoomInfo.battleFinishData != null)
            {
                // The old JSON result is emptied before the reference is dropped.
                TeamRoomInfo.battleFinishData.Clear();
                TeamRoomInfo.battleFinishData = null;
            }
            // Both reward lists are reset, so picks from the coming finish screen start from
            // empty.
            TeamRoomInfo.battleGetFreeRewardList.Clear();
            TeamRoomInfo.battleGetpurchaseRewardList.Clear();

            // The result payload is read first, because its length decides both parsing and the
            // win flag.
            string calledDate = (String)responseData[(byte)0];

            // An empty payload means no result data: battleFinishData stays null and IsWin becomes
            // false. Any non-empty payload is parsed and IsWin becomes true.
            if (calledDate.Length > 0)
            {
                // The same payload string is read again from responseData and parsed into
                // battleFinishData.
                TeamRoomInfo.battleFinishData = JsonMapper.ToObject((String)responseData[(byte)0]);
            }

            // IsWin depends only on whether the payload is empty, not on its parsed contents.
            TeamRoomInfo.IsWin = calledDate.Length > 0;
            //如果在战斗状态 关闭战斗立即结束战斗界面
            if (TESceneMagBase.GetManager().state == TESceneMagBase.SceneState.Fight)
            {
                // The battle is closed only if it is not already finished, with an empty callback.
                if (null != JalralinBattleCtrl.shared && !JalralinBattleCtrl.shared.isFinish)
                {
                    // The empty delegate means nothing runs after the battle closes.
                    JalralinBattleCtrl.shared.CloseBattle(delegate { });
                }
                // Music is paused before the finish window is shown or filled.
                TEMusicManger.Instance().PauseBGMusic();
                //退出时自动调起战斗结算
                Transform finishWin = TESceneMagBase.GetManager().transform.Find("TESceneMain/TeamBattle_TeamBattleFinish");
                // An existing finish window is reused and refilled. Otherwise it is opened, and
                // SetParam runs in BeFightFinishCallback once the window exists. Outside the Fight
                // state nothing is shown and the data is only stored.
                if (null != finishWin)
                {
                    // The existing window's TeamBattleFinish component is filled from the data
                    // stored above.
                    TeamBattleFinish battleFinish = finishWin.GetComponent<TeamBattleFinish>();
                    battleFinish.SetParam();
                }
                else
                {
                    // Opens the finish window on the GrandsonWindow layer. BeFightFinishCallback
                    // fills it after the window is created.
                    TEScene enterScene = TESceneMagBase.GetManager().GetCurrentScene();
                    TEWindowManager.OpenWindow(enterScene, "TeamBattle/TeamBattleFinish", TEWindow.WindowLayer.GrandsonWindow, new TEWindowManager.OpenWindowCallback(BeFightFinishCallback), WindowModel.TeamBattleFinish);
                }
            }
        }
        //收到被邀请进入队伍的通知
        else if (eventCode == (byte)JalralinBtRequest.OperationCode.OC_TEAM_BATTLE_E_CALL_ENTER_ROOM)
        {
            // The invite payload is a JSON array of boss ID, inviter name, master ID, faction ID
            // and boss number. The boss number is used to look up the PveParam whose name appears
            // in the invite text.
            JsonData JsonC_D = JsonMapper.ToObject((String)responseData[(byte)0]);
            int BossId = (int)JsonC_D[0];
            String Name = (String)JsonC_D[1];
            int MasterID = (int)JsonC_D[2];
            int FactionID = (int)JsonC_D[3];
            int BossNo = (int)JsonC_D[4];
            // Pve is used without a null check, so the boss number must exist in PveDataInfo.
            PveParam Pve = PveDataInfo.Instance().GetPveParam(BossNo);
            // The invite is handed to BattleMate together with the localized text, which combines
            // the inviter's name and the boss name.
            BattleMate.m_Instance.doTeamBattleActoin(BossId, Name, String.Format(TELocalization.Localize("MultiplayerBoss", "15"), Name, Pve.name), MasterID, FactionID);
            // A floating notice tells the player that an invite arrived.
            TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("MultiplayerBoss", "16"));
            JalralinDeBuger.Log("组队战成员收到邀请");
        }
        //组队战控制房间人数的交互
        else if (eventCode == (int)JalralinBtRequest.OperationCode.OC_TEAM_BATTLE_E_CONTROL_ROOM_USES)
        {
            // The payload is one integer. Unlike the prepare branch, the countdown below is
            // re-evaluated even when the editor is not open.
            TeamRoomInfo.ActorUsers = int.Parse((String)responseData[(byte)0]);

            //刷新房间列表
            Transform teamEditor = TESceneMagBase.GetManager().transform.Find("TESceneMain/TeamBattle_TeamEditorUI");
            // The room list is redrawn only when the editor window is present and active.
            if (null != teamEditor && teamEditor.gameObject.activeSelf)
            {
                teamEditor.GetComponent<TeamEditorUI>().refreshTeamList();
            }

            // 判断是否开启战斗计时
            teamBattleFightTimeFight();

            // Logging only; ActorUsers is already updated above.
            JalralinDeBuger.Log("组队战控制房间人数");
        }
        // 房间聊天消息
        else if (eventCode == (int)JalralinBtRequest.OperationCode.OC_TEAM_BATTLE_E_ROOM_CHAT)
        {
            // The chat text is the raw payload. The sender's name and icon come from the local
            // room data, not from the message.
            string calledDate = (String)responseData[(byte)0];
            // The sender must be a member of the local room, because its fields are read without a
            // null check.
            TETeamRoomActor outActor = TeamRoomInfo.getActorFromRoom(sendID);
            // Stores the message with the sender's ID, name and icon. The countdown messages use
            // -1, null and 0 instead.
            TeamRoomInfo.reciveMsg(outActor.ActorID, outActor.ActorName, outActor.ActorIconID, calledDate);

            // The broadcast line is the prefix, the sender name in brackets, a colon and the text.
            // A sender A who sends hi produces the prefix followed by "[A]:hi".
            string iconPrefix = "[00ffff]";
            // The formatted line is also sent as a TeamChat client event, separate from the room's
            // message store.
            ClientEvent.singleton().sendEvent(EventId.TeamChat, new TeamChatText(String.Format("{0}[{1}]:{2}", iconPrefix ,outActor.ActorName, calledDate)));

            // The chat window is redrawn only when it exists and is active.
            if (TeamChatUI.m_Instance != null && TeamChatUI.m_Instance.gameObject.activeSelf)
            {
                TeamChatUI.m_Instance.refreshUIFromEnterSurFace();
            }
            // Logging only; the message is already stored and broadcast.
            JalralinDeBuger.Log("组队战聊天信息交互");
        }
        //队员选择了奖励时的本地刷新
        else if (eventCode == (int)JalralinBtRequest.OperationCode.OC_TEAM_BATTLE_E_CHOICE_A_CARD)
        {
            // The payload is "type,rewardID", where type 1 is the free card and any other type is
            // the purchased card.
            string calledDate = (String)responseData[(byte)0];

            // Splits on commas; the first two parts are parsed as integers.
            List<String> splitStrs = TEStaticDataManger.getInstance().splitByStr(calledDate, ",");
            // Card type 1 selects the free list below; any other value selects the purchase list.
            int cardType = int.Parse(splitStrs[0]);
            // The reward ID is stored next to the picker's name.
            int rewardID = int.Parse(splitStrs[1]);

            // The picker must be in the local room, because its name is read directly.
            TETeamRoomActor outActor = TeamRoomInfo.getActorFromRoom(sendID);
            // Each list stores flattened pairs: a name followed by a reward ID. The payload
            // "1,3005" appends the member's name and then 3005 to the free list.
            if (cardType == 1)
            {
                // The name goes first, so names sit at even positions and reward IDs at odd
                // positions.
                TeamRoomInfo.battleGetFreeRewardList.Add(outActor.ActorName);
                TeamRoomInfo.battleGetFreeRewardList.Add(rewardID);
            }
            else
            {
                // Same pair layout as the free list, for purchased cards.
                TeamRoomInfo.battleGetpurchaseRewardList.Add(outActor.ActorName);
                TeamRoomInfo.battleGetpurchaseRewardList.Add(rewardID);
            }

            // Passing true marks this as another member's pick. This client's own picks pass false
            // in TeamBattle_ChoiceCardCalled.
            Transform finishWin = TESceneMagBase.GetManager().transform.Find("TESceneMain/TeamBattle_TeamBattleFinish");
            // If the finish window is not present, the pick is only recorded in the lists.
            if (null != finishWin)
            {
                // Updates the card view for this member's choice.
                TeamBattleFinish battleFinish = finishWin.GetComponent<TeamBattleFinish>();
                battleFinish.setGetRewardView(outActor.ActorName, cardType, rewardID, true);
            }
            // Logging only.
            JalralinDeBuger.Log("组队战选择奖励");
        }
    }

    /// <summary>
    /// Runs once the finish window opened by the pushed end-of-fight event exists, and fills it
    /// from TeamRoomInfo.
    /// </summary>
    private void BeFightFinishCallback(TEWindow win)
    {
        // The opened window carries the TeamBattleFinish component that displays the result.
        TeamBattleFinish battleFinish = win.GetComponent<TeamBattleFinish>();
        battleFinish.SetParam();
    }

    /// <summary>
    /// 发送获取队伍列表请求
    /// </summary>
    public void sendTeamBattleRoomList(int bossID)
    {
        // No wait indicator is started for this request, so its callback does not stop one.
        TEServerAPI.TeamBattle_TeamListAPI(JalralinAccount.Manager().UserID, bossID, TeamBattle_TeamListCalled);
    }

    /// <summary>
    /// 组队战获取队伍列表反馈
    /// </summary>
    /// <param name="code"></param>
    /// <param name="response"></param>
    void TeamBattle_TeamListCalled(global::TEProtocol.TEOperationCode code, global::TEResponse response)
    {
        // Any response other than RC_OK is ignored, and the previous TeamRoomList is kept.
        if (response.responseCode == (byte)global::TEProtocol.TEReturnCode.RC_OK)
        {
            // The room list arrives as a JSON string in key 0.
            String infoRoom = (String)response.responseData[(byte)0];
            //解析json房间数据
            TeamRoomList = JsonMapper.ToObject(infoRoom);

            //刷新界面显示
            Transform teamUIW = TESceneMagBase.GetManager().transform.Find("TESceneMain/TeamBattle_TeamUI");
            // The list window is redrawn only when it is present and active.
            if (null != teamUIW && teamUIW.gameObject.activeSelf)
            {
                // TeamUI redraws the list from the TeamRoomList just stored.
                TeamUI roomList = teamUIW.GetComponent<TeamUI>();
                roomList.refreshTeamList();
            }

        }
    }

    /// <summary>
    /// 发送创建队伍请求的方法
    /// 参数 队伍人数上限  bossID
    /// </summary>
    public void sendTeamBattleCreateList(int limitNum, int bossID)
    {
        // Two local checks reject the request before any wait starts. The player's level must be
        // at least the boss level, and LimitTeamBoss must be at least the boss strength. With
        // strength 10 and LimitTeamBoss 8, creation is refused.
        PveParam CurPve = PveDataInfo.Instance().GetPveParam(bossID);
        // A failed level check shows the boss name and required level in the notice.
        if (JalralinAccount.Manager().Level < CurPve.level)
        {
            TEPublicFunc.AddFlySpriteAndLabel(string.Format(TELocalization.Localize("MultiplayerBoss", "17"), CurPve.name, CurPve.level));
            return;
        }

        // Uses the same strength check as the ready request.
        if (FightManger.getInstance().FightData.LimitTeamBoss < CurPve.strength)
        {
            TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("MultiplayerBoss", "18"));
            return;
        }

        // Its callback stops this wait indicator first, whatever the response code.
        Wait.startWait(TELocalization.Localize("MultiplayerBoss", "19"));
        TEServerAPI.TeamBattle_CreateTeamAPI(JalralinAccount.Manager().UserID, limitNum, bossID, TeamBattle_CreateTeamCalled);
    }

    private void TeamBattle_CreateTeamCalled(TEProtocol.TEOperationCode code, TEResponse response)
    {
        // Called before the response code is checked, so the indicator closes on failure too.
        Wait.stopWait(true);
        if (response.responseCode == (byte)global::TEProtocol.TEReturnCode.RC_OK)
        {
            // Success notice, shown before the room state is built.
            TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("MultiplayerBoss", "20"));
            //创建房间成功
            int ActorUses = (int)response.responseData[(byte)15];
            int ActorGoal = (int)response.responseData[(byte)16];
            // The creator's own actor data arrives as a JSON array in key 0.
            JsonData JsonC_D = JsonMapper.ToObject((String)response.responseData[(byte)0]);
            // Resets the room to the new values before the creator is added.
            TeamRoomInfo.NewTeamRoom(ActorUses, ActorGoal);
            // The creator is added with the flag set to true.
            TeamRoomInfo.addActorWithFactor((int)JsonC_D[0], (int)JsonC_D[1], (String)JsonC_D[2], (int)JsonC_D[3], true);
            // Overrides the value NewTeamRoom received, using the same minus one as the join path.
            TeamRoomInfo.ActorUsers = ActorUses - 1;
            //关闭房间列表界面
            Transform teamUIW = TESceneMagBase.GetManager().transform.Find("TESceneMain/TeamBattle_TeamUI");
            // The room list window is closed before the editor opens.
            if (null != teamUIW)
            {
                // Closes the room list window found above.
                TEPublicFunc.CloseWindow(teamUIW.gameObject);
            }
            //获取房间信息
            TEPublicFunc.DoNullBackcall(0.05f, delegate
            {
                //调出房间  返回组队战场景界面
                TEScene enterScene = TESceneMagBase.GetManager().GetCurrentScene();
                // Runs inside a callback delayed by 0.05 through DoNullBackcall, so the editor
                // opens after the list window has been closed.
                TEWindowManager.OpenWindow(enterScene, "TeamBattle/TeamEditorUI", TEWindow.WindowLayer.Window, null, WindowModel.TeamEditorUI);

            });
        }
        else if (response.responseCode == (byte)global::TEProtocol.TEReturnCode.RC_FAIL)
        {
            // On RC_FAIL the server's debug text is shown. Any other non-OK code shows nothing.
            TEPublicFunc.AddFlySpriteAndLabel(response.responseDebug);
        }
    }

    /// <summary>
    /// 发送加入队伍请求的方法
    /// 参数 队伍队长编号（数据库编号）
    /// </summary>
    public void sendTeamBattleJoinTeam(int masterID)
    {
        // Its callback stops this wait indicator first.
        Wait.startWait(TELocalization.Localize("MultiplayerBoss", "21"));
        // Sends our own user ID and the target room's master ID.
        TEServerAPI.TeamBattle_JoinTeamAPI(JalralinAccount.Manager().UserID, masterID, TeamBattle_JoinTeamCalled);
    }

    private void TeamBattle_JoinTeamCalled(global::TEProtocol.TEOperationCode code, global::TEResponse response)
    {
        // Called before the response code is checked.
        Wait.stopWait(true);
        if (response.responseCode == (byte)global::TEProtocol.TEReturnCode.RC_OK)
        {
            // The full room snapshot in key 0 is applied through JoinTeamActionCalled.
            JsonData JsonC_D = JsonMapper.ToObject((String)response.responseData[(byte)0]);

            //更新组队战人物数据
            JoinTeamActionCalled(JsonC_D);

            // 刷新人数
            BattleMate.m_Instance.EnterTeamRoomCalled();

            //关闭菜单
            if (null != ChatSysUI.shared)
            {
                // Closes the chat window, if one exists, after a successful join.
                ChatSysUI.shared.BtnClose();
            }
        }
        else if (response.responseCode == (byte)global::TEProtocol.TEReturnCode.RC_FAIL)
        {
            // On RC_FAIL the server's debug text is shown.
            TEPublicFunc.AddFlySpriteAndLabel(response.responseDebug);
        }
    }

    /// <summary>
    /// 组队战加入队伍
    /// </summary>
    /// <param name="teamData"></param>
    public void JoinTeamActionCalled(JsonData teamData) 
    {
        // Expects teamData[0] to be an array of members, each [id, int, name, int, master 1, ready
        // 1]; teamData[1] to be an object of hero arrays keyed "0" to "14"; and [2] and [3] to be
        // integers. An empty array clears the room instead.
        if (teamData.Count > 0)
        {
            // Elements [2] and [3] seed NewTeamRoom in the same way as the create response.
            int ActorUses = (int)teamData[2];
            int ActorGoal = (int)teamData[3];

            TeamRoomInfo.NewTeamRoom(ActorUses, ActorGoal);
            // Uses the same minus one as the create path.
            TeamRoomInfo.ActorUsers = ActorUses - 1;
            //加入队员
            for (int i = 0; i < teamData[0].Count; i++)
            {
                // Each member entry is an array whose positions 4 and 5 hold the master and ready
                // flags as 1 or anything else.
                JsonData actorData = teamData[0][i];
                // Only 1 in position 4 sets the master flag.
                TETeamRoomActor Actor = TeamRoomInfo.addActorWithFactor((int)actorData[0], (int)actorData[1], (String)actorData[2], (int)actorData[3], ((int)actorData[4] == 1) ? true : false);
                // Only 1 in position 5 marks the member as ready.
                Actor.InPrepare = ((int)actorData[5] == 1) ? true : false;
            }
            //加入英雄
            JsonData heroData = teamData[1];
            // Only keys "0" to "14" are read; string.Empty + i turns the loop index into those
            // keys. Each hero array supplies the owner ID at [0] and the hero string at [2].
            // Status 1 makes HeroDatPMCalled treat it as a placement at slot i.
            for (int i = 0; i < 15; i++)
            {
                // Slots missing from the object are skipped, leaving those keys out of
                // InStatueList.
                if (((IDictionary)heroData).Contains(string.Empty + i))
                {
                    // Reads the hero array stored under the string key for slot i.
                    JsonData heroArray = heroData[string.Empty + i];
                    // Element [1] of each hero array is not used.
                    HeroDatPMCalled((int)heroArray[0], 1, i, (String)heroArray[2]);
                }
            }

            // 判断是否开启战斗计时
            teamBattleFightTimeFight();
        }
        else
        {
            // An empty snapshot clears the room. The window handling below then sees whether
            // InRoom is set.
            TeamRoomInfo.cleanRoom();
        }

        //添加返回组队战场景界面
        if (TESceneMagBase.GetManager().state == TESceneMagBase.SceneState.MyCity ||
            TESceneMagBase.GetManager().state == TESceneMagBase.SceneState.FactionCity)
        {
            // Windows are adjusted only in the MyCity or FactionCity scene states.
            if (TeamRoomInfo.InRoom)
            {

                //关闭房间列表界面
                Transform teamUIW = TESceneMagBase.GetManager().transform.Find("TESceneMain/TeamBattle_TeamUI");
                // The room list window is closed before the editor opens.
                if (null != teamUIW)
                {
                    TEPublicFunc.CloseWindow(teamUIW.gameObject);
                }
                //打开房间信息
                TEScene enterScene = TESceneMagBase.GetManager().GetCurrentScene();
                // Opens the room editor on the Window layer.
                TEWindowManager.OpenWindow(enterScene, "TeamBattle/TeamEditorUI", TEWindow.WindowLayer.Window, null, WindowModel.TeamEditorUI);
            }
            else
            {
                // If the player is not in a room, an open editor is swapped back to the room list.
                Transform editorUI = TESceneMagBase.GetManager().transform.Find("TESceneMain/TeamBattle_TeamEditorUI");
                // Only an active editor is replaced; an inactive one is left as it is.
                if (null != editorUI && editorUI.gameObject.activeSelf)
                {
                    //关闭房间信息
                    TEPublicFunc.CloseWindow(editorUI.gameObject);
                    //打开房间列表界面
                    TEScene enterScene = TESceneMagBase.GetManager().GetCurrentScene();
                    // Reopens the room list in place of the editor.
                    TEWindowManager.OpenWindow(enterScene, "TeamBattle/TeamUI", TEWindow.WindowLayer.Window, null, WindowModel.TeamUI);
                }
            }
        }
    }

    /// <summary>
    /// 发送退出队伍请求的方法
    /// 参数 队伍中要踢掉的人（数据库编号-0为主动退出）
    /// </summary>
    public void sendTeamBattleExitTeam(int kickID)
    {
        // Its callback stops this wait indicator first.
        Wait.startWait(TELocalization.Localize("MultiplayerBoss", "22"));
        // Sends our own user ID and the member to remove.
        TEServerAPI.TeamBattle_ExitTeamAPI(JalralinAccount.Manager().UserID, kickID, TeamBattle_ExitTeamCalled);
    }

    private void TeamBattle_ExitTeamCalled(global::TEProtocol.TEOperationCode code, global::TEResponse response)
    {
        // Called before the response code is checked.
        Wait.stopWait(true);
        if (response.responseCode == (byte)global::TEProtocol.TEReturnCode.RC_OK)
        {
            // When key 15 is absent, the value stays -1 and this client's own exit path runs:
            // editor closed, list opened, room cleared, countdown re-evaluated. When key 15 is
            // present, only a notice is shown.
            int resChangeMasterID = -1;
            //如果队伍中不是则关闭房间界面从新打开房间列表
            if (response.responseData.ContainsKey((byte)15))
            {
                // Key 15 is read as an integer only when the response contains it.
                resChangeMasterID = (int)response.responseData[(byte)15];
            }
            //如果是队伍中 人退出队伍并且为主动退出 打开队长ID的房间界面
            if (resChangeMasterID == -1)
            {
                // The editor is closed even when it is inactive.
                Transform editorUI = TESceneMagBase.GetManager().transform.Find("TESceneMain/TeamBattle_TeamEditorUI");
                // The editor is closed only if it exists.
                if (null != editorUI)
                {
                    //关闭房间信息
                    TEPublicFunc.CloseWindow(editorUI.gameObject);
                }

                //添加返回组队战场景界面
                //打开房间列表界面
                TEScene enterScene = TESceneMagBase.GetManager().GetCurrentScene();
                // The room list is opened before cleanRoom runs.
                TEWindowManager.OpenWindow(enterScene, "TeamBattle/TeamUI", TEWindow.WindowLayer.Window, null, WindowModel.TeamUI);

                // The room is cleared after the list has been opened.
                TeamRoomInfo.cleanRoom();

                // 判断是否开启战斗计时
                teamBattleFightTimeFight();
            }
            else
            {
                // Key 15 was present, so the local room is left unchanged and only this notice is
                // shown.
                TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("MultiplayerBoss", "23"));
            }
        }
        else if (response.responseCode == (byte)global::TEProtocol.TEReturnCode.RC_FAIL)
        {
            // On RC_FAIL the server's debug text is shown.
            TEPublicFunc.AddFlySpriteAndLabel(response.responseDebug);
        }

    }

    /// <summary>
    /// 发送组队战准备或取消准备的请求
    /// </summary>
    /// <param name="InParpare"></param>
    public void sendTeamBattleInParpareTeam(int InParpare)
    {
        // Looks up the boss of the current room for the strength check.
        PveParam CurPve = PveDataInfo.Instance().GetPveParam(TeamRoomInfo.BossID);
        // Only a request to become ready (1) is checked against boss strength. Cancelling is
        // always sent.
        if (InParpare == 1 && FightManger.getInstance().FightData.LimitTeamBoss < CurPve.strength)
        {
            TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("MultiplayerBoss", "18"));
            return;
        }

        // Its callback stops this wait indicator first.
        Wait.startWait(TELocalization.Localize("MultiplayerBoss", "24"));
        TEServerAPI.TeamBattle_InParpareTeamAPI(JalralinAccount.Manager().UserID, InParpare, TeamBattle_InParpareTeamCalled);
    }

    void TeamBattle_InParpareTeamCalled(global::TEProtocol.TEOperationCode code, global::TEResponse response)
    {
        // Called before the response code is checked.
        Wait.stopWait(true);
        if (response.responseCode == (byte)global::TEProtocol.TEReturnCode.RC_OK)
        {
            //收到服务器的状态转化
            TETeamRoomActor actor = TeamRoomInfo.getActorFromRoom(JalralinAccount.Manager().UserID);
            // The ready flag comes from key 15 of the response, not from the requested value. Only
            // 1 means ready.
            actor.InPrepare = ((int)response.responseData[(byte)15] == 1) ? true : false;

            //刷新界面
            Transform editorUI = TESceneMagBase.GetManager().transform.Find("TESceneMain/TeamBattle_TeamEditorUI");
            // The countdown is re-evaluated only when the editor is open and active.
            if (null != editorUI && editorUI.gameObject.activeSelf)
            {
                TeamEditorUI teamEditor = editorUI.GetComponent<TeamEditorUI>();
                teamEditor.refreshTeamList();

                // 判断是否开启战斗计时
                teamBattleFightTimeFight();
            }
        }
        else if (response.responseCode == (byte)global::TEProtocol.TEReturnCode.RC_FAIL)
        {
            // On RC_FAIL the server's debug text is shown.
            TEPublicFunc.AddFlySpriteAndLabel(response.responseDebug);
        }

    }

    /// <summary>
    /// 发送组队战修改队伍人数上限的请求方法
    /// </summary>
    public void sendTeamBattleActorUsesTeam(int usesNum)
    {
        // Its callback stops this wait indicator first.
        Wait.startWait(TELocalization.Localize("MultiplayerBoss", "25"));
        TEServerAPI.TeamBattle_ActorUsersTeamAPI(JalralinAccount.Manager().UserID, usesNum, TeamBattle_ActorUsersTeamCalled);
    }

    void TeamBattle_ActorUsersTeamCalled(global::TEProtocol.TEOperationCode code, global::TEResponse response)
    {
        // Called before the response code is checked.
        Wait.stopWait(true);

        if (response.responseCode == (byte)global::TEProtocol.TEReturnCode.RC_OK)
        {
            // Takes the count the server confirms in key 15, not the requested number.
            TeamRoomInfo.ActorUsers = (int)response.responseData[(byte)15];
            //刷新界面
            Transform editorUI = TESceneMagBase.GetManager().transform.Find("TESceneMain/TeamBattle_TeamEditorUI");
            // The editor refresh and the countdown check both require an active editor.
            if (null != editorUI && editorUI.gameObject.activeSelf)
            {
                TeamEditorUI teamEditor = editorUI.GetComponent<TeamEditorUI>();
                teamEditor.refreshTeamList();

                // 判断是否开启战斗计时
                teamBattleFightTimeFight();
            }
        }
        else if (response.responseCode == (byte)global::TEProtocol.TEReturnCode.RC_FAIL)
        {
            // On RC_FAIL the server's debug text is shown.
            TEPublicFunc.AddFlySpriteAndLabel(response.responseDebug);
        }

    }
    #endregion

    #region ----------------操作组队战英雄数据服务-----------------
    /// <summary>
    /// InStatue 是否上阵 1 -- 上阵  -1下阵
    /// HeroDataString 将要上阵的英雄序列化数据
    /// heroPmString 将要上阵英雄本地阵容数据
    /// </summary>
    /// <param name="InStatue"></param>
    /// <param name="HeroDataString"></param>
    /// <param name="heroPmString"></param>
    public void sendTeamBattleUpStatueTeam(int InStatue, String HeroDataString, String heroPmString)
    {
        // Zero or more picks one wait text and a negative status picks the other. The data and
        // lineup strings are joined with "=" so that HeroDatPMCalled can split them back apart.
        if (InStatue >= 0)
        {
            Wait.startWait(TELocalization.Localize("MultiplayerBoss", "26"));
        }
        else
        {
            Wait.startWait(TELocalization.Localize("MultiplayerBoss", "27"));
        }

        // For example, hero data "12|3|4|1" and lineup string P are sent as "12|3|4|1=P".
        TEServerAPI.TeamBattle_HeroStatueTeamAPI(JalralinAccount.Manager().UserID, InStatue, HeroDataString + "=" + heroPmString, TeamBattle_HeroStatueTeamCalled);
    }

    void TeamBattle_HeroStatueTeamCalled(TEProtocol.TEOperationCode code, TEResponse response)
    {
        // Called before the response code is checked.
        Wait.stopWait(true);
        if (response.responseCode == (byte)TEProtocol.TEReturnCode.RC_OK)
        {
            //收到服务器发送的消息
            int InStatue = (int)response.responseData[(byte)15];
            // The server echoes the status in key 15, the slot in 16 and the joined hero string in
            // 17.
            int heroDataIndex = (int)response.responseData[(byte)16];
            String heroString = (string)response.responseData[(byte)17];

            // Applies the change under this client's own user ID, through the same path as pushed
            // set-hero events.
            HeroDatPMCalled(JalralinAccount.Manager().UserID, InStatue, heroDataIndex, heroString);
        }
        else if (response.responseCode == (byte)global::TEProtocol.TEReturnCode.RC_FAIL)
        {
            // On RC_FAIL the server's debug text is shown.
            TEPublicFunc.AddFlySpriteAndLabel(response.responseDebug);
        }
    }


    /// <summary>
    /// sendID 发送消息的ID InStatue 是否上阵 heroDataIndex 英雄序列号 heroString 英雄数据的字符串
    /// </summary>
    void HeroDatPMCalled(int sendID, int InStatue, int heroDataIndex, String heroString)
    {
        // heroString must contain "=": the part before it is the hero data and the part after it
        // becomes a HeroPm.
        List<String> heroDataStrList = TEStaticDataManger.getInstance().splitByStr(heroString, "=");

        // The hero data is split on "|", and the first four parts are parsed as integers when the
        // hero is placed.
        String heroDataSe = heroDataStrList[0];
        List<String> heroDataStrs = TEStaticDataManger.getInstance().splitByStr(heroDataSe, "|");

        // A negative slot index changes no lineup data and only redraws the editor.
        if (heroDataIndex >= 0)
        {
            //上下阵 上阵是-1时是下阵
            if (InStatue == -1)
            {
                //这里传递回来的heroDataString为武将数据(hero_id|lv|star|stage)  服务器并没有保证阵容管理数据的顺序性 所以在这里需要2次遍历查看
                int targetHeroID = int.Parse(heroDataStrs[0]);

                //1.获取服务器下阵英雄数组索引号
                for (int i = 0; i < 15; i++)
                {
                    // The search looks for the slot that holds this sender's hero with the given
                    // ID. If none matches, the caller's index is kept, and that key is removed
                    // anyway.
                    List<object> outValue = null;
                    // Empty slots return null and are skipped.
                    TeamRoomInfo.InStatueList.TryGetValue(i, out outValue);

                    //循环查询阵容传送过来的武将数据 找到存在武将数据发送对象并且该武将数据ID与发出命令的待删除武将数据ID相同1
                    if (outValue != null && (int)outValue[0] == sendID && (int)outValue[1] == targetHeroID)
                    {
                        //2.将发送传递序列号 重定义为 服务器处理数据时的序列号
                        heroDataIndex = i;
                        //3.找到之后跳出循环
                        break;
                    }
                }
                //移除阵容数据
                TeamRoomInfo.InStatueList.Remove(heroDataIndex);
            }
            else
            {
                //序列化字符串

                //1.封装字符串数据-上阵武将数据|坐标
                List<object> addValue = new List<object>();
                // Entry layout: [0] sender ID, [1] hero ID, [2] to [4] three more integers, [5] a
                // HeroPm. The slot searches match on positions 0 and 1.
                addValue.Add(sendID);
                addValue.Add(int.Parse(heroDataStrs[0]));
                addValue.Add(int.Parse(heroDataStrs[1]));
                addValue.Add(int.Parse(heroDataStrs[2]));
                addValue.Add(int.Parse(heroDataStrs[3]));
                // The part after "=" is turned into a HeroPm and stored in the last position.
                addValue.Add(new HeroPm(heroDataStrList[1]));   //阵容管理数据

                //2.服务器返回
                if (TeamRoomInfo.InStatueList.ContainsKey(heroDataIndex))
                {
                    TeamRoomInfo.InStatueList.Remove(heroDataIndex);
                }
                // The new entry goes into the slot the server reported.
                TeamRoomInfo.InStatueList.Add(heroDataIndex, addValue);
            }
        }

        //刷新界面
        Transform editorUI = TESceneMagBase.GetManager().transform.Find("TESceneMain/TeamBattle_TeamEditorUI");
        // The editor is redrawn only when it is present and active.
        if (null != editorUI && editorUI.gameObject.activeSelf)
        {
            TeamEditorUI teamEditor = editorUI.GetComponent<TeamEditorUI>();
            teamEditor.refreshTeamList();
        }
    }

    /// <summary>
    /// 发送组队战更改英雄位置的方法
    /// </summary>
    public void sendTeamBattleHeroPosEditorTeam(string HeroDataString)
    {
        // Its callback stops this wait indicator first.
        Wait.startWait(TELocalization.Localize("MultiplayerBoss", "28"));
        TEServerAPI.TeamBattle_HeroPosEditorTeamAPI(JalralinAccount.Manager().UserID, HeroDataString, TeamBattle_HeroPosEditorTeamCalled);
    }

    void TeamBattle_HeroPosEditorTeamCalled(TEProtocol.TEOperationCode code, TEResponse response)
    {
        // Called before the response code is checked.
        Wait.stopWait(true);
        if (response.responseCode == (byte)TEProtocol.TEReturnCode.RC_OK)
        {
            //收到服务器发送的消息
            string heroString = (string)response.responseData[(byte)17];
            //刷新界面
            HeroPosEditorCalled(heroString);
        }
        else if (response.responseCode == (byte)global::TEProtocol.TEReturnCode.RC_FAIL)
        {
            // On failure InStatueList is unchanged, so redrawing the editor puts the view back in
            // line with the stored lineup.
            TEPublicFunc.AddFlySpriteAndLabel(response.responseDebug);
            // The editor is redrawn only when it is present and active.
            Transform editorUI = TESceneMagBase.GetManager().transform.Find("TESceneMain/TeamBattle_TeamEditorUI");
            if (null != editorUI && editorUI.gameObject.activeSelf)
            {
                TeamEditorUI teamEditor = editorUI.GetComponent<TeamEditorUI>();
                teamEditor.refreshTeamList();
            }
        }

    }
    /// <summary>
    /// 队员拖动英雄改变位置
    /// </summary>
    /// <param name="heroDataString"></param>
    public void HeroPosEditorCalled(string heroDataString)
    {
        // Moves a hero between slots. If the target slot is occupied, its hero moves to the old
        // slot. With a hero at slot 2 and target 5 holding X, slot 5 gets the hero and slot 2 gets
        // X. If slot 5 was empty, slot 2 becomes empty.
        List<String> changedataArray = TEStaticDataManger.getInstance().splitByStr(heroDataString, ",");

        //actorID
        int actorID = int.Parse(changedataArray[0]);

        //英雄ID
        int heroDataInfo = int.Parse(changedataArray[1]);//(hero_id)

        //目标位置
        int targetPos = int.Parse(changedataArray[2]);

        //当前在哪个装位置

        //1.获取服务器下阵英雄数组索引号
        int outPos = -1;
        // Same owner and hero-ID search as the unplacing path in HeroDatPMCalled. It finds the
        // first matching slot from 0 up.
        for (int i = 0; i < 15; i++)
        {
            // Each slot is read with TryGetValue, so empty slots give null.
            List<object> outValue = null;
            TeamRoomInfo.InStatueList.TryGetValue(i, out outValue);

            //循环查询阵容传送过来的武将数据 找到存在武将数据发送对象并且该武将数据ID与发出命令的待删除武将数据ID相同1
            if (outValue != null && (int)outValue[0] == actorID && (int)outValue[1] == heroDataInfo)
            {
                //2.将发送传递序列号 重定义为 服务器处理数据时的序列号
                outPos = i;
                //3.找到之后跳出循环
                break;
            }
        }

        //如果找到了英雄 并且目标位置不等于就数据
        if (outPos >= 0 && outPos != targetPos)
        {
            // The target occupant is saved before the target key is overwritten.
            List<object> inheroArray = null;
            TeamRoomInfo.InStatueList.TryGetValue(targetPos, out inheroArray);

            //先把准备送到目标位置的英雄更换到目的地
            TeamRoomInfo.InStatueList.Remove(targetPos);
            // The entry at outPos is read before outPos is removed, which keeps the moving hero
            // from being lost.
            TeamRoomInfo.InStatueList.Add(targetPos, TeamRoomInfo.InStatueList[outPos]);
            //把在位置上的数据更换到prepos
            TeamRoomInfo.InStatueList.Remove(outPos);
            // When the target was empty, the old slot stays empty after the move.
            if (inheroArray != null)
            {
                // The displaced hero goes into the slot the moved hero left.
                TeamRoomInfo.InStatueList.Add(outPos, inheroArray);
            }
        }

        //刷新界面
        Transform editorUI = TESceneMagBase.GetManager().transform.Find("TESceneMain/TeamBattle_TeamEditorUI");
        // The editor is redrawn whether or not anything moved.
        if (null != editorUI && editorUI.gameObject.activeSelf)
        {
            TeamEditorUI teamEditor = editorUI.GetComponent<TeamEditorUI>();
            teamEditor.refreshTeamList();
        }
    }
    #endregion

    #region ----------------操作组队战控制战斗数据服务-----------------

    /// <summary>
    /// 检查是否开启组队战计时战斗
    /// </summary> 
    private void teamBattleFightTimeFight()
    {
        // Arming always restarts from 5 at the current time, so any change in readiness or
        // membership that arrives during a countdown starts it over. When the check fails, the
        // timer and the counter are both set to 0.
        _isOpenTimeFight = getInstance().TeamRoomInfo.AllActorInParpare();
        if (_isOpenTimeFight)
        {
            // Records the start time that refreshTeamBattleData compares against.
            _isOpenTimer = TEServerTimer.Instance().CurrentRecordLocal();
            // The countdown always restarts from 5.
            _isOpenTimerLimit = 5;
        }
        else
        {
            // Clears the timer while disarmed.
            _isOpenTimer = 0;
            // Zeroes the counter while disarmed.
            _isOpenTimerLimit = 0;
        }
    }

    /// <summary>
    /// 发送组队战进入战斗的请求方法
    /// 此方法作为队长和队员统一接口 队长在类外判断队长层级
    /// </summary>
    public void sendTeamBattleEnterFight()
    {
        // Its callback stops this wait indicator first.
        Wait.startWait(TELocalization.Localize("MultiplayerBoss", "29"));
        // Sends only our own user ID.
        TEServerAPI.TeamBattle_EnterFightTeamAPI(JalralinAccount.Manager().UserID, TeamBattle_EnterFightTeamCalled);
    }

    private void TeamBattle_EnterFightTeamCalled(TEProtocol.TEOperationCode code, TEResponse response)
    {
        // Called before the response code is checked.
        Wait.stopWait(true);
        if (response.responseCode == (byte)global::TEProtocol.TEReturnCode.RC_OK)
        {
            // Uses the same path as the server-pushed enter-fight event.
            EnterTeamBossBattle();
        }
        else if (response.responseCode == (byte)global::TEProtocol.TEReturnCode.RC_FAIL)
        {
            // On RC_FAIL the server's debug text is shown.
            TEPublicFunc.AddFlySpriteAndLabel(response.responseDebug);
        }
    }

    private void EnterTeamBossBattle()
    {
        //取消准备
        for (int i = 0; i < TeamRoomInfo.actorList.Count; i++)
        {
            // Ready flags are cleared before the countdown is re-evaluated below, so leftover
            // flags from the lobby cannot re-arm it.
            TETeamRoomActor actor = TeamRoomInfo.actorList[i];
            // Clears this member's ready flag.
            actor.InPrepare = false;
        }

        //添加渐变遮罩层
        TEScene enterScene = TESceneMagBase.GetManager().GetCurrentScene();
        // Opens the loading window on the Dialog layer. backLoading closes the room windows and
        // switches the loader once the window exists.
        TEWindowManager.OpenWindow(enterScene, "Loading/ui", TEWindow.WindowLayer.Dialog, new TEWindowManager.OpenWindowCallback(backLoading), WindowModel.Loding_UI);

        // 判断是否开启战斗计时
        teamBattleFightTimeFight();

        // The scene load is requested right after the open call, not from the loading window's
        // callback.
        EnterRaceWars();
    }

    // 回调战场加载
    private void backLoading(TEWindow win)
    {
        // 关闭编队界面
        Transform teamEditor = TESceneMagBase.GetManager().transform.Find("TESceneMain/TeamBattle_TeamEditorUI");
        // The editor is closed if it exists, whether or not it is active.
        if (null != teamEditor)
        {
            // Closes the editor found above.
            TEPublicFunc.CloseWindow(teamEditor.gameObject);
        }

        // 确保关闭英雄详情界面
        Transform buyUI = TESceneMagBase.GetManager().transform.Find("TESceneMain/Desc_HeroDesc");
        // The hero description window can be open over the editor, so it is closed too.
        if (null != buyUI)
        {
            // Closes the description window found above.
            TEPublicFunc.CloseWindow(buyUI.gameObject);
        }

        //先改变界面到战斗界面
        loading loadingUI = win.GetComponent<loading>();
        // Switches the loading window with the value 1.
        loadingUI.SetParam(1);
    }

    //进入组对战场景战斗
    private void EnterRaceWars()
    {
        // Requests the Fight scene state, passing -6 as given.
        TESceneMagBase.GetManager().LoadSceneByState(TESceneMagBase.SceneState.Fight, -6);
    }

    /// <summary>
    /// 发送组队战进入战斗初始化的请求方法
    /// 此方法作为队长和队员统一接口 队长在类外判断队长层级
    /// </summary>
    public void sendTeamBattleFight()
    {
        // No wait indicator is started for this request.
        TEServerAPI.TeamBattle_FightTeamAPI(JalralinAccount.Manager().UserID, TeamBattle_FightTeamCalled);
    }

    private void TeamBattle_FightTeamCalled(TEProtocol.TEOperationCode code, TEResponse response)
    {
        // Only RC_OK deducts energy; other codes do nothing here.
        if (response.responseCode == (byte)TEReturnCode.RC_OK)
        {
            // 扣体力
            PveParam CurPve = PveDataInfo.Instance().GetPveParam(TeamRoomInfo.BossID);
            // The boss's strength is taken from LimitTeamBoss and the result is clamped at zero.
            // With 8 left and strength 10, the result is 0 rather than -2. If the boss lookup
            // returns null, nothing is deducted.
            if (CurPve != null)
            {
                // Deducts the boss's strength from LimitTeamBoss.
                FightManger.getInstance().FightData.LimitTeamBoss -= CurPve.strength;
                // Keeps LimitTeamBoss from going below zero.
                if (FightManger.getInstance().FightData.LimitTeamBoss < 0)
                {
                    // Clamps the result to zero.
                    FightManger.getInstance().FightData.LimitTeamBoss = 0;
                }
            }

            // Logging only.
            JalralinDeBuger.Log("进入boss房准备战斗");
        }
    }

    /// <summary>
    /// 发送组队战战斗动作的方法
    /// </summary>
    public void sendTeamBattleAoundFight(string message)
    {
        // No wait indicator is started, and a successful response triggers no local action.
        TEServerAPI.TeamBattle_FightAoundAPI(JalralinAccount.Manager().UserID, message, TeamBattle_FightAoundCalled);
    }

    private void TeamBattle_FightAoundCalled(TEProtocol.TEOperationCode code, TEResponse response)
    {
        // Nothing is done for any response code.
        if (response.responseCode == (byte)TEProtocol.TEReturnCode.RC_OK)
        {
            //无响应
        }
    }

    /// <summary>
    /// 组队战战斗结束发送服务器战斗指令
    /// </summary>
    /// <param name="battleFinishMessage"></param>
    public void sendTeamBattleEndFight(string battleFinishMessage, string HeroCostEnergy)
    {
        //先进入完成战报
        Transform finishWin = TESceneMagBase.GetManager().transform.Find("TESceneMain/TeamBattle_TeamBattleFinish");
        // Music is paused whenever no finish window exists. The window itself is opened only when
        // guide step 6 reports finished. The end request below is sent in every case.
        if (null == finishWin)
        {
            // Music pauses before the finish screen is opened or filled.
            TEMusicManger.Instance().PauseBGMusic();

            //新手第一次界面
            if (TEGuideManager.Manager().StepFinish(6))
            {
                // The finish window is opened on the GrandsonWindow layer, with
                // FirstFightEndCallback as its callback.
                TEScene enterScene = TESceneMagBase.GetManager().GetCurrentScene();
                // FirstFightEndCallback fills the window only if the end response has already
                // arrived.
                TEWindowManager.OpenWindow(enterScene, "TeamBattle/TeamBattleFinish", TEWindow.WindowLayer.GrandsonWindow, new TEWindowManager.OpenWindowCallback(FirstFightEndCallback), WindowModel.TeamBattleFinish);
            }
        }

        // Sends the finish message and the hero energy string with our own user ID.
        TEServerAPI.TeamBattle_FightEndAPI(JalralinAccount.Manager().UserID, battleFinishMessage, HeroCostEnergy, TeamBattle_FightEndCalled);
    }

    /// <summary>
    /// Covers either order of arrival. If the end response came first, IsBattleServered is already
    /// true and the window is filled here. Otherwise TeamBattle_FightEndCalled finds the window by
    /// path and fills it.
    /// </summary>
    private void FirstFightEndCallback(TEWindow win)
    {
        //检查是否已经收到战报
        if (FightManger.getInstance().IsBattleServered)
        {
            // The result has already been stored in TeamRoomInfo by the end response.
            TeamBattleFinish battleFinish = win.GetComponent<TeamBattleFinish>();
            battleFinish.SetParam();
        }
    }

    private void TeamBattle_FightEndCalled(TEProtocol.TEOperationCode code, TEResponse response)
    {
        // Only RC_OK stores result data and refreshes the finish window.
        if (response.responseCode == (byte)TEProtocol.TEReturnCode.RC_OK)
        {
            JalralinDeBuger.Log("组队主动结束战斗");
            // Whether key 0 exists decides if any result is parsed. IsWin is not touched in this
            // path.
            bool calledDateData = response.responseData.ContainsKey((byte)0);
            // The previous result is emptied and dropped before the new one is stored.
            if (TeamRoomInfo.battleFinishData != null)
            {
                TeamRoomInfo.battleFinishData.Clear();
                TeamRoomInfo.battleFinishData = null;
            }
            // Both reward lists are reset before a new finish screen.
            TeamRoomInfo.battleGetFreeRewardList.Clear();
            TeamRoomInfo.battleGetpurchaseRewardList.Clear();

            // Without key 0, battleFinishData stays null.
            if (calledDateData)
            {
                string calledDate = (String)response.responseData[(byte)0];
                // The result string is parsed into battleFinishData.
                TeamRoomInfo.battleFinishData = JsonMapper.ToObject(calledDate);
            }

            // The finish window is refilled only if it already exists.
            Transform finishWin = TESceneMagBase.GetManager().transform.Find("TESceneMain/TeamBattle_TeamBattleFinish");
            if (null != finishWin)
            {
                // Fills the window from the data stored above.
                TeamBattleFinish battleFinish = finishWin.GetComponent<TeamBattleFinish>();
                battleFinish.SetParam();
            }
        }
        // Marks the result as received for every code except RC_ERROR and RC_ENERGY_FAIL, so
        // RC_FAIL counts too. This class only ever sets the flag to true.
        if (response.responseCode != (byte)TEReturnCode.RC_ERROR && response.responseCode != (byte)TEReturnCode.RC_ENERGY_FAIL)
        {
            // Lets FirstFightEndCallback know the end response has arrived.
            FightManger.getInstance().IsBattleServered = true;
        }
    }

    /// <summary>
    /// 发送组队战邀请好友的请求方法
    /// 参数 好友数据库编号
    /// </summary>
    public void sendTeamBattleInviteFriend(int FriendID)
    {
        // Its callback stops this wait indicator first.
        Wait.startWait(TELocalization.Localize("MultiplayerBoss", "30"));
        // Sends our own user ID and the friend's ID.
        TEServerAPI.TeamBattle_InviteFriendAPI(JalralinAccount.Manager().UserID, FriendID, TeamBattle_InviteFriendCalled);
    }

    void TeamBattle_InviteFriendCalled(TEProtocol.TEOperationCode code, TEResponse response)
    {
        // Called before the response code is checked.
        Wait.stopWait(true);
        if (response.responseCode == (byte)global::TEProtocol.TEReturnCode.RC_OK)
        {
            // Success notice.
            TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("MultiplayerBoss", "31"));
        }
        else if (response.responseCode == (byte)global::TEProtocol.TEReturnCode.RC_FAIL)
        {
            // On RC_FAIL the server's debug text is shown.
            TEPublicFunc.AddFlySpriteAndLabel(response.responseDebug);
        }
    }

    /// <summary>
    /// 发送组队战无敌大邀请的请求方法
    /// 无参数
    /// </summary>
    public void sendTeamBattleInviteWorld()
    {
        // Refused locally when fwb is below 10. The amount actually deducted comes from key 3 of
        // the response.
        if (JalralinAccount.Manager().fwb < 10)
        {
            // The refusal notice is shown before any wait starts.
            TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("MultiplayerBoss", "11"));
            return;
        }

        // Its callback stops this wait indicator first.
        Wait.startWait(TELocalization.Localize("MultiplayerBoss", "30"));
        // Sends only our own user ID.
        TEServerAPI.TeamBattle_InviteWorldAPI(JalralinAccount.Manager().UserID, TeamBattle_InviteWorldCalled);

    }

    void TeamBattle_InviteWorldCalled(TEProtocol.TEOperationCode code, TEResponse response)
    {
        // Called before the response code is checked.
        Wait.stopWait(true);
        if (response.responseCode == (byte)global::TEProtocol.TEReturnCode.RC_OK)
        {
            // The server reports the amount to deduct, and it is passed to UserMjOrFWB.
            int vafb = (int)response.responseData[(byte)3];
            //扣除飞碟
            JalralinAccount.Manager().UserMjOrFWB(0, vafb, "组队boss世界邀请");

            // Success notice, shown after the deduction.
            TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("MultiplayerBoss", "32"));
        }
        else if (response.responseCode == (byte)global::TEProtocol.TEReturnCode.RC_FAIL)
        {
            // On RC_FAIL the server's debug text is shown.
            TEPublicFunc.AddFlySpriteAndLabel(response.responseDebug);
        }
    }

    /// <summary>
    /// 发送组队战发送聊天消息的请求方法
    /// 参数：聊天消息
    /// </summary>
    public void sendTeamBattleChatMsg(string msg)
    {
        // No wait indicator is started. The message appears in the room through the ROOM_CHAT
        // event handled in reciverBattleMateServerMessage.
        TEServerAPI.TeamBattle_ChatMsgAPI(JalralinAccount.Manager().UserID, msg, TeamBattle_ChatMsgCalled);
    }

    private void TeamBattle_ChatMsgCalled(TEProtocol.TEOperationCode code, TEResponse response)
    {
        if (response.responseCode == (byte)global::TEProtocol.TEReturnCode.RC_OK)
        {
            //数据接受和指示不做任何处理直接服务器发布消息到场景里面
        }
        else if (response.responseCode == (byte)global::TEProtocol.TEReturnCode.RC_FAIL)
        {
            // On RC_FAIL the server's debug text is shown.
            TEPublicFunc.AddFlySpriteAndLabel(response.responseDebug);
        }

    }

    /// <summary>
    /// 发送组队战选择战斗奖励的请求方法
    /// 参数1  rewardType 1--免费 2--付费
    /// 参数2  rewardIndex 奖励的列表序列号
    /// </summary>
    public void sendTeamBattleChoiceReward(int rewardType, int rewardIndex, bool forceGet)
    {
        // forceGet only chooses the wait text here, and is passed on to the server unchanged.
        if (!forceGet)
        {
            Wait.startWait(TELocalization.Localize("MultiplayerBoss", "33"));
        }
        else
        {
            Wait.startWait(TELocalization.Localize("MultiplayerBoss", "34"));
        }

        // Sends the reward type, the list index and forceGet.
        TEServerAPI.TeamBattle_ChoiceCardAPI(JalralinAccount.Manager().UserID, rewardType, rewardIndex, forceGet, TeamBattle_ChoiceCardCalled);
    }

    private void TeamBattle_ChoiceCardCalled(TEProtocol.TEOperationCode code, TEResponse response)
    {
        // Called before the response code is checked.
        Wait.stopWait(true);

        // Both values stay -1 on failure. The finish window below is still updated with these -1
        // values.
        int calledType = -1;
        int rewardID = -1;

        if (response.responseCode == (byte)global::TEProtocol.TEReturnCode.RC_OK)
        {
            // The deduction amount comes from key 3 of the response.
            int vafb = (int)response.responseData[(byte)3];
            //扣除飞碟
            JalralinAccount.Manager().UserMjOrFWB(0, vafb, "组队boss翻牌");

            // Keys 15 and 16 hold the card type and the reward ID.
            calledType = (int)response.responseData[(byte)15];
            rewardID = (int)response.responseData[(byte)16];
            // The reward payload in key 0 is parsed and handed to ActivityManger.
            string calledDate = (string)response.responseData[(byte)0];

            // Parses the reward payload string.
            JsonData jsonCalledData = JsonMapper.ToObject(calledDate);

            // Passes the parsed rewards to ActivityManger along with a localized title.
            ActivityManger.Instance().GetRewardobjectFromServer(jsonCalledData, false, TELocalization.Localize("MultiplayerBoss", "35"), true);

            // Same type test as the pushed choice event: 1 means free, anything else means
            // purchased.
            if (calledType == 1)
            {
                // Own picks are stored under a fixed label rather than the player's name, as the
                // usual name-then-ID pair.
                TeamRoomInfo.battleGetFreeRewardList.Add("我");
                // The reward ID follows the label.
                TeamRoomInfo.battleGetFreeRewardList.Add(rewardID);
            }
            else
            {
                // Same pair layout in the purchase list.
                TeamRoomInfo.battleGetpurchaseRewardList.Add("我");
                // The reward ID follows the label.
                TeamRoomInfo.battleGetpurchaseRewardList.Add(rewardID);
            }

        }
        else if (response.responseCode == (byte)global::TEProtocol.TEReturnCode.RC_FAIL)
        {
            // On RC_FAIL the server's debug text is shown.
            TEPublicFunc.AddFlySpriteAndLabel(response.responseDebug);
        }

        // The window is updated with this client's real name and false, which marks an own pick,
        // whatever the response code.
        Transform finishWin = TESceneMagBase.GetManager().transform.Find("TESceneMain/TeamBattle_TeamBattleFinish");
        if (null != finishWin)
        {
            // Reads the TeamBattleFinish component from the window found above.
            TeamBattleFinish battleFinish = finishWin.GetComponent<TeamBattleFinish>();
            // On failure, calledType and rewardID reach this call as -1.
            battleFinish.setGetRewardView(JalralinAccount.Manager().MyInfo.Name, calledType, rewardID, false);
        }
    }
    #endregion
}

/*
 * Client-side handling of one-on-one PvP matches: friend challenges, system matchmaking and robot
 * fights, plus the player's arena rank record, win-streak rewards, leaderboard and integral
 * exchange. Each public send method stores the caller's delegate in a field and calls a
 * TEServerAPI endpoint. The matching private ...Called handler reads the response, updates the
 * shared roomInfo and playerRaceP, then invokes that stored delegate. Pushes from the server
 * arrive through reciverBattleMateServerMessage, which dispatches on the command code to mirror
 * invitations, cancels, fight start, state updates and the end of a match. EndBattleMessage and
 * EndBattleSendID carry the result from whichever path ends the fight to PVPEndUICallback, which
 * fills the settlement window and resets the message to null. Each delegate field keeps only the
 * latest caller, so a second request of the same kind before the first reply replaces the first
 * callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TEProtocol;
using LitJson;
using EldaTix;
using DG.Tweening;

/// <summary>
/// Singleton reached through getInstance; the constructor is private, so getInstance is the only
/// way to obtain it.
/// </summary>
public class BattleMateManger
{
    /// <summary>
    /// Created on the first getInstance call and kept for the rest of the process.
    /// </summary>
    private static BattleMateManger m_Instance;

    public delegate void BtNetDelegate(string jsData);
    /// <summary>
    /// Raised directly with the raw message of each BattleMateStateUpdate push, so a subscriber
    /// must be attached before such a push arrives.
    /// </summary>
    public event BtNetDelegate battlingDelegate;

    /// <summary>
    /// Current room state: the InRoom flag, the race type and the actors. Invitations, matches and
    /// room creation fill it; cancels, match ends, join failures, status sync and NetOffLineMessage
    /// clear it with cleanRoom.
    /// </summary>
    public readonly TERoomInfo roomInfo;

    /// <summary>
    /// Local player's arena record. End pushes change it locally, while end replies and
    /// loadPlayerRaceData overwrite it with server values.
    /// </summary>
    public readonly TEPlayerRaceP playerRaceP;
    /// <summary>
    /// Opponent record, filled only by loadPlayerRaceData with isPlayer false.
    /// </summary>
    public readonly TEPlayerRaceP enemyRaceP;

    public readonly List<string> RaceRankList;
    /// <summary>
    /// Raw comma-split tokens of the rank reward string; RankRewardList below groups them into
    /// triples.
    /// </summary>
    public readonly List<string> RaceRankRewardList;

    public readonly List<ArenaGradeData> RankRewardList = new List<ArenaGradeData>();

    /// <summary>
    /// Pending match result as an integer string; null means none is pending. PVPEndUICallback
    /// parses it with int.Parse, so it must hold a number whenever a settlement window opens. The
    /// shown code compares it with "0", "-1", "-2" and "-5".
    /// </summary>
    private string EndBattleMessage = null;
    /// <summary>
    /// User ID of whoever reported EndBattleMessage; the win test compares it with the local user
    /// ID.
    /// </summary>
    private int EndBattleSendID = 0;

    public delegate void ReturnArenaMateEnded(int FriendID);
    /// <summary>
    /// Matchmaking callback. It receives the opponent ID on a successful join, or -1 on timeout or
    /// join failure. While it is non-null, join replies go to it instead of the wait spinner and
    /// enterBattleMateStart.
    /// </summary>
    private ReturnArenaMateEnded ReturnArenaMateEndedDel = null;

    public delegate void ReturnArenaMateToMate(int returnCode, string returnMessage);
    /// <summary>
    /// Receives the raw response code and debug text of the matchmaking request, before any local
    /// state changes.
    /// </summary>
    private ReturnArenaMateToMate ReturnArenaToMate = null;

    public delegate void ReturnArenaCancelMate(TEResponse response);
    private ReturnArenaCancelMate ReturnCancelMate = null;

    public delegate void ReTurnBattleMateCreateRoom(int code);
    private ReTurnBattleMateCreateRoom reTurnBattleMateCreateRoom = null;

    private List<ArenaRankData> ArenaRankList = new List<ArenaRankData>();
    public delegate void ReturnArenaRankData(List<ArenaRankData> list, int getIntegral);
    /// <summary>
    /// Invoked only by a successful leaderboard reply, with the rebuilt list and the season
    /// integral value.
    /// </summary>
    private ReturnArenaRankData ReturnArenaRank = null;

    public delegate void ReturnGetArenaReward();
    private ReturnGetArenaReward ReturnArenaReward = null;

    public delegate void ReturnArenaExchange();
    private ReturnArenaExchange m_ReturnArenaExchange = null;

    private static TEInstanceFunc.PublicDelegate ol = null;

    #region Init
    /// <summary>
    /// Fills the readonly members once; they are cleared and refilled later, never replaced.
    /// </summary>
    private BattleMateManger()
    {
        roomInfo = new TERoomInfo();
        playerRaceP = new TEPlayerRaceP();
        enemyRaceP = new TEPlayerRaceP();
        RaceRankList = new List<string>();
        RaceRankRewardList = new List<string>();
    }

    public static BattleMateManger getInstance()
    {
        if (m_Instance == null)
            m_Instance = new BattleMateManger();

        return m_Instance;
    }
    #endregion

    /// <summary>
    /// Lets matchmaking UI register for the outcome before a system notification arrives.
    /// sendJoinBattleRoom overwrites this field with its own argument, so a call with null removes
    /// it.
    /// </summary>
    public void setBattleMateEndDel(ReturnArenaMateEnded del)
    {
        ReturnArenaMateEndedDel = del;
    }

    /**
     * 接收到了对方发来的邀请聊天内容
     */
    public void reciverBattleMateServerMessage(Dictionary<byte, object> responseData)
    {
        // The command code selects the branch. Each branch then reads its own keys, and the
        // Dictionary indexer throws KeyNotFoundException if one is missing.
        int CommandType = (int)responseData[(byte)RECEIVE_KEY.COMMAND_CODE];
        //收到切磋
        if (CommandType == (int)TEOperationCode.BattleMateNotification)
        {
            JalralinDeBuger.Log("收到切磋");
            roomInfo.InRoom = true;
            roomInfo.IsRaceType = (int)RACE_MATE_TYPE.FRIEND;
            int sendID = (int)responseData[(byte)RECEIVE_KEY.SEND_ID];
            // The message is a JSON array [name, star, stage] describing the inviter, which is
            // passed straight to the BattleMate view.
            JsonData jn = JsonMapper.ToObject((string)responseData[(byte)RECEIVE_KEY.MESSAGE]);
            string facebookName = (string)jn[0];
            int star = (int)jn[1];
            int stage = (int)jn[2];
            // The room is built locally with the inviter and the local user as its two actors,
            // using the same flag pair as the other room-building paths.
            roomInfo.addActorWithFactor(sendID, true, false);
            roomInfo.addActorWithFactor(JalralinAccount.Manager().UserID, true, false);
            BattleMate.m_Instance.refreshBattleMateStatue(facebookName, star, stage);
            TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("BattleMate", "7"), null, null);
        }
        //玩家取消了切磋
        else if (CommandType == (int)TEOperationCode.BattleMateCancelNotification)
        {
            JalralinDeBuger.Log("取消切磋了");
            // The room is cleared before the view refresh so that the refreshed view shows no
            // room.
            roomInfo.cleanRoom();
            BattleMate.m_Instance.refreshBattleMateStatue("", 1, 1);

            // The dialog box is closed only while the friend chat room panel is active. The same
            // check follows a match end.
            if (FriendChatRoom.sharde != null && FriendChatRoom.sharde.gameObject.activeSelf)
            {
                Transform tempDialog = TESceneMagBase.GetManager().transform.Find("TESceneMain/DialogBox_ui");
                if (tempDialog != null)
                {
                    TEPublicFunc.CloseWindow(tempDialog.gameObject, true);
                }
            }
            string messages = (string)responseData[(byte)RECEIVE_KEY.MESSAGE];
            // A message of "1" shows a short floating label; any other value opens a modal dialog
            // with a confirm button.
            if (messages == "1")//挑战取消
            {
                TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("BattleMate", "8"), null, null);
            }
            else
                EldaTix.TEWindowManager.DialogBox(null, TESceneMagBase.GetManager().GetCurrentScene(), TELocalization.Localize("BattleMate", "9"), TELocalization.Localize("UIPublic", "1"), null);
        }
        //对方同意了切磋邀请
        else if (CommandType == (int)TEOperationCode.BattleMateAgreeNotification)
        {
            JalralinDeBuger.Log("收到好友接受切磋");
            int sendID = (int)responseData[(byte)RECEIVE_KEY.SEND_ID];
            // No delegate is passed, so the join shows the wait spinner and ends in
            // enterBattleMateStart.
            sendJoinBattleRoom(sendID);
        }
        //系统匹配成功加入房间
        else if (CommandType == (int)TEOperationCode.BattleMateSystemNotification)
        {
            int sendID = (int)responseData[(byte)RECEIVE_KEY.SEND_ID];
            // A sendID of -1 without a MESSAGE key is the timeout case: the matchmaking callback
            // gets -1 and the room is left untouched. That callback is invoked directly, so one
            // must be registered through setBattleMateEndDel.
            if (sendID == -1 && !responseData.ContainsKey((byte)RECEIVE_KEY.MESSAGE))
            {
                JalralinDeBuger.Log("匹配超时了");
                ReturnArenaMateEndedDel(-1);
                return;
            }
            JalralinDeBuger.Log("系统匹配成功到了");
            roomInfo.InRoom = true;
            // A sendID of -1 with a message is marked SYSTEM, and any other ID is marked BOTH. For
            // example, sendID 1234 gives BOTH, and sendJoinBattleRoom then joins that user's room,
            // while -1 goes to the robot fight start API.
            roomInfo.IsRaceType = (sendID == -1 ? (int)RACE_MATE_TYPE.SYSTEM : (int)RACE_MATE_TYPE.BOTH);
            roomInfo.addActorWithFactor(sendID, true, false);
            roomInfo.addActorWithFactor(JalralinAccount.Manager().UserID, true, false);
            BattleMate.m_Instance.refreshBattleMateStatue("", 1, 1);
            // The stored matchmaking callback is passed back in, so the join result still reaches
            // the matchmaking UI instead of the spinner path.
            sendJoinBattleRoom(sendID, ReturnArenaMateEndedDel);
        }
        //开始战斗
        else if (CommandType == (int)TEOperationCode.BattleFightReady)
        {
            JalralinDeBuger.Log("战斗开始");
            String HeroInfos = (string)responseData[(byte)RECEIVE_KEY.RACE_HERO_INFO];
            int Mapid = (int)responseData[(byte)RECEIVE_KEY.RACE_MAP_ID];
            int firstid = (int)responseData[(byte)RECEIVE_KEY.RACE_ID_FLAG];
            // A first-flag value of 1 passes true to InitNetOnlinePlay; the map ID and the hero
            // info string are passed through unchanged.
            JalralinBtNetCtrl.shared.InitNetOnlinePlay(firstid == 1, Mapid, HeroInfos);
        }
        // 状态变化
        else if (CommandType == (int)TEOperationCode.BattleMateStateUpdate)
        {
            int sendID = (int)responseData[(byte)RECEIVE_KEY.SEND_ID];
            String statueMessage = (string)responseData[(byte)RECEIVE_KEY.MESSAGE];
            battlingDelegate(statueMessage);
            JalralinDeBuger.Log("对战中sendID:" + sendID + ",sendMessage:" + statueMessage);
        }
        //战斗结束
        else if (CommandType == (int)TEOperationCode.BattleMateEndNotification)
        {
            // If the room is already cleared, for example because the manual end reply was handled
            // first, this push is dropped so the result is not applied twice.
            if (!roomInfo.InRoom)
            { 
                JalralinDeBuger.Log("被动结束:房间已经结束了战斗");
                return;
            }
            EndBattleMessage = (string)responseData[(byte)RECEIVE_KEY.MESSAGE];
            EndBattleSendID = (int)responseData[(byte)RECEIVE_KEY.SEND_ID];
            JalralinDeBuger.Log("战斗结束sendID:" + EndBattleSendID + ",sendMessage:" + EndBattleMessage);

            #region 这里判断输赢
            // Parsing throws FormatException on a non-integer message. Positive results skip all
            // local stat changes. "-1" only adds RaceFinishGetIntegral[2]. Other values of zero or
            // below go to the win test.
            int battleResult = int.Parse(EndBattleMessage);
            if (battleResult <= 0)
            {
                if (EndBattleMessage != "-1")
                {
                    // The win branch runs when the local user reported "0", or when the opponent
                    // reported anything other than "0". For example, the opponent sending "-2"
                    // takes the win branch here, while the local user sending "-2" takes the loss
                    // branch.
                    if ((EndBattleSendID == JalralinAccount.Manager().UserID && EndBattleMessage == "0")
                      || (!(EndBattleSendID == JalralinAccount.Manager().UserID) && !(EndBattleMessage == "0")))
                    {
                        playerRaceP.Star++;
                        playerRaceP.TodayWinTimes++;
                        playerRaceP.Integral += BaseArrayDef.RaceFinishGetIntegral[1];
                    }
                    else
                    {
                        // Stars are clamped at 0, so a loss at 0 stars keeps 0 but still adds the
                        // loss integral.
                        playerRaceP.Star--;
                        if (playerRaceP.Star < 0)
                            playerRaceP.Star = 0;
                        playerRaceP.Integral += BaseArrayDef.RaceFinishGetIntegral[0];
                    }

                    int star;
                    int stage = playerRaceP.Stage;
                    int grade = playerRaceP.Grade;
                    // Stage and grade are recomputed from the new star count. The title then comes
                    // from the grade table when stars are above zero; at zero stars the localized
                    // default title is used.
                    GetGradeInfoByStars(playerRaceP.Star, out star, out stage, out grade);
                    playerRaceP.Stage = stage;
                    playerRaceP.Grade = grade;
                    if (playerRaceP.Star > 0)
                    {
                        ArenaGradeData arenaGrade = ArenaData.Instance().GetArenaGradeDataByStateAndGrade(playerRaceP.Stage, playerRaceP.Grade);
                        JalralinAccount.Manager().MyInfo.FightTitle = arenaGrade.Title;
                    }
                    else
                        JalralinAccount.Manager().MyInfo.FightTitle = TELocalization.Localize("UIPlayerInfo", "3");
                }
                else
                    playerRaceP.Integral += BaseArrayDef.RaceFinishGetIntegral[2];
            }
            #endregion
            // Room cleanup and dialog closing happen for every result value, after the stats are
            // applied.
            roomInfo.cleanRoom();
            BattleMate.m_Instance.refreshBattleMateStatue("", 1, 1);
            if (FriendChatRoom.sharde != null && FriendChatRoom.sharde.gameObject.activeSelf)
            {
                Transform tempDialog = TESceneMagBase.GetManager().transform.Find("TESceneMain/DialogBox_ui");
                if (tempDialog != null)
                {
                    TEPublicFunc.CloseWindow(tempDialog.gameObject, true);
                }
            }
            // The battle is closed and a settlement window opened only in the Fight scene while
            // the battle controller is not yet finished. The arena or friend window is chosen by
            // race type, and PVPEndUICallback consumes EndBattleMessage. Outside the Fight scene
            // only a label is shown and EndBattleMessage stays set, so a later
            // sendBattleMateFightEndMessage opens the window without contacting the server.
            if (TESceneMagBase.GetManager().state == TESceneMagBase.SceneState.Fight)
            {
                if (JalralinBattleCtrl.shared != null && !JalralinBattleCtrl.shared.isFinish)
                {
                    JalralinBattleCtrl.shared.CloseBattle(() =>
                    {
                        if (roomInfo.IsRaceType != (int)RACE_MATE_TYPE.FRIEND)
                        {
                            TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();
                            EldaTix.TEWindowManager.OpenWindow(scene, "Arena/UISettlement", TEWindow.WindowLayer.GrandsonWindow, PVPEndUICallback, EldaTix.WindowModel.Arena_Settlement);
                        }
                        else
                        {
                            TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();
                            TEWindowManager.OpenWindow(scene, "FightPVPEnd/ui", TEWindow.WindowLayer.GrandsonWindow, PVPEndUICallback, WindowModel.FightPVPEnd);
                        }
                    });
                }
            }
            else
            {
                TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("BattleMate", "10"), null, null);
            }
        }
    }
    /**
     *发送各个状态下状态消息
     */
    public void sendBattleMateRoomStatueAPI(string roomStatue)
    {
        // A null phone number is sent as an empty string.
        String phoneNumber = JalralinJavaCaller.TeleNumberResult();
        if (phoneNumber == null)
            phoneNumber = string.Empty;
        // Hero parameters are refreshed first so that the reported max power reflects current
        // heroes.
        TEPublicFunc.UpdateAllHeroParam();
        string maxPower = TEPublicFunc.getMaxPowerFromHeros();
        // The reply rebuilds the room and team state in BattleMateRoomStatueCalled.
        TEServerAPI.Guide_LockGameStatuesAPI(JalralinAccount.Manager().UserID, phoneNumber, roomStatue, maxPower, BattleMateRoomStatueCalled);
    }

    /**
     * 发送各个状态下状态消息回调
     */
    private void BattleMateRoomStatueCalled(TEOperationCode code, TEResponse response)
    {
        // TOTAL_INFOS is a JSON object with "BattleMate" and "TeamBattle" parts. Nothing is
        // restored unless the "BattleMate" key exists. The view refresh at the end runs in every
        // case.
        if (response.responseCode == (int)TEReturnCode.TERC_SUCCESS)
        {
            string tempStr = (string)response.responseData[(byte)RECEIVE_KEY.TOTAL_INFOS];
            JsonData jsonData = JsonMapper.ToObject(tempStr);
            if (((IDictionary)jsonData).Contains("BattleMate"))
            {
                JsonData BattleMateNowJsonData = jsonData["BattleMate"];
                JsonData TeamBattleNowJsonData = jsonData["TeamBattle"];
                bool isInBattle = false;
                bool isInTeam = false;
                // A "0" key in BattleMate means the player still has a room. "17" holds the race
                // type, and "0" holds a JSON string listing the actors.
                if (((IDictionary)BattleMateNowJsonData).Contains("0"))
                {
                    int raceType = (int)BattleMateNowJsonData["17"];
                    // A COMPLETE race type skips restoring the room but still counts as being in
                    // battle.
                    if (raceType != (int)TEProtocol.RACE_MATE_TYPE.COMPLETE)
                    {
                        roomInfo.InRoom = true;
                        roomInfo.IsRaceType = (int)BattleMateNowJsonData["17"];
                        string UserIDListInfo = (string)BattleMateNowJsonData["0"];
                        JsonData roomInfoPeople = JsonMapper.ToObject(UserIDListInfo);
                        for (int i = 0; i < roomInfoPeople.Count; i++)
                        {
                            JsonData perJsonData = roomInfoPeople[i];
                            // Each actor entry is an array: element 0 is the user ID, element 2
                            // becomes the second argument and element 1 the third, each as true
                            // only when equal to 1.
                            roomInfo.addActorWithFactor((int)perJsonData[0], ((int)perJsonData[2] == 1 ? true : false), ((int)perJsonData[1] == 1 ? true : false));
                        }
                    }
                    JalralinDeBuger.Log("还在对战中");

                    isInBattle = true;
                }
                // TeamBattle is read without a containment check, and any entries mark the player
                // as still in a team battle.
                if (TeamBattleNowJsonData.Count > 0)
                {
                    JalralinDeBuger.Log("还在组队对战中");
                    isInTeam = true;
                }

                // The team data is handed to TeamBattleManger whether it is empty or not.
                TeamBattleManger.getInstance().JoinTeamActionCalled(TeamBattleNowJsonData);

                // This block runs unless both flags are set. In one of the listed fuben IDs during
                // the Fight scene, it only sets closeBattleSwitch. Otherwise it clears both rooms
                // and the pending result, but only when not in battle. For example, in battle,
                // without a team and outside Fight, neither inner branch acts.
                if (!isInBattle || !isInTeam)
                {
                    int fubenid = TESceneMagBase.GetManager().GetFubenID();
                    if ((fubenid == -2 || fubenid == -5 || fubenid == -6 || fubenid == -11)
                        && TESceneMagBase.GetManager().state == TESceneMagBase.SceneState.Fight)
                    {
                        if (JalralinBattleCtrl.shared != null)
                        {
                            JalralinBattleCtrl.shared.closeBattleSwitch = true;
                        }
                    }
                    else if (!isInBattle)
                    {
                        FactionPKService.GetManager().roomInfo.cleanRoom();
                        roomInfo.cleanRoom();
                        EndBattleMessage = null;
                        JalralinDeBuger.Log("不在战斗需要清空房间");
                    }
                }
            }
        }
        JalralinDeBuger.Log("BattleMateRoomStatueCalled:" + response.responseDebug);

        BattleMate.m_Instance.refreshBattleMateStatue("", 1, 1);
    }

    /**
     * 发送金银铜匹配声请
     */
    public void sendBattleMateToMate(ReturnArenaMateToMate delegates)
    {
        // Puts the player in the matchmaking queue; the opponent later arrives as a
        // BattleMateSystemNotification push.
        ReturnArenaToMate = delegates;
        TEServerAPI.BattleMateToMateAPI(JalralinAccount.Manager().UserID, BattleMateToMateCalled);
    }
    /**
     * 发送金银铜匹配声请回调
     */
    private void BattleMateToMateCalled(TEOperationCode code, TEResponse response)
    {
        // The caller hears the outcome first. On success the room is then reset and the race
        // counter incremented.
        if (ReturnArenaToMate != null)
            ReturnArenaToMate(response.responseCode, response.responseDebug);
        if (response.responseCode == (int)TEReturnCode.TERC_SUCCESS)
        {
            roomInfo.cleanRoom();
            BattleMate.m_Instance.refreshBattleMateStatue("", 1, 1);
            JalralinDirector.dirShared._teCounter.Counter_FightRace();
        }
    }

    /**
     * 发送匹配状态声请
     */
    public void sendBattleMateEnded(ReturnArenaCancelMate arenaCancelMate)
    {
        // The raw response goes to the caller unchanged, with no local state change here.
        ReturnCancelMate = arenaCancelMate;
        TEServerAPI.BattleMateEndedAPI(JalralinAccount.Manager().UserID, BattleMateEndedCalled);
    }
    /**
     * 发送金银铜匹配发起回调
     */
    private void BattleMateEndedCalled(TEOperationCode code, TEResponse response)
    {
        if (ReturnCancelMate != null)
            ReturnCancelMate(response);
    }

    /**
     * 发送聊天对战创建房间
     */
    public void sendCreateBattleRoom(int friendID, ReTurnBattleMateCreateRoom returnfuntion = null)
    {
        // The wait spinner started here is stopped by the callback in both outcomes.
        reTurnBattleMateCreateRoom = returnfuntion;
        Wait.startWait(TELocalization.Localize("BattleMate", "11"));
        TEServerAPI.BattleMateCreateRoomAPI(JalralinAccount.Manager().UserID, friendID, BattleMateCreateRoomCalled);
    }
    /**
     * 发送聊天对战创建房间回调
     */
    private void BattleMateCreateRoomCalled(TEOperationCode code, TEResponse response)
    {
        Wait.stopWait(true);
        if (response.responseCode == (int)TEReturnCode.TERC_SUCCESS)
        {
            // On success the room becomes a friend-type room with the friend and the local user as
            // actors. The caller's callback then gets the response code in both outcomes.
            int friendID = (int)response.responseData[(byte)RECEIVE_KEY.BATTLE_OTHER_ID];
            roomInfo.IsRaceType = (int)RACE_MATE_TYPE.FRIEND;
            roomInfo.InRoom = true;
            roomInfo.addActorWithFactor(friendID, true, false);
            roomInfo.addActorWithFactor(JalralinAccount.Manager().UserID, true, false);
            BattleMate.m_Instance.ShowBattleView(true);
        }
        else
            TEPublicFunc.AddFlySpriteAndLabel(response.responseDebug);
        if (reTurnBattleMateCreateRoom != null)
            reTurnBattleMateCreateRoom(response.responseCode);
    }

    /**
     * 发送聊天对战加入房间(机器人对战开始)
     */
    public void sendJoinBattleRoom(int friendID, ReturnArenaMateEnded del = null)
    {
        // The delegate picks the flow: null shows a spinner and ends in enterBattleMateStart,
        // while non-null has no spinner and reports the outcome through the delegate. Passing null
        // also discards any delegate set by setBattleMateEndDel.
        ReturnArenaMateEndedDel = del;
        if (ReturnArenaMateEndedDel == null)
            Wait.startWait(TELocalization.Localize("BattleMate", "12"));
        // Positive IDs join that user's room; zero or negative IDs, such as the -1 of a system
        // match, start a robot fight. Both replies go to the same handler.
        if (friendID > 0)
            TEServerAPI.BattleMateJoinRoomAPI(JalralinAccount.Manager().UserID, friendID, BattleMateJoinRoomCalled);
        else
            TEServerAPI.BattleMateRobotFightStartAPI(JalralinAccount.Manager().UserID, BattleMateJoinRoomCalled);
    }
    /**
     * 发送聊天对战加入房间回调(机器人对战开始回调)
     */
    private void BattleMateJoinRoomCalled(TEOperationCode code, TEResponse response)
    {
        // The spinner is stopped only when it was started, that is when no matchmaking callback is
        // set.
        if (ReturnArenaMateEndedDel == null)
            Wait.stopWait();
        if (response.responseCode == (int)TEReturnCode.TERC_SUCCESS)
        {
            JalralinDeBuger.Log("statues:" + (roomInfo.InRoom ? 1 : 0));

            // Dialog and friend window groups are closed before the fight is entered.
            TEWindowManager.CloseGroupWindws("DialogBox");
            TEWindowManager.CloseGroupWindws("Friend");

            int friendID = (int)response.responseData[(byte)RECEIVE_KEY.BATTLE_OTHER_ID];
            // BATTLE_ROOM_INFO is recorded as visit data, and its "2" entry holds the rival's
            // fields under server keys. The name and level from it are recorded for the VS screen.
            string tempStr = (string)response.responseData[(byte)RECEIVE_KEY.BATTLE_ROOM_INFO];
            TESceneMagBase.GetManager().RecordVisitData(tempStr);
            //记录对手, VS界面显示其名字和等级
            JsonData rival = JsonMapper.ToObject(tempStr)["2"];
            PlayerInfo player = new PlayerInfo();
            player.UserID = friendID;
            player.Name = (string)rival[JalralinConfig.TEServerKey(TEBasePParamCode.NameValue, TEPublicParamCode.List)];
            player.Level = (int)rival[JalralinConfig.TEServerKey(TEBasePParamCode.LevelValue, TEPublicParamCode.List)];
            TESceneMagBase.GetManager().RecordPlayer(player);

            if (ReturnArenaMateEndedDel == null)
                BattleMate.m_Instance.enterBattleMateStart();
            else
                ReturnArenaMateEndedDel(friendID);
        }
        else
        {
            // On failure the matchmaking callback gets -1 before the room is cleared and the error
            // is shown.
            if (ReturnArenaMateEndedDel != null)
                ReturnArenaMateEndedDel(-1);
            roomInfo.cleanRoom();
            BattleMate.m_Instance.refreshBattleMateStatue("", 1, 1);
            JalralinDeBuger.Log("加入对战房间失败,清空房间");
            TEPublicFunc.AddFlySpriteAndLabel(response.responseDebug);
        }
    }

    /**
     * 发送退出聊天房间
     */
    public void sendExitBattleRoom()
    {
        // The reply clears the room and tells the BattleMate view that the friend battle was
        // cancelled; the callback also stops any wait indicator.
        TEServerAPI.BattleMateExitRoomAPI(JalralinAccount.Manager().UserID, BattleMateExitRoomCalled);
    }
    /**
     * 发送退出聊天房间回调
     */
    private void BattleMateExitRoomCalled(TEOperationCode code, TEResponse response)
    {
        Wait.stopWait(true);
        if (response.responseCode == (int)TEReturnCode.TERC_SUCCESS)
        {
            JalralinDeBuger.Log("离开对战房间");
            roomInfo.cleanRoom();
            BattleMate.m_Instance.CancelFriendBattleCalled();
        }
        else
            TEPublicFunc.AddFlySpriteAndLabel(response.responseDebug);
    }

    /**
     * 发送等待状态聊天多人对打
     */
    public void sendBattleMateInWait(string statueMessage)
    {
        TEServerAPI.BattleMateInWaitAPI(JalralinAccount.Manager().UserID, statueMessage, BattleMateInWaitCalled);
    }

    /**
     * 发送等待状态聊天多人对打回调
     */
    private void BattleMateInWaitCalled(TEOperationCode code, TEResponse response)
    {
        // Only failures are shown to the user; success needs no local change.
        if (response.responseCode != (int)TEReturnCode.TERC_SUCCESS)
            TEPublicFunc.AddFlySpriteAndLabel(response.responseDebug);
    }

    /**
     *发送对战中状态消息
     */
    public void sendBattleMateChatMessage(string message)
    {
        // The reply is ignored, because the handler below is empty.
        TEServerAPI.BattleMateFightRoundAPI(JalralinAccount.Manager().UserID, message, BattleMateFightRoundCalled);
    }

    /**
     * 发送对战中状态消息回调
     */
    private void BattleMateFightRoundCalled(TEOperationCode code, TEResponse response)
    {
    }

    /**
     * 发送对战结束状态消息
     */
    public void sendBattleMateFightEndMessage(string message, string HeroCostEnergy)
    {
        // Only the first end report of a fight is sent. If a result is already pending, for
        // example from the opponent's end push outside the Fight scene, the settlement window
        // opens directly. The local user ID is stored so the result is attributed to this player.
        if (EndBattleMessage == null)
        {
            EndBattleSendID = JalralinAccount.Manager().UserID;
            EndBattleMessage = message;
            TEServerAPI.BattleMateFightEndAPI(JalralinAccount.Manager().UserID, message, HeroCostEnergy, BattleMateFightEndCalled);
        }
        else
        {
            if (roomInfo.IsRaceType != (int)RACE_MATE_TYPE.FRIEND)
            {
                TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();
                EldaTix.TEWindowManager.OpenWindow(scene, "Arena/UISettlement", TEWindow.WindowLayer.GrandsonWindow, PVPEndUICallback, EldaTix.WindowModel.Arena_Settlement);
            }
            else
            {
                TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();
                TEWindowManager.OpenWindow(scene, "FightPVPEnd/ui", TEWindow.WindowLayer.GrandsonWindow, PVPEndUICallback, WindowModel.FightPVPEnd);
            }
        }
    }
    /**
     * 发送对战结束状态消息回调
     */
    private void BattleMateFightEndCalled(TEOperationCode code, TEResponse response)
    {
        // IsBattleServered is set for every response code except the two room-not-found codes,
        // failures included.
        if (response.responseCode != (int)TEReturnCode.TERC_ROOM_FIND_NOMATCH && response.responseCode != (int)TEReturnCode.TEPC_FIND_NOTROOM)
            FightManger.getInstance().IsBattleServered = true;
        if (response.responseCode == (int)TEReturnCode.TERC_SUCCESS)
        {

            // If the end push already cleared the room, the reply is ignored so the result is
            // applied only once.
            if (!roomInfo.InRoom)
            {
                JalralinDeBuger.Log("手动结束:房间已经结束了战斗");
                return;
            }
            JalralinDeBuger.Log("手动战斗结束了");
            roomInfo.cleanRoom();
            BattleMate.m_Instance.refreshBattleMateStatue("", 1, 1);
            string sendMessage = (string)response.responseData[(byte)RECEIVE_KEY.MESSAGE];
            // "-5" means the server returned the star count instead of a result, so the result is
            // derived from it. With GetLastStars at 10, a count of 11 gives "0", 9 gives "-2" and
            // 10 gives "-1". If GetLastStars is still -1, it takes the new count first, so the
            // result is "-1".
            if (sendMessage == "-5")
            {
                int star = (int)response.responseData[(byte)RECEIVE_KEY.RACE_NOW_STAR];
                if (GetLastStars < 0)
                    GetLastStars = star;
                if (star > GetLastStars)
                    EndBattleMessage = "0";
                else if (star < GetLastStars)
                    EndBattleMessage = "-2";
                else
                    EndBattleMessage = "-1";
            }
            else
                EndBattleMessage = sendMessage;

            //本地缓存
            int lastStar = playerRaceP.Star;
            playerRaceP.Stage = (int)response.responseData[(byte)RECEIVE_KEY.RACE_NOW_STAGE];
            playerRaceP.Grade = (int)response.responseData[(byte)RECEIVE_KEY.RACE_NOW_GRADE];
            playerRaceP.Star = (int)response.responseData[(byte)RECEIVE_KEY.RACE_NOW_STAR];
            playerRaceP.Integral = (int)response.responseData[(byte)RECEIVE_KEY.RACE_NOW_INTEGRAL];

            int star2 = playerRaceP.Star;
            if (star2 > 0)
            {
                int star;
                int stage;
                int grade;
                // Stage and grade from the server are stored as received; only the title is
                // derived from the star count.
                getInstance().GetGradeInfoByStars(star2, out star, out stage, out grade);
                ArenaGradeData arenaGrade = ArenaData.Instance().GetArenaGradeDataByStateAndGrade(stage, grade);
                JalralinAccount.Manager().MyInfo.FightTitle = arenaGrade.Title;
            }
            else
                JalralinAccount.Manager().MyInfo.FightTitle = TELocalization.Localize("UIPlayerInfo", "3");

            if (playerRaceP.Star > lastStar)
                playerRaceP.TodayWinTimes++;

            TEMusicManger.Instance().PauseBGMusic();

            // The battle is closed with an empty continuation, and the settlement window below
            // opens right away without waiting for it.
            if (JalralinBattleCtrl.shared != null && !JalralinBattleCtrl.shared.isFinish)
            {
                JalralinBattleCtrl.shared.CloseBattle(() =>
                {
                });
            }

            if (roomInfo.IsRaceType != (int)RACE_MATE_TYPE.FRIEND)
            {
                TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();
                EldaTix.TEWindowManager.OpenWindow(scene, "Arena/UISettlement", TEWindow.WindowLayer.GrandsonWindow, PVPEndUICallback, EldaTix.WindowModel.Arena_Settlement);
            }
            else
            {
                TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();
                TEWindowManager.OpenWindow(scene, "FightPVPEnd/ui", TEWindow.WindowLayer.GrandsonWindow, PVPEndUICallback, WindowModel.FightPVPEnd);
            }
            
        }
    }

    private void PVPEndUICallback(TEWindow win)
    {
        // Requires EndBattleMessage to be a non-null integer string. The arena window receives the
        // result and the reporter ID; the friend window receives them through SetRaceParam.
        int RaceResults = int.Parse(EndBattleMessage);
        if (roomInfo.IsRaceType != (int)RACE_MATE_TYPE.FRIEND)
        {
            ArenaSettlement set = win.GetComponent<ArenaSettlement>();
            set.Results = RaceResults;
            set.PlayerId = EndBattleSendID;
            set.UpdateSelf();
        }
        else
        {
            FightPVP fightPVP = win.GetComponent<FightPVP>();
            fightPVP.SetRaceParam(EndBattleSendID, RaceResults, false, 0);
        }

        // Resetting to null lets the next fight send its own end report through
        // sendBattleMateFightEndMessage.
        EndBattleMessage = null;
    }

    /// <summary>
    /// 发送对战结束状态消息
    /// </summary>
    /// <param name="message"></param>
    public void sendBattleMateRobotFightEndAction(string message, string HeroCostEnergy)
    {
        // Unlike sendBattleMateFightEndMessage, this always sends, overwriting any pending result.
        // The reply shares BattleMateFightEndCalled.
        EndBattleSendID = JalralinAccount.Manager().UserID;
        EndBattleMessage = message;
        TEServerAPI.BattleMateRobotFightEndAPI(JalralinAccount.Manager().UserID, message, HeroCostEnergy, BattleMateFightEndCalled);
    }
    #region 数据刷新
    /// <summary>
    /// 刷新
    /// </summary>
    public void refreshBattleMateData()
    {
        // Daily reset: once local server time reaches ZeroTime, today's wins and claimed rewards
        // are cleared and ZeroTime moves to TodayRecord plus 86400 seconds.
        if (TEServerTimer.Instance().CurrentRecordLocal() >= playerRaceP.ZeroTime)
        {
            playerRaceP.TodayWinTimes = 0;
            if (playerRaceP.TodayGetRewardsList != null)
                playerRaceP.TodayGetRewardsList.Clear();
            playerRaceP.ZeroTime = TEServerTimer.Instance().TodayRecord + 24 * 3600;
        }
    }

    /// <summary>
    /// Fills either the player or the enemy record from server-keyed fields. Only the player also
    /// gets stage, grade, title and the star baseline derived afterwards.
    /// </summary>
    public void loadPlayerRaceData(JsonData RaceData, bool isPlayer)
    {
        TEPlayerRaceP playerP = isPlayer ? playerRaceP : enemyRaceP;
        playerP.Stage = (int)RaceData[JalralinConfig.TEServerKey(TERacePParamCode.Stage, TEPublicParamCode.Param)];
        playerP.Grade = (int)RaceData[JalralinConfig.TEServerKey(TERacePParamCode.Grade, TEPublicParamCode.Param)];
        playerP.Star = (int)RaceData[JalralinConfig.TEServerKey(TERacePParamCode.Star, TEPublicParamCode.Param)];
        playerP.Integral = (int)RaceData[JalralinConfig.TEServerKey(TERacePParamCode.Integral, TEPublicParamCode.Param)];
        playerP.WinTimes = (int)RaceData[JalralinConfig.TEServerKey(TERacePParamCode.WinTimes, TEPublicParamCode.Param)];
        playerP.AllTimes = (int)RaceData[JalralinConfig.TEServerKey(TERacePParamCode.AllTimes, TEPublicParamCode.Param)];
        playerP.ZeroTime = (int)RaceData[JalralinConfig.TEServerKey(TERacePParamCode.ZeroTime, TEPublicParamCode.Param)];
        playerP.TodayWinTimes = (int)RaceData[JalralinConfig.TEServerKey(TERacePParamCode.TodayWinTimes, TEPublicParamCode.Param)];
        playerP.SeasontStartTime = (int)RaceData[JalralinConfig.TEServerKey(TERacePParamCode.SeasontStartTime, TEPublicParamCode.Param)];
        playerP.TodayGetRewards = (string)RaceData[JalralinConfig.TEServerKey(TERacePParamCode.TodayGetRewards, TEPublicParamCode.Param)];
        // The previous reward list is dropped so that the string below fully defines it.
        if (playerP.TodayGetRewardsList != null)
        {
            playerP.TodayGetRewardsList.Clear();
            playerP.TodayGetRewardsList = null;
        }
        // A one-character string becomes a one-element list, and anything else is split on commas.
        // For example "3" gives ["3"] and "3,5" gives ["3","5"].
        if (playerP.TodayGetRewards.Length == 1)
        {
            playerP.TodayGetRewardsList = new List<string>();
            playerP.TodayGetRewardsList.Add(playerP.TodayGetRewards);
        }
        else
            playerP.TodayGetRewardsList = TEStaticDataManger.getInstance().splitByStr(playerP.TodayGetRewards, ",");

        // The enemy record keeps the stage and grade loaded from the server; only the player's are
        // recomputed from stars.
        if (!isPlayer) return;
        int star = playerP.Star;
        int star2;
        int stage;
        int grade;
        getInstance().GetGradeInfoByStars(star, out star2, out stage, out grade);
        playerP.Stage = stage;
        playerP.Grade = grade;
        if (star > 0)
        {
            ArenaGradeData arenaData = ArenaData.Instance().GetArenaGradeDataByStateAndGrade(stage, grade);
            JalralinAccount.Manager().MyInfo.FightTitle = arenaData.Title;
        }
        else
            JalralinAccount.Manager().MyInfo.FightTitle = TELocalization.Localize("UIPlayerInfo", "3");

        // The baseline for the "-5" comparison is captured only on the first load, while it is
        // still -1.
        if (_lastStars == -1)
            _lastStars = playerRaceP.Star;
    }

    private int _lastStars = -1;
    public int GetLastStars
    {
        get { return _lastStars; }
        set { _lastStars = value; }
    }

    /// <summary>
    /// 计算当前赛季结束时间
    /// </summary>
    /// <returns>显示文字。</returns>
    public string GetArenaEndTiem()
    {
        // Season end is SeasontStartTime plus 604800 seconds minus the current local server time.
        // For example, a start 86400 seconds ago leaves 518400 seconds, which is formatted into
        // the localized label.
        string EndTime = JalralinDirector.timeRecentlyToString(Convert.ToInt64(playerRaceP.SeasontStartTime + 7 * 24 * 3600 - TEServerTimer.Instance().CurrentRecordLocal()));
        return string.Format(TELocalization.Localize("UIArenaLabel", "12"), EndTime);
    }

    /// <summary>
    /// 获取玩家排名
    /// </summary>
    public int GetPlayerRank
    {
        // Returns the 1-based leaderboard position of the local user, or -1 if the user is absent
        // or the list is not loaded yet.
        get
        {
            for (int i = 0; i < ArenaRankList.Count; i++)
            {
                if (ArenaRankList[i].UserID.Equals(JalralinAccount.Manager().UserID))
                {
                    return i + 1;
                }
            }
            return -1;
        }
    }

    /// <summary>
    /// 计算连胜能获取的码魂
    /// </summary>
    public bool GetVictoryRewards(out int integral, out int factor)
    {
        // The arrays are copied so removals don't touch BaseArrayDef, and index i of the two lists
        // pairs a win threshold with its integral. TodayGetRewardsList must be non-null for the
        // loop.
        List<int> scoreList = new List<int>(BaseArrayDef.RaceRewardIntegral);
        List<int> timeList = new List<int>(BaseArrayDef.RaceRewardNeedTimes);
        foreach (string getTime in playerRaceP.TodayGetRewardsList)
        {
            for (int i = 0; i < timeList.Count; i++)
            {
                if (timeList[i].ToString().Equals(getTime))
                {
                    // Claimed thresholds are removed from both lists together so the pairs stay
                    // aligned.
                    timeList.RemoveAt(i);
                    scoreList.RemoveAt(i);
                }
            }
        }
        // The first remaining threshold already reached, in array order, is returned with true.
        // For example, with thresholds [3,5,10], "3" claimed and 6 wins, the remaining [5,10]
        // gives factor 5 and its integral.
        for (int i = 0; i < timeList.Count; i++)
        {
            if (playerRaceP.TodayWinTimes >= timeList[i])
            {
                integral = scoreList[i];
                factor = timeList[i];
                return true;
            }
        }
        // If nothing is reachable, the first unclaimed threshold is reported as the next target
        // with false. When all are claimed, the first array entries are used.
        if (timeList.Count > 0)
        {
            integral = scoreList[0];
            factor = timeList[0];
        }
        else
        {
            integral = BaseArrayDef.RaceRewardIntegral[0];
            factor = BaseArrayDef.RaceRewardNeedTimes[0];
        }
        return false;
    }

    /// <summary>
    /// 通过当前勋章数量获得阶段等级
    /// </summary>
    /// <param name="stars"></param>
    /// <param name="star"></param>
    /// <param name="state"></param>
    /// <param name="grade"></param>
    public void GetGradeInfoByStars(int stars, out int star, out int state, out int grade)
    {
        // Zero stars map to star 0, state 1 and grade 1 without looking at the grade table.
        if (stars == 0)
        {
            star = 0;
            state = 1;
            grade = 1;
            return;
        }

        List<ArenaGradeData> ArenaDatas = new List<ArenaGradeData>(ArenaData.Instance().GetArenaGradeDataList);
        // The first entry i whose Star is below stars, while entry i+1 has a Star of at least
        // stars, gives state and grade. Past the last entry, any count above its Star matches. The
        // star output is stars minus i*3, or minus 60 above 60. For example, if entry 1 has Star 3
        // and entry 2 has Star 6, 5 stars give star 2.
        for (int i = 0; i < ArenaDatas.Count; i++)
        {
            if (i < ArenaDatas.Count - 1)
            {
                if (stars > ArenaDatas[i].Star && stars <= ArenaDatas[i + 1].Star)
                {
                    if (stars > 60)
                    {
                        star = stars - 60;
                    }
                    else
                    {
                        star = stars - i * 3;
                    }
                    state = ArenaDatas[i].State;
                    grade = ArenaDatas[i].Grade;
                    return;
                }
            }
            else
            {
                if (stars > ArenaDatas[i].Star)
                {
                    star = stars - 60;
                    state = ArenaDatas[i].State;
                    grade = ArenaDatas[i].Grade;
                    return;
                }
            }
        }

        // With no match, such as a negative count or one not above the first entry's Star, the
        // defaults apply.
        star = 0;
        state = 1;
        grade = 1;
    }

    /// <summary>
    /// 声请金银铜排行榜奖励
    /// </summary>
    public void BattleMateRankRewardAPI()
    {
        TEServerAPI.BattleMateRankRewardAPI(JalralinAccount.Manager().UserID, BattleMateRankRewardCalled);
    }

    private void BattleMateRankRewardCalled(TEOperationCode code, TEResponse response)
    {
        if (response.responseCode == (int)TEReturnCode.TERC_SUCCESS)
        {
            RaceRankRewardList.Clear();
            RankRewardList.Clear();

            // The comma list is flat triples of State, Grade and Credits, and each third token
            // completes one entry. For example "1,2,50,1,3,80" yields two entries, and a trailing
            // incomplete triple is not added.
            string str = (string)response.responseData[(byte)RECEIVE_KEY.RACE_RANK_REWARDS];
            RaceRankRewardList.AddRange(TEStaticDataManger.getInstance().splitByStr(str, ","));

            ArenaGradeData grade = new ArenaGradeData();
            for (int i = 0; i < RaceRankRewardList.Count; i++)
            {
                switch (i % 3)
                {
                    case 0:
                        grade.State = int.Parse(RaceRankRewardList[i]);
                        break;
                    case 1:
                        grade.Grade = int.Parse(RaceRankRewardList[i]);
                        break;
                    case 2:
                        grade.Credits = int.Parse(RaceRankRewardList[i]);
                        grade.Name = ArenaData.Instance().GetGradeNameOrGradeTitleByStateAndGrade(grade.State, grade.Grade, false);
                        RankRewardList.Add(grade);
                        grade = new ArenaGradeData();
                        break;
                }
            }
        }
    }

    /// <summary>
    /// 声请金银铜排行榜
    /// </summary>
    public void sendBattleMateRankList(ReturnArenaRankData returnArenaRank)
    {
        Wait.startWait(TELocalization.Localize("UIArenaLabel", "16"));
        ReturnArenaRank = returnArenaRank;
        TEServerAPI.BattleMateRankListAPI(JalralinAccount.Manager().UserID, BattleMateRankListCalled);
    }

    private void BattleMateRankListCalled(TEOperationCode code, TEResponse response)
    {
        // The spinner stops in both outcomes, but the caller's callback runs only on success.
        Wait.stopWait(true);
        if (response.responseCode == (int)TEReturnCode.TERC_SUCCESS)
        {
            ArenaRankList.Clear();
            String rankListDictionary = (string)response.responseData[(byte)RECEIVE_KEY.RACE_RANK_LIST];
            JsonData temp = JsonMapper.ToObject(rankListDictionary);
            // "key" is an array of ID strings in rank order, and "value" maps each of them to an
            // entry read at the RACE_SAVE_* indexes.
            JsonData keyListJson = temp["key"];
            JsonData valueListJson = temp["value"];
            for (int i = 0; i < keyListJson.Count; i++)
            {
                string per = (string)keyListJson[i];
                JsonData perInfo = valueListJson[per];
                ArenaRankData data = new ArenaRankData();
                data.UserID = (int)perInfo[(byte)RECEIVE_KEY.RACE_SAVE_UID_INDEX];
                data.Name = (string)perInfo[(byte)RECEIVE_KEY.RACE_SAVE_NAME_INDEX];
                data.Star = (int)perInfo[(byte)RECEIVE_KEY.RACE_SAVE_STAR_INDEX];

                int star;
                int state;
                int grade;
                getInstance().GetGradeInfoByStars(data.Star, out star, out state, out grade);
                data.Stage = state;
                data.Grade = grade;

                // Ranked players get a grade name; zero stars get a localized default name.
                if (star > 0)
                    data.GradeName = ArenaData.Instance().GetGradeNameOrGradeTitleByStateAndGrade(data.Stage, data.Grade, false);
                else
                    data.GradeName = TELocalization.Localize("UIArenaLabel", "43");

                ArenaRankList.Add(data);
            }

            // A non-negative value means a season reward was granted: it is added to the integral
            // and the rank resets to stage 1, grade 1, 0 stars. The season start time is then
            // refreshed.
            int Integral = (int)response.responseData[(byte)RECEIVE_KEY.RACE_WINER_INTEGRAL];
            if (Integral >= 0)
            {
                playerRaceP.Integral += Integral;
                playerRaceP.Stage = 1;
                playerRaceP.Grade = 1;
                playerRaceP.Star = 0;
            }

            playerRaceP.SeasontStartTime = (int)response.responseData[(byte)RECEIVE_KEY.RACE_NOW_SEASONT];

            ReturnArenaRank(ArenaRankList, Integral);
        }
    }

    /// <summary>
    /// 领取当天连胜奖励
    /// </summary>
    public void sendBattleMateGetWinReward(int winReward, ReturnGetArenaReward returnArenaReward)
    {
        Wait.startWait(TELocalization.Localize("UIArenaLabel", "17"));
        ReturnArenaReward = returnArenaReward;
        TEServerAPI.BattleMateGetRewardAPI(JalralinAccount.Manager().UserID, winReward, BattleMateGetRewardCalled);
    }

    private void BattleMateGetRewardCalled(TEOperationCode code, TEResponse response)
    {
        if (response.responseCode == (int)TEReturnCode.TERC_SUCCESS)
        {
            // The claimed threshold is stored as a string so GetVictoryRewards no longer offers
            // it.
            int Integral = (int)response.responseData[(byte)RECEIVE_KEY.RACE_WINER_INTEGRAL];
            int getPrizeTime = (int)response.responseData[(byte)RECEIVE_KEY.RACE_WIN_NUMBER];
            playerRaceP.Integral += Integral;
            playerRaceP.TodayGetRewardsList.Add(getPrizeTime + "");
            ReturnArenaReward();
        }
        else
            TEPublicFunc.AddFlySpriteAndLabel(response.responseDebug);
        // The spinner stops after either outcome, after the caller's callback on success.
        Wait.stopWait(true);
    }

    /// <summary>
    /// 兑换精灵礼包
    /// </summary>
    /// <param name="ExchangeID"></param>
    public void sendBattleMateExchangeGood(int ExchangeID, ReturnArenaExchange returnArenaExchange)
    {
        m_ReturnArenaExchange = returnArenaExchange;
        TEServerAPI.BattleMateExchangeAPI(JalralinAccount.Manager().UserID, ExchangeID, BattleMateExchangeCalled);
    }
    /// <summary>
    /// 兑换精灵礼包
    /// </summary>
    private void BattleMateExchangeCalled(TEOperationCode code, TEResponse response)
    {
        if (response.responseCode == (int)TEReturnCode.TERC_SUCCESS)
        {
            int reduceIntegral = (int)response.responseData[(byte)RECEIVE_KEY.RACE_EXCHANGE_INTEGRAL];
            // Integral is clamped at 0 after subtracting the exchange cost.
            playerRaceP.Integral -= reduceIntegral;
            if (playerRaceP.Integral < 0)
                playerRaceP.Integral = 0;
            string giftString = (string)response.responseData[(byte)RECEIVE_KEY.ACTIVITY_COM_REWARDS];
            JsonData gifts = JsonMapper.ToObject(giftString);
            // The rewards JSON goes to ActivityManger for granting and display; the caller's
            // callback and the exchange counter follow.
            ActivityManger.Instance().GetRewardobjectFromServer(gifts, true, TELocalization.Localize("BattleMate", "13"), true);
            m_ReturnArenaExchange();
            JalralinDirector.dirShared._teCounter.Counter_FightRaceExchange();
        }
        else
            TEPublicFunc.AddFlySpriteAndLabel(response.responseDebug);
    }


    #endregion

    #region BattleMate report

    /// <summary>
    /// 声请切磋的战报
    /// </summary>
    public void sendBattleMateReportList()
    {
        // The reply is ignored, because the handler below is empty.
        TEServerAPI.BattleMateReportAPI(JalralinAccount.Manager().UserID, BattleMateReportCalled);
    }

    private void BattleMateReportCalled(TEOperationCode code, TEResponse response)
    {
    }

    #endregion

    #region RESET
    /**
     * 网络断开时需要重置的
     */
    public void NetOffLineMessage()
    {
        // On disconnect the room and pending result are cleared, so the next fight can send its
        // end report. The view is refreshed only if it exists.
        roomInfo.cleanRoom();
        if (BattleMate.m_Instance != null)
            BattleMate.m_Instance.refreshBattleMateStatue("", 1, 1);
        EndBattleMessage = null;
    }
    #endregion
}

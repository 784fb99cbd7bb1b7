/*
 * Keeps the client-side friend state: a friend list, a list of pending follow, gift and praise
 * requests, per-friend mail with attached goods, and a running unread-chat total, all held by one
 * lazily created FriendData. InstanceData starts the load. Its reply rebuilds both lists from the
 * server JSON, marks the data as loaded, fetches mail for the entry whose UserId is -1, and then
 * hands login statistics to the SDK and logging clients. Later server pushes go through
 * refreshFriendData, refreshFriendStatue and reciveSystemMailFromServer, which edit the same lists
 * in place and refresh open friend windows and the main notification badge. Entries are FriendInfo
 * objects built from positional JSON arrays, and each mail is a CheckGoods whose goods rows are
 * rebuilt whenever its goods string is set.
 */
using UnityEngine;
using System.Collections.Generic;
using EldaTix;
using TEProtocol;
using LitJson;
using DG.Tweening;
using System;


/// <summary>
/// Holds one row of either list kept by FriendData: a friend, or a request of some Kind from that
/// user, together with its gift, praise, mail and unread-chat counters.
/// </summary>
public class FriendInfo {

    private int _GMID;
    public int GMID
    {
        get { return _GMID; }
        set { _GMID = value; }
    }

    #region 礼物和赞


    /// <summary>
    /// The gift, praise and next-praise values are stored in the form TEStaticDataManger.EnValue
    /// returns and are decoded by DesValue on each read, so these backing fields hold the encoded
    /// form and should be read and written only through their properties.
    /// </summary>
    private int _GiveGiftCount;
    public int GiveGiftCount
    {
        get { return TEStaticDataManger.DesValue(_GiveGiftCount); }
        set { _GiveGiftCount = TEStaticDataManger.EnValue(value); }
    }

    private int _PraiseCount;
    public int PraiseCount
    {
        get { return TEStaticDataManger.DesValue(_PraiseCount); }
        set { _PraiseCount = TEStaticDataManger.EnValue(value); }
    }

    private int _NextGivePraise;
    public int NextGivePraise
    {
        get { return TEStaticDataManger.DesValue(_NextGivePraise); }
        set { _NextGivePraise = TEStaticDataManger.EnValue(value); }
    }

    #endregion
    //下次送礼时间
    private int _NextGiveGift;
    public int NextGiveGift
    {
        get { return _NextGiveGift; }
        set { _NextGiveGift = value; }
    }
    //申请消息
    private string _AskMessage;
    public string AskMessage
    {
        get { return _AskMessage; }
        set { _AskMessage = value; }
    }
    //未读聊天数量
    private int _unreadChat;
    public int UnreadChat
    {
        get { return _unreadChat; }
        set { _unreadChat = value; }
    }
    //未看装备数量
    private int _GiveEquipCount;
    public int GiveEquipCount
    {
        get { return _GiveEquipCount; }
        set { _GiveEquipCount = value; }
    }
    //赠送装备的装备信息
    private List<CheckGoods> _checkGoods;
    /// <summary>
    /// Stays null until the mail list for this user is loaded; InsertMailToFriendData and
    /// reciveSystemMailFromServer append to it only when it is non-null.
    /// </summary>
    public List<CheckGoods> CG
    {
        get { return _checkGoods; }
        set { _checkGoods = value; }
    }

    //获取特殊类型申请数量()
    public int GetGiftCountByKind
    {
        // Kind 2 reads GiveGiftCount and Kind 3 reads PraiseCount; any other Kind yields 0.
        get
        {
            if (Kind == 2)
            {
                return this.GiveGiftCount;
            }
            else if (_Kind == 3)
            {
                return this.PraiseCount;
            }
            else
            {
                return 0;
            }


        }
        // The setter mirrors the getter, and for any Kind other than 2 or 3 the value is dropped.
        set 
        {
            if (Kind == 2)
            {
                this.GiveGiftCount = value;
            }
            else if (_Kind == 3)
            {
                this.PraiseCount = value;
            }

        }
    }

    #region 好友类型
    private int _UserId;
    private int _IconId;
    private string _Name;
    private int _LastTime;
    private int _Lv;
    private bool _isOnLine;
    private int _Kind;

    public int UserId
    {
        get { return _UserId; }
        set { _UserId = value; }
    }
    public int IconId
    {
        get { return _IconId; }
        set { _IconId = value; }
    }
    public string Name
    {
        get { return _Name; }
        set { _Name = value; }
    }
    public int LastTime
    {
        get { return _LastTime; }
        set { _LastTime = value; }
    }
    public int Lv
    {
        get { return _Lv; }
        set { _Lv = value; }
    }
    public bool IsOnLine
    {
        get { return _isOnLine; }
        set { _isOnLine = value; }
    }
    public int Kind
    {
        get { return _Kind; }
        set { _Kind = value; }
    }
    #endregion
}
/// <summary>
/// One mail entry in a friend's mail list; its goods are unpacked from GoodsStr into GoodsInfo
/// rows.
/// </summary>
public class CheckGoods
{
    /// <summary>
    /// Default text for the mail, replaced by a localized server message when the mail array has a
    /// seventh element.
    /// </summary>
    public string message = TELocalization.Localize("UIFriend", "59");
    public CheckGoods()
    {
    }

    private int _GMID;
    public int GMID
    {
        get { return _GMID; }
        set { _GMID = value; }
    }
    //邮件ID
    private int _MailID;
    public int MailID
    {
        get { return _MailID; }
        set { _MailID = value; }
    }

    private int userId;
    public int UserId
    {
        get { return userId; }
        set { userId = value; }
    }
    private string _goodsStr;
    public string GoodsStr
    {
        get { return _goodsStr; }
        // UserId has to be set before GoodsStr, because the parse branch is chosen from userId at
        // the moment this setter runs; every caller in FriendData sets them in that order.
        set
        {
            _goodsStr = value;
            if (_goods == null)
            {
                _goods = new List<List<object>>();
            }
            // Clearing first makes each assignment replace the goods rather than add to them, and
            // an empty string leaves the list empty.
            _goods.Clear();
            if (_goodsStr.Length > 0)//-- 处理数据
            {
                // A positive userId means a player gift: the string is one JSON goods object,
                // stored as a single row of GoodsInfo, icon id as text, Num and PZ.
                if (userId > 0)//--玩家
                {
                    List<object> info = new List<object>();
                    GoodsInfo g = new GoodsInfo(JsonMapper.ToObject(_goodsStr));
                    info.Add(g);
                    info.Add("" + g.Icon);
                    info.Add(g.Num);
                    info.Add(g.PZ);//--装备品质
                    _goods.Add(info);
                }
                // userId -1 is the system sender, whose reward string ActivityManger expands into
                // as many rows as it holds; a userId of 0 or below -1 parses nothing.
                if (userId == -1)//--系统
                {
                    _goods.AddRange(ActivityManger.Instance().getMailRewardList(_goodsStr));
                }
            }
        }
    }
    //物品信息
    private List<List<object>> _goods;
    public List<List<object>> GoodsInfo
    {
        // Creates the list lazily so callers can enumerate it even if GoodsStr was never set.
        get
        {
            if (_goods == null)
            {
                _goods = new List<List<object>>();
            }
            return _goods;
        }
    }
    //发送时间
    private int _time;
    public int TimeInfo
    {
        get { return _time; }
        set { _time = value; }
    }
}

/// <summary>
/// 中央处理 好友聊天信息
/// </summary>
public class FriendData
{
    //好友列表
    private List<FriendInfo> friendInfoData;

    //申请列表数据
    private List<FriendInfo> applyAGiftData;

    //是否获取数据
    private bool getIsLoadData;

    //未读消息条数
    private int AllUnReadChat;

    //充值购买礼物
    public List<ChargeGiftList> _chargeGiftList = new List<ChargeGiftList>();

    /// <summary>
    /// Both lists start empty; methods clear and refill them in place, and only the
    /// GetFriendInfoData setter replaces the friend list.
    /// </summary>
    public FriendData()
    {
        friendInfoData = new List<FriendInfo>();
        applyAGiftData = new List<FriendInfo>();
    }

    private static FriendData instance = null;
    /// <summary>
    /// Returns the shared instance, creating it on the first call; the constructor is public, so a
    /// FriendData made directly would hold its own separate lists.
    /// </summary>
    static public FriendData Manager()
    {
        if (instance == null)
        {
            instance = new FriendData();
        }
        return instance;
    }
    #region 服务器请求数据列表
    //请求 好友列表 系统邮件 礼物和赞邮件
    public void InstanceData()
    {
        // Cleared before the request so push handlers that check getIsLoadData leave the lists
        // alone until backAllFriend has rebuilt them.
        getIsLoadData = false;
        TEServerAPI.Friend_LoadAllFriend(backAllFriend);
    }
    void backAllFriend(TEOperationCode code, TEResponse response)
    {
        if (response.responseCode == (int)TEReturnCode.SUCCESS)
        {
            // The payload is a JSON string with FriendList and GiftList arrays. The friend list is
            // rebuilt first because updataApplyAGift looks up friends by id to set their equip and
            // unread-chat counts.
            string jsonStr = (string)response.responseData[(byte)TEPublicParamCode.ObjectData];
            JsonData json = JsonMapper.ToObject(jsonStr);

            Manager().updataAllFriend(json["FriendList"]);
            Manager().updataApplyAGift(json["FriendList"], json["GiftList"]);
            getIsLoadData = true;
            // Called with its default target of -1, so it fetches mail for the system entry only,
            // and only if that entry exists in the new friend list.
            InstanceSystemMailData();

            //发送登录统计
            TESDKManager.GetManager().calledback = LoginSuccess;
            // SDKNetName runs after the callback is registered, so its answer reaches
            // LoginSuccess.
            TESDKManager.GetManager().SDKNetName();
        }
    }
    private void LoginSuccess(int code, string msg)
    {
        JalralinDeBuger.Log("NetGameStatue:" + msg);
        // msg is expected as network and provider joined by '/', so "A/B" gives network A and isp
        // B.
        string[] nameStatue = msg.Split(new char[] { '/' });
        // The account creation time and today's server-recorded time are both formatted as
        // yyyy-MM-dd HH:mm:ss for the two log calls.
        DateTime createTime = TEStaticDataManger.Time_UNIXSTAMP(JalralinConfig.shared.CreateTime);
        Dictionary<string, object> cacheParams = new Dictionary<string, object>();
        cacheParams.Add("role_name", JalralinAccount.Manager().MyInfo.Name.ToString());
        cacheParams.Add("occupation", "0");
        cacheParams.Add("gender", "2");
        cacheParams.Add("create_time", createTime.ToString("yyyy-MM-dd HH:mm:ss"));
        cacheParams.Add("vip_level", JalralinAccount.Manager().MyInfo.VipLevel.ToString());
        cacheParams.Add("exp", JalralinAccount.Manager().Exp.ToString());
        cacheParams.Add("coin", JalralinAccount.Manager().fwb.ToString());
        // friends_num uses the raw list count, which includes any system entry, unlike
        // FriendCount.
        cacheParams.Add("friends_num", Manager().friendInfoData.Count);
        cacheParams.Add("screen", Screen.width + "X" + Screen.height);
        cacheParams.Add("network", nameStatue[0]);
        cacheParams.Add("isp", nameStatue[1]);
        TEPHPClient.getInstance().SendScribeActionLogMsg("Login", LoginUI.S_LoginGameInSDKUID, JalralinAccount.Manager().UserID.ToString(), JalralinAccount.Manager().Level, "server" + TEPhotonClient.getGameServerHost(0), cacheParams);

        DateTime todayLogin = TEStaticDataManger.Time_UNIXSTAMP(TEServerTimer.Instance().Record);
        TEPHPClient.getInstance().SendScribePlayerLogMsg(LoginUI.S_LoginGameInSDKUID, JalralinAccount.Manager().UserID.ToString(), JalralinAccount.Manager().MyInfo.Name, JalralinAccount.Manager().Level, (int)JalralinAccount.Manager().Exp, JalralinAccount.Manager().fwb, Manager().friendInfoData.Count, JalralinAccount.Manager().MyInfo.VipLevel, ActivityManger.Instance().SpinTimesRewardList[1], ActivityManger.Instance().SpinTimesRewardList[4], "server" + TEPhotonClient.getGameServerHost(0), LoginUI.S_LoginGameInDevice, createTime.ToString("yyyy-MM-dd HH:mm:ss"), todayLogin.ToString("yyyy-MM-dd HH:mm:ss"));
    }
    //系统邮件
    public void InsertMailToFriendData(int targetID, JsonData mailData)
    {
        // The mail is attached to the entry whose UserId is targetID; nothing happens if that id
        // is not in the friend list.
        int index = -1;
        FriendInfo temp = GetFriendByID(targetID, ref index);
        if (temp != null)
        {
            if (temp.CG != null)
            {
                CheckGoods ch = new CheckGoods();
                // Mail arrays are positional: 0 mail id, 1 GMID, 2 sender user id, 4 goods string,
                // 5 send time and an optional 6 server message; element 3 is not read.
                ch.MailID = (int)mailData[0];
                ch.GMID = (int)mailData[1];
                ch.UserId = (int)mailData[2];
                // UserId is assigned before GoodsStr because the GoodsStr setter picks its parse
                // path from it.
                ch.GoodsStr = (string)mailData[4];
                ch.TimeInfo = (int)mailData[5];
                if (mailData.Count >= 7)
                {
                    string message = (string)mailData[6];
                    // An empty server message keeps the default localized text from CheckGoods.
                    if (message.Length > 0)
                        ch.message = TELocalization.LocalizeFromServer(message);
                }
                temp.CG.Add(ch);
            }
            // Incremented even when CG is still null, so the badge count can run ahead of a mail
            // list that has not been fetched; the next full fetch resets it to the list size.
            temp.GiveEquipCount += 1;
        }
    }
    public void InstanceSystemMailData(int targetID = -1)
    {
        int index = -1;
        // Sends the request only for an id present in the friend list; the reply is matched back
        // by the FriendID in the response, not by this argument.
        FriendInfo temp = GetFriendByID(targetID, ref index);
        if (temp != null)
        {
            TEServerAPI.Friend_AllEquipGoodsList(targetID, backcallGoodListReceive);
        }
    }
    private void backcallGoodListReceive(TEOperationCode code, TEResponse response)
    {
        if (response.responseCode == (int)TEReturnCode.SUCCESS)
        {
            int userID = (int)response.responseData[(byte)TESocialChatParamCode.FriendID];
            int index = -1;
            FriendInfo temp = GetFriendByID(userID, ref index);
            // Each reply replaces the whole mail list, so GiveEquipCount is then set from the list
            // size rather than incremented.
            if (temp.CG == null)
            {
                temp.CG = new List<CheckGoods>();
            }
            else
            {
                temp.CG.Clear();
            }
            string result = (string)response.responseData[(byte)TEPublicParamCode.ObjectData];
            JsonData json = JsonMapper.ToObject(result);
            for (int i = 0; i < json.Count; i++)
            {
                // The reply is a JSON object keyed "0", "1" and so on, so entries are read by
                // string index in order.
                JsonData messageJosn = json["" + i];

                CheckGoods ch = new CheckGoods();
                ch.MailID = (int)messageJosn[0];
                ch.GMID = (int)messageJosn[1];
                ch.UserId = (int)messageJosn[2];
                ch.GoodsStr = (string)messageJosn[4];
                ch.TimeInfo = (int)messageJosn[5];
                if (messageJosn.Count >= 7)
                {
                    // Unlike InsertMailToFriendData, an empty seventh element still replaces the
                    // default text with whatever LocalizeFromServer returns for it.
                    ch.message = TELocalization.LocalizeFromServer((string)messageJosn[6]);
                }
                temp.CG.Add(ch);
            }
            temp.GiveEquipCount = temp.CG.Count;
        }
        // The chat room and the main badge are refreshed even when the response code is not
        // SUCCESS.
        if (FriendChatRoom.sharde)
        {
            FriendChatRoom.sharde.RefreshAllEquipCalled();
        }
        UIMain.shared.SetFriendNoti();
    }

    public void reciveSystemMailFromServer(string mailString)
    {
        // Pushes that arrive before the initial load finishes are dropped, because the load
        // fetches the system mail afterwards.
        if (!getIsLoadData)
        {
            return;
        }

        int index = 0;
        // Pushed system mail always belongs to the entry with UserId -1.
        FriendInfo temp = GetFriendByID(-1, ref index);
        if (temp == null)
        {
            return;
        }
        // The count grows by one per push, however many mails the string holds; for example, a
        // push with two mails raises it by 1 while a loaded CG gains 2.
        temp.GiveEquipCount += 1;
        if (temp.CG != null)
        {
            // These mails keep the default message, since only indices 0 to 5 are read.
            JsonData json = JsonMapper.ToObject(mailString);
            for (int i = 0; i < json.Count; i++)
            {
                JsonData messageJosn = json["" + i];

                CheckGoods ch = new CheckGoods();
                ch.MailID = (int)messageJosn[0];
                ch.GMID = (int)messageJosn[1];
                ch.UserId = (int)messageJosn[2];
                ch.GoodsStr = (string)messageJosn[4];
                ch.TimeInfo = (int)messageJosn[5];
                temp.CG.Add(ch);
            }
        }
    }
    #endregion

    #region  更新状态方式
    //创建FriendInfo
    private FriendInfo newFriendInfoWithData(JsonData data1)
    {
        // Builds an entry from a positional array: 2 user id, 3 kind, 4 gift count, 5 next gift, 6
        // ask message, 8 equip count, 9 praise count, 10 next praise, 12 icon, 13 level and 14
        // name, while 11 feeds both IsOnLine (true only when it is 1) and LastTime.
        if (data1 == null)
        {
            return null;
        }
        FriendInfo info = new FriendInfo();
        info.UserId = (int)data1[2];
        info.Kind = (int)data1[3];
        info.GiveGiftCount = (int)data1[4];
        info.NextGiveGift = (int)data1[5];
        info.AskMessage = (string)data1[6];
        info.GiveEquipCount = (int)data1[8];
        info.PraiseCount = (int)data1[9];
        info.NextGivePraise = (int)data1[10];
        info.IsOnLine = ((int)data1[11] == 1) ? true : false;
        info.LastTime = (int)data1[11];
        info.IconId = (int)data1[12];
        info.Lv = (int)data1[13];
        if (info.UserId == -1)
        {
            // The system entry gets a localized name instead of element 14.
            info.Name = TELocalization.Localize("UIFriend", "82");
        }
        else
        {
            info.Name = (string)data1[14];
        }

        // Unread chats start at zero, and CG stays null so mail is loaded on demand.
        info.UnreadChat = 0;
        info.CG = null;
        return info;
    }

    //更新所有用户
    public void updataAllFriend(JsonData data)
    {
        // Cleared before the null check, so a null argument leaves an empty list.
        friendInfoData.Clear();
        if (data == null)
        {
            return;
        }
        for (int i = 0; i < data.Count; i++)
        {
            JsonData dic = data[i];
            //关注类型为0，并且状态为通过
            if ((int)dic[JalralinConfig.TEServerKey(TESocialParamCode.FColumn, TEPublicParamCode.Data)] == 0)
            {
                // Only rows whose FColumn value is 0 become friends; updataApplyAGift takes rows
                // with value 1 from the same array as requests.
                FriendInfo info = newFriendInfoWithData(dic);
                friendInfoData.Add(info);
            }
        }
        // Sorting with compare puts the system entry first.
        friendInfoData.Sort(compare);
    }
    //添加好友从申请关注/礼物 列表
    public bool AddFriend(FriendInfo fr)
    {
        // Duplicates are refused by UserId, and the list is not re-sorted, so a new friend sits at
        // the end until GetFriend(true) sorts it.
        for (int i = 0; i < friendInfoData.Count; i++)
        {
            FriendInfo info = friendInfoData[i];
            if (info.UserId == fr.UserId)
            {
                return false;
            }
        }
        friendInfoData.Add(fr);
        return true;
    }
    public bool RemoveFriedn(FriendInfo fr)
    {
        // Removes the first entry with the same UserId along with its chat history; the loop
        // returns right after Remove, so the shifted indices are never walked.
        for (int i = 0; i < friendInfoData.Count; i++)
        {
            FriendInfo info = friendInfoData[i];
            if (info.UserId == fr.UserId)
            {
                //清除聊天记录
                ChatRecord.Manager().RemoveChatRecord(info.UserId);
                friendInfoData.Remove(info);
                return true;
            }
        }
        return false;
    }
    //获得某个好友信息
    public FriendInfo GetFriendByID(int userID, ref int index)
    {
        // Linear search; on a miss, index is set to -1 and null is returned.
        for (int i = 0; i < friendInfoData.Count; i++)
        {
            FriendInfo info = friendInfoData[i];
            if (info.UserId == userID)
            {
                index = i;
                return info;
            }
        }
        index = -1;
        return null;
    }
    //获得申请操作
    public FriendInfo GetApplyListWithKind(int UserID, int kind)
    {
        // A user may have several request entries, one per kind, so both the id and the kind must
        // match.
        for (int i = 0; i < applyAGiftData.Count; i++)
        {
            FriendInfo info = applyAGiftData[i];
            if (info.UserId == UserID && info.Kind == kind)
            {
                return info;
            }
        }
        return null;
    }
    //获得用户列表
    public List<FriendInfo> GetFriend(bool isSort)
    {
        // Returns the internal list itself, so sorting here or changes made by the caller affect
        // the stored data.
        if (isSort)
        {
            friendInfoData.Sort(compare);
        }
        return friendInfoData;
    }
    /// <summary>
    /// 获取好友人数
    /// </summary>
    public int FriendCount
    {
        // One less than the stored entries, so three entries report 2; the list can contain the
        // system entry with UserId -1 built by newFriendInfoWithData.
        get { return friendInfoData.Count - 1; }
    }
    //减少未读消息
    public void UpdateUnReadChat(int userID, int num)
    {
        // num is added, so a negative value marks chats as read; the per-friend count is not
        // clamped, while the total in UnReadChatChange is.
        for (int i = 0; i < friendInfoData.Count; i++)
        {
            FriendInfo info = friendInfoData[i];
            if (info.UserId == userID)
            {
                info.UnreadChat += num;
                UnReadChatChange(num);
            }
        }
        // The chat room is refreshed only when its object is active, whether or not the id was
        // found.
        if (FriendChatRoom.sharde != null && FriendChatRoom.sharde.gameObject.activeSelf)
        {
            FriendChatRoom.sharde.refreshChatRoomFace(userID);
        }
    }

    //根据好友聊天信息排序
    public int compare(FriendInfo a, FriendInfo b)
    {
        // If either side is the system entry, the smaller id wins; for example, -1 against 57
        // returns -1, so the system entry sorts ahead.
        if (a.UserId == -1 || b.UserId == -1)
        {
            if (a.UserId < b.UserId) return -1;
            if (a.UserId > b.UserId) return 1;
        }
        else
        {
            // Other entries sort online first, then by more unseen equipment, more unread chats,
            // higher level and higher id. For example, two online friends with equal equipment and
            // 3 against 1 unread chats put the one with 3 first. The result is 0 only when every
            // key ties.
            if (a.IsOnLine == true && b.IsOnLine != true) return -1;
            if (a.IsOnLine != true && b.IsOnLine == true) return 1;
            if (a.GiveEquipCount > b.GiveEquipCount) return -1;
            if (a.GiveEquipCount < b.GiveEquipCount) return 1;

            if (a.UnreadChat > b.UnreadChat) return -1;
            if (a.UnreadChat < b.UnreadChat) return 1;
            if (a.Lv > b.Lv) return -1;
            if (a.Lv < b.Lv) return 1;
            if (a.UserId > b.UserId) return -1;
            if (a.UserId < b.UserId) return 1;
        }
        return 0;
    }

    public void UnReadChatChange(int num)
    {
        // Keeps the total at zero or above, so 2 plus -5 gives 0, and then updates the main badge.
        AllUnReadChat += num;
        if (AllUnReadChat <= 0)
        {
            AllUnReadChat = 0;
        }
        UIMain.shared.SetFriendNoti();
    }

    public int GetUnReadChatCount()
    {
        return AllUnReadChat;
    }

    //-----------------------------------------------------------------------------
    //
    //申请好友列表
    public void updataApplyAGift(JsonData data1, JsonData data2)
    {
        // Rebuilds the request list from two sources: FriendList rows with FColumn 1 and GiftList
        // rows.
        applyAGiftData.Clear();//清空申请记录
        if (data1 != null)
        {
            for (int i = 0; i < data1.Count; i++)
            {
                JsonData dic = data1[i];
                int statue = (int)dic[JalralinConfig.TEServerKey(TESocialParamCode.FColumn, TEPublicParamCode.Data)];
                if (statue == 1)
                {
                    FriendInfo info = newFriendInfoWithData(dic);
                    applyAGiftData.Add(info);
                }
            }
        }
        //其他申请
        if (data2 != null)
        {
            for (int i = 0; i < data2.Count; i++)
            {
                JsonData dic = data2[i];
                int statue = (int)dic[JalralinConfig.TEServerKey(TESocialParamCode.FColumn, TEPublicParamCode.Data)];
                int UnreadCount = (int)dic[JalralinConfig.TEServerKey(TESocialParamCode.UnreadCount, TEPublicParamCode.Data)];
                // GiftList rows are read by named server keys rather than by position.
                int friendId = (int)dic[JalralinConfig.TEServerKey(TEPublicParamCode.MappingKey, TEPublicParamCode.Data)];
                int EquipCount = (int)dic[JalralinConfig.TEServerKey(TESocialParamCode.ReceiveEquipCount, TEPublicParamCode.Data)];

                //--礼物类型
                int GiveGiftCount = (int)dic[JalralinConfig.TEServerKey(TESocialParamCode.GiftCount, TEPublicParamCode.Data)];
                //--赞类型
                int PraiseCount = (int)dic[JalralinConfig.TEServerKey(TESocialParamCode.PraiseCount, TEPublicParamCode.Data)];

                // Copies the equipment count onto the matching friend; UpdateUnReadChat adds to
                // the running total as well as to the friend's own count.
                int index = 0;
                FriendInfo info = GetFriendByID(friendId, ref index);
                if (info != null)
                {
                    info.GiveEquipCount = EquipCount;
                }

                UpdateUnReadChat(friendId, UnreadCount);

                // Only rows with status 0 create requests, and one row can yield two entries, a
                // gift request and a praise request, each with UserId overwritten by the mapped
                // friend id.
                if (statue == 0)//已经通过
                {
                    if (GiveGiftCount > 0)
                    {
                        FriendInfo info1 = newFriendInfoWithData(dic);
                        info1.Kind = (int)TEFriendType.GiftRequestType;
                        info1.UserId = friendId;
                        applyAGiftData.Add(info1);
                    }
                    if (PraiseCount > 0)
                    {
                        FriendInfo info2 = newFriendInfoWithData(dic);
                        info2.Kind = (int)TEFriendType.PraiseReqType;
                        info2.UserId = friendId;
                        applyAGiftData.Add(info2);
                    }
                }
            }
        }

        // Sorted with the same comparer as the friend list.
        applyAGiftData.Sort(compare);
    }


    //刷新好友状态
    public void refreshFriendStatue(int friendID, int statue)
    {
        // Ignored for ids not in the friend list.
        int index = 0;
        FriendInfo info = GetFriendByID(friendID, ref index);
        if (info != null)
        {
            //--修改状态
            info.IsOnLine = (statue == 1);
            // A status of 0 stamps LastTime with the current local server time; any value other
            // than 1 marks the friend offline.
            if (statue == 0)
            {
                info.LastTime = TEServerTimer.Instance().CurrentRecordLocal();
            }
            //--刷新聊天界面
            TEWindow win = TEWindowManager.isOpen(WindowModel.Friend_ChatRoom);
            // Only an open chat room window is told about the change.
            if (win != null)
            {
                win.GetComponent<FriendChatRoom>().WhenFriendStatueChange();
            }
        }

    }
    //刷新好友列表数据
    public void refreshFriendData(JsonData data, int code)
    {
        if (data == null)
            return;

        // code selects the event: acceptance, one of three incoming requests, or deletion; other
        // codes do nothing.
        if (code == (int)TEReturnCode.FRIEND_ACCEPTED)
        {
            // Stops when the accepted user is already a friend, so repeated pushes neither
            // duplicate the entry nor show the message twice.
            for(int i=0;i<friendInfoData.Count;i++)
            {
                FriendInfo f=friendInfoData[i];
                if(f.UserId==(int)data[JalralinConfig.TEServerKey(TESocialParamCode.UserAId, TEPublicParamCode.Data)])
                {
                    return ;
                }
            }



            FriendInfo temp = newFriendInfoWithData(data);
            // Before the initial load the entry is not stored, since backAllFriend rebuilds the
            // list anyway; the message and window refresh still run.
            if (getIsLoadData)
            {
                AddFriend(temp);
            }

            //显示飞字
            TEPublicFunc.AddFlySpriteAndLabel(string.Format(TELocalization.Localize("UIFriend", "60"), temp.Name));
            if (FriendChatRoom.sharde != null)
            {
                FriendChatRoom.sharde.refreshChatRoomFace(temp.UserId);
            }
            if (FriendMeg.sharde != null)
            {
                FriendMeg.sharde.UpdateSelf();
            }
            return;
        }
        //申请操作
        if (code == (int)TEReturnCode.FRIEND_TO_FOLLOW || code == (int)TEReturnCode.FRIEND_TO_FOLLOW1 ||
            code == (int)TEReturnCode.FRIEND_TO_FOLLOW2)
        {
            // Each follow code maps to one request type, and the starting value 1 is always
            // overwritten by one of the three branches.
            int ftpe = 1;
            if (code == (int)TEReturnCode.FRIEND_TO_FOLLOW)
            {
                ftpe = (int)TEFriendType.CommReqType;
            }
            else if (code == (int)TEReturnCode.FRIEND_TO_FOLLOW1)
            {
                ftpe = (int)TEFriendType.GiftRequestType;
            }
            else if (code == (int)TEReturnCode.FRIEND_TO_FOLLOW2)
            {
                ftpe = (int)TEFriendType.PraiseReqType;
            }


            int friendId = (int)data[JalralinConfig.TEServerKey(TESocialParamCode.UserAId, TEPublicParamCode.Data)];
            string friendName = string.Empty;
            // An existing request of the same user and kind is updated in place with the new
            // counters and times, so repeated pushes do not add duplicate rows.
            FriendInfo info = FriendData.Manager().GetApplyListWithKind(friendId, ftpe);
            if (info != null)
            {
                info.PraiseCount = (int)data[JalralinConfig.TEServerKey(TESocialParamCode.PraiseCount, TEPublicParamCode.Data)];
                info.NextGivePraise = (int)data[JalralinConfig.TEServerKey(TESocialParamCode.NextPraiseTime, TEPublicParamCode.Data)];
                info.GiveGiftCount = (int)data[JalralinConfig.TEServerKey(TESocialParamCode.GiftCount, TEPublicParamCode.Data)];
                info.NextGiveGift = (int)data[JalralinConfig.TEServerKey(TESocialParamCode.NextGiftTime, TEPublicParamCode.Data)];
                info.GiveEquipCount = (int)data[JalralinConfig.TEServerKey(TESocialParamCode.ReceiveEquipCount, TEPublicParamCode.Data)];

                friendName = info.Name;
            }
            else
            {
                // A new request is marked online and stored only after the initial load; its name
                // is still used for the message.
                FriendInfo info1 = newFriendInfoWithData(data);
                info1.Kind = ftpe;
                info1.IsOnLine = true;
                if (getIsLoadData)
                {
                    AddApplyAGift(info1);
                }
                friendName = info1.Name;
            }
            if (ftpe == (int)TEFriendType.CommReqType)
            {
                //显示飞字
                TEPublicFunc.AddFlySpriteAndLabel(string.Format(TELocalization.Localize("UIFriend", "61"), friendName));
            }
            else if (ftpe == (int)TEFriendType.GiftRequestType)
            {
                // Gift requests also play a sound, and each request type shows its own localized
                // text.
                TEMusicManger.addMusicEffect(TEAudioType.Function, "base_gift_send", false);
                TEPublicFunc.AddFlySpriteAndLabel(string.Format(TELocalization.Localize("UIFriend", "62"), friendName));
            }
            else if (ftpe == (int)TEFriendType.PraiseReqType)
            {
                TEPublicFunc.AddFlySpriteAndLabel(string.Format(TELocalization.Localize("UIFriend", "79"), friendName));
            }

            if (FriendMeg.sharde != null)
            {
                FriendMeg.sharde.UpdateSelf();
            }
            return;
        }
        //删除
        if (code == (int)TEReturnCode.FRIEND_DELETE)
        {
            // Delete pushes carry the user id in element 0 and the name in element 1, which is
            // used for the message when no local friend matches.
            for (int i = 0; i < friendInfoData.Count; i++)
            {
                FriendInfo info = friendInfoData[i];
                if (info.UserId == (int)data[0])
                {
                    // Removes the friend, every request from them and their free-gift entries,
                    // then closes any open FreeGiftUI window.
                    RemoveFriedn(info);
                    RemoveApplyAGift(info);
                    FreeGiftManger.Manager().removeFreeGiftList(info.UserId);

                    TEPublicFunc.AddFlySpriteAndLabel(string.Format(TELocalization.Localize("UIFriend", "63"), info.Name));
                    if (FriendChatRoom.sharde != null)
                    {
                        FriendChatRoom.sharde.refreshChatRoomFace(info.UserId);
                    }
                    if (FreeGiftUI.shared != null)
                    {
                        TEPublicFunc.CloseWindow(FreeGiftUI.shared.gameObject);
                    }
                    if (FriendMeg.sharde != null)
                    {
                        FriendMeg.sharde.UpdateSelf();
                    }

                    return;
                }
            }
            //找不到本地数据
            TEPublicFunc.AddFlySpriteAndLabel(string.Format(TELocalization.Localize("UIFriend", "64"), (string)data[1]));
        }
    }

    //添加到申请记录
    public bool AddApplyAGift(FriendInfo fr)
    {
        // Adds without checking for an existing entry and always returns true; refreshFriendData
        // checks GetApplyListWithKind first.
        applyAGiftData.Add(fr);
        UIMain.shared.SetFriendNoti();
        return true;
    }
    public bool RemoveApplyAGift(FriendInfo fr)
    {
        // Matches are collected first and removed in a second loop so the list is not changed
        // while it is being walked; requests of every kind from that user are removed.
        List<FriendInfo> temp = new List<FriendInfo>();
        for (int i = 0; i < applyAGiftData.Count; i++)
        {
            FriendInfo info = applyAGiftData[i];
            if (info.UserId == fr.UserId)
            {
                temp.Add(info);

            }
        }
        bool flag = false;
        for (int i = 0; i < temp.Count; i++)
        {
            applyAGiftData.Remove(temp[i]);
            flag = true;
        }
        if (flag)
        {
            // The badge is refreshed only when something was removed.
            UIMain.shared.SetFriendNoti();
        }
        return flag;
    }

    public List<FriendInfo> GetApplyAgift()
    {
        // Returns the internal list, not a copy.
        return applyAGiftData;
    }
    public List<FriendInfo> GetFriendInfoData
    {
        get { return friendInfoData; }
        // The setter swaps in the caller's list, so later lookups and sorts work on it.
        set { this.friendInfoData = value; }
    }
    #endregion

    #region 充值领取礼物
    public void sendChargeGiftByFriend(FriendInfo fInfo, TEServerEvent.ServerEventDelegate del)
    {
        // Builds one FreeGiftInfo per pending gift from this friend, each with type Friend and num
        // 100, so a GiveGiftCount of 3 yields three entries, queued together as one
        // ChargeGiftList.
        List<FreeGiftInfo> data = new List<FreeGiftInfo>();
        for (int i = 0; i < fInfo.GiveGiftCount; i++)
        {
            FreeGiftInfo temp = new FreeGiftInfo();
            temp.FriendID = 0;
            temp.GMID = 0;
            temp.type = (int)TEGainVitType.Friend;
            temp.num = 100;
            data.Add(temp);
        }
        ChargeGiftList chargeGift = new ChargeGiftList();
        chargeGift.info = data;
        _chargeGiftList.Add(chargeGift);

        // No server request is made here; del, when given, is called at once with a locally built
        // response for Friend_ReceiveGift.
        if (del != null)
        {
            del(TEOperationCode.Friend_ReceiveGift, new TEResponse(null, 1, string.Empty));
        }
    }
    //条件领取所有礼物
    public void sendFriendGiftChargeByID(string mId, TEServerEvent.ServerEventDelegate del)
    {
        // Calls del straight away with the same locally built response as sendChargeGiftByFriend;
        // no request is sent and the queue is untouched.
        if (del != null)
        {
            del(TEOperationCode.Friend_ReceiveGift, new TEResponse(null, 1, string.Empty));
        }
    }
    public void ClearChargeList()
    {
        // Empties the queue that sendChargeGiftByFriend fills.
        if (_chargeGiftList != null)
        {
            _chargeGiftList.Clear();
        }
    }
    #endregion
}

//充值自动领取礼物
public class ChargeGiftList
{
    /// <summary>
    /// Gifts queued by one sendChargeGiftByFriend call; the list is created empty so callers can
    /// add to it without a null check.
    /// </summary>
    public List<FreeGiftInfo> info;
    public ChargeGiftList()
    {
        info = new List<FreeGiftInfo>();
    }
}

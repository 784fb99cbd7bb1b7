/*
 * Holds the logged-in player's account state in one shared instance that Manager() creates on
 * first use. Resource counts (res), their caps (maxRes), the login ID, the level cap and
 * SingleMjPro are stored as TEStaticDataManger.EnValue results and read back through DesValue.
 * Profile data is kept unencoded in a PlayerInfo. The setters for fwb, mj, jc and unionFlag also
 * pass the plain value to the TECounterData held by JalralinDirector.dirShared, so that director
 * must exist before they run. The change methods read the old value, write the new one and send a
 * MainPamrmEvent carrying both. The experience and VIP methods walk level tables and carry
 * leftover points forward.
 */
using UnityEngine;
using System;
using System.Linq;
using EldaTix;

public class JalralinAccount
{
    /// <summary>
    /// Created in the constructor. IconID, PlayerName, UserID, Exp and Level read and write
    /// straight through to it.
    /// </summary>
    private PlayerInfo myInfo;

	protected string _UserName;						//用户名
	protected string _Password = null;						//密码
    protected string _NickName = null;						//昵称
    protected string _NickUserName = null;              //昵称(显示在界面上)
	protected string _ServerList = null;					//服务器ID字符串,多个用","连接
	protected Int32 _LoginID = 0;						//玩家的ID
    /// <summary>
    /// Holds the EnValue form. The constructor sets it to 100 through MaxLevel.
    /// </summary>
    protected Int32 _MaxLevel;                      //最大等级

    #region    //资源相关
    /// <summary>
    /// Every slot holds the EnValue form. The getters map 0 fwb, 1 mj, 2 gold, 3 jc, 4 currency and
    /// 5 unionFlag. getResNumBy with an index outside 0..5 throws IndexOutOfRangeException.
    /// </summary>
    protected int[] res = new int[6];// 资源： 0.呼噜币 1.魔晶 2.功勋 3.竞技币 4.钻石 5.军团币
    /// <summary>
    /// maxFwb, maxMj, maxGold and maxJc use slots 0 to 3. Slots 4 and 5 are reached only through
    /// getMaxResNumBy and setMaxResNumBy.
    /// </summary>
    protected int[] maxRes = new int[6];// 资源： 0.呼噜币 1.魔晶 2.功勋 3.竞技币
    /// <summary>
    /// Unencoded copies written by the fwb and mj setters. IsCheat compares the decoded res slot
    /// against them.
    /// </summary>
    private int fwbNotEncrypt = 0;
    private int mjNotEncrypt = 0;
    /// <summary>
    /// Encoded when the field is initialised, so SingleMjPro reads back 30000 as long as DesValue
    /// reverses EnValue.
    /// </summary>
    protected int singleMjPro = TEStaticDataManger.EnValue(30000);
    #endregion

    public JalralinAccount()
    {
        MaxLevel = 100;
        myInfo = new PlayerInfo();
        myInfo.FightTitle = string.Empty;
        myInfo.Ranking = 0;
        myInfo.Faction = string.Empty;
        myInfo.FactionGMID = 0;
    }
    private static JalralinAccount shared = null;
    /// <summary>
    /// Lazily creates the shared instance on the first call and returns that same instance
    /// afterwards. Awake can replace it.
    /// </summary>
    public static JalralinAccount Manager()
    {
        if (shared == null)
        {
            shared = new JalralinAccount();
        }
        return shared;
    }
    #region//账号相关
    public string PlayerUserName
    {
        get { return _UserName; }
        set { _UserName = value; }
    }
    public string PlayerPassword
    {
        get { return _Password; }
        set { _Password = value; }
    }
    public string PlayerNickName
    {
        get { return _NickName; }
        set { _NickName = value; }
    }
    public string PlayerNickUserName
    {
        get { return _NickUserName; }
        set { _NickUserName = value; }
    }
    public int PlayerLoginID
    {
        // Decodes on every get and encodes on every set, so callers only ever see the plain ID.
        get { return TEStaticDataManger.DesValue(_LoginID); }
        set { _LoginID = TEStaticDataManger.EnValue(value); }
    }
    #endregion

    #region 玩家相关参数

    public PlayerInfo MyInfo
    {
        get { return myInfo; }
    }
    #region//资源加密相关参数
    /// <summary>
    /// 呼噜币
    /// </summary>
    public int fwb
    {
        get { return TEStaticDataManger.DesValue(res[0]); }
        // The order is: store the encoded value, report the plain value to the counter, then
        // update the plain copy. If JalralinDirector.dirShared is null, the counter call throws
        // NullReferenceException before the plain copy is updated.
        set
        {
            res[0] = TEStaticDataManger.EnValue(value);
            JalralinDirector.dirShared._teCounter.SetCoinNum(value, "fwb");
            fwbNotEncrypt = value;
        }
    }
    /// <summary>
    /// 魔晶
    /// </summary>
    public int mj
    {
        get { return TEStaticDataManger.DesValue(res[1]); }
        set
        {
            res[1] = TEStaticDataManger.EnValue(value);
            JalralinDirector.dirShared._teCounter.SetCoinNum(value, "mj");
            mjNotEncrypt = value;
        }
    }
    /// <summary>
    /// 钻石
    /// </summary>
    public int currency
    {
        get { return TEStaticDataManger.DesValue(res[4]); }
        // Unlike fwb and mj, this setter only stores the encoded value; nothing is reported to the
        // counter.
        set
        {
            res[4] = TEStaticDataManger.EnValue(value);
        }
    }

    /// <summary>
    /// Kind 1 checks fwb and kind 2 checks mj; any other kind never flags. A flag means the decoded
    /// slot no longer matches the copy the setter wrote. On a flag it increments
    /// JalralinConfig.shared.CheatCount and opens a localized dialog in the current scene.
    /// </summary>
    private void IsCheat(int kind)
    {
        bool isCheat = false;
        switch (kind)
        {
            case 1:
                if (TEStaticDataManger.DesValue(res[0]) != fwbNotEncrypt)
                {
                    isCheat = true;
                }
                break;
            case 2:
                if (TEStaticDataManger.DesValue(res[1]) != mjNotEncrypt)
                {
                    isCheat = true;
                }
                break;
            default:
                break;
        }

        if (isCheat)
        {
            JalralinConfig.shared.CheatCount += 1;
            TEWindowManager.DialogBox(null, TESceneMagBase.GetManager().GetCurrentScene(), TELocalization.Localize("UIPublic", "71"));//改包了！改包了！不给玩了！
        }
    }
    /// <summary>
    /// 金币(玩家日常收入货币)
    /// </summary>
    public int gold
    {
        get { return TEStaticDataManger.DesValue(res[2]); }
        // Stores only the encoded value, with no counter report.
        set { res[2] = TEStaticDataManger.EnValue(value); }
    }
    /// <summary>
    /// 竞技币（不服调武）
    /// </summary>
    public int jc
    {
        get { return TEStaticDataManger.DesValue(res[3]); }
        set
        {
            res[3] = TEStaticDataManger.EnValue(value);
            JalralinDirector.dirShared._teCounter.SetCoinNum(value, "jc");
        }
    }
    /// <summary>
    /// 军团币
    /// </summary>
    public int unionFlag
    {
        get { return TEStaticDataManger.DesValue(res[5]); }
        set
        {
            res[5] = TEStaticDataManger.EnValue(value);
            JalralinDirector.dirShared._teCounter.SetCoinNum(value, "unionFlag");
        }
    }

    /// <summary>
    /// 可存储呼噜币最大数量
    /// </summary>
    public int maxFwb
    {
        get { return TEStaticDataManger.DesValue(maxRes[0]); }
        set { maxRes[0] = TEStaticDataManger.EnValue(value); }
    }
    /// <summary>
    /// 可存储魔晶最大数量
    /// </summary>
    public int maxMj
    {
        get { return TEStaticDataManger.DesValue(maxRes[1]); }
        set { maxRes[1] = TEStaticDataManger.EnValue(value); }
    }
    /// <summary>
    /// 可存储金币最大数量
    /// </summary>
    public int maxGold
    {
        get { return TEStaticDataManger.DesValue(maxRes[2]); }
        set { maxRes[2] = TEStaticDataManger.EnValue(value); }
    }
    /// <summary>
    /// 可存储竞技币最大数量
    /// </summary>
    public int maxJc
    {
        get { return TEStaticDataManger.DesValue(maxRes[3]); }
        set { maxRes[3] = TEStaticDataManger.EnValue(value); }
    }
    public int SingleMjPro
    {
        // Decodes on get and encodes on set, like the other stored numbers.
        get { return TEStaticDataManger.DesValue(singleMjPro); }
        set { singleMjPro = TEStaticDataManger.EnValue(value); }
    }
    #endregion

    #region//玩家信息我的信息管理

    /// <summary>
    /// 角色模型
    /// </summary>
    public int IconID
    {
        get { return myInfo.IconID; }
        set { myInfo.IconID = value; }
    }
    /// <summary>
    /// 玩家名称
    /// </summary>
    public string PlayerName
    {
        get { return myInfo.Name; }
        set { myInfo.Name = value; }
    }
    /// <summary>
    /// 玩家ID
    /// </summary>
    public int UserID
    {
        get { return myInfo.UserID; }
        set { myInfo.UserID = value; }
    }
    /// <summary>
    /// 经验
    /// </summary>
    public Int64 Exp
    {
        // Read-only here. SetExp and GetExp are the writers.
        get { return myInfo.Exp; }
    }
    /// <summary>
    /// 等级
    /// </summary>
    public int Level
    {
        get { return myInfo.Level; }
        set { myInfo.Level = value; }
    }
    /// <summary>
    /// 等级上限
    /// </summary>
    public int MaxLevel
    {
        get { return TEStaticDataManger.DesValue(_MaxLevel); }
        set { _MaxLevel = TEStaticDataManger.EnValue(value); }
    }
    #endregion

    #endregion

    protected void Awake()
    {
        // Points the shared instance at this object, so later Manager() calls return it instead of
        // creating a new one.
        shared = this;
    }
    #region //玩家资源相关

    public int getResNumBy(int index)
    {
        return TEStaticDataManger.DesValue(res[index]);
    }
    public int getMaxResNumBy(int index)
    {
        return TEStaticDataManger.DesValue(maxRes[index]);
    }
    public void setMaxResNumBy(int index, int v)
    {
        // Encodes before storing, so index 0 has the same effect as setting maxFwb.
        maxRes[index] = TEStaticDataManger.EnValue(v);
    }
    #endregion
    #region 经验相关
    /// <summary>
    /// Replaces the experience with xp, then converts it into levels using the PlayerData row for
    /// the next level. For example, at level 5 with 100 needed for level 6 and 150 for level 7, xp
    /// 300 becomes level 6 with 200 left, then level 7 with 50 left. Once Level+1 reaches MaxLevel,
    /// Level is set to the cap and Exp is fixed at that level's requirement. isSendMessage runs
    /// UpLevel for each level gained in the loop. isFristLoad suppresses the ExpEvent.
    /// </summary>
    public void SetExp(int xp, bool isSendMessage, bool isFristLoad = false)
    {
        myInfo.Exp = xp;
        // PlayerData must have a row for every level the loop reaches below the cap.
        while (myInfo.Exp >= PlayerData.Mananger().GetObj(Level + 1).Exp)
        {
            myInfo.Exp -= PlayerData.Mananger().GetObj(Level + 1).Exp;
            if (Level + 1 >= MaxLevel)
            {
                Level = MaxLevel;
                myInfo.Exp = PlayerData.Mananger().GetObj(Level).Exp;
                break;
            }
            Level++;
            if (isSendMessage)
            {
                UpLevel();
            }
        }
        if (!isFristLoad)
        {
            ExpEvent e = new ExpEvent();
            ClientEvent.singleton().sendEvent(EventId.Exp, e);
        }
    }
    public void GetExp(int xp)
    {
        // Adds the gain and then reruns SetExp with messaging on, so each level crossed fires
        // UpLevel and an ExpEvent follows.
        myInfo.Exp += xp;
        SetExp(myInfo.Exp, true, false);
    }

    /// <summary>
    /// 经验升级
    /// </summary>
    private void UpLevel()
    {
        // Runs after Level has already been raised. It broadcasts the new level, shows the hero
        // and level-up effects, reloads the daily donation limits from the new level's row, and
        // reports the level to the counter.
        UpLevelEvent up = new UpLevelEvent(Level);
        ClientEvent.singleton().sendEvent(EventId.UpLevel, up);
        //新英雄提示
        LoadNewHeroEffect.GetInstance.ShowNewHeroEffect();
        UpLevelInfo.Manager().IsUpNotShow = true;
        UpLevelInfo.Manager().ShowUpUI();
        myInfo.DayMaxDonateFWB = PlayerData.Mananger().GetObj(Level).MaxFS;
        myInfo.DayMaxDonateMj = PlayerData.Mananger().GetObj(Level).MaxMJ;
        JalralinDeBuger.Log("level Up,refresh Counter Account");
        JalralinDirector.dirShared._teCounter.SetLv(Level);
    }
    #endregion
    #region VIP相关
    /// <summary>
    /// 获得VIP经验
    /// </summary>
    public void GetVipExp(int exp)
    {
        // Adds the gain first. The requirement is 20 times the exp of the VIP row tempVipLv, and
        // tempVipLv is fixed once, before the loop. For example, at VIP 2 with row 3 exp 50, the
        // need is 1000; VipExp 2500 becomes VIP 3 with 1500 left, then VIP 4 with 500 left.
        // Levelling stops at the row count, and each step sends a VipLv event.
        myInfo.VipExp += exp;
        int lv = myInfo.VipLevel;
        int needVipExp = 0;

        int tempVipLv = lv + 1;
        if (tempVipLv > VIPDataInfo.Instance().GetVIPParamList().Count)
            tempVipLv = VIPDataInfo.Instance().GetVIPParamList().Count;
        while (myInfo.VipExp >= (needVipExp = VIPDataInfo.Instance().GetVIPParam(tempVipLv).exp * 20) && lv < VIPDataInfo.Instance().GetVIPParamList().Count)
        {
            myInfo.VipExp -= needVipExp;
            lv += 1;
            myInfo.VipLevel = lv;
            ClientEvent.singleton().sendEvent(EventId.VipLv, new EventBase());
        }
    }

    /// <summary>
    /// 获取VIP值
    /// </summary>
    public int GetVipItemValue(string keys)
    {
        //check vip validity period
        if (TEServerTimer.Instance().TodayRecord >= myInfo.VipEndTime)
            return 0;

        JalralinLocalConfig _localData = JalralinLocalConfig.Shared();
        JalralinLocalItem item = _localData.GetLocalItem("vip", myInfo.VipLevel.ToString());
        if (item == null)
            return 0;

        return item.GetValue(keys.ToLower(), 0);
    }
    #endregion
    #region 资源相关
    /// <summary>
    /// 购买时判断是否足够
    /// </summary>
    /// <param name="kind">0.功勋币,1.魔晶,2.魄朳,3.竞技,4.钻石</param>
    /// <param name="num">数量</param>
    public bool IsEnough(int kind, int num)
    {
        // Only kind 0 (fwb) and kind 1 (mj) are tested; every other kind answers false.
        switch (kind)
        {
            case 0:
                if (fwb >= num)
                    return true;
                else
                    return false;
            case 1:
                if (mj >= num)
                    return true;
                else
                    return false;
            default:
                return false;
        }
    }

    /// <summary>
    /// 使用呼噜币或魔晶
    /// </summary>
    /// <param name="kind">0.功勋币,1.魔晶</param>
    public void UserMjOrFWB(int kind, int num, string log)
    {
        // num is signed: positive adds and negative spends. Zero returns before any event or log.
        if (num == 0)
            return;

        int oldvalue;
        switch (kind)
        {
            case 0:
                {
                    // fwb is not clamped. Besides the event, the change goes to the counter as
                    // purchase, use and gain entries, and a cost log is sent with the server time
                    // formatted as yyyy-MM-dd HH:mm:ss.
                    oldvalue = fwb;
                    fwb += num;
                    MainPamrmEvent ef = new MainPamrmEvent(oldvalue, fwb);
                    ClientEvent.singleton().sendEvent(EventId.FWB, ef);
                }
                JalralinDirector.dirShared._teCounter.OnPurchase(log, 1, num);
                JalralinDirector.dirShared._teCounter.OnUse(log, 1);
                JalralinDirector.dirShared._teCounter.CounterGetCoin(log, num);
                DateTime tempTime = TEStaticDataManger.Time_UNIXSTAMP(TEServerTimer.Instance().Record);
                TEPHPClient.getInstance().SendScribeFwbCostLogMsg(LoginUI.S_LoginGameInSDKUID, tempTime.ToString("yyyy-MM-dd HH:mm:ss"), JalralinAccount.Manager().UserID.ToString(), JalralinAccount.Manager().Level, num, log, ("server" + TEPhotonClient.getGameServerHost(0)));
                break;
            case 1:
                {
                    oldvalue = mj;
                    mj += num;
                    // mj is clamped only in the direction of the change. With a cap of 100, mj 90
                    // plus 30 becomes 100, and mj 10 minus 30 becomes 0. A clamp runs the mj
                    // setter a second time, so the counter also receives the clamped value.
                    if (num > 0)
                    {
                        if (mj > maxMj)
                            mj = maxMj;
                    }
                    else if (mj < 0)
                    {
                        mj = 0;
                    }
                    MainPamrmEvent ef = new MainPamrmEvent(oldvalue, mj);
                    ClientEvent.singleton().sendEvent(EventId.MJ, ef);
                }
                JalralinDirector.dirShared._teCounter.CounterGetMagicCrystal(log, num);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 用呼噜币兑换魔晶
    /// </summary>
    /// <param name="MjNum">需要的魔晶数量</param>
    /// <param name="Kind">1可以兑换，2不能兑换</param>
    /// <returns>兑换提示信息</returns>
    public string DescResInsu(int MjNum, ref int Kind)
    {
        string str = string.Empty;
        // The shortfall in mj is converted to an fwb price. Kind is set to 1 with a formatted cost
        // message when fwb covers it, otherwise to 2. No resource is changed here.
        int cha = MjNum - JalralinAccount.Manager().mj;
        int changeFWB = ResChangeFWB(cha);
        if (JalralinAccount.Manager().fwb >= changeFWB)
        {
            str = string.Format(TELocalization.Localize("MoneyManager", "1"), changeFWB); //提示消耗呼噜币的信息
            Kind = 1;
        }
        else
        {
            str = TELocalization.Localize("MoneyManager", "2"); //提示无法兑换的信息
            Kind = 2;
        }
        return str;
    }

    /// <summary>
    /// 判断是否可以兑换，呼噜币兑换魔晶
    /// </summary>
    /// <param name="MjNum">兑换资源大于原有资源，表示-1*MjNum-MyResource</param>
    /// <returns>能否兑换</returns>
    public bool ResChange(int MjNum, string log)
    {
        int cha = MjNum - JalralinAccount.Manager().mj;
        int changeFWB = ResChangeFWB(cha);
        // If affordable, it spends all MjNum mj first; the clamp at 0 leaves any shortfall
        // uncovered by mj. It then spends the converted fwb. For example, mj 40, MjNum 100 and a
        // rate of 10 give a price of 6 fwb, with mj ending at 0. When the price is 0, the second
        // call returns immediately.
        if (JalralinAccount.Manager().fwb >= changeFWB)
        {
            JalralinAccount.Manager().UserMjOrFWB(1, -MjNum, log);
            JalralinAccount.Manager().UserMjOrFWB(0, -changeFWB, log);

            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// 用呼噜币兑换魔晶
    /// </summary>
    /// <param name="num">兑换资源大于原有资源，表示-1*MjNum-MyResource</param>
    /// <returns>置换所需魔晶需要的呼噜币</returns>
    public int ResChangeFWB(int num)
    {
        // A zero or negative shortfall costs nothing.
        if (num <= 0)
        {
            return 0;
        }
        // The result is rounded up using the fwb-to-mj rate for the current version zone. For
        // example, a shortfall of 61 at a rate of 10 gives 6.1, which rounds up to 7 fwb.
        return Mathf.CeilToInt(num / (TEProtocol.BaseArrayDef.OneFwbEquipMJ_Ver[(int)TKConfigurationRoot.Shared._verZone] * 1.0f));
    }

    /// <summary>
    /// 购买资源用
    /// </summary>
    public void AppendRes(int MjNum, int FwbNum)
    {
        // Unlike UserMjOrFWB, these amounts are added without clamping or purchase logging. Each
        // nonzero amount sends its own event.
        if (MjNum != 0)
        {
            int oldValue = JalralinAccount.Manager().mj;
            JalralinAccount.Manager().mj += MjNum;
            MainPamrmEvent ef = new MainPamrmEvent(oldValue, JalralinAccount.Manager().mj);
            ClientEvent.singleton().sendEvent(EventId.MJ, ef);
        }

        if (FwbNum != 0)
        {
            int oldValue = JalralinAccount.Manager().fwb;
            JalralinAccount.Manager().fwb += FwbNum;
            MainPamrmEvent ef = new MainPamrmEvent(oldValue, JalralinAccount.Manager().fwb);
            ClientEvent.singleton().sendEvent(EventId.FWB, ef);
        }
    }

    /// <summary>
    /// 下线时重置数值
    /// </summary>
    public void NetOffLineMessage()
    {
        // Writes 0 straight into the stored slots, bypassing the setters, so no counter report and
        // no event is produced.
        Level = 1;//等级置为1级
        for (int i = 0; i < res.Length; i++)
        {
            res[i] = 0;
        }
        for (int i = 0; i < maxRes.Length; i++)
        {
            maxRes[i] = 0;
        }
    }

    /// <summary>
    /// 军团权限判断
    /// </summary>
    /// <param name="kind">判断类型1．所有判断，0．团长判断</param>
    /// <returns >true有相应权限,false无</returns>
    public bool IsFJurisdictionByKind(int kind)
    {
        // Only kind 1 is handled, and any other kind returns false. Post numbers are refreshed
        // first. Post 4 always qualifies. Post 1 qualifies only while nobody holds post 4. All
        // other posts are refused.
        switch (kind)
        {
            case 1:
                {
                    FactionData.Manager().UpdatePostNumber();
                    if (myInfo.FactionPost == 4)
                    {
                        return true;
                    }
                    else if (myInfo.FactionPost == 1)
                    {
                        if (FactionData.Manager().GetPostNumber(4) > 0)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    break;
                }
        }
        return false;
    }
    public void DayDonateMjMax(int num)
    {
        // Raises the union limits in FightManger's fight data, not in myInfo.
        FightManger.getInstance().FightData.UnionMJCostLimit += num;
    }
    public void DayDonateFwbMax(int num)
    {
        FightManger.getInstance().FightData.UnionFwbCostLimit += num;
    }
    /// <summary>
    /// 兑换显示用，不减
    /// </summary>
    public void ChangeMj(int num)
    {
        int oldValue = mj;
        // Unclamped, unlike UserMjOrFWB, and with no counter logging beyond the mj setter.
        mj += num;
        MainPamrmEvent ef = new MainPamrmEvent(oldValue, mj);
        ClientEvent.singleton().sendEvent(EventId.MJ, ef);
    }
    /// <summary>
    /// 兑换显示用，不减
    /// </summary>
    public void ChangeFwb(int num)
    {
        int oldValue = fwb;
        fwb += num;
        MainPamrmEvent ef = new MainPamrmEvent(oldValue, fwb);
        ClientEvent.singleton().sendEvent(EventId.FWB, ef);
    }

    /// <summary>
    /// 兑换显示用，不减
    /// </summary>
    public void ChangeCurrency(int num)
    {
        int oldValue = currency;
        currency += num;
        MainPamrmEvent ef = new MainPamrmEvent(oldValue, currency);
        ClientEvent.singleton().sendEvent(EventId.Currency, ef);
    }
    /// <summary>
    /// 战功
    /// </summary>
    public void ChangeContribute(int num)
    {
        int oldValue = MyInfo.CContribute;
        MyInfo.CContribute += num;
        MainPamrmEvent ef = new MainPamrmEvent(oldValue, MyInfo.CContribute);
        // CContribute moves in both directions, but MContribute only grows, and only on positive
        // changes.
        if (num > 0)
        {
            MyInfo.MContribute += num;
        }
        ClientEvent.singleton().sendEvent(EventId.ContributeChange, ef);
    }
    #endregion
}

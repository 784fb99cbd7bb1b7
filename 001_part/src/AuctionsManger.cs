/*
 * Keeps a client-side copy of the player's own auction listings and sale reports, and carries the
 * network calls that change them. Each public send method calls a TEServerAPI endpoint with a
 * private callback, and most of them first show a wait indicator. Each callback stops the wait
 * and, when responseCode is 1, edits AuctionsList or AuctionsReportList from the response data. It
 * then refreshes the auction UI, but only if that UI is found and active. The single shared
 * instance holds both lists, and _isLoadAuctions decides whether serverMessageWithSells may apply
 * pushed purchase notices to them.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using TEProtocol;
using Object = UnityEngine.Object;

/// <summary>
/// 拍卖信息结构
/// </summary>
public class AuctionsInfo
{
    /// <summary>
    /// Used as the match key when the callbacks remove a listing or change its OverTime.
    /// </summary>
    public int GMID;
    public int SellerID;
    public string SellerName;
    public int GoodPrice;
    public int GoodType;
    public int GoodItem;
    public int GoodPZ;
    public int GoodLevel;
    public string GoodName;
    /// <summary>
    /// Built by parsing index 9 of the listing array, which is itself a JSON string, into a
    /// GoodsInfo.
    /// </summary>
    public GoodsInfo GoodData;
    /// <summary>
    /// Read by the sort as the last tie-breaker and overwritten by AuctionsReOnSellsCalled.
    /// </summary>
    public int OverTime;
}

/// <summary>
/// 拍卖成功后的 交易报告 结构
/// </summary>
public class AuctionsReportInfo
{
    public int GMID;
    public int SellerID;
    public int BuyerID;
    public string BuyerName;
    /// <summary>
    /// Kept as a plain string rather than a GoodsInfo, and formatted directly into the purchase
    /// notice text.
    /// </summary>
    public string GoodData;
    public int GoodPrice;
    public int FinishTime;
}

/// <summary>
/// 拍卖管理
/// </summary>
public class AuctionsManger
{
    /// <summary>
    /// 是否载入玩家拍卖数据成功
    /// 只有为TRUE时，才有能力响应服务器返回消息
    /// </summary>
    private bool _isLoadAuctions;

    //单实例变量
    private static AuctionsManger m_Instance;
    /// <summary>
    /// Sorted with sortAuctionsList after a single listing is added and after a full reload;
    /// removals leave the rest in order.
    /// </summary>
    public List<AuctionsInfo> AuctionsList = new List<AuctionsInfo>();					//拍卖行中玩家的商品列表
    /// <summary>
    /// Fully rebuilt on reload, appended to by purchase notices and shrunk one entry at a time by
    /// AuctionsGetReportCalled.
    /// </summary>
    public List<AuctionsReportInfo> AuctionsReportList = new List<AuctionsReportInfo>();	//拍卖行中玩家的报告列表

    /// <summary>
    /// 构造函数
    /// </summary>
    private AuctionsManger()
    {
    }

    /// <summary>
    /// Comparison for List.Sort that puts higher GoodPZ first, then higher GoodLevel, then higher
    /// GoodPrice, then earlier OverTime; it returns 0 only when all four match. For example, a with
    /// PZ 3 and b with PZ 5 gives 1, so b sorts ahead of a; with those three fields equal, OverTime
    /// 100 against 200 gives -1, so a comes first.
    /// </summary>
    private int sortAuctionsList(AuctionsInfo a, AuctionsInfo b)
    {
        if (a.GoodPZ < b.GoodPZ)     //a品质小于b
        {
            return 1;
        }
        else if (a.GoodPZ > b.GoodPZ)//a品质大于b
        {
            return -1;
        }
        else//a品质等于b
        {
            if (a.GoodLevel < b.GoodLevel)      //a等级小于b
            {
                return 1;
            }
            else if (a.GoodLevel > b.GoodLevel) //a等级大于b
            {
                return -1;
            }
            else//a等级等于b
            {
                if (a.GoodPrice < b.GoodPrice)       //a价格小于b
                {
                    return 1;
                }
                else if (a.GoodPrice > b.GoodPrice)  //a价格大于b
                {
                    return -1;
                }
                else//a价格等于b
                {
                    if (a.OverTime < b.OverTime)     //a时间小于b
                    {
                        return -1;
                    }
                    else if (a.OverTime > b.OverTime)//a时间大于b
                    {
                        return 1;
                    }
                    else//a时间等于b
                    {
                        return 0;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Creates the instance on the first call and returns the same object after that; the
    /// constructor is private, so this is the only way to get one.
    /// </summary>
    public static AuctionsManger getInstance()
    {
        if (m_Instance == null)
        {
            m_Instance = new AuctionsManger();
            return m_Instance;
        }
        else
        {
            return m_Instance;
        }
    }

    /**
    * 玩家想拍卖自己的一个东西时，发送个服务器
    */
    public void sendAuctionsUpShief(GoodsInfo goodsInfo, int price)
    {
        // If DamageData is empty, the value stays 1 and is sent unchanged whatever Part is.
        int damageData = 1;
        if (goodsInfo.DamageData.Count > 0)
        {
            damageData = goodsInfo.DamageData[0];
            // Remaps the first DamageData entry by Part, so the value sent is always 1, 2 or 3.
            // For Part 1, 4 becomes 1 and anything else becomes 2. For Part 2, 2→1, 3→2 and
            // anything else →3. For any other Part, 4→1, 5→2 and anything else →3. For example,
            // Part 2 with a first entry of 3 sends 2.
            switch (goodsInfo.Part)
            {
                case 1:         //近战武器
                    switch (damageData)
                    {
                        case 4: //刺穿(暗)伤害转换到明伤
                            damageData = 1;
                            break;
                        default://斩劈或钝击伤(均强转为斩劈伤)
                            damageData = 2;
                            break;
                    }
                    break;
                case 2:         //防御武器
                    switch (damageData)
                    {
                        case 2: //钝击伤转为暗伤
                            damageData = 1;
                            break;
                        case 3: //斩劈伤转为钝击伤
                            damageData = 2;
                            break;
                        default://刺穿伤转为斩劈伤
                            damageData = 3;
                            break;
                    }
                    break;
                default:        //远程武器
                    switch (damageData)
                    {
                        case 4: //刺穿(暗)伤转为明伤
                            damageData = 1;
                            break;
                        case 5: //钝击伤转为刺穿伤
                            damageData = 2;
                            break;
                        default://斩劈伤转为钝击伤
                            damageData = 3;
                            break;
                    }
                    break;
            }
        }
        // This wait indicator is closed by Wait.stopWait in AuctionsOnSellCalled.
        Wait.startWait(TELocalization.Localize("UIAuctions", "11"));
        TEServerAPI.AuctionsOnSellAPI(JalralinAccount.Manager().UserID, goodsInfo.GMID, goodsInfo.Part, damageData, goodsInfo.PZ, goodsInfo.Lv, goodsInfo.Name, price, AuctionsOnSellCalled);
    }

    /// <summary>
    /// On success, removes the item from the bag, adds the new listing and shows a notice; on
    /// failure, only the server's responseDebug text is shown.
    /// </summary>
    void AuctionsOnSellCalled(TEProtocol.TEOperationCode code, TEResponse response)
    {
        Wait.stopWait(true);
        if (response.responseCode == 1)
        {
            // 删除背包中出售的装备
            int bagID = (int)response.responseData[(byte)TEPublicParamCode.GMID];
            // The server echoes the type under GoodType, and RemoveGoodsByKindFromBag uses it with
            // GMID to pick which bag section to remove from.
            int damageData = (int)response.responseData[(byte)TEAuctionsParamCode.GoodType];
            BagInfo.Manage().RemoveGoodsByKindFromBag(damageData, bagID);

            // 添加进自己的拍卖列表
            string jsonStr = (string)response.responseData[(byte)TEPublicParamCode.ObjectData];
            // The reply is a positional array with indexes 0 to 10, the same layout as each
            // listing entry in AuctionsUserSellsCalled. A change to the field order has to be made
            // in both places.
            JsonData jsonData = JsonMapper.ToObject(jsonStr);

            AuctionsInfo info = new AuctionsInfo();
            info.GMID = (int)jsonData[0];
            info.SellerID = (int)jsonData[1];
            info.SellerName = (string)jsonData[2];
            info.GoodPrice = (int)jsonData[3];
            info.GoodType = (int)jsonData[4];
            info.GoodItem = (int)jsonData[5];
            info.GoodPZ = (int)jsonData[6];
            info.GoodLevel = (int)jsonData[7];
            info.GoodName = (string)jsonData[8];
            info.GoodData = new GoodsInfo(JsonMapper.ToObject((string)jsonData[9]));
            info.OverTime = (int)jsonData[10];

            AuctionsList.Add(info);
            // Re-sorting after the Add keeps the list in sortAuctionsList order for the UI.
            AuctionsList.Sort(sortAuctionsList);

            // 显示出售成功提示
            // 如果存在刷新拍卖行UI
            Transform uiTransform = TESceneMagBase.GetManager().FindUI("Auctions_AuctionsUI");
            if (uiTransform != null)
            {
                AuctionsUI auctionsUI = uiTransform.GetComponent<AuctionsUI>();
                if (auctionsUI != null && auctionsUI.gameObject.activeSelf)
                {
                    auctionsUI.AuctionsOnSellCalled();
                }
            }
            // 显示提示语
            TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIAuctions", "12"));
        }
        else
        {
            // 提示错误信息
            TEPublicFunc.AddFlySpriteAndLabel(response.responseDebug);
        }
    }

    /// <summary>
    /// 玩家想再次查看自己出售的商品时发送
    /// </summary>
    public void sendUserGoodList()
    {
        // 正在等待服务器返回拍卖信息
        _isLoadAuctions = false;
        // No wait indicator is started here, but the callback still calls stopWait. Until a
        // successful reply arrives, _isLoadAuctions stays false, so purchase notices pushed in the
        // meantime are dropped.
        TEServerAPI.AuctionsUserSellsAPI(JalralinAccount.Manager().UserID, AuctionsUserSellsCalled);
    }

    /// <summary>
    /// On a failed reply nothing is shown, both lists keep their old contents and _isLoadAuctions
    /// stays false.
    /// </summary>
    void AuctionsUserSellsCalled(TEProtocol.TEOperationCode code, TEResponse response)
    {
        Wait.stopWait(true);
        if (response.responseCode == 1)
        {
            // 清除以前的拍卖数据
            AuctionsList.Clear();
            // 解析服务器数据
            string jsonStr = (string)response.responseData[(byte)TEPublicParamCode.ObjectData];
            // The payload is a two-element array: element 0 holds the listing entries and element
            // 1 holds the sale report entries.
            JsonData jsonData = JsonMapper.ToObject(jsonStr);
            // 首先解析 出售装备信息
            JsonData dataA = jsonData[0];
            // The list was cleared first, so after this loop it holds exactly the listings the
            // server returned; an empty element 0 leaves it empty.
            for (int i = 0; i < dataA.Count; i++)
            {
                JsonData subDataA = dataA[i];
                AuctionsInfo info = new AuctionsInfo();
                info.GMID = (int)subDataA[0];
                info.SellerID = (int)subDataA[1];
                info.SellerName = (string)subDataA[2];
                info.GoodPrice = (int)subDataA[3];
                info.GoodType = (int)subDataA[4];
                info.GoodItem = (int)subDataA[5];
                info.GoodPZ = (int)subDataA[6];
                info.GoodLevel = (int)subDataA[7];
                info.GoodName = (string)subDataA[8];
                info.GoodData = new GoodsInfo(JsonMapper.ToObject((string)subDataA[9]));
                info.OverTime = (int)subDataA[10];
                AuctionsList.Add(info);
            }
            AuctionsList.Sort(sortAuctionsList);

            // 再次解析 拍卖成功后的交易报告
            AuctionsReportList.Clear();
            // Each report entry is a 7-index array (GMID, SellerID, BuyerID, BuyerName, GoodData,
            // GoodPrice, FinishTime), the same layout read in serverMessageWithSells.
            // _isLoadAuctions becomes true only after both loops finish.
            JsonData dataB = jsonData[1];
            for (int i = 0; i < dataB.Count; i++)
            {
                JsonData subDataB = dataB[i];
                AuctionsReportInfo info = new AuctionsReportInfo();
                info.GMID = (int)subDataB[0];
                info.SellerID = (int)subDataB[1];
                info.BuyerID = (int)subDataB[2];
                info.BuyerName = (string)subDataB[3];
                info.GoodData = (string)subDataB[4];
                info.GoodPrice = (int)subDataB[5];
                info.FinishTime = (int)subDataB[6];
                AuctionsReportList.Add(info);
            }

            // 收到服务器数据，允许响应服务器消息
            _isLoadAuctions = true;

            // 返回成功
            // 如果存在刷新拍卖行UI
            Transform uiTransform = TESceneMagBase.GetManager().FindUI("Auctions_AuctionsUI");
            if (uiTransform != null)
            {
                AuctionsUI auctionsUI = uiTransform.GetComponent<AuctionsUI>();
                if (auctionsUI != null && auctionsUI.gameObject.activeSelf)
                {
                    // The reload refreshes through AuctionUserSellCalled, while the sell,
                    // take-down and re-list callbacks use AuctionsOnSellCalled.
                    auctionsUI.AuctionUserSellCalled();
                }
            }
        }
    }

    /// <summary>
    /// 玩家想领取拍卖物品款项时发送
    /// </summary>
    public void sendCollectReport(int ReportGMID)
    {
        Wait.startWait(TELocalization.Localize("UIAuctions", "13"));
        TEServerAPI.AuctionsGetReportAPI(JalralinAccount.Manager().UserID, ReportGMID, AuctionsGetReportCalled);
    }

    /// <summary>
    /// On success, removes the collected report and credits any amount returned; on failure, it
    /// shows nothing.
    /// </summary>
    void AuctionsGetReportCalled(TEProtocol.TEOperationCode code, TEResponse response)
    {
        Wait.stopWait(true);
        if (response.responseCode == 1)
        {
            // 移除以前的拍卖报告 
            int gmId = (int)response.responseData[(byte)TEPublicParamCode.GMID];
            // Removing inside a foreach only works because break leaves the loop before the
            // enumerator moves on; without the break, the next step would throw
            // InvalidOperationException.
            foreach (AuctionsReportInfo info in AuctionsReportList)
            {
                if (info.GMID == gmId)
                {
                    AuctionsReportList.Remove(info);
                    break;
                }
            }

            // 如果返回的水晶数大于0，提示玩家获得了水晶
            int mj = (int)response.responseData[(byte)3];
            // The amount is read under raw parameter key 3. It is passed to UserMjOrFWB with a
            // first argument of 0 and shown to the player only when positive, so a zero or
            // negative value changes nothing.
            if (mj > 0)
            {
                JalralinAccount.Manager().UserMjOrFWB(0, mj, TELocalization.Localize("UIAuctions", "14"));
                TEPublicFunc.AddFlySpriteAndLabel(string.Format(TELocalization.Localize("UIAuctions", "15"), mj));
            }
            // 如果存在刷新拍卖行UI
            Transform uiTransform = TESceneMagBase.GetManager().FindUI("Auctions_AuctionsUI");
            if (uiTransform != null)
            {
                AuctionsUI auctionsUI = uiTransform.GetComponent<AuctionsUI>();
                if (auctionsUI != null && auctionsUI.gameObject.activeSelf)
                {
                    auctionsUI.AuctionsGetReportCalled();
                }
            }
        }
    }

    /// <summary>
    /// 玩家想重新上架物品时发送
    /// </summary>
    public void sendAuctionUpSell(int AuctionGMID)
    {
        Wait.startWait(TELocalization.Localize("UIAuctions", "16"));
        TEServerAPI.AuctionsUpSellsAPI(JalralinAccount.Manager().UserID, AuctionGMID, AuctionsUpSellCalled);
    }

    /// <summary>
    /// Handles taking a listing down: it drops the listing from AuctionsList and puts the returned
    /// item back into the bag.
    /// </summary>
    void AuctionsUpSellCalled(TEProtocol.TEOperationCode code, TEResponse response)
    {
        Wait.stopWait(true);
        if (response.responseCode == 1)
        {
            // 查找并删除出售列表中的GMID
            int gmId = (int)response.responseData[(byte)TEPublicParamCode.GMID];
            // As with the report removal, the break right after Remove is what keeps this foreach
            // valid.
            foreach (AuctionsInfo info in AuctionsList)
            {
                if (info.GMID == gmId)
                {
                    AuctionsList.Remove(info);
                    break;
                }
            }

            // 重新添加进背包中
            string jsonStr = (string)response.responseData[(byte)TEPublicParamCode.ObjectData];
            JsonData jsonData = JsonMapper.ToObject(jsonStr);

            // An empty JSON reply skips the bag update, but the listing has already been removed
            // from AuctionsList.
            if (jsonData.Count > 0)
            {
                GoodsInfo goodsInfo = new GoodsInfo(jsonData);
                // Num is forced to 1 before the item goes into the bag section chosen by its Part.
                goodsInfo.Num = 1;
                BagInfo.Manage().AddGoodByKind(goodsInfo.Part, goodsInfo);
            }

            // 重新刷新界面
            // 如果存在刷新拍卖行UI
            Transform uiTransform = TESceneMagBase.GetManager().FindUI("Auctions_AuctionsUI");
            if (uiTransform != null)
            {
                AuctionsUI auctionsUI = uiTransform.GetComponent<AuctionsUI>();
                if (auctionsUI != null && auctionsUI.gameObject.activeSelf)
                {
                    auctionsUI.AuctionsOnSellCalled();
                }
            }
            // 显示提示语
            TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIAuctions", "17"));
        }
        else
        {
            // 提示错误信息
            TEPublicFunc.AddFlySpriteAndLabel(response.responseDebug);
        }
    }

    /// <summary>
    /// Asks the server to re-list an existing listing; the reply carries the new OverTime for that
    /// GMID.
    /// </summary>
    public void sendAuctionReOnSell(int AuctionGMID)
    {
        Wait.startWait(TELocalization.Localize("UIAuctions", "18"));
        TEServerAPI.AuctionsReOnSellsAPI(JalralinAccount.Manager().UserID, AuctionGMID, AuctionsReOnSellsCalled);
    }

    void AuctionsReOnSellsCalled(TEProtocol.TEOperationCode code, TEResponse response)
    {
        Wait.stopWait(true);
        if (response.responseCode == 1)
        {
            // The new end time comes from the OverTime parameter key, not from a JSON payload.
            int gmId = (int)response.responseData[(byte)TEPublicParamCode.GMID];
            int overTime = (int)response.responseData[(byte)TEAuctionsParamCode.OverTime];
            // 查找并修改出售列表中的时间
            foreach (AuctionsInfo info in AuctionsList)
            {
                // Only OverTime on the first match is changed, and nothing is done if no listing
                // has that GMID.
                if (info.GMID == gmId)
                {
                    info.OverTime = overTime;
                    break;
                }
            }

            // 重新刷新界面 
            // 如果存在刷新拍卖行UI
            Transform uiTransform = TESceneMagBase.GetManager().FindUI("Auctions_AuctionsUI");
            if (uiTransform != null)
            {
                AuctionsUI auctionsUI = uiTransform.GetComponent<AuctionsUI>();
                if (auctionsUI != null && auctionsUI.gameObject.activeSelf)
                {
                    auctionsUI.AuctionsOnSellCalled();
                }
            }
            // 显示提示语
            TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIAuctions", "12"));
        }
        else
        {
            // 提示错误信息
            TEPublicFunc.AddFlySpriteAndLabel(response.responseDebug);
        }
    }

    /// <summary>
    /// 接收到服务器发送的系统消息时触发此函数
    /// </summary>
    public void serverMessageWithSells(Dictionary<byte, object> serverData)
    {
        // Only Auctions_Buy is handled; every other action code falls to default and is ignored.
        int systemMessageCode = (int)serverData[(byte)TEPublicParamCode.Action];
        switch (systemMessageCode)
        {
            // While _isLoadAuctions is false, a purchase notice is dropped rather than kept for
            // later.
            case (int)TEAuctionsParamCode.Auctions_Buy:// 其他玩家购买了某些物品
                // 里面已经有数据，允许响应服务器的这个消息
                if (_isLoadAuctions)
                {
                    // 移除以前的出售该物品的消息
                    int gmId = (int)serverData[(byte)TEPublicParamCode.GMID];
                    // The sold listing is removed by GMID with the same foreach-plus-break
                    // pattern; if no listing matches, the report is still added.
                    foreach (AuctionsInfo info in AuctionsList)
                    {
                        if (info.GMID == gmId)
                        {
                            AuctionsList.Remove(info);
                            break;
                        }
                    }

                    // 添加进物品的交易报告
                    string jsonStr = (string)serverData[(byte)TEPublicParamCode.ObjectData];
                    JsonData jsonData = JsonMapper.ToObject(jsonStr);

                    // Reads the 7-index report array into a report; it is appended without
                    // sorting.
                    AuctionsReportInfo info2 = new AuctionsReportInfo();
                    info2.GMID = (int)jsonData[0];
                    info2.SellerID = (int)jsonData[1];
                    info2.BuyerID = (int)jsonData[2];
                    info2.BuyerName = (string)jsonData[3];
                    info2.GoodData = (string)jsonData[4];
                    info2.GoodPrice = (int)jsonData[5];
                    info2.FinishTime = (int)jsonData[6];
                    AuctionsReportList.Add(info2);

                    // 如果存在刷新拍卖行UI
                    Transform uiTransform = TESceneMagBase.GetManager().FindUI("Auctions_AuctionsUI");
                    if (uiTransform != null)
                    {
                        AuctionsUI auctionsUI = uiTransform.GetComponent<AuctionsUI>();
                        if (auctionsUI != null && auctionsUI.gameObject.activeSelf)
                        {
                            auctionsUI.AuctionUserSellCalled();
                        }
                    }

                    // 显示提示语
                    string message = string.Format(TELocalization.Localize("UIAuctions", "39"), info2.BuyerName, info2.GoodData);
                    // The notice text is formatted from BuyerName and the raw GoodData string.
                    TEPublicFunc.AddFlySpriteAndLabel(message);
                }
                break;
            default:// 其他消息不作回应
                break;
        }
    }

    /// <summary>
    /// 用户下线时所需数据对象重置
    /// </summary>
    public void NetOffLineMessage()
    {
        // Clearing the flag and both lists on logout means pushed notices are ignored until the
        // next successful sendUserGoodList reload.
        _isLoadAuctions = false;
        if (AuctionsList != null) AuctionsList.Clear();
        if (AuctionsReportList != null) AuctionsReportList.Clear();
    }

}

/*
 * Drives a currency-purchase window made of a first-recharge reward strip and a scrolling list
 * with one month-card row followed by one row per pay option. InstanceSelf publishes the static
 * instance and calls UpdateSelf. UpdateSelf draws the first-recharge strip at once, then asks
 * BuyCoinManger for the pay list, with RefreshExchange as the reply callback. RefreshExchange
 * caches the pay list and month-card status and sizes the wrap content, which calls UpdateItems
 * for each row it shows. The click handlers map a button name back to a row or reward index, then
 * send purchase or claim messages and log the action.
 */
using UnityEngine;
using System.Collections.Generic;
using EldaTix;

public class UIResBuy : JalralinUICtrl
{
    /// <summary>
    /// Set in InstanceSelf, so it refers to whichever instance initialized last.
    /// </summary>
    public static UIResBuy _instance;

    public UILabel _firstRecharge;
    public GameObject firstRecharge;

	public Transform btnGetRew;

    public Transform rewPanel;
	
	private List<PayParam> payList = new List<PayParam>();
	/// <summary>
	/// Month-card status rows. UpdateItems and OnClickItems read only moon[0] and index into it by
	/// position.
	/// </summary>
	private List<List<int>> moon = new List<List<int>>();
    
    private int firstRecStatue;
    /// <summary>
    /// Starts at -1 so the first SetFirstRecharge call always rebuilds the strip. Later calls
    /// rebuild only when the status value has changed.
    /// </summary>
    private int lastRecStatue = -1;

    public TEWrapContent wrapContent;
	public UIPanel movePanel;
    
    public override void Start()
    {
        base.Start();
    }

    public override void Awake()
    {
        base.Awake();
    }
    public override void OnDisable()
    {
        base.OnDisable();
    }

    public override void OnEnable()
    {
        base.OnEnable();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    public override void SynInspector()
    {
        base.SynInspector();
        // Every reference is found by a fixed child path, so renaming or moving these objects in
        // the hierarchy makes the lookups fail.
        firstRecharge = transform.Find("Camera/FirstRecharge").gameObject;
        btnGetRew = firstRecharge.transform.Find("BtnGetRew");
        rewPanel = firstRecharge.transform.Find("Rew");
        wrapContent = transform.Find("Camera/Move/Itmes").GetComponent<TEWrapContent>(); 
		movePanel = transform.Find("Camera/Move").GetComponent<UIPanel>();
    }

    /// <summary>
    /// 初始化.
    /// </summary>
    public override void InstanceSelf()
    {
        _instance = this;
        UpdateSelf();
    }

    public override void UpdateSelf()
    {
		SetFirstRecharge();
		BuyCoinManger.getInstance().sendRequestPayList(RefreshExchange);
    }
	
	public void RefreshExchange()
	{
		payList = BuyCoinManger.getInstance().ShopPayParamList;
		
		moon = ActivityManger.Instance().MCMoneyStatuesList;
		// Row count is one month-card row plus one row per pay option. For example, 5 pay options
		// give 6 rows, with row 0 the card and rows 1 to 5 mapped to payList[0] to payList[4].
		int index = 1;
		
		if(payList !=null)
		{
			index+= payList.Count;
		}
		
        // The first call creates the pooled items with UpdateItems as the row filler. Later calls
        // only change the row count on the existing items.
        if (wrapContent.GetDicItem.Count < 1)
        {
            wrapContent.CreateItemsList(new Vector2(417, -112), 2, 12, index, UpdateItems);
        }
        else
        {
            wrapContent.RefreshList(index);
        }

        wrapContent.ResetPosition();
	}

    /// <summary>
    /// 设置一下首冲的隐藏
    /// </summary>
    public void SetFirstRecharge()
    {
        firstRecStatue = ActivityManger.Instance().FirstRushGift;
        var sprite = btnGetRew.GetComponent<UISprite>();
        var label = btnGetRew.GetComponentInChildren<UILabel>();
        // FirstExchangeTimes is parsed as a multiplier and shown as a bonus percentage. For
        // example, "2" gives (2-1)*100 = 100 and "1.5" gives 50.
        _firstRecharge.text = string.Format(TELocalization.Localize("BuyResUI", "9"), ((float.Parse(ActivityManger.Instance().FirstExchangeTimes) - 1) * 100));
		
		// The strip is visible for any status below 2.
		firstRecharge.SetActive(firstRecStatue<2);
		
		if(lastRecStatue != firstRecStatue)
		{
	        // Statuses 0 and 1 set the same button text. Only the sprite tint differs, black for 0
	        // and white for 1. Either one shrinks the scroll panel's clip region to leave room for
	        // the strip.
	        if (firstRecStatue == 0 || firstRecStatue == 1)
	        {
				if( firstRecStatue == 0)
				{
				    TEPublicFunc.ButtonColorIndex(label, TELocalization.Localize("UIPublic", "17"), 1);
	                sprite.color = Color.black;
				}else
				{
				    TEPublicFunc.ButtonColorIndex(label, TELocalization.Localize("UIPublic", "17"), 1);
	                sprite.color = new Color(1, 1, 1);
				}
				
	            movePanel.baseClipRegion = new Vector4(0, 0, 834, 386);
				
	            // Entry 0 of the reward list is skipped, so slot i shows list[i+1] and the loop
	            // runs Count-1 times. In each entry, [0] is the reward object, [1] the fallback
	            // icon name, [2] the count and [3] the quality index.
	            var list = ActivityManger.Instance().getRewardList(18001, -1);
	            var length = list.Count - 1;
	            for (int i = 0; i < length; i++)
	            {
					var item = list[i+1];
	                // Reward slots are children named "0", "1", and so on. A missing slot is
	                // cloned from slot "0" under the same parent and keeps its scale.
	                var goods = rewPanel.Find(i.ToString());
	                if (goods == null)
	                {
	                    var t = rewPanel.transform.Find("0");
	                    goods = ((GameObject)Instantiate(t.gameObject)).transform;
	                    goods.parent = t.parent;
	                    goods.name = i.ToString();
	                    goods.localScale = t.localScale;
	                    
	                }
	                
	                // Slots sit 70 units apart starting at x = -80, so the x values run -80, -10,
	                // 60, 130 and onward.
	                int l_x = -80 + i*70;
	                goods.localPosition = new Vector3(l_x, -1f, 0);
	                goods.gameObject.SetActive(true);
					
					// The level passed is 0, so no ID shifting happens here. The goods' own icon
					// replaces the fallback only for IDs from 1001 to 6999.
					GoodsInfo info = getRewardGoodsWithLevel(item[0],0);
					string iconName =item[1].ToString();
					if(info != null)
					{
						if(info.ID > 1000 && info.ID<7000)
							iconName = info.Icon;
					}

	                TEPublicFunc.LoadGoodsByGoodsInfo(goods.Find("icon"),info,iconName,false);
	                var num = goods.Find("num").GetComponent<UILabel>();
	                num.text = "x" + item[2];
					
	                var PinZhi = goods.Find("pz").GetComponent<UISprite>();
	                PinZhi.spriteName = "pz_1";
	                PinZhi.color = HeroInfoMan.GetPZColorByIndex((int)item[3]);
	            }
	        }
	        else
	        {
	            // With no strip shown, the clip region is taller and offset by 47 so the list
	            // fills the freed space.
	            movePanel.baseClipRegion = new Vector4(0, 47, 834, 506);
	        }
			
	        movePanel.GetComponent<UIScrollView>().ResetPosition();
			lastRecStatue = firstRecStatue;
		}
    }
	//获得奖勋物品实体(将部件特殊处理)
	private GoodsInfo getRewardGoodsWithLevel(object rewardObj, int level)
	{
		GoodsInfo goodsObj = null;
		if(rewardObj.GetType().ToString().Equals("GoodsInfo"))
		{
			goodsObj = rewardObj as GoodsInfo;
			if( goodsObj.ID>1000 && goodsObj.ID<7000)
			{
				int goodsId = goodsObj.ID;
				if(level>0)
				{
					// The hundreds digit of the ID picks the step per ten levels. For example, ID
					// 2150 at level 25 has type 1 and becomes 2150 + 2*2 = 2154. Types 2 and 3
					// step by 3, and any other type keeps its ID.
					int atype = goodsObj.ID%1000/100;
					if(atype==1)
					{
						goodsId = goodsId + (level/10)*2;
					}
					else if(atype == 2)
					{
						goodsId = goodsId + (level/10)*3;
					}
					else if(atype == 3)
					{
						goodsId = goodsId + (level/10)*3;
					}
				}
				GoodsInfo goodsInfoo = Local_Goods_Info.Manager().GetObj(goodsId);
				// If the table has no entry for the shifted ID, the original object is returned.
				if(goodsInfoo != null)
				{
					goodsObj = goodsInfoo;
				}
			}
		}
		return goodsObj;		
	}

    public void OnClickGetRew()
    {
        // Status 0 only shows a notice, status 1 sends the claim request, and 2 or above shows a
        // different notice. Whatever the status, the click is logged with the status value
        // appended.
        if (firstRecStatue == 0)
        {
            TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("BuyResUI", "8"));
        }
        else if (firstRecStatue == 1)
        {
            ActivityManger.Instance().sendActivityGetFirstRushRewardMessage();
        }
        else if (firstRecStatue >= 2)
        {
            TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIActivity", "11"));
        }

        JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("TeamBattle", "点击领取首充奖励" + firstRecStatue);
    }

    private void UpdateItems(GameObject item, int index)
    {
        item.name = index.ToString();
        var trs = item.transform;
        var Icon = trs.Find("icon").GetComponent<UISprite>();
        var Name = trs.Find("name").GetComponent<UILabel>();
        var text = trs.Find("text").GetComponent<UILabel>();
        var rmb = trs.Find("rmb").GetComponent<UILabel>();
        var fs = trs.Find("fs").GetComponent<UILabel>();
        GameObject btnget = trs.Find("BtnGet").gameObject;
        // Pooled items are reused across indices, so every visibility flag is reset here before
        // the branch sets its own.
        rmb.gameObject.SetActive(true);
        btnget.SetActive(false);
        text.gameObject.SetActive(firstRecStatue == 0);
        fs.gameObject.SetActive(false);
        if (index <= 0) //月卡
        {
            var l_list = moon[0];
            // Days left is 30 minus element 3, clamped at 0. For example, element 3 = 12 gives 18.
            var day = 30 - l_list[3];
			var get = l_list[4];//领取剩余
            if (day < 0) day = 0;

            // An element 2 of zero or below takes the not-bought branch. The row name then shows
            // element 0 times 30, and element 1 is the price shown.
            if (l_list[2] <= 0) //没买
            {
                var t = string.Format(TELocalization.Localize("BuyResUI", "3"), l_list[0]);
                if (firstRecStatue == 0)
                    t += "\n" + string.Format(TELocalization.Localize("BuyResUI", "11"), l_list[0]);
                
                Name.text = string.Format(TELocalization.Localize("BuyResUI", "2"), l_list[0] * 30);
                text.text = t;
                text.gameObject.SetActive(true);
                float currentPayMoney = BuyCoinManger.getInstance().GetPayMoneyWithLAN(l_list[1]);
                rmb.text = string.Format(TELocalization.Localize("BuyResUI", "1"), currentPayMoney);
                Icon.spriteName = "Sprite_SCLB";
            }
            else //已购买
            {
                rmb.gameObject.SetActive(false);
                btnget.SetActive(true);
                text.gameObject.SetActive(false);
                fs.gameObject.SetActive(true);
                Name.text = string.Format(TELocalization.Localize("BuyResUI", "4"), day);
                Icon.spriteName = "Sprite_SCLB";
                rmb.text = string.Format(TELocalization.Localize("BuyResUI", "1"), l_list[1]);
                fs.text = "x" + l_list[0];

                var l_text = btnget.transform.Find("Label").GetComponent<UILabel>();
                var l_spri = btnget.GetComponent<UISprite>();

				if (l_list[2] > 0)
				{
					// Before the server time reaches element 2, the claim button is black and its
					// effect is removed. From that time on, it turns white and gets the effect.
					if (TEServerTimer.Instance().CurrentRecordLocal() < l_list[2])
					{
						l_text.text = TELocalization.Localize("UIFriend", "73");
						l_spri.color = new Color(0, 0, 0);
        				TEPublicFunc.DestroyButtonEffect(btnget.transform, true);
					}
					else
                    {
						l_text.text = TELocalization.Localize("UIActivity", "9");
                        l_spri.color = new Color(1, 1, 1);
						TEPublicFunc.AppendButtonEffect(btnget.transform, new Vector3(0, 11.9f, 0), new Vector3(152, 84, 0), false);
					}
				}
            }
        }
        else //兑换
        {
            // Row n shows payList[n-1].
            var los = index - 1;
            PayParam info = payList[los];

            if (info == null)
                return;

            Name.text = string.Format(TELocalization.Localize("BuyResUI","6"), info.FWB);
            text.text = string.Format(TELocalization.Localize("BuyResUI","5"), info.Extral);
 			if (info.Extral <= 0) text.gameObject.SetActive(false);
            
             float currentPayMoney = BuyCoinManger.getInstance().GetPayMoneyWithLAN(info.RMB);
            rmb.text = string.Format(TELocalization.Localize("BuyResUI", "1"), currentPayMoney);
            // Icons cycle through Sprite_gmf1 to Sprite_gmf5, and every option from the sixth on
            // reuses gmf5. For example, index 8 gives los 7, which gives Sprite_gmf5.
            int indexName = los + 1;
            if (los > 4)
                indexName = 5;
            Icon.spriteName = string.Format("Sprite_gmf{0}", indexName);
        }
    }

    List<List<object>> _selectedItemsList = new List<List<object>>();
    /// <summary>
    ///更改物品显示按钮
    /// </summary>
    /// <param name="btnname"></param>
    public void BtnSelectItems(string btnname)
    {
        // The button name must be a numeric index into _selectedItemsList. Element 2 of the entry
        // is the quantity.
        int index = int.Parse(btnname);
        List<object> one = _selectedItemsList[index];
        //余出数据
        List<object> _object = new List<object>(one);
        object item = _object[0];
        int Count = (int)one[2];
        string type = item.GetType().ToString();
        if (type == "GoodsInfo")
        {
            //余出数据
            GoodsInfo goodsInfo = (GoodsInfo)item;
            goodsInfo.Num = Count;
            // The Part value picks the popup style: 8, then 4, then 5 to 7, and any other value
            // gets the common popup.
            if (goodsInfo.Part == 8)//兵书
            {
                TEInstanceFunc.Instance().ShowIcon(this.transform, (GoodsInfo)item, Vector3.zero, (int)ShowIconType.BINGSHU, 0.2f);
            }else if (goodsInfo.Part == 4)//装备
            {
                TEInstanceFunc.Instance().ShowIcon(this.transform, (GoodsInfo)item, Vector3.zero, (int)ShowIconType.EQUIPMENT, 0.2f);
            }else if (goodsInfo.Part >= 5 && goodsInfo.Part <=7)//部件
            {
                TEInstanceFunc.Instance().ShowIcon(this.transform, (GoodsInfo)item, Vector3.zero, (int)ShowIconType.PART, 0.2f);
            }
            else
            {
                TEInstanceFunc.Instance().ShowIcon(this.transform, (GoodsInfo)item, Vector3.zero, (int)ShowIconType.COMMON, 0.2f);
            }
        }
        else if (type == "RuneStoneParam" || type == "MagicSparParam" || type == "MagicPotionParam")
        {
            // The description window reads the item from this static field, so the field must be
            // set before the window opens.
            DescInfoUI.s_itemsObject = item;
            TEScene _scene = TESceneMagBase.GetManager().GetCurrentScene();
            TEWindowManager.OpenWindow(_scene,"DescInfo/DescInfoUI", TEWindow.WindowLayer.Dialog,null, WindowModel.Desc_Info);
        }
    }

	/// <summary>
	/// 领取道具按钮，传入button的GameObject
	/// </summary>
	/// <param name="obj">Button.</param>
    public void OnClickItems(GameObject obj)
    {
		int nowTime = TEServerTimer.Instance().CurrentRecordLocal();
        // Button names carry the row index used by UpdateItems, where 0 is the month card.
        int index = int.Parse(obj.name);
        //0代表月卡购买
        if(index ==0)
        {
			List<int> data = ActivityManger.Instance().MCMoneyStatuesList[0];
			int rmb = data[0];
			int fwb = data[1];
			int statue = data[2];			
			// A positive status means the card is already bought, so the click does nothing. A
			// negative status skips the purchase and is only logged.
			if(statue>0)return;	
			if(statue ==0)
			{
				BuyCoinManger.getInstance().sendBuyFWBMessage("0008","wPay",fwb,rmb,true);
				return;
			}
            JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("TeamBattle", "点击购买月卡");
        }
		else if(payList !=null)
		{
			// Pay rows are sent only when the index is within the cached list. The first-recharge
			// counter is also updated while the status is still 0.
			if(index-1 < payList.Count)
			{
				PayParam info = payList[index-1];
				BuyCoinManger.getInstance().sendBuyFWBMessage(info.PayCode,info.PlatformString,info.RMB,info.FWB,true);
				
	            JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("TeamBattle", "点击充值" + info.RMB);
	            if (firstRecStatue == 0)
	            {
	                JalralinDirector.dirShared._teCounter.CounterUserFirstRecharge(info.FWB);
	            }
			}
		}else
		{
			// With no cached pay list, the click requests it again instead of buying.
			BuyCoinManger.getInstance().sendRequestPayList(RefreshExchange);
		}
    }

	/// <summary>
	/// 领取月卡钱币.
	/// </summary>
	/// <param name="btn">Button.</param>
    public void OnClickGetMoon(GameObject btn)
    {
		int nowTime = TEServerTimer.Instance().CurrentRecordLocal();
		// The claim is stamped with the current server time. The pay list is then requested again,
		// so RefreshExchange redraws the rows with the new card state.
		ActivityManger.Instance().sendActivityGetMCRewardMessage(0,nowTime);
		BuyCoinManger.getInstance().sendRequestPayList(RefreshExchange);
        JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("TeamBattle", "点击领取月卡奖励");
    }

    public void OnClickClose()
    {
        CloseUI();
    }

    /// <summary>
    /// 点击里面的物件的弹出详细信息
    /// </summary>
    public void OnClickFRItems(GameObject btn)
    {
        var index = int.Parse(btn.name);
        var l_list = ActivityManger.Instance().getRewardList(18001, -1);
        //余出数据
        object item = new List<List<object>>(l_list)[index + 1][0];
        if (item.GetType().ToString() == "RuneStoneParam")
        {
            DescInfoUI.s_itemsObject = item;
            TEScene _scene = TESceneMagBase.GetManager().GetCurrentScene();
            TEWindowManager.OpenWindow(_scene, "DescInfo/DescInfoUI", TEWindow.WindowLayer.Dialog, null, WindowModel.Desc_Info);
        }
        else if (item.GetType().ToString() == "GoodsInfo")
        {//兵书和装备
            GoodsInfo goInfo = (GoodsInfo)item;
            if (goInfo.Part == 8)//兵书
            {
                TEInstanceFunc.Instance().ShowIcon(this.transform, goInfo, Vector3.zero, (int)ShowIconType.BINGSHU, 0.2f);
            }
            else if (goInfo.Part == 4)//装备
            {
                GameObject nextNode = this.transform.Find("Camera").gameObject;
                // Equipment opens its popup under the Camera child and passes this object with the
                // callback name "SelectDescBack".
                TEInstanceFunc.Instance().ShowIcon(nextNode.transform, goInfo, Vector3.zero, (int)ShowIconType.EQUIPMENT_SELECT, 0.2f, this.gameObject, "SelectDescBack", "");
            }
            else if (goInfo.Part >= 5 && goInfo.Part <= 7)//部件
            {
                TEInstanceFunc.Instance().ShowIcon(this.transform, goInfo, Vector3.zero, (int)ShowIconType.PART, 0.2f);
            }
            else
            {
                TEInstanceFunc.Instance().ShowIcon(this.transform, goInfo, Vector3.zero, (int)ShowIconType.COMMON, 0.2f);
            }
        }
    }
}

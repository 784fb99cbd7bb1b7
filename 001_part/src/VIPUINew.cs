/*
 * Shows the player's VIP status and a horizontally scrolling list of per-level privileges. Awake
 * picks Chinese or English elements, SynInspector finds transforms by path, and InstanceSelf loads
 * the VIPParam list, hooks ShowMiddleItem to list centring and calls UpdateSelf. UpdateSelf
 * decides VIP status from server time, then fills labels, the experience bar and the level digits.
 * It then builds or refreshes the list through UpdateItems and scrolls to the current level. List
 * item i stands for VIP level i+1, and vipChooseLev tracks the centred item so that ChangeVipShow
 * can step from it.
 */
using UnityEngine;

using System.Collections.Generic;
using EldaTix;

public class VIPUINew : JalralinUICtrl
{
	public static VIPUINew _Instance=null;
	public Transform buyButton;
    public Transform vipExp;
	public UISprite levelUpExp_spr;
	public Transform vipLevelpresent;
	public UISprite vipLevelleft;
	public UISprite vipLevelright;
	public TEWrapContent content;	
	public UISprite nowVipLevelLeft;
	public UISprite nowVipLevelRight;
    public UICenterOnChild centerOnChild;
    public GameObject viplevelCN;
    public GameObject viplevelEN;
    public GameObject vipleveldown;
    public UISprite vipleveldownEN;

    /// <summary>
    /// Filled in InstanceSelf; item i of the scrolling list shows entry i.
    /// </summary>
    private List<VIPParam> VIPParamList;
    /// <summary>
    /// Index of the item last centred. ShowMiddleItem updates it and ChangeVipShow reads it.
    /// </summary>
    private int vipChooseLev =0;
	
    public override void Start()
    {
        base.Start();
    }
	public override void OnDisable()
	{
		base.OnDisable();
	}
	public override void OnEnable()
	{
		base.OnEnable();
	}
	
	public override void Awake()
	{
		base.Awake();
		viplevelCN.SetActive(TKConfigurationRoot.Shared._language == GLanguage.CN);
		viplevelEN.SetActive(TKConfigurationRoot.Shared._language == GLanguage.EN);
		vipleveldown.SetActive(TKConfigurationRoot.Shared._language == GLanguage.CN);
		vipleveldownEN.gameObject.SetActive(TKConfigurationRoot.Shared._language == GLanguage.EN);
		// Assigning a Vector2 to localPosition sets z to 0. SynInspector finds BuyVip_btn under
		// vipExp, so with that layout the two shifts cancel for the button, and only the rest of
		// vipExp moves 84 to the right.
		if(TKConfigurationRoot.Shared._language == GLanguage.EN)
		{
			vipExp.localPosition = new Vector2(vipExp.localPosition.x+84f,vipExp.localPosition.y);
			buyButton.localPosition = new Vector2(buyButton.localPosition.x-84f,buyButton.localPosition.y);
		}
	}
	public override void OnDestroy()
	{
		base.OnDestroy();
	}
	
	public override void SynInspector()
	{
		base.SynInspector();
		vipExp=transform.Find("Camera/Layer1/VipData/VipExp");
		buyButton = vipExp.Find("BuyVip_btn");
		levelUpExp_spr = vipExp.transform.Find("Sprite").GetComponent<UISprite>();
		vipLevelpresent=transform.Find("Camera/Layer1/VipData/Sprite_VipLevelNow");
		vipLevelleft=vipLevelpresent.Find("Sprite_left").GetComponent<UISprite>();
		vipLevelright = vipLevelpresent.Find("Sprite_right").GetComponent<UISprite>();
		//==================================================================	
		content=transform.Find("Camera/VipList/Items").GetComponent<TEWrapContent>();	
		nowVipLevelLeft=transform.Find("Camera/PublicBG/SPrite_VipLevel/LevelNumber_left").GetComponent<UISprite>();
		nowVipLevelRight=nowVipLevelLeft.transform.parent.Find("LevelNumber_right").GetComponent<UISprite>();
        // centerOnChild lives on the same object as content, and InstanceSelf needs it set.
        centerOnChild = content.GetComponent<UICenterOnChild>();	
	}
	
	public override void InstanceSelf()
	{
        _Instance = this;
		VIPParamList = new List<VIPParam>();
		VIPParamList=VIPDataInfo.Instance().GetVIPParamList();
        // Each time the list centres an item, ShowMiddleItem updates the lower level digits and
        // vipChooseLev.
        centerOnChild.onCenter=ShowMiddleItem;
		UpdateSelf();
	}
	public override void UpdateSelf()
	{
        #region VIP是否可以进入
        bool IsVip = true;
        // VIP status ends at VipEndTime itself, so equal times count as not VIP.
        if (TEServerTimer.Instance().TodayRecord >= JalralinAccount.Manager().MyInfo.VipEndTime)
        {
            IsVip = false;
        }

        buyButton.gameObject.SetActive(!IsVip);
        // The Chinese level sprite is shown only for a VIP, while the English level digit is set
        // through viplevelEN further down.
        vipLevelpresent.gameObject.SetActive(IsVip&&TKConfigurationRoot.Shared._language==GLanguage.CN);
        #endregion

        #region 国际化
        TEPublicFunc.FillLabel(vipExp, "BuyVip_btn/Label", TELocalization.Localize("VIP", "1"));
        TEPublicFunc.FillLabel(vipExp.parent, "Label_NotVip", TELocalization.Localize("VIP", "2"),!IsVip);
        TEPublicFunc.FillLabel(vipExp, "Label_ vipPrivilege", TELocalization.Localize("VIP", "3"));
        TEPublicFunc.FillLabel(vipExp.parent, "Label_Level", TELocalization.Localize("VIP", "5"));
        TEPublicFunc.FillLabel(vipExp, "Label_Level/Label_Exp", TELocalization.Localize("VIP", "6"));
        // Integer division by 86400 truncates, so a difference of 200000 gives 2. For a non-VIP
        // the result is zero or negative, but IsVip is false for this label.
        int TimeSpan = (JalralinAccount.Manager().MyInfo.VipEndTime - TEServerTimer.Instance().TodayRecord) / 86400;
        TEPublicFunc.FillLabel(vipExp, "Time-lbl", string.Format(TELocalization.Localize("VIP", "23"), TimeSpan), IsVip);

        #endregion


        // Stays 0 for a non-VIP, and in that case the experience bar, the labels and the digits
        // below are left as they were.
        int Vip_Level = 0;
        int VipParamListCount = VIPDataInfo.Instance().GetVIPParamList().Count;
        if (IsVip)
        {
            Vip_Level = JalralinAccount.Manager().MyInfo.VipLevel;
            VIPParam _VIPParam=null;
            // At or past the last configured level, the last entry is used and the max-level text
            // is shown instead of a remaining amount.
            if (Vip_Level >= VipParamListCount)
            {
                _VIPParam = VIPDataInfo.Instance().GetVIPParam(VipParamListCount);
                TEPublicFunc.FillLabel(vipExp, "Attention_lbl", TELocalization.Localize("VIP", "7"));
            }
            else 
            {
                _VIPParam = VIPDataInfo.Instance().GetVIPParam(Vip_Level + 1);
                // Stored experience is 20 times the shown value. With exp 50 and VipExp 600, the
                // target is 1000, the remaining amount is 400, the bar fill is 0.6 and the label
                // reads "30/50".
                int exp= _VIPParam.exp*20 - JalralinAccount.Manager().MyInfo.VipExp;
                if(TKConfigurationRoot.Shared._language == GLanguage.EN)
                {
                    // In the English text, the "VIP" plus next-level part is replaced by the
                    // localised name for that level.
                    TEPublicFunc.FillLabel(vipExp, "Attention_lbl", string.Format(TELocalization.Localize("VIP", "13"), exp,(Vip_Level+1))
                                       .Replace(string.Format("VIP{0}",(Vip_Level+1)),TELocalization.Localize("UIActivity","105_"+(Vip_Level+1))));

                }
                else if(TKConfigurationRoot.Shared._language == GLanguage.CN)
                {
                    TEPublicFunc.FillLabel(vipExp, "Attention_lbl", string.Format(TELocalization.Localize("VIP", "13"), exp,(Vip_Level+1)));
                }
            }
            levelUpExp_spr.fillAmount = JalralinAccount.Manager().MyInfo.VipExp * 1f / (_VIPParam.exp*20);
            TEPublicFunc.FillLabel(vipExp, "Exp_lbl", string.Empty + (int)(JalralinAccount.Manager().MyInfo.VipExp * 1f / 20) + "/" + _VIPParam.exp);

            // The English panel shows the level as a single sprite named after the whole level
            // number.
            var ss=viplevelEN.transform.Find("LevelNumber").GetComponent<UISprite>();
            ss.spriteName = "num" + Vip_Level;
            ShowVipSprByVipLev(Vip_Level, vipLevelleft,vipLevelright);
            ShowVipSprByVipLev(Vip_Level, nowVipLevelLeft,nowVipLevelRight);
        }


		// Items are created once through CreateItemsList, with UpdateItems as the fill callback.
		// Later calls only refresh the count.
		if(content.GetDicItem.Count>0)
		{
            content.RefreshList(VIPParamList.Count);
		}
		else
		{
            content.CreateItemsList(new Vector2(550, 0), 3, VIPParamList.Count, UpdateItems);
		}
        ResetPosition();
	}

    /// <summary>
    /// Level n is shown by item n-1, so the list is reset to item 2 for a level 3 player. Level 0
    /// uses the default position.
    /// </summary>
    private void ResetPosition()
    {
        if (JalralinAccount.Manager().MyInfo.VipLevel > 0)
        {
            content.ResetPosition(JalralinAccount.Manager().MyInfo.VipLevel - 1);
        }
        else 
        {
            content.ResetPosition();
        }
    }
	
	/// <summary>
	/// Builds two columns, with privilege names on the left and values on the right, adding only
	/// entries whose value is above zero. Privileges without a value still append a blank line to
	/// the right column, so each value stays beside its name.
	/// </summary>
	private void UpdateItems(GameObject item, int index)
	{
		// ShowMiddleItem parses this name back to the index.
		item.name=index.ToString();
        VIPParam _vipParam = VIPParamList[index];
		UILabel newVAL= item.transform.Find("Labels/right_lbl").GetComponent<UILabel>();
		UILabel oldVAL=item.transform.Find("Labels/left_lbl").GetComponent<UILabel>();
		
		string Title="";
		string Content="";
		
		if(_vipParam.token>0)
		{
			Title+=TELocalization.Localize("VIP", "4")+"\n";
			Content+=string.Format(TELocalization.Localize("VIP","8"),_vipParam.token)+"\n";
		}
		
		if(_vipParam.rareDrop>0)
		{
			Title+=TELocalization.Localize("VIP", "15")+"\n";
			Content+="\n";
		}

        if(_vipParam.Sweep>0)
        {
            Title += TELocalization.Localize("VIP", "25") + "\n";
            Content += "\n";
        }
		
		if(_vipParam.friendNum>0)
		{
			Title+=TELocalization.Localize("VIP", "16")+"\n";
			Content+=string.Format(TELocalization.Localize("VIP","9"),_vipParam.friendNum)+"\n";
		}
		
		
		if(_vipParam.plunderUp>0)
		{
			Title+=TELocalization.Localize("VIP", "17")+"\n";
			// Percentages are stored scaled by 100, so a plunderUp of 1500 is formatted as 15.
			Content+=string.Format(TELocalization.Localize("VIP","10"),_vipParam.plunderUp*0.01f)+"\n";
		}


		
		if(_vipParam.producter>0)
		{
			Title+=TELocalization.Localize("VIP", "18")+"\n";
			Content+=string.Format(TELocalization.Localize("VIP","14"),_vipParam.producter*0.01f)+"\n";
		}
		
		
		if(_vipParam.strength>0)
		{
			Title+=TELocalization.Localize("VIP", "19")+"\n";
			Content+=string.Format(TELocalization.Localize("VIP","9"),_vipParam.strength)+"\n";
		}
		
		
		if(_vipParam.plunderRefresh>0)
		{
			Title+=TELocalization.Localize("VIP", "20")+"\n";
            Content += string.Format(TELocalization.Localize("VIP", "11"), _vipParam.plunderRefresh) + "\n";
		}
	
		if(_vipParam.point>0)
		{
			Title+=TELocalization.Localize("VIP", "21")+"\n";
			Content+=string.Format(TELocalization.Localize("VIP","12"),_vipParam.point)+"\n";
		}
		
		if(_vipParam.strengthBuy>0)
		{
			Title+=TELocalization.Localize("VIP", "22")+"\n";
            Content += string.Format(TELocalization.Localize("VIP", "11"), _vipParam.strengthBuy) + "\n";
		}

        if (_vipParam.buyNum > 0)
        {
            Title += TELocalization.Localize("VIP", "26") + "\n";
            Content += string.Format(TELocalization.Localize("VIP", "9"), _vipParam.buyNum) + "\n"; 
        }

        if (_vipParam.freeName > 0)
        {
            Title += TELocalization.Localize("VIP", "27") + "\n";
            Content += string.Format(TELocalization.Localize("VIP", "11"), _vipParam.freeName) + "\n";
        }
        if (_vipParam.plunderDown > 0)
        {
            Title += TELocalization.Localize("VIP", "28") + "\n";
            Content += string.Format(TELocalization.Localize("VIP", "14"), _vipParam.plunderDown * 0.01f) + "\n";
        }
        if (_vipParam.mjactivities > 0)
        {
            Title += TELocalization.Localize("VIP", "30") + "\n";
            Content += string.Format(TELocalization.Localize("VIP", "11"), _vipParam.mjactivities) + "\n";
        }
        if (_vipParam.fwactivities > 0)
        {
            Title += TELocalization.Localize("VIP", "29") + "\n";
            Content += string.Format(TELocalization.Localize("VIP", "11"), _vipParam.fwactivities) + "\n";
        }


       
		newVAL.text=Content;
		oldVAL.text=Title;
        item.SetActive(true);

		
	}
	
	/// <summary>
	/// The item name is its list index, so index 4 logs and displays level 5. The level sprites are
	/// found by path on every call.
	/// </summary>
	private void ShowMiddleItem(GameObject item)
	{	
		int vipLevel=int.Parse(item.name);

        JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("VIP",string.Format("查看VIP{0}特权",(vipLevel+1)));

        UISprite leftSpr = transform.Find("Camera/Layer1/VipData/Sprite_VipLevedown/Sprite_left").GetComponent<UISprite>();
        UISprite rightSpr = leftSpr.transform.parent.Find("Sprite_right").GetComponent<UISprite>();
        
        vipleveldownEN.spriteName = "num" + (vipLevel + 1);
        ShowVipSprByVipLev(vipLevel+1, leftSpr,rightSpr);

        if (vipLevel != vipChooseLev)
		{
            vipChooseLev = vipLevel;
		}
        
	}
	
	
	private void ShowVipSprByVipLev(int vipLevel, UISprite spLeft, UISprite spRight)
	{
		//修改当前等级显示
		Vector2 rightOldPos= spRight.transform.localPosition;
		// Two-digit levels use a fixed "num1" left digit and the last digit on the right: 12
		// becomes num1 and num2, with the left digit 10 units left of the right one. Single digits
		// hide the right sprite and place the left digit 5 units left of where the right one
		// stands.
		if(vipLevel > 9)
		{
			spRight.gameObject.SetActive(true);
			spLeft.spriteName="num1";
			spRight.spriteName="num"+(vipLevel % 10).ToString();
			spLeft.transform.localPosition = new Vector2(spRight.transform.localPosition.x-10f ,spLeft.transform.localPosition.y);
		}
		else
		{
			spRight.gameObject.SetActive(false);
			spLeft.spriteName="num"+vipLevel.ToString();
			spLeft.transform.localPosition = new Vector2(rightOldPos.x - 5f,spLeft.transform.localPosition.y);
		}
	}

	/////////////////////////按钮事件/////////////////
	public void BtnClose()
	{
		TEPublicFunc.CloseWindow(gameObject);
		
	}
	/*
	 * 购买vip
	 */ 
	public void BtnBuyVip()
	{
		// Closes this panel before opening the activity window, whose open callback selects the
		// buy-VIP kind.
		BtnClose();
		TEScene scene=TESceneMagBase.GetManager().GetCurrentScene();
		TEWindowManager.OpenWindow(scene,"Activity/ActivityUI",
		                           TEWindow.WindowLayer.Window,
		                           backCreateAcitivityCalled,
		                           WindowModel.Activity);
		JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("Vip","点击成为Vip");
		
	}

    /// <summary>
    /// Moves one item left or right from vipChooseLev. It only asks centerOnChild to centre the
    /// item; vipChooseLev changes afterwards through ShowMiddleItem. Any other button name, a left
    /// press at index 0, or no item found for the index leaves the list as it is.
    /// </summary>
    public void ChangeVipShow(string btnName)
    {
        int topLev = VIPDataInfo.Instance().GetVIPParamList().Count;
        GameObject item = null;
        int showLev = 0;
        if (btnName.Equals("Button_left") && vipChooseLev > 0)
        {
            showLev = vipChooseLev - 1;
            item = content.GetItemsByIndex(showLev);
    
        }
        else if (btnName.Equals("Button_right") && vipChooseLev < topLev)
        {
            showLev = vipChooseLev + 1;
            item = content.GetItemsByIndex(showLev);
        }

        if (item != null)
        {
			centerOnChild.CenterOn(item.transform);
        }
           
    }

	//========================被回调是方法======================
	private static void backCreateAcitivityCalled(TEWindow win)
	{
		ActivityUI _win=win.GetComponent<ActivityUI>();		
		_win.UpdateSelfWithIndex((int)ActivityTableData.ACTIVITYKIND.ACTIVITYKIND_BUYVIP,false);
		
	}
}

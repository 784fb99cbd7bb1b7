/*
 * A game-master panel that logs an operator in through a PHP endpoint, builds a list of up to five
 * item and count entries, and posts it as an award to one player ID or to the whole server over a
 * date range. It can also send a system chat message or a forced notice through the server API. A
 * single selection layer serves both the category picker and the item picker: the open buttons set
 * isOpenGoodsType, and cells are filled through UpdateGoodsItems and tableView. BtnSelectIndex
 * stores the choice and rebuilds the item list from local config tables. The web coroutines and
 * the disconnect handlers share _InRequest, which allows one request at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using TEProtocol;

public class AdminUI : JalralinUICtrl {
	
	//主Layer
	public Transform functionLayer;	
	//登陆Layer
	public Transform loginLayer;
	
	//GM功能Table
	public JalralinTable functionTable;
	
	//帐号密码显示
	public UIInput UserNameInput;
	public UIInput PasswordInput;
	
	//物品选择Layer
	public JalralinTable selectGoodTable;
	public UILabel selectGoodTypeLB;
	public UILabel selectGoodsLB;
	public Transform selectIndexLayer;
	
	public TEWrapContent selectLayerTabel;
	
	//"发送物品"的relative数据
	public UIInput GoodsNumInput;
	public UIInput StartTimeInput;
	public UIInput EndTimeInput;
	public UIInput SendIDInput;
	
	//登陆界面有"发送物品通知"的返回lable
	public UIInput GMAttenMessage;
	public UIInput GMForceAttentionID;
	
	/// <summary>
	/// Set when a login or award coroutine starts and cleared when it finishes or the connection
	/// drops; while set, new login and award requests are refused.
	/// </summary>
	private bool _InRequest;
	/// <summary>
	/// Index of the visible child under functionLayer, which is also the highlighted row in
	/// functionTable.
	/// </summary>
	private int _ActionIndex;
	private List<string> _ActionNameList;
	
    //所有可选择的type
    private int _selectGoodTypeIndex;
    /// <summary>
    /// Position of the chosen item inside _selectAddGoodsList, counted in pairs, so its id sits at
    /// index*2 and its name at index*2+1.
    /// </summary>
    private int _selectGoodsIndex;
    
    /// <summary>
    /// Order matters: each position is the category index that refreshAllGoodList branches on.
    /// </summary>
    private List<string> _selectGoodsTypeList;
    /// <summary>
    /// A flat list of id, name pairs for the current category. _selectGoodsList below is a flat
    /// list of id, name, count triples for the entries that will be sent.
    /// </summary>
    private List<object> _selectAddGoodsList;
    
    //发送列表的物品
    private List<object> _selectGoodsList;
	
    /// <summary>
    /// Chooses which list the shared selection layer shows: true for categories, false for items in
    /// the chosen category.
    /// </summary>
    private bool isOpenGoodsType = false;

	public override void Awake ()
	{
		base.Awake();
	}

	public override void Start () {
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
    
    public override void OnDestroy () 
    {
	    base.OnDestroy();
    }

	/// <summary>
	/// Builds the fixed lists and wires the tables before the first UpdateSelf, which clears and
	/// reads those lists and would fail if they were still null.
	/// </summary>
	public override void InstanceSelf()
	{	
		//存功能TALbe，以后可以增加
		_ActionNameList = new List<string>();
		_ActionNameList.Add( "发送物品" );
        _ActionNameList.Add( "管理物品" );
		_ActionNameList.Add( "系统消息" );
		_ActionNameList.Add( "主动提醒" );
		
		_ActionIndex = 0;
		
        _selectGoodsTypeList = new List<string>();
        _selectGoodsTypeList.Add("符石");
        _selectGoodsTypeList.Add("资源");
        _selectGoodsTypeList.Add("符文");
        _selectGoodsTypeList.Add("武器");
        _selectGoodsTypeList.Add("防具");
        _selectGoodsTypeList.Add("饰品");
        _selectGoodsTypeList.Add("材料");
        _selectGoodsTypeList.Add("武器图纸");
        _selectGoodsTypeList.Add("防具图纸");
        _selectGoodsTypeList.Add("饰品图纸");
        _selectGoodsTypeList.Add("灵魂");
        _selectGoodsTypeList.Add("药水");
        _selectGoodsTypeList.Add("天晶");
        _selectGoodsTypeList.Add("符文晶石");
        _selectGoodsTypeList.Add("英雄皮肤");
        
        
		//当前增加物品
        _selectGoodsList = new List<object>();
     	_selectAddGoodsList = new List<object>();
     	     	
        functionTable.listener = this;
        selectGoodTable.listener = this;
    	
    	// Placeholder credentials shown before login; the reconnect and offline handlers blank
    	// them instead.
    	UserNameInput.value = "-1";
		PasswordInput.value = "-1";
    	UpdateSelf();
	}
	
	/**
	 * @brief ::网络断开的回调
	 */
	public override void UINetReConnected(){
		// After a reconnect the operator must log in again, so the credentials are cleared and the
		// login layer covers the panel.
		UserNameInput.value = string.Empty;
		PasswordInput.value = string.Empty;
		loginLayer.gameObject.SetActive(true);
			   
	    UpdateSelf();
	    
	    _InRequest = false;
	    // Stops any pending login or award polling; _InRequest is reset just above because a
	    // stopped coroutine never clears it itself.
	    StopAllCoroutines();
	}
	/// <summary>
	/// Same reset as UINetReConnected, run when the client goes offline.
	/// </summary>
	public override void UINetOffLineMessage(){
		UserNameInput.value = string.Empty;
		PasswordInput.value = string.Empty;
		loginLayer.gameObject.SetActive(true);
			   
	    UpdateSelf();
	    
	    _InRequest = false;
	    StopAllCoroutines();
	}
	
	/**
	 * @brief ::UI所有数据的改动都必须调用这个刷新，控制显示
	 */
	public override void UpdateSelf()
	{
	    // Drops the item choices and pending entries, then returns to the first function page.
	    _selectAddGoodsList.Clear();
    	_selectGoodsList.Clear();
    	
    	DoSwitchAction(0);
    	
    	// -1 means no category is chosen; BtnAddGood rejects adds until BtnSelectIndex sets a real
    	// index.
    	_selectGoodTypeIndex = -1;
    	_selectGoodsIndex = -1;
    	selectGoodTypeLB.text = "物品类型";
    	selectGoodsLB.text = "物品";
    	
    	GoodsNumInput.value = "1";
    	StartTimeInput.value = "0";
    	EndTimeInput.value = "0";
    	// Only a send ID of 0 takes the server-wide path with dates in BtnSendGoodMessage; any
    	// other number is sent as a target ID.
    	SendIDInput.value = "-1";
    	GMForceAttentionID.value = "-1";
    	
    	functionTable.reloadWithResetPos(0,0);
    	selectGoodTable.reloadWithResetPos(0,0);
    	
    	selectIndexLayer.gameObject.SetActive(false);
	}
	
	/**
	 * @brief ::关闭界面
	 */
	public void BtnClose()
	{
		TEPublicFunc.CloseWindow( this.gameObject );
	}
	
	/**
	 * @brief ::登陆管理员
	 */
	public void BtnLoginAdmin()
	{
		string UserName = UserNameInput.value;
		string Password = PasswordInput.value;
	    // Empty name and empty password are checked first, then a pending request, so each case
	    // shows its own message.
	    if( UserName.Length == 0 )
	    {
	        TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize ("FlyWords", "8"));
	        return;
	    }
	    if( Password.Length == 0 )
	    {
	        TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize ("FlyWords", "9"));
	        return;
	    }
	    
	    if( _InRequest == true )
	    {
	        TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize ("FlyWords", "10"));
	        return;
	    }
	    
	    // The waiting overlay is started here and stopped by SendLoginAction once the response
	    // arrives.
	    Wait.startWait( TELocalization.Localize("FlyWords", "11"));
	    StartCoroutine( SendLoginAction(UserName,Password));
	}
	
	/**
	 * @brief ::物品类型选择列表
	 */
	public void BtnSelectGoodType()
	{
	    Debug.Log("count:" + _selectGoodsTypeList.Count);
	    
		isOpenGoodsType = true;
		selectIndexLayer.gameObject.SetActive(true);
		
	    // Cells are created only the first time the layer opens, with UpdateGoodsItems as the fill
	    // callback; later opens only resize the list to the new count.
	    if( selectLayerTabel.GetDicItem.Count < 1 ){
	        selectLayerTabel.CreateItemsList(new Vector2(170, -55),3,15,_selectGoodsTypeList.Count,UpdateGoodsItems);
	    }else{
	        selectLayerTabel.RefreshList(_selectGoodsTypeList.Count);
	    }
	}
	
	/**
	 * @brief ::物品选择列表
	 */
	public void BtnSelectGood()
	{
	    // The item list holds id, name pairs, so half its length is the number of rows.
	    Debug.Log("count:" + _selectAddGoodsList.Count/2);
	    
		isOpenGoodsType = false;
		selectIndexLayer.gameObject.SetActive(true);
		
	    if( selectLayerTabel.GetDicItem.Count < 1 ){
	        selectLayerTabel.CreateItemsList(new Vector2(170, -55),3,15,_selectAddGoodsList.Count/2,UpdateGoodsItems);
	    }else{
	        selectLayerTabel.RefreshList(_selectAddGoodsList.Count/2);
	    }
	}
    
    /// <summary>
    /// Names each cell by its row index so BtnSelectIndex can read it back, then passes a null
    /// table to tableView, which treats null as the selection layer.
    /// </summary>
    void UpdateGoodsItems(GameObject item, int index)
    {
        item.name = index.ToString();
        
        tableView(null,item);
    }
	
	public void BtnSelectIndex()
	{
	    // Expects the clicked button's object name to be a row index; int.Parse throws on any
	    // other name.
	    int index = int.Parse(UIButton.current.gameObject.name);
	    
		if( isOpenGoodsType == true ){
		    _selectGoodTypeIndex = index;
		    selectGoodTypeLB.text = _selectGoodsTypeList[_selectGoodTypeIndex];
			// Rebuilds the item pairs for the new category, then selects its first item. If the
			// category yields no rows, the item label keeps its previous text.
			refreshAllGoodList();
			
		    _selectGoodsIndex = 0;
		    if( _selectAddGoodsList.Count > 0 ){
		        selectGoodsLB.text = (string)_selectAddGoodsList[_selectGoodsIndex*2 + 1];
		    }
		}else{

		    _selectGoodsIndex = index;
		    selectGoodsLB.text = (string)_selectAddGoodsList[_selectGoodsIndex*2 + 1];
		}
		
		BtnCloseSelectIndex();
	}
	
	/**
	 * @brief ::选择物品列表关闭
	 */
	public void BtnCloseSelectIndex()
	{
        selectIndexLayer.gameObject.SetActive(false);
	}
	
	/**
	 * @brief 增加物品
	 */
	public void BtnAddGood()
	{
	    // int.Parse throws on a non-numeric count, so none of the checks below run in that case.
	    int num = int.Parse(GoodsNumInput.value);
	    
	    //判断逻辑
	    if( _selectGoodTypeIndex == -1 ){ //添加类型不存在
	        TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("FlyWords", "12"));
	        return;
	    }
	    // Three list slots per entry, so 15 slots means five entries and the add is refused.
	    if( _selectGoodsList.Count/3 >= 5 )
	    {
	        TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("FlyWords", "13"));
	        return;
	    }
	    if( num == 0 ){
	        TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("FlyWords", "14"));
	        return;
	    }
    
        // If the current category has no items, nothing is added and no message is shown.
        // Inserting at 0, 1 and 2 puts the newest entry first and shifts older entries back by
        // three slots.
        if( _selectAddGoodsList.Count > 0 ){
	        _selectGoodsList.Insert(0,_selectAddGoodsList[_selectGoodsIndex*2]); // 合成物品ID
	        _selectGoodsList.Insert(1,_selectAddGoodsList[_selectGoodsIndex*2 + 1]); // 合成物品名字
        	_selectGoodsList.Insert(2,num);
        	
           	selectGoodTable.reloadWithResetPos(0,0);
	    }
	}
	 
    public void BtnCancelGood()
    {
        // The button's object name is the row index, and rows map to triples in _selectGoodsList.
        int index = int.Parse(UIButton.current.gameObject.name);
        
        // Each removal shifts the next slot down into index*3, so three removals at the same
        // position delete the whole triple; for row 1, slots 3, 4 and 5 go.
        _selectGoodsList.RemoveAt(index*3);
	    _selectGoodsList.RemoveAt(index*3);
	    _selectGoodsList.RemoveAt(index*3);
        
        selectGoodTable.reloadWithResetPos(0,0);
    }
	
    /// <summary>
    /// Maps the category index to a source. Categories 0 and 1 use fixed id and name pairs; the
    /// others read local config tables and filter rows by their fields. A row with no "part" value
    /// is read as part 1.
    /// </summary>
    void refreshAllGoodList()
    {
	    //刷新ItemList
	    _selectAddGoodsList.Clear();
	    
	    if( _selectGoodTypeIndex == 0 ){ //符石
            _selectAddGoodsList.Add(3); 
 		    _selectAddGoodsList.Add("符石");
 		}
        if( _selectGoodTypeIndex == 1 ){ //资源
            _selectAddGoodsList.Add(2); 
 		    _selectAddGoodsList.Add("魔晶"); 
            _selectAddGoodsList.Add(4); 
 		    _selectAddGoodsList.Add("魔尘"); 
            _selectAddGoodsList.Add(1); 
 		    _selectAddGoodsList.Add("经验值"); 
            _selectAddGoodsList.Add(5); 
 		    _selectAddGoodsList.Add("卷轴"); 
 		}
		
        if( _selectGoodTypeIndex == 2 ){ //符文
			var EquipmentList = JalralinLocalConfig.Shared().GetTable("equipment");
			foreach(KeyValuePair<string,JalralinLocalItem> kvp in EquipmentList)
 			{
			    var PartIndex = kvp.Value.GetValue("part",1);
			    if( PartIndex == 11 ){
		            _selectAddGoodsList.Add(kvp.Value.GetValue("id",0)); 
 		            _selectAddGoodsList.Add(kvp.Value.GetValue("name",string.Empty)); 
			    }
 			}
 		}
 		
        if( _selectGoodTypeIndex == 3 || _selectGoodTypeIndex == 4 || _selectGoodTypeIndex == 5){ //武器
			var EquipmentList = JalralinLocalConfig.Shared().GetTable("equipment");
			foreach(KeyValuePair<string,JalralinLocalItem> kvp in EquipmentList)
 			{
			    var PartIndex = kvp.Value.GetValue("part",1);
			    // Categories 3, 4 and 5 map to parts 1, 2 and 3; for example, index 4 keeps rows
			    // whose part is 2.
			    if( PartIndex == 1 + _selectGoodTypeIndex-3 ){
		            _selectAddGoodsList.Add(kvp.Value.GetValue("id",0)); 
 		            _selectAddGoodsList.Add(kvp.Value.GetValue("name",string.Empty) + ",lv:" + kvp.Value.GetValue("lv",1) ); 
			    }
 			}
 		}
 		
 		
 		//装备(其他)
        if( _selectGoodTypeIndex == 6){ //其他
			var EquipmentList = JalralinLocalConfig.Shared().GetTable("equipment");
			foreach(KeyValuePair<string,JalralinLocalItem> kvp in EquipmentList)
 			{
			    var PartIndex = kvp.Value.GetValue("part",1);
			    // Only index 6 reaches this branch, so the test is part == 4.
			    if( PartIndex == 4 + _selectGoodTypeIndex-6 ){
		            _selectAddGoodsList.Add(kvp.Value.GetValue("id",0)); 
 		            _selectAddGoodsList.Add(kvp.Value.GetValue("name",string.Empty)); 
			    }
 			}
 		}
		
        if( _selectGoodTypeIndex == 7 || _selectGoodTypeIndex == 8 || _selectGoodTypeIndex == 9 || _selectGoodTypeIndex == 10 ){ //装备图纸
			var EquipmentList = JalralinLocalConfig.Shared().GetTable("equipment");
			foreach(KeyValuePair<string,JalralinLocalItem> kvp in EquipmentList)
 			{
			    var PartIndex = kvp.Value.GetValue("part",1);
			    // Categories 7 to 10 map to parts 5 to 8. Index 10 labels rows by quality, and the
			    // others label rows by level.
			    if( PartIndex == 5 + _selectGoodTypeIndex-7 ){
		            _selectAddGoodsList.Add(kvp.Value.GetValue("id",0));
		            if( _selectGoodTypeIndex == 10 ){
 		                _selectAddGoodsList.Add(kvp.Value.GetValue("name",string.Empty) + ",qu:" + kvp.Value.GetValue("quality",1)); 
 		            }else{
 		                _selectAddGoodsList.Add(kvp.Value.GetValue("name",string.Empty) + ",lv:" + kvp.Value.GetValue("lv",1)); 
 		            }
			    }
 			}
 		}
		
        if( _selectGoodTypeIndex == 11){ //药水
			var EquipmentList = JalralinLocalConfig.Shared().GetTable("potion");
			foreach(KeyValuePair<string,JalralinLocalItem> kvp in EquipmentList)
 			{
			    // Only potions whose "usetips" value is not the string "null" are listed; a
			    // missing value also defaults to "null" and is skipped.
			    var UseTip = kvp.Value.GetValue("usetips","null");
			    if( UseTip != "null" ){
		            // The id stored for sending is the table id plus 5.
		            _selectAddGoodsList.Add(kvp.Value.GetValue("id",0) + 5); 
 		            _selectAddGoodsList.Add(kvp.Value.GetValue("name",string.Empty)); 
			    }
 			}
 		}
		
        if( _selectGoodTypeIndex == 12){
			var EquipmentList = JalralinLocalConfig.Shared().GetTable("spar");
			foreach(KeyValuePair<string,JalralinLocalItem> kvp in EquipmentList)
 			{
		        // Every row of the "spar" table is listed, with no filter.
		        _selectAddGoodsList.Add(kvp.Value.GetValue("id",0)); 
 		        _selectAddGoodsList.Add(kvp.Value.GetValue("name",string.Empty) + ",lv:" + kvp.Value.GetValue("lv",1) ); 
 			}
 		}
		
        if( _selectGoodTypeIndex == 13){ //附文
			var EquipmentList = JalralinLocalConfig.Shared().GetTable("equipment");
			foreach(KeyValuePair<string,JalralinLocalItem> kvp in EquipmentList)
 			{
			    var PartIndex = kvp.Value.GetValue("part",1);
			    if( PartIndex == 12 ){
		            _selectAddGoodsList.Add(kvp.Value.GetValue("id",0)); 
 		            _selectAddGoodsList.Add(kvp.Value.GetValue("name",string.Empty)); 
			    }
 			}
 		}
		
        if( _selectGoodTypeIndex == 14){ //皮肤
			var EquipmentList = JalralinLocalConfig.Shared().GetTable("skin");
			foreach(KeyValuePair<string,JalralinLocalItem> kvp in EquipmentList)
 			{
			    var SkinID = kvp.Value.GetValue("id",1);
			    // Only skins with an id of 100000 or more are listed; a missing id defaults to 1
			    // and is skipped.
			    if( SkinID >= 100000 ){
		            _selectAddGoodsList.Add(kvp.Value.GetValue("id",0)); 
 		            _selectAddGoodsList.Add(kvp.Value.GetValue("name",string.Empty)); 
			    }
 			}
 		}
    }
    	
	/**
	 * @brief 发送物品邮件，或者奖励
	 */
	public void BtnSendGoodMessage()
	{
	    //判断逻辑
	    if( _selectGoodsList.Count == 0 ){ //添加物品不存在
	        TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("FlyWords", "15"));
	        return;
	    }
	    
	    // The value parsed here decides the path: 0 sends server-wide with dates, and any other
	    // number goes straight to that ID with empty dates.
	    int SendID = int.Parse(SendIDInput.value); // 0：全服 or 玩家ID，邮件增加check
	    
	    int StartTimeInt = int.Parse(StartTimeInput.value); // e.g. :20130702（2013.07.02）, 0表示通过SendID发送
        int EndTimeInt = int.Parse(EndTimeInput.value);   // e.g. :20130703（2013.07.03）, 0表示通过SendID发送
        
        // 转换时间
        string EndTimeString = string.Empty;
        string StartTimeString = string.Empty;
        if( SendID == 0 ){
            // Checks run in order: both dates present, end after start, then each date an
            // eight-digit number.
            if( StartTimeInt == 0 || EndTimeInt == 0 ){
                TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("FlyWords", "16"));
                return;
            }
            if( EndTimeInt <= StartTimeInt ){
                TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("FlyWords", "17"));
                return;
            }
            if( StartTimeInt < 10000000 || StartTimeInt > 99999999 ){
                TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("FlyWords", "18"));
                return;
            }
            // Splits yyyymmdd with no zero padding: 20130702 gives 2013, then 702/100 = 7, then 2,
            // which makes "2013-7-2".
            StartTimeString = "" + StartTimeInt / 10000 + "-"
					                  + (StartTimeInt % 10000) /100  + "-"
                                      + (StartTimeInt % 100);
            if( EndTimeInt < 10000000 || EndTimeInt > 99999999 ){
                TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("FlyWords", "19"));
                return;
            }
            EndTimeString = "" + EndTimeInt / 10000 + "-"
					                  + (EndTimeInt % 10000) /100  + "-"
                                      + (EndTimeInt % 100);
        }
        //将_selectGoodsList转换成string
        string infoString = string.Empty;
        // Only id and count go into the request; names are for display. For the slots [3,"a",10,
        // 2,"b",5], the loop builds "3_10_2_5_", and trimming the last underscore gives
        // "[3_10_2_5]".
        for (int i = 0; i < _selectGoodsList.Count; i+=3){
            infoString += _selectGoodsList[i] + "_" + _selectGoodsList[i+2] + "_";
        }
        if( infoString.Length > 0 ){
	        infoString = "[" + infoString.Substring(0,infoString.Length-1) + "]";
        }
        
		string UserName = UserNameInput.value;
		string Password = PasswordInput.value;
	    // The busy check comes after validation and serialisation, so input errors are reported
	    // even while a request is pending.
	    if( _InRequest == true )
	    {
	        TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("FlyWords", "20"));
	        return;
	    }
	    
	    Wait.startWait( TELocalization.Localize("FlyWords", "21"));
	    StartCoroutine( SendAwardAction(UserName,Password,infoString,StartTimeString,EndTimeString,SendID));
	}

	/**
	 * @brief ::转换功能（选择添加物品）
	 */
    public void BtnSwitchAction(  )
    {
        // Function buttons are named by the index of the page they open.
        int index = int.Parse(UIButton.current.gameObject.name);
	    DoSwitchAction(index);
    }
    
    /// <summary>
    /// Pages are children of functionLayer named "0", "1" and so on. The old page is hidden before
    /// the new one is shown, and a missing child is skipped without error.
    /// </summary>
    void DoSwitchAction( int NewActionIndex )
    {
	    //切换功能界面	
		Transform oldActionLayer = functionLayer.Find(""+_ActionIndex);
	    if( oldActionLayer != null )
	    {
			oldActionLayer.gameObject.SetActive(false);
	    }
	    
	    Transform newActionLayer = functionLayer.Find(""+NewActionIndex);
	    if( newActionLayer != null )
	    {
			newActionLayer.gameObject.SetActive(true);
	    }
		//切换功能界面图标
		_ActionIndex = NewActionIndex;
		// Moves the highlight in the function table to the new page.
		functionTable.ListChangeSelectAction(_ActionIndex);
    }
	
	/**
	 * @brief ::GM发送强制提醒，指定角色
	 */
	public void BtnGMAttentionGift()
	{
        // Sends a forced notice from the logged-in account to the parsed ID; the result is handled
        // in GMSendMessageCalled.
        int ReceiveUserID = int.Parse(GMForceAttentionID.value);
		
		TEServerAPI.GameGMSystemGMAPI(JalralinAccount.Manager().UserID, 
		                              ReceiveUserID,
		                              GMSendMessageCalled );
	}
	                              
	
	/**
	 * @brief ::GM发送系统消息，全服
	 */
	public void BtnGMAttentionMessage()
    {
	    if( GMAttenMessage.value.Length == 0 )
	    {
	        TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("FlyWords", "22"));
	        return;
	    }
	    
	    Wait.startWait(TELocalization.Localize ("FlyWords", "23"));
	    
	    // The NGUI colour tag [ffff00] makes the broadcast text yellow.
	    string MessageContent = "[ffff00] 系统：" + GMAttenMessage.value;
	    TEServerAPI.GameGMSendMessageAPI(JalralinAccount.Manager().UserID,MessageContent,0,GMSendMessageCalled);
	}
	
	/// <summary>
	/// Closes the waiting overlay, then shows a fixed success message for response code 1 or the
	/// server's debug text for any other code.
	/// </summary>
	private void GMSendMessageCalled(TEOperationCode code,TEResponse response){
		Wait.stopWait(true);
		if(response.responseCode == 1 ){
			
			TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize ("FlyWords", "24"));
			
		}else{
			TEPublicFunc.AddFlySpriteAndLabel(response.responseDebug);
		}
	}
	
	/// <summary>
	/// Row counts follow the list layouts: functions one per name, entries per triple, and the
	/// selection layer either per category or per id, name pair.
	/// </summary>
	public override int numberInTableView( JalralinTable table )
	{
	    if( table == functionTable ){
	        return _ActionNameList.Count;
	    }
	    if( table == selectGoodTable ){
	        return _selectGoodsList.Count/3;
	    }
	    if( table == selectLayerTabel )
	    {
	        if( isOpenGoodsType == true ){
	            return _selectGoodsTypeList.Count;
	        }
	        return _selectAddGoodsList.Count/2;
	    }
	    return 0;
	}
	
	/// <summary>
	/// Every table's cells are named by row index; a null table means the selection layer, reached
	/// through UpdateGoodsItems.
	/// </summary>
	public override void tableView( JalralinTable table, GameObject tableCell )
	{
        int index = int.Parse(tableCell.name);
        
	    if ( table == functionTable ){
            UILabel label = (UILabel)tableCell.transform.Find("Title").GetComponent<UILabel>();
            label.text = _ActionNameList[index];
	    }
	    
	    if ( table == selectGoodTable ){
            string good = (string)_selectGoodsList[index*3+1];
            int NeedNum = (int)_selectGoodsList[index*3+2];
            UILabel label = (UILabel)tableCell.transform.Find("Title").GetComponent<UILabel>();
            label.text = (string)good + "(X" + NeedNum + ")" ;
	    }
	    
	    if ( table == null ) //选择物品界面
	    {
	        if( isOpenGoodsType == true ){ //选择界面
	            UILabel label = (UILabel)tableCell.transform.Find("Title").GetComponent<UILabel>();
                label.text = (string)_selectGoodsTypeList[index];
	        }else{ //选择物品界面         
                UILabel label = (UILabel)tableCell.transform.Find("Title").GetComponent<UILabel>();
                label.text = (string)_selectAddGoodsList[index*2+1];
	        }
	    }
	}


	/// <summary>
	/// Posts the credentials with a login flag, then polls once per frame until the request
	/// finishes.
	/// </summary>
	IEnumerator SendLoginAction(string UserName,string Password){
	    _InRequest = true;
	    
	    WWWForm newForm = new WWWForm();
        newForm.AddField("UserName", UserName);  
        newForm.AddField("Password", Password);  
        newForm.AddField("loginCherk", 1);
        
		string localCollecter = TEPhotonClient.getPHPHost() + "touch_2013/game_award_clientSimple.php";
		Debug.Log((object)localCollecter);
		WWW w = new WWW (localCollecter,newForm);
		
        yield return new WaitForEndOfFrame();
        
        while (!w.isDone) {
            yield return new WaitForEndOfFrame();
        }
        
        // Acts on the result only while the flag is still set. A response body of exactly
        // "success" removes the login layer; any other body or error is shown to the operator.
        if( _InRequest ==  true ){
            Wait.stopWait(true);
            _InRequest = false;
            if (w.error !=null) {
                TEPublicFunc.AddFlySpriteAndLabel(w.error);
            }else{
                string statue = w.text;
                if( statue == "success" ){
                    loginLayer.gameObject.SetActive(false);
				}else{
                    TEPublicFunc.AddFlySpriteAndLabel(w.text);
				}
            }
	    }
	}

	/// <summary>
	/// Posts the credentials, game server host, serialised entries, dates and target ID to the same
	/// endpoint, then polls once per frame like SendLoginAction.
	/// </summary>
	IEnumerator SendAwardAction(string UserName,string Password,
	                            string troops,string startTime ,string endTime ,int sendID){
	    _InRequest = true;
	    
		WWWForm newForm = new WWWForm();
        newForm.AddField("UserName", UserName);  
        newForm.AddField("Password", Password);  
        newForm.AddField("serverHost", TEPhotonClient.getGameServerHost(2));  
        newForm.AddField("currentTrops", troops);  
        newForm.AddField("begintime", startTime); 
        newForm.AddField("endtime", endTime); 
        newForm.AddField("sendID", sendID);  
        newForm.AddField("sendTrops", 1);  
        
		string localCollecter = TEPhotonClient.getPHPHost() + "touch_2013/game_award_clientSimple.php";
		WWW w = new WWW (localCollecter,newForm);
		
        yield return new WaitForEndOfFrame();
        
        while (!w.isDone) {
            yield return new WaitForEndOfFrame();
        }
        
        if( _InRequest == true ){
            Wait.stopWait(true);
            _InRequest = false;
            
            if (w.error !=null) {
                TEPublicFunc.AddFlySpriteAndLabel(w.error);
            }else{

                // The response body is always shown. Only an exact "success" then sends a GM
                // notice to sendID with no callback, which is also done when sendID is 0.
                string statue = w.text;
    			TEPublicFunc.AddFlySpriteAndLabel(w.text);
				if(statue == "success" ){
                    TEServerAPI.GameGMSystemGMAPI(JalralinAccount.Manager().UserID, 
			                              sendID,
			                              null );
				}
            }
	    }
	}
}

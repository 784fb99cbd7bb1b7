/*
 * Holds one faction chat entry as plain fields behind get/set properties: sender and target ids,
 * message text, time values, a grid position and an optional goods attachment. Only GoodsStr does
 * more than store its value: setting it parses the JSON text into the GoodsInfo object that the
 * GoodsInfo property returns.
 */
using System;
using LitJson;
using UnityEngine;

public class FactionChatData
{
	private int _GMID = 0;
	private int userId = 0;
	private int targetID = 0;
	private string _goodsStr = null;
	private GoodsInfo _goods = null;
    private string message = null;
	private string time = null;
	private int _sendTime = 0;
	int gridIndex = 0;
	
	public FactionChatData()
	{
	}

	public int GMID
	{
		get {
			return _GMID;
		}                                      
		set {
			_GMID = value;
		}
	}
	
	public int UserId
	{
		get {
			return userId;
		}                                      
		set {
			userId = value;
		}
	}
	
	public int TargetID
	{
		get {
			return targetID;
		}                                      
		set {
			targetID = value;
		}
	}
	
	public string GoodsStr
	{
		get {
			return _goodsStr;
		}                                      
		// The value must be non-null because Equals is called on it. An empty string or "[]"
		// clears the attachment, and any other text is parsed with LitJson into a new GoodsInfo.
		// Setting GoodsInfo directly does not update this string, so the two can differ.
		set {
			_goodsStr = value;
			if(!_goodsStr.Equals("[]"))
			{
				if(_goodsStr.Length > 0)
				{
					_goods = new GoodsInfo(JsonMapper.ToObject(_goodsStr));
				}
				else
				{
					_goods = null;
				}
			}
			else
			{
				_goods = null;
			}
		}
	}
	
	public GoodsInfo GoodsInfo
	{
		get {
			return _goods;
		}                                      
		set {
			_goods = value;
		}
	}
	
	public string Message
	{
		get {
			return message;
		}                                      
		set {
			message = value;
		}
	}
	
	public string Time
	{
		get {
			return time;
		}                                      
		set {
			time = value;
		}
	}
	public int sendTime
	{
		get {
			return _sendTime;
		}                                      
		set {
			_sendTime = value;
		}
	}
	public int GridIndex{
		get{
			return gridIndex;
		}
		set{
			gridIndex =value;
		}
	}
}

/*
 * Holds one limited-time activity entry and turns its raw text fields into display and timing
 * values. Wek is a comma-separated day list that Week turns into localized labels. Ti is a
 * bracketed list of decimal hours that Time formats as clock strings and TimeList turns into
 * seconds. The copy constructor copies every backing field, including level and reward ID.
 */
using System.Collections.Generic;
using LitJson;
using EldaTix;

public class LimitedData
{
	private int id = 0;
	public int ID
	{
		get{return id;}
		set{id = value;}
	}
	
	private string name = string.Empty;
	public string Name
	{
		get{return name;}
		set{name = value;}
	}
	
	private string path = string.Empty;
	public string Path
	{
		get{return path;}
		set{path = value;}
	}
	
	private string img = string.Empty;
	public string Img
	{
		get{return img;}
		set{img = value;}
	}
	
	private int limitnum = 0;
	private int lv = 0;
	private int fbid = 0;
	public int FBid
	{
		get{return fbid;}
		set{fbid = value;}
	}
	
	private string wek = string.Empty;
	public string Wek
	{
		get{return wek;}
		set{wek = value;}
	}
	
	private string week = string.Empty;
	/// <summary>
	/// Week builds a new string on each read. Seven or more entries give an empty string. Otherwise
	/// the label for each token "1"–"7" is appended and other tokens are skipped. For example,
	/// "1,3" gives labels "3" then "5".
	/// </summary>
	public string Week
	{
		get{
			string[] strWeek = wek.Split(',');
			week = string.Empty;
			if(strWeek.Length >= 7)
			{
				return week;
			}
			for(int i = 0; i < strWeek.Length; i ++)
			{
				switch (strWeek[i]) {
				case "1":
					week += TELocalization.Localize("LimitedUI", "3");
					break;
				case "2":
					week += TELocalization.Localize("LimitedUI", "4");
					break;
				case "3":
					week += TELocalization.Localize("LimitedUI", "5");
					break;
				case "4":
					week += TELocalization.Localize("LimitedUI", "6");
					break;
				case "5":
					week += TELocalization.Localize("LimitedUI", "7");
					break;
				case "6":
					week += TELocalization.Localize("LimitedUI", "8");
					break;
				case "7":
					week += TELocalization.Localize("LimitedUI", "9");
					break;
				}
			}
			return week;
		}
	}
	
	private string ti = string.Empty;
	
	public string Ti
	{
		get{return ti;}
		set{ti = value;}
	}
	
	private List<string> time = new List<string>();
	public List<string> Time
	{
		get{
			// Time is cached. Once the list is non-empty it is returned unchanged, even if Ti is
			// set again later.
			if(time.Count > 0)
			{
				return time;
			}
			time.Clear();
			if(ti != "null" && ti != string.Empty)
			{
				string[] strTime = ti.Replace("[", string.Empty).Replace("]", string.Empty).Split(',');
				for (int i = 0; i < strTime.Length; i++) {
					// Appending ".0" keeps the second part present. "10.5" becomes "10.5.0", so
					// 5*60/10 = 30 and the result is "10:30". "14" becomes "14.0.0", so 0 becomes
					// "00" and the result is "14:00".
					string[] tmp = (strTime[i] + ".0").Split('.');
					int tmpInt = int.Parse(tmp[1]) * 60 / 10;
					if(tmpInt == 0)
					{
						tmp[1] = tmpInt.ToString() + "0";
					}else{
						tmp[1] = tmpInt.ToString();
					}
					strTime[i] = string.Format("{0}:{1}", tmp[0], tmp[1]);
				}
				time = KGFUtility.ToDynList<string>(strTime);
			}else if(ti == "null")
			{
				time.Add(TELocalization.Localize("LimitedUI", "11"));
			}
			return time;
		}
	}
	
	
	private int rewID = 0;
	public int RewID
	{
		get{return rewID;}
		set{rewID = value;}
	}
	
	private List<int> timeList = new List<int>();
	public List<int> TimeList
	{
		get{
			timeList = new List<int>();
			if(ti == "null" || ti == string.Empty)
			{
				return timeList;
			}
			string[] strTime = ti.Replace("[", string.Empty).Replace("]", string.Empty).Split(',');
			for (int i = 0; i < strTime.Length; i++) {
				// Hours are converted to seconds. "[10.5,14]" gives 37800 and 50400. The list is
				// rebuilt on every read.
				int ts = (int)(float.Parse(strTime[i])*3600);
				timeList.Add(ts);
			}
			return timeList;
		}
	}
	
	public int LimitNum
	{
		get{return limitnum;}
		set{limitnum = value;}
	}
	public int LV
	{
		get{return lv;}
		set{lv = value;}
	}
	public LimitedData()
	{
		id = 0;
		name = string.Empty;
		path = string.Empty;
		img = string.Empty;
		fbid = 0;
		wek = string.Empty;
		ti = string.Empty;
		rewID = 0;
		limitnum = 0;
	}
	public LimitedData(LimitedData data)
	{
		id = data.ID;
		name = data.Name;
		path = data.Path;
		img = data.Img;
		fbid = data.FBid;
		wek = data.Wek;
		ti = data.Ti;
		limitnum = data.LimitNum;
		rewID = data.RewID;
		lv = data.LV;
	}
}

/// <summary>
/// Holds one spar instance as the client sees it: its database ID, table ID, the ID of the user it
/// is equipped on, and the stats of its current level. Setting ID pulls that level's row from
/// MagicSparManger through GetSparParam and, below the level cap, also the next row for NextEffect
/// and NextDescribe. Numeric stats pass through TEStaticDataManger.EnValue when stored and through
/// DesValue when read, so callers only handle plain numbers.
/// </summary>
public class MagicSparInfo
{
	private int _dbID = -1;
	private int _id = -1;
	public int _userID = -1;
	private int _icon;
	private string _name;
	private string _describe;
	private int _quality;
	private int _type;
	private int _lv;
	private int _lvUpCost;
	private int _resloveGet;
	private int _effect;
	private int _nextEffect;
	private string _nextDescribe;	

	public MagicSparInfo()
	{
		_dbID = -1;
		_id = -1;
		_userID = -1;
	}

	public int DBID
	{
		set
		{
			_dbID = value;
		}
		get
		{
			return _dbID;
		}
	}

	public int ID 
	{
		set
		{
			_id = value;
			// Callers set DBID first, then ID, which triggers the table load, then userID, which
			// the refresh does not touch.
			refreshSparData();
		}
		get
		{
			return _id;
		}
	}

	public int Effect 
	{
		set
		{
			_effect = TEStaticDataManger.EnValue(value);
		}
		get
		{
			return TEStaticDataManger.DesValue(_effect);
		}
	}

	public int NextEffect 
	{
		set
		{
			_nextEffect = TEStaticDataManger.EnValue(value);
		}
		get
		{
			return TEStaticDataManger.DesValue(_nextEffect);
		}
	}

	public string NextDescribe
	{
		get
		{
			return _nextDescribe;
		}
		set
		{
			_nextDescribe = value;
		}
	}

	public int userID
	{
		set
		{
			_userID = TEStaticDataManger.EnValue(value);
		}
		get
		{
			return TEStaticDataManger.DesValue(_userID);
		}
	}
	
	public int icon
	{
		set 
		{
			_icon = TEStaticDataManger.EnValue(value);
		}
		get
		{
			return TEStaticDataManger.DesValue(_icon);
		}
	}
	
	public string name
	{
		set 
		{
			_name = value;
		}
		get
		{
			return _name;
		}
	}
	
	public string describe
	{
		set 
		{
			_describe = value;
		}
		get
		{
			return _describe;
		}
	}
	
	public int quality
	{
		set 
		{
			_quality = TEStaticDataManger.EnValue(value);
		}
		get
		{
			return TEStaticDataManger.DesValue(_quality);
		}
	}
	
	public int type
	{
		set 
		{
			_type = TEStaticDataManger.EnValue(value);
		}
		get
		{
			return TEStaticDataManger.DesValue(_type);
		}
	}
	
	public int LV
	{
		set 
		{
			_lv = TEStaticDataManger.EnValue(value);
		}
		get
		{
			return TEStaticDataManger.DesValue(_lv);
		}
	}
	
	public int LvUpCost
	{
		set 
		{
			_lvUpCost = TEStaticDataManger.EnValue(value);
		}
		get
		{
			return TEStaticDataManger.DesValue(_lvUpCost);
		}
	}
	
	public int ResloveGet
	{
		set 
		{
			_resloveGet = TEStaticDataManger.EnValue(value);
		}
		get
		{
			return TEStaticDataManger.DesValue(_resloveGet);
		}
	}

	private void refreshSparData()
	{
		// IDs of zero or below, such as the constructor's -1, skip the lookup and leave every stat
		// unchanged.
		if(ID > 0)
		{
			MagicSparParam magicSparParam = MagicSparManger.getInstance().GetSparParam(ID);
			icon = magicSparParam.icon;
			name = magicSparParam.name;
			describe = magicSparParam.describe;
			quality = magicSparParam.quality;
			type = magicSparParam.type;
			LV = magicSparParam.lv;
			LvUpCost = magicSparParam.lvUpCost;
			ResloveGet = magicSparParam.resloveGet;
			Effect = magicSparParam.effect;
			
			int maxLV = MagicSparManger.getInstance().MaxSparLV;
			// The next level's row is taken to sit at ID + 1. With MaxSparLV 10, a level-10 spar
			// gives 11 > 10, so LvUpCost becomes -1 to mark the cap, and NextEffect and
			// NextDescribe keep whatever they held before.
			if(LV + 1 > maxLV)
			{
				LvUpCost = -1;
			}
			else
			{
				MagicSparParam nextLVSparParam = MagicSparManger.getInstance().GetSparParam(ID + 1);
				NextEffect = nextLVSparParam.effect;
				NextDescribe = nextLVSparParam.describe;
			}
		}
	}
}

/// <summary>
/// Holds one row of the spar level table, read from the local "spar" config by
/// MagicSparManger.LoadSparParam and cached there per ID. Numeric fields are stored through
/// TEStaticDataManger.EnValue and read back through DesValue, so readers get plain values.
/// </summary>
public class MagicSparParam
{
	private int _id;     //天晶ID
	private int _icon;     //天晶图标
	private string _name;     //天晶名
	private string _describe;     //描述
	private int _quality;     //天晶品质
	private int _type;     //天晶类型
	private int _lv;     //天晶等级
	private int _lvUpCost;     //升级消耗的经验
	private int _resloveGet;     //分解此天晶所能获得的经验
	private int _effect;     //天晶能发挥出的效果量

	/// <summary>
	/// LoadSparParam never assigns id; rows are found by the cache's dictionary key instead.
	/// </summary>
	public int id
	{
		set 
		{
			_id = TEStaticDataManger.EnValue(value);
		}
		get
		{
			return TEStaticDataManger.DesValue(_id);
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
	
	public int lv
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
	
	/// <summary>
	/// Filled from the config key "exp1"; MagicSparInfo overwrites its copy with -1 at the level
	/// cap.
	/// </summary>
	public int lvUpCost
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

	public int resloveGet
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
	
	/// <summary>
	/// Taken from "number", or from "percent" when "number" gives 0.
	/// </summary>
	public int effect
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
}

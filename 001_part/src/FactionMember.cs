/// <summary>
/// Holds one faction member's roster entry. UserID, Level, IconID, MContribute and LastOnLineTime
/// keep in their backing fields what TEStaticDataManger.EnValue returns, and their getters hand
/// back what DesValue makes of it. Those fields must therefore only be read and written through the
/// properties. PostIndex, IsOnLine, ApplyMessage and Name store their values unchanged.
/// </summary>
public class FactionMember
{
	private int postIndex;

	private bool isOnLine;

	private string applyMessage;

	private int userID;

	private int level;

	private string name;

	private int iconID;

	private int mContribute;

	private int lastOnLineTime;

	public int UserID
	{
		get
		{
			return TEStaticDataManger.DesValue(userID);
		}
		set
		{
			userID = TEStaticDataManger.EnValue(value);
		}
	}

	public int PostIndex
	{
		get
		{
			return postIndex;
		}
		set
		{
			postIndex = value;
		}
	}

	public bool IsOnLine
	{
		get
		{
			return isOnLine;
		}
		set
		{
			isOnLine = value;
		}
	}

	public string ApplyMessage
	{
		get
		{
			return applyMessage;
		}
		set
		{
			applyMessage = value;
		}
	}

	public int Level
	{
		get
		{
			return TEStaticDataManger.DesValue(level);
		}
		set
		{
			level = TEStaticDataManger.EnValue(value);
		}
	}

	public string Name
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
		}
	}

	public int IconID
	{
		get
		{
			return TEStaticDataManger.DesValue(iconID);
		}
		set
		{
			iconID = TEStaticDataManger.EnValue(value);
		}
	}

	public int MContribute
	{
		get
		{
			return TEStaticDataManger.DesValue(mContribute);
		}
		set
		{
			mContribute = TEStaticDataManger.EnValue(value);
		}
	}

	public int LastOnLineTime
	{
		get
		{
			return TEStaticDataManger.DesValue(lastOnLineTime);
		}
		set
		{
			lastOnLineTime = TEStaticDataManger.EnValue(value);
		}
	}
}

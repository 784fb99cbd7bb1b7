/*
 * Holds one faction's data as plain properties: text fields, a set of int counters and a list of
 * FactionMember entries. Every setter stores its value as given, with no range or consistency
 * check, so callers must keep related values such as MemberNum and MaxMemberNum in step
 * themselves. StateDesc is the only method with logic, and it turns State into localized text.
 */
using System.Collections.Generic;

public class FactionInfo
{
	private int _GMID;

	private string factionNmae;

	private string bossName;

	private int maxMemberNum;

	private int memberNum;

	private string factionDes;

	private string factionNotice;

	private int state;

	private int factionLevel;

	private int bossNum;

	private int elderNum;

	private int elcheeNum;

	private int captainNum;

	private int resNum;

	private int maxResNum;

	private int maintainNum;

	/// <summary>
	/// This field has no initializer, so Member returns null until a list is assigned. Code that
	/// iterates it must check for null or assign a list first.
	/// </summary>
	private List<FactionMember> member;

	private int energyCount;

	public int GMID
	{
		get
		{
			return _GMID;
		}
		set
		{
			_GMID = value;
		}
	}

	public string FactionNmae
	{
		get
		{
			return factionNmae;
		}
		set
		{
			factionNmae = value;
		}
	}

	public string BossName
	{
		get
		{
			return bossName;
		}
		set
		{
			bossName = value;
		}
	}

	public int MaxMemberNum
	{
		get
		{
			return maxMemberNum;
		}
		set
		{
			maxMemberNum = value;
		}
	}

	public int MemberNum
	{
		get
		{
			return memberNum;
		}
		set
		{
			memberNum = value;
		}
	}

	public string FactionDes
	{
		get
		{
			return factionDes;
		}
		set
		{
			factionDes = value;
		}
	}

	public string FactionNotice
	{
		get
		{
			return factionNotice;
		}
		set
		{
			factionNotice = value;
		}
	}

	public int State
	{
		get
		{
			return state;
		}
		set
		{
			state = value;
		}
	}

	public int FactionLevel
	{
		get
		{
			return factionLevel;
		}
		set
		{
			factionLevel = value;
		}
	}

	public int BossNum
	{
		get
		{
			return bossNum;
		}
		set
		{
			bossNum = value;
		}
	}

	public int ElderNum
	{
		get
		{
			return elderNum;
		}
		set
		{
			elderNum = value;
		}
	}

	public int ElcheeNum
	{
		get
		{
			return elcheeNum;
		}
		set
		{
			elcheeNum = value;
		}
	}

	public int CaptainNum
	{
		get
		{
			return captainNum;
		}
		set
		{
			captainNum = value;
		}
	}

	public int ResNum
	{
		get
		{
			return resNum;
		}
		set
		{
			resNum = value;
		}
	}

	public int MaxResNum
	{
		get
		{
			return maxResNum;
		}
		set
		{
			maxResNum = value;
		}
	}

	public int MaintainNum
	{
		get
		{
			return maintainNum;
		}
		set
		{
			maintainNum = value;
		}
	}

	public List<FactionMember> Member
	{
		get
		{
			return member;
		}
		set
		{
			member = value;
		}
	}

	/// <summary>
	/// Looks up text in the UIFaction localization table. State 1 gives key 11 and State 2 gives
	/// key 12. Any other value, including the default 0 or a negative number, falls through to key
	/// 13.
	/// </summary>
	public string StateDesc()
	{
		if (State == 1)
		{
			return TELocalization.Localize("UIFaction", "11");
		}
		if (State == 2)
		{
			return TELocalization.Localize("UIFaction", "12");
		}
		return TELocalization.Localize("UIFaction", "13");
	}

	public int EnergyCount
	{
		get
		{
			return energyCount;
		}
		set
		{
			energyCount = value;
		}
	}
}

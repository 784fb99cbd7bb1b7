/*
 * Singleton holding battle constants and label colors, which also reads per-unit JSON from the
 * local skill config. LoadSkillsCfg builds a unit's skills and passive triggers and merges extras
 * from equipment. loadHeroBaseCfg sets the stats of summoned monsters, and JalralinBattleDebug
 * creates the debug units. A missing config table, name or key leaves the defaults in place.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 战斗常量和单位的技能配置(JalralinLocalConfig.SkCfg):
/// {"名字":{"pm":"HeroPm串","pasEf":["条件?类型|参数"],
///          "sk":[{"job":0,"tg":[[1,0]],"dir":1,"type":0,"p":1.0,"v":0,"speed":10,"tgEf":["..."],"ex":[op,tg,格子],"mis":[..]}]},
///  "debug":[["名字",阵营,x,y]]}
/// sk[0]为普通攻击, sk[1]为大招; type默认按job: 物理伤害/治疗/无; 没有配置的单位用攻击前方一格的物理攻击
/// </summary>
public class BattleConfig
{
	public const int maxTurnNum = 30;
	public const int maxMaigc = 10;
	public const int turnResumeMagic = 2;
	//每次移动延长的操作时间
	public const float opTurnTime = 5f;
	//每回合的操作时间
	public float aTurnTime = 30f;
	public Color lbAttackColor = new Color(1f, 0.45f, 0.1f);
	public Color lbMagicColor = new Color(0.75f, 0.35f, 1f);
	public Color lbRealHarmColor = Color.white;
	public Color lbTherapyColor = Color.green;

	private static BattleConfig _shared = null;
	public static BattleConfig shared
	{
		get
		{
			if (_shared == null)
			{
				_shared = new BattleConfig();
			}
			return _shared;
		}
	}

	protected JsonData GetCfg(string name)
	{
		JsonData sk = JalralinLocalConfig.Shared().SkCfg;
		// The JsonData is cast to IDictionary to test for a key without throwing; a missing table
		// or name returns null, which Has treats as absent.
		if (sk == null || !((IDictionary)sk).Contains(name))
		{
			return null;
		}
		return sk[name];
	}

	protected static bool Has(JsonData d, string key)
	{
		return d != null && ((IDictionary)d).Contains(key);
	}

	protected static List<UnitPt> ReadPts(JsonData d)
	{
		List<UnitPt> ret = new List<UnitPt>();
		for (int i = 0; i < d.Count; i++)
		{
			// Each point is a two-element array read as [x, y]; for example, [[1,0]] gives one
			// point at (1, 0).
			ret.Add(new UnitPt((int)d[i][0], (int)d[i][1]));
		}
		return ret;
	}

	protected static List<int> ReadInts(JsonData d)
	{
		List<int> ret = new List<int>();
		for (int i = 0; i < d.Count; i++)
		{
			ret.Add((int)d[i]);
		}
		return ret;
	}

	public void LoadSkillsCfg(string name, RoleInitNode node, Dictionary<string, List<EquipSkToBattle>> exSkills)
	{
		JsonData cfg = GetCfg(name);
		List<SkTrigger> pasEf = new List<SkTrigger>();
		if (Has(cfg, "pasEf"))
		{
			for (int i = 0; i < cfg["pasEf"].Count; i++)
			{
				pasEf.Add(new SkTrigger((string)cfg["pasEf"][i]));
			}
		}
		// The skill list is rebuilt from scratch, replacing any list the node already had.
		node.skLists = new List<HeroSkillPm>();
		if (Has(cfg, "sk"))
		{
			for (int i = 0; i < cfg["sk"].Count; i++)
			{
				node.skLists.Add(ReadSkill(cfg["sk"][i]));
			}
		}
		// With no configured skills, a default skill targeting (1, 0) is added, so the list is
		// never empty.
		if (node.skLists.Count == 0)
		{
			HeroSkillPm sk = new HeroSkillPm();
			sk.tgPos = new List<UnitPt>() { new UnitPt(1, 0) };
			node.skLists.Add(sk);
		}
		List<EquipSkToBattle> list;
		if (exSkills != null)
		{
			if (exSkills.TryGetValue("pasEf", out list))
			{
				foreach (EquipSkToBattle e in list)
				{
					pasEf.Add(new SkTrigger(e.skillParam));
				}
			}
			if (exSkills.TryGetValue("tgEf", out list))
			{
				foreach (EquipSkToBattle e in list)
				{
					foreach (HeroSkillPm sk in node.skLists)
					{
						// Each equipment target effect is appended to every skill in the list.
						sk.tgEf.Add(new SkTrigger(e.skillParam));
					}
				}
			}
			if (exSkills.TryGetValue("skSwitch", out list) && list.Count > 0)
			{
				// Only the first skSwitch entry is used.
				node.skSwitch = new JalralinSkSwitch(list[0].skillParam);
			}
		}
		foreach (HeroSkillPm sk in node.skLists)
		{
			// All skills share this same passive list instance, so changing it for one skill
			// changes it for all.
			sk.pasEf = pasEf;
		}
	}

	protected HeroSkillPm ReadSkill(JsonData d)
	{
		HeroSkillPm sk = new HeroSkillPm();
		sk._roleJob = Has(d, "job") ? (byte)(int)d["job"] : (byte)0;
		sk.tgPos = Has(d, "tg") ? ReadPts(d["tg"]) : null;
		// Any "dir" value, whatever its content, yields an empty direction list; without the key
		// the list stays null.
		sk.dirPos = Has(d, "dir") ? new List<UnitPt>() : null;
		if (Has(d, "type"))
		{
			sk.dmType = (SkTrigger.SkType)(int)d["type"];
		}
		else if (sk._roleJob != (byte)JalralinBtCharactor.tRoleJob.kPower)
		{
			// Without "type", the power job keeps HeroSkillPm's default, the doctor job heals
			// (Sk_Zl), and any other job gets Sk_None.
			sk.dmType = sk._roleJob == (byte)JalralinBtCharactor.tRoleJob.kDoctor ? SkTrigger.SkType.Sk_Zl : SkTrigger.SkType.Sk_None;
		}
		if (Has(d, "p"))
		{
			// Values must be written as decimals, such as 1.0 rather than 1, because LitJson's
			// double conversion rejects integer nodes.
			sk.dmFactor = (float)(double)d["p"];
		}
		if (Has(d, "v"))
		{
			sk.dmValue = (int)d["v"];
		}
		if (Has(d, "speed"))
		{
			sk.skSpeed = (float)(double)d["speed"];
		}
		if (Has(d, "tgEf"))
		{
			for (int i = 0; i < d["tgEf"].Count; i++)
			{
				sk.tgEf.Add(new SkTrigger((string)d["tgEf"][i]));
			}
		}
		sk.exSk = Has(d, "ex") ? ReadInts(d["ex"]) : null;
		sk.misSk = Has(d, "mis") ? ReadInts(d["mis"]) : null;
		return sk;
	}

	//召唤或代码生成的怪物的属性: 配置里的HeroPm串, 等级按参数
	public void loadHeroBaseCfg(string name, ref HeroPm p, byte lv, int pj)
	{
		JsonData cfg = GetCfg(name);
		if (Has(cfg, "pm"))
		{
			// A "pm" string replaces p entirely; otherwise the stats passed in are kept and only
			// the model, level and tile size are set.
			p = new HeroPm((string)cfg["pm"]);
		}
		p.moXingID = name;
		p.lv = lv;
		if (p.tileSize == 0)
		{
			// A tile size of 0 is treated as 1.
			p.tileSize = 1;
		}
	}

	//调试战斗: 配置"debug"里的单位
	public List<RoleInitNode> JalralinBattleDebug()
	{
		List<RoleInitNode> ret = new List<RoleInitNode>();
		JsonData list = GetCfg("debug");
		for (int i = 0; list != null && i < list.Count; i++)
		{
			// Entries are [name, camp, x, y]; x and y go to CreateMonster, and the camp is set on
			// the created node afterwards.
			RoleInitNode node = BattleData.CreateMonster((string)list[i][0], 1, 1, (int)list[i][2], (int)list[i][3]);
			node.campeIdx = (byte)(int)list[i][1];
			ret.Add(node);
		}
		return ret;
	}

	//在战斗界面上生成跟随单位的血条
	public UIHeroItem MakeHpLinkTo(JalralinBtLogicCharactor c)
	{
		// Clones the battle UI's hp template under its hp root, shows it, and binds it to the
		// unit.
		GameObject go = NGUITools.AddChild(UIBattle.shared.hpRoot.gameObject, UIBattle.shared.hpTemplate);
		go.SetActive(true);
		UIHeroItem item = go.GetComponent<UIHeroItem>();
		item.Init(c);
		return item;
	}
}

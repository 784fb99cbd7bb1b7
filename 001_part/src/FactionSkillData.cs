/*
 * Holds union training skills: the static factionskill table, loaded once into staticInfo and
 * sorted by ID, plus the skill lists of the local player and of the current opponent. Each of
 * these lists is replaced whole from a JSON array. StudySkill adds experience to the local list
 * and levels it through the table's experience segments. GetSkillByType reads either list to
 * collect the skills that boost an attribute. The instance is built on the first Manager call, so
 * a table missing at that moment leaves staticInfo empty for good.
 */
using System.Collections.Generic;
using LitJson;
using TEProtocol;

//联盟修炼技能: 静态数据factionskill表(列 id, name, icon, costres, contribute, damagetype "属性,..", valuetype, lvadd, exp "等级,升级经验,每级追加|..")
//玩家(登录数据"15")和对手的技能为 [[技能ID, 玩家ID, 等级, 经验], ...]
public class FactionSkillData
{
	private static FactionSkillData instance = null;
	public static FactionSkillData Manager()
	{
		if (instance == null)
		{
			instance = new FactionSkillData();
		}
		return instance;
	}

	public List<FactionSkillStatic> staticInfo = new List<FactionSkillStatic>();

	private List<PlayerFactionSkill> mySkills = new List<PlayerFactionSkill>();
	private List<PlayerFactionSkill> enemySkills = new List<PlayerFactionSkill>();

	private FactionSkillData()
	{
		Dictionary<string, JalralinLocalItem> table = JalralinLocalConfig.Shared().GetTable("factionskill");
		if (table == null)
		{
			return;
		}
		foreach (KeyValuePair<string, JalralinLocalItem> p in table)
		{
			JalralinLocalItem item = p.Value;
			FactionSkillStatic info = new FactionSkillStatic();
			info.ID = item.GetValue("id", 0);
			info.Name = item.GetValue("name", string.Empty);
			info.Icon = item.GetValue("icon", string.Empty);
			info.CostRes = item.GetValue("costres", 0);
			info.Contribute = item.GetValue("contribute", 0);
			info.damageTypeList = TEStaticDataManger.getInstance().splitByStr(item.GetValue("damagetype", string.Empty), ",");
			info.ValueType = item.GetValue("valuetype", 0);
			info.LvAdd = item.GetValue("lvadd", 0);
			foreach (string str in TEStaticDataManger.getInstance().splitByStr(item.GetValue("exp", string.Empty), "|"))
			{
				List<int> values = GoodsInfo.ToIntList(str);
				FSkillExpInfo exp = new FSkillExpInfo();
				exp.Lv = values[0];
				exp.UpExp = values[1];
				// Each segment needs at least a level and an upgrade cost; the third number, the
				// per-level addition, defaults to 0.
				exp.AppendExp = values.Count > 2 ? values[2] : 0;
				info.expList.Add(exp);
			}
			staticInfo.Add(info);
		}
		staticInfo.Sort((a, b) => a.ID.CompareTo(b.ID));
	}

	private static List<PlayerFactionSkill> LoadSkills(JsonData data)
	{
		List<PlayerFactionSkill> list = new List<PlayerFactionSkill>();
		// A null array yields an empty list; the second column, the player ID, is not read.
		for (int i = 0; data != null && i < data.Count; i++)
		{
			PlayerFactionSkill skill = new PlayerFactionSkill();
			skill.ID = (int)data[i][0];
			skill.Lv = (int)data[i][2];
			skill.CurrentExp = (int)data[i][3];
			list.Add(skill);
		}
		return list;
	}

	public void FactionSkill(JsonData data)
	{
		mySkills = LoadSkills(data);
	}

	public void EnemyFactionSkill(JsonData data)
	{
		enemySkills = LoadSkills(data);
	}

	public PlayerFactionSkill GetSkillByID(int id)
	{
		return mySkills.Find(p => p.ID == id);
	}

	//修炼count次, 每次得UnionSkillUpgradeGetExp经验; 升级了返回true
	public bool StudySkill(int id, int count)
	{
		FactionSkillStatic info = staticInfo.Find(p => p.ID == id);
		if (info == null)
		{
			return false;
		}
		PlayerFactionSkill skill = GetSkillByID(id);
		if (skill == null)
		{
			// A skill not yet in the local list is created and added to it.
			skill = new PlayerFactionSkill();
			skill.ID = id;
			mySkills.Add(skill);
		}
		skill.CurrentExp += count * (int)BaseDef.UnionSkillUpgradeGetExp;
		bool isUp = false;
		while (true)
		{
			FSkillExpInfo exp = info.GetExpParam(skill.Lv + 1);
			// The next level costs the segment's base plus the current level times its addition.
			// With UpExp 100, AppendExp 20 and Lv 3 the cost is 160, so 170 experience becomes
			// level 4 with 10 left, and the next cost of 180 stops the loop.
			int need = exp.UpExp + skill.Lv * exp.AppendExp;
			// A cost of zero or less ends the loop, so an empty or zero segment cannot level
			// forever.
			if (need <= 0 || skill.CurrentExp < need)
			{
				break;
			}
			skill.CurrentExp -= need;
			skill.Lv += 1;
			isUp = true;
		}
		return isUp;
	}

	//玩家userID的英雄加成type属性的联盟技能: 技能ID, 等级, ...
	public List<int> GetSkillByType(int userID, EquipEffectType type)
	{
		List<int> result = new List<int>();
		// The local list is used only for the local user's ID; every other ID reads the opponent
		// list.
		foreach (PlayerFactionSkill skill in userID == JalralinAccount.Manager().UserID ? mySkills : enemySkills)
		{
			FactionSkillStatic info = staticInfo.Find(p => p.ID == skill.ID);
			if (skill.Lv > 0 && info != null && info.damageTypeList.Contains(((int)type).ToString()))
			{
				// The result is flat pairs [id, level, id, level, ...]; skills at level 0 or
				// absent from the table are skipped.
				result.Add(skill.ID);
				result.Add(skill.Lv);
			}
		}
		return result;
	}
}

/*
 * Builds a cache of the equipskill table by id on first access, then applies stat bonuses from
 * equipment skills. The private constructor reads the whole table, so the table must be loaded
 * before the first Mananger() call. Dictionary.Add throws on a duplicate id.
 */
using System.Collections.Generic;
using TEProtocol;

public class EquipSkillInfo
{
	private static EquipSkillInfo instance = null;
	public static EquipSkillInfo Mananger()
	{
		if (instance == null)
		{
			instance = new EquipSkillInfo();
		}
		return instance;
	}

	private Dictionary<int, EquipSkillStatic> skillList;

	private EquipSkillInfo()
	{
		skillList = new Dictionary<int, EquipSkillStatic>();
		Dictionary<string, JalralinLocalItem> dataTable = JalralinLocalConfig.Shared().GetTable("equipskill");
		foreach (KeyValuePair<string, JalralinLocalItem> p in dataTable)
		{
			EquipSkillStatic info = new EquipSkillStatic();
			info.ID = p.Value.GetValue("id", 0);
			info.SkillType = p.Value.GetValue("type", 0);
			info.SkSpecial = p.Value.GetValue("special", string.Empty);
			skillList.Add(info.ID, info);
		}
	}

	public EquipSkillStatic GetObj(int skillID)
	{
		EquipSkillStatic info = null;
		skillList.TryGetValue(skillID, out info);
		return info;
	}

	//加上技能属性加成后的值, 技能以(技能ID, 等级)成对给出
	public float GetAppendParam(EquipEffectType type, List<int> skills, float value)
	{
		return GetAppendParam(type, skills, 0, value);
	}

	//addPer: 额外加成, 万分比(药剂对装备的加成)
	public float GetAppendParam(EquipEffectType type, List<int> skills, int addPer, float value)
	{
		int per = addPer;
		// Skills are read as (id, level) pairs, stepping by two; the level is not used. Only type
		// 1 skills add a bonus.
		for (int i = 0; i < skills.Count; i += 2)
		{
			EquipSkillStatic skill = GetObj(skills[i]);
			if (skill == null || skill.SkillType != 1)
			{
				continue;
			}
			List<string> param = TEStaticDataManger.getInstance().splitByStr(skill.SkSpecial, ",");
			// Only a skill whose first parameter equals the requested effect type adds its second
			// parameter, in ten-thousandths.
			if (param.Count > 1 && int.Parse(param[0]) == (int)type)
			{
				per += int.Parse(param[1]);
			}
		}
		// Example: addPer 500 plus a matching "type,1500" skill gives per 2000, so a value of 200
		// becomes 200 × 1.2 = 240.
		return value * (1.0f + 0.0001f * per);
	}
}

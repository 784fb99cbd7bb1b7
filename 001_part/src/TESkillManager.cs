/*
 * Builds, from the current altar data, the skills and resource bonuses that the player's guild
 * members get, plus the opponent's single skill, and answers battle queries from them. Skill lists
 * hold flat ID, level pairs, with level always 1 here. InstanceFactionPKSkill clears its state
 * first and leaves it empty when there is no data or MyUnionInStored is false.
 */
using System.Collections.Generic;
using EldaTix;
using TEProtocol;

//祭坛技能: 占领祭坛的公会成员获得的英雄技能(attbuf, 小于20的数为后面技能适用的职位, 0为全部成员)和资源加成(resourcebuff)
//技能为equipskill表的技能, special为"属性类型,数值"; 资源加成技能的ID即BuffType, 数值为万分比
public class TESkillManager
{
	private static TESkillManager instance = null;
	public static TESkillManager Manager()
	{
		if (instance == null)
		{
			instance = new TESkillManager();
		}
		return instance;
	}

	//自己英雄的技能: ID, 等级, ...
	private List<int> mySkills = new List<int>();
	//对手英雄的技能
	private List<int> enemySkills = new List<int>();
	private Dictionary<BuffType, int> resourceBuffs = new Dictionary<BuffType, int>();

	public void InstanceSkill()
	{
		InstanceFactionPKSkill();
	}

	public void InstanceFactionPKSkill()
	{
		mySkills.Clear();
		resourceBuffs.Clear();
		FPKStaticData data = FactionPKData.GetManager().thisTimeData;
		if (data == null || !FactionPKData.GetManager().MyUnionInStored())
		{
			return;
		}
		int post = JalralinAccount.Manager().MyInfo.FactionPost;
		// This is the current post filter. Entries before any marker apply to all members. For
		// example, 3, 1001, 0, 1002 gives both skills to post 3, but only 1002 to post 5.
		int state = 0;
		foreach (string str in data.attBufList)
		{
			int value = int.Parse(str);
			if (value < 20)
			{
				state = value;
			}
			else if (state == 0 || state == post)
			{
				mySkills.Add(value);
				mySkills.Add(1);
			}
		}
		foreach (string str in data.resourceBuffLsit)
		{
			int id = int.Parse(str);
			EquipSkillStatic skill = EquipSkillInfo.Mananger().GetObj(id);
			if (skill == null)
			{
				continue;
			}
			List<string> param = TEStaticDataManger.getInstance().splitByStr(skill.SkSpecial, ",");
			// The bonus is the second number of special, or 0 if it is missing. A repeated ID
			// overwrites the earlier one.
			resourceBuffs[(BuffType)id] = param.Count > 1 ? int.Parse(param[1]) : 0;
		}
	}

	//对手公会的祭坛技能, 0为没有
	public void InstanceEnemyFPKSkill(int skillID)
	{
		enemySkills.Clear();
		if (skillID > 0)
		{
			enemySkills.Add(skillID);
			enemySkills.Add(1);
		}
	}

	//玩家userID的英雄受type属性影响的技能
	public List<int> SkillByType(int userID, EquipEffectType type)
	{
		// Any user other than the logged-in one gets the opponent's skills.
		List<int> skills = userID == JalralinAccount.Manager().UserID ? mySkills : enemySkills;
		List<int> result = new List<int>();
		// The loop steps over pairs, so a trailing unpaired ID is ignored.
		for (int i = 0; i + 1 < skills.Count; i += 2)
		{
			EquipSkillStatic skill = EquipSkillInfo.Mananger().GetObj(skills[i]);
			if (skill == null)
			{
				continue;
			}
			List<string> param = TEStaticDataManger.getInstance().splitByStr(skill.SkSpecial, ",");
			if (param.Count > 0 && int.Parse(param[0]) == (int)type)
			{
				result.Add(skills[i]);
				result.Add(skills[i + 1]);
			}
		}
		return result;
	}

	//加成后的数值(时间类加成配负数)
	public int CalculateNumber(BuffType type, int value)
	{
		int per = 0;
		resourceBuffs.TryGetValue(type, out per);
		// Types without a bonus give per 0 and return the value unchanged. With per 1500, 200
		// gives 200 + 300000/10000 = 230. The long product avoids overflow, and the division
		// truncates, so 7 gives 7 + 1 = 8.
		return value + (int)((long)value * per / 10000);
	}
}

/*
 * Describes an item by merging static table data with the player's server record. The JSON
 * constructor first copies the static entry for the record's ID, or defaults when none is found,
 * then overwrites the owned fields with server values. Attributes are flat type and value pairs:
 * SumEffect adds them up and GetEquipDamage scales rate types to ten-thousandths. GetLink parses
 * the Link string into ForgeLinkInfo entries.
 */
using System.Collections.Generic;
using LitJson;
using TEProtocol;

//物品: 静态数据来自equipment/skin表, 玩家物品另有服务器记录
//服务器记录 [GMID, 玩家ID, 使用的英雄静态ID, 数量, 物品静态ID, 属性"类型,数值,..", 技能"ID,等级,..", 药剂"ID,次数,.."]
public class GoodsInfo
{
	public int GMID;				//玩家物品ID
	public int ID;					//静态ID
	public string Name = string.Empty;
	public string Icon = string.Empty;
	public int Part;				//部位, 10为时装
	public int PZ;					//品质
	public int Lv;
	public int Sell;
	public int Token;				//呼噜币价格
	public string Link = string.Empty;
	public int Num = 1;
	public int UserID = -1;			//装备它的英雄静态ID, 在背包中为-1
	public string UserKeyName = string.Empty;
	public int HeroPZ;
	public List<int> DamageData = new List<int>();			//属性: 类型, 数值, ...
	public List<int> RuneAppDamageData = new List<int>();	//符文附加属性: 类型, 数值, ...
	public List<int> SkillData = new List<int>();			//技能: ID, 等级, ...
	public List<string> PotionList = new List<string>();	//附加的药剂
	public List<ForgeGoodsInfo> ForgeList = new List<ForgeGoodsInfo>();	//图纸的材料和产物

	public GoodsInfo()
	{
	}

	/// <summary>
	/// The lists are copied, but the ForgeList entries are the same objects as in the source.
	/// </summary>
	public GoodsInfo(GoodsInfo info)
	{
		GMID = info.GMID;
		ID = info.ID;
		Name = info.Name;
		Icon = info.Icon;
		Part = info.Part;
		PZ = info.PZ;
		Lv = info.Lv;
		Sell = info.Sell;
		Token = info.Token;
		Link = info.Link;
		Num = info.Num;
		UserID = info.UserID;
		UserKeyName = info.UserKeyName;
		HeroPZ = info.HeroPZ;
		DamageData = new List<int>(info.DamageData);
		RuneAppDamageData = new List<int>(info.RuneAppDamageData);
		SkillData = new List<int>(info.SkillData);
		PotionList = new List<string>(info.PotionList);
		ForgeList = new List<ForgeGoodsInfo>(info.ForgeList);
	}

	/// <summary>
	/// Chains to the copy constructor with the static item, so the record starts from table values.
	/// </summary>
	public GoodsInfo(JsonData data)
		: this(Local_Goods_Info.Manager().GetObj((int)data[JalralinConfig.TEServerKey(TEEquipParamCode.id, TEPublicParamCode.ListThree)]) ?? new GoodsInfo())
	{
		GMID = (int)data[JalralinConfig.TEServerKey(TEPublicParamCode.GMID, TEPublicParamCode.ListThree)];
		ID = (int)data[JalralinConfig.TEServerKey(TEEquipParamCode.id, TEPublicParamCode.ListThree)];
		UserID = (int)data[JalralinConfig.TEServerKey(TEEquipParamCode.uses, TEPublicParamCode.ListThree)];
		Num = (int)data[JalralinConfig.TEServerKey(TEEquipParamCode.num, TEPublicParamCode.ListThree)];
		// Only a non-empty parsed list replaces the static attributes; an empty one keeps them,
		// and skills below work the same way.
		List<int> damage = ToIntList((string)data[JalralinConfig.TEServerKey(TEEquipParamCode.damageData, TEPublicParamCode.ListThree)]);
		if (damage.Count > 0)
		{
			DamageData = damage;
		}
		List<int> skill = ToIntList((string)data[JalralinConfig.TEServerKey(TEEquipParamCode.skillData, TEPublicParamCode.ListThree)]);
		if (skill.Count > 0)
		{
			SkillData = skill;
		}
		// Potions are always taken from the record and replace the static list.
		PotionList = TEStaticDataManger.getInstance().splitByStr((string)data[JalralinConfig.TEServerKey(TEEquipParamCode.PotionList, TEPublicParamCode.ListThree)], ",");
	}

	public static List<int> ToIntList(string str)
	{
		// Each comma piece goes through int.Parse, so a piece that is not a number throws
		// FormatException.
		return TEStaticDataManger.getInstance().splitByStr(str, ",").ConvertAll(int.Parse);
	}

	//数值以万分之一为单位的属性(暴击, 闪避, 命中, 吸血, 反弹, 治疗, 暴伤)
	public static bool IsFloatDamageValue(int type)
	{
		switch ((EquipEffectType)type)
		{
			case EquipEffectType.EFFECT_CRIT_RATIO:
			case EquipEffectType.EFFECT_DEGE_RATIO:
			case EquipEffectType.EFFECT_HIT_RATIO:
			case EquipEffectType.EFFECT_KILL_HURT_HP:
			case EquipEffectType.EFFECT_KILL_HURT_MP:
			case EquipEffectType.EFFECT_BOUNCE_MAGIC_ATTACK_RATIO:
			case EquipEffectType.EFFECT_BOUNCE_ATTACK_RATIO:
			case EquipEffectType.EFFECT_ZLP:
			case EquipEffectType.EFFECT_CRIT_ZLP:
				return true;
			default:
				return false;
		}
	}

	//"类型,数值"成对的列表中某项属性的合计
	public static int SumEffect(List<int> pairs, EquipEffectType type)
	{
		int sum = 0;
		// Steps through the list in pairs and ignores a trailing odd value, e.g. [1,50,2,30,1,20]
		// with type 1 gives 70.
		for (int i = 0; i + 1 < pairs.Count; i += 2)
		{
			if (pairs[i] == (int)type)
			{
				sum += pairs[i + 1];
			}
		}
		return sum;
	}

	//物品带来的某项属性
	public float GetEquipDamage(EquipEffectType type)
	{
		int sum = SumEffect(DamageData, type);
		// Rate types become fractions, e.g. a sum of 1500 gives 0.15; other types return the raw
		// sum.
		return IsFloatDamageValue((int)type) ? sum * 0.0001f : sum;
	}

	//材料的获得途径: Link为"类型,ID,需要等级|..."
	public List<ForgeLinkInfo> GetLink()
	{
		List<ForgeLinkInfo> result = new List<ForgeLinkInfo>();
		foreach (string part in TEStaticDataManger.getInstance().splitByStr(Link, "|"))
		{
			List<int> values = ToIntList(part);
			ForgeLinkInfo info = new ForgeLinkInfo();
			// Each part must hold at least one value; ID and NeedLevel default to 0, e.g. "3,101"
			// gives Type 3, ID 101, NeedLevel 0.
			info.Type = values[0];
			info.ID = values.Count > 1 ? values[1] : 0;
			info.NeedLevel = values.Count > 2 ? values[2] : 0;
			result.Add(info);
		}
		return result;
	}

	//已附加的药剂说明
	public string EquipHaveyaoji()
	{
		if (PotionList.Count == 0)
		{
			return TELocalization.Localize("UIMagicPotion", "NoEnchant");
		}
		// Only the first potion is described, and an unknown ID shows the raw ID string.
		MagicPotionParam param = MagicPotionManger.getInstance().GetPotionParam(int.Parse(PotionList[0]));
		return string.Format(TELocalization.Localize("UIMagicPotion", "HaveEnchant"), param == null ? PotionList[0] : param.name);
	}
}

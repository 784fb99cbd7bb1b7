/*
 * Holds a hero's static stats from herostaticdata and maps attribute types to them. SetBase copies
 * every stat except HeroStaticGMID from another instance, so this object's identity stays while
 * its stats change. GetNumByType returns whole-number stats. GetFloatNumByType returns rate stats
 * and, for the five base stats, their per-level growth. Types that a getter does not list give 0.
 */
using TEProtocol;

//英雄的静态属性(herostaticdata表的一行), MyHeroInfo在此基础上计算当前属性
public class HeroStaticInfo
{
	public int HeroStaticGMID;
	public int DB_Hero_ID;
	public string MoxingID = string.Empty;
	public string RoleName = string.Empty;
	public string MoveRange = string.Empty;
	public int Pj;
	public int MaxLevel;
	public int FightPower;

	public int Blood;
	public int Def;
	public int MagicDef;
	public int Atk;
	public int MagicAtk;
	public int AtkSpeed;
	public int InitAtkSpeed;
	//每级成长(基础值的比例)
	public float BloodAddPer;
	public float DefAddPer;
	public float MagicDefAddPer;
	public float AtkAddPer;
	public float MagicAtkAddPer;

	public float CriticalStrike;
	public float CriticalStrikeP;
	public float Dodge;
	public int HitChance;
	public float SuckBlood;
	public float MagicSuckBlood;
	public float Rebound;
	public float MagicRebounce;
	public int Armour;
	public int MagicArmour;
	public int Tenacity;
	public int Restore;
	public int Wlms;
	public int Fsms;
	public int TureDm;
	public float ZlP;

	public int MaxMagic;
	public int InitMagic;
	public int OfMagic;

	public void SetBase(HeroStaticInfo info)
	{
		// All copied fields are value types or strings, so the copy shares nothing mutable with
		// the source.
		DB_Hero_ID = info.DB_Hero_ID;
		MoxingID = info.MoxingID;
		RoleName = info.RoleName;
		MoveRange = info.MoveRange;
		Pj = info.Pj;
		MaxLevel = info.MaxLevel;
		FightPower = info.FightPower;
		Blood = info.Blood;
		Def = info.Def;
		MagicDef = info.MagicDef;
		Atk = info.Atk;
		MagicAtk = info.MagicAtk;
		AtkSpeed = info.AtkSpeed;
		InitAtkSpeed = info.InitAtkSpeed;
		BloodAddPer = info.BloodAddPer;
		DefAddPer = info.DefAddPer;
		MagicDefAddPer = info.MagicDefAddPer;
		AtkAddPer = info.AtkAddPer;
		MagicAtkAddPer = info.MagicAtkAddPer;
		CriticalStrike = info.CriticalStrike;
		CriticalStrikeP = info.CriticalStrikeP;
		Dodge = info.Dodge;
		HitChance = info.HitChance;
		SuckBlood = info.SuckBlood;
		MagicSuckBlood = info.MagicSuckBlood;
		Rebound = info.Rebound;
		MagicRebounce = info.MagicRebounce;
		Armour = info.Armour;
		MagicArmour = info.MagicArmour;
		Tenacity = info.Tenacity;
		Restore = info.Restore;
		Wlms = info.Wlms;
		Fsms = info.Fsms;
		TureDm = info.TureDm;
		ZlP = info.ZlP;
		MaxMagic = info.MaxMagic;
		InitMagic = info.InitMagic;
		OfMagic = info.OfMagic;
	}

	//整数属性的静态值
	public int GetNumByType(EquipEffectType type)
	{
		switch (type)
		{
			case EquipEffectType.EFFECT_HP: return Blood;
			case EquipEffectType.EFFECT_DEFENCE: return Def;
			case EquipEffectType.EFFECT_MAGIC_DEFENCE: return MagicDef;
			case EquipEffectType.EFFECT_ATTACK: return Atk;
			case EquipEffectType.EFFECT_MAGIC_ATACK: return MagicAtk;
			case EquipEffectType.EFFECT_ATTACK_SPEED: return AtkSpeed;
			// HIT_RATIO is in both getters, and both return the int HitChance.
			case EquipEffectType.EFFECT_HIT_RATIO: return HitChance;
			case EquipEffectType.EFFECT_ARMOURR: return Armour;
			case EquipEffectType.EFFECT_MAGIC_ARMOURR: return MagicArmour;
			case EquipEffectType.EFFECT_TOUGHNESS: return Tenacity;
			case EquipEffectType.EFFECT_RESTORE: return Restore;
			case EquipEffectType.EFFECT_WLMS: return Wlms;
			case EquipEffectType.EFFECT_FSMS: return Fsms;
			case EquipEffectType.EFFECT_TRUE_HURT: return TureDm;
			// Rate-only types such as CRIT_RATIO return 0 here, so they must be read with
			// GetFloatNumByType.
			default: return 0;
		}
	}

	//小数属性的静态值; 五项基础属性返回其每级成长
	public float GetFloatNumByType(EquipEffectType type)
	{
		switch (type)
		{
			// For HP, DEFENCE, MAGIC_DEFENCE, ATTACK and MAGIC_ATACK this gives the growth rate,
			// not the base value that GetNumByType returns.
			case EquipEffectType.EFFECT_HP: return BloodAddPer;
			case EquipEffectType.EFFECT_DEFENCE: return DefAddPer;
			case EquipEffectType.EFFECT_MAGIC_DEFENCE: return MagicDefAddPer;
			case EquipEffectType.EFFECT_ATTACK: return AtkAddPer;
			case EquipEffectType.EFFECT_MAGIC_ATACK: return MagicAtkAddPer;
			case EquipEffectType.EFFECT_CRIT_RATIO: return CriticalStrike;
			case EquipEffectType.EFFECT_CRIT_ZLP: return CriticalStrikeP;
			case EquipEffectType.EFFECT_DEGE_RATIO: return Dodge;
			// HitChance is an int, so it is returned widened to float.
			case EquipEffectType.EFFECT_HIT_RATIO: return HitChance;
			case EquipEffectType.EFFECT_KILL_HURT_HP: return SuckBlood;
			case EquipEffectType.EFFECT_KILL_HURT_MP: return MagicSuckBlood;
			case EquipEffectType.EFFECT_BOUNCE_ATTACK_RATIO: return Rebound;
			case EquipEffectType.EFFECT_BOUNCE_MAGIC_ATTACK_RATIO: return MagicRebounce;
			case EquipEffectType.EFFECT_ZLP: return ZlP;
			// Whole-number-only types such as ARMOURR or TRUE_HURT return 0 here.
			default: return 0;
		}
	}
}

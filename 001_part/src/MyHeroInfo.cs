/*
 * Holds one owned hero's state (quality and star, equipment slots, training times, sort and limit
 * values) and derives its combat stats. Static rows come from the "herostaticdata" local config
 * through GetInfo_ and are cached per instance behind ByPhase. Each stat getter feeds the static
 * base values, equipped goods, potions, spars, rune effects and gathered skill IDs through
 * GetIntParam or GetFloatParam, applies vigorBase last, and stores the result in the inherited
 * field. KeyName, HeroID, Pz and Star must be set before any lookup, because row keys and quality
 * resolution depend on them. GetStaticByHero and ResetParem then refresh the base and recompute
 * stats through UpdateAllParam.
 */
using System;
using System.Collections.Generic;
using TEProtocol;
using UnityEngine;

/// <summary>
/// The inherited stat fields (Atk, Blood, Dodge and so on) act as the cache that each Get* method
/// overwrites on recompute and returns unchanged when isUserOld is true.
/// </summary>
public class MyHeroInfo : HeroStaticInfo
{
	/// <summary>
	/// Passed to the faction, rune-pillar and skill managers when skill IDs and rune effects are
	/// gathered for stat computation.
	/// </summary>
	public int UserID; // 用户数据库id
	private string _KeyName;
	/// <summary>
	/// These int fields, like _heroID, _level and the other ints read through properties, hold
	/// EnValue-transformed numbers, so always go through the matching property.
	/// </summary>
	private int _pz;
	private int _star;
	/// <summary>
	/// Each slot keeps an ID beside its GoodsInfo. UpdateEqit writes both together, with -1 as the
	/// ID of an emptied slot.
	/// </summary>
	private long _eqitID1;
	private GoodsInfo _eqitGoods1;
	private long _eqitID2;
	private GoodsInfo _eqitGoods2;
	private long _eqitID3;
	private GoodsInfo _eqitGoods3;
	private long _clothesID;
	private GoodsInfo _clothesGoods;
	private int _heroID;
	private int _level;
	private bool _isLock;
	private bool _isEnemyCrown;
	private bool _isEnemyWings;
	private int _InTrainedBuildID;
	private int _updateTimeTrained;
	private long _currentTraining;
	private long _endTraining;
	private int _sortID;
	private int _limitTime;

	public bool IsOverdue;

	public List<MagicSparInfo> SparList;//法宝符咒集合
	public List<string> PotionList;
	/// <summary>
	/// Filled by GetInfo_. The key is the record's pj value when HeroID is below 30000, and the
	/// requested level otherwise.
	/// </summary>
	private Dictionary<int, HeroStaticInfo> InfoByLevel;
	public VigorBase vigorBase;  //精力值

	public MyHeroInfo()
	{
		SparList = new List<MagicSparInfo>();
		PotionList = new List<string>();
		InfoByLevel = new Dictionary<int, HeroStaticInfo>();
		vigorBase = new VigorBase();
		// Both training times and SortID start at -1 until real values are assigned.
		CurrentTrainingTime = -1;
		EndTraningTime = -1;
		SortID = -1;
	}

	/// <summary>
	/// Looks up the static record for quality through ByPhase, using whatever KeyName and HeroID
	/// are already set. It then overwrites identity and quality from that record and recomputes
	/// every stat.
	/// </summary>
	public HeroStaticInfo GetStaticByHero(int quality)
	{
		HeroStaticInfo w = ByPhase(quality);
		MoxingID = w.MoxingID;
		// The first character of MoxingID becomes KeyName and the rest is parsed as HeroID, so
		// "a123" gives KeyName "a" and HeroID 123. An empty or non-numeric tail makes Substring or
		// int.Parse throw.
		KeyName = w.MoxingID.Substring(0, 1);
		HeroID = int.Parse(w.MoxingID.Substring(1, w.MoxingID.Length - 1));
		var qualityInfo = QualityData.Manager().GetCurrentInfoByQu(w.Pj);
		// The quality Id packs both values: Id 305 gives Pz 305/100 = 3 and Star 305 - 300 = 5.
		Pz = qualityInfo.Id / 100;
		Star = qualityInfo.Id - Pz * 100;
		// 赋值移动范围
		MoveRange = w.MoveRange;
		// Runs after identity and quality are assigned, because the stat recomputation passes this
		// object to QualityData to resolve its current quality before reading the record through
		// ByPhase.
		SetBase(this);
		UpdateAllParam(false);
		return w;
	}

	/// <summary>
	/// Resolves the other hero's quality, but fetches the record through this instance's ByPhase,
	/// so this object's cache, KeyName and HeroID are used.
	/// </summary>
	public HeroStaticInfo GetStaticByHero(MyHeroInfo hero)
	{
		QualityInfo qInfo = QualityData.Manager().GetCurrentInfoById(hero);
		HeroStaticInfo w = ByPhase(qInfo.Quality);
		return w;
	}

	/// <summary>
	/// Turns a range string into grid offsets around the hero's cell, with the origin itself never
	/// included.
	/// </summary>
	public List<Vector2> GetMoveRange(string moveRange)
	{
		List<Vector2> result = new List<Vector2>();
		string cMoveRange = moveRange;
		string[] rangeSlip = cMoveRange.Split(',');
		// Three or more comma-separated parts skip parsing entirely and return an empty list.
		if (rangeSlip.Length <= 2)
		{
			cMoveRange = cMoveRange.Replace("[", string.Empty).Replace("]", string.Empty);
			string[] ps = cMoveRange.Split(',');
			// The text must hold a type and a radius. A string without a comma makes ps[1] throw
			// IndexOutOfRangeException.
			int t = int.Parse(ps[0]);
			int r = int.Parse(ps[1]);
			// Type 1 gives a plus shape of 4*r cells. For "[1,2]" the result is
			// (-1,0),(1,0),(0,-1),(0,1),(-2,0),(2,0),(0,-2),(0,2).
			if (t == 1)
			{
				for (int i = 1; i <= r; i++)
				{
					Vector2 p1 = new Vector2();
					p1.x = -i;
					p1.y = 0;
					Vector2 p2 = new Vector2();
					p2.x = i;
					p2.y = 0;
					Vector2 p3 = new Vector2();
					p3.y = -i;
					p3.x = 0;
					Vector2 p4 = new Vector2();
					p4.y = i;
					p4.x = 0;
					result.Add(p1);
					result.Add(p2);
					result.Add(p3);
					result.Add(p4);
				}
			}
			else
			{
				// Any other type fills a (2r+1) by (2r+1) square, starting at (-r,-r) and walking
				// row by row. For r=1 that gives 9 cells minus the origin, so 8 offsets.
				Vector2 cp = new Vector2();
				cp.x = -r;
				cp.y = -r;
				int m = r * 2;
				for (int j = 0; j <= m; j++)
				{
					for (int i = 0; i <= m; i++)
					{
						// Vector2 is a struct, so this assignment copies cp, and changing all
						// leaves the corner untouched.
						Vector2 all = cp;
						all.x = all.x + i;
						all.y = all.y + j;
						if (all.x != 0 || all.y != 0)
						{
							result.Add(all);
						}
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Serves cached records first. On a miss it calls GetInfo_, which loads the row and does the
	/// caching itself.
	/// </summary>
	public HeroStaticInfo ByPhase(int phase)
	{
		HeroStaticInfo w = null;
		InfoByLevel.TryGetValue(phase, out w);
		if (w == null)
		{
			w = GetInfo_(phase);
		}


		return w;
	}

	/// <summary>
	/// Concatenates skill IDs with duplicates kept. It takes all SkillData from the three equipment
	/// slots and clothes regardless of type, then the faction, rune-suit and skill-manager lists
	/// for userID and type. Null faction or suit results are skipped.
	/// </summary>
	private List<int> GetAllSkillID(int userID, EquipEffectType type)
	{
		List<int> result = new List<int>();

		if (_eqitGoods1 != null)
		{
			result.AddRange(_eqitGoods1.SkillData);
		}
		if (_eqitGoods2 != null)
		{
			result.AddRange(_eqitGoods2.SkillData);
		}
		if (_eqitGoods3 != null)
		{
			result.AddRange(_eqitGoods3.SkillData);
		}
		if (_clothesGoods != null)
		{
			result.AddRange(_clothesGoods.SkillData);
		}

		var factionSkillInfos = FactionSkillData.Manager().GetSkillByType(userID, type);
		if (factionSkillInfos != null)
		{
			result.AddRange(factionSkillInfos);
		}

		var suitSkillInfos = RunePillarData.GetManager().GetSuitSkillByType(userID, type);
		if (suitSkillInfos != null)
		{
			result.AddRange(suitSkillInfos);
		}

		result.AddRange(TESkillManager.Manager().SkillByType(userID,type));

		return result;
	}
	/// <summary>
	/// 计算英雄属性值
	/// </summary>
	/// <param name="type">计算的类型</param>
	/// <param name="pType">药剂类型</param>
	/// <param name="sType">符咒类型</param>
	/// <param name="rType">符文类型</param>
	/// <param name="isAppend">是否按照等级和品阶增加修正</param>
	/// <param name="isEquipAddPer">是否按照装备的药剂计算为附加百分比还是原始值</param>
	/// <param name="isCalculate">装备属性是否需要和药剂进行附加计算</param>
	/// <returns></returns>
	public int GetIntParam(EquipEffectType type, PotionType pType, SparEffectType sType, RuneEffectType rType, bool isAppend, bool isEquipAddPer, bool isCalculate)
	{
		// Order matters: static base (optionally level-scaled), equipment, hero potion, spar,
		// rune, skill append, then vigor. Each (int) cast truncates toward zero at that step.
		int result = 0;
		QualityInfo qualityInfo = QualityData.Manager().GetCurrentInfoById(this);
		HeroStaticInfo info = ByPhase(qualityInfo.Quality);
		// With isAppend, the int base and its float growth are passed with Level and DB_Hero_ID to
		// AttribAddPer. Otherwise the raw table number is used.
		if (isAppend)
		{
			int num = info.GetNumByType(type);
			float floatNum = info.GetFloatNumByType(type);
			result = TEStaticDataManger.getInstance().AttribAddPer(num, floatNum, Level, DB_Hero_ID);
		}
		else
		{
			result = info.GetNumByType(type);
		}
		//计算药剂带来的装备附加百分比
		int equipAddPer = 0;
		//装备计算
		if (_eqitGoods1 != null)
		{
			if (isCalculate)
			{
				int sum = (int)_eqitGoods1.GetEquipDamage(type);
				// Potion effects are in units of 1/10000: equipment damage 200 with effect 1500
				// adds (int)(200 * 1.15) = 230.
				result += (int)(sum * (1.0f + 0.0001f * MagicPotionManger.getInstance().getEquipPotionEffect(_eqitGoods1, pType)));
			}
			else
			{
				result += (int)_eqitGoods1.GetEquipDamage(type);
			}

			if (isEquipAddPer)
			{
				// The summed effect is not applied here. It is handed to the four-argument
				// GetAppendParam overload in the skill step.
				equipAddPer += MagicPotionManger.getInstance().getEquipPotionEffect(_eqitGoods1, pType);
			}
		}
		if (_eqitGoods2 != null)
		{
			if (isCalculate)
			{
				int sum = (int)_eqitGoods2.GetEquipDamage(type);
				result += (int)(sum * (1.0f + 0.0001f * MagicPotionManger.getInstance().getEquipPotionEffect(_eqitGoods2, pType)));
			}
			else
			{
				result += (int)_eqitGoods2.GetEquipDamage(type);
			}

			if (isEquipAddPer)
			{
				equipAddPer += MagicPotionManger.getInstance().getEquipPotionEffect(_eqitGoods2, pType);
			}
		}
		if (_eqitGoods3 != null)
		{
			if (isCalculate)
			{
				int sum = (int)_eqitGoods3.GetEquipDamage(type);
				result += (int)(sum * (1.0f + 0.0001f * MagicPotionManger.getInstance().getEquipPotionEffect(_eqitGoods3, pType)));
			}
			else
			{
				result += (int)_eqitGoods3.GetEquipDamage(type);
			}

			if (isEquipAddPer)
			{
				equipAddPer += MagicPotionManger.getInstance().getEquipPotionEffect(_eqitGoods3, pType);
			}
		}
		// NO_ATTR_MODIFY means "skip". Stats without a potion or spar kind pass it for pType or
		// sType.
		if (pType != PotionType.NO_ATTR_MODIFY)
		{
			//计算药剂
			result += MagicPotionManger.getInstance().getHeroPotionEffect(this, pType);
		}
		if (sType != SparEffectType.NO_ATTR_MODIFY)
		{
			//计算符咒
			result += MagicSparManger.getInstance().getSparEffectFromThis(sType, SparList);
		}


		//计算符文带来的影响
		result += (int)RunePillarData.GetManager().GetRuneItemsEffect(UserID, type);


		//计算技能带来的影响
		if (!isEquipAddPer)
		{
			result = (int)EquipSkillInfo.Mananger().GetAppendParam(type, GetAllSkillID(UserID, type), result);
		}
		else
		{
			result = (int)EquipSkillInfo.Mananger().GetAppendParam(type, GetAllSkillID(UserID, type), equipAddPer, result);
		}

		// Vigor is applied last, after every other modifier, so it scales the complete value.
		result = vigorBase.CalculateInt(result);
		return result;
	}

	/// <summary>
	/// 计算英雄属性值
	/// </summary>
	/// <param name="type">计算类型</param>
	/// <param name="pType">药剂类型</param>
	/// <param name="sType">法咒类型</param>
	/// <param name="rType">符文类型</param>
	/// <param name="isEquipAddPer">是否按照装备的药剂计算为附加百分比还是原始值</param>
	/// <returns></returns>
	public float GetFloatParam(EquipEffectType type, PotionType pType, SparEffectType sType, RuneEffectType rType, bool isEquipAddPer)
	{
		// The float path starts from the table's float value only: no int base and no level
		// growth. Equipment values are added unscaled.
		float result = 0;
		QualityInfo qualityInfo = QualityData.Manager().GetCurrentInfoById(this);
		HeroStaticInfo info = ByPhase(qualityInfo.Quality);
		result = info.GetFloatNumByType(type);
		//计算药剂带来的装备附加百分比
		int equipAddPer = 0;
		//装备计算
		if (_eqitGoods1 != null)
		{
			result += (float)_eqitGoods1.GetEquipDamage(type);

			if (isEquipAddPer)
			{
				equipAddPer += MagicPotionManger.getInstance().getEquipPotionEffect(_eqitGoods1, pType);
			}
		}
		if (_eqitGoods2 != null)
		{
			result += (float)_eqitGoods2.GetEquipDamage(type);

			if (isEquipAddPer)
			{
				equipAddPer += MagicPotionManger.getInstance().getEquipPotionEffect(_eqitGoods2, pType);
			}
		}
		if (_eqitGoods3 != null)
		{
			result += (float)_eqitGoods3.GetEquipDamage(type);

			if (isEquipAddPer)
			{
				equipAddPer += MagicPotionManger.getInstance().getEquipPotionEffect(_eqitGoods3, pType);
			}
		}
		if (sType != SparEffectType.NO_ATTR_MODIFY)
		{
			//计算符咒
			result += MagicSparManger.getInstance().getSparEffectFromThis(sType, SparList) * 0.0001f;
		}


		//计算符文带来的影响
		result += (float)RunePillarData.GetManager().GetRuneItemsEffect(UserID, type);


		if (pType != PotionType.NO_ATTR_MODIFY)
		{
			//计算药剂
			result += MagicPotionManger.getInstance().getHeroPotionEffect(this, PotionType.TYPE_CRIT_HURT) * 0.0001f;
		}
		if (!isEquipAddPer)
		{
			result = EquipSkillInfo.Mananger().GetAppendParam(type, GetAllSkillID(UserID, type), result);
		}
		else
		{
			result = EquipSkillInfo.Mananger().GetAppendParam(type, GetAllSkillID(UserID, type), equipAddPer, result);
		}

		result = vigorBase.CalculateFloat(result);
		return result;
	}

	/// <summary>
	/// Every stat getter follows this pattern: true returns the value stored by the last recompute,
	/// and false recomputes and stores it.
	/// </summary>
	public int GetAtk(bool isUserOld)
	{
		if (isUserOld)
		{
			return Atk;
		}
		Atk = GetIntParam(EquipEffectType.EFFECT_ATTACK, PotionType.TYPE_ATTACK, SparEffectType.SPAR_ATTACT, RuneEffectType.TYPE_ATTACK, true, false, true);
		return Atk;
	}

	public int GetBlood(bool isUserOld)
	{
		if (isUserOld)
		{
			return Blood;
		}
		Blood = GetIntParam(EquipEffectType.EFFECT_HP, PotionType.TYPE_HP, SparEffectType.SPAR_HP, RuneEffectType.TYPE_HP, true, false, true);
		return Blood;
	}

	public int GetDef(bool isUserOld)
	{
		if (isUserOld)
		{
			return Def;
		}
		Def = GetIntParam(EquipEffectType.EFFECT_DEFENCE, PotionType.TYPE_DEFENCE, SparEffectType.SPAR_DEFENCE, RuneEffectType.TYPE_DEFENCE, true, false, true);
		return Def;
	}
	public int GetMagicAtk(bool isUserOld)
	{
		if (isUserOld)
		{
			return MagicAtk;
		}
		MagicAtk = GetIntParam(EquipEffectType.EFFECT_MAGIC_ATACK, PotionType.TYPE_MAGIC_ATACK, SparEffectType.SPAR_MAGIC_ATTACK, RuneEffectType.TYPE_MAGIC_ATTACK, true, false, true);
		return MagicAtk;
	}
	public int GetMagicDef(bool isUserOld)
	{
		if (isUserOld)
		{
			return MagicDef;
		}
		MagicDef = GetIntParam(EquipEffectType.EFFECT_MAGIC_DEFENCE, PotionType.TYPE_MAGIC_DEFENCE, SparEffectType.SPAR_MAGIC_DEFENCE, RuneEffectType.TYPE_MAGIC_DEFENCE, true, false, true);
		return MagicDef;
	}

	public int GetAtkSpeed(bool isUserOld)
	{
		if (isUserOld)
		{
			return AtkSpeed;
		}

		// Attack speed uses the unscaled table value and raw equipment values, skips spars, and
		// passes potion effects on as a percentage to the skill step.
		AtkSpeed = GetIntParam(EquipEffectType.EFFECT_ATTACK_SPEED, PotionType.TYPE_ATTACK_SPEED, SparEffectType.NO_ATTR_MODIFY, RuneEffectType.TYPE_ATTACK_SPEED, false, true, false);
		return AtkSpeed;
	}

	public float GetHitChance(bool isUserOld)
	{
		if (isUserOld)
		{
			return HitChance;
		}
		float tempHitChance = GetFloatParam(EquipEffectType.EFFECT_HIT_RATIO, PotionType.NO_ATTR_MODIFY, SparEffectType.NO_ATTR_MODIFY, RuneEffectType.TYPE_CRIT_IMMUNITY, false);
		
		// The float result is truncated before storing, so 12.7 becomes 12.
		HitChance = (int)tempHitChance;
		return HitChance;
	}

	public float GetDodge(bool isUserOld)
	{
		if (isUserOld)
		{
			return Dodge;
		}
		Dodge = GetFloatParam(EquipEffectType.EFFECT_DEGE_RATIO, PotionType.NO_ATTR_MODIFY, SparEffectType.NO_ATTR_MODIFY, RuneEffectType.TYPE_CRIT_IMMUNITY, false);
		return Dodge;
	}

	public float GetSuckBlood(bool isUserOld)
	{
		if (isUserOld)
		{
			return SuckBlood;
		}
		SuckBlood = GetFloatParam(EquipEffectType.EFFECT_KILL_HURT_HP, PotionType.NO_ATTR_MODIFY, SparEffectType.SPAR_KILL_HURT_HP, RuneEffectType.TYPE_PHYSICAL, false);
		return SuckBlood;
	}

	public float GetMagicSuckBlood(bool isUserOld)
	{
		if (isUserOld)
		{
			return MagicSuckBlood;
		}
		MagicSuckBlood = GetFloatParam(EquipEffectType.EFFECT_KILL_HURT_MP, PotionType.NO_ATTR_MODIFY, SparEffectType.SPAR_KILL_HURT_MP, RuneEffectType.TYPE_MAGIC, false);
		return MagicSuckBlood;
	}

	public int GetTenactiy(bool isUserOld)
	{
		if (isUserOld)
		{
			return Tenacity;
		}
		Tenacity = GetIntParam(EquipEffectType.EFFECT_TOUGHNESS, PotionType.NO_ATTR_MODIFY, SparEffectType.SPAR_TOUGHNESS, RuneEffectType.TYPE_CRIT_IMMUNITY, false,false,false);
		return Tenacity;
	}

	public float GetCritS(bool isUserOld)
	{
		// Recomputes on every call, whatever isUserOld holds.
		CriticalStrike = GetFloatParam(EquipEffectType.EFFECT_CRIT_RATIO, PotionType.TYPE_CRIT_HURT, SparEffectType.SPAR_CRIT_HURT, RuneEffectType.TYPE_CRIT, true);

		return CriticalStrike;
	}

	public float GetRebound(bool isUserOld)
	{
		if (isUserOld)
		{
			return Rebound;
		}
		Rebound = GetFloatParam(EquipEffectType.EFFECT_BOUNCE_ATTACK_RATIO, PotionType.NO_ATTR_MODIFY, SparEffectType.SPAR_BOUNCE_ATTACK, RuneEffectType.TYPE_RESIST_HURT, false);
		return Rebound;
	}

	public float GetMagicRebound(bool isUserOld)
	{
		if (isUserOld)
		{
			return MagicRebounce;
		}
		MagicRebounce = GetFloatParam(EquipEffectType.EFFECT_BOUNCE_MAGIC_ATTACK_RATIO, PotionType.NO_ATTR_MODIFY, SparEffectType.SPAR_BOUNCE_MAGIC_ATTACK, RuneEffectType.TYPE_CRIT_IMMUNITY, false);
		return MagicRebounce;
	}

	public int GetArmour(bool isUserOld)
	{
		if (isUserOld)
		{
			return Armour;
		}
		Armour = GetIntParam(EquipEffectType.EFFECT_ARMOURR, PotionType.NO_ATTR_MODIFY, SparEffectType.NO_ATTR_MODIFY, RuneEffectType.TYPE_ARMOURR, false,false,false);
		return Armour;
	}

	public int GetMagicArmour(bool isUserOld)
	{
		if (isUserOld)
		{
			return MagicArmour;
		}
		MagicArmour = GetIntParam(EquipEffectType.EFFECT_MAGIC_ARMOURR, PotionType.NO_ATTR_MODIFY, SparEffectType.NO_ATTR_MODIFY, RuneEffectType.TYPE_MAGIC_ARMOURR, false, false, false);
		return MagicArmour;
	}

	public int GetRestore(bool isUserOld)
	{
		if (isUserOld)
		{
			return Restore;
		}
		Restore = GetIntParam(EquipEffectType.EFFECT_RESTORE, PotionType.NO_ATTR_MODIFY, SparEffectType.NO_ATTR_MODIFY, RuneEffectType.TYPE_CRIT_IMMUNITY, false,false,false);
		return Restore;
	}

	public int GetWlms(bool isUserOld)
	{
		if (isUserOld)
		{
			return Wlms;
		}
		Wlms = GetIntParam(EquipEffectType.EFFECT_WLMS, PotionType.NO_ATTR_MODIFY, SparEffectType.NO_ATTR_MODIFY, RuneEffectType.TYPE_CRIT_IMMUNITY, false, false, false);
		return Wlms;
	}

	public int GetFsms(bool isUserOld)
	{
		if (isUserOld)
		{
			return Fsms;
		}
		Fsms = GetIntParam(EquipEffectType.EFFECT_FSMS, PotionType.NO_ATTR_MODIFY, SparEffectType.NO_ATTR_MODIFY, RuneEffectType.TYPE_CRIT_IMMUNITY, false, false, false);
		return Fsms;
	}

	public int GetTureDm(bool isUserOld)
	{
		if (isUserOld)
		{
			return TureDm;
		}
		TureDm = GetIntParam(EquipEffectType.EFFECT_TRUE_HURT, PotionType.NO_ATTR_MODIFY, SparEffectType.NO_ATTR_MODIFY, RuneEffectType.TYPE_CRIT_IMMUNITY, false, false, false);
		return TureDm;
	}

	public float GetZLP(bool isUserOld)
	{
		if (isUserOld)
		{
			return ZlP;
		}
		ZlP = GetFloatParam(EquipEffectType.EFFECT_ZLP, PotionType.NO_ATTR_MODIFY, SparEffectType.NO_ATTR_MODIFY, RuneEffectType.TYPE_CRIT_IMMUNITY, false);
		return ZlP;
	}

	public float GetCriticalStrikeP(bool isUserOld)
	{
		if (isUserOld)
		{
			return CriticalStrikeP;
		}
		CriticalStrikeP = GetFloatParam(EquipEffectType.EFFECT_CRIT_ZLP, PotionType.NO_ATTR_MODIFY, SparEffectType.NO_ATTR_MODIFY, RuneEffectType.TYPE_CRIT_IMMUNITY, false);
		return CriticalStrikeP;
	}

	public int GetMaxMagic()
	{
		QualityInfo qualityInfo = QualityData.Manager().GetCurrentInfoById(this);
		HeroStaticInfo info = ByPhase(qualityInfo.Quality);
		// Magic values are copied straight from the static record for the current quality, with no
		// equipment or other modifiers.
		MaxMagic = info.MaxMagic;
		return MaxMagic;
	}

	public int GetInitMagic()
	{
		QualityInfo qualityInfo = QualityData.Manager().GetCurrentInfoById(this);
		HeroStaticInfo info = ByPhase(qualityInfo.Quality);
		InitMagic = info.InitMagic;
		return InitMagic;
	}

	public int GetOfMagic()
	{
		QualityInfo qualityInfo = QualityData.Manager().GetCurrentInfoById(this);
		HeroStaticInfo info = ByPhase(qualityInfo.Quality);
		OfMagic = info.OfMagic;
		return OfMagic;
	}

	public int GetInitAtkSpeed()
	{
		// InitAtkSpeed is set to the table's base attack speed by NumberBy. Only vigor is applied
		// to it here.
		return vigorBase.CalculateInt(InitAtkSpeed);
	}

	#region  加载数据
	/// <summary>
	/// Chooses the row key by identity. HeroID above 30000 uses HeroID alone, and level does not
	/// affect the lookup. KeyName "LoadParam" uses level. Anything else combines the mapped hero ID
	/// with level. HeroID exactly 30000 takes the last branch.
	/// </summary>
	public HeroStaticInfo GetInfo_(int level)
	{
		JalralinLocalConfig local = JalralinLocalConfig.Shared();
		JalralinLocalItem localItem;
		if (HeroID > 30000)
		{
			localItem = local.GetLocalItem("herostaticdata", HeroID + string.Empty);
		}
		else if (KeyName.Equals("LoadParam"))
		{
			localItem = local.GetLocalItem("herostaticdata", level + string.Empty);
		}
		else
		{
			int tempKey = TEStaticDataManger.getInstance().getHeroID(KeyName, HeroID);
			// Mapped ID 123 with level 4 gives the key "12304" (123*100 + 4).
			localItem = local.GetLocalItem("herostaticdata", ((uint)(tempKey * 100 + level)) + string.Empty);
		}

		HeroStaticInfo info = new HeroStaticInfo();
		info.DB_Hero_ID = localItem.GetValue("hero_id", 0);
		info.MoxingID = localItem.GetValue("moxingid", string.Empty);
		info.RoleName = localItem.GetValue("name", string.Empty);
		string baseStr = localItem.GetValue("base", "name");
		// "base" holds triples of effect key, int value and float growth, so a count that is not a
		// multiple of 3 makes the index throw.
		List<string> baseVelue = TEStaticDataManger.getInstance().splitByStr(baseStr, ",");
		for (int i = 0; i < baseVelue.Count; i += 3)
		{
			int key = int.Parse(baseVelue[i]);
			NumberBy(ref info, key, baseVelue[i + 1], baseVelue[i + 2]);
		}
		string otherStr = localItem.GetValue("other", string.Empty);
		List<string> otherValue = TEStaticDataManger.getInstance().splitByStr(otherStr, ",");
		// "other" holds pairs of effect key and value. The empty third argument tells NumberBy to
		// leave growth fields alone.
		for (int i = 0; i < otherValue.Count; i += 2)
		{
			int key = int.Parse(otherValue[i]);
			NumberBy(ref info, key, otherValue[i + 1], string.Empty);
		}
		info.FightPower = localItem.GetValue("fightpower", 0);
		info.MaxLevel = localItem.GetValue("maxlv", 0);
		info.MoveRange = localItem.GetValue("moverange", string.Empty);
		info.MaxMagic = localItem.GetValue("maxmagic", 0);
		info.InitMagic = localItem.GetValue("initmagic", 0);
		info.OfMagic = localItem.GetValue("ofmagic", 0);
		info.Pj = localItem.GetValue("pj", 0);
		//缓存数据
		if (HeroID < 30000)
		{
			// Add throws if a record with the same pj is already cached. The branch for larger IDs
			// uses the indexer and overwrites instead.
			InfoByLevel.Add(info.Pj, info);
		}
		else
		{
			InfoByLevel[level] = info;
		}

		return info;
	}

	/// <summary>
	/// Maps one effect key onto the matching stat field of target. Keys not listed are ignored.
	/// </summary>
	private void NumberBy(ref HeroStaticInfo target, int key, string num, string num2)
	{
		switch ((EquipEffectType)key)
		{
			case EquipEffectType.EFFECT_HP:
				target.Blood = int.Parse(num);
				// Growth is parsed only when a third value was supplied, otherwise the field keeps
				// its prior value.
				if (!num2.Equals(string.Empty))
					target.BloodAddPer = float.Parse(num2);
				break;
			case EquipEffectType.EFFECT_DEFENCE:
				target.Def = int.Parse(num);
				if (!num2.Equals(string.Empty))
					target.DefAddPer = float.Parse(num2);
				break;
			case EquipEffectType.EFFECT_MAGIC_DEFENCE:
				target.MagicDef = int.Parse(num);
				if (!num2.Equals(string.Empty))
					target.MagicDefAddPer = float.Parse(num2);
				break;
			case EquipEffectType.EFFECT_ATTACK:
				target.Atk = int.Parse(num);
				if (!num2.Equals(string.Empty))
					target.AtkAddPer = float.Parse(num2);
				break;
			case EquipEffectType.EFFECT_MAGIC_ATACK:
				target.MagicAtk = int.Parse(num);
				if (!num2.Equals(string.Empty))
					target.MagicAtkAddPer = float.Parse(num2);
				break;
			case EquipEffectType.EFFECT_ATTACK_SPEED:
				target.AtkSpeed = int.Parse(num);
				// Seeds InitAtkSpeed with the base speed so GetInitAtkSpeed can work from the
				// table value later.
				target.InitAtkSpeed = target.AtkSpeed;
				break;
			case EquipEffectType.EFFECT_CRIT_RATIO:
				target.CriticalStrike = float.Parse(num);
				break;
			case EquipEffectType.EFFECT_DEGE_RATIO:
				target.Dodge = float.Parse(num);
				break;
			case EquipEffectType.EFFECT_HIT_RATIO:
				// HitChance and ZlP are parsed as integers, so their text must not contain a
				// decimal point.
				target.HitChance = int.Parse(num);
				break;
			case EquipEffectType.EFFECT_KILL_HURT_HP:
				target.SuckBlood = float.Parse(num);
				break;
			case EquipEffectType.EFFECT_KILL_HURT_MP:
				target.MagicSuckBlood = float.Parse(num);
				break;
			case EquipEffectType.EFFECT_BOUNCE_ATTACK_RATIO:
				target.Rebound = float.Parse(num);
				break;
			case EquipEffectType.EFFECT_BOUNCE_MAGIC_ATTACK_RATIO:
				target.MagicRebounce = float.Parse(num);
				break;
			case EquipEffectType.EFFECT_ARMOURR:
				target.Armour = int.Parse(num);
				break;
			case EquipEffectType.EFFECT_MAGIC_ARMOURR:
				target.MagicArmour = int.Parse(num);
				break;
			case EquipEffectType.EFFECT_TOUGHNESS:
				target.Tenacity = int.Parse(num);
				break;
			case EquipEffectType.EFFECT_RESTORE:
				target.Restore = int.Parse(num);
				break;
			case EquipEffectType.EFFECT_WLMS:
				target.Wlms = int.Parse(num);
				break;
			case EquipEffectType.EFFECT_FSMS:
				target.Fsms = int.Parse(num);
				break;
			case EquipEffectType.EFFECT_TRUE_HURT:
				target.TureDm = int.Parse(num);
				break;
			case EquipEffectType.EFFECT_ZLP:
				target.ZlP = int.Parse(num);
				break;
		}
	}



	#endregion

	/// <summary>
	/// Stored as plain text, unlike the numeric identity properties.
	/// </summary>
	public string KeyName
	{
		get
		{
			return _KeyName;
		}

		set
		{
			_KeyName = value;
		}
	}

	/// <summary>
	/// 英雄品质
	/// </summary>
	public int Pz
	{
		get
		{
			return TEStaticDataManger.DesValue( _pz );
		}

		set
		{
			_pz = TEStaticDataManger.EnValue( value );
		}
	}


	public int Star
	{
		get
		{
			return TEStaticDataManger.DesValue( _star );
		}

		set
		{
			_star = TEStaticDataManger.EnValue( value );
		}
	}

	public long EqitID1
	{ // 武器ID
		get
		{
			return _eqitID1;
		}

		set
		{
			_eqitID1 = value;
		}
	}

	public GoodsInfo EqitGoods1
	{
		get { return _eqitGoods1; }
		set { _eqitGoods1 = value; }
	}
	public long EqitID2
	{   //防具ID
		get
		{
			return _eqitID2;
		}

		set
		{
			_eqitID2 = value;
		}
	}

	public GoodsInfo EqitGoods2
	{
		get { return _eqitGoods2; }
		set { _eqitGoods2 = value; }
	}

	public int HeroID
	{
		get
		{
			return TEStaticDataManger.DesValue( _heroID );
		}

		set
		{
			_heroID = TEStaticDataManger.EnValue( value );
		}
	}

	/// <summary>
	/// 饰品ID
	/// </summary>
	public long EqitID3
	{
		get
		{
			return _eqitID3;
		}

		set
		{
			_eqitID3 = value;
		}
	}

	/// <summary>
	/// 饰品
	/// </summary>
	public GoodsInfo EqitGoods3
	{
		get { return _eqitGoods3; }
		set { _eqitGoods3 = value; }
	}

	/// <summary>
	/// 时装ID
	/// </summary>
	public long ClothesID
	{
		get
		{
			return _clothesID;
		}

		set
		{
			_clothesID = value;
		}
	}

	/// <summary>
	/// 时装
	/// </summary>
	public GoodsInfo ClothesGoods
	{
		get { return _clothesGoods; }
		set { _clothesGoods = value; }
	}

	/// <summary>
	/// 是否被出战武将占用
	/// </summary>
	public bool IsLock
	{
		get { return _isLock; }
		set
		{
			_isLock = value;
		}
	}

	public int Level
	{
		get
		{
			return TEStaticDataManger.DesValue( _level );
		}

		set
		{
			_level = TEStaticDataManger.EnValue( value );
		}
	}

	public int UpdateTimeTraind
	{
		get
		{
			return TEStaticDataManger.DesValue( _updateTimeTrained );
		}

		set
		{
			_updateTimeTrained = TEStaticDataManger.EnValue( value );
		}
	}

	public long CurrentTrainingTime
	{
		get
		{
			return _currentTraining;
		}
		set
		{
			_currentTraining = value;
		}
	}

	public long EndTraningTime
	{
		get
		{
			return _endTraining;
		}
		set
		{
			_endTraining = value;
		}
	}

	public int InTrainedBuildID
	{
		get
		{
			return TEStaticDataManger.DesValue( _InTrainedBuildID );
		}

		set
		{
			_InTrainedBuildID = TEStaticDataManger.EnValue( value );
		}
	}

	/// <summary>
	/// 根据kind获取装备ID
	/// </summary>
	/// <param name="kind"></param>
	/// <returns></returns>
	public long EqitID( int kind )
	{
		// Only slots 1 to 3 are reachable here. Clothes use kind 10 in UpdateEqit but are not
		// returned, and any other kind yields -1.
		switch ( kind )
		{
			case 1: return _eqitID1;
			case 2: return _eqitID2;
			case 3: return _eqitID3;
			default: return -1;
		}
	}

	/// <summary>
	/// 根据kind获取装备信息
	/// </summary>
	/// <param name="kind"></param>
	/// <returns></returns>
	public GoodsInfo EqitGoods( int kind )
	{
		switch ( kind )
		{
			case 1: return _eqitGoods1;
			case 2: return _eqitGoods2;
			case 3: return _eqitGoods3;

			default:
				return null;
		}
	}

	/// <summary>
	/// 根据kind.修改装备id或者装备信息
	/// </summary>
	/// <param name="kind"></param>
	/// <returns></returns>
	public void UpdateEqit( int kind, GoodsInfo goods )
	{
		// Handles kinds 1, 2, 3 and 10. Null goods clear the slot and set its ID to -1. Goods with
		// an ID other than -1 are stamped with this hero as owner. Other kinds change nothing.
		// Stats cached by the Get* methods keep their values until recomputed, for example through
		// ResetParem.
		switch ( kind )
		{
			case 1:
				if ( goods == null )
					_eqitID1 = -1;
				else
					_eqitID1 = goods.ID;
				if ( _eqitID1 != -1 )
				{
					goods.UserID = HeroStaticGMID;
					// Owner key is KeyName followed by HeroID, so "a" and 123 give "a123".
					goods.UserKeyName = KeyName + HeroID;
					goods.HeroPZ = Pz;
				}
				_eqitGoods1 = goods;
				break;
			case 2:
				if ( goods == null )
					_eqitID2 = -1;
				else
					_eqitID2 = goods.ID;
				if ( _eqitID2 != -1 )
				{
					goods.UserID = HeroStaticGMID;
					goods.UserKeyName = KeyName + HeroID;
					goods.HeroPZ = Pz;
				}
				_eqitGoods2 = goods;
				break;
			case 3:
				if ( goods == null )
					_eqitID3 = -1;
				else
					_eqitID3 = goods.ID;
				if ( _eqitID3 != -1 )
				{
					goods.UserID = HeroStaticGMID;
					goods.UserKeyName = KeyName + HeroID;
					goods.HeroPZ = Pz;
				}
				_eqitGoods3 = goods;
				break;
			case 10:
				if ( goods == null )
					_clothesID = -1;
				else
					_clothesID = goods.ID;
				if ( _clothesID != -1 )
				{
					goods.UserID = HeroStaticGMID;
					goods.UserKeyName = KeyName + HeroID;
					goods.HeroPZ = Pz;
				}
				_clothesGoods = goods;
				break;
		}
	}

	/// <summary>
	/// 当角色进阶突破星级的时候需要重置属性
	/// </summary>
	public void ResetParem()
	{
		// Runs only when both Pz and Star are positive. It rebases from the record for the current
		// quality, then recomputes all stats.
		if ( Pz > 0 && Star > 0 )
		{
			QualityInfo qualityInfo = QualityData.Manager().GetCurrentInfoById( this );
			HeroStaticInfo info = ByPhase( qualityInfo.Quality );
			SetBase( info );
			UpdateAllParam( false );
			if ( HeroID > 30000 )
			{
				// KeyName is rebuilt from the thousands of HeroID, so 31005 gives "m31".
				KeyName = "m" + HeroID / 1000;
			}
		}
	}

	/// <summary>
	/// Recomputes sixteen stats. Restore, Wlms, Fsms, TureDm, ZLP, CriticalStrikeP and the magic
	/// values are left as they were. GetCritS recomputes even when isUserOld is true.
	/// </summary>
	private void UpdateAllParam( bool isUserOld )
	{
		GetBlood( isUserOld );
		GetDef( isUserOld );
		GetMagicDef( isUserOld );
		GetAtk( isUserOld );
		GetMagicAtk( isUserOld );
		GetAtkSpeed( isUserOld );
		GetCritS( isUserOld );
		GetDodge( isUserOld );
		GetHitChance( isUserOld );
		GetSuckBlood( isUserOld );
		GetMagicSuckBlood( isUserOld );
		GetRebound( isUserOld );
		GetMagicRebound( isUserOld );
		GetArmour( isUserOld );
		GetMagicArmour( isUserOld );
		GetTenactiy( isUserOld );
	}

	/// <summary>
	/// 无双大乱斗中用于武将排序
	/// </summary>
	public int SortID
	{
		get
		{
			return TEStaticDataManger.DesValue( _sortID );
		}

		set
		{
			_sortID = TEStaticDataManger.EnValue( value );
		}
	}

	/// <summary>
	/// 限时武将的时间
	/// </summary>
	public int LimitTime
	{
		get
		{
			return TEStaticDataManger.DesValue( _limitTime );
		}

		set
		{
			_limitTime = TEStaticDataManger.EnValue( value );
		}
	}

	/// <summary>
	/// 是否查看装备带有冠军勋章
	/// </summary>
	public bool EnemyCrown
	{
		get { return _isEnemyCrown; }
		set { _isEnemyCrown = value; }
	}
	/// <summary>
	/// 是否查看装备旋转羽翼
	/// </summary>
	public bool EnemyWings
	{
		get { return _isEnemyWings; }
		set { _isEnemyWings = value; }
	}
}

/*
 * Defines the rolled equipment attribute record and the base template that every attribute kind
 * derives from. A template subclass sets Type, the mandatory and repeat flags and a supported
 * equipment mask in its constructor. Generator then creates an EquipmentAtt from level, star, kind
 * and quality; FillEquipmentAtt writes its display text, CalculationBasicAttribute applies it to a
 * CharAttribute and GetGs scores it. The protected helpers supply the shared level curves, attack
 * speeds, number formatting and color-tagged text that the subclasses build on.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
public class EquipmentAtt 
{
	public EquipmentAttType _type;
	public string _attFullDesc;
	public float _value;
	public string _enhanceSkillName;
	
	
	/// <summary>
	/// The damage template stores its roll here before the speed and bonus scaling, and its GetGs
	/// reads this field instead of _value.
	/// </summary>
	public float _orgValue;
	public bool _fixedValue;
	public string _attDesc;
	public string _attExt;
	public bool _active;
	public int _requireCount;

	/// <summary>
	/// Members after an explicit value count up from it, so Dex is 1101 and Vit is 1103; inserting
	/// a member inside a block shifts every later member of that block.
	/// </summary>
	public enum EquipmentAttType
	{
		None					=0,
		Damage					=1,
		Armor					=2,
		Attack_speed			=3,
		Block_chance			=4,
		Block_amount			=5,
		Basic_life				=6,

		Enhance_boss			=100,
		Enhance_elites,
		Enhance_melee,
		Enhance_missile,
		Enhance_phy,
		Enhance_arcane,
		Enhance_cold,
		Enhance_fire,
		Enhance_lighting,
		Enhance_holy,
		Enhance_dark,
		Enhance_poison,
		Enhance_heal,

		Str						=1100,
		Dex,
		Int,
		Vit,
		Str_percent,
		Dex_percent,
		Int_percent,
		Vit_percent,
		Life					=1110,
		Life_percent,
		Mana,
		Mana_percent,
		Block_amount_addition,

		Crit_chance				=1200,
		Crit_damage,
		Damage_Addition,
		Rate,
		Dodge,
		Ignore_dodge,
		Damage_Percent,

		Arcane_damage			=1210,
		Cold_damage,
		Fire_damage,
		Lighting_damage,
		Holy_damage,
		Dark_damage,
		Poison_damage,

		Phy_res					=1250,
		Arcane_res,
		Cold_res,
		Fire_res,
		Lighting_res,
		Holy_res,
		Dark_res,
		Poison_res,
		Poison_reduce_time,
		All_res,
		
		Reduce_boss				=1300,
		Reduce_melee,
		Reduce_missile,
		Reduce_elites,

		Life_regen				=1350,
		Life_per_hit,
		Life_per_kill,
		Life_potion,
		Mana_regen,
		Mana_per_hit,
		Mana_per_kill,
		Mana_potion,
		Life_under_hit,

		Magic_find				=1500,
		Gold_find,
		Exp_add,
		Thorns,
		Speed,
		
		Stun_chance				=1600,
		Sleep_chance,
		Silence_chance,
		Chill_chance,
		Freeze_chance,
		Stone_chance,
		Noheal_chance,
		Blind_chance,

		Stun_reduce_time		=1650,
		Sleep_reduce_time,
		Silence_reduce_time,
		Chill_reduce_time,
		Freeze_reduce_time,
		Stone_reduce_time,
		Noheal_reduce_time,
		Blind_reduce_time,

		Skill_enhance			=10000,
		All_Skill,
		MaxEnergy				=10100,
		MaxCp,
		Summon_chill,
		Mana_damage_addition, // 蓝耗增伤
		Chill_addition,	//	寒冷增加
		Infect_damage,//感染
		Add_act,
	}
}

public class EquipmentAttTemplate
{
	public EquipmentAtt.EquipmentAttType Type{get;protected set;}
	public bool IsMandatoryAtt{get;protected set;}//是否为必有属性
	public bool CanRepeat{get;protected set;}//是否允许重复
	public int Weight{get;protected set;}//权重
	public int EnhanceSkill{get;protected set;}//升级技能	
	protected Equipment.EquipmentType _supportEquipment;//支持的装备类型
	protected int _minLevel;	//生成装备属性时，装备的最小等级

	protected enum AttrColorType
	{
		Mandatory,	//必备属性
		Magic,		//魔法属性
		Enhance,	//强化技能
		Special		//特殊属性
	}

	/// <summary>
	/// The base defaults are no attribute (null), a score of 1, an empty description and no change
	/// to stats; each subclass overrides what it needs.
	/// </summary>
	public virtual EquipmentAtt Generator(int equipmentLevel, int star, Equipment.EquipmentType equipmentType, Equipment.EquipmentQuality quality)
	{
		return null;
	}
	public virtual float GetGs(EquipmentAtt equipmentAtt, int level)
	{
		return 1f;
	}
	public virtual void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
	{
		equipmentAtt._attFullDesc = string.Empty;
	}
	public virtual void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att,float forgeRatio)
	{

	}

	public virtual void CalculationAdditionAttribute(CharAttribute charAttribute, EquipmentAtt att)
	{

	}

	//是否支持该装备等级
	public bool IsSupportLevel(int equipLevel)
	{
		// _minLevel stays 0 unless a subclass sets it, so every non-negative level passes.
		return equipLevel >= _minLevel;
	}
	
	//是否支持该类型的装备
	public bool IsSupport(Equipment.EquipmentType type)
	{
		// True when any bit is shared, so a template with the Weapon mask supports each single
		// weapon kind and one with the Armor mask supports a plain Head.
		return ((type & _supportEquipment) != 0);
	}

	protected string GeneratorFullDesc(string descString, string valueString, AttrColorType attrType)
	{
		// Only the Special type wraps the text in its color with this tag appended after it; every
		// other type returns the localized format string filled with valueString alone.
		const string black = "[FFFFFF]";
		string color = "[FFFFFF]";
		switch(attrType)
		{
		case AttrColorType.Mandatory:
			color = "[C8C8C8]";
			break;
		case AttrColorType.Magic:
			color = "[00CF00]";
			break;
		case AttrColorType.Enhance:
			color = "[00CF00]";
			break;
		case AttrColorType.Special:
			color = "[FF8000FF]";
			break;
		}

		string att = string.Empty;
		if(attrType == AttrColorType.Special)
		{
			att = color + string.Format(Localization.Get(descString), valueString) + black;
		}
		else
		{
			att = string.Format(Localization.Get(descString), valueString);
		}
	
		return att;
	}
	
	protected string ToString1(float value)
	{
		// Rounds to one decimal and drops a trailing .0, so 12.04 becomes 12 and 12.46 becomes
		// 12.5.
		string attstr = value.ToString("f1");
		if(attstr.EndsWith(".0"))
			attstr = attstr.Substring(0, attstr.Length -2);
		return attstr;
	}

	/* 生成基础属性值 */
	protected float GeneratorBasicValue(int equipmentLevel, Equipment.EquipmentType equipmentType)
	{
		// A level-60 roll centers on 180; weapons keep it, a shield or body armor takes a third
		// (60) and every other kind a sixth (30).
		float value = GeneratorValue(equipmentLevel, 1f, 180f, true);
		if((equipmentType & Equipment.EquipmentType.Weapon) != 0)
		{
		}
		else if(equipmentType == Equipment.EquipmentType.Shield || equipmentType == Equipment.EquipmentType.Body)
		{
			value /= 3;
		}
		else
		{
			value /= 6;
		}
		return value;
	}

	/* 生成攻击速度 */
	protected float GeneratorAttackSpeed(Equipment.EquipmentType equipmentType, bool isRadom)
	{
		float attackSpeed = 1.0f;
		switch(equipmentType)
		{
		case Equipment.EquipmentType.Weapon_Bow:	attackSpeed = 1.4f;	break;
		case Equipment.EquipmentType.Weapon_Gun:	attackSpeed = 1.0f;	break;
		case Equipment.EquipmentType.Weapon_Pike:	attackSpeed = 1.1f;	break;
		case Equipment.EquipmentType.Weapon_Staff:	attackSpeed = 1.2f;	break;
		case Equipment.EquipmentType.Weapon_Sword:	attackSpeed = 1.4f;	break;
		}
		if(isRadom)
		{
			// Rolls within ±5% of the base, so a bow's 1.4 lands between 1.33 and 1.47; kinds
			// without a case keep 1.0.
			attackSpeed = UnityEngine.Random.Range(attackSpeed - attackSpeed/20, attackSpeed + attackSpeed/20);
		}
		return attackSpeed;
	}

	/* 生成伤害的基础值, 敏捷, 力量 */
	protected float GeneratorDamageValue(int equipmentLevel, bool isRadom)
	{
		// The exponent rises to 1.7 above level 80, so level 80 gives about 951 while level 81
		// gives about 1755.
		float tempEquipmentLevel = Mathf.Pow(equipmentLevel, 1.565f);
		if(equipmentLevel > 80)
		{
			tempEquipmentLevel = Mathf.Pow(equipmentLevel, 1.7f);
		}
		
		if(isRadom)
		{
			// Spreads the value by its square root, so level 50 (about 456) rolls within about
			// ±21. The floor of 2 applies only to random rolls, so level 0 then yields 2.
			float randomValue = Mathf.Sqrt(tempEquipmentLevel);
			tempEquipmentLevel = UnityEngine.Random.Range(tempEquipmentLevel - randomValue, tempEquipmentLevel + randomValue);
			tempEquipmentLevel = Mathf.Max(2,tempEquipmentLevel);
		}
		return tempEquipmentLevel;
	}

	/* 生成伤害的基础值, 敏捷, 力量 */
	protected float GeneratorValue(int equipmentLevel, float min, float max, bool isRadom)
	{
		float tempEquipmentLevel = equipmentLevel;
		if(isRadom)
		{
			 // Jitters the level by its square root and floors it at 1 before the linear map, so a
			 // random roll at level 0 acts as level 1.
			 tempEquipmentLevel = UnityEngine.Random.Range(equipmentLevel - (float)Mathf.Sqrt(equipmentLevel), equipmentLevel + (float)Mathf.Sqrt(equipmentLevel));
			tempEquipmentLevel = (float)Mathf.Max(1, tempEquipmentLevel);
		}
		// Maps the level linearly so that level 0 gives min and level 60 gives max; levels above
		// 60 go beyond max, and the next line keeps the result at least min.
		float value = min + tempEquipmentLevel*(max - min)/60;
		value = (float)Mathf.Max(min,  value);

		return value;
	}
}

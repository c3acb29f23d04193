/*
 * Defines the mandatory, non-repeatable attribute templates for armor value, weapon attack speed,
 * shield block chance and shield block amount. Each constructor sets the attribute type and the
 * equipment mask it supports. Generator rolls an EquipmentAtt from item level, star, kind and
 * quality through the base class helpers. FillEquipmentAtt turns the stored value into localized
 * text, CalculationBasicAttribute applies it to a CharAttribute, and GetGs converts it into a
 * score. Armor and block amount scale with star and quality, attack speed depends only on the
 * weapon kind, and block chance only on level.
 */
using System;
using UnityEngine;

/*----------------------------------护甲--------------------------------*/
public class AttTemplate_Armor : EquipmentAttTemplate
{
	public AttTemplate_Armor()
	{
		IsMandatoryAtt = true;	//必备属性
		Type = EquipmentAtt.EquipmentAttType.Armor;
		CanRepeat = false;
		// The Armor mask covers Shield, Head, Body and Foot, so any of those kinds passes
		// IsSupport for this template.
		_supportEquipment = Equipment.EquipmentType.Armor;
		
	}

	public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
	{
		// Only the shown number is multiplied by forgeRatio; _value itself keeps the unforged
		// roll.
		equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Armor", ToString1(equipmentAtt._value * forgeRatio), AttrColorType.Mandatory);
	}
	
	public override EquipmentAtt Generator(int equipmentLevel, int star, Equipment.EquipmentType equipmentType, Equipment.EquipmentQuality quality)
	{
		// A shield keeps the full rolled value, body armor gets half, and head and every other
		// kind get a quarter.
		float value = GeneratorDamageValue(equipmentLevel, true);
		if(equipmentType == Equipment.EquipmentType.Shield)
		{
			value = value;
		}
		else if (equipmentType == Equipment.EquipmentType.Body)
		{
			value /= 2;
		}
		else if (equipmentType == Equipment.EquipmentType.Head)
		{
			value /= 4;
		}
		else
		{
			value /= 4;
		}
		
		// Star 3 with Excellent quality (1) gives 1 + (2 + 2) * 0.2 = 1.8, while star 1 with
		// Normal quality leaves the value unchanged at 1.0.
		value *= (1.0f + ((star-1) + ((int)quality)*2) * 0.2f);
		return new EquipmentAtt(){_type = this.Type, _value = value};
	}
	public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
	{
		charAttribute._armor += att._value * forgeRatio;
	}
	public override float GetGs(EquipmentAtt equipmentAtt, int level)
	{
		return equipmentAtt._value * 2 ;
	}
}

/*----------------------------------攻击速度--------------------------------*/
public class AttTemplate_Attack_speed : EquipmentAttTemplate
{
	public AttTemplate_Attack_speed()
	{
		IsMandatoryAtt = true;	//必备属性
		Type = EquipmentAtt.EquipmentAttType.Attack_speed;
		CanRepeat = false;
		_supportEquipment = Equipment.EquipmentType.Weapon;
	}
	
	public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
	{
		// Shown with two decimals and not scaled by forgeRatio.
		equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Attack_speed", equipmentAtt._value.ToString("f2"), AttrColorType.Mandatory);
	}
	
	public override EquipmentAtt Generator(int equipmentLevel, int star, Equipment.EquipmentType equipmentType, Equipment.EquipmentQuality quality)
	{
		return new EquipmentAtt(){_type = this.Type, _value = GeneratorAttackSpeed(equipmentType, true)};
	}
	public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
	{
		// Assigns rather than adds, so a later call overwrites an earlier one; forgeRatio plays no
		// part.
		charAttribute.Attack_Speed = att._value;
	}
	public override float GetGs(EquipmentAtt equipmentAtt, int level)
	{
		return 0;
	}
}

/*----------------------------------格挡几率--------------------------------*/
public class AttTemplate_Block_chance : EquipmentAttTemplate
{
	public AttTemplate_Block_chance()
	{
		IsMandatoryAtt = true;	//必备属性
		Type = EquipmentAtt.EquipmentAttType.Block_chance;
		CanRepeat = false;
		_supportEquipment = Equipment.EquipmentType.Shield;
	}
	
	public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
	{
		equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Block_chance","+" + ToString1(equipmentAtt._value) + "%", AttrColorType.Mandatory);
	}
	
	public override EquipmentAtt Generator(int equipmentLevel, int star, Equipment.EquipmentType equipmentType, Equipment.EquipmentQuality quality)
	{
		EquipmentAtt equipmentAtt = new EquipmentAtt();
		equipmentAtt._type = this.Type;
		// Rises linearly from 10 at level 0 to 20 at level 60, so level 30 gives 15; the random
		// jitter on the level can push it past 20, which the next line caps.
		equipmentAtt._value = GeneratorValue(equipmentLevel, 10.0f, 20.0f, true);
		equipmentAtt._value = Mathf.Min(equipmentAtt._value, 20.0f);
		return equipmentAtt;
	}
	public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
	{
		charAttribute.Block_chance += att._value ;
	}

	public override float GetGs(EquipmentAtt equipmentAtt, int level)
	{
		return equipmentAtt._value * 10 ;
	}
}


/*----------------------------------格挡值--------------------------------*/
public class AttTemplate_Block_amount : EquipmentAttTemplate
{
	public AttTemplate_Block_amount()
	{
		IsMandatoryAtt = true;	//必备属性
		Type = EquipmentAtt.EquipmentAttType.Block_amount;
		CanRepeat = false;
		_supportEquipment = Equipment.EquipmentType.Shield;
	}
	
	public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
	{
		equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Block_amount", ToString1(equipmentAtt._value) , AttrColorType.Mandatory);
	}
	
	public override EquipmentAtt Generator(int equipmentLevel, int star, Equipment.EquipmentType equipmentType, Equipment.EquipmentQuality quality)
	{
		EquipmentAtt equipmentAtt = new EquipmentAtt();
		equipmentAtt._type = this.Type;
		float value = GeneratorDamageValue(equipmentLevel, true);
		// Level 40 multiplies the rolled base by 2 + 40/20 = 4; the float division keeps
		// fractional steps, so level 30 gives 3.5.
		equipmentAtt._value = value * (2f + equipmentLevel/20f);
		equipmentAtt._value *= (1.0f + ((star-1) + ((int)quality)*2) * 0.2f);
		return equipmentAtt;
	}
	public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
	{
		// Added without forgeRatio, so forging does not change block amount.
		charAttribute.Block_amount += att._value;
	}

	public override float GetGs(EquipmentAtt equipmentAtt, int level)
	{
		return equipmentAtt._value * 2;
	}
}

/*
 * Defines the weapon damage template, which rolls a level-based value, divides it by the weapon
 * kind's attack speed and applies the star and quality bonus, while keeping the raw roll for
 * scoring.
 */
using System;
using UnityEngine;


/*----------------------------------伤害--------------------------------*/
public class AttTemplate_Damage : EquipmentAttTemplate
{
	public AttTemplate_Damage()
	{
		IsMandatoryAtt = true;
		this.Type = EquipmentAtt.EquipmentAttType.Damage; 
		CanRepeat = false;//不允许重复
		_supportEquipment = Equipment.EquipmentType.Weapon;
	}

	public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
	{
		equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Damage", ToString1(equipmentAtt._value * forgeRatio), AttrColorType.Mandatory);
	}
	
	public override EquipmentAtt Generator(int equipmentLevel, int star, Equipment.EquipmentType equipmentType, Equipment.EquipmentQuality quality)
	{
		EquipmentAtt equipmentAtt = new EquipmentAtt();
		float value = GeneratorDamageValue(equipmentLevel, true);

		// The raw roll is kept so that GetGs scores a weapon regardless of its speed, star or
		// quality.
		equipmentAtt._orgValue = value;

		float attackSpeed = GeneratorAttackSpeed(equipmentType, false);
		// Uses the fixed base speed, not a random one: a bow (1.4) divides by 1.4^1.2 ≈ 1.50, and
		// a gun (1.0) divides by 1.
		value = value/Mathf.Pow(attackSpeed, 1.2f);
		value *= (1.0f + ((star-1) + ((int)quality)*2) * 0.2f);

		equipmentAtt._type = this.Type;
		equipmentAtt._value = value;
		return equipmentAtt;
	}
	public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
	{
		charAttribute._damage += att._value * forgeRatio;
	}

	public override float GetGs(EquipmentAtt equipmentAtt, int level)
	{
		return equipmentAtt._orgValue * 2.0f;
	}
}

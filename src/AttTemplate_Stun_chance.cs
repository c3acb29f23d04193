/*
 * Defines the stun-chance attribute for weapon and offhand slots. A level roll with bounds 1 and
 * 10 is shown as "+value%", added to Stun_chance, and scored at twelve per unit. It is not the
 * same as Stun_reduce_time, which is defensive.
 */
using System;
using UnityEngine;

public class AttTemplate_Stun_chance : EquipmentAttTemplate
{
    public AttTemplate_Stun_chance()
    {
        Weight = 100;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Stun_chance;
        CanRepeat = true;
        // Weapon and offhand slots only.
        _supportEquipment = (Equipment.EquipmentType.Weapon | Equipment.EquipmentType.Offhand1 | Equipment.EquipmentType.Offhand2 | Equipment.EquipmentType.Offhand3);
    }

    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Stun_chance", "+" + ToString1(equipmentAtt._value) + "%", AttrColorType.Magic);
    }
    
    public override EquipmentAtt Generator(int equipmentLevel, int star,Equipment.EquipmentType equipmentType, Equipment.EquipmentQuality quality)
    {
        // Bounds 1 and 10, matching freeze and stone.
        return new EquipmentAtt()
        {
            _type = Type,
            _value = GeneratorValue(equipmentLevel,1,10, true)
        };
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
    {
        // The value accumulates through +=.
        charAttribute.Stun_chance += att._value;
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        // A value of 8 scores 96.
        return equipmentAtt._value * 12f;
    }
}

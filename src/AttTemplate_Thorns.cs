/*
 * Defines the thorns attribute for armor, boots, gloves and neck. A level roll with bounds 5 and
 * 20 is shown as "+value%", summed into Thorns, and scored at five per unit.
 */
using System;
using UnityEngine;

public class AttTemplate_Thorns : EquipmentAttTemplate
{
    public AttTemplate_Thorns()
    {
        Weight = 100;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Thorns;
        CanRepeat = true;
        // The four armor-side slots, joined with OR.
        _supportEquipment = (Equipment.EquipmentType.Armor | Equipment.EquipmentType.Boots | Equipment.EquipmentType.Gloves | Equipment.EquipmentType.Neck);
    }

    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Thorns", "+" + ToString1(equipmentAtt._value) + "%", AttrColorType.Magic);
    }
    
    public override EquipmentAtt Generator(int equipmentLevel, int star,Equipment.EquipmentType equipmentType, Equipment.EquipmentQuality quality)
    {
        // The lower bound is 5, the same as the potion attributes.
        return new EquipmentAtt()
        {
            _type = Type,
            _value = GeneratorValue(equipmentLevel,5,20, true)
        };
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
    {
        // The value is added, so thorns from several pieces stack.
        charAttribute.Thorns += att._value;
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        // A value of 12 scores 60.
        return equipmentAtt._value * 5f;
    }
}

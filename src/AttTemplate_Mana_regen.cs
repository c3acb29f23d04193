/*
 * Defines the mana-regeneration attribute for armor, boots, gloves and neck. A level roll with
 * bounds 1 and 120 is shown as "+value" without "%", added to Mana_regen, and scored at ten per
 * unit.
 */
using System;
using UnityEngine;

public class AttTemplate_Mana_regen : EquipmentAttTemplate
{
    public AttTemplate_Mana_regen()
    {
        Weight = 100;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Mana_regen;
        CanRepeat = true;
        // The same four armor-side slots as Life_regen.
        _supportEquipment = (Equipment.EquipmentType.Armor | Equipment.EquipmentType.Boots | Equipment.EquipmentType.Gloves | Equipment.EquipmentType.Neck);
    }

    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Mana_regen", "+" + ToString1(equipmentAtt._value), AttrColorType.Magic);
    }
    
    public override EquipmentAtt Generator(int equipmentLevel, int star,Equipment.EquipmentType equipmentType, Equipment.EquipmentQuality quality)
    {
        // This attribute uses GeneratorValue with bounds 1 and 120, while Life_regen uses a
        // damage-based roll.
        return new EquipmentAtt()
        {
            _type = Type,
            _value = GeneratorValue(equipmentLevel,1,120, true)
        };
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
    {
        charAttribute.Mana_regen += att._value;
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        // A value of 50 scores 500.
        return equipmentAtt._value * 10f;
    }
}

/*
 * Defines the life-regeneration attribute for armor, boots, gloves and neck. Its value comes from
 * GeneratorDamageValue scaled by twenty, is shown as "+value" without "%", is added to Life_regen
 * and is scored one-to-one.
 */
using System;
using UnityEngine;

public class AttTemplate_Life_regen : EquipmentAttTemplate
{
    public AttTemplate_Life_regen()
    {
        Weight = 100;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Life_regen;
        CanRepeat = true;
        // Armor, boots, gloves and neck, joined with OR.
        _supportEquipment = (Equipment.EquipmentType.Armor | Equipment.EquipmentType.Boots | Equipment.EquipmentType.Gloves | Equipment.EquipmentType.Neck);
    }

    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Life_regen", "+" + ToString1(equipmentAtt._value), AttrColorType.Magic);
    }
    
    public override EquipmentAtt Generator(int equipmentLevel, int star,Equipment.EquipmentType equipmentType, Equipment.EquipmentQuality quality)
    {
        // The same scaling as Life_per_kill: a damage roll of 6 stores 120.
        return new EquipmentAtt()
        {
            _type = Type,
            _value = GeneratorDamageValue(equipmentLevel, true) * 20
        };
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
    {
        charAttribute.Life_regen += att._value;
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        // One point per unit, so 120 scores 120.
        return equipmentAtt._value * 1f;
    }
}

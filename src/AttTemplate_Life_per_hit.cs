/*
 * Defines the life-per-hit attribute for weapon and offhand slots. Unlike the percentage
 * attributes, its value comes from GeneratorDamageValue scaled by four, and it is shown without a
 * "+" or "%".
 */
using System;
using UnityEngine;

public class AttTemplate_Life_per_hit : EquipmentAttTemplate
{
    public AttTemplate_Life_per_hit()
    {
        Weight = 100;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Life_per_hit;
        CanRepeat = true;
        _supportEquipment = (Equipment.EquipmentType.Weapon | Equipment.EquipmentType.Offhand1 | Equipment.EquipmentType.Offhand2 | Equipment.EquipmentType.Offhand3);
    }

    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        // Only the formatted number is passed, with no sign or percent symbol.
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Life_per_hit", ToString1(equipmentAtt._value), AttrColorType.Magic);
    }
    
    public override EquipmentAtt Generator(int equipmentLevel, int star,Equipment.EquipmentType equipmentType, Equipment.EquipmentQuality quality)
    {
        // The damage-based roll is multiplied by 4: a roll of 7 stores 28.
        return new EquipmentAtt()
        {
            _type = Type,
            _value = GeneratorDamageValue(equipmentLevel, true) * 4
        };
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
    {
        charAttribute.Life_per_hit += att._value;
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        // Five per unit, so 28 scores 140.
        return equipmentAtt._value * 5f;
    }
}

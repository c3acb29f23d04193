/*
 * Defines the life-under-hit attribute for weapon and offhand slots. The value is a damage-based
 * roll times four, displayed as a bare number, added to Life_under_hit, and scored at five per
 * unit like Life_per_hit.
 */
using System;
using UnityEngine;

public class AttTemplate_Life_under_hit : EquipmentAttTemplate
{
    public AttTemplate_Life_under_hit()
    {
        Weight = 100;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Life_under_hit;
        CanRepeat = true;
        _supportEquipment = (Equipment.EquipmentType.Weapon | Equipment.EquipmentType.Offhand1 | Equipment.EquipmentType.Offhand2 | Equipment.EquipmentType.Offhand3);
    }

    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        // No "+" or "%" is added, which matches Life_per_hit.
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Life_under_hit", ToString1(equipmentAtt._value), AttrColorType.Magic);
    }
    
    public override EquipmentAtt Generator(int equipmentLevel, int star,Equipment.EquipmentType equipmentType, Equipment.EquipmentQuality quality)
    {
        // The damage roll is multiplied by 4: a roll of 10 stores 40.
        return new EquipmentAtt()
        {
            _type = Type,
            _value = GeneratorDamageValue(equipmentLevel, true) * 4
        };
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
    {
        charAttribute.Life_under_hit += att._value;
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        // A value of 40 scores 200.
        return equipmentAtt._value * 5f;
    }
}

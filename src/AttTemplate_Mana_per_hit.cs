/*
 * Defines the mana-per-hit attribute for weapon and offhand slots. A level roll with bounds 1 and
 * 15 is displayed as a bare number, added to Mana_per_hit, and scored at fifty per unit, the
 * highest rate among the non-Reduce attributes here.
 */
using System;
using UnityEngine;

public class AttTemplate_Mana_per_hit : EquipmentAttTemplate
{
    public AttTemplate_Mana_per_hit()
    {
        Weight = 100;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Mana_per_hit;
        CanRepeat = true;
        _supportEquipment = (Equipment.EquipmentType.Weapon | Equipment.EquipmentType.Offhand1 | Equipment.EquipmentType.Offhand2 | Equipment.EquipmentType.Offhand3);
    }

    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        // A bare number is shown, with no sign or percent symbol.
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Mana_per_hit", ToString1(equipmentAtt._value), AttrColorType.Magic);
    }
    
    public override EquipmentAtt Generator(int equipmentLevel, int star,Equipment.EquipmentType equipmentType, Equipment.EquipmentQuality quality)
    {
        // Bounds 1 and 15.
        return new EquipmentAtt()
        {
            _type = Type,
            _value = GeneratorValue(equipmentLevel,1,15, true)
        };
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
    {
        charAttribute.Mana_per_hit += att._value;
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        // A value of 3 scores 150.
        return equipmentAtt._value * 50f;
    }
}

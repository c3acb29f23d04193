/*
 * Defines the missile-damage-reduction attribute, which is set up identically to Reduce_melee
 * except for its type, text key and target field Reduce_missile. Armor-side slots can carry it, it
 * rolls with bounds 1 and 20, and it scores one hundred per unit.
 */
using System;
using UnityEngine;


public class AttTemplate_Reduce_missile : EquipmentAttTemplate
{
    public AttTemplate_Reduce_missile()
    {
        // Weight 10, the same as the other Reduce_ attributes.
        Weight = 10;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Reduce_missile;
        // Marked non-repeatable.
        CanRepeat = false;
        _supportEquipment = (Equipment.EquipmentType.Armor | Equipment.EquipmentType.Boots | Equipment.EquipmentType.Gloves | Equipment.EquipmentType.Neck);
    }

    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Reduce_missile", ToString1(equipmentAtt._value) + "%", AttrColorType.Magic);
    }

    public override EquipmentAtt Generator(int equipmentLevel, int star, Equipment.EquipmentType equipmentType, Equipment.EquipmentQuality quality)
    {
        // Bounds 1 and 20, the same as melee reduction.
        return new EquipmentAtt()
        {
            _type = Type,
            _value = GeneratorValue(equipmentLevel, 1, 20, true)
        };
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
    {
        charAttribute.Reduce_missile += att._value;
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        // A value of 5 scores 500.
        return equipmentAtt._value * 100f;
    }
}

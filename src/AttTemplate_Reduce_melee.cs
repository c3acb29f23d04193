/*
 * Defines the melee-damage-reduction attribute for armor, boots, gloves and neck. A level roll
 * with bounds 1 and 20 is shown as "value%", added to Reduce_melee, and scored at one hundred per
 * unit.
 */
using System;
using UnityEngine;


public class AttTemplate_Reduce_melee : EquipmentAttTemplate
{
    public AttTemplate_Reduce_melee()
    {
        // Weight 10, matching the other Reduce_ attributes.
        Weight = 10;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Reduce_melee;
        // Marked non-repeatable, like the other Reduce_ templates.
        CanRepeat = false;
        _supportEquipment = (Equipment.EquipmentType.Armor | Equipment.EquipmentType.Boots | Equipment.EquipmentType.Gloves | Equipment.EquipmentType.Neck);
    }

    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Reduce_melee", ToString1(equipmentAtt._value) + "%", AttrColorType.Magic);
    }

    public override EquipmentAtt Generator(int equipmentLevel, int star, Equipment.EquipmentType equipmentType, Equipment.EquipmentQuality quality)
    {
        // The upper bound is 20, lower than the 50 used for elites.
        return new EquipmentAtt()
        {
            _type = Type,
            _value = GeneratorValue(equipmentLevel, 1, 20, true)
        };
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
    {
        charAttribute.Reduce_melee += att._value;
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        // A value of 4 scores 400.
        return equipmentAtt._value * 100f;
    }
}

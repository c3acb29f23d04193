/*
 * Defines the elite-damage-reduction attribute for armor, boots, gloves and neck. A level roll
 * with bounds 1 and 50 is shown as "value%" with no "+", added to Reduce_elites, and scored at one
 * hundred per unit.
 */
using System;
using UnityEngine;


public class AttTemplate_Reduce_elites : EquipmentAttTemplate
{
    public AttTemplate_Reduce_elites()
    {
        // The weight is 10, a tenth of the 100 used by most attributes here.
        Weight = 10;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Reduce_elites;
        // CanRepeat is false for this attribute, unlike the others except the two other Reduce_
        // templates.
        CanRepeat = false;
        _supportEquipment = (Equipment.EquipmentType.Armor | Equipment.EquipmentType.Boots | Equipment.EquipmentType.Gloves | Equipment.EquipmentType.Neck);
    }

    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        // No "+" prefix, only the percent sign.
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Reduce_elites", ToString1(equipmentAtt._value) + "%", AttrColorType.Magic);
    }

    public override EquipmentAtt Generator(int equipmentLevel, int star, Equipment.EquipmentType equipmentType, Equipment.EquipmentQuality quality)
    {
        return new EquipmentAtt()
        {
            _type = Type,
            _value = GeneratorValue(equipmentLevel, 1, 50, true)
        };
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
    {
        charAttribute.Reduce_elites += att._value;
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        // A value of 3 scores 300.
        return equipmentAtt._value * 100f;
    }
}

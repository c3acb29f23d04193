/*
 * Defines the life-potion attribute for armor, boots, gloves and neck. A level roll between the
 * bounds 5 and 10 is shown as "+value%", summed into Life_potion and scored at ten per unit.
 */
using System;
using UnityEngine;

public class AttTemplate_Life_potion : EquipmentAttTemplate
{
    public AttTemplate_Life_potion()
    {
        // The weight is 0 here, while most attributes in these files use 100 and the Reduce_
        // attributes use 10.
        Weight = 0;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Life_potion;
        CanRepeat = true;
        // This is the armor-side slot set, not the weapon and offhand set.
        _supportEquipment = (Equipment.EquipmentType.Armor | Equipment.EquipmentType.Boots | Equipment.EquipmentType.Gloves | Equipment.EquipmentType.Neck);
    }

    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Life_potion", "+" + ToString1(equipmentAtt._value) + "%", AttrColorType.Magic);
    }
    
    public override EquipmentAtt Generator(int equipmentLevel, int star,Equipment.EquipmentType equipmentType, Equipment.EquipmentQuality quality)
    {
        // The lower bound is 5 rather than 1.
        return new EquipmentAtt()
        {
            _type = Type,
            _value = GeneratorValue(equipmentLevel,5,10, true)
        };
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
    {
        charAttribute.Life_potion += att._value;
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        // A value of 8 scores 80.
        return equipmentAtt._value * 10f;
    }
}

/*
 * Defines the mana-potion attribute, a mirror of Life_potion. Armor, boots, gloves and neck can
 * carry it, it rolls between the bounds 5 and 10, displays "+value%", adds to Mana_potion and
 * scores ten per unit.
 */
using System;
using UnityEngine;

public class AttTemplate_Mana_potion : EquipmentAttTemplate
{
    public AttTemplate_Mana_potion()
    {
        // The weight is 0, the same as Life_potion.
        Weight = 0;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Mana_potion;
        CanRepeat = true;
        // Armor-side slots only.
        _supportEquipment = (Equipment.EquipmentType.Armor | Equipment.EquipmentType.Boots | Equipment.EquipmentType.Gloves | Equipment.EquipmentType.Neck);
    }

    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Mana_potion", "+" + ToString1(equipmentAtt._value) + "%", AttrColorType.Magic);
    }
    
    public override EquipmentAtt Generator(int equipmentLevel, int star,Equipment.EquipmentType equipmentType, Equipment.EquipmentQuality quality)
    {
        // The lower bound is 5.
        return new EquipmentAtt()
        {
            _type = Type,
            _value = GeneratorValue(equipmentLevel,5,10, true)
        };
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
    {
        charAttribute.Mana_potion += att._value;
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        // A value of 6 scores 60.
        return equipmentAtt._value * 10f;
    }
}

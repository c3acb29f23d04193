/*
 * Defines the blind-chance equipment attribute. Generator rolls a value from the equipment level,
 * FillEquipmentAtt renders it as text, CalculationBasicAttribute adds it to the character's
 * Blind_chance, and GetGs turns it into a score.
 */
using System;
using UnityEngine;

public class AttTemplate_Blind_chance : EquipmentAttTemplate
{
    public AttTemplate_Blind_chance()
    {
        Weight = 100;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Blind_chance;
        CanRepeat = true;
        // The OR of four slot types limits this attribute to the weapon and the three offhand
        // slots.
        _supportEquipment = (Equipment.EquipmentType.Weapon | Equipment.EquipmentType.Offhand1 | Equipment.EquipmentType.Offhand2 | Equipment.EquipmentType.Offhand3);
    }

    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Blind_chance", "+" + ToString1(equipmentAtt._value) + "%", AttrColorType.Magic);
    }
    
    public override EquipmentAtt Generator(int equipmentLevel, int star,Equipment.EquipmentType equipmentType, Equipment.EquipmentQuality quality)
    {
        // The value comes from GeneratorValue with the equipment level, the bounds 1 and 30, and
        // true.
        return new EquipmentAtt()
        {
            _type = Type,
            _value = GeneratorValue(equipmentLevel,1,30, true)
        };
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
    {
        charAttribute.Blind_chance += att._value;
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        // The score is six per unit, so a value of 10 scores 60.
        return equipmentAtt._value * 6f;
    }
}

/*
 * Defines the sleep-chance attribute for weapon and offhand slots. A level roll with bounds 1 and
 * 20 is shown as "+value%", added to Sleep_chance, and scored at six per unit, below silence's
 * eight with the same range.
 */
using System;
using UnityEngine;

public class AttTemplate_Sleep_chance : EquipmentAttTemplate
{
    public AttTemplate_Sleep_chance()
    {
        Weight = 100;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Sleep_chance;
        CanRepeat = true;
        // Weapon and offhand slots only.
        _supportEquipment = (Equipment.EquipmentType.Weapon | Equipment.EquipmentType.Offhand1 | Equipment.EquipmentType.Offhand2 | Equipment.EquipmentType.Offhand3);
    }

    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Sleep_chance", "+" + ToString1(equipmentAtt._value) + "%", AttrColorType.Magic);
    }
    
    public override EquipmentAtt Generator(int equipmentLevel, int star,Equipment.EquipmentType equipmentType, Equipment.EquipmentQuality quality)
    {
        // Bounds 1 and 20.
        return new EquipmentAtt()
        {
            _type = Type,
            _value = GeneratorValue(equipmentLevel,1,20, true)
        };
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
    {
        // The value is added rather than assigned.
        charAttribute.Sleep_chance += att._value;
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        // A value of 15 scores 90.
        return equipmentAtt._value * 6f;
    }
}

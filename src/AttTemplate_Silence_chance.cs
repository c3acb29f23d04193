/*
 * Defines the silence-chance attribute for weapon and offhand slots. A level roll with bounds 1
 * and 20 is displayed as "+value%", summed into Silence_chance, and scored at eight per unit.
 */
using System;
using UnityEngine;

public class AttTemplate_Silence_chance : EquipmentAttTemplate
{
    public AttTemplate_Silence_chance()
    {
        Weight = 100;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Silence_chance;
        CanRepeat = true;
        // Weapon and offhand slots only.
        _supportEquipment = (Equipment.EquipmentType.Weapon | Equipment.EquipmentType.Offhand1 | Equipment.EquipmentType.Offhand2 | Equipment.EquipmentType.Offhand3);
    }

    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Silence_chance", "+" + ToString1(equipmentAtt._value) + "%", AttrColorType.Magic);
    }
    
    public override EquipmentAtt Generator(int equipmentLevel, int star,Equipment.EquipmentType equipmentType, Equipment.EquipmentQuality quality)
    {
        // The upper bound is 20, the same as sleep chance.
        return new EquipmentAtt()
        {
            _type = Type,
            _value = GeneratorValue(equipmentLevel,1,20, true)
        };
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
    {
        // The value is added, so several silence rolls accumulate.
        charAttribute.Silence_chance += att._value;
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        // A value of 10 scores 80.
        return equipmentAtt._value * 8f;
    }
}

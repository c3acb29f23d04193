/*
 * Defines the no-heal-chance attribute for weapon and offhand slots. A level roll with bounds 1
 * and 25 becomes a "+value%" description, is summed into Noheal_chance, and is scored at six per
 * unit.
 */
using System;
using UnityEngine;

public class AttTemplate_Noheal_chance : EquipmentAttTemplate
{
    public AttTemplate_Noheal_chance()
    {
        Weight = 100;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Noheal_chance;
        CanRepeat = true;
        // Weapon and offhand slots only.
        _supportEquipment = (Equipment.EquipmentType.Weapon | Equipment.EquipmentType.Offhand1 | Equipment.EquipmentType.Offhand2 | Equipment.EquipmentType.Offhand3);
    }

    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Noheal_chance", "+" + ToString1(equipmentAtt._value) + "%", AttrColorType.Magic);
    }
    
    public override EquipmentAtt Generator(int equipmentLevel, int star,Equipment.EquipmentType equipmentType, Equipment.EquipmentQuality quality)
    {
        // The upper bound of 25 sits between silence (20) and blind (30).
        return new EquipmentAtt()
        {
            _type = Type,
            _value = GeneratorValue(equipmentLevel,1,25, true)
        };
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
    {
        // Additive, so values from several pieces combine.
        charAttribute.Noheal_chance += att._value;
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        // A value of 10 scores 60.
        return equipmentAtt._value * 6f;
    }
}

/*
 * Defines the speed attribute. Unlike the other templates here, its slot set mixes boots and
 * gloves with the weapon and offhand slots, and its small level roll between 1 and 6 is shown as a
 * bare number, added to Speed, and scored at forty per unit.
 */
using System;
using UnityEngine;
public class AttTemplate_Speed : EquipmentAttTemplate
{
    public AttTemplate_Speed()
    {
        Weight = 100;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Speed;
        CanRepeat = true;
        // Six slot types are ORed together, so armor and neck are left out.
        _supportEquipment = (Equipment.EquipmentType.Boots | Equipment.EquipmentType.Gloves | Equipment.EquipmentType.Weapon | Equipment.EquipmentType.Offhand1 | Equipment.EquipmentType.Offhand2 | Equipment.EquipmentType.Offhand3);
    }

    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        // A bare number, with no sign or percent symbol.
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Speed", ToString1(equipmentAtt._value), AttrColorType.Magic);
    }
    
    public override EquipmentAtt Generator(int equipmentLevel, int star,Equipment.EquipmentType equipmentType, Equipment.EquipmentQuality quality)
    {
        // Bounds 1 and 6.
        return new EquipmentAtt()
        {
            _type = Type,
            _value = GeneratorValue(equipmentLevel,1,6, true)
        };
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
    {
        charAttribute.Speed += att._value;
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        // A value of 5 scores 200.
        return equipmentAtt._value * 40f;
    }
}

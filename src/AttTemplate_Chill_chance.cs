/*
 * Defines the chill-chance attribute. A level-based roll becomes a "+value%" description, is
 * summed into the character's Chill_chance, and is scored for gear comparison by GetGs.
 */
using System;
using UnityEngine;

public class AttTemplate_Chill_chance : EquipmentAttTemplate
{
    public AttTemplate_Chill_chance()
    {
        Weight = 100;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Chill_chance;
        CanRepeat = true;
        // Weapon and offhand slots only, joined with bitwise OR.
        _supportEquipment = (Equipment.EquipmentType.Weapon | Equipment.EquipmentType.Offhand1 | Equipment.EquipmentType.Offhand2 | Equipment.EquipmentType.Offhand3);
    }

    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Chill_chance", "+" + ToString1(equipmentAtt._value) + "%", AttrColorType.Magic);
    }
    
    public override EquipmentAtt Generator(int equipmentLevel, int star,Equipment.EquipmentType equipmentType, Equipment.EquipmentQuality quality)
    {
        // Bounds 1 and 30 are passed with the equipment level, the same as for blind chance.
        return new EquipmentAtt()
        {
            _type = Type,
            _value = GeneratorValue(equipmentLevel,1,30, true)
        };
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
    {
        // The value is added rather than assigned, so several copies on one character sum.
        charAttribute.Chill_chance += att._value;
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        // Six points per unit: a value of 5 gives 30.
        return equipmentAtt._value * 6f;
    }
}

/*
 * Defines the mana-per-kill attribute for weapon and offhand slots. A level roll with bounds 1 and
 * 100 is shown as "+value", summed into Mana_per_kill and scored at ten per unit.
 */
using System;
using UnityEngine;

public class AttTemplate_Mana_per_kill : EquipmentAttTemplate
{
    public AttTemplate_Mana_per_kill()
    {
        Weight = 100;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Mana_per_kill;
        CanRepeat = true;
        _supportEquipment = (Equipment.EquipmentType.Weapon | Equipment.EquipmentType.Offhand1 | Equipment.EquipmentType.Offhand2 | Equipment.EquipmentType.Offhand3);
    }

    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        // A "+" prefix but no percent sign, because the amount is flat.
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Mana_per_kill", "+" + ToString1(equipmentAtt._value), AttrColorType.Magic);
    }
    
    public override EquipmentAtt Generator(int equipmentLevel, int star,Equipment.EquipmentType equipmentType, Equipment.EquipmentQuality quality)
    {
        // The upper bound of 100 is far wider than the 1 to 15 used for Mana_per_hit.
        return new EquipmentAtt()
        {
            _type = Type,
            _value = GeneratorValue(equipmentLevel,1,100, true)
        };
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
    {
        charAttribute.Mana_per_kill += att._value;
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        // A value of 40 scores 400.
        return equipmentAtt._value * 10f;
    }
}

/*
 * Defines the life-per-kill attribute for weapon and offhand slots. Its value is a damage-based
 * roll scaled by twenty, shown with a "+" but no "%", added to Life_per_kill, and scored
 * one-to-one.
 */
using System;
using UnityEngine;

public class AttTemplate_Life_per_kill : EquipmentAttTemplate
{
    public AttTemplate_Life_per_kill()
    {
        Weight = 100;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Life_per_kill;
        CanRepeat = true;
        _supportEquipment = (Equipment.EquipmentType.Weapon | Equipment.EquipmentType.Offhand1 | Equipment.EquipmentType.Offhand2 | Equipment.EquipmentType.Offhand3);
    }

    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        // A "+" is prepended, but no percent sign, because the value is a flat amount.
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Life_per_kill", "+" + ToString1(equipmentAtt._value), AttrColorType.Magic);
    }
    
    public override EquipmentAtt Generator(int equipmentLevel, int star,Equipment.EquipmentType equipmentType, Equipment.EquipmentQuality quality)
    {
        // The damage roll is multiplied by 20, five times the per-hit factor: a roll of 7 stores
        // 140.
        return new EquipmentAtt()
        {
            _type = Type,
            _value = GeneratorDamageValue(equipmentLevel, true) * 20
        };
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
    {
        charAttribute.Life_per_kill += att._value;
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        // The score equals the value, so 140 scores 140.
        return equipmentAtt._value * 1f;
    }
}

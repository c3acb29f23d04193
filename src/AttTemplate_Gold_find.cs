/*
 * Defines the gold-find attribute, which can appear on any equipment type. The rolled value is
 * shown as a "+value%" description, summed into Gold_find and scored at ten per unit.
 */
using System;
using UnityEngine;

public class AttTemplate_Gold_find : EquipmentAttTemplate
{
    public AttTemplate_Gold_find()
    {
        Weight = 100;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Gold_find;
        CanRepeat = true;
        // All slots are allowed, as for Exp_add and Magic_find.
        _supportEquipment = Equipment.EquipmentType.All;
    }

    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Gold_find", "+" + ToString1(equipmentAtt._value) + "%", AttrColorType.Magic);
    }
    
    public override EquipmentAtt Generator(int equipmentLevel, int star,Equipment.EquipmentType equipmentType, Equipment.EquipmentQuality quality)
    {
        // Level-based roll with bounds 1 and 10.
        return new EquipmentAtt()
        {
            _type = Type,
            _value = GeneratorValue(equipmentLevel,1,10, true)
        };
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
    {
        // Adds to the total, so gold find from every equipped piece accumulates.
        charAttribute.Gold_find += att._value;
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        // A value of 7 scores 70.
        return equipmentAtt._value * 10f;
    }
}

/*
 * Defines the magic-find attribute, which is allowed on every slot type. A level roll with bounds
 * 1 and 10 is shown as "+value%", summed into Magic_find and scored at twenty per unit, double the
 * gold-find rate.
 */
using System;
using UnityEngine;

public class AttTemplate_Magic_find : EquipmentAttTemplate
{
    public AttTemplate_Magic_find()
    {
        Weight = 100;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Magic_find;
        CanRepeat = true;
        // All slot types are accepted.
        _supportEquipment = Equipment.EquipmentType.All;
    }

    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Magic_find", "+" + ToString1(equipmentAtt._value) + "%", AttrColorType.Magic);
    }
    
    public override EquipmentAtt Generator(int equipmentLevel, int star,Equipment.EquipmentType equipmentType, Equipment.EquipmentQuality quality)
    {
        // Same bounds as Gold_find.
        return new EquipmentAtt()
        {
            _type = Type,
            _value = GeneratorValue(equipmentLevel,1,10, true)
        };
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
    {
        charAttribute.Magic_find += att._value;
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        // Twenty per unit: a value of 5 scores 100.
        return equipmentAtt._value * 20f;
    }
}

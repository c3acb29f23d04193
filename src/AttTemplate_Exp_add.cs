/*
 * Defines the experience-bonus attribute, which is allowed on every equipment type. Its rolled
 * value is shown with a "+" prefix and a "%" suffix, is added to _exp_add, and scores ten per
 * unit.
 */
using System;
using UnityEngine;

public class AttTemplate_Exp_add : EquipmentAttTemplate
{
    public AttTemplate_Exp_add()
    {
        Weight = 100;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Exp_add;
        CanRepeat = true;
        // All is used instead of an OR list, so any slot can carry this attribute.
        _supportEquipment = Equipment.EquipmentType.All;
    }

    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Exp_add", "+" + ToString1(equipmentAtt._value) + "%", AttrColorType.Magic);
    }
    
    public override EquipmentAtt Generator(int equipmentLevel, int star,Equipment.EquipmentType equipmentType, Equipment.EquipmentQuality quality)
    {
        // The bounds passed here are 1 and 10, narrower than the 1 to 30 used by the status-chance
        // attributes.
        return new EquipmentAtt()
        {
            _type = Type,
            _value = GeneratorValue(equipmentLevel,1,10, true)
        };
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
    {
        charAttribute._exp_add += att._value;
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        // A value of 4 scores 40.
        return equipmentAtt._value * 10f;
    }
}

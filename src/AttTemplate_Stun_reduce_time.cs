/*
 * Defines the stun-duration-reduction attribute for armor, boots and gloves. A level roll with
 * bounds 10 and 40 is shown as "value%" without "+", added to Stun_reduce_time, and scored at ten
 * per unit.
 */
using System;
using UnityEngine;
public class AttTemplate_Stun_reduce_time : EquipmentAttTemplate
{
    public AttTemplate_Stun_reduce_time()
    {
        Weight = 100;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Stun_reduce_time;
        CanRepeat = true;
        // Only three slots are listed here; neck is absent, unlike the other armor-side
        // attributes.
        _supportEquipment = (Equipment.EquipmentType.Armor | Equipment.EquipmentType.Boots | Equipment.EquipmentType.Gloves);
    }

    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Stun_reduce_time", ToString1(equipmentAtt._value) + "%", AttrColorType.Magic);
    }
    
    public override EquipmentAtt Generator(int equipmentLevel, int star,Equipment.EquipmentType equipmentType, Equipment.EquipmentQuality quality)
    {
        // The lower bound of 10 is the highest floor among these templates.
        return new EquipmentAtt()
        {
            _type = Type,
            _value = GeneratorValue(equipmentLevel,10,40, true)
        };
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
    {
        charAttribute.Stun_reduce_time += att._value;
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        // A value of 25 scores 250.
        return equipmentAtt._value * 10f;
    }
}

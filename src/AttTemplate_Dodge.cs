/*
 * Dodge attribute that can repeat on armor, jewelry, orbs and shields. Generator rolls a percent
 * from the level, and CalculationBasicAttribute stacks it multiplicatively instead of adding it.
 */
using UnityEngine;

public class AttTemplate_Dodge : EquipmentAttTemplate
{
    public AttTemplate_Dodge()
    {
        Weight = 100;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Dodge;
        CanRepeat = true;
        _supportEquipment = Equipment.EquipmentType.Armor | Equipment.EquipmentType.Amulet | Equipment.EquipmentType.Orbs | Equipment.EquipmentType.Shield | Equipment.EquipmentType.Ring | Equipment.EquipmentType.Bracelet;
    }


    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Dodge","+"+ToString1(equipmentAtt._value)+"%",AttrColorType.Magic);
    }


    public override EquipmentAtt Generator(int equipmentLevel,int star,Equipment.EquipmentType equipmentType,Equipment.EquipmentQuality quality)
    {
        return new EquipmentAtt(){_type = Type,_value = GeneratorValue(equipmentLevel,5,10,true)};
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att,float forgeRatio)
    {
        // Each source cuts the remaining chance to be hit. An existing 20% and a 10% roll give 1 -
        // 0.8 × 0.9 = 0.28, stored as 28, so the total stays under 100 while every input stays
        // under 100.
        charAttribute.Dodge = (1 - (1 - (charAttribute.Dodge/100f)) * (1 - (att._value/100f)))*100;
    }
    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        return equipmentAtt._value * 10.0f;
    }
}

/*
 * Flat mana attribute that can repeat on all equipment. Generator rolls from the level with bounds
 * 1 and 120, ignoring star and quality, and the value is added to Mana and scored at 10 per point.
 */
using UnityEngine;

public class AttTemplate_Mana : EquipmentAttTemplate
{

    public AttTemplate_Mana()
    {
        Weight = 100;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Mana;
        CanRepeat = true;
        _supportEquipment = Equipment.EquipmentType.All;
    }



    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Mana","+"+ToString1(equipmentAtt._value),AttrColorType.Magic);
    }


    public override EquipmentAtt Generator(int equipmentLevel,int star,Equipment.EquipmentType equipmentType,Equipment.EquipmentQuality quality)
    {
        return new EquipmentAtt(){_type = Type,_value = GeneratorValue(equipmentLevel,1,120,true)};
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att,float forgeRatio)
    {
        // forgeRatio does not affect the applied value, unlike Basic_life, which squares it.
        charAttribute.Mana += att._value;
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        return equipmentAtt._value * 10.0f;
    }
}

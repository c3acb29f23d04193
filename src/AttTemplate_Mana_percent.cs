/*
 * Repeatable percent mana attribute for all equipment, with Weight 100. Generator rolls from the
 * level with bounds 5 and 20, and the value is added to Mana_percent.
 */
using UnityEngine;

public class AttTemplate_Mana_percent : EquipmentAttTemplate
{
    public AttTemplate_Mana_percent()
    {
        Weight = 100;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Mana_percent;
        CanRepeat = true;
        _supportEquipment = Equipment.EquipmentType.All;
    }



    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Mana_percent","+"+ToString1(equipmentAtt._value)+"%",AttrColorType.Magic);
    }


    public override EquipmentAtt Generator(int equipmentLevel,int star,Equipment.EquipmentType equipmentType,Equipment.EquipmentQuality quality)
    {
        return new EquipmentAtt(){_type = Type,_value = GeneratorValue(equipmentLevel,5,20,true)};
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att,float forgeRatio)
    {
        charAttribute.Mana_percent += att._value;
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        // The score scales with level over 70: a value of 8 scores 800 at level 70 and 1600 at
        // level 140.
        return equipmentAtt._value * 100.0f*level/70f;
    }
}

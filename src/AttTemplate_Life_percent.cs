/*
 * Repeatable percent life attribute for all equipment, with Weight 50. Generator rolls from the
 * level with bounds 5 and 20, and the value is added to Life_percent.
 */
using UnityEngine;

public class AttTemplate_Life_percent : EquipmentAttTemplate
{

    public AttTemplate_Life_percent()
    {
        Weight = 50;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Life_percent;
        CanRepeat = true;
        _supportEquipment = Equipment.EquipmentType.All;
    }



    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Life_percent","+"+ToString1(equipmentAtt._value)+"%",AttrColorType.Magic);
    }


    public override EquipmentAtt Generator(int equipmentLevel,int star,Equipment.EquipmentType equipmentType,Equipment.EquipmentQuality quality)
    {
        return new EquipmentAtt(){_type = Type,_value = GeneratorValue(equipmentLevel,5,20,true)};
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
    {
        charAttribute.Life_percent += att._value;
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        // The score grows with level relative to 70: a value of 10 scores 1000 at level 70 and 500
        // at level 35, and level 0 gives 0.
        return equipmentAtt._value * 100.0f * level / 70f;
    }
}

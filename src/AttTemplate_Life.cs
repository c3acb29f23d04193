/*
 * Flat life attribute that can repeat on all equipment. Generator doubles the inherited damage
 * value with no star or quality scaling, and the value is added to Life without forge scaling and
 * scored one to one.
 */
using UnityEngine;

public class AttTemplate_Life : EquipmentAttTemplate
{
    public AttTemplate_Life()
    {
        Weight = 100;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Life;
        CanRepeat = true;
        _supportEquipment = Equipment.EquipmentType.All;
    }



    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Life","+"+ToString1(equipmentAtt._value),AttrColorType.Magic);
    }


    public override EquipmentAtt Generator(int equipmentLevel,int star,Equipment.EquipmentType equipmentType,Equipment.EquipmentQuality quality)
    {
        // The base is two thirds of the one Basic_life uses, which takes three times the same
        // damage value before its star and quality factor.
        return new EquipmentAtt(){_type = Type,_value = GeneratorDamageValue(equipmentLevel,true)*2};
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att,float forgeRatio)
    {
        charAttribute.Life += att._value;
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        return equipmentAtt._value * 1.0f;
    }
}

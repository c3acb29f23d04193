/*
 * Arcane enhancement attribute for weapon types, with Weight 1 against 100 for the common stats.
 * Generator rolls from the level alone, the description uses the Enhance colour and a percent
 * sign, the value is added to Enhance_arcane, and GetGs scores 100 per point.
 */
using UnityEngine;

public class AttTemplate_Enhance_arcane : EquipmentAttTemplate
{
    public AttTemplate_Enhance_arcane()
    {
        Weight = 1;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Enhance_arcane;
        CanRepeat = false;
        _supportEquipment = Equipment.EquipmentType.SubWeapon | Equipment.EquipmentType.InitiativeWeapon | Equipment.EquipmentType.TwoHandedWeapon | Equipment.EquipmentType.SubWeapon_Lc | Equipment.EquipmentType.TwoHandedWeapon_Lc | Equipment.EquipmentType.TwoHandedWeapon_Nc;
    }



    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Enhance_arcane",ToString1(equipmentAtt._value)+"%",AttrColorType.Enhance);
    }


    public override EquipmentAtt Generator(int equipmentLevel,int star,Equipment.EquipmentType equipmentType,Equipment.EquipmentQuality quality)
    {
        // Star, quality and equipment type are ignored; only the level and the bounds 1 and 20
        // reach GeneratorValue.
        return new EquipmentAtt(){_type = Type,_value = GeneratorValue(equipmentLevel,1,20,true)};
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att,float forgeRatio)
    {
        charAttribute.Enhance_arcane += att._value;
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        return equipmentAtt._value * 100.0f;
    }
}

/*
 * Rate attribute for weapon types, with Weight 0 and CanRepeat true. Generator rolls from the
 * level with bounds 1 and 240, then scales the roll by star and quality; the value is added to
 * Rate and scored one to one.
 */
using UnityEngine;

public class AttTemplate_Rate : EquipmentAttTemplate
{
    public AttTemplate_Rate()
    {
        Weight = 0;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Rate;
        CanRepeat = true;
        _supportEquipment = Equipment.EquipmentType.SubWeapon | Equipment.EquipmentType.InitiativeWeapon | Equipment.EquipmentType.TwoHandedWeapon | Equipment.EquipmentType.SubWeapon_Lc | Equipment.EquipmentType.TwoHandedWeapon_Lc | Equipment.EquipmentType.TwoHandedWeapon_Nc;
    }



    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Rate",ToString1(equipmentAtt._value),AttrColorType.Magic);
    }


    public override EquipmentAtt Generator(int equipmentLevel,int star,Equipment.EquipmentType equipmentType,Equipment.EquipmentQuality quality)
    {
        EquipmentAtt att = new EquipmentAtt();
        att._type = Type;
        att._value = GeneratorValue(equipmentLevel,1,240,true);
        // Star 1 at a quality whose int value is 0 keeps the roll; star 4 at int value 1 gives 1 +
        // (3 + 2) × 0.2 = 2.
        att._value *= 1 + (star - 1 + (int)quality * 2) * 0.2f;
        return att;
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att,float forgeRatio)
    {
        charAttribute.Rate += att._value;
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        return equipmentAtt._value * 1.0f;
    }
}

/*
 * Crit damage attribute that may repeat on weapon types. Generator rolls from level and quality,
 * the description appends a percent sign, the value is added to Crit_damage, and GetGs counts 10
 * per point.
 */
using UnityEngine;

public class AttTemplate_Crit_damage : EquipmentAttTemplate
{
    public AttTemplate_Crit_damage()
    {
        Weight = 100;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Crit_damage;
        CanRepeat = true;
        _supportEquipment = Equipment.EquipmentType.SubWeapon | Equipment.EquipmentType.InitiativeWeapon | Equipment.EquipmentType.TwoHandedWeapon | Equipment.EquipmentType.SubWeapon_Lc | Equipment.EquipmentType.TwoHandedWeapon_Lc | Equipment.EquipmentType.TwoHandedWeapon_Nc;
    }



    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Crit_damage",ToString1(equipmentAtt._value)+"%",AttrColorType.Magic);
    }


    public override EquipmentAtt Generator(int equipmentLevel,int star,Equipment.EquipmentType equipmentType,Equipment.EquipmentQuality quality)
    {
        EquipmentAtt att = new EquipmentAtt();
        att._type = Type;
        att._value = GeneratorValue(equipmentLevel,1,60,true);
        // Only quality scales this roll, not star: a quality whose int value is 2 gives 1 + 0.4 =
        // 1.4 times the roll.
        att._value *= 1+((int)quality * 0.2f);
        return att;
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att,float forgeRatio)
    {
        // forgeRatio is not applied, so forging does not change this bonus.
        charAttribute.Crit_damage += att._value;
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        return equipmentAtt._value * 10.0f;
    }
}

/*
 * Flat damage bonus for weapon types. Generator takes two thirds of the inherited damage value and
 * caps it by quality, CalculationBasicAttribute adds the result to _damage, and GetGs scores 2 per
 * point.
 */
using UnityEngine;

public class AttTemplate_Damage_Addition : EquipmentAttTemplate
{
    public AttTemplate_Damage_Addition()
    {
        Weight = 20;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Damage_Addition;
        CanRepeat = true;
        _supportEquipment = Equipment.EquipmentType.SubWeapon | Equipment.EquipmentType.InitiativeWeapon | Equipment.EquipmentType.TwoHandedWeapon | Equipment.EquipmentType.SubWeapon_Lc | Equipment.EquipmentType.TwoHandedWeapon_Lc | Equipment.EquipmentType.TwoHandedWeapon_Nc;
    }



    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Damage_Addition","+"+(ToString1(equipmentAtt._value)),AttrColorType.Magic);
    }


    public override EquipmentAtt Generator(int equipmentLevel,int star,Equipment.EquipmentType equipmentType,Equipment.EquipmentQuality quality)
    {
        // Example: a damage value of 900 gives 600 before the cap.
        float value = GeneratorDamageValue(equipmentLevel,true)*2f/3;

        // The caps are 500 for Normal, 600 for Excellent and 700 for every other quality. A 900
        // roll on a Normal item is stored as 500, while a 400 roll passes unchanged.
        if (quality == Equipment.EquipmentQuality.Normal)
        {
            value = Mathf.Min(500, value);
        }else if (quality == Equipment.EquipmentQuality.Excellent)
        {
            value = Mathf.Min(600, value);
        }else
        {
            value = Mathf.Min(700, value);
        }

        return new EquipmentAtt(){_type = Type,_value = value};
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att,float forgeRatio)
    {
        charAttribute._damage += att._value;
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        return equipmentAtt._value * 2.0f;
    }
}

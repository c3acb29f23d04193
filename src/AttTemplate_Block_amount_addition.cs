/*
 * Block amount attribute that can repeat on armor, jewelry, orbs and shields. The rolled value is
 * added flat to Block_amount with no forge scaling, and GetGs scores it at twice the value.
 */
using UnityEngine;

public class AttTemplate_Block_amount_addition : EquipmentAttTemplate
{
    public AttTemplate_Block_amount_addition()
    {
        Weight = 10;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Block_amount_addition;
        CanRepeat = true;
        _supportEquipment = Equipment.EquipmentType.Armor | Equipment.EquipmentType.Amulet | Equipment.EquipmentType.Orbs | Equipment.EquipmentType.Shield | Equipment.EquipmentType.Ring | Equipment.EquipmentType.Bracelet;
    }



    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Block_amount",ToString1(equipmentAtt._value),AttrColorType.Magic);
    }

    public override EquipmentAtt Generator(int equipmentLevel,int star,Equipment.EquipmentType equipmentType,Equipment.EquipmentQuality quality)
    {
        EquipmentAtt att = new EquipmentAtt();
        att._type = Type;
        float damage = GeneratorDamageValue(equipmentLevel,true);
        // Dividing by 20.0f keeps the level term fractional. At level 40 the factor is 2 + 2 = 4,
        // which the later divide by 4 cancels, leaving the damage value times the star and quality
        // factor.
        att._value = damage * (2 + equipmentLevel/20.0f);
        att._value*= 1 + (star-1 + (int)quality*2)*0.2f;
        att._value /= 4;
        return att;
    }


    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att,float forgeRatio)
    {
        charAttribute.Block_amount += att._value;
    }


    public override float GetGs (EquipmentAtt equipmentAtt, int level)
    {
        return equipmentAtt._value * 2;
    }
}

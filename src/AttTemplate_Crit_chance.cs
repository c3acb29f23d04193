/*
 * Crit chance attribute for weapons, rings and bracelets. Generator rolls a percent value,
 * CalculationBasicAttribute adds it to Crit_chance without forgeRatio, and GetGs weights each
 * point by 50.
 */
using UnityEngine;

public class AttTemplate_Crit_chance : EquipmentAttTemplate
{
    public AttTemplate_Crit_chance()
    {
        Weight = 100;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Crit_chance;
        CanRepeat = false;
        _supportEquipment = Equipment.EquipmentType.SubWeapon | Equipment.EquipmentType.InitiativeWeapon | Equipment.EquipmentType.TwoHandedWeapon | Equipment.EquipmentType.Ring | Equipment.EquipmentType.Bracelet;
    }



    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Crit_chance",ToString1(equipmentAtt._value)+"%" ,AttrColorType.Magic);
    }


    public override EquipmentAtt Generator(int equipmentLevel,int star,Equipment.EquipmentType equipmentType,Equipment.EquipmentQuality quality)
    {
        EquipmentAtt att = new EquipmentAtt();
        att._type = Type;
        // Only the level and the bounds 5 and 10 go to the inherited GeneratorValue; star and
        // quality are ignored here.
        att._value = GeneratorValue(equipmentLevel,5,10,true);
        // Items whose type shares no bit with the Weapon mask get half the roll, so a roll of 8
        // becomes 4 on such an item.
        if ((equipmentType & Equipment.EquipmentType.Weapon) == 0)
        {
            att._value /= 2;
        }
        return att;
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att,float forgeRatio)
    {
        charAttribute.Crit_chance += att._value;
    }
    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        return equipmentAtt._value * 50.0f;
    }
}

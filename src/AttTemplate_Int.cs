/*
 * Intelligence attribute for all equipment. An inherited base value for the level and equipment
 * type is scaled by star and quality, shown rounded to a whole number, added to Int and scored at
 * 10 per point.
 */
using UnityEngine;

public class AttTemplate_Int : EquipmentAttTemplate
{
    public AttTemplate_Int()
    {
        Weight = 100;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Int;
        CanRepeat = false;
        _supportEquipment = Equipment.EquipmentType.All;
    }



    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Int","+"+equipmentAtt._value.ToString("f0"),AttrColorType.Magic);
    }

    public override EquipmentAtt Generator(int equipmentLevel,int star,Equipment.EquipmentType equipmentType,Equipment.EquipmentQuality quality)
    {
        EquipmentAtt att = new EquipmentAtt();
        att._type = Type;
        att._value = GeneratorBasicValue(equipmentLevel,equipmentType);
        // Star 2 at a quality whose int value is 2 gives 1 + (1 + 4) × 0.2 = 2, doubling the base.
        att._value *= 1 + (star-1+((int)quality)*2)*0.2f;
        return att;
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att,float forgeRatio)
    {
        charAttribute.Int += att._value;
    }


    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        return equipmentAtt._value * 10.0f;
    }
}

/*
 * Strength attribute for all equipment. Generator scales an inherited base value for the level and
 * equipment type by star and quality, the description shows it rounded with "f0", and the value is
 * added to Str and scored at 10 per point.
 */
using UnityEngine;

public class AttTemplate_Str : EquipmentAttTemplate
{
    public AttTemplate_Str()
    {
        Weight = 100;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Str;
        CanRepeat = false;
        _supportEquipment = Equipment.EquipmentType.All;
    }



    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Str","+"+equipmentAtt._value.ToString("f0"),AttrColorType.Magic);
    }


    public override EquipmentAtt Generator(int equipmentLevel,int star,Equipment.EquipmentType equipmentType,Equipment.EquipmentQuality quality)
    {
        EquipmentAtt att = new EquipmentAtt();
        att._type = Type;
        att._value = GeneratorBasicValue(equipmentLevel,equipmentType);
        // Each star above 1 adds 0.2 and each quality step adds 0.4, so star 5 at quality int
        // value 0 gives 1.8.
        att._value *= 1 + (star-1+((int)quality)*2)*0.2f;
        return att;
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
    {
        charAttribute.Str += att._value;
    }
    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        return equipmentAtt._value * 10.0f;
    }
}

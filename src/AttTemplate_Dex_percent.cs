/*
 * Percent dexterity attribute for all equipment, with Weight 0. Generator always yields a fixed 10
 * regardless of level, star or quality; the value is added to Dex_percent and scored at 100 per
 * point, so one roll scores 1000.
 */
using UnityEngine;

public class AttTemplate_Dex_percent : EquipmentAttTemplate
{
    public AttTemplate_Dex_percent()
    {
        Weight = 0;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Dex_percent;
        CanRepeat = false;
        _supportEquipment = Equipment.EquipmentType.All;
    }



    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        // "f0" rounds only the shown text; the stored float is unchanged.
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Dex_percent","+"+equipmentAtt._value.ToString("f0")+"%",AttrColorType.Magic);
    }


    public override EquipmentAtt Generator(int equipmentLevel,int star,Equipment.EquipmentType equipmentType,Equipment.EquipmentQuality quality)
    {
        return new EquipmentAtt(){_type = Type,_value = 10};
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att,float forgeRatio)
    {
        charAttribute.Dex_percent += att._value;
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        return equipmentAtt._value * 100.0f;
    }
}

/*
 * Non-repeating vitality attribute for all equipment. A base value from the inherited helper for
 * this level and equipment type is multiplied by the star and quality factor, shown as a whole
 * number, and added to Vit.
 */
using UnityEngine;

public class AttTemplate_Vit : EquipmentAttTemplate
{
    public AttTemplate_Vit()
    {
        Weight = 100;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Vit;
        CanRepeat = false;
        _supportEquipment = Equipment.EquipmentType.All;
    }



    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Vit","+"+equipmentAtt._value.ToString("f0"),AttrColorType.Magic);
    }

    public override EquipmentAtt Generator(int equipmentLevel,int star,Equipment.EquipmentType equipmentType,Equipment.EquipmentQuality quality)
    {
        EquipmentAtt att = new EquipmentAtt();
        att._type = Type;
        att._value = GeneratorBasicValue(equipmentLevel,equipmentType);
        // Star 3 at quality int value 0 gives 1 + 2 × 0.2 = 1.4 times the base.
        att._value *= 1 + (star-1+((int)quality)*2)*0.2f;
        return att;
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att,float forgeRatio)
    {
        charAttribute.Vit += att._value;
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        return equipmentAtt._value * 10.0f;
    }
}

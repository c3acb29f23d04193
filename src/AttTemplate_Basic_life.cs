/*
 * Defines the mandatory life attribute for Misc equipment. Generator rolls a value,
 * FillEquipmentAtt builds its description text, CalculationBasicAttribute adds it to the
 * character's Life, and GetGs scores it.
 */
using UnityEngine;

public class AttTemplate_Basic_life : EquipmentAttTemplate
{

    public AttTemplate_Basic_life()
    {
        IsMandatoryAtt = true;
        Type = EquipmentAtt.EquipmentAttType.Basic_life;
        CanRepeat = false;
        _supportEquipment = Equipment.EquipmentType.Misc;
    }



    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        // forgeRatio is squared both here and in CalculationBasicAttribute, so the shown life and
        // the applied life agree: a ratio of 1.1 shows and adds 1.21 times the stored value.
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Life", "+" + ToString1(equipmentAtt._value * forgeRatio * forgeRatio), AttrColorType.Magic);
    }

    public override EquipmentAtt Generator(int equipmentLevel,int star,Equipment.EquipmentType equipmentType,Equipment.EquipmentQuality quality)
    {
        EquipmentAtt att = new EquipmentAtt();
        att._type = Type;
        att._value = GeneratorDamageValue(equipmentLevel,true)*3;
        att._value *= 1 + (star-1 + (int)quality*2)*0.2f;
        return att;
    }


    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att,float forgeRatio)
    {
        charAttribute.Life += att._value * forgeRatio* forgeRatio;
    }


    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        return equipmentAtt._value * 1.0f;
    }
}

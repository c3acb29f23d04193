/*
 * Defines a special attribute allowed on all equipment that always generates a value of 1, adds it
 * to Chill_addition and scores 200 per unit.
 */
using UnityEngine;

public class AttTemplate_Chill_addition : EquipmentAttTemplate
{
    public AttTemplate_Chill_addition()
    {
        Weight = 0;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Chill_addition;
        CanRepeat = false;
        _supportEquipment = Equipment.EquipmentType.All;
    }
    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        // The format is just "{0}" filled with localized text, so the description shows no number,
        // unlike the templates that print the value.
        equipmentAtt._attFullDesc = GeneratorFullDesc("{0}", Localization.Get("Equip_attr_full_Chill_addition"), EquipmentAttTemplate.AttrColorType.Special);
    }

    public override EquipmentAtt Generator(int equipmentLevel, int star, Equipment.EquipmentType equipmentType, Equipment.EquipmentQuality quality)
    {
        return new EquipmentAtt()
        {
            _type = Type,
            _value = 1
        };
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
    {
        charAttribute.Chill_addition += att._value;
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        // The fixed value of 1 scores 200.
        return equipmentAtt._value * 200;
    }
}

/*
 * Defines a special attribute for all equipment that always generates 1, shows only localized
 * text, switches on the Summon_chill flag and scores 200 per unit.
 */
using UnityEngine;

public class AttTemplate_Summon_chill : EquipmentAttTemplate
{
    public AttTemplate_Summon_chill()
    {
        Weight = 0;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Summon_chill;
        CanRepeat = false;
        _supportEquipment = Equipment.EquipmentType.All;
    }
    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        equipmentAtt._attFullDesc = GeneratorFullDesc("{0}", Localization.Get("Equip_attr_full_Summon_chill") , EquipmentAttTemplate.AttrColorType.Special);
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
        // This is an assignment rather than a sum, so several of these attributes still only leave
        // the flag true, and the value is not used here.
        charAttribute.Summon_chill = true;
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        // The value counts only toward the score: 1 gives 200.
        return equipmentAtt._value * 200;
    }
}

/// <summary>
/// Defines an attribute for all equipment whose value rises by 100 with each quality step; it
/// raises MaxEnergy by that amount and scores one per unit.
/// </summary>
public class AttTemplate_MaxEnergy : EquipmentAttTemplate
{
    public AttTemplate_MaxEnergy()
    {
        Weight = 0;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.MaxEnergy;
        CanRepeat = false;
        _supportEquipment = Equipment.EquipmentType.All;
    }
    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_MaxEnergy",  equipmentAtt._value.ToString("f0"), EquipmentAttTemplate.AttrColorType.Special);
    }

    public override EquipmentAtt Generator(int equipmentLevel, int star, Equipment.EquipmentType equipmentType, Equipment.EquipmentQuality quality)
    {
        // Quality index 0 yields 100 and index 1 yields 200.
        return new EquipmentAtt()
        {
            _type = Type,
            _value = ((int)quality + 1) * 100
        };
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
    {
        // The int cast drops fractions, though generated values are already whole hundreds.
        charAttribute.MaxEnergy += (int)att._value;
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        // The score equals the value, for example 200 at quality index 1.
        return equipmentAtt._value * 1;
    }
}

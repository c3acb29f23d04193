/// <summary>
/// Defines an attribute for all equipment that always generates a value of 1, raises MaxCp by it
/// and scores 200 per unit.
/// </summary>
public class AttTemplate_MaxCp : EquipmentAttTemplate
{
    public AttTemplate_MaxCp()
    {
        Weight = 0;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.MaxCp;
        CanRepeat = false;
        _supportEquipment = Equipment.EquipmentType.All;
    }
    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        // The value is shown as a whole number under the Special colour type.
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_MaxCp",  equipmentAtt._value.ToString("f0"), EquipmentAttTemplate.AttrColorType.Special);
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
        // MaxCp takes an int, so the cast drops any fractional part; the generated 1 stays 1.
        charAttribute.MaxCp += (int)att._value;
    }
    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        // The fixed value scores 200.
        return equipmentAtt._value * 200;
    }
}

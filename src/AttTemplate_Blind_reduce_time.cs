/// <summary>
/// Defines a repeatable, weight-100 attribute for every equipment type except weapons; its value
/// comes from GeneratorValue with the bounds 10 and 50, is added to Blind_reduce_time, is shown
/// with a percent sign and scores five per unit.
/// </summary>
public class AttTemplate_Blind_reduce_time : EquipmentAttTemplate
{
    public AttTemplate_Blind_reduce_time()
    {
        Weight = 100;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Blind_reduce_time;
        CanRepeat = true;
        // All & ~Weapon clears the Weapon flag from the All mask and leaves every other type
        // supported.
        _supportEquipment = Equipment.EquipmentType.All & ~(Equipment.EquipmentType.Weapon);
    }
    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Blind_reduce_time", ToString1(equipmentAtt._value) + "%", EquipmentAttTemplate.AttrColorType.Magic);
    }

    public override EquipmentAtt Generator(int equipmentLevel, int star, Equipment.EquipmentType equipmentType, Equipment.EquipmentQuality quality)
    {
        return new EquipmentAtt()
        {
            _type = Type,
            _value = GeneratorValue(equipmentLevel, 10, 50, true)
        };
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
    {
        charAttribute.Blind_reduce_time += att._value;
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        // A value of 20 scores 100.
        return equipmentAtt._value * 5;
    }
}

/// <summary>
/// Defines a repeatable, weight-100 attribute for non-weapon equipment, valued by GeneratorValue
/// with bounds 10 and 40, added to Sleep_reduce_time, shown as a percentage and scored at five per
/// unit.
/// </summary>
public class AttTemplate_Sleep_reduce_time : EquipmentAttTemplate
{
    public AttTemplate_Sleep_reduce_time()
    {
        Weight = 100;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Sleep_reduce_time;
        CanRepeat = true;
        // The mask drops Weapon from All, so every other type may carry this attribute.
        _supportEquipment = Equipment.EquipmentType.All & ~(Equipment.EquipmentType.Weapon);
    }
    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Sleep_reduce_time", ToString1(equipmentAtt._value) + "%", EquipmentAttTemplate.AttrColorType.Magic);
    }

    public override EquipmentAtt Generator(int equipmentLevel, int star, Equipment.EquipmentType equipmentType, Equipment.EquipmentQuality quality)
    {
        return new EquipmentAtt()
        {
            _type = Type,
            _value = GeneratorValue(equipmentLevel, 10, 40, true)
        };
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
    {
        charAttribute.Sleep_reduce_time += att._value;
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        // A value of 30 scores 150.
        return equipmentAtt._value * 5;
    }
}

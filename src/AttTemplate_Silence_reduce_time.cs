/// <summary>
/// Defines a repeatable, weight-100 attribute for non-weapon equipment; a GeneratorValue roll
/// bounded by 10 and 40 becomes its value, which adds to Silence_reduce_time, prints as a
/// percentage and scores eight per unit.
/// </summary>
public class AttTemplate_Silence_reduce_time : EquipmentAttTemplate
{
    public AttTemplate_Silence_reduce_time()
    {
        Weight = 100;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Silence_reduce_time;
        CanRepeat = true;
        // This uses the same weapon-excluding mask as the other duration templates.
        _supportEquipment = Equipment.EquipmentType.All & ~(Equipment.EquipmentType.Weapon );
    }
    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Silence_reduce_time", ToString1(equipmentAtt._value) + "%", EquipmentAttTemplate.AttrColorType.Magic);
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
        charAttribute.Silence_reduce_time += att._value;
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        // Eight per unit sits between the five and ten used by the other duration templates; a
        // value of 25 scores 200.
        return equipmentAtt._value * 8;
    }
}

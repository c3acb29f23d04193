/// <summary>
/// Defines a ring-only attribute whose generated value is always 1000; the value is added to
/// Add_act_start, shown as a whole number and scored at three points per unit.
/// </summary>
public class AttTemplate_Add_Act : EquipmentAttTemplate
{
    public AttTemplate_Add_Act()
    {
        Weight = 0;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Add_act;
        CanRepeat = false;
        // Support is limited to the Ring type alone, where the other templates here use All, a
        // mask or Weapon.
        _supportEquipment = Equipment.EquipmentType.Ring;
    }
    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_add_act", equipmentAtt._value.ToString("f0"), EquipmentAttTemplate.AttrColorType.Magic);
    }

    public override EquipmentAtt Generator(int equipmentLevel, int star, Equipment.EquipmentType equipmentType, Equipment.EquipmentQuality quality)
    {
        return new EquipmentAtt()
        {
            _type = Type,
            _value = 1000
        };
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
    {
        charAttribute.Add_act_start += att._value;
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        // The fixed value of 1000 scores 3000.
        return equipmentAtt._value * 3;
    }
}

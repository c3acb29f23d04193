/// <summary>
/// Defines an attribute for all equipment whose value comes from GeneratorValue with bounds 1 and
/// 10; it is added to Damage_percent, shown as "+x%" and scored in proportion to the level passed
/// in.
/// </summary>
public class AttTemplate_Damage_percent : EquipmentAttTemplate
{
    public AttTemplate_Damage_percent()
    {
        Weight = 0;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Damage_Percent;
        CanRepeat = false;
        _supportEquipment = Equipment.EquipmentType.All;
    }
    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Damage_percent", "+" + ToString1(equipmentAtt._value) + "%", EquipmentAttTemplate.AttrColorType.Magic);
    }

    public override EquipmentAtt Generator(int equipmentLevel, int star, Equipment.EquipmentType equipmentType, Equipment.EquipmentQuality quality)
    {
        return new EquipmentAtt()
        {
            _type = Type,
            _value = GeneratorValue(equipmentLevel, 1, 10, true)
        };
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
    {
        charAttribute.Damage_percent += att._value;
    }
    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        // The 200f literal makes the arithmetic float. Value 5 at level 35 gives 5 * 200 * 35 / 70
        // = 500, and at level 70 it gives 1000.
        return equipmentAtt._value * 200f * level / 70f;
    }
}

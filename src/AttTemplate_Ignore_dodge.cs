/// <summary>
/// Defines a repeatable, weapon-only attribute whose value comes from GeneratorValue with bounds 10
/// and 50; it is added to Ignore_dodge, shown as a percentage and scored at fifty per unit.
/// </summary>
public class AttTemplate_Ignore_dodge : EquipmentAttTemplate
{
    public AttTemplate_Ignore_dodge()
    {
        Weight = 0;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Ignore_dodge;
        CanRepeat = true;
        // Support is the Weapon type alone, the reverse of the duration templates that mask
        // weapons out.
        _supportEquipment = Equipment.EquipmentType.Weapon;
    }
    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Ignore_dodge", ToString1(equipmentAtt._value) + "%", EquipmentAttTemplate.AttrColorType.Magic);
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
        charAttribute.Ignore_dodge += att._value;
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        // A value of 20 scores 1000.
        return equipmentAtt._value * 50;
    }
}

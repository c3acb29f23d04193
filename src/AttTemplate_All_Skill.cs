/// <summary>
/// Defines an attribute allowed on all equipment types that always generates a value of 1, adds it
/// to All_Skill, prints it as a whole number and scores 200 per unit.
/// </summary>
public class AttTemplate_All_Skill : EquipmentAttTemplate
{
    public AttTemplate_All_Skill()
    {
        Weight = 0;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.All_Skill;
        CanRepeat = false;
        _supportEquipment = Equipment.EquipmentType.All;
    }
    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        // "f0" rounds the float to no decimals, so the stored 1 prints as "1".
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_All_skill", equipmentAtt._value.ToString("f0"), EquipmentAttTemplate.AttrColorType.Magic);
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
        charAttribute.All_Skill += att._value;
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        // With the fixed value of 1, this scores 200.
        return equipmentAtt._value * 200;
    }
}

/// <summary>
/// Defines an attribute for all equipment whose value combines a GeneratorValue roll with bounds 1
/// and 6 and a quality bonus; it is added to Mana_damage_addition, printed without a percent sign
/// and scored at fifty per unit.
/// </summary>
public class AttTemplate_Mana_damage_addition : EquipmentAttTemplate
{
    public AttTemplate_Mana_damage_addition()
    {
        Weight = 0;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Mana_damage_addition;
        CanRepeat = false;
        _supportEquipment = Equipment.EquipmentType.All;
    }
    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Mana_damage_addition", ToString1(equipmentAtt._value), EquipmentAttTemplate.AttrColorType.Special);
    }

    public override EquipmentAtt Generator(int equipmentLevel, int star, Equipment.EquipmentType equipmentType, Equipment.EquipmentQuality quality)
    {
        EquipmentAtt r = new EquipmentAtt();
        r._type = Type;
        r._value = GeneratorValue(equipmentLevel, 1, 6, true);
        // Adds three per quality step on top of the generated value, so a generated 4 at quality
        // index 2 becomes 10.
        r._value += (int)quality * 3;

        return r;
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
    {
        charAttribute.Mana_damage_addition += att._value;
    }
    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        return equipmentAtt._value * 50;
    }
}

/// <summary>
/// Defines a weapon-only attribute whose value grows with quality; it is shown as a whole number
/// and counts toward Infect_damage for one hero type only, while its score of three per unit
/// applies regardless.
/// </summary>
public class AttTemplate_Infect_damage : EquipmentAttTemplate
{
    public AttTemplate_Infect_damage()
    {
        Weight = 0;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Infect_damage;
        CanRepeat = false;
        _supportEquipment = Equipment.EquipmentType.Weapon;
    }
    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        equipmentAtt._attFullDesc = GeneratorFullDesc("Equip_attr_full_Infect_damage", equipmentAtt._value.ToString("f0"), EquipmentAttTemplate.AttrColorType.Special);
    }

    public override EquipmentAtt Generator(int equipmentLevel, int star, Equipment.EquipmentType equipmentType, Equipment.EquipmentQuality quality)
    {
        // The value is the quality's integer plus one, times 25, so quality 0 gives 25 and quality
        // 2 gives 75.
        return new EquipmentAtt()
        {
            _type = Type,
            _value = ((int)quality + 1) * 25
        };
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
    {
        // Heroes whose _char_index is not Drowner get nothing added, even though GetGs still
        // scores the attribute.
        if (charAttribute._self._char_index == (int)Hero.HeroType.Drowner)
        {
            charAttribute.Infect_damage += att._value;
        }
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        return equipmentAtt._value * 3;
    }
}

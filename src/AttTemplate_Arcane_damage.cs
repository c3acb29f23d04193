/// <summary>
/// Defines an optional, repeatable arcane damage attribute for Misc or Weapon items, with weight
/// 10. Generator scales GeneratorDamageValue for the item level by 0.5 + (star - 1 + 2 × quality) ×
/// 0.1. Star 1 at quality 0 gives a factor of 0.5, and star 3 at quality 2 gives 1.1. The result is
/// shown as "+value" in the Magic color, added to Arcane_damage, and scored at one point per unit
/// by GetGs.
/// </summary>
public class AttTemplate_Arcane_damage:EquipmentAttTemplate
{
	public AttTemplate_Arcane_damage()
	{
		this.Weight = 10;
		this.IsMandatoryAtt = false;
		this.Type = EquipmentAtt.EquipmentAttType.Arcane_damage;
		this.CanRepeat = true;
		this._supportEquipment = Equipment.EquipmentType.Misc | Equipment.EquipmentType.Weapon;
	}
	public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
	{
		equipmentAtt._attFullDesc = this.GeneratorFullDesc("Equip_attr_full_Arcane_damage", "+" + this.ToString1(equipmentAtt._value), EquipmentAttTemplate.AttrColorType.Magic);
	}
	public override EquipmentAtt Generator(int equipmentLevel, int star, global::Equipment.EquipmentType equipmentType, global::Equipment.EquipmentQuality quality)
	{
		float value = this.GeneratorDamageValue(equipmentLevel, true);
		value *= 0.5f + (star - 1 + (int)quality * 2) * 0.1f;
		return new EquipmentAtt
		{
			_type = this.Type,
			_value = value
		};
	}
	public override void CalculationBasicAttribute(global::CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
	{
		charAttribute.Arcane_damage += att._value;
	}
	public override float GetGs(EquipmentAtt equipmentAtt, int level)
	{
		return equipmentAtt._value * 1f;
	}
}

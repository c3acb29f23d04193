/// <summary>
/// Defines an attribute that raises all eight resistances at once. It can appear on Armor or Misc
/// items, has weight 100, is not mandatory and can repeat. Generator gets the value from
/// GeneratorValue with the item level and the bounds 1 and 10. FillEquipmentAtt shows the value as
/// "+value" in the Magic color. CalculationBasicAttribute adds the same value to each resistance
/// field, and GetGs scores 30 per point, so a value of 5 scores 150.
/// </summary>
public class AttTemplate_All_res:EquipmentAttTemplate
{
	public AttTemplate_All_res()
	{
		this.Weight = 100;
		this.IsMandatoryAtt = false;
		this.Type = EquipmentAtt.EquipmentAttType.All_res;
		this.CanRepeat = true;
		this._supportEquipment = Equipment.EquipmentType.Armor | Equipment.EquipmentType.Misc;
	}
	public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
	{
		equipmentAtt._attFullDesc = this.GeneratorFullDesc("Equip_attr_full_All_res", "+" + this.ToString1(equipmentAtt._value), EquipmentAttTemplate.AttrColorType.Magic);
	}
	public override EquipmentAtt Generator(int equipmentLevel, int star, global::Equipment.EquipmentType equipmentType, global::Equipment.EquipmentQuality quality)
	{
		return new EquipmentAtt
		{
			_type = this.Type,
			_value = this.GeneratorValue(equipmentLevel, 1f, 10f, true)
		};
	}
	public override void CalculationBasicAttribute(global::CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
	{
		charAttribute.Arcane_res += att._value;
		charAttribute.Cold_res += att._value;
		charAttribute.Dark_res += att._value;
		charAttribute.Fire_res += att._value;
		charAttribute.Holy_res += att._value;
		charAttribute.Lighting_res += att._value;
		charAttribute.Phy_res += att._value;
		charAttribute.Poison_res += att._value;
	}
	public override float GetGs(EquipmentAtt equipmentAtt, int level)
	{
		return equipmentAtt._value * 30f;
	}
}

/// <summary>
/// Defines an attribute for Armor or Misc items, with weight 10, that adds its value to
/// Reduce_boss. It is not mandatory and cannot repeat. Generator gets the value from GeneratorValue
/// with the item level and the bounds 1 and 30. FillEquipmentAtt shows it as "value%" in the Magic
/// color. GetGs scores 100 per point, so a value of 9 scores 900.
/// </summary>
public class AttTemplate_Reduce_boss:EquipmentAttTemplate
{
	public AttTemplate_Reduce_boss()
	{
		this.Weight = 10;
		this.IsMandatoryAtt = false;
		this.Type = EquipmentAtt.EquipmentAttType.Reduce_boss;
		this.CanRepeat = false;
		this._supportEquipment = Equipment.EquipmentType.Armor | Equipment.EquipmentType.Misc;
	}
	public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
	{
		equipmentAtt._attFullDesc = this.GeneratorFullDesc("Equip_attr_full_Reduce_boss", this.ToString1(equipmentAtt._value) + "%", EquipmentAttTemplate.AttrColorType.Magic);
	}
	public override EquipmentAtt Generator(int equipmentLevel, int star, global::Equipment.EquipmentType equipmentType, global::Equipment.EquipmentQuality quality)
	{
		return new EquipmentAtt
		{
			_type = this.Type,
			_value = this.GeneratorValue(equipmentLevel, 1f, 30f, true)
		};
	}
	public override void CalculationBasicAttribute(global::CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
	{
		charAttribute.Reduce_boss += att._value;
	}
	public override float GetGs(EquipmentAtt equipmentAtt, int level)
	{
		return equipmentAtt._value * 100f;
	}
}

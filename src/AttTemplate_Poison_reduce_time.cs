/// <summary>
/// Defines an optional, repeatable attribute for Armor or Misc items, with weight 1, that adds its
/// value to Poison_reduce_time. Generator gets the value from GeneratorValue with the item level
/// and the bounds 5 and 20. FillEquipmentAtt shows it as "value%" in the Magic color. GetGs scores
/// 100 per point, so a value of 5 scores 500.
/// </summary>
public class AttTemplate_Poison_reduce_time:EquipmentAttTemplate
{
	public AttTemplate_Poison_reduce_time()
	{
		this.Weight = 1;
		this.IsMandatoryAtt = false;
		this.Type = EquipmentAtt.EquipmentAttType.Poison_reduce_time;
		this.CanRepeat = true;
		this._supportEquipment = Equipment.EquipmentType.Armor | Equipment.EquipmentType.Misc;
	}
	public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
	{
		equipmentAtt._attFullDesc = this.GeneratorFullDesc("Equip_attr_full_Poison_reduce_time", this.ToString1(equipmentAtt._value) + "%", EquipmentAttTemplate.AttrColorType.Magic);
	}
	public override EquipmentAtt Generator(int equipmentLevel, int star, global::Equipment.EquipmentType equipmentType, global::Equipment.EquipmentQuality quality)
	{
		return new EquipmentAtt
		{
			_type = this.Type,
			_value = this.GeneratorValue(equipmentLevel, 5f, 20f, true)
		};
	}
	public override void CalculationBasicAttribute(global::CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
	{
		charAttribute.Poison_reduce_time += att._value;
	}
	public override float GetGs(EquipmentAtt equipmentAtt, int level)
	{
		return equipmentAtt._value * 100f;
	}
}

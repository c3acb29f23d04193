/// <summary>
/// Defines an optional, repeatable resistance attribute for Armor or Misc items, with weight 100,
/// that adds its value to Lighting_res. Generator gets the value from GeneratorValue with the item
/// level and the bounds 1 and 40. FillEquipmentAtt shows it as "+value" in the Magic color. GetGs
/// scores four per point, so a value of 12 scores 48.
/// </summary>
public class AttTemplate_Lighting_res:EquipmentAttTemplate
{
	public AttTemplate_Lighting_res()
	{
		this.Weight = 100;
		this.IsMandatoryAtt = false;
		this.Type = EquipmentAtt.EquipmentAttType.Lighting_res;
		this.CanRepeat = true;
		this._supportEquipment = Equipment.EquipmentType.Armor | Equipment.EquipmentType.Misc;
	}
	public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
	{
		equipmentAtt._attFullDesc = this.GeneratorFullDesc("Equip_attr_full_Lighting_res", "+" + this.ToString1(equipmentAtt._value), EquipmentAttTemplate.AttrColorType.Magic);
	}
	public override EquipmentAtt Generator(int equipmentLevel, int star, global::Equipment.EquipmentType equipmentType, global::Equipment.EquipmentQuality quality)
	{
		return new EquipmentAtt
		{
			_type = this.Type,
			_value = this.GeneratorValue(equipmentLevel, 1f, 40f, true)
		};
	}
	public override void CalculationBasicAttribute(global::CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
	{
		charAttribute.Lighting_res += att._value;
	}
	public override float GetGs(EquipmentAtt equipmentAtt, int level)
	{
		return equipmentAtt._value * 4f;
	}
}

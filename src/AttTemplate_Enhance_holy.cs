/// <summary>
/// Defines a holy enhancement attribute for Misc or Weapon items, with weight 1. It is not
/// mandatory and cannot repeat. Generator gets the value from GeneratorValue with the item level
/// and the bounds 1 and 20. FillEquipmentAtt shows it as "value%" in the Enhance color. The value
/// is added to Enhance_holy, and GetGs scores 100 per point, so a value of 6 scores 600.
/// </summary>
public class AttTemplate_Enhance_holy:EquipmentAttTemplate
{
	public AttTemplate_Enhance_holy()
	{
		this.Weight = 1;
		this.IsMandatoryAtt = false;
		this.Type = EquipmentAtt.EquipmentAttType.Enhance_holy;
		this.CanRepeat = false;
		this._supportEquipment = Equipment.EquipmentType.Misc | Equipment.EquipmentType.Weapon;
	}
	public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
	{
		equipmentAtt._attFullDesc = this.GeneratorFullDesc("Equip_attr_full_Enhance_holy", this.ToString1(equipmentAtt._value) + "%", EquipmentAttTemplate.AttrColorType.Enhance);
	}
	public override EquipmentAtt Generator(int equipmentLevel, int star, global::Equipment.EquipmentType equipmentType, global::Equipment.EquipmentQuality quality)
	{
		return new EquipmentAtt
		{
			_type = this.Type,
			_value = this.GeneratorValue(equipmentLevel, 1f, 20f, true)
		};
	}
	public override void CalculationBasicAttribute(global::CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
	{
		charAttribute.Enhance_holy += att._value;
	}
	public override float GetGs(EquipmentAtt equipmentAtt, int level)
	{
		return equipmentAtt._value * 100f;
	}
}

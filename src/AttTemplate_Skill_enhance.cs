/*
 * Gives a bonus to one named skill. Generator picks a random hero skill name and a level of at
 * most 3, FillEquipmentAtt shows the localized name followed by "+n", and
 * CalculationBasicAttribute sums the bonuses per name in the character's _enhanceSkill dictionary.
 */
using UnityEngine;

public class AttTemplate_Skill_enhance : EquipmentAttTemplate
{
    public AttTemplate_Skill_enhance()
    {
        Weight = 10;
        IsMandatoryAtt = false;
        Type = EquipmentAtt.EquipmentAttType.Skill_enhance;
        CanRepeat = false;
        _supportEquipment = Equipment.EquipmentType.All;
    }
    public override void FillEquipmentAtt(EquipmentAtt equipmentAtt, float forgeRatio)
    {
        // With no skill name, the description is left as it was.
        if (equipmentAtt._enhanceSkillName != null)
        {
            equipmentAtt._attFullDesc = GeneratorFullDesc("{0}", Localization.Get(equipmentAtt._enhanceSkillName) + " +" + equipmentAtt._value.ToString("f0"), EquipmentAttTemplate.AttrColorType.Enhance);
        }
    }

    public override EquipmentAtt Generator(int equipmentLevel, int star, Equipment.EquipmentType equipmentType, Equipment.EquipmentQuality quality)
    {
        EquipmentAtt r = new EquipmentAtt();
        r._type = Type;
        r._value = GeneratorValue(equipmentLevel, 1, 3, true);
        // The value is capped at 3 and the int cast truncates it, so 4.6 becomes 3 and 2.7 becomes
        // 2.
        r._value = (int)Mathf.Min(3, r._value);

        // Unity's integer Random.Range excludes its maximum, so the index stays inside the array,
        // which must not be empty.
        int index = Random.Range(0, SkillHelper.Instance._allHeroSkillName.Length);
        r._enhanceSkillName = SkillHelper.Instance._allHeroSkillName[index];

        return r;
    }

    public override void CalculationBasicAttribute(CharAttribute charAttribute, EquipmentAtt att, float forgeRatio)
    {
        // Bonuses for one skill accumulate: entries of 2 and 1 for the same name leave 3.
        if (charAttribute._enhanceSkill.ContainsKey(att._enhanceSkillName))
        {
            charAttribute._enhanceSkill[att._enhanceSkillName] += (int)att._value;
        }
        else
        {
            charAttribute._enhanceSkill.Add(att._enhanceSkillName, (int)att._value);
        }
    }

    public override float GetGs(EquipmentAtt equipmentAtt, int level)
    {
        return equipmentAtt._value * 50;
    }
}

/*
 * Defines a Unity component for one character skill. It holds the skill's level, its costs and its
 * rune stones, computes level-scaled numbers for each child SkillCell effect, and builds a
 * colored, localized tooltip. Awake fills _cells from the SkillCell components on this object and
 * its children and tags each rune stone with the skill's name key, so the value and description
 * methods read a populated list afterwards. Every scaling formula uses the effective level
 * _currentLevel + _tempLevel, and the mana-cost methods also read a reduction attribute through
 * _charControl, which must be assigned before they run. GetDesc drives the text: it calls
 * GetDescByType once per active cell for the current level, then again one level higher.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Skill component whose visible public fields are per-level coefficients set in the Inspector; its
/// getters turn them into the numbers shown in the UI, and the HideInInspector fields are filled in
/// by code at runtime.
/// </summary>
public class SkillBase : MonoBehaviour
{
	/// <summary>
	/// How the skill is triggered; the values are explicit integers and Unity serializes enums by
	/// number, so renumbering members changes what existing serialized components mean.
	/// </summary>
	public enum SkillCastType
	{
		None = 0,
		Active = 1,
		Manual = 2,
		Passive = 3,
		Start = 4,
		Lightring = 5,
		UnderAttack = 6,
	}

	/// <summary>
	/// Movement style tied to the skill; explicit numbers keep serialized data stable if members
	/// are added.
	/// </summary>
	public enum MoveType
	{
		NoMove = 0,
		AppearFromUp = 1,
		AppearFromFront = 2,
	}

	/// <summary>
	/// Owner of this skill, hidden from the Inspector so it has to be assigned in code;
	/// GetCurrentManaCost and GetNextManaCost dereference it, so calling either while it is null
	/// throws.
	/// </summary>
	[HideInInspector]
	public CharControl _charControl;

	public SkillCastType _castType;
	/// <summary>
	/// Learned level; together with _tempLevel it forms the effective level used by every scaling
	/// formula, while the max-level test in GetDesc and GetCurrentLearnLevel read it alone.
	/// </summary>
	public int _currentLevel;
	public int _maxLevel;
	/// <summary>
	/// Extra level added to _currentLevel in all cost, value, chance and duration formulas; it is
	/// not counted in the _maxLevel check or the learn-level requirement.
	/// </summary>
	[HideInInspector]
	public int _tempLevel;
	/// <summary>
	/// Offset added to _currentLevel by GetCurrentLearnLevel; for example, an offset of 5 at level
	/// 2 gives a requirement of 7.
	/// </summary>
	public int _learnLevel;

	/// <summary>
	/// Localization key, not display text; Awake also copies it into every rune stone in
	/// _all_runes.
	/// </summary>
	public string _name;
	public MoveType _move_type;
	/// <summary>
	/// Localization key for the colored header line at the top of GetDesc.
	/// </summary>
	public string _desc;
	/// <summary>
	/// Per-level mana increment; _manaCostBase below is the amount at effective level zero, and
	/// GetCurrentManaCost combines the two.
	/// </summary>
	public float _manaCost;
	public float _manaCostBase;
	/// <summary>
	/// Per-level cp increment paired with _cpCostBase, combined linearly in GetCurrentCpCost.
	/// </summary>
	public int _cpCost;
	public int _cpCostBase;
	public float _actionDuration;

	[HideInInspector]
	public int _epCost = 100;
	public int _actionCount = 1;   // 每次释放包含几段攻击

	public string _iconName;

	/// <summary>
	/// Rebuilt in Awake from the SkillCell components under this object; the initializer only
	/// guarantees a non-null list before Awake runs.
	/// </summary>
	[HideInInspector]
	public List<SkillCell>	_cells = new List<SkillCell>();
	/// <summary>
	/// Set in the Inspector; Awake writes _name into each entry, so every element must be non-null.
	/// </summary>
	public RuneStone[] _all_runes;
	/// <summary>
	/// Equipped rune; null means none, which GetNameWithStone turns into a localized fallback
	/// instead of an empty name.
	/// </summary>
	[HideInInspector]
	public RuneStone _currentRuneStone;

	/// <summary>
	/// Color tag placed before each number in the descriptions; normalColor follows the number to
	/// switch back to the body color, so every figure is wrapped as valueColor + number +
	/// normalColor.
	/// </summary>
	private string valueColor = "[00CF00FF]";
	private string normalColor = "[9F8E81FF]";

	
	/// <summary>
	/// Looks up _name in the localization table, so the display name changes with the active
	/// language.
	/// </summary>
	public string GetName()
	{
		return Localization.Get(_name);
	}

	/// <summary>
	/// Combines the localized skill name with the equipped rune stone's name in parentheses; when
	/// no rune is equipped, the stone part comes from the Runestone_name_none key rather than being
	/// left empty.
	/// </summary>
	public string GetNameWithStone()
	{
		string buffer = Localization.Get(_name);
		string stone = string.Empty;
		if (_currentRuneStone == null)
		{			
			stone = Localization.Get("Runestone_name_none");
		}
		else
		{			
			stone = _currentRuneStone.GetName();
		}

		return buffer + " (" + stone + ")";
	}

	public int GetCurrentLevel()
	{
		return _currentLevel;
	}

	/// <summary>
	/// Linear cp cost at the effective level: base + level * step. Example: base 2, step 1, level 3
	/// with temp 1 gives 2 + 4 * 1 = 6. Unlike mana, no reduction is applied.
	/// </summary>
	public int GetCurrentCpCost()
	{
		int value = _cpCostBase + (_currentLevel + _tempLevel) * _cpCost;

		return value;
	}

	/// <summary>
	/// Mana cost at the effective level, reduced by the owner's Reduce_manacost percentage and
	/// truncated toward zero by the int cast. Example: base 10, step 5, level 2 gives 20; with
	/// Reduce_manacost 33 the reduction is 6.6, leaving 13.4, which returns 13.
	/// </summary>
	public int GetCurrentManaCost()
	{
		float value = _manaCostBase + (_currentLevel + _tempLevel) * _manaCost;
		// A reduction of 100 or more drives the cost to zero or below, and GetDesc then omits the
		// mana line because it only prints positive costs.
		value = value - value * _charControl._charAttribute.Reduce_manacost / 100;
		return (int)value;
	}

	/// <summary>
	/// Same formula as GetCurrentManaCost but one level higher; used for the next-level preview in
	/// GetDesc.
	/// </summary>
	public int GetNextManaCost()
	{
		float value = _manaCostBase + (_currentLevel + _tempLevel + 1) * _manaCost;
		value = value - value * _charControl._charAttribute.Reduce_manacost / 100;
		return (int)value;
	}

	/// <summary>
	/// Effect strength at the effective level: _value + level * _valueAddition, capped at _valueMax
	/// only when the cap is positive, so a cap of 0 or less means unlimited. Example: base 10, step
	/// 5, cap 20 at level 3 gives min(25, 20) = 20.
	/// </summary>
	public float GetCurrentValue(SkillCell cell)
	{
		float value = cell._value + (_currentLevel + _tempLevel) * cell._valueAddition;
		if (cell._valueMax > 0f)
		{
			return Mathf.Min(value, cell._valueMax);
		}
		
		return value;
	}

	/// <summary>
	/// Next-level version of GetCurrentValue with the same cap rule; private because only GetDesc
	/// calls it.
	/// </summary>
	float GetNextValue(SkillCell cell)
	{
		float value = cell._value + (_currentLevel +  _tempLevel + 1) * cell._valueAddition;
		if (cell._valueMax > 0f)
		{
			return Mathf.Min(value, cell._valueMax);
		}

		return value;
	}

	/// <summary>
	/// Trigger chance at the effective level with no clamp, so a large step can produce a value
	/// above 100.
	/// </summary>
	public float GetCurrentChance(SkillCell cell)
	{
		return cell._chanceBase + (_currentLevel +  _tempLevel) * cell._chanceAddition;
	}

	/// <summary>
	/// Next-level chance for the preview section, also unclamped.
	/// </summary>
	float GetNextChance(SkillCell cell)
	{
		return cell._chanceBase + (_currentLevel +  _tempLevel + 1) * cell._chanceAddition;
	}

	/// <summary>
	/// Effect duration at the effective level, uncapped; GetDesc prints it in seconds only when it
	/// is positive.
	/// </summary>
	public float GetCurrentDuration(SkillCell cell)
	{
		return cell._durationBase + (_currentLevel +  _tempLevel) * cell._durationAddition;
	}

	float GetNextDuration(SkillCell cell)
	{
		return cell._durationBase + (_currentLevel +  _tempLevel + 1) * cell._durationAddition;
	}

	/// <summary>
	/// Character level needed to learn the next rank; _tempLevel is not included, so temporary
	/// levels do not raise the requirement.
	/// </summary>
	public int GetCurrentLearnLevel()
	{
		return _currentLevel +  _learnLevel;
	}

	/// <summary>
	/// Turns one cell's effect into a localized line. The line is a label from that type's key
	/// followed by value, chance or param in the color tags, with '%' added for percentage effects.
	/// Several types share one key, and two-line types add a second label after '\n'. Types without
	/// a case produce an empty string, and the length check at the end then adds no newline, so
	/// they add nothing to the tooltip.
	/// </summary>
	string GetDescByType(SkillCell.SkillType type, float value, float chance, float param)
	{
		string desc = string.Empty;
		switch (type)
		{
			// The shield-absorption types show their value as a percentage of absorbed damage.
			case SkillCell.SkillType.Abs_All_Shield:
				desc = Localization.Get("skill_detail_Abs_All_Shield");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Abs_Melee_Shield:
				desc = Localization.Get("skill_detail_Abs_Melee_Shield");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Abs_Missile_Shield:
				desc = Localization.Get("skill_detail_Abs_Missile_Shield");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Add_armor_buffer:
				desc = Localization.Get("skill_detail_Add_armor_percent");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			// Add_cp and Cp print the raw value without '%', and Cp uses the Add_cp_max label.
			case SkillCell.SkillType.Add_cp:
				desc = Localization.Get("skill_detail_Add_cp");
				desc += valueColor + value;
				desc += normalColor;
				break;
            case SkillCell.SkillType.Cp:
                desc = Localization.Get("skill_detail_Add_cp_max");
                desc += valueColor + value;
                desc += normalColor;
                break;
            case SkillCell.SkillType.Add_Crit_chance_to_cold_target:
                desc = Localization.Get("skill_detail_Add_Crit_chance_to_cold_target");
                desc += valueColor + value;
                desc += "%" + normalColor;
                break;
            case SkillCell.SkillType.Add_Crit_damage_to_cold_target:
                desc = Localization.Get("skill_detail_Crit_damage");
                desc += valueColor + value;
                desc += "%" + normalColor;
                break;
            case SkillCell.SkillType.Add_damage_buffer:
				desc = Localization.Get("skill_detail_Add_damage_percent");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			// Add_damage_with_jiejie reuses the generic damage-percent label, so players see it as
			// a plain damage bonus.
			case SkillCell.SkillType.Add_damage_with_jiejie:
				desc = Localization.Get("skill_detail_Add_damage_percent");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Add_mana_onhit_buffer:
				desc = Localization.Get("skill_detail_Add_mana");
				desc += valueColor + value;
				desc += normalColor;
				break;
			case SkillCell.SkillType.Add_crit_onhit_buffer:
				desc = Localization.Get("skill_detail_Crit_chance");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Add_Damage_with_cp:
				desc = Localization.Get("skill_detail_Add_Damage_with_cp");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Add_Crit_damage_with_cp:
				desc = Localization.Get("skill_detail_Add_Crit_damage_with_cp");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Add_Speed_with_cp:
				desc = Localization.Get("skill_detail_Add_Speed_with_cp");
				desc += valueColor + value;
				desc += normalColor;
				break;
			case SkillCell.SkillType.Add_dodge_buffer:
				desc = Localization.Get("skill_detail_Add_dodge");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Add_Heal:
				desc = Localization.Get("skill_detail_Add_Heal");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Add_Heal_dot:
				desc = Localization.Get("skill_detail_Add_Heal_dot");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Add_Being_Healed:
				desc = Localization.Get("skill_detail_Add_Being_Healed");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Vit:
				desc = Localization.Get("skill_detail_Vit");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Str:
				desc = Localization.Get("skill_detail_Str");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Dex:
				desc = Localization.Get("skill_detail_Dex");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Int:
				desc = Localization.Get("skill_detail_Int");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Poison_damage:
				desc = Localization.Get("skill_detail_Add_Poison_damage");
				desc += valueColor + value;
				desc += normalColor;
				break;
			case SkillCell.SkillType.Reduce_melee:
				desc = Localization.Get("skill_detail_Add_Reduce_melee");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Reduce_missile:
				desc = Localization.Get("skill_detail_Add_Reduce_missile");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Reduce_damage:
				desc = Localization.Get("skill_detail_Reduce_all_damage");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Reduce_manacost:
				desc = Localization.Get("skill_detail_Reduce_manacost");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			// The Lightring variants in this switch reuse the label key of the matching plain
			// effect, so both read the same in the tooltip.
			case SkillCell.SkillType.Reduce_manacost_Lightring:
				desc = Localization.Get("skill_detail_Reduce_manacost");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Add_Summon_damage:
				desc = Localization.Get("skill_detail_Add_Summon_damage");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Add_Summon_armor:
				desc = Localization.Get("skill_detail_Add_Summon_armor");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Add_Summon_life:
				desc = Localization.Get("skill_detail_Add_Summon_life");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			// Effects that fire on a roll add a second line with the chance from GetCurrentChance
			// or GetNextChance after the strength.
			case SkillCell.SkillType.Attack_with_deep_damage:
				desc = Localization.Get("skill_detail_Attack_with_deep_damage");
				desc += valueColor + value;
				desc += "%" + normalColor;
				desc += "\n";
				desc += Localization.Get("skill_detail_Chance");
				desc += valueColor + chance;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Attack_with_sub_damage:
				desc = Localization.Get("skill_detail_Sub_damage_percent");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Attack_with_sub_armor:
				desc = Localization.Get("skill_detail_Sub_armor_percent");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Attack_with_sub_phy_res:
				desc = Localization.Get("skill_detail_Sub_phy_res_buffer");
				desc += valueColor + value;
				desc += "%" + normalColor;
				desc += "\n";
				desc += Localization.Get("skill_detail_Chance");
				desc += valueColor + chance;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Attack_with_sub_speed:
				desc = Localization.Get("skill_detail_Sub_speed");
				desc += valueColor + value;
				desc += "%" + normalColor;
				desc += "\n";
				desc += Localization.Get("skill_detail_Chance");
				desc += valueColor + chance;
				desc += "%" + normalColor;
				break;
			// Crowd-control types such as Blind, Chill, Freeze, Silence, Sleep, Stone and Stun
			// print only the chance; the value argument is not shown.
			case SkillCell.SkillType.Blind:
				desc = Localization.Get("skill_detail_Blind");
				desc += valueColor + chance;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Chill:
				desc = Localization.Get("skill_detail_Chill");
				desc += valueColor + chance;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Damage_addition:
				desc = Localization.Get("skill_detail_Damage_addition");
				desc += valueColor + value;
				desc += normalColor;
				break;
			// Every Damage_* variant here uses the skill_detail_Damage_main label; the variants
			// that differ add a second line.
			case SkillCell.SkillType.Damage_main:
				desc = Localization.Get("skill_detail_Damage_main");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Damage_times:
				desc = Localization.Get("skill_detail_Damage_main");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Damage_add_ep_when_crit:
				desc = Localization.Get("skill_detail_Damage_main");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Damage_no_manacost_when_crit:
				desc = Localization.Get("skill_detail_Damage_main");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Damage_with_must_crit:
				desc = Localization.Get("skill_detail_Damage_main");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			// These damage variants add a second figure taken from the cell's _additionParam,
			// which GetDesc passes unchanged and which therefore does not scale with level.
			case SkillCell.SkillType.Damage_with_crit_damage:
				desc = Localization.Get("skill_detail_Damage_main");
				desc += valueColor + value;
				desc += "%" + normalColor;
				desc += "\n";
				desc += Localization.Get("skill_detail_Crit_damage");
				desc += valueColor + param;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Damage_with_steal_life:
				desc = Localization.Get("skill_detail_Damage_main");
				desc += valueColor + value;
				desc += "%" + normalColor;
				desc += "\n";
				desc += Localization.Get("skill_detail_steal_life");
				desc += valueColor + param;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Damage_ignore_armor:
				desc = Localization.Get("skill_detail_Damage_main");
				desc += valueColor + value;
				desc += "%" + normalColor;
				desc += "\n";
				desc += Localization.Get("skill_detail_ignore_armor");
				desc += valueColor + param;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Damage_ignore_dodge:
				desc = Localization.Get("skill_detail_Damage_main");
				desc += valueColor + value;
				desc += "%" + normalColor;
				desc += "\n";
				desc += Localization.Get("skill_detail_ignore_dodge");
				desc += valueColor + param;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Damage_with_life:
				desc = Localization.Get("skill_detail_Damage_main");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Freeze:
				desc = Localization.Get("skill_detail_Freeze");
				desc += valueColor + chance;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Heal:
				desc = Localization.Get("skill_detail_Heal");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Heal_dot:
				desc = Localization.Get("skill_detail_Heal_dot");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.HealSeed:
				desc = Localization.Get("skill_detail_HealSeed");
				desc += valueColor + value;
				desc += "%" + normalColor;
				desc += "\n";
				desc += Localization.Get("skill_detail_HealSeed_chance");
				desc += valueColor + chance;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Ignore_Cold_res:
				desc = Localization.Get("skill_detail_Ignore_Cold_res");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Ignore_Arcane_res:
				desc = Localization.Get("skill_detail_Ignore_Arcane_res");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Noheal:
				desc = Localization.Get("skill_detail_Noheal");
				desc += valueColor + chance;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Reduce_all_damage:
				desc = Localization.Get("skill_detail_Reduce_all_damage");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Resurrect:
				desc = Localization.Get("skill_detail_Resurrect");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Silence:
				desc = Localization.Get("skill_detail_Silence");
				desc += valueColor + chance;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Sleep:
				desc = Localization.Get("skill_detail_Sleep");
				desc += valueColor + chance;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Stone:
				desc = Localization.Get("skill_detail_Stone");
				desc += valueColor + chance;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Stun:
				desc = Localization.Get("skill_detail_Stun");
				desc += valueColor + chance;
				desc += "%" + normalColor;
				break;
			// Summon prints the same value on both the life and the damage lines, then the count
			// from param without a percent sign; for example, value 60 and param 2 show 60%, 60%
			// and 2.
			case SkillCell.SkillType.Summon:
				desc = Localization.Get("skill_detail_Summon_life");
				desc += valueColor + value;
				desc += "%" + normalColor;
				desc += "\n";
				desc += Localization.Get("skill_detail_Summon_damage");
				desc += valueColor + value;
				desc += "%" + normalColor;
				desc += "\n";
				desc += Localization.Get("skill_detail_Summon_count");
				desc += valueColor + param;
				desc += normalColor;
				break;
			case SkillCell.SkillType.Summon_on_corpse:
				desc = Localization.Get("skill_detail_Summon_life");
				desc += valueColor + value;
				desc += "%" + normalColor;
				desc += "\n";
				desc += Localization.Get("skill_detail_Summon_damage");
				desc += valueColor + value;
				desc += "%" + normalColor;
				desc += "\n";
				desc += Localization.Get("skill_detail_Summon_count");
				desc += valueColor + param;
				desc += normalColor;
				break;
			// The wall's count line divides param by 4, so a param of 8 is shown as 2.
			case SkillCell.SkillType.SummonWall:
				desc = Localization.Get("skill_detail_Summon_life");
				desc += valueColor + value;
				desc += "%" + normalColor;
				desc += "\n";
				desc += Localization.Get("skill_detail_Summon_count_tiao");
				desc += valueColor + param/4f;
				desc += normalColor;
				break;
			// Taunt, Explode_dot, Explode_fire, Refresh_buffer and Burn_can_crit print only their
			// label, with no number.
			case SkillCell.SkillType.Taunt:
				desc = Localization.Get("skill_detail_Taunt");
				break;
			case SkillCell.SkillType.Add_act:
				desc = Localization.Get("skill_detail_Add_act");
				desc += valueColor + value;
				desc += normalColor;
				break;
			case SkillCell.SkillType.Sub_act:
				desc = Localization.Get("skill_detail_Sub_act");
				desc += valueColor + value;
				desc += normalColor;
				break;
			case SkillCell.SkillType.Add_mana:
				desc = Localization.Get("skill_detail_Add_mana");
				desc += valueColor + value;
				desc += normalColor;
				break;
			case SkillCell.SkillType.Add_mana_dot:
				desc = Localization.Get("skill_detail_Add_mana");
				desc += valueColor + value;
				desc += normalColor;
				break;
			case SkillCell.SkillType.Add_mana_percent:
				desc = Localization.Get("skill_detail_Add_mana");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Sub_damage_buffer:
				desc = Localization.Get("skill_detail_Sub_damage_percent");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Sub_armor_buffer:
				desc = Localization.Get("skill_detail_Sub_armor_buffer");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Sub_phy_res_buffer:
				desc = Localization.Get("skill_detail_Sub_phy_res_buffer");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Sub_all_res_buffer:
				desc = Localization.Get("skill_detail_Sub_all_res_buffer");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Damage_percent:
				desc = Localization.Get("skill_detail_Add_damage_percent");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Armor_percent:
				desc = Localization.Get("skill_detail_Add_armor_percent");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Add_life_Lightring:
				desc = Localization.Get("skill_detail_Add_life_percent");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Add_damage_Lightring:
				desc = Localization.Get("skill_detail_Add_damage_percent");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Add_armor_Lightring:
				desc = Localization.Get("skill_detail_Add_armor_percent");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Life_percent:
				desc = Localization.Get("skill_detail_Life_percent");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Mana_percent:
				desc = Localization.Get("skill_detail_Mana_percent");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Crit_chance:
				desc = Localization.Get("skill_detail_Crit_chance");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			// The speed types print the raw value with no percent sign.
			case SkillCell.SkillType.Add_speed:
				desc = Localization.Get("skill_detail_Add_speed");
				desc += valueColor + value;
				desc += normalColor;
				break;
			case SkillCell.SkillType.Add_speed_buffer:
				desc = Localization.Get("skill_detail_Add_speed");
				desc += valueColor + value;
				desc += normalColor;
				break;
			case SkillCell.SkillType.Add_speed_buffer_5:
				desc = Localization.Get("skill_detail_Add_speed");
				desc += valueColor + value;
				desc += normalColor;
				break;
			case SkillCell.SkillType.Crit_damage:
				desc = Localization.Get("skill_detail_Crit_damage");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Add_Crit_chance_buffer:
				desc = Localization.Get("skill_detail_Crit_chance");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Add_Crit_damage_buffer:
				desc = Localization.Get("skill_detail_Crit_damage");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Life_regen:
				desc = Localization.Get("skill_detail_Life_regen");
				desc += valueColor + value;
				desc += normalColor;
				break;
			case SkillCell.SkillType.Life_kill_percent:
				desc = Localization.Get("skill_detail_Life_kill_percent");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Life_under_attack_percent:
				desc = Localization.Get("skill_detail_Life_under_attack_percent");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Burn:
				desc = Localization.Get("skill_detail_Burn");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Explode_dot:
				desc = Localization.Get("skill_detail_Burn_dot");
				break;
			case SkillCell.SkillType.Explode_fire:
				desc = Localization.Get("skill_detail_Burn_fire");
				break;
			// Remove_debuffer and Remove_buffer show the chance, not the value.
			case SkillCell.SkillType.Remove_debuffer:
				desc = Localization.Get("skill_detail_Remove_debuffer");
				desc += valueColor + chance;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Remove_buffer:
				desc = Localization.Get("skill_detail_Remove_buffer");
				desc += valueColor + chance;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Refresh_buffer:
				desc = Localization.Get("skill_detail_Refresh_buffer");
				break;
			case SkillCell.SkillType.Add_energy:
				desc = Localization.Get("skill_detail_Add_energy");
				desc += valueColor + value;
				desc += normalColor;
				break;
			case SkillCell.SkillType.Enhance_fire:
				desc = Localization.Get("skill_detail_Enhance_fire");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Enhance_holy:
				desc = Localization.Get("skill_detail_Enhance_holy");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Enhance_cold:
				desc = Localization.Get("skill_detail_Enhance_cold");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Enhance_arcane:
				desc = Localization.Get("skill_detail_Enhance_arcane");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
            case SkillCell.SkillType.Enhance_dark:
                desc = Localization.Get("skill_detail_Enhance_dark");
				desc += valueColor + value;
				desc += "%" + normalColor;
                break;
            case SkillCell.SkillType.Enhance_poison:
                desc = Localization.Get("skill_detail_Enhance_poison");
				desc += valueColor + value;
				desc += "%" + normalColor;
                break;
			case SkillCell.SkillType.Enhance_phy:
				desc = Localization.Get("skill_detail_Enhance_phy");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Res_all_percent:
				desc = Localization.Get("skill_detail_Res_all_percent");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Res_fire_percent:
				desc = Localization.Get("skill_detail_Res_fire_percent");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;			
			// This type shares the Damage_addition label but appends '%', whereas the
			// Damage_addition case itself prints a bare number.
			case SkillCell.SkillType.Add_Damage_with_distance:
				desc = Localization.Get("skill_detail_Damage_addition");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Infect_cold:
				desc = Localization.Get("skill_detail_Infect_cold");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Freeze_with_Cold_burn:
				desc = Localization.Get("skill_detail_Freeze_with_Cold_burn");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Freeze_with_Suibing:
				desc = Localization.Get("skill_detail_Freeze_with_Suibing");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Thorns_buffer:
				desc = Localization.Get("skill_detail_Thorns_buffer");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			// Unlike the Chill case, which prints the chance, this type prints its value under the
			// same Chill label.
			case SkillCell.SkillType.Chill_under_attack_buffer:
				desc = Localization.Get("skill_detail_Chill");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Add_damage_to_debuffer_target:
				desc = Localization.Get("skill_detail_Add_damage_to_debuffer_target");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Add_damage_to_high_life:
				desc = Localization.Get("skill_detail_Add_damage_to_high_life");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Refresh_buffer_with_heal:
				desc = Localization.Get("skill_detail_Refresh_buffer_with_heal");
				desc += valueColor + chance;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Block_chance:
				desc = Localization.Get("skill_detail_Block_chance");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Add_Block_chance_buffer:
				desc = Localization.Get("skill_detail_Block_chance");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Block_amount_percent:
				desc = Localization.Get("skill_detail_Block_amount_percent");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Reduce_all_time:
				desc = Localization.Get("skill_detail_Reduce_all_time");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Global_add_all_time:
				desc = Localization.Get("skill_detail_Add_all_time");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Reduce_all_time_Lightring:
				desc = Localization.Get("skill_detail_Reduce_all_time");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Add_burn_time:
				desc = Localization.Get("skill_detail_Add_burn_time");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Burn_can_crit:
				desc = Localization.Get("skill_detail_Burn_can_crit");
				break;
			case SkillCell.SkillType.Add_Energy_when_kill:
				desc = Localization.Get("skill_detail_Add_Energy_when_kill");
				desc += valueColor + value;
				desc += normalColor;
				break;
			case SkillCell.SkillType.Add_Energy_when_dodge:
				desc = Localization.Get("skill_detail_Add_Energy_when_dodge");
				desc += valueColor + value;
				desc += normalColor;
				break;
			case SkillCell.SkillType.Add_Energy_when_block:
				desc = Localization.Get("skill_detail_Add_Energy_when_block");
				desc += valueColor + value;
				desc += normalColor;
				break;
			case SkillCell.SkillType.Double_damage_low_hp_buffer:
				desc = Localization.Get("skill_detail_Double_damage_low_hp_buffer");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Magic_find:
				desc = Localization.Get("skill_detail_Magic_find");
				desc += valueColor + value;
				desc += normalColor;
				break;
			case SkillCell.SkillType.Global_exp:
				desc = Localization.Get("skill_detail_Global_exp");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Add_Crit_with_shield:
				desc = Localization.Get("skill_detail_Crit_chance");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
			case SkillCell.SkillType.Reduce_damage_with_shield:
				desc = Localization.Get("skill_detail_Reduce_all_damage");
				desc += valueColor + value;
				desc += "%" + normalColor;
				break;
            case SkillCell.SkillType.Mana_shield:
                desc = Localization.Get("skill_detail_Mana_shield");
                desc += valueColor + value;
                desc += normalColor;
                break;
            // Baolei_state and Tuji_state fill a format string with two colored arguments: the
            // value and a fifth of it. Example: value 50 fills {0} with 50% and {1} with 10%. The
            // localized text may use {0} and {1}; any higher placeholder index makes string.Format
            // throw.
            case SkillCell.SkillType.Baolei_state:
                desc = string.Format(Localization.Get("skill_detail_Baolei"),
                                     valueColor + value + "%" + normalColor, 
                                     valueColor + value / 5f + "%" + normalColor);
                break;
            case SkillCell.SkillType.Tuji_state:
                desc = string.Format(Localization.Get("skill_detail_Tuji"), 
                                     valueColor + value + "%" + normalColor, 
                                     valueColor + value / 5f + "%" + normalColor);
                break;
        }
		// The trailing newline is added only for non-empty text, so unhandled types leave no blank
		// line.
		if (desc.Length > 0)
		{
			desc += "\n";
		}
		return desc;
	}

	/// <summary>
	/// Builds the full tooltip in order: a colored description header, an optional action-count
	/// line, then the current-level effects, duration and mana cost (only above effective level
	/// zero). Then come the next level number, either a cannot-level-up notice or the learn-level
	/// requirement, and finally the effects, duration and mana cost one level higher.
	/// </summary>
	public string GetDesc()
	{
		string desc = string.Empty;
		// subType stays empty here, so the header is just the localized _desc between its color
		// tag and normalColor.
		string subType = string.Empty;
		desc += "[F6C679FF]" + Localization.Get(_desc)  + subType + normalColor + "\n";

		// The action-count line appears only for multi-hit skills; a count of 1 or less is
		// omitted.
		if (_actionCount > 1)
		{
			desc += Localization.Get("skill_detail_action_count");
			desc += valueColor + _actionCount;
			desc += normalColor + "\n";
		}

		desc += "\n";

		float duration = 0;
		// At effective level 0 the whole current-level block is skipped, and the tooltip shows
		// only the header and the next-level preview.
		if ((_currentLevel + _tempLevel) > 0)
		{
			// Inactive cells are skipped; each active cell adds its lines in list order, which is
			// the order Awake collected them.
			for (int i=0; i<_cells.Count; i++)
			{
				if (_cells[i]._active)
				{
					desc += GetDescByType(_cells[i]._skillType, GetCurrentValue(_cells[i]), GetCurrentChance(_cells[i]), _cells[i]._additionParam);

					// When several cells have a positive duration, the last one in _cells wins
					// because each assignment overwrites the previous one; only one duration line
					// is printed after the loop.
					if (GetCurrentDuration(_cells[i]) > 0)
					{
						duration = GetCurrentDuration(_cells[i]);
					}
				}
			}

			if (duration > 0)
			{
				desc += Localization.Get("skill_detail_duration");
				desc += valueColor + duration;
				desc += normalColor + Localization.Get("common_sec") + "\n";
			}

			// The cost is checked and then printed through the same getter, so a cost reduced to
			// zero or below produces no line.
			if (GetCurrentManaCost() > 0)
			{
				desc += Localization.Get("skill_detail_manacost");
				desc += valueColor + GetCurrentManaCost();
				desc += normalColor + "\n";
			}
		}
		desc += "\n";
		desc += Localization.Get("skill_detail_next_level");
		// Shows the effective level plus one, so a _tempLevel bonus also raises the displayed next
		// level.
		desc += valueColor + (_currentLevel + _tempLevel + 1);
		desc += normalColor;

		// The max-level test uses _currentLevel alone; at or above _maxLevel the learn-level line
		// is replaced by the cannot-level-up notice in its own color tag, and the next-level
		// effects below are still appended.
		if (_currentLevel >= _maxLevel)
		{
			desc += "\n";
			desc += "[ff7700]" + Localization.Get("skill_detail_cant_levelup");
			desc += normalColor + "\n\n";
		}
		else
		{
			desc += "\n";
			desc += Localization.Get("skill_detail_learn_level");
			desc += valueColor + GetCurrentLearnLevel();
			desc += normalColor + "\n\n";
		}
		
		// Next-level pass: the same active cells formatted with the Next* getters, which use the
		// effective level + 1.
		for (int i=0; i<_cells.Count; i++)
		{
			if (_cells[i]._active)
			{
				desc += GetDescByType(_cells[i]._skillType, GetNextValue(_cells[i]), GetNextChance(_cells[i]), _cells[i]._additionParam);

				if (GetNextDuration(_cells[i]) > 0)
				{
					duration = GetNextDuration(_cells[i]);
				}
			}
		}

		if (duration > 0)
		{
			desc += Localization.Get("skill_detail_duration");
			desc += valueColor + duration;
			desc += normalColor + Localization.Get("common_sec") + "\n";
		}

		// Prints the next-level mana cost only when it is positive, using the same reduction as
		// the current cost.
		if (GetNextManaCost() > 0)
		{
			desc += Localization.Get("skill_detail_manacost");
			desc += valueColor + GetNextManaCost();
			desc += normalColor + "\n";
		}

		return desc;
	}

	// Use this for initialization
	void Awake ()
	{
		// Clearing first drops any serialized entries, and the list then holds the SkillCell
		// components on this GameObject and its active children, in the order Unity returns them.
		_cells.Clear();
		_cells.AddRange(GetComponentsInChildren<SkillCell>());
		// Each rune stone receives the owning skill's _name key here during initialization, before
		// Start.
		foreach(RuneStone runestone in _all_runes)
		{
			runestone._skillName = _name;
		}
	}
	
	void Start ()
	{
	}


	// Update is called once per frame
	void Update ()
	{
	
	}


}

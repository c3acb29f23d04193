/*
 * Applies a skill's equipped rune stone to that skill's data. The shared instance's
 * CalculationEnhanceSkill checks the stone, then dispatches on the skill's name string to one
 * private handler per skill. Each handler reads the stone's current value and switches on its
 * colour (Red, Yellow or Blue) to change SkillCell entries, or to change the skill's mana or EP
 * cost, action count, cast type or description key. Cells are found with FindSkillCellByType,
 * which returns the n-th cell of a type or null, and most cell edits are guarded by a null check.
 * Every change is written into the passed SkillBase in place, so multiplicative edits compound if
 * the same skill object is enhanced twice.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Every per-skill handler below is private and reached only through the name switch in
/// CalculationEnhanceSkill, so supporting another skill needs both a handler and a matching case
/// there.
/// </summary>
public class RuneStoneManager {
	static RuneStoneManager instance;

	static Dictionary<string, int> ez;
	/// <summary>
	/// Builds the shared instance on the first read and returns that same object on every later
	/// read. The constructor is public, so objects created with new are separate from this one.
	/// </summary>
	public static RuneStoneManager Instance {
		get{
			if(instance == null){
				instance = new RuneStoneManager();
			}
			return instance;
		}
	}

	public RuneStoneManager(){
	}

	/// <summary>
	/// Changes the given skill in place according to its current rune stone and returns nothing.
	/// The CharControl argument is only handed on to the handlers. The edits scale or add onto the
	/// skill's existing numbers, so running this twice on one skill object stacks them. For
	/// example, a +20% red damage bonus applied twice gives 1.2 × 1.2 = 1.44 times the base.
	/// </summary>
	public void CalculationEnhanceSkill(SkillBase skill, CharControl self)
	{
		// No stone, or a stone of type None, means there is nothing to apply. The null test comes
		// first so that reading _type cannot fail.
		if (skill._currentRuneStone == null || skill._currentRuneStone._type == RuneStone.RuneType.None)
		{
			return;
		}
		// A level of zero or below also leaves the skill untouched, even when a colour is set.
		if (skill._currentRuneStone._level <= 0)
		{
			return;
		}

		// Dispatch is on the exact _name key string. A name with no case here, including one that
		// differs only in letter case, matches nothing, and the skill keeps its base values.
		switch (skill._name)
		{
			case "skill_name_xieci":
				EnhanceSkill_xieci(skill, self);
				break;

			case "skill_name_yongqidaji":
				EnhanceSkill_yongqidaji(skill, self);
				break;
			case "skill_name_wuweidaji":
				EnhanceSkill_wuweidaji(skill, self);
				break;
			case "skill_name_zhendiji":
				EnhanceSkill_zhendiji(skill, self);
				break;
			case "skill_name_yongzheyizhi":
				EnhanceSkill_yongzheyizhi(skill, self);
				break;
			case "skill_name_yongzhexuetong":
				EnhanceSkill_yongzhexuetong(skill, self);
				break;
			case "skill_name_mofafeidan":
				EnhanceSkill_mofafeidan(skill, self);
				break;
			case "skill_name_hanbingjian":
				EnhanceSkill_hanbingjian(skill, self);
				break;
			case "skill_name_hanbinghudun":
				EnhanceSkill_hanbinghudun(skill, self);
				break;
			case "skill_name_baofengxue":
				EnhanceSkill_baofengxue(skill, self);
				break;
			case "skill_name_suibing":
				EnhanceSkill_suibing(skill, self);
				break;
			case "skill_name_hanbingzhangwo":
				EnhanceSkill_hanbingzhangwo(skill, self);
				break;
			case "skill_name_gumao":
				EnhanceSkill_gumao(skill, self);
				break;
			case "skill_name_zhaohuankuilei":
				EnhanceSkill_zhaohuankuilei(skill, self);
				break;
			case "skill_name_guqiang":
				EnhanceSkill_guqiang(skill, self);
				break;
			case "skill_name_xuerouboli":
				EnhanceSkill_xuerouboli(skill, self);
				break;
			case "skill_name_fushi":
				EnhanceSkill_fushi(skill, self);
				break;
			case "skill_name_zhaohuanzhangwo":
				EnhanceSkill_zhaohuanzhangwo(skill, self);
				break;
			case "skill_name_chengji":
				EnhanceSkill_chengji(skill, self);
				break;
			case "skill_name_zhiliaoshu":
				EnhanceSkill_zhiliaoshu(skill, self);
				break;
			case "skill_name_shengguangshu":
				EnhanceSkill_shengguangshu(skill, self);
				break;
			case "skill_name_shenshengxinxing":
				EnhanceSkill_shenshengxinxing(skill, self);
				break;
			case "skill_name_zhiliaodashi":
				EnhanceSkill_zhiliaodashi(skill, self);
				break;
			case "skill_name_tianshibilei":
				EnhanceSkill_tianshibilei(skill, self);
				break;
			case "skill_name_anyingdaji":
				EnhanceSkill_anyingdaji(skill, self);
				break;
			case "skill_name_yanwudan":
				EnhanceSkill_yanwudan(skill, self);
				break;
			case "skill_name_touxi":
				EnhanceSkill_touxi(skill, self);
				break;
			case "skill_name_luanwu":
				EnhanceSkill_luanwu(skill, self);
				break;
			case "skill_name_anshabiaoji":
				EnhanceSkill_anshabiaoji(skill, self);
				break;
			case "skill_name_lianjizhishen":
				EnhanceSkill_lianjizhishen(skill, self);
				break;
			case "skill_name_shenshengzhenji":
				EnhanceSkill_shenshengzhenji(skill, self);
				break;
			case "skill_name_shenpan":
				EnhanceSkill_shenpan(skill, self);
				break;
			case "skill_name_shengjiehudun":
				EnhanceSkill_shengjiehudun(skill, self);
				break;
			case "skill_name_xisheng":
				EnhanceSkill_xisheng(skill, self);
				break;
			case "skill_name_shenshengnengliang":
				EnhanceSkill_shenshengnengliang(skill, self);
				break;
			case "skill_name_fangyudashi":
				EnhanceSkill_fangyudashi(skill, self);
				break;
			case "skill_name_jixian":
				EnhanceSkill_jixian(skill, self);
				break;
			case "skill_name_linghunxuanlv":
				EnhanceSkill_linghunxuanlv(skill, self);
				break;
			case "skill_name_poxiezhenhun":
				EnhanceSkill_poxiezhenhun(skill, self);
				break;
			case "skill_name_yongmengzhange":
				EnhanceSkill_yongmengzhange(skill, self);
				break;
			case "skill_name_shouhuzhange":
				EnhanceSkill_shouhuzhange(skill, self);
				break;
			case "skill_name_anfuqu":
				EnhanceSkill_anfuqu(skill, self);
				break;
			case "skill_name_sheji":
				EnhanceSkill_sheji(skill, self);
				break;
			case "skill_name_zhimingsheji":
				EnhanceSkill_zhimingsheji(skill, self);
				break;
			case "skill_name_xuli":
				EnhanceSkill_xuli(skill, self);
				break;
			case "skill_name_zhiyuxi":
				EnhanceSkill_zhiyuxi(skill, self);
				break;
			case "skill_name_liaoyuan":
				EnhanceSkill_liaoyuan(skill, self);
				break;
			case "skill_name_juji":
				EnhanceSkill_juji(skill, self);
				break;
			case "skill_name_shouge":
				EnhanceSkill_shouge(skill, self);
				break;
			case "skill_name_hudun":
				EnhanceSkill_hudun(skill, self);
				break;
			case "skill_name_zhanren":
				EnhanceSkill_zhanren(skill, self);
				break;
			case "skill_name_baolei":
				EnhanceSkill_baolei(skill, self);
				break;
			case "skill_name_tuji":
				EnhanceSkill_tuji(skill, self);
				break;
			case "skill_name_zhongji":
				EnhanceSkill_zhongji(skill, self);
				break;
			case "skill_name_aoshuchongji":
				EnhanceSkill_aoshuchongji(skill, self);
				break;
			case "skill_name_jinmojiejie":
				EnhanceSkill_jinmojiejie(skill, self);
				break;
			case "skill_name_mobaoshu":
				EnhanceSkill_mobaoshu(skill, self);
				break;
			case "skill_name_qusan":
				EnhanceSkill_qusan(skill, self);
				break;
			case "skill_name_fashujingtong":
				EnhanceSkill_fashujingtong(skill, self);
				break;
			case "skill_name_aoshudashi":
				EnhanceSkill_aoshudashi(skill, self);
				break;
			case "skill_name_caita":
				EnhanceSkill_caita(skill, self);
				break;
			case "skill_name_leishenzhichui":
				EnhanceSkill_leishenzhichui(skill, self);
				break;
			case "skill_name_leitinglianyu":
				EnhanceSkill_leitinglianyu(skill, self);
				break;
			case "skill_name_fengbaojiejie":
				EnhanceSkill_fengbaojiejie(skill, self);
				break;
			case "skill_name_shenfa":
				EnhanceSkill_shenfa(skill, self);
				break;
			case "skill_name_jiejienengliang":
				EnhanceSkill_jiejienengliang(skill, self);
				break;
		}
	}

	/// <summary>
	/// Red switches on the Add_speed_buffer_5 cell with the rune value, Yellow does the same for
	/// Add_mana, and Blue switches on Stun with the rune value as its base chance. As in every
	/// handler, a missing target cell means that colour changes nothing. A colour other than these
	/// three falls through the switch with no effect.
	/// </summary>
	void EnhanceSkill_caita(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		// Every handler reads the stone's value once. Depending on the branch, it is then used as
		// a flat amount, a chance, a duration or a percentage divided by 100.
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_speed_buffer_5);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_mana);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Stun);
				if (t != null)
				{
					t._active = true;
					// _chanceBase is overwritten rather than added to, so whatever base chance the
					// Stun cell was built with is replaced by the rune value.
					t._chanceBase = value;
				}
				break;
		}
	}

	/// <summary>
	/// Red switches on Blind with the rune value as its chance. Yellow and Blue keep the main
	/// damage cell but give it a new type, and store the rune value in _additionParam for that type
	/// to use.
	/// </summary>
	void EnhanceSkill_leishenzhichui(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Blind);
				if (t != null)
				{
					t._active = true;
					t._chanceBase = value;
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Damage_main);
				if (t != null)
				{
					t._additionParam = value;
					// Once retyped, the cell no longer matches a Damage_main lookup, so a later
					// search for Damage_main on this same skill object will not return it.
					t._skillType = SkillCell.SkillType.Damage_with_crit_damage;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Damage_main);
				if (t != null)
				{
					t._additionParam = value;
					t._skillType = SkillCell.SkillType.Damage_with_life;
				}
				break;
		}
	}

	/// <summary>
	/// Red fills the Burn cell from the main damage cell, Yellow gives Stun the rune value as its
	/// chance, and Blue switches on the slow buffer with the rune value.
	/// </summary>
	void EnhanceSkill_leitinglianyu(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				{
					SkillCell dmgSkill = FindSkillCellByType(skill, SkillCell.SkillType.Damage_main);
					t = FindSkillCellByType(skill, SkillCell.SkillType.Burn);
					if (t != null)
					{
						t._active = true;
						// Burn strength is a percentage of the damage cell's current numbers. With
						// value 25 and a damage _value of 80, Burn gets 20, and _valueAddition is
						// scaled the same way.
						t._value = dmgSkill._value * (value/100f);
						t._valueAddition = dmgSkill._valueAddition * (value/100f);
					}
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Stun);
				if (t != null)
				{
					t._active = true;
					t._chanceBase = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Sub_speed_buffer);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
		}
	}

	/// <summary>
	/// All three colours enable global cells: Red the all-dot bonus, Yellow the crit resistance
	/// bonus, and Blue the no-heal effect.
	/// </summary>
	void EnhanceSkill_fengbaojiejie(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Global_add_all_dot);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Global_add_crit_res);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Global_all_noheal);
				if (t != null)
				{
					// Only the flag is set here, so the cell keeps whatever _value it was built
					// with.
					t._active = true;
				}
				break;
		}
	}

	/// <summary>
	/// Red enables ignoring lightning resistance, Yellow enables melee damage reduction, and Blue
	/// enables bonus damage against debuffed targets. Each gets the rune value as its strength.
	/// </summary>
	void EnhanceSkill_shenfa(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Ignore_Lighting_res);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Reduce_melee);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_damage_to_debuffer_target);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
		}
	}

	/// <summary>
	/// Each colour enables one cell whose name ties it to jiejie: speed for Red, damage reduction
	/// for Yellow, crit for Blue. The rune value is the strength in each case.
	/// </summary>
	void EnhanceSkill_jiejienengliang(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_speed_with_jiejie);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Reduce_damage_with_jiejie);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_crit_with_jiejie);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
		}
	}

	/// <summary>
	/// Red turns the main hit into a chance-based repeat hit, Yellow enables mana gain, and Blue
	/// spreads the hit over a small area at lower damage.
	/// </summary>
	void EnhanceSkill_aoshuchongji(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Damage_main);
				if (t != null)
				{
					// Three fields are set together for the retyped cell: the type becomes
					// Damage_times, the base chance becomes the rune value, and _additionParam is
					// fixed at 2.
					t._skillType = SkillCell.SkillType.Damage_times;
					t._chanceBase = value;
					t._additionParam = 2f;
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_mana);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Damage_main);
				if (t != null)
				{
					// Blue trades damage for area. The target widens to a small range and both
					// damage figures shrink by the rune percentage, so value 30 leaves 0.7 of
					// each. The description key is switched so the text matches.
					t._targetType = SkillCell.TargetType.Enemy_small_range;
					t._value = t._value * (1f - value / 100f);
					t._valueAddition = t._valueAddition * (1f - value / 100f);
					skill._desc = "skill_desc_aoshuchongji_blue";
				}
				break;
		}
	}

	/// <summary>
	/// Red lengthens the Silence duration, Yellow enables mana gain on hit, and Blue widens Silence
	/// to a small range.
	/// </summary>
	void EnhanceSkill_jinmojiejie(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Silence);
				if (t != null)
				{
					// The rune value is added to the existing base duration. With a duration of 2
					// and value 1, the result is 3.
					t._durationBase += value;
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_mana_onhit_buffer);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Silence);
				if (t != null)
				{
					t._targetType = SkillCell.TargetType.Enemy_small_range;
				}
				// This assignment sits outside the null check, so the description key changes even
				// when no Silence cell is found.
				skill._desc = "skill_desc_jinmojiejie_blue";
				break;
		}
	}

	/// <summary>
	/// Red raises damage at a higher mana cost, Yellow enables action reduction, and Blue enables a
	/// no-heal chance.
	/// </summary>
	void EnhanceSkill_mobaoshu(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Damage_main);
				if (t != null)
				{
					t._value = t._value * (1f + value / 100f);
					t._valueAddition = t._valueAddition * (1f + value / 100f);
				}
				// Mana cost rises at twice the damage percentage. With value 10, damage becomes
				// 1.1 times while _manaCost and _manaCostBase both become 1.2 times. These mana
				// lines run whether or not a damage cell exists.
				skill._manaCost  = skill._manaCost * (1f + value * 2 / 100f);
				skill._manaCostBase = skill._manaCostBase * (1f + value *2 / 100f);
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Sub_act);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Noheal);
				if (t != null)
				{
					t._active = true;
					t._chanceBase = value;
				}
				break;
		}
	}

	/// <summary>
	/// Red adds to the Remove_buffer chance, Yellow switches on Remove_debuffer and adds to its
	/// chance, and Blue enables dot explosion with the rune value.
	/// </summary>
	void EnhanceSkill_qusan(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Remove_buffer);
				if (t != null)
				{
					// Red leaves _active as it was and only adds the rune value to the existing
					// chance, unlike Yellow, which also switches its cell on.
					t._chanceBase += value;
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Remove_debuffer);
				if (t != null)
				{
					t._active = true;
					t._chanceBase += value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Explode_dot);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
		}
	}

	/// <summary>
	/// Red enables extra crit damage, Yellow enables mana gain on crit, and Blue enables bonus
	/// damage to debuffed targets. All use the rune value as strength.
	/// </summary>
	void EnhanceSkill_fashujingtong(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Crit_damage);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_Mana_when_crit);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_damage_to_debuffer_target);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
		}
	}

	/// <summary>
	/// Red enables ignoring arcane resistance, Yellow enables missile damage reduction, and Blue
	/// enables mana cost reduction. Each takes the rune value.
	/// </summary>
	void EnhanceSkill_aoshudashi(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Ignore_Arcane_res);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Reduce_missile);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Reduce_manacost);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
		}
	}

	/// <summary>
	/// Every colour changes the main hit's element and raises its damage by the same percentage.
	/// Red makes it Fire, Yellow makes it Lighting and adds a stun chance, and Blue makes it Cold
	/// and enables Chill.
	/// </summary>
	void EnhanceSkill_shouge(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				{
					t = FindSkillCellByType(skill, SkillCell.SkillType.Damage_main);
					if (t != null)
					{
						t._damageType = SkillCell.DamageType.Fire;
						// The boost is one plus the rune percentage. Value 15 on a _value of 200
						// gives 230.
						t._value = t._value * (1f + value / 100f);
						t._valueAddition = t._valueAddition * (1f + value / 100f);
					}
					// The description key is set outside the null check, so it changes even
					// without a main damage cell.
					skill._desc = "skill_desc_shouge_red";
				}
				break;
			case RuneStone.RuneType.Yellow:
				{
					t = FindSkillCellByType(skill, SkillCell.SkillType.Damage_main);
					if (t != null)
					{
						t._damageType = SkillCell.DamageType.Lighting;
						t._value = t._value * (1f + value / 100f);
						t._valueAddition = t._valueAddition * (1f + value / 100f);
					}
					SkillCell buffer = FindSkillCellByType(skill, SkillCell.SkillType.Stun);
					if (buffer != null)
					{
						buffer._active = true;
						buffer._chanceBase = value;
					}
					skill._desc = "skill_desc_shouge_yellow";
				}
				break;
			case RuneStone.RuneType.Blue:
				{
					t = FindSkillCellByType(skill, SkillCell.SkillType.Damage_main);
					if (t != null)
					{
						t._damageType = SkillCell.DamageType.Cold;
						t._value = t._value * (1f + value / 100f);
						t._valueAddition = t._valueAddition * (1f + value / 100f);
					}
					SkillCell buffer = FindSkillCellByType(skill, SkillCell.SkillType.Chill);
					if (buffer != null)
					{
						// Blue only switches Chill on; its chance and strength stay as the cell
						// was built.
						buffer._active = true;
					}
					skill._desc = "skill_desc_shouge_blue";
				}
				break;
		}
	}

	/// <summary>
	/// Red enables crit while shielded, Yellow enables damage reduction while shielded, and Blue
	/// enables the Mana_percent cell. Each takes the rune value.
	/// </summary>
	void EnhanceSkill_hudun(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_Crit_with_shield);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Reduce_damage_with_shield);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Mana_percent);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
		}
	}

	/// <summary>
	/// Red enables armor reduction on attack and Yellow enables damage spreading, both with the
	/// rune value. Blue only switches on Real_death, so the rune value is not used there.
	/// </summary>
	void EnhanceSkill_zhanren(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Attack_with_sub_armor);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Infect_damage);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Real_death);
				if (t != null)
				{
					t._active = true;
				}
				break;
		}
	}

	/// <summary>
	/// Each colour enables a Lightring cell with the rune value: thorns for Red, heal for Yellow,
	/// and duration reduction for Blue.
	/// </summary>
	void EnhanceSkill_baolei(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Thorns_Lightring);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Heal_Lightring);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Reduce_all_time_Lightring);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
		}
	}

	/// <summary>
	/// Each colour enables a Lightring cell with the rune value: crit damage for Red, dodge for
	/// Yellow, and extra action on crit for Blue.
	/// </summary>
	void EnhanceSkill_tuji(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_Crit_damage_Lightring);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Yellow:
				{
					t = FindSkillCellByType(skill, SkillCell.SkillType.Add_Dodge_Lightring);
					if (t != null)
					{
						t._active = true;
						t._value = value;
					}
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_act_if_crit_Lightring);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
		}
	}

	/// <summary>
	/// Red enables both crit chance and crit damage buffers, Yellow enables a block chance buffer,
	/// and Blue lengthens the damage and speed buffers.
	/// </summary>
	void EnhanceSkill_zhongji(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				{
					t = FindSkillCellByType(skill, SkillCell.SkillType.Add_Crit_chance_buffer);
					if (t != null)
					{
						t._active = true;
						t._value = value;
					}
					// The variable t is reused for the second lookup after the first cell's edits
					// are finished. A missing first cell does not stop the second from being set.
					t = FindSkillCellByType(skill, SkillCell.SkillType.Add_Crit_damage_buffer);
					if (t != null)
					{
						t._active = true;
						t._value = value;
					}
				}
				break;
			case RuneStone.RuneType.Yellow:
				{
					t = FindSkillCellByType(skill, SkillCell.SkillType.Add_Block_chance_buffer);
					if (t != null)
					{
						t._active = true;
						t._value = value;
					}
				}
				break;
			case RuneStone.RuneType.Blue:
				// Blue adds the rune value to both buffer durations without switching either
				// buffer on.
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_damage_buffer);
				if (t != null)
				{
					t._durationBase += value;
				}
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_speed_buffer);
				if (t != null)
				{
					t._durationBase += value;
				}
				break;
		}
	}

	/// <summary>
	/// All three colours act on the HealSeed cell. Red scales its strength, Yellow adds to its
	/// duration, and Blue sets its chance.
	/// </summary>
	void EnhanceSkill_tianshibilei(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.HealSeed);
				if (t != null)
				{
					// Value 20 turns a HealSeed _value of 50 into 60, and _valueAddition grows by
					// the same factor.
					t._value = t._value * (1f + value /100f);
					t._valueAddition = t._valueAddition * (1f + value /100f);
				}
				break;
			case RuneStone.RuneType.Yellow:
				{
					t = FindSkillCellByType(skill, SkillCell.SkillType.HealSeed);
					if (t != null)
					{
						t._durationBase += value;
					}
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.HealSeed);
				if (t != null)
				{
					// Blue replaces the chance outright, while Yellow adds onto the duration.
					t._chanceBase = value;
				}
				break;
		}
	}

	/// <summary>
	/// Red enables a heal-over-time bonus, Yellow enables crit chance, and Blue enables buff
	/// refresh on heal. Blue uses the rune value as a chance; the other two use it as a value.
	/// </summary>
	void EnhanceSkill_zhiliaodashi(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_Heal_dot);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Crit_chance);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Refresh_buffer_with_heal);
				if (t != null)
				{
					t._active = true;
					t._chanceBase = value;
				}
				break;
		}
	}

	/// <summary>
	/// Red fills Burn from the main damage, Yellow fills Heal_dot from the direct Heal, and Blue
	/// lowers the EP cost.
	/// </summary>
	void EnhanceSkill_shenshengxinxing(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				{
					SkillCell dmgSkill = FindSkillCellByType(skill, SkillCell.SkillType.Damage_main);
					t = FindSkillCellByType(skill, SkillCell.SkillType.Burn);
					if (t != null)
					{
						t._active = true;
						t._value = dmgSkill._value * (value/100f);
						t._valueAddition = dmgSkill._valueAddition * (value/100f);
					}
				}
				break;
			case RuneStone.RuneType.Yellow:
				{
					SkillCell dmgSkill = FindSkillCellByType(skill, SkillCell.SkillType.Heal);
					t = FindSkillCellByType(skill, SkillCell.SkillType.Heal_dot);
					if (t != null)
					{
						t._active = true;
						// The heal-over-time figures are a share of the direct Heal cell. Value 40
						// on a Heal _value of 50 gives a Heal_dot _value of 20.
						t._value = dmgSkill._value * (value/100f);
						t._valueAddition = dmgSkill._valueAddition * (value/100f);
					}
				}
				break;
			case RuneStone.RuneType.Blue:
				// The rune value is cast to int before it is subtracted, so its fraction is
				// dropped: 3.9 lowers _epCost by 3.
				skill._epCost -= (int)value;
				break;
		}
	}

	/// <summary>
	/// Red fills Burn from the main damage, Yellow lengthens Blind, and Blue widens the main hit to
	/// Enemy_range at lower damage.
	/// </summary>
	void EnhanceSkill_shengguangshu(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				{
					SkillCell dmgSkill = FindSkillCellByType(skill, SkillCell.SkillType.Damage_main);
					t = FindSkillCellByType(skill, SkillCell.SkillType.Burn);
					if (t != null)
					{
						t._active = true;
						t._value = dmgSkill._value * (value/100f);
						t._valueAddition = dmgSkill._valueAddition * (value/100f);
					}
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Blind);
				if (t != null)
				{
					t._durationBase += value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Damage_main);
				if (t != null)
				{
					// The damage cut follows the rune percentage. Value 40 keeps 0.6 of both
					// _value and _valueAddition.
					t._targetType = SkillCell.TargetType.Enemy_range;
					t._value = t._value * (1f - value / 100f);
					t._valueAddition = t._valueAddition * (1f - value / 100f);
					skill._desc = "skill_desc_shengguangshu_blue";
				}
				break;
		}
	}

	/// <summary>
	/// Red fills a second Heal cell from the first, Yellow enables a damage buffer with the rune
	/// value, and Blue switches on debuff removal.
	/// </summary>
	void EnhanceSkill_zhiliaoshu(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				{
					SkillCell dmgSkill = FindSkillCellByType(skill, SkillCell.SkillType.Heal);
					// Index 1 asks for the second Heal cell in the list, while the lookup before
					// it gets the first. The follow-up heal gets a share of the primary one: value
					// 50 with a first _value of 80 gives 40. Without a second Heal cell, Red
					// changes nothing.
					t = FindSkillCellByType(skill, SkillCell.SkillType.Heal, 1);
					if (t != null)
					{
						t._active = true;
						t._value = dmgSkill._value * (value/100f);
						t._valueAddition = dmgSkill._valueAddition * (value/100f);
					}
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_damage_buffer);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Remove_debuffer);
				if (t != null)
				{
					// Blue only sets the flag, so the rune value is not used in this branch.
					t._active = true;
				}
				break;
		}
	}

	/// <summary>
	/// Red raises main damage by the rune percentage, Yellow enables mana gain, and Blue switches
	/// on dot explosion without a value.
	/// </summary>
	void EnhanceSkill_chengji(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Damage_main);
				if (t != null)
				{
					t._value = t._value * (1f + value / 100f);
					t._valueAddition = t._valueAddition * (1f + value / 100f);
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_mana);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Explode_dot);
				if (t != null)
				{
					t._active = true;
				}
				break;
		}
	}

	/// <summary>
	/// Red retypes the main hit to steal life, Yellow enables mana gain, and Blue turns the hit
	/// into a line attack at lower damage.
	/// </summary>
	void EnhanceSkill_xieci(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Damage_main);
				if (t != null)
				{
					// The rune value goes into _additionParam, and the type changes to
					// Damage_with_steal_life. The cell stays active and keeps its damage numbers.
					t._additionParam = value;
					t._skillType = SkillCell.SkillType.Damage_with_steal_life;
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_mana);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Damage_main);
				if (t != null)
				{
					// Value 20 narrows to 0.8 of the original damage, now aimed along Enemy_line.
					t._targetType = SkillCell.TargetType.Enemy_line;
					t._value = t._value * (1f - value / 100f);
					t._valueAddition = t._valueAddition * (1f - value / 100f);
					skill._desc = "skill_desc_xieci_blue";
				}
				break;
		}
	}

	/// <summary>
	/// Red enables a physical resistance debuff, Yellow enables action reduction, and Blue
	/// strengthens the armor-ignoring cell and aims it at low-armor enemies.
	/// </summary>
	void EnhanceSkill_yongqidaji(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Sub_phy_res_buffer);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Sub_act);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Damage_ignore_armor);
				if (t != null)
				{
					// Unlike the Blue options that widen an area, this one raises damage by the
					// rune percentage. Value 25 gives 1.25 times.
					t._targetType = SkillCell.TargetType.Enemy_low_armor;
					t._value = t._value * (1f + value / 100f);
					t._valueAddition = t._valueAddition * (1f + value / 100f);
					skill._desc = "skill_desc_yongqidaji_blue";
				}
				break;
		}
	}

	/// <summary>
	/// Red enables extra action, Yellow enables an armor debuff, and Blue switches on Stun with the
	/// rune value as its chance.
	/// </summary>
	void EnhanceSkill_wuweidaji(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_act);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Yellow:
				{
					t = FindSkillCellByType(skill, SkillCell.SkillType.Sub_armor_buffer);
					if (t != null)
					{
						t._active = true;
						t._value = value;
					}
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Stun);
				if (t != null)
				{
					t._active = true;
					t._chanceBase = value;
				}
				break;
		}
	}

	/// <summary>
	/// Red raises main damage by the rune percentage, Yellow adds the rune value to the Stun
	/// duration, and Blue lowers the EP cost by the truncated rune value.
	/// </summary>
	void EnhanceSkill_zhendiji(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				{
					t = FindSkillCellByType(skill, SkillCell.SkillType.Damage_main);
					if (t != null)
					{
						t._value = t._value * (1f + value /100f);
						t._valueAddition = t._valueAddition * (1f + value / 100f);
					}
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Stun);
				if (t != null)
				{
					t._durationBase += value;
				}
				break;
			case RuneStone.RuneType.Blue:
				{
					skill._epCost -= (int)value;
				}
				break;
		}
	}

	/// <summary>
	/// Red enables crit damage, Yellow enables speed, and Blue enables bonus damage to debuffed
	/// targets. Each takes the rune value.
	/// </summary>
	void EnhanceSkill_yongzheyizhi(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Crit_damage);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_speed);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				{
					t = FindSkillCellByType(skill, SkillCell.SkillType.Add_damage_to_debuffer_target);
					if (t != null)
					{
						t._active = true;
						t._value = value;
					}
				}
				break;
		}
	}

	/// <summary>
	/// Each colour enables a percentage cell with the rune value: life on kill for Red, life when
	/// attacked for Yellow, and all resistances for Blue.
	/// </summary>
	void EnhanceSkill_yongzhexuetong(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Life_kill_percent);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Life_under_attack_percent);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Res_all_percent);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
		}
	}
	/// <summary>
	/// Red raises main damage, Yellow sets a fixed Chill chance, and Blue splits the skill into
	/// three random single-target hits.
	/// </summary>
	void EnhanceSkill_mofafeidan(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Damage_main);
				if (t != null)
				{
					t._value = t._value * (1f + value / 100f);
					t._valueAddition = t._valueAddition * (1f + value /100f);
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Chill);
				if (t != null)
				{
					t._active = true;
					t._chanceBase = value;
					// The chance addition is cleared so only the rune value remains as the Chill
					// chance.
					t._chanceAddition = 0;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Damage_main);
				if (t != null)
				{
					// Blue scales damage by the rune percentage itself, not by one plus it, so
					// value 40 turns _value 100 into 40. _actionCount is set to 3, not added to.
					t._targetType = SkillCell.TargetType.Enemy_one_random;
					t._value = t._value * (value / 100f);
					t._valueAddition = t._valueAddition * (value / 100f);
					skill._actionCount = 3;
					skill._desc = "skill_desc_mofafeidan_blue";
				}
				break;
		}
	}

	/// <summary>
	/// Red retypes the main hit to add crit damage, Yellow switches on Freeze with the rune value
	/// as chance, and Blue widens the hit to a small area.
	/// </summary>
	void EnhanceSkill_hanbingjian(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Damage_main);
				if (t != null)
				{
					t._additionParam = value;
					t._skillType = SkillCell.SkillType.Damage_with_crit_damage;
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Freeze);
				if (t != null)
				{
					t._active = true;
					t._chanceBase = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Damage_main);
				if (t != null)
				{
					t._targetType = SkillCell.TargetType.Enemy_small_range;
					// This Blue stores a ratio instead of scaling _value. Value 50 gives a
					// _damageRatio of 0.5.
					t._damageRatio = value / 100f;
					skill._desc = "skill_desc_hanbingjian_blue";
				}
				break;
		}
	}

	/// <summary>
	/// Red enables a thorns buffer, Yellow enables chill when attacked, and Blue moves the melee
	/// shield to the front allies at reduced strength.
	/// </summary>
	void EnhanceSkill_hanbinghudun(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Thorns_buffer);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Chill_under_attack_buffer);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Abs_Melee_Shield);
				if (t != null)
				{
					t._targetType = SkillCell.TargetType.Friend_front;
					// The shield's strength drops by the rune percentage. Value 30 keeps 0.7 of
					// each figure.
					t._value = t._value * (1f - value / 100f);
					t._valueAddition = t._valueAddition * (1f - value / 100f);
					skill._desc = "skill_desc_hanbinghudun_blue";
				}
				break;
		}
	}

	/// <summary>
	/// Red sets a fixed Chill chance, Yellow lowers EP cost by the truncated rune value, and Blue
	/// adds one action.
	/// </summary>
	void EnhanceSkill_baofengxue(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Chill);
				if (t != null)
				{
					t._active = true;
					t._chanceBase = value;
					t._chanceAddition = 0;
				}
				break;
			case RuneStone.RuneType.Yellow:
				skill._epCost -= (int)value;
				break;
			case RuneStone.RuneType.Blue:
				// The rune value plays no part here; the count always rises by exactly one per
				// call.
				skill._actionCount ++;
				break;
		}
	}

	/// <summary>
	/// Each colour enables a cold-related cell with the rune value: extra crit damage to cold
	/// targets for Red, freeze with cold burn for Yellow, and freeze with Suibing for Blue.
	/// </summary>
	void EnhanceSkill_suibing(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_Crit_damage_to_cold_target);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Freeze_with_Cold_burn);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Freeze_with_Suibing);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
		}
	}

	/// <summary>
	/// Red enables ignoring cold resistance, Yellow enables mana cost reduction, and Blue enables
	/// cold spreading. All use the rune value.
	/// </summary>
	void EnhanceSkill_hanbingzhangwo(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Ignore_Cold_res);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Reduce_manacost);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Infect_cold);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
		}
	}

	/// <summary>
	/// Red raises main damage, Yellow switches on Stone with the rune value as chance, and Blue
	/// turns the hit into a line attack at lower damage.
	/// </summary>
	void EnhanceSkill_gumao(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Damage_main);
				if (t != null)
				{
					t._value = t._value * (1f + value / 100f);
					t._valueAddition = t._valueAddition * (1f + value / 100f);
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Stone);
				if (t != null)
				{
					t._active = true;
					t._chanceBase = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Damage_main);
				if (t != null)
				{
					t._targetType = SkillCell.TargetType.Enemy_line;
					t._value = t._value * (1f - value / 100f);
					t._valueAddition = t._valueAddition * (1f - value / 100f);
					skill._desc = "skill_desc_gumao_blue";
				}
				break;
		}
	}

	/// <summary>
	/// Red strengthens the Summon cell, Yellow sets its chance, and Blue makes the summon free and
	/// changes when it is cast.
	/// </summary>
	void EnhanceSkill_zhaohuankuilei(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Summon);
				if (t != null)
				{
					t._value = t._value * (1f + value / 100f);
					t._valueAddition = t._valueAddition * (1f + value / 100f);
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Summon);
				if (t != null)
				{
					t._chanceBase = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				// Both mana figures are zeroed and the cast type becomes Start. The rune value is
				// not used in this branch.
				skill._manaCost = 0;
				skill._manaCostBase = 0;
				skill._castType = SkillBase.SkillCastType.Start;
				break;
		}
	}

	/// <summary>
	/// All three colours act on the SummonWall cell. Red sets its chance, Yellow scales its
	/// strength, and Blue sets _additionParam.
	/// </summary>
	void EnhanceSkill_guqiang(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.SummonWall);
				if (t != null)
				{
					t._chanceBase = value;
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.SummonWall);
				if (t != null)
				{
					t._value = t._value * (1f + value/100f);
					t._valueAddition = t._valueAddition * (1f + value/100f);
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.SummonWall);
				if (t != null)
				{
					// The parameter is four times the rune value, so value 5 gives 20. Any earlier
					// parameter is overwritten.
					t._additionParam = value * 4f;
				}
				break;
		}
	}

	/// <summary>
	/// Red raises main damage, Yellow adds to the corpse-summon parameter, and Blue drops the
	/// direct damage in favour of a stronger corpse summon.
	/// </summary>
	void EnhanceSkill_xuerouboli(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Damage_main);
				if (t != null)
				{
					t._value = t._value * (1f + value / 100f);
					t._valueAddition = t._valueAddition * (1f + value / 100f);
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Summon_on_corpse);
				if (t != null)
				{
					// The rune value is added to _additionParam, not put in its place.
					t._additionParam += value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Damage_main);
				if (t != null)
				{
					// Blue switches the main damage cell off before boosting the corpse summon.
					// The description key changes only when the Summon_on_corpse cell exists.
					t._active = false;
				}
				t = FindSkillCellByType(skill, SkillCell.SkillType.Summon_on_corpse);
				if (t != null)
				{
					t._value = t._value * (1f + value / 100f);
					t._valueAddition = t._valueAddition * (1f + value / 100f);
					skill._desc = "skill_desc_xuerouboli_blue";
				}
				break;
		}
	}

	/// <summary>
	/// Red enables physical resistance reduction on attack, Yellow enables slowing on attack, and
	/// Blue enables poison enhancement. Each takes the rune value.
	/// </summary>
	void EnhanceSkill_fushi(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Attack_with_sub_phy_res);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Attack_with_sub_speed);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Enhance_poison);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
		}
	}

	/// <summary>
	/// Red enables summon damage, Yellow enables summon armor, and Blue enables mana cost
	/// reduction. All use the rune value.
	/// </summary>
	void EnhanceSkill_zhaohuanzhangwo(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_Summon_damage);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_Summon_armor);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Reduce_manacost);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
		}
	}

	/// <summary>
	/// Red enables a speed buffer, Yellow switches on Add_cp with the rune value as its chance, and
	/// Blue turns the main hit into Dark damage with a percentage boost.
	/// </summary>
	void EnhanceSkill_anyingdaji(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_speed_buffer_5);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_cp);
				if (t != null)
				{
					t._active = true;
					t._chanceBase = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Damage_main);
				if (t != null)
				{
					// Blue changes the element and raises damage together. Value 20 gives 1.2
					// times the original figures.
					t._damageType = SkillCell.DamageType.Dark;
					t._value = t._value * (1f + value / 100f);
					t._valueAddition = t._valueAddition * (1f + value / 100f);
					skill._desc = "skill_desc_anyingdaji_blue";
				}
				break;
		}
	}

	/// <summary>
	/// Red enables a crit chance buffer, Yellow lengthens the dodge buffer, and Blue enables a
	/// speed buffer with the rune value.
	/// </summary>
	void EnhanceSkill_yanwudan(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_Crit_chance_buffer);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_dodge_buffer);
				if (t != null)
				{
					// Yellow only adds to the duration and leaves _active as it was.
					t._durationBase += value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_speed_buffer);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
		}
	}

	/// <summary>
	/// Red raises main damage, while Yellow and Blue retype the main hit to ignore armor or dodge,
	/// storing the rune value in _additionParam.
	/// </summary>
	void EnhanceSkill_touxi(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Damage_main);
				if (t != null)
				{
					t._value = t._value * (1f + value / 100f);
					t._valueAddition = t._valueAddition * (1f + value / 100f);
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Damage_main);
				if (t != null)
				{
					t._skillType = SkillCell.SkillType.Damage_ignore_armor;
					t._additionParam = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Damage_main);
				if (t != null)
				{
					t._skillType = SkillCell.SkillType.Damage_ignore_dodge;
					t._additionParam = value;
				}
				break;
		}
	}

	/// <summary>
	/// Red switches on Add_cp_temp with the rune value as chance, Yellow retypes the main hit to
	/// add crit damage, and Blue switches on dot explosion.
	/// </summary>
	void EnhanceSkill_luanwu(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_cp_temp);
				if (t != null)
				{
					t._active = true;
					t._chanceBase = value;
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Damage_main);
				if (t != null)
				{
					t._skillType = SkillCell.SkillType.Damage_with_crit_damage;
					t._additionParam = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Explode_dot);
				if (t != null)
				{
					t._active = true;
				}
				break;
		}
	}

	/// <summary>
	/// Red enables slowing on attack, Yellow enables deep crit damage on kill, and Blue enables
	/// deep damage on kill tied to Cp. Each takes the rune value.
	/// </summary>
	void EnhanceSkill_anshabiaoji(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Attack_with_sub_speed);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_Crit_kill_deep_damage);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_Cp_kill_deep_damage);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
		}
	}

	/// <summary>
	/// Red enables crit damage with Cp, Yellow enables speed with Cp, and Blue adds to the Cp
	/// cell's value.
	/// </summary>
	void EnhanceSkill_lianjizhishen(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_Crit_damage_with_cp);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_Speed_with_cp);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Cp);
				if (t != null)
				{
					// Blue adds the rune value to the Cp cell's existing _value without changing
					// _active.
					t._value += value;
				}
				break;
		}
	}

	/// <summary>
	/// Red raises main damage, Yellow retypes the hit to grant EP on crit, and Blue retypes it to
	/// skip the mana cost on crit.
	/// </summary>
	void EnhanceSkill_shenshengzhenji(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Damage_main);
				if (t != null)
				{
					t._value = t._value * (1f + value / 100f);
					t._valueAddition = t._valueAddition * (1f + value / 100f);
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Damage_main);
				if (t != null)
				{
					t._skillType = SkillCell.SkillType.Damage_add_ep_when_crit;
					t._additionParam = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Damage_main);
				if (t != null)
				{
					// Blue changes only the type and stores no parameter, so the rune value is not
					// used in this branch.
					t._skillType = SkillCell.SkillType.Damage_no_manacost_when_crit;
				}
				break;
		}
	}

	/// <summary>
	/// Red enables mana on hit, Yellow enables crit on hit, and Blue switches on buff removal
	/// without setting a value.
	/// </summary>
	void EnhanceSkill_shenpan(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				{
					t = FindSkillCellByType(skill, SkillCell.SkillType.Add_mana_onhit_buffer);
					if (t != null)
					{
						t._active = true;
						t._value = value;
					}
				}
				break;
			case RuneStone.RuneType.Yellow:
				{
					t = FindSkillCellByType(skill, SkillCell.SkillType.Add_crit_onhit_buffer);
					if (t != null)
					{
						t._active = true;
						t._value = value;
					}
				}
				break;
			case RuneStone.RuneType.Blue:
				{
					t = FindSkillCellByType(skill, SkillCell.SkillType.Remove_buffer);
					if (t != null)
					{
						t._active = true;
					}
				}
				break;
		}
	}

	/// <summary>
	/// Red enables the heal-over-time cell, Yellow lengthens the missile shield, and Blue upgrades
	/// it to a shield against all damage.
	/// </summary>
	void EnhanceSkill_shengjiehudun(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				{
					t = FindSkillCellByType(skill, SkillCell.SkillType.Heal_dot);
					if (t != null)
					{
						t._active = true;
						t._value = value;
					}
				}
				break;
			case RuneStone.RuneType.Yellow:
				{
					t = FindSkillCellByType(skill, SkillCell.SkillType.Abs_Missile_Shield);
					if (t != null)
					{
						t._durationBase += value;
					}
				}
				break;
			case RuneStone.RuneType.Blue:
				{
					t = FindSkillCellByType(skill, SkillCell.SkillType.Abs_Missile_Shield);
					if (t != null)
					{
						// Retyping changes the missile shield cell into Abs_All_Shield, so later
						// lookups for Abs_Missile_Shield on this skill no longer find it.
						t._skillType = SkillCell.SkillType.Abs_All_Shield;
					}
					// The description key is set outside the null check and changes even when the
					// shield cell is absent.
					skill._desc = "skill_desc_shengjiehudun_blue";
				}
				break;
		}
	}

	/// <summary>
	/// Red strengthens the damage reduction, Yellow lengthens both the reduction and the Taunt, and
	/// Blue shortens both while setting a Taunt parameter.
	/// </summary>
	void EnhanceSkill_xisheng(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Reduce_all_damage);
				if (t != null)
				{
					t._value = t._value * (1f + value / 100f);
					t._valueAddition = t._valueAddition * (1f + value / 100f);
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Reduce_all_damage);
				if (t != null)
				{
					t._durationBase += value;
				}
				t = FindSkillCellByType(skill, SkillCell.SkillType.Taunt);
				if (t != null)
				{
					t._durationBase += value;
				}
				break;
			case RuneStone.RuneType.Blue:
				{
					t = FindSkillCellByType(skill, SkillCell.SkillType.Taunt);
					if (t != null)
					{
						// Blue writes a fixed 1 into the Taunt parameter and removes exactly 2
						// from each duration. For example, a duration of 3 becomes 1. The rune
						// value is not used in this branch.
						t._additionParam = 1;
						t._durationBase-=2f;
					}
					t = FindSkillCellByType(skill, SkillCell.SkillType.Reduce_all_damage);
					if (t != null)
					{
						t._durationBase-=2f;
					}
				}
				break;
		}
	}


	/// <summary>
	/// Red enables the holy enhancement, Yellow enables crit chance, and Blue enables the Vit cell.
	/// Each takes the rune value.
	/// </summary>
	void EnhanceSkill_shenshengnengliang(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				{
					t = FindSkillCellByType(skill, SkillCell.SkillType.Enhance_holy);
					if (t != null)
					{
						t._active = true;
						t._value = value;
					}
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Crit_chance);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Vit);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
		}
	}

	/// <summary>
	/// Red enables all-resistance, Yellow enables all-time reduction, and Blue enables both block
	/// chance and block amount with the same rune value.
	/// </summary>
	void EnhanceSkill_fangyudashi(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				{
					t = FindSkillCellByType(skill, SkillCell.SkillType.Res_all_percent);
					if (t != null)
					{
						t._active = true;
						t._value = value;
					}
				}
				break;
			case RuneStone.RuneType.Yellow:
				{
					t = FindSkillCellByType(skill, SkillCell.SkillType.Reduce_all_time);
					if (t != null)
					{
						t._active = true;
						t._value = value;
					}
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Block_chance);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				t = FindSkillCellByType(skill, SkillCell.SkillType.Block_amount_percent);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
		}
	}

	/// <summary>
	/// Red enables mana gain, Yellow switches on Sleep with the rune value as chance, and Blue
	/// spreads the hit to a small range at lower damage.
	/// </summary>
	void EnhanceSkill_jixian(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_mana);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Sleep);
				if (t != null)
				{
					t._active = true;
					t._chanceBase = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Damage_main);
				if (t != null)
				{
					t._targetType = SkillCell.TargetType.Enemy_small_range;
					t._value = t._value * (1f - value / 100f);
					t._valueAddition = t._valueAddition * (1f - value / 100f);
					skill._desc = "skill_desc_jixian_blue";
				}
				break;
		}
	}

	/// <summary>
	/// Red strengthens mana gain, Yellow strengthens the direct heal, and Blue turns both into
	/// three-turn effects over time with the same boost.
	/// </summary>
	void EnhanceSkill_linghunxuanlv(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_mana);
				if (t != null)
				{
					// Here the Add_mana cell is scaled but not switched on, so it must already be
					// active for the change to take effect.
					t._value = t._value * (1 + value/100f);
					t._valueAddition = t._valueAddition * (1f + value/100f);
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Heal);
				if (t != null)
				{
					t._value = t._value * (1 + value/100f);
					t._valueAddition = t._valueAddition * (1f + value/100f);
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Heal);
				if (t != null)
				{
					// The Heal cell becomes Heal_dot and its duration is set to 3 instead of being
					// added to. The next lookup searches for a different type, so this retype does
					// not affect it.
					t._skillType = SkillCell.SkillType.Heal_dot;
					t._value = t._value * (1 + value/100f);
					t._valueAddition = t._valueAddition * (1f + value/100f);
					t._durationBase = 3;
				}
				// Add_mana gets the same treatment as Heal. Value 20 on a _value of 10 gives an
				// Add_mana_dot of 12 lasting 3.
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_mana);
				if (t != null)
				{
					t._skillType = SkillCell.SkillType.Add_mana_dot;
					t._value = t._value * (1 + value/100f);
					t._valueAddition = t._valueAddition * (1f + value/100f);
					t._durationBase = 3;
				}
				break;
		}
	}

	/// <summary>
	/// Red enables action reduction, Yellow enables an all-resistance debuff, and Blue applies the
	/// damage debuff to every enemy at reduced strength.
	/// </summary>
	void EnhanceSkill_poxiezhenhun(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Sub_act);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Sub_all_res_buffer);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Sub_damage_buffer);
				if (t != null)
				{
					t._targetType = SkillCell.TargetType.Enemy_all;
					// The reach becomes Enemy_all while the debuff weakens by the rune percentage.
					// Value 40 keeps 0.6 of it.
					t._value = t._value * (1f - value / 100f);
					t._valueAddition = t._valueAddition * (1f - value / 100f);
					skill._desc = "skill_desc_poxiezhenhun_blue";
				}
				break;
		}
	}

	/// <summary>
	/// Red enables a speed buffer, Yellow enables a block chance buffer, and Blue enables double
	/// damage at low HP. Each takes the rune value.
	/// </summary>
	void EnhanceSkill_yongmengzhange(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_speed_buffer);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_Block_chance_buffer);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Double_damage_low_hp_buffer);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
		}
	}

	/// <summary>
	/// Red enables duration reduction, Yellow enables mana cost reduction, and Blue makes the
	/// damage aura reach a range of allies.
	/// </summary>
	void EnhanceSkill_shouhuzhange(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Reduce_all_time_Lightring);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Reduce_manacost_Lightring);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_damage_Lightring);
				if (t != null)
				{
					// Only the target type and description change; the aura's strength is left as
					// built, and the rune value is not used.
					t._targetType = SkillCell.TargetType.Friend_range;
					skill._desc = "skill_desc_shouhuzhange_blue";
				}
				break;
		}
	}

	/// <summary>
	/// Red enables Magic_find, Yellow enables global experience, and Blue adds to the slowing
	/// cell's chance.
	/// </summary>
	void EnhanceSkill_anfuqu(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Magic_find);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Global_exp);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Attack_with_sub_speed);
				if (t != null)
				{
					// Blue adds to the existing chance without switching the cell on.
					t._chanceBase += value;
				}
				break;
		}
	}

	/// <summary>
	/// Red turns the main hit into a chance-based repeat hit, Yellow switches on Blind with the
	/// rune value as chance, and Blue makes the hit Fire damage with a percentage boost.
	/// </summary>
	void EnhanceSkill_sheji(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Damage_main);
				if (t != null)
				{
					t._skillType = SkillCell.SkillType.Damage_times;
					t._chanceBase = value;
					t._additionParam = 2f;
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Blind);
				if (t != null)
				{
					t._active = true;
					t._chanceBase = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Damage_main);
				if (t != null)
				{
					t._damageType = SkillCell.DamageType.Fire;
					t._value = t._value * (1f + value / 100f);
					t._valueAddition = t._valueAddition * (1f + value / 100f);
					skill._desc = "skill_desc_sheji_blue";
				}
				break;
		}
	}

	/// <summary>
	/// Red fills Burn from the main damage, Yellow retypes the hit to always crit, and Blue gives
	/// two actions at a higher mana cost.
	/// </summary>
	void EnhanceSkill_zhimingsheji(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				{
					SkillCell dmgSkill = FindSkillCellByType(skill, SkillCell.SkillType.Damage_main);
					t = FindSkillCellByType(skill, SkillCell.SkillType.Burn);
					if (t != null)
					{
						t._active = true;
						// Burn strength is a share of the main damage. Value 30 on a _value of 100
						// gives 30.
						t._value = dmgSkill._value * (value/100f);
						t._valueAddition = dmgSkill._valueAddition * (value/100f);
					}
				}
				break;
			case RuneStone.RuneType.Yellow:
				{
					t = FindSkillCellByType(skill, SkillCell.SkillType.Damage_main);
					if (t != null)
					{
						t._skillType = SkillCell.SkillType.Damage_with_must_crit;
						t._additionParam = value;
					}
				}
				break;
			case RuneStone.RuneType.Blue:
				// Action count is set to 2 while both mana figures rise by the rune percentage:
				// value 50 gives 1.5 times the cost.
				skill._actionCount = 2;
				skill._manaCost = skill._manaCost * (1f + value / 100f);
				skill._manaCostBase = skill._manaCostBase * (1f + value / 100f);
				break;
		}
	}

	/// <summary>
	/// Red enables extra action, Yellow enables a dodge buffer, and Blue cuts mana cost by the rune
	/// percentage.
	/// </summary>
	void EnhanceSkill_xuli(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_act);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_dodge_buffer);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				// Value 25 leaves 0.75 of both _manaCost and _manaCostBase.
				skill._manaCost = skill._manaCost * (1f - value / 100f);
				skill._manaCostBase = skill._manaCostBase * (1f - value / 100f);
				break;
		}
	}

	/// <summary>
	/// Red raises main damage, Yellow lowers the EP cost by the truncated rune value, and Blue
	/// moves all damage into a stronger Burn.
	/// </summary>
	void EnhanceSkill_zhiyuxi(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Damage_main);
				if (t != null)
				{
					t._value = t._value * (1f + value / 100f);
					t._valueAddition = t._valueAddition * (1f + value / 100f);
				}
				break;
			case RuneStone.RuneType.Yellow:
				{
					skill._epCost -= (int)value;
				}
				break;
			case RuneStone.RuneType.Blue:
				{
					t = FindSkillCellByType(skill, SkillCell.SkillType.Damage_main);
					if (t != null)
					{
						// Direct damage is zeroed first. Burn is then scaled from its own stored
						// figures, not from the zeroed damage, so this order does not change the
						// Burn result.
						t._value = 0f;
						t._valueAddition = 0;
					}
					t = FindSkillCellByType(skill, SkillCell.SkillType.Burn);
					if (t != null)
					{
						t._value = t._value * (1f + value / 100f);
						t._valueAddition = t._valueAddition * (1f + value / 100f);
					}
				}
				break;
		}
	}

	/// <summary>
	/// Red enables longer burning, Yellow enables fire resistance, and Blue switches on
	/// Burn_can_crit without a value.
	/// </summary>
	void EnhanceSkill_liaoyuan(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_burn_time);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Res_fire_percent);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Burn_can_crit);
				if (t != null)
				{
					t._active = true;
				}
				break;
		}
	}

	/// <summary>
	/// Red enables energy on kill, Yellow enables energy on both dodge and block with the same rune
	/// value, and Blue strengthens distance-based damage.
	/// </summary>
	void EnhanceSkill_juji(SkillBase skill, CharControl self){
		int idx = skill._currentRuneStone._level;
		float value = skill._currentRuneStone.GetCurrentValue();

		SkillCell t = null;
		switch (skill._currentRuneStone._type)
		{
			case RuneStone.RuneType.Red:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_Energy_when_kill);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Yellow:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_Energy_when_dodge);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_Energy_when_block);
				if (t != null)
				{
					t._active = true;
					t._value = value;
				}
				break;
			case RuneStone.RuneType.Blue:
				t = FindSkillCellByType(skill, SkillCell.SkillType.Add_Damage_with_distance);
				if (t != null)
				{
					// Blue scales the existing cell without switching it on. Value 20 gives 1.2
					// times both figures.
					t._value = t._value * (1f + value / 100f);
					t._valueAddition = t._valueAddition * (1f + value / 100f);
				}
				break;
		}
	}

	/// <summary>
	/// Walks _cells in order and returns the cell that is the index-th match for the type, counting
	/// from zero, or null when fewer matches exist. For example, with cells [Heal, Damage, Heal]
	/// and index 1, the third cell is returned. An empty cell list also returns null.
	/// </summary>
	SkillCell FindSkillCellByType(SkillBase skill, SkillCell.SkillType type, int index=0)
	{
		// p counts only cells whose type matches, so cells of other types in between do not shift
		// the index.
		int p = 0;
		foreach (var cell in skill._cells)
		{
			if (cell._skillType == type)
			{
				if (index == p)
				{
					return cell;
				}
				// The count advances only after a matching cell fails the index test, so index 0
				// returns the very first match.
				p++;
			}
		}
		return null;
	}
}

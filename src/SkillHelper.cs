	/*
	 * Runs the skill side of battles. It folds passive skill cells into a character's
	 * CharAttribute, plays active skills as coroutines, resolves each hit through a long damage
	 * pipeline, and applies timed buffers, lightrings and global buffers, plus pet and Hufu
	 * triggers. An active cast flows CastActiveSkill → CalculationSkillTarget →
	 * CalculationActiveSkill → a Check* helper such as CheckDamage. Most HP changes made here pass
	 * through SetHp, which holds the heal-block, sleep, HealSeed and death rules. State is shared
	 * through singletons: BattleControl.Instance._all_Chars_dic maps grid positions to characters,
	 * and GlobalSkillManager, PetManager and HuFuManager supply side-wide effects. CheckSkillCost
	 * gates a cast, and SkillCost and SkillCostAfterCast charge it.
	 */
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using System.Collections;

	/// <summary>
	/// Keeps no battle state of its own. Every method reads and writes the CharControl,
	/// CharAttribute and buffer-manager objects passed in or found through BattleControl, so one
	/// instance serves every character on both sides.
	/// </summary>
	public class SkillHelper
	{	
		#region 单例
		static SkillHelper instance;		
		public SkillHelper ()
		{
		}
		
		/// <summary>
		/// Lazily creates the shared instance on first read. The constructor is public, so a
		/// separately built SkillHelper behaves the same, because methods keep no instance state
		/// besides _allHeroSkillName.
		/// </summary>
		public static SkillHelper Instance
		{
			get
			{
				if (instance == null)
				{						
					instance = new SkillHelper ();
				}
				return instance;
			}
		}		
		#endregion
		

        static Dictionary<string, int> skillSoundDic = new Dictionary<string, int>(); 		

        /// <summary>
        /// Skill name keys, grouped by blank lines. They have the same form as SkillBase._name,
        /// which CalculationSkillActionCount compares against skill_name_luanwu.
        /// </summary>
        public string[] _allHeroSkillName = new string[]{ 
            "skill_name_mofafeidan",
            "skill_name_hanbingjian",
            "skill_name_hanbinghudun",
            "skill_name_baofengxue",
            "skill_name_suibing",
            "skill_name_hanbingzhangwo",
            "skill_name_gumao",
            "skill_name_zhaohuankuilei",
            "skill_name_guqiang",
            "skill_name_xuerouboli",
            "skill_name_fushi",
            "skill_name_zhaohuanzhangwo",
            "skill_name_chengji",
            "skill_name_zhiliaoshu",
            "skill_name_shengguangshu",
            "skill_name_shenshengxinxing",
            "skill_name_zhiliaodashi",
            "skill_name_tianshibilei",
            "skill_name_xieci",
            
            "skill_name_yongqidaji",
            "skill_name_wuweidaji",
            "skill_name_zhendiji",
            "skill_name_yongzheyizhi",
            "skill_name_yongzhexuetong",
            "skill_name_anyingdaji",
            "skill_name_yanwudan",
            "skill_name_touxi",
            "skill_name_luanwu",
            "skill_name_anshabiaoji",
            "skill_name_lianjizhishen",
            "skill_name_shenshengzhenji",
            "skill_name_shenpan",
            "skill_name_shengjiehudun",
            "skill_name_xisheng",
            "skill_name_shenshengnengliang",
            "skill_name_fangyudashi",
            "skill_name_jixian",
            "skill_name_linghunxuanlv",
            "skill_name_poxiezhenhun",
            "skill_name_yongmengzhange",
            "skill_name_shouhuzhange",
            "skill_name_anfuqu",
            "skill_name_sheji",
            "skill_name_zhimingsheji",
            "skill_name_xuli",
            "skill_name_zhiyuxi",
            "skill_name_liaoyuan",

            "skill_name_juji",
            "skill_name_shouge",
            "skill_name_hudun",
            "skill_name_zhanren",
            "skill_name_baolei",
            "skill_name_tuji",

            "skill_name_zhongji",
            "skill_name_aoshuchongji",
            "skill_name_jinmojiejie",
            "skill_name_mobaoshu",
            "skill_name_qusan",
            "skill_name_fashujingtong",
            "skill_name_aoshudashi",
            "skill_name_caita",
            "skill_name_leishenzhichui",
            "skill_name_leitinglianyu",
            "skill_name_fengbaojiejie",
            "skill_name_shenfa",
            "skill_name_jiejienengliang",

        };
		
		/// <summary>
		/// Level-dependent constant for the armor formula armor / (armor + level * ratio). Up to
		/// level 80 the ratio is 20; above that it grows by 3 per level. Level 90 gives 20 + 10 * 3
		/// = 50, so the level term in the denominator is 90 * 50 = 4500.
		/// </summary>
		float GetArmorRatio (int level)
		{		
			if (level <= 80) {
				return 20;
			}
			return 20 + (level - 80) * 3;
		}
		/// <summary>
		/// Resistance counterpart of GetArmorRatio. It ignores the level and returns 2, so resist /
		/// (resist + level * 2) halves damage when resistance is twice the attacker level: resist
		/// 40 at level 20 gives 40 / 80 = 0.5.
		/// </summary>
		float GetresRatio (int level)
		{
			return 2;
		}

        /// <summary>
        /// Number of actions a skill performs. Every skill uses its configured _actionCount except
        /// skill_name_luanwu, whose count is the caster's current _cp. A caster holding 5 cp
        /// performs 5 actions, and one holding 0 cp performs none.
        /// </summary>
        public int CalculationSkillActionCount(SkillBase skill, CharControl self)
		{
			int n = skill._actionCount;
			if (skill._name == "skill_name_luanwu") {
				n = self._charState._cp;
			}
			return n;
		}

        /// <summary>
        /// For skill_name_luanwu the duration follows the action count at 0.2 seconds per action: 5
        /// cp gives 5 * 0.2 = 1.0. Other skills keep their configured _actionDuration.
        /// </summary>
        public float CalculationSkillActionDuration(SkillBase skill, CharControl self)
		{
			float n = skill._actionDuration;
			if (skill._name == "skill_name_luanwu") {
				int _actionCount = CalculationSkillActionCount(skill, self);
				n = _actionCount * 0.2f;
			}
			return n;
		}

        /// <summary>
        /// Passes every skill in the list, in order, to RuneStoneManager for rune-stone enhancement
        /// on this character. The private overload below only forwards a single skill.
        /// </summary>
        public void CalculationEnhanceSkill(List<SkillBase> skillList, CharControl self)
		{
			for (int i = 0; i < skillList.Count; i++) {
				SkillBase skill = skillList[i];				
				CalculationEnhanceSkill(skill, self);			
			}
		}

        void CalculationEnhanceSkill(SkillBase skill, CharControl self)
        {
            RuneStoneManager.Instance.CalculationEnhanceSkill(skill, self);
        }

        /// <summary>
        /// Applies the percentage-based passive cells to an attribute set. A skill counts only when
        /// it is Passive and its effective level, _currentLevel plus _tempLevel, is above zero.
        /// _tempLevel is read as the last CalculationPassiveSkill(List, CharControl) pass left it,
        /// so that pass comes first when both are used.
        /// </summary>
        public void CalculationPassiveSkillAddition(List<SkillBase> skillList, CharAttribute charAttribute)
        {
            int i = 0;
            SkillBase skill;
            for (i = 0; i < skillList.Count; i++)
            {
                skill = skillList[i];
                if (skill._castType == SkillBase.SkillCastType.Passive && skill._currentLevel + skill._tempLevel > 0)
                {
                    CalculationPassiveSkillAddition(charAttribute, skill);
                }
            }
        }

        /// <summary>
        /// Handles only the percent types. Each one scales the value already in charAttribute, so
        /// the result depends on flat bonuses and earlier cells already applied. Inactive cells are
        /// skipped, and every other skill type falls through without effect.
        /// </summary>
        public void CalculationPassiveSkillAddition(CharAttribute charAttribute, SkillBase skill)
        {
            for (int j = 0; j < skill._cells.Count; j++)
            {
                SkillCell skillCell = skill._cells[j];
                if (!skillCell._active)
                {
                    continue;
                }
                float value = skill.GetCurrentValue(skillCell);
                float duration = skill.GetCurrentDuration(skillCell);
                float chance = skill.GetCurrentChance(skillCell);
                switch (skillCell._skillType)
                {
                    case SkillCell.SkillType.Res_all_percent:
                        {
                            // Each resistance is multiplied by (1 + value / 100): Fire_res 40 with
                            // value 25 becomes 40 * 1.25 = 50. A resistance of 0 stays 0 whatever
                            // the value.
                            charAttribute.Arcane_res = charAttribute.Arcane_res * (1 + value / 100);
                            charAttribute.Cold_res = charAttribute.Cold_res * (1 + value / 100);
                            charAttribute.Dark_res = charAttribute.Dark_res * (1 + value / 100);
                            charAttribute.Fire_res = charAttribute.Fire_res * (1 + value / 100);
                            charAttribute.Holy_res = charAttribute.Holy_res * (1 + value / 100);
                            charAttribute.Lighting_res = charAttribute.Lighting_res * (1 + value / 100);
                            charAttribute.Phy_res = charAttribute.Phy_res * (1 + value / 100);
                            charAttribute.Poison_res = charAttribute.Poison_res * (1 + value / 100);
                        }
                        break;
                    case SkillCell.SkillType.Res_fire_percent:
                        {
                            charAttribute.Fire_res = charAttribute.Fire_res * (1 + value / 100);
                        }
                        break;
                    case SkillCell.SkillType.Damage_percent:
                        {
                            // Percent increase of the current base damage: _damage 100 with value
                            // 10 becomes 110. The armor case below uses the same form.
                            charAttribute._damage += charAttribute._damage * value / 100;
                        }
                        break;
                    case SkillCell.SkillType.Armor_percent:
                        {
                            charAttribute._armor += charAttribute._armor * value / 100;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Sets each skill's _tempLevel, then applies passive cells for every Passive skill whose
        /// effective level ends above zero. A name found in _enhanceSkill replaces _tempLevel.
        /// Otherwise the All_Skill bonus is added on top of whatever _tempLevel already held.
        /// </summary>
        public void CalculationPassiveSkill(List<SkillBase> skillList, CharControl self)
		{
			CharAttribute charAttribute = self._charAttribute;
			int i = 0;
			SkillBase skill;
			//被动技能
			for (i = 0; i < skillList.Count; i++) {
				skill = skillList [i];
				if (charAttribute._enhanceSkill.ContainsKey(skill._name)) {
					skill._tempLevel = charAttribute._enhanceSkill[skill._name];
				}
				// All_Skill is truncated toward zero by the int cast, so 2.7 adds 2 levels.
				skill._tempLevel += (int)charAttribute.All_Skill;
				if (skill._castType == SkillBase.SkillCastType.Passive && skill._currentLevel + skill._tempLevel > 0) {
					CalculationPassiveSkill (skill, self);
				}
			}
		}

        /// <summary>
        /// Applies the additive passive cell types of one skill to self._charAttribute. Most cases
        /// add the value to one attribute; some truncate it to int, and a few scale the current
        /// attribute. The Attack_with_*, Resurrect_self and Dead_explode cases store
        /// AdditionAttribute entries that hit and death logic read later. Types not listed,
        /// including the percent types, are ignored.
        /// </summary>
        public void CalculationPassiveSkill(SkillBase skill, CharControl self)
		{
			CharAttribute charAttribute = self._charAttribute;

			for (int j = 0; j < skill._cells.Count; j++) {
				SkillCell skillCell = skill._cells [j];
				// Inactive cells contribute nothing. Value, duration and chance come from the
				// skill's current level through SkillBase.
				if (!skillCell._active) {
					continue;
				}

				float value = skill.GetCurrentValue (skillCell);				
				float duration = skill.GetCurrentDuration (skillCell);
				float chance = skill.GetCurrentChance (skillCell);

				switch (skillCell._skillType) {
					case SkillCell.SkillType.Ignore_Cold_res: {
						charAttribute.Ignore_Cold_res += value;
						break;
					}
					case SkillCell.SkillType.Ignore_Arcane_res: {
						charAttribute.Ignore_Arcane_res += value;
						break;
					}
					case SkillCell.SkillType.Ignore_Lighting_res: {
						charAttribute.Ignore_Lighting_res += value;
						break;
					}
					case SkillCell.SkillType.Ignore_Armor: {
						charAttribute.Ignore_armor += value;
						break;
					}
					case SkillCell.SkillType.Ignore_Dodge: {
						charAttribute.Ignore_dodge += value;
						break;
					}
					case SkillCell.SkillType.Add_Summon_life: {
						charAttribute.Add_Summon_life += value;
						break;
					}
					case SkillCell.SkillType.Add_Summon_damage: {
						charAttribute.Add_Summon_damage += value;
						break;
					}					
					case SkillCell.SkillType.Add_Summon_armor: {
						charAttribute.Add_Summon_armor += value;
						break;
					}
					case SkillCell.SkillType.Add_Heal: {
						charAttribute.Add_Heal += value;
						break;
					}
					case SkillCell.SkillType.Add_Being_Healed: {
						charAttribute.Add_Being_Healed += value;
						break;
					}
					case SkillCell.SkillType.Add_Heal_dot: {
						charAttribute.Add_Heal_dot += value;
						break;
					}
					case SkillCell.SkillType.Cp: {
						// The int cast drops fractions, so value 1.9 raises MaxCp by 1. The
						// Reduce_* and Enhance_player cases below truncate the same way.
						charAttribute.MaxCp += (int)value;
						break;
					}
					case SkillCell.SkillType.Reduce_melee: {
						charAttribute.Reduce_melee += (int)value;
						break;
					}
					case SkillCell.SkillType.Reduce_missile: {
						charAttribute.Reduce_missile += (int)value;
						break;
					}
					case SkillCell.SkillType.Reduce_damage: {
						charAttribute.Reduce_damage += (int)value;
						break;
					}
					case SkillCell.SkillType.Enhance_player: {
						charAttribute.Enhance_player += (int)value;
						break;
					}
					case SkillCell.SkillType.Reduce_manacost: {
						charAttribute.Reduce_manacost += (int)value;
						break;
					}
					case SkillCell.SkillType.Poison_damage: {
						charAttribute.Poison_damage += value;
						break;
					}
					case SkillCell.SkillType.Life_percent: {
						// Life_percent compounds once it is positive instead of adding: 20 then
						// value 10 gives (120 * 110 / 100) - 100 = 32. At zero or below the value
						// is simply added, so 0 then 10 gives 10.
						if (charAttribute.Life_percent > 0) {
							charAttribute.Life_percent = (100 + charAttribute.Life_percent) * (100 + value) / 100 - 100;
						} else {
							charAttribute.Life_percent += value;
						}
						break;
					}
					case SkillCell.SkillType.Mana_percent: {
						charAttribute.Mana_percent += value;
						break;
					}					
					case SkillCell.SkillType.Life_regen_pecent: {
						// Adds a share of the current Life as flat regeneration, so Life must
						// already hold its final value: Life 1000 with value 2 adds 20.
						charAttribute.Life_regen += charAttribute.Life * value / 100;
						break;
					}
					case SkillCell.SkillType.Life_regen: {
						charAttribute.Life_regen += value;
						break;
					}
					case SkillCell.SkillType.Life_kill_percent: {
						charAttribute.Life_kill_percent += value;
						break;
					}
					case SkillCell.SkillType.Life_under_attack_percent: {
						charAttribute.Life_under_hit_percent += value;
						break;
					}					
					case SkillCell.SkillType.Crit_chance: {
						charAttribute.Crit_chance += value;
						break;
					}					
					case SkillCell.SkillType.Crit_damage: {
						charAttribute.Crit_damage += value;
						break;
					}					
					case SkillCell.SkillType.Add_speed: {
						charAttribute.Speed += value;
						break;
					}					
					case SkillCell.SkillType.Block_chance: {
						charAttribute.Block_chance += value;
						break;
					}					
					case SkillCell.SkillType.Block_amount: {
						charAttribute.Block_amount += value;
						break;
					}
					case SkillCell.SkillType.Block_amount_percent: {
						// Scales the Block_amount already present, so a flat Block_amount cell
						// later in the same loop is not scaled: 50 with value 20 becomes 60.
						charAttribute.Block_amount += charAttribute.Block_amount * value / 100;
						break;
					}
					
					case SkillCell.SkillType.Ignore_Taunt: {
						// Only sets the flag; no case here clears it. CalculationSkillTarget reads
						// it to skip taunt redirection for this caster.
						charAttribute.Ignore_Taunt = true;						
						break;
					}

					case SkillCell.SkillType.Enhance_fire: {						
						charAttribute.Enhance_fire += value;
						break;
					}
					case SkillCell.SkillType.Enhance_holy: {						
						charAttribute.Enhance_holy += value;
						break;
					}
					case SkillCell.SkillType.Enhance_cold: {						
						charAttribute.Enhance_cold += value;
						break;
					}
					case SkillCell.SkillType.Enhance_dark: {						
						charAttribute.Enhance_dark += value;
						break;
					}
					case SkillCell.SkillType.Enhance_poison: {						
						charAttribute.Enhance_poison += value;
						break;
					}
					case SkillCell.SkillType.Enhance_phy: {						
						charAttribute.Enhance_phy += value;
						break;
					}
					case SkillCell.SkillType.Enhance_arcane: {						
						charAttribute.Enhance_arcane += value;
						break;
					}
					case SkillCell.SkillType.Thorns: {						
						charAttribute.Thorns += value;
						break;
					}
					case SkillCell.SkillType.Str: {						
						// Str, Dex, Int and Vit grow by a percent of their current value, so two
						// cells of 10 compound: 100 → 110 → 121.
						charAttribute.Str += charAttribute.Str * value / 100;
						break;
					}
					case SkillCell.SkillType.Dex: {						
						charAttribute.Dex += charAttribute.Dex * value / 100;
						break;
					}		
					case SkillCell.SkillType.Int: {						
						charAttribute.Int += charAttribute.Int * value / 100;
						break;
					}
					case SkillCell.SkillType.Vit: {						
						charAttribute.Vit += charAttribute.Vit * value / 100;
						break;
					}
					case SkillCell.SkillType.Res_all: {
						// Flat bonus to all eight resistances. Res_all_percent in
						// CalculationPassiveSkillAddition scales them instead.
						charAttribute.Arcane_res += value;
						charAttribute.Cold_res += value;
						charAttribute.Dark_res += value;
						charAttribute.Fire_res += value;
						charAttribute.Holy_res += value;
						charAttribute.Lighting_res += value;
						charAttribute.Phy_res += value;
						charAttribute.Poison_res += value;
						break;
					}
					case SkillCell.SkillType.Reduce_all_time: {
						// Six control durations get the full value, while Blind and Noheal get
						// half: value 20 adds 20 to each of the six and 10 to the last two. The
						// status helpers treat a reduce time of 100 or more as immunity.
						charAttribute.Stun_reduce_time += value;
                        charAttribute.Sleep_reduce_time += value;
                        charAttribute.Chill_reduce_time += value;
                        charAttribute.Freeze_reduce_time += value;
                        charAttribute.Silence_reduce_time += value;
                        charAttribute.Stone_reduce_time += value;
                        charAttribute.Blind_reduce_time += value / 2;
                        charAttribute.Noheal_reduce_time += value / 2;
						break;
					}
					case SkillCell.SkillType.Thorns_all: {
						charAttribute.Thorns_all += value;
						break;
					}
					case SkillCell.SkillType.Add_Crit_chance_to_cold_target: {
						charAttribute.Add_Crit_chance_to_cold_target += value;
						break;
					}
					case SkillCell.SkillType.Add_Crit_damage_to_cold_target: {
						charAttribute.Add_Crit_damage_to_cold_target += value;
						break;
					}
					case SkillCell.SkillType.Add_Damage_with_cp: {
						charAttribute.Add_Damage_with_cp += value;
						break;
					}
					case SkillCell.SkillType.Add_Speed_with_cp: {
						charAttribute.Add_Speed_with_cp += value;
						break;
					}
					case SkillCell.SkillType.Add_Crit_damage_with_cp: {
						charAttribute.Add_Crit_damage_with_cp += value;
						break;
					}
					case SkillCell.SkillType.Add_Damage_with_distance: {
						charAttribute.Add_Damage_with_distance += value;
						break;
					}
					case SkillCell.SkillType.Infect_cold: {
						charAttribute.Infect_cold += value;
						break;
					}
					case SkillCell.SkillType.Infect_damage: {
						charAttribute.Infect_damage += value;
						break;
					}
					
					case SkillCell.SkillType.Attack_with_deep_damage: {
						// Stores an on-hit proc under a fixed key. CheckUnderAttack rolls its
						// _chance on each hit and applies a debuff with _value and _duration.
						// Dictionary.Add requires the key to be absent, so each key can be stored
						// only once per attribute set.
						AdditionAttribute add = new AdditionAttribute();
						add.key = "Deep_damage";
						add._value = value;
						add._duration = duration;
						add._chance = chance;
						charAttribute._additionAttribute.Add(add.key, add);
						break;
					}
					case SkillCell.SkillType.Attack_with_sub_speed: {
						AdditionAttribute add = new AdditionAttribute();
						add.key = "Sub_speed";
						add._value = value;
						add._duration = duration;
						add._chance = chance;
						charAttribute._additionAttribute.Add(add.key, add);
						break;
					}
					case SkillCell.SkillType.Attack_with_sub_damage: {
						AdditionAttribute add = new AdditionAttribute();
						add.key = "Sub_damage";
						add._value = value;
						add._duration = duration;
						add._chance = chance;
						charAttribute._additionAttribute.Add(add.key, add);
						break;
					}
					case SkillCell.SkillType.Attack_with_sub_armor: {
						AdditionAttribute add = new AdditionAttribute();
						add.key = "Sub_armor";
						add._value = value;
						add._duration = duration;
						add._chance = chance;
						charAttribute._additionAttribute.Add(add.key, add);
						break;
					}
					case SkillCell.SkillType.Attack_with_sub_phy_res: {
						AdditionAttribute add = new AdditionAttribute();
						add.key = "Sub_phy_res";
						add._value = value;
						add._duration = duration;
						add._chance = chance;
						charAttribute._additionAttribute.Add(add.key, add);
						break;
					}
					
					case SkillCell.SkillType.Resurrect_self: {
						// Death-trigger entries carry no duration. SetHp reads Resurrect_self to
						// revive at _value percent of Life, and Dead_explode to hit opposing
						// characters for _value percent of the dead character's Life.
						AdditionAttribute add = new AdditionAttribute();
						add.key = "Resurrect_self";
						add._value = value;
						add._chance = chance;
						charAttribute._additionAttribute.Add(add.key, add);
						break;
					}
					case SkillCell.SkillType.Dead_explode: {
						AdditionAttribute add = new AdditionAttribute();
						add.key = "Dead_explode";
						add._value = value;
						add._chance = chance;
						charAttribute._additionAttribute.Add(add.key, add);
						break;
					}
					
					case SkillCell.SkillType.Freeze_with_Cold_burn: {
						charAttribute.Freeze_with_Cold_burn += value;
						break;
					}
					case SkillCell.SkillType.Freeze_with_Suibing: {
						charAttribute.Freeze_with_Suibing += value;
						break;
					}
					
					case SkillCell.SkillType.Add_damage_to_debuffer_target: {
						charAttribute.Add_damage_to_debuffer_target += value;
						break;
					}
					case SkillCell.SkillType.Add_damage_to_high_life: {
						charAttribute.Add_damage_to_high_life += value;
						break;
					}
					case SkillCell.SkillType.Add_Crit_kill_deep_damage: {
						charAttribute.Add_Crit_kill_deep_damage += value;
						break;
					}
					case SkillCell.SkillType.Add_Cp_kill_deep_damage: {
						charAttribute.Add_Cp_kill_deep_damage += value;
						break;
					}
					
					case SkillCell.SkillType.Refresh_buffer_with_heal: {
						// Stores the cell's chance, not its value. CheckHeal rolls against it to
						// refresh the healed target's buffers.
						charAttribute.Refresh_buffer_with_heal += chance;
						break;
					}
					
					case SkillCell.SkillType.Add_burn_time: {
						charAttribute.Add_burn_time += value;
						break;
					}
					case SkillCell.SkillType.Burn_can_crit: {
						charAttribute.Burn_can_crit = true;
						break;
					}
					case SkillCell.SkillType.Add_Energy_when_kill: {
						charAttribute.Add_Energy_when_kill += value;
						break;
					}
					case SkillCell.SkillType.Add_Energy_when_block: {
						charAttribute.Add_Energy_when_block += value;
						break;
					}
					
					case SkillCell.SkillType.Add_Energy_when_dodge: {
						charAttribute.Add_Energy_when_dodge += value;
						break;
					}
					case SkillCell.SkillType.Magic_find: {
						charAttribute.Magic_find += value;
						break;
					}
					case SkillCell.SkillType.Global_exp: {
						// The only case that acts outside the character's attributes:
						// GlobalSkillManager receives the value under the key "Exp" together with
						// the owning character.
						GlobalSkillManager.Instance.AddByKey ("Exp", value, self);
						break;
					}
					
					case SkillCell.SkillType.Mana_shield: {
						charAttribute.Mana_shield += value;
						break;
					}

					case SkillCell.SkillType.Add_Crit_with_shield: {
						charAttribute.Add_Crit_with_shield += value;
						break;
					}

					case SkillCell.SkillType.Reduce_damage_with_shield: {
						charAttribute.Reduce_damage_with_shield += value;
						break;
					}

					case SkillCell.SkillType.Real_death: {
						charAttribute.Real_death = true;
						break;
					}

					case SkillCell.SkillType.Add_Mana_when_crit: {
						charAttribute.Add_Mana_when_crit += value;
						break;
					}

					case SkillCell.SkillType.Add_damage_with_jiejie: {
						charAttribute.Add_damage_with_jiejie += value;
						break;
					}

					case SkillCell.SkillType.Add_crit_with_jiejie: {
						charAttribute.Add_crit_with_jiejie += value;
						break;
					}

					case SkillCell.SkillType.Add_speed_with_jiejie: {
						charAttribute.Add_speed_with_jiejie += value;
						break;
					}

					case SkillCell.SkillType.Reduce_damage_with_jiejie: {
						charAttribute.Reduce_damage_with_jiejie += value;
						break;
					}

					case SkillCell.SkillType.FrozenToChillTarget: {
						charAttribute.FrozenToChillTarget += value;
						break;
					}

					case SkillCell.SkillType.Add_damage_low_hp: {
						charAttribute.Add_damage_low_hp += value;
						break;
					}		

					// Active-only types such as Damage_main reach here and change nothing.
					default:{
						break;
					}	
				}	
			}

		}
		
		/// <summary>
		/// Coroutine that plays one active skill. For each active cell it plays sounds, picks
		/// targets, moves the caster on the first cell, spawns effects and waits for them, then
		/// applies the cell to every target. Cells run one after another, so a later cell sees the
		/// HP and buffers changed by earlier ones.
		/// </summary>
		public IEnumerator CastActiveSkill (SkillBase skill,CharControl self)
		{
			List<CharControl> targets = null;
			for (int i = 0; i < skill._cells.Count; i++) {
				SkillCell cell = skill._cells [i];
				if (!cell._active) {
					continue;
				}

				// While the caster has BF_Silence, only cell 0 runs and every later cell is
				// skipped.
				if (self._bufferManager._battleBuffer.ContainsKey("BF_Silence") && i > 0) {
					continue;
				}

                if (cell.skillSound != null)
                {
                    SoundManager.Instance.PlaySound(cell.skillSound, cell.skillSoundDelay);
                }
				
				//find target
				if (cell._targetType != SkillCell.TargetType.Self) {
					// A cell whose target type is Self does not refresh targets. It acts on the
					// list chosen by the previous cell, or on nothing when it is the first cell.
					targets = CalculationSkillTarget (cell, self);
				}
				// With no targets there is no move, no effect and no wait for this cell, but the
				// hit sound below still plays.
				if (targets != null && targets.Count > 0) {
					if (i == 0) {
                        // Only the first cell moves the caster. The destination is the first
                        // target's local position re-expressed relative to the caster's parent,
                        // built from both parents' local positions. The cast waits for the move
                        // coroutine to finish.
                        yield return Utils.Instance.StartCoroutine(self.AttackMoveToTarget(skill._move_type, targets[0].transform.localPosition + targets[0].transform.parent.localPosition - self.transform.parent.localPosition));
					}
					if (cell._skill_effect != null) {
						// Default wait when the effect has no EffectSingleTarget. Otherwise the
						// effect's _cost_time replaces it, so the hit lands when the effect
						// arrives.
						float waitSeconds = 0.1f;
						switch (cell._effect_pos_type) {
						// Area effect aimed at the enemy center. A caster with _char_index >= 0
						// that is not a Hero aims at the player center instead, so the same cell
						// fires at the opposing side from either side.
						case SkillCell.EffectPosType.FixPos_EnemyAll : {
								GameObject attack_effect = Utils.Instance.QuickInstantiate(cell._skill_effect, self.transform);
								attack_effect.transform.parent = self.transform.parent;
								EffectSingleTarget effect = attack_effect.GetComponent<EffectSingleTarget> ();
								if (effect != null) {
									effect._target_pos = BattleControl.Instance._enemy_center.position;
                                    if (self._char_index >= 0 && self._charIdentity != CharControl.eCharIdentity.Hero)
                                    {
										effect._target_pos = BattleControl.Instance._player_center.position;
									}
									waitSeconds = effect._cost_time;
								} else {
									// Without an EffectSingleTarget, the effect is parented to the
									// center and placed at its origin rather than flown there.
									attack_effect.transform.parent = BattleControl.Instance._enemy_center;
									attack_effect.transform.localPosition = Vector3.zero;
								}
								break;
							}
						case SkillCell.EffectPosType.FixPos_HeroAll : {
								GameObject attack_effect = Utils.Instance.QuickInstantiate(cell._skill_effect, self.transform);
								attack_effect.transform.parent = self.transform.parent;
								EffectSingleTarget effect = attack_effect.GetComponent<EffectSingleTarget> ();
								if (effect != null) {
									effect._target_pos = BattleControl.Instance._player_center.position;
                                    if (self._char_index >= 0 && self._charIdentity != CharControl.eCharIdentity.Hero)
                                    {
										effect._target_pos = BattleControl.Instance._enemy_center.position;
									}
									waitSeconds = effect._cost_time;
								} else {
									attack_effect.transform.parent = BattleControl.Instance._player_center;
									attack_effect.transform.localPosition = Vector3.zero;
								}
								break;
							}
						// Single-target effects aim at targets[0], which is the first entry after
						// any taunt redirection.
						case SkillCell.EffectPosType.SingleTarget : {
								GameObject attack_effect = Utils.Instance.QuickInstantiate(cell._skill_effect,self.transform);
								attack_effect.transform.parent = self.transform.parent;
								EffectSingleTarget effect = attack_effect.GetComponent<EffectSingleTarget> ();
								if (effect != null) {																		
									if (effect._line != null) {
										// A line effect is parented to the caster, so its target
										// is given in the caster's local space. That is the
										// target's position relative to the caster's parent minus
										// the caster's own local position.
										attack_effect.transform.parent = self.transform;
										effect._target_pos = targets[0].transform.localPosition + targets[0].transform.parent.localPosition - self.transform.parent.localPosition - self.transform.localPosition;
									} else {
										effect._target_pos = targets [0].transform.position;
									}
									waitSeconds = effect._cost_time;
								} else {
									attack_effect.transform.parent = targets [0].transform;
									attack_effect.transform.localPosition = Vector3.zero;	
								}
								break;
							}
						case SkillCell.EffectPosType.MultiTarget :
						case SkillCell.EffectPosType.MultiTarget_Delay : {
								// One effect per target. waitSeconds ends as the _cost_time of the
								// last effect that has an EffectSingleTarget, not the longest one.
								foreach (CharControl target in targets) {
									GameObject attack_effect = Utils.Instance.QuickInstantiate(cell._skill_effect,self.transform);
									attack_effect.transform.parent = self.transform.parent;
									EffectSingleTarget effect = attack_effect.GetComponent<EffectSingleTarget> ();
									if (effect != null) {
										effect._target_pos = target.transform.position;
										waitSeconds = effect._cost_time;
									} else {
										attack_effect.transform.parent = target.transform;
										attack_effect.transform.localPosition = Vector3.zero;							
									}
								}
								break;
							}
						}
						// The wait happens before any damage is applied, so effects are on screen
						// before HP changes.
						yield return new WaitForSeconds (waitSeconds);
					}

                    // The index j is passed on, and the damage cases multiply the value by
                    // cell._damageRatio for every target after the first. Under taunt redirection
                    // the taunter fills every slot, so it takes one full hit and the rest at the
                    // ratio.
                    for (int j = 0; j < targets.Count; j++)
                    {
						CharControl target = targets [j];
						CalculationActiveSkill (skill, cell, self, target,j);
					}
				}
                if (cell.hitSound != null)
                {
                    SoundManager.Instance.PlaySound(cell.hitSound, cell.hitSoundDelay);
                }
			}
			// Final yield, so the coroutine yields at least once even when every cell was skipped.
			yield return null;
		}

        /// <summary>
        /// Applies one cell to one target. Value, chance and duration are read once from the
        /// skill's current level and passed to the Check* helper for the cell's type. Types not
        /// listed do nothing.
        /// </summary>
        public void CalculationActiveSkill(SkillBase skill, SkillCell cell, CharControl self, CharControl target, int targetIndex)
		{		
			float skillValue = skill.GetCurrentValue (cell);
			float skillChance = skill.GetCurrentChance (cell);
			float skillDuration = skill.GetCurrentDuration (cell);
			
			switch (cell._skillType) {
				case SkillCell.SkillType.Damage_main: { 
					// Pet protection is checked before any damage. A successful roll ends this
					// cell for this target with no damage and no on-hit effects.
					if (CheckPetProtect(self, target)) {
						return;
					}
					// Targets after the first take a fraction: value 150 with _damageRatio 0.5
					// becomes 75 for targets 1 onward.
					if (targetIndex > 0) {
						skillValue *= cell._damageRatio;
					}
					CheckDamage(self, target, skillValue, cell);
					break;
				}
				case SkillCell.SkillType.Damage_times: {
					// One chance roll decides the hit count for this target: success gives
					// (int)_additionParam hits, failure one. Chance 30 with _additionParam 3 means
					// a 30% chance of three hits. Pet protection is rolled per hit and skips only
					// that hit.
					int times = 1;
					if (skillChance > UnityEngine.Random.Range(0, 100))
                    {
						times = (int)cell._additionParam;
					}
                    for (int i = 0; i < times; i++)
                    {
						if (CheckPetProtect(self, target)) {
							continue;
						}
						float hitValue = skillValue;
						if (targetIndex > 0) {
							hitValue *= cell._damageRatio;
						}
						CheckDamage (self, target, hitValue, cell);
					}
					break;
				}
				case SkillCell.SkillType.Damage_add_ep_when_crit: {
					if (CheckPetProtect(self, target)) {
						return;
					}
					if (targetIndex > 0) {
						skillValue *= cell._damageRatio;
					}
					// The attribute bonus is added before CheckDamage and removed right after, so
					// it affects only this hit. The cases below use the same pattern.
					self._charAttribute.Add_Ep_when_crit += cell._additionParam;
					CheckDamage (self, target, skillValue, cell);
					self._charAttribute.Add_Ep_when_crit -= cell._additionParam;
					break;
				}
				case SkillCell.SkillType.Damage_no_manacost_when_crit: {
					if (CheckPetProtect(self, target)) {
						return;
					}
					if (targetIndex > 0) {
						skillValue *= cell._damageRatio;
					}
					// The flag is true only during this hit. A crit inside CheckDamage turns it
					// into No_manacost_once, which SkillCost uses to waive the next mana cost.
					self._charAttribute.No_manacost_when_crit = true;
					CheckDamage (self, target, skillValue, cell);
					self._charAttribute.No_manacost_when_crit = false;
					break;
				}
				case SkillCell.SkillType.Damage_with_must_crit: {
					if (CheckPetProtect(self, target)) {
						return;
					}
					if (targetIndex > 0) {
						skillValue *= cell._damageRatio;
					}
					// Must_crit_low_hp is set to the parameter and then reset to 0 rather than
					// restored. CheckCritChance forces a crit during this hit when the target's HP
					// percent is below the parameter.
					self._charAttribute.Must_crit_low_hp = cell._additionParam;
					CheckDamage (self, target, skillValue, cell);
					self._charAttribute.Must_crit_low_hp = 0;
					break;
				}
				case SkillCell.SkillType.Damage_with_life: {
					if (CheckPetProtect(self, target)) {
						return;
					}
					if (targetIndex > 0) {
						skillValue *= cell._damageRatio;
					}
					// While raised, Double_damage_with_life makes CheckDamage spend that percent
					// of the caster's Life in HP to double the hit, provided the caster's HP
					// percent is above it.
					self._charAttribute.Double_damage_with_life += cell._additionParam;
					CheckDamage (self, target, skillValue, cell);
					self._charAttribute.Double_damage_with_life -= cell._additionParam;
					break;
				}
				case SkillCell.SkillType.Damage_with_crit_damage: {
					if (CheckPetProtect(self, target)) {
						return;
					}
					if (targetIndex > 0) {
						skillValue *= cell._damageRatio;
					}
					self._charAttribute._crit_damage += cell._additionParam;
					CheckDamage (self, target, skillValue, cell);
					self._charAttribute._crit_damage -= cell._additionParam;
					break;
				}
				case SkillCell.SkillType.Damage_with_steal_life: {
					if (CheckPetProtect(self, target)) {
						return;
					}
					if (targetIndex > 0) {
						skillValue *= cell._damageRatio;
					}
					self._charAttribute.Life_steal += cell._additionParam;
					CheckDamage (self, target, skillValue, cell);
					self._charAttribute.Life_steal -= cell._additionParam;
					break;
				}
				case SkillCell.SkillType.Damage_ignore_armor: {
					if (CheckPetProtect(self, target)) {
						return;
					}
					if (targetIndex > 0) {
						skillValue *= cell._damageRatio;
					}
					self._charAttribute.Ignore_armor += cell._additionParam;
					CheckDamage (self, target, skillValue, cell);
					self._charAttribute.Ignore_armor -= cell._additionParam;
					break;
				}
				case SkillCell.SkillType.Damage_ignore_dodge: {
					if (CheckPetProtect(self, target)) {
						return;
					}
					if (targetIndex > 0) {
						skillValue *= cell._damageRatio;
					}
					self._charAttribute.Ignore_dodge += cell._additionParam;
					CheckDamage (self, target, skillValue, cell);
					self._charAttribute.Ignore_dodge -= cell._additionParam;
					break;
				}
				case SkillCell.SkillType.Damage_addition: {
					// Matched, but does nothing.
					break;
				}
				case SkillCell.SkillType.Heal: {
					CheckHeal (self, target, skillValue);					
					break;
				}
				case SkillCell.SkillType.Dead: {
					CheckOnehitDead (self, target, skillChance);
					break;
				}
				case SkillCell.SkillType.Heal_dot: {
					CheckHealDot (self, target, skillValue, skillDuration);
					break;
				}
				case SkillCell.SkillType.HealSeed: {
					CheckHealSeed (self, target, skillValue, skillChance, skillDuration);
					break;
				}
				case SkillCell.SkillType.Add_cp: {
					// Cp, energy, act and mana changes receive only the target; the caster plays
					// no part in the amount.
					CheckAddCp (target, skillValue, skillChance);
					break;
				}
				case SkillCell.SkillType.Add_cp_temp: {
					CheckAddCpTemp (target, skillValue, skillChance);
					break;
				}
				case SkillCell.SkillType.Explode_dot: {
					// Explode_dot and Explode_fire consume damage-over-time buffers already on the
					// target and deal them at once; see CheckBurnDot and CheckBurnFire.
					CheckBurnDot (self, target);
					break;
				}
				case SkillCell.SkillType.Explode_fire: {
					CheckBurnFire (self, target);
					break;
				}
				case SkillCell.SkillType.Remove_debuffer: {
					CheckRemoveDebuffer (self, target, skillChance);
					break;
				}
				case SkillCell.SkillType.Remove_buffer: {
					CheckRemoveBuffer (self, target, skillChance);
					break;
				}
				case SkillCell.SkillType.Summon: {
					// Summon cells configure the freshly prepared summon that
					// CalculationSkillTarget returned as the target.
					CheckSummon (self, target, skillValue, skillChance, cell);
					break;
				}
				case SkillCell.SkillType.SummonWall: {
					CheckSummonWall (self, target, skillValue, skillChance, cell);
					break;
				}
				case SkillCell.SkillType.Summon_on_corpse: {
					CheckSummonOnCorpse (self, target, skillValue, cell);
					break;
				}

				case SkillCell.SkillType.Abs_Melee_Shield:
				{
					CheckAbsMeleeShield (self, target, skillValue, skillDuration);
					break;
				}
				case SkillCell.SkillType.Abs_Missile_Shield:
				{
					CheckAbsMissileShield (self, target, skillValue, skillDuration);
					break;
				}
				case SkillCell.SkillType.Abs_All_Shield:
				{
					CheckAbsAllShield (self, target, skillValue, skillDuration);
					break;
				}
				case SkillCell.SkillType.Add_Phy_Shield:
				{
					CheckPhyShield (self, target, skillValue, skillDuration);
					break;
				}
				case SkillCell.SkillType.Reduce_all_damage:
				{
					CheckReduceDamageBuffer (self, target, skillValue, skillDuration);
					break;
				}
				
				case SkillCell.SkillType.Taunt: {
					CheckTaunt (self, target, skillValue, skillDuration, cell._additionParam);
					break;
				}
				
				case SkillCell.SkillType.Add_energy: {
					CheckAddEnergy (target, skillValue);
					break;
				}

				case SkillCell.SkillType.Chill: {
					CheckChillSkill (self, target, skillChance, skillDuration);
					break;
				}
				case SkillCell.SkillType.Sleep: {
					CheckSleepSkill (self, target, skillChance, skillDuration);
					break;
				}
				case SkillCell.SkillType.Stun: {
					CheckStunSkill (self, target, skillChance, skillDuration);
					break;
				}
				case SkillCell.SkillType.Freeze: {
					CheckFreezeSkill (self, target, skillChance, skillDuration);
					break;
				}
				case SkillCell.SkillType.Stone: {
					CheckStoneSkill (self, target, skillChance, skillDuration);
					break;
				}
				case SkillCell.SkillType.Silence: {
					CheckSilenceSkill (self, target, skillChance, skillDuration);
					break;
				}
				case SkillCell.SkillType.Blind: {
					CheckBlindSkill (self, target, skillChance, skillDuration);
					break;
				}
				case SkillCell.SkillType.Noheal: {
					CheckNohealSkill (self, target, skillChance, skillDuration);
					break;
				}
				case SkillCell.SkillType.Burn: {
					CheckBurnSkill (self, target, skillValue, skillChance, skillDuration);
					break;
				}
				case SkillCell.SkillType.Cold_burn: {
					CheckColdBurnSkill (self, target, skillValue, skillChance, skillDuration);
					break;
				}
				case SkillCell.SkillType.Poison: {
					CheckPoisonSkill (self, target, skillValue, skillChance, skillDuration);
					break;
				}			
				case SkillCell.SkillType.Resurrect: {
					CheckResurrect (self, target, skillValue, skillChance);
					break;
				}
				
				case SkillCell.SkillType.Add_dodge_buffer: {
					CheckAddDodge (target, skillValue, skillDuration);
					break;
				}
				
				case SkillCell.SkillType.Add_speed_buffer: {
					CheckAddSpeed (self, target, skillValue, skillDuration);
					break;
				}
				case SkillCell.SkillType.Add_speed_buffer_5: {
					CheckAddSpeed5 (self, target, skillValue, skillDuration);
					break;
				}

				case SkillCell.SkillType.Add_damage_buffer: {
					CheckAddDamage (target, skillValue, skillDuration);
					break;
				}
				case SkillCell.SkillType.Add_Block_chance_buffer: {
					CheckAddBlockBuffer (target, skillValue, skillDuration);
					break;
				}
				case SkillCell.SkillType.Add_armor_buffer: {
					CheckAddArmor (target, skillValue, skillDuration);
					break;
				}				
				case SkillCell.SkillType.Add_Crit_chance_buffer: {
					CheckAddCritChance (target, skillValue, skillDuration);
					break;
				}
				case SkillCell.SkillType.Add_Crit_damage_buffer: {
					CheckAddCritDamage (target, skillValue, skillDuration);
					break;
				}
				
				case SkillCell.SkillType.Thorns_buffer: {
					CheckThornsBuffer (target, skillValue, skillDuration);
					break;
				}
				case SkillCell.SkillType.Chill_under_attack_buffer: {
					CheckChillUnderAttackBuffer (target, skillValue, skillDuration);
					break;
				}
				case SkillCell.SkillType.Double_damage_low_hp_buffer: {
					CheckDoubleDamageLowhp (target, skillValue, skillDuration);
					break;
				}

				case SkillCell.SkillType.Sub_speed_buffer: {
					CheckSubSpeed (target, skillValue, skillDuration);
					break;
				}
				case SkillCell.SkillType.Sub_damage_buffer: {
					CheckSubDamage (target, skillValue, skillDuration);
					break;
				}
				case SkillCell.SkillType.Sub_armor_buffer: {
					CheckSubArmor (target, skillValue, skillDuration);
					break;
				}
				case SkillCell.SkillType.Sub_phy_res_buffer: {
					CheckSubPhy (target, skillValue, skillDuration);
					break;
				}
				case SkillCell.SkillType.Sub_all_res_buffer: {
					CheckSubAllRes (target, skillValue, skillDuration);
					break;
				}

				case SkillCell.SkillType.Baolei_state:
				{
					// Baolei_state and Tuji_state switch the target between two exclusive
					// lightring states, with _additionParam passed as param.
					CheckBaoleiState(target, skillValue, cell._additionParam);
					break;
				}

				case SkillCell.SkillType.Tuji_state:
				{
					CheckTujiState(target, skillValue, cell._additionParam);
					break;
				}

				case SkillCell.SkillType.Sub_act: {
					CheckSubAct (target, skillValue);
					break;
				}
				case SkillCell.SkillType.Sub_ep: {
					CheckSubEp (target, skillValue);
					break;
				}
				case SkillCell.SkillType.Sub_mana: {
					CheckSubMana (target, skillValue);
					break;
				}
				case SkillCell.SkillType.Add_act: {
					CheckAddAct (target, skillValue);
					break;
				}
				case SkillCell.SkillType.Add_mana: {
					CheckAddMana (target, skillValue);
					break;
				}
				case SkillCell.SkillType.Add_mana_percent: {
					CheckAddManaPercent (target, skillValue);
					break;
				}
				case SkillCell.SkillType.Add_mana_dot: {
					CheckAddManaDot (target, skillValue, skillDuration);
					break;
				}
				case SkillCell.SkillType.Add_mana_onhit_buffer: {
					CheckAddManaOnhitBuffer (target, skillValue, skillDuration);
					break;
				}
				case SkillCell.SkillType.Add_crit_onhit_buffer: {
					CheckAddCritOnhitBuffer (target, skillValue, skillDuration);
					break;
				}
				
				case SkillCell.SkillType.Immune_Arcane_Buff: {
					// Each immunity is stored under its own key string, without the BF_ prefix
					// that other buffers use.
					CheckImmuneBuff (self,target,skillDuration,"Immune_Arcane");
					break;
				}
				case SkillCell.SkillType.Immune_Cold_Buff: {
					CheckImmuneBuff (self,target,skillDuration,"Immune_Cold");
					break;
				}
				case SkillCell.SkillType.Immune_Fire_Buff: {
					CheckImmuneBuff (self,target,skillDuration,"Immune_Fire");
					break;
				}
				case SkillCell.SkillType.Immune_Lighting_Buff: {
					CheckImmuneBuff (self,target,skillDuration,"Immune_Lighting");
					break;
				}
				case SkillCell.SkillType.Immune_Dark_Buff: {
					CheckImmuneBuff (self,target,skillDuration,"Immune_Dark");
					break;
				}
				case SkillCell.SkillType.Immune_Poison_Buff: {
					CheckImmuneBuff (self,target,skillDuration,"Immune_Poison");
					break;
				}

				//lightring buff
				case SkillCell.SkillType.Add_life_Lightring: {
					// Lightring cells go through AddLightring, which keeps the higher value and
					// does not scale the duration as AddBuffer does.
					CheckAddLifeLightring (self, target, skillValue);
					break;
				}
				case SkillCell.SkillType.Add_damage_Lightring: {
					CheckAddDamageLightring (self, target, skillValue);
					break;
				}
				case SkillCell.SkillType.Add_armor_Lightring: {
					CheckAddArmorLightring (self, target, skillValue);
					break;
				}
				case SkillCell.SkillType.Reduce_all_time_Lightring: {
					CheckReduceAllTimeLightring (self, target, skillValue);
					break;
				}
				case SkillCell.SkillType.Reduce_manacost_Lightring: {
					CheckReduceManaCostLightring (self, target, skillValue);
					break;
				}
				case SkillCell.SkillType.Heal_Lightring: {
					CheckHealLightring (self, target, skillValue);
					break;
				}
				case SkillCell.SkillType.Thorns_Lightring: {
					CheckThornsLightring (self, target, skillValue);
					break;
				}
				case SkillCell.SkillType.Add_Crit_damage_Lightring: {
					CheckCritDamageLightring (self, target, skillValue);
					break;
				}
				case SkillCell.SkillType.Add_Dodge_Lightring: {
					CheckDodgeLightring (self, target, skillValue);
					break;
				}
				case SkillCell.SkillType.Add_act_if_crit_Lightring: {
					CheckActLightring (self, target, skillValue);
					break;
				}

				case SkillCell.SkillType.Global_add_all_time: {
					// Global cells ignore the target. The buffer is stored in GlobalSkillManager
					// and affects the whole battle.
					CheckGlobalBuffer (self, skillValue,skillDuration, "Global_add_all_time");
					break;
				}
				case SkillCell.SkillType.Global_add_all_dot: {
					CheckGlobalBuffer (self, skillValue,skillDuration, "Global_add_all_dot");
					break;
				}
				case SkillCell.SkillType.Global_add_crit_res: {
					CheckGlobalBuffer (self, skillValue,skillDuration, "Global_add_crit_res");
					break;
				}
				case SkillCell.SkillType.Global_all_noheal: {
					CheckGlobalBuffer (self, skillValue, skillDuration, "Global_all_noheal");
					break;
				}
			}
			
		}

        /// <summary>
        /// Builds the target list for one cell. Living characters are split into enemies and
        /// friends of self, with self among the friends, and taunt holders among the enemies are
        /// noted. The cell's target type picks from those dictionaries, and for enemy target types
        /// a taunting enemy can replace the result. Dead characters enter only through the
        /// resurrect and summon target types.
        /// </summary>
        public List<CharControl> CalculationSkillTarget(SkillCell cell, CharControl self)
		{
            CharControl tauntSelf = null;
            CharControl baoleiTauntSelf = null;
            CharControl summonTauntSelf = null;
            bool isMelee = false;
            List<CharControl> res = new List<CharControl>();
            Dictionary<Vector2, CharControl> enemies = new Dictionary<Vector2, CharControl>();
            Dictionary<Vector2, CharControl> friends = new Dictionary<Vector2, CharControl>();

            // Keys are grid positions. Several finders below assume a character's Position equals
            // its key.
            foreach (KeyValuePair<Vector2, CharControl> i in BattleControl.Instance._all_Chars_dic)
            {
                // Dead characters go into neither dictionary.
                if (isEnemy(self, i.Value) && !i.Value.IsDead())
                {
                    enemies.Add(i.Key, i.Value);
                    // If several enemies qualify, the last one enumerated is kept for each kind of
                    // taunt.
                    if (i.Value._bufferManager._battleBuffer.ContainsKey("BF_Taunt"))
                    {
                        tauntSelf = i.Value;
                    }
                    if (i.Value._bufferManager._battleLightring.ContainsKey("BF_Baolei") && i.Value._charAttribute.Baolei_taunt_percent > 0)
                    {
                        baoleiTauntSelf = i.Value;
                    }
                    // An enemy item summon taunts melee attacks when its owner's attribute has
                    // SummonItem_meleeTaunt set.
                    if (i.Value.isItem() && i.Value._owner != null && i.Value._owner._charAttribute.SummonItem_meleeTaunt)
                    {
                        summonTauntSelf = i.Value;
                    }
                }
                else if (!i.Value.IsDead())
                {
                    friends.Add(i.Key, i.Value);
                }
            }

            CharControl aimHero = null;

            switch (cell._targetType)
            {
                case SkillCell.TargetType.Self:
                    {
                        res.Add(self);
                        break;
                    }
                case SkillCell.TargetType.Friend_all:
                    {
                        // Copies the friend dictionary's values, including self.
                        res = new List<CharControl>(friends.Values);
                        break;
                    }
                case SkillCell.TargetType.Friend_one_low_hp:
                {
                        aimHero = FindOneLowHpPercentTarget (self, friends);
                        if (aimHero != null)
                        {
                            res.Add(aimHero);
                        }
                        break;
                    }
                case SkillCell.TargetType.Friend_two_low_hp:
                {
                        // Picks the friend with the lowest HP percent, removes it by Position,
                        // then picks again, giving up to two distinct friends.
                        aimHero = FindOneLowHpPercentTarget (self, friends);
                        if (aimHero != null)
                        {
                            res.Add(aimHero);
                            friends.Remove(aimHero.Position);
                            aimHero = FindOneLowHpPercentTarget (self, friends);
                            if (aimHero != null)
                            {
                                res.Add(aimHero);
                            }
                        }
                        break;
                    }
                case SkillCell.TargetType.Friend_front:
                    {

                        res = FindFrontTarget (self,friends );
                        break;
                    }
                case SkillCell.TargetType.Friend_one_front:
                    {
                        aimHero = FindOneFrontTarget (self,friends );
                        if (aimHero != null)
                        {
                            res.Add(aimHero);
                        }
                        break;
                    }
                case SkillCell.TargetType.Friend_column:
                    {
                        res = FindColumnTarget (self,friends );
                        break;
                    }
                case SkillCell.TargetType.Friend_back:
                {
                    res = FindBackTarget (self, friends);
                        break;
                    }
                // Friend_one_dead, Friend_one_debuffer and Summon_enemy_side leave the list empty.
                case SkillCell.TargetType.Friend_one_dead:
                    {                        
                        break;
                    }
                case SkillCell.TargetType.Friend_one_debuffer:
                    {                        
                        break;
                    }
                case SkillCell.TargetType.Friend_range:
                    {                        
                        res = FindRangeTarget (self,friends );    
                        break;
                    }
                case SkillCell.TargetType.Friend_small_range:
                    {
                        res = FindSmallRangeTarget (self, friends);
                        break;
                    }

                case SkillCell.TargetType.Enemy_one_near:
                    {                        
                        // Single-target enemy picks add nothing when no living enemy exists, so
                        // the cell then has no targets.
                        aimHero = FindOneNearTarget (self,enemies );
                        if (aimHero != null)
                        {
                            res.Add(aimHero);
                        }
                        // Every enemy target type sets isMelee whatever the cell's distance type,
                        // which opens it to taunt redirection below.
                        isMelee = true;
                        break;
                    }
                case SkillCell.TargetType.Enemy_all:
                    {                        
                        res = new List<CharControl>(enemies.Values);                        
                        isMelee = true;
                        break;
                    }
                case SkillCell.TargetType.Enemy_range:
                    {                        
                        res = FindRangeTarget (self,enemies );
                        isMelee = true;
                        break;
                    }
                case SkillCell.TargetType.Enemy_small_range:
                    {
                        res = FindSmallRangeTarget (self,enemies);
                        isMelee = true;
                        break;
                    }
                case SkillCell.TargetType.Enemy_line:
                    {                        
                        res = FindLineTarget (self,enemies );
                        isMelee = true;
                        break;
                    }
                case SkillCell.TargetType.Enemy_front:
                    {
                        res = FindFrontTarget (self,enemies );
                        isMelee = true;
                        break;
                    }
                case SkillCell.TargetType.Enemy_back:
                    {
                        res = FindBackTarget (self,enemies );
                        isMelee = true;
                        break;
                    }
                case SkillCell.TargetType.Enemy_one_random:
                    {
                        aimHero = FindOneRandomTarget (self,enemies);
                        if (aimHero != null)
                        {
                            res.Add(aimHero);
                        }
                        isMelee = true;
                        break;
                    }
                case SkillCell.TargetType.Enemy_one_random_front:
                    {
                        // Picks at random only among the enemies in the front column.
                        List<CharControl> allfront = FindFrontTarget (self,enemies);
                        if (allfront != null && allfront.Count > 0)
                        {
                            aimHero = FindOneRandomTarget (allfront);
                            if (aimHero != null)
                            {
                                res.Add(aimHero);
                            }
                        }
                        isMelee = true;
                        break;
                    }
                case SkillCell.TargetType.Enemy_low_hp:
                    {
                        aimHero = FindOneLowHpTarget (self,enemies );
                        if (aimHero != null)
                        {
                            res.Add(aimHero);
                        }
                        isMelee = true;
                        break;
                    }
                case SkillCell.TargetType.Enemy_high_hp:
                    {
                        aimHero = FindOneHighHpTarget (self,enemies );
                        if (aimHero != null)
                        {
                            res.Add(aimHero);
                        }
                        isMelee = true;
                        break;
                    }
                case SkillCell.TargetType.Enemy_low_armor:
                    {
                        aimHero = FindOneLowArmorTarget (self,enemies );
                        if (aimHero != null)
                        {
                            res.Add(aimHero);
                        }
                        isMelee = true;
                        break;
                    }
                case SkillCell.TargetType.Enemy_high_damage:
                    {
                        aimHero = FindOneHighDamageTarget (self,enemies );
                        if (aimHero != null)
                        {
                            res.Add(aimHero);
                        }
                        isMelee = true;
                        break;
                    }

                case SkillCell.TargetType.Summon_self_side:
                    {
                        if (CanSummon(self,cell))
                        {
                            // Summon types ask BattleControl to prepare the summons and return
                            // them as targets. CanSummon, CanSummonWall and CanSummonOnCorpse cap
                            // how many exist per owner.
                            res = BattleControl.Instance.LoadSummonPrepare(self);
                        }
                        break;
                    }
                case SkillCell.TargetType.Summon_boss:
                    {                        
                        res = BattleControl.Instance.LoadSummonBossPrepare(self);
                        break;
                    }
                case SkillCell.TargetType.Summon_hero:
                    {                        
                        res = BattleControl.Instance.LoadSummonHeroPrepare(self);
                        break;
                    }
                case SkillCell.TargetType.Summon_enemy_side:
                    {
                        break;
                    }
                case SkillCell.TargetType.Summon_enemy_Corpse:
                    {
                        // The corpse variant passes the number of free slots rather than a yes/no
                        // check.
                        res = BattleControl.Instance.LoadSummonOnCorpsePrepare(self,CanSummonOnCorpse(self,cell));
                        break;
                    }
                case SkillCell.TargetType.Summon_center:
                    {
                        if (CanSummonWall(self,cell))
                        {
                            res = BattleControl.Instance.LoadSummonWallPrepare (self);
                        }
                        break;
                    }
                case SkillCell.TargetType.Friend_all_dead:
                    {
                        // Resurrection targets are the dead characters of the caster's side, found
                        // by FindResurrectTarget.
                        res = FindResurrectTarget (self.isPlayer ());
                        break;
                    }
			}

            // Taunt applies only to enemy target types, and never when the caster has
            // Ignore_Taunt. Priority is BF_Taunt first, then the Baolei taunt with a
            // Baolei_taunt_percent roll, then a melee-taunting item summon for Melee cells.
            if (isMelee && !self._charAttribute.Ignore_Taunt)
            {
                if (tauntSelf != null)
                {
                    // The count is kept and every slot is refilled with the taunter, so a
                    // three-target cell becomes three hits on it. An empty list stays empty.
                    int count = res.Count;
                    res.Clear();
                    for (int i = 0; i < count; i++)
                    {
                        res.Add(tauntSelf);
                    }
                }
                else if (baoleiTauntSelf != null && baoleiTauntSelf._charAttribute.Baolei_taunt_percent > UnityEngine.Random.Range(0, 100))
                {
                    int count = res.Count;
                    res.Clear();
                    for (int i = 0; i < count; i++)
                    {
                        res.Add(baoleiTauntSelf);
                    }
                }
                else if (cell._damageDis == SkillCell.DamageDistance.Melee && summonTauntSelf != null)
                {
                    int count = res.Count;
                    res.Clear();
                    for (int i = 0; i < count; i++)
                    {
                        res.Add(summonTauntSelf);
                    }
                }
            }

			return res;
		}
		
		/// <summary>
		/// Sides are decided by isPlayer alone. Two non-player characters are never enemies of each
		/// other, and neither are two player-side characters.
		/// </summary>
		public bool isEnemy (CharControl self,CharControl target)
		{
			if (self.isPlayer()) {
				return !target.isPlayer();
			}
			return target.isPlayer ();
		}

        /// <summary>
        /// Lists the dead characters of one side that may be revived. Nothing is returned while the
        /// global Global_all_noheal buffer is active, and characters marked _cantResurrect are
        /// skipped.
        /// </summary>
        public List<CharControl> FindResurrectTarget(bool isPlayer)
        {
            List<CharControl> res = new List<CharControl>();
            foreach (KeyValuePair<Vector2, CharControl> i in BattleControl.Instance._all_Chars_dic)
            {
                if (i.Value.IsDead() && !i.Value._cantResurrect && !GlobalSkillManager.Instance._battleBuffer.ContainsKey("Global_all_noheal"))
                {
                    // && binds tighter than ||, so the player side takes dead Heroes only and the
                    // other side takes characters whose isEnemy() is true.
                    if (isPlayer && i.Value._charIdentity == CharControl.eCharIdentity.Hero || !isPlayer && i.Value.isEnemy())
                    {
                        res.Add(i.Value);
                    }
                }
            }
            return res;
        }
        /// <summary>
        /// Linear scan. The strict comparison keeps the first character enumerated on ties, and an
        /// empty dictionary returns null. The other single-target finders below work the same way.
        /// </summary>
        CharControl FindOneHighDamageTarget(CharControl self, Dictionary<Vector2, CharControl> allTargets)
        {
            CharControl aimHero = null;
            float aimDamage = float.MinValue;
            foreach (KeyValuePair<Vector2, CharControl> i in allTargets)
            {
                if (i.Value._charAttribute.GetDamage() > aimDamage)
                {
                    aimDamage = i.Value._charAttribute.GetDamage();
                    aimHero = i.Value;
                }
            }
            return aimHero;
        }

        CharControl FindOneLowArmorTarget(CharControl self, Dictionary<Vector2, CharControl> allTargets)
        {
            CharControl aimHero = null;
            float aimArmor = float.MaxValue;
            foreach (KeyValuePair<Vector2, CharControl> i in allTargets)
            {
                if (i.Value._charAttribute.GetArmor() < aimArmor)
                {
                    aimArmor = i.Value._charAttribute.GetArmor();
                    aimHero = i.Value;
                }
            }
            return aimHero;
        }

        CharControl FindOneLowHpPercentTarget(CharControl self, Dictionary<Vector2, CharControl> allTargets)
        {
            CharControl aimHero = null;
            float aimHpPercent = float.MaxValue;
            foreach (KeyValuePair<Vector2, CharControl> i in allTargets)
            {
                // Compares current HP as a fraction of Life: 300 of 1000 (0.3) beats 400 of 800
                // (0.5).
                if (i.Value._charState._hp / i.Value._charAttribute.Life < aimHpPercent)
                {
                    aimHpPercent = i.Value._charState._hp / i.Value._charAttribute.Life;
                    aimHero = i.Value;
                }
            }
            return aimHero;
        }

        CharControl FindOneLowHpTarget(CharControl self, Dictionary<Vector2, CharControl> allTargets)
        {
            CharControl aimHero = null;
            float aimHp = float.MaxValue;
            foreach (KeyValuePair<Vector2, CharControl> i in allTargets)
            {
                if (i.Value._charState._hp < aimHp)
                {
                    aimHp = i.Value._charState._hp;
                    aimHero = i.Value;
                }
            }
            return aimHero;
        }

        CharControl FindOneHighHpTarget(CharControl self, Dictionary<Vector2, CharControl> allTargets)
        {
            CharControl aimHero = null;
            float aimHp = float.MinValue;
            foreach (KeyValuePair<Vector2, CharControl> i in allTargets)
            {
                if (i.Value._charState._hp > aimHp)
                {
                    aimHp = i.Value._charState._hp;
                    aimHero = i.Value;
                }
            }
            return aimHero;
        }

        CharControl FindOneRandomTarget(List<CharControl> allTargets)
        {
            if (allTargets != null && allTargets.Count > 0)
            {
                // Integer Random.Range excludes the upper bound, so every index from 0 to Count -
                // 1 can come up.
                int aimIndex = UnityEngine.Random.Range(0, allTargets.Count);
                return allTargets[aimIndex];
            }
            return null;
        }

        CharControl FindOneRandomTarget(CharControl self, Dictionary<Vector2, CharControl> allTargets)
        {
            List<CharControl> all = new List<CharControl>(allTargets.Values);
           if (all != null && all.Count > 0)
           {
                int aimIndex = UnityEngine.Random.Range(0, all.Count);
                return all[aimIndex];
           }
           return null;
        }

        /// <summary>
        /// Finds the character with the largest x distance from self and returns every character in
        /// that same x column.
        /// </summary>
        List<CharControl> FindBackTarget(CharControl self, Dictionary<Vector2, CharControl> allTargets)
        {
            List<CharControl> res = new List<CharControl>();
            CharControl farTarget = FindOneFarTarget(self, allTargets);
            if (farTarget != null)
            {
                foreach (KeyValuePair<Vector2, CharControl> i in allTargets)
                {
                    if (i.Key.x == farTarget.Position.x)
                    {
                        res.Add(i.Value);
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Returns the whole x column of the front target chosen by FindOneFrontTarget.
        /// </summary>
        List<CharControl> FindFrontTarget(CharControl self, Dictionary<Vector2, CharControl> allTargets)
        {
            List<CharControl> res = new List<CharControl>();
            CharControl nearTarget = FindOneFrontTarget(self, allTargets);
            if (nearTarget != null)
            {
                foreach (KeyValuePair<Vector2, CharControl> i in allTargets)
                {
                    if (i.Key.x == nearTarget.Position.x)
                    {
                        res.Add(i.Value);
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Returns every character in the same row (y) as the nearest target.
        /// </summary>
        List<CharControl> FindLineTarget(CharControl self, Dictionary<Vector2, CharControl> allTargets)
        {
            List<CharControl> res = new List<CharControl>();
            CharControl nearTarget = FindOneNearTarget(self, allTargets);
            if (nearTarget != null)
            {
                foreach (KeyValuePair<Vector2, CharControl> i in allTargets)
                {
                    if (i.Key.y == nearTarget.Position.y)
                    {
                        res.Add(i.Value);
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Collects the 3 x 3 block centered on the nearest target, up to nine characters. X
        /// offsets are scanned in the outer loop and y offsets in the inner one.
        /// </summary>
        List<CharControl> FindRangeTarget(CharControl self, Dictionary<Vector2, CharControl> allTargets)
        {
            List<CharControl> res = new List<CharControl>();
            CharControl nearTarget = FindOneNearTarget(self, allTargets);
            if (nearTarget != null)
            {
                for (int i = -1; i <= 1; i ++)
                {
                    for (int j = -1; j <= 1; j ++)
                    {
                        Vector2 targetPosition = new Vector2(nearTarget.Position.x + i, nearTarget.Position.y + j);
                        if (allTargets.ContainsKey(targetPosition))
                        {
                            res.Add(allTargets[targetPosition]);
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Plus shape: the nearest target first, then whichever of its four orthogonal neighbours
        /// exist, up to five characters.
        /// </summary>
        List<CharControl> FindSmallRangeTarget(CharControl self, Dictionary<Vector2, CharControl> allTargets)
        {
            List<CharControl> res = new List<CharControl>();
            CharControl aim = FindOneNearTarget(self, allTargets);
            if (aim != null)
            {
                res.Add(aim);
                Vector2 targetPosition = new Vector2(aim.Position.x - 1, aim.Position.y);
                if (allTargets.ContainsKey(targetPosition))
                {
                    res.Add(allTargets[targetPosition]);
                }
                targetPosition = new Vector2(aim.Position.x + 1, aim.Position.y);
                if (allTargets.ContainsKey(targetPosition))
                {
                    res.Add(allTargets[targetPosition]);
                }
                targetPosition = new Vector2(aim.Position.x, aim.Position.y - 1);
                if (allTargets.ContainsKey(targetPosition))
                {
                    res.Add(allTargets[targetPosition]);
                }
                targetPosition = new Vector2(aim.Position.x, aim.Position.y + 1);
                if (allTargets.ContainsKey(targetPosition))
                {
                    res.Add(allTargets[targetPosition]);
                }
            }
            return res;
        }

        /// <summary>
        /// Characters from the given dictionary that share self's x column. With the friend
        /// dictionary this includes self.
        /// </summary>
        List<CharControl> FindColumnTarget(CharControl self, Dictionary<Vector2, CharControl> allTargets)
        {
            List<CharControl> res = new List<CharControl>();
            CharControl nearTarget = self;
            if (nearTarget != null)
            {
                foreach (KeyValuePair<Vector2, CharControl> i in allTargets)
                {
                    if (i.Key.x == self.Position.x)
                    {
                        res.Add(i.Value);
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Picks the front-most character. Non-player characters have x negated, so the front is
        /// the lowest x on the player side and the highest x on the other side. Enemies at x 5 and
        /// 6 give -5 and -6, so x 6 wins. Ties go to the smaller y distance from self.
        /// </summary>
        CharControl FindOneFrontTarget(CharControl self, Dictionary<Vector2, CharControl> allTargets)
        {
            CharControl res = null;
            float aimDis = float.MaxValue;
            float aimYDis = float.MaxValue;
            foreach (KeyValuePair<Vector2, CharControl> i in allTargets)
            {
                Vector2 newPosition = i.Key;
                if (!i.Value.isPlayer())
                {
                    newPosition.x = -newPosition.x;
                }
                if (newPosition.x < aimDis)
                {
                    aimDis = newPosition.x;
                    aimYDis = Mathf.Abs(self.Position.y - newPosition.y);
                    res = i.Value;
                }
                else if (newPosition.x == aimDis)
                {
                    if (Mathf.Abs(self.Position.y - i.Key.y) < aimYDis)
                    {
                        aimDis = newPosition.x;
                        aimYDis = Mathf.Abs(self.Position.y - newPosition.y);
                        res = i.Value;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Nearest by x distance from self, with ties broken by the smaller y distance. A full tie
        /// keeps the first one enumerated.
        /// </summary>
        CharControl FindOneNearTarget(CharControl self, Dictionary<Vector2, CharControl> allTargets)
        {
            CharControl res = null;
            float aimDis = float.MaxValue;
            float aimYDis = float.MaxValue;
            foreach (KeyValuePair<Vector2, CharControl> i in allTargets)
            {
                if (Mathf.Abs(self.Position.x - i.Key.x) < aimDis)
                {
                    aimDis = Mathf.Abs(self.Position.x - i.Key.x);
                    aimYDis = Mathf.Abs(self.Position.y - i.Key.y);
                    res = i.Value;
                }
                else if (Mathf.Abs(self.Position.x - i.Key.x) == aimDis)
                {
                    if (Mathf.Abs(self.Position.y - i.Key.y) < aimYDis)
                    {
                        aimDis = Mathf.Abs(self.Position.x - i.Key.x);
                        aimYDis = Mathf.Abs(self.Position.y - i.Key.y);
                        res = i.Value;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Mirror of FindOneNearTarget: largest x distance, with ties broken by the larger y
        /// distance.
        /// </summary>
        CharControl FindOneFarTarget(CharControl self, Dictionary<Vector2, CharControl> allTargets)
        {
            CharControl res = null;
            float aimDis = float.MinValue;
            float aimYDis = float.MinValue;
            foreach (KeyValuePair<Vector2, CharControl> i in allTargets)
            {
                if (Mathf.Abs(self.Position.x - i.Key.x) > aimDis)
                {
                    aimDis = Mathf.Abs(self.Position.x - i.Key.x);
                    aimYDis = Mathf.Abs(self.Position.y - i.Key.y);
                    res = i.Value;
                }
                else if (Mathf.Abs(self.Position.x - i.Key.x) == aimDis)
                {
                    if (Mathf.Abs(self.Position.y - i.Key.y) > aimYDis)
                    {
                        aimDis = Mathf.Abs(self.Position.x - i.Key.x);
                        aimYDis = Mathf.Abs(self.Position.y - i.Key.y);
                        res = i.Value;
                    }
                }
            }
            return res;
        }

		/// <summary>
		/// Resolves one hit and returns the damage left at the end. The order matters: dodge, base
		/// damage with resistance and skill percent, extra elemental damage, armor, bonus
		/// multipliers, crit, identity and distance factors, absorbs, block, percent reductions,
		/// then HP loss and on-hit triggers. CheckUnderAttack and CheckTujiDamage run for every hit
		/// that was not dodged, even one reduced to zero.
		/// </summary>
		float CheckDamage (CharControl self, CharControl enemy, float skillDamagePercent, SkillCell skillCell)
		{
			SkillCell.DamageType damageType = skillCell._damageType;
			SkillCell.DamageDistance damageDistance = skillCell._damageDis;
            // A dodge returns before any on-hit logic, so no CheckUnderAttack procs fire either.
            if (skillCell._canDodge && CheckDodge(self, enemy))
            {
                return 0;
            }

			// The attacker's damage is raised by 20% before anything else.
			float damage = self._charAttribute.GetDamage () * 1.2f;
			float factor = 0;
			float res = 0;
			
			//res
			damage = CheckRes (damage, self, enemy, damageType);
			
			//skill percent		
			damage *= skillDamagePercent / 100;
			
			//armor
			float e_armor = enemy._charAttribute.GetArmor ();
			// Ignore_armor removes a percent of the target's armor before the formula. Armor 400
			// with Ignore_armor 25 gives 300, and at attacker level 10 the result is 300 / (300 +
			// 10 * 20) = 0.6.
			e_armor *= (1 - self._charAttribute.Ignore_armor / 100);
			res = e_armor / (e_armor + (int)self._charState._level * GetArmorRatio((int)self._charState._level));
			//addition damage
            damage += CheckAdditionDamage(self, enemy, damageType, skillDamagePercent);
			// The armor factor is applied after the extra elemental damage is added, so that extra
			// is cut by armor too. A factor of 0.6 leaves 40%.
			damage *= 1 - res;				

			if (self._charAttribute.Add_Damage_with_distance > 0) {
				// Manhattan grid distance. One step gives no bonus, and the bonus fraction reaches
				// 1 at eleven steps. Distance 6 gives (6 - 1) / 10 = 0.5, so
				// Add_Damage_with_distance 20 adds 10%.
				float distance = Mathf.Abs(self.Position.x - enemy.Position.x) + Mathf.Abs(self.Position.y - enemy.Position.y);
				distance = Mathf.Min(1, (distance - 1) / 10);
				damage += self._charAttribute.Add_Damage_with_distance * damage * distance / 100;
			}

			if (self._charState._energy > 0) {
				// Each point of energy adds 1%: energy 30 adds 30% of the running total.
				damage += self._charState._energy * damage / 100;
			}

			if (self._charAttribute.Add_Damage_with_cp > 0) {
				// The bonus scales with current cp: Add_Damage_with_cp 5 at 4 cp adds 20%.
				damage += self._charAttribute.Add_Damage_with_cp * damage * self._charState._cp / 100;
			}						

			if (enemy._bufferManager._battleBuffer.ContainsKey("BF_Deep_dmage")) {
				// Each of these bonuses is a percent of the running total, so they compound in
				// this order.
				damage += enemy._bufferManager._battleBuffer ["BF_Deep_dmage"]._value * damage / 100;
			}			
			// BF_Suibing boosts one physical hit and is then removed together with BF_Freeze.
			// Non-physical hits leave it in place.
			if (enemy._bufferManager._battleBuffer.ContainsKey("BF_Suibing") && damageType == SkillCell.DamageType.Phy) {
				enemy.AddBattleStatusMessage (BattleStatusMessage.StatusType.Debuffer, Localization.Get ("battle_suibing"),false);
				damage += enemy._bufferManager._battleBuffer ["BF_Suibing"]._value * damage / 100;
				enemy._bufferManager.RemoveBattleBuffer ("BF_Suibing");
				enemy._bufferManager.RemoveBattleBuffer ("BF_Freeze");
			}
			if (self._charAttribute.Add_damage_to_debuffer_target > 0) {
				// Percent per debuff on the target: 10 with three debuffs adds 30%.
				damage += self._charAttribute.Add_damage_to_debuffer_target * damage * enemy._bufferManager.GetDebufferCount() / 100;
			}
			
			if (self._charAttribute.Add_damage_to_high_life > 0) {
				// The bonus shrinks as the target loses HP: 40 against a target at half HP adds
				// 20%.
				damage += self._charAttribute.Add_damage_to_high_life * damage * enemy._charState._hp / enemy._charAttribute.Life / 100;
			}
			// Doubles when the target's HP percent is below Double_damage_low_hp; a value of 30
			// means under 30% HP.
			if (self._charAttribute.Double_damage_low_hp > 0 && enemy._charState._hp / enemy._charAttribute.Life < self._charAttribute.Double_damage_low_hp / 100) {
				damage *= 2;
			}

			if (skillCell._doubleDamageLowHp > 0) {
				float percent = 1;
				// Multiplier is 1 + p * (1 - target HP fraction). With p 1, a target at 25% HP
				// gives 1.75, and one at full HP gives 1.
				percent += skillCell._doubleDamageLowHp - enemy._charState._hp / enemy._charAttribute.Life * skillCell._doubleDamageLowHp;
				damage *= percent;
			}

			if (self._charAttribute.Add_damage_low_hp > 0) {
				float percent = 1;
				// Same form on the attacker's own HP, so a wounded attacker hits harder: p 0.5 at
				// 40% HP gives 1.3.
				percent += self._charAttribute.Add_damage_low_hp - self._charState._hp / self._charAttribute.Life * self._charAttribute.Add_damage_low_hp;
				damage *= percent;
			}

			if (self._charAttribute.Double_damage_with_life > 0 && self._charState._hp / self._charAttribute.Life > self._charAttribute.Double_damage_with_life / 100) {
				// The attacker pays the threshold percent of max Life in HP to double the hit.
				// Threshold 30 requires more than 30% HP and costs 30% of Life. SetHp is called
				// without a killer.
				SetHp(self, self._charState._hp - self._charAttribute.Life * self._charAttribute.Double_damage_with_life / 100);
				damage *= 2;
			}

            // Player-side bonus from the BingHanHeXin Hufu when more than four non-player entries
            // exist. GetEnemyCount does not filter out dead ones.
            if (self.isPlayer() && HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.BingHanHeXin) > 0f && GetEnemyCount() > 4)
            {
                damage += damage * HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.BingHanHeXin) / 100;
            }
            
            bool isCircit = false;
            bool mustCrit = false;
            // _mustCritToDebuff guarantees a crit against any debuffed target; otherwise
            // CheckCritChance rolls.
            if (skillCell._mustCritToDebuff && enemy._bufferManager.GetDebufferCount() > 0)
            {
                mustCrit = true;
            }
            if (mustCrit || CheckCritChance(self, enemy))
            {
                // Crit_damage is a percent multiplier, so 150 multiplies by 1.5. The cold-target
                // and cp bonuses add to that percent before it is applied.
                float damage_crit = self._charAttribute.Crit_damage;
                if (enemy._bufferManager._battleBuffer.ContainsKey("BF_Chill") || enemy._bufferManager._battleBuffer.ContainsKey("BF_Freeze"))
                {
                    damage_crit += self._charAttribute.Add_Crit_damage_to_cold_target;
                }
                if (self._charAttribute.Add_Crit_damage_with_cp > 0)
                {
                    damage_crit += self._charAttribute.Add_Crit_damage_with_cp * self._charState._cp;
                }
                damage *= damage_crit / 100;
                isCircit = true;
				if (self._charAttribute.Add_Ep_when_crit > 0) {
                    // Crit side effects on the attacker: Ep from Add_Ep_when_crit, a waived next
                    // mana cost, act from the BF_Add_act_if_crit lightring, and mana.
                    self.AddBattleStatusMessage(BattleStatusMessage.StatusType.Add_act, "+ " + self._charAttribute.Add_Ep_when_crit,false);
                    self.SetEp(self._charState._ep + self._charAttribute.Add_Ep_when_crit);
				}
				
				if (self._charAttribute.No_manacost_when_crit) {
					self._charAttribute.No_manacost_once = true;
				}
				if (self._bufferManager._battleLightring.ContainsKey("BF_Add_act_if_crit")) {
					CheckAddAct(self, self._bufferManager._battleLightring["BF_Add_act_if_crit"]._value);
				}
				
				if (self._charAttribute.Add_Mana_when_crit > 0) {
                    CheckAddMana(self, self._charAttribute.Add_Mana_when_crit);
				}
			}

			//identity
			factor = CheckIdentity (self, enemy);
			// The identity and distance factors are each floored at a 0.1 multiplier, so even
			// large reductions leave 10% of the hit.
			damage *= Mathf.Max (0.1f, (1 + factor));
			
			//distance		
			factor = CheckDistance (damageDistance, self, enemy);
			damage *= Mathf.Max (0.1f, (1 + factor));
			
			//abs damage
			damage = CheckAbsDamage (enemy, damage, skillCell._damageDis);
			
			//block
            if (skillCell._canBlock)
            {
                // Block subtracts a flat amount and can push damage to zero or below, which skips
                // all the hit processing further down.
                damage = CheckBlock(enemy, damage);
            }			

			//Reduce_damage
			if (enemy._charAttribute.Reduce_damage > 0) {
				// Reductions apply one after another, so 20% and 10% leave 0.8 * 0.9 = 0.72, not
				// 0.7.
				damage -= enemy._charAttribute.Reduce_damage * damage / 100;
			}
			
			if (enemy._bufferManager._battleBuffer.ContainsKey("BF_Reduce_all_damage")) {
				damage -= enemy._bufferManager._battleBuffer ["BF_Reduce_all_damage"]._value * damage / 100;
			}
			// This shield-linked reduction applies only while the target still has mana.
			if (enemy._charAttribute.Reduce_damage_with_shield > 0 && enemy._charState._mp > 0) {
				damage -= enemy._charAttribute.Reduce_damage_with_shield * damage / 100;
			}
			// Applies only while GlobalSkillManager reports an active battle buff.
			if (GlobalSkillManager.Instance.HasBattleBuff () && enemy._charAttribute.Reduce_damage_with_jiejie > 0) {
				damage -= enemy._charAttribute.Reduce_damage_with_jiejie * damage / 100;
			}
			
			if (damage > 0) {
				// Any positive hit does at least 1 damage.
				damage = Mathf.Max (1, damage);
				// Kill effects are judged on HP minus this damage before the mana shield, so a hit
				// the shield fully absorbs can still count as a kill here.
				CheckKillEffect (self, enemy, skillCell, enemy._charState._hp - damage);
				// Thorns are based on the damage capped at the target's remaining HP, computed
				// before the mana shield takes its share.
				float thornsHealth = Mathf.Min (damage, enemy._charState._hp);
				thornsHealth = CheckThornsDamage (enemy, thornsHealth);
				damage = CheckManaShield (enemy, damage);
				if (damage > 0) {
					// The target gains Ep equal to the hit as a percent of its max Life: 250
					// damage on 1000 Life gives 25.
					AddEp (enemy, 100 * damage / enemy._charAttribute.Life);

					if (self._charAttribute.FrozenToChillTarget > 0 && enemy._bufferManager._battleBuffer.ContainsKey("BF_Chill")) {
						// A hit on a chilled target can freeze it for 2, with FrozenToChillTarget
						// as the chance.
						CheckFreeze (self, enemy, self._charAttribute.FrozenToChillTarget, 2);
					}

					if (self._charAttribute.Infect_damage > UnityEngine.Random.Range (0, 100)) {					
						// Infect_damage deals the full amount to the target and to each living
						// orthogonal ally of it, instead of to the target alone.
						List<CharControl> targets = FindCloseTargets (enemy);
						foreach (CharControl i in targets) {
							SetHp(i,i._charState._hp - damage, self);
							if (isCircit) {
								i.AddBattleStatusMessage (BattleStatusMessage.StatusType.Damage_Double, "-" + Utils.GetBattleNumberStr (damage),true);
							} else {
								i.AddBattleStatusMessage (BattleStatusMessage.StatusType.Damage, "-" + Utils.GetBattleNumberStr (damage),true);
							}
						}
					} else {
						SetHp(enemy,enemy._charState._hp - damage, self);
						if (isCircit) {
							enemy.AddBattleStatusMessage (BattleStatusMessage.StatusType.Damage_Double, "-" + Utils.GetBattleNumberStr (damage),true);
						} else {
							enemy.AddBattleStatusMessage (BattleStatusMessage.StatusType.Damage, "-" + Utils.GetBattleNumberStr (damage),true);
						}
					}
				}                     

				// Life steal and the kill check use the damage left after the mana shield. The
				// basic status procs need _canHitRecover.
				CheckHitRecover (self, enemy, damage, skillCell._canHitRecover);
				if (skillCell._canHitRecover) {
					CheckBasicBuffer (self, enemy);
				}
				if (skillCell._canThorns && thornsHealth > 0) {
					// Thorns against a Hero with a Shield-type item in equipment slot 7 are cut by
					// the YaZhi pet skill percent, and the pet icon is shown.
					if (self._charIdentity == CharControl.eCharIdentity.Hero && PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.YaZhi) > 0f && self._charState.GetCurrentEquipments().ContainsKey(7) && self._charState.GetCurrentEquipments()[7] != null && self._charState.GetCurrentEquipments()[7]._type == Equipment.EquipmentType.Shield)
                    {
                        thornsHealth = thornsHealth * (100 - PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.YaZhi))/100;
						self.AddBattleStatusMessage(BattleStatusMessage.StatusType.Buffer, Localization.Get("pet_skill_name_YaZhi"),false);
						GameObject hufushow1 = (GameObject)Resources.Load<GameObject> ("SkillEffects/BattlePet");
						Utils.Instance.QuickInstantiate (hufushow1, self.gameObject.transform).GetComponent<BattlePet> ().Setup (PetManager.Instance._pet_state.GetPet()._iconName,true,string.Empty);
                    }
				    if (thornsHealth > 0)
				    {
					    thornsHealth = Mathf.Max(1, thornsHealth);
					    // Thorns are applied to the attacker through SetHp, at least 1, with no
					    // killer passed.
					    SetHp(self,self._charState._hp - thornsHealth);
					    self.AddBattleStatusMessage(BattleStatusMessage.StatusType.Damage, Localization.Get("battle_thorns") + " " + Utils.GetBattleNumberStr(thornsHealth),true);
				    }					
				}
                // Pet sleep and Hufu stun affect only non-player attackers.
                CheckPetSleep(self);
                CheckHufuStun(self);
			}

            CheckUnderAttack(self, enemy);
            CheckTujiDamage(self, enemy);

			return damage;
		}

        /// <summary>
        /// While the BF_Tuji lightring is active and mana remains, each hit also burns mana to deal
        /// extra damage that bypasses armor and resistances. With mp 500 and value 20 it spends 500
        /// * 20 / 5 / 100 = 20 mp, at least 1. Mana_shield 2 turns that into 40 damage, raised
        /// further by the fraction in Mana_damage_addition.
        /// </summary>
        void CheckTujiDamage(CharControl self, CharControl enemy)
        {
            if (self._bufferManager._battleLightring.ContainsKey("BF_Tuji"))
            {                
                if (self._charState._mp > 0)
                {
                    float damage1 = self._charState._mp * self._bufferManager._battleLightring["BF_Tuji"]._value / 5f / 100f;
                    damage1 = Mathf.Max(1, damage1);
                    self.AddBattleStatusMessage(BattleStatusMessage.StatusType.Sub_Hudun, "-" + Utils.GetBattleNumberStr(damage1 * self._charAttribute.Mana_shield),false);
                    self.SetMp(self._charState._mp - damage1);

                    float damage2 = damage1 * self._charAttribute.Mana_shield;
                    if (self._charAttribute.Mana_damage_addition > 0)
                    {
                        damage2 += damage2 * self._charAttribute.Mana_damage_addition;
                    }
                    enemy.AddBattleStatusMessage(BattleStatusMessage.StatusType.Sub_Hudun, "-" + Utils.GetBattleNumberStr(damage2),false);
                    SetHp(enemy, enemy._charState._hp - damage2);
                }
            }
        }

        public bool CheckCritChance(CharControl self, CharControl enemy)
        {
            // A debug flag on TestBed makes every roll here a crit.
            if (TestBed.Instance._debug_always_crit)
            {
                return true;
            }
            // The target's Crit_res is subtracted from the attacker's chance, and the bonuses
            // below add on top.
            float crit_chance = self._charAttribute.Crit_chance - enemy._charAttribute.Crit_res;
            if (self._charAttribute.Add_Crit_with_shield > 0 && self._charState._mp > 0)
            {
                crit_chance += self._charAttribute.Add_Crit_with_shield;
            }
            if (enemy._bufferManager._battleBuffer.ContainsKey("BF_Chill") || enemy._bufferManager._battleBuffer.ContainsKey("BF_Freeze"))
            {
                crit_chance += self._charAttribute.Add_Crit_chance_to_cold_target;
            }
            if (enemy._bufferManager._battleBuffer.ContainsKey("BF_Crit_Onhit"))
            {
                crit_chance += enemy._bufferManager._battleBuffer["BF_Crit_Onhit"]._value;
            }
            // Must_crit_low_hp forces the chance to 100 when the target's HP percent is below it.
            if (self._charAttribute.Must_crit_low_hp > 0 && enemy._charState._hp / enemy._charAttribute.Life < self._charAttribute.Must_crit_low_hp / 100)
            {
                crit_chance = 100;
            }
            // The roll is an integer from 0 to 99 and succeeds when the chance is strictly
            // greater. Chance 30 succeeds on 0..29, 100 always succeeds and 0 never does. Every
            // chance roll in this class uses this pattern.
            return crit_chance > UnityEngine.Random.Range (0, 100);
        }

		/// <summary>
		/// Cuts damage by the target's resistance for the damage type and raises it by the
		/// attacker's enhancement. Dark and Poison have no ignore attribute; for the others,
		/// Ignore_*_res removes that percent of the resistance first.
		/// </summary>
		float CheckRes (float damage, CharControl self, CharControl enemy, SkillCell.DamageType damageType)
		{
			float res = 0;
			float factor = 0;

			//res
			switch (damageType) {
				case SkillCell.DamageType.Cold: {
					res = enemy._charAttribute.Cold_res * (100 - self._charAttribute.Ignore_Cold_res) / 100;
					factor = self._charAttribute.Enhance_cold / 100;
					break;
				}
				case SkillCell.DamageType.Dark: {
					res = enemy._charAttribute.Dark_res;
					factor = self._charAttribute.Enhance_dark / 100;
					break;
				}
				case SkillCell.DamageType.Fire: {
					res = enemy._charAttribute.Fire_res * (100 - self._charAttribute.Ignore_Fire_res) / 100;
					factor = self._charAttribute.Enhance_fire / 100;
					break;
				}
				case SkillCell.DamageType.Holy: {
					res = enemy._charAttribute.Holy_res * (100 - self._charAttribute.Ignore_Holy_res) / 100;
					factor = self._charAttribute.Enhance_holy / 100;
					break;
				}
				case SkillCell.DamageType.Lighting: {
					res = enemy._charAttribute.Lighting_res * (100 - self._charAttribute.Ignore_Lighting_res) / 100;
					factor = self._charAttribute.Enhance_lighting / 100;
					break;
				}
				case SkillCell.DamageType.Arcane: {
					res = enemy._charAttribute.Arcane_res * (100 - self._charAttribute.Ignore_Arcane_res) / 100;
					factor = self._charAttribute.Enhance_arcane / 100;
					break;
				}
				case SkillCell.DamageType.Phy: {
					res = enemy._charAttribute.Phy_res * (100 - self._charAttribute.Ignore_Phy_res) / 100;
					factor = self._charAttribute.Enhance_phy / 100;
					break;
				}
				case SkillCell.DamageType.Poison: {
					res = enemy._charAttribute.Poison_res;
					factor = self._charAttribute.Enhance_poison / 100;
					break;
				}
			}
			// Negative resistance is clamped to zero, so it never increases damage.
			res = Mathf.Max (0, res);			
			// Resist 40 against an attacker of level 20 gives 40 / (40 + 20 * 2) = 0.5, halving
			// damage. Enhancement then multiplies by (1 + enhance / 100).
			damage = damage * (1 - res / (res + self._charState._level * GetresRatio (self._charState._level)));
			damage *= 1 + factor;

			return damage;
		}
		
		/// <summary>
		/// Adds the attacker's flat elemental damages, each cut by its own resistance and raised by
		/// its enhancement. Only the element matching the cell's damage type is scaled by the skill
		/// percent; the rest are added in full. Poison is not added to the hit but applied as a
		/// poison buffer, and the final total is raised by 20%.
		/// </summary>
		float CheckAdditionDamage (CharControl self, CharControl enemy, SkillCell.DamageType damageType, float skillDamagePercent)
		{
			float damage = 0;
			if (self._charAttribute.Cold_damage > 0) {
				float res = enemy._charAttribute.Cold_res * (100 - self._charAttribute.Ignore_Cold_res) / 100;
				float fres = res / (res + self._charState._level * GetresRatio (self._charState._level));
				float temp = self._charAttribute.Cold_damage * (1 - fres) * (1 + self._charAttribute.Enhance_cold / 100);
				if (damageType == SkillCell.DamageType.Cold) {
					temp *= skillDamagePercent / 100;
				}
				damage += temp;
			}
			if (self._charAttribute.Dark_damage > 0) {
				float res = enemy._charAttribute.Dark_res;
				float fres = res / (res + self._charState._level * GetresRatio (self._charState._level));
				float temp = self._charAttribute.Dark_damage * (1 - fres) * (1 + self._charAttribute.Enhance_dark / 100);
				if (damageType == SkillCell.DamageType.Dark) {
					temp *= skillDamagePercent / 100;
				}
				damage += temp;
			}
			if (self._charAttribute.Fire_damage > 0) {
				float res = enemy._charAttribute.Fire_res * (100 - self._charAttribute.Ignore_Fire_res) / 100;
				float fres = res / (res + self._charState._level * GetresRatio (self._charState._level));
				float temp = self._charAttribute.Fire_damage * (1 - fres) * (1 + self._charAttribute.Enhance_fire / 100);
				if (damageType == SkillCell.DamageType.Fire) {
					temp *= skillDamagePercent / 100;
				}
				damage += temp;
			}
			if (self._charAttribute.Holy_damage > 0) {
				float res = enemy._charAttribute.Holy_res * (100 - self._charAttribute.Ignore_Holy_res) / 100;
				float fres = res / (res + self._charState._level * GetresRatio (self._charState._level));
				float temp = self._charAttribute.Holy_damage * (1 - fres) * (1 + self._charAttribute.Enhance_holy / 100);
				if (damageType == SkillCell.DamageType.Holy) {
					temp *= skillDamagePercent / 100;
				}
				damage += temp;				
			}
			if (self._charAttribute.Lighting_damage > 0) {
				float res = enemy._charAttribute.Lighting_res * (100 - self._charAttribute.Ignore_Lighting_res) / 100;
				float fres = res / (res + self._charState._level * GetresRatio (self._charState._level));
				float temp = self._charAttribute.Lighting_damage * (1 - fres) * (1 + self._charAttribute.Enhance_lighting / 100);
				if (damageType == SkillCell.DamageType.Lighting) {
					temp *= skillDamagePercent / 100;
				}
				damage += temp;
			}
			if (self._charAttribute.Arcane_damage > 0) {
				float res = enemy._charAttribute.Arcane_res * (100 - self._charAttribute.Ignore_Arcane_res) / 100;
				float fres = res / (res + self._charState._level * GetresRatio (self._charState._level));
				float temp = self._charAttribute.Arcane_damage * (1 - fres) * (1 + self._charAttribute.Enhance_arcane / 100);
				if (damageType == SkillCell.DamageType.Arcane) {
					temp *= skillDamagePercent / 100;
				}
				damage += temp;
			}
			if (self._charAttribute.Poison_damage > 0) {
				// Poison resistance has no ignore attribute. The poison share is scaled by the
				// identity factor and by 1.2, then applied for duration 3 through CheckPoison.
				float res = enemy._charAttribute.Poison_res / (enemy._charAttribute.Poison_res + self._charState._level * GetresRatio (self._charState._level));
				float poisonDamage = self._charAttribute.Poison_damage * (1 - res) * (1 + self._charAttribute.Enhance_poison / 100);
				float damageStatus1 = CheckIdentity (self, enemy);
				poisonDamage *=  Mathf.Max (0.1f, (1 + damageStatus1));
				poisonDamage *= 1.2f;
				CheckPoison (self, enemy, poisonDamage, 3);
			}
			damage *= 1.2f;
			return damage;
		} 

        /// <summary>
        /// Runs when the projected HP is at or below zero. Killing a target that carries
        /// BF_Deep_dmage grants crit chance for 3 and cp. The energy and act grants depend on the
        /// attacker's attributes and the cell.
        /// </summary>
        void CheckKillEffect(CharControl self, CharControl enemy, SkillCell cell, float hp)
        {
           if (hp <= 0)
            {
                if (enemy._bufferManager._battleBuffer.ContainsKey("BF_Deep_dmage"))
                {
                    if (self._charAttribute.Add_Crit_kill_deep_damage > 0)
                    {
                        CheckAddCritChance(self, self._charAttribute.Add_Crit_kill_deep_damage, 3);
                    }
                    if (self._charAttribute.Add_Cp_kill_deep_damage > 0)
                    {
                        CheckAddCp(self, self._charAttribute.Add_Cp_kill_deep_damage, 100);
                    }
                }
                if (self._charAttribute.Add_Energy_when_kill > 0)
                {
                    CheckAddEnergy(self, self._charAttribute.Add_Energy_when_kill);
                }
                if (cell.Add_act_when_kill > 0)
                {
                    CheckAddAct(self, cell.Add_act_when_kill);
                }
            }
        }

        /// <summary>
        /// Gathers the attacker's HP and mana recovery from one hit. The hit and kill bonuses and
        /// life steal need canHitRecover, but a BF_Mana_Onhit buffer on the target grants mana
        /// either way.
        /// </summary>
        void CheckHitRecover(CharControl self, CharControl enemy, float damage, bool canHitRecover)
        {
            float totalHp = 0;
            float totalMp = 0;
			if (canHitRecover) {					
				//hit lifesteal
				totalHp += self._charAttribute.Life_per_hit;
                //hit mana
                totalMp += self._charAttribute.Mana_per_hit;

                // This kill check reads HP after SetHp has run, so a target kept alive by
                // HealSeed, taunt or a revive does not count as killed.
                if (enemy._charState._hp <= 0)
                {
                    //kill lifesteal
                    totalHp += self._charAttribute.Life_per_kill + self._charAttribute.Life_kill_percent * self._charAttribute.Life / 100;
                    //kill mana
                    totalMp += self._charAttribute.Mana_per_kill;
					if (enemy._bufferManager._battleBuffer.ContainsKey("BF_Deep_dmage")) {
						if (self._charAttribute.Add_Crit_kill_deep_damage > 0) {
							CheckAddCritChance (self, self._charAttribute.Add_Crit_kill_deep_damage, 3);
						}
						if (self._charAttribute.Add_Cp_kill_deep_damage > 0) {
                            CheckAddCp(self, self._charAttribute.Add_Cp_kill_deep_damage, 100);
						}
					}
				}
				// Life steal is a percent of the damage left after the mana shield: 10 on 300
				// heals 30.
				totalHp += self._charAttribute.Life_steal * damage / 100;				
			}

            if (enemy._bufferManager._battleBuffer.ContainsKey("BF_Mana_Onhit"))
            {
                totalMp += enemy._bufferManager._battleBuffer["BF_Mana_Onhit"]._value;
            }

            // SetHp returns false when healing is blocked, and then no heal number is shown.
            if (totalHp > 0 && SetHp(self, self._charState._hp + totalHp))
            {
                self.AddBattleStatusMessage(BattleStatusMessage.StatusType.Heal, "+" + Utils.GetBattleNumberStr(totalHp),false);
            }

            if (totalMp > 0)
            {
                CheckAddMana(self, totalMp);
            }
        }

        float CheckDistance(SkillCell.DamageDistance damageDistance, CharControl self, CharControl enemy)
		{
			float factor = 0;
			
			//distance			
			if (damageDistance == SkillCell.DamageDistance.Melee) {
				// For melee hits, the target's Reduce_melee minus the attacker's Enhance_player is
				// subtracted and Enhance_melee is added. Values 30, 10 and 5 give -0.2 + 0.05 =
				// -0.15, a ×0.85 multiplier in CheckDamage. Missile hits use the missile
				// attributes the same way.
				factor -= (enemy._charAttribute.Reduce_melee - self._charAttribute.Enhance_player) / 100;
				factor += self._charAttribute.Enhance_melee / 100;
			}
			
			if (damageDistance == SkillCell.DamageDistance.Missile) {
                factor -= (enemy._charAttribute.Reduce_missile - self._charAttribute.Enhance_player) / 100;
				factor += self._charAttribute.Enhance_missile / 100;
			}
			
			return factor;
		}
		
		float CheckIdentity (CharControl self, CharControl enemy)
		{
			float factor = 0;
			
			//identity
			if (self._charIdentity == CharControl.eCharIdentity.Boss || self._charIdentity == CharControl.eCharIdentity.Hero || self._charIdentity == CharControl.eCharIdentity.Enemy_summon) {
				// Returns an additive damage factor from both characters' identities. An attacker
				// that is a Boss, Hero or Enemy_summon faces the target's Reduce_boss, and Elites
				// face Reduce_elites, each lessened by Enhance_player. Targets of those identities
				// give the attacker's Enhance_boss or Enhance_elites; other identities add
				// nothing.
				factor -= (enemy._charAttribute.Reduce_boss - self._charAttribute.Enhance_player) / 100;
			}
			if (self._charIdentity == CharControl.eCharIdentity.Elites) {
				factor -= (enemy._charAttribute.Reduce_elites - self._charAttribute.Enhance_player) / 100;
			}
			
			if (enemy._charIdentity == CharControl.eCharIdentity.Boss || enemy._charIdentity == CharControl.eCharIdentity.Hero || enemy._charIdentity == CharControl.eCharIdentity.Enemy_summon) {
				factor += self._charAttribute.Enhance_boss / 100;				
			}
			if (enemy._charIdentity == CharControl.eCharIdentity.Elites) {
				factor += self._charAttribute.Enhance_elites / 100;
			}

			return factor;
		}
		
		float CheckBlock (CharControl enemy, float damage)
		{
			// After a successful roll, block subtracts Block_amount as a flat number and grants
			// energy if configured.
			if (enemy._charAttribute.Block_chance > UnityEngine.Random.Range (0, 100)) {
				enemy.AddBattleStatusMessage (BattleStatusMessage.StatusType.Buffer, Localization.Get ("battle_block"),false);
				if (enemy._charAttribute.Add_Energy_when_block > 0) {
					CheckAddEnergy (enemy, enemy._charAttribute.Add_Energy_when_block);
				}
				return damage - enemy._charAttribute.Block_amount;
			}
			return damage;
		}

        bool CheckDodge(CharControl self, CharControl enemy)
        {
            // An attacker with energy and CantDodge_xuli can never be dodged.
            if (self._charState._energy > 0 && self._charAttribute.CantDodge_xuli)
            {
                return false;
            }
            float dodge = enemy._charAttribute.Dodge;
            if (self._bufferManager._battleBuffer.ContainsKey("BF_Blind"))
            {
                // A blinded attacker faces a dodge of 1 - (1 - d) * 0.5: 20 becomes 60 and 0
                // becomes 50, before Ignore_dodge is subtracted.
                dodge = (1 - (1 - dodge / 100) * 0.5f) * 100;
            }
            dodge -= self._charAttribute.Ignore_dodge;
            if (dodge > UnityEngine.Random.Range(0, 100))
            {
                enemy.AddBattleStatusMessage(BattleStatusMessage.StatusType.Buffer, Localization.Get("battle_dodge"),false);
                if (enemy._charAttribute.Add_Energy_when_dodge > 0)
                {
                    CheckAddEnergy(enemy, enemy._charAttribute.Add_Energy_when_dodge);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Converts part of a hit into mana loss. Mana spent is min(mp, damage / Mana_shield), at
        /// least 1, and absorbs that amount times Mana_shield. With 300 damage, ratio 2 and 100 mp,
        /// it spends 100 mp, absorbs 200 and leaves 100. Any hit on the shield wakes a sleeping
        /// target, and leftovers under 1 become 0.
        /// </summary>
        float CheckManaShield(CharControl enemy, float damage)
        {
            if (enemy._charAttribute.Mana_shield > 0 && enemy._charState._mp > 0)
            {
                if (enemy._bufferManager._battleBuffer.ContainsKey("BF_Sleep"))
                {
                    enemy._bufferManager.RemoveBattleBuffer("BF_Sleep");
                }
                float mpDam = Mathf.Min(enemy._charState._mp, damage / enemy._charAttribute.Mana_shield);
                mpDam = Mathf.Max(1, mpDam);
                enemy.AddBattleStatusMessage(BattleStatusMessage.StatusType.Sub_Hudun, "-" + Utils.GetBattleNumberStr(mpDam * enemy._charAttribute.Mana_shield),false);
                enemy.SetMp(enemy._charState._mp - mpDam);
                damage -= mpDam * enemy._charAttribute.Mana_shield;
                if (damage < 1)
                {
                    damage = 0;
                }
            }
            return damage;
        }

        /// <summary>
        /// Thorns are a percent of the given damage: 20 on 150 reflects 30.
        /// </summary>
        float CheckThornsDamage(CharControl enemy, float damage)
        {
            float thornsDamage = 0;
            if (enemy._charAttribute.Thorns > 0)
            {
                thornsDamage += enemy._charAttribute.Thorns * damage / 100;
            }
            return thornsDamage;
        }

        float CheckAbsDamage(CharControl enemy, float damage, SkillCell.DamageDistance damageDis)
        {
            //abs damage
            if (enemy._bufferManager._battleBuffer.ContainsKey("BF_Abs_Damage"))
            {
                // The absorb pools drain in order: first the all-damage pool, then the melee or
                // missile pool matching the hit. Each pool loses what it absorbed and is removed
                // once empty.
                float absDam = Mathf.Min(damage, enemy._bufferManager._battleBuffer["BF_Abs_Damage"]._value);
                enemy._bufferManager._battleBuffer["BF_Abs_Damage"]._value -= absDam;
                if (enemy._bufferManager._battleBuffer["BF_Abs_Damage"]._value <= 0)
                {
                    enemy._bufferManager.RemoveBattleBuffer("BF_Abs_Damage");
                }
                damage -= absDam;
                enemy.AddBattleStatusMessage(BattleStatusMessage.StatusType.Abs_damage, Localization.Get("battle_absort"),false);
            }
            if (damageDis == SkillCell.DamageDistance.Melee && enemy._bufferManager._battleBuffer.ContainsKey("BF_Abs_Melee_Damage"))
            {
                float absDam = Mathf.Min(damage, enemy._bufferManager._battleBuffer["BF_Abs_Melee_Damage"]._value);
                enemy._bufferManager._battleBuffer["BF_Abs_Melee_Damage"]._value -= absDam;
                if (enemy._bufferManager._battleBuffer["BF_Abs_Melee_Damage"]._value <= 0)
                {
                    enemy._bufferManager.RemoveBattleBuffer("BF_Abs_Melee_Damage");
                }
                damage -= absDam;
                enemy.AddBattleStatusMessage(BattleStatusMessage.StatusType.Abs_damage, Localization.Get("battle_absort"),false);
            }
            if (damageDis == SkillCell.DamageDistance.Missile && enemy._bufferManager._battleBuffer.ContainsKey("BF_Abs_Missile_Damage"))
            {
                float absDam = Mathf.Min(damage, enemy._bufferManager._battleBuffer["BF_Abs_Missile_Damage"]._value);
                enemy._bufferManager._battleBuffer["BF_Abs_Missile_Damage"]._value -= absDam;
                if (enemy._bufferManager._battleBuffer["BF_Abs_Missile_Damage"]._value <= 0)
                {
                    enemy._bufferManager.RemoveBattleBuffer("BF_Abs_Missile_Damage");
                }
                damage -= absDam;
                enemy.AddBattleStatusMessage(BattleStatusMessage.StatusType.Abs_damage, Localization.Get("battle_absort"),false);
            }
            return damage;
        }

        /// <summary>
        /// Adds or refreshes a lightring. Unlike AddBuffer, the duration is not scaled. An existing
        /// entry keeps the higher value, takes the new duration and keeps its original owner.
        /// </summary>
        void AddLightring(CharControl target, string key, BattleBuffer buffer)
		{
			buffer.key = key;
			if (target._bufferManager._battleLightring.ContainsKey (key)) {
				BattleBuffer b = target._bufferManager._battleLightring [key];
				b._value = Mathf.Max (b._value, buffer._value);
				b._duration = buffer._duration;
				b._lastFrame = BattleControl.Instance._actionFrame;
			} else {
				target._bufferManager.AddBattleLightring (buffer);
				buffer._lastFrame = BattleControl.Instance._actionFrame;
			}
		}
		
		/// <summary>
		/// Adds or merges a timed buffer under key. Durations from callers are multiplied by 20
		/// before storage. With addValue the values stack and _level increments; otherwise the
		/// higher value is kept, and the longer duration wins either way. The passed buffer is
		/// itself changed, so callers pass a fresh one each time.
		/// </summary>
		void AddBuffer(CharControl target, string key, BattleBuffer buffer, bool addValue)
		{
			buffer.key = key;
			buffer._duration *= 20;
            if (key == "BF_Sub_Speed" && target._charIdentity == CharControl.eCharIdentity.Boss)
            {
                // BF_Sub_Speed on a Boss is shortened by 3 + GetZhoumu(). When that returns 0,
                // duration 3 becomes 60 after scaling and then 20.
                buffer._duration = buffer._duration / (3 + DataControl.Instance.GetZhoumu());
            }
			if (target._bufferManager._battleBuffer.ContainsKey (key)) {
				BattleBuffer b = target._bufferManager._battleBuffer [key];
				if (addValue) {
					// Stacking example: an existing burn of 50 plus a new 30 gives 80.
					// CheckAddSpeed5 reads _level to cap its stacks.
					b._value += buffer._value;
                    b._level++;
				} else {
					b._value = Mathf.Max (b._value, buffer._value);
				}				
				b._duration = Mathf.Max(b._duration, buffer._duration);
				b._lastFrame = BattleControl.Instance._actionFrame;
			} else {
				buffer._lastFrame = BattleControl.Instance._actionFrame;
				target._bufferManager.AddBattleBuffer (buffer);
			}
		}

		/// <summary>
		/// Burn of a fixed amount with no owner, no chance roll and no resistance. It stacks onto
		/// any existing BF_Burn.
		/// </summary>
		void CheckBurnDirect (CharControl target, float value, float duration = 1)
		{
			float damage = value;
			
			target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Debuffer, Localization.Get ("battle_burn"),false);
			
			BattleBuffer bb = new BattleBuffer ();			
			bb._duration = duration;//time
			bb._value = damage;

			AddBuffer (target, "BF_Burn", bb, true);
		}

		/// <summary>
		/// Burn based on the attacker's damage: value percent of GetDamage, cut by armor and fire
		/// resistance (without Ignore_Fire_res), raised by Enhance_fire, and scaled by the identity
		/// factor floored at 0.1. It stacks onto BF_Burn with the attacker as owner.
		/// </summary>
		void CheckBurn (CharControl self, CharControl target, float value, float chance, float duration = 1)
		{
			if (chance > UnityEngine.Random.Range (0, 100)) {
				float damage = self._charAttribute.GetDamage () * value / 100;
				bool isCritBurn = false;
				//armor
				float e_armor = target._charAttribute.GetArmor ();
				float e_armorV = e_armor / (e_armor + self._charState._level * GetArmorRatio (self._charState._level));
				damage *= 1 - e_armorV;

				float res = target._charAttribute.Fire_res / (target._charAttribute.Fire_res + self._charState._level * GetresRatio (self._charState._level));
				damage = damage * (1 - res) * (1 + self._charAttribute.Enhance_fire / 100);

				//identity
				float damageStatus1 = CheckIdentity (self, target);				
				damage *= Mathf.Max (0.1f, (1 + damageStatus1));
				
				if (isCritBurn) {
					target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Debuffer_Double, Localization.Get ("battle_burn"),false);
				} else {
					target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Debuffer, Localization.Get ("battle_burn"),false);
				}
				if (self._charAttribute.Add_burn_time > 0) {
					// Add_burn_time stretches both time and damage: 50 turns duration 2 into 3 and
					// damage 100 into 150.
					duration *= 1 + self._charAttribute.Add_burn_time / 100;
					damage *= 1 + self._charAttribute.Add_burn_time / 100;
				}

				BattleBuffer bb = new BattleBuffer ();			
				bb._duration = duration;//time;
				bb._value = damage;
				bb._owner = self;
				AddBuffer (target, "BF_Burn", bb, true);
			}
		}

		/// <summary>
		/// Same formula as CheckBurn with cold resistance and Enhance_cold, stacking into
		/// BF_Cold_Burn. Add_burn_time is not applied.
		/// </summary>
		void CheckColdBurn (CharControl self, CharControl target, float value, float chance, float duration = 1)
		{
			if (chance > UnityEngine.Random.Range (0, 100)) {
				float damage = self._charAttribute.GetDamage () * value / 100;
				bool isCritBurn = false;
				//armor
				float e_armor = target._charAttribute.GetArmor ();
				float e_armorV = e_armor / (e_armor + self._charState._level * GetArmorRatio (self._charState._level));
				damage *= 1 - e_armorV;
				
				float res = target._charAttribute.Cold_res / (target._charAttribute.Cold_res + self._charState._level * GetresRatio (self._charState._level));
				damage = damage * (1 - res) * (1 + self._charAttribute.Enhance_cold / 100);
				
				//identity
				float damageStatus1 = CheckIdentity (self, target);				
				damage *= Mathf.Max (0.1f, (1 + damageStatus1));
				
				if (isCritBurn) {
					target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Debuffer_Double, Localization.Get ("battle_cold_burn"),false);
				} else {
					target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Debuffer, Localization.Get ("battle_cold_burn"),false);
				}
				
				BattleBuffer bb = new BattleBuffer ();			
				bb._duration = duration;//time;
				bb._value = damage;
				bb._owner = self;
				AddBuffer (target, "BF_Cold_Burn", bb, true);
			}
		}
		
		/// <summary>
		/// Applies poison without a chance roll; value is an amount already computed.
		/// Poison_reduce_time of 100 or more blocks it. Below that, both time and amount shrink: 40
		/// leaves 60% of each. It stacks into BF_Poison.
		/// </summary>
		void CheckPoison (CharControl self, CharControl target, float value, float duration = 1)
		{
            if (target._charAttribute.Poison_reduce_time >= 100)
            {
                target.AddBattleStatusMessage(BattleStatusMessage.StatusType.Buffer, Localization.Get("battle_immune"),false);
                return;
            }
			float damage = value;
			bool isCritBurn = false;
			if (isCritBurn) {
				target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Debuffer_Double, Localization.Get ("battle_poison"),false);
			} else {
				target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Debuffer, Localization.Get ("battle_poison"),false);
			}
			
			BattleBuffer bb = new BattleBuffer ();			
			bb._duration = duration * (1 - target._charAttribute.Poison_reduce_time / 100);
			bb._value = value * (1 - target._charAttribute.Poison_reduce_time / 100);
			bb._owner = self;
			AddBuffer (target, "BF_Poison", bb, true);
		}
		
		/// <summary>
		/// Control-effect pattern shared by the helpers below. Roll the chance, treat a reduce time
		/// of 100 or more as immunity, and shorten the duration by the reduce percent. Then add a
		/// non-stacking buffer that keeps the longer duration, and roll Thorns_all to reflect the
		/// effect onto self.
		/// </summary>
		void CheckStun (CharControl self, CharControl target, float chance, float duration = 1)
		{
			if (chance > UnityEngine.Random.Range (0, 100)) {
				if (target._charAttribute.Stun_reduce_time >= 100) {
					target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Buffer, Localization.Get ("battle_immune"),false);
				} else {
					
					target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Debuffer, Localization.Get ("battle_stun"),false);
					
					BattleBuffer bb = new BattleBuffer ();			
					bb._duration = duration * (1 - target._charAttribute.Stun_reduce_time / 100);					
					AddBuffer (target, "BF_Stun", bb, false);
					if (target._charAttribute.Thorns_all > UnityEngine.Random.Range (0, 100)) {
						target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Buffer, Localization.Get ("battle_thorns_all"),false);
                        if (self != null)
                        {
                            // The reflection passes null as self, so a reflected effect cannot
                            // reflect again; it uses the original, unreduced duration. Effects
                            // cast with a null self are never reflected.
                            CheckStun(null, self, 100, duration);
                        }
					}
				}
			}
		}
										
		void CheckSleep (CharControl self, CharControl target, float chance, float duration = 1)
		{
			if (chance > UnityEngine.Random.Range (0, 100)) {
				if (target._charAttribute.Sleep_reduce_time >= 100) {
					target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Buffer, Localization.Get ("battle_immune"),false);
				}  else {
					target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Debuffer, Localization.Get ("battle_sleep"),false);
					
					BattleBuffer bb = new BattleBuffer ();			
					bb._duration = duration * (1 - target._charAttribute.Sleep_reduce_time / 100);					
					AddBuffer (target, "BF_Sleep", bb, false);
					
					if (target._charAttribute.Thorns_all > UnityEngine.Random.Range (0, 100)) {
						target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Buffer, Localization.Get ("battle_thorns_all"),false);
						if (self != null) {
							CheckSleep (null, self, 100, duration);
						}
					}
				}
			}
		}

		void CheckChill (CharControl self, CharControl target, float chance, float duration = 1)
		{
			if (chance > UnityEngine.Random.Range (0, 100)) {
				if (target._charAttribute.Chill_reduce_time >= 100) {
					target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Buffer, Localization.Get ("battle_immune"),false);
				} else {
					List<CharControl> targets = new List<CharControl> ();
					// Infect_cold spreads the chill to the target and its living orthogonal
					// allies. Each gets its own reduced duration and its own reflection roll.
					if (self != null && self._charAttribute.Infect_cold > UnityEngine.Random.Range (0, 100)) {
						targets = FindCloseTargets (target);
					} else {
						targets.Add (target);
					}
					foreach (CharControl i in targets) {
						i.AddBattleStatusMessage (BattleStatusMessage.StatusType.Debuffer, Localization.Get ("battle_chill"),false);
						
						BattleBuffer bb = new BattleBuffer ();			
						bb._duration = duration * (1 - i._charAttribute.Chill_reduce_time / 100);
						// Chill strength stored in the buffer: 0.75 normally, 0.3 when the
						// attacker has a nonzero Chill_addition.
						bb._value = 0.75f;
						if (self != null && self._charAttribute.Chill_addition != 0) {
							bb._value = 0.3f;
						}
						AddBuffer (i, "BF_Chill", bb, false);
						if (i._charAttribute.Thorns_all > UnityEngine.Random.Range (0, 100)) {
							i.AddBattleStatusMessage (BattleStatusMessage.StatusType.Buffer, Localization.Get ("battle_thorns_all"),false);
							if (self != null) {
								CheckChill (null, self, 100, duration);
							}
						}
					}
				}
			}
		}
		
		void CheckFreeze (CharControl self, CharControl target, float chance, float duration = 1)
		{
			if (chance > UnityEngine.Random.Range (0, 100)) {
				if (target._charAttribute.Freeze_reduce_time >= 100) {
					target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Buffer, Localization.Get ("battle_immune"),false);
				} else {
					List<CharControl> targets = new List<CharControl> ();
					if (self != null && self._charAttribute.Infect_cold > UnityEngine.Random.Range (0, 100)) {
						targets = FindCloseTargets (target);
					} else {
						targets.Add (target);
					}
					foreach (CharControl i in targets) {
						// The duration is reduced by each affected character's own
						// Freeze_reduce_time.
						float realDuration = duration * (1 - i._charAttribute.Freeze_reduce_time / 100);
						i.AddBattleStatusMessage (BattleStatusMessage.StatusType.Debuffer, Localization.Get ("battle_freeze"),false);
						
						BattleBuffer bb = new BattleBuffer ();			
						bb._duration = realDuration;
						AddBuffer (i, "BF_Freeze", bb, false);
						
						if (self != null && self._charAttribute.Freeze_with_Cold_burn > 0) {
							// Freeze can add a guaranteed cold burn using Freeze_with_Cold_burn as
							// the damage percent. It can also add a BF_Suibing buffer, which
							// CheckDamage consumes on the next physical hit. Both last as long as
							// the freeze.
							CheckColdBurn (self,i, self._charAttribute.Freeze_with_Cold_burn, 100, realDuration);
						}
						if (self != null && self._charAttribute.Freeze_with_Suibing > 0) {
							BattleBuffer bb2 = new BattleBuffer ();			
							bb2._duration = realDuration;
							bb2._value = self._charAttribute.Freeze_with_Suibing;
							AddBuffer (i, "BF_Suibing", bb2, false);
						}
						
						if (i._charAttribute.Thorns_all > UnityEngine.Random.Range (0, 100)) {
							i.AddBattleStatusMessage (BattleStatusMessage.StatusType.Buffer, Localization.Get ("battle_thorns_all"),false);
							if (self != null) {
								CheckFreeze (null, self, 100, duration);
							}
						}
					}
				}
			}
		}

		void CheckBlind (CharControl self, CharControl target, float chance, float duration = 1)
		{
			if (chance > UnityEngine.Random.Range (0, 100)) {
				if (target._charAttribute.Blind_reduce_time >= 100) {
					target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Buffer, Localization.Get ("battle_immune"),false);
				} else {	
					target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Debuffer, Localization.Get ("battle_blind"),false);
					
					BattleBuffer bb = new BattleBuffer ();			
					bb._duration = duration * (1 - target._charAttribute.Blind_reduce_time / 100);
					AddBuffer (target, "BF_Blind", bb, false);
					if (target._charAttribute.Thorns_all > UnityEngine.Random.Range (0, 100)) {
						target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Buffer, Localization.Get ("battle_thorns_all"),false);
						if (self != null) {
							CheckBlind (null, self, 100, duration);
						}
					}
				}
			}
		}
		
		void CheckNoheal (CharControl self, CharControl target, float chance, float duration = 1)
		{
			if (chance > UnityEngine.Random.Range (0, 100)) {
				if (target._charAttribute.Noheal_reduce_time >= 100) {
					target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Buffer, Localization.Get ("battle_immune"),false);
				} else {
					target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Debuffer, Localization.Get ("battle_noheal"),false);
					
					BattleBuffer bb = new BattleBuffer ();			
					bb._duration = duration * (1 - target._charAttribute.Noheal_reduce_time / 100);
					AddBuffer (target, "BF_Noheal", bb, false);
					if (target._charAttribute.Thorns_all > UnityEngine.Random.Range (0, 100)) {
						target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Buffer, Localization.Get ("battle_thorns_all"),false);
						if (self != null) {
							CheckNoheal (null, self, 100, duration);
						}
					}
				}
			}
		}
		
		void CheckSilence (CharControl self, CharControl target, float chance, float duration = 1)
		{
			if (chance > UnityEngine.Random.Range (0, 100)) {
				if (target._charAttribute.Silence_reduce_time >= 100) {
					target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Buffer, Localization.Get ("battle_immune"),false);
				} else {	
					target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Debuffer, Localization.Get ("battle_silence"),false);
					
					BattleBuffer bb = new BattleBuffer ();			
					bb._duration = duration * (1 - target._charAttribute.Silence_reduce_time / 100);
					AddBuffer (target, "BF_Silence", bb, false);
					if (target._charAttribute.Thorns_all > UnityEngine.Random.Range (0, 100)) {
						target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Buffer, Localization.Get ("battle_thorns_all"),false);
						if (self != null) {
							CheckSilence (null, self, 100, duration);
						}
					}
				}
			}
		}

        void CheckStone(CharControl self, CharControl target, float chance, float duration = 1)
        {
            if (chance > UnityEngine.Random.Range(0, 100))
                {
                if (target._charAttribute.Stone_reduce_time >= 100)
                    {
                    target.AddBattleStatusMessage(BattleStatusMessage.StatusType.Buffer, Localization.Get("battle_immune"),false);
                }
                else
                {
                    target.AddBattleStatusMessage(BattleStatusMessage.StatusType.Debuffer, Localization.Get("battle_stone"),false);

                    BattleBuffer bb = new BattleBuffer();
                    bb._duration = duration * (1 - target._charAttribute.Stone_reduce_time / 100);
                    AddBuffer(target, "BF_Stone", bb, false);
                    if (target._charAttribute.Thorns_all > UnityEngine.Random.Range(0, 100))
                    {
                        target.AddBattleStatusMessage(BattleStatusMessage.StatusType.Buffer, Localization.Get("battle_thorns_all"),false);
                        if (self != null)
                        {
                            CheckStone(null, self, 100, duration);
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Returns the target plus every living character on its side at grid distance exactly 1,
		/// meaning the four orthogonal neighbours; diagonals are √2 away. The target is included
		/// even if dead.
		/// </summary>
		List<CharControl> FindCloseTargets (CharControl target)
		{
			List<CharControl> res = new List<CharControl> ();
			if (target != null) {
				res.Add (target);
				foreach (KeyValuePair<Vector2, CharControl> i in BattleControl.Instance._all_Chars_dic) {
					if (!isEnemy (target, i.Value) && !i.Value.IsDead ()) {
                        if ((i.Key- target.Position).magnitude == 1)
                        {
                            res.Add (i.Value);
						}
					}
				}
			}
			return res;
		}
		
		/// <summary>
		/// Passive status procs from the attacker's chance attributes, each with a fixed duration.
		/// </summary>
		void CheckBasicBuffer (CharControl self, CharControl enemy)
		{
            CheckStun(self, enemy, self._charAttribute.Stun_chance, 1f);
            CheckSleep(self, enemy, self._charAttribute.Sleep_chance, 1.5f);
            CheckChill(self, enemy, self._charAttribute.Chill_chance, 1f);
            CheckSilence(self, enemy, self._charAttribute.Silence_chance, 1.5f);
            CheckBlind(self, enemy, self._charAttribute.Blind_chance, 1.5f);
            CheckStone(self, enemy, self._charAttribute.Stone_chance, 1f);
            CheckFreeze(self, enemy, self._charAttribute.Freeze_chance, 1f);
            CheckNoheal(self, enemy, self._charAttribute.Noheal_chance, 2f);
		}
		
		/// <summary>
		/// Runs after every hit that was not dodged. The target heals from its under-hit
		/// attributes, and each of the attacker's stored AdditionAttribute procs rolls to debuff
		/// the target. Finally the target may chill the attacker.
		/// </summary>
		void CheckUnderAttack (CharControl self, CharControl target)
		{
			//over hit lifesteal
			if (target._charAttribute.Life_under_hit > 0 || target._charAttribute.Life_under_hit_percent > 0) {
				// Flat plus percent of Life: 10 and 2 on 1000 Life heal 30.
				float lifesteal = target._charAttribute.Life_under_hit + target._charAttribute.Life_under_hit_percent * target._charAttribute.Life / 100;
                if (SetHp(target, target._charState._hp + lifesteal))
                {
                    target.AddBattleStatusMessage(BattleStatusMessage.StatusType.Heal, "+" + Utils.GetBattleNumberStr(lifesteal),false);
                }
			}

			//chance addition attribute
			if (self._charAttribute._additionAttribute.ContainsKey ("Deep_damage") && self._charAttribute._additionAttribute ["Deep_damage"]._chance > UnityEngine.Random.Range (0, 100)) {
				BattleBuffer bb = new BattleBuffer ();	
				bb._value = self._charAttribute._additionAttribute ["Deep_damage"]._value;
				bb._duration = self._charAttribute._additionAttribute ["Deep_damage"]._duration;
				AddBuffer (target, "BF_Deep_dmage", bb, false);
			}		
			if (self._charAttribute._additionAttribute.ContainsKey ("Sub_damage") && self._charAttribute._additionAttribute ["Sub_damage"]._chance > UnityEngine.Random.Range (0, 100)) {
				BattleBuffer bb = new BattleBuffer ();	
				bb._value = self._charAttribute._additionAttribute ["Sub_damage"]._value;
				bb._duration = self._charAttribute._additionAttribute ["Sub_damage"]._duration;
				AddBuffer (target, "BF_Sub_Damage", bb, false);
				target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Debuffer, Localization.Get ("battle_sub_damage"),false);
			}		
			if (self._charAttribute._additionAttribute.ContainsKey ("Sub_armor") && self._charAttribute._additionAttribute ["Sub_armor"]._chance > UnityEngine.Random.Range (0, 100)) {
				BattleBuffer bb = new BattleBuffer ();	
				bb._value = self._charAttribute._additionAttribute ["Sub_armor"]._value;
				bb._duration = self._charAttribute._additionAttribute ["Sub_armor"]._duration;
				AddBuffer (target, "BF_Sub_Armor", bb, false);
				target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Debuffer, Localization.Get ("battle_sub_armor"),false);
			}		
			if (self._charAttribute._additionAttribute.ContainsKey ("Sub_phy_res") && self._charAttribute._additionAttribute ["Sub_phy_res"]._chance > UnityEngine.Random.Range (0, 100)) {
				BattleBuffer bb = new BattleBuffer ();	
				bb._value = self._charAttribute._additionAttribute ["Sub_phy_res"]._value;
				bb._duration = self._charAttribute._additionAttribute ["Sub_phy_res"]._duration;
				AddBuffer (target, "BF_Sub_Phy", bb, false);
				target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Debuffer, Localization.Get ("battle_sub_phy_res"),false);
			}		
			if (self._charAttribute._additionAttribute.ContainsKey ("Sub_speed") && self._charAttribute._additionAttribute ["Sub_speed"]._chance > UnityEngine.Random.Range (0, 100)) {
				BattleBuffer bb = new BattleBuffer ();	
				bb._value = self._charAttribute._additionAttribute ["Sub_speed"]._value;
				bb._duration = self._charAttribute._additionAttribute ["Sub_speed"]._duration;
				AddBuffer (target, "BF_Sub_Speed", bb, false);
				target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Debuffer, Localization.Get ("battle_sub_speed"),false);
			}
			
			// The roles are swapped: the target is passed as self, so Chill_Under_Attack is its
			// chance to chill the attacker, and its own Infect_cold can spread the chill.
			CheckChill (target, self, target._charAttribute.Chill_Under_Attack, 1);
		}
		
		/// <summary>
		/// Instant-kill roll. The chance drops by Vit / 100 but never below 1: chance 20 with Vit
		/// 500 gives 15. Success sets HP to 0 through SetHp with the caster as killer, so
		/// Real_death, revives and taunt survival still apply.
		/// </summary>
		void CheckOnehitDead (CharControl self, CharControl target, float chance)
		{
			if (CheckPetProtect (self, target)) {
				return;
			}
            chance -= target._charAttribute.Vit / 100;
            chance = Mathf.Max(1, chance);
			if (chance > UnityEngine.Random.Range (0, 100)) {
				target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Debuffer, Localization.Get ("battle_onehit_dead"),false);
				float damage = target._charState._hp;
				target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Damage, "-" + Utils.GetBattleNumberStr(damage),false);
				SetHp(target, 0 ,self);
			} else {
				target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Buffer, Localization.Get ("battle_onehit_dead_failed"),false);
			}
		}
		
		/// <summary>
		/// Heal over time based on the caster's damage, raised by the caster's Add_Heal_dot and the
		/// target's Add_Being_Healed percents. It stacks into BF_Heal.
		/// </summary>
		void CheckHealDot (CharControl self, CharControl target, float skillHealPercent, float duration)
		{
			float healValue = self._charAttribute.GetDamage () * skillHealPercent / 100;
			if (self._charAttribute.Add_Heal_dot > 0) {
				healValue += healValue * self._charAttribute.Add_Heal_dot / 100;
			}
			if (target._charAttribute.Add_Being_Healed > 0) {
				healValue += healValue * target._charAttribute.Add_Being_Healed / 100;
			}
			
			BattleBuffer bb = new BattleBuffer ();			
			bb._duration = duration;
			bb._value = healValue;
			AddBuffer (target, "BF_Heal", bb, true);
		}
		
		/// <summary>
		/// Direct heal based on the caster's damage. The crit roll uses the caster's Crit_chance
		/// with no Crit_res. A heal blocked in SetHp shows no number and cannot refresh buffers.
		/// </summary>
		void CheckHeal (CharControl self, CharControl target, float skillHealPercent)
		{
			float healValue = self._charAttribute.GetDamage () * skillHealPercent / 100;
			if (self._charAttribute.Add_Heal > 0) {
				healValue += healValue * self._charAttribute.Add_Heal / 100;
			}
			if (target._charAttribute.Add_Being_Healed > 0) {
				healValue += healValue * target._charAttribute.Add_Being_Healed / 100;
			}
            bool isCrit = false;
            if (self._charAttribute.Crit_chance > UnityEngine.Random.Range(0, 100))
            {
                healValue *= self._charAttribute.Crit_damage / 100;
                isCrit = true;
            }
            bool success = SetHp(target,target._charState._hp + healValue);
            if (success)
            {
                if (isCrit)
                {
                    target.AddBattleStatusMessage(BattleStatusMessage.StatusType.Heal_Double, "+" + Utils.GetBattleNumberStr(healValue),false);
                }
                else
                {
                    target.AddBattleStatusMessage(BattleStatusMessage.StatusType.Heal, "+" + Utils.GetBattleNumberStr(healValue),false);
                }
                if (self._charAttribute.Refresh_buffer_with_heal > UnityEngine.Random.Range(0, 100))
                {
                    target.AddBattleStatusMessage(BattleStatusMessage.StatusType.Buffer, Localization.Get("battle_refresh_buffer"),false);
                    target._bufferManager.RefreshBuffer();
                }
            }
		}

		/// <summary>
		/// The first summon-type cell found decides. A skill with none passes this check.
		/// </summary>
		public bool CheckCanSummon (CharControl owner, SkillBase skill)
		{
			for (int i=0; i<skill._cells.Count; i++) {
				SkillCell cell = skill._cells [i];
				switch (cell._skillType) {
					case SkillCell.SkillType.Summon:
					{
						return CanSummon (owner, cell);						
					}
					case SkillCell.SkillType.SummonWall: {
						return CanSummonWall (owner, cell);						
					}
					case SkillCell.SkillType.Summon_on_corpse: {
						return CanSummonOnCorpse (owner, cell) > 0;
					}
				}
			}
			return true;
		}

        /// <summary>
        /// Free slots for this owner's summon_name_kulou summons: limit 3 with 1 alive gives 2, and
        /// 0 once the limit is reached.
        /// </summary>
        int CanSummonOnCorpse(CharControl owner, SkillCell skillCell)
        {
            List<CharControl> summons = BattleControl.Instance.FindSummonByOwner(owner);
            int count = 0;
            foreach (CharControl i in summons)
            {
                if (i._name == "summon_name_kulou")
                {
                    count++;
                }
            }
            if (count < skillCell._additionParam)
            {
                return (int)skillCell._additionParam - count;
            }
            return 0;
        }

        /// <summary>
        /// True while this owner has fewer summon_name_kuilei summons than the limit. CanSummonWall
        /// does the same for summon_name_guqiang.
        /// </summary>
        bool CanSummon(CharControl owner, SkillCell skillCell)
		{
			List<CharControl> summons = BattleControl.Instance.FindSummonByOwner(owner);
			int count = 0;
			foreach (CharControl i in summons) {
				if (i._name == "summon_name_kuilei") {
					count++;
				}
			}
			if (count < skillCell._additionParam) {
				return true;
			}
			return false;
		}
		
			bool CanSummonWall(CharControl owner, SkillCell skillCell)
		{
			List<CharControl> summons = BattleControl.Instance.FindSummonByOwner(owner);
			int count = 0;
			foreach (CharControl i in summons) {
				if (i._name == "summon_name_guqiang") {
					count++;
				}
			}
			if (count < skillCell._additionParam) {
				return true;
			}
			return false;
		}
		
        /// <summary>
        /// Scales the summon's base stats by the skill ratios first, then raises them by the
        /// owner's Add_Summon_* percents. Life 1000 with ratio 0.8 gives 800, and a 25% bonus then
        /// gives 1000. HP and mana are filled and act is set to 1500. Hero-owned summons also gain
        /// crit chance of level / 2 and crit damage of level * 4.
        /// </summary>
        void ConfigureSummon(CharControl summon, CharControl owner, float lifeRatio, float damageRatio, float armorRatio)
		{
			summon._charAttribute.Life *= lifeRatio;
			summon._charAttribute._damage *= damageRatio;
			summon._charAttribute._armor *= armorRatio;

			summon._charAttribute.Life += summon._charAttribute.Life * owner._charAttribute.Add_Summon_life / 100;
			summon._charAttribute._damage += summon._charAttribute._damage * owner._charAttribute.Add_Summon_damage / 100;
			summon._charAttribute._armor += summon._charAttribute._armor * owner._charAttribute.Add_Summon_armor / 100;
			
			summon.SetHp (summon._charAttribute.Life);
			summon.SetMp (summon._charAttribute.Mana);
			summon.SetAct(1500);
			if (owner._charIdentity == CharControl.eCharIdentity.Hero) {
				summon._charAttribute.Crit_chance += (int)summon._charState._level / 2;
				summon._charAttribute._crit_damage += (int)summon._charState._level * 4;
			}
		}

		void CheckSummon (CharControl self, CharControl target, float skillValue, float skillChance, SkillCell skillCell)
		{
			ConfigureSummon (target, self, skillValue / 100, skillValue / 100, 1);
			// The cell's chance doubles as the summon's life steal.
			target._charAttribute.Life_steal += skillChance;
            if (self._charAttribute.Summon_chill)
            {
                target._charAttribute.Chill_chance = 100;
            }
			if (self._charAttribute.Summon_poison) {
				target._charAttribute.Poison_damage = self._charAttribute.Poison_damage;
				target._charAttribute.Enhance_poison = self._charAttribute.Enhance_poison;
			}
		}
		
		/// <summary>
		/// Walls scale life only, and Speed is set to 0. With a positive chance they explode on
		/// death for that percent of their Life. The Dictionary.Add requires a wall that has no
		/// Dead_explode entry yet.
		/// </summary>
		void CheckSummonWall (CharControl self, CharControl target, float skillValue, float skillChance, SkillCell skillCell)
		{			
			ConfigureSummon (target, self, skillValue / 100, 1, 1);
			target._charAttribute.Speed = 0;
			
			if (skillChance > 0) {
				AdditionAttribute add = new AdditionAttribute ();
				add.key = "Dead_explode";
				add._value = skillChance;
				add._chance = 100;
				target._charAttribute._additionAttribute.Add (add.key, add);
			}
		}

        void CheckSummonOnCorpse(CharControl self, CharControl target, float skillValue, SkillCell skillCell)
        {
            ConfigureSummon(target, self, skillValue / 100, skillValue / 100, 1);

            if (self._charAttribute.Summon_chill)
            {
                target._charAttribute.Chill_chance = 100;
            }
            if (self._charAttribute.Summon_poison)
            {
                target._charAttribute.Poison_damage = self._charAttribute.Poison_damage;
                target._charAttribute.Enhance_poison = self._charAttribute.Enhance_poison;
            }
        }
		
		void CheckResurrect (CharControl self, CharControl target, float value, float chance)
		{
			if (chance > UnityEngine.Random.Range (0, 100)) {
				target.Resurrect ();
				target.SetHp (target._charAttribute.Life * value / 100);
				target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Buffer, Localization.Get("pet_skill_name_FuHuo"),false);
                target.UpdateCharStatus();
			}
		}

		/// <summary>
		/// Computes poison damage from the caster's damage through armor, poison resistance,
		/// Enhance_poison and the identity factor, then applies it with CheckPoison. No chance roll
		/// is made here.
		/// </summary>
		void CheckPoisonSkill (CharControl self, CharControl target, float value, float chance, float duration)
		{
			float damage = self._charAttribute.GetDamage () * value / 100;

			//armor
			float e_armor = target._charAttribute.GetArmor ();
			float e_armorV = e_armor / (e_armor + self._charState._level * GetArmorRatio (self._charState._level));
			damage *= 1 - e_armorV;

			float res = target._charAttribute.Poison_res / (target._charAttribute.Poison_res + self._charState._level * GetresRatio((int)self._charState._level));
			damage = damage * (1 - res) * (1 + self._charAttribute.Enhance_poison / 100);

			//identity
			float damageStatus1 = CheckIdentity (self, target);			
			damage *= UnityEngine.Mathf.Max (0.1f, (1 + damageStatus1));

			CheckPoison (self, target, damage, duration);			
		}

        /// <summary>
        /// These wrappers forward straight to the shared helpers. The helpers also serve the
        /// passive procs from CheckBasicBuffer, so changes there affect both paths.
        /// </summary>
        void CheckBurnSkill(CharControl self, CharControl target, float value, float chance, float duration)
        {
            CheckBurn(self, target, value, chance, duration);
        }

        void CheckColdBurnSkill(CharControl self, CharControl target, float value, float chance, float duration)
        {
            CheckColdBurn(self, target, value, chance, duration);
        }

		void CheckChillSkill (CharControl self, CharControl target, float chance, float duration)
		{
			CheckChill (self, target, chance, duration);
		}
		
		void CheckStunSkill (CharControl self, CharControl target, float chance, float duration)
		{
			CheckStun (self, target, chance, duration);
		}

		void CheckSleepSkill (CharControl self, CharControl target, float chance, float duration)
		{
			CheckSleep (self, target, chance, duration);
		}
		
		void CheckSilenceSkill (CharControl self, CharControl target, float chance, float duration)
		{
			CheckSilence (self, target, chance, duration);
		}
		
		void CheckStoneSkill (CharControl self, CharControl target, float chance, float duration)
		{
			CheckStone (self, target, chance, duration);
		}
		
		void CheckFreezeSkill (CharControl self, CharControl target, float chance, float duration)
		{
			CheckFreeze (self, target, chance, duration);
		}

		void CheckNohealSkill (CharControl self, CharControl target, float chance, float duration)
		{
			CheckNoheal (self, target, chance, duration);
		}		
		
		void CheckBlindSkill (CharControl self, CharControl target, float chance, float duration)
		{
			CheckBlind (self, target, chance, duration);
		}

		void CheckAddCp (CharControl target, float value, float chance)
		{
			if (chance > UnityEngine.Random.Range (0, 100)) {
				// The cp gain is truncated, and chance 100 always succeeds.
				target.SetCp (target._charState._cp + (int)value);
			}
		}
		
		void CheckAddCpTemp (CharControl target, float value, float chance)
		{
			if (chance > UnityEngine.Random.Range (0, 100)) {
				target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Heal_Double, "+" + Utils.GetBattleNumberStr(value), false);
				// Temporary cp accumulates in CpTemp; SkillCostAfterCast hands it to the character
				// after a Manual cast.
				target._charAttribute.CpTemp += (int)value;
			}
		}
		
		void CheckRemoveBuffer (CharControl self, CharControl target, float chance)
		{
			if (chance > UnityEngine.Random.Range (0, 100)) {
				target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Debuffer, Localization.Get ("battle_removedebuffer"),false);
				target._bufferManager.RemoveBuffer (false);
			}
		}

		void CheckRemoveDebuffer (CharControl self, CharControl target, float chance)
		{
			if (chance > UnityEngine.Random.Range (0, 100)) {
				target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Buffer, Localization.Get ("battle_removedebuffer"),false);
				target._bufferManager.RemoveDebuffer (false);
			}
		}
		
		/// <summary>
		/// Consumes the whole BF_Burn stack at once for twice its stored value, raised by the
		/// Global_add_all_dot percent. A burn of 120 gives 240, or 360 with a global value of 50.
		/// This variant cannot crit.
		/// </summary>
		void CheckBurnFire (CharControl self, CharControl target)
		{
			float damage = 0;
			if (target._bufferManager._battleBuffer.ContainsKey ("BF_Burn")) {
				damage += target._bufferManager._battleBuffer ["BF_Burn"]._value;
				target._bufferManager.RemoveBattleBuffer ("BF_Burn");
			}

			if (damage > 0) {
				damage *= 2;
				if (GlobalSkillManager.Instance._battleBuffer.ContainsKey ("Global_add_all_dot")) {
					damage *= 1 + GlobalSkillManager.Instance._battleBuffer ["Global_add_all_dot"]._value / 100;
				}
				target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Damage, "-" + Utils.GetBattleNumberStr(damage),false);
				SetHp (target, target._charState._hp - damage);
			}
		}
		
		
		/// <summary>
		/// Consumes the poison, burn and cold burn stacks together and doubles the sum. It may crit
		/// with the caster's Crit_damage before the global dot bonus is applied.
		/// </summary>
		void CheckBurnDot (CharControl self, CharControl target)
		{
			float damage = 0;
			if (target._bufferManager._battleBuffer.ContainsKey ("BF_Poison")) {
				damage += target._bufferManager._battleBuffer ["BF_Poison"]._value;
				target._bufferManager.RemoveBattleBuffer ("BF_Poison");
			}
			if (target._bufferManager._battleBuffer.ContainsKey ("BF_Burn")) {
				damage += target._bufferManager._battleBuffer ["BF_Burn"]._value;
				target._bufferManager.RemoveBattleBuffer ("BF_Burn");
			}
            if (target._bufferManager._battleBuffer.ContainsKey("BF_Cold_Burn")) {
                damage += target._bufferManager._battleBuffer["BF_Cold_Burn"]._value;
                target._bufferManager.RemoveBattleBuffer("BF_Cold_Burn");
            }
			
			if (damage > 0) {
                damage *= 2;
				bool isCircit = false;
				if (CheckCritChance (self, target)) {
					float dc = self._charAttribute.Crit_damage;
					damage *= dc / 100;
					isCircit = true;
				}

				if (GlobalSkillManager.Instance._battleBuffer.ContainsKey ("Global_add_all_dot")) {
					damage *= 1 + GlobalSkillManager.Instance._battleBuffer ["Global_add_all_dot"]._value / 100;
				}
				if (isCircit) {
					target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Damage_Double, "-" + Utils.GetBattleNumberStr(damage),false);
				} else {
					target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Damage, "-" + Utils.GetBattleNumberStr(damage),false);
				}
				SetHp (target, target._charState._hp - damage);
			}
		}

		void CheckSubMana (CharControl target, float value)
		{
            target.AddBattleStatusMessage(BattleStatusMessage.StatusType.Add_mana, "-" + value.ToString("f0"),false);
            // Mana and Ep loss are applied directly, with no resistance or immunity check.
            target.SetMp(target._charState._mp - value);
		}

		void CheckSubEp (CharControl target, float value)
		{
            target.AddBattleStatusMessage(BattleStatusMessage.StatusType.Debuffer, Localization.Get("battle_calm"),false);
            target.SetEp(target._charState._ep - value);
		}

		void CheckSubAct (CharControl target, float value)
		{
            if (target._charIdentity == CharControl.eCharIdentity.Boss)
            {
                // Act loss on a Boss is divided by 3 + GetZhoumu(): 300 becomes 100 when that
                // returns 0. The number shown is the reduced one.
                value = value / (3 + DataControl.Instance.GetZhoumu());
            }
            target.AddBattleStatusMessage(BattleStatusMessage.StatusType.Sub_act, "-" + value,false);
            target.SetAct(target._atk_cd - (int)value);
		}

		void CheckAddAct (CharControl target, float value)
		{
			target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Add_act, "+" + value,false);
			target.SetAct(target._atk_cd + (int)value);
		}

		public void CheckAddManaPercent (CharControl target, float percent)
		{
			// Mana 400 at percent 10 gives 40.
			float value = target._charAttribute.Mana * percent / 100;
			CheckAddMana (target, value);
		}
		
		public void CheckAddMana (CharControl target, float value)
		{
			// With a mana shield, the message shows the shield gained, value * Mana_shield. The
			// mana added is the same either way.
			if (target._charAttribute.Mana_shield > 0) {
				target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Add_Hudun, "+" + Utils.GetBattleNumberStr(value * target._charAttribute.Mana_shield),false);
			} else {
				target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Add_mana, "+" + value.ToString("f0"),false);
			}
			target.SetMp (target._charState._mp + value);
		}

		void CheckAddManaDot (CharControl target, float value, float duration)
		{
			BattleBuffer bb = new BattleBuffer ();
			bb._duration = duration;
			bb._value = value;
			AddBuffer (target, "BF_Add_Mana", bb, true);
		}

		/// <summary>
		/// HealSeed stores a threshold percent of Life in _param and an absorb amount, based on the
		/// caster's damage, in _value. SetHp turns it into an absorb shield once HP falls below the
		/// threshold.
		/// </summary>
		void CheckHealSeed (CharControl self, CharControl target, float value, float chance, float duration)
		{
			BattleBuffer bb = new BattleBuffer ();
			bb._param = chance;//percent
			bb._value = self._charAttribute.GetDamage () * value / 100;//absorb damage
			bb._duration = duration;//time
			AddBuffer (target, "BF_HealSeed", bb, false);
		}

		void CheckAbsMeleeShield (CharControl self, CharControl target, float value, float duration)
		{
			BattleBuffer bb = new BattleBuffer ();
			// Shield size is a percent of the caster's damage. It does not stack, so recasting
			// keeps the bigger shield and the longer duration.
			bb._value = self._charAttribute.GetDamage () * value / 100;//absorb damage
			bb._duration = duration;//time
			AddBuffer (target, "BF_Abs_Melee_Damage", bb, false);			
		}

		void CheckAbsMissileShield (CharControl self, CharControl target, float value, float duration)
		{
			BattleBuffer bb = new BattleBuffer ();
			bb._value = self._charAttribute.GetDamage () * value / 100;//absorb damage
			bb._duration = duration;//time
			AddBuffer (target, "BF_Abs_Missile_Damage", bb, false);
		}
		
		void CheckAbsAllShield (CharControl self, CharControl target, float value, float duration)
		{
			BattleBuffer bb = new BattleBuffer ();
			bb._value = self._charAttribute.GetDamage () * value / 100;//absorb damage
			bb._duration = duration;//time
			AddBuffer (target, "BF_Abs_Damage", bb, false);
        }

        void CheckPhyShield(CharControl self, CharControl target, float value, float duration)
        {
            BattleBuffer bb = new BattleBuffer();
            bb._value = value;
            bb._duration = duration;
            AddBuffer(target, "BF_Phy_Shield", bb, false);
        }
		
		void CheckReduceDamageBuffer (CharControl self, CharControl target, float value, float duration)
		{
			BattleBuffer bb = new BattleBuffer ();
			bb._value = value;//percent
			bb._duration = duration;//time
			AddBuffer (target, "BF_Reduce_all_damage", bb, false);
		}
		
		void CheckAddEnergy (CharControl target, float value)
        {
            target.AddBattleStatusMessage(BattleStatusMessage.StatusType.Add_act, Localization.Get("battle_power") + " " + value.ToString("f0"),false);
			// The energy gain is truncated to an int, so 2.5 adds 2.
			target.SetEnergy (target._charState._energy + (int)value);
		}
		
		/// <summary>
		/// Maps the immunity key to its message key and stores a buffer under the bare key, with
		/// the caster as owner.
		/// </summary>
		void CheckImmuneBuff (CharControl self, CharControl target, float duration, string key)
		{
			string statusStr = string.Empty;
			switch (key) {
			case "Immune_Arcane" : {
				statusStr = "battle_immune_Arcane";
				break;
			}
			case "Immune_Cold" : {
				statusStr = "battle_immune_Cold";
				break;
			}
			case "Immune_Fire" : {
				statusStr = "battle_immune_Fire";
				break;
			}
			case "Immune_Lighting" : {
				statusStr = "battle_immune_Lighting";
				break;
			}
			case "Immune_Dark" : {
				statusStr = "battle_immune_Dark";
				break;
			}
			case "Immune_Poison" : {
				statusStr = "battle_immune_Poison";
				break;
			}
			}
            target.AddBattleStatusMessage(BattleStatusMessage.StatusType.Buffer, Localization.Get(statusStr),false);
			BattleBuffer bb = new BattleBuffer ();	
			bb._owner = self;
			bb._duration = duration;
			AddBuffer (target, key, bb, false);			
		}

		void CheckTaunt (CharControl self, CharControl target, float value, float duration, float param)
		{
			BattleBuffer bb = new BattleBuffer ();
			bb._value = value;
			bb._duration = duration;
			// A positive param lets the taunter survive a lethal hit in SetHp at 1 HP; BF_Taunt
			// and BF_Reduce_all_damage are then shortened by 20.
			bb._param = param;
			AddBuffer (target, "BF_Taunt", bb, false);
		}
		
		void CheckAddDodge (CharControl target, float value, float duration)
		{
			BattleBuffer bb = new BattleBuffer ();
			bb._value = value;//percent*100
			bb._duration = duration;//time
			AddBuffer (target, "BF_Add_Dodge", bb, false);
			target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Buffer, Localization.Get ("battle_add_dodge"),false);
		}
		
		void CheckAddSpeed (CharControl self, CharControl target, float value, float duration)
		{
			BattleBuffer bb = new BattleBuffer ();
			bb._value = value;//percent*100
			bb._duration = duration;//time
			AddBuffer (target, "BF_Add_Speed_point", bb, false);
			target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Buffer, Localization.Get ("battle_add_speed"),false);
		}
		
		void CheckAddSpeed5 (CharControl self, CharControl target, float value, float duration)
		{

			// Stacking speed buff that shares the BF_Add_Speed_point key with CheckAddSpeed. Each
			// stack adds its value and increments _level, and no stack is added once _level
			// reaches 4.
			if (target._bufferManager._battleBuffer.ContainsKey("BF_Add_Speed_point"))
            {
                BattleBuffer bbs = target._bufferManager._battleBuffer["BF_Add_Speed_point"];
                if (bbs._level >= 4)
                {
                    return;
                }
			}
			BattleBuffer bb = new BattleBuffer ();
			bb._value = value;//percent*100
			bb._duration = duration;//time
			AddBuffer (target, "BF_Add_Speed_point", bb, true);
            target.AddBattleStatusMessage(BattleStatusMessage.StatusType.Buffer, Localization.Get("battle_add_speed"),false);
		}

		void CheckAddBlockBuffer (CharControl target, float value, float duration)
		{
			BattleBuffer bb = new BattleBuffer ();
			bb._value = value;//percent*100
			bb._duration = duration;//time
			AddBuffer (target, "BF_Add_Block_chance", bb, false);
			target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Buffer, Localization.Get ("battle_add_block"),false);
		}
		
		void CheckAddDamage (CharControl target, float value, float duration)
		{
			BattleBuffer bb = new BattleBuffer ();
			bb._value = value;//percent*100
			bb._duration = duration;//time
			AddBuffer (target, "BF_Add_Damage", bb, false);
            target.AddBattleStatusMessage(BattleStatusMessage.StatusType.Buffer, Localization.Get("battle_add_damage"),false);
		}
		
		void CheckAddArmor (CharControl target, float value, float duration)
		{
			BattleBuffer bb = new BattleBuffer ();
			bb._value = value;//percent*100
			bb._duration = duration;//time
			AddBuffer (target, "BF_Add_Armor", bb, false);
            target.AddBattleStatusMessage(BattleStatusMessage.StatusType.Buffer, Localization.Get("battle_add_armor"),false);
		}
		
		void CheckAddCritChance (CharControl target, float value, float duration)
		{
			BattleBuffer bb = new BattleBuffer ();
			bb._value = value;//percent*100
			bb._duration = duration;//time
			AddBuffer (target, "BF_Add_Crit_chance", bb, false);
            target.AddBattleStatusMessage(BattleStatusMessage.StatusType.Buffer, Localization.Get("battle_add_crit_chance"),false);
		}
		
		void CheckAddCritDamage (CharControl target, float value, float duration)
		{
			BattleBuffer bb = new BattleBuffer ();
			bb._value = value;//percent*100
			bb._duration = duration;//time
			AddBuffer (target, "BF_Add_Crit_damage", bb, false);
            target.AddBattleStatusMessage(BattleStatusMessage.StatusType.Buffer, Localization.Get("battle_add_crit_damage"),false);
		}
		
		void CheckThornsBuffer (CharControl target, float value, float duration)
		{
			BattleBuffer bb = new BattleBuffer ();
			bb._value = value;//percent*100
			bb._duration = duration;//time
			AddBuffer (target, "BF_Thorns", bb, false);
		}
		
		void CheckChillUnderAttackBuffer (CharControl target, float value, float duration)
		{
			BattleBuffer bb = new BattleBuffer ();
			bb._value = value;//percent*100
			bb._duration = duration;//time
			AddBuffer (target, "BF_Chill_Under_Attack", bb, false);
		}
		
		void CheckAddManaOnhitBuffer (CharControl target, float value, float duration)
		{
			BattleBuffer bb = new BattleBuffer ();
			bb._value = value;//percent*100
			bb._duration = duration;//time
			AddBuffer (target, "BF_Mana_Onhit", bb, false);
		}
		
		void CheckAddCritOnhitBuffer (CharControl target, float value, float duration)
		{
			BattleBuffer bb = new BattleBuffer ();
			bb._value = value;//percent*100
			bb._duration = duration;//time
			AddBuffer (target, "BF_Crit_Onhit", bb, false);
		}
		
		void CheckDoubleDamageLowhp (CharControl target, float value, float duration)
		{
			BattleBuffer bb = new BattleBuffer ();
			bb._value = value;//lifepercent
			bb._duration = duration;//time
			AddBuffer (target, "BF_Double_damage_low_hp", bb, false);
		}
		
		void CheckSubSpeed (CharControl target, float value, float duration)
		{
			BattleBuffer bb = new BattleBuffer ();
			bb._value = value;
			bb._duration = duration;
			AddBuffer (target, "BF_Sub_Speed", bb, false);
            target.AddBattleStatusMessage(BattleStatusMessage.StatusType.Debuffer, Localization.Get("battle_sub_speed"),false);
		}
		
		void CheckSubDamage (CharControl target, float value, float duration)
		{
			BattleBuffer bb = new BattleBuffer ();
			bb._value = value;
			bb._duration = duration;
			AddBuffer (target, "BF_Sub_Damage", bb, false);
            target.AddBattleStatusMessage(BattleStatusMessage.StatusType.Debuffer, Localization.Get("battle_sub_damage"),false);
		}
		
		void CheckSubArmor (CharControl target, float value, float duration)
		{
			BattleBuffer bb = new BattleBuffer ();
			bb._value = value;
			bb._duration = duration;
			AddBuffer (target, "BF_Sub_Armor", bb, false);
            target.AddBattleStatusMessage(BattleStatusMessage.StatusType.Debuffer, Localization.Get("battle_sub_armor"),false);
		}
		
		void CheckSubPhy (CharControl target, float value, float duration)
		{
			BattleBuffer bb = new BattleBuffer ();
			bb._value = value;
			bb._duration = duration;
			AddBuffer (target, "BF_Sub_Phy", bb, false);
            target.AddBattleStatusMessage(BattleStatusMessage.StatusType.Debuffer, Localization.Get("battle_sub_phy_res"),false);
		}
		
		void CheckSubAllRes (CharControl target, float value, float duration)
		{
			BattleBuffer bb = new BattleBuffer ();
			bb._value = value;
			bb._duration = duration;
			AddBuffer (target, "BF_Sub_All", bb, false);
            target.AddBattleStatusMessage(BattleStatusMessage.StatusType.Debuffer, Localization.Get("battle_sub_all_res"),false);
		}
		
		//lightring
		
		void CheckReduceAllTimeLightring (CharControl self, CharControl target, float value)
		{
			// The lightring helpers store value and owner only. Their keys match some buffer keys
			// but live in the separate _battleLightring dictionary.
			BattleBuffer bb = new BattleBuffer ();
			bb._value = value;
			bb._owner = self;
			AddLightring (target, "BF_Reduce_all_time", bb);
		}
		
		void CheckReduceManaCostLightring (CharControl self, CharControl target, float value)
		{
			BattleBuffer bb = new BattleBuffer ();
			bb._value = value;
			bb._owner = self;
			AddLightring (target, "BF_Reduce_mana_cost", bb);
		}
		
		void CheckAddLifeLightring (CharControl self, CharControl target, float value)
		{
			BattleBuffer bb = new BattleBuffer ();
			bb._value = value;
			bb._owner = self;
			AddLightring (target, "BF_Add_Life", bb);
		}
		
		void CheckAddDamageLightring (CharControl self, CharControl target, float value)
		{
			BattleBuffer bb = new BattleBuffer ();
			bb._value = value;
			bb._owner = self;
			AddLightring (target, "BF_Add_Damage", bb);
		}
		
		void CheckAddArmorLightring (CharControl self, CharControl target, float value)
		{
			BattleBuffer bb = new BattleBuffer ();
			bb._value = value;
			bb._owner = self;
			AddLightring (target, "BF_Add_Armor", bb);
		}
		
		void CheckHealLightring (CharControl self, CharControl target, float value)
		{
			BattleBuffer bb = new BattleBuffer ();
			bb._value = value;
			bb._owner = self;
			AddLightring (target, "BF_Heal", bb);
		}
		
		void CheckThornsLightring (CharControl self, CharControl target, float value)
		{
			BattleBuffer bb = new BattleBuffer ();
			bb._value = value;
			bb._owner = self;
			AddLightring (target, "BF_Thorns", bb);
		}
		
		void CheckCritDamageLightring (CharControl self, CharControl target, float value)
		{
			BattleBuffer bb = new BattleBuffer ();
			bb._value = value;
			bb._owner = self;
			AddLightring (target, "BF_Add_Crit_damage", bb);
		}

		void CheckDodgeLightring (CharControl self, CharControl target, float value)
		{
			BattleBuffer bb = new BattleBuffer ();
			bb._value = value;
			bb._owner = self;
			AddLightring (target, "BF_Add_Dodge", bb);
		}

		void CheckActLightring (CharControl self, CharControl target, float value)
		{
			BattleBuffer bb = new BattleBuffer ();
			bb._value = value;
			bb._owner = self;
			AddLightring (target, "BF_Add_act_if_crit", bb);
		}

		void CheckBaoleiState (CharControl target, float value, float param)
		{
            // If the target is already in either state, _atk_cd is raised by 1000 through SetAct.
            // Then BF_Tuji and the lightrings listed are removed, BF_Baolei is added and
            // _jijiaState is set to 1. CalculationSkillTarget reads BF_Baolei for the Baolei
            // taunt.
            if (target._bufferManager._battleLightring.ContainsKey("BF_Tuji") || target._bufferManager._battleLightring.ContainsKey("BF_Baolei"))
            {
                target.SetAct(target._atk_cd + 1000);
            }
            target._bufferManager.RemoveBattleLightring("BF_Tuji");
            target._bufferManager.RemoveBattleLightring("BF_Add_act_if_crit");
            target._bufferManager.RemoveBattleLightring("BF_Add_Crit_damage");
            target._bufferManager.RemoveBattleLightring("BF_Add_Dodge");
			
			BattleBuffer bb = new BattleBuffer ();
			bb._value = value;
			AddLightring (target, "BF_Baolei", bb);

            target._charState._jijiaState = 1;
		}

		void CheckTujiState (CharControl target, float value, float param)
		{
            // Mirror of CheckBaoleiState. It removes BF_Baolei and its lightrings, adds BF_Tuji
            // (read by CheckTujiDamage) and sets _jijiaState to 2.
            if (target._bufferManager._battleLightring.ContainsKey("BF_Tuji") || target._bufferManager._battleLightring.ContainsKey("BF_Baolei"))
            {
                target.SetAct(target._atk_cd + 1000);
            }
            target._bufferManager.RemoveBattleLightring("BF_Baolei");
            target._bufferManager.RemoveBattleLightring("BF_Heal");
            target._bufferManager.RemoveBattleLightring("BF_Thorns");
            target._bufferManager.RemoveBattleLightring("BF_Reduce_all_time");
            BattleBuffer bb = new BattleBuffer();
			bb._value = value;
			AddLightring (target, "BF_Tuji", bb);

            target._charState._jijiaState = 2;
		}

		/// <summary>
		/// Global buffers follow AddBuffer's ×20 duration scaling. An existing entry keeps the
		/// higher value and takes the new duration.
		/// </summary>
		void CheckGlobalBuffer (CharControl self, float value, float duration, string key)
		{
			BattleBuffer bb = new BattleBuffer ();
			bb._value = value;
			bb._owner = self;
			bb._duration = duration * 20;
            bb.key = key;
			
			if (GlobalSkillManager.Instance._battleBuffer.ContainsKey (key)) {
				BattleBuffer b = GlobalSkillManager.Instance._battleBuffer [key];
				b._value = Mathf.Max (b._value, bb._value);
				b._duration = bb._duration;
				b._lastFrame = BattleControl.Instance._actionFrame;
			} else {
				bb._lastFrame = BattleControl.Instance._actionFrame;
				GlobalSkillManager.Instance.AddBattleBuffer (bb);
			}
		}

        /// <summary>
        /// Coroutine for the TiBu pet skill. It finds the benched (negative position), unlocked,
        /// living hero with the highest level, then the highest exp, and swaps it into the fallen
        /// hero's place through BattleControl.ExchangeHero.
        /// </summary>
        IEnumerator Tibu(CharControl target)
        {
            CharControl tibuHero = null;
            int maxlevel = 0;
            int maxexp = 0;
            foreach (CharControl hero in DataControl.Instance._heros)
            {
                if (hero._charState._position < 0 && hero._charState._unlocked && !hero.IsDead())
                {
                    if (hero._charState._level > maxlevel || (hero._charState._level == maxlevel && hero._charState._exp > maxexp))
                    {
                        maxexp = hero._charState._exp;
                        maxlevel = hero._charState._level;
                        tibuHero = hero;
                    }
                }
            }
            if (tibuHero != null)
            {
                // The incoming hero takes the fallen hero's position, and the fallen hero is moved
                // to -1.
                tibuHero.SetPosition(target._charState._position);
                target.SetPosition(-1);
                BattleControl.Instance.ExchangeHero(target, tibuHero);
                tibuHero.AddBattleStatusMessage(BattleStatusMessage.StatusType.Buffer, Localization.Get("pet_skill_name_TiBu"),false);
                if (PetManager.Instance._pet_state.GetPet() != null)
                {
                    GameObject hufushow = (GameObject)Resources.Load<GameObject>("SkillEffects/BattlePet");
                    Utils.Instance.QuickInstantiate(hufushow, tibuHero.gameObject.transform).GetComponent<BattlePet>().Setup(PetManager.Instance._pet_state.GetPet()._iconName, true, string.Empty);
                }
            }
            yield return null;
        }

        /// <summary>
        /// 设置角色hp，成功返回true
        /// </summary>
        /// <param name="target"></param>
        /// <param name="hp"></param>
        /// <returns></returns>
		public bool SetHp (CharControl target, float hp, CharControl self = null)
		{
			// Healing is refused while the target has BF_Noheal or Global_all_noheal is active;
			// the method then returns false and HP is unchanged. Every other path returns true.
			if (hp > target._charState._hp) {
                if (target._bufferManager._battleBuffer.ContainsKey("BF_Noheal"))
                {
                    target.AddBattleStatusMessage(BattleStatusMessage.StatusType.Debuffer, Localization.Get("battle_healfailed"),false);
                    return false;
                }
				if (GlobalSkillManager.Instance._battleBuffer.ContainsKey ("Global_all_noheal")) {
					target.AddBattleStatusMessage (BattleStatusMessage.StatusType.Debuffer, Localization.Get ("battle_healfailed"),false);
                    return false;
				}
			}
			// Any HP loss wakes a sleeping target.
			if (hp < target._charState._hp && target._bufferManager._battleBuffer.ContainsKey ("BF_Sleep")) {
				target._bufferManager.RemoveBattleBuffer ("BF_Sleep");
			}

            if (target._bufferManager._battleBuffer.ContainsKey("BF_HealSeed"))
            {
                // When HP drops below the HealSeed threshold, the seed becomes a BF_Abs_Damage
                // shield of duration 3, scaled like any AddBuffer duration. If HP would fall below
                // 1 and the seed covers it, HP is set to 1 and the overflow comes off the shield:
                // hp -50 with seed 200 gives hp 1 and shield 149. Otherwise the whole seed becomes
                // the shield.
                if (hp < target._charAttribute.Life * target._bufferManager._battleBuffer["BF_HealSeed"]._param / 100)
                {
                    BattleBuffer bb = new BattleBuffer();
                    float deduceValue = target._bufferManager._battleBuffer["BF_HealSeed"]._value;
                    if (hp < 1)
                    {
                        if (hp + deduceValue > 0)
                        {
                            float overDeduceValue = 1 - hp;
                            deduceValue -= overDeduceValue;
                            hp = 1;
                        }
                        else
                        {
                        }
                        target.AddBattleStatusMessage(BattleStatusMessage.StatusType.Abs_damage, Localization.Get("battle_absort"),false);
                    }
                    bb._value = deduceValue;
                    bb._duration = 3;//time
                    AddBuffer(target, "BF_Abs_Damage", bb, false);
                    target._bufferManager.RemoveBattleBuffer("BF_HealSeed");
                    target.SetHp(hp);
                }
            }

			if (hp <= 0) {
                if (target._bufferManager._battleBuffer.ContainsKey("BF_YinBao"))
                {
                    // BF_YinBao makes the dying character damage its living allies for that
                    // percent of its own Life. Each loss goes through SetHp, so deaths can chain.
                    float damage = target._charAttribute.Life * target._bufferManager._battleBuffer["BF_YinBao"]._value / 100;
                    GameObject resource = (GameObject)Resources.Load("BufferEffects/DeadExplode");
                    GameObject effect = Utils.Instance.QuickInstantiate(resource, target.transform);
                    effect.GetComponent<EffectSingleTarget>()._target_pos = target.transform.position;
                    SoundManager.Instance.PlaySound("lieren_baozha2");
                    List<CharControl> effects = new List<CharControl>(BattleControl.Instance._all_Chars_dic.Values);
                    foreach (CharControl h in effects)
                    {
                        if (!isEnemy(target, h) && !h.IsDead() && target != h)
                        {
                            h.AddBattleStatusMessage(BattleStatusMessage.StatusType.Damage, "-" + Utils.GetBattleNumberStr(damage),false);
                            SetHp(h, h._charState._hp - damage);
                        }
                    }
                }                
				//real death
				if (self != null && self._charAttribute.Real_death) {
					// A killer with Real_death blocks every later revive of this target, and
					// Dead_explode as well.
					target._cantResurrect = true;
				}
				if (!target._cantResurrect && target._charAttribute._additionAttribute.ContainsKey ("Dead_explode") && !target._bufferManager._battleBuffer.ContainsKey ("BF_Silence")) {
					// Dead_explode applies the lethal HP first. Its damage roll then hits the
					// living characters opposing the dead one for _value percent of its Life.
					// Silence suppresses it entirely.
					target.SetHp (hp);
                    GameObject resource = (GameObject)Resources.Load("BufferEffects/DeadExplode");
                    GameObject effect = Utils.Instance.QuickInstantiate(resource, target.transform);
                    effect.GetComponent<EffectSingleTarget>()._target_pos = target.transform.position;
                    SoundManager.Instance.PlaySound("lieren_baozha2");
					if (target._charAttribute._additionAttribute ["Dead_explode"]._chance > UnityEngine.Random.Range (0, 100)) {
						float damage = target._charAttribute.Life * target._charAttribute._additionAttribute ["Dead_explode"]._value / 100;
						
						List<CharControl> effects = new List<CharControl> (BattleControl.Instance._all_Chars_dic.Values);
						
						foreach (CharControl i in effects) {
							if (isEnemy (target, i) && !i.IsDead ()) {
								i.AddBattleStatusMessage (BattleStatusMessage.StatusType.Damage, "-" + Utils.GetBattleNumberStr(damage),false);
								SetHp (i, i._charState._hp - damage);
							}
						}
					}
				} 

				// A failed Resurrect_self roll goes on to taunt survival and the pet revive.
				if (!target._cantResurrect && target._charAttribute._additionAttribute.ContainsKey ("Resurrect_self") && !target._bufferManager._battleBuffer.ContainsKey ("BF_Noheal") && !GlobalSkillManager.Instance._battleBuffer.ContainsKey ("Global_all_noheal")
					&& target._charAttribute._additionAttribute ["Resurrect_self"]._chance > UnityEngine.Random.Range (0, 100)) {
					hp = target._charAttribute.Life * target._charAttribute._additionAttribute ["Resurrect_self"]._value / 100;
					target.AddBattleStatusMessage(BattleStatusMessage.StatusType.Buffer, Localization.Get("pet_skill_name_FuHuo"),false);
					target.SetHp (hp);
				} else if (target._bufferManager._battleBuffer.ContainsKey ("BF_Taunt") && target._bufferManager._battleBuffer ["BF_Taunt"]._param > 0) {
					// Taunt survival leaves the target at 1 HP and 0 Ep, and shortens the taunt
					// and its damage reduction by 20.
					target._bufferManager.ReduceBattleBufferTime ("BF_Taunt", 20);
					target._bufferManager.ReduceBattleBufferTime ("BF_Reduce_all_damage", 20);
					target.SetHp (1);
					target.SetEp (0);
				} else {
					if (target._charIdentity == CharControl.eCharIdentity.Hero) {
                        // Reached only when neither Resurrect_self nor taunt survival applied.
                        // FuHuo revives a Hero at half Life while BattleControl's counter is below
                        // 1. Otherwise TiBu may swap in a benched hero under its own counter, and
                        // FuChou gives the other living Heroes Ep.
                        if (BattleControl.Instance._fuhuoTimes < 1 && PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.FuHuo) > 0f && UnityEngine.Random.Range(0, 100) < PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.FuHuo))
						{
                            BattleControl.Instance._fuhuoTimes++;
							hp = target._charAttribute.Life / 2;
							target.AddBattleStatusMessage(BattleStatusMessage.StatusType.Buffer, Localization.Get("pet_skill_name_FuHuo"),false);
							GameObject hufushow = (GameObject)Resources.Load<GameObject> ("SkillEffects/BattlePet");
							Utils.Instance.QuickInstantiate (hufushow, target.transform).GetComponent<BattlePet> ().Setup (PetManager.Instance._pet_state.GetPet()._iconName,true,string.Empty);
						}
                        else
                        {
                            if (BattleControl.Instance._tibuTimes < 1 && PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.TiBu) > 0f && UnityEngine.Random.Range(0, 100) < PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.TiBu))
                            {
                                BattleControl.Instance._tibuTimes++;
                                target.StartCoroutine(Tibu(target));
                            }
							if (PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.FuChou) > 0f)
							{
								List<CharControl> effects = new List<CharControl> (BattleControl.Instance._all_Chars_dic.Values);

                                foreach (CharControl i in effects)
                                {
                                    if (i != target && i._charIdentity == CharControl.eCharIdentity.Hero && !i.IsDead())
                                    {
                                        AddEp(i, PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.FuChou));
                                        i.AddBattleStatusMessage(BattleStatusMessage.StatusType.Buffer, Localization.Get("pet_skill_name_FuChou"),false);
                                        GameObject hufushow = (GameObject)Resources.Load<GameObject>("SkillEffects/BattlePet");
                                        Utils.Instance.QuickInstantiate(hufushow, i.transform).GetComponent<BattlePet>().Setup(PetManager.Instance._pet_state.GetPet()._iconName, true, string.Empty);
                                    }
                                }
							}
						}
					}
					// hp here is the lethal value, or half of Life after FuHuo.
					target.SetHp (hp);
				}
			} else {
				target.SetHp (hp);
			}

            return true;
		}

		public void AddEp (CharControl target, float ep)
        {
			float res = ep;
			target.SetEp (target._charState._ep + res);
		}
		
		/// <summary>
		/// Reports the first reason a skill cannot be cast. Active skills check cp, then the summon
		/// cap, then mana. Manual skills need 100 Ep and, when they cost cp, at least 1 cp rather
		/// than the full cost. The TestBed flag clears any reason, and other cast types always
		/// pass.
		/// </summary>
		public BattleActionControl.CantCastReason CheckSkillCost (SkillBase skill, CharControl self)
		{
			BattleActionControl.CantCastReason cantCast = BattleActionControl.CantCastReason.None;
			if (self != null && skill != null) {
				if (skill._castType == SkillBase.SkillCastType.Active) {
					float manaCost = skill.GetCurrentManaCost ();
					int cpCost = skill.GetCurrentCpCost ();
					if (cpCost > 0 && self._charState._cp < cpCost) {
						cantCast = BattleActionControl.CantCastReason.Cp;
					} else if (!Instance.CheckCanSummon (self, skill)) {
						cantCast = BattleActionControl.CantCastReason.Summon_limit;
					} else if (self._charState._mp < manaCost) {
						cantCast = BattleActionControl.CantCastReason.Mp;
					}
					if (TestBed.Instance._debug_skill_no_cost) {
						cantCast = BattleActionControl.CantCastReason.None;
					}
				} else if (skill._castType == SkillBase.SkillCastType.Manual) {
					int cpCost = skill.GetCurrentCpCost ();
					if (self._charState._ep < 100) {
						cantCast = BattleActionControl.CantCastReason.Ep;
					} else if (self._charState._cp < 1 && cpCost > 0) {
						cantCast = BattleActionControl.CantCastReason.Cp;
					}
					if (TestBed.Instance._debug_skill_no_cost) {
						cantCast = BattleActionControl.CantCastReason.None;
					}
				}
			}
			return cantCast;
		}
		
        /// <summary>
        /// Deducts cp after a cast for Active, Start and Manual skills. Manual casts then hand over
        /// CpTemp and clear it: cp 3, cost 3 and CpTemp 2 end at 2.
        /// </summary>
        public void SkillCostAfterCast(SkillBase skill, CharControl self)
        {
            if (skill == null)
                {
                return;
            }
            if (skill._castType == SkillBase.SkillCastType.Active || skill._castType == SkillBase.SkillCastType.Start)
                {
                int cpCost = skill.GetCurrentCpCost();
                self.SetCp(self._charState._cp - cpCost);				
			} else if (skill._castType == SkillBase.SkillCastType.Manual) {
				int cpCost = skill.GetCurrentCpCost ();
				self.SetCp (self._charState._cp - cpCost);
				
				self.SetCp (self._charState._cp + self._charAttribute.CpTemp);
				self._charAttribute.CpTemp = 0;
			}
		}
		
		/// <summary>
		/// Charges mana for Active and Start skills unless No_manacost_once is set, which is used
		/// up instead. Manual skills pay _epCost, reduced by the NengLiangMoFang Hufu value.
		/// </summary>
		public void SkillCost (SkillBase skill, CharControl self)
		{
			if (skill == null) {
				return;
			}
			if (skill._castType == SkillBase.SkillCastType.Active || skill._castType == SkillBase.SkillCastType.Start) {
				float manaCost = skill.GetCurrentManaCost ();
				if (self._charAttribute.No_manacost_once) {
					self._charAttribute.No_manacost_once = false;
				} else {
					self.SetMp (self._charState._mp - manaCost);
				}
			} else if (skill._castType == SkillBase.SkillCastType.Manual) {
				float epCost = skill._epCost;
                if (HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.NengLiangMoFang) > 0f)
                {
                    epCost -= HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.NengLiangMoFang);
                }
				self.SetEp (self._charState._ep - epCost);
			}
		}

        bool CheckPetProtect(CharControl self, CharControl enemy)
        {
            // Only attacks by non-player characters can be blocked. The roll uses the BaoHu pet
            // value as the percent and shows the pet icon on the protected character.
            if (!self.isPlayer() && PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.BaoHu) > 0f && UnityEngine.Random.Range(0, 100) < PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.BaoHu))
            {
                enemy.AddBattleStatusMessage(BattleStatusMessage.StatusType.Buffer, Localization.Get("battle_protect"),false);

                GameObject hufushow = (GameObject)Resources.Load<GameObject> ("SkillEffects/BattlePet");
				Utils.Instance.QuickInstantiate (hufushow, enemy.transform).GetComponent<BattlePet> ().Setup (PetManager.Instance._pet_state.GetPet()._iconName,true,string.Empty);
                return true;
            }
            return false;
        }

        void CheckHufuStun(CharControl self)
        {
            // Stun with FeiZao as the chance and a 0.5 duration. Self is null, so it cannot be
            // reflected.
            if (!self.isPlayer() && HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.FeiZao) > 0f)
            {
                CheckStun(null, self, HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.FeiZao), 0.5f);
            }
        }

        void CheckPetSleep(CharControl self)
        {
            // CuiMian puts the attacker to sleep for 1, with no reflection.
            if (!self.isPlayer() && PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.CuiMian) > UnityEngine.Random.Range(0, 100))
            {
                CheckSleep(null, self, 100, 1f);
            }

        }

		/// <summary>
		/// Coroutine that rolls each pet skill independently. FenNu, ShengJi and HuoLi roll a
		/// chance first, while XianJi, QiXi, HuanMan, RaoLuan and YinBao act whenever their value
		/// is positive. The pet icon is shown once if any of them fired.
		/// </summary>
		public IEnumerator CastPetSkill()
		{
			bool hasPetSkill = false;
			string petMessage = string.Empty;
			if (PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.FenNu) > 0f && UnityEngine.Random.Range(0, 100) < PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.FenNu))
			{
                hasPetSkill = true;
				foreach (KeyValuePair<Vector2, CharControl> i in BattleControl.Instance._all_Chars_dic) {
					// Selects by Hero identity from all entries, without an IsDead check.
					if (i.Value._charIdentity == CharControl.eCharIdentity.Hero) {
						i.Value.AddBattleStatusMessage (BattleStatusMessage.StatusType.Buffer, Localization.Get ("pet_skill_name_FenNu"),false);
                        i.Value.SetEp(i.Value._charState._ep + 10);
                        i.Value.AddBattleStatusMessage(BattleStatusMessage.StatusType.Add_act, Localization.Get("battle_ep") + "+10",false);
					}
				}
			}
			if (PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.ShengJi) > 0f && UnityEngine.Random.Range(0, 100) < PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.ShengJi))
			{
                hasPetSkill = true;
				foreach (KeyValuePair<Vector2, CharControl> i in BattleControl.Instance._all_Chars_dic)
				{
					if (i.Value._charIdentity == CharControl.eCharIdentity.Hero) {
						i.Value.AddBattleStatusMessage (BattleStatusMessage.StatusType.Buffer, Localization.Get ("pet_skill_name_ShengJi"),false);
                        float addHp = i.Value._charAttribute.Life * 0.05f;
                        // Heals through CharControl.SetHp directly, so the heal-block and death
                        // rules of this class's SetHp do not run.
                        i.Value.SetHp(i.Value._charState._hp + addHp);
                        i.Value.AddBattleStatusMessage(BattleStatusMessage.StatusType.Heal, "+" + Utils.GetBattleNumberStr(addHp),false);
					}
				}
			}
			if (PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.HuoLi) > 0f && UnityEngine.Random.Range(0, 100) < PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.HuoLi))
			{
                hasPetSkill = true;
				foreach (KeyValuePair<Vector2, CharControl> i in BattleControl.Instance._all_Chars_dic)
				{
					if (i.Value._charIdentity == CharControl.eCharIdentity.Hero) {
						i.Value.AddBattleStatusMessage (BattleStatusMessage.StatusType.Buffer, Localization.Get ("pet_skill_name_HuoLi"),false);
                        float addMp = i.Value._charAttribute.Mana * 0.05f;
                        CheckAddMana(i.Value, addMp);
					}
				}
			}

			if (PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.XianJi) > 0f)
			{
                hasPetSkill = true;
				foreach (KeyValuePair<Vector2, CharControl> i in BattleControl.Instance._all_Chars_dic)
				{
					if (i.Value._charIdentity == CharControl.eCharIdentity.Hero) {
						i.Value.AddBattleStatusMessage (BattleStatusMessage.StatusType.Buffer, Localization.Get ("pet_skill_name_XianJi"),false);
						// The act gain is the pet value times 20.
						float act = PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.XianJi) * 20;
						i.Value.SetAct(i.Value._atk_cd + (int)act);
						i.Value.AddBattleStatusMessage (BattleStatusMessage.StatusType.Add_act, "+" + act.ToString ("f0"),false);
					}
				}
			}

			if (PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.QiXi) > 0f)
			{
                hasPetSkill = true;
				foreach (KeyValuePair<Vector2, CharControl> i in BattleControl.Instance._all_Chars_dic)
				{
					if (i.Value.isPlayer()) {
						BattleBuffer bb = new BattleBuffer ();
						bb._duration = 3;//time
						bb._value = PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.QiXi);
						AddBuffer (i.Value, "BF_Add_Damage", bb, false);
                        i.Value.AddBattleStatusMessage(BattleStatusMessage.StatusType.Buffer, Localization.Get("battle_add_damage"),false);
					}
				}
			}
			if (PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.HuanMan) > 0f)
			{
                hasPetSkill = true;
				foreach (KeyValuePair<Vector2, CharControl> i in BattleControl.Instance._all_Chars_dic)
				{
					if (!i.Value.isPlayer()){
						BattleBuffer bb = new BattleBuffer ();
						bb._duration = 3;//time
						bb._value = PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.HuanMan);
						AddBuffer (i.Value, "BF_Sub_Speed", bb, false);
                        i.Value.AddBattleStatusMessage(BattleStatusMessage.StatusType.Debuffer, Localization.Get("battle_sub_speed"),false);
					}
				}
			}
			if (PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.RaoLuan) > 0f)
			{
                hasPetSkill = true;
				foreach (KeyValuePair<Vector2, CharControl> i in BattleControl.Instance._all_Chars_dic)
				{
					if (!i.Value.isPlayer()){
						BattleBuffer bb = new BattleBuffer ();
						bb._duration = 3;//time
						bb._value = PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.RaoLuan);
						AddBuffer (i.Value, "BF_Sub_Damage", bb, false);
                        i.Value.AddBattleStatusMessage(BattleStatusMessage.StatusType.Debuffer, Localization.Get("battle_sub_damage"),false);
					}
				}
			}
            if (PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.YinBao) > 0f)
            {
                List<CharControl> all_heros = new List<CharControl>(BattleControl.Instance._all_Chars_dic.Values);
                List<CharControl> _enemys = new List<CharControl>();
                foreach (CharControl i in all_heros)
                {
                    // YinBao picks one living non-player, non-Boss character. It marks it with
                    // BF_YinBao for 5 and takes a fifth of its Life directly; SetHp later reads
                    // BF_YinBao when that character dies.
                    if (!i.IsDead() && !i.isPlayer() && i._charIdentity != CharControl.eCharIdentity.Boss)
                    {
                        _enemys.Add(i);
                    }
                }

                if (_enemys.Count > 0)
                {
                    hasPetSkill = true;
                    int index = UnityEngine.Random.Range(0, _enemys.Count);
                    CharControl enemy = _enemys[index];
                    BattleBuffer bb = new BattleBuffer();
                    bb._duration = 5;//time
                    bb._value = PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.YinBao);
                    AddBuffer(enemy, "BF_YinBao", bb, false);
                    enemy.AddBattleStatusMessage(BattleStatusMessage.StatusType.Debuffer, Localization.Get("pet_skill_name_YinBao"),false);
                    float damage = enemy._charAttribute.Life / 5;
                    enemy.SetHp(enemy._charState._hp - damage);
                    enemy.AddBattleStatusMessage(BattleStatusMessage.StatusType.Damage, "-" + Utils.GetBattleNumberStr(damage),false);
                }
            }
            if (hasPetSkill)
            {
                GameObject hufushow = (GameObject)Resources.Load<GameObject>("SkillEffects/BattlePet");
                // petMessage is never changed from its starting value in this method.
                Utils.Instance.QuickInstantiate(hufushow, BattleControl.Instance._player_center).GetComponent<BattlePet>().Setup(PetManager.Instance._pet_state.GetPet()._iconName, true, petMessage);
            }
			yield return new WaitForSeconds(0.1f);
        }

        /// <summary>
        /// Damage from the combined damage of all Hero characters, taking value percent of it.
        /// Armor is applied using the level from DataControl.GetHeroMaxLevel(). A total of 250 with
        /// value 40 gives 100; armor 300 at level 10 then multiplies it by 0.4, giving 40. The
        /// result is at least 1.
        /// </summary>
        float GetHufuDamage(float value, CharControl enemy, bool reduceByArmor = true)
        {
            float damage = 0;
            foreach (KeyValuePair<Vector2, CharControl> i in BattleControl.Instance._all_Chars_dic)
            {
                if (i.Value._charIdentity == CharControl.eCharIdentity.Hero)
                {
                    damage += i.Value._charAttribute.GetDamage();
                }
            }
            damage *= value / 100;
            if (reduceByArmor)
            {
                float e_armor = enemy._charAttribute.GetArmor();
                float e_armorV = e_armor / (e_armor + DataControl.Instance.GetHeroMaxLevel() * GetArmorRatio(DataControl.Instance.GetHeroMaxLevel()));
                damage *= 1 - e_armorV;
            }
            damage = Mathf.Max(1, damage);
            return damage;
        }

        /// <summary>
        /// Coroutine that fires every owned Hufu once. Living characters are split by isPlayer,
        /// then each Hufu with a positive value applies its effect, and each display object gets a
        /// label through BattleHuFu.Setup. Direct damage goes through CharControl.SetHp, not this
        /// class's SetHp.
        /// </summary>
        public IEnumerator CastHufuSkill()
        {
            List<CharControl> all_heros = new List<CharControl>(BattleControl.Instance._all_Chars_dic.Values);
            List<CharControl> _enemys = new List<CharControl>();
            List<CharControl> _heros = new List<CharControl>();
            foreach (CharControl i in all_heros)
            {
                if (!i.IsDead())
                {
                    if (i.isPlayer())
                    {
                        _heros.Add(i);
                    }
                    else
                    {
                        _enemys.Add(i);
                    }
                }
            }

            List<CharControl> targets = new List<CharControl>();
            
            // One display prefab is loaded and reused for every Hufu below.
            GameObject hufushow = (GameObject)Resources.Load<GameObject>("SkillEffects/BattleHuFu");
            if (HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.WuGuiLinPian) > 0f)
            {
                foreach (CharControl i in _heros)
                {
                    // Only heroes whose _position is 4 through 7 can receive WuGuiLinPian's absorb
                    // shield.
                    if (i._charState._position >= 4 && i._charState._position < 8)
                    {
                        targets.Add(i);
                    }
                }
                if (targets.Count > 0)
                {
                    int index = UnityEngine.Random.Range(0, targets.Count);
                    CharControl target = targets[index];
                    Utils.Instance.QuickInstantiate(hufushow, target.transform).GetComponent<BattleHuFu>().Setup("乌龟鳞片");
                    target.AddBattleStatusMessage(BattleStatusMessage.StatusType.Buffer, Localization.Get("hufu_WuGuiLinPian"),false);
                    BattleBuffer bb = new BattleBuffer();
                    bb._value = HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.WuGuiLinPian);//absorb damage
                    bb._duration = 2;//time
                    AddBuffer(target, "BF_Abs_Damage", bb, false);
                }
                
            }
            // Each single-enemy Hufu needs at least one living enemy.
            if (HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.YeNiuJiao) > 0f && _enemys.Count > 0)
            {
                int index = UnityEngine.Random.Range(0, _enemys.Count);
                CharControl enemy = _enemys[index];
                Utils.Instance.QuickInstantiate(hufushow, enemy.transform).GetComponent<BattleHuFu>().Setup("野牛角");
                enemy.AddBattleStatusMessage(BattleStatusMessage.StatusType.Debuffer, Localization.Get("hufu_YeNiuJiao"),false);
                CheckStun(null, enemy, 100, 1f);
                float damage = GetHufuDamage(HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.YeNiuJiao), enemy);
                enemy.SetHp(enemy._charState._hp - damage);
                enemy.AddBattleStatusMessage(BattleStatusMessage.StatusType.Damage, "-" + Utils.GetBattleNumberStr(damage),false);
            }

            if (HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.LengDongYaoShui) > 0f && _enemys.Count > 0)
            {
                List<CharControl> twoenemy = new List<CharControl>();
                int index = UnityEngine.Random.Range(0, _enemys.Count);
                CharControl enemy = _enemys[index];
                twoenemy.Add(enemy);

                // The two picks are independent, so the same enemy can be chosen twice.
                index = UnityEngine.Random.Range(0, _enemys.Count);
                enemy = _enemys[index];
                twoenemy.Add(enemy);

                foreach (CharControl e in twoenemy)
                {
                    Utils.Instance.QuickInstantiate(hufushow, e.transform).GetComponent<BattleHuFu>().Setup("冷冻药水");
                    e.AddBattleStatusMessage(BattleStatusMessage.StatusType.Debuffer, Localization.Get("hufu_LengDongYaoShui"),false);
                    CheckSubSpeed(e, HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.LengDongYaoShui), 3);
                }
            }

            if (HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.FengBaoZhiQiu) > 0f)
            {
                Utils.Instance.QuickInstantiate(hufushow, BattleControl.Instance._enemy_center).GetComponent<BattleHuFu>().Setup("风暴之球");
                foreach (CharControl e in _enemys)
                {
                    e.AddBattleStatusMessage(BattleStatusMessage.StatusType.Debuffer, Localization.Get("hufu_FengBaoZhiQiu"),false);
                    float damage = GetHufuDamage(HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.FengBaoZhiQiu), e);
                    // FengBaoZhiQiu damage is capped at 80% of each enemy's Life.
                    damage = Mathf.Min(4 * e._charAttribute.Life / 5, damage);
                    e.SetHp(e._charState._hp - damage);
                    e.AddBattleStatusMessage(BattleStatusMessage.StatusType.Damage, "-" + Utils.GetBattleNumberStr(damage),false);
                }
            }

            if (HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.HuoYanZhiShu) > 0f)
            {
                Utils.Instance.QuickInstantiate(hufushow, BattleControl.Instance._enemy_center).GetComponent<BattleHuFu>().Setup("火焰之书");
                foreach (CharControl e in _enemys)
                {
                    e.AddBattleStatusMessage(BattleStatusMessage.StatusType.Debuffer, Localization.Get("hufu_HuoYanZhiShu"),false);
                    float damage = GetHufuDamage(HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.HuoYanZhiShu), e);
                    
                    CheckBurnDirect(e, damage, 3);
                }
            }

            if (HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.JianGuo) > 0f && _enemys.Count > 0)
            {
                int index = UnityEngine.Random.Range(0, _enemys.Count);
                CharControl enemy = _enemys[index];
                Utils.Instance.QuickInstantiate(hufushow, enemy.transform).GetComponent<BattleHuFu>().Setup("坚果");
                enemy.AddBattleStatusMessage(BattleStatusMessage.StatusType.Debuffer, Localization.Get("hufu_JianGuo"),false);
                // JianGuo's value is used as the stun duration, with a guaranteed chance.
                CheckStun(null, enemy, 100, HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.JianGuo));
            }

            if (HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.JinYuMao) > 0f)
            {
                Utils.Instance.QuickInstantiate(hufushow, BattleControl.Instance._player_center).GetComponent<BattleHuFu>().Setup("金羽毛");
                foreach (CharControl h in _heros)
                {
                    h.AddBattleStatusMessage(BattleStatusMessage.StatusType.Buffer, Localization.Get("hufu_JinYuMao"),false);
                    // Every living hero gains act equal to the JinYuMao value times 20.
                    float act = HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.JinYuMao) * 20;
                    h.SetAct(h._atk_cd + (int)act);
                    h.AddBattleStatusMessage(BattleStatusMessage.StatusType.Add_act, "+" + act.ToString("f0"),false);
                }
            }

            if (HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.LieBaoDiaoXiang) > 0f && _heros.Count > 0)
            {
                int index = UnityEngine.Random.Range(0, _heros.Count);
                CharControl h = _heros[index];
                Utils.Instance.QuickInstantiate(hufushow, h.transform).GetComponent<BattleHuFu>().Setup("猎豹雕像");
                h.AddBattleStatusMessage(BattleStatusMessage.StatusType.Buffer, Localization.Get("hufu_LieBaoDiaoXiang"),false);
                float act = HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.LieBaoDiaoXiang) * 20;
                h.SetAct(h._atk_cd + (int)act);
                h.AddBattleStatusMessage(BattleStatusMessage.StatusType.Add_act, "+" + act.ToString("f0"),false);
            }

            if (HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.HanBingZhuiShi) > 0f && _heros.Count > 0)
            {
                int index = UnityEngine.Random.Range(0, _heros.Count);
                CharControl h = _heros[index];
                Utils.Instance.QuickInstantiate(hufushow, h.transform).GetComponent<BattleHuFu>().Setup("寒冰坠饰");
                h.AddBattleStatusMessage(BattleStatusMessage.StatusType.Buffer, Localization.Get("hufu_HanBingZhuiShi"),false);
                CheckAddSpeed(null, h, HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.HanBingZhuiShi), 3);
            }

            if (HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.YuanGuMianJu) > 0f)
            {
                Utils.Instance.QuickInstantiate(hufushow, BattleControl.Instance._player_center).GetComponent<BattleHuFu>().Setup("远古面具");
                foreach (CharControl h in _heros)
                {
                    h.AddBattleStatusMessage(BattleStatusMessage.StatusType.Buffer, Localization.Get("hufu_YuanGuMianJu"),false);
                    BattleBuffer bb = new BattleBuffer();
                    CheckReduceDamageBuffer(null, h, HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.YuanGuMianJu), 2);
                }
            }

            if (HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.YanDou) > 0f)
            {
                Utils.Instance.QuickInstantiate(hufushow, BattleControl.Instance._player_center).GetComponent<BattleHuFu>().Setup("烟斗");
                foreach (CharControl h in _heros)
                {
                    h.AddBattleStatusMessage(BattleStatusMessage.StatusType.Buffer, Localization.Get("hufu_YanDou"),false);
                    BattleBuffer bb = new BattleBuffer();
                    CheckAddDodge(h, HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.YanDou), 2);
                }
            }

            if (HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.HanBingZhiShu) > 0f)
            {
                Utils.Instance.QuickInstantiate(hufushow, BattleControl.Instance._player_center).GetComponent<BattleHuFu>().Setup("寒冰之书");
                foreach (CharControl h in _heros)
                {
                    h.AddBattleStatusMessage(BattleStatusMessage.StatusType.Buffer, Localization.Get("hufu_HanBingZhiShu"),false);
                    BattleBuffer bb = new BattleBuffer();
                    CheckAddCritDamage(h, HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.HanBingZhiShu), 3);
                }
            }

            if (HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.WoNiuKe) > 0f && _heros.Count > 0)
            {
                List<CharControl> thornsHeros = new List<CharControl>();
                int index = UnityEngine.Random.Range(0, _heros.Count);
                thornsHeros.Add(_heros[index]);
                if (_heros.Count > 1)
                {
                    int nextIndex = index;
                    // The loop rerolls until a second, different hero comes up. It runs only when
                    // at least two heroes exist.
                    while (nextIndex == index)
                    {
                        nextIndex = UnityEngine.Random.Range(0, _heros.Count);
                    }
                    thornsHeros.Add(_heros[nextIndex]);
                }
                
                foreach (CharControl h in thornsHeros)
                {
                    Utils.Instance.QuickInstantiate(hufushow, h.transform).GetComponent<BattleHuFu>().Setup("蜗牛壳");
                    h.AddBattleStatusMessage(BattleStatusMessage.StatusType.Debuffer, Localization.Get("hufu_WoNiuKe"),false);
                    // Adds straight to the attribute's _thorns field rather than to a timed
                    // buffer.
                    h._charAttribute._thorns += HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.WoNiuKe);
                }
            }

            if (HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.LongXueZhuiShi) > 0f && _heros.Count > 0)
            {
                int index = UnityEngine.Random.Range(0, _heros.Count);
                CharControl h = _heros[index];
                Utils.Instance.QuickInstantiate(hufushow, h.transform).GetComponent<BattleHuFu>().Setup("龙血坠饰");
                h.AddBattleStatusMessage(BattleStatusMessage.StatusType.Buffer, Localization.Get("hufu_LongXueZhuiShi"),false);
                BattleBuffer bb = new BattleBuffer();
                bb._value = HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.LongXueZhuiShi);
                bb._duration = 2;//time
                AddBuffer(h, "BF_Add_Damage", bb, false);
            }
            yield return new WaitForSeconds(0.1f);
        }

        /// <summary>
        /// Coroutine that applies the current map enemy's Hufu debuffs to every non-player
        /// character. Each entry is removed after use, so it fires once. Stuns go straight through
        /// AddBuffer with the entry's duration, with no immunity check or reflection.
        /// </summary>
        public IEnumerator CastHufuDebuffer(MapEnemyControl _cur_enemy)
        {
            if (_cur_enemy._hufuDeBuffer.ContainsKey("Stun"))
            {
                foreach (KeyValuePair<Vector2, CharControl> i in BattleControl.Instance._all_Chars_dic)
                {
                    if (!i.Value.isPlayer())
                    {
                        i.Value.AddBattleStatusMessage(BattleStatusMessage.StatusType.Debuffer, Localization.Get("battle_stun"),false);

                        BattleBuffer bb = new BattleBuffer();
                        bb._duration = _cur_enemy._hufuDeBuffer["Stun"]._duration;

                        AddBuffer(i.Value, "BF_Stun", bb, false);
                    }
                }
                _cur_enemy._hufuDeBuffer.Remove("Stun");
            }
            if (_cur_enemy._hufuDeBuffer.ContainsKey("Sub_hp"))
            {
                foreach (KeyValuePair<Vector2, CharControl> i in BattleControl.Instance._all_Chars_dic)
                {
                    if (!i.Value.isPlayer())
                    {
                        float damage = i.Value._charAttribute.Life * _cur_enemy._hufuDeBuffer["Sub_hp"]._value / 100;
                        i.Value.SetHp(i.Value._charState._hp - damage);
                        i.Value.AddBattleStatusMessage(BattleStatusMessage.StatusType.Damage, "-" + Utils.GetBattleNumberStr(damage),false);
                    }
                }
                _cur_enemy._hufuDeBuffer.Remove("Sub_hp");
            }
            if (_cur_enemy._hufuDeBuffer.ContainsKey("Stun_SubHp"))
            {
                foreach (KeyValuePair<Vector2, CharControl> i in BattleControl.Instance._all_Chars_dic)
                {
                    if (!i.Value.isPlayer())
                    {
                        float damage = i.Value._charAttribute.Life * _cur_enemy._hufuDeBuffer["Stun_SubHp"]._value / 100;
                        i.Value.SetHp(i.Value._charState._hp - damage);
                        i.Value.AddBattleStatusMessage(BattleStatusMessage.StatusType.Damage, "-" + Utils.GetBattleNumberStr(damage),false);
                        i.Value.AddBattleStatusMessage(BattleStatusMessage.StatusType.Debuffer, Localization.Get("battle_stun"),false);

                        BattleBuffer bb = new BattleBuffer();
                        bb._duration = _cur_enemy._hufuDeBuffer["Stun_SubHp"]._duration;

                        AddBuffer(i.Value, "BF_Stun", bb, false);
                    }
                }
                _cur_enemy._hufuDeBuffer.Remove("Stun_SubHp");
            }
            yield return null;
        }

        /// <summary>
        /// Counts non-player entries in the character dictionary without an IsDead filter, so dead
        /// enemies still count.
        /// </summary>
        int GetEnemyCount()
        {
            int n = 0;
            foreach (KeyValuePair<Vector2, CharControl> i in BattleControl.Instance._all_Chars_dic)
            {
                if (!i.Value.isPlayer())
                {
                    n++;
                }
            }
            return n;
        }

	}

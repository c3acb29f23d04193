/*
 * Turns one artifact property, a type plus a float magnitude, into display text and into an effect
 * on a character. GetDescribe and CalculationBasicAttribute switch on the same _type, and each
 * case reads _value in its own way: as a flat amount, as percentage points, as a truncated
 * integer, or not at all. The skill-changing cases look up a skill by name with FindSkill and then
 * one of its cells with FindSkillCellByType. If either lookup returns null, the case does nothing.
 * CalculationBasicAttribute changes the character and skill objects passed in, so calling it twice
 * on the same objects applies the bonus twice.
 */
using System.Collections.Generic;

/// <summary>
/// A single artifact property. It holds no reference to a character: the character and its skill
/// list are passed in when the effect is applied, so one instance can be applied to any character.
/// </summary>
public class ArtifactAttr
{
    //枚举神器操作配置表
    public enum ArtifactAttrType
    {
        /// <summary>
        /// Default for _type on a new instance. Neither switch has a case for it, so GetDescribe
        /// returns an empty string and CalculationBasicAttribute falls to default and changes
        /// nothing.
        /// </summary>
        None = 0,

        //100以下为可在表格中操作的属性

        Str = 1,
        Dex = 2,
        Int = 3,
        Vit = 4,
        Crit_chance = 5,
        Crit_damage = 6,
        Speed = 7,
        Ignore_dodge = 8,
        Summon_life = 9,
        Ignore_holy_res = 10,
        Cp = 11,
        Mp = 12,
        Ignore_phy_res = 13,
        Life = 14,
        Mana_regen = 15,
        Dodge = 16,
        Ignore_fire_res = 17,

        //500-1000为升级技能

        Level_all = 500,
        Level_baofengxue = 501,
        Level_mobaoshu = 502,
        Level_fengbaojiejie = 503,
        Level_shenshengxinxing = 504,

        //1000-2000为增强技能

        Skill_hanbingjian = 1000,
        Skill_baofengxue = 1001,
        Skill_guqiang = 1002,
        Skill_xueroulianyu = 1003,
        Skill_zhiliaoshu = 1004,
        Skill_shenshengxinxing = 1005,
        Skill_touxi = 1006,
        Skill_anshabiaoji = 1007,
        Skill_shouge = 1008,
        Skill_zhongjixingtai = 1009,
        Skill_baoleixingtai = 1010,
        Skill_shenpan_two_target = 1011,
        Skill_shenpan_damage = 1012,
        Skill_shenpan_debuff = 1013,
        Skill_wuweidaji = 1014,
        Skill_yongzhexuetong = 1015,
        Skill_zhendiji = 1016,
        Skill_jixian = 1017,
        Skill_linghunxuanlv = 1018,
        Skill_shouhuzhange = 1019,
        Skill_xuli = 1020,
        Skill_zhimingsheji = 1021,
        Skill_zhiyuxi = 1022,
        Skill_aoshuchongji = 1023,
        Skill_qusan = 1024,
        Skill_jinmojiejie = 1025,
        Skill_leishenzhichui = 1026,
        Skill_leitinglianyu_damage = 1027,
        Skill_leitinglianyu_all_target = 1028,

        //无法操作的属性
        Enhance_cold_frozen = 2000,
        Enhance_summon_poison = 2001,
        Enhance_holy_damage = 2002,
        Enhance_boss = 2003,
        Enhance_phy = 2004,
        Enhance_elites = 2005,
    };

    //属性
    public ArtifactAttrType _type;//属性类型
    /// <summary>
    /// How this is read depends on _type. Stat members add it as is. Skill damage members treat it
    /// as percentage points, so 20 becomes a factor of 1.2. Integer targets truncate it with (int).
    /// Fixed-effect members ignore it.
    /// </summary>
    public float _value;
    public bool _isLocked;//是否被锁定

    /// <summary>
    /// Leaves _type as None, _value as 0 and _isLocked as false; callers fill in the public fields
    /// afterwards.
    /// </summary>
    public ArtifactAttr()
    {
    }

    /********************接口******************/

    //获取神器属性显示文本
    public string GetDescribe()
    {
        // Stays empty when no case matches, for example for None or an integer cast to the enum
        // that names no member.
        string retStr = string.Empty;
        switch (this._type)
        {
            case ArtifactAttrType.Str:
                // "f0" prints with no decimals and rounds, so 12.6 shows as "13". The "+" is added
                // here and is not part of the key's text.
                retStr = this.GeneratorFullDesc("Equip_attr_full_Str", "+" + _value.ToString("f0"));
                break;
            case ArtifactAttrType.Dex:
                retStr = this.GeneratorFullDesc("Equip_attr_full_Dex", "+" + _value.ToString("f0"));
                break;
            case ArtifactAttrType.Int:
                retStr = this.GeneratorFullDesc("Equip_attr_full_Int", "+" + _value.ToString("f0"));
                break;
            case ArtifactAttrType.Vit:
                retStr = this.GeneratorFullDesc("Equip_attr_full_Vit", "+" + _value.ToString("f0"));
                break;
            case ArtifactAttrType.Crit_chance:
                // Percent-style stats format the number through Utils.Instance.ToString1 instead
                // of "f0", and append "%" here.
                retStr = this.GeneratorFullDesc("Equip_attr_full_Crit_chance", Utils.Instance.ToString1(_value) + "%");
                break;
            case ArtifactAttrType.Crit_damage:
                retStr = this.GeneratorFullDesc("Equip_attr_full_Crit_damage", Utils.Instance.ToString1(_value) + "%");
                break;
            case ArtifactAttrType.Speed:
                retStr = this.GeneratorFullDesc("Equip_attr_full_Speed", Utils.Instance.ToString1(_value) + "");
                break;
            case ArtifactAttrType.Ignore_dodge:
                retStr = this.GeneratorFullDesc("Equip_attr_full_Ignore_dodge", Utils.Instance.ToString1(_value) + "%");
                break;
            case ArtifactAttrType.Summon_life:
                retStr = this.GeneratorFullDesc("Equip_attr_full_Summon_life", Utils.Instance.ToString1(_value) + "%");
                break;
            case ArtifactAttrType.Ignore_holy_res:
                retStr = this.GeneratorFullDesc("Equip_attr_full_Ignore_holy_res", Utils.Instance.ToString1(_value) + "%");
                break;
            case ArtifactAttrType.Cp:
                // Unlike the core stats, no "+" is prepended for Cp, and "f0" rounding is used
                // even though the applied amount is truncated: 7.6 shows as "8" but adds 7.
                retStr = this.GeneratorFullDesc("Equip_attr_full_MaxCp_1", _value.ToString("f0"));
                break;
            case ArtifactAttrType.Mp:
                retStr = this.GeneratorFullDesc("Equip_attr_full_Mana_percent", "+" + Utils.Instance.ToString1(_value) + "%");
                break;
            case ArtifactAttrType.Ignore_phy_res:
                retStr = this.GeneratorFullDesc("Equip_attr_full_Ignore_phy_res", Utils.Instance.ToString1(_value) + "%");
                break;
            case ArtifactAttrType.Life:
                retStr = this.GeneratorFullDesc("Equip_attr_full_Life_percent", "+" + Utils.Instance.ToString1(_value) + "%");
                break;
            case ArtifactAttrType.Mana_regen:
                retStr = this.GeneratorFullDesc("Equip_attr_full_Mana_regen", "+" + Utils.Instance.ToString1(_value) + "");
                break;
            case ArtifactAttrType.Dodge:
                retStr = this.GeneratorFullDesc("Equip_attr_full_Dodge", "+" + Utils.Instance.ToString1(_value) + "%");
                break;
            case ArtifactAttrType.Ignore_fire_res:
                retStr = this.GeneratorFullDesc("Equip_attr_full_Ignore_fire_res", Utils.Instance.ToString1(_value) + "%");
                break;

            //--------------等级型----------------//

            case ArtifactAttrType.Level_all:
                // Level_all uses a regular key and its value carries no "+" here.
                retStr = this.GeneratorFullDesc("Equip_attr_full_All_skill", _value.ToString("f0"));
                break;
            case ArtifactAttrType.Level_baofengxue:
                // The literal "{0}" is passed as the lookup key, so the format string is whatever
                // Localization.Get returns for "{0}". The localized skill name plus " +N" is its
                // single argument.
                retStr = this.GeneratorFullDesc("{0}", Localization.Get("skill_name_baofengxue") + " +" + _value.ToString("f0"));
                break;
            case ArtifactAttrType.Level_mobaoshu:
                retStr = this.GeneratorFullDesc("{0}", Localization.Get("skill_name_mobaoshu") + " +" + _value.ToString("f0"));
                break;
            case ArtifactAttrType.Level_fengbaojiejie:
                retStr = this.GeneratorFullDesc("{0}", Localization.Get("skill_name_fengbaojiejie") + " +" + _value.ToString("f0"));
                break;
            case ArtifactAttrType.Level_shenshengxinxing:
                retStr = this.GeneratorFullDesc("{0}", Localization.Get("skill_name_shenshengxinxing") + " +" + _value.ToString("f0"));
                break;

            //------------------技能增强型-------------------

            case ArtifactAttrType.Skill_hanbingjian:
                // From here on, the skill text is a fixed literal rather than a localization key,
                // built around the rounded _value and sent through the same "{0}" path.
                retStr = this.GeneratorFullDesc("{0}", "寒冰箭造成的伤害 +" + _value.ToString("f0") + "%");
                break;
            case ArtifactAttrType.Skill_baofengxue:
                retStr = this.GeneratorFullDesc("{0}", "暴风雪攻击次数 +" + _value.ToString("f0"));
                break;
            case ArtifactAttrType.Skill_guqiang:
                // Fixed-effect members build a sentence with no number, matching the cases in
                // CalculationBasicAttribute that ignore _value.
                retStr = this.GeneratorFullDesc("{0}", "骨墙可以挡住所有近战类伤害");
                break;
            case ArtifactAttrType.Skill_xueroulianyu:
                retStr = this.GeneratorFullDesc("{0}", "血肉炼狱对血量越少的敌人造成的伤害越高");
                break;
            case ArtifactAttrType.Skill_zhiliaoshu:
                retStr = this.GeneratorFullDesc("{0}", "治疗术可以同时治疗两个队友");
                break;
            case ArtifactAttrType.Skill_shenshengxinxing:
                retStr = this.GeneratorFullDesc("{0}", "神圣新星造成的伤害 +" + _value.ToString("f0") + "%");
                break;
            case ArtifactAttrType.Skill_touxi:
                retStr = this.GeneratorFullDesc("{0}", "偷袭造成的伤害 +" + _value.ToString("f0") + "%");
                break;
            case ArtifactAttrType.Skill_anshabiaoji:
                retStr = this.GeneratorFullDesc("{0}", "暗杀标记的效果 +" + _value.ToString("f0") + "%");
                break;
            case ArtifactAttrType.Skill_shouge:
                retStr = this.GeneratorFullDesc("{0}", "收割造成的伤害 +" + _value.ToString("f0") + "%");
                break;
            case ArtifactAttrType.Skill_zhongjixingtai:
                // This text reports _value as a percentage; CalculationBasicAttribute writes that
                // same number into the skill cell's _value.
                retStr = this.GeneratorFullDesc("{0}", "进入终极形态时回复能量: " + _value.ToString("f0") + "%");
                break;
            case ArtifactAttrType.Skill_baoleixingtai:
                // The 50% is part of the literal and matches the fixed 50.0f assigned in
                // CalculationBasicAttribute; _value plays no part in either.
                retStr = this.GeneratorFullDesc("{0}", "处于堡垒形态时有50%几率帮队友抵挡伤害");
                break;
            case ArtifactAttrType.Skill_shenpan_two_target:
                retStr = this.GeneratorFullDesc("{0}", "审判可以同时治疗两个队友");
                break;
            case ArtifactAttrType.Skill_shenpan_damage:
                retStr = this.GeneratorFullDesc("{0}", "审判造成的伤害 +" + _value.ToString("f0") + "%");
                break;
            case ArtifactAttrType.Skill_shenpan_debuff:
                retStr = this.GeneratorFullDesc("{0}", "审判对异常状态的敌人必定暴击");
                break;
            case ArtifactAttrType.Skill_wuweidaji:
                retStr = this.GeneratorFullDesc("{0}", "无畏打击造成的伤害 +" + _value.ToString("f0") + "%");
                break;
            case ArtifactAttrType.Skill_yongzhexuetong:
                retStr = this.GeneratorFullDesc("{0}", "勇者血统同时提供伤害减免 " + _value.ToString("f0") + "%");
                break;
            case ArtifactAttrType.Skill_zhendiji:
                retStr = this.GeneratorFullDesc("{0}", "使用震地击后2秒内能帮队友抵挡伤害");
                break;
            case ArtifactAttrType.Skill_jixian:
                retStr = this.GeneratorFullDesc("{0}", "击弦造成的伤害 +" + _value.ToString("f0") + "%");
                break;
            case ArtifactAttrType.Skill_linghunxuanlv:
                retStr = this.GeneratorFullDesc("{0}", "灵魂旋律的魔法回复量 +" + _value.ToString("f0") + "%");
                break;
            case ArtifactAttrType.Skill_shouhuzhange:
                retStr = this.GeneratorFullDesc("{0}", "守护战歌同时提高生命最大值");
                break;
            case ArtifactAttrType.Skill_xuli:
                retStr = this.GeneratorFullDesc("{0}", "蓄力后攻击不会被闪避");
                break;
            case ArtifactAttrType.Skill_zhimingsheji:
                // The number shown here is assigned to the Damage_main cell's Add_act_when_kill
                // field when applied.
                retStr = this.GeneratorFullDesc("{0}", "使用致命射击杀死敌人后行动力 +" + _value.ToString("f0"));
                break;
            case ArtifactAttrType.Skill_zhiyuxi:
                retStr = this.GeneratorFullDesc("{0}", "炽羽袭能对全体敌人造成伤害");
                break;
            case ArtifactAttrType.Skill_aoshuchongji:
                retStr = this.GeneratorFullDesc("{0}", "奥术冲击造成的伤害 +" + _value.ToString("f0") + "%");
                break;
            case ArtifactAttrType.Skill_qusan:
                retStr = this.GeneratorFullDesc("{0}", "驱散怒气消耗减少 :" + _value.ToString("f0") + "%");
                break;
            case ArtifactAttrType.Skill_jinmojiejie:
                // The number is shown in seconds; CalculationBasicAttribute adds the same amount
                // to the Silence cell's _durationBase.
                retStr = this.GeneratorFullDesc("{0}", "禁魔结界持续时间增加 :" + _value.ToString("f0") + "秒");
                break;
            case ArtifactAttrType.Skill_leishenzhichui:
                retStr = this.GeneratorFullDesc("{0}", "雷神之锤造成的伤害 +" + _value.ToString("f0") + "%");
                break;
            case ArtifactAttrType.Skill_leitinglianyu_damage:
                retStr = this.GeneratorFullDesc("{0}", "雷霆炼狱造成的伤害 +" + _value.ToString("f0") + "%");
                break;
            case ArtifactAttrType.Skill_leitinglianyu_all_target:
                retStr = this.GeneratorFullDesc("{0}", "雷霆炼狱能对全体敌人造成伤害");
                break;

            //--------------------开启特性-----------------------------

            case ArtifactAttrType.Enhance_cold_frozen:
                // Here a literal sentence with its own {0} slot is used as the lookup key, and the
                // rounded percentage is the argument.
                retStr = this.GeneratorFullDesc("对冰冷状态怪物攻击时有 {0} 几率造成冻结", _value.ToString("f0") + "%");
                break;
            case ArtifactAttrType.Enhance_summon_poison:
                retStr = this.GeneratorFullDesc("{0}", "召唤物能继承死灵法师的毒素伤害");
                break;
            case ArtifactAttrType.Enhance_holy_damage:
                // The remaining enhance members go back to regular keys with a ToString1
                // percentage.
                retStr = this.GeneratorFullDesc("Equip_attr_full_Enhance_holy", Utils.Instance.ToString1(_value) + "%");
                break;
            case ArtifactAttrType.Enhance_boss:
                retStr = this.GeneratorFullDesc("Equip_attr_full_Enhance_boss", Utils.Instance.ToString1(_value) + "%");
                break;
            case ArtifactAttrType.Enhance_phy:
                retStr = this.GeneratorFullDesc("Equip_attr_full_Enhance_phy", Utils.Instance.ToString1(_value) + "%");
                break;
            case ArtifactAttrType.Enhance_elites:
                retStr = this.GeneratorFullDesc("Equip_attr_full_Enhance_elites", Utils.Instance.ToString1(_value) + "%");
                break;
        }
        // Returns the text unchanged, empty when no case matched.
        return retStr;
    }

    //描述字符串
    protected string GeneratorFullDesc(string descString, string valueString)
    {
        string retString = string.Empty;
        retString = string.Format(Localization.Get(descString), valueString);
        return retString;
    }

    //计算属性加成
    public void CalculationBasicAttribute(List<SkillBase> skillList, CharControl self)
    {
        switch (_type)
        {
            case ArtifactAttrType.Str:
                // Adds the raw float with no rounding. Two artifacts with 5 and 3 Str give +8,
                // whatever order they are applied in.
                self._charAttribute.Str += _value;
                break;
            case ArtifactAttrType.Dex:
                self._charAttribute.Dex += _value;
                break;
            case ArtifactAttrType.Int:
                self._charAttribute.Int += _value;
                break;
            case ArtifactAttrType.Vit:
                self._charAttribute.Vit += _value;
                break;
            case ArtifactAttrType.Crit_chance:
                self._charAttribute.Crit_chance += _value;
                break;
            case ArtifactAttrType.Crit_damage:
                self._charAttribute._crit_damage += _value;
                break;
            case ArtifactAttrType.Speed:
                self._charAttribute.Speed += _value;
                break;
            case ArtifactAttrType.Ignore_dodge:
                self._charAttribute.Ignore_dodge += _value;
                break;
            case ArtifactAttrType.Summon_life:
                self._charAttribute.Add_Summon_life += _value;
                break;
            case ArtifactAttrType.Ignore_holy_res:
                self._charAttribute.Ignore_Holy_res += _value;
                break;
            case ArtifactAttrType.Cp:
                // (int) truncates toward zero, so 7.9 adds 7 and -2.5 adds -2.
                self._charAttribute.MaxCp += (int)_value;
                break;
            case ArtifactAttrType.Mp:
                self._charAttribute.Mana_percent += _value;
                break;
            case ArtifactAttrType.Ignore_phy_res:
                self._charAttribute.Ignore_Phy_res += _value;
                break;
            case ArtifactAttrType.Life:
                self._charAttribute.Life_percent += _value;
                break;
            case ArtifactAttrType.Mana_regen:
                self._charAttribute.Mana_regen += _value;
                break;
            case ArtifactAttrType.Dodge:
                self._charAttribute.Dodge += _value;
                break;
            case ArtifactAttrType.Ignore_fire_res:
                self._charAttribute.Ignore_Fire_res += _value;
                break;

            //--------------等级型------------------

            case ArtifactAttrType.Level_all:
                // Only the All_Skill total is changed; no entry is made in _enhanceSkill for this
                // member.
                self._charAttribute.All_Skill += _value;
                break;
            case ArtifactAttrType.Level_baofengxue:
                // The ContainsKey check is needed because Dictionary.Add throws on an existing key
                // and the indexer's += throws on a missing one. With two artifacts of 1 and 2, the
                // first adds the key with 1 and the second raises it to 3.
                if (self._charAttribute._enhanceSkill.ContainsKey("skill_name_baofengxue"))
                {
                    self._charAttribute._enhanceSkill["skill_name_baofengxue"] += (int)_value;
                }
                else
                {
                    self._charAttribute._enhanceSkill.Add("skill_name_baofengxue", (int)_value);
                }

                break;
            case ArtifactAttrType.Level_mobaoshu:
                // Same add-or-increment pattern, keyed by the mobaoshu skill-name string.
                if (self._charAttribute._enhanceSkill.ContainsKey("skill_name_mobaoshu"))
                {
                    self._charAttribute._enhanceSkill["skill_name_mobaoshu"] += (int)_value;
                }
                else
                {
                    self._charAttribute._enhanceSkill.Add("skill_name_mobaoshu", (int)_value);
                }
                break;
            case ArtifactAttrType.Level_fengbaojiejie:
                // Same pattern for fengbaojiejie. The key strings here must match those read from
                // _enhanceSkill elsewhere, or the bonus is stored but never found.
                if (self._charAttribute._enhanceSkill.ContainsKey("skill_name_fengbaojiejie"))
                {
                    self._charAttribute._enhanceSkill["skill_name_fengbaojiejie"] += (int)_value;
                }
                else
                {
                    self._charAttribute._enhanceSkill.Add("skill_name_fengbaojiejie", (int)_value);
                }

                break;
            case ArtifactAttrType.Level_shenshengxinxing:
                // Same pattern for shenshengxinxing; this level bonus is separate from the
                // Skill_shenshengxinxing damage case below.
                if (self._charAttribute._enhanceSkill.ContainsKey("skill_name_shenshengxinxing"))
                {
                    self._charAttribute._enhanceSkill["skill_name_shenshengxinxing"] += (int)_value;
                }
                else
                {
                    self._charAttribute._enhanceSkill.Add("skill_name_shenshengxinxing", (int)_value);
                }

                break;

            //--------------技能增强型------------------

            case ArtifactAttrType.Skill_hanbingjian:
                // FindSkill returns the first skill whose _name matches exactly. A null result
                // skips the case.
                SkillBase skill_hanbingjian = FindSkill(skillList, "skill_name_hanbingjian");
                if (skill_hanbingjian != null)
                {
                    // Index 0 selects the first Damage_main cell of the skill; any later
                    // Damage_main cells are left alone.
                    SkillCell cell = FindSkillCellByType(skill_hanbingjian, SkillCell.SkillType.Damage_main, 0);
                    if (cell != null)
                    {
                        // Base and per-level addition are scaled by the same factor. With _value
                        // 25 the factor is 1.25, so a base of 80 becomes 100 and an addition of 4
                        // becomes 5. Two such artifacts compound, 80 × 1.25 × 1.25 = 125, rather
                        // than adding to 80 × 1.5 = 120.
                        cell._value *= (1.0f + _value / 100.0f);
                        cell._valueAddition *= (1.0f + _value / 100.0f);
                    }
                }

                break;
            case ArtifactAttrType.Skill_baofengxue:
                SkillBase skill_baofengxue = FindSkill(skillList, "skill_name_baofengxue");
                if (skill_baofengxue != null)
                {
                    // Adds the truncated value to the skill's _actionCount, so 2.7 adds 2 actions.
                    skill_baofengxue._actionCount += (int)_value;
                }

                break;
            case ArtifactAttrType.Skill_guqiang:
                // Sets a character flag directly. No skill lookup is made and _value is ignored.
                self._charAttribute.SummonItem_meleeTaunt = true;
                break;
            case ArtifactAttrType.Skill_xueroulianyu:
                // The lookup key is skill_name_xuerouboli, so this case only takes effect when a
                // skill with exactly that _name is in the list.
                SkillBase skill_xuerouboli = FindSkill(skillList, "skill_name_xuerouboli");
                if (skill_xuerouboli != null)
                {
                    SkillCell cell = FindSkillCellByType(skill_xuerouboli, SkillCell.SkillType.Damage_main, 0);
                    if (cell != null)
                    {
                        // Assigned rather than added, so a second property of this type replaces
                        // the first value.
                        cell._doubleDamageLowHp = _value;
                    }
                }

                break;
            case ArtifactAttrType.Skill_zhiliaoshu:
                SkillBase skill_zhiliaoshu = FindSkill(skillList, "skill_name_zhiliaoshu");
                if (skill_zhiliaoshu != null)
                {
                    SkillCell heal_cell = FindSkillCellByType(skill_zhiliaoshu, SkillCell.SkillType.Heal, 0);
                    if (heal_cell != null)
                    {
                        // The heal target is switched and _desc is pointed at a different key in
                        // the same block, so the description changes only when the Heal cell was
                        // found.
                        heal_cell._targetType = SkillCell.TargetType.Friend_two_low_hp;
                        skill_zhiliaoshu._desc = "skill_desc_zhiliaoshu_artifact";
                    }
                }

                break;
            case ArtifactAttrType.Skill_shenshengxinxing:
                SkillBase skill_shenshengxinxing = FindSkill(skillList, "skill_name_shenshengxinxing");
                if (skill_shenshengxinxing != null)
                {
                    SkillCell cell = FindSkillCellByType(skill_shenshengxinxing, SkillCell.SkillType.Damage_main, 0);
                    if (cell != null)
                    {
                        // Same compounding multiplier as the other damage cases, applied to this
                        // skill's first Damage_main cell.
                        cell._value *= (1.0f + _value / 100.0f);
                        cell._valueAddition *= (1.0f + _value / 100.0f);
                    }
                }

                break;
            case ArtifactAttrType.Skill_touxi:
                SkillBase skill_touxi = FindSkill(skillList, "skill_name_touxi");
                if (skill_touxi != null)
                {
                    SkillCell cell = FindSkillCellByType(skill_touxi, SkillCell.SkillType.Damage_main, 0);
                    if (cell != null)
                    {
                        cell._value *= (1.0f + _value / 100.0f);
                        cell._valueAddition *= (1.0f + _value / 100.0f);
                    }
                }

                break;
            case ArtifactAttrType.Skill_anshabiaoji:
                SkillBase skill_anshabiaoji = FindSkill(skillList, "skill_name_anshabiaoji");
                if (skill_anshabiaoji != null)
                {
                    // This skill scales its Attack_with_deep_damage cell instead of a Damage_main
                    // cell. If the skill has no such cell, nothing changes.
                    SkillCell cell = FindSkillCellByType(skill_anshabiaoji, SkillCell.SkillType.Attack_with_deep_damage, 0);
                    if (cell != null)
                    {
                        cell._value *= (1.0f + _value / 100.0f);
                        cell._valueAddition *= (1.0f + _value / 100.0f);
                    }
                }

                break;
            case ArtifactAttrType.Skill_shouge:
                SkillBase skill_shouge = FindSkill(skillList, "skill_name_shouge");
                if (skill_shouge != null)
                {
                    SkillCell cell = FindSkillCellByType(skill_shouge, SkillCell.SkillType.Damage_main, 0);
                    if (cell != null)
                    {
                        cell._value *= (1.0f + _value / 100.0f);
                        cell._valueAddition *= (1.0f + _value / 100.0f);
                    }
                }
                break;
            case ArtifactAttrType.Skill_zhongjixingtai:
                SkillBase skill_zhongji = FindSkill(skillList, "skill_name_zhongji");
                if (skill_zhongji != null)
                {
                    // The Add_mana_percent cell is turned on and its value is overwritten with
                    // _value. Because this is an assignment, the last property applied wins.
                    SkillCell cell = FindSkillCellByType(skill_zhongji, SkillCell.SkillType.Add_mana_percent, 0);
                    if (cell != null)
                    {
                        cell._active = true;
                        cell._value = _value;
                        skill_zhongji._desc = "skill_desc_zhongji_artifact";
                    }
                }
                break;
            case ArtifactAttrType.Skill_baoleixingtai:
                // A fixed 50 is assigned whatever _value holds, matching the fixed text in
                // GetDescribe.
                self._charAttribute.Baolei_taunt_percent = 50.0f;
                break;
            case ArtifactAttrType.Skill_shenpan_two_target:
                // The three shenpan members each do their own lookup. They change different
                // things: the Heal cell's target, the Damage_main multipliers and the Damage_main
                // crit flag. So they can be combined on one skill in any order.
                SkillBase skill_shenpan = FindSkill(skillList, "skill_name_shenpan");
                if (skill_shenpan != null)
                {
                    SkillCell cell = FindSkillCellByType(skill_shenpan, SkillCell.SkillType.Heal, 0);
                    if (cell != null)
                    {
                        cell._targetType = SkillCell.TargetType.Friend_two_low_hp;
                        skill_shenpan._desc = "skill_desc_shenpan_artifact";
                    }
                }
                break;
            case ArtifactAttrType.Skill_shenpan_damage:
                SkillBase skill_shenpan2 = FindSkill(skillList, "skill_name_shenpan");
                if (skill_shenpan2 != null)
                {
                    SkillCell cell = FindSkillCellByType(skill_shenpan2, SkillCell.SkillType.Damage_main, 0);
                    if (cell != null)
                    {
                        cell._value *= (1.0f + _value / 100.0f);
                        cell._valueAddition *= (1.0f + _value / 100.0f);
                    }
                }
                break;
            case ArtifactAttrType.Skill_shenpan_debuff:
                SkillBase skill_shenpan3 = FindSkill(skillList, "skill_name_shenpan");
                if (skill_shenpan3 != null)
                {
                    SkillCell cell = FindSkillCellByType(skill_shenpan3, SkillCell.SkillType.Damage_main, 0);
                    if (cell != null)
                    {
                        // A boolean set on the first Damage_main cell; applying it again has no
                        // further effect.
                        cell._mustCritToDebuff = true;
                    }
                }
                break;
            case ArtifactAttrType.Skill_wuweidaji:
                SkillBase skill_wuweidaji = FindSkill(skillList, "skill_name_wuweidaji");
                if (skill_wuweidaji != null)
                {
                    SkillCell cell = FindSkillCellByType(skill_wuweidaji, SkillCell.SkillType.Damage_main, 0);
                    if (cell != null)
                    {
                        cell._value *= (1.0f + _value / 100.0f);
                        cell._valueAddition *= (1.0f + _value / 100.0f);
                    }
                }
                break;
            case ArtifactAttrType.Skill_yongzhexuetong:
                SkillBase skill_yongzhexuetong = FindSkill(skillList, "skill_name_yongzhexuetong");
                if (skill_yongzhexuetong != null)
                {
                    // Turns on the Reduce_damage cell, sets its value to _value and switches the
                    // description key, all only when that cell exists.
                    SkillCell cell = FindSkillCellByType(skill_yongzhexuetong, SkillCell.SkillType.Reduce_damage, 0);
                    if (cell != null)
                    {
                        cell._active = true;
                        cell._value = _value;
                        skill_yongzhexuetong._desc = "skill_desc_yongzhexuetong_artifact";
                    }
                }
                break;
            case ArtifactAttrType.Skill_zhendiji:
                SkillBase skill_zhendiji = FindSkill(skillList, "skill_name_zhendiji");
                if (skill_zhendiji != null)
                {
                    // The Taunt cell is turned on and its _durationBase is set to _value. This
                    // replaces the duration, unlike the jinmojiejie case, which adds to it.
                    SkillCell cell = FindSkillCellByType(skill_zhendiji, SkillCell.SkillType.Taunt, 0);
                    if (cell != null)
                    {
                        cell._active = true;
                        cell._durationBase = _value;
                    }
                }
                break;
            case ArtifactAttrType.Skill_jixian:
                SkillBase skill_jixian = FindSkill(skillList, "skill_name_jixian");
                if (skill_jixian != null)
                {
                    SkillCell cell = FindSkillCellByType(skill_jixian, SkillCell.SkillType.Damage_main, 0);
                    if (cell != null)
                    {
                        cell._value *= (1.0f + _value / 100.0f);
                        cell._valueAddition *= (1.0f + _value / 100.0f);
                    }
                }
                break;
            case ArtifactAttrType.Skill_linghunxuanlv:
                SkillBase skill_linghunxuanlv = FindSkill(skillList, "skill_name_linghunxuanlv");
                if (skill_linghunxuanlv != null)
                {
                    // The multiplier is applied to the Add_mana cell rather than a damage cell.
                    // For example, 20 turns a value of 10 into 12.
                    SkillCell cell = FindSkillCellByType(skill_linghunxuanlv, SkillCell.SkillType.Add_mana, 0);
                    if (cell != null)
                    {
                        cell._value *= (1.0f + _value / 100.0f);
                        cell._valueAddition *= (1.0f + _value / 100.0f);
                    }
                }
                break;
            case ArtifactAttrType.Skill_shouhuzhange:
                SkillBase skill_shouhu = FindSkill(skillList, "skill_name_shouhuzhange");
                if (skill_shouhu != null)
                {
                    // Only turns on the Add_life_Lightring cell; its numbers and _value are left
                    // untouched.
                    SkillCell cell = FindSkillCellByType(skill_shouhu, SkillCell.SkillType.Add_life_Lightring, 0);
                    if (cell != null)
                    {
                        cell._active = true;
                    }
                }
                break;
            case ArtifactAttrType.Skill_xuli:
                // Character-level flag; no skill is looked up, so it is set even if the character
                // lacks that skill.
                self._charAttribute.CantDodge_xuli = true;
                break;
            case ArtifactAttrType.Skill_zhimingsheji:
                SkillBase skill_zhimingsheji = FindSkill(skillList, "skill_name_zhimingsheji");
                if (skill_zhimingsheji != null)
                {
                    SkillCell cell = FindSkillCellByType(skill_zhimingsheji, SkillCell.SkillType.Damage_main, 0);
                    if (cell != null)
                    {
                        // Assigned onto the first Damage_main cell, so only the last property of
                        // this type counts.
                        cell.Add_act_when_kill = _value;
                    }
                }
                break;
            case ArtifactAttrType.Skill_zhiyuxi:
                SkillBase skill_zhiyuxi = FindSkill(skillList, "skill_name_zhiyuxi");
                if (skill_zhiyuxi != null)
                {
                    SkillCell cell = FindSkillCellByType(skill_zhiyuxi, SkillCell.SkillType.Damage_main, 0);
                    if (cell != null)
                    {
                        // Retargets the first Damage_main cell to every enemy and switches the
                        // description key to the artifact version.
                        cell._targetType = SkillCell.TargetType.Enemy_all;
                        skill_zhiyuxi._desc = "skill_desc_zhiyuxi_artifact";
                    }
                }
                break;
            case ArtifactAttrType.Skill_aoshuchongji:
                SkillBase skill_aoshuchongji = FindSkill(skillList, "skill_name_aoshuchongji");
                if (skill_aoshuchongji != null)
                {
                    SkillCell cell = FindSkillCellByType(skill_aoshuchongji, SkillCell.SkillType.Damage_main, 0);
                    if (cell != null)
                    {
                        cell._value *= (1.0f + _value / 100.0f);
                        cell._valueAddition *= (1.0f + _value / 100.0f);
                    }
                }
                break;
            case ArtifactAttrType.Skill_qusan:
                SkillBase skill_qusan = FindSkill(skillList, "skill_name_qusan");
                if (skill_qusan != null)
                {
                    // Subtracts the truncated value from the skill's cost with no lower bound
                    // applied here. A cost of 30 with 10.6 becomes 20.
                    skill_qusan._epCost -= (int)_value;
                }
                break;
            case ArtifactAttrType.Skill_jinmojiejie:
                SkillBase skill_jinmojiejie = FindSkill(skillList, "skill_name_jinmojiejie");
                if (skill_jinmojiejie != null)
                {
                    SkillCell cell = FindSkillCellByType(skill_jinmojiejie, SkillCell.SkillType.Silence, 0);
                    if (cell != null)
                    {
                        // Adds to the existing base duration, so 2 plus 1.5 gives 3.5, and several
                        // such properties stack.
                        cell._durationBase += _value;
                    }
                }
                break;
            case ArtifactAttrType.Skill_leishenzhichui:
                SkillBase skill_leishenzhichui = FindSkill(skillList, "skill_name_leishenzhichui");
                if (skill_leishenzhichui != null)
                {
                    SkillCell cell = FindSkillCellByType(skill_leishenzhichui, SkillCell.SkillType.Damage_main, 0);
                    if (cell != null)
                    {
                        cell._value *= (1.0f + _value / 100.0f);
                        cell._valueAddition *= (1.0f + _value / 100.0f);
                    }
                }
                break;
            case ArtifactAttrType.Skill_leitinglianyu_damage:
                // The damage case and the all-target case below both look up
                // skill_name_leitinglianyu and change different fields of its first Damage_main
                // cell, so they combine.
                SkillBase skill_leitinglianyu = FindSkill(skillList, "skill_name_leitinglianyu");
                if (skill_leitinglianyu != null)
                {
                    SkillCell cell = FindSkillCellByType(skill_leitinglianyu, SkillCell.SkillType.Damage_main, 0);
                    if (cell != null)
                    {
                        cell._value *= (1.0f + _value / 100.0f);
                        cell._valueAddition *= (1.0f + _value / 100.0f);
                    }
                }
                break;
            case ArtifactAttrType.Skill_leitinglianyu_all_target:
                SkillBase skill_leitinglianyu2 = FindSkill(skillList, "skill_name_leitinglianyu");
                if (skill_leitinglianyu2 != null)
                {
                    SkillCell cell = FindSkillCellByType(skill_leitinglianyu2, SkillCell.SkillType.Damage_main, 0);
                    if (cell != null)
                    {
                        cell._targetType = SkillCell.TargetType.Enemy_all;
                        // The description key changes only together with the target type, inside
                        // the same null checks.
                        skill_leitinglianyu2._desc = "skill_desc_leitinglianyu_artifact";
                    }
                }
                break;

            //--------------开启特性--------------------

            case ArtifactAttrType.Enhance_cold_frozen:
                // Assigned, not added, so with several such properties the last one applied sets
                // the chance.
                self._charAttribute.FrozenToChillTarget = _value;
                break;
            case ArtifactAttrType.Enhance_summon_poison:
                // A flag that ignores _value.
                self._charAttribute.Summon_poison = true;
                break;
            case ArtifactAttrType.Enhance_holy_damage:
                // The Enhance_* percentages below are additive, so 10 and 15 stack to 25.
                self._charAttribute.Enhance_holy += _value;
                break;
            case ArtifactAttrType.Enhance_boss:
                self._charAttribute.Enhance_boss += _value;
                break;
            case ArtifactAttrType.Enhance_phy:
                self._charAttribute.Enhance_phy += _value;
                break;
            case ArtifactAttrType.Enhance_elites:
                self._charAttribute.Enhance_elites += _value;
                break;

            // Reached only by None or by values that match no member.
            default:
                break;
        }
    }

    //查找技能
    SkillBase FindSkill(List<SkillBase> skillList, string skillName)
    {
        foreach (var skill in skillList)
        {
            if (skill._name == skillName)
            {
                return skill;
            }
        }

        return null;
    }

    //查找技能格子
    SkillCell FindSkillCellByType(SkillBase skill, SkillCell.SkillType type, int index = 0)
    {
        int curIndex = 0;
        // Iterates the skill's _cells in stored order, so "first" depends on how the cells were
        // added.
        foreach (var cell in skill._cells)
        {
            if (cell._skillType == type)
            {
                // curIndex goes up only for matching cells, so cells of other types do not shift
                // the count.
                if (index == curIndex)
                    return cell;
                else
                    ++curIndex;
            }
        }
        // Null when the skill has fewer than index + 1 cells of the requested type; callers check
        // for this and skip.
        return null;
    }
}

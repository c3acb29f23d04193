/*
 * Holds the settings for one skill as a Unity component. Nested enums define distance, damage
 * element, effect placement, skill behaviour and targeting, and the public fields hold the
 * numbers, flags and presentation assets for one instance. Every field is public, so values come
 * from the Inspector or stored data and are read by other code; the class itself computes nothing.
 * Unity stores enum fields by their integer value, so the explicit numbers in SkillType and
 * TargetType are part of the saved data and must stay fixed when members are added or renamed.
 */
using UnityEngine;

public class SkillCell : MonoBehaviour
{
    /// <summary>
    /// Members have no explicit numbers, so they run from 0. A new field of this type starts at
    /// None, and inserting a member anywhere but the end shifts the stored meaning of every later
    /// one.
    /// </summary>
    public enum DamageDistance
    {
        None,
        Other,
        Melee,
        Missile
    }

    /// <summary>
    /// Numbered 0 to 8 in declaration order, so an unset _damageType reads as None, and reordering
    /// members would change what already saved components mean.
    /// </summary>
    public enum DamageType
    {
        None,
        Phy,
        Arcane,
        Cold,
        Fire,
        Lighting,
        Holy,
        Dark,
        Poison
    }

    /// <summary>
    /// SingleTarget is value 0, so a component whose _effect_pos_type was never set reads as
    /// SingleTarget.
    /// </summary>
    public enum EffectPosType
    {
        SingleTarget,
        MultiTarget,
        FixPos_EnemyAll,
        FixPos_HeroAll,
        MultiTarget_Delay
    }

    /// <summary>
    /// Values are grouped in numeric bands with gaps: damage kinds at 1 to 11, healing and shields
    /// from 51, control effects from 101, and buffs and auras from 10001. A new member can take an
    /// unused number inside its band without renumbering the others.
    /// </summary>
    public enum SkillType
    {
        None = 0,
		Damage_main = 1,
		Damage_addition = 2,
		Damage_with_crit_damage = 3,
		Damage_with_steal_life = 4,
		Damage_ignore_armor = 5,
		Damage_ignore_dodge = 6,
		Damage_add_ep_when_crit = 7,
		Damage_no_manacost_when_crit = 8,
		Damage_with_must_crit = 9,
		Damage_times = 10,
		Damage_with_life = 11,

        Dead = 12,

        Heal = 51,
        Abs_All_Shield = 52,
        Abs_Melee_Shield = 53,
        Abs_Missile_Shield = 54,

		HealSeed = 55,
        Add_Phy_Shield = 56,
        Heal_dot = 57,

        Add_cp = 81,
        Add_cp_temp = 82,

        Stun = 101,
        Sleep = 102,
        Silence = 103,
        Chill = 104,
        Freeze = 105,
        Stone = 106,
        Noheal = 107,
		Blind = 108,
		Burn = 109,		
        Cold_burn = 110,
        Poison = 111,

        Add_act = 201,
        Sub_act = 202,
        Add_mana = 203,
        Add_mana_dot = 204,
        Sub_ep = 205,
        Sub_mana = 206,
        Add_mana_percent = 207,
        Summon = 501,
        SummonWall = 502,
		Summon_on_corpse = 503,
        Resurrect = 504,
        Resurrect_self = 505,
		Explode_dot = 506,
		Explode_fire = 507,
        Remove_debuffer = 508,
        Refresh_buffer = 509,
        Remove_buffer =510,

        Add_damage_buffer = 10001,
		Add_armor_buffer = 10002,
		Add_dodge_buffer = 10003,
		Reduce_all_damage = 10004,
		Taunt = 10005,
		Add_Crit_chance_buffer  = 10006,
		Add_Crit_damage_buffer  = 10007,
		Add_energy = 10008,
		Thorns_buffer = 10009,

		Chill_under_attack_buffer = 10010,

        Add_speed_buffer = 10011,
        Add_speed_buffer_5 = 10012,
        Double_damage_low_hp_buffer = 10013,
        Add_Block_chance_buffer = 10014,


        Baolei_state = 10091,
        Tuji_state = 10092,


        Sub_damage_buffer = 10101,
        Sub_armor_buffer = 10102,
        Sub_phy_res_buffer = 10103,
        Sub_all_res_buffer = 10104,
        Add_mana_onhit_buffer = 10105,
        Add_crit_onhit_buffer = 10106,
        Sub_speed_buffer = 10107,

        Add_damage_Lightring = 10901,
		Add_armor_Lightring = 10902,
		Reduce_all_time_Lightring = 10903,
		Reduce_manacost_Lightring = 10904,
		Heal_Lightring = 10905,
		Thorns_Lightring = 10906,
		Add_Crit_damage_Lightring = 10907,
		Add_Dodge_Lightring = 10908,
		Add_act_if_crit_Lightring = 10909,
		Immune_Arcane_Buff = 10910,
		Immune_Cold_Buff = 10911,
		Immune_Fire_Buff = 10912,
		Immune_Lighting_Buff = 10913,
		Immune_Dark_Buff = 10914,
		Immune_Poison_Buff = 10915,
        Add_life_Lightring = 10916,

        Global_add_all_time = 10961,
        Global_add_all_dot = 10962,
        Global_add_crit_res = 10963,
        Global_all_noheal = 10964,
        

        /// <summary>
        /// A marker value, not a skill. Every member declared before it is below 10999 and every
        /// member after it is above, so one comparison against it splits the list in two.
        /// </summary>
        _________________Passive_____________ = 10999,

        Ignore_Cold_res = 11001,
		Ignore_Armor = 11002,
		Ignore_Dodge = 11003,
		Ignore_Arcane_res = 11004,
		Ignore_Lighting_res = 11005,
		Ignore_Taunt = 11006,
		
		Add_Summon_life = 11021,
		Add_Summon_damage = 11022,
		Add_Summon_armor = 11023,
		
		Add_Heal = 11031,
		Cp = 11032,
		Reduce_melee = 11033,
		Reduce_missile = 11034,
        Reduce_manacost = 11035,
        Add_Heal_dot = 11036,
        Add_Being_Healed = 11037,
        Reduce_damage = 11038,
        Enhance_player = 11039,
		
		Poison_damage = 11101,

		Damage_percent = 11201,
		Armor_percent = 11202,
		Life_percent = 11203,
		Crit_chance = 11204,
		Crit_damage = 11205,
		Life_regen_pecent = 11206,
		Life_regen = 11207,
		Life_kill_percent = 11208,
		Life_under_attack_percent = 11209,
		Add_speed = 11210,
		Block_chance = 11211,
		Block_amount_percent = 11212,
		Thorns = 11213,
        Block_amount = 11214,
        Mana_percent = 11215,

        Enhance_fire = 11301,
        Enhance_holy = 11302,
        Enhance_cold = 11303,
        Enhance_dark = 11304,
        Enhance_poison = 11305,
        Enhance_phy = 11306,
        Enhance_arcane = 11307,

        Res_all = 11351,
		Res_all_percent = 11352,
		Res_fire_percent = 11353,

        Reduce_all_time = 11361,
        Thorns_all = 11362,

        Add_burn_time = 11381,

        Str = 11401,
		Dex = 11402,
		Int = 11403,
        Vit = 11404,

        Magic_find = 11411,


        Global_exp = 11901,


        Add_Crit_chance_to_cold_target = 12001,//寒冷伤害提高暴击几率

        Add_Damage_with_cp = 12002,//每有1CP伤害提高x
        Attack_with_deep_damage = 12003,//攻击有x几率对目标添加伤害衰减之痛
        Attack_with_sub_damage = 12004,//攻击有x几率对目标添加虚弱
        Attack_with_sub_speed = 12005,//攻击有x几率对目标添加减速
        Add_Damage_with_distance = 12006,//近战x额外y伤害
        Infect_cold = 12007,//感染 目标的冰冻几率 增加x  冰冻时长 增加y
        Add_Crit_damage_to_cold_target = 12008,
        Freeze_with_Cold_burn = 12009,//给所有冰缓添加冰冻状态 冰冻时长+x
        Freeze_with_Suibing = 12010,//X%几率每次攻击让目标被碎冰1秒
        Add_damage_to_debuffer_target = 12011,//对所有减益效果回合的目标伤害提高x减伤降低y
        Attack_with_sub_phy_res = 12012,//攻击有x几率目标物理抗性降低y持续3s
        Add_Speed_with_cp = 12013,
        Add_Crit_damage_with_cp = 12014,
        Add_Crit_kill_deep_damage = 12015,
        Add_Cp_kill_deep_damage = 12016,
        Refresh_buffer_with_heal = 12017,
        Burn_can_crit = 12018,
        Add_Energy_when_kill = 12019,
        Add_Energy_when_dodge = 12020,
        Add_Energy_when_block = 12021,
        Dead_explode = 12022,
        Mana_shield = 12023,
        Add_Crit_with_shield = 12024,
        Reduce_damage_with_shield=12025,
        Attack_with_sub_armor = 12026, //攻击附加削弱
        Real_death = 12027,
        Infect_damage = 12028, //感染伤害

        Add_Mana_when_crit = 12029,

        Add_damage_to_high_life=12030, //对生命较多目标+x%伤害穿甲闪避

        Add_damage_with_jiejie = 12031,
        Add_speed_with_jiejie = 12032,
        Add_crit_with_jiejie = 12033,
        Reduce_damage_with_jiejie = 12034,

        FrozenToChillTarget=12035, //冰冻目标转换为寒冷状态

        Add_damage_low_hp=12036,
    }

    /// <summary>
    /// Friendly targets use 1 to 13, enemy targets 101 to 113 and summon placements 201 to 206, so
    /// a value's hundreds band shows which group it belongs to; for example 108 falls in the enemy
    /// band.
    /// </summary>
    public enum TargetType
    {
        None = 0,

        //自我 - 1
        Self = 1,
        //我方全体 - 2
        Friend_all = 2,
        //我方生命最低的一个 - 3
        Friend_one_low_hp = 3,
        //我方生命最低的两个 - 4
        Friend_two_low_hp = 4,
        //我方最前排，列占领的所有单位 - 5
        Friend_front = 5,
        //我方最前排随机一个单位 - 6
        Friend_one_front = 6,
        //我方随机一个死亡单位 - 7
        Friend_one_dead = 7,
        //我方随机一个有lowgen Debuffer的单位 - 8
        Friend_one_debuffer = 8,
        //我方所有和自己在同一列的单位 - 9
        Friend_column = 9,
        //我方范围
        Friend_range = 10,
        //我方小范围
        Friend_small_range = 11,
        //我方全部死亡单位 - 12
        Friend_all_dead = 12,
        //我方最后排，列占领的所有单位 - 13
        Friend_back = 13,

        Enemy_one_near = 101,
        Enemy_all = 102,
        Enemy_range = 103,
        Enemy_small_range = 104,

        //直线（同一列）- 105
        Enemy_line = 105,
        //最前一列敌人 - 106
        Enemy_front = 106,
        //最后一列敌人 - 107
        Enemy_back = 107,
        Enemy_one_random = 108,
        Enemy_low_hp = 109,
        Enemy_low_armor = 110,
        Enemy_high_damage = 111,
        Enemy_high_hp = 112,
        Enemy_one_random_front = 113,

        Summon_self_side = 201,
        Summon_enemy_side = 202,
        Summon_center = 203,
        Summon_enemy_Corpse = 204,

        Summon_boss = 205,
        Summon_hero = 206

    }

	/// <summary>
	/// Starts true, so a skill is enabled unless it is switched off in the Inspector or by other
	/// code.
	/// </summary>
	public bool _active = true;
	public float _value; //主效果
	public float _valueAddition; //额外加成量
	public float _valueMax;
	/// <summary>
	/// Chance and duration are each kept as a base part and an addition part rather than as one
	/// number, so the two halves can be set separately.
	/// </summary>
	public float _chanceBase;
	public float _chanceAddition;
	public float _durationBase;
	public float _durationAddition;
	public float _damageRatio = 1f; //用于被动技能中，减少主动技能伤害，数值必须小于1
	public bool _canDodge = true;
	public bool _canBlock = true;
	public bool _canHitRecover = true; //for melee Only
	public bool _canThorns = true; //for melee Only
	public TargetType _targetType; //目标类型
	public SkillType _skillType; //技能类型
	public DamageType _damageType; //伤害类型
	public DamageDistance _damageDis; //伤害距离

	public float _additionParam; //额外的参数

    /// <summary>
    /// HideInInspector only hides these fields in the editor. Unity still serializes public fields,
    /// so they keep whatever values were loaded with the component.
    /// </summary>
    [HideInInspector]
    public bool _mustCritToDebuff; //只有被暴击才会造成debuff

    [HideInInspector]
    public float _doubleDamageLowHp; //生命低于50%时，伤害增加x
    [HideInInspector]
    public float Add_act_when_kill; //击杀伤害时，行动值增加x
	/// <summary>
	/// This effect object is paired with _effect_pos_type, which picks one of the placements listed
	/// in EffectPosType.
	/// </summary>
	public GameObject _skill_effect;
    public EffectPosType _effect_pos_type;

    /// <summary>
    /// Each sound name has its own delay field, so the cast sound and the hit sound can be timed
    /// independently.
    /// </summary>
    public string skillSound;
    public float skillSoundDelay;
    public string hitSound;
    public float hitSoundDelay;

	/// <summary>
	/// Unity calls Start once before the first frame and Update every frame. Both bodies are empty,
	/// so the component only holds data.
	/// </summary>
	void Start () {
	
	}
	
	void Update () {
	
	}
}

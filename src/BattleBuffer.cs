/*
 * Describes one status effect as a string key plus numeric data, and maps that key to effect
 * resource paths and to buff, debuff and icon categories. Every query method switches on key
 * alone, so the numeric fields, owner and effect object play no part in any answer. A key not
 * named in a switch falls through to a neutral result: the bare folder path, or false.
 */
using UnityEngine;

public class BattleBuffer
{
    /// <summary>
    /// Each constant's value is the same text as its name, so key matches a case only when it holds
    /// exactly one of these strings, with the same letter case.
    /// </summary>
    public const string BF_Add_Armor = "BF_Add_Armor";
    public const string BF_Sub_Armor = "BF_Sub_Armor";
    public const string BF_Add_Damage = "BF_Add_Damage";
    public const string BF_Sub_Damage = "BF_Sub_Damage";
    public const string BF_Add_Life = "BF_Add_Life";

    public const string BF_Add_Speed = "BF_Add_Speed";
    public const string BF_Sub_Speed = "BF_Sub_Speed";

    public const string BF_Add_Dodge = "BF_Add_Dodge";
    public const string BF_Sub_Dodge = "BF_Sub_Dodge";


    public const string BF_Add_Speed_point = "BF_Add_Speed_point";

    public const string BF_Add_Crit_chance = "BF_Add_Crit_chance";
    public const string BF_Add_Crit_damage = "BF_Add_Crit_damage";
    public const string BF_Add_Block_chance = "BF_Add_Block_chance";
    public const string BF_Add_Block_amount = "BF_Add_Block_amount";
    public const string BF_Add_Phy = "BF_Add_Phy";
    public const string BF_Sub_Phy = "BF_Sub_Phy";
    public const string BF_Sub_All = "BF_Sub_All";

    public const string BF_Sleep = "BF_Sleep";
    public const string BF_Stun = "BF_Stun";
    public const string BF_Chill = "BF_Chill";
    public const string BF_Blind = "BF_Blind";
    public const string BF_Silence = "BF_Silence";
    public const string BF_Noheal = "BF_Noheal";
    public const string BF_Stone = "BF_Stone";
    public const string BF_Freeze = "BF_Freeze";
    public const string BF_Burn = "BF_Burn";
    public const string BF_Cold_Burn = "BF_Cold_Burn";
    public const string BF_Poison = "BF_Poison"; 

    public const string BF_Abs_Damage = "BF_Abs_Damage";
    public const string BF_Abs_Melee_Damage = "BF_Abs_Melee_Damage";
    public const string BF_Abs_Missile_Damage = "BF_Abs_Missile_Damage";

    public const string BF_HealSeed = "BF_HealSeed";
    public const string BF_Heal = "BF_Heal";
    public const string BF_Add_Mana = "BF_Add_Mana";

    //新增
    public const string BF_Reduce_all_time = "BF_Reduce_all_time"; // 降低技能CD
    public const string BF_Reduce_mana_cost = "BF_Reduce_mana_cost"; // 降低mana消耗
    public const string BF_Deep_dmage = "BF_Deep_dmage";

    public const string BF_Phy_Shield = "BF_Phy_Shield"; // 物理护盾
    public const string BF_Reduce_all_damage = "BF_Reduce_all_damage"; //减少受到的伤害
    public const string BF_Taunt = "BF_Taunt"; //嘲讽
    public const string BF_Power = "BF_Power"; //最大化攻击
    public const string BF_Thorns = "BF_Thorns"; //荆棘护盾
    public const string BF_Chill_Under_Attack = "BF_Chill_Under_Attack"; //（受到任意攻击时，会触发冰冻）
    public const string BF_Suibing = "BF_Suibing"; //（受伤后免疫一切，冰冻，隐遁）
    public const string BF_Mana_Onhit = "BF_Mana_Onhit"; //（一定几率让敌方mana降低）
    public const string BF_Crit_Onhit = "BF_Crit_Onhit"; //（使敌方暴击下降）
    public const string BF_Double_damage_low_hp = "BF_Double_damage_low_hp";
    public const string BF_Add_act_if_crit = "BF_Add_act_if_crit";
    public const string BF_Baolei = "BF_Baolei";
    public const string BF_Tuji = "BF_Tuji";
    public const string BF_YinBao = "BF_YinBao";

    public const string Immune_Arcane = "Immune_Arcane"; // 免疫奥术魔弹
    public const string Immune_Cold = "Immune_Cold"; // 免疫奥寒冷
    public const string Immune_Fire = "Immune_Fire"; // 免疫奥火焰
    public const string Immune_Lighting = "Immune_Lighting"; // 免疫奥闪电
    public const string Immune_Dark = "Immune_Dark"; // 免疫奥暗影
    public const string Immune_Poison = "Immune_Poison"; // 免疫毒


    /// <summary>
    /// None of the Global_ keys is counted by IsBuffer, IsDebuffer or IsShowIcon, and only
    /// Global_add_all_time has an effect path.
    /// </summary>
    public const string Global_add_all_time = "Global_add_all_time"; // 增加全体敌全类增益减益持续时间
    public const string Global_add_all_dot = "Global_add_all_dot"; // 增加全体敌全类持续伤害
    public const string Global_add_crit_res = "Global_add_crit_res";
    public const string Global_all_noheal = "Global_all_noheal";

    /// <summary>
    /// No method in this class reads _value, _param, _level or _lastFrame; they are plain data
    /// carried alongside key.
    /// </summary>
    public float _value;
    public float _param;
    /// <summary>
    /// Each new instance starts with a duration of 5 unless whoever creates it assigns another
    /// value.
    /// </summary>
    public float _duration = 5;

    public string key;

    public int _lastFrame;
    public int _level;

    /// <summary>
    /// Like the numeric fields, _effectObj and _owner are only stored here; the path methods return
    /// strings and never load or attach an object.
    /// </summary>
    public GameObject _effectObj;

    public CharControl _owner;

    /// <summary>
    /// Starts from the BufferEffects/ folder and appends a resource name for just four keys, so
    /// BF_Add_Damage gives BufferEffects/Lightring_damage. Any other key, or a null key, returns
    /// the folder string unchanged.
    /// </summary>
    public string GetLightringEffectPath()
    {
        string path = "BufferEffects/";
        switch (key)
        {
            case BF_Add_Damage: path += "Lightring_damage"; break;
            case BF_Add_Armor: path += "Lightring_armor"; break;
            case BF_Tuji: path += "buff_shaobing_tuji"; break;
            case BF_Baolei: path += "buff_shaobing_baolei"; break;
        }

        return path;
    }

    /// <summary>
    /// Same pattern over a larger table: prefix BufferEffects/ and append one name per key, so
    /// BF_Poison yields BufferEffects/debuff_poison. Several keys share a resource: BF_Power with
    /// BF_Double_damage_low_hp, BF_Sub_Armor with BF_Sub_Phy, both speed-up keys,
    /// BF_Reduce_all_damage with BF_Taunt, and BF_Mana_Onhit with BF_Crit_Onhit.
    /// </summary>
    public string GetEffectPath()
    {
        string path = "BufferEffects/";

        switch (key)
        {
            case BF_Power: path += "buff_addatk_power"; break;
            case BF_Double_damage_low_hp: path += "buff_addatk_power"; break;
            case BF_Abs_Damage: path += "Mushi_hudun"; break;
            case BF_Abs_Melee_Damage: path += "bingdun"; break;
            case BF_Abs_Missile_Damage: path += "yuanchengdun"; break;

            case BF_Add_Armor: path += "buff_adddef"; break;
            case BF_Sub_Armor: path += "buff_subdef"; break;
            case BF_Add_Damage: path += "buff_addatk"; break;
            case BF_Sub_Damage: path += "buff_subatk"; break;
            case BF_Sub_All: path += "buff_subatk_m"; break;
            case BF_Sub_Phy: path += "buff_subdef"; break;

            case BF_Add_Speed: path += "buff_addspd"; break;
            case BF_Add_Speed_point: path += "buff_addspd"; break;

            case BF_Sub_Speed: path += "buff_subspd"; break;

            case BF_Poison: path += "debuff_poison"; break;
            case BF_Burn: path += "debuff_burn"; break;
            case BF_Blind: path += "buff_subrate"; break;
            case BF_Silence: path += "debuff_fengmo"; break;
            case BF_Noheal: path += "debuff_noheal"; break;
            // BF_Stone and BF_Chill are listed but append nothing, so they return the same bare
            // folder as an unlisted key.
            case BF_Stone: break;
            case BF_Sleep: path += "debuff_sleep"; break;
            case BF_Chill: break;
            case BF_Freeze: path += "Frozen"; break;
            case BF_Stun: path += "debuff_stun"; break;
            case BF_Add_Dodge: path += "buff_yanwudan"; break;
            case BF_Sub_Dodge: path += ""; break;
            case BF_Add_Crit_chance: path += "buff_adddouble"; break;
            case BF_Add_Crit_damage: path += "buff_magic_crit_value"; break;
            case BF_Add_Block_chance: path += "buff_block"; break;

            case BF_HealSeed: path += "GongZhu_BiHu"; break;
            case BF_Deep_dmage: path += "debuff_ansha"; break;
            case BF_Phy_Shield: path += "Dunqi_dunqiang"; break;
            case BF_Reduce_all_damage: path += "QuMoShi_MoFaDun"; break;
            case BF_Taunt: path += "QuMoShi_MoFaDun"; break;
            case BF_Mana_Onhit: path += "debuff_shenpan"; break;
            case BF_Crit_Onhit: path += "debuff_shenpan"; break;
            case BF_Thorns: path += "huodun"; break;
            case BF_YinBao: path += "debuff_yinbao"; break;

            // Immune paths append the key text itself, so Immune_Fire gives
            // BufferEffects/Immune_Fire; Immune_Cold, Immune_Lighting and Immune_Poison are not
            // listed and get the bare folder.
            case Immune_Arcane: path += Immune_Arcane; break;
            case Immune_Fire: path += Immune_Fire; break;
            case Immune_Dark: path += Immune_Dark; break;

            case Global_add_all_time: path += "debuff_fengbao"; break;
        }



        return path;
    }

    /// <summary>
    /// Returns true for the fixed set of harmful keys below and false for any other key, null
    /// included. None of these keys appears in IsBuffer's list, so the two methods never both
    /// return true.
    /// </summary>
    public bool IsDebuffer()
    {
        switch (key)
        {
            case BF_Sub_Armor:
            case BF_Sub_Damage:
            case BF_Sub_All:
            case BF_Sub_Phy:
            case BF_Sub_Speed:
            case BF_Poison:
            case BF_Burn:
            case BF_Blind:
            case BF_Silence:
            case BF_Noheal:
            case BF_Stone:
            case BF_Sleep:
            case BF_Chill:
            case BF_Freeze:
            case BF_Stun:
            case BF_Sub_Dodge:
            case BF_Deep_dmage:
            case BF_Mana_Onhit:
            case BF_YinBao:
                return true;
        }

        return false;
    }

    /// <summary>
    /// This list and IsDebuffer's do not cover every key: BF_Power, BF_Crit_Onhit, BF_Heal,
    /// BF_Add_Mana and the Immune_ and Global_ keys make both methods return false.
    /// </summary>
    public bool IsBuffer()
    {
        switch (key)
        {
            case BF_Add_Armor:
            case BF_Add_Damage:
            case BF_Add_Life:
            case BF_Add_Phy:

            case BF_Add_Speed:

            case BF_Add_Dodge:
            case BF_Add_Speed_point:
            case BF_Add_Crit_chance:
            case BF_Add_Crit_damage:
            case BF_Add_Block_chance:
            case BF_Add_Block_amount:

            case BF_Abs_Damage:
            case BF_Abs_Melee_Damage:
            case BF_Abs_Missile_Damage:
            case BF_HealSeed:
            case BF_Phy_Shield:
            case BF_Reduce_all_damage:
            case BF_Double_damage_low_hp:
            case BF_Thorns:
            case BF_Taunt:
                return true;
        }

        return false;
    }

    /// <summary>
    /// Icon display is chosen apart from the buff and debuff lists: BF_Power and BF_Crit_Onhit show
    /// an icon though they are in neither list, while BF_Poison, BF_Burn, BF_Sleep and shield keys
    /// such as BF_Abs_Damage are classified but show none.
    /// </summary>
    public bool IsShowIcon()
    {
        switch (key)
        {
            case BF_Power:
            case BF_Double_damage_low_hp:
            case BF_Add_Armor:
            case BF_Sub_Armor:
            case BF_Add_Damage:
            case BF_Sub_Damage:
            case BF_Sub_All:
            case BF_Sub_Phy:

            case BF_Add_Speed:
            case BF_Add_Speed_point:
            case BF_Add_Crit_chance:
            case BF_Sub_Speed:

            case BF_Blind:
            case BF_Silence:
            case BF_Noheal:
            case BF_Stun:
            case BF_Add_Crit_damage:
            case BF_Add_Block_chance:
            case BF_Deep_dmage:
            case BF_Mana_Onhit:
            case BF_Crit_Onhit:
            case BF_YinBao:
                return true;
        }

        return false;
    }
}

/*
 * Holds one character's combat statistics and works out their effective values each time they are
 * read. Most getters take a stored base value and adjust it using string-keyed entries in two buff
 * dictionaries that the constructor receives. They also read state from the TestBed,
 * MapBuffManager, GlobalSkillManager and HuFuManager singletons. Setters store only the base
 * value, so adding or removing a buff changes the next read without any recalculation call. Those
 * singletons must exist before any derived getter runs, and the dictionaries must not be null.
 */
using UnityEngine;
using FairyGUI;
using System.Collections.Generic;

/// <summary>
/// Derived values mostly follow one pattern: start at a percentage of 100, add or subtract buff
/// `_value`s, clamp, then scale the base. Flat additions and clamps appear in specific places, so
/// keep the order of steps when editing.
/// </summary>
public class CharAttribute {
	/// <summary>
	/// Read with ContainsKey followed by the indexer. Depending on the key, an entry's `_value` is
	/// used as a percentage, a flat amount or, for BF_Chill, a direct multiplier.
	/// </summary>
	private Dictionary<string, BattleBuffer> _battleBuffer;
	/// <summary>
	/// A second buff source. Some keys (BF_Add_Damage, BF_Add_Dodge, BF_Thorns, BF_Add_Crit_damage)
	/// are read from both dictionaries, so their effects stack.
	/// </summary>
	private Dictionary<string, BattleBuffer> _battleLightring;
    public CharControl _self;
	/// <summary>
	/// Created empty at construction so callers can add entries without a null check.
	/// </summary>
	public Dictionary<string, AdditionAttribute> _additionAttribute = new Dictionary<string, AdditionAttribute>();
	public Dictionary<string, int> _enhanceSkill = new Dictionary<string, int>();
	/// <summary>
	/// Stores the references to both dictionaries rather than copying them, so changes the caller
	/// makes to them show up in every getter here. Nothing is checked: a null argument only fails
	/// on the first read that touches it.
	/// </summary>
	public CharAttribute(CharControl self,Dictionary<string, BattleBuffer> battleBuffer,Dictionary<string, BattleBuffer> battleLightring ){
		_self = self;
		_battleBuffer = battleBuffer;
		_battleLightring = battleLightring;
	}
    public float Gs { get; set; } //攻击速度倍率
    public float Str { get; set; }//力量
    public float Dex { get; set; }//敏捷
    public float Int { get; set; }//智力
    public float Vit { get; set; }//体力
    public float Str_percent { get; set; }//力量百分比
    public float Dex_percent { get; set; }//敏捷百分比
    public float Int_percent { get; set; }//智力百分比
    public float Vit_percent { get; set; }//体力百分比
    /// <summary>
    /// Base life before the BF_Add_Life percentage is applied. The setter writes this value
    /// directly.
    /// </summary>
    private float _life;//生命
    /// <summary>
    /// Example: with _life 1000 and BF_Add_Life 20 in _battleLightring, the result is 1000*120/100
    /// = 1200. Unlike GetDamage, this percentage has no floor of 10, so a negative buff value can
    /// push life to zero or below.
    /// </summary>
    public float Life {
        get {
			// When the debug ratio is above 1 and `_charIdentity` casts to 0, buffs and _life are
			// both ignored. A ratio of 2 returns 40000.
			if(TestBed.Instance._debug_test_hero_ratio>1 &&(int)_self._charIdentity==0)
				return TestBed.Instance._debug_test_hero_ratio*20000;
			float value = 100;
			if(_battleLightring.ContainsKey("BF_Add_Life"))
				value += _battleLightring["BF_Add_Life"]._value;
            return _life * value / 100;
        }
        set{ _life = value; }
    }
    public float Damage_percent { get; set; }//伤害百分比
    public float Life_percent { get; set; }//生命百分比
    private float _mana;//法力
    public float Mana {
        get { 
			// Same debug override as Life, using a factor of 300 instead. Otherwise the stored
			// mana is returned unchanged.
			if(TestBed.Instance._debug_test_hero_ratio>1 &&(int)_self._charIdentity==0)
				return TestBed.Instance._debug_test_hero_ratio*300;
			return _mana;
		}
        set{ _mana = value; }
    }
    public float Mana_percent { get; set; }//法力百分比
    public float Ep { get; set; }//升级需要经验值
    /// <summary>
    /// Starts at 3; the setter replaces it with no bounds check.
    /// </summary>
    private int _maxCp = 3;// 升级 基础 Cp
    public int MaxCp
    {
        get{ return _maxCp; }
        set{ _maxCp = value; }
    }
    /// <summary>
    /// Starts at 500, with no clamping on either side.
    /// </summary>
    private int _maxEnergy = 500;
    public int MaxEnergy
    {
        get{ return _maxEnergy; }
        set{ _maxEnergy = value; }
    }
    /// <summary>
    /// Public base attack that GetDamage scales. Writing it changes the base, not the buffed
    /// result.
    /// </summary>
    public float _damage;//攻击力
    /// <summary>
    /// Additive buffs are applied first, then the 1.2 map multiplier, then the flat jiejie bonus,
    /// which is added after the multiplier and so is not scaled by it. Example: Add 30 and Sub 10
    /// give 120, the AddAtk map buff makes it 144, and Add_damage_with_jiejie 5 makes it 149. With
    /// _damage 200 the result is 298.
    /// </summary>
    public float GetDamage()
    {
		float value=100;
		if(_battleBuffer.ContainsKey("BF_Add_Damage"))
			value+=_battleBuffer["BF_Add_Damage"]._value;
		if(_battleBuffer.ContainsKey("BF_Sub_Damage"))
			value-=_battleBuffer["BF_Sub_Damage"]._value;
		if(_battleLightring.ContainsKey("BF_Add_Damage"))
			value+=_battleLightring["BF_Add_Damage"]._value;
		// The map multiplier applies only when `_self.isPlayer()` is true, whatever the buff
		// dictionaries contain.
		if(_self.isPlayer() && MapBuffManager.Instance.HasBuff(eMapBuffType.AddAtk))
			value*=1.2f;
		if(GlobalSkillManager.Instance.HasBattleBuff() && Add_damage_with_jiejie>0)
			value+=Add_damage_with_jiejie;
		
		// Keeps at least 10% of base damage. For example, BF_Sub_Damage 150 would give -50, which
		// becomes 10 and so yields a tenth of _damage.
		value = Mathf.Max(10,value);
		// The debug override is checked after the percentage has been built, so the buffs still
		// scale it: ratio 3 with value 120 gives 3*5000*1.2 = 18000.
		if(TestBed.Instance._debug_test_hero_ratio>1 &&(int)_self._charIdentity==0)
			return TestBed.Instance._debug_test_hero_ratio*5000*value/100;
		
        return _damage * value / 100;
    }
    /// <summary>
    /// Public base defence that GetArmor scales.
    /// </summary>
    public float _armor;//防御力
    /// <summary>
    /// Additive buffs come first, then a 1.3 map multiplier for players, then two percentage
    /// multipliers: BF_Baolei raises the value and BF_Tuji lowers it. Example: 100 becomes 130 with
    /// AddDef, 156 with Baolei 20, and 78 with Tuji 50. With _armor 400 the result is 312.
    /// </summary>
    public float GetArmor()
	{
		float value=100;
		if(_battleBuffer.ContainsKey("BF_Add_Armor"))
			value+=_battleBuffer["BF_Add_Armor"]._value;
		if(_battleBuffer.ContainsKey("BF_Sub_Armor"))
			value-=_battleBuffer["BF_Sub_Armor"]._value;
		if(_battleLightring.ContainsKey("BF_Add_Armor"))
			value+=_battleLightring["BF_Add_Armor"]._value;
		if(_self.isPlayer() && MapBuffManager.Instance.HasBuff(eMapBuffType.AddDef))
			value*=1.3f;
		if(_battleLightring.ContainsKey("BF_Baolei"))
			value *= (1+_battleLightring["BF_Baolei"]._value/100);
		// A Tuji value of 100 or more makes the multiplier zero or negative. The floor on the next
		// line then lifts the result back to 10.
		if(_battleLightring.ContainsKey("BF_Tuji"))
			value *= (1-_battleLightring["BF_Tuji"]._value/100);
		
		value = Mathf.Max(10,value);
		if(TestBed.Instance._debug_test_hero_ratio>1 &&(int)_self._charIdentity==0)
			return TestBed.Instance._debug_test_hero_ratio*500*value/100;
		
		return _armor * value / 100;
	}
    /// <summary>
    /// Starts at 5, and the getter treats it as a percentage.
    /// </summary>
    private float _crit_chance = 5;
    /// <summary>
    /// The debug override replaces the base instead of returning early, so buff and jiejie bonuses
    /// are still added on top. The result is capped at 100, with no lower bound.
    /// </summary>
    public float Crit_chance { 
        get{
			float value = _crit_chance;
			if(TestBed.Instance._debug_test_hero_ratio>1 &&(int)_self._charIdentity==0)
				value = TestBed.Instance._debug_test_hero_ratio*5;
			if(_battleBuffer.ContainsKey("BF_Add_Crit_chance"))
				value+=_battleBuffer["BF_Add_Crit_chance"]._value;
			// Applied only while GlobalSkillManager reports a battle buff and the character's own
			// bonus is positive. A zero or negative bonus is ignored.
			if(GlobalSkillManager.Instance.HasBattleBuff() && Add_crit_with_jiejie>0)
				value+=Add_crit_with_jiejie;
			value = Mathf.Min(100,value);
			return value;
		}
		set{ _crit_chance = value; }
	}   //暴击率
    /// <summary>
    /// Public base for the critical damage percentage, starting at 150. The getter adds to it, with
    /// no cap.
    /// </summary>
    public float _crit_damage = 150;     //暴击伤害
    /// <summary>
    /// Stacks the base (or the debug value of ratio*50) with critical damage buffs from both
    /// dictionaries and the ZhanGu HuFu value. Example: 150 + 20 + 10 + 15 = 195.
    /// </summary>
    public float Crit_damage {
        get{ 
			float value = _crit_damage;
			if(TestBed.Instance._debug_test_hero_ratio>1 &&(int)_self._charIdentity==0)
				value = TestBed.Instance._debug_test_hero_ratio*50;
			if(_battleBuffer.ContainsKey("BF_Add_Crit_damage"))
				value+=_battleBuffer["BF_Add_Crit_damage"]._value;
			if(_battleLightring.ContainsKey("BF_Add_Crit_damage"))
				value+=_battleLightring["BF_Add_Crit_damage"]._value;
			if(HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.ZhanGu)>0)
				value+=HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.ZhanGu);
			return value;
		}
		set{ _crit_damage = value; }
	}
    private float _crit_res;     //暴击伤害抵抗
    /// <summary>
    /// Capped at 80. The global Global_add_crit_res bonus counts only for a character whose
    /// `_charIdentity` casts to 0.
    /// </summary>
    public float Crit_res {
        get{ 
			float value =_crit_res;
			if((int)_self._charIdentity==0 && GlobalSkillManager.Instance._battleBuffer.ContainsKey("Global_add_crit_res"))
				value+=GlobalSkillManager.Instance._battleBuffer["Global_add_crit_res"]._value;
			value = Mathf.Min(80,value);
            return value;
		}
		set{ _crit_res = value; }
	}
    public float Rate { get; set; }          //命中率
    private float _dodge;       //躲闪率
    /// <summary>
    /// Dodge sources are combined by multiplying their miss chances, not by adding them, so the
    /// total can never pass 100. Example: base 30 with BF_Add_Dodge 50 gives (1-0.7*0.5)*100 = 65;
    /// a light ring value of 20 then gives (1-0.35*0.8)*100 = 72. The result is capped at 90.
    /// </summary>
    public float Dodge { 
        get{ 
			float value = _dodge;
			if(_battleBuffer.ContainsKey("BF_Add_Dodge"))
				value = (1-(1-value/100)*(1-_battleBuffer["BF_Add_Dodge"]._value/100))*100;
			if(_battleLightring.ContainsKey("BF_Add_Dodge"))
				value = (1-(1-value/100)*(1-_battleLightring["BF_Add_Dodge"]._value/100))*100;
			value = Mathf.Min(90,value);
            return value;
        }
        set{ _dodge = value; }
    }
    private float _block_chance;        //伤害减免率/格挡率
    /// <summary>
    /// Block buffs are added directly, unlike dodge, and the sum is capped at 90.
    /// </summary>
    public float Block_chance { 
        get{ 
			float value = _block_chance;
			if(_battleBuffer.ContainsKey("BF_Add_Block_chance"))
				value += _battleBuffer["BF_Add_Block_chance"]._value;
			value = Mathf.Min(value,90);
			return value;
		}
		set{ _block_chance = value; }
	}   
    public float Block_amount { get; set; }     //伤害减免值
    /// <summary>
    /// Base physical resistance. A BF_Phy_Shield value is added to it as flat points before
    /// scaling.
    /// </summary>
    private float _phy_res;//物理伤害抵抗
    /// <summary>
    /// The flat part (base plus shield) is multiplied by a percentage built from the AoFaZhiShu
    /// HuFu value and the Phy/All buffs, and that percentage is floored at 10. Example: base 50
    /// plus shield 10 gives 60; HuFu 20 and Sub_All 30 give 90%, so the result is 54.
    /// </summary>
    public float Phy_res {
        get {
			float value=_phy_res;
			float value2=100;
			if(HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.AoFaZhiShu)>0)
				value2 += HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.AoFaZhiShu);
			if(_battleBuffer.ContainsKey("BF_Add_Phy"))
				value2+=_battleBuffer["BF_Add_Phy"]._value;
			if(_battleBuffer.ContainsKey("BF_Sub_Phy"))
				value2-=_battleBuffer["BF_Sub_Phy"]._value;
			if(_battleBuffer.ContainsKey("BF_Sub_All"))
				value2-=_battleBuffer["BF_Sub_All"]._value;
			if(_battleBuffer.ContainsKey("BF_Phy_Shield"))
				value+=_battleBuffer["BF_Phy_Shield"]._value;
			
			value2 = Mathf.Max(10,value2);
			return value*value2/100; }
        set{ _phy_res = value; }
    }
    private float _arcane_res;           //奥术伤害抵挡
    /// <summary>
    /// Uses a simpler percentage than Phy_res: only the AoFaZhiShu HuFu value and BF_Sub_All move
    /// it, again floored at 10.
    /// </summary>
    public float Arcane_res { 
        get{ 
			float value= _arcane_res;
			float value2 = 100;
			if(HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.AoFaZhiShu)>0)
				value2 += HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.AoFaZhiShu);
			if(_battleBuffer.ContainsKey("BF_Sub_All"))
				value2-=_battleBuffer["BF_Sub_All"]._value;
			value2 = Mathf.Max(10,value2);
			// Immunity is added as a very large flat amount before scaling. Even at the 10% floor
			// the result is still at least 10000000, which keeps it far above any normal
			// resistance.
			if(_battleBuffer.ContainsKey("Immune_Arcane"))
				value+=100000000;
			return value*value2/100;
		}
		set{ _arcane_res = value; }
	}
    private float _cold_res;       //冰冷伤害抵挡
    /// <summary>
    /// Same calculation as Arcane_res, with Immune_Cold as the immunity key.
    /// </summary>
    public float Cold_res { 
        get{
			float value= _cold_res;
			float value2 = 100;
			if(HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.AoFaZhiShu)>0)
				value2 += HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.AoFaZhiShu);
			if(_battleBuffer.ContainsKey("BF_Sub_All"))
				value2-=_battleBuffer["BF_Sub_All"]._value;
			value2 = Mathf.Max(10,value2);
			if(_battleBuffer.ContainsKey("Immune_Cold"))
				value+=100000000;
			return value*value2/100;
		}
		set{ _cold_res = value; }
	}
    private float _fire_res;        //火焰伤害抵挡
    /// <summary>
    /// Same calculation as Arcane_res, with Immune_Fire as the immunity key.
    /// </summary>
    public float Fire_res { 
        get{ 
			float value= _fire_res;
			float value2 = 100;
			if(HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.AoFaZhiShu)>0)
				value2 += HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.AoFaZhiShu);
			if(_battleBuffer.ContainsKey("BF_Sub_All"))
				value2-=_battleBuffer["BF_Sub_All"]._value;
			value2 = Mathf.Max(10,value2);
			if(_battleBuffer.ContainsKey("Immune_Fire"))
				value+=100000000;
			return value*value2/100; 
		}
		set{ _fire_res = value; }
	}
    private float _lighting_res;   //闪电伤害抵挡
    /// <summary>
    /// Same calculation as Arcane_res, with Immune_Lighting as the immunity key.
    /// </summary>
    public float Lighting_res { 
        get{ 
			float value= _lighting_res;
			float value2 = 100;
			if(HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.AoFaZhiShu)>0)
				value2 += HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.AoFaZhiShu);
			if(_battleBuffer.ContainsKey("BF_Sub_All"))
				value2-=_battleBuffer["BF_Sub_All"]._value;
			value2 = Mathf.Max(10,value2);
			if(_battleBuffer.ContainsKey("Immune_Lighting"))
				value+=100000000;
			return value*value2/100;
		}
		set{ _lighting_res = value; }
	}
    private float _holy_res;          //圣光伤害抵挡
    /// <summary>
    /// Same percentage scaling as the other elemental resistances, but with no immunity key
    /// checked.
    /// </summary>
    public float Holy_res { 
        get{ 
			float value= _holy_res;
			float value2 = 100;
			if(HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.AoFaZhiShu)>0)
				value2 += HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.AoFaZhiShu);
			if(_battleBuffer.ContainsKey("BF_Sub_All"))
				value2-=_battleBuffer["BF_Sub_All"]._value;
			value2 = Mathf.Max(10,value2);
			return value*value2/100; 
		}
		set{ _holy_res = value; }
	}
    private float _dark_res;           //暗黑伤害抵挡
    /// <summary>
    /// Same calculation as Arcane_res, with Immune_Dark as the immunity key.
    /// </summary>
    public float Dark_res { 
        get{ 
			float value= _dark_res;
			float value2 = 100;
			if(HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.AoFaZhiShu)>0)
				value2 += HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.AoFaZhiShu);
			if(_battleBuffer.ContainsKey("BF_Sub_All"))
				value2-=_battleBuffer["BF_Sub_All"]._value;
			value2 = Mathf.Max(10,value2);
			if(_battleBuffer.ContainsKey("Immune_Dark"))
				value+=100000000;
			return value*value2/100;
		}
		set{ _dark_res = value; }
	}
    private float _poison_res;          //毒素伤害抵挡
    /// <summary>
    /// Same calculation as Arcane_res, with Immune_Poison as the immunity key.
    /// </summary>
    public float Poison_res { 
        get{ 
			float value= _poison_res;
			float value2 = 100;
			if(HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.AoFaZhiShu)>0)
				value2 += HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.AoFaZhiShu);
			if(_battleBuffer.ContainsKey("BF_Sub_All"))
				value2-=_battleBuffer["BF_Sub_All"]._value;
			value2 = Mathf.Max(10,value2);
			if(_battleBuffer.ContainsKey("Immune_Poison"))
				value+=100000000;
			return value*value2/100;
		}
		set{ _poison_res = value; }
    }
    private float _poison_reduce_time;//毒素持续时间缩短比率
    /// <summary>
    /// Adds the DuPingGuo HuFu value to the stored base, with no clamp.
    /// </summary>
    public float Poison_reduce_time { 
        get{ 
			float value =_poison_reduce_time;
			if(HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.DuPingGuo)>0)
				value += HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.DuPingGuo);
			return value; 
		}
		set{ _poison_reduce_time = value; }
    }
    public float Arcane_damage { get; set; }    //奥术伤害
    public float Cold_damage { get; set; }      //冰冷伤害
    public float Fire_damage { get; set; }      //火焰伤害
    public float Lighting_damage { get; set; }  //闪电伤害
    public float Holy_damage { get; set; }      //圣光伤害
    public float Dark_damage { get; set; }      //暗黑伤害
    public float Poison_damage { get; set; }    //毒素伤害
    private float _reduce_boss;//Boss伤害减免
    /// <summary>
    /// Capped at 90. The debug override uses ratio*10 under the same cap, so ratio 5 gives 50 and
    /// ratio 12 gives 90.
    /// </summary>
    public float Reduce_boss { 
        get{ 
			if(TestBed.Instance._debug_test_hero_ratio>1 &&(int)_self._charIdentity==0)
				return Mathf.Min(90,TestBed.Instance._debug_test_hero_ratio*10);
			
			return Mathf.Min(90,_reduce_boss);
		}
		set{ _reduce_boss = value; }
	}
    private float _reduce_elites;//精英伤害减免
    /// <summary>
    /// Same cap and debug override as Reduce_boss.
    /// </summary>
    public float Reduce_elites {
        get{ 
			if(TestBed.Instance._debug_test_hero_ratio>1 &&(int)_self._charIdentity==0)
				return Mathf.Min(90,TestBed.Instance._debug_test_hero_ratio*10);
			return Mathf.Min(90,_reduce_elites);
		}
		set{ _reduce_elites = value; }
	}
    private float _reduce_melee;//近战伤害减免
    /// <summary>
    /// Each of the following reduction getters only caps its stored value at 90. No buffs apply,
    /// and there is no lower bound.
    /// </summary>
    public float Reduce_melee {
        get{return Mathf.Min(90,_reduce_melee);}
        set{ _reduce_melee = value; }
    }
    private float _reduce_missile;//远程伤害减免
    public float Reduce_missile {
        get{return Mathf.Min(90,_reduce_missile);}
        set{ _reduce_missile = value; }
    }
    private float _reduce_damage;//受到所有伤害减免
    public float Reduce_damage {
        get{return Mathf.Min(90,_reduce_damage);}
        set{ _reduce_damage = value; }
    }
    public float Enhance_player { get; set; }//人类加成
    /// <summary>
    /// Starts at 20; returned as stored, with no buffs applied.
    /// </summary>
    private float _life_regen = 20;//生命再生
    public float Life_regen {
        get{ return _life_regen; }
        set{ _life_regen = value; }
    }
    public float Life_per_hit { get; set; }//攻击时吸取生命值
    public float Life_per_kill { get; set; }//击杀时吸取生命值
    public float Life_potion { get; set; }//消耗长效药水生命
    public float _chill_Under_Attack;//减速效果增强(攻击)
    /// <summary>
    /// Adds the BF_Chill_Under_Attack buff to the stored value, with no clamp.
    /// </summary>
    public float Chill_Under_Attack {
        get{ 
			float value = _chill_Under_Attack;
			if(_battleBuffer.ContainsKey("BF_Chill_Under_Attack"))
				value+=_battleBuffer["BF_Chill_Under_Attack"]._value;
			return value;
		}
		set{ _chill_Under_Attack = value; }
	}
    /// <summary>
    /// Starts at 10; returned as stored.
    /// </summary>
    private float _mana_regen = 10;//法力回复
    public float Mana_regen
    {
        get{ return _mana_regen; }
        set{ _mana_regen = value; }
    }
    public float Mana_per_hit { get; set; }//攻击时吸取的法力
    public float Mana_per_kill { get; set; }//击杀时吸取的法力
    public float Mana_potion { get; set; }//消耗长效药水法力
    public float Life_under_hit { get; set; }//受到伤害总有生命偷取
    public float Life_steal { get; set; }//攻击时生命偷取
    public float Life_under_hit_percent { get; set; }//受到伤害时生命吸收百分比
    public float Life_kill_percent { get; set; }//击杀怪时生命吸收百分比
    private float _double_damage_low_hp;//生命低于一定时双倍伤害给BOSS
	public float Double_damage_with_life { get; set; }//生命高于一定接受的伤害加倍
    /// <summary>
    /// The buff replaces the stored value instead of adding to it. With a base of 10 and
    /// BF_Double_damage_low_hp at 30, the result is 30, not 40.
    /// </summary>
    public float Double_damage_low_hp
    {
        get
        {
			float value = _double_damage_low_hp;
			if(_battleBuffer.ContainsKey("BF_Double_damage_low_hp"))
				value = _battleBuffer["BF_Double_damage_low_hp"]._value;
			return value;
		}
        set{_double_damage_low_hp = value;}
    }
    /// <summary>
    /// Starts at 5; returned unchanged.
    /// </summary>
    private float _magic_find = 5;//提高魔法物品概率(物品掉落概率)
    public float Magic_find {
        get{ return _magic_find; }
        set{ _magic_find = value; }
    }
    public float Gold_find { get; set; }//提高金币掉落率
    /// <summary>
    /// Public base experience bonus that GetExp_add extends.
    /// </summary>
    public float _exp_add;//提高经验获取增幅
    /// <summary>
    /// Adds the global "Exp" value from GlobalSkillManager on every call. The stored _exp_add is
    /// never changed by this method.
    /// </summary>
    public float GetExp_add()
    {
        float value = _exp_add;
        value+=GlobalSkillManager.Instance.GetValueByKey("Exp");
        
        return value;
    }
    private float _stun_chance;//眩晕发生概率
    /// <summary>
    /// Each status-effect chance from here on is capped at 100 when read, but the setter accepts
    /// any value and nothing sets a lower bound.
    /// </summary>
    public float Stun_chance
    {
        get{return Mathf.Min(100,_stun_chance);}
        set{ _stun_chance = value; }
    }
    private float _sleep_chance;//昏睡发生概率
    public float Sleep_chance
    {
        get{ return Mathf.Min(100,_sleep_chance); }
        set{ _sleep_chance = value; }
    }
    private float _silence_chance;//沉默发生概率
    public float Silence_chance
    {
        get{return Mathf.Min(100,_silence_chance);}
        set{ _silence_chance = value; }
    }
    private float _chill_chance;//冰冷发生概率
    public float Chill_chance
    {
        get{return Mathf.Min(100,_chill_chance);}
        set{_chill_chance = value;}
    }
    private float _freeze_chance;//冻结发生概率
    public float Freeze_chance
    {
        get{ return Mathf.Min(100,_freeze_chance); }
        set{ _freeze_chance = value; }
    }
    private float _stone_chance;
    public float Stone_chance
    {
        get{return Mathf.Min(100,_stone_chance);}
        set{_stone_chance = value;}
    }
    private float _noheal_chance;
    public float Noheal_chance
    {
        get{return Mathf.Min(100,_noheal_chance);}
        set{_noheal_chance = value;}
    }
    private float _blind_chance;
    public float Blind_chance
    {
        get{return Mathf.Min(100,_blind_chance);}
        set{_blind_chance = value;}
    }
    private float _stun_reduce_time; //震击持续时间缩短比率
    /// <summary>
    /// A BF_Reduce_all_time light ring entry lengthens the reduction, and a global
    /// Global_add_all_time entry shortens it for every character, whatever its identity. Nothing
    /// clamps the result, so it can go negative: 10 + 20 - 30 = 0, and 10 - 25 = -15.
    /// </summary>
    public float Stun_reduce_time
    {
        get
        {
			float value =  _stun_reduce_time;
			if(_battleLightring.ContainsKey("BF_Reduce_all_time"))
				value+=_battleLightring["BF_Reduce_all_time"]._value;
			if(GlobalSkillManager.Instance._battleBuffer.ContainsKey("Global_add_all_time"))
				value-=GlobalSkillManager.Instance._battleBuffer["Global_add_all_time"]._value;
            return value;
        }
        set{ _stun_reduce_time = value; }
    }
    private float _silence_reduce_time; //沉默持续时间缩短比率
    /// <summary>
    /// The following duration reductions use exactly the Stun_reduce_time calculation on their own
    /// base values.
    /// </summary>
    public float Silence_reduce_time
    {
        get
        {
			float value =  _silence_reduce_time;
			if(_battleLightring.ContainsKey("BF_Reduce_all_time"))
				value+=_battleLightring["BF_Reduce_all_time"]._value;
			if(GlobalSkillManager.Instance._battleBuffer.ContainsKey("Global_add_all_time"))
				value-=GlobalSkillManager.Instance._battleBuffer["Global_add_all_time"]._value;
			return value;
		}
		set{ _silence_reduce_time = value; }
	}
    private float _chill_reduce_time; //冰冷持续时间缩短比率
    public float Chill_reduce_time 
    {
        get
        {
			float value =  _chill_reduce_time;
			if(_battleLightring.ContainsKey("BF_Reduce_all_time"))
				value+=_battleLightring["BF_Reduce_all_time"]._value;
			if(GlobalSkillManager.Instance._battleBuffer.ContainsKey("Global_add_all_time"))
				value-=GlobalSkillManager.Instance._battleBuffer["Global_add_all_time"]._value;
			return value;
		}
		set{ _chill_reduce_time = value; }
	}
    private float _freeze_reduce_time;//冻结持续时间缩短比率
    public float Freeze_reduce_time 
    {
        get
        {
			float value =  _freeze_reduce_time;
			if(_battleLightring.ContainsKey("BF_Reduce_all_time"))
				value+=_battleLightring["BF_Reduce_all_time"]._value;
			if(GlobalSkillManager.Instance._battleBuffer.ContainsKey("Global_add_all_time"))
				value-=GlobalSkillManager.Instance._battleBuffer["Global_add_all_time"]._value;
			return value;
		}
		set{ _freeze_reduce_time = value; }
	}
    private float _stone_reduce_time; //石化持续时间缩短比率
    public float Stone_reduce_time
    {
        get
        {
			float value =  _stone_reduce_time;
			if(_battleLightring.ContainsKey("BF_Reduce_all_time"))
				value+=_battleLightring["BF_Reduce_all_time"]._value;
			if(GlobalSkillManager.Instance._battleBuffer.ContainsKey("Global_add_all_time"))
				value-=GlobalSkillManager.Instance._battleBuffer["Global_add_all_time"]._value;
			return value;
		}
		set{ _stone_reduce_time = value; }
	}
    private float _noheal_reduce_time; //无治疗持续时间缩短比率
    public float Noheal_reduce_time 
    {
        get
        {
			float value =  _noheal_reduce_time;
			if(_battleLightring.ContainsKey("BF_Reduce_all_time"))
				value+=_battleLightring["BF_Reduce_all_time"]._value;
			if(GlobalSkillManager.Instance._battleBuffer.ContainsKey("Global_add_all_time"))
				value-=GlobalSkillManager.Instance._battleBuffer["Global_add_all_time"]._value;
			return value;
		}
		set{ _noheal_reduce_time = value; }
	}
    private float _blind_reduce_time; //秒杀目盲持续时间缩短比率
    public float Blind_reduce_time 
    {
        get
        {
			float value =  _blind_reduce_time;
			if(_battleLightring.ContainsKey("BF_Reduce_all_time"))
				value+=_battleLightring["BF_Reduce_all_time"]._value;
			if(GlobalSkillManager.Instance._battleBuffer.ContainsKey("Global_add_all_time"))
				value-=GlobalSkillManager.Instance._battleBuffer["Global_add_all_time"]._value;
			return value;
		}
		set{ _blind_reduce_time = value; }
	}
    private float _sleep_reduce_time;//昏睡时间缩短
    public float Sleep_reduce_time
    {
        get
        {
			float value =  _sleep_reduce_time;
			if(_battleLightring.ContainsKey("BF_Reduce_all_time"))
				value+=_battleLightring["BF_Reduce_all_time"]._value;
			if(GlobalSkillManager.Instance._battleBuffer.ContainsKey("Global_add_all_time"))
				value-=GlobalSkillManager.Instance._battleBuffer["Global_add_all_time"]._value;
			return value;
		}
		set{ _sleep_reduce_time = value; }
	}
    public float _thorns;//反射伤害
    /// <summary>
    /// Sums the base with BF_Thorns from both dictionaries and caps the total at 200.
    /// </summary>
    public float Thorns {
        get{ 
			float value = _thorns;
			if(_battleBuffer.ContainsKey("BF_Thorns"))
				value+=_battleBuffer["BF_Thorns"]._value;
			if(_battleLightring.ContainsKey("BF_Thorns"))
				value+=_battleLightring["BF_Thorns"]._value;
			return Mathf.Min(200,value);
		}
		set{ _thorns = value; }
	}
    private float _speed=100;//基础移动速度
    /// <summary>
    /// The percentage is built from Add and Sub, multiplied directly by the BF_Chill value, floored
    /// at 25, and then used to scale the base. After that come flat point and jiejie bonuses, then
    /// Baolei (which lowers speed) and Tuji (which raises it), the reverse of their effect on
    /// armor. Example: base 100, Add 20 and Chill 0.5 give 60; a point bonus of 10 gives 70; Baolei
    /// 20 gives 56.
    /// </summary>
    public float Speed {
        get{
			float mValue = 100;
			float mSpeed = _speed;
			if(_battleBuffer.ContainsKey("BF_Add_Speed"))
				mValue+=_battleBuffer["BF_Add_Speed"]._value;
			if(_battleBuffer.ContainsKey("BF_Sub_Speed"))
				mValue-=_battleBuffer["BF_Sub_Speed"]._value;
			if(_battleBuffer.ContainsKey("BF_Chill"))
				mValue*=_battleBuffer["BF_Chill"]._value;
			
			// The floor applies only to the percentage, so the later Baolei multiplier can still
			// bring the final speed below a quarter of the base.
			mValue = Mathf.Max(25,mValue);
			mSpeed = _speed*mValue/100;
			if(_battleBuffer.ContainsKey("BF_Add_Speed_point"))
				mSpeed+=_battleBuffer["BF_Add_Speed_point"]._value;
			if(GlobalSkillManager.Instance.HasBattleBuff() && Add_speed_with_jiejie>0)
				mSpeed+=Add_speed_with_jiejie;
			
			if(_battleLightring.ContainsKey("BF_Baolei"))
				mSpeed *= (1-_battleLightring["BF_Baolei"]._value/100);
			if(_battleLightring.ContainsKey("BF_Tuji"))
				mSpeed *= (1+_battleLightring["BF_Tuji"]._value/100);
			return mSpeed;
		}
		set{ _speed = value; }
	}
    /// <summary>
    /// Starts at 1; the getter returns it as stored.
    /// </summary>
    private float _attack_Speed = 1;//攻速加成 1/attack_speed
    public float Attack_Speed {
        get{ return _attack_Speed; }
        set{ _attack_Speed = value; }
    }
    public float Enhance_boss { get; set; }//BOSS加成
    public float Enhance_elites { get; set; }//精英加成
    public float Enhance_melee { get; set; }//近战加成
    public float Enhance_missile { get; set; }//远程加成
    public float Enhance_phy { get; set; }//物理伤害加成
    public float Enhance_arcane { get; set; }//奥术伤害加成
    public float Enhance_cold { get; set; }//冰冷伤害加成
    public float Enhance_fire { get; set; }//火焰伤害加成
    public float Enhance_lighting { get; set; }//闪电伤害加成
    public float Enhance_holy { get; set; }//圣光伤害加成
    public float Enhance_dark { get; set; }//暗黑伤害加成
    public float Enhance_poison { get; set; }//毒素伤害加成
    public bool Ignore_Taunt { get; set; }//无视嘲讽
    private float _ignore_armor;//无视防御力
    /// <summary>
    /// Each ignore-resistance getter below caps its stored value at 90 and otherwise returns it
    /// unchanged.
    /// </summary>
    public float Ignore_armor
    {
        get{ return Mathf.Min(90,_ignore_armor); }
        set{ _ignore_armor = value; }
    }
    public float Ignore_dodge { get; set; }//无视对方回避率
    private float _ignore_Cold_res;//无视冰冷伤害抵抗
    public float Ignore_Cold_res
    {
        get{ return Mathf.Min(90,_ignore_Cold_res); }
        set{ _ignore_Cold_res = value; }
    }
    private float _ignore_Arcane_res;//无视奥术伤害抵抗
    public float Ignore_Arcane_res
    {
        get{ return Mathf.Min(90,_ignore_Arcane_res); }
        set{ _ignore_Arcane_res = value; }
    }
    private float _ignore_Lighting_res;//无视闪电伤害抵抗
    public float Ignore_Lighting_res
    {
        get{ return Mathf.Min(90,_ignore_Lighting_res); }
        set{ _ignore_Lighting_res = value; }
    }
    private float _ignore_Holy_res;//无视圣光伤害抵抗
    public float Ignore_Holy_res
    {
        get{ return Mathf.Min(90,_ignore_Holy_res); }
        set{ _ignore_Holy_res = value; }
    }
    private float _ignore_Phy_res;//无视物理伤害抵抗
    public float Ignore_Phy_res
    {
        get{ return Mathf.Min(90,_ignore_Phy_res); }
        set{ _ignore_Phy_res = value; }
    }
    private float _ignore_Fire_res;//无视火焰伤害抵抗
    public float Ignore_Fire_res
    {
        get{ return Mathf.Min(90,_ignore_Fire_res); }
        set{ _ignore_Fire_res = value; }
    }
    public float Add_Summon_life { get; set; }//召唤生物的生命
    public float Add_Summon_damage { get; set; }//召唤生物攻击
    public float Add_Summon_armor { get; set; }//召唤生物防御
    public bool Summon_chill { get; set; }//召唤生物冰冷攻击
    public float Add_Heal { get; set; }//治疗效果增加
    public float Add_Heal_dot { get; set; }//持续吸收生命
    public float Add_Being_Healed { get; set; }//被治疗效果增加
    private float _reduce_manacost;//消耗法力减低
    public float Reduce_manacost
    {
        get
        {
			float value = _reduce_manacost;
			if(_battleLightring.ContainsKey("BF_Reduce_mana_cost"))
				value+=_battleLightring["BF_Reduce_mana_cost"]._value;
			return value;
		}
		set{ _reduce_manacost = value; }
	}
    public float Add_Crit_chance_to_cold_target { get; set; }//冻结目标攻击时暴击率增加
    public float Add_Crit_damage_to_cold_target { get; set; }//冻结目标攻击时爆击伤害增加
    public float Add_Damage_with_cp { get; set; }//消耗目标
    public float Add_Speed_with_cp { get; set; }//消耗目标
    public float Add_Crit_damage_with_cp { get; set; }//消耗进度条增加暴击伤害
    public float Add_Damage_with_distance { get; set; }//伤害增强(距离每1米增加1%)
    public float Infect_cold { get; set; }//击中啊根有概率使其持续冰冷
    public float Infect_damage { get; set; }//击中啊根有概率使其持续伤口伤害
    public float Freeze_with_Cold_burn { get; set; }//燃凝火烧
    public bool Summon_poison { get; set; }//召唤生物持续毒素
    public float Freeze_with_Suibing { get; set; }//炎冰碎冰
    public float Add_damage_to_debuffer_target { get; set; }//对象减益加测
    /// <summary>
    /// The three Add_*_with_jiejie bonuses are read by GetDamage, Speed and Crit_chance. They take
    /// effect only while GlobalSkillManager reports a battle buff and only when they are positive.
    /// </summary>
    public float Add_damage_with_jiejie { get; set; }//冀结复燃
    public float Add_speed_with_jiejie { get; set; }//冀结复燃
    public float Add_crit_with_jiejie { get; set; }//冀结复燃
    public float Reduce_damage_with_jiejie { get; set; }//冀结复燃
    public float Add_Crit_kill_deep_damage { get; set; }//致命一击的命中会对死亡的目标进行一次强力的攻击
    public float Add_Cp_kill_deep_damage { get; set; }//极尽掠夺，击杀目标获取Cp
    public float Refresh_buffer_with_heal { get; set; }//治疗依惠刷新buffer
    public float Add_Ep_when_crit { get; set; }//命中获得股验
    public bool No_manacost_when_crit { get; set; }//命中无消耗
    public bool No_manacost_once { get; set; }//技能命中无消耗
    public float Must_crit_low_hp { get; set; }//满血击中，必然暴击
    public float Add_burn_time { get; set; }//刷新减速效果
    public bool Burn_can_crit { get; set; }//持续伤害会暴击
    public bool Real_death { get; set; }//真实死亡
    public float Add_Energy_when_dodge { get; set; }//辅助技能
    public float Add_Energy_when_block { get; set; }//辅助技能
    public float Add_Energy_when_kill { get; set; }//辅助技能
    public float All_Skill { get; set; }//辅助技能
	
	public int CpTemp { get; set; }//星命使用的cp值，结算时进行扣除
    private float _mana_shield;//法力护盾(吸收百分比伤害)
    /// <summary>
    /// While `_self.HasHuDun()` is true the shield reads as at least 1. Otherwise the stored value
    /// is returned, even if it is zero.
    /// </summary>
    public float Mana_shield
    {
        get{
		    if(_self.HasHuDun())
				return Mathf.Max(1,_mana_shield);
			return _mana_shield;
		}
		set{ _mana_shield = value; }
	}
    public float Chill_addition { get; set; }//减速伤害加成
    public float Mana_damage_addition { get; set; }//法力增加伤害输出
    public float Add_Crit_with_shield { get; set; }//法力护盾增加登击伤害
    public float Reduce_damage_with_shield { get; set; }//法力护盾吸收伤害
    public float Add_Mana_when_crit { get; set; }//登击自动获取法力
    public float Add_damage_to_high_life { get; set; }
    public float Thorns_all { get; set; }
    public bool SummonItem_meleeTaunt { get; set; }
    public float Baolei_taunt_percent { get; set; }
    public bool CantDodge_xuli { get; set; }
    public float FrozenToChillTarget { get; set; }
    public float Add_damage_low_hp { get; set; }
    public float Add_act_start { get; set; }
}

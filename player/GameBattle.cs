// Game scene, battle part: FixedEquipmentDB, RareEnemySkillManager, the heroes (CharControl with CharBasicAttribute,
// SkillTree and its skills), the enemy kinds, BattleControl, BattleAwardControl and the battle effect prefabs.
//
// Heroes (DataControl._heros, index = _char_index), three skills each, named as SkillHelper and RuneStoneManager
// know them; skill 0 is the basic attack (learned at level 1), the others are learned with skill points:
//   0 ice mage (Int):  mofafeidan, hanbingjian, baofengxue
//   1 warrior (Str):   yongqidaji, wuweidaji, zhendiji (manual, EP)  - the starting hero (DataControl.LoadHeroState)
//   2 priest (Int):    chengji, zhiliaoshu (heal), shenshengxinxing (manual, EP)
//   3 paladin (Str):   shenshengzhenji, shenpan, fangyudashi (passive)
//   4-8:               the skills of hero i % 4; 4, 6, 7 and 8 are the store's heroes (DataControl.UnlockHero)
// Enemy kinds (GameScene.EnemyPrefabs): 0 a melee fighter (names the map enemy), 1 a caster that heals and carries
// a fixed item ("Equipment" child, LoadEnemyEquip).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class GameBattle
{
    // Fixed equipment ids the code asks for: the review gift (Utils.SendGift) and a drop for map enemies
    // (MapEnemyControl._dropEquipmentId); the gamble prizes are made in MakeFixedEquipment.
    public const int GiftEquipmentId = 19;
    public const int EnemyDropEquipmentId = 1001;
    const int SetEquipmentItemId = 3001;
    const int SetId = 1;

    // Assets made in RegisterAssets (Host.Start resets the engine first, so they are made anew each time).
    static List<GameObject> FixedItems;
    static List<GameObject> Sets;
    static List<GameObject> RareSkills;
    static GameObject[] HeroSkills0, HeroSkills1, HeroSkills2, HeroSkills3;
    static GameObject[] Enemies;
    static GameObject SummonPrefab, SummonWallPrefab, SkeletonPrefab;
    static GameObject MessagePrefab, CpPrefab, CpEmptyPrefab;
    static GameObject HitEffect, MissileEffect, AreaEffect;

    public static void RegisterAssets()
    {
        // Frames of the battle's UITextureAnim animations (loaded until the first gap).
        Frames("Hit", 3);
        Frames("DeadExplode", 3);

        MessagePrefab = MakeMessagePrefab();
        CpPrefab = GameObject.CreatePrefab("Cp");
        Tex("Draw", CpPrefab.transform, "UI/cp");
        CpEmptyPrefab = GameObject.CreatePrefab("CpEmpty");
        Tex("Draw", CpEmptyPrefab.transform, "UI/cp_empty");

        HitEffect = MakeEffect("HitEffect", false, "Hit");
        MissileEffect = MakeEffect("MissileEffect", true, "Hit");
        AreaEffect = MakeEffect("AreaEffect", false, "Hit");

        // Loaded by path in SkillHelper.
        BattleHuFu hufu = GameObject.CreatePrefab("BattleHuFu").AddComponent<BattleHuFu>();
        hufu._hufu_tex = Tex("_hufu_tex", hufu.transform, null);
        Resources.Register("SkillEffects/BattleHuFu", hufu.gameObject);
        BattlePet pet = GameObject.CreatePrefab("BattlePet").AddComponent<BattlePet>();
        pet._pet_tex = Tex("_pet_tex", pet.transform, null);
        pet._message = Wiring.Make<UILabel>("_message", pet.transform);
        Resources.Register("SkillEffects/BattlePet", pet.gameObject);
        Resources.Register("BufferEffects/DeadExplode", MakeEffect("DeadExplode", false, "DeadExplode"));
        MakeBufferIcons();

        MakeFixedEquipment();
        MakeHeroSkills();
        MakeEnemies();
    }

    public static void BuildDatabases()
    {
        FixedEquipmentDB db = Wiring.Make<FixedEquipmentDB>("FixedEquipmentDB");
        db._db = new List<GameObject>(FixedItems);
        db._setDb = new List<GameObject>(Sets);
        RareEnemySkillManager rare = Wiring.Make<RareEnemySkillManager>("RareEnemySkillManager");
        rare._skills = new List<GameObject>(RareSkills);
    }

    public static CharControl[] BuildHeroes()
    {
        // Scene objects; BuildBattle parks them under BattleControl._outside_parent. Six of them can be unlocked in
        // play: hero 1 starts, hero 2 joins at the map's NPC and the store sells four.
        GameObject[][] skills = { HeroSkills0, HeroSkills1, HeroSkills2, HeroSkills3 };
        CharControl[] heroes = new CharControl[9];
        for (int i = 0; i < heroes.Length; i++)
            heroes[i] = Hero(i, i % 2 == 0 ? CharControl.eCharType.Int : CharControl.eCharType.Str, skills[i % 4]);
        return heroes;
    }

    public static GameObject[] EnemyPrefabs()
    {
        return (GameObject[])Enemies.Clone();
    }

    public static void BuildBattle()
    {
        BattleControl battle = Wiring.Make<BattleControl>("BattleControl", GameScene.UiRoot);
        battle._battle_all = Wiring.Child("_battle_all", battle.transform);
        Transform all = battle._battle_all.transform;
        battle._bg = Tex("_bg", all, "UI/battle_bg");
        battle._player_parent = Wiring.Child("_player_parent", all).transform;
        battle._enemy_parent = Wiring.Child("_enemy_parent", all).transform;
        battle._item_parent = Wiring.Child("_item_parent", all).transform;
        battle._player_center = Wiring.Child("_player_center", all).transform;
        battle._player_center.localPosition = new Vector3(400, 0, 0);
        battle._enemy_center = Wiring.Child("_enemy_center", all).transform;
        battle._enemy_center.localPosition = new Vector3(-300, 0, 0);
        battle._outside_parent = Wiring.Child("_outside_parent", all).transform;

        // The action bar (its parent is scaled on wide screens): attack and skill buttons, escape, the hero's stats.
        Transform bar = Wiring.Child("_battle_actionbar", Wiring.Child("ActionBarRoot", all).transform).transform;
        battle._battle_actionbar = bar.gameObject;
        battle._battle_actions = new BattleActionControl[6];
        for (int i = 0; i < battle._battle_actions.Length; i++)
        {
            BattleActionControl action = Wiring.Make<BattleActionControl>("Action" + i, bar);
            action.transform.localPosition = new Vector3(-300 + i * 100, 0, 0);
            action._icon = Tex("_icon", action.transform, null);
            action._icon.gameObject.AddComponent<UIButton>();
            Wiring.Fill(action);
            action.gameObject.SetActive(false);
            battle._battle_actions[i] = action;
        }
        battle._battle_actions[0]._name.text = "attack";
        battle._escape_btn = Wiring.Child("_escape_btn", bar);
        battle._actionbar_hero_icon = Tex("_actionbar_hero_icon", bar, null);
        battle._actionbar_hero_hp = Wiring.Make<UILabel>("_actionbar_hero_hp", bar);
        battle._actionbar_hero_mp = Wiring.Make<UILabel>("_actionbar_hero_mp", bar);
        battle._actionbar_hero_ep = Wiring.Make<UILabel>("_actionbar_hero_ep", bar);
        battle._auto_battle_btn_bg = Tex("_auto_battle_btn_bg", all, null);
        battle._auto_battle_btn_lb = Wiring.Make<UILabel>("_auto_battle_btn_lb", battle._auto_battle_btn_bg.transform);
        battle._auto_battle_normal_tex = Resources.Load<Texture2D>("UI/auto_battle_normal");
        battle._auto_battle_sel_tex = Resources.Load<Texture2D>("UI/auto_battle_sel");

        battle._summon_obj = SummonPrefab;
        battle._summon_wall_obj = SummonWallPrefab;
        battle._summon_skeleton_obj = SkeletonPrefab;
        battle._summon_boss = new List<GameObject> { Enemies[0] };
        battle._summon_hero = new List<GameObject>();
        Wiring.Fill(battle);
        battle._battle_all.SetActive(false);

        foreach (CharControl hero in GameScene.Heroes)
        {
            hero.transform.parent = battle._outside_parent;
            hero.transform.localPosition = Vector3.zero;
        }

        Wiring.Make<BattleAwardControl>("BattleAwardControl", GameScene.UiRoot);
    }

    #region Characters

    static CharControl Hero(int index, CharControl.eCharType type, GameObject[] skills)
    {
        CharControl hero = Character(new GameObject("Hero" + index), "hero_name_" + index, CharControl.eCharIdentity.Hero, type, skills);
        hero._char_index = index;
        hero._class = "hero_class_" + index;
        hero._head_icon = Resources.Load<Texture2D>("Heros/head" + index);
        hero._img = Resources.Load<Texture2D>("Heros/hero" + index);
        // Auto battle casts the second skill when learned and paid for, else the basic attack.
        hero._skillTree._skillOrder = new List<int> { 1, 0 };
        return hero;
    }

    // A fighter: CharControl and CharBasicAttribute on the root; its picture (HeroDraw), the SkillTree child that
    // ResetSkills fills from _skillPrefab, the EP gauge, the bars and the CP pips.
    static CharControl Character(GameObject go, string name, CharControl.eCharIdentity identity,
        CharControl.eCharType type, GameObject[] skills)
    {
        CharControl c = go.AddComponent<CharControl>();
        c._name = name;
        c._class = name;
        c._charIdentity = identity;
        c._charType = type;
        CharBasicAttribute basic = go.AddComponent<CharBasicAttribute>();
        bool hero = identity == CharControl.eCharIdentity.Hero;
        float main_b = hero ? 10 : 3, main_a = hero ? 3 : 2;
        switch (type)
        {
            case CharControl.eCharType.Str: basic._str_b = main_b; basic._str_a = main_a; break;
            case CharControl.eCharType.Dex: basic._dex_b = main_b; basic._dex_a = main_a; break;
            default: basic._int_b = main_b; basic._int_a = main_a; break;
        }
        basic._vit_b = hero ? 8 : 3;
        basic._vit_a = hero ? 2 : 1;
        c._charBasicAttribute = basic;

        Tex("HeroDraw", go.transform, (hero ? "Heros/" : "Enemies/") + name);
        c._skillTree = Wiring.Make<SkillTree>("SkillTree", go.transform);
        c._skillTree._skillPrefab = new List<GameObject>(skills);
        c._skillTree._skillOrder = new List<int> { 0 };
        c._ep_progress_control = Gauge("_ep_progress_control", go.transform);
        c._energy_progress_control = Gauge("_energy_progress_control", go.transform);
        c._battle_message_show = MessagePrefab;
        c._cp_show_obj = CpPrefab;
        c._cp_show_empty_obj = CpEmptyPrefab;
        Wiring.Fill(c);
        return c;
    }

    static EPProgressControl Gauge(string name, Transform parent)
    {
        EPProgressControl gauge = Wiring.Make<EPProgressControl>(name, parent);
        gauge._tex_front = Tex("_tex_front", gauge.transform, null);
        gauge._tex_full = Wiring.Child("_tex_full", gauge.transform);
        return gauge;
    }

    static GameObject EnemyPrefab(string name, CharControl.eCharIdentity identity, CharControl.eCharType type,
        params GameObject[] skills)
    {
        GameObject go = GameObject.CreatePrefab(name);
        CharControl c = Character(go, name, identity, type, skills);
        c._skillTree._skillOrder = skills.Length > 1 ? new List<int> { 0, 1 } : new List<int> { 0 };
        return go;
    }

    static void MakeEnemies()
    {
        GameObject strike = Skill("skill_name_enemy_kanji", SkillBase.SkillCastType.Active, 0, 0, SkillBase.MoveType.AppearFromFront);
        Damage(strike, SkillCell.DamageType.Phy, SkillCell.DamageDistance.Melee, SkillCell.TargetType.Enemy_one_near, 100, HitEffect);
        GameObject fire = Skill("skill_name_enemy_huoqiu", SkillBase.SkillCastType.Active, 0, 0, SkillBase.MoveType.NoMove);
        Damage(fire, SkillCell.DamageType.Fire, SkillCell.DamageDistance.Missile, SkillCell.TargetType.Enemy_one_random, 90, MissileEffect);
        GameObject heal = Skill("skill_name_enemy_zhiliao", SkillBase.SkillCastType.Active, 2, 5, SkillBase.MoveType.NoMove);
        Heal(heal, SkillCell.TargetType.Friend_one_low_hp, 60);

        GameObject fighter = EnemyPrefab("enemy_name_fighter", CharControl.eCharIdentity.Enemy, CharControl.eCharType.Str, strike);
        GameObject caster = EnemyPrefab("enemy_name_caster", CharControl.eCharIdentity.Enemy, CharControl.eCharType.Int, fire, heal);
        // The caster's fixed item, made at the enemy's level when it is loaded into a battle (LoadEnemyEquip).
        FixedEquipment staff = Wiring.Make<FixedEquipment>("Equipment", caster.transform);
        staff._id = 1002;
        staff._type = Equipment.EquipmentType.Weapon_Staff;
        staff._descname = "equip_fixed_name_1002";
        staff._neverDrop = true;
        Att(staff.transform, EquipmentAtt.EquipmentAttType.Damage, 0);
        Enemies = new GameObject[] { fighter, caster };

        // Summons: a fighter for the player side, a wall and a skeleton raised from a corpse.
        SummonPrefab = EnemyPrefab("summon_name_kuilei", CharControl.eCharIdentity.Player_summon, CharControl.eCharType.Str, strike);
        SummonWallPrefab = EnemyPrefab("summon_name_wall", CharControl.eCharIdentity.Player_summon_wall, CharControl.eCharType.Str, strike);
        SkeletonPrefab = EnemyPrefab("summon_name_kulou", CharControl.eCharIdentity.Player_summon, CharControl.eCharType.Str, strike);

        // Extra skills of rare enemies (the skill's name goes before the enemy's).
        GameObject rage = Skill("skill_name_rare_kuangbao", SkillBase.SkillCastType.Passive, 0, 0, SkillBase.MoveType.NoMove);
        Cell(rage, SkillCell.SkillType.Damage_percent, SkillCell.TargetType.Self, 30, 2);
        GameObject skin = Skill("skill_name_rare_jianpi", SkillBase.SkillCastType.Passive, 0, 0, SkillBase.MoveType.NoMove);
        Cell(skin, SkillCell.SkillType.Armor_percent, SkillCell.TargetType.Self, 40, 2);
        RareSkills = new List<GameObject> { rage, skin };
    }

    #endregion

    #region Skills

    static void MakeHeroSkills()
    {
        // 0 ice mage
        GameObject s0 = Skill("skill_name_mofafeidan", SkillBase.SkillCastType.Active, 0, 0, SkillBase.MoveType.NoMove);
        Damage(s0, SkillCell.DamageType.Arcane, SkillCell.DamageDistance.Missile, SkillCell.TargetType.Enemy_one_random, 100, MissileEffect);
        GameObject s1 = Skill("skill_name_hanbingjian", SkillBase.SkillCastType.Active, 2, 6, SkillBase.MoveType.NoMove);
        Damage(s1, SkillCell.DamageType.Cold, SkillCell.DamageDistance.Missile, SkillCell.TargetType.Enemy_one_near, 150, MissileEffect);
        SkillCell chill = Cell(s1, SkillCell.SkillType.Chill, SkillCell.TargetType.Enemy_one_near, 0, 0);
        chill._chanceBase = 30;
        chill._durationBase = 2;
        GameObject s2 = Skill("skill_name_baofengxue", SkillBase.SkillCastType.Active, 5, 15, SkillBase.MoveType.NoMove);
        SkillCell storm = Damage(s2, SkillCell.DamageType.Cold, SkillCell.DamageDistance.Missile, SkillCell.TargetType.Enemy_all, 80, AreaEffect);
        storm._effect_pos_type = SkillCell.EffectPosType.FixPos_EnemyAll;
        HeroSkills0 = new[] { s0, s1, s2 };

        // 1 warrior
        SkillCell stun;
        s0 = Skill("skill_name_yongqidaji", SkillBase.SkillCastType.Active, 0, 0, SkillBase.MoveType.AppearFromFront);
        Damage(s0, SkillCell.DamageType.Phy, SkillCell.DamageDistance.Melee, SkillCell.TargetType.Enemy_one_near, 100, HitEffect);
        s1 = Skill("skill_name_wuweidaji", SkillBase.SkillCastType.Active, 2, 6, SkillBase.MoveType.AppearFromFront);
        Damage(s1, SkillCell.DamageType.Phy, SkillCell.DamageDistance.Melee, SkillCell.TargetType.Enemy_front, 130, HitEffect);
        s2 = Skill("skill_name_zhendiji", SkillBase.SkillCastType.Manual, 5, 0, SkillBase.MoveType.AppearFromFront);
        Damage(s2, SkillCell.DamageType.Phy, SkillCell.DamageDistance.Melee, SkillCell.TargetType.Enemy_all, 150, HitEffect)
            ._effect_pos_type = SkillCell.EffectPosType.MultiTarget;
        stun = Cell(s2, SkillCell.SkillType.Stun, SkillCell.TargetType.Enemy_all, 0, 0);
        stun._chanceBase = 30;
        stun._durationBase = 1;
        HeroSkills1 = new[] { s0, s1, s2 };

        // 2 priest
        s0 = Skill("skill_name_chengji", SkillBase.SkillCastType.Active, 0, 0, SkillBase.MoveType.NoMove);
        Damage(s0, SkillCell.DamageType.Holy, SkillCell.DamageDistance.Missile, SkillCell.TargetType.Enemy_one_random, 100, MissileEffect);
        s1 = Skill("skill_name_zhiliaoshu", SkillBase.SkillCastType.Active, 2, 8, SkillBase.MoveType.NoMove);
        Heal(s1, SkillCell.TargetType.Friend_one_low_hp, 120);
        s2 = Skill("skill_name_shenshengxinxing", SkillBase.SkillCastType.Manual, 5, 0, SkillBase.MoveType.NoMove);
        Damage(s2, SkillCell.DamageType.Holy, SkillCell.DamageDistance.Missile, SkillCell.TargetType.Enemy_all, 120, AreaEffect)
            ._effect_pos_type = SkillCell.EffectPosType.FixPos_EnemyAll;
        HeroSkills2 = new[] { s0, s1, s2 };

        // 3 paladin
        s0 = Skill("skill_name_shenshengzhenji", SkillBase.SkillCastType.Active, 0, 0, SkillBase.MoveType.AppearFromFront);
        Damage(s0, SkillCell.DamageType.Holy, SkillCell.DamageDistance.Melee, SkillCell.TargetType.Enemy_one_near, 100, HitEffect);
        s1 = Skill("skill_name_shenpan", SkillBase.SkillCastType.Active, 2, 8, SkillBase.MoveType.NoMove);
        Damage(s1, SkillCell.DamageType.Holy, SkillCell.DamageDistance.Missile, SkillCell.TargetType.Enemy_one_near, 160, MissileEffect);
        stun = Cell(s1, SkillCell.SkillType.Stun, SkillCell.TargetType.Enemy_one_near, 0, 0);
        stun._chanceBase = 20;
        stun._durationBase = 1;
        s2 = Skill("skill_name_fangyudashi", SkillBase.SkillCastType.Passive, 5, 0, SkillBase.MoveType.NoMove);
        Cell(s2, SkillCell.SkillType.Armor_percent, SkillCell.TargetType.Self, 10, 2);
        HeroSkills3 = new[] { s0, s1, s2 };
    }

    // A skill prefab: SkillBase on the root, its cells as children (SkillBase.Awake collects them).
    static GameObject Skill(string name, SkillBase.SkillCastType cast, int learnLevel, float mana, SkillBase.MoveType move)
    {
        GameObject go = GameObject.CreatePrefab(name);
        SkillBase s = go.AddComponent<SkillBase>();
        s._name = name;
        s._desc = name + "_desc";
        s._iconName = name;
        s._castType = cast;
        s._maxLevel = 15;
        s._learnLevel = learnLevel;
        s._manaCostBase = mana;
        s._manaCost = mana > 0 ? 1 : 0;
        s._move_type = move;
        s._actionDuration = 0.5f;
        s._all_runes = new RuneStone[]
        {
            Rune(RuneStone.RuneType.Red), Rune(RuneStone.RuneType.Yellow), Rune(RuneStone.RuneType.Blue),
        };
        return go;
    }

    static RuneStone Rune(RuneStone.RuneType type)
    {
        RuneStone rune = new RuneStone();
        rune._type = type;
        rune._value = 10;
        rune._valueAddition = 2;
        return rune;
    }

    static SkillCell Cell(GameObject skill, SkillCell.SkillType type, SkillCell.TargetType target, float value, float valueAddition)
    {
        SkillCell cell = Wiring.Make<SkillCell>("Cell" + skill.transform.childCount, skill.transform);
        cell._skillType = type;
        cell._targetType = target;
        cell._value = value;
        cell._valueAddition = valueAddition;
        return cell;
    }

    static SkillCell Damage(GameObject skill, SkillCell.DamageType type, SkillCell.DamageDistance distance,
        SkillCell.TargetType target, float percent, GameObject effect)
    {
        SkillCell cell = Cell(skill, SkillCell.SkillType.Damage_main, target, percent, percent / 20);
        cell._damageType = type;
        cell._damageDis = distance;
        cell._skill_effect = effect;
        cell._effect_pos_type = SkillCell.EffectPosType.SingleTarget;
        return cell;
    }

    static SkillCell Heal(GameObject skill, SkillCell.TargetType target, float percent)
    {
        SkillCell cell = Cell(skill, SkillCell.SkillType.Heal, target, percent, percent / 20);
        cell._canDodge = false;
        cell._canBlock = false;
        return cell;
    }

    #endregion

    #region Equipment

    static void MakeFixedEquipment()
    {
        FixedItems = new List<GameObject>();
        Sets = new List<GameObject>();
        // The review gift; also what a 6-star random drop finds (FindByLevel: any level).
        Fixed(GiftEquipmentId, 1, Equipment.EquipmentType.Weapon_Sword, false, 1,
            EquipmentAtt.EquipmentAttType.Damage, EquipmentAtt.EquipmentAttType.Str);
        Fixed(EnemyDropEquipmentId, 1, Equipment.EquipmentType.Body, false, 1,
            EquipmentAtt.EquipmentAttType.Armor, EquipmentAtt.EquipmentAttType.Vit);
        // The gamble prizes (never dropped at random).
        Fixed(100091, 40, Equipment.EquipmentType.Weapon_Staff, true, 2,
            EquipmentAtt.EquipmentAttType.Damage, EquipmentAtt.EquipmentAttType.Int);
        Fixed(100092, 40, Equipment.EquipmentType.Ring, true, 2, EquipmentAtt.EquipmentAttType.Crit_chance);
        Fixed(100093, 40, Equipment.EquipmentType.Neck, true, 2, EquipmentAtt.EquipmentAttType.Life);
        Fixed(100094, 40, Equipment.EquipmentType.Shield, true, 2, EquipmentAtt.EquipmentAttType.Armor);
        Fixed(2015, 40, Equipment.EquipmentType.Weapon_Bow, true, 2,
            EquipmentAtt.EquipmentAttType.Damage, EquipmentAtt.EquipmentAttType.Dex);

        // One set (what a 7-star random drop finds): its item and the set's bonus.
        Fixed(SetEquipmentItemId, 1, Equipment.EquipmentType.Head, false, 1, EquipmentAtt.EquipmentAttType.Armor)
            .GetComponent<FixedEquipment>()._setId = SetId;
        SetEquipment set = GameObject.CreatePrefab("Set" + SetId).AddComponent<SetEquipment>();
        set._id = SetId;
        set._descname = "equip_set_name_" + SetId;
        SetEquipmentAtt bonus = Wiring.Make<SetEquipmentAtt>("Bonus", set.transform);
        bonus._type = EquipmentAtt.EquipmentAttType.Life;
        bonus._requireCount = 1;
        Sets.Add(set.gameObject);
    }

    static GameObject Fixed(int id, int dropLevel, Equipment.EquipmentType type, bool neverDrop, int randomAttrs,
        params EquipmentAtt.EquipmentAttType[] atts)
    {
        FixedEquipment f = GameObject.CreatePrefab("Fixed" + id).AddComponent<FixedEquipment>();
        f._id = id;
        f._dropLevel = dropLevel;
        f._type = type;
        f._descname = "equip_fixed_name_" + id;
        f._neverDrop = neverDrop;
        f._randomAttrCount = randomAttrs;
        foreach (EquipmentAtt.EquipmentAttType att in atts)
            Att(f.transform, att, 0);
        FixedItems.Add(f.gameObject);
        return f.gameObject;
    }

    // A value of 0 rolls the attribute from its template at the item's level and star.
    static void Att(Transform item, EquipmentAtt.EquipmentAttType type, float value)
    {
        FixedEquipmentAtt att = Wiring.Make<FixedEquipmentAtt>("Att" + item.childCount, item);
        att._type = type;
        att._value = value;
    }

    #endregion

    #region Effects and art

    // The rising number over a fighter (its name keeps BeDark from dimming it).
    static GameObject MakeMessagePrefab()
    {
        GameObject go = GameObject.CreatePrefab("BattleMessageShow");
        go.AddComponent<UILabel>();
        go.AddComponent<BattleMessageShowControl>();
        return go;
    }

    // A skill effect: flies to the target and plays its end animation there, or plays in place.
    static GameObject MakeEffect(string name, bool fly, string anim)
    {
        EffectSingleTarget effect = GameObject.CreatePrefab(name).AddComponent<EffectSingleTarget>();
        effect._fly_or_static = fly;
        effect._duration = fly ? 0.3f : 0.4f;
        effect._cost_time = fly ? 0.3f : 0.2f;
        if (fly)
        {
            Tex("Draw", effect.transform, "SkillEffects/" + name);
            GameObject end = Wiring.Child("End", effect.transform);
            Anim(end.transform, anim);
            end.SetActive(false);
        }
        else
        {
            Anim(Wiring.Child("Draw", effect.transform).transform, anim);
        }
        return effect.gameObject;
    }

    // The icon over a fighter for each buffer that shows one (BufferManager.RefreshBufferIcon places them all).
    static void MakeBufferIcons()
    {
        foreach (FieldInfo f in typeof(BattleBuffer).GetFields(BindingFlags.Public | BindingFlags.Static))
        {
            BattleBuffer buffer = new BattleBuffer();
            buffer.key = (string)f.GetValue(null);
            string path = buffer.GetEffectPath();
            if (buffer.IsShowIcon() && Resources.Load(path) == null)
            {
                GameObject icon = GameObject.CreatePrefab(path.Substring(path.IndexOf('/') + 1));
                icon.AddComponent<UITexture>().mainTexture = Resources.Load<Texture2D>(path);
                Resources.Register(path, icon);
            }
        }
    }

    static void Anim(Transform t, string path)
    {
        t.gameObject.AddComponent<UITexture>();
        UITextureAnim anim = t.gameObject.AddComponent<UITextureAnim>();
        anim._path = path;
        anim._fps = 15;
    }

    static void Frames(string path, int count)
    {
        for (int i = 0; i < count; i++)
        {
            Texture2D frame = new Texture2D();
            frame.name = "SkillEffects/" + path + "/" + i;
            Resources.Register(frame.name, frame);
        }
    }

    static UITexture Tex(string name, Transform parent, string art)
    {
        UITexture tex = Wiring.Make<UITexture>(name, parent);
        if (art != null)
            tex.mainTexture = Resources.Load<Texture2D>(art);
        return tex;
    }

    #endregion
}

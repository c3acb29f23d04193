// Game scene, dialogs part: talismans (HuFuManager, SingleHuFuControl), the bag and item dialogs, the hero and team
// screens, pets, gamble, sprite spring, options, the altar dialog, the store, PluginManager and QuitGame.
// Each dialog is a hidden child of its controller; the widgets the code only writes are filled in by Wiring and
// moved into the dialog, so `show` reports them hidden while the dialog is closed.
using System.Collections.Generic;
using UnityEngine;

public static class GameDialogs
{
    // Prefabs (assets) that the dialogs instantiate.
    public static GameObject HuFuBagSlot;
    /// <summary>
    /// RegisterAssets sets these fields, and the Build methods hand them to the dialogs that
    /// instantiate them, so RegisterAssets must run before those builds.
    /// </summary>
    public static GameObject BagSlot;
    public static GameObject BagItem;
    public static GameObject EquipmentItem;
    public static GameObject DetailAttr;
    public static GameObject ChooseGem;
    public static GameObject SkillItem;
    public static GameObject AttrDetail;
    public static GameObject HeroSelect;
    public static GameObject SelectSpirit;
    public static GameObject PetItem;
    public static GameObject EatBreadEffect;
    public static GameObject SkillItemPreview;

    // The store goods, by _id, with their price (diamonds; yuan for the diamond packs).
    static readonly string[] ConsumeIds = {
        "storeitem_consume_jinbi", "storeitem_consume_jinbi_large", "storeitem_consume_jingling",
        "storeitem_consume_taluopai", "storeitem_consume_jingyan", "storeitem_consume_longzhiyi",
        "storeitem_consume_yan", "storeitem_consume_mubei", "storeitem_consume_nangua", "storeitem_consume_feijian",
        "storeitem_consume_honglian", "storeitem_consume_chuansong", "storeitem_consume_hanbing" };
    /// <summary>
    /// ConsumeCosts[i] is the price of ConsumeIds[i], and both arrays hold 13 entries; for example
    /// "storeitem_consume_jinbi_large" costs 200. A new good needs an entry in both arrays at the
    /// same position.
    /// </summary>
    static readonly int[] ConsumeCosts = { 10, 200, 50, 20, 20, 20, 20, 10, 10, 20, 30, 20, 30 };
    static readonly string[] DiamondIds = { "storeitem_diamond1", "storeitem_diamond6", "storeitem_diamond18", "storeitem_diamond88" };
    /// <summary>
    /// These pair the same way by position: "storeitem_diamond18" costs 18.
    /// </summary>
    static readonly int[] DiamondCosts = { 1, 6, 18, 88 };
    /// <summary>
    /// Every store hero has this one price.
    /// </summary>
    const int HeroCost = 300;
    // The heroes DataControl.UnlockHero shares between the save slots once bought: 4 and 6 and up.
    static readonly int[] StoreHeroes = { 4, 6, 7, 8 };

    /// <summary>
    /// Builds the thirteen prefabs and stores each in its public field. Several are wired by the
    /// same helpers as their counterparts in the built dialogs, so the prefab and the in-dialog
    /// copy share one layout.
    /// </summary>
    public static void RegisterAssets()
    {
        HuFuBagSlot = GameObject.CreatePrefab("HuFuBagSlot");
        // WireHuFuState also wires the six equipped slots in BuildBeforeData.
        WireHuFuState(HuFuBagSlot.AddComponent<HuFuStateControl>());

        BagSlot = GameObject.CreatePrefab("BagSlot");
        BagSlot.AddComponent<UITexture>();

        // Also the icon in a hero's equipment slot, whose collider TeamInfoControl turns off.
        BagItem = GameObject.CreatePrefab("BagItem");
        BagItemControl bag_item = BagItem.AddComponent<BagItemControl>();
        BagItem.AddComponent<BoxCollider>();
        // The gem texture sits under a GemFrame child rather than directly on the item.
        bag_item._gem = Wiring.Make<UITexture>("_gem", Wiring.Child("GemFrame", BagItem.transform).transform);
        Wiring.Fill(bag_item);

        DetailAttr = GameObject.CreatePrefab("DetailAttr");
        Wiring.Make<UILabel>("Label", DetailAttr.transform);

        EquipmentItem = GameObject.CreatePrefab("EquipmentItem");
        // WireEquipmentItem also builds the equipment dialog's own control in BuildItemDialogs.
        WireEquipmentItem(EquipmentItem.AddComponent<EquipmentItemControl>());

        ChooseGem = GameObject.CreatePrefab("ChooseGem");
        Wiring.Fill(ChooseGem.AddComponent<ChooseGemControl>());

        SkillItem = GameObject.CreatePrefab("SkillItem");
        SkillItemControl skill_item = SkillItem.AddComponent<SkillItemControl>();
        skill_item._upgrade_btn = Wiring.Make<UIWidget>("_upgrade_btn", SkillItem.transform);
        skill_item._upgrade_btn.gameObject.AddComponent<UIButton>();
        Wiring.Fill(skill_item);
        // The auto-battle button is hidden only after Wiring.Fill has set it on the prefab.
        skill_item._add_to_auto_btn.SetActive(false);

        AttrDetail = GameObject.CreatePrefab("AttrDetail");
        Wiring.Make<UILabel>("Text", AttrDetail.transform);
        Wiring.Make<UILabel>("Value", AttrDetail.transform);

        HeroSelect = GameObject.CreatePrefab("HeroSelect");
        Wiring.Fill(HeroSelect.AddComponent<HeroSelectControl>());

        SelectSpirit = GameObject.CreatePrefab("SelectSpirit");
        WireSelectSpirit(SelectSpirit.AddComponent<SelectSpiritControl>());

        PetItem = GameObject.CreatePrefab("PetItem");
        PetItemControl pet_item = PetItem.AddComponent<PetItemControl>();
        // Five star textures in one row, named "_star_shows0" to "_star_shows4".
        pet_item._star_shows = Textures("_star_shows", PetItem.transform, 5);
        Wiring.Fill(pet_item);

        EatBreadEffect = GameObject.CreatePrefab("EatBreadEffect");
        EatBreadEffect.AddComponent<UITexture>();

        SkillItemPreview = GameObject.CreatePrefab("SkillItemPreview");
        Wiring.Fill(SkillItemPreview.AddComponent<SkillItemPreviewControl>());
    }

    // What DataControl.Start needs started before it (HuFuManager builds its bag slots in Start). The talisman panel
    // is made here as a whole: the equipped slots, the talisman dialog holding the bag table, and the pet state
    // beside them (PetManager and SingleHuFuControl have nothing in Start; DataControl.LoadAllData fills them).
    public static void BuildBeforeData()
    {
        // Builds the talisman panel, the HuFuManager with its six equipped slots, and the
        // PetManager's state. It then builds the hidden talisman dialog, whose bag table is handed
        // to the manager. The single control goes through FillIn and the manager through a plain
        // Fill.
        Transform ui = GameScene.UiRoot;
        // UI Root / HuFu / HuFuPanel / HuFuSlots / Slot: HuFuManager.GetHuFuBtnPos adds up four parents.
        SingleHuFuControl single = Wiring.Make<SingleHuFuControl>("HuFu", ui);
        Transform root = single.transform;
        UIPanel panel = Wiring.Make<UIPanel>("HuFuPanel", root);
        single._parent_panel = panel;

        HuFuManager manager = Wiring.Make<HuFuManager>("HuFuManager", ui);
        Transform slots = Wiring.Child("HuFuSlots", panel.transform).transform;
        // Slots 0 to 2 start open and slots 3 to 5 start locked.
        manager._hufu_states = new HuFuStateControl[6];
        for (int i = 0; i < manager._hufu_states.Length; i++)
        {
            HuFuStateControl slot = WireHuFuState(Wiring.Make<HuFuStateControl>("Slot" + i, slots));
            // Slots 3-5 are bought with gold (Economicystem.GetUnlockHufuGold).
            slot._locked = i >= 3;
            // RefreshLockedState runs after _locked is set, so each slot shows the state it was
            // given.
            slot.RefreshLockedState();
            manager._hufu_states[i] = slot;
        }
        manager._bag_item_obj = HuFuBagSlot;

        single._hufu_bag = Wiring.Child("_hufu_bag", panel.transform);
        single._pet_parent = Wiring.Child("_pet_parent", panel.transform);
        single._hufu_all_bg1 = Wiring.Make<UITexture>("_hufu_all_bg1", panel.transform);
        single._hufu_all_bg2 = Wiring.Make<UITexture>("_hufu_all_bg2", panel.transform);

        PetManager pets = Wiring.Make<PetManager>("PetManager", ui);
        // The pet state hangs on the panel's _pet_parent, next to the talisman slots.
        pets._pet_state = Wiring.Fill(Wiring.Make<PetStateControl>("PetState", single._pet_parent.transform));

        // The dialog is on the panel, which Show brings to the front and OnClickClose sends back.
        GameObject dlg = Wiring.Hidden("_single_hufu_show_dlg", panel.transform);
        single._single_hufu_show_dlg = dlg;
        single._bag_part = Wiring.Child("_bag_part", dlg.transform);
        // The bag table is inside the dialog's _bag_part, in a scroll view named
        // "_bag_item_parentView" made by Table.
        manager._bag_item_parent = Table("_bag_item_parent", single._bag_part.transform);
        Transform info = Wiring.Child("_hufu_info_part", dlg.transform).transform;
        single._hufu_info_part = info.gameObject;
        // The five star textures are stored as their GameObjects.
        single._star_shows = Objects(Textures("_star_shows", info, 5));
        single._starup_add_material = Wiring.Make<UITexture>("_starup_add_material", Wiring.Child("StarUp", info).transform);
        single._starup_add_material.gameObject.AddComponent<UIButtonMessage>();
        single._upgrade_btn = Button("_upgrade_btn", info);
        single._confirm_sell_dlg = Wiring.Hidden("_confirm_sell_dlg", dlg.transform);
        single._notip_sign = Wiring.Hidden("_notip_sign", info);
        single._null_hufu = Tex("hufu_null");
        single._locked_hufu = Tex("hufu_locked");
        single._star_full = Tex("star_full");
        single._star_empty = Tex("star_empty");
        // The rune stone textures are in the order red, yellow, blue.
        single._runestone_texs = new[] { Tex("runestone_red"), Tex("runestone_yellow"), Tex("runestone_blue") };
        // FillIn moves whatever Fill adds to the single control into the dialog. The manager has
        // no dialog and gets a plain Fill.
        FillIn(single, dlg);
        Wiring.Fill(manager);
    }

    public static void BuildAfterData()
    {
        // The order matters. BuildItemDialogs must come before BuildTeamInfo, which reuses
        // SingleItemShowControl's dialog. BuildItemDialogs and BuildStore read MapControl's
        // targets and UIControl's store pages, and BuildOption reads Utils' joystick, so
        // GameCore.BuildData must have run. The Utils fields are set last, once every dialog
        // exists.
        Transform ui = GameScene.UiRoot;
        BuildBag(ui);
        BuildItemDialogs(ui);
        BuildTeamInfo(ui);
        BuildTeamSetting(ui);
        BuildSinglePet(ui);
        BuildGamble(ui);
        BuildSpriteSpring(ui);
        BuildOption(ui);
        BuildJiTan(ui);
        BuildStore(ui);
        BuildPlugin(ui);

        // The dialogs Utils scales down on very wide screens.
        Utils utils = Utils.Instance;
        // Each field is the dialog object just built, except the talisman one, which is the panel
        // from BuildBeforeData.
        utils._bag_dlg = BagControl.Instance._bag_page.transform;
        utils._hero_detail_dlg = TeamInfoControl.Instance._teaminfo_dlg.transform;
        utils._team_dlg = TeamSettingControl.Instance._teamsetting_dlg.transform;
        utils._pet_dlg = SinglePetControl.Instance._single_pet_show_dlg.transform;
        utils._hufu_dlg = SingleHuFuControl.Instance._parent_panel.transform;
        utils._sel_equipment_dlg = TeamInfoControl.Instance._equipment_select_dlg.transform;
        utils._single_equipment_dlg = SingleItemShowControl.Instance._single_item_show_dlg.transform;
    }

    static void BuildBag(Transform ui)
    {
        // The bag page is hidden. Its slots and items are instantiated from BagSlot and BagItem
        // under the two parents made here.
        BagControl bag = Wiring.Make<BagControl>("Bag", ui);
        GameObject page = Wiring.Hidden("_bag_page", bag.transform);
        bag._bag_page = page;
        bag._slot_obj = BagSlot;
        bag._item_obj = BagItem;
        bag._slot_parent = Wiring.Child("_slot_parent", page.transform).transform;
        bag._item_parent = Wiring.Child("_item_parent", page.transform).transform;
        bag._bat_sell_btns = Wiring.Hidden("_bat_sell_btns", page.transform);
        Transform indicators = Wiring.Child("_bag_page_indicators", page.transform).transform;
        // Seven page indicators, "Page0" to "Page6".
        bag._bag_page_indicators = new UIWidget[7];
        for (int i = 0; i < bag._bag_page_indicators.Length; i++)
            bag._bag_page_indicators[i] = Wiring.Make<UIWidget>("Page" + i, indicators);
        FillIn(bag, page);
    }

    static void BuildItemDialogs(Transform ui)
    {
        // The equipment dialog: EquipmentItemControl closes it by hiding its parent.
        SingleItemShowControl item = Wiring.Make<SingleItemShowControl>("SingleItemShow", ui);
        // This dialog has the same name as the consumable dialog below, but each hangs on its own
        // controller.
        GameObject dlg = Wiring.Hidden("_single_item_show_dlg", item.transform);
        item._single_item_show_dlg = dlg;
        // Wired like the EquipmentItem prefab.
        item._equip_control = WireEquipmentItem(Wiring.Make<EquipmentItemControl>("_equip_control", dlg.transform));
        item._open_slot_confirm_dlg = Wiring.Hidden("_open_slot_confirm_dlg", dlg.transform);
        item._slot_select_dlg = Wiring.Hidden("_slot_select_dlg", dlg.transform);
        item._cur_slot_gem = Wiring.Fill(Wiring.Make<ChooseGemControl>("_cur_slot_gem", item._slot_select_dlg.transform));
        item._choose_gem_obj = ChooseGem;
        // The gem choices go into a grid inside a scroll view in the hidden slot selection dialog.
        item._choose_gem_obj_p = Grid("_choose_gem_obj_p", item._slot_select_dlg.transform);
        item._choose_gem_confirm_dlg = Wiring.Hidden("_choose_gem_confirm_dlg", dlg.transform);
        item._no_gem_tip = Wiring.Hidden("_no_gem_tip", item._slot_select_dlg.transform);
        FillIn(item, dlg);

        // The consumable dialog. The transport, HongLian and HanBing dialogs stay open when it closes.
        SingleConsumeItemControl consume = Wiring.Make<SingleConsumeItemControl>("SingleConsumeItem", ui);
        GameObject cdlg = Wiring.Hidden("_single_item_show_dlg", consume.transform);
        consume._single_item_show_dlg = cdlg;
        consume._btn_use = Button("_btn_use", cdlg.transform);
        consume._combine_gems = Textures("_combine_gems", cdlg.transform, 2);
        // These three hang on the controller beside cdlg rather than inside it, so hiding cdlg
        // leaves them as they are.
        consume._transport_dlg = Wiring.Hidden("_transport_dlg", consume.transform);
        consume._honglian_dlg = Wiring.Hidden("_honglian_dlg", consume.transform);
        consume._hanbing_dlg = Wiring.Hidden("_hanbing_dlg", consume.transform);
        // The targets, maps 1, 11, ... 61 (OnClickTransportTo1..61), are MapControl's (it enables them by the
        // reached map): they are moved into the dialog.
        foreach (TransportTargetControl target in MapControl.Instance._transport_targets)
            target.transform.parent = consume._transport_dlg.transform;
        FillIn(consume, cdlg);
    }

    static void BuildTeamInfo(Transform ui)
    {
        // The team info dialog holds the equipment slots, three pages with their tabs, the skill
        // info dialog with its runes, and further hidden panels. FillIn then moves what Fill adds
        // into the dialog.
        TeamInfoControl team = Wiring.Make<TeamInfoControl>("TeamInfo", ui);
        GameObject dlg = Wiring.Hidden("_teaminfo_dlg", team.transform);
        Transform t = dlg.transform;
        team._teaminfo_dlg = dlg;

        // Equipment: eight slots, each with the "Add" marker ShowHero looks for.
        Transform slots = Wiring.Child("EquipmentSlots", t).transform;
        team._equipment_slots = new List<GameObject>();
        // Eight slots, "EquipSlot0" to "EquipSlot7".
        for (int i = 0; i < 8; i++)
        {
            // Not "Slot<i>", the talisman slots' names: a click names the slot by its object.
            GameObject slot = Wiring.Child("EquipSlot" + i, slots);
            // Each slot's Add marker starts hidden.
            Wiring.Make<UITexture>("Add", slot.transform).gameObject.SetActive(false);
            team._equipment_slots.Add(slot);
        }
        team._equipment_show_obj = BagItem;
        // Equipment details open in SingleItemShowControl's dialog, which is why BuildItemDialogs
        // must run first.
        team._equipment_info_dlg = SingleItemShowControl.Instance._single_item_show_dlg;
        team._equipment_select_dlg = Wiring.Hidden("_equipment_select_dlg", t);
        team._equipment_select_obj = EquipmentItem;
        // The equipment choices are instantiated from EquipmentItem into a grid inside the hidden
        // selection dialog.
        team._equipment_select_parent = Grid("_equipment_select_parent", team._equipment_select_dlg.transform);
        team._equip_0 = Wiring.Make<UIWidget>("_equip_0", t);
        team._equip_0.gameObject.AddComponent<UIButton>();
        team._equip_1 = Wiring.Make<UIWidget>("_equip_1", t);
        team._equip_1.gameObject.AddComponent<UIButton>();

        // The three pages and their tabs.
        team._skillpage = Wiring.Child("_skillpage", t);
        team._attrpage = Wiring.Hidden("_attrpage", t);
        team._artifactpage = Wiring.Hidden("_artifactpage", t);
        Transform tabs = Wiring.Child("Tabs", t).transform;
        foreach (string tab in new[] { "SkillTab", "AttrTab", "ArtifactTab" })
            Wiring.Fill(Wiring.Make<HeroInfoSingleSelectBtn>(tab, tabs));
        team._awaken_tab = Wiring.Hidden("_awaken_tab", tabs);

        // Skill page: the skill list, the auto-battle strip and the skill info dialog with its runes.
        Transform skillpage = team._skillpage.transform;
        team._skill_item_obj = SkillItem;
        team._skill_item_parent = Grid("_skill_item_parent", skillpage);
        team._skill_page_toppart2 = Wiring.Hidden("_skill_page_toppart2", skillpage);
        Transform autos = Wiring.Child("_autobattle_skills", team._skill_page_toppart2.transform).transform;
        // Five auto-battle skill icons, each filled.
        team._autobattle_skills = new AutoBattleSkillIconControl[5];
        for (int i = 0; i < team._autobattle_skills.Length; i++)
            team._autobattle_skills[i] = Wiring.Fill(Wiring.Make<AutoBattleSkillIconControl>("Auto" + i, autos));
        team._skill_info_dlg = Wiring.Hidden("_skill_info_dlg", t);
        Transform runes = Wiring.Child("_all_runes", team._skill_info_dlg.transform).transform;
        RuneStone.RuneType[] types = { RuneStone.RuneType.Red, RuneStone.RuneType.Yellow, RuneStone.RuneType.Blue };
        team._all_runes = new RuneControl[types.Length];
        for (int i = 0; i < types.Length; i++)
        {
            // The runes are named from the enum, giving "RuneRed", "RuneYellow" and "RuneBlue",
            // and each rune's _type matches its name.
            RuneControl rune = Wiring.Make<RuneControl>("Rune" + types[i], runes);
            rune._type = types[i];
            Wiring.Fill(rune);
            // Each rune's selection mark is hidden after its Fill.
            rune._sel.gameObject.SetActive(false);
            team._all_runes[i] = rune;
        }
        // The icons follow the same red, yellow, blue order as _all_runes.
        team._rune_icons = new[] { Tex("rune_red"), Tex("rune_yellow"), Tex("rune_blue") };
        // There are no position points; the array is empty.
        team._pos_points = new UITexture[0];

        // Attribute page, artifact (awakening) page.
        team._attr_detail_obj = AttrDetail;
        team._attr_detail_parent = Grid("_attr_detail_parent", team._attrpage.transform);
        Transform awaken = Wiring.Child("_awaken_attrs", team._artifactpage.transform).transform;
        // Ten awakening attribute rows, "Awaken0" to "Awaken9".
        team._awaken_attrs = new AwakenAttrControl[10];
        for (int i = 0; i < team._awaken_attrs.Length; i++)
            team._awaken_attrs[i] = Wiring.Fill(Wiring.Make<AwakenAttrControl>("Awaken" + i, awaken));

        team._reborn = Wiring.Hidden("_reborn", t);
        team._hero_detail_dlg = Wiring.Hidden("_hero_detail_dlg", t);
        team._reset_skillpoint_tip_dlg = Wiring.Hidden("_reset_skillpoint_tip_dlg", t);
        team._use_expbook_effect = Wiring.Hidden("_use_expbook_effect", t);
        team._lock_mask = Wiring.Hidden("_lock_mask", t);
        team._pos_empty_tex = Tex("pos_empty");
        team._pos_fill_tex = Tex("pos_fill");
        team._slot_icon_shield = Tex("slot_shield");
        team._slot_icon_mainhand = Tex("slot_mainhand");
        team._tex2d_flag_green = Tex("flag_green");
        team._tex2d_flag_red = Tex("flag_red");
        FillIn(team, dlg);
    }

    static void BuildTeamSetting(Transform ui)
    {
        // The team setting dialog has eight position slots and a hero list grid that HeroSelect
        // items are instantiated into.
        TeamSettingControl setting = Wiring.Make<TeamSettingControl>("TeamSetting", ui);
        GameObject dlg = Wiring.Hidden("_teamsetting_dlg", setting.transform);
        setting._teamsetting_dlg = dlg;
        // Eight places (BattleControl: position / 4 is the column, position % 4 the row); five may be taken.
        Transform slots = Wiring.Child("_slots", dlg.transform).transform;
        setting._slots = new HeroSlotControl[8];
        for (int i = 0; i < setting._slots.Length; i++)
        {
            HeroSlotControl slot = Wiring.Make<HeroSlotControl>("Pos" + i, slots);
            // Each slot's _hero_pos is its index, so "Pos5" holds position 5.
            slot._hero_pos = i;
            Wiring.Fill(slot);
            // The head image is hidden after Fill, while no hero is placed.
            slot._head.gameObject.SetActive(false);
            setting._slots[i] = slot;
        }
        setting._hero_list_parent = Grid("_hero_list_parent", dlg.transform);
        setting._hero_select_obj = HeroSelect;
        FillIn(setting, dlg);
    }

    static void BuildSinglePet(Transform ui)
    {
        // The pet dialog has its stars, six skills, the merge and reset-skill selectors fed from
        // SelectSpirit, the lock toggle and the pet list built from PetItem.
        SinglePetControl pet = Wiring.Make<SinglePetControl>("SinglePet", ui);
        GameObject dlg = Wiring.Hidden("_single_pet_show_dlg", pet.transform);
        Transform t = dlg.transform;
        pet._single_pet_show_dlg = dlg;
        pet._star_full = Tex("star_full");
        pet._star_empty = Tex("star_empty");
        pet._star_shows = Objects(Textures("_star_shows", t, 5));
        Transform skills = Wiring.Child("_skills", t).transform;
        pet._skills = new PetSkillControl[6];
        for (int i = 0; i < pet._skills.Length; i++)
            pet._skills[i] = WirePetSkill(Wiring.Make<PetSkillControl>("Skill" + i, skills));
        pet._eat_bread_effect = EatBreadEffect;
        pet._merge_select = Wiring.Hidden("_merge_select", t);
        pet._spirit_select_obj = SelectSpirit;
        pet._spirit_select_parent = Grid("_spirit_select_parent", pet._merge_select.transform);
        // The merge dialog holds both the list of choices and a separate control for the current
        // pick.
        pet._cur_merge_spirit_control = WireSelectSpirit(Wiring.Make<SelectSpiritControl>("_cur_merge_spirit_control", pet._merge_select.transform));
        pet._lock_state = Wiring.Make<UITexture>("_lock_state", t);
        pet._lock_state.gameObject.AddComponent<UIButton>();
        pet._tex2d_lock = Tex("lock");
        pet._tex2d_unlock = Tex("unlock");
        pet._pet_item = PetItem;
        pet._pet_list_parent = Grid("_pet_list_parent", t);
        pet._reset_skill_dlg = Wiring.Hidden("_reset_skill_dlg", t);
        // The reset dialog has its own skill control and its own spirit list.
        pet._reset_skill = WirePetSkill(Wiring.Make<PetSkillControl>("_reset_skill", pet._reset_skill_dlg.transform));
        pet._spirit_select_parent_resetskill = Grid("_spirit_select_parent_resetskill", pet._reset_skill_dlg.transform);
        pet._reset_skill_mask = Wiring.Make<UIWidget>("_reset_skill_mask", pet._reset_skill_dlg.transform).gameObject;
        FillIn(pet, dlg);
    }

    static void BuildGamble(Transform ui)
    {
        GambleControl gamble = Wiring.Make<GambleControl>("Gamble", ui);
        GameObject dlg = Wiring.Hidden("_gamble_dlg", gamble.transform);
        gamble._gamble_dlg = dlg;
        // One item for gold, ten for gold, one for diamonds.
        gamble._items_parent = Wiring.Child("_items_parent", dlg.transform).transform;
        gamble._items = new GambleItemControl[3];
        for (int i = 0; i < gamble._items.Length; i++)
            gamble._items[i] = Wiring.Fill(Wiring.Make<GambleItemControl>("Item" + i, gamble._items_parent));
        // The free battle shows once the server time says a new day has come (OnSvrTimeRefreshed).
        gamble._free_battle = Wiring.Hidden("_free_battle", dlg.transform);
        gamble._enter_battle_dlg = Wiring.Hidden("_enter_battle_dlg", dlg.transform);
        gamble._enter_battle_free_tip = Wiring.Hidden("_enter_battle_free_tip", gamble._enter_battle_dlg.transform);
        gamble._enter_battle_pay_tip = Wiring.Child("_enter_battle_pay_tip", gamble._enter_battle_dlg.transform);
        // Unlike SetMapEnemies, this has no empty fallback: List's constructor throws on a null
        // collection, so GameScene.EnemyPrefabs must be set. Its order is kept, with no swap of
        // places.
        gamble._enemy_objs = new List<GameObject>(GameScene.EnemyPrefabs);
        FillIn(gamble, dlg);
    }

    static void BuildSpriteSpring(Transform ui)
    {
        SpriteSpringControl spring = Wiring.Make<SpriteSpringControl>("SpriteSpring", ui);
        GameObject dlg = Wiring.Hidden("_dlg", spring.transform);
        spring._dlg = dlg;
        Transform items = Wiring.Child("_drop_spring_items", dlg.transform).transform;
        // Three drop items. Each has its own stars, refreshing mark and hidden equipment selection
        // list built from EquipmentItem.
        spring._drop_spring_items = new DropSpringItemControl[3];
        for (int i = 0; i < spring._drop_spring_items.Length; i++)
        {
            DropSpringItemControl item = Wiring.Make<DropSpringItemControl>("Item" + i, items);
            item._star_shows = Objects(Textures("_star_shows", item.transform, 5));
            item._refreshing = Wiring.Make<UIWidget>("_refreshing", item.transform).gameObject;
            item._equipment_select_dlg = Wiring.Hidden("_equipment_select_dlg", item.transform);
            item._equipment_select_parent = Grid("_equipment_select_parent", item._equipment_select_dlg.transform);
            item._equipment_select_obj = EquipmentItem;
            Wiring.Fill(item);
            spring._drop_spring_items[i] = item;
        }
        // The touch mask hangs on the controller, not the dialog, so it can show while the dialog
        // is closed.
        spring._forbid_touch_mask = Wiring.Hidden("_forbid_touch_mask", spring.transform);
        spring._no_count_tip = Wiring.Hidden("_no_count_tip", dlg.transform);
        spring._no_count_confirm = Wiring.Hidden("_no_count_confirm", dlg.transform);
        spring._no_count_connecting = Wiring.Hidden("_no_count_connecting", dlg.transform);
        FillIn(spring, dlg);
    }

    static void BuildOption(Transform ui)
    {
        OptionControl option = Wiring.Make<OptionControl>("Option", ui);
        GameObject dlg = Wiring.Hidden("_option_dlg", option.transform);
        option._option_dlg = dlg;
        // The on-screen control (the HUD's joystick) is hidden by the "hide control" toggle; the CnControls
        // joystick's base is shown or hidden by the control scheme.
        option._control = Utils.Instance._joy_stick.gameObject;
        option._joystick = Wiring.Make<CnControls.SimpleJoystick>("Joystick", Wiring.Child("JoystickBase", option._control.transform).transform);
        // The joystick gets a RectTransform sized 150 by 150.
        option._joystick.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(150, 150);
        // Set up as scheme 1 (fixed), the one OptionControl starts with.
        option._joystick.MoveBase = option._joystick.SnapsToFinger = false;
        option._control_choose_dlg = Wiring.Hidden("_control_choose_dlg", option.transform);
        // Two scheme choices, both hidden.
        option._control_selections = new[] { Wiring.Hidden("Control1", option._control_choose_dlg.transform), Wiring.Hidden("Control2", option._control_choose_dlg.transform) };
        option._tutorial_dlg = Wiring.Hidden("_tutorial_dlg", option.transform);
        Transform menus = Wiring.Child("_tutorial_menus", option._tutorial_dlg.transform).transform;
        option._tutorial_menus = new TutorialMenuItemControl[6];
        for (int i = 0; i < option._tutorial_menus.Length; i++)
        {
            // Six tutorial tabs, "Page0" to "Page5", each linked to a hidden "PageNContent"
            // object.
            TutorialMenuItemControl menu = Wiring.Make<TutorialMenuItemControl>("Page" + i, menus);
            menu._related_obj = Wiring.Hidden("Page" + i + "Content", option._tutorial_dlg.transform);
            Wiring.Fill(menu);
            // Each selection mark is switched off after Fill, and then only the first tab is
            // selected.
            menu._sel.SetActive(false);
            option._tutorial_menus[i] = menu;
        }
        // The first page is the one showing when the dialog opens.
        option._tutorial_menus[0].SetSelected(true);
        option._duihuan_dlg = Wiring.Hidden("_duihuan_dlg", option.transform);
        option._duihuan_waiting = Wiring.Hidden("_duihuan_waiting", option._duihuan_dlg.transform);
        option._duihuan_input = Wiring.Make<UIInput>("_duihuan_input", option._duihuan_dlg.transform);
        // The input field's label is a child UILabel made for it.
        option._duihuan_input.label = Wiring.Make<UILabel>("Label", option._duihuan_input.transform);
        option._reddot = Wiring.Hidden("_reddot", option.transform);
        FillIn(option, dlg);
    }

    static void BuildJiTan(Transform ui)
    {
        // The altar dialog holds three item textures and three name labels, "_item_names0" to
        // "_item_names2".
        OpenJiTanControl jitan = Wiring.Make<OpenJiTanControl>("OpenJiTan", ui);
        GameObject dlg = Wiring.Hidden("_jitan_dlg", jitan.transform);
        jitan._jitan_dlg = dlg;
        jitan._item_draws = Textures("_item_draws", dlg.transform, 3);
        jitan._item_names = new UILabel[3];
        for (int i = 0; i < jitan._item_names.Length; i++)
            jitan._item_names[i] = Wiring.Make<UILabel>("_item_names" + i, dlg.transform);
        FillIn(jitan, dlg);
    }

    // The store's goods, on the pages of UIControl's store dialog (the pages its three menus show).
    static void BuildStore(Transform ui)
    {
        // These are the hidden pages StoreMenu made in GameCore's HUD, so BuildHud must run first.
        Transform hero_page = UIControl.Instance._hero_store_menu._related_obj.transform;
        Transform item_page = UIControl.Instance._item_store_menu._related_obj.transform;
        Transform diamond_page = UIControl.Instance._diamond_store_menu._related_obj.transform;

        // The store's heroes; the ones the player has show as unlocked (StoreItemHero.RefreshBuyState).
        foreach (int i in StoreHeroes)
        {
            // For the entry 6 this makes "Hero6" with _id "storeitem_hero6", hero index 6 and cost
            // 300.
            StoreItemHero hero = Wiring.Make<StoreItemHero>("Hero" + i, hero_page);
            hero._hero_index = i;
            hero._id = "storeitem_hero" + i;
            hero._cost = HeroCost;
            hero._unlocked_btn = Wiring.Hidden("_unlocked_btn", hero.transform);
            Wiring.Fill(hero);
            // Each store entry's discount sign is hidden after its Fill.
            hero._discount_sign.SetActive(false);
        }
        for (int i = 0; i < ConsumeIds.Length; i++)
        {
            // Each good's object is named by its _id.
            StoreItemConsume item = Wiring.Make<StoreItemConsume>(ConsumeIds[i], item_page);
            item._id = ConsumeIds[i];
            item._cost = ConsumeCosts[i];
            Wiring.Fill(item);
            item._discount_sign.SetActive(false);
        }
        for (int i = 0; i < DiamondIds.Length; i++)
        {
            StoreItemDiamond item = Wiring.Make<StoreItemDiamond>(DiamondIds[i], diamond_page);
            item._id = DiamondIds[i];
            item._cost = DiamondCosts[i];
            Wiring.Fill(item);
            item._discount_sign.SetActive(false);
        }

        // The skill preview dialog fills a grid with instances of SkillItemPreview.
        HeroSkillPreviewControl preview = Wiring.Make<HeroSkillPreviewControl>("HeroSkillPreview", ui);
        GameObject dlg = Wiring.Hidden("_preview_dlg", preview.transform);
        preview._preview_dlg = dlg;
        preview._skill_item_obj = SkillItemPreview;
        preview._skill_list_parent = Grid("_skill_list_parent", dlg.transform);
        FillIn(preview, dlg);
    }

    static void BuildPlugin(Transform ui)
    {
        PluginManager plugin = Wiring.Make<PluginManager>("PluginManager", ui);
        // The payment plug-in, reached by PluginManager's Java class name, is played by its stand-in.
        Services.PaymentPlugin.Register(plugin.className);
        QuitGame quit = Wiring.Make<QuitGame>("_quit_dlg", plugin.transform);
        // The quit dialog is made and then switched off.
        quit.gameObject.SetActive(false);
        plugin._quit_dlg = quit.gameObject;
    }

    // --- pieces ---

    static HuFuStateControl WireHuFuState(HuFuStateControl slot)
    {
        // The locked, selected and material signs are hidden after Fill. This serves both the
        // bag-slot prefab and the six equipped slots.
        Wiring.Fill(slot);
        slot._locked_sign.SetActive(false);
        slot._selected_sign.SetActive(false);
        slot._material_sign.SetActive(false);
        return slot;
    }

    static EquipmentItemControl WireEquipmentItem(EquipmentItemControl item)
    {
        // Gives the item its three main attribute labels, select and level-up buttons, a lock
        // toggle with its two textures, and the DetailAttr prefab, then runs Fill.
        Transform t = item.transform;
        item._item_main_attr_name = new UILabel[3];
        for (int i = 0; i < item._item_main_attr_name.Length; i++)
            item._item_main_attr_name[i] = Wiring.Make<UILabel>("_item_main_attr_name" + i, t);
        item._btn_select = Button("_btn_select", t);
        item._btn_levelup = Button("_btn_levelup", t);
        item._lock_state = Wiring.Make<UITexture>("_lock_state", t);
        item._lock_state.gameObject.AddComponent<UIButton>();
        item._tex2d_lock = Tex("lock");
        item._tex2d_unlock = Tex("unlock");
        item._detail_attr_obj = DetailAttr;
        Wiring.Fill(item);
        // Set only for the lists that pick an item for a sprite spring request.
        item._select_notify_target = null;
        return item;
    }

    static SelectSpiritControl WireSelectSpirit(SelectSpiritControl spirit)
    {
        // Five stars and six skill rows, "Skill0" to "Skill5", each with an Icon texture and a
        // Name label. The selection mark is hidden after Fill.
        spirit._star_shows = Textures("_star_shows", spirit.transform, 5);
        spirit._skill_icons = new UITexture[6];
        spirit._skill_names = new UILabel[6];
        for (int i = 0; i < spirit._skill_icons.Length; i++)
        {
            Transform skill = Wiring.Child("Skill" + i, spirit.transform).transform;
            spirit._skill_icons[i] = Wiring.Make<UITexture>("Icon", skill);
            spirit._skill_names[i] = Wiring.Make<UILabel>("Name", skill);
        }
        Wiring.Fill(spirit);
        spirit._selected_sign.SetActive(false);
        return spirit;
    }

    static PetSkillControl WirePetSkill(PetSkillControl skill)
    {
        // One icon per skill star (1-4).
        skill._skill_lv_texs = new[] { Tex("skill_star1"), Tex("skill_star2"), Tex("skill_star3"), Tex("skill_star4") };
        // Fill returns the skill itself, so callers can store the result directly.
        return Wiring.Fill(skill);
    }

    // A button with its text on a child label.
    static GameObject Button(string name, Transform parent)
    {
        // The button's label is a child named "Label" under the button object.
        GameObject go = Wiring.Child(name, parent);
        go.AddComponent<UIButton>();
        Wiring.Make<UILabel>("Label", go.transform);
        return go;
    }

    // A grid or table inside a scroll view: the code resets the scroll view on the list's parent.
    static UIGrid Grid(string name, Transform parent)
    {
        // For example, Grid("_pet_list_parent", t) makes "_pet_list_parentView" under t with the
        // grid inside it.
        return Wiring.Make<UIGrid>(name, Wiring.Make<UIScrollView>(name + "View", parent).transform);
    }

    static UITable Table(string name, Transform parent)
    {
        // Same shape as Grid, but with a UITable inside the scroll view.
        return Wiring.Make<UITable>(name, Wiring.Make<UIScrollView>(name + "View", parent).transform);
    }

    // n textures side by side under one parent (star rows: the code hides the row through the first one's parent).
    static UITexture[] Textures(string name, Transform parent, int n)
    {
        // Textures("_star_shows", t, 5) makes a row "_star_shows" under t with children
        // "_star_shows0" to "_star_shows4".
        Transform row = Wiring.Child(name, parent).transform;
        UITexture[] textures = new UITexture[n];
        for (int i = 0; i < n; i++)
            textures[i] = Wiring.Make<UITexture>(name + i, row);
        return textures;
    }

    static GameObject[] Objects(UITexture[] textures)
    {
        // The same stars as GameObjects, for the fields that take objects.
        GameObject[] objects = new GameObject[textures.Length];
        for (int i = 0; i < textures.Length; i++)
            objects[i] = textures[i].gameObject;
        return objects;
    }

    static Texture2D Tex(string name)
    {
        // Makes a new Texture2D that carries only its name; unlike GameCore's Art, it loads no
        // asset.
        Texture2D tex = new Texture2D();
        tex.name = name;
        return tex;
    }

    // Wiring.Fill, with the new widgets moved into the dialog.
    static T FillIn<T>(T c, GameObject dlg) where T : Component
    {
        // Records the controller's children before Fill. The dialog itself is already among them,
        // so it is never moved into itself.
        HashSet<Transform> before = new HashSet<Transform>();
        foreach (Transform child in c.transform)
            before.Add(child);
        Wiring.Fill(c);
        List<Transform> made = new List<Transform>();
        // New children are collected first and moved afterwards, because reparenting inside this
        // loop would change the very children being enumerated. If Fill adds nothing, nothing
        // moves.
        foreach (Transform child in c.transform)
        {
            if (!before.Contains(child))
                made.Add(child);
        }
        foreach (Transform child in made)
            child.parent = dlg.transform;
        return c;
    }
}

// Game scene, core part: TestBed, SoundManager, DataControl, the HUD (UIControl), Utils, PlayerControl, the map
// (MapControl, MapEffectControl, MapBuffManager, the map prefabs and their items), ChatEventControl, GuideControl.
//
// The maps: 10 x 10 tiles of 100 units (one grid of one block), walls round the edge, a ladder up at tile (1,1)
// where the player starts, a ladder down at tile (8,8) where the player arrives from below. Rows 2, 4, 6 and 8 and
// column 1 are free to walk; the items stand on rows 3, 5 and 7 (see MakeNormalItems) and the altar at (8,1); floor
// 50 also has, at (7,8), the NPC that clears the game.
// `key RightArrow 10` walks one tile.
using System.Collections.Generic;
using UnityEngine;

public static class GameCore
{
    /// <summary>
    /// Tiles per side of every map grid. It also sets TileGrid._grid_size, and the ladder down, the
    /// exit position and the wall test all use MapTiles - 1 or MapTiles - 2, so with 10 the outer
    /// ring is tiles 0 and 9 and the ladder down is at (8,8).
    /// </summary>
    const int MapTiles = 10;
    /// <summary>
    /// Map units per tile: tile (x,y) is placed at (x * Tile, y * Tile), so the big chest at tile
    /// (6,5) sits at (600, 500).
    /// </summary>
    const int Tile = 100;

    // Hero that the map's recruit NPC brings (DataControl._heros index).
    public const int JoinHeroIndex = 2;

    // The map enemies of every map prefab: their _enemy_objs are set from GameScene.EnemyPrefabs at each build.
    static readonly List<MapEnemyControl> MapEnemies = new List<MapEnemyControl>();

    // Prefabs the scene's fields point at.
    static GameObject ItemDropPrefab;
    /// <summary>
    /// MakePrefabs sets this field and the others here during RegisterAssets, and only the Build
    /// methods read them, so those Build methods must run after RegisterAssets or they hand out
    /// nulls.
    /// </summary>
    static GameObject DropChestPrefab;
    static GameObject ChestTipPrefab;
    static GameObject TipPrefab;
    static GameObject TipBuffPrefab;
    static GameObject KillEffectPrefab;
    static GameObject AuraYellowPrefab;
    static GameObject AuraPurplePrefab;
    static GameObject GainGoldPrefab;
    static GameObject GainDiamondPrefab;
    static GameObject GainExpPrefab;
    static GameObject GainPetExpPrefab;
    static GameObject MapBuffPrefab;

    /// <summary>
    /// Sets the static sizes that the block, grid and map classes read. It then clears MapEnemies,
    /// builds and registers the five maps (each Enemy call adds to MapEnemies again), registers the
    /// two walk frames, and finally makes the prefabs.
    /// </summary>
    public static void RegisterAssets()
    {
        // One grid per block and one block per map: a map is one 10 x 10 grid.
        BlockControl._block_grid_size = 1;
        TileGrid._grid_size = MapTiles;
        MapData._map_block_size_x = 1;
        MapData._map_block_size_y = 1;
        // MakeMap adds every enemy it creates to this list, and SetMapEnemies writes to each
        // entry. Without the clear, a second registration would also keep the enemies of the maps
        // built before.
        MapEnemies.Clear();

        // The index goes into every item id, and MakeMap and MakeNormalItems test it: index 1 gets
        // the floor 2 chat and gifts, and index 49 gets the NPC that clears the game.
        MakeMap("Map1", 0, eMapType.NormalMaps);
        MakeMap("Map2", 1, eMapType.NormalMaps);
        // Where the transport NPC (TransportBack) leads.
        MakeMap("Map50", 49, eMapType.NormalMaps);
        // The dungeon maps reuse index 0, so their ids differ from Map1's only by the suffix:
        // Map1's enemy is "e_0_1", HongLian1's is "e_0_1_hl" and HanBing1's is "e_0_1_hb".
        MakeMap("HongLian1", 0, eMapType.HongLian);
        MakeMap("HanBing1", 0, eMapType.HanBing);

        // The player's walk animation (UITextureAnim loads frames until the first gap).
        Resources.Register("SkillEffects/Walk/0", Art("SkillEffects/Walk/0"));
        Resources.Register("SkillEffects/Walk/1", Art("SkillEffects/Walk/1"));

        MakePrefabs();
    }

    /// <summary>
    /// Builds the UI camera under GameScene.UiRoot and makes it the current UICamera, then the
    /// TestBed with its settings, then the SoundManager with its audio sources.
    /// </summary>
    public static void BuildFirst()
    {
        Camera cam = Wiring.Make<Camera>("Camera", GameScene.UiRoot);
        cam.gameObject.AddComponent<UICamera>();
        UICamera.currentCamera = cam;

        TestBed testBed = Wiring.Make<TestBed>("TestBed");
        testBed._time_scale = 1f;
        testBed._trap_count_percent = 1f;
        testBed._debug_zhoumu = -1;

        SoundManager sound = Wiring.Make<SoundManager>("SoundManager");
        // Five sources are made as children of the manager and stored in its array before
        // Wiring.Fill runs on it.
        sound._audio_sources = new AudioSource[5];
        for (int i = 0; i < sound._audio_sources.Length; i++)
            sound._audio_sources[i] = Wiring.Make<AudioSource>("Source" + i, sound.transform);
        Wiring.Fill(sound);
    }

    /// <summary>
    /// Each step uses what an earlier one made. The joystick hangs on the HUD, Utils and the player
    /// both take the joystick, and the player is placed under the map's _map_root. The buffs sit on
    /// the HUD's left part, and SetMapEnemies runs at the end.
    /// </summary>
    public static void BuildData()
    {
        // DataControl first: its Start (LoadAllData) runs before UIControl's and MapBuffManager's.
        DataControl data = Wiring.Make<DataControl>("DataControl");
        // A null hero list becomes an empty array, so DataControl gets a non-null _heros either
        // way.
        data._heros = GameScene.Heroes ?? new CharControl[0];

        UIControl ui = BuildHud();
        // _ui_control is assigned before Wiring.Fill runs on the DataControl.
        data._ui_control = ui.gameObject;
        Wiring.Fill(data);

        // The joystick sits in the bottom left corner of the 1280 x 720 screen, away from the player at its centre.
        Transform joystick = Wiring.Child("JoyStick", ui._bottom_part.transform.parent).transform;
        joystick.localPosition = new Vector3(-500f, -220f, 0f);
        BuildUtils(ui, joystick);

        MapControl map = BuildMap(ui);
        BuildPlayer(map, joystick);
        BuildMapEffects();
        BuildMapBuffs(ui);
        BuildChat();
        BuildGuide();

        // This only touches enemies that RegisterAssets put into MapEnemies, so a build made
        // without a registration before it sets no enemies.
        SetMapEnemies();
    }

    #region Scene

    /// <summary>
    /// Makes the HUD under the UI root with its four part objects, then hangs each label, panel and
    /// dialog on the part or dialog it belongs to. Dialogs and panels that start closed are made
    /// with Wiring.Hidden. It ends with Wiring.Fill on the UIControl and returns it for BuildData's
    /// later steps.
    /// </summary>
    static UIControl BuildHud()
    {
        UIControl ui = Wiring.Make<UIControl>("HUD", GameScene.UiRoot);
        Transform t = ui.transform;
        ui._left_part = Wiring.Child("_left_part", t);
        ui._top_part = Wiring.Child("_top_part", t);
        ui._bottom_part = Wiring.Child("_bottom_part", t);
        ui._right_part = Wiring.Child("_right_part", t);
        Transform top = ui._top_part.transform;
        Transform right = ui._right_part.transform;
        Transform bottom = ui._bottom_part.transform;

        ui._gold_count = Label("_gold_count", top);
        ui._diamond_count = Label("_diamond_count", top);
        ui._material_count = Label("_material_count", top);
        ui._difficult_lb = Label("_difficult_lb", top);
        ui._map_info = Label("_map_info", bottom);
        ui._enemy_count = Label("_enemy_count", right);
        ui._enemy_count_hb = Label("_enemy_count_hb", right);

        // The deployed heroes (at most 5).
        ui._hero_states = new HeroStateControl[5];
        for (int i = 0; i < ui._hero_states.Length; i++)
            ui._hero_states[i] = Wiring.Fill(Wiring.Make<HeroStateControl>("HeroState" + i, right));

        // Mini-map: the small one on the HUD, the large one in its dialog.
        ui._minimap_draw = Tex("_minimap_draw", top);
        // Each player marker is a child of its own map texture, one for the small map and one for
        // the large map.
        ui._minimap_player_pos = Wiring.Child("_minimap_player_pos", ui._minimap_draw.transform).transform;
        ui._mini_map_dlg = Wiring.Hidden("_mini_map_dlg", t);
        ui._minimap_draw_large = Tex("_minimap_draw_large", ui._mini_map_dlg.transform);
        ui._minimap_player_pos_large = Wiring.Child("_minimap_player_pos_large", ui._minimap_draw_large.transform).transform;

        // The floor's chest tip: equipment or item chest, the HanBing chest, the HongLian reward bar.
        ui._normal_map_chest_tip = Wiring.Child("_normal_map_chest_tip", top);
        ui._chest_equip = Tex("_chest_equip", ui._normal_map_chest_tip.transform).gameObject;
        ui._chest_item = Tex("_chest_item", ui._normal_map_chest_tip.transform).gameObject;
        // The chest position used by the HUD is the normal chest tip's own transform.
        ui._map_chest_pos = ui._normal_map_chest_tip.transform;
        ui._hanbing_map_chest_tip = Wiring.Hidden("_hanbing_map_chest_tip", top);
        ui._chest_hanbing = Tex("_chest_hanbing", ui._hanbing_map_chest_tip.transform).gameObject;
        // Of the three tips only the normal-map one stays active. The HanBing tip is made hidden,
        // and the HongLian bar is switched off after its Fill.
        ui._honglian_map_chest_tip = Wiring.Fill(Wiring.Make<HongLianRewardControl>("_honglian_map_chest_tip", top));
        ui._honglian_map_chest_tip.gameObject.SetActive(false);
        // This is the prefab from MakePrefabs, so it is null unless RegisterAssets has run.
        ui._map_chest_tip_obj = ChestTipPrefab;
        // Six textures: a closed and an open image for each of the equipment, item and HanBing
        // chests.
        ui._chest_equip_close_tex = Art("UI/chest_equip_close");
        ui._chest_item_close_tex = Art("UI/chest_item_close");
        ui._chest_hanbing_close_tex = Art("UI/chest_hanbing_close");
        ui._chest_equip_open_tex = Art("UI/chest_equip_open");
        ui._chest_item_open_tex = Art("UI/chest_item_open");
        ui._chest_hanbing_open_tex = Art("UI/chest_hanbing_open");

        // Daily battle chest, shown by Setup.
        BattleChestControl chest = Wiring.Make<BattleChestControl>("_battle_chest_panel", right);
        chest._chest_imgs = new Texture2D[4];
        for (int i = 0; i < chest._chest_imgs.Length; i++)
            chest._chest_imgs[i] = Art("UI/battle_chest_" + (eBattleChestType)i);
        Wiring.Fill(chest);
        // The panel is switched off only after Wiring.Fill has run on it.
        chest.gameObject.SetActive(false);
        ui._battle_chest_panel = chest;
        ui._battlechest_tip_dlg = Wiring.Hidden("_battlechest_tip_dlg", t);

        // Ads.
        ui._ad_panel = Wiring.Hidden("_ad_panel", right);
        ui._ad_core = Wiring.Child("_ad_core", ui._ad_panel.transform);
        ui._showad_dlg = Wiring.Hidden("_showad_dlg", t);

        // The store shell: three tabs, each showing its page (the pages are filled by the store part).
        ui._store_dlg = Wiring.Hidden("_store_dlg", t);
        ui._store_notify = Label("_store_notify", ui._store_dlg.transform);
        // Menus and Pages are separate groups under the store dialog, so a tab and its page do not
        // share a direct parent.
        Transform menus = Wiring.Child("Menus", ui._store_dlg.transform).transform;
        Transform pages = Wiring.Child("Pages", ui._store_dlg.transform).transform;
        // StoreMenu derives each page's name from the menu's name: "_hero_store_menu" gives the
        // page "_hero_store_page".
        ui._hero_store_menu = StoreMenu("_hero_store_menu", menus, pages);
        ui._item_store_menu = StoreMenu("_item_store_menu", menus, pages);
        ui._diamond_store_menu = StoreMenu("_diamond_store_menu", menus, pages);

        // The fade mask of map changes.
        ui._mask = Wiring.Hidden("_mask", t);
        ui._mask.AddComponent<UITexture>();

        // Death.
        ui._dead_dlg = Wiring.Hidden("_dead_dlg", t);
        ui._dead_lost_gold = Label("_dead_lost_gold", ui._dead_dlg.transform);

        // HongLian and HanBing: leave or end dialogs, the daily free entries.
        ui._honglian_abort_dlg = Wiring.Hidden("_honglian_abort_dlg", t);
        Transform hl = ui._honglian_abort_dlg.transform;
        ui._honglian_abort_desc = Label("_honglian_abort_desc", hl);
        ui._honglian_abort_map_index = Label("_honglian_abort_map_index", hl);
        ui._honglian_abort_chest_lv = Label("_honglian_abort_chest_lv", hl);
        ui._honglian_abort_ok_btn = Wiring.Child("_honglian_abort_ok_btn", hl);
        ui._honglian_abort_cancel_btn = Wiring.Child("_honglian_abort_cancel_btn", hl);
        ui._hanbing_abort_dlg = Wiring.Hidden("_hanbing_abort_dlg", t);
        ui._honglian_over_block_ui = Wiring.Hidden("_honglian_over_block_ui", t);
        ui._free_hl_panel = Wiring.Hidden("_free_hl_panel", right);
        ui._free_hb_panel = Wiring.Hidden("_free_hb_panel", right);
        ui._free_hl_enter_tip_dlg = Wiring.Hidden("_free_hl_enter_tip_dlg", t);
        ui._free_hb_enter_tip_dlg = Wiring.Hidden("_free_hb_enter_tip_dlg", t);

        Wiring.Fill(ui);
        return ui;
    }

    /// <summary>
    /// Makes a tab under menus with a title label and a hidden selection mark, plus a hidden page
    /// under pages that becomes its _related_obj. Replace changes every "_menu" in the name, so a
    /// name should hold that text once.
    /// </summary>
    static TutorialMenuItemControl StoreMenu(string name, Transform menus, Transform pages)
    {
        TutorialMenuItemControl menu = Wiring.Make<TutorialMenuItemControl>(name, menus);
        menu._title = Label("_title", menu.transform);
        menu._sel = Wiring.Hidden("_sel", menu.transform);
        menu._related_obj = Wiring.Hidden(name.Replace("_menu", "_page"), pages);
        return menu;
    }

    static void BuildUtils(UIControl ui, Transform joystick)
    {
        // Utils gets the tip and kill-effect prefabs from MakePrefabs, its hidden dialogs,
        // fourteen equipment type icons, the HUD's bottom part and the joystick.
        Utils utils = Wiring.Make<Utils>("Utils", GameScene.UiRoot);
        Transform t = utils.transform;
        utils._tip_dlg = Wiring.Child("_tip_dlg", t);
        utils._tip_obj = TipPrefab;
        utils._tip_buff_obj = TipBuffPrefab;
        utils._map_kill_effect = KillEffectPrefab;
        utils._req_comment_dlg = Wiring.Hidden("_req_comment_dlg", t);
        utils._ios6_dlg = Wiring.Hidden("_ios6_dlg", t);
        utils._purchase_panel = Wiring.Hidden("_purchase_panel", t);
        utils._purchase_lable = Label("_purchase_lable", utils._purchase_panel.transform);
        utils._purchase_state = Label("_purchase_state", utils._purchase_panel.transform);
        utils._purchase_btn = Wiring.Child("_purchase_btn", utils._purchase_panel.transform);
        utils._game_clear_dlg = Wiring.Hidden("_game_clear_dlg", t);
        utils._game_clear_dlg.AddComponent<UITexture>();
        utils._game_clear_dlg_mask = Tex("_game_clear_dlg_mask", utils._game_clear_dlg.transform).gameObject;
        // Shield, head, body, foot, ring, neck, weapon.
        utils._equip_type_tex2ds = new Texture2D[7];
        utils._equip_type_tex2ds_white = new Texture2D[7];
        // The icons load as "UI/equip_type_0" to "UI/equip_type_6", with "UI/equip_type_white_"
        // plus the same number for the white set.
        for (int i = 0; i < 7; i++)
        {
            utils._equip_type_tex2ds[i] = Art("UI/equip_type_" + i);
            utils._equip_type_tex2ds_white[i] = Art("UI/equip_type_white_" + i);
        }
        utils._ui_bottom_btn = ui._bottom_part.transform;
        utils._joy_stick = joystick;
        // _bag_dlg, _hero_detail_dlg, ... are only rescaled on very wide screens: placeholders unless the dialogs'
        // part points them at its dialogs.
        Wiring.Fill(utils);
    }

    static MapControl BuildMap(UIControl ui)
    {
        // The map controller sits under the UI root. Its _map_root is the parent for the player
        // and the click sign made in BuildPlayer.
        MapControl map = Wiring.Make<MapControl>("Map", GameScene.UiRoot);
        map._map_root = Wiring.Child("_map_root", map.transform).transform;
        map._item_drop_obj = ItemDropPrefab;
        map._drop_chest_obj = DropChestPrefab;
        Transform bottom = ui._bottom_part.transform;
        map._bag_btn = Wiring.Child("_bag_btn", bottom).transform;
        map._hero_btn = Wiring.Child("_hero_btn", bottom).transform;
        map._pet_btn = Wiring.Child("_pet_btn", bottom).transform;
        // The bag, hero and pet buttons sit on the HUD's bottom part, and the ad button on its
        // right part.
        map._ad_btn = Wiring.Child("_ad_btn", ui._right_part.transform).transform;
        // Teleport scroll targets (floors 1, 11, ... 61); the item dialogs' part may move them into its dialog.
        Transform targets = Wiring.Child("TransportTargets", map.transform).transform;
        map._transport_targets = new TransportTargetControl[7];
        for (int i = 0; i < map._transport_targets.Length; i++)
            map._transport_targets[i] = Wiring.Fill(Wiring.Make<TransportTargetControl>("Target" + (i * 10 + 1), targets));
        return map;
    }

    static void BuildPlayer(MapControl map, Transform joystick)
    {
        // Makes the player under the map's _map_root with its walk animation and shadow, and the
        // buff icon kept on the MapControl. It also makes the hidden click sign and the two
        // joystick textures on the HUD joystick.
        PlayerControl player = Wiring.Make<PlayerControl>("PlayerControl");
        // 300 map units a second: one tile in 10 frames.
        player._move_speed = 6f;
        player._player = Wiring.Child("Player", map._map_root).transform;
        UITextureAnim walk = Wiring.Make<UITextureAnim>("Draw", player._player);
        walk._path = "Walk";
        // The animation is set not to play on open, not to loop and not to be destroyed at the
        // end. It rests on frame 0 of the walk, which only loads if RegisterAssets registered it
        // first.
        walk._open_play = false;
        walk._loop_play = false;
        walk._playover_destroy = false;
        walk._playover_tex = Art("SkillEffects/Walk/0");
        player._player_draw = walk.transform;
        // The shadow is kept in no field and only needs to exist under the player.
        Tex("Shadow", player._player);
        map._player_buff = Tex("_player_buff", player._player);
        // The buff icon starts hidden.
        map._player_buff.gameObject.SetActive(false);

        player._mouse_sign = Wiring.Hidden("_mouse_sign", map._map_root);
        Tex("Shadow", player._mouse_sign.transform);
        Tex("Sign", player._mouse_sign.transform);

        player._joystick = Tex("_joystick", joystick);
        player._joystick_click = Tex("_joystick_click", joystick);
        Wiring.Fill(player);
    }

    static void BuildMapEffects()
    {
        // This only hands the six effect prefabs from MakePrefabs to the effect controller; no
        // Wiring.Fill runs on it.
        MapEffectControl effects = Wiring.Make<MapEffectControl>("MapEffectControl");
        effects._shader_yellow_obj = AuraYellowPrefab;
        effects._shader_purple_obj = AuraPurplePrefab;
        effects._get_gold_obj = GainGoldPrefab;
        effects._get_diamond_obj = GainDiamondPrefab;
        effects._get_exp_obj = GainExpPrefab;
        effects._get_pet_exp_obj = GainPetExpPrefab;
    }

    /// <summary>
    /// The arrays are sized by the value of eMapBuffType.End, and the loop casts 0 to End - 1 to
    /// the enum. With End = 4, for example, types 0 to 3 each get the icon "MapBuff/" plus the type
    /// name, the name key "mapbuff_" plus the type name, and a duration of 120.
    /// </summary>
    static void BuildMapBuffs(UIControl ui)
    {
        MapBuffManager buffs = Wiring.Make<MapBuffManager>("MapBuffManager");
        buffs._map_buff_show_obj = MapBuffPrefab;
        buffs._map_buff_parent = Wiring.Child("_map_buff_parent", ui._left_part.transform).transform;
        int n = (int)eMapBuffType.End;
        buffs._mapbuff_icons = new Texture2D[n];
        buffs._mapbuff_name = new string[n];
        buffs._mapbuff_durations = new float[n];
        for (int i = 0; i < n; i++)
        {
            buffs._mapbuff_icons[i] = Art("MapBuff/" + (eMapBuffType)i);
            buffs._mapbuff_name[i] = "mapbuff_" + (eMapBuffType)i;
            buffs._mapbuff_durations[i] = 120f;
        }
    }

    static void BuildChat()
    {
        ChatEventControl chat = Wiring.Make<ChatEventControl>("ChatEventControl", GameScene.UiRoot);
        // ShowEvent shows and fades _chat_parent's parent.
        GameObject panel = Wiring.Hidden("ChatPanel", chat.transform);
        // The panel gets a UIWidget, and the three chat widgets hang under _chat_parent inside it.
        panel.AddComponent<UIWidget>();
        chat._chat_parent = Wiring.Child("_chat_parent", panel.transform);
        chat._chat_char = Tex("_chat_char", chat._chat_parent.transform);
        chat._chat_char_name = Label("_chat_char_name", chat._chat_parent.transform);
        chat._chat_content = Label("_chat_content", chat._chat_parent.transform);
    }

    static void BuildGuide()
    {
        // The guide dialog is hidden and has a UIWidget. It holds three hidden steps, each with a
        // Text label set to "guide_step_0" to "guide_step_2".
        GuideControl guide = Wiring.Make<GuideControl>("GuideControl", GameScene.UiRoot);
        guide._guide_dlg = Wiring.Hidden("_guide_dlg", guide.transform);
        guide._guide_dlg.AddComponent<UIWidget>();
        guide._guide_steps = new GameObject[3];
        for (int i = 0; i < guide._guide_steps.Length; i++)
        {
            guide._guide_steps[i] = Wiring.Hidden("Step" + i, guide._guide_dlg.transform);
            Label("Text", guide._guide_steps[i].transform).text = "guide_step_" + i;
        }
    }

    // Six battle places; the kind in place 1 names the map enemy.
    static void SetMapEnemies()
    {
        // Without enemy prefabs, every enemy gets six empty places.
        GameObject[] kinds = GameScene.EnemyPrefabs ?? new GameObject[0];
        // places[i] is where kind i goes: the first two swap and the rest keep their order. With
        // kinds k0, k1 and k2 the slots become [k1, k0, k2, null, null, null], so k0 lands in
        // place 1. Any kinds beyond the sixth are ignored.
        int[] places = { 1, 0, 2, 3, 4, 5 };
        // The list starts with six null entries so the indexed writes below have slots to fill.
        List<GameObject> slots = new List<GameObject>(new GameObject[places.Length]);
        for (int i = 0; i < kinds.Length && i < places.Length; i++)
            slots[places[i]] = kinds[i];
        foreach (MapEnemyControl e in MapEnemies)
            e._enemy_objs = new List<GameObject>(slots);
    }

    #endregion

    #region Prefabs

    /// <summary>
    /// Each prefab is created with GameObject.CreatePrefab, gets its control and child widgets, and
    /// is stored in the static field that the Build methods read.
    /// </summary>
    static void MakePrefabs()
    {
        // Drop icon: item, pet stars, socket, count label.
        ItemDropControl drop = GameObject.CreatePrefab("ItemDrop").AddComponent<ItemDropControl>();
        drop._bg = Tex("_bg", drop.transform);
        drop._bg2 = Tex("_bg2", drop.transform);
        drop._draw = Tex("_draw", drop.transform);
        drop._slot = Wiring.Child("_slot", drop.transform);
        drop._slot_gem = Tex("_slot_gem", drop._slot.transform);
        // The socket starts hidden.
        drop._slot.SetActive(false);
        Transform stars = Wiring.Child("Stars", drop.transform).transform;
        drop._pet_stars = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            drop._pet_stars[i] = Tex("Star" + i, stars).gameObject;
            // Shown by Setup for pets only.
            drop._pet_stars[i].SetActive(false);
        }
        // The count label is kept in no field and only exists as a child of the icon.
        Label("Count", drop.transform);
        ItemDropPrefab = drop.gameObject;

        // Chest dropped onto the map (opens itself).
        MapChestControl chest = GameObject.CreatePrefab("DropChest").AddComponent<MapChestControl>();
        // The dropped chest draws with a Draw and a Top texture and loads the same
        // "Map/chest_open" art as the normal map chests.
        chest._draw = Tex("Draw", chest.transform);
        chest._chest_top = Tex("Top", chest.transform);
        chest._chest_open_tex = Art("Map/chest_open");
        chest._index = string.Empty;
        DropChestPrefab = chest.gameObject;

        MapChestTipControl tip = GameObject.CreatePrefab("MapChestTip").AddComponent<MapChestTipControl>();
        tip._chest_equip = Tex("_chest_equip", tip.transform).gameObject;
        tip._chest_item = Tex("_chest_item", tip.transform).gameObject;
        ChestTipPrefab = tip.gameObject;

        // Tip and TipBuff share one layout and differ only in their prefab name.
        TipPrefab = MakeTip("Tip");
        TipBuffPrefab = MakeTip("TipBuff");

        // The kill effect and the two auras are bare objects with one Draw texture each.
        KillEffectPrefab = GameObject.CreatePrefab("KillEffect");
        Tex("Draw", KillEffectPrefab.transform);
        AuraYellowPrefab = GameObject.CreatePrefab("AuraYellow");
        Tex("Draw", AuraYellowPrefab.transform);
        AuraPurplePrefab = GameObject.CreatePrefab("AuraPurple");
        Tex("Draw", AuraPurplePrefab.transform);
        // Each gain prefab is a bare object with one Value label.
        GainGoldPrefab = MakeGain("GetGold");
        GainDiamondPrefab = MakeGain("GetDiamond");
        GainExpPrefab = MakeGain("GetExp");
        GainPetExpPrefab = MakeGain("GetPetExp");

        MapBuffControl buff = GameObject.CreatePrefab("MapBuff").AddComponent<MapBuffControl>();
        buff._icon = Tex("_icon", buff.transform);
        buff._left_time_lb = Label("_left_time_lb", buff.transform);
        MapBuffPrefab = buff.gameObject;
    }

    static GameObject MakeTip(string name)
    {
        // The tip carries a UIWidget on its root, with the text label and icon as children.
        TipControl tip = GameObject.CreatePrefab(name).AddComponent<TipControl>();
        tip.gameObject.AddComponent<UIWidget>();
        tip._tip = Label("_tip", tip.transform);
        tip._icon = Tex("_icon", tip.transform);
        return tip.gameObject;
    }

    static GameObject MakeGain(string name)
    {
        GameObject go = GameObject.CreatePrefab(name);
        Label("Value", go.transform);
        return go;
    }

    #endregion

    #region Maps

    /// <summary>
    /// Converts a tile to map units: TilePos(8, 8) gives (800, 800).
    /// </summary>
    static Vector2 TilePos(int x, int y)
    {
        return new Vector2(x * Tile, y * Tile);
    }

    // Map/<name> with its grid Map/BlockGrids/<grid>/grid_0_0 and items Map/BlockItems/<grid>_items.
    static void MakeMap(string name, int index, eMapType type)
    {
        // The name is lower-cased for the asset paths: "HongLian1" gives the grid prefab
        // "honglian1_grid_0_0", registered as "Map/BlockGrids/honglian1/grid_0_0".
        string grid = name.ToLowerInvariant();

        TileGrid tiles = GameObject.CreatePrefab(grid + "_grid_0_0").AddComponent<TileGrid>();
        for (int x = 0; x < MapTiles; x++)
        {
            for (int y = 0; y < MapTiles; y++)
            {
                // Tiles are named "Tile_x_y", so the ladder down is "Tile_8_8".
                TileControl tc = Wiring.Make<TileControl>("Tile_" + x + "_" + y, tiles.transform);
                tc.transform.localPosition = new Vector3(x * Tile, y * Tile, 0);
                // Every border tile becomes a wall and every other tile ground. The ladders are
                // set afterwards, and both lie inside the border, so they replace ground and never
                // a wall.
                bool edge = x == 0 || y == 0 || x == MapTiles - 1 || y == MapTiles - 1;
                tc._type = edge ? eTileType.Wall : eTileType.Ground;
                if (x == 1 && y == 1)
                    tc._type = eTileType.LadderUp;
                if (x == MapTiles - 2 && y == MapTiles - 2)
                    tc._type = eTileType.LadderDown;
            }
        }
        Resources.Register("Map/BlockGrids/" + grid + "/grid_0_0", tiles.gameObject);

        GameObject items = GameObject.CreatePrefab(grid + "_items");
        // The suffix is "_hl", "_hb" or empty. It is added to every item id, so maps that share an
        // index still get distinct ids.
        string suffix = type == eMapType.HongLian ? "_hl" : type == eMapType.HanBing ? "_hb" : string.Empty;
        if (type == eMapType.NormalMaps)
            MakeNormalItems(items.transform, index, suffix);
        else
            MakeDungeonItems(items.transform, index, suffix, type);
        Resources.Register("Map/BlockItems/" + grid + "_items", items);

        MapData map = GameObject.CreatePrefab(name).AddComponent<MapData>();
        // The single block's _grid_name is the lower-cased name, which ties it to the grid
        // registered above.
        BlockControl block = Wiring.Make<BlockControl>("Block0", map.transform);
        block._grid_name = grid;
        map._blocks = new BlockControl[] { block };
        // The player starts on the ladder up at (100, 100) and leaves from the ladder down at
        // (800, 800).
        map._player_init_pos = TilePos(1, 1);
        map._player_exit_pos = TilePos(MapTiles - 2, MapTiles - 2);
        // Maps get no chat unless a case below replaces this.
        map._chats = new ChatEvent[0];
        if (type == eMapType.NormalMaps && index == 1)
        {
            // Floor 2 talks on the first visit, then starts the guide and gives a potion and a 3-star piece of
            // equipment: a gift given once.
            map._chats = Chats("map2", 2);
            // The three events run in this order: guide step 0, then an item whose param is the
            // AddHP consume type cast to int, then equipment with param 3.
            MapEventControl events = map.gameObject.AddComponent<MapEventControl>();
            events._events = new EventItem[] { Event(eEventType.TriggeGuide, 0),
                Event(eEventType.GetItem, (int)ConsumeItem.ConsumeItemType.AddHP), Event(eEventType.GetEquipment, 3) };
        }
        Resources.Register("Map/" + name, map.gameObject);
    }

    // One of each map item; the tiles are in the comments.
    static void MakeNormalItems(Transform root, int index, string suffix)
    {
        // Every id is a kind letter, then this part, then a number within the kind, then the
        // suffix. On Map2 (index 1) the hero NPC is "n_1_1".
        string id = "_" + index + "_";

        // (2,3) a hero joins.
        MapNPCControl hero = Npc(root, "NpcHero", 2, 3, "n" + id + "1" + suffix);
        // The same hero index feeds both the NPC and its JoinTeam event.
        hero._hero_index = JoinHeroIndex;
        hero._chats = Chats("npc_hero", 1);
        hero.gameObject.AddComponent<MapEventControl>()._events = new EventItem[] { Event(eEventType.JoinTeam, JoinHeroIndex) };

        // (6,3) a transport to floor 50.
        MapNPCControl transport = Npc(root, "NpcTransport", 6, 3, "n" + id + "3" + suffix);
        transport._chats = Chats("npc_transport", 1);
        transport.gameObject.AddComponent<MapEventControl>()._events = new EventItem[] { Event(eEventType.TransportBack, 0) };

        // (8,3) the gambler.
        MapNPCControl gamble = Npc(root, "NpcGamble", 8, 3, "n" + id + "4" + suffix);
        gamble._chats = Chats("npc_gamble", 1);
        gamble._gamble = true;

        // (2,5) an enemy.
        Enemy(root, "Enemy", 2, 5, "e" + id + "1" + suffix);

        // (4,5) a normal chest, (6,5) a big one whose lid slides.
        MapChestControl chest = Item<MapChestControl>(root, "Chest", 4, 5, "c" + id + "1" + suffix);
        chest._chestType = MapChestControl.ChestType.Normal;
        chest._chest_open_tex = Art("Map/chest_open");
        MapChestControl big = Item<MapChestControl>(root, "BigChest", 6, 5, "c" + id + "2" + suffix);
        big._chestType = MapChestControl.ChestType.Big_equip;
        // Only the big chest slides its lid, and it gets a Top texture for it.
        big._slide_chest = true;
        big._chest_top = Tex("Top", big.transform);

        // (8,5) the sprite spring.
        MapNPCControl spring = Npc(root, "NpcSpring", 8, 5, "n" + id + "5" + suffix);
        spring._sprite_spring = true;

        // (2,7) a trap that takes life.
        MapTrapControl trap = Item<MapTrapControl>(root, "Trap", 2, 7, "t" + id + "1" + suffix);
        // The trap, the two orbs and the shrine set _is_block_player to false. The NPCs, chests,
        // enemy and altar keep their default.
        trap._is_block_player = false;
        trap._type = eTrapType.CutHP;
        trap._trap_base = Tex("Base", trap.transform);
        trap._trap_show_part = Wiring.Child("Show", trap.transform);

        // (4,7) an HP orb, (6,7) an MP orb.
        MapHpMpControl hp = Item<MapHpMpControl>(root, "HpOrb", 4, 7, "h" + id + "1" + suffix);
        hp._is_block_player = false;
        hp._type = eMapItemType.Hp;
        MapHpMpControl mp = Item<MapHpMpControl>(root, "MpOrb", 6, 7, "h" + id + "2" + suffix);
        mp._is_block_player = false;
        mp._type = eMapItemType.Mp;

        // (8,7) a buff shrine.
        MapBuffPointControl shrine = Item<MapBuffPointControl>(root, "BuffShrine", 8, 7, "b" + id + "1" + suffix);
        shrine._is_block_player = false;
        shrine._particle = Wiring.Child("Particle", shrine.transform);
        shrine._particle.AddComponent<ParticleSystem>();
        // Seven colours, in this order: green, red, blue, cyan, yellow, magenta and white.
        shrine._type_colors = new Color[] { Color.green, Color.red, new Color(0f, 0f, 1f), new Color(0f, 1f, 1f), Color.yellow, new Color(1f, 0f, 1f), Color.white };

        // (8,1) an altar, at the end of the start row.
        MapJiTanControl altar = Item<MapJiTanControl>(root, "Altar", 8, 1, "j" + id + "1" + suffix);
        altar._core = Wiring.Child("_core", altar.transform);
        altar._core_draw = Tex("_core_draw", altar._core.transform).gameObject;
        altar._core_draw_unlocked = Tex("_core_draw_unlocked", altar._core.transform).gameObject;

        // Floor 50, the last one here: (7,8), beside the arrival from the transport, an NPC whose talk clears the
        // game into the next cycle.
        if (index == 49)
        {
            // On floor 50 this NPC's id is "n_49_6".
            MapNPCControl clear = Npc(root, "NpcClear", 7, 8, "n" + id + "6" + suffix);
            clear._chats = Chats("npc_clear", 1);
            clear.gameObject.AddComponent<MapEventControl>()._events = new EventItem[] { Event(eEventType.ClearAllStage, 0) };
        }
    }

    // A dungeon floor: an enemy at (4,5); HanBing also has the NPC that offers to leave at (6,3).
    static void MakeDungeonItems(Transform root, int index, string suffix, eMapType type)
    {
        string id = "_" + index + "_";
        // The dungeon enemy stands at (4,5), not at (2,5) as on the normal floors. On HongLian1
        // its id is "e_0_1_hl".
        Enemy(root, "Enemy", 4, 5, "e" + id + "1" + suffix);
        if (type == eMapType.HanBing)
        {
            MapNPCControl leave = Npc(root, "NpcLeave", 6, 3, "n" + id + "1" + suffix);
            leave._chats = Chats("npc_hanbing_leave", 1);
            leave.gameObject.AddComponent<MapEventControl>()._events = new EventItem[] { Event(eEventType.AbortHanBing, 0) };
        }
    }

    static T Item<T>(Transform root, string name, int x, int y, string id) where T : MapItemControlBase
    {
        // Every map item is placed on its tile and given its id, a Draw texture as _draw and a
        // Shadow texture kept in no field.
        T item = Wiring.Make<T>(name, root);
        item.transform.localPosition = new Vector3(x * Tile, y * Tile, 0);
        item._index = id;
        item._draw = Tex("Draw", item.transform);
        Tex("Shadow", item.transform);
        return item;
    }

    static MapNPCControl Npc(Transform root, string name, int x, int y, string id)
    {
        MapNPCControl npc = Item<MapNPCControl>(root, name, x, y, id);
        // NPCs start with no chat; the callers replace it where an NPC talks.
        npc._chats = new ChatEvent[0];
        return npc;
    }

    static MapEnemyControl Enemy(Transform root, string name, int x, int y, string id)
    {
        MapEnemyControl enemy = Item<MapEnemyControl>(root, name, x, y, id);
        // _draw holds the UITexture that Item made, so this cast matches.
        enemy._maindraw = (UITexture)enemy._draw;
        enemy._name = Label("_name", enemy.transform);
        enemy._chats = new ChatEvent[0];
        enemy._enemy_dead_shows = new GameObject[0];
        // Stands still, so its tile stays where the map says.
        enemy._move_around_distance = 0f;
        // The battle part's fixed item, dropped by the first kill.
        enemy._dropEquipmentId = GameBattle.EnemyDropEquipmentId;
        // A 100 percent chance together with _dropEquipmentOnce gives the item on the first kill.
        enemy._dropEquipmentPercent = 100;
        enemy._dropEquipmentOnce = true;
        // The enemy is listed so that SetMapEnemies can give it its battle prefabs during
        // BuildData.
        MapEnemies.Add(enemy);
        return enemy;
    }

    static ChatEvent[] Chats(string key, int count)
    {
        // Chats("npc_hero", 1) gives one event with the speaker key "npc_hero_name" and the
        // content key "npc_hero_chat0". A count of 0 gives an empty array.
        ChatEvent[] chats = new ChatEvent[count];
        for (int i = 0; i < count; i++)
        {
            chats[i] = new ChatEvent();
            chats[i]._chat_char = key + "_name";
            chats[i]._chat_content = key + "_chat" + i;
        }
        return chats;
    }

    static EventItem Event(eEventType type, int param)
    {
        EventItem e = new EventItem();
        e._type = type;
        e._param = param;
        return e;
    }

    #endregion

    #region Helpers

    static Texture2D Art(string path)
    {
        // Loads by path, the same way the walk frames registered in RegisterAssets are read back.
        return Resources.Load<Texture2D>(path);
    }

    static UILabel Label(string name, Transform parent)
    {
        return Wiring.Make<UILabel>(name, parent);
    }

    static UITexture Tex(string name, Transform parent)
    {
        return Wiring.Make<UITexture>(name, parent);
    }

    #endregion
}

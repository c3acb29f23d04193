// The map's jobs and MapControl's asks, played through the player on Map1 (player/GameCore.cs): the player starts at
// tile (1,1); rows 2, 4, 6 and 8 and column 1 are free to walk.
using UnityEngine;
using Xunit;

public class MapTests
{
    // "U3 R1 U1": up three tiles, right one, up one (10 frames a tile), as typed at the player.
    internal static string Walk(string moves)
    {
        string commands = string.Empty;
        foreach (string move in moves.Split(' '))
        {
            string key = move[0] == 'U' ? "UpArrow" : move[0] == 'D' ? "DownArrow" : move[0] == 'L' ? "LeftArrow" : "RightArrow";
            commands += "key " + key + " " + (int.Parse(move.Substring(1)) * 10) + "\nframes 1\n";
        }
        return commands;
    }

    static Vector3 PlayerAt(Session s)
    {
        return s.Get<PlayerControl>()._player.localPosition;
    }

    static string HeroLevelState(int hero)
    {
        return Session.PrefText("slot_0_hero" + hero + "_level");
    }

    [Fact]
    public void WalkingMovesTileByTileAWallStopsItAndTheMiniMapFollows()
    {
        Session s = new Session().Play();
        UIControl ui = s.Get<UIControl>();
        Vector3 marker = ui._minimap_player_pos.localPosition;

        s.Do(Walk("R1"));
        Assert.Equal(new Vector3(200, 100, 0), PlayerAt(s));
        Assert.NotEqual(marker, ui._minimap_player_pos.localPosition);

        // Row 0 is wall: the player stops 20 short of its edge (y 50).
        s.Do(Walk("D1"));
        Assert.Equal(new Vector3(200, 70, 0), PlayerAt(s));

        s.Do("click UIControl OnClickMiniMap");
        Assert.True(ui._mini_map_dlg.activeSelf);
        s.Do("click UIControl OnClickMiniMapClose");
        Assert.False(ui._mini_map_dlg.activeSelf);
        s.Clean();
    }

    [Fact]
    public void TakingTheLadderDownLoadsTheNextFloorAndSavesIt()
    {
        Session s = new Session().Play().Do(Walk("U7 R7") + "frames 40");
        Assert.Equal(1, MapControl.Instance._cur_map_index);
        Assert.Equal("ui_under2ui_under_end", s.Get<UIControl>()._map_info.text);
        Assert.Equal(1, Session.Pref("slot_0_cur_map_index"));
        Assert.Equal(1, Session.Pref("slot_0_reached_map_index"));
        // A first visit to floor 2 opens its dialogue.
        Assert.Equal("map2_chat0", s.Get<ChatEventControl>()._chat_content.text);
        s.Clean();
    }

    [Fact]
    public void TheHeroNpcJoinsTheTeam()
    {
        Session s = new Session().Play().Do(Walk("U1 R1 U1") + "frames 5");
        Assert.Equal("npc_hero_chat0", s.Get<ChatEventControl>()._chat_content.text);
        s.Do("click ChatEventControl OnClickNext\nframes 20");
        CharControl hero = DataControl.Instance._heros[GameCore.JoinHeroIndex];
        Assert.True(hero._charState._unlocked);
        Assert.Equal(0, hero._charState._position);
        Assert.Contains("\"unlocked\":1", Session.PrefText("slot_0_hero2_state"));
        Assert.True(s.Get<UIControl>()._hero_states[1].gameObject.activeSelf);
        s.Clean();
    }

    // Floor 2's first-visit talk gives a potion and a 3-star piece once: neither a reload nor a return gives more.
    [Fact]
    public void TheFloorsGiftIsGivenOnceAcrossAReload()
    {
        Session s = new Session().Play().Do(Walk("U7 R7") + "frames 40\nclick ChatEventControl OnClickNext\nclick ChatEventControl OnClickNext\nframes 40");
        Assert.Equal("0,1,2,3", Session.PrefText("slot_0_bag_state"));
        Assert.Contains("\"itemtype\":2", Session.PrefText("slot_0_bag_item2"));
        Assert.Contains("\"star\":3", Session.PrefText("slot_0_bag_item3"));

        s.Do("click OptionControl OnTouchHome\nframes 2").Play().Do(Walk("R1 L1") + "frames 40\n" + Walk("L1 R1") + "frames 40");
        Assert.Equal(1, MapControl.Instance._cur_map_index);
        Assert.False(s.Get<ChatEventControl>()._chat_parent.activeInHierarchy);
        Assert.Equal("0,1,2,3", Session.PrefText("slot_0_bag_state"));
        s.Clean();
    }

    // A tap on the map walks the player to that point; a press on the joystick in the corner steers it.
    [Fact]
    public void ATapWalksToThePointAndTheJoystickSteers()
    {
        Session s = new Session().Play().Do("touch 840 360\nframes 30");
        Assert.Equal(new Vector3(300, 100, 0), PlayerAt(s));
        Assert.False(s.Get<PlayerControl>()._mouse_sign.activeSelf);

        // The joystick's centre is at (140, 140) on the screen: a press 100 above it walks up for 20 frames.
        s.Do("touch 140 240 20\nframes 10");
        Assert.Equal(new Vector3(300, 300, 0), PlayerAt(s));
        s.Clean();
    }

    [Fact]
    public void TheTransportNpcTakesThePartyToFloor50AndSavesIt()
    {
        Session s = new Session().Play().Do(Walk("U1 R5 U1") + "frames 5\nclick ChatEventControl OnClickNext\nframes 35");
        Assert.Equal(49, MapControl.Instance._cur_map_index);
        Assert.Equal(49, Session.Pref("slot_0_cur_map_index"));
        Assert.Equal(49, Session.Pref("slot_0_last_map_index"));
        // Arrives from below, at the ladder down.
        Assert.Equal(new Vector3(800, 800, 0), PlayerAt(s));
        Assert.Equal("ui_under50ui_under_end", s.Get<UIControl>()._map_info.text);
        s.Clean();
    }

    [Fact]
    public void ATrapWoundsThePartyAndAnHpOrbHealsIt()
    {
        Session s = new Session().Play().Do(Walk("U5 R1 U1"));
        // CutHP takes 20% of life and is saved at once.
        Assert.Equal(80f, DataControl.Instance._heros[1]._charState._hp);
        Assert.Contains("\"hp\":80", HeroLevelState(1));
        s.Do(Walk("D1 R2 U1"));
        Assert.Equal(100f, DataControl.Instance._heros[1]._charState._hp);
        // The orb is used up: only the MP orb is left.
        Assert.Single(Engine.FindComponents(typeof(MapHpMpControl)));
        s.Clean();
    }

    [Fact]
    public void AShrineBuffIsSavedAndComesBackAfterAReload()
    {
        Session s = new Session();
        UnityEngine.Random.seed = 3;
        s.Play();
        eMapBuffType type = s.Get<MapBuffPointControl>()._type;
        s.Do(Walk("U5 R7 U1") + "frames 60");
        Assert.True(MapBuffManager.Instance.HasBuff(type));
        Assert.Equal("1:58", s.Get<MapBuffControl>()._left_time_lb.text);

        // Leaving the game saves the time left; the next entry restores the buff with it.
        s.Do("click OptionControl OnTouchHome\nframes 2");
        Assert.InRange(Session.Pref("slot_0_mapbuff_" + (int)type), 116, 118);
        s.Play();
        Assert.True(MapBuffManager.Instance.HasBuff(type));
        Assert.InRange(s.Get<MapBuffControl>()._left_time, 114f, 117f);
        s.Clean();
    }

    // A buff's countdown ends the buff, and its saved time with it.
    [Fact]
    public void ABuffWhoseTimeRunsOutEnds()
    {
        Session s = new Session();
        PlayerPrefs.SetInt("slot_0_mapbuff_" + (int)eMapBuffType.Invisible, 4);
        s.Play();
        Assert.True(MapControl.Instance.IsPlayerInvisible());
        Assert.Equal("0:03", s.Get<MapBuffControl>()._left_time_lb.text);
        s.Do("frames 90");
        Assert.False(MapBuffManager.Instance.HasBuff(eMapBuffType.Invisible));
        Assert.False(MapControl.Instance.IsPlayerInvisible());
        Assert.Equal(-1, Session.Pref("slot_0_mapbuff_" + (int)eMapBuffType.Invisible));
        Assert.Empty(Engine.FindComponents(typeof(MapBuffControl)));
        s.Clean();
    }

    [Fact]
    public void ChestsDropTheirLootAndStayOpen()
    {
        Session s = new Session();
        UnityEngine.Random.seed = 1;
        s.Play().Do(Walk("U3 R3 U1") + "frames 5");
        // A normal chest: two pieces of equipment and 7 x 110 gold, +-25%.
        Assert.Equal("0,1,2,3", Session.PrefText("slot_0_bag_state"));
        Assert.InRange(DataControl.Instance.GetGold() - 200, 577, 962);
        Assert.Equal("c_0_1", Session.PrefText("slot_0_chest_opened"));

        // A big chest slides its lid for 0.5 s first, then drops two pieces of equipment and no gold.
        int gold = DataControl.Instance.GetGold();
        s.Do(Walk("D1 R2 U1") + "frames 30");
        Assert.Equal("0,1,2,3,4,5", Session.PrefText("slot_0_bag_state"));
        Assert.Equal(gold, DataControl.Instance.GetGold());
        Assert.Equal("c_0_1,c_0_2", Session.PrefText("slot_0_chest_opened"));

        // Opened chests stay open in the next game.
        s.Do("click OptionControl OnTouchHome\nframes 2").Play();
        s.Do(Walk("U3 R3 U1") + "frames 5");
        Assert.Equal("0,1,2,3,4,5", Session.PrefText("slot_0_bag_state"));
        s.Clean();
    }

    [Fact]
    public void TheDailyBattleChestFillsIntoAChestItemThatOpensOnTheMap()
    {
        Session s = new Session();
        UnityEngine.Random.seed = 1;
        s.Play().Do("click Utils RefreshTime\nframes 3");
        BattleChestControl panel = s.Get<UIControl>()._battle_chest_panel;
        Assert.True(panel._in_effect);
        Assert.Equal("(3)", panel._count_lb.text);
        Assert.Equal(eBattleChestType.Green, panel._chest_type);

        // Kill points (BattleControl.GetBattleReward) fill it; a full chest becomes an item and the next one starts.
        s.Do("click UIControl AddBattleChestPoint 300\nframes 40");
        Assert.Equal("(2)", panel._count_lb.text);
        Assert.Equal(2, Session.Pref("freebc_count"));
        Assert.Equal("0%", panel._progress_lb.text);
        // Its level (the count) is about the strongest hero's.
        Assert.StartsWith("{\"type\":104,", Session.PrefText("slot_0_bag_item2"));

        // Used from the bag, it falls onto the map and opens itself after 2 s; its equipment takes the item's place.
        s.Do("click BagControl OnTouchBag\nclick BagItemControl#2 OnClickItem\nclick SingleConsumeItemControl OnClickUse\nframes 70");
        Assert.Contains("\"itemtype\":1", Session.PrefText("slot_0_bag_item2"));
        s.Clean();
    }

    [Fact]
    public void ClearingTheLastFloorStartsTheNextCycle()
    {
        Session s = new Session().Play().Do(Walk("U1 R5 U1") + "frames 5\nclick ChatEventControl OnClickNext\nframes 35");
        // Floor 50: the NPC beside the arrival ends the game.
        s.Do(Walk("L1") + "frames 5");
        Assert.Equal("npc_clear_chat0", s.Get<ChatEventControl>()._chat_content.text);
        s.Do("click ChatEventControl OnClickNext\nframes 5");
        Assert.Equal(1, Session.Pref("slot_0_zhoumu"));
        Assert.Equal(0, Session.Pref("slot_0_cur_map_index"));
        Assert.Equal(0, Session.Pref("slot_0_last_map_index"));
        Assert.True(s.Get<Utils>()._game_clear_dlg.activeSelf);
        s.Do("frames 200");
        Assert.Equal("Start", Application.loadedLevelName);
        Assert.Equal("ui_difficulty1", s.Get<SaveSlotControl>(0)._zhoumu.text);
        s.Clean();
    }

    [Fact]
    public void TheAltarSellsOneOfItsTalismansOnceUnlocked()
    {
        Session s = new Session();
        UnityEngine.Random.seed = 1;
        s.Play().Do(Walk("R7"));
        OpenJiTanControl altar = s.Get<OpenJiTanControl>();
        Assert.True(altar._jitan_dlg.activeSelf);
        Assert.Equal("220", altar._unlock_price.text);
        HuFu chosen = (HuFu)s.Get<MapJiTanControl>()._random_items[1];

        // Locked: nothing is taken; 200 gold is not enough to unlock.
        s.Do("click OpenJiTanControl OnClickItem1\nclick OpenJiTanControl OnClickUnlock");
        Assert.True(altar._unlock_btn.activeSelf);
        Assert.Equal(200, DataControl.Instance.GetGold());

        s.Do("click DataControl AddGold_1w\nclick OpenJiTanControl OnClickUnlock");
        Assert.False(altar._unlock_btn.activeSelf);
        Assert.Equal(1000000200 - 220, DataControl.Instance.GetGold());
        s.Do("click OpenJiTanControl OnClickItem1\nframes 5");
        Assert.False(altar._jitan_dlg.activeSelf);
        Assert.Same(chosen, HuFuManager.Instance._hufu_states[0].GetHuFu());
        Assert.Equal("j_0_1", Session.PrefText("slot_0_chest_opened"));
        Assert.True(s.Get<MapJiTanControl>().IsOpened());
        s.Clean();
    }

    [Fact]
    public void LootLeftOnTheMapByAFullBagIsPickedUpByClickingIt()
    {
        Session s = new Session();
        UnityEngine.Random.seed = 1;
        s.Play().Do("click DataControl Get12345StarEquip\nclick DataControl Get12345StarEquip\nclick DataControl Get12345StarEquip");
        s.Do(Walk("U3 R3 U1") + "frames 5");
        // The chest's two pieces wait on the map; a click is refused while the bag is full.
        ItemDropControl drop = s.Get<ItemDropControl>(0);
        s.Do("click ItemDropControl#0 OnClickItem");
        Assert.Same(drop, s.Get<ItemDropControl>(0));
        s.Do("click BagControl OnClickSellAllStar1\nclick ItemDropControl#0 OnClickItem\nframes 70");
        // Flown to the bag and gone; the other piece still waits.
        Assert.True(drop == null);
        Assert.Single(Engine.FindComponents(typeof(ItemDropControl)));
        s.Clean();
    }

    [Fact]
    public void TheGamblerSellsEquipmentForGold()
    {
        Session s = new Session();
        UnityEngine.Random.seed = 1;
        s.Play().Do("click DataControl AddGold_1w" + "\n" + Walk("U1 R7 U1") + "frames 5");
        GambleControl gamble = s.Get<GambleControl>();
        Assert.True(gamble._gamble_dlg.activeSelf);
        // Before the first cycle: no discount and no gamble battle.
        Assert.False(gamble._discount_parent.activeSelf);
        int price = int.Parse(gamble._items[1]._cost.text);

        // Ten pieces for gold, dropped 0.1 s apart; buying closes the shop and the gambler's talk.
        s.Do("click GambleItemControl#1 OnClickBuy\nframes 35");
        Assert.Equal(1000000200 - price, DataControl.Instance.GetGold());
        Assert.Equal("0,1,2,3,4,5,6,7,8,9,10,11", Session.PrefText("slot_0_bag_state"));
        Assert.False(gamble._gamble_dlg.activeSelf);
        Assert.False(s.Get<ChatEventControl>()._chat_parent.activeInHierarchy);
        s.Clean();
    }

    [Fact]
    public void TheSpriteSpringTakesThreeOfferingsAndGivesAPet()
    {
        Session s = new Session();
        UnityEngine.Random.seed = 23;
        // This seed asks for three consumables (1, 9 and 5).
        s.Play().Do("click DataControl GetAllConsumeItem" + "\n" + Walk("U3 R7 U1") + "frames 5");
        SpriteSpringControl spring = s.Get<SpriteSpringControl>();
        Assert.True(spring._dlg.activeSelf);
        for (int i = 0; i < 3; i++)
            s.Do("click DropSpringItemControl#" + i + " OnClickChoose\nclick DropSpringItemControl#" + i + " OnClickThrow\nframes 65");
        // 3 x 34% fills it: new requests, the bar back at 0 and a pet on the map.
        Assert.False(spring._dlg.activeSelf);
        Assert.Equal(0, Session.Pref("slot_0_sprite_spring_progress"));
        Assert.Equal(0, BagControl.Instance.GetConsumeItemCount((ConsumeItem.ConsumeItemType)9));
        ItemDropControl pet = s.Get<ItemDropControl>(0);
        Assert.True(pet._pet_stars[1].activeSelf);

        s.Do("click ItemDropControl#0 OnClickPet");
        Assert.Single(PetManager.Instance.GetPetList());
        Assert.Equal(0, PetManager.Instance.GetCurPetIndex());
        Assert.Contains("\"pets\":[{", Session.PrefText("pet_state"));
        s.Clean();
    }

    // The bag's items (saved JSON) in slot order.
    static System.Collections.Generic.List<string> Bag()
    {
        System.Collections.Generic.List<string> items = new System.Collections.Generic.List<string>();
        foreach (string pos in Session.PrefText("slot_0_bag_state").Split(','))
            items.Add(Session.PrefText("slot_0_bag_item" + pos));
        return items;
    }

    static int Star(string item)
    {
        return int.Parse(System.Text.RegularExpressions.Regex.Match(item, "\"star\":(\\d+)").Groups[1].Value);
    }

    [Fact]
    public void ChestsHoldWhatTheirTypeSays()
    {
        Session s = new Session();
        UnityEngine.Random.seed = 1;
        s.Play();
        // Dropped chests open themselves after 2 s; returns what reached the bag.
        System.Func<System.Action, System.Collections.Generic.List<string>> open = drop =>
        {
            int before = Bag().Count;
            drop();
            s.Do("frames 65");
            return Bag().GetRange(before, Bag().Count - before);
        };
        // Battle chests: a piece of 3-4, 4-5 or 6-7 stars, and half the time an item.
        int[][] stars = { new[] { 3, 4 }, new[] { 4, 5 }, new[] { 6, 7 } };
        for (int type = 0; type < 3; type++)
        {
            var loot = open(() => MapControl.Instance.DropBattleChestToMap((eBattleChestType)type, Vector3.zero, 10));
            Assert.InRange(Star(loot[0]), stars[type][0], stars[type][1]);
            Assert.InRange(loot.Count, 1, 2);
        }
        // The yellow one: a pet, left on the map.
        open(() => MapControl.Instance.DropBattleChestToMap(eBattleChestType.Yellow, Vector3.zero, 10));
        Assert.Contains(Engine.FindComponents(typeof(ItemDropControl)), d => ((ItemDropControl)d)._pet_stars[1].activeSelf);

        // HanBing, first floor: one WeiLi gem (and half the time an item).
        var hanbing = open(() => MapControl.Instance.DropHanBingChestToMap(Vector3.zero));
        Assert.StartsWith("{\"type\":" + (int)ConsumeItem.ConsumeItemType.HanBingWeiLi + ",", hanbing[0]);
        // HongLian level 4: 4 / 2 + 1 pieces and a level-2 gem.
        var honglian = open(() => MapControl.Instance.DropHongLianChestToMap(Vector3.zero, 4));
        Assert.Equal(3, honglian.FindAll(i => i.Contains("\"itemtype\":1")).Count);
        Assert.Contains(honglian, i => System.Text.RegularExpressions.Regex.IsMatch(i, "^{\"type\":20[4-7],"));
        // The floor's item chest: two items and ten times a chest's gold, +-25%.
        UIControl.Instance._equip_or_item = false;
        int gold = DataControl.Instance.GetGold();
        var big = open(() => MapControl.Instance.DropBigChestToMap(Vector3.zero));
        Assert.Equal(2, big.FindAll(i => i.Contains("\"itemtype\":2")).Count);
        Assert.InRange(DataControl.Instance.GetGold() - gold, 5775, 9625);
        s.Clean();
    }
}

// The consumables (using each kind, the HongLian dungeon, the HanBing dungeon and its gems), played through the
// player; and ConsumeItemGenerator with the consumables' save and load through DataControl's bag.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using T = ConsumeItem.ConsumeItemType;

public class ItemTests
{
    // Walks from the start (1,1): onto the trap (2,7); next to the floor's enemy (1,4); into it (2,5); into a
    // dungeon's enemy (4,5); down the ladder (8,8).
    const string ToTrap = "key UpArrow 60\nframes 1\nkey RightArrow 10\nframes 1";
    const string NearEnemy = "key UpArrow 30\nframes 1";
    /// <summary>
    /// Unlike the other walks this one ends on 20 frames, and its test reads the battle's
    /// characters right after it.
    /// </summary>
    const string IntoEnemy = "key UpArrow 30\nframes 1\nkey RightArrow 10\nframes 1\nkey UpArrow 10\nframes 20";
    /// <summary>
    /// The route is (1,1) up three to (1,4), right three to (4,4), then up one to (4,5). It ends on
    /// a single frame because Fight checks at once that a battle is running.
    /// </summary>
    const string IntoDungeonEnemy = "key UpArrow 30\nframes 1\nkey RightArrow 30\nframes 1\nkey UpArrow 10\nframes 1";
    /// <summary>
    /// The route is seven tiles up and seven right, then 30 frames on the ladder. From a normal
    /// floor this lands on map index 1. On the last HongLian floor it ends the run instead.
    /// </summary>
    const string DownTheLadder = "key UpArrow 70\nframes 1\nkey RightArrow 70\nframes 30";

    [Fact]
    public void PotionsHealAndTheReviveStoneBringsEveryoneBackFull()
    {
        // One click of GetAllConsumeItem gives one of each consumable. The trap then takes hero 1
        // from 100 to 80 hp, so the potion has something to heal.
        Session s = Bag.Start().Do("click DataControl GetAllConsumeItem\n" + ToTrap);
        CharControl hero = DataControl.Instance._heros[1];
        Assert.Equal(80f, hero._charState._hp);
        s.Do(Bag.Use(T.AddHP));
        Assert.Equal(100f, hero._charState._hp);
        Assert.Equal("tip_recover_hp", Session.Tip());
        // No AddHP is left, so the single potion was spent. Using it also closes the bag page.
        Assert.Null(Bag.Consumable(T.AddHP));
        Assert.False(BagControl.Instance._bag_page.activeSelf);

        // Hp and mp are set directly so each potion's gain is measured from known values. AddHPMP
        // gives 20 to 70 hp and 0 to 15 mp. AddMP then adds another 15, from 15 to 30.
        hero.SetHp(20f);
        hero.SetMp(0f);
        s.Do(Bag.Use(T.AddHPMP));
        Assert.Equal(70f, hero._charState._hp);
        Assert.Equal(15f, hero._charState._mp);
        s.Do(Bag.Use(T.AddMP));
        Assert.Equal(30f, hero._charState._mp);

        // Hp 0 alone makes IsDead true. The revive stone brings the hero back at full hp, and
        // writes the dead flag and the hp straight to the slot's prefs under two keys, state and
        // level.
        hero.SetHp(0f);
        Assert.True(hero.IsDead());
        s.Do(Bag.Use(T.TiShenMuBei));
        Assert.False(hero.IsDead());
        Assert.Equal(100f, hero._charState._hp);
        Assert.Contains("\"isdead\":false", Session.PrefText("slot_0_hero1_state"));
        Assert.Contains("\"hp\":100", Session.PrefText("slot_0_hero1_level"));
        s.Clean();
    }

    [Fact]
    public void ThrownWeaponsWoundAndStunTheNearEnemiesWhenTheBattleStarts()
    {
        // The weapons are used before any battle, so their effects wait in the map enemy's
        // _hufuDeBuffer, keyed by name.
        Session s = Bag.Start().Do("click DataControl GetAllConsumeItem");
        MapEnemyControl enemy = MapControl.Instance.FindEnemys(1000f)[0];
        s.Do(Bag.Use(T.FeiDao));
        Assert.Equal(30f, enemy._hufuDeBuffer["Stun_SubHp"]._value);
        // The flying sword replaces the knife's wound; the hammer's stun is kept beside it.
        s.Do(Bag.Use(T.FeiJian));
        s.Do(Bag.Use(T.FeiChui));
        Assert.Equal(50f, enemy._hufuDeBuffer["Stun_SubHp"]._value);
        Assert.Equal(2f, enemy._hufuDeBuffer["Stun_SubHp"]._duration);
        Assert.Equal(5f, enemy._hufuDeBuffer["Stun"]._duration);

        // The contact starts a battle with two foes from the one map enemy. Every stored effect is
        // applied to each foe at the start, and the map enemy's dictionary is emptied.
        s.Do(IntoEnemy);
        CharControl[] foes = BattleControl.Instance._all_Chars_dic.Values.Where(c => !c.isPlayer()).ToArray();
        Assert.Equal(2, foes.Length);
        foreach (CharControl foe in foes)
        {
            // The comparison is to three decimal places, since hp is a float computed from Life.
            Assert.Equal(foe._charAttribute.Life * 0.5f, foe._charState._hp, 3);
            Assert.True(foe._bufferManager._battleBuffer.ContainsKey("BF_Stun"));
        }
        Assert.Empty(enemy._hufuDeBuffer);
        s.Clean();
    }

    [Fact]
    public void AmberTakesANearEnemysRewardAndThePumpkinLampBringsTheFloorBack()
    {
        // Two clicks give two ambers, so one can be wasted from out of reach and one still used.
        Session s = Bag.Start().Do("click DataControl GetAllConsumeItem\nclick DataControl GetAllConsumeItem");
        // From the start the enemy is out of reach: the amber is spent for nothing.
        s.Do(Bag.Use(T.HuPo));
        Assert.Equal(1, MapControl.Instance.GetEnemyCount());
        Assert.Equal(1, (int)Bag.Consumable(T.HuPo)._count);

        // The 30 frames let the kill and its drop land before the prefs are read.
        s.Do(NearEnemy).Do(Bag.Use(T.HuPo)).Do("frames 30");
        Assert.Equal(0, MapControl.Instance.GetEnemyCount());
        Assert.Equal("e_0_1", Session.PrefText("slot_0_enemy_killed"));
        // The enemy's fixed drop (GameBattle.EnemyDropEquipmentId) comes with it.
        Assert.Equal(1, Session.Pref("slot_0_dropede_0_1"));
        Assert.Contains(Bag.Gear(), e => e._descname.Contains("1001"));

        // The pumpkin lamp empties the killed list, which brings the enemy back. It also returns
        // the player to (100,100), the start tile (1,1) at 100 units a tile.
        s.Do(Bag.Use(T.NanGuaDeng)).Do("frames 30");
        Assert.Equal("", Session.PrefText("slot_0_enemy_killed"));
        Assert.Equal(1, MapControl.Instance.GetEnemyCount());
        Assert.Equal(new Vector3(100, 100, 0), PlayerControl.Instance._player.localPosition);
        s.Clean();
    }

    [Fact]
    public void TheLuckyBoxGivesTwoOrThreePiecesOfThreeStarsOrMore()
    {
        Session s = Bag.Start().Do("click DataControl GetAllConsumeItem");
        // A snapshot taken before the box is opened lets Except leave only the pieces the box
        // added.
        Equipment[] before = Bag.Gear().ToArray();
        s.Do(Bag.Use(T.XingYunLiHe)).Do("frames 30");
        Equipment[] won = Bag.Gear().Except(before).ToArray();
        Assert.InRange(won.Length, 2, 3);
        Assert.All(won, e => Assert.True((int)e._star >= 3 && (int)e._level == 1));
        Assert.Null(Bag.Consumable(T.XingYunLiHe));
        s.Clean();
    }

    [Fact]
    public void TheBuffItemsStartTheirMapBuffsAndTheBuffsAreSaved()
    {
        Session s = Bag.Start().Do("click DataControl GetAllConsumeItem");
        // Five items start six buffs, because the dragon wing brings both walking and battle
        // speed. None of them starts AddMoney.
        foreach (T item in new[] { T.YinShenDouPeng, T.ZhenShiZhiTong, T.TaLuoPai, T.XueShiZhiShu, T.LongZhiYi })
            s.Do(Bag.Use(item));
        eMapBuffType[] buffs = { eMapBuffType.Invisible, eMapBuffType.ShowTrap, eMapBuffType.AddLucky, eMapBuffType.AddExp,
            eMapBuffType.AddMoveSpeed, eMapBuffType.AddBattleSpeed };
        Assert.All(buffs, b => Assert.True(MapBuffManager.Instance.HasBuff(b)));
        Assert.False(MapBuffManager.Instance.HasBuff(eMapBuffType.AddMoney));
        Assert.True(MapControl.Instance.IsPlayerInvisible());
        // After the wait, each buff's remaining time is saved under slot_0_mapbuff_ plus its
        // type's number. Every one is still above zero and at most 120.
        s.Do("frames 460");
        Assert.All(buffs, b => Assert.InRange(Session.Pref("slot_0_mapbuff_" + (int)b), 1, 120));
        s.Clean();
    }

    [Fact]
    public void TheTransportScrollIsTakenOnlyWhenATargetIsChosen()
    {
        // Going down the ladder first puts the party on map index 1, so the scroll has an earlier
        // floor to go to.
        Session s = Bag.Start().Do(DownTheLadder).Do("click DataControl GetAllConsumeItem");
        Assert.Equal(1, MapControl.Instance._cur_map_index);
        SingleConsumeItemControl dlg = SingleConsumeItemControl.Instance;
        s.Do(Bag.Use(T.ChuanSongJuanZhou));
        Assert.True(dlg._transport_dlg.activeSelf);
        Assert.False(s.Get<TransportTargetControl>(1)._title.activeSelf);
        // Cancelling closes the dialog without spending the scroll: its count stays 1.
        s.Do("click SingleConsumeItemControl OnClickCancelTransport");
        Assert.Equal(1, (int)Bag.Consumable(T.ChuanSongJuanZhou)._count);

        // The handler named To1 leads to index 0. The player lands at (100,100), the start tile,
        // and the new index is saved.
        s.Do(Bag.Use(T.ChuanSongJuanZhou)).Do("click SingleConsumeItemControl OnClickTransportTo1\nframes 30");
        Assert.False(dlg._transport_dlg.activeSelf);
        Assert.Null(Bag.Consumable(T.ChuanSongJuanZhou));
        Assert.Equal(0, MapControl.Instance._cur_map_index);
        Assert.Equal(0, Session.Pref("slot_0_cur_map_index"));
        Assert.Equal(new Vector3(100, 100, 0), PlayerControl.Instance._player.localPosition);
        s.Clean();
    }

    [Fact]
    public void InTheDungeonsOnlyTheListedItemsCanBeUsed()
    {
        Session s = Bag.Start().Do("click DataControl GetAllConsumeItem");
        s.Do(Bag.Use(T.HongLian)).Do("click SingleConsumeItemControl OnClickHongLian\nframes 30");
        Assert.Equal(eMapType.HongLian, MapControl.Instance._cur_map_type);

        // In HongLian the AddHP dialog already shows its cannot-use tip. Pressing use anyway only
        // raises a tip and leaves the count at 1.
        s.Do("click BagControl OnTouchBag\nclick " + Bag.Icon(Bag.Consumable(T.AddHP)) + " OnClickItem");
        Assert.True(SingleConsumeItemControl.Instance._cannot_use_tip.activeSelf);
        s.Do("click SingleConsumeItemControl OnClickUse");
        Assert.Equal("tip_honglian_cant_useitem", Session.Tip());
        Assert.Equal(1, (int)Bag.Consumable(T.AddHP)._count);

        // TaLuoPai is one of the allowed items: its buff starts and the item is spent.
        s.Do(Bag.Use(T.TaLuoPai));
        Assert.True(MapBuffManager.Instance.HasBuff(eMapBuffType.AddLucky));
        Assert.Null(Bag.Consumable(T.TaLuoPai));
        s.Clean();
    }

    [Fact]
    public void HongLianEnterFightAndAbortForTheChest()
    {
        // Geared gives hero 1 gear and turns on auto battle, so Fight can win without input.
        Session s = Geared(Bag.Start().Do("click DataControl GetAllConsumeItem"));
        // Cancelling the entry dialog keeps the item; only the confirm button spends it.
        s.Do(Bag.Use(T.HongLian)).Do("click SingleConsumeItemControl OnClickCancelHongLian");
        Assert.Equal(1, (int)Bag.Consumable(T.HongLian)._count);
        s.Do(Bag.Use(T.HongLian)).Do("click SingleConsumeItemControl OnClickHongLian\nframes 30");
        Assert.Null(Bag.Consumable(T.HongLian));
        Assert.Equal(eMapType.HongLian, MapControl.Instance._cur_map_type);
        Assert.Equal((int)eMapType.HongLian, Session.Pref("slot_0_current_map_type"));
        HongLianRewardControl reward = UIControl.Instance._honglian_map_chest_tip;
        Assert.True(reward.gameObject.activeSelf);
        Assert.Equal("0/4", reward._progress_lb.text);

        // The dragon wing (battle and walking speed) is one of the items the dungeon allows.
        s.Do(Bag.Use(T.LongZhiYi));
        // Fight wins the battle. One win moves the chest progress to 1/4 and saves it.
        Fight(s.Do("key UpArrow 20\nframes 1\nkey RightArrow 20\nframes 1\nkey UpArrow 10\nframes 1"));
        Assert.Equal("1/4", reward._progress_lb.text);
        Assert.Equal(1, Session.Pref("slot_0_cur_honglian_reward_progress"));

        s.Do("click UIControl OnClickHongLianAbort");
        Assert.Equal("ui_level1", UIControl.Instance._honglian_abort_chest_lv.text);
        // Confirming the abort returns to normal maps after 100 frames. The map type and the
        // progress are both reset to 0 in the prefs, and the chest goes to the bag.
        s.Do("click UIControl OnClickHongLianAbortOK\nframes 100");
        Assert.Equal(eMapType.NormalMaps, MapControl.Instance._cur_map_type);
        Assert.Equal(0, Session.Pref("slot_0_current_map_type"));
        Assert.Equal(0, Session.Pref("slot_0_cur_honglian_reward_progress"));
        // The chest's level is the floors reached, at most the reward level: floor 1, level 1.
        Assert.Equal(1, (int)Bag.Consumable(T.HongLianChest)._count);
        s.Clean();
    }

    [Fact]
    public void TheFreeEntriesOpenOncePerDayAndTheLastHongLianFloorEndsTheRun()
    {
        // Floor 50 (the transport NPC) is deep enough for both; the panels show at the first server time (10 s).
        Session s = Bag.Start().Do("key UpArrow 10\nframes 1\nkey RightArrow 50\nframes 1\nkey UpArrow 10\nframes 5\n" +
            "click ChatEventControl OnClickNext\nframes 340");
        UIControl ui = UIControl.Instance;
        s.Do("click UIControl OnClickFreeHongLian\nclick UIControl OnClickEnterFreeHongLian\nframes 30");
        Assert.Equal(eMapType.HongLian, MapControl.Instance._cur_map_type);
        Assert.False(ui._free_hl_panel.activeSelf);
        // The day of the free entry goes under a key with no slot prefix. It must be positive, and
        // the HanBing entry later stores the same value.
        int today = Session.Pref("last_freehl");
        Assert.True(today > 0);
        // A second dungeon can't be entered from inside one: a tip is raised and the map type
        // stays HongLian.
        s.Do("click UIControl OnClickFreeHanBing\nclick UIControl OnClickEnterFreeHanBing");
        Assert.Equal("tip_already_in_fb", Session.Tip());
        Assert.Equal(eMapType.HongLian, MapControl.Instance._cur_map_type);

        // Past the last floor the run is won: the end dialog offers only OK.
        s.Do(DownTheLadder);
        Assert.True(ui._honglian_abort_dlg.activeSelf);
        Assert.Equal("ui_honglian_win_desc", ui._honglian_abort_desc.text);
        Assert.False(ui._honglian_abort_cancel_btn.activeSelf);
        s.Do("click UIControl OnClickHongLianAbortOK\nframes 160");
        // After OK and 160 frames, the party is back on normal map index 49, where it entered,
        // with one chest.
        Assert.Equal(49, MapControl.Instance._cur_map_index);
        Assert.Equal(1, (int)Bag.Consumable(T.HongLianChest)._count);

        // The free HongLian entry is spent for the day and is refused. HanBing's free entry is
        // still unused, so it opens.
        s.Do("click UIControl OnClickEnterFreeHongLian");
        Assert.Equal("tip_cannot_enter_free_hl", Session.Tip());
        Assert.Equal(eMapType.NormalMaps, MapControl.Instance._cur_map_type);
        s.Do("click UIControl OnClickFreeHanBing\nclick UIControl OnClickEnterFreeHanBing\nframes 30");
        Assert.Equal(eMapType.HanBing, MapControl.Instance._cur_map_type);
        Assert.Equal(today, Session.Pref("last_freehb"));
        s.Clean();
    }

    [Fact]
    public void HanBingEnterClearForItsGemAndLeave()
    {
        Session s = Geared(Bag.Start().Do("click DataControl GetAllConsumeItem"));
        s.Do(Bag.Use(T.HanBing)).Do("click SingleConsumeItemControl OnClickHanBing\nframes 30");
        Assert.Equal(eMapType.HanBing, MapControl.Instance._cur_map_type);
        Assert.Null(Bag.Consumable(T.HanBing));
        Assert.Equal(0, Session.Pref("slot_0_hero_awaken_unlocked", 0));

        // After the win, 60 more frames let the floor's chest drop and open itself.
        Fight(s.Do(IntoDungeonEnemy)).Do("frames 60");
        // The cleared floor's chest: one HanBing gem on the first floor, and awakening is unlocked.
        Assert.Equal(1, (int)Bag.Consumable(T.HanBingWeiLi)._count);
        Assert.Equal(1, Session.Pref("slot_0_hero_awaken_unlocked"));

        // Leaving returns to map index 0, the floor the dungeon was entered from, and closes the
        // abort dialog.
        s.Do("click UIControl OnClickHanBingAbort\nclick UIControl OnClickHanBingAbortOK\nframes 30");
        Assert.Equal(eMapType.NormalMaps, MapControl.Instance._cur_map_type);
        Assert.Equal(0, MapControl.Instance._cur_map_index);
        Assert.False(UIControl.Instance._hanbing_abort_dlg.activeSelf);
        s.Clean();
    }

    [Fact]
    public void FourHanBingGemsMakeOneOfTheNextTier()
    {
        // GetHanBingZhiXin starts each tier at 8 gems. One combine takes four WeiLi and adds one
        // JingHua: 8 - 4 = 4 and 8 + 1 = 9.
        Session s = Bag.Start().Do("click DataControl GetHanBingZhiXin\nclick BagControl OnTouchBag");
        ConsumeItem weili = Bag.Consumable(T.HanBingWeiLi);
        SingleConsumeItemControl dlg = SingleConsumeItemControl.Instance;
        s.Do("click " + Bag.Icon(weili) + " OnClickItem");
        Assert.True(dlg._btn_combine.activeSelf);
        Assert.False(dlg._btn_use.activeSelf);
        s.Do("click SingleConsumeItemControl OnClickCombineBanBing");
        Assert.Equal(4, (int)weili._count);
        Assert.Equal(9, (int)Bag.Consumable(T.HanBingJingHua)._count);
        Assert.Equal("ui_consume_item_count4", dlg._count_info.text);
        // The second combine takes the last four WeiLi, 4 - 4 = 0. The item leaves the bag, the
        // dialog closes, and the JingHua's count of 10 is saved.
        s.Do("click SingleConsumeItemControl OnClickCombineBanBing");
        Assert.Null(Bag.Consumable(T.HanBingWeiLi));
        Assert.False(dlg._single_item_show_dlg.activeSelf);
        Assert.Contains("\"count\":10", Session.PrefText("slot_0_bag_item" + 3));

        // Fewer than four: nothing changes. The top tier has nothing to become.
        ConsumeItem jingcui = Bag.Consumable(T.HanBingJingCui);
        // The count is set directly to 3 to test combining below four. Afterwards the next tier,
        // ZhiXin, still holds its 8.
        jingcui._count = 3;
        s.Do("click " + Bag.Icon(jingcui) + " OnClickItem\nclick SingleConsumeItemControl OnClickCombineBanBing");
        Assert.Equal("tip_not_enough_count", Session.Tip());
        Assert.Equal(3, (int)jingcui._count);
        Assert.Equal(8, (int)Bag.Consumable(T.HanBingZhiXin)._count);
        // ZhiXin is the top tier, so its dialog offers only the cannot-combine button.
        s.Do("click " + Bag.Icon(Bag.Consumable(T.HanBingZhiXin)) + " OnClickItem");
        Assert.True(dlg._btn_cannot_combine.activeSelf);
        Assert.False(dlg._btn_combine.activeSelf);
        s.Clean();
    }

    [Fact]
    public void ConsumablesComeBackFromTheSaveWithTheirCountsAndChestLevels()
    {
        // Both sessions share this file, so the second reads what the first saved on quit. The
        // finally block deletes it even when an assertion fails.
        string file = Path.GetTempFileName();
        try
        {
            // The fixed seed keeps the random parts of the first game the same on every run.
            UnityEngine.Random.seed = 1;
            // Two clicks of GetAllConsumeItem give two of each item. GetHonglianChest adds chests,
            // one per level.
            Session first = new Session(file).Play().Do("click DataControl GetAllConsumeItem\nclick DataControl GetAllConsumeItem\nclick DataControl GetHonglianChest");
            Assert.Equal("{\"type\":0,\"count\":2,\"itemtype\":2}", Session.PrefText("slot_0_bag_item2"));
            first.Do("quit");
            Session s = new Session(file).Play();
            ConsumeItem[] items = Bag.Items().OfType<ConsumeItem>().ToArray();
            // The loop covers each type from AddHP up to, but not including, the
            // ConsumeItemTypeCount sentinel.
            for (T t = T.AddHP; t < T.ConsumeItemTypeCount; t++)
                Assert.Equal(2, (int)Bag.Consumable(t)._count);
            // Chests keep their level and never stack: one item each for levels 0 to 16.
            Assert.Equal(Enumerable.Range(0, 17), items.Where(c => c._type == T.HongLianChest).Select(c => (int)c._count).OrderBy(n => n));
            // Items restored from the save are not marked as new.
            Assert.All(items, c => Assert.False(c._isnew));
            Assert.Equal("consume_item_name_xingyunlihe", Bag.Consumable(T.XingYunLiHe)._descname);
            Assert.Equal(37, BagControl.Instance.GetItems().Count);
            s.Clean();
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public void RandomItemsComeByPriceStep()
    {
        ConsumeItemGenerator gen = ConsumeItemGenerator.GetInstance();
        // Heroes far above the map get the cheapest items, heroes at its level the dearest ones.
        Assert.Equal(500, gen.GeneratorByDeltaLevel(15)._price);
        Assert.Equal(1000, gen.GeneratorByDeltaLevel(10)._price);
        Assert.Equal(1500, gen.GeneratorByDeltaLevel(5)._price);
        Assert.Equal(2000, gen.GeneratorByDeltaLevel(-3)._price);
    }

    // Gear for hero 1 in every slot the bag has a piece for (5-star, level 1), and auto battle on.
    static Session Geared(Session s)
    {
        s.Do("click DataControl Get5StarEquip\nclick TeamInfoControl OnTouchTeam");
        // There are eight slots, EquipSlot0 to EquipSlot7. The select dialog opens only when the
        // bag holds a piece for that slot, and then the entry at index 1 of its list is chosen.
        for (int i = 0; i < 8; i++)
        {
            s.Do("click TeamInfoControl OnClickEquipmentSlot EquipSlot" + i);
            if (TeamInfoControl.Instance._equipment_select_dlg.activeSelf)
                s.Do("click EquipmentItemControl#1 OnClickSelect");
        }
        return s.Do("click TeamInfoControl OnTouchTeamClose\nclick BattleControl OnClickAutoBattle");
    }

    // Runs the battle to its end, then the win's rewards.
    static Session Fight(Session s)
    {
        // Fight must be called with a battle already running; it does not start one.
        Assert.True(BattleControl.Instance.InBattle());
        // It waits at most 60 times 30 frames, 1800 in all, and stops early once the battle ends.
        // It then checks that hero 1 survived and gives 30 frames for the rewards.
        for (int i = 0; i < 60 && BattleControl.Instance.InBattle(); i++)
            s.Do("frames 30");
        Assert.False(BattleControl.Instance.InBattle());
        Assert.False(DataControl.Instance._heros[1].IsDead());
        return s.Do("frames 30");
    }
}

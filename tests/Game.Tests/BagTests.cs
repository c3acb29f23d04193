// The bag and the equipment jobs (the bag, equipping, forging, sockets and gems), played through the player, and the
// rules they rest on: sell prices and forge costs and ratios.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Most tests start a seeded new game and drive it with Session.Do scripts of "click Component[#n]
/// Method [arg]" lines. They then check the controls, the bag and the prefs saved under slot_0_
/// keys, and finish with Clean.
/// </summary>
public class BagTests
{
    [Fact]
    public void TheBagPagesSellsLocksBatchSellsAndSorts()
    {
        // After Get5StarEquip the bag spans seven pages; one NextBag shows page 2 and moves the
        // grid's parent to y 500.
        Session s = Bag.Start().Do("click DataControl Get5StarEquip\nclick BagControl OnTouchBag\nclick BagControl NextBag");
        BagControl bag = BagControl.Instance;
        Assert.Equal("2/7", bag._bag_page_info.text);
        Assert.Equal(500f, bag._item_parent.localPosition.y);
        // From page 2 the first PreBag goes to page 1 and the second leaves it there, so the label
        // still reads 1/7.
        s.Do("click BagControl PreBag\nclick BagControl PreBag");
        Assert.Equal("1/7", bag._bag_page_info.text);

        List<Equipment> fives = Bag.Gear().Where(e => (int)e._star == 5).ToList();
        Equipment kept = fives[0];
        // A locked piece refuses the sale: it stays in the bag, the locked tip shows, and its
        // saved record at its bag position carries "locked":1.
        s.Do("click " + Bag.Icon(kept) + " OnClickItem\nclick EquipmentItemControl OnClickLocked\nclick EquipmentItemControl OnClickSell");
        Assert.Contains(kept, Bag.Items());
        Assert.Equal("tip_item_locked", Session.Tip());
        Assert.Contains("\"locked\":1", Session.PrefText("slot_0_bag_item" + bag.GetEquipmentPos(kept)));

        // The position is taken before the sale because the saved key for it is checked once the
        // piece has gone.
        int sold_pos = bag.GetEquipmentPos(fives[1]);
        s.Do("click SingleItemShowControl OnClickClose\nclick " + Bag.Icon(fives[1]) + " OnClickItem");
        // The price label is read before selling; the new game starts with no material, so the
        // saved material afterwards must equal that "+N" price.
        string price = s.Get<EquipmentItemControl>()._sell_price.text;
        s.Do("click EquipmentItemControl OnClickSell");
        Assert.Equal("+" + Session.Pref("slot_0_material"), price);
        Assert.Null(Session.PrefText("slot_0_bag_item" + sold_pos));

        // Worth is summed before the batch sale: the remaining five-stars' sell values plus the
        // material already held. The locked one and the one already sold are left out.
        int worth = fives.Skip(2).Sum(e => Economicystem.GetEquipmentSellMaterial(e)) + Session.Pref("slot_0_material");
        s.Do("click BagControl OnOpenBatSell\nclick BagControl OnClickSellAllStar5");
        Assert.False(bag._bat_sell_btns.activeSelf);
        Assert.Equal(worth, DataControl.Instance.GetMaterial());
        // The batch sale closes its buttons and leaves three items, the locked five-star among
        // them.
        Assert.Equal(3, bag.GetItems().Count);

        // Sorting moves the locked five-star into cell (0,0), and the saved bag state becomes
        // "0,1,2".
        s.Do("click BagControl OnClickSortBag");
        Assert.Same(kept, bag.GetItems()[new Vector2(0, 0)].GetItem());
        Assert.Equal("0,1,2", Session.PrefText("slot_0_bag_state"));
        s.Clean();
    }

    [Fact]
    public void EquippingSwappingDroppingAndTheSecondSet()
    {
        // Equip, from an item in the bag, opens the hero screen at the first hero.
        Session s = Bag.Start().Do("click DataControl Get5StarEquip\nclick BagControl OnTouchBag\nclick BagItemControl#0 OnClickItem\n" +
            "click EquipmentItemControl OnClickEquip");
        // Hero index 1 is the one the hero screen opens on, as the hero_name_1 label confirms.
        CharControl hero = DataControl.Instance._heros[1];
        TeamInfoControl team = TeamInfoControl.Instance;
        Assert.False(BagControl.Instance._bag_page.activeSelf);
        Assert.False(SingleItemShowControl.Instance._single_item_show_dlg.activeSelf);
        Assert.True(team._teaminfo_dlg.activeSelf);
        Assert.Equal("hero_name_1", team._name.text);
        // EquipmentItemControl #0 is the item dialog; the picker's offers start at #1, so #1 is
        // the first offer.
        s.Do("click TeamInfoControl OnClickEquipmentSlot EquipSlot2");
        Assert.True(team._equipment_select_dlg.activeSelf);
        Equipment first = s.Get<EquipmentItemControl>(1).GetCurEquipment();
        int bag_count = BagControl.Instance.GetItems().Count;
        s.Do("click EquipmentItemControl#1 OnClickSelect");
        // Selecting fills slot 2, takes the piece out of the bag (one item fewer) and saves it
        // under the hero's equip_2 key.
        Assert.Same(first, hero._charState.GetCurrentEquipments()[2]);
        Assert.DoesNotContain(first, Bag.Items());
        Assert.Equal(bag_count - 1, BagControl.Instance.GetItems().Count);
        Assert.NotNull(Session.PrefText("slot_0_hero1_equip_2"));
        // The hero screen shows the hero's gear score with no decimals.
        Assert.Equal(hero._charAttribute.Gs.ToString("f0"), team._gs.text);

        // An occupied slot opens the item; Change picks another and the first goes back to the bag.
        s.Do("click TeamInfoControl OnClickEquipmentSlot EquipSlot2\nclick EquipmentItemControl#0 OnClickChange");
        Equipment second = s.Get<EquipmentItemControl>(1).GetCurEquipment();
        s.Do("click EquipmentItemControl#1 OnClickSelect");
        Assert.Same(second, hero._charState.GetCurrentEquipments()[2]);
        Assert.Contains(first, Bag.Items());

        // The second set starts empty and keeps its own pieces.
        s.Do("click TeamInfoControl SelectEquips1");
        // Switching to set 1 saves the set index and shows an empty set.
        Assert.Equal(1, Session.Pref("slot_0_hero1_equipsindex"));
        Assert.Empty(hero._charState.GetCurrentEquipments());
        s.Do("click TeamInfoControl OnClickEquipmentSlot EquipSlot2\nclick EquipmentItemControl#1 OnClickSelect");
        // Pieces in set 1 are saved under "equip1_" keys, apart from set 0's "equip_" keys.
        Assert.NotNull(Session.PrefText("slot_0_hero1_equip1_2"));
        s.Do("click TeamInfoControl SelectEquips0");
        // Back on set 0, slot 2 still holds the second piece, so the sets do not share slots.
        Assert.Same(second, hero._charState.GetCurrentEquipments()[2]);

        // Drop empties the slot; the piece lands on the map, which puts it in the bag.
        s.Do("click TeamInfoControl OnClickEquipmentSlot EquipSlot2\nclick EquipmentItemControl#0 OnClickDrop");
        // Drop removes slot 2 and its saved key, and the piece ends up back in the bag.
        Assert.False(hero._charState.GetCurrentEquipments().ContainsKey(2));
        Assert.Null(Session.PrefText("slot_0_hero1_equip_2"));
        Assert.Contains(second, Bag.Items());
        s.Clean();
    }

    [Fact]
    public void ForgingChargesGoldAndMaterialAndStopsAtTen()
    {
        Session s = Bag.Start().Do("click BagControl OnTouchBag");
        Equipment pike = (Equipment)BagControl.Instance.GetItems()[new Vector2(0, 0)].GetItem();
        s.Do("click " + Bag.Icon(pike) + " OnClickItem");
        EquipmentItemControl dlg = s.Get<EquipmentItemControl>();
        // The starting pike's first forge costs 8 material and 800 gold.
        Assert.Equal("8", dlg._forge_cost_material.text);
        Assert.Equal("800", dlg._forge_cost_coin.text);
        s.Do("click EquipmentItemControl OnClickLevelUp");
        // The new game has no material, so the forge is refused with a tip, and the level and the
        // 200 starting gold stay as they were.
        Assert.Equal("tip_no_material", Session.Tip());
        Assert.Equal(0, (int)pike._forgeLevel);
        Assert.Equal(200, DataControl.Instance.GetGold());

        // AddGold_1w funds the rest of the test; the sums at its end imply 1000000200 gold and
        // 10000000 material just after it.
        s.Do("click DataControl AddGold_1w\nclick EquipmentItemControl OnClickLevelUp");
        Assert.Equal(1, (int)pike._forgeLevel);
        // A forge locks the piece, updates the dialog and the bag icon's label, and rewrites the
        // piece's saved record.
        Assert.True(pike._locked);
        Assert.Equal("+1", dlg._cur_forge_lv.text);
        Assert.Equal("1[ff8822](1)", s.Get<BagItemControl>()._lv.text);
        Assert.Contains("\"forgeLevel\":1", Session.PrefText("slot_0_bag_item0"));
        // Ten more clicks lift the level from 1 to 10 with nine of them; the last click, at level
        // 10, charges nothing.
        for (int i = 0; i < 10; i++)
            s.Do("click EquipmentItemControl OnClickLevelUp");
        Assert.Equal(10, (int)pike._forgeLevel);
        Assert.Equal("+10 (max)", dlg._cur_forge_lv.text);
        // Levels 0..9 cost 8 * 2^level material and 100 times that in gold.
        Assert.Equal(10000000 - 8 * 1023, DataControl.Instance.GetMaterial());
        Assert.Equal(1000000200 - 800 * 1023, DataControl.Instance.GetGold());
        s.Clean();
    }

    [Fact]
    public void ForgingWornGearSavesItOnTheHero()
    {
        // The five-star weapon goes into the weapon slot 6 of hero 1 and is then forged from its
        // worn-item dialog.
        Session s = Bag.Start().Do("click DataControl AddGold_1w\nclick DataControl Get5StarEquip\nclick TeamInfoControl OnTouchTeam\n" +
            "click TeamInfoControl OnClickEquipmentSlot EquipSlot6\nclick EquipmentItemControl#1 OnClickSelect\n" +
            "click TeamInfoControl OnClickEquipmentSlot EquipSlot6\nclick EquipmentItemControl#0 OnClickLevelUp");
        Equipment weapon = DataControl.Instance._heros[1]._charState.GetCurrentEquipments()[6];
        Assert.Equal(1, (int)weapon._forgeLevel);
        // A worn piece's forge level is saved under the hero's equip key, and the piece has no bag
        // position (-1).
        Assert.Contains("\"forgeLevel\":1", Session.PrefText("slot_0_hero1_equip_6"));
        Assert.Equal(-1, BagControl.Instance.GetEquipmentPos(weapon));
        s.Clean();
    }

    [Fact]
    public void ForgeRatiosGrowTheMandatoryAttributesToDoubleAtTen()
    {
        Bag.Start();
        Equipment sword = EquipmentGenerator.Instance.GeneratorWithTypeStar(1, 1, Equipment.EquipmentType.Weapon_Sword, false);
        // Damage multiplier per forge level 0..10; level 10 doubles the base damage.
        float[] ratios = { 1f, 1.05f, 1.11f, 1.18f, 1.26f, 1.35f, 1.45f, 1.56f, 1.68f, 1.81f, 2f };
        float base_damage = Damage(sword);
        // Forge is called eleven times, so the last call happens at level 10; the level stays 10,
        // as checked after the loop.
        for (int level = 0; level <= 10; level++)
        {
            // The comparison is to 3 decimal places, because the ratios multiply float damage.
            Assert.Equal(base_damage * ratios[level], Damage(sword), 3);
            // At every level the forge material is 4 times the sell material and the forge gold
            // 100 times the forge material, so both costs follow the sell price up.
            Assert.Equal(Economicystem.GetEquipmentSellMaterial(sword) * 4, Economicystem.GetEquipmentForgeMaterial(sword));
            Assert.Equal(Economicystem.GetEquipmentForgeMaterial(sword) * 100, Economicystem.GetEquipmentForgeGold(sword));
            EquipmentGenerator.Instance.Forge(sword);
        }
        Assert.Equal(10, (int)sword._forgeLevel);
    }

    static float Damage(Equipment e)
    {
        // A fresh attribute set with no owner and no buffs takes only the piece in slot 6, so
        // _damage comes from that piece alone.
        CharAttribute attr = new CharAttribute(null, new Dictionary<string, BattleBuffer>(), new Dictionary<string, BattleBuffer>());
        EquipmentGenerator.Instance.CalculationBasicAttribute(new Dictionary<int, Equipment> { { 6, e } }, attr);
        return attr._damage;
    }

    [Fact]
    public void SellPricesGoByLevelStarQualityForgeAndKind()
    {
        Bag.Start();
        EquipmentGenerator gen = EquipmentGenerator.Instance;
        // level 10 x star 3 x (quality 0 + 1) = 30: weapons keep it all, rings and necklaces half, armour a quarter.
        Assert.Equal(30, Economicystem.GetEquipmentSellMaterial(gen.GeneratorWithTypeStar(10, 3, Equipment.EquipmentType.Weapon_Bow, false)));
        Assert.Equal(15, Economicystem.GetEquipmentSellMaterial(gen.GeneratorWithTypeStar(10, 3, Equipment.EquipmentType.Ring, false)));
        // 30 / 4 = 7.5 gives 7, so the quarter share is rounded down.
        Assert.Equal(7, Economicystem.GetEquipmentSellMaterial(gen.GeneratorWithTypeStar(10, 3, Equipment.EquipmentType.Head, false)));
        // A boot at level 1, star 1 and quality 0 gives 1 x 1 x 1 = 1.
        Assert.Equal(1, Economicystem.GetEquipmentSellMaterial(gen.GeneratorWithTypeStar(1, 1, Equipment.EquipmentType.Foot, false)));
        Equipment excellent = gen.GeneratorWithTypeStar(10, 3, Equipment.EquipmentType.Weapon_Bow, false);
        excellent._quality = Equipment.EquipmentQuality.Excellent;
        excellent._forgeLevel = 2;
        // With quality raised to Excellent and forge level 2, the same bow is expected to sell for
        // 30 x 2 x 4 = 240.
        Assert.Equal(30 * 2 * 4, Economicystem.GetEquipmentSellMaterial(excellent));
    }

    [Fact]
    public void ConsumablesSellForGoldAndTheLowestBatchSellTakesOneAndTwoStars()
    {
        Session s = Bag.Start().Do("click DataControl GetAllConsumeItem\nclick DataControl GetAllConsumeItem\nclick BagControl OnTouchBag");
        ConsumeItem potions = Bag.Consumable(ConsumeItem.ConsumeItemType.AddHP);
        // Two GetAllConsumeItem calls stack into one bag item with a count of 2.
        Assert.Equal(2, (int)potions._count);
        s.Do("click " + Bag.Icon(potions) + " OnClickItem");
        Assert.Equal("1000", s.Get<SingleConsumeItemControl>()._sell_price.text);
        s.Do("click SingleConsumeItemControl OnClickSell");
        // Gold goes from the starting 200 to 1200, and the stack of two leaves the bag in a single
        // sale.
        Assert.Equal(1200, DataControl.Instance.GetGold());
        Assert.DoesNotContain(potions, Bag.Items());

        // The two 2-star starting weapons: star 3 leaves them, star 1 takes them (2 material each); consumables stay.
        s.Do("click BagControl OnClickSellAllStar3");
        // The star-3 batch sale leaves the two 2-star starting weapons alone.
        Assert.Equal(2, Bag.Gear().Count);
        s.Do("click BagControl OnClickSellAllStar1");
        Assert.Empty(Bag.Gear());
        Assert.Equal(4, DataControl.Instance.GetMaterial());
        // The star-1 batch sale takes both weapons for 2 material each, leaving 17 bag items, all
        // consumables.
        Assert.Equal(17, BagControl.Instance.GetItems().Count);
        s.Clean();
    }

    [Fact]
    public void TheWeaponPickerOffersTheHerosKindsAndRefusesGearAboveHisLevel()
    {
        Session s = Bag.Start();
        // A level 1 gun and a level 5 sword are added, both of kinds hero 1 can use, to test the
        // level check.
        BagControl.Instance.AddItem(EquipmentGenerator.Instance.GeneratorWithTypeStar(1, 3, Equipment.EquipmentType.Weapon_Gun, false), -1, false);
        BagControl.Instance.AddItem(EquipmentGenerator.Instance.GeneratorWithTypeStar(5, 3, Equipment.EquipmentType.Weapon_Sword, false), -1, false);
        s.Do("click TeamInfoControl OnTouchTeam\nclick TeamInfoControl OnClickEquipmentSlot EquipSlot6");
        // Hero 1 takes daggers (swords) and guns: not the starting pike and staff.
        List<EquipmentItemControl> offered = Enumerable.Range(1, 2).Select(i => s.Get<EquipmentItemControl>(i)).ToList();
        // Only offers #1 and #2 exist; asking for #3 throws, so the bag's other weapons are not
        // offered.
        Assert.Throws<System.ArgumentException>(() => s.Get<EquipmentItemControl>(3));
        EquipmentItemControl gun = offered.Single(c => c.GetCurEquipment()._type == Equipment.EquipmentType.Weapon_Gun);
        EquipmentItemControl sword = offered.Single(c => c.GetCurEquipment()._type == Equipment.EquipmentType.Weapon_Sword);
        Assert.True(gun._btn_select.GetComponent<UIButton>().isEnabled);
        // The sword's Select button is disabled, and its label gives the invalid-level text.
        Assert.False(sword._btn_select.GetComponent<UIButton>().isEnabled);
        Assert.Equal("ui_invalid_equipment_lv", sword._btn_select.GetComponentInChildren<UILabel>().text);

        // No ring in the bag: the picker stays shut.
        s.Do("click TeamInfoControl HideSelectEquipmentDlg\nclick TeamInfoControl OnClickEquipmentSlot EquipSlot4");
        // With no ring in the bag, the ring slot's picker does not open, and a tip says so.
        Assert.False(TeamInfoControl.Instance._equipment_select_dlg.activeSelf);
        Assert.Equal("tip_no_equip", Session.Tip());
        s.Clean();
    }

    [Fact]
    public void ASocketTakesAPunchAndAGemTakesItsPlace()
    {
        Session s = Bag.Start().Do("click DataControl GetDaKongQi\nclick DataControl GetAllGem\nclick BagControl OnTouchBag");
        Equipment pike = (Equipment)BagControl.Instance.GetItems()[new Vector2(0, 0)].GetItem();
        s.Do("click " + Bag.Icon(pike) + " OnClickItem");
        EquipmentItemControl dlg = s.Get<EquipmentItemControl>();
        Assert.True(dlg._openslot_btn.activeSelf);
        // The socket button shows the 51 punches held after GetDaKongQi.
        Assert.Equal("(51)", dlg._openslot_itemcount.text);

        s.Do("click EquipmentItemControl OnClickOpenSlot\nclick SingleItemShowControl OnClickConfirmOpenSlot");
        // Opening a socket uses one punch (51 to 50), adds an empty socket stored as 0, locks the
        // pike and hides the socket button.
        Assert.Equal(new List<int> { 0 }, pike._slot_list);
        Assert.True(pike._locked);
        Assert.Equal(50, BagControl.Instance.GetDaKongQiCount());
        Assert.Equal("ui_empty_slot", dlg._slot_desc.text);
        Assert.False(dlg._openslot_btn.activeSelf);

        s.Do("click EquipmentItemControl OnClickSlot");
        SingleItemShowControl show = SingleItemShowControl.Instance;
        Assert.False(show._no_gem_tip.activeSelf);
        // The yellow gem's entry is searched for among choosers #1 to #20.
        ChooseGemControl yellow = Enumerable.Range(1, 20).Select(i => s.Get<ChooseGemControl>(i))
            .Single(c => c._gem._type == ConsumeItem.ConsumeItemType.GemYellow1);
        s.Do("click " + Bag.Spec(yellow) + " OnClickChoose\nclick SingleItemShowControl OnClickConfirmChooseGem");
        // The socket now holds the gem's type value, one gem leaves its stack, the socket text
        // names the gem and the chooser closes.
        Assert.Equal((int)ConsumeItem.ConsumeItemType.GemYellow1, pike._slot_list[0]);
        Assert.Equal(49, (int)Bag.Consumable(ConsumeItem.ConsumeItemType.GemYellow1)._count);
        Assert.Equal("consume_item_name_gemyellow1", dlg._slot_desc.text);
        Assert.False(show._slot_select_dlg.activeSelf);
        // The saved record stores the socket as the same number the slot list holds.
        Assert.Contains("\"slots\":[202]", Session.PrefText("slot_0_bag_item0"));
        s.Clean();
    }

    [Fact]
    public void WithoutPunchesOrGemsNothingIsSocketed()
    {
        Session s = Bag.Start().Do("click BagControl OnTouchBag");
        Equipment pike = (Equipment)BagControl.Instance.GetItems()[new Vector2(0, 0)].GetItem();
        s.Do("click " + Bag.Icon(pike) + " OnClickItem");
        // With no punches the socket button is hidden; calling its handlers anyway opens nothing
        // and gives the not-enough tip.
        Assert.False(s.Get<EquipmentItemControl>()._openslot_btn.activeSelf);
        s.Do("click EquipmentItemControl OnClickOpenSlot\nclick SingleItemShowControl OnClickConfirmOpenSlot");
        Assert.Empty(pike._slot_list);
        Assert.Equal("tip_not_enough_dakongqi", Session.Tip());

        // With punches the socket opens; with no gem in the bag the list says so.
        s.Do("click DataControl GetDaKongQi\nclick SingleItemShowControl OnClickClose\nclick " + Bag.Icon(pike) + " OnClickItem\n" +
            "click EquipmentItemControl OnClickOpenSlot\nclick SingleItemShowControl OnClickConfirmOpenSlot\nclick EquipmentItemControl OnClickSlot");
        Assert.Single(pike._slot_list);
        // With no gems in the bag, the chooser shows its no-gem tip.
        Assert.True(SingleItemShowControl.Instance._no_gem_tip.activeSelf);
        s.Clean();
    }
}

// What the bag and item tests look up: the bag's items, and the icon (or other component) to click for one.
static class Bag
{
    // A new game in slot 0, with the random rolls repeated.
    public static Session Start()
    {
        // Seeding Unity's random generator makes the generated gear the same on every run.
        UnityEngine.Random.seed = 1;
        return new Session().Play();
    }

    public static List<ItemBase> Items()
    {
        // Every item in the bag's cells, in the order the cell dictionary gives.
        return BagControl.Instance.GetItems().Values.Select(c => c.GetItem()).ToList();
    }

    public static List<Equipment> Gear()
    {
        return Items().OfType<Equipment>().ToList();
    }

    public static ConsumeItem Consumable(ConsumeItem.ConsumeItemType type)
    {
        // The first consumable of that type, or null if the bag holds none.
        return Items().OfType<ConsumeItem>().FirstOrDefault(c => c._type == type);
    }

    // "BagItemControl#n" of the icon showing the item (the hero's slots show theirs with BagItemControls too).
    public static string Icon(ItemBase item)
    {
        // The index counts among every BagItemControl the engine finds, hero-slot icons included,
        // so it is the item's place in that full list.
        return "BagItemControl#" + Engine.FindComponents(typeof(BagItemControl)).FindIndex(c => ((BagItemControl)c).GetItem() == item);
    }

    public static string Spec(Component c)
    {
        // The component's type name and its index among all components of that type.
        return c.GetType().Name + "#" + Engine.FindComponents(c.GetType()).IndexOf(c);
    }

    // Opens the consumable from the bag and presses Use.
    public static string Use(ConsumeItem.ConsumeItemType type)
    {
        // Icon is worked out when the string is built, before the script opens the bag, so the
        // item's icon must already be among the found components then.
        return "click BagControl OnTouchBag\nclick " + Icon(Consumable(type)) + " OnClickItem\nclick SingleConsumeItemControl OnClickUse";
    }
}

// The store: heroes and consumables bought with diamonds, the refusal when short, and the hero skill preview, played
// through the player. StoreItemHero#0-3 sell heroes 4, 6, 7 and 8; TutorialMenuItemControl#0-2 are the store's hero,
// item and diamond tabs.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StoreTests
{
    /// <summary>
    /// Scans every StoreItemConsume and returns the first whose _id matches, or null when none
    /// does, in which case the caller fails on its first property access.
    /// </summary>
    static StoreItemConsume Consume(string id)
    {
        foreach (Component c in Engine.FindComponents(typeof(StoreItemConsume)))
        {
            if (((StoreItemConsume)c)._id == id)
                return (StoreItemConsume)c;
        }
        return null;
    }

    [Fact]
    public void AHeroAndConsumablesAreBoughtWithDiamondsAndAHerosSkillsPreviewed()
    {
        // After AddDiamond_1w the account holds 4000 diamonds, since one 300 purchase leaves 3700.
        Session s = new Session().Play().Do("click DataControl AddDiamond_1w\nclick UIControl OnClickStoreOpen\nframes 1");
        StoreItemHero hero = s.Get<StoreItemHero>(0);
        Assert.Equal("300", hero._cost_label.text);
        Assert.Equal("hero_name_4", hero._name_label.text);
        Assert.True(hero._buy_btn.activeSelf);

        s.Do("click StoreItemHero#0 OnClickBuy");
        Assert.True(DataControl.Instance._heros[4]._charState._unlocked);
        // 4000 - 300 = 3700, and the count is checked both in the pref and in the UI label.
        Assert.Equal(3700, Session.Pref("diamond"));
        Assert.Equal("3700", s.Get<UIControl>()._diamond_count.text);
        // The unlock is also written into slot 0's saved hero 4 state as JSON text.
        Assert.Contains("\"unlocked\":1", Session.PrefText("slot_0_hero4_state"));
        Assert.False(hero._buy_btn.activeSelf);
        // A bought hero swaps its buy button for the unlocked one.
        Assert.True(hero._unlocked_btn.activeSelf);

        // Hero 8 is still locked, and its preview is checked against its own skill tree.
        CharControl locked = DataControl.Instance._heros[8];
        s.Do("click StoreItemHero#3 OnShowHeroSkillPreview");
        HeroSkillPreviewControl preview = s.Get<HeroSkillPreviewControl>();
        Assert.True(preview._preview_dlg.activeSelf);
        Assert.Equal("hero_name_8", preview._name.text);
        SkillItemPreviewControl[] rows = preview._skill_list_parent.GetComponentsInChildren<SkillItemPreviewControl>();
        // The preview shows one row per skill prefab, in prefab order.
        Assert.Equal(locked._skillTree._skillPrefab.Count, rows.Length);
        Assert.Equal(locked._skillTree._skillPrefab[0].GetComponent<SkillBase>().GetName(), rows[0]._name.text);
        s.Do("click HeroSkillPreviewControl OnClickClose");
        Assert.False(preview._preview_dlg.activeSelf);

        // Switches to the item tab and buys consumables #0, #2 and #3.
        s.Do("click TutorialMenuItemControl#1 OnClicked\nframes 1\nclick StoreItemConsume#0 OnClickBuy\n" +
            "click StoreItemConsume#2 OnClickBuy\nclick StoreItemConsume#3 OnClickBuy");
        Assert.Equal("storeitem_consume_jinbi", s.Get<StoreItemConsume>(0)._id);
        // 20200 is the new game's 200 gold plus the 20000 from the gold item #0.
        Assert.Equal(20200, DataControl.Instance.GetGold());
        // 10, 50 and 20 are the prices of the three consumables bought.
        Assert.Equal(3700 - 10 - 50 - 20, Session.Pref("diamond"));
        // A 3-star pet and five TaLuoPai wait on the map.
        Assert.Equal(6, Engine.FindComponents(typeof(ItemDropControl)).Count);
        // Picking up drop #0 takes the pet, and the first pet in the list must have 3 stars.
        s.Do("click ItemDropControl#0 OnClickPet");
        Assert.Equal(3, PetManager.Instance.GetPetList()[0].Star);
        s.Clean();
    }

    // Spending down to exactly nothing works; short by any amount nothing is bought and the diamond store opens.
    [Fact]
    public void BuyingWithTooFewDiamondsBuysNothingAndOpensTheDiamondStore()
    {
        Session s = new Session();
        // The diamond pref is written after the Session is made and before Play, so the game
        // starts with exactly 200.
        PlayerPrefs.SetInt("diamond", 200);
        s.Play().Do("click UIControl OnClickStoreOpen\nclick TutorialMenuItemControl#1 OnClicked\nframes 1");
        StoreItemConsume large = Consume("storeitem_consume_jinbi_large");
        // The large gold pack costs exactly the 200 diamonds held.
        Assert.Equal("200", large._cost_label.text);

        s.Do("click StoreItemConsume#1 OnClickBuy");
        Assert.Equal(0, Session.Pref("diamond"));
        // Spending exactly everything succeeds: 0 diamonds left and gold 200 + 500000.
        Assert.Equal(500200, DataControl.Instance.GetGold());

        s.Do("click StoreItemConsume#1 OnClickBuy");
        // With 0 diamonds the second buy is refused with this tip, and neither gold nor diamonds
        // change.
        Assert.Equal("钻石不足", Session.Tip());
        Assert.Equal(500200, DataControl.Instance.GetGold());
        Assert.Equal(0, Session.Pref("diamond"));
        UIControl ui = s.Get<UIControl>();
        // The refusal opens the diamond store tab and hides the item store.
        Assert.True(ui._diamond_store_menu._related_obj.activeSelf);
        Assert.False(ui._item_store_menu._related_obj.activeSelf);

        // A 300-diamond hero is refused in the same way, stays locked and keeps its buy button.
        s.Do("click TutorialMenuItemControl#0 OnClicked\nframes 1\nclick StoreItemHero#0 OnClickBuy");
        Assert.False(DataControl.Instance._heros[4]._charState._unlocked);
        Assert.True(s.Get<StoreItemHero>(0)._buy_btn.activeSelf);
        Assert.True(ui._diamond_store_menu._related_obj.activeSelf);
        s.Clean();
    }

    // A store hero is shared by the save slots: bought in slot 0, it is unlocked in a new game in slot 1.
    [Fact]
    public void AStoreHeroBoughtInOneSlotIsUnlockedInAnother()
    {
        // Buys StoreItemHero#1, which is hero 6, in slot 0, then goes home and selects slot 1.
        Session s = new Session().Play().Do("click DataControl AddDiamond_1w\nclick UIControl OnClickStoreOpen\nframes 1\nclick StoreItemHero#1 OnClickBuy\n" +
            "click OptionControl OnTouchHome\nframes 2\nclick SaveSlotControl#1 OnClickSelect");
        // Play on the empty slot 1 starts a new game there.
        s.Play().Do("click UIControl OnClickStoreOpen\nframes 1");
        Assert.True(DataControl.Instance._heros[6]._charState._unlocked);
        // The new slot's saved state for hero 6 already records it as unlocked.
        Assert.Contains("\"unlocked\":1", Session.PrefText("slot_1_hero6_state"));
        Assert.True(s.Get<StoreItemHero>(1)._unlocked_btn.activeSelf);
        s.Clean();
    }
}

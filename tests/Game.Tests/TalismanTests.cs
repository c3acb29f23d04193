// Talismans and a talisman slot's lock and unlock, played through the player.
// HuFuStateControl#0-5 are the equipped slots, #6 on the bag slots (bag slot i is #6+i).
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class TalismanTests
{
    // A save whose talisman bag holds the talismans "type:star", from bag slot 0 on (not entered yet).
    static Session WithBag(params string[] talismans)
    {
        Session s = new Session();
        List<string> slots = new List<string>();
        for (int i = 0; i < talismans.Length; i++)
        {
            string[] t = talismans[i].Split(':');
            PlayerPrefs.SetString("slot_0_hufubag_item" + i, "{\"hufu_index\":" + t[0] + ",\"hufu_add_value\":0,\"hufu_star\":" + t[1] + "}");
            slots.Add(i.ToString());
        }
        PlayerPrefs.SetString("slot_0_hufubag_state", string.Join(",", slots));
        return s;
    }

    static HuFu Slot(int i) { return HuFuManager.Instance._hufu_states[i].GetHuFu(); }

    static HuFu Bag(Session s, int i) { return s.Get<HuFuStateControl>(6 + i).GetHuFu(); }

    [Fact]
    public void TalismansAreUnequippedEquippedUsedSoldAndSorted()
    {
        Session s = new Session().Play().Do("click DataControl GetAllHufu\nframes 80");
        SingleHuFuControl dlg = s.Get<SingleHuFuControl>();
        Assert.Equal(HuFu.HuFuType.HuiFuYaoJi, Slot(0)._type);

        s.Do("click HuFuStateControl#0 OnClicked");
        Assert.True(dlg._drop_btn.activeSelf);
        s.Do("click SingleHuFuControl OnClickDrop");
        Assert.Null(Slot(0));
        Assert.Equal(HuFu.HuFuType.HuiFuYaoJi, Bag(s, 26)._type);
        Assert.Contains("\"hufu0_state\":-1", Session.PrefText("slot_0_hufu_state"));
        Assert.True(dlg._equip_btn.activeSelf);

        s.Do("click SingleHuFuControl OnClickEquip");
        Assert.Equal(HuFu.HuFuType.HuiFuYaoJi, Slot(0)._type);
        Assert.Null(Bag(s, 26));
        Assert.Null(Session.PrefText("slot_0_hufubag_item26"));

        // WuGuiLinPian is used up for 1000 gold.
        s.Do("click HuFuStateControl#2 OnClicked\nclick SingleHuFuControl OnClickUse");
        Assert.Null(Slot(2));
        Assert.Equal(1200, DataControl.Instance.GetGold());
        Assert.False(dlg._single_hufu_show_dlg.activeSelf);

        // Selling asks first, then pays 16 runes of the talisman's colour for 5 stars.
        HuFu sold = Bag(s, 0);
        s.Do("click HuFuStateControl#6 OnClicked\nclick SingleHuFuControl OnClickSell");
        Assert.True(dlg._confirm_sell_dlg.activeSelf);
        s.Do("click SingleHuFuControl OnClickConfirmSell");
        Assert.Null(Bag(s, 0));
        Assert.Equal(16, Session.Pref("slot_0_rune_" + sold._rune_type.ToString().ToLower()));

        // Sorting: star, then type, highest first, from bag slot 0.
        s.Do("click SingleHuFuControl OnClickClose\nclick HuFuManager OnClickSortHuFu");
        Assert.Equal(HuFu.HuFuType.HanBingZhuiShi, Bag(s, 0)._type);
        Assert.Equal(HuFu.HuFuType.HanBingZhuiShi, Bag(s, 1)._type);
        Assert.Equal(HuFu.HuFuType.LengDongYaoShui, Bag(s, 2)._type);
        Assert.Equal(HuFu.HuFuType.YuanGuXueShi, Bag(s, 24)._type);
        Assert.Null(Bag(s, 25));
        Assert.Contains("\"hufu_index\":28", Session.PrefText("slot_0_hufubag_item0"));
        s.Clean();
    }

    // A locked slot is bought with gold (slots 3/4/5: 20k/100k/1M); the unlock is saved and a talisman can go there.
    [Fact]
    public void ALockedSlotUnlocksOnlyForItsPriceAndStaysUnlocked()
    {
        string file = Path.GetTempFileName();
        try
        {
            Session s = new Session(file).Play().Do("click HuFuStateControl#3 OnClicked");
            SingleHuFuControl dlg = s.Get<SingleHuFuControl>();
            Assert.True(dlg._unlock_btn.activeSelf);
            Assert.False(dlg._equip_btn.activeSelf);
            Assert.Equal("2.0万", dlg._unlock_price.text);

            s.Do("click SingleHuFuControl OnClickUnlock");
            Assert.Equal("tip_no_gold", Session.Tip());
            Assert.True(HuFuManager.Instance._hufu_states[3]._locked);
            Assert.Equal(200, DataControl.Instance.GetGold());

            s.Do("click DataControl AddGold_1w\nclick SingleHuFuControl OnClickUnlock");
            Assert.Equal("tip_hufu_slot_unlock", Session.Tip());
            Assert.False(HuFuManager.Instance._hufu_states[3]._locked);
            Assert.False(s.Get<HuFuStateControl>(3)._locked_sign.activeSelf);
            Assert.Equal(1000000200 - 20000, DataControl.Instance.GetGold());
            Assert.Contains("\"hufu3_state\":-1,\"hufu4_state\":-100", Session.PrefText("slot_0_hufu_state"));

            s.Do("click HuFuStateControl#4 OnClicked");
            Assert.Equal("10.0万", dlg._unlock_price.text);
            s.Do("click HuFuStateControl#5 OnClicked");
            Assert.Equal("100.0万", dlg._unlock_price.text);

            // The first four talismans fill slots 0-3; slot 4 is still locked.
            s.Do("click SingleHuFuControl OnClickClose\nclick DataControl GetAllHufu\nframes 80\nquit");
            s = new Session(file).Play();
            Assert.Equal(HuFu.HuFuType.YeNiuJiao, Slot(3)._type);
            Assert.True(HuFuManager.Instance._hufu_states[4]._locked);
            Assert.Null(Slot(4));
            s.Clean();
        }
        finally
        {
            File.Delete(file);
        }
    }

    // Star-up takes a bag duplicate of the same type and star, and stops at 5 stars.
    [Fact]
    public void StarUpEatsADuplicateAndStopsAtFiveStars()
    {
        Session s = WithBag("4:1", "4:1", "5:5", "5:5").Play();
        SingleHuFuControl dlg = s.Get<SingleHuFuControl>();
        s.Do("click HuFuStateControl#6 OnClicked");
        Assert.True(dlg._starup_add_material.GetComponent<UIButtonMessage>().enabled);
        Assert.False(dlg._upgrade_btn.GetComponent<UIButton>().isEnabled);
        s.Do("click SingleHuFuControl OnClickAddMaterial");
        Assert.True(s.Get<HuFuStateControl>(7)._material_sign.activeSelf);
        Assert.True(dlg._upgrade_btn.GetComponent<UIButton>().isEnabled);

        s.Do("click SingleHuFuControl OnClickStarUp");
        Assert.Equal(2, Bag(s, 0)._star);
        Assert.Null(Bag(s, 1));
        Assert.Contains("\"hufu_star\":2", Session.PrefText("slot_0_hufubag_item0"));
        Assert.Null(Session.PrefText("slot_0_hufubag_item1"));

        // No 2-star duplicate left: nothing to add, nothing happens.
        s.Do("click HuFuStateControl#6 OnClicked");
        Assert.False(dlg._starup_add_material.GetComponent<UIButtonMessage>().enabled);
        s.Do("click SingleHuFuControl OnClickStarUp");
        Assert.Equal(2, Bag(s, 0)._star);

        // 5 stars: no star-up area, and the duplicate is kept.
        s.Do("click HuFuStateControl#8 OnClicked");
        Assert.False(dlg._upgrade_btn.activeSelf);
        s.Do("click SingleHuFuControl OnClickStarUp");
        Assert.Equal("tip_hufu_max_star", Session.Tip());
        Assert.Equal(5, Bag(s, 2)._star);
        Assert.NotNull(Bag(s, 3));
        s.Clean();
    }

    // Cancel keeps the talisman; "don't ask again" is saved and sells at once; the price doubles with each star.
    [Fact]
    public void SellingWithoutAskingIsRememberedAndPaysByStar()
    {
        Session s = WithBag("4:1", "4:5").Play();
        string runes = "slot_0_rune_" + Bag(s, 0)._rune_type.ToString().ToLower();
        SingleHuFuControl dlg = s.Get<SingleHuFuControl>();
        s.Do("click HuFuStateControl#6 OnClicked\nclick SingleHuFuControl OnClickSell\nclick SingleHuFuControl OnClickCancelSell");
        Assert.False(dlg._confirm_sell_dlg.activeSelf);
        Assert.NotNull(Bag(s, 0));
        Assert.Equal("x1", dlg._sell_runestone.text);

        s.Do("click SingleHuFuControl OnClickNoTip\nclick SingleHuFuControl OnClickSell");
        Assert.Equal(1, Session.Pref("slot_0_sellhufu_notip"));
        Assert.False(dlg._confirm_sell_dlg.activeSelf);
        Assert.Null(Bag(s, 0));
        Assert.Equal(1, Session.Pref(runes));

        s.Do("click HuFuStateControl#7 OnClicked");
        Assert.True(dlg._notip_sign.activeSelf);
        s.Do("click SingleHuFuControl OnClickSell");
        Assert.Null(Bag(s, 1));
        Assert.Equal(1 + 16, Session.Pref(runes));
        s.Clean();
    }

    // With the bag full, an unequipped talisman waits on the map; picking it up puts it back in the free slot.
    [Fact]
    public void UnequippingIntoAFullBagDropsTheTalismanOnTheMap()
    {
        string[] full = new string[30];
        for (int i = 0; i < full.Length; i++)
            full[i] = "4:1";
        Session s = WithBag(full);
        PlayerPrefs.SetString("slot_0_hufu_state", "{\"hufu0_state\":5,\"hufu0_star\":3}");
        s.Play();
        Assert.Equal(HuFu.HuFuType.YuanGuXueShi, Slot(0)._type);

        s.Do("click HuFuStateControl#0 OnClicked\nclick SingleHuFuControl OnClickDrop");
        Assert.Null(Slot(0));
        Assert.False(s.Get<SingleHuFuControl>()._single_hufu_show_dlg.activeSelf);
        Assert.Single(Engine.FindComponents(typeof(ItemDropControl)));

        s.Do("click ItemDropControl OnClickHuFu\nframes 40");
        Assert.Equal(HuFu.HuFuType.YuanGuXueShi, Slot(0)._type);
        Assert.Equal(3, Slot(0)._star);
        Assert.Equal(30, Session.PrefText("slot_0_hufubag_state").Split(',').Length);
        Assert.Contains("\"hufu0_state\":5", Session.PrefText("slot_0_hufu_state"));
        s.Clean();
    }
}

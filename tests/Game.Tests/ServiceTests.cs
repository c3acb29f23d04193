// The jobs that reach outside services: sharing, buying diamonds, ads, the review link, gift cards and
// the server date, played through the player against the stand-ins of stubs/Services.
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test plays the game with commands, then checks diamonds and dates in prefs, opened URLs and
/// the UI. Outside answers come from the Services objects and from WWW hosts registered in the
/// test.
/// </summary>
public class ServiceTests
{
    /// <summary>
    /// Gives today's date as a GlobalUtils.GetDay day number, the form in which lastshare and
    /// last_freebc are compared below.
    /// </summary>
    static int Today()
    {
        DateTime d = DateTime.Today;
        return GlobalUtils.GetDay(d.Year, d.Month, d.Day);
    }

    [Fact]
    public void SharingGivesFortyDiamondsOnceADay()
    {
        Session s = new Session().Play();
        // The red dot shows at the start. The first share clears it, credits 40 diamonds and
        // stores today in lastshare.
        Assert.True(s.Get<OptionControl>()._reddot.activeSelf);
        s.Do("click OptionControl OnTouchOptionWeixin\nframes 3");
        Assert.False(s.Get<OptionControl>()._reddot.activeSelf);
        Assert.Equal(40, Session.Pref("diamond"));
        Assert.Equal(Today(), Session.Pref("lastshare"));
        Assert.Equal("40", s.Get<UIControl>()._diamond_count.text);

        // Sharing again the same day, from the options and then from the title screen after going
        // home, adds nothing, so the total stays 40.
        s.Do("click OptionControl OnTouchOptionWeixin\nframes 3\nclick OptionControl OnTouchHome\nframes 2");
        s.Do("click TitleControl OnClickWeixin\nframes 3");
        Assert.Equal(40, Session.Pref("diamond"));
        s.Clean();
    }

    [Fact]
    public void BuyingDiamondsGivesThemOnlyWhenPaid()
    {
        // The first buy comes before AnswerPaid(true) and credits nothing. Pref's default of 0
        // also covers a key that was never written.
        Session s = new Session().Play().Do("click UIControl OnClickStoreOpen\nclick StoreItemDiamond#1 OnClickBuy\nframes 3");
        Assert.Equal(0, Session.Pref("diamond", 0));

        // With the paid answer set, the same item credits 100 diamonds and shows ui_buy_suc.
        Services.PaymentPlugin.AnswerPaid(true);
        s.Do("click StoreItemDiamond#1 OnClickBuy\nframes 3");
        Assert.Equal(100, Session.Pref("diamond"));
        Assert.Equal("ui_buy_suc", s.Get<Utils>()._purchase_lable.text);
        s.Clean();
    }

    // A purchase completes only on the payment plug-in's answer: no command makes that answer or its credit.
    [Fact]
    public void NoCommandCompletesAPurchaseThePlugInRefused()
    {
        Session s = new Session().Play();
        // Every command naming a success or pay-result handler, called directly or through
        // SendMessage, throws ArgumentException. This holds with or without a pending purchase,
        // and no diamonds are credited.
        Assert.Throws<ArgumentException>(() => s.Do("click Utils OnBuySuccess m2_88yuan"));
        s.Do("click UIControl OnClickStoreOpen\nclick StoreItemDiamond#3 OnClickBuy\nframes 3");
        Assert.Throws<ArgumentException>(() => s.Do("click PluginManager PayResult m2_88yuan"));
        Assert.Throws<ArgumentException>(() => s.Do("click PluginManager SendMessage PayResult m2_88yuan"));
        Assert.Throws<ArgumentException>(() => s.Do("click Utils SendMessage OnBuySuccess m2_18yuan"));
        Assert.Equal(0, Session.Pref("diamond", 0));
        s.Clean();
    }

    // TestBed's switch, set as the inspector does, makes a won battle offer an ad; watching it gives five diamonds.
    [Fact]
    public void AWonBattleOffersAnAdAndWatchingItGivesFiveDiamonds()
    {
        // set writes the TestBed fields the way the inspector does. The walk and 120 frames bring
        // up the ad panel after the won battle.
        Session s = new Session().Play().Do("set TestBed _debug_always_dropAd true\nset TestBed _debug_directwin true\n" +
            MapTests.Walk("U3 R1 U1") + "frames 120");
        UIControl ui = s.Get<UIControl>();
        Assert.True(ui._ad_panel.activeSelf);
        // The count before the ad is read with default 0, so the plus-five check holds whether or
        // not a diamond count was saved before.
        int diamonds = Session.Pref("diamond", 0);
        s.Do("click UIControl ShowAd\nclick UIControl PlayAd\nframes 3");
        Assert.Equal(diamonds + 5, Session.Pref("diamond"));
        Assert.False(ui._showad_dlg.activeSelf);
        Assert.False(ui._ad_panel.activeSelf);
        s.Clean();
    }

    [Fact]
    public void RatingOpensTheReviewLinkAndTheGiftComes()
    {
        // The comment option opens exactly one URL, the review link from DataControl. Confirming
        // opens a second URL, and after 40 frames the gift is stored in slot 0's bag.
        Session s = new Session().Play().Do("click OptionControl OnTouchOptionComment");
        Assert.Equal(DataControl.Instance._review_url_cn, Assert.Single(Application.openedURLs));

        s.Do("click Utils OnConfirmReqComment\nframes 40");
        Assert.Equal(2, Application.openedURLs.Count);
        Assert.Contains("equip_fixed_name_19", Session.PrefText("slot_0_bag_item2"));
        s.Clean();
    }

    [Fact]
    public void AGiftCardIsCheckedHereThenRefusedByTheServer()
    {
        // requests counts each call the game makes to this host; each call is passed to
        // Services.GiftCardServer to answer.
        int requests = 0;
        Session s = new Session().Play();
        WWW.RegisterHost("www.giftcard-service.example", delegate(string url, byte[] post, System.Collections.Generic.Dictionary<string, string> headers)
        {
            requests++;
            return Services.GiftCardServer.Answer(url, post, headers);
        });
        // Confirming an empty field shows no waiting marker.
        s.Do("click OptionControl OnTouchOptionOpen\nclick OptionControl OnClickDuiHuan\nclick OptionControl ConfirmDuiHuan");
        OptionControl option = s.Get<OptionControl>();
        Assert.False(option._duihuan_waiting.activeSelf);

        // abcd is turned down before any request is sent, so requests is still 0 after 65 frames.
        s.Do("click UIInput#0 set_value abcd\nclick OptionControl ConfirmDuiHuan\nframes 65");
        Assert.Equal(0, requests);

        // 123456 is sent once. The server's refusal shows tip_giftcard_code_failed, keeps the
        // dialog open and credits no diamonds.
        s.Do("click UIInput#0 set_value 123456\nclick OptionControl ConfirmDuiHuan\nframes 65");
        Assert.Equal(1, requests);
        Assert.Equal("tip_giftcard_code_failed", s.Get<TipControl>()._tip.text);
        Assert.True(option._duihuan_dlg.activeSelf);
        Assert.Equal(0, Session.Pref("diamond", 0));
        s.Clean();
    }

    [Fact]
    public void TheServerDateOpensTheDailyFreeDungeonsChestsAndGambleBattle()
    {
        Session s = new Session().Play();
        // The pref is written after Play.
        PlayerPrefs.SetInt("slot_0_zhoumu", 1);
        UIControl ui = s.Get<UIControl>();
        Assert.False(ui._free_hl_panel.activeSelf);

        // The free panels stay hidden until 300 frames pass and the date is in. Then both open,
        // last_freebc is today, the free count is 3, and the gamble shows the free battle instead
        // of the paid one.
        s.Do("frames 300");
        Assert.True(ui._free_hl_panel.activeSelf);
        Assert.True(ui._free_hb_panel.activeSelf);
        Assert.Equal(Today(), Session.Pref("last_freebc"));
        Assert.Equal(3, Session.Pref("freebc_count"));
        Assert.True(s.Get<GambleControl>()._free_battle.activeSelf);
        Assert.False(s.Get<GambleControl>()._pay_battle.activeSelf);
        s.Clean();
    }
}

// Hero development, the artifact rules and the formation slots, played through the player.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds a Session, drives the game with the script commands "click Type Method", "click
/// Type#n Method", "frames n", "key", "swipe" and "quit", then checks UI fields, hero objects and
/// the PlayerPrefs keys of save slot 0. Every test ends with s.Clean(), and only the artifact save
/// test gives Session a file, so that the save outlives a quit.
/// </summary>
public class HeroTests
{
    // A game saved by hand: hero 1 at the level, with skill points and its first skill at skill0 (more: other
    // fields of the hero's state; resets: how often its skill points were reset).
    static Session Saved(int level, int points, int skill0, string more = "", int resets = 0)
    {
        // The keys are written after the Session is built and before Play, so the slot load inside
        // Play finds this hand-made save instead of a fresh one.
        Session s = new Session();
        // The state JSON is built by concatenation and more is spliced in just before the closing
        // brace, so it must begin with a comma, as in ",\"skill2level\":1". Position 5 puts hero 1
        // in formation slot 5, where the formation tests find it.
        PlayerPrefs.SetString("slot_0_hero1_state", "{\"unlocked\":1,\"position\":5,\"autobattle\":\"0\",\"skill0level\":" + skill0 + more + "}");
        // Example: Saved(10, 1, 1) writes {"level":10,"skillpoint":1,"resetsp_time":0}. No exp or
        // hp field is written, so the game supplies those when it loads.
        PlayerPrefs.SetString("slot_0_hero1_level", "{\"level\":" + level + ",\"skillpoint\":" + points + ",\"resetsp_time\":" + resets + "}");
        return s.Play();
    }

    /// <summary>
    /// Returns hero i's state as raw JSON; the tests match fragments of it, so an asserted fragment
    /// holding several fields also fixes their saved order.
    /// </summary>
    static string HeroState(int i) { return Session.PrefText("slot_0_hero" + i + "_state"); }

    /// <summary>
    /// Reads the live hero from DataControl's list by index; hero 1 is the starting hero, and a
    /// hero only exists here once it is unlocked or loaded.
    /// </summary>
    static CharControl Hero(int i) { return DataControl.Instance._heros[i]; }

    [Fact]
    public void HeroScreenBrowsesTheUnlockedHeroesAndTheirPages()
    {
        Session s = new Session().Play();
        // Hero 2 is unlocked after Play and before the screen opens, so the browser cycles exactly
        // two heroes: each step, forward, back or by swipe, moves to the other one.
        DataControl.Instance.UnlockHero(2);
        s.Do("click TeamInfoControl OnTouchTeam");
        TeamInfoControl team = s.Get<TeamInfoControl>();
        Assert.True(team._teaminfo_dlg.activeSelf);
        Assert.Equal("hero_name_1", team._name.text);
        // A fresh hero is at level 1 with 0 of the 700 exp that level 2 needs, at full life of
        // 100.
        Assert.Equal("0/700", team._exp.text);
        Assert.Equal("100/100", team._hp_progress.text);

        s.Do("click TeamInfoControl ShowNext");
        Assert.Equal("hero_name_2", team._name.text);
        s.Do("click TeamInfoControl ShowNext");
        Assert.Equal("hero_name_1", team._name.text);
        s.Do("click TeamInfoControl ShowPre");
        Assert.Equal("hero_name_2", team._name.text);
        s.Do("swipe Left");
        Assert.Equal("hero_name_1", team._name.text);

        s.Do("click TeamInfoControl ShowAttrPage");
        Assert.True(team._attrpage.activeSelf);
        Assert.False(team._skillpage.activeSelf);
        // The attribute page fills its detail list with one child per attribute row; more than 40
        // rows shows it was built.
        Assert.True(team._attr_detail_parent.transform.childCount > 40);
        s.Do("click TeamInfoControl OnClickShowHeroDetail");
        Assert.Equal("hero_name_1", team._hero_detail_title.text);
        s.Do("click TeamInfoControl OnClickCloseHeroDetail\nclick TeamInfoControl OnTouchTeamClose");
        Assert.False(team._hero_detail_dlg.activeSelf);
        Assert.False(team._teaminfo_dlg.activeSelf);
        s.Clean();
    }

    // The hero NPC brings hero 2; the list entries take heroes out and put them back.
    [Fact]
    public void FormationTakesAHeroOutAndPutsItBackFromTheList()
    {
        // The arrow-key walk and the chat's Next bring hero 2 into the party, then the formation
        // screen opens with hero 2 in slot 0 and hero 1 in slot 5.
        Session s = new Session().Play().Do("key RightArrow 10\nframes 1\nkey UpArrow 10\nframes 1\nkey UpArrow 10\nframes 30\n" +
            "click ChatEventControl OnClickNext\nframes 30\nclick TeamInfoControl OnTouchTeam\nclick TeamInfoControl OnShowZhenXing");
        TeamSettingControl team = s.Get<TeamSettingControl>();
        Assert.True(team._teamsetting_dlg.activeSelf);
        Assert.Equal("hero_name_2", team._slots[0]._name.text);
        Assert.Equal("hero_name_1", team._slots[5]._name.text);
        // The total power sums the placed heroes: 1380 for both, and 690 once hero 2 is out, so
        // each hero counts 690 here.
        Assert.Equal("ui_total_zhanli 1380", team._team_all_power.text);

        // List entry #1 is hero 2; each click toggles it out of the team (position -1, slot 0
        // empty) or back into slot 0.
        HeroSelectControl second = s.Get<HeroSelectControl>(1);
        s.Do("click HeroSelectControl#1 OnClicked");
        Assert.False(second._in_team_sign.activeSelf);
        Assert.True(team._slots[0]._empty_sign.activeSelf);
        Assert.Equal("ui_total_zhanli 690", team._team_all_power.text);
        Assert.Contains("\"position\":-1", HeroState(2));

        s.Do("click HeroSelectControl#1 OnClicked\nclick TeamSettingControl CloseTeamSetting");
        Assert.True(second._in_team_sign.activeSelf);
        Assert.Equal("hero_name_2", team._slots[0]._name.text);
        Assert.Contains("\"position\":0", HeroState(2));
        Assert.False(team._teamsetting_dlg.activeSelf);
        s.Clean();
    }

    [Fact]
    public void SkillUpgradeSpendsAPointAndIsRefusedWithoutOne()
    {
        // Level 10 with one point and skill 0 at level 1: row 1, skill 1 at level 0, offers the
        // upgrade, and spending the point saves both skillpoint 0 and skill1level 1.
        Session s = Saved(10, 1, 1).Do("click TeamInfoControl OnTouchTeam");
        SkillItemControl row = s.Get<SkillItemControl>(1);
        Assert.True(row._can_upgrade_tip.activeSelf);
        s.Do("click SkillItemControl#1 OnAddSkillLevel");
        Assert.Equal("ui_level1", row._level.text);
        Assert.Equal("0", s.Get<TeamInfoControl>()._skill_point.text);
        Assert.Contains("\"skillpoint\":0", Session.PrefText("slot_0_hero1_level"));
        Assert.Contains("\"skill1level\":1", HeroState(1));

        // With the only point gone, the next upgrade shows the no-point tip and skill 2 stays at
        // level 0.
        s.Do("click SkillItemControl#2 OnAddSkillLevel\nframes 1");
        Assert.Equal("无可用升级点", Session.Tip());
        Assert.Equal(0, (int)Hero(1)._charState._skillStates[2]._level);
        s.Clean();
    }

    [Fact]
    public void RuneIsUpgradedWithRunesThenActivatedOnTheSkill()
    {
        // RuneControl#1 is the yellow rune; its first upgrade costs 1 of the 1000 yellow runes, so
        // 999 remain and the next level shows a price of 2.
        Session s = Saved(10, 0, 1).Do("click DataControl AddSkillRune_1000\nclick TeamInfoControl OnTouchTeam\n" +
            "click SkillItemControl#0 OnShowSkillInfo\nclick RuneControl#1 OnClickSelect\nclick TeamInfoControl OnClickRuneUpgrade");
        TeamInfoControl team = s.Get<TeamInfoControl>();
        Assert.Equal("ui_level1/5", s.Get<RuneControl>(1)._lv.text);
        Assert.Equal("x999", team._have_rune_count.text);
        Assert.Equal("x2", team._rune_upgrade_cost.text);
        Assert.Equal(999, Session.Pref("slot_0_rune_yellow"));

        s.Do("click TeamInfoControl OnClickRuneActive");
        Assert.Equal("ui_already_active", team._rune_active_btn_lb.text);
        Assert.Equal("skill_name_yongqidaji (Runestone_name_yellow)", s.Get<SkillItemControl>(0)._name.text);
        // The current rune is saved as the rune index plus one (yellow, index 1, is saved as 2),
        // so 0 means no active rune, as the reset test shows.
        Assert.Contains("\"skill0currentrune\":2", HeroState(1));
        Assert.Contains("\"skill0rune1level\":1", HeroState(1));
        s.Do("click TeamInfoControl CloseSkillInfo\nclick SkillItemControl#0 OnShowSkillInfo");
        Assert.Equal(RuneStone.RuneType.Yellow, team._cur_rune._type);
        // Reopening the skill info reloads the active rune from the hero's state; full alpha marks
        // it as active.
        Assert.Equal(1f, team._cur_rune._icon.alpha);
        s.Clean();
    }

    [Fact]
    public void ResetSkillPointsRefundsRunesAndPoints()
    {
        // Skill 0 at level 3 with the red rune (index 0) active at level 2, and skill 1 at level
        // 6. The reset refunds the rune costs 1 + 2 = 3 red and leaves 9 points, one fewer than
        // the level of 10.
        Session s = Saved(10, 0, 3, ",\"skill1level\":6,\"skill0currentrune\":1,\"skill0rune0level\":2")
            .Do("click TeamInfoControl OnTouchTeam\nclick TeamInfoControl OnClickResetSkillPoint");
        TeamInfoControl team = s.Get<TeamInfoControl>();
        // The first reset costs 100 x (0 + 1)^3 = 100, so 100 of the 200 starting gold remain.
        Assert.Equal("100", team._reset_skillpoint_cost.text);
        s.Do("click TeamInfoControl ConfirmResetSkillPoint");
        Assert.False(team._reset_skillpoint_tip_dlg.activeSelf);
        Assert.Equal("9", team._skill_point.text);
        Assert.Equal(100, DataControl.Instance.GetGold());
        Assert.Equal(3, Session.Pref("slot_0_rune_red"));
        Assert.Contains("\"skillpoint\":9", Session.PrefText("slot_0_hero1_level"));
        Assert.Contains("\"resetsp_time\":1", Session.PrefText("slot_0_hero1_level"));
        // Skill 0 falls back to level 1, not 0, and its rune is both deactivated and set back to
        // level 0.
        Assert.Contains("\"skill0level\":1,\"skill0currentrune\":0,\"skill0rune0level\":0", HeroState(1));
        Assert.Contains("\"skill1level\":0", HeroState(1));
        s.Clean();
    }

    [Fact]
    public void AutoBattleOrderIsAddedToAndRemovedFromAndSaved()
    {
        // Only learnt skills get an add button: skill 2 at level 1 has one, skill 1 at level 0 has
        // none.
        Session s = Saved(10, 0, 1, ",\"skill2level\":1").Do("click TeamInfoControl OnTouchTeam\nclick TeamInfoControl OnClickSetAutoBattleSkill");
        TeamInfoControl team = s.Get<TeamInfoControl>();
        Assert.True(team._skill_page_toppart2.activeSelf);
        Assert.True(s.Get<SkillItemControl>(2)._add_to_auto_btn.activeSelf);
        Assert.False(s.Get<SkillItemControl>(1)._add_to_auto_btn.activeSelf);

        // The saved order starts with the 0 already in the save, and each add appends, so adding 2
        // then 0 gives "0|2|0" and icon 1 holds skill 2.
        s.Do("click SkillItemControl#2 OnClickAddToAutoBattle\nclick SkillItemControl#0 OnClickAddToAutoBattle");
        Assert.Contains("\"autobattle\":\"0|2|0\"", HeroState(1));
        Assert.Equal(2, team._autobattle_skills[1]._skill_id);
        // Removing icon 0 drops the leading entry and leaves "2|0"; the click on icon #4 changes
        // nothing in the saved order, and icon 2, past the list's end, holds -1.
        s.Do("click AutoBattleSkillIconControl#0 OnRemoveAutoSkill\nclick AutoBattleSkillIconControl#4 OnRemoveAutoSkill");
        Assert.Contains("\"autobattle\":\"2|0\"", HeroState(1));
        Assert.Equal(-1, team._autobattle_skills[2]._skill_id);
        s.Do("click TeamInfoControl OnTouchTeamClose");
        Assert.False(team._skill_page_toppart2.activeSelf);
        s.Clean();
    }

    // The first HanBing gem in the bag opens the awakening tab.
    [Fact]
    public void AwakeningUnlocksTheFirstBonusWithAHanBingGem()
    {
        Session s = new Session().Play().Do("click TeamInfoControl OnTouchTeam");
        TeamInfoControl team = s.Get<TeamInfoControl>();
        Assert.False(team._awaken_tab.activeSelf);
        Assert.Equal("(0)", team._awaken_gem_left.text);

        float str = Hero(1)._charAttribute.Str;
        // The tab stays hidden while no gem is held; GetHanBingZhiXin adds 8 of each awakening
        // gem, and the frames let the bag take them before the screen reopens.
        s.Do("click TeamInfoControl OnTouchTeamClose\nclick DataControl GetHanBingZhiXin\nframes 5\n" +
            "click TeamInfoControl OnTouchTeam\nclick TeamInfoControl ShowArtifactPage");
        Assert.True(team._awaken_tab.activeSelf);
        Assert.Equal("(8)", team._awaken_gem_left.text);
        // The first bonus costs 1 gem and adds 50 Str. The saved index is the last unlocked bonus
        // (0), and the next one costs 2 of the same gem, leaving 7.
        s.Do("click TeamInfoControl AwakenUpgrade");
        Assert.Equal(0, Session.Pref("slot_0_hero1_unlock_artifact_index"));
        Assert.Equal(str + 50, Hero(1)._charAttribute.Str);
        // The unlocked bonus row is drawn at full alpha and the next locked one at 0.25.
        Assert.Equal(1f, team._awaken_attrs[0]._desc.alpha);
        Assert.Equal(0.25f, team._awaken_attrs[1]._desc.alpha);
        Assert.Equal("x2", team._awaken_gem_count.text);
        Assert.Equal("(7)", team._awaken_gem_left.text);
        s.Clean();
    }

    // The [ContextMenu] commands, as the editor runs them on the scene's DataControl.
    [Fact]
    public void DeveloperCommandsFillTheSaveAndClearIt()
    {
        Session s = new Session().Play().Do("click DataControl AddGold_1w\nclick DataControl AddDiamond_1w\n" +
            "click DataControl AddRuneStone_1w\nclick DataControl AddSkillRune_1000\nclick DataControl GetBread\n" +
            "click DataControl GetExpBook\nclick DataControl GetAllConsumeItem\nclick DataControl Get5StarEquip\n" +
            "click DataControl GetRandomPet\nframes 2");
        // 200 starting gold plus the billion from AddGold_1w; each other command sets its own
        // counter checked below.
        Assert.Equal(1000000200, DataControl.Instance.GetGold());
        Assert.Equal(10000000, Session.Pref("slot_0_material"));
        Assert.Equal(4000, Session.Pref("diamond"));
        Assert.Equal(4000, Session.Pref("slot_0_runestone"));
        Assert.Equal(1000, Session.Pref("slot_0_rune_blue"));
        Assert.Equal(1000, Session.Pref("bread_count"));
        Assert.Equal(1000, Session.Pref("slot_0_exp_book_count"));
        Assert.Equal("{\"type\":17,\"count\":1,\"itemtype\":2}", Session.PrefText("slot_0_bag_item19"));
        Assert.Equal(2 + 18 + 120, Session.PrefText("slot_0_bag_state").Split(',').Length);
        Assert.Equal(10, Engine.FindComponents(typeof(ItemDropControl)).Count - 18);

        s.Do("click DataControl SellAllEquip\nclick DataControl ClearHeroState");
        // Selling every equipment item shrinks the bag state back to 18 entries and pays material,
        // so material rises above 10,000,000.
        Assert.Equal(18, Session.PrefText("slot_0_bag_state").Split(',').Length);
        Assert.True(Session.Pref("slot_0_material") > 10000000);
        Assert.Null(Session.PrefText("slot_0_hero1_level"));
        s.Do("click DataControl ClearAllData");
        Assert.Null(Session.PrefText("slot_0_bag_state"));
        Assert.Equal(-1, Session.Pref("diamond"));
        s.Clean();
    }

    // A TestBed switch set in the inspector before DataControl loads the save.
    [Fact]
    public void TestBedAllSkillSwitchLoadsEveryHeroAtLevel90()
    {
        // The switch must be set once the Game scene is loaded but before DataControl reads the
        // save, so the loop waits for the scene frame by frame and only then sets it.
        Session s = new Session().Do("click TitleControl OnClickPlay");
        while (Application.loadedLevelName != "Game")
            s.Do("frames 1");
        TestBed.Instance._debug_test_all_skill = true;
        s.Do("frames 40\nclick TeamInfoControl OnTouchTeam\nclick TeamInfoControl ShowNext");
        TeamInfoControl team = s.Get<TeamInfoControl>();
        // With every hero loaded, the next hero after hero 1 is hero 0, at level 90 with skill 2
        // at the cap of 15 and no points left.
        Assert.Equal("hero_name_0", team._name.text);
        Assert.Equal("ui_level90", team._level.text);
        Assert.Equal("ui_level15", s.Get<SkillItemControl>(2)._level.text);
        Assert.Equal("0", team._skill_point.text);
        s.Clean();
    }

    // Rune costs: red 1, 2, 5, 10, 20 up to level 5; blue 20 for its only level; nothing is charged at the cap.
    [Fact]
    public void RuneUpgradeCostRisesAndStopsAtTheCap()
    {
        Session s = Saved(10, 0, 1).Do("click DataControl AddSkillRune_1000\nclick TeamInfoControl OnTouchTeam\n" +
            "click SkillItemControl#0 OnShowSkillInfo");
        // Selecting the skill info leaves the red rune selected, and each click must charge
        // exactly the listed price: 1000 - (1 + 2 + 5 + 10 + 20) = 962.
        int[] costs = { 1, 2, 5, 10, 20 };
        int red = 1000;
        foreach (int cost in costs)
        {
            Assert.Equal("x" + cost, s.Get<TeamInfoControl>()._rune_upgrade_cost.text);
            s.Do("click TeamInfoControl OnClickRuneUpgrade");
            red -= cost;
            Assert.Equal(red, Session.Pref("slot_0_rune_red"));
        }
        // A sixth click at level 5 is refused with the top-level tip and charges nothing, so 962
        // red remain.
        s.Do("click TeamInfoControl OnClickRuneUpgrade\nframes 1");
        Assert.Equal("已达最高等级", Session.Tip());
        Assert.Equal(962, Session.Pref("slot_0_rune_red"));
        Assert.Contains("\"skill0rune0level\":5", HeroState(1));

        // The blue rune has a single level: the first click takes 20 blue, and the second is
        // refused at the cap.
        s.Do("click RuneControl#2 OnClickSelect\nclick TeamInfoControl OnClickRuneUpgrade\nclick TeamInfoControl OnClickRuneUpgrade");
        Assert.Equal(980, Session.Pref("slot_0_rune_blue"));
        Assert.Equal("ui_level1/1", s.Get<RuneControl>(2)._lv.text);
        s.Clean();
    }

    // Rune cost when short: the upgrade button is off and the click charges nothing.
    [Fact]
    public void RuneUpgradeIsRefusedWithoutEnoughRunes()
    {
        // No runes were added, so the upgrade and activate buttons are both disabled, yet a direct
        // call still runs and answers with the no-rune tip.
        Session s = Saved(10, 0, 1).Do("click TeamInfoControl OnTouchTeam\nclick SkillItemControl#0 OnShowSkillInfo");
        TeamInfoControl team = s.Get<TeamInfoControl>();
        Assert.False(team._rune_upgrade_btn.isEnabled);
        Assert.Equal("ui_active", team._rune_active_btn_lb.text);
        Assert.False(team._rune_active_btn.enabled);
        s.Do("click TeamInfoControl OnClickRuneUpgrade\nframes 1");
        Assert.Equal("tip_no_rune", Session.Tip());
        Assert.Equal(0, (int)Hero(1)._charState._skillStates[0]._runeStones[0]._level);
        s.Clean();
    }

    // The skill cap: the info dialog's button is off, the upgrade is refused and keeps the point; a skill above the
    // hero's level is off too.
    [Fact]
    public void SkillAtTheCapIsRefusedWithoutSpendingAPoint()
    {
        // Level 4 with 2 points and skill 0 at 15, the cap: the refusal keeps the dialog open and
        // both points.
        Session s = Saved(4, 2, 15).Do("click TeamInfoControl OnTouchTeam\nclick SkillItemControl#0 OnShowSkillInfo");
        TeamInfoControl team = s.Get<TeamInfoControl>();
        Assert.False(team._skill_info_upgrade_btn.enabled);
        Assert.False(s.Get<SkillItemControl>(0)._can_upgrade_tip.activeSelf);
        s.Do("click TeamInfoControl SkillInfoAddLevel\nframes 1");
        Assert.Equal("已达最高等级", Session.Tip());
        Assert.True(team._skill_info_dlg.activeSelf);
        Assert.Equal("2", team._skill_point.text);
        Assert.Contains("\"skill0level\":15", HeroState(1));

        // Skill 2 is learnt from level 5.
        s.Do("click TeamInfoControl CloseSkillInfo\nclick SkillItemControl#2 OnShowSkillInfo");
        Assert.False(team._skill_info_upgrade_btn.enabled);
        Assert.False(s.Get<SkillItemControl>(2)._can_upgrade_tip.activeSelf);
        // Skill 1 is within the hero's level, so its upgrade spends a point (2 to 1) and closes
        // the dialog.
        s.Do("click SkillItemControl#1 OnShowSkillInfo\nclick TeamInfoControl SkillInfoAddLevel");
        Assert.False(team._skill_info_dlg.activeSelf);
        Assert.Equal("1", team._skill_point.text);
        s.Clean();
    }

    // The reset cost is 100 (n + 1)^3 gold after n resets; short of gold nothing is reset.
    [Fact]
    public void ResetCostGrowsWithEachResetAndNeedsTheGold()
    {
        // One earlier reset makes the price 100 x (1 + 1)^3 = 800, more than the 200 gold, so the
        // confirm leaves the dialog open and skill 1 at 9.
        Session s = Saved(10, 0, 1, ",\"skill1level\":9", 1).Do("click TeamInfoControl OnTouchTeam\n" +
            "click TeamInfoControl OnClickResetSkillPoint\nclick TeamInfoControl ConfirmResetSkillPoint");
        TeamInfoControl team = s.Get<TeamInfoControl>();
        Assert.Equal("800", team._reset_skillpoint_cost.text);
        Assert.True(team._reset_skillpoint_tip_dlg.activeSelf);
        Assert.Equal(200, DataControl.Instance.GetGold());
        Assert.Equal("0", team._skill_point.text);
        Assert.Contains("\"skill1level\":9", HeroState(1));

        // After the gold is added the reset goes through, and reopening shows the next price, 100
        // x 3^3 = 2700.
        s.Do("click DataControl AddGold_1w\nclick TeamInfoControl ConfirmResetSkillPoint\nclick TeamInfoControl OnClickResetSkillPoint");
        Assert.Equal(1000000200 - 800, DataControl.Instance.GetGold());
        Assert.Equal("9", team._skill_point.text);
        Assert.Equal("2700", team._reset_skillpoint_cost.text);
        Assert.Contains("\"resetsp_time\":2", Session.PrefText("slot_0_hero1_level"));
        s.Clean();
    }

    // The artifact unlocks its bonuses in list order, priced 1 and 2 of each rising gem; the save brings back the
    // unlocked ones and the next price.
    [Fact]
    public void ArtifactUnlocksInOrderAndTheSaveBringsItBack()
    {
        // A real temporary file lets the save survive the quit and be read by a second Session;
        // the finally block deletes it even when an assert fails.
        string file = Path.GetTempFileName();
        try
        {
            // Three unlocks: bonuses 0 and 1 cost 1 and 2 HanBingWeiLi, bonus 2 costs 1
            // HanBingJingHua, so 5 and 7 remain.
            Session s = new Session(file).Play().Do("click DataControl GetHanBingZhiXin\nframes 5\nclick TeamInfoControl OnTouchTeam\n" +
                "click TeamInfoControl AwakenUpgrade\nclick TeamInfoControl AwakenUpgrade\nclick TeamInfoControl AwakenUpgrade");
            Artifact artifact = Hero(1)._charState._artifact;
            Assert.False(artifact._attrs[2]._isLocked);
            Assert.True(artifact._attrs[3]._isLocked);
            Assert.Equal(2, Session.Pref("slot_0_hero1_unlock_artifact_index"));
            Assert.Equal(8 - 1 - 2, BagControl.Instance.GetConsumeItemCount(ConsumeItem.ConsumeItemType.HanBingWeiLi));
            Assert.Equal(8 - 1, BagControl.Instance.GetConsumeItemCount(ConsumeItem.ConsumeItemType.HanBingJingHua));
            float str = Hero(1)._charAttribute.Str;
            s.Do("quit");

            s = new Session(file).Play().Do("click TeamInfoControl OnTouchTeam");
            artifact = Hero(1)._charState._artifact;
            Assert.False(artifact._attrs[2]._isLocked);
            Assert.True(artifact._attrs[3]._isLocked);
            // Str after the reload equals Str before the quit, so the load applies each saved
            // bonus once and not again on top of the saved attributes.
            Assert.Equal(str, Hero(1)._charAttribute.Str);
            TeamInfoControl team = s.Get<TeamInfoControl>();
            Assert.True(team._awaken_tab.activeSelf);
            // The next price is 2 HanBingJingHua, shown by the second gem icon with 7 left.
            Assert.True(team._awaken_gem_2.activeSelf);
            Assert.Equal("x2", team._awaken_gem_count.text);
            Assert.Equal("(7)", team._awaken_gem_left.text);
            s.Clean();
        }
        finally
        {
            File.Delete(file);
        }
    }

    // The last bonus costs 16 HanBingZhiXin from one stack; then the awakening is complete.
    [Fact]
    public void LastArtifactStepCostsSixteenAndEndsTheAwakening()
    {
        Session s = new Session();
        // Nine bonuses (0 to 8) are unlocked, and the bag holds one stack of 15 HanBingZhiXin
        // (item type 303), one short of the last price of 16, so the first try is refused and the
        // index stays 8.
        PlayerPrefs.SetInt("slot_0_hero1_unlock_artifact_index", 8);
        PlayerPrefs.SetString("slot_0_bag_state", "0");
        PlayerPrefs.SetString("slot_0_bag_item0", "{\"type\":303,\"count\":15,\"itemtype\":2}");
        s.Play().Do("click TeamInfoControl OnTouchTeam\nclick TeamInfoControl AwakenUpgrade");
        TeamInfoControl team = s.Get<TeamInfoControl>();
        Assert.Equal(8, Session.Pref("slot_0_hero1_unlock_artifact_index"));
        Assert.Equal("x16", team._awaken_gem_count.text);
        Assert.True(team._awaken_gem_4.activeSelf);

        // 15 + 8 = 23 gems pay for the 16, leaving 7; index 9 is the last bonus, so no price is
        // left and the button is disabled.
        s.Do("click DataControl GetHanBingZhiXin\nframes 5\nclick TeamInfoControl AwakenUpgrade");
        Assert.Equal(9, Session.Pref("slot_0_hero1_unlock_artifact_index"));
        Assert.Equal(15 + 8 - 16, BagControl.Instance.GetConsumeItemCount(ConsumeItem.ConsumeItemType.HanBingZhiXin));
        Assert.Equal("完美觉醒", team._awaken_upgrade_text.text);
        Assert.Equal("---", team._awaken_gem_count.text);
        Assert.False(team._awaken_upgrade_button.enabled);
        s.Clean();
    }

    // A formation slot saves the position of the hero placed in it and -1 when it is taken out; the last hero stays.
    [Fact]
    public void FormationSlotSavesThePlacedAndRemovedPosition()
    {
        Session s = new Session().Play();
        // The newly unlocked hero 3 is placed in slot 0, so the team holds heroes 1 and 3 when the
        // formation opens.
        DataControl.Instance.UnlockHero(3);
        s.Do("click TeamInfoControl OnTouchTeam\nclick TeamInfoControl OnShowZhenXing");
        TeamSettingControl team = s.Get<TeamSettingControl>();
        Assert.Contains("\"position\":0", HeroState(3));

        s.Do("click HeroSlotControl#5 OnClickHeroPos");
        Assert.Contains("\"position\":-1", HeroState(1));
        Assert.Null(team._slots[5].GetHero());
        // SetHeroIn is called directly, and it saves the new position as well.
        team._slots[7].SetHeroIn(Hero(1));
        Assert.Contains("\"position\":7", HeroState(1));
        Assert.Equal("hero_name_1", team._slots[7]._name.text);

        // Slot 0 takes hero 3 out; then removing hero 1 from slot 7 would empty the team, so it is
        // refused with a tip and hero 1 keeps position 7.
        s.Do("click HeroSlotControl#0 OnClickHeroPos\nclick HeroSlotControl#7 OnClickHeroPos\nframes 1");
        Assert.Equal("tip_team_need_one_hero", Session.Tip());
        Assert.Contains("\"position\":7", HeroState(1));
        Assert.Contains("\"position\":-1", HeroState(3));
        Assert.True(team.HasValidSlot());
        s.Do("click TeamSettingControl CloseTeamSetting");
        // Closing the formation leaves the in-memory position equal to the saved one.
        Assert.Equal(7, Hero(1)._charState._position);
        s.Clean();
    }
}

// Options saved and restored, the tutorial pages and the guide, and quitting with the back key,
// played through the player. TutorialMenuItemControl#3-8 are the tutorial's six pages.
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test drives the player through Session command lines, then checks UI objects, static engine
/// values and saved prefs. Tests do not run in parallel, because this state is shared.
/// </summary>
public class OptionTests
{
    // Every setting is kept for all slots and comes back in the next run.
    [Fact]
    public void OptionsAreSavedAndRestoredInTheNextRun()
    {
        // A temporary file holds the prefs, so a second Session on the same path reads what the
        // first one saved. The finally block deletes the file even when an assertion fails.
        string file = Path.GetTempFileName();
        try
        {
            // The option dialog opens first, then each toggle is clicked once. Control setting is
            // opened, choice 1 is picked, and it is closed again.
            Session s = new Session(file).Play().Do("click OptionControl OnTouchOptionOpen\n" +
                "click OptionControl OnChangeSound\nclick OptionControl OnChangeMusic\nclick OptionControl OnChangeFreeDiamond\n" +
                "click OptionControl OnChangePowerSave\nclick OptionControl OnChangeHideControl\n" +
                "click OptionControl OnTouchControlSetting\nclick OptionControl OnChooseControl1\nclick OptionControl OnTouchControlSettingClose");
            OptionControl option = s.Get<OptionControl>();
            // Power save is what brings the frame rate down to 30.
            Assert.Equal(0f, NGUITools.soundVolume);
            Assert.Equal(30, Application.targetFrameRate);
            Assert.False(option._control.activeSelf);
            // Session.Pref falls back to -1, so each of these checks fails if the key was never
            // written.
            Assert.Equal(0, Session.Pref("soundon"));
            Assert.Equal(0, Session.Pref("musicon"));
            Assert.Equal(1, Session.Pref("neverfreediamond"));
            Assert.Equal(0, Session.Pref("controlsetting"));
            // quit ends the run, so the next Session starts the host again on the same file. Each
            // toggle's state then shows in whether its _inside object is active.
            s.Do("quit");

            s = new Session(file).Play();
            option = s.Get<OptionControl>();
            Assert.Equal(0f, NGUITools.soundVolume);
            Assert.False(option._sound_inside.activeSelf);
            Assert.False(option._music_inside.activeSelf);
            Assert.False(option._freediamond_inside.activeSelf);
            Assert.True(option._powersave_inside.activeSelf);
            Assert.Equal(30, Application.targetFrameRate);
            Assert.True(option._hidecontrol_inside.activeSelf);
            Assert.False(option._control.activeSelf);
            // After the restart the saved control choice 0 is still marked, and the joystick has
            // that layout: base moving, size 300 by 300.
            Assert.True(option._control_selections[0].activeSelf);
            Assert.False(option._control_selections[1].activeSelf);
            Assert.True(option._joystick.MoveBase);
            Assert.Equal(new Vector2(300, 300), option._joystick.GetComponent<RectTransform>().sizeDelta);
            s.Clean();
        }
        finally
        {
            File.Delete(file);
        }
    }

    // The tutorial's pages, one at a time, hold the player; the guide starts on floor 2 and steps through.
    [Fact]
    public void TutorialPagesShowOneAtATimeAndTheGuideStepsThrough()
    {
        // The tutorial replaces the option dialog and opens on its first page. While it shows, the
        // player counts as showing UI.
        Session s = new Session().Play().Do("click OptionControl OnTouchOptionOpen\nclick OptionControl OnClickTutorial");
        OptionControl option = s.Get<OptionControl>();
        Assert.True(option._tutorial_dlg.activeSelf);
        Assert.False(option._option_dlg.activeSelf);
        Assert.True(option._tutorial_menus[0]._related_obj.activeSelf);
        Assert.True(PlayerControl.Instance.IsShowingUI());

        // Pages run from #3 to #8, so #5 is page index 2; it shows and page 0 hides.
        s.Do("click TutorialMenuItemControl#5 OnClicked");
        Assert.True(option._tutorial_menus[2]._related_obj.activeSelf);
        Assert.False(option._tutorial_menus[0]._related_obj.activeSelf);
        // This jumps to the last page, index 5, marks its menu and hides the page shown before.
        s.Do("click OptionControl ShowTutorualPageBag");
        Assert.True(option._tutorial_menus[5]._sel.activeSelf);
        Assert.False(option._tutorial_menus[2]._related_obj.activeSelf);
        s.Do("click OptionControl OnClickTutorialClose");
        Assert.False(option._tutorial_dlg.activeSelf);
        Assert.False(PlayerControl.Instance.IsShowingUI());

        // Up column 1 and along row 8 to the ladder down; floor 2 talks, then the guide starts.
        s.Do("key UpArrow 70\nframes 1\nkey RightArrow 70\nframes 40\n" +
            "click ChatEventControl OnClickNext\nclick ChatEventControl OnClickNext\nframes 20");
        // Map index 1 is the second floor. Two Next clicks end its talk, and the guide is open 20
        // frames later.
        Assert.Equal(1, MapControl.Instance.GetCurMapIndex());
        GuideControl guide = s.Get<GuideControl>();
        Assert.True(guide._guide_dlg.activeSelf);
        Assert.True(guide._guide_steps[0].activeSelf);
        Assert.True(PlayerControl.Instance.IsShowingUI());
        s.Do("click GuideControl OnClickNextStep");
        Assert.False(guide._guide_steps[0].activeSelf);
        Assert.True(guide._guide_steps[1].activeSelf);
        // Three Next clicks in all pass every step, and the dialog closes.
        s.Do("click GuideControl OnClickNextStep\nclick GuideControl OnClickNextStep\nframes 20");
        Assert.False(guide._guide_dlg.activeSelf);
        Assert.False(PlayerControl.Instance.IsShowingUI());
        s.Clean();
    }

    // The guide is for the first round only.
    [Fact]
    public void TheGuideIsNotShownAfterTheFirstRound()
    {
        // The pref is written after the session starts but before Play, so the game loads with
        // slot 0's zhoumu already at 1.
        Session s = new Session();
        PlayerPrefs.SetInt("slot_0_zhoumu", 1);
        // ShowGuide is called directly, so only its own check on the round decides whether the
        // dialog opens.
        s.Play().Do("click GuideControl ShowGuide");
        Assert.False(s.Get<GuideControl>()._guide_dlg.activeSelf);
        Assert.False(PlayerControl.Instance.IsShowingUI());
        s.Clean();
    }

    // Two presses of the back key within a second ask to quit; cancel stays, quit quits.
    [Fact]
    public void TheBackKeyPressedTwiceQuickyAsksToQuit()
    {
        // The first two presses are 35 frames apart and open nothing. The third comes 10 frames
        // after the second, and that pair opens the dialog.
        Session s = new Session().Play().Do("key Escape\nframes 35\nkey Escape");
        GameObject dlg = s.Get<PluginManager>()._quit_dlg;
        Assert.False(dlg.activeSelf);
        s.Do("frames 10\nkey Escape");
        Assert.True(dlg.activeSelf);
        s.Do("click QuitGame OnClickCancel");
        Assert.False(dlg.activeSelf);
        // Cancel only hides the dialog, and isQuit stays false.
        Assert.False(Application.isQuit);

        // Two presses 2 frames apart reopen it, and Quit sets isQuit.
        s.Do("key Escape\nframes 2\nkey Escape\nclick QuitGame OnClickQuit");
        Assert.True(Application.isQuit);
        s.Clean();
    }
}

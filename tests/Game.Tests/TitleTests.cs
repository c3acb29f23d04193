// The title scene's jobs, and entering and leaving the game, played through the player.
using System.IO;
using UnityEngine;
using Xunit;

public class TitleTests
{
    [Fact]
    public void ChoosingASlotMakesItCurrent()
    {
        // No Play, so the click runs on the title scene.
        Session s = new Session().Do("click SaveSlotControl#2 OnClickSelect");
        Assert.Equal(2, Session.Pref("CurSaveSlotIndex"));
        // Only the selected slot glows.
        Assert.True(s.Get<SaveSlotControl>(2)._glow.activeSelf);
        Assert.False(s.Get<SaveSlotControl>(0)._glow.activeSelf);
    }

    [Fact]
    public void DeletingASlotAsksFirstAndCancelKeepsIt()
    {
        // Adding gold and returning home makes slot 0 a used slot with a delete button.
        Session s = new Session().Play().Do("click DataControl AddGold_1w\nclick OptionControl OnTouchHome\nframes 2");
        SaveSlotControl slot = s.Get<SaveSlotControl>(0);

        s.Do("click TitleControl OnClickDeleteSaveSlot SaveSlotControl#0\nclick TitleControl OnCancelDeleteSaveSlot");
        // Cancelling leaves slot 0's state at 1.
        Assert.Equal(1, Session.Pref("slot_0_state"));

        s.Do("click TitleControl OnClickDeleteSaveSlot SaveSlotControl#0");
        Assert.True(s.Get<TitleControl>()._confirm_delete_saveslot_dlg.activeSelf);
        s.Do("click TitleControl OnConfirmDeleteSaveSlot");
        // Confirming clears the slot: its label reads unused, the delete button hides, the bag
        // state is removed and the material pref reads -1.
        Assert.Equal("ui_unused", slot._save_slot_content.text);
        Assert.False(slot._delete_btn.activeSelf);
        Assert.Null(Session.PrefText("slot_0_bag_state"));
        Assert.Equal(-1, Session.Pref("slot_0_material"));
    }

    [Fact]
    public void SwitchingModeMovesToTheExpertSlotsAndBack()
    {
        Session s = new Session().Do("click SaveSlotControl#1 OnClickSelect\nclick TitleControl OnModeChanged\nframes 15");
        // In expert mode the selected slot 1 becomes index 11, and switching back restores 1.
        Assert.Equal(11, Session.Pref("CurSaveSlotIndex"));
        Assert.Equal("专家", s.Get<TitleControl>()._mode_label.text);
        s.Do("click TitleControl OnModeChanged\nframes 15");
        Assert.Equal(1, Session.Pref("CurSaveSlotIndex"));
    }

    [Fact]
    public void RecordsShowTheStoredScores()
    {
        Session s = new Session();
        // Both scores are written before the record dialog opens, and its labels must show them as
        // plain numbers.
        PlayerPrefs.SetInt("HighScore", 12);
        PlayerPrefs.SetInt("DreamRecord_KillCount", 3);
        s.Do("click TitleControl OnClickRecord");
        TitleControl title = s.Get<TitleControl>();
        Assert.True(title._record_dlg.activeSelf);
        Assert.Equal("12", title._normal_score_lb.text);
        Assert.Equal("3", title._dream_kill_lb.text);
        s.Do("click TitleControl OnCloseRecord");
        Assert.False(title._record_dlg.activeSelf);
    }

    [Fact]
    public void PlayingAnEmptySlotStartsANewGame()
    {
        Session s = new Session().Play();
        Assert.Equal("Game", Application.loadedLevelName);
        // A new game starts with 200 gold, hero 1 unlocked at position 5, and bag positions 0 and
        // 1.
        Assert.Equal(200, DataControl.Instance.GetGold());
        Assert.True(DataControl.Instance._heros[1]._charState._unlocked);
        Assert.Equal(5, DataControl.Instance._heros[1]._charState._position);
        Assert.Equal("0,1", Session.PrefText("slot_0_bag_state"));
        Assert.Equal("200", s.Get<UIControl>()._gold_count.text);
        s.Clean();
    }

    [Fact]
    public void PlayingAUsedSlotBringsTheSaveBackInTheNextRun()
    {
        // The temporary file carries the save from one Session to the next, so the second Play
        // reads what the first run saved before its quit.
        string file = Path.GetTempFileName();
        try
        {
            new Session(file).Play().Do("click DataControl AddGold_1w\nquit");
            Session s = new Session(file);
            s.Play();
            // 1,000,000,200 gold appears on the label as 10.00亿, in units of 100 million with two
            // decimals.
            Assert.Equal(1000000200, DataControl.Instance.GetGold());
            Assert.Equal("10.00亿", s.Get<UIControl>()._gold_count.text);
            s.Clean();
        }
        finally
        {
            // The file is deleted in finally, so it is removed even when an assertion fails.
            File.Delete(file);
        }
    }

    [Fact]
    public void HomeGoesBackToTheTitle()
    {
        Session s = new Session().Play().Do("click OptionControl OnTouchHome\nframes 2");
        // Home loads the Start scene, and slot 0 shows a delete button because it now holds a
        // save.
        Assert.Equal("Start", Application.loadedLevelName);
        Assert.True(s.Get<SaveSlotControl>(0)._delete_btn.activeSelf);
        s.Clean();
    }
}

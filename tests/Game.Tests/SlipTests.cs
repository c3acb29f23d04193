// Mended slips, each through the job that shows it, played through the player.
using System.Linq;
using UnityEngine;
using Xunit;

public class SlipTests
{
    /// <summary>
    /// Four UpArrow presses and one RightArrow press, each followed by frames, ending with 30
    /// frames; the three battle tests play this and then expect BattleControl to hold a hero.
    /// </summary>
    const string ToEnemy = "key UpArrow 10\nframes 1\nkey UpArrow 10\nframes 1\nkey UpArrow 10\nframes 1\nkey UpArrow 10\nframes 1\nkey RightArrow 10\nframes 30";

    static CharControl FightingHero()
    {
        // Takes the first entry in the battle's character dictionary whose identity is Hero; First
        // throws if there is none, so a walk that never starts a fight fails here.
        return BattleControl.Instance._all_Chars_dic.Values.First(c => c._charIdentity == CharControl.eCharIdentity.Hero);
    }

    [Fact]
    public void TheManaTalismanFillsManaEvenAboveLife()
    {
        Session s = new Session().Play().Do("click DataControl GetAllHufu\nframes 80");
        Assert.Equal(HuFu.HuFuType.MoFaGuoZhi, HuFuManager.Instance._hufu_states[1].GetHuFu()._type);
        CharControl hero = DataControl.Instance._heros[1];
        // Mana is set to twice Life so the test can tell a refill capped at Life from a full one:
        // with Life 100, Mana is 200 and only a refill to 200 passes.
        hero._charAttribute.Mana = 2 * hero._charAttribute.Life;
        // Emptying mp first makes any refill visible in _mp.
        hero.SetMp(0);

        // Opens the dialog for equipped slot 1 and uses the talisman there; the next checks expect
        // mp equal to Mana and the slot emptied.
        s.Do("click HuFuStateControl#1 OnClicked\nclick SingleHuFuControl OnClickUse");
        Assert.Equal(hero._charAttribute.Mana, hero._charState._mp);
        Assert.Null(HuFuManager.Instance._hufu_states[1].GetHuFu());
        s.Clean();
    }

    [Fact]
    public void ATalismanTakenAtTheAltarWaitsOneSecondBeforeItFlies()
    {
        Session s = new Session().Play().Do("click DataControl AddGold_1w");
        // Seven steps right, each followed by one frame; the walk is expected to end beside the
        // altar whose control is clicked next.
        for (int i = 0; i < 7; i++)
            s.Do("key RightArrow 10\nframes 1");
        s.Do("frames 10\nclick OpenJiTanControl OnClickUnlock\nclick OpenJiTanControl OnClickItem0");
        Transform drop = s.Get<ItemDropControl>().transform;
        // The start position is read only after the item is taken, so the frames before the take
        // do not count toward the wait.
        Vector3 start = drop.localPosition;

        s.Do("frames 28");
        // Unmoved after 28 frames and moved after 32 more in total, so the wait before the drop
        // flies must fall between those frame counts.
        Assert.Equal(start, drop.localPosition);
        s.Do("frames 4");
        Assert.NotEqual(start, drop.localPosition);
        s.Clean();
    }

    [Fact]
    public void ManaPercentFromGearRaisesManaAndANegativeOneIsSkipped()
    {
        // Hero 2 joins at the NPC and takes the bag's staff.
        Session s = new Session().Play().Do("key RightArrow 10\nframes 1\nkey UpArrow 10\nframes 1\nkey UpArrow 10\nframes 30\n" +
            "click ChatEventControl OnClickNext\nframes 5\nclick ChatEventControl OnClickNext\nframes 5\nclick ChatEventControl OnClickNext\nframes 30\n" +
            "click TeamInfoControl OnTouchTeam\nclick TeamInfoControl ShowHeroIndex 2\nclick TeamInfoControl OnClickEquipmentSlot EquipSlot6");
        CharControl hero = DataControl.Instance._heros[2];
        float mana = hero._charAttribute.Mana;
        // The first active EquipmentItemControl is taken as the staff that slot 6 lists.
        EquipmentItemControl staff = (EquipmentItemControl)Engine.FindComponents(typeof(EquipmentItemControl)).First(c => c.gameObject.activeInHierarchy);
        EquipmentAtt percent = new EquipmentAtt { _type = EquipmentAtt.EquipmentAttType.Mana_percent, _value = 50 };
        // Clearing the list and adding one Mana_percent of 50 makes that percent the only change,
        // so Mana 100 should become 150.
        staff.GetCurEquipment()._equipmentAttList.Clear();
        staff.GetCurEquipment()._equipmentAttList.Add(percent);

        // The click script addresses components by their index among all EquipmentItemControls, so
        // the staff's index builds the "#n" selector.
        s.Do("click EquipmentItemControl#" + Engine.FindComponents(typeof(EquipmentItemControl)).IndexOf(staff) + " OnClickSelect");
        // The last argument compares to three decimal places, which absorbs float rounding in mana
        // * 1.5f.
        Assert.Equal(mana * 1.5f, hero._charAttribute.Mana, 3);

        // The same EquipmentAtt object stays in the equipped staff's list, so changing its value
        // to -50 and resetting recomputes with it; Mana must return to the base value rather than
        // drop by half.
        percent._value = -50;
        hero.ResetAttribute();
        Assert.Equal(mana, hero._charAttribute.Mana, 3);
        s.Clean();
    }

    [Fact]
    public void ASlotWithNoMapYetShowsMapOne()
    {
        Session s = new Session().Play().Do("click OptionControl OnTouchHome\nframes 2");
        // After going home, slot 0 still records -1 as its last map index.
        Assert.Equal(-1, Session.Pref("slot_0_last_map_index"));
        // The label text is compared verbatim, and the 1 between the two keys is the map shown for
        // a slot without a map.
        Assert.Equal("ui_under1ui_under_end", s.Get<SaveSlotControl>(0)._save_slot_content.text);
    }

    [Fact]
    public void ABagPositionSavedTwiceLoadsOneItemAndNoStrayIcon()
    {
        Session s = new Session().Play().Do("click OptionControl OnTouchHome\nframes 2");
        // Bag position 1 is listed twice, and Play is then called again so the game loads this
        // edited save.
        PlayerPrefs.SetString("slot_0_bag_state", "0,1,1");
        s.Play();
        // Two children and two bag items under the parent mean the repeated position loaded one
        // item and left no extra icon.
        Assert.Equal(2, BagControl.Instance._item_parent.childCount);
        Assert.Equal(2, Engine.FindComponents(typeof(BagItemControl)).Count(c => c.transform.parent == BagControl.Instance._item_parent));
        Assert.Equal("tip_equip_repeat", s.Get<TipControl>()._tip.text);
        s.Clean();
    }

    [Fact]
    public void AFailedResurrectRollStillLetsTauntSaveTheHero()
    {
        Session s = new Session().Play().Do(ToEnemy);
        CharControl hero = FightingHero();
        // A Resurrect_self that never succeeds, and a taunt that keeps its holder alive once.
        hero._charAttribute._additionAttribute["Resurrect_self"] = new AdditionAttribute { _chance = 0, _value = 50 };
        // The taunt starts at the current action frame, with param 1 and a duration of 1000.
        hero._bufferManager.AddBattleBuffer(new BattleBuffer { key = "BF_Taunt", _param = 1, _duration = 1000, _lastFrame = BattleControl.Instance._actionFrame });

        SkillHelper.Instance.SetHp(hero, -10f);
        Assert.False(hero.IsDead());
        // Hp -10 would kill the hero; the taunt leaves it at 1 instead.
        Assert.Equal(1, hero._charState._hp);
        s.Clean();
    }

    [Fact]
    public void AFighterStillStonedAfterItsChillEndsKeepsTheStoneTint()
    {
        Session s = new Session().Play().Do(ToEnemy);
        CharControl hero = FightingHero();
        UIWidget draw = Utils.FindChild(hero.gameObject, "HeroDraw").GetComponent<UIWidget>();
        int frame = BattleControl.Instance._actionFrame;
        // Stone lasts 1000 frames and Chill only 1, so 10 frames later Chill has ended while Stone
        // is still active.
        hero._bufferManager.AddBattleBuffer(new BattleBuffer { key = "BF_Stone", _duration = 1000, _lastFrame = frame });
        hero._bufferManager.AddBattleBuffer(new BattleBuffer { key = "BF_Chill", _duration = 1, _lastFrame = frame });
        Color stone = new Color(0.25f, 0.25f, 0.25f);

        s.Do("frames 10");
        Assert.False(hero._bufferManager._battleBuffer.ContainsKey("BF_Chill"));
        // Stone's grey tint of 0.25 per channel must survive Chill's end; removing Stone should
        // then restore white.
        Assert.Equal(stone, draw.color);

        hero._bufferManager.RemoveBattleBuffer("BF_Stone");
        Assert.Equal(Color.white, draw.color);
        s.Clean();
    }

    [Fact]
    public void AHealingAuraHealsOnceATick()
    {
        Session s = new Session().Play().Do(ToEnemy);
        CharControl hero = FightingHero();
        hero.SetHp(10);
        // Three frames since the last tick: 10 percent of Life over 20 frames, three times.
        hero._bufferManager.AddBattleLightring(new BattleBuffer { key = "BF_Heal", _value = 10, _lastFrame = BattleControl.Instance._actionFrame - 3 });
        hero._bufferManager.RefreshLightringStatus();
        // Ten percent of Life per 20 frames, over three frames, is Life * 3 / 200: with Life 1000
        // that is 15, so hp goes from 10 to 25, and Max keeps the heal at least 1 when Life is
        // small.
        Assert.Equal(10 + Mathf.Max(1, hero._charAttribute.Life * 3 / 200), hero._charState._hp, 3);
        s.Clean();
    }
}

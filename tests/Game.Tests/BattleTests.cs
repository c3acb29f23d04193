// The battle jobs and the turn loop BattleControl.DoBattle, played through the player: the first enemy of Map1 stands
// at tile (2,5), the gambler at (8,3); then the rules they rest on.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BattleTests
{
    // From the start tile: up three, right one, up one walks into the enemy.
    static readonly string ToEnemy = MapTests.Walk("U3 R1 U1");

    static CharControl Hero
    {
        get { return DataControl.Instance._heros[1]; }
    }

    static List<CharControl> Enemies()
    {
        List<CharControl> enemies = new List<CharControl>();
        foreach (Component c in Engine.FindComponents(typeof(CharControl)))
        {
            CharControl fighter = (CharControl)c;
            if (fighter._charIdentity == CharControl.eCharIdentity.Enemy && fighter.transform.parent == BattleControl.Instance._enemy_parent)
                enemies.Add(fighter);
        }
        return enemies;
    }

    // Changes the saved game, as a save from an earlier run could hold it; the next entry loads it.
    static void Resave(string key, string from, string to)
    {
        string value = PlayerPrefs.GetString(key);
        Assert.Contains(from, value);
        PlayerPrefs.SetString(key, value.Replace(from, to));
    }

    // Home, then play the slot again; the map's rolls (enemy type, chest tip) follow the seed.
    static Session Reenter(Session s, int seed)
    {
        s.Do("click OptionControl OnTouchHome\nframes 2");
        UnityEngine.Random.seed = seed;
        return s.Play();
    }

    // Runs frames until a hero's turn shows the action bar.
    static void UntilHerosTurn(Session s)
    {
        BattleControl battle = s.Get<BattleControl>();
        battle._actionbar_hero_hp.text = string.Empty;
        for (int i = 0; i < 300 && battle._actionbar_hero_hp.text.Length == 0; i++)
            s.Do("frames 1");
    }

    [Fact]
    public void WalkingIntoAnEnemyOpensTheBattle()
    {
        Session s = new Session();
        UnityEngine.Random.seed = 4;
        s.Play().Do(ToEnemy);
        BattleControl battle = s.Get<BattleControl>();
        Assert.True(battle.InBattle());
        Assert.True(battle._battle_all.activeSelf);
        Assert.Equal(1.2f, Time.timeScale, 3);
        // The map enemy's two kinds, at the floor's level, at full life.
        List<CharControl> enemies = Enemies();
        Assert.Equal(2, enemies.Count);
        Assert.All(enemies, e => Assert.Equal(1, (int)e._charState._level));
        Assert.All(enemies, e => Assert.Equal(e._charAttribute.Life, e._charState._hp));

        // The fighters slide in; the hero's turn shows its action bar.
        UntilHerosTurn(s);
        Assert.Equal(280f, battle._player_parent.localPosition.x);
        Assert.Equal("ui_actionbar_life" + Hero._charState._hp.ToString("f0"), battle._actionbar_hero_hp.text);
        s.Clean();
    }

    [Fact]
    public void AManualAttackHurtsAnEnemyAndEndsTheHerosTurn()
    {
        Session s = new Session();
        UnityEngine.Random.seed = 4;
        s.Play().Do(ToEnemy);
        UntilHerosTurn(s);
        // Slot 0 is the attack, which leaves the skill to the hero; the first skill follows it.
        Assert.Null(s.Get<BattleActionControl>(0).GetSkill());
        Assert.Equal("skill_name_yongqidaji", s.Get<BattleActionControl>(1).GetSkill()._name);
        float life = 0;
        foreach (CharControl e in Enemies())
            life += e._charState._hp;

        s.Do("click BattleActionControl#0 OnSelected\nframes 30");
        float after = 0;
        foreach (CharControl e in Enemies())
            after += e._charState._hp;
        Assert.True(after < life);
        Assert.Equal(1200f, s.Get<BattleControl>()._battle_actionbar.transform.localPosition.x);
        s.Clean();
    }

    [Fact]
    public void AutoBattleWinsAndTheRewardsLevelTheHeroUp()
    {
        Session s = new Session().Play();
        // The saved hero is 70 exp short of level 2 (700).
        Resave("slot_0_hero1_level", "\"exp\":0", "\"exp\":630");
        Reenter(s, 1).Do("click BattleControl OnClickAutoBattle\nclick Utils RefreshTime\n" + ToEnemy);
        BattleControl battle = s.Get<BattleControl>();
        for (int i = 0; i < 100 && battle.InBattle(); i++)
            s.Do("frames 20");
        Assert.False(battle.InBattle());
        Assert.False(battle._battle_all.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.All(Enemies(), e => Assert.True(e.IsDead()));
        s.Do("frames 30");

        // Two normal kills at level 1: 2 x 60 exp and 2 x 110 gold; the enemy's fixed item, once.
        Assert.Equal(2, (int)Hero._charState._level);
        Assert.Equal(50, (int)Hero._charState._exp);
        Assert.Equal(1, (int)Hero._charState._skill_point);
        Assert.Contains("\"level\":2,\"exp\":50,\"skillpoint\":1", Session.PrefText("slot_0_hero1_level"));
        Assert.Equal(200 + 220, DataControl.Instance.GetGold());
        Assert.Contains("equip_fixed_name_1001", Session.PrefText("slot_0_bag_item2"));
        Assert.Equal(1, Session.Pref("slot_0_dropede_0_1"));
        // The map enemy is gone for good; the cleared floor drops its big chest; kill points fill the battle chest.
        Assert.Equal("e_0_1", Session.PrefText("slot_0_enemy_killed"));
        Assert.Equal(0, MapControl.Instance.GetEnemyCount());
        Assert.Equal(1, Session.Pref("slot_0_kill_enemy_count"));
        Assert.Single(Engine.FindComponents(typeof(MapChestControl)).FindAll(c => ((MapChestControl)c)._auto_open));
        Assert.Equal(10, Session.Pref("cur_bc_point"));

        // A gain far beyond the level cap stops at it, with one level's skill point.
        Hero._charState._level = DataControl.Instance._maxLevel - 1;
        Hero._charState.AddExp(100000000);
        Assert.Equal(DataControl.Instance._maxLevel, (int)Hero._charState._level);
        Assert.Equal(2, (int)Hero._charState._skill_point);
        s.Clean();
    }

    [Fact]
    public void EscapingEndsTheBattleAndLeavesTheEnemyOnTheMap()
    {
        Session s = new Session();
        UnityEngine.Random.seed = 4;
        s.Play().Do(ToEnemy);
        UntilHerosTurn(s);
        BattleControl battle = s.Get<BattleControl>();
        // A failed try (50%) loses the turn.
        UnityEngine.Random.seed = 2;
        s.Do("click BattleControl OnClickEscape\nframes 8");
        Assert.True(battle.InBattle());
        Assert.Contains(Engine.FindComponents(typeof(TipControl)), t => ((TipControl)t)._tip.text == "tip_escape_fail");
        Assert.Equal(1200f, battle._battle_actionbar.transform.localPosition.x);

        UntilHerosTurn(s);
        UnityEngine.Random.seed = 1;
        s.Do("click BattleControl OnClickEscape\nframes 2");
        Assert.False(battle.InBattle());
        Assert.False(battle._battle_all.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1, MapControl.Instance.GetEnemyCount());
        Assert.Null(Session.PrefText("slot_0_enemy_killed"));
        // The enemy is re-armed 5 s later, and the player still touching it fights again.
        s.Do("frames 120");
        Assert.False(battle.InBattle());
        s.Do("frames 40");
        Assert.True(battle.InBattle());
        s.Clean();
    }

    [Fact]
    public void ALostBattleCostsHalfTheGoldToRevive()
    {
        Session s = new Session();
        // The second cycle: six enemies at level 21.
        PlayerPrefs.SetInt("slot_0_zhoumu", 1);
        UnityEngine.Random.seed = 4;
        s.Play().Do("click BattleControl OnClickAutoBattle\n" + ToEnemy);
        BattleControl battle = s.Get<BattleControl>();
        for (int i = 0; i < 50 && battle.InBattle(); i++)
            s.Do("frames 20");
        Assert.False(battle.InBattle());
        Assert.True(Hero.IsDead());
        Assert.Contains("\"isdead\":true", Session.PrefText("slot_0_hero1_state"));
        Assert.Equal(1, MapControl.Instance.GetEnemyCount());
        UIControl ui = s.Get<UIControl>();
        Assert.True(ui._dead_dlg.activeSelf);
        Assert.Equal("-100", ui._dead_lost_gold.text);

        // Paying gold: the first hero comes back at half life, at the start of the floor.
        s.Do("click UIControl ConfirmDead\nframes 40");
        Assert.False(ui._dead_dlg.activeSelf);
        Assert.Equal(100, DataControl.Instance.GetGold());
        Assert.False(Hero.IsDead());
        Assert.Equal(Hero._charAttribute.Life / 2, Hero._charState._hp, 0);
        Assert.Contains("\"isdead\":false", Session.PrefText("slot_0_hero1_state"));
        Assert.Equal(new Vector3(100, 100, 0), s.Get<PlayerControl>()._player.localPosition);
        s.Clean();
    }

    [Fact]
    public void ADeadPartyLoadedFromTheSaveRevivesForDiamonds()
    {
        Session s = new Session().Play();
        Resave("slot_0_hero1_state", "\"isdead\":false", "\"isdead\":true");
        PlayerPrefs.SetInt("diamond", 150);
        Reenter(s, 1);
        UIControl ui = s.Get<UIControl>();
        Assert.True(ui._dead_dlg.activeSelf);

        s.Do("click UIControl RebornFromDead");
        Assert.False(ui._dead_dlg.activeSelf);
        Assert.Equal(50, Session.Pref("diamond"));
        Assert.False(Hero.IsDead());
        Assert.Equal(Hero._charAttribute.Life, Hero._charState._hp);
        Assert.True(MapBuffManager.Instance.HasBuff(eMapBuffType.Invisible));
        Assert.True(MapControl.Instance.IsPlayerInvisible());

        // 50 diamonds are not enough: the diamond store opens instead.
        Hero.SetDead(false);
        s.Do("click UIControl RebornFromDead");
        Assert.True(Hero.IsDead());
        Assert.Equal(50, Session.Pref("diamond"));
        Assert.True(ui._store_dlg.activeSelf);
        s.Clean();
    }

    [Fact]
    public void ADeadHeroIsRevivedForGoldOnTheHeroScreen()
    {
        Session s = new Session().Play().Do(MapTests.Walk("U1 R1 U1") + "frames 5\nclick ChatEventControl OnClickNext\nframes 20");
        Resave("slot_0_hero2_state", "\"isdead\":false", "\"isdead\":true");
        Reenter(s, 1).Do("click TeamInfoControl OnTouchTeam\nclick TeamInfoControl ShowHeroIndex 2");
        TeamInfoControl team = s.Get<TeamInfoControl>();
        CharControl priest = DataControl.Instance._heros[2];
        Assert.True(priest.IsDead());
        Assert.False(s.Get<UIControl>()._dead_dlg.activeSelf);
        // Level 1: 1 x 3 x 110 gold, more than the 200 in the purse.
        Assert.Equal("330", team._reborn_cost.text);
        s.Do("click TeamInfoControl OnClickReborn");
        Assert.True(priest.IsDead());

        s.Do("click DataControl AddGold_1w\nclick TeamInfoControl OnClickReborn");
        Assert.False(priest.IsDead());
        Assert.Equal(1000000200 - 330, DataControl.Instance.GetGold());
        Assert.False(team._reborn.activeSelf);
        Assert.Contains("\"isdead\":false", Session.PrefText("slot_0_hero2_state"));
        s.Clean();
    }

    [Fact]
    public void WinningTheGambleBattleRaisesTheDiscount()
    {
        Session s = new Session().Play();
        // A level-80 hero in the second cycle, when the gambler offers the battle.
        Resave("slot_0_hero1_level", "\"level\":1,\"exp\":0,\"skillpoint\":0,\"hp\":100,", "\"level\":80,\"exp\":0,\"skillpoint\":0,\"hp\":99999,");
        PlayerPrefs.SetInt("slot_0_zhoumu", 1);
        Reenter(s, 1).Do("click Utils RefreshTime\nframes 3\nclick BattleControl OnClickAutoBattle\n" + MapTests.Walk("U1 R7 U1") + "frames 5");
        GambleControl gamble = s.Get<GambleControl>();
        Assert.True(gamble._discount_parent.activeSelf);
        Assert.Equal("100%", gamble._discount_value.text);

        s.Do("click GambleControl OnClickGambleBattleFree\nclick GambleControl StartGambleBattle");
        BattleControl battle = s.Get<BattleControl>();
        Assert.True(battle.InBattle());
        Assert.Equal(1, Session.Pref("gamblebattle_trycount"));
        // Level 40 enemies, life and damage x0.8.
        Assert.All(Enemies(), e => Assert.Equal(40, (int)e._charState._level));
        for (int i = 0; i < 100 && battle.InBattle(); i++)
            s.Do("frames 20");
        s.Do("frames 5");
        Assert.False(battle.InBattle());
        Assert.Equal(1, Session.Pref("slot_0_gamble_discount_time"));
        Assert.Equal(1, Session.Pref("slot_0_max_gamble_discount_time"));
        // First win: the fixed staff, up to 10 levels under the strongest hero's, and a rune.
        Assert.Contains("equip_fixed_name_100091", Session.PrefText("slot_0_bag_item2"));
        Assert.InRange(int.Parse(System.Text.RegularExpressions.Regex.Match(Session.PrefText("slot_0_bag_item2"), "\"level\":(\\d+)").Groups[1].Value), 70, 80);
        Assert.Equal(1, Session.Pref("slot_0_rune_red", 0) + Session.Pref("slot_0_rune_yellow", 0) + Session.Pref("slot_0_rune_blue", 0));
        s.Clean();
    }

    [Fact]
    public void ArmourTakesItsShareOfAHitAndACritAddsHalf()
    {
        Session s = new Session();
        UnityEngine.Random.seed = 4;
        s.Play().Do(ToEnemy);
        CharControl enemy = Enemies()[0];
        SkillBase attack = Hero._skillTree._skillList[0];
        enemy._charAttribute.Life = 1000;
        // The hero's basic attack, with the dodge, block and crit rolls the same each time.
        System.Func<float, float> hit = armour =>
        {
            enemy._charAttribute._armor = armour;
            enemy._charState._hp = 1000;
            UnityEngine.Random.seed = 7;
            SkillHelper.Instance.CalculationActiveSkill(attack, attack._cells[0], Hero, enemy, 0);
            return 1000 - enemy._charState._hp;
        };
        float bare = hit(0);
        Assert.True(bare > 1);
        // Armour a takes a / (a + level x 20) at the attacker's level 1.
        Assert.Equal(bare / 2, hit(20), 2);
        Assert.Equal(bare / 4, hit(60), 2);
        TestBed.Instance._debug_always_crit = true;
        Assert.Equal(bare * 1.5f, hit(0), 2);
        s.Clean();
    }

    [Fact]
    public void EscapeSucceedsHalfTheTimeAndMoreWithADianHouPet()
    {
        Session s = new Session();
        UnityEngine.Random.seed = 1;
        s.Play();
        System.Func<int> fails = () =>
        {
            int before = Engine.FindComponents(typeof(TipControl)).Count;
            for (int i = 0; i < 400; i++)
                BattleControl.Instance.OnClickEscape();
            return Engine.FindComponents(typeof(TipControl)).Count - before;
        };
        Assert.InRange(fails(), 170, 230);

        // A 3-star level-30 DianHou pet: (1 + 3 x 3) x 4 = 40, so 50% x 1.4 = 70% get away.
        Pet pet = Pet.GeneratePet(3);
        pet.SetFixSkill(new List<PetSkill> { new PetSkill { Type = PetSkill.SkillType.DianHou } }, new List<PetSkill>(), 3);
        pet.Level = 30;
        Assert.True(MapControl.Instance.DropPetToMap(pet, Vector3.zero, false));
        Assert.Equal(40f, PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.DianHou));
        Assert.InRange(fails(), 90, 150);
        s.Clean();
    }

    [Fact]
    public void RewardsFollowTheEnemyType()
    {
        // Seeds that roll each map enemy type; two kills at level 1 give 60 exp and 110 gold each (a normal enemy's
        // rewards: AutoBattleWinsAndTheRewardsLevelTheHeroUp).
        var cases = new[]
        {
            new { Seed = 3, Type = MapEnemyControl.MapEnemyType.Blue, Exp = 144, Gold = 220, Diamonds = 0 },
            new { Seed = 17, Type = MapEnemyControl.MapEnemyType.Rare, Exp = 240, Gold = 220, Diamonds = 0 },
            new { Seed = 2, Type = MapEnemyControl.MapEnemyType.Gold, Exp = 120, Gold = 660, Diamonds = 2 },
        };
        foreach (var c in cases)
        {
            Session s = new Session();
            UnityEngine.Random.seed = c.Seed;
            s.Play();
            Assert.Equal(c.Type, s.Get<MapEnemyControl>()._type);
            // The test bed's direct win: the battle is won as it starts.
            TestBed.Instance._debug_directwin = true;
            s.Do(ToEnemy + "frames 45");
            Assert.Equal(c.Exp, (int)Hero._charState._exp);
            Assert.Equal(200 + c.Gold, DataControl.Instance.GetGold());
            Assert.Equal(c.Diamonds, Session.Pref("diamond", 0));
            s.Clean();
        }

        // Amounts by cycle: from the third cycle kills pay double, chests triple.
        int exp = Economicystem.GetEnemyExp(10);
        int gold = Economicystem.GetEnemyGold(10);
        int chest = Economicystem.GetChestGold(10);
        TestBed.Instance._debug_zhoumu = 2;
        Assert.Equal(exp * 2, Economicystem.GetEnemyExp(10));
        Assert.Equal(gold * 2, Economicystem.GetEnemyGold(10));
        Assert.Equal(chest * 3, Economicystem.GetChestGold(10));
    }
}

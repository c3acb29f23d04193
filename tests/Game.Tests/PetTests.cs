// Pets (choose, release, feed, lock, merge, reset a skill) and a pet's level-up and star caps, played through the
// player. PetItemControl#n is the n-th pet of the dialog's list.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class PetTests
{
    // A pet as saved in pet_state: its kind, star, level, lock and skill types.
    static string P(int kind, int star, int level, bool locked, params int[] skills)
    {
        List<string> s = new List<string>();
        foreach (int type in skills)
            s.Add("{\"type\":" + type + ",\"star\":" + Mathf.Min(3, star) + "}");
        return "{\"kind\":" + kind + ",\"star\":" + star + ",\"level\":" + level + ",\"exp\":0,\"locked\":" + (locked ? 1 : 0) +
            ",\"skills\":[" + string.Join(",", s) + "]}";
    }

    // A game with these pets and some bread, its pet dialog open on the current pet.
    static Session WithPets(int bread, int cur, params string[] pets)
    {
        Session s = new Session();
        PlayerPrefs.SetString("pet_state", "{\"pets\":[" + string.Join(",", pets) + "]}");
        PlayerPrefs.SetInt("cur_pet_index", cur);
        PlayerPrefs.SetInt("bread_count", bread);
        return s.Play().Do("click PetStateControl OnClicked");
    }

    static List<Pet> Pets() { return PetManager.Instance.GetPetList(); }

    // The choice, a fed level and a lock are saved and come back in the next run.
    [Fact]
    public void PetsArePickedUpChosenFedLockedAndReleased()
    {
        string file = Path.GetTempFileName();
        try
        {
            Session s = new Session(file).Play().Do("click DataControl GetRandomPet\nframes 2\n" +
                "click ItemDropControl#0 OnClickPet\nclick ItemDropControl#1 OnClickPet\nclick ItemDropControl#2 OnClickPet\n" +
                "click DataControl GetBread\nclick PetStateControl OnClicked");
            SinglePetControl dlg = s.Get<SinglePetControl>();
            Assert.Equal(3, Pets().Count);
            Assert.Equal(0, Session.Pref("cur_pet_index"));
            Assert.Equal("ui_spirit_chosen", dlg._choose_lb.text);

            Pet second = Pets()[1];
            s.Do("click PetItemControl#1 OnClicked");
            Assert.Equal("ui_spirit_choose", dlg._choose_lb.text);
            s.Do("click SinglePetControl OnClickChoose");
            Assert.False(dlg._single_pet_show_dlg.activeSelf);
            Assert.Equal(1, Session.Pref("cur_pet_index"));
            Assert.True(second._locked);

            s.Do("click PetStateControl OnClicked\nclick SinglePetControl OnClickEatBread");
            Assert.True(second.Level > 1);
            Assert.Equal(999, Session.Pref("bread_count"));
            Assert.Equal("x999", dlg._bread_count.text);
            Assert.Equal(second.Level.ToString(), s.Get<PetStateControl>()._lv.text);

            int star = Pets()[2].Star;
            s.Do("click PetItemControl#2 OnClicked\nclick SinglePetControl OnClickDrop");
            Assert.Equal(2, Pets().Count);
            Assert.Equal(999 + star, Session.Pref("bread_count"));

            s.Do("click PetItemControl#0 OnClicked\nclick SinglePetControl OnClickLocked\nquit");
            s = new Session(file).Play();
            Assert.Equal(2, Pets().Count);
            Assert.Equal(1, PetManager.Instance.GetCurPetIndex());
            Assert.Equal(second.Level, Pets()[1].Level);
            Assert.True(Pets()[0]._locked);
            s.Clean();
        }
        finally
        {
            File.Delete(file);
        }
    }

    // A maxed pet merges with one of its star into a locked pet a star higher, keeping the skills both had.
    [Fact]
    public void MergeTakesAMaxedPetAndOneOfItsStarToTheNextStar()
    {
        Session s = WithPets(0, 0, P(0, 2, 30, false, 0, 1, 2), P(3, 2, 1, false, 0, 3, 4), P(5, 3, 1, false, 5, 6, 7, 8));
        SinglePetControl dlg = s.Get<SinglePetControl>();
        Assert.True(dlg._merge_btn.activeSelf);
        Assert.False(dlg._feed_btn.activeSelf);

        s.Do("click SinglePetControl OnClickMerge");
        Assert.True(dlg._merge_select.activeSelf);
        Assert.Single(dlg._spirit_select_parent.GetComponentsInChildren<SelectSpiritControl>());

        s.Do("click SinglePetControl OnClickConfirmMerge");
        Pet merged = Pets()[0];
        Assert.Equal(2, Pets().Count);
        Assert.Equal(3, merged.Star);
        Assert.Equal(1, merged.Level);
        Assert.True(merged._locked);
        Assert.Equal(4, merged.GetSkills().Count);
        Assert.True(merged.GetSkills().ContainsKey(PetSkill.SkillType.XunBao));
        foreach (PetSkill.SkillType type in merged.GetSkills().Keys)
            Assert.True((int)type <= 4);
        Assert.False(dlg._merge_select.activeSelf);
        Assert.Contains("\"star\":3,\"level\":1,\"exp\":0,\"locked\":1", Session.PrefText("pet_state"));

        // Below its top level a pet finds no partner.
        s.Do("click PetItemControl#1 OnClicked\nclick SinglePetControl OnClickMerge");
        Assert.Equal("tip_no_spirit_can_merge", Session.Tip());
        Assert.False(dlg._merge_select.activeSelf);
        s.Clean();
    }

    // Top levels 20/30/40/50/60 by star: fed up to it, the pet stops there and offers a merge, but not at 5 stars.
    [Fact]
    public void APetLevelsUpToTheTopOfItsStarAndNoFurther()
    {
        Session s = WithPets(5, 0, P(0, 1, 19, false, 0, 1), P(1, 4, 50, false, 1, 2, 3, 4, 5), P(2, 5, 59, false, 2, 3, 4, 5, 6, 7).Replace("\"exp\":0", "\"exp\":15400"));
        SinglePetControl dlg = s.Get<SinglePetControl>();
        Pet pet = Pets()[0];
        Assert.Equal(2, pet.GetSkills()[PetSkill.SkillType.XunBao].Level);

        s.Do("click SinglePetControl OnClickEatBread");
        Assert.Equal(20, pet.Level);
        Assert.Equal(0, pet.Exp);
        Assert.Equal(3, pet.GetSkills()[PetSkill.SkillType.XunBao].Level);
        Assert.False(dlg._feed_btn.activeSelf);
        Assert.True(dlg._merge_btn.activeSelf);
        Assert.Equal("ui_level20", s.Get<PetItemControl>(0)._lv.text);

        s.Do("click SinglePetControl OnClickEatBread");
        Assert.Equal("tip_max_pet_level", Session.Tip());
        Assert.Equal(4, Session.Pref("bread_count"));
        Assert.Equal(20, pet.Level);

        s.Do("click PetItemControl#1 OnClicked");
        Assert.True(dlg._merge_btn.activeSelf);
        Assert.True(dlg._skills[4].gameObject.activeSelf);
        Assert.False(dlg._skills[5].gameObject.activeSelf);
        s.Do("click SinglePetControl OnClickEatBread");
        Assert.Equal(50, Pets()[1].Level);

        s.Do("click PetItemControl#2 OnClicked\nclick SinglePetControl OnClickEatBread\nclick SinglePetControl OnClickEatBread");
        Assert.Equal(60, Pets()[2].Level);
        Assert.False(dlg._feed_btn.activeSelf);
        Assert.False(dlg._merge_btn.activeSelf);
        Assert.True(dlg._skills[5].gameObject.activeSelf);
        Assert.Equal(3, Session.Pref("bread_count"));
        s.Clean();
    }

    // A 5-star pet's skill is reset by eating another 5-star pet: a skill it lacks replaces it, or, with none,
    // the skill gains a star, up to 4.
    [Fact]
    public void ResettingASkillTakesAnotherFiveStarPet()
    {
        Session s = WithPets(0, 0, P(0, 5, 60, true, 0, 1, 2, 3, 4, 5), P(6, 5, 1, false, 6, 7, 8, 9, 10, 11),
            P(1, 5, 1, false, 0, 1, 2, 3, 4, 5), P(2, 5, 1, false, 0, 1, 2, 3, 4, 5), P(3, 4, 50, false, 0, 1, 2, 3, 4));
        SinglePetControl dlg = s.Get<SinglePetControl>();
        Pet pet = Pets()[0];
        Assert.True(dlg._skills[1]._reset_btn.activeSelf);

        s.Do("click PetSkillControl#1 OnClickReset");
        Assert.True(dlg._reset_skill_dlg.activeSelf);
        Assert.Equal("pet_skill_name_DianHou", dlg._reset_skill._name.text);
        Assert.Equal(3, dlg._spirit_select_parent_resetskill.GetComponentsInChildren<SelectSpiritControl>().Length);

        // The second candidate has the same skills: DianHou goes up a star.
        s.Do("click SelectSpiritControl#2 SetSelected\nclick SinglePetControl OnClickConfirmResetSkill\nframes 35");
        Assert.Equal(4, Pets().Count);
        Assert.Equal(4, pet.GetSkills()[PetSkill.SkillType.DianHou].Star);
        Assert.Equal(2, dlg._spirit_select_parent_resetskill.GetComponentsInChildren<SelectSpiritControl>().Length);

        // At 4 stars it goes no higher, and the pet offered is kept.
        s.Do("click SelectSpiritControl#2 SetSelected\nclick SinglePetControl OnClickConfirmResetSkill");
        Assert.Equal("tip_can_not_levelup_skill", Session.Tip());
        Assert.Equal(4, Pets().Count);

        // The first candidate's skills are all new to the pet: one of them takes DianHou's place and star.
        s.Do("click SelectSpiritControl#1 SetSelected\nclick SinglePetControl OnClickConfirmResetSkill\nframes 35");
        Assert.Equal(3, Pets().Count);
        Assert.False(pet.GetSkills().ContainsKey(PetSkill.SkillType.DianHou));
        Assert.Equal(6, pet.GetSkills().Count);
        PetSkill taken = null;
        foreach (PetSkill skill in pet.GetSkills().Values)
        {
            if ((int)skill.Type >= 6)
                taken = skill;
        }
        Assert.Equal(4, taken.Star);
        Assert.Equal(taken.SkillName, dlg._reset_skill._name.text);
        Assert.Contains("\"type\":" + (int)taken.Type + ",\"star\":4", Session.PrefText("pet_state"));
        s.Clean();
    }

    // A locked pet and the last pet stay; releasing a pet before the current one keeps the current one chosen,
    // and a 4-star pet leaves bread (star x (1 + level/10)) and a 3-star pet behind.
    [Fact]
    public void ReleasingRefusesLockedAndLastPetsAndRewardsByStar()
    {
        Session s = WithPets(0, 1, P(1, 4, 20, false, 1, 2, 3, 4, 5), P(0, 1, 5, true, 0, 1), P(2, 2, 1, true, 2, 3, 4));
        s.Do("click PetItemControl#2 OnClicked\nclick SinglePetControl OnClickDrop");
        Assert.Equal("tip_item_locked", Session.Tip());
        Assert.Equal(3, Pets().Count);

        s.Do("click PetItemControl#0 OnClicked\nclick SinglePetControl OnClickDrop\nframes 2");
        Assert.Equal(2, Pets().Count);
        Assert.Equal(0, PetManager.Instance.GetCurPetIndex());
        Assert.Equal(0, Session.Pref("cur_pet_index"));
        Assert.Equal("5", s.Get<PetStateControl>()._lv.text);
        Assert.Equal(4 * (1 + 20 / 10), Session.Pref("bread_count"));
        int three_star_pets = 0;
        foreach (Component c in Engine.FindComponents(typeof(ItemDropControl)))
        {
            if (((ItemDropControl)c)._pet_stars[2].activeSelf)
                three_star_pets++;
        }
        Assert.Equal(1, three_star_pets);

        s.Do("click PetItemControl#1 OnClicked\nclick SinglePetControl OnClickLocked\nclick SinglePetControl OnClickDrop");
        Assert.Single(Pets());
        s.Do("click SinglePetControl OnClickDrop");
        Assert.Equal("tip_cant_release_pet", Session.Tip());
        Assert.Single(Pets());
        s.Clean();
    }
}

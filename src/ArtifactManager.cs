/*
 * Builds per-character artifacts from a fixed table, records which of their attributes are locked,
 * prices the next unlock in gems and hands the unlock progress to DataControl for saving.
 * LoadArtifact calls CreateArtifactByCharIndex, which fills the attribute list through AddAttr in
 * a fixed order. It then locks every attribute past the given unlock index. GetUnlockGemCount
 * reads those lock flags back, and SaveArtifact persists only the index. Apart from the lazily
 * created shared instance, the class keeps no state, so each call works only on the artifact or
 * indices passed in.
 */
using UnityEngine;

public class ArtifactManager
{
    /// <summary>
    /// Result of GetUnlockGemCount. When nothing is priced, both fields keep their defaults: the
    /// enum's zero value and a count of 0.
    /// </summary>
    public class UnlockRequire
    {
        public ConsumeItem.ConsumeItemType _gemType;
        public int _count;
    }
    
    static ArtifactManager instance;
    /// <summary>
    /// Creates the shared instance on first access and returns the same one afterwards. The
    /// constructor is public, so code can still build separate instances with new.
    /// </summary>
    static public ArtifactManager Instance
    {
        get
        {
            if(instance == null)
            {
                instance = new ArtifactManager();
            }

            return instance;
        }
    }



    public ArtifactManager()
    {
    }
    

    /// <summary>
    /// Prices only the first locked attribute, scanning from index 0. LoadArtifact locks everything
    /// after the unlock index, so the first locked slot is the next one to unlock. The slot's index
    /// picks the gem type and count. For example, with unlock index 3, slots 0–3 are open and slot
    /// 4 is the first locked one, so the result is HanBingJingCui ×1. A null artifact or an
    /// artifact with no locked attributes returns the defaults with count 0.
    /// </summary>
    public UnlockRequire GetUnlockGemCount(Artifact artifact)
    {
        UnlockRequire ret = new UnlockRequire();

        if(artifact != null)
        {
            for(int i=0; i<artifact._attrs.Count; i++)
            {
                if(artifact._attrs[i]._isLocked)
                {
                    // Only indices 0–9 are priced. A locked slot at index 10 or higher matches no
                    // case, so the loop moves on and can end by returning the defaults.
                    switch(i)
                    {
                    case 0:
                        ret._gemType = ConsumeItem.ConsumeItemType.HanBingWeiLi;
                        ret._count = 1;
                        // Returning here keeps the cost to the single next slot rather than a sum
                        // over all locked slots.
                        return ret;
                    case 1:
                        ret._gemType = ConsumeItem.ConsumeItemType.HanBingWeiLi;
                        ret._count = 2;
                        return ret;
                    case 2:
                        ret._gemType = ConsumeItem.ConsumeItemType.HanBingJingHua;
                        ret._count = 1;
                        return ret;
                    case 3:
                        ret._gemType = ConsumeItem.ConsumeItemType.HanBingJingHua;
                        ret._count = 2;
                        return ret;
                    case 4:
                        ret._gemType = ConsumeItem.ConsumeItemType.HanBingJingCui;
                        ret._count = 1;
                        return ret;
                    case 5:
                        ret._gemType = ConsumeItem.ConsumeItemType.HanBingJingCui;
                        ret._count = 2;
                        return ret;
                    case 6:
                        ret._gemType = ConsumeItem.ConsumeItemType.HanBingZhiXin;
                        ret._count = 1;
                        return ret;
                    case 7:
                        ret._gemType = ConsumeItem.ConsumeItemType.HanBingZhiXin;
                        // The last tier's count doubles at each step: 1, 4, 8, 16 for indices 6–9.
                        ret._count = 4;
                        return ret;
                    case 8:
                        ret._gemType = ConsumeItem.ConsumeItemType.HanBingZhiXin;
                        ret._count = 8;
                        return ret;
                    case 9:
                        ret._gemType = ConsumeItem.ConsumeItemType.HanBingZhiXin;
                        ret._count = 16;
                        return ret;
                    }
                }
            }            
        }

        return ret;
    }
    
    /// <summary>
    /// unlockIndex is the highest open attribute index. Passing -1 locks all ten attributes, and 9
    /// or more opens them all. For example, unlockIndex 2 leaves indices 0–2 unlocked and 3–9
    /// locked. A charIndex outside 0–10 gives an artifact with an empty attribute list, so the loop
    /// does nothing. A new Artifact is built on every call, so lock flags never carry over between
    /// loads.
    /// </summary>
    public Artifact LoadArtifact(int unlockIndex, int charIndex)
    {
        Artifact artifact = CreateArtifactByCharIndex(charIndex);
        for (int i = 0; i < artifact._attrs.Count; i++)
        {
            artifact._attrs[i]._isLocked = i > unlockIndex;
        }

        return artifact;
    }
    
    /// <summary>
    /// A negative owner index skips the save without any signal. unlockIndex is forwarded
    /// unchanged, with no range check against the attribute count.
    /// </summary>
    public void SaveArtifact(int ownerCharIndex,int unlockIndex)
    {
        if(ownerCharIndex >= 0)
        {
            DataControl.Instance.SaveHeroUnlockArtifactIndex(ownerCharIndex, unlockIndex);    
        }
    }

    /// <summary>
    /// Each handled charIndex, 0 through 10, adds exactly ten attributes. The order of the AddAttr
    /// calls is the attribute index, which decides both unlock order and gem cost tier in
    /// GetUnlockGemCount. Reordering lines therefore changes which bonus each unlock step grants.
    /// An unhandled charIndex falls through the switch and returns an artifact with the owner set
    /// and no attributes.
    /// </summary>
    private Artifact CreateArtifactByCharIndex(int charIndex)
    {
        Artifact artifact = new Artifact();
        artifact._ownerCharIndex = charIndex;
        // Clearing first guarantees the list holds only the entries added below, whatever Artifact
        // starts with. That keeps indices 0–9 aligned with the cost table.
        artifact._attrs.Clear();

        switch (charIndex)
        {
        case 0:
            artifact._name = "";
            artifact._iconName = "";
            // Index 0 here is always the first unlock and costs the cheapest tier. Index 9, the
            // last AddAttr in each case, is the one priced at 16.
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Int, 50);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Skill_hanbingjian, 20);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Crit_chance, 10);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Ignore_dodge, 15);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Enhance_cold_frozen, 50);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Speed, 20);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Crit_damage, 400);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Skill_baofengxue, 1);
            // The same attribute type can appear twice in one artifact, here Int at indices 0 and
            // 8. AddAttr never merges them, so they stay as separate entries with separate lock
            // flags.
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Int, 2000);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Level_baofengxue, 5);

           
            break;

        case 1:
            artifact._name = "";
            artifact._iconName = "";
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Str, 50);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Skill_wuweidaji, 20);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Vit, 200);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Enhance_phy, 20);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Skill_yongzhexuetong, 25);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Ignore_dodge, 20);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Ignore_phy_res, 50);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Skill_zhendiji, 2);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Life, 100);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Level_all, 2);


            break;

        case 2:
            artifact._name = "";
            artifact._iconName = "";
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Int, 50);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Skill_zhiliaoshu, 1);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Speed, 10);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Crit_damage, 75);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Enhance_holy_damage, 30);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Vit, 600);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Ignore_holy_res, 50);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Skill_shenshengxinxing, 100);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Int, 2000);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Level_shenshengxinxing, 5);

            break;

        case 3:
            artifact._name = "";
            artifact._iconName = "";
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Str, 50);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Skill_shenpan_two_target, 1);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Vit, 200);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Crit_chance, 15);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Skill_shenpan_damage, 50);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Crit_damage, 250);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Str, 1000);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Skill_shenpan_debuff, 1);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Vit, 2000);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Level_all, 2);


            break;
        case 4:
            artifact._name = "";
            artifact._iconName = "";
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Dex, 50);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Skill_xuli, 1);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Crit_chance, 10);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Ignore_dodge, 15);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Skill_zhimingsheji, 2000);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Crit_damage, 250);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Ignore_fire_res, 50);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Skill_zhiyuxi, 1);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Dex, 2000);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Level_all, 2);


            break;
        
        case 5:
            artifact._name = "";
            artifact._iconName = "";
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Dex, 50);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Skill_touxi, 20);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Speed, 10);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Crit_chance, 15);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Skill_anshabiaoji, 50);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Enhance_boss, 45);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Crit_damage, 400);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Cp, 2);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Dex, 2000);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Level_all, 2);


            break;

        case 6:
            artifact._name = "";
            artifact._iconName = "";
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Int, 50);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Skill_guqiang, 1);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Crit_chance, 10);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Speed, 15);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Enhance_summon_poison, 1);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Int, 600);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Crit_damage, 400);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Skill_xueroulianyu, 4);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Summon_life, 200);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Level_all, 2);


            break;


        case 7:
            artifact._name = "";
            artifact._iconName = "";
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Int, 50);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Skill_jixian, 50);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Crit_chance, 10);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Mana_regen, 150);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Skill_linghunxuanlv, 50);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Speed, 20);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Int, 1000);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Skill_shouhuzhange, 1);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Vit, 2000);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Level_all, 2);

            break;
        
        case 8:
            artifact._name = "";
            artifact._iconName = "";
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Dex, 50);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Skill_shouge, 20);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Str, 200);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Crit_chance, 15);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Skill_baoleixingtai, 50);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Ignore_dodge, 20);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Int, 1000);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Skill_zhongjixingtai, 100);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Mp, 100);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Level_all, 2);


            break;
        
        case 9:
            artifact._name = "";
            artifact._iconName = "";
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Int, 50);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Skill_aoshuchongji, 30);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Speed, 10);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Crit_damage, 75);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Skill_qusan, 35);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Enhance_elites, 45);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Int, 1000);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Skill_jinmojiejie, 2);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Mp, 100);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Level_all, 2);

            break;
        case 10:
            artifact._name = "";
            artifact._iconName = "";
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Str, 50);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Skill_leitinglianyu_damage, 20);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Crit_chance, 10);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Ignore_dodge, 15);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Skill_leishenzhichui, 50);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Enhance_boss, 45);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Crit_damage, 400);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Skill_leitinglianyu_all_target, 1);            
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Str, 2000);
            AddAttr(artifact, ArtifactAttr.ArtifactAttrType.Level_fengbaojiejie, 5);


            break;



        }



        return artifact;

    }

    /// <summary>
    /// Appends a new attribute to the end of the list, so each call's position becomes its index.
    /// Integer arguments are widened to float for _value.
    /// </summary>
    void AddAttr(Artifact artifact, ArtifactAttr.ArtifactAttrType attrType, float value)
    {
        ArtifactAttr artifactAttr = new ArtifactAttr();
        artifactAttr._type = attrType;
        artifactAttr._value = value;
        artifact._attrs.Add(artifactAttr);
    }
}

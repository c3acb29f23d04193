/*
 * Static formulas that turn a level, star count, item type or counter into amounts of gold,
 * experience, rune stone, diamond or material. Most gold prices are multiples of GetGoldByLevel,
 * which is 100 plus 10 per level, and many are multiplied by the level again, so they grow with
 * its square. Experience curves use Mathf.Pow, truncate to int, and then floor to a multiple of 10
 * or 50 with an integer divide and multiply. Several rewards are doubled or tripled when
 * DataControl reports a zhoumu above 1, and two amounts are larger inside the Windows or macOS
 * editor. No state is kept.
 */
using UnityEngine;

public class Economicystem
{
    /// <summary>
    /// Base unit for most prices: level 0 gives 100, level 1 gives 110, and level 10 gives 200.
    /// </summary>
    public static int GetGoldByLevel(int level)
    {
        return 100 + level * 10;
    }

    public static int GetEnemyGold(int level)//杀死野怪一次得到X金钱
    {
        int gold = GetGoldByLevel(level);

        // Kill gold doubles when zhoumu is above 1, so level 10 gives 200, or 400 in a later
        // zhoumu.
        if(1 < DataControl.Instance.GetZhoumu())
        {
            return gold * 2;
        }


        return gold;
    }

    public static int GetResetMapGold(int level)//重置地图X金钱
    {
        // Level 10 costs 10 * 4 * 200 = 8000, so cost grows roughly with the square of the level.
        return level * 4 * GetGoldByLevel(level);
    }

    public static int GetRecoverHeroGold(int level)//英雄死亡传送回复X
    {
        return level * 3 * GetGoldByLevel(level);
    }

    public static int GetChestGold(int level)//开宝箱得到金钱
    {
        int gold = 7 * GetGoldByLevel(level);

        // At level 10 this is 7 * 200 = 1400 gold, or 4200 when zhoumu is above 1.
        if (1 < DataControl.Instance.GetZhoumu())
        {
            return gold * 3;
        }

        return gold;
    }

    public static int GetRefreshShopGold(int level) //刷新黑市X
    {
        return 20 * GetGoldByLevel(level);
    }

    public static int GetOpenJitanGold(int level) //开启祭坛节约进度X金币
    {
        return level * 2 * GetGoldByLevel(level);
    }

    public static int GetEquipmentGold(int level) //祭祀X金币， 强化X金币
    {
        return GetGoldByLevel(level) * 2;
    }

    public static int GetHufuGold(int level)//成长曲线：开启共鸣成长曲线消耗金钱
    {
        return level * 2 * GetGoldByLevel(level);
    }

    public static int GetAttrPotionGold(int level) //升级增益药水消耗金钱
    {
        return level * GetGoldByLevel(level);
    }

    public static int GetPotionGold(int level)//服用药剂花费基础值 乘以概率
    {
        return 5 * GetGoldByLevel(level);
    }



    public static int GetUnlockHufuGold(int index)
    {
        // Only indices 3, 4 and 5 have a price; -1 marks every other index.
        switch (index)
        {
            case 3:
                return 20000;
            case 4:
                return 100000;
            case 5:
                return 1000000;
            default:
                return -1;
        }

    }

    //怪物掉经验
    public static int GetEnemyExp(int level)
    {
        // At level 10, 10^1.1 is about 12.59, giving 125.9 + 50 = 175.9, which truncates to 175
        // and floors to 170.
        int exp = (int)(Mathf.Pow(level, 1.1f) * 10 + 50) / 10 * 10;

        if (1 < DataControl.Instance.GetZhoumu())
        {
            exp *= 2;
        }

        // This stacks with the zhoumu doubling, so a level 81 kill in a later zhoumu gives ten
        // times the base.
        if (level > 80)
        {
            exp *= 5;
        }
        return exp;
    }

    //英雄升级需求经验
    public static int GetGuardLevelUpExp(int level, int star)
    {
        // At level 2, 2^2.5 is about 5.66, giving 56.6 + 50, which truncates to 106 and floors to
        // 100. Star 2 multiplies by 1.5 with truncation, star 3 doubles, and any other star keeps
        // the base.
        int exp = (int)(Mathf.Pow(level, 2.5f) * 10 + 50) / 50 * 50;
        if (star == 2)
        {
            exp = (int)(exp * 1.5f);
        }
        else if (star == 3)
        {
            exp *= 2;
        }

        // Applies after the star multiplier, so a 3-star guard above level 50 needs four times the
        // base.
        if (level > 50)
        {
            exp *= 2;
        }

        return exp;
    }

    public static int GetMohunGuardExp() //玩家一次点击战魂给固定英雄升级
    {
        // Inside the Windows or macOS editor this returns 4000000. On every other platform it
        // returns 10000.
        if (
            Application.platform == RuntimePlatform.WindowsEditor
            || Application.platform == RuntimePlatform.OSXEditor
            )
        {
            return 4000000;
        }
        return 10000;
    }

    // 宠物升级需求经验
    public static int GetPetLevelUpExp(int level, int star)
    {
        // At level 10, 10^1.09 is about 12.30, giving 123 + 10 = 133, which floors to 130. Star 2
        // multiplies by 3, star 3 by 9, and stars 4 and 5 both by 18; star 1 or any other value
        // keeps the base.
        int exp = (int)(Mathf.Pow(level, 1.09f) * 10 + 10) / 10 * 10;

        if (star == 2)
        {
            exp *= 3;
        }
        else if (star == 3)
        {
            exp *= 9;
        }
        else if (star == 4)
        {
            exp *= 18;
        }
        else if (star == 5)
        {
            exp *= 18;
        }
        return exp;
    }

    /// <summary>
    /// Pet experience from each source is the level plus a flat offset: 5 for a kill, 10 for a
    /// chest, 15 for a map and 20 for a boss.
    /// </summary>
    public static int GetEnemyPetExp(int level)
    {
        return (level + 5);
    }

    public static int GetChestPetExp(int level)
    {
        return (level + 10);
    }

    public static int GetMapPetExp(int level)
    {
        return (level + 15);
    }

    public static int GetBossPetExp(int level)
    {
        return (level + 20);
    }

    public static int GetBreadPetExp()
    {
        // The editor amount is a hundred times the 400 used elsewhere.
        if (
            Application.platform == RuntimePlatform.WindowsEditor
            || Application.platform == RuntimePlatform.OSXEditor
            )
        {
            return 40000;
        }
        return 400;
    }

    public static int GetPotionPetExp()
    {
        return 3;
    }

    public static int GetLevelUpExp(int level)
    {
        // At level 10, 10^2.7 is about 501.2, giving 5012 + 50, which floors to 5050; adding 10 *
        // 300 gives 8050.
        int exp = (int)(Mathf.Pow(level, 2.7f) * 10 + 50) / 50 * 50 + level * 300;

        if (level > 50)
        {
            exp *= 2;
        }
        // Above level 80 both checks apply, for a total of ten times the base.
        if (level > 80)
        {
            exp *= 5;
        }

        return exp;
    }

    public static int GetTombStoneExp(int level)
    {
        // Integer division truncates, so level 10 gives 8050 / 5 = 1610.
        return (GetLevelUpExp(level) / 5);
    }

    public static int GetResurrectDiamond()
    {
        return 300;
    }

    public static int GetHuFuStarUpRuneStone(int cur_star)
    {
        int stone = 0;
        // Stars 1 to 4 have a cost; 0 is returned for any other value, including 5.
        switch (cur_star)
        {
            case 1:
                stone = 10;
                break;
            case 2:
                stone = 50;
                break;
            case 3:
                stone = 200;
                break;
            case 4:
                stone = 1000;
                break;
            default:
                break;
        }
        return stone;
    }

    public static int GetHuFuSellRuneStone(int cur_star)
    {
        int stone = 0;
        // The value doubles per star, from 1 at star 1 up to 16 at star 5, and is 0 for any other
        // value.
        switch (cur_star)
        {
            case 1:
                stone = 1;
                break;
            case 2:
                stone = 2;
                break;
            case 3:
                stone = 4;
                break;
            case 4:
                stone = 8;
                break;
            case 5:
                stone = 16;
                break;
            default:
                break;
        }
        return stone;
    }

    public static int GetConsumeItemValue(ConsumeItem.ConsumeItemType type)
    {
        //物品价值

        int consume = 100;
        // Types not listed keep the default value of 100. Gems rise by 1000 per tier, from tier 1
        // to tier 5.
        switch (type)
        {
            case ConsumeItem.ConsumeItemType.AddHP:
            case ConsumeItem.ConsumeItemType.AddMP:
            case ConsumeItem.ConsumeItemType.AddHPMP:
                consume = 500;
                break;
            case ConsumeItem.ConsumeItemType.TiShenMuBei:
                consume = 1000;
                break;
            case ConsumeItem.ConsumeItemType.NanGuaDeng:
                consume = 1000;
                break;
            case ConsumeItem.ConsumeItemType.XingYunLiHe:
                consume = 1000;
                break;
            case ConsumeItem.ConsumeItemType.FeiDao:
                consume = 1000;
                break;
            case ConsumeItem.ConsumeItemType.FeiChui:
                consume = 1000;
                break;
            case ConsumeItem.ConsumeItemType.FeiJian:
                consume = 1500;
                break;
            case ConsumeItem.ConsumeItemType.YinShenDouPeng:
                consume = 2000;
                break;
            case ConsumeItem.ConsumeItemType.ZhenShiZhiTong:
            case ConsumeItem.ConsumeItemType.TaLuoPai:
            case ConsumeItem.ConsumeItemType.XueShiZhiShu:
            case ConsumeItem.ConsumeItemType.LongZhiYi:
            case ConsumeItem.ConsumeItemType.HongLian:
            case ConsumeItem.ConsumeItemType.HanBing:
            case ConsumeItem.ConsumeItemType.HongLianChest:
            case ConsumeItem.ConsumeItemType.DaKongQi:
            case ConsumeItem.ConsumeItemType.BattleChestBlue:
            case ConsumeItem.ConsumeItemType.BattleChestPurple:
            case ConsumeItem.ConsumeItemType.BattleChestGreen:
            case ConsumeItem.ConsumeItemType.BattleChestYellow:
            case ConsumeItem.ConsumeItemType.HanBingWeiLi:
            case ConsumeItem.ConsumeItemType.HanBingJingHua:
            case ConsumeItem.ConsumeItemType.HanBingJingCui:
            case ConsumeItem.ConsumeItemType.HanBingZhiXin:
                consume = 2000;
                break;
            case ConsumeItem.ConsumeItemType.ChuanSongJuanZhou:
                consume = 1000;
                break;
            case ConsumeItem.ConsumeItemType.HuPo:
                consume = 2000;
                break;
            case ConsumeItem.ConsumeItemType.GemRed1:
            case ConsumeItem.ConsumeItemType.GemGreen1:
            case ConsumeItem.ConsumeItemType.GemYellow1:
            case ConsumeItem.ConsumeItemType.GemPurple1:
                consume = 1000;
                break;
            case ConsumeItem.ConsumeItemType.GemRed2:
            case ConsumeItem.ConsumeItemType.GemGreen2:
            case ConsumeItem.ConsumeItemType.GemYellow2:
            case ConsumeItem.ConsumeItemType.GemPurple2:
                consume = 2000;
                break;
            case ConsumeItem.ConsumeItemType.GemRed3:
            case ConsumeItem.ConsumeItemType.GemGreen3:
            case ConsumeItem.ConsumeItemType.GemYellow3:
            case ConsumeItem.ConsumeItemType.GemPurple3:
                consume = 3000;
                break;
            case ConsumeItem.ConsumeItemType.GemRed4:
            case ConsumeItem.ConsumeItemType.GemGreen4:
            case ConsumeItem.ConsumeItemType.GemYellow4:
            case ConsumeItem.ConsumeItemType.GemPurple4:
                consume = 4000;
                break;
            case ConsumeItem.ConsumeItemType.GemRed5:
            case ConsumeItem.ConsumeItemType.GemGreen5:
            case ConsumeItem.ConsumeItemType.GemYellow5:
            case ConsumeItem.ConsumeItemType.GemPurple5:
                consume = 5000;
                break;
        }
        return consume;
    }

    public static int GetSkillRuneUpgradeCost(RuneStone.RuneType type, int lv)
    {
        // Red and Yellow levels 0 to 4 cost 1, 2, 5, 10 and 20, and Blue level 0 costs 20. Every
        // other type and level combination falls through to 100.
        switch (type)
        {
            case RuneStone.RuneType.Red:
            case RuneStone.RuneType.Yellow:
                if (lv == 0)
                {
                    return 1;
                }
                else if (lv == 1)
                {
                    return 2;
                }
                else if (lv == 2)
                {
                    return 5;
                }
                else if (lv == 3)
                {
                    return 10;
                }
                else if (lv == 4)
                {
                    return 20;
                }
                break;
            case RuneStone.RuneType.Blue:
                if (lv == 0)
                {
                    return 20;
                }
                break;
        }

        return 100;
    }

    public static int GetResetSkillPointCost(int reset_time)
    {
        // The cost is cubic in the reset count and capped once the count reaches 9. A count of 0
        // costs 100, a count of 2 costs 2700, and 9 or more costs 100000.
        int cr = Mathf.Min(reset_time + 1, 10);
        return cr * cr * cr * 100;
    }

    public static int GetGambleItemValue(int level, bool gold_or_diamond)
    {
        // The level / 2 step is integer division. At level 10 this is 200 * 8 * 20 = 32000 gold.
        int init_value = GetGoldByLevel(level) * 8 * (15 + level / 2);

        if (gold_or_diamond)
        {
            return init_value;
        }

        // The diamond price is a thousandth of the gold value, but at least 1; level 10 gives 32.
        return Mathf.Max(1, init_value / 1000);

    }

    public static int GetHongLianRewardLevelupValue(int level)
    {
        // Below level 4 this gives 4, below 8 gives 6, below 12 gives 8, and from 12 on gives 12.
        if (level < 4)
        {
            return 4;
        }
        else if (level < 8)
        {
            return 6;
        }
        else if (level < 12)
        {
            return 8;
        }

        return 12;
    }

    public static int GetHongLianSingleEnemyProgress(int honglian_level)
    {
        return 1;
    }

    public static int GetEquipmentSellMaterial(Equipment equipment)//store, weapon, armor, ring...
    {
        // Take level 10, star 2, quality 1 and forge level 1: 10 * 2 * 2 = 40, doubled by forge to
        // 80. That stays 80 for a weapon, becomes 40 for Misc, and 20 for any other type.
        int value = (int)equipment._level * (int)equipment._star * ((int)equipment._quality + 1);
        value *= (int)Mathf.Pow(2, (int)equipment._forgeLevel);
        // The flags are tested in order, so an item with both the Weapon and Misc bits counts as a
        // weapon.
        if ((equipment._type & Equipment.EquipmentType.Weapon) != 0)
        {
        }
        else if ((equipment._type & Equipment.EquipmentType.Misc) != 0)
        {
            value /= 2;
        }
        else
        {
            value /= 4;
        }
        // Small items never drop below 1 material.
        value = Mathf.Max(1, value);
        return value;
    }

    public static int GetEquipmentForgeMaterial(Equipment equipment)
    {
        int value = GetEquipmentSellMaterial(equipment);
        // Forging costs four times the sell material. The gold cost in GetEquipmentForgeGold is a
        // further hundred times that, or 400 times the sell value.
        value *= 4;
        return value;
    }

    public static int GetEquipmentForgeGold(Equipment equipment)
    {
        int value = GetEquipmentForgeMaterial(equipment);
        value *= 100;
        return value;
    }

    public static float GetDiscountPercent(int discount_time)
    {
        // Zero or a negative count means full price, 1. A count of 1 gives about 0.967, a count of
        // 2 gives 0.9, and higher counts approach 0.5.
        if (discount_time > 0)
        {
            return 0.5f + 2.8f / (discount_time + 5);
        }

        return 1;
    }

    public static int GambleBattleCost()
    {
        return 50;
    }
}

/*
 * Describes a coloured rune stone whose effect value grows linearly with its level, and builds its
 * localized name and description text. RuneStoneItem maps a rune colour to an icon name so the
 * rune can be shown as an item.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class RuneStoneItem : ItemBase
{
    public int _count;

    public RuneStoneItem(RuneStone.RuneType runeType)
    {
        switch (runeType)
        {
            case RuneStone.RuneType.Red:
                _iconName = "RunePower_Red";
                break;

            case RuneStone.RuneType.Yellow:
                _iconName = "RunePower_Yellow";
                break;

            case RuneStone.RuneType.Blue:
                _iconName = "RunePower_Blue";
                break;
        }
    }
}

[System.Serializable]
public class RuneStone
{
    [HideInInspector]
    public ObscuredInt _level;
    [HideInInspector]
    public string _skillName;
    public RuneType _type;
    public float _value;
    public float _valueAddition;

    public enum RuneType
    {
        None,
        Red,
        Yellow,
        Blue
    }

    public string GetDesc()
    {
        string format1 = "[00FF00FF]";
        string format2 = "[FFFFFFFF]";
        // The key is "Runestone_", then the colour part, then _skillName: a Red rune with skill
        // name "x" gives "Runestone_red_x", while None adds no colour part.
        string key = "Runestone_";
        switch (_type)
        {
            case RuneType.Red:
                key += "red_";
                break;

            case RuneType.Yellow:
                key += "yellow_";
                break;

            case RuneType.Blue:
                key += "blue_";
                break;
        }

        key += _skillName;

        string ret = string.Empty;
        // Current-level text appears only from level 1 upward. A negative value shows the
        // localized text as is, without putting the number into its placeholder.
        if (_level > 0)
        {
            if (GetCurrentValue() < 0)
            {
                ret += Localization.Get(key);
            }
            else
            {
                // The number is wrapped in the first colour tag, and the second tag restores the
                // surrounding text colour.
                ret += format2 + string.Format(Localization.Get(key), format1 + GetCurrentValue() + format2);
            }
            ret += "\n\n";
        }

        // A Blue rune has a maximum level of 1, so at level 1 the max-level line follows its
        // current text. Below the maximum, the next-level text uses the value for level + 1.
        if (_level >= GetMaxLevel(_type))
        {
            ret += Localization.Get("skill_detail_max_level");
        }
        else
        {
            ret += Localization.Get("skill_detail_next_level");
            ret += "\n";
            if (GetNextValue() < 0)
            {
                ret += Localization.Get(key);
            }
            else
            {
                ret += format2 + string.Format(Localization.Get(key), format1 + GetNextValue() + format2);
            }
        }
        return ret;
    }

    public string GetName()
    {
        switch (_type)
        {
            case RuneType.Red: return Localization.Get("Runestone_name_red");
            case RuneType.Yellow: return Localization.Get("Runestone_name_yellow");
            case RuneType.Blue: return Localization.Get("Runestone_name_blue");
            default: return Localization.Get("Runestone_name_none");
        }
    }

    public static int GetMaxLevel(RuneType type)
    {
        switch (type)
        {
            case RuneType.Red: return 5;
            case RuneType.Yellow: return 5;
            case RuneType.Blue: return 1;
        }
        // Unlisted types, including None, fall back to a maximum of 5.
        return 5;
    }

    public float GetCurrentValue()
    {
        // Value is linear in level: with _value 2, _valueAddition 0.5 and level 3, the current
        // value is 3.5 and the next is 4.
        float value = _value + (_level * _valueAddition);
        return value;
    }

    float GetNextValue()
    {
        float value = _value + ((_level + 1) * _valueAddition);
        return value;
    }

    void Start()
    {

    }

    void Update()
    {

    }
}

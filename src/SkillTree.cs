/*
 * Holds a character's skills and the auto-battle order used to pick them in combat. The finder
 * methods scan _skillList in order for start, light-ring, certain named, or manual skills.
 * SeekCurrentSkill either draws a random non-passive skill or steps through _skillOrder with a
 * wrapping cursor. That order stores indices into _skillList; it is edited by AddAutoBattleSkill
 * and RemoveAutoBattleSkill and converted to and from a pipe-separated string. SkillState and
 * RuneStoneState carry a skill's level, name, current rune and three rune slots.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Xml.Serialization;

public class RuneStoneState
{
    public RuneStone.RuneType _type;
    public ObscuredInt _level;
}

public class SkillState
{
    public ObscuredInt _level;
    public string _name;
    public RuneStone.RuneType _currentRuneStone;
    /// <summary>
    /// The constructor clears this list and fills it with one Red, one Yellow and one Blue slot at
    /// level 0, in that order.
    /// </summary>
    public List<RuneStoneState> _runeStones = new List<RuneStoneState>( 3 );

    public SkillState()
    {
        _runeStones.Clear();

        RuneStoneState rsr = new RuneStoneState();
        rsr._level = 0;
        rsr._type = RuneStone.RuneType.Red;
        _runeStones.Add( rsr );

        rsr = new RuneStoneState();
        rsr._level = 0;
        rsr._type = RuneStone.RuneType.Yellow;
        _runeStones.Add( rsr );

        rsr = new RuneStoneState();
        rsr._level = 0;
        rsr._type = RuneStone.RuneType.Blue;
        _runeStones.Add( rsr );
    }
}


public class SkillTree : MonoBehaviour
{
    /// <summary>
    /// Cap on _skillOrder length, enforced only by AddAutoBattleSkill; SetAutoBattleSetting does
    /// not apply it.
    /// </summary>
    private const int _max_autobattle_skill_count = 5;

    /// <summary>
    /// Cursor into _skillOrder for sequential picking; it wraps to 0 after the last entry and is
    /// reset by ResetCurrentSkill.
    /// </summary>
    private int _currentSkill = 0;
    public bool _randomSkill = false;

    public List<GameObject> _skillPrefab = new List<GameObject>();

    [HideInInspector]
    public List<SkillBase> _skillList = new List<SkillBase>();

    public List<int> _skillOrder = new List<int>();	



   
    /// <summary>
    /// Returns the first skill in list order that matches any rule. A learned Lightring skill needs
    /// no mana check, and the two named skills qualify only when jijiaState is 1 or 2 respectively.
    /// Example: a learned Start skill costing 30 with currentMp 20 is skipped.
    /// </summary>
    public SkillBase FindStartSkill(float currentMp, int jijiaState = 0)
    {
        for (int i = 0; i < _skillList.Count; i++)
        {
            SkillBase _skill = _skillList[i];
            if (_skill._castType == SkillBase.SkillCastType.Start && _skill.GetCurrentLevel() > 0 && currentMp >= _skill.GetCurrentManaCost())
            {
                return _skill;
            }
            else if (_skill._castType == SkillBase.SkillCastType.Lightring && _skill.GetCurrentLevel() > 0)
            {
                return _skill;
            }
            else if (_skill._name == "skill_name_baolei" && jijiaState == 1 && _skill.GetCurrentLevel() > 0)
            {
                return _skill;
            }
            else if (_skill._name == "skill_name_tuji" && jijiaState == 2 && _skill.GetCurrentLevel() > 0)
            {
                return _skill;
            }
        }
        return null;
    }

    public SkillBase FindManualSkill()
    {
        for (int i = 0; i < _skillList.Count; i++)
        {
            SkillBase _skill = _skillList[i];
            // Uses base plus temp level directly rather than GetCurrentLevel.
            if (_skill._castType == SkillBase.SkillCastType.Manual && _skill._currentLevel + _skill._tempLevel > 0)
            {
                return _skill;
            }
        }
        return null;
    }

    public SkillBase SeekCurrentSkill()
    {
        if (_randomSkill)
        {
            List<SkillBase> skills = new List<SkillBase>();
            foreach ( SkillBase skill in _skillList )
            {
                if (skill._castType != SkillBase.SkillCastType.Passive)
                    skills.Add( skill );
            }
            // Random.Range with int bounds excludes the upper bound, so every list position can be
            // drawn. With no non-passive skills, the index 0 is out of range.
            return skills[Random.Range( 0, skills.Count )];
        }
        else
        {
            List<int> skillsList = _skillOrder;
            if ( skillsList.Count > 0 )
            {
                // The cursor advances even when the chosen entry is out of range or unlearned;
                // that call returns null and the next one moves on. Example: order [2,0] yields
                // index 2, then 0, then 2 again.
                int skill_index = skillsList[_currentSkill++];
                if ( _currentSkill >= skillsList.Count )
                {
                    _currentSkill = 0;
                }

                if ( skill_index < 0 || skill_index >= _skillList.Count )
                    return null;

                SkillBase skill = _skillList[skill_index];
                if ( skill != null && skill.GetCurrentLevel() > 0 )
                {
                    return skill;
                }
            }
            return null;
        }
    }

    public void ResetCurrentSkill()
    {
        _currentSkill = 0;
    }

    /// <summary>
    /// The comparer never returns 0, so skills with equal learn levels end up in no fixed relative
    /// order.
    /// </summary>
    public void ReSortSkillByLearnlevel()
    {
        if ( _skillPrefab.Count > 0 )
        {
            _skillPrefab.Sort(delegate( GameObject c1, GameObject c2 )
            {
                if ( c1.GetComponent<SkillBase>()._learnLevel < c2.GetComponent<SkillBase>()._learnLevel )
                {
                    return -1;
                }
                else
                {
                    return 1;
                }
            } );
        }
    }

	// Use this for initialization
	void Start ()
    {
        
	}
	
	// Update is called once per frame
	void Update ()
    {
	

	}

    public void SetAutoBattleSetting( string skillids )
    {
        _skillOrder.Clear();

        // Empty pieces from leading, trailing or doubled separators are skipped; for example,
        // "1||3|" gives [1,3]. A piece that is not a number makes int.Parse throw.
        string[] ids = skillids.Split( '|' );
        foreach ( string id in ids )
        {
            if (!string.IsNullOrEmpty(id))
                _skillOrder.Add( int.Parse( id ) );
        }
    }

    public string GetAutoBattleSkillList()
    {
        string ids = string.Empty;
        foreach ( int id in _skillOrder )
        {
            // Builds "1|3|" and then trims the final separator to give "1|3"; an empty order
            // yields an empty string.
            ids += id + "|";
        }
        if ( ids.Length > 0 )
        {
            ids = ids.Substring( 0, ids.Length - 1 );
        }

        return ids;
    }

    public bool AddAutoBattleSkill( int skillindex )
    {
        if ( _skillOrder.Count >= _max_autobattle_skill_count )
        {
            return false;
        }
        _skillOrder.Add( skillindex );
        return true;
    }

    /// <summary>
    /// index is a position in _skillOrder, not a skill index; positions at or past the end are
    /// ignored.
    /// </summary>
    public void RemoveAutoBattleSkill( int index )
    {
        if ( _skillOrder.Count > index )
        {
            _skillOrder.RemoveAt( index );
        }
    }
}

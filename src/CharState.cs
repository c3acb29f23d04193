/*
 * Holds one character's progression and combat state. Level, experience and skill points are
 * stored in ObscuredInt fields. It also keeps 25 skill slots and two equipment sets, with an index
 * choosing the active set. AddExp adds experience and then calls CheckLevelUp, which spends it
 * level by level up to the maximum level read from DataControl.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;


public class CharState {
    public ObscuredInt _level = 1;
    public ObscuredInt _exp = 0;
    public ObscuredInt _skill_point = 0;
    public ObscuredInt _reset_skill_point_time = 0;
	
    public ObscuredBool _unlocked = false;
    public ObscuredBool _dead = false;
	
	
    public int _state = 0;
	
    public float _mp;
    public float _hp;
    public float _ep;
    public int _cp = 0;

    public int _position = -1;

	
    public int _energy = 0;
	
    public int _jijiaState = 0;
	
    public int _currentEquipmentsIndex = 0;
    public List<SkillState> _skillStates = new List<SkillState>();
    public Dictionary<int, Equipment> _equipments0 = new Dictionary<int, Equipment>();
    public Dictionary<int, Equipment> _equipments1 = new Dictionary<int, Equipment>();
	
    public Artifact _artifact;
	
    /// <summary>
    /// Creates 25 skill states; only the first starts at level 1 and the rest start at 0.
    /// </summary>
    public CharState()
    {
        _skillStates.Clear();
        for(int i=0;i<25;i++)
        {
            SkillState skillState = new SkillState();
            skillState._level = (i==0)?1:0;
            _skillStates.Add(skillState);
        }
    }
	
    /// <summary>
    /// Index 0 selects set 0; any other value, even an invalid one, selects set 1.
    /// </summary>
    public Dictionary<int, Equipment> GetCurrentEquipments()
    {
        if(_currentEquipmentsIndex == 0)
            return _equipments0;
        return _equipments1;
    }
	
	#region Level
	
    public bool CanLevelUp()
    {
        return _level < DataControl.Instance._maxLevel;
    }
	
    /// <summary>
    /// At the level cap the experience is dropped rather than stored. Returns true only when at
    /// least one level was gained.
    /// </summary>
    public bool AddExp(int exp)
    {
        if(_level >= DataControl.Instance._maxLevel)
            return false;
        _exp += exp;
        return CheckLevelUp();
    }
	
    public int LevelUpExp()
    {
        return Economicystem.GetLevelUpExp(_level + 1);
    }
	
    bool CheckLevelUp()
    {
        if(_level >= DataControl.Instance._maxLevel)
            return false;
        bool isLevelUp = false;
        // One large gain can raise several levels. Each level subtracts its own cost and grants
        // one skill point. For example, if costs were 100 then 150, 260 exp at level 1 gives level
        // 3, 10 exp and 2 points. Exp left over when the loop hits the cap is kept.
        while (_level < DataControl.Instance._maxLevel && _exp >= LevelUpExp())
        {
            _exp -= LevelUpExp();
            _level++;
            _skill_point++;
            isLevelUp = true;
        }
        return isLevelUp;
    }
	
	#endregion
	
}//end of CharState

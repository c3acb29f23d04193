/*
 * Holds battle-wide state in a lazily created singleton: keyed passive values, each tied to an
 * owning character, and keyed timed buffers that carry spawned effect objects. GetValueByKey
 * returns a value stored by AddByKey only while its owner is alive and placed. ClearByChar zeroes
 * an owner's entries but keeps them. RemoveBattleBuffer drops a buffer and destroys its effect
 * object, and RefreshBufferStatus calls it once a buffer's owner dies or its duration in action
 * frames has passed.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class GlobalSkill
{
    public const string Exp = "Exp";
    public float _value;
    public CharControl _owner;
}

public class GlobalSkillManager
{
    private static GlobalSkillManager instance;
    private Dictionary<string, GlobalSkill> _globalSkills = new Dictionary<string, GlobalSkill>();
    public Dictionary<string, BattleBuffer> _battleBuffer = new Dictionary<string, BattleBuffer>();

    public static GlobalSkillManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GlobalSkillManager();
            }
            return instance;
        }
    }

    public float GetValueByKey(string key)
    {
        float value = 0f;
        if (_globalSkills.ContainsKey(key) == true)
        {
            GlobalSkill temp = _globalSkills[key];
            // The value counts only while the owner exists, has a non-negative position and is not
            // dead; otherwise 0 is returned, the same as for an unknown key.
            if (temp._owner != null && temp._owner._charState._position >= 0 && temp._owner.IsDead() == false)
            {
                value = temp._value;
            }
        }
        return value;
    }

    public void AddByKey(string key, float value, CharControl owner)
    {
        if (_globalSkills.ContainsKey(key) == true)
        {
            // An existing key is overwritten, owner included, so only the latest value and owner
            // are kept.
            _globalSkills[key]._value = value;
            _globalSkills[key]._owner = owner;
        }
        else
        {
            GlobalSkill obj = new GlobalSkill();
            obj._value = value;
            obj._owner = owner;
            _globalSkills.Add(key, obj);
        }
    }

    public void ClearByChar(CharControl owner)
    {
        foreach (var each in _globalSkills)
        {
            if (each.Value._owner == owner)
            {
                each.Value._value = 0f;
            }
        }
    }

    public void AddBattleBuffer(BattleBuffer buffer)
    {
        GameObject obj = (GameObject)Resources.Load(buffer.GetEffectPath());
        if (obj != null)
        {
            GameObject inst = Utils.Instance.QuickInstantiate(obj, BattleControl.Instance._item_parent.transform);
            buffer._effectObj = inst;

            //层级变化,由于粒子各种原因
            ParticleSystemRenderer[] renders = inst.GetComponentsInChildren<ParticleSystemRenderer>();
            foreach (var each in renders)
            {
                each.sortingOrder = 200;
            }
        }

        // Keys must be unique, because Dictionary.Add throws when buffer.key is already present.
        _battleBuffer.Add(buffer.key, buffer);
    }

    public void RemoveBattleBuffer(string key)
    {
        if (_battleBuffer.ContainsKey(key) == true)
        {
            if (_battleBuffer[key]._effectObj != null)
            {
                Object.Destroy(_battleBuffer[key]._effectObj);
            }
            _battleBuffer.Remove(key);
        }
    }

    public void RemoveAllBattleBuffer()
    {
        // The values are copied to a list first, because RemoveBattleBuffer removes entries and
        // changing the dictionary while enumerating it would throw.
        List<BattleBuffer> temp = new List<BattleBuffer>(_battleBuffer.Values);
        foreach (var eachObj in temp)
        {
            RemoveBattleBuffer(eachObj.key);
        }
    }

    public void RefreshBufferStatus()
    {
        List<BattleBuffer> temp = new List<BattleBuffer>(_battleBuffer.Values);
        foreach (var eachObj in temp)
        {
            // A dead owner is checked first, and buffers with no owner expire only by time.
            if (eachObj._owner != null && eachObj._owner.IsDead() == true)
            {
                RemoveBattleBuffer(eachObj.key);
            }
            else if (BattleControl.Instance._actionFrame - eachObj._lastFrame >= eachObj._duration)
            {
                RemoveBattleBuffer(eachObj.key);
            }
        }
    }

    public bool HasBattleBuff()
    {
        return _battleBuffer.Count > 0;
    }
}

/*
 * Keeps a static reference to the most recently constructed instance and hands out a random entry
 * from its _skills list.
 */
using UnityEngine;
using System.Collections.Generic;

public class RareEnemySkillManager : MonoBehaviour
{
    public static RareEnemySkillManager Instance;
    public List<GameObject> _skills = new List<GameObject>();

    public RareEnemySkillManager()
    {
        Instance = this;
    }

    public GameObject GetOneSkill()
    {
        // The integer Random.Range excludes its upper bound, so any index from 0 to Count - 1 can
        // be picked.
        return _skills[Random.Range(0, _skills.Count)];
    }

    void Start()
    {

    }

    void Update()
    {

    }
}

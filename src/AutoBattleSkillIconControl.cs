using UnityEngine;

/// <summary>
/// One icon in the auto-battle strip; _skill_id stays -1 for an empty slot.
/// </summary>
public class AutoBattleSkillIconControl : MonoBehaviour
{
    public UITexture _icon;

    public int _skill_id = -1;

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void Setup( int index, Texture2D tex2d )
    {
        _skill_id = index;
        _icon.mainTexture = tex2d;
    }

    /// <summary>
    /// Clicking an empty slot (id below zero) does nothing.
    /// </summary>
    public void OnRemoveAutoSkill()
    {
        if (_skill_id >= 0)
            TeamInfoControl.Instance.RemoveAutoBattleSkill( this );
    }
}

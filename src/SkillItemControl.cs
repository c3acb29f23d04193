/*
 * Drives one row of a skill list. Setup stores the skill and its list index, then fills in the
 * name, summed level, icon, a colored cast-type label and the upgrade button state. The click
 * handlers pass the stored skill or index to TeamInfoControl.Instance, so Setup must run before
 * any click. ShowAddToAutoBtn swaps the upgrade button for an add-to-auto-battle button, which
 * appears only for learned Active or Manual skills.
 */
using UnityEngine;

public class SkillItemControl : MonoBehaviour
{
    public UILabel _name;
    public UILabel _level;
    public UIWidget _upgrade_btn;

    public SkillBase _skill;
    public int _index;

    public UITexture _icon;
    public UILabel _type;


    public GameObject _can_upgrade_tip;

    public GameObject _add_to_auto_btn;

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void Setup( SkillBase skill, int index, bool can_upgrade )
    {
        _skill = skill;
        _index = index;

        _name.text = _skill.GetNameWithStone();
        // The shown level is base level plus temporary level; for example, 3 current plus 1 temp
        // shows the "ui_level" text followed by 4.
        _level.text = Localization.Get( "ui_level" ) + ( _skill._currentLevel + _skill._tempLevel );

        // Widget color, the button's defaultColor and its enabled flag are set together, so the
        // gray or white look and clickability stay in step.
        if ( !can_upgrade )
        {
            _upgrade_btn.color = Color.gray;
            _upgrade_btn.GetComponent<UIButton>().defaultColor = Color.gray;
            _upgrade_btn.GetComponent<UIButton>().enabled = false;
            _can_upgrade_tip.SetActive( false );
        }
        else
        {
            _upgrade_btn.color = Color.white;
            _upgrade_btn.GetComponent<UIButton>().defaultColor = Color.white;
            _upgrade_btn.GetComponent<UIButton>().enabled = true;
            _can_upgrade_tip.SetActive( true );
        }


        // The icon is loaded from Resources under "Skills/" plus the icon name; if no asset
        // matches, the load yields null and the texture is cleared.
        _icon.mainTexture = Resources.Load<Texture2D>( "Skills/" + _skill._iconName );

        // Each cast type gets its own localized label and color, and Start and Lightring share the
        // same purple. A type matching none of these leaves the label as it was.
        if ( _skill._castType == SkillBase.SkillCastType.Manual )
        {
            _type.text = Localization.Get("skill_type_manual");
            _type.color = new Color(0.50980395f, 0.1764706f, 0.1764706f, 1f);
        }
        else if ( _skill._castType == SkillBase.SkillCastType.Passive )
        {
            _type.text = Localization.Get( "skill_type_passive" );
            _type.color = new Color( 0.14117648f, 0.50980395f, 0.14117648f, 1f );
        }
        else if ( _skill._castType == SkillBase.SkillCastType.Active )
        {
            _type.text = Localization.Get( "skill_type_active" );
            _type.color = new Color( 0.7058824f, 0.7058824f, 0.14117648f, 1f );
        }
        else if ( _skill._castType == SkillBase.SkillCastType.Start )
        {
            _type.text = Localization.Get( "skill_type_start" );
            _type.color = new Color( 0.5882353f, 0.23529412f, 0.5882353f, 1f );
        }
        else if ( _skill._castType == SkillBase.SkillCastType.Lightring )
        {
            _type.text = Localization.Get( "skill_type_lightring" );
            _type.color = new Color( 0.5882353f, 0.23529412f, 0.5882353f, 1f );
        }


    }

    public void OnShowSkillInfo()
    {
        TeamInfoControl.Instance.ShowSkillInfo( _skill, _index );
    }

    public void OnAddSkillLevel()
    {
        TeamInfoControl.Instance.AddSkillLevel( _index );
    }

    public void ShowAddToAutoBtn( bool show )
    {
        // The upgrade button is hidden whenever the add button may show, so the two are never
        // visible together.
        _upgrade_btn.gameObject.SetActive( !show );

        // Requires a learned skill (summed level above zero) of type Active or Manual; otherwise
        // the add button stays hidden even when show is true.
        if ( ( _skill._currentLevel + _skill._tempLevel > 0 ) &&
            ( _skill._castType == SkillBase.SkillCastType.Active || _skill._castType == SkillBase.SkillCastType.Manual ) )
        {
            _add_to_auto_btn.SetActive( show );
        }
        else
        {
            _add_to_auto_btn.SetActive( false );
        }
    }

    public void OnClickAddToAutoBattle()
    {
        TeamInfoControl.Instance.AddSkillToAutoBattle( this );
    }
}

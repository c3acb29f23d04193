/*
 * Fills a read-only skill preview. Setup shows the plain name, the description localized from the
 * skill's description key, the icon loaded from "Skills/" in Resources, and a cast-type label
 * colored with the same mapping as the skill list rows. No level or button state is shown.
 */
using UnityEngine;

public class SkillItemPreviewControl : MonoBehaviour
{
    public UILabel _name;
    public UILabel _desc;

    public UITexture _icon;
    public UILabel _type;
	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void Setup( SkillBase skill )
    {
        _name.text = skill.GetName();
        _desc.text = Localization.Get( skill._desc );

        _icon.mainTexture = Resources.Load<Texture2D>( "Skills/" + skill._iconName );

        // Start and Lightring share one purple color. A cast type matching none of these keeps the
        // earlier label text and color, since nothing resets them.
        if ( skill._castType == SkillBase.SkillCastType.Manual )
        {
            _type.text = Localization.Get( "skill_type_manual" );
            _type.color = new Color( 0.50980395f, 0.1764706f, 0.1764706f, 1f );
        }
        else if ( skill._castType == SkillBase.SkillCastType.Passive )
        {
            _type.text = Localization.Get( "skill_type_passive" );
            _type.color = new Color( 0.14117648f, 0.50980395f, 0.14117648f, 1f );
        }
        else if ( skill._castType == SkillBase.SkillCastType.Active )
        {
            _type.text = Localization.Get( "skill_type_active" );
            _type.color = new Color( 0.7058824f, 0.7058824f, 0.14117648f, 1f );
        }
        else if ( skill._castType == SkillBase.SkillCastType.Start )
        {
            _type.text = Localization.Get( "skill_type_start" );
            _type.color = new Color( 0.5882353f, 0.23529412f, 0.5882353f, 1f );
        }
        else if ( skill._castType == SkillBase.SkillCastType.Lightring )
        {
            _type.text = Localization.Get( "skill_type_lightring" );
            _type.color = new Color( 0.5882353f, 0.23529412f, 0.5882353f, 1f );
        }
    }
}

/*
 * A battle-panel button that shows one skill and decides whether pressing it may act. Setup must
 * run before use. It shows the widget, stores the skill, cost type, cannot-cast reason and
 * magic-forbidden flag, and colours the icon background, cost label, button and name from them.
 * OnSelected reads those stored values. It either shows a localized tip and stops, or passes this
 * control to BattleControl, which can fetch the skill through GetSkill.
 */
using UnityEngine;

// this object is the action control (skill model) displayed on battle panel
public class BattleActionControl : MonoBehaviour
{
    public enum CostType: int
    {
        Mp = 0,
        Ep = 1,
        Cp = 2,
    }

    /// <summary>
    /// None is the only value that lets OnSelected forward the button. Each other value maps to its
    /// own tip text.
    /// </summary>
    public enum CantCastReason : int
    {
        None = 0,
        Mp = 1,
        Ep = 2,
        Cp = 3,
        NoDead = 4,
        Summon_limit = 5,
    }

    public UITexture _icon;
    public UITexture _icon_bg;
    public UILabel _name;
    public UILabel _mp_cost;

    SkillBase _skill = null;
    
    CantCastReason _cantCastReason = CantCastReason.None;
    CostType _costType = CostType.Mp;
    bool _forbid_magic = false;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    public void Setup(CharControl hero, SkillBase skill, CantCastReason cantCastReason, CostType costType, bool forbid_magic)
    {

        // Activation and the stored state come before the null-skill return. A button without a
        // skill is still shown and its background coloured, but its icon, name and cost keep
        // whatever they held before.
        gameObject.SetActive(true);

        _forbid_magic = forbid_magic;
        _cantCastReason = cantCastReason;
        _costType = costType;
        _skill = skill;

        if (_costType == CostType.Ep)
        {
            // An Ep cost tints the background orange. The Mp and Cp costs both use white.
            _icon_bg.color = new Color(1.0f, 0.5f, 0f);
        }
        else
        {
            _icon_bg.color = Color.white;
        }

        if (_skill == null)
        {
            // nothing to set up without a skill
            return;
        }

        _icon.mainTexture = Resources.Load<Texture2D>("Skills/" + _skill._iconName);
        _name.text = _skill.GetName();

        // Clearing first means that Ep, Cp or zero-cost skills show no number.
        _mp_cost.text = string.Empty;

        // show mp cost
        if (_costType == CostType.Mp)
        {
            float manaCost = skill.GetCurrentManaCost();
            if (manaCost > 0)
            {
                // "f0" rounds to a whole number, so 12.6 mana is shown as 13.
                _mp_cost.text = manaCost.ToString("f0");
            }
        }

        // Any blocking reason turns the cost red and dims the button's default colour. This
        // applies even when the cost text is empty.
        if (cantCastReason != CantCastReason.None)
        {
            _mp_cost.color = new Color(1.0f, 0f, 0f);
            _icon.GetComponent<UIButton>().defaultColor = new Color(0.25f, 0.25f, 0.25f);
        }
        else
        {
            _mp_cost.color = new Color(0f, 0.25f, 1f);
            _icon.GetComponent<UIButton>().defaultColor = Color.white;
        }

        if (_forbid_magic)
        {
            _name.color = Color.red;
        }
        else
        {
            _name.color = Color.white;
        }
    }

    public void OnSelected()
    {
        // The forbidden-magic check comes first, so its tip overrides any cannot-cast reason
        // stored alongside it.
        if (_forbid_magic)
        {
            Utils.Instance.ShowTip(Localization.Get("tip_forbid_skill"), 0f);
            return;
        }
        
        if (_cantCastReason != CantCastReason.None)
        {
            if (_cantCastReason == CantCastReason.Mp)
            {
                Utils.Instance.ShowTip(Localization.Get("tip_no_mp"), 0f);
            }
            else if (_cantCastReason == CantCastReason.Ep)
            {
                Utils.Instance.ShowTip(Localization.Get("tip_no_ep"), 0f);
            }
            else if (_cantCastReason == CantCastReason.Cp)
            {
                Utils.Instance.ShowTip(Localization.Get("tip_no_cp"), 0f);
            }
            else if (_cantCastReason == CantCastReason.NoDead)
            {
                Utils.Instance.ShowTip(Localization.Get("tip_no_fuhuo"), 0f);
            }
            else if (_cantCastReason == CantCastReason.Summon_limit)
            {
                Utils.Instance.ShowTip(Localization.Get("tip_summon_limit"), 0f);
            }

            return;
        }

        // This is reached only when magic is allowed and the reason is None.
        BattleControl.Instance.OnActionSelected(this);

    }

    public SkillBase GetSkill()
    {
        return _skill;
    }

}

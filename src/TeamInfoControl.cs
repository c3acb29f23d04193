/*
 * Drives the hero detail dialog. It picks an unlocked hero from a sorted show order and fills the
 * portrait, the HP/MP/exp bars, the equipment slots, the skill list, the rune panel, the
 * auto-battle skill strip, the attribute list and the awaken panel for that hero. ShowHero is the
 * central refresh. Most actions (equipping, dropping, reviving, switching equipment sets,
 * awakening) change the hero's state through CharControl, DataControl or BagControl and then reach
 * ShowHero again, directly or through ShowHeroIndex or RefreshCurHero. Handlers share state
 * through fields: _cur_hero and _cur_show_index for the shown hero, _cur_equipment_index for the
 * clicked slot, and _skill_info_index and _cur_rune for the open skill dialog.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TeamInfoControl : MonoBehaviour
{
    /// <summary>
    /// Points at the most recently constructed instance, assigned in the constructor, so other
    /// controls can reach this dialog without holding a reference.
    /// </summary>
    public static TeamInfoControl Instance;

    public GameObject _teaminfo_dlg;
    //Image
    public UITexture _img;
    public UILabel _name;
    public UILabel _class;
    public UILabel _level;
    public UILabel _gs;
    public UILabel _exp;
    public UILabel _hp_progress;
    public UILabel _mp_progress;
    public UITexture _exp_bar;
    public UITexture _hp_bar;
    public UITexture _mp_bar;
    public UILabel _mp_text;
    public GameObject _pre_btn;
    public GameObject _next_btn;
    public GameObject _lock_mask;

    //slot
    public List<GameObject> _equipment_slots;
    public GameObject _equipment_show_obj;
    public GameObject _equipment_info_dlg;
    public GameObject _equipment_select_dlg;
    public GameObject _equipment_select_obj;
    public UIGrid _equipment_select_parent;
    /// <summary>
    /// Slot index last clicked in OnClickEquipmentSlot, and -1 until then. The select dialog,
    /// OnEquipmentSelected and OnEquipmentDrop all act on this slot, so it must be set before any
    /// of them runs.
    /// </summary>
    private int _cur_equipment_index = -1;
    /// <summary>
    /// Spawned item views keyed by slot index. SetEquipment uses Dictionary.Add, which throws on a
    /// duplicate key, so a slot's entry must be removed, or the whole map cleared, before a new
    /// view is added for that slot.
    /// </summary>
    private Dictionary<int, GameObject> _equipments = new Dictionary<int, GameObject>();

    //skill
    public UILabel _skill_point;
    public GameObject _skill_item_obj;
    public UIGrid _skill_item_parent;
    /// <summary>
    /// Holds one item per entry of the shown hero's skill list, in the same order. RefreshSkillItem
    /// indexes it by skill index, so it only matches the hero that ShowHero last built it for.
    /// </summary>
    private List<SkillItemControl> _skill_items = new List<SkillItemControl>();
    public GameObject _skill_info_dlg;
    public UILabel _skill_info_name;
    public UILabel _skill_info_desc;
    public UILabel _skill_info_level;
    public UIButton _skill_info_upgrade_btn;
    public UILabel _skill_info_upgrade_btn_lb;

    public UIButton _rune_active_btn;
    public UIButton _rune_upgrade_btn;
    public UILabel _rune_active_btn_lb;
    public UILabel _rune_upgrade_btn_lb;

    public UITexture _skill_info_icon;
    public Texture2D _pos_empty_tex;
    public Texture2D _pos_fill_tex;
    public UITexture[] _pos_points;
    public GameObject _pos_tip;
    /// <summary>
    /// Index into the shown hero's skill list of the skill whose info dialog was opened last, and
    /// -1 before any. The rune and upgrade handlers pass it to CharControl.
    /// </summary>
    public int _skill_info_index = -1;
    private CharControl _cur_hero;
    
    public GameObject _attr_detail_obj;
    public UIGrid _attr_detail_parent;
    /// <summary>
    /// Char indices of the unlocked heroes in display order. _cur_show_index is a position in this
    /// list, not a char index.
    /// </summary>
    private List<int> _hero_show_order = new List<int>();

    public GameObject _reborn;
    public UILabel _reborn_cost;

    public UILabel _weapon_req;

    public UILabel _sel_equip_title;

    public UILabel _exp_book_count;
    public GameObject _use_expbook_effect;

    public GameObject _equip_slot8_desc;
    public UITexture _equip_slot8_icon;
    public Texture2D _slot_icon_shield;
    public Texture2D _slot_icon_mainhand;

    public UILabel _unlock_require;

    public GameObject _hero_detail_dlg;
    public UILabel _hero_detail_title;
    public UITexture _hero_detail_img;

    public UITexture _guard_img;
    public GameObject _guard_add;

    public UITexture _shangzhen_state;
    public UILabel _shangzhen_state_desc;
    public Texture2D _tex2d_flag_green;
    public Texture2D _tex2d_flag_red;

    //切换标签
    public GameObject _skillpage;
    public GameObject _attrpage;
    public GameObject _artifactpage;

    //符石
    public RuneControl[] _all_runes;
    /// <summary>
    /// This class only reads this field. CheckRuneActiveBtn and the rune button handlers use it to
    /// decide which rune they act on.
    /// </summary>
    public RuneControl _cur_rune;
    public AutoBattleSkillIconControl[] _autobattle_skills;
    public UIButton _set_auto_battle_btn;
    public UITexture _skill_page_bg;
    public Transform _skill_page_toppart;
    public GameObject _skill_page_toppart2;
    /// <summary>
    /// True while the skill page is expanded for editing auto-battle skills.
    /// OnClickSetAutoBattleSkill flips it, so callers that want the page collapsed call that method
    /// only when this is true.
    /// </summary>
    private bool _show_autobattle = false;

    public UIWidget _equip_0;
    public UIWidget _equip_1;

    public AwakenAttrControl[] _awaken_attrs;
    public GameObject _awaken_gem_1;
    public GameObject _awaken_gem_2;
    public GameObject _awaken_gem_3;    
    public GameObject _awaken_gem_4;

    public UILabel _awaken_gem_count;
    public UILabel _awaken_gem_left;

    public UILabel _awaken_upgrade_text;
    public UIButton _awaken_upgrade_button;

    public GameObject _awaken_tab;

    /// <summary>
    /// Position in _hero_show_order of the shown hero. ShowNext and ShowPre step it by one and
    /// ShowHero wraps it.
    /// </summary>
    private int _cur_show_index = 0;

    public UILabel _rune_upgrade_cost;
    public UILabel _have_rune_count;
    public UITexture _rune_upgrade_icon;
    public UITexture _have_rune_icon;
    public Texture2D[] _rune_icons;

    public GameObject _reset_skillpoint_tip_dlg;
    public UILabel _reset_skillpoint_cost;

    public TeamInfoControl()
    {
        // The constructor runs when Unity creates the component, before Awake, so Instance is
        // available early; a later instance overwrites it.
        Instance = this;
    }

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    void OnEnable()
    {
        // The handler is subscribed only while the component is enabled. OnDisable removes the
        // same handler, so a disabled dialog never reacts to swipes and re-enabling does not add
        // the handler twice.
        FingerGestures.OnSwipe += FingerGestures_OnSwipe;
    }

    void OnDisable()
    {
        FingerGestures.OnSwipe -= FingerGestures_OnSwipe;
    }

    void FingerGestures_OnSwipe(Vector2 startPos, FingerGestures.SwipeDirection direction, float velocity)
    {
        // Paging is ignored unless the dialog is visible and none of these is open: the equipment
        // info, equipment select, skill info, team setting or reset-skill-point dialog. A swipe
        // inside one of them therefore can't change the hero underneath.
        if (IsShowing() && !_equipment_info_dlg.activeInHierarchy && !_equipment_select_dlg.activeInHierarchy && !_skill_info_dlg.activeInHierarchy && !TeamSettingControl.Instance._teamsetting_dlg.activeInHierarchy && !_reset_skillpoint_tip_dlg.activeInHierarchy)
        {
            // A left swipe moves to the next hero and a right swipe to the previous one; other
            // directions do nothing.
            if (direction == FingerGestures.SwipeDirection.Left)
            {
                ShowNext();
            }
            else if (direction == FingerGestures.SwipeDirection.Right)
            {
                ShowPre();
            }
        }
    }

    public bool IsShowing()
    {
        // A missing dialog reference counts as not showing instead of throwing.
        if (_teaminfo_dlg == null)
            return false;
        else
            return _teaminfo_dlg.activeInHierarchy;
    }

    public void OnTouchTeam()
    {
        // Opening from here always starts at position 0 of the show order, which is the first hero
        // after sorting.
        PlayerControl.Instance.ShowTopUI(true);
        _teaminfo_dlg.SetActive(true);
        ShowHero(0);
    }

    public void OnTouchTeamClose()
    {
        // The toggle is flipped back so the skill page layout is collapsed before the dialog
        // hides.
        if (_show_autobattle)
        {
            OnClickSetAutoBattleSkill();
        }
        _teaminfo_dlg.SetActive(false);
        // The top UI is hidden only when the team setting dialog is not also open. If it is open,
        // it is refreshed instead, since hero data may have changed here.
        if (!TeamSettingControl.Instance._teamsetting_dlg.activeInHierarchy)
        {
            PlayerControl.Instance.ShowTopUI(false);
        }
        else
        {
            TeamSettingControl.Instance.RefreshTeamInfo();
        }
        // Called last so the main hero display reflects any change made in this dialog.
        UIControl.Instance.SetupHeroState();
    }

    /// <summary>
    /// Fills the text and bars for _cur_hero, then rebuilds the attribute list. It reads _cur_hero
    /// without a null check, so ShowHero must have set it first.
    /// </summary>
    void RefreshHeroState()
    {
        _name.text = _cur_hero.GetName();
        _class.text = _cur_hero.GetClass();
        // The "f0" format prints no decimals, so fractional values are rounded for display.
        _level.text = Localization.Get("ui_level") + _cur_hero._charState._level.ToString("f0");
        _hp_progress.text = _cur_hero._charState._hp.ToString("f0") + "/" + _cur_hero.HPMax().ToString("f0");
        // When HasHuDun is true, the MP row is relabeled, tinted orange, and both numbers are
        // scaled by Mana_shield: with Mana_shield 2, current MP 30 and Mana 100 it shows "60/200".
        // Otherwise it shows raw MP over Mana in blue.
        if (_cur_hero.HasHuDun())
        {
            _mp_text.text = Localization.Get("ui_hudun");
            _mp_bar.color = new Color(1.0f, 0.5f, 0.0f);
            _mp_progress.text = (_cur_hero._charAttribute.Mana_shield * _cur_hero._charState._mp).ToString("f0") + "/" + (_cur_hero._charAttribute.Mana_shield * _cur_hero._charAttribute.Mana).ToString("f0");
        }
        else
        {
            _mp_text.text = Localization.Get("ui_mp");
            _mp_bar.color = new Color(0.0f, 0.55f, 1.0f);
            _mp_progress.text = _cur_hero._charState._mp.ToString("f0") + "/" + _cur_hero._charAttribute.Mana.ToString("f0");
        }

        // When the hero can't level up further, the exp text is replaced by the "full" label in
        // yellow, but the exp bar below is still set from the exp ratio.
        if (_cur_hero._charState.CanLevelUp())
        {
            _exp.text = _cur_hero._charState._exp.ToString("f0") + "/" + _cur_hero._charState.LevelUpExp().ToString("f0");
        }
        else
        {
            _exp.text = "[ffdd00]" + Localization.Get("ui_full");
        }

        _gs.text = _cur_hero._charAttribute.Gs.ToString("f0");
        // Exp is truncated to an int before dividing, so 49.9 out of 100 fills 0.49 of the bar.
        // The MP bar divides by MPMax while the MP text uses Mana.
        Utils.SetUITexturePercent(_exp_bar, (float)(int)_cur_hero._charState._exp / (float)_cur_hero._charState.LevelUpExp());
        Utils.SetUITexturePercent(_hp_bar, _cur_hero._charState._hp / _cur_hero.HPMax());
        Utils.SetUITexturePercent(_mp_bar, _cur_hero._charState._mp / _cur_hero.MPMax());

        // A locked hero gets the lock mask and a black portrait. ShowHero may override the
        // portrait color afterwards if the hero is dead.
        _lock_mask.SetActive(!_cur_hero._charState._unlocked);
        if (_cur_hero._charState._unlocked)
        {
            _img.color = Color.white;
        }
        else
        {
            _img.color = Color.black;
        }

        // The attribute rows are rebuilt here so they stay in step with every change that triggers
        // this refresh.
        OnOpenAttrDetail();
    }

    /// <summary>
    /// Rebuilds the show order from scratch, using only the unlocked heroes.
    /// </summary>
    void RefreshHeroShowOrder()
    {
        _hero_show_order.Clear();
        foreach (CharControl cc in DataControl.Instance._heros)
        {
            if (cc._charState._unlocked)
            {
                _hero_show_order.Add(cc._char_index);
            }
        }

        // The sort key is pp*100 + pu - char index, highest first. pp is 10 for a hero whose
        // position is not -1, so placed heroes come before unplaced ones. pu is always 10 here,
        // because only unlocked heroes were added. Example: placed hero 3 scores 1000+10-3 = 1007
        // and unplaced hero 1 scores 10-1 = 9, so hero 3 comes first. Between two placed heroes,
        // the lower char index wins.
        _hero_show_order.Sort(delegate(int c1, int c2)
        {
            // The comparator looks heroes up by char index in _heros, so it relies on each hero's
            // list position matching its _char_index.
            CharState cs1 = DataControl.Instance._heros[c1]._charState;
            CharState cs2 = DataControl.Instance._heros[c2]._charState;
            int pp1 = (cs1._position == -1 ? 0 : 10);
            int pp2 = (cs2._position == -1 ? 0 : 10);
            int pu1 = (cs1._unlocked ? 1 : 0) * 10;
            int pu2 = (cs2._unlocked ? 1 : 0) * 10;

            int f1 = pp1 * 100 + pu1 - DataControl.Instance._heros[c1]._char_index;
            int f2 = pp2 * 100 + pu2 - DataControl.Instance._heros[c2]._char_index;

            return (f1 > f2 ? -1 : 1);
        });
    }

    /// <summary>
    /// Central refresh: shows the hero at position index of the show order and rebuilds every panel
    /// of the dialog for that hero.
    /// </summary>
    void ShowHero(int index)
    {
        // Collapses the auto-battle editing layout before the skill items it affects are replaced.
        if (_show_autobattle)
        {
            OnClickSetAutoBattleSkill();
        }
        // Counts the unlocked heroes, which equals the length of the show order built below, so
        // the index can be wrapped.
        int cc = 0;
        foreach (CharControl ccc in DataControl.Instance._heros)
        {
            if (ccc._charState._unlocked)
            {
                cc++;
            }
        }

        // Wraps both ends. With 3 unlocked heroes, -1 becomes 2 and 3 becomes 0, so ShowPre from
        // the first hero goes to the last and ShowNext from the last goes back to the first.
        if (index < 0)
        {
            index = cc - 1;
        }
        else if (index > cc - 1)
        {
            index = 0;
        }
        // The order is re-sorted on every show, so a hero's position can move after its placement
        // changes; _cur_show_index always refers to the fresh order.
        RefreshHeroShowOrder();
        _cur_show_index = index;
        _cur_hero = DataControl.Instance._heros[_hero_show_order[_cur_show_index]];

        _img.mainTexture = _cur_hero._img;
        RefreshHeroState();

        // All previous item views are destroyed and the map is cleared before the loop, so
        // SetEquipment can Add each slot without hitting a duplicate key.
        foreach (KeyValuePair<int, GameObject> iter in _equipments)
        {
            DestroyObject(iter.Value);
        }
        _equipments.Clear();
        for (int i = 0; i < _equipment_slots.Count; i++)
        {
            // An equipped slot gets an item view. An empty slot instead sets up its "Add" child,
            // if the slot has one.
            if (_cur_hero._charState._unlocked && _cur_hero._charState.GetCurrentEquipments().ContainsKey(i))
            {
                SetEquipment(i, _cur_hero._charState.GetCurrentEquipments()[i]);
            }
            else
            {
                Transform add_trans = _equipment_slots[i].transform.FindChild("Add");
                if (add_trans != null)
                {
                    string slot_name = string.Empty;
                    List<Equipment> equips = BagControl.Instance.GetEquipmentBySlotIndex(i, _cur_hero._char_index, ref slot_name);
                    // The "Add" marker is hidden when the hero is locked or the bag offers nothing
                    // for this slot. Otherwise it is green if at least one candidate's level is at
                    // or below the hero's level, and orange if every candidate is above it.
                    if (_cur_hero._charState._unlocked == false || equips.Count <= 0)
                    {
                        add_trans.gameObject.SetActive(false);
                    }
                    else
                    {
                        bool higher_lv_exist = false;
                        foreach (Equipment equip in equips)
                        {
                            if (equip._level <= _cur_hero._charState._level)
                            {
                                higher_lv_exist = true;
                                break;
                            }
                        }
                        add_trans.gameObject.SetActive(true);
                        add_trans.GetComponent<UITexture>().color = higher_lv_exist? Color.green : new Color(1.00f, 0.50f, 0.00f);
                    }
                }
            }
        }
        _weapon_req.text = BagControl.Instance.GetWeaponRequire(_cur_hero._char_index);


        _skill_point.text = _cur_hero._charState._skill_point.ToString();
        // Skill items are destroyed and rebuilt for the new hero. Each is marked upgradable only
        // when the hero has a skill point, the skill's learn level is not above the hero's level,
        // and the skill is below its max level.
        _skill_items.Clear();
        Utils.ClearChildren(_skill_item_parent.transform);
        for (int i = 0; i < _cur_hero._skillTree._skillList.Count; i++)
        {
            GameObject go = Utils.Instance.QuickInstantiate(_skill_item_obj, _skill_item_parent.transform);
            SkillItemControl sic = go.GetComponent<SkillItemControl>();
            sic.Setup(_cur_hero._skillTree._skillList[i], i, _cur_hero._charState._skill_point > 0 && _cur_hero._skillTree._skillList[i].GetCurrentLearnLevel() <= _cur_hero._charState._level && _cur_hero._skillTree._skillList[i]._currentLevel < _cur_hero._skillTree._skillList[i]._maxLevel);
            _skill_items.Add(sic);
        }
        Utils.RefreshUIGrid(_skill_item_parent);
        RefreshPosState();
        RefreshBtnState();

        // A dead hero gets a black portrait and the revive panel, overriding the color set by
        // RefreshHeroState.
        if (_cur_hero.IsDead())
        {
            _img.color = Color.black;
            _reborn.SetActive(true);

            //宠物影响
            float cost = Economicystem.GetRecoverHeroGold(_cur_hero._charState._level);
            // A positive TongLing pet value lowers the revive cost by that percentage: 1000 gold
            // with a value of 20 becomes 1000 * 80 / 100 = 800. The int cast drops any fraction.
            // OnClickReborn repeats the same formula when it charges.
            if (PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.TongLing) > 0)
            {
                cost = cost * (100 - PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.TongLing)) / 100;
            }
            _reborn_cost.text = Utils.GetNumberStr((int)cost);
        }
        else
        {
            _img.color = Color.white;
            _reborn.SetActive(false);
        }

        // The unlock requirement text is updated only for a locked hero; otherwise it keeps its
        // last value.
        if (_cur_hero != null && _cur_hero._charState._unlocked == false)
        {
            _unlock_require.text = _cur_hero.GetUnlockRequire();
        }

        RefreshAutoBattleSkill();

        // The button of the active equipment set is drawn fully opaque and the other at 25% alpha.
        if (_cur_hero._charState._currentEquipmentsIndex == 0)
        {
            _equip_0.GetComponent<UIButton>().defaultColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            _equip_1.GetComponent<UIButton>().defaultColor = new Color(1.0f, 1.0f, 1.0f, 0.25f);
        }
        else
        {
            _equip_0.GetComponent<UIButton>().defaultColor = new Color(1.0f, 1.0f, 1.0f, 0.25f);
            _equip_1.GetComponent<UIButton>().defaultColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }

        // Fills awaken attribute rows up to the shorter of the artifact's attribute list and the
        // row array. Each row is marked unlocked when its attribute is not locked.
        for (int i = 0; i < _cur_hero._charState._artifact._attrs.Count && i < _awaken_attrs.Length; i++)
        {
            _awaken_attrs[i].Setup(_cur_hero._charState._artifact._attrs[i].GetDescribe(), !_cur_hero._charState._artifact._attrs[i]._isLocked);
        }
        ArtifactManager.UnlockRequire require = ArtifactManager.Instance.GetUnlockGemCount(_cur_hero._charState._artifact);
        // A positive gem type means another awaken step is available. In that case exactly one of
        // the four gem icons is shown, the required count appears as "x" plus the number, and the
        // owned count is grey when it covers the cost and red when it doesn't. Otherwise the panel
        // shows the fourth icon and "---" and disables the upgrade button.
        if (require._gemType > 0)
        {
            _awaken_gem_1.SetActive(require._gemType == ConsumeItem.ConsumeItemType.HanBingWeiLi);
            _awaken_gem_2.SetActive(require._gemType == ConsumeItem.ConsumeItemType.HanBingJingHua);
            _awaken_gem_3.SetActive(require._gemType == ConsumeItem.ConsumeItemType.HanBingJingCui);
            _awaken_gem_4.SetActive(require._gemType == ConsumeItem.ConsumeItemType.HanBingZhiXin);
            int have_count = BagControl.Instance.GetConsumeItemCount(require._gemType);
            _awaken_gem_count.text = "x" + require._count.ToString();
            _awaken_gem_left.text = "(" + have_count + ")";
            if (require._count <= have_count)
            {
                _awaken_gem_left.color = new Color(0.87058824f, 0.87058824f, 0.87058824f);
            }
            else
            {
                _awaken_gem_left.color = new Color(0.87058824f, 0.00000000f, 0.00000000f);
            }

            _awaken_upgrade_text.text = "进阶觉醒";
            _awaken_upgrade_button.enabled = true;
        }
        else
        {
            _awaken_gem_1.SetActive(false);
            _awaken_gem_2.SetActive(false);
            _awaken_gem_3.SetActive(false);
            _awaken_gem_4.SetActive(true);
            _awaken_gem_count.text = "---";
            _awaken_gem_left.text = string.Empty;

            _awaken_upgrade_text.text = "完美觉醒";
            _awaken_upgrade_button.enabled = false;
        }
    }

    public void RefreshPosState()
    {
    }

    /// <summary>
    /// Updates the existing skill items in place instead of rebuilding them, using the same
    /// upgradable test as ShowHero. It relies on _skill_items still matching the shown hero's skill
    /// list.
    /// </summary>
    private void RefreshSkillItem()
    {
        _skill_point.text = _cur_hero._charState._skill_point.ToString();
        for (int i = 0; i < _cur_hero._skillTree._skillList.Count; i++)
        {
            _skill_items[i].Setup(_cur_hero._skillTree._skillList[i], i, _cur_hero._charState._skill_point > 0 && _cur_hero._skillTree._skillList[i].GetCurrentLearnLevel() <= _cur_hero._charState._level && _cur_hero._skillTree._skillList[i]._currentLevel < _cur_hero._skillTree._skillList[i]._maxLevel);
        }

        // The open skill's description is refreshed only while the skill page is visible and a
        // skill has been opened, since its text can change with the skill's level. The Replace
        // call turns literal backslash-n sequences into real line breaks.
        if (_skillpage.activeInHierarchy && _skill_info_index >= 0)
        {
            _skill_info_desc.text = _cur_hero._skillTree._skillList[_skill_info_index].GetDesc().Replace(@"\n", "\n");
        }
    }

    private void RefreshBtnState()
    {
    }

    /// <summary>
    /// ShowHero wraps the index, so neither paging method needs a bounds check.
    /// </summary>
    public void ShowNext()
    {
        ShowHero(_cur_show_index + 1);
    }

    public void ShowPre()
    {
        ShowHero(_cur_show_index - 1);
    }

    public void SelectEquips0()
    {
        SelectEquips(0);
    }

    public void SelectEquips1()
    {
        SelectEquips(1);
    }

    /// <summary>
    /// Switches the hero to equipment set 0 or 1. It does nothing when there is no hero or that set
    /// is already active. Otherwise it saves the choice through DataControl, then recomputes
    /// attributes and redraws the dialog.
    /// </summary>
    private void SelectEquips(int index)
    {
        if (_cur_hero == null)
        {
            return;
        }
        if (_cur_hero._charState._currentEquipmentsIndex == index)
        {
            return;
        }

        _cur_hero._charState._currentEquipmentsIndex = index;

        DataControl.Instance.SaveHeroEquipsIndex(_cur_hero._char_index, index);

        RefreshCurHero();
    }

    /// <summary>
    /// Opens the dialog on the hero with the given char index, or on position 0 if that hero is not
    /// in the show order, for example a locked hero. It is ignored during battle. The order is
    /// rebuilt first so the search and ShowHero use the same list.
    /// </summary>
    public void ShowHeroIndex(int char_index)
    {
        if (BattleControl.Instance.InBattle())
        {
            return;
        }
        RefreshHeroShowOrder();
        PlayerControl.Instance.ShowTopUI(true);
        _teaminfo_dlg.SetActive(true);
        for (int i = 0; i < _hero_show_order.Count; i++)
        {
            if (_hero_show_order[i] == char_index)
            {
                ShowHero(i);
                return;
            }
        }
        ShowHero(0);
    }

    /// <summary>
    /// Slot clicks are ignored for a locked hero. The sender's position in _equipment_slots becomes
    /// the current slot; an occupied slot opens the item info dialog and an empty one opens the
    /// selection list. An object that is not in the list gives -1 and is ignored.
    /// </summary>
    public void OnClickEquipmentSlot(GameObject sender)
    {
        if (_cur_hero._charState._unlocked == false)
        {
            return;
        }
        int index = _equipment_slots.IndexOf(sender);
        if (index >= 0)
        {
            _cur_equipment_index = index;
            if (_cur_hero._charState.GetCurrentEquipments().ContainsKey(_cur_equipment_index)
                && _cur_hero._charState.GetCurrentEquipments()[_cur_equipment_index] != null)
            {
                ShowEquipmentInfoDlg();
            }
            else
            {
                ShowSelectEquipmentDlg();
            }
        }
    }

    private void ShowEquipmentInfoDlg()
    {
        // Hands the equipped item to SingleItemShowControl in Change mode for this hero; what
        // happens next is handled there.
        SingleItemShowControl.Instance.Show(_cur_hero._charState.GetCurrentEquipments()[_cur_equipment_index], EquipmentItemControl.EquipmentItemShowType.Change, EquipmentItemControl.EquipmentItemType.Hero, _cur_hero._char_index);
    }

    /// <summary>
    /// Lists the bag items that fit _cur_equipment_index for the shown hero. The title is set from
    /// the slot name even when the list is empty; in that case a tip is shown and the dialog stays
    /// closed.
    /// </summary>
    public void ShowSelectEquipmentDlg()
    {
        string equip_name = string.Empty;
        List<Equipment> equips = BagControl.Instance.GetEquipmentBySlotIndex(_cur_equipment_index, _cur_hero._char_index, ref equip_name);
        _sel_equip_title.text = equip_name;

        if (equips.Count <= 0)
        {
            print("无对应装备！");
            Utils.Instance.ShowTip(Localization.Get("tip_no_equip"), 0.0f);
            return;
        }

        _equipment_select_dlg.SetActive(true);

        // Unity defers object destruction to the end of the frame, so childCount and the child
        // indices stay stable while this loop destroys the old entries.
        for (int i = 0; i < _equipment_select_parent.transform.childCount; i++)
        {
            if (_equipment_select_parent.transform.GetChild(i) != _equipment_select_parent.transform)
            {
                GameObject.Destroy(_equipment_select_parent.transform.GetChild(i).gameObject);
            }
        }
        foreach (Equipment eq in equips)
        {
            // Each new entry is reparented, then its scale and position are reset so it lays out
            // at the grid's scale before repositioning.
            GameObject go = (GameObject)Instantiate(_equipment_select_obj);
            go.transform.parent = _equipment_select_parent.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;

            go.GetComponent<EquipmentItemControl>().Setup(eq, EquipmentItemControl.EquipmentItemShowType.Select, EquipmentItemControl.EquipmentItemType.Hero, _cur_hero._char_index);
        }

        // repositionNow makes the grid lay out again, and the scroll view is reset so the list
        // opens at its start.
        _equipment_select_parent.repositionNow = true;
        UIScrollView sv = _equipment_select_parent.transform.parent.GetComponent<UIScrollView>();
        sv.ResetPosition();
        Utils.Instance.RefreshGO(sv.gameObject);
    }

    public void HideSelectEquipmentDlg()
    {
        _equipment_select_dlg.SetActive(false);
    }

    /// <summary>
    /// Unequips the current slot. The item is dropped onto the map at the origin and removed from
    /// the hero, the slot's view is destroyed, and the dialog is rebuilt. If the slot is empty, the
    /// hero is left unchanged.
    /// </summary>
    public void OnEquipmentDrop()
    {
        if (_cur_hero._charState.GetCurrentEquipments().ContainsKey(_cur_equipment_index))
        {
            MapControl.Instance.DropEquipmentToMap(_cur_hero._charState.GetCurrentEquipments()[_cur_equipment_index], Vector3.zero);
            _cur_hero.RemoveEquipment(_cur_equipment_index);
        }
        if (_equipments.ContainsKey(_cur_equipment_index))
        {
            Destroy(_equipments[_cur_equipment_index].gameObject);
            _equipments.Remove(_cur_equipment_index);
        }

        ShowHeroIndex(_cur_hero._char_index);
    }

    /// <summary>
    /// Replacing an item runs in this order: close the list, drop whatever the slot holds (which
    /// also rebuilds the dialog), take the chosen item out of the bag, equip it, add its view, and
    /// rebuild once more. Dropping first leaves the slot key absent from _equipments, so
    /// SetEquipment's Add can't hit a duplicate.
    /// </summary>
    public void OnEquipmentSelected(Equipment equipment)
    {
        HideSelectEquipmentDlg();

        //装备掉落
        OnEquipmentDrop();

        BagControl.Instance.RemoveItem(equipment);
        _cur_hero.SetEquipment(_cur_equipment_index, equipment);
        SetEquipment(_cur_equipment_index, equipment);

        ShowHeroIndex(_cur_hero._char_index);
    }

    /// <summary>
    /// Spawns an item view under slot pos and records it in _equipments. The slot must have no
    /// entry yet, or Add throws.
    /// </summary>
    void SetEquipment(int pos, Equipment equipment)
    {
        GameObject newitem = Utils.Instance.QuickInstantiate(_equipment_show_obj, _equipment_slots[pos].transform);
        BagItemControl bc = newitem.GetComponent<BagItemControl>();
        bc.Setup(equipment, EquipmentItemControl.EquipmentItemShowType.Change);
        // With its collider switched off, the item view does not catch touches.
        bc.GetComponent<BoxCollider>().enabled = false;
        _equipments.Add(pos, newitem);
    }

    /// <summary>
    /// Opens the info dialog for the skill at index in the shown hero's list; the level shown is
    /// _currentLevel plus _tempLevel. Upgrading is disabled, with grey styling, when the hero has
    /// no skill points, the skill's learn level is above the hero's level, or the skill is at max
    /// level. For example, a level 10 hero with 1 point can upgrade a skill that is learnable at 8
    /// and is at level 2 of 5.
    /// </summary>
    public void ShowSkillInfo(SkillBase skill, int index)
    {
        _skill_info_dlg.SetActive(true);
        _skill_info_name.text = skill.GetName();
        _skill_info_desc.text = skill.GetDesc().Replace(@"\n", "\n");
        _skill_info_level.text = Localization.Get("ui_level") + (skill._currentLevel + skill._tempLevel);
        _skill_info_index = index;

        _skill_info_icon.mainTexture = Resources.Load<Texture2D>("Skills/" + skill._iconName);

        if (_cur_hero._charState._skill_point <= 0 || skill.GetCurrentLearnLevel() > _cur_hero._charState._level || skill._currentLevel >= skill._maxLevel)
        {
            _skill_info_upgrade_btn.defaultColor = Color.gray;
            _skill_info_upgrade_btn_lb.color = Color.gray;
            _skill_info_upgrade_btn.enabled = false;
        }
        else
        {
            _skill_info_upgrade_btn.defaultColor = Color.white;
            _skill_info_upgrade_btn_lb.color = Color.white;
            _skill_info_upgrade_btn.enabled = true;
        }

        //符石
        foreach (RuneControl rune in _all_runes)
        {
            rune.gameObject.SetActive(false);
        }
        for (int i = 0; i < skill._all_runes.Length; i++)
        {
            int ii = FindIndexByRuneType(skill._all_runes[i]._type);
            _all_runes[ii].gameObject.SetActive(true);
            _all_runes[ii].SetRuneActive(false);
            _all_runes[ii].Setup(skill._all_runes[i]);
        }

        // If the skill's current rune exists and has a real type, it is shown as active and
        // selected; otherwise the first rune the skill lists is selected. The cost row then
        // follows the selected rune.
        if (skill._all_runes.Length > 0)
        {
            if (skill._currentRuneStone != null && skill._currentRuneStone._type != RuneStone.RuneType.None)
            {
                int ii = FindIndexByRuneType(skill._currentRuneStone._type);
                _all_runes[ii].SetRuneActive(true);
                _all_runes[ii].SetSelect(true);
                RefreshRuneCost(_all_runes[ii]._rune);
            }
            else
            {
                int ii = FindIndexByRuneType(skill._all_runes[0]._type);
                _all_runes[ii].SetSelect(true);
                RefreshRuneCost(skill._all_runes[0]);
            }
        }
        CheckRuneActiveBtn();
    }

    /// <summary>
    /// Shows the upgrade cost for sel_rune and the matching owned count, choosing the icon and
    /// count by colour. The upgrade button is enabled only when the owned count covers the cost:
    /// owning 5 against a cost of 8 disables it and greys the label. Any type other than the three
    /// colours counts as owning 0 and keeps the previous icons.
    /// </summary>
    public void RefreshRuneCost(RuneStone sel_rune)
    {
        int cost = Economicystem.GetSkillRuneUpgradeCost(sel_rune._type, sel_rune._level);
        int have_count = 0;
        switch (sel_rune._type)
        {
            case RuneStone.RuneType.Red:
                _rune_upgrade_icon.mainTexture = _rune_icons[0];
                _have_rune_icon.mainTexture = _rune_icons[0];
                have_count = DataControl.Instance._rune_red;
                break;
            case RuneStone.RuneType.Yellow:
                _rune_upgrade_icon.mainTexture = _rune_icons[1];
                _have_rune_icon.mainTexture = _rune_icons[1];
                have_count = DataControl.Instance._rune_yellow;
                break;
            case RuneStone.RuneType.Blue:
                _rune_upgrade_icon.mainTexture = _rune_icons[2];
                _have_rune_icon.mainTexture = _rune_icons[2];
                have_count = DataControl.Instance._rune_blue;
                break;
        }
        _have_rune_count.text = "x" + have_count;
        _rune_upgrade_cost.text = "x" + cost;
        _rune_upgrade_btn.isEnabled = (have_count >= cost);
        _rune_upgrade_btn_lb.color = (have_count >= cost ? Color.white : Color.gray);
    }

    /// <summary>
    /// Sets the activate button from _cur_rune. With no rune, or one that can't be activated, the
    /// button is disabled and grey. In that case, if the rune's level is above 0, the label reads
    /// "already active" in yellow-green instead of a grey "active".
    /// </summary>
    public void CheckRuneActiveBtn()
    {
        bool can_active = false;

        if (_cur_rune != null)
        {
            can_active = _cur_rune.CanActive();
        }

        if (!can_active)
        {
            _rune_active_btn.defaultColor = Color.gray;
            if (_cur_rune != null && _cur_rune._rune._level > 0)
            {
                _rune_active_btn_lb.color = new Color(0.7f, 0.8f, 0.3f);
                _rune_active_btn_lb.text = Localization.Get("ui_already_active");
            }
            else
            {
                _rune_active_btn_lb.color = Color.gray;
                _rune_active_btn_lb.text = Localization.Get("ui_active");
            }
            _rune_active_btn.enabled = false;
        }
        else
        {
            _rune_active_btn.defaultColor = Color.white;
            _rune_active_btn_lb.color = Color.white;
            _rune_active_btn_lb.text = Localization.Get("ui_active");
            _rune_active_btn.enabled = true;
        }
    }

    public void CloseSkillInfo()
    {
        _skill_info_dlg.SetActive(false);
    }

    /// <summary>
    /// The dialog closes only if the level-up succeeded, so a failed attempt leaves it open.
    /// </summary>
    public void SkillInfoAddLevel()
    {
        if (AddSkillLevel(_skill_info_index))
        {
            CloseSkillInfo();
        }
    }

    /// <summary>
    /// Hands the level-up to the hero. On success it plays the upgrade sound and refreshes stats
    /// and skill items in place. Returns whether the level-up succeeded.
    /// </summary>
    public bool AddSkillLevel(int index)
    {
        if (_cur_hero.AddSkillLevel(index))
        {
            SoundManager.Instance.PlaySound("interface_skill_upgrade_success_blue");
            RefreshHeroState();
            RefreshSkillItem();
            return true;
        }
        return false;
    }

    public void OnShowZhenXing()
    {
        TeamSettingControl.Instance.ShowUp();
    }

    /// <summary>
    /// Adds one attribute row under the grid. When max is true, the value is prefixed with an NGUI
    /// colour tag so it renders orange.
    /// </summary>
    void ShowAttrDetail(string text, string value, bool max = false)
    {
        GameObject go = Utils.Instance.QuickInstantiate(_attr_detail_obj, _attr_detail_parent.transform);
        Utils.FindChild(go, "Text").GetComponent<UILabel>().text = text;
        if(max)
        {
            Utils.FindChild(go, "Value").GetComponent<UILabel>().text = "[FF8000FF]" + value;
        }
        else
        {
            Utils.FindChild(go, "Value").GetComponent<UILabel>().text = value;
        }
    }

    /// <summary>
    /// Rebuilds every attribute row for _cur_hero from scratch; clearing first keeps rows from
    /// piling up across refreshes. The grid is refreshed once at the end, after all rows exist.
    /// </summary>
    public void OnOpenAttrDetail()
    {
        Utils.ClearChildren(_attr_detail_parent.transform);
        ShowAttrDetail(Localization.Get("Char_attr_Damage"), _cur_hero._charAttribute.GetDamage().ToString("f0"), false);
        ShowAttrDetail(Localization.Get("Char_attr_Armor"), _cur_hero._charAttribute.GetArmor().ToString("f0"), false);
        ShowAttrDetail(Localization.Get("Char_attr_Speed"), ((_cur_hero._charAttribute.Speed * _cur_hero._charAttribute.Attack_Speed).ToString("f0")), false);
        // The cp and energy rows appear only for the heroes with these fixed char indices.
        if (_cur_hero._char_index == 5)
        {
            ShowAttrDetail(Localization.Get("Char_attr_Cp"), (_cur_hero._charState._cp + "/" + _cur_hero._charAttribute.MaxCp), false);
        }
        if (_cur_hero._char_index == 4)
        {
            ShowAttrDetail(Localization.Get("Char_attr_Energy"), (_cur_hero._charState._energy + "/" + _cur_hero._charAttribute.MaxEnergy), false);
        }

        // A primary stat is highlighted when it matches the hero's _charType; type All highlights
        // all three.
        ShowAttrDetail(Localization.Get("Char_attr_Str"), _cur_hero._charAttribute.Str.ToString("f0"), (_cur_hero._charType == CharControl.eCharType.Str || _cur_hero._charType == CharControl.eCharType.All));
        ShowAttrDetail(Localization.Get("Char_attr_Dex"), _cur_hero._charAttribute.Dex.ToString("f0"), (_cur_hero._charType == CharControl.eCharType.Dex || _cur_hero._charType == CharControl.eCharType.All));
        ShowAttrDetail(Localization.Get("Char_attr_Int"), _cur_hero._charAttribute.Int.ToString("f0"), (_cur_hero._charType == CharControl.eCharType.Int || _cur_hero._charType == CharControl.eCharType.All));
        ShowAttrDetail(Localization.Get("Char_attr_Vit"), _cur_hero._charAttribute.Vit.ToString("f0"), false);
        // Chance rows are highlighted once they reach a cap: 100 for crit, the control-effect
        // chances and reductions, and thorns, and 90 for block and dodge.
        ShowAttrDetail(Localization.Get("Char_attr_Crit_chance"), _cur_hero._charAttribute.Crit_chance.ToString("f0") + "%", _cur_hero._charAttribute.Crit_chance >= 100);
        ShowAttrDetail(Localization.Get("Char_attr_Crit_damage"), _cur_hero._charAttribute.Crit_damage.ToString("f0") + "%", false);
        // Crit resistance is the only row here shown with one decimal place.
        ShowAttrDetail(Localization.Get("Char_attr_Crit_res"), _cur_hero._charAttribute.Crit_res.ToString("f1") + "%", false);
        ShowAttrDetail(Localization.Get("Char_attr_Block_chance"), _cur_hero._charAttribute.Block_chance.ToString("f0") + "%", _cur_hero._charAttribute.Block_chance >= 90);
        ShowAttrDetail(Localization.Get("Char_attr_Block_amount"), _cur_hero._charAttribute.Block_amount.ToString("f0"), false);
        ShowAttrDetail(Localization.Get("Char_attr_Dodge_chance"), (_cur_hero._charAttribute.Dodge).ToString("f0") + "%", _cur_hero._charAttribute.Dodge >= 90);
        ShowAttrDetail(Localization.Get("Char_attr_Life_regen"), _cur_hero._charAttribute.Life_regen.ToString("f0"), false);
        ShowAttrDetail(Localization.Get("Char_attr_Life_per_hit"), _cur_hero._charAttribute.Life_per_hit.ToString("f0"), false);
        ShowAttrDetail(Localization.Get("Char_attr_Mana_regen"), _cur_hero._charAttribute.Mana_regen.ToString("f0"), false);
        ShowAttrDetail(Localization.Get("Char_attr_Mana_per_hit"), _cur_hero._charAttribute.Mana_per_hit.ToString("f0"), false);
        
        ShowAttrDetail(Localization.Get("Char_attr_Phy_res"), _cur_hero._charAttribute.Phy_res.ToString("f0"), false);
        ShowAttrDetail(Localization.Get("Char_attr_Arcane_res"), _cur_hero._charAttribute.Arcane_res.ToString("f0"), false);
        ShowAttrDetail(Localization.Get("Char_attr_Cold_res"), _cur_hero._charAttribute.Cold_res.ToString("f0"), false);
        ShowAttrDetail(Localization.Get("Char_attr_Fire_res"), _cur_hero._charAttribute.Fire_res.ToString("f0"), false);
        ShowAttrDetail(Localization.Get("Char_attr_Lighting_res"), _cur_hero._charAttribute.Lighting_res.ToString("f0"), false);
        ShowAttrDetail(Localization.Get("Char_attr_Holy_res"), _cur_hero._charAttribute.Holy_res.ToString("f0"), false);
        ShowAttrDetail(Localization.Get("Char_attr_Dark_res"), _cur_hero._charAttribute.Dark_res.ToString("f0"), false);
        ShowAttrDetail(Localization.Get("Char_attr_Poison_res"), _cur_hero._charAttribute.Poison_res.ToString("f0"), false);
        
        // Each elemental damage row is highlighted for its own fixed set of char indices; the
        // poison row is never highlighted.
        ShowAttrDetail(Localization.Get("Char_attr_Arcane_add"), _cur_hero._charAttribute.Arcane_damage.ToString("f0"), (_cur_hero._char_index == 9 || _cur_hero._char_index == 0));
        ShowAttrDetail(Localization.Get("Char_attr_Cold_add"), _cur_hero._charAttribute.Cold_damage.ToString("f0"), (_cur_hero._char_index == 0 || _cur_hero._char_index == 8));
        ShowAttrDetail(Localization.Get("Char_attr_Fire_add"), _cur_hero._charAttribute.Fire_damage.ToString("f0"), (_cur_hero._char_index == 4 || _cur_hero._char_index == 8));
        ShowAttrDetail(Localization.Get("Char_attr_Lighting_add"), _cur_hero._charAttribute.Lighting_damage.ToString("f0"), (_cur_hero._char_index == 8 || _cur_hero._char_index == 10));
        ShowAttrDetail(Localization.Get("Char_attr_Holy_add"), _cur_hero._charAttribute.Holy_damage.ToString("f0"), (_cur_hero._char_index == 2 || _cur_hero._char_index == 3));
        ShowAttrDetail(Localization.Get("Char_attr_Dark_add"), _cur_hero._charAttribute.Dark_damage.ToString("f0"), (_cur_hero._char_index == 5 || _cur_hero._char_index == 6));
        ShowAttrDetail(Localization.Get("Char_attr_Poison_add"), _cur_hero._charAttribute.Poison_damage.ToString("f0"), false);
        ShowAttrDetail(Localization.Get("Char_attr_Stun_chance"), _cur_hero._charAttribute.Stun_chance.ToString("f0") + "%", _cur_hero._charAttribute.Stun_chance >= 100);
        ShowAttrDetail(Localization.Get("Char_attr_Sleep_chance"), _cur_hero._charAttribute.Sleep_chance.ToString("f0") + "%", _cur_hero._charAttribute.Sleep_chance >= 100);
        ShowAttrDetail(Localization.Get("Char_attr_Silence_chance"), _cur_hero._charAttribute.Silence_chance.ToString("f0") + "%", _cur_hero._charAttribute.Silence_chance >= 100);
        ShowAttrDetail(Localization.Get("Char_attr_Chill_chance"), _cur_hero._charAttribute.Chill_chance.ToString("f0") + "%", _cur_hero._charAttribute.Chill_chance >= 100);
        ShowAttrDetail(Localization.Get("Char_attr_Freeze_chance"), _cur_hero._charAttribute.Freeze_chance.ToString("f0") + "%", _cur_hero._charAttribute.Freeze_chance >= 100);
        ShowAttrDetail(Localization.Get("Char_attr_Stone_chance"), _cur_hero._charAttribute.Stone_chance.ToString("f0") + "%", _cur_hero._charAttribute.Stone_chance >= 100);
        ShowAttrDetail(Localization.Get("Char_attr_Noheal_chance"), _cur_hero._charAttribute.Noheal_chance.ToString("f0") + "%", _cur_hero._charAttribute.Noheal_chance >= 100);
        ShowAttrDetail(Localization.Get("Char_attr_Blind_chance"), _cur_hero._charAttribute.Blind_chance.ToString("f0") + "%", _cur_hero._charAttribute.Blind_chance >= 100);

        ShowAttrDetail(Localization.Get("Char_attr_Stun_reduce"), _cur_hero._charAttribute.Stun_reduce_time.ToString("f0") + "%", _cur_hero._charAttribute.Stun_reduce_time >= 100);
        ShowAttrDetail(Localization.Get("Char_attr_Sleep_reduce"), _cur_hero._charAttribute.Sleep_reduce_time.ToString("f0") + "%", _cur_hero._charAttribute.Sleep_reduce_time >= 100);
        ShowAttrDetail(Localization.Get("Char_attr_Silence_reduce"), _cur_hero._charAttribute.Silence_reduce_time.ToString("f0") + "%", _cur_hero._charAttribute.Silence_reduce_time >= 100);
        ShowAttrDetail(Localization.Get("Char_attr_Chill_reduce"), _cur_hero._charAttribute.Chill_reduce_time.ToString("f0") + "%", _cur_hero._charAttribute.Chill_reduce_time >= 100);
        ShowAttrDetail(Localization.Get("Char_attr_Freeze_reduce"), _cur_hero._charAttribute.Freeze_reduce_time.ToString("f0") + "%", _cur_hero._charAttribute.Freeze_reduce_time >= 100);
        ShowAttrDetail(Localization.Get("Char_attr_Stone_reduce"), _cur_hero._charAttribute.Stone_reduce_time.ToString("f0") + "%", _cur_hero._charAttribute.Stone_reduce_time >= 100);
        ShowAttrDetail(Localization.Get("Char_attr_Noheal_reduce"), _cur_hero._charAttribute.Noheal_reduce_time.ToString("f0") + "%", _cur_hero._charAttribute.Noheal_reduce_time >= 100);
        ShowAttrDetail(Localization.Get("Char_attr_Blind_reduce"), _cur_hero._charAttribute.Blind_reduce_time.ToString("f0") + "%", _cur_hero._charAttribute.Blind_reduce_time >= 100);
        ShowAttrDetail(Localization.Get("Char_attr_Thorns"), _cur_hero._charAttribute.Thorns.ToString("f0") + "%", _cur_hero._charAttribute.Thorns >= 100);

        ShowAttrDetail(Localization.Get("Char_attr_Gold_find"), _cur_hero._charAttribute.Gold_find.ToString("f0") + "%", false);
        ShowAttrDetail(Localization.Get("Char_attr_Exp_add"), _cur_hero._charAttribute.GetExp_add().ToString("f0") + "%", false);
        ShowAttrDetail(Localization.Get("Char_attr_Magic_find"), _cur_hero._charAttribute.Magic_find.ToString("f0"), false);

        Utils.RefreshUIGrid(_attr_detail_parent);
    }

    /// <summary>
    /// Revives a dead hero for gold. In the HongLian and HanBing map types it shows a tip and
    /// stops, unless the test-bed debug flag is set. The cost uses the same level-based formula and
    /// pet discount as the revive panel. The hero is revived and the dialog redrawn only when
    /// AddGold accepts the negative amount.
    /// </summary>
    public void OnClickReborn()
    {
        if (_cur_hero.IsDead())
        {
            if (MapControl.Instance._cur_map_type == eMapType.HongLian || MapControl.Instance._cur_map_type == eMapType.HanBing)
            {
                if (!TestBed.Instance._debug_test_all_skill)
                {
                    if(MapControl.Instance._cur_map_type == eMapType.HongLian)
                    {
                        Utils.Instance.ShowTip(Localization.Get("tip_honglian_cant_fuhuo"), 0.0f);
                    }
                    else 
                    {
                        Utils.Instance.ShowTip(Localization.Get("tip_hanbing_cant_fuhuo"), 0.0f);
                    }
                    return;
                }
            }
            float cost = Economicystem.GetRecoverHeroGold(_cur_hero._charState._level);
            //宠物影响
            if (PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.TongLing) > 0)
            {
                cost = cost * (100 - PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.TongLing)) / 100;
            }
            if (DataControl.Instance.AddGold(-(int)cost))
            {
                _cur_hero.Resurrect();
                Utils.Instance.ShowTip("[ffff00]" + _cur_hero.GetName() + "[ffffff] " + Localization.Get("tip_fuhuo"), 0.0f);
                ShowHeroIndex(_cur_hero._char_index);
                UIControl.Instance.SetupHeroState();
            }
        }
    }

    public void OnClickUseExpBook()
    {
    }


    /// <summary>
    /// Takes a percentage from 0 to 100: a value of 45 fills 0.45 of the exp bar.
    /// </summary>
    void OnExpWidthUpdate(int value)
    {
        Utils.SetUITexturePercent(_exp_bar, (float)value / 100);
    }


    /// <summary>
    /// Shows the larger hero view with name and portrait; it does nothing before a hero has been
    /// shown.
    /// </summary>
    public void OnClickShowHeroDetail()
    {
        if (_cur_hero == null)
            return;
        _hero_detail_title.text = _cur_hero.GetName();
        _hero_detail_img.mainTexture = _cur_hero._img;
        _hero_detail_dlg.SetActive(true);
    }

    public void OnClickCloseHeroDetail()
    {
        _hero_detail_dlg.SetActive(false);
    }

    /// <summary>
    /// Recomputes the hero's attributes before redrawing, so the panels show values after an
    /// equipment, set or awaken change. The same show position is reused, and ShowHero re-sorts the
    /// order.
    /// </summary>
    public void RefreshCurHero()
    {
        _cur_hero.ResetAttribute();
        ShowHero(_cur_show_index);
    }

    /// <summary>
    /// The three tabs are exclusive: each shows its own page and hides the other two.
    /// </summary>
    public void ShowSkillPage()
    {
        _skillpage.SetActive(true);
        _attrpage.SetActive(false);
        _artifactpage.SetActive(false);
    }

    public void ShowAttrPage()
    {
        _skillpage.SetActive(false);
        _attrpage.SetActive(true);
        _artifactpage.SetActive(false);
    }

    public void ShowArtifactPage()
    {
        _skillpage.SetActive(false);
        _attrpage.SetActive(false);
        _artifactpage.SetActive(true);
    }

    /// <summary>
    /// Maps a rune colour to its slot in _all_runes, which matches the _rune_icons order: red 0,
    /// yellow 1, blue 2. Any other type, including None, falls back to 0.
    /// </summary>
    int FindIndexByRuneType(RuneStone.RuneType runeType)
    {
        int ii = 0;
        switch (runeType)
        {
            case RuneStone.RuneType.Red:
                ii = 0;
                break;
            case RuneStone.RuneType.Yellow:
                ii = 1;
                break;
            case RuneStone.RuneType.Blue:
                ii = 2;
                break;
        }
        return ii;
    }

    /// <summary>
    /// Activates the current rune on the open skill, marks its view active, then refreshes the
    /// button, stats and skill items.
    /// </summary>
    public void OnClickRuneActive()
    {
        _cur_hero.ActiveRune(_skill_info_index, _cur_rune._type);
        if (_cur_rune != null)
        {
            _cur_rune.SetRuneActive(true);
        }
        CheckRuneActiveBtn();
        RefreshHeroState();
        RefreshSkillItem();
    }

    /// <summary>
    /// Tries to upgrade the current rune on the open skill. On success the view is set up again
    /// from the matching RuneStone in the skill's list, so it shows the new level. Button state,
    /// stats, skill items and cost are refreshed whether or not the upgrade succeeded.
    /// </summary>
    public void OnClickRuneUpgrade()
    {
        if (_cur_hero.UpgradeRune(_skill_info_index, _cur_rune._type))
        {
            if (_cur_rune != null)
            {
                foreach (RuneStone rs in _cur_hero._skillTree._skillList[_skill_info_index]._all_runes)
                {
                    if (_cur_rune._type == rs._type)
                    {
                        _cur_rune.Setup(rs);
                    }
                }
            }
        }
        CheckRuneActiveBtn();
        RefreshHeroState();
        RefreshSkillItem();
        RefreshRuneCost(_cur_rune._rune);
    }    

    /// <summary>
    /// Toggles the auto-battle editing layout. Expanded, the page background grows from 650 to 706,
    /// the top part moves from y 242 to 310, the second top part appears, the button becomes fully
    /// opaque, and every skill item shows its add-to-auto button. Collapsed reverses each of these.
    /// Calling it twice restores the starting state.
    /// </summary>
    public void OnClickSetAutoBattleSkill()
    {
        _show_autobattle = !_show_autobattle;
        if (_show_autobattle)
        {
            _skill_page_bg.height = 706;
            _skill_page_toppart.localPosition = new Vector3(0f, 310f, 0f);
            _skill_page_toppart2.SetActive(true);
            _set_auto_battle_btn.defaultColor = Color.white;
            foreach (SkillItemControl s in _skill_items)
            {
                s.ShowAddToAutoBtn(true);
            }
        }
        else
        {
            _skill_page_bg.height = 650;
            _skill_page_toppart.localPosition = new Vector3(0f, 242f, 0f);
            _skill_page_toppart2.SetActive(false);
            _set_auto_battle_btn.defaultColor = new Color(1f, 1f, 1f, 0.5f);
            foreach (SkillItemControl s in _skill_items)
            {
                s.ShowAddToAutoBtn(false);
            }
        }
    }

    /// <summary>
    /// Clears every auto-battle icon with index -1 and no texture, then fills the first icons in
    /// order from the hero's _skillOrder. It requires _skillOrder to have no more entries than
    /// _autobattle_skills has icons.
    /// </summary>
    void RefreshAutoBattleSkill()
    {
        foreach (AutoBattleSkillIconControl c in _autobattle_skills)
        {
            c.Setup(-1, null);
        }
        for (int i = 0; i < _cur_hero._skillTree._skillOrder.Count; i++)
        {
            int skillindex = _cur_hero._skillTree._skillOrder[i];
            _autobattle_skills[i].Setup(skillindex, Resources.Load<Texture2D>("Skills/" + _cur_hero._skillTree._skillList[skillindex]._iconName));
        }
    }

    /// <summary>
    /// On success the hero state is saved and the icons redrawn; otherwise a tip says there is no
    /// free slot.
    /// </summary>
    public void AddSkillToAutoBattle(SkillItemControl skill)
    {
        if (_cur_hero._skillTree.AddAutoBattleSkill(skill._index))
        {
            DataControl.Instance.SaveHeroState(_cur_hero._char_index, false);
            RefreshAutoBattleSkill();
        }
        else
        {
            Utils.Instance.ShowTip(Localization.Get("tip_novalid_autoslot"), 0.0f);
        }
    }

    /// <summary>
    /// Finds the icon's position in _autobattle_skills (the last match if it appears more than
    /// once) and removes that auto-battle entry from the hero. Saving and redrawing happen even
    /// when the icon isn't found.
    /// </summary>
    public void RemoveAutoBattleSkill(AutoBattleSkillIconControl skillicon)
    {
        int index = -1;
        for (int i = 0; i < _autobattle_skills.Length; i++)
        {
            if (_autobattle_skills[i] == skillicon)
            {
                index = i;
            }
        }
        if (index != -1)
        {
            _cur_hero._skillTree.RemoveAutoBattleSkill(index);
        }
        DataControl.Instance.SaveHeroState(_cur_hero._char_index, false);
        RefreshAutoBattleSkill();
    }

    /// <summary>
    /// The confirmation shows a cost that depends on this hero's reset counter, converted to int.
    /// </summary>
    public void OnClickResetSkillPoint()
    {
        _reset_skillpoint_cost.text = Utils.GetNumberStr(Economicystem.GetResetSkillPointCost((int)_cur_hero._charState._reset_skill_point_time));
        _reset_skillpoint_tip_dlg.SetActive(true);
    }

    public void CloseResetSkillPointTipDlg()
    {
        _reset_skillpoint_tip_dlg.SetActive(false);
    }

    /// <summary>
    /// The cost is recomputed from the same counter rather than read from the label. Only when the
    /// gold is taken does it close the dialog, reset the levels and refresh the panels; otherwise
    /// the dialog stays open.
    /// </summary>
    public void ConfirmResetSkillPoint()
    {
        if (DataControl.Instance.AddGold(-Economicystem.GetResetSkillPointCost((int)_cur_hero._charState._reset_skill_point_time)))
        {
            _reset_skillpoint_tip_dlg.SetActive(false);
            SoundManager.Instance.PlaySound("interface_skill_upgrade_success_blue");
            _cur_hero.ResetSkillLevel();
            RefreshHeroState();
            RefreshSkillItem();
        }
    }

    /// <summary>
    /// Uses the same unlock requirement as ShowHero. If the bag can consume the required gems, the
    /// next awaken step is unlocked, the rows are refreshed, and the hero is recomputed and
    /// redrawn; otherwise a tip is shown and nothing changes.
    /// </summary>
    public void AwakenUpgrade()
    {
        ArtifactManager.UnlockRequire require = ArtifactManager.Instance.GetUnlockGemCount(_cur_hero._charState._artifact);
        if (BagControl.Instance.ConsumeAwakenGem(require._gemType, require._count))
        {
            _cur_hero._charState._artifact.UnlockNextArtifact();
            for (int i = 0; i < _cur_hero._charState._artifact._attrs.Count && i < _awaken_attrs.Length; i++)
            {
                _awaken_attrs[i].Setup(_cur_hero._charState._artifact._attrs[i].GetDescribe(), !_cur_hero._charState._artifact._attrs[i]._isLocked);
            }
            RefreshCurHero();
        }
        else
        {
            Utils.Instance.ShowTip(Localization.Get("tip_no_awakengem"), 0.0f);
        }
    }

    /// <summary>
    /// Shows or hides the awaken tab.
    /// </summary>
    public void SetHeroAwakenUnlocked(bool unlock)
    {
        _awaken_tab.SetActive(unlock);
    }
}

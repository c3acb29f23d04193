/*
 * Drives the single-pet dialog. It shows one pet from PetManager's list, chosen by a stored index,
 * with its name, picture, level, experience bar, stars, skills and lock state. From there the
 * player can choose, release, lock, feed or merge the pet, or reset one of its skills. _pet_index
 * is the state every handler reads, so ShowPet or Show must set it first; handlers that remove a
 * pet adjust it and then call Show to redraw. Merge and skill reset each fill a picker with
 * SelectSpiritControl entries, the first one preselected, and their confirm handlers act on
 * whichever entry is selected at that moment.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class SinglePetControl : MonoBehaviour {
    /// <summary>
    /// Assigned in the constructor, so the most recently constructed control is the one other
    /// scripts reach.
    /// </summary>
    public static SinglePetControl Instance;

    /// <summary>
    /// Position in PetManager's pet list of the pet on display; -1 until ShowPet or Show sets it,
    /// and most handlers index the list with it directly.
    /// </summary>
    private int _pet_index = -1;
   	
	/// <summary>
	/// Root of the dialog; also the parent of the bread-feeding effect.
	/// </summary>
	public GameObject	_single_pet_show_dlg;
    public UITexture    _draw;
	public UILabel		_name;
    public UILabel		_detailDesc;
    public UILabel		_lv;
    public UIButton 	_choose_btn;
	public UILabel		_choose_lb;
	
	/// <summary>
	/// Skill slots in display order; Setup toggles slots 4 and 5 by star, so at least six entries
	/// are needed.
	/// </summary>
	public PetSkillControl[]	_skills;
	
	public Texture2D	_star_full;
	public Texture2D	_star_empty;
	/// <summary>
	/// Five star icons; icon i shows the full texture when the pet has at least i+1 stars.
	/// </summary>
	public GameObject[]	_star_shows;

    public UITexture _exp_bar;

    public UILabel _bread_count;

    public GameObject _eat_bread_effect;

    public GameObject _feed_btn;
    public GameObject _merge_btn;
    public GameObject _merge_select;
    public GameObject _spirit_select_obj;
    public UIGrid _spirit_select_parent;
    /// <summary>
    /// Pet the merge or skill-reset picker works on; set by OnClickMerge or ResetSkill, cleared
    /// after a confirmed merge or when the reset dialog closes.
    /// </summary>
    public SelectSpiritControl _cur_merge_spirit_control = null;
    public Pet _cur_merge_pet = null;
    /// <summary>
    /// Entries of the merge picker, searched in order by OnClickConfirmMerge for the selected one.
    /// </summary>
    private List<SelectSpiritControl> _select_spirit_list = new List<SelectSpiritControl>();
    /// <summary>
    /// Skill being reset; replaced with the resulting skill after each confirmed reset.
    /// </summary>
    private PetSkill _cur_reset_skill;
    /// <summary>
    /// Entries of the skill-reset picker, rebuilt after each confirmed reset.
    /// </summary>
    private List<SelectSpiritControl> _select_spirit_list_resetskill = new List<SelectSpiritControl>();

    public UITexture _lock_state;
    public Texture2D _tex2d_lock;
    public Texture2D _tex2d_unlock;

    public GameObject _pet_item;
    public UIGrid _pet_list_parent;

    public SinglePetControl() {
        Instance = this;
    }

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Finds the pet's index and redraws the detail panel, but unlike Show it neither turns on the
	/// top UI nor rebuilds the pet list.
	/// </summary>
	public void ShowPet( Pet pet )
	{
        _pet_index = PetManager.Instance.GetPetIndex(pet);
		_single_pet_show_dlg.SetActive( true );
		Setup( pet );
        _bread_count.text = "x" + DataControl.Instance.GetBreadCount();
	}

    /// <summary>
    /// Full entry point: index must be a valid position in the pet list, since petlist[_pet_index]
    /// is read directly.
    /// </summary>
    public void Show( int index )
    {
        _pet_index = index;
        List<Pet> petlist = PetManager.Instance.GetPetList();
        PlayerControl.Instance.ShowTopUI( true );
        _single_pet_show_dlg.SetActive( true );
        Setup(petlist[_pet_index]);
        _bread_count.text = "x" + DataControl.Instance.GetBreadCount();

        RefreshPetList();
    }

    /// <summary>
    /// Rebuilds the thumbnail strip from scratch, one item per pet, and marks the item at
    /// _pet_index as both selected and chosen.
    /// </summary>
    private void RefreshPetList()
    {
        Utils.ClearChildren(_pet_list_parent.transform);
        List<Pet> petlist = PetManager.Instance.GetPetList();
        for (int i = 0; i < petlist.Count; i ++ )
        {
            GameObject obj = Utils.Instance.QuickInstantiate(_pet_item, _pet_list_parent.transform);
            obj.GetComponent<PetItemControl>().Setup(petlist[i]);
            if (i == _pet_index )
            {
                PetItemControl control = obj.GetComponent<PetItemControl>();
                control.SetSelected(true);
                control.SetChoosed(true);
            }
        }

        Utils.RefreshUIGrid(_pet_list_parent);
    }

    /// <summary>
    /// Item set from outside through SetCurPetItem; OnClickEatBread refreshes it after a level-up.
    /// </summary>
    private PetItemControl _cur_pet_item = null;
    public void SetCurPetItem( PetItemControl cur_pet ) { _cur_pet_item = cur_pet; }

    /// <summary>
    /// Level caps differ by star: up to 3 stars use GetMaxLevel, 4 stars stop at 50 and 5 stars at
    /// 60. At the cap, feeding is hidden and merging is offered, except for 5 stars, which get
    /// neither. For example, a 4-star pet at level 50 shows the full label, hides feed, shows
    /// merge, shows skill slot 4 and hides slot 5. Stars above 5 leave buttons and slots as they
    /// were.
    /// </summary>
    private void Setup( Pet pet )
    {
        _name.text = pet._descname;
        _draw.mainTexture = Resources.Load< Texture2D > ( "Pet/" + pet._iconName );
        _detailDesc.text = pet._detailDesc;

        if (pet.Star <= 3)
        {
            if (pet.Level < pet.GetMaxLevel())
            {
                _lv.text = Localization.Get("ui_level") + pet.Level;
                _feed_btn.SetActive(true);
                _merge_btn.SetActive(false);
            }
            else
            {
                _lv.text = Localization.Get("ui_level") + pet.Level + "\r\n [ffdd00]" + Localization.Get("ui_full");
                _feed_btn.SetActive(false);
                _merge_btn.SetActive(true);
            }
            _skills[4].gameObject.SetActive(false);
            _skills[5].gameObject.SetActive(false);
        }
        else if (pet.Star == 4)
        {
            if (pet.Level < 50)
            {
                _lv.text = Localization.Get("ui_level") + pet.Level;
                _feed_btn.SetActive(true);
                _merge_btn.SetActive(false);
            }
            else
            {
                _lv.text = Localization.Get("ui_level") + pet.Level + "\r\n [ffdd00]" + Localization.Get("ui_full");
                _feed_btn.SetActive(false);
                _merge_btn.SetActive(true);
            }

            _skills[4].gameObject.SetActive(true);
            _skills[5].gameObject.SetActive(false);
        }
        else if (pet.Star == 5)
        {
            if (pet.Level < 60)
            {
                _lv.text = Localization.Get("ui_level") + pet.Level;
                _feed_btn.SetActive(true);
                _merge_btn.SetActive(false);
            }
            else
            {
                _lv.text = Localization.Get("ui_level") + pet.Level + "\r\n [ffdd00]" + Localization.Get("ui_full");
                _feed_btn.SetActive(false);
                _merge_btn.SetActive(false);
            }

            _skills[4].gameObject.SetActive(true);
            _skills[5].gameObject.SetActive(true);
        }

        // The choose button is disabled when the displayed pet is already the current one.
        if (_pet_index == PetManager.Instance.GetCurPetIndex())
        {
            _choose_lb.text = Localization.Get("ui_spirit_chosen");
            _choose_lb.color = Color.gray;
            _choose_btn.isEnabled = false;
        }
        else
        {
            _choose_lb.text = Localization.Get("ui_spirit_choose");
            _choose_lb.color = Color.white;
            _choose_btn.isEnabled = true;
        }

        // Float division gives the fraction of this level's experience; Exp 30 of 120 gives 0.25,
        // and both the scale and the UV width use it, so the bar shows the left quarter of its
        // texture at quarter width.
        float percent = (float)pet.Exp / pet.LevelUpExp();
        _exp_bar.transform.localScale = new Vector3(percent, 1f, 1f);
        _exp_bar.uvRect = new Rect(0f, 0f, percent, 1f);

        RefreshSkill(pet);

        _star_shows[0].GetComponent<UITexture>().mainTexture = pet.Star >= 1 ? _star_full : _star_empty;
        _star_shows[1].GetComponent<UITexture>().mainTexture = pet.Star >= 2 ? _star_full : _star_empty;
        _star_shows[2].GetComponent<UITexture>().mainTexture = pet.Star >= 3 ? _star_full : _star_empty;
        _star_shows[3].GetComponent<UITexture>().mainTexture = pet.Star >= 4 ? _star_full : _star_empty;
        _star_shows[4].GetComponent<UITexture>().mainTexture = pet.Star >= 5 ? _star_full : _star_empty;

        RefreshLockState();
    }

    /// <summary>
    /// Fills slots in the order the skill dictionary enumerates; skills beyond the slot count are
    /// dropped, and slots not reached keep their old content. The second argument is true only for
    /// 5-star pets.
    /// </summary>
    private void RefreshSkill( Pet pet )
    {
        int index = 0;
        foreach (KeyValuePair<PetSkill.SkillType, PetSkill> skill in pet.GetSkills())
        {
            if (index >= _skills.Length)
                break;
            _skills[index].Setup(skill.Value, pet.Star >= 5);
            index ++;
        }
    }
	
	/// <summary>
	/// Choosing a pet also locks it, so the current pet can't be released through OnClickDrop.
	/// </summary>
	public void OnClickChoose()
	{
        PetManager.Instance.GetPetList()[_pet_index]._locked = true;
		PetManager.Instance.SetCurPet( _pet_index );
		
		OnClickClose();	
	}
	
	/// <summary>
	/// Refuses to release the last remaining pet or a locked one, showing a tip instead; after a
	/// release it redraws with the current pet's index.
	/// </summary>
	public void OnClickDrop()
	{
        if (PetManager.Instance.GetPetList().Count <= 1)
        {
            Utils.Instance.ShowTip(Localization.Get("tip_cant_release_pet"), 0.0f);
            return;
        }

        Pet pet = PetManager.Instance.GetPetList()[ _pet_index ];
        if (pet._locked)
        {
            Utils.Instance.ShowTip(Localization.Get("tip_item_locked"), 0.0f);
            return;
        }

		PetManager.Instance.DropPet( _pet_index, true );
        if (PetManager.Instance.GetPetList().Count > 0)
        {
            Show(PetManager.Instance.GetCurPetIndex());
        }
        else
        {
            OnClickClose();
        }
	}
	
	public void OnClickClose()
	{
        PlayerControl.Instance.ShowTopUI(false);
		_single_pet_show_dlg.SetActive( false );	
	}

    /// <summary>
    /// Feeds one bread: stops with a tip at max level, and does nothing more unless AddBread(-1)
    /// returns true.
    /// </summary>
    public void OnClickEatBread()
    {
        Pet pet = PetManager.Instance.GetPetList()[_pet_index];
        if (pet.Level >= pet.GetMaxLevel())
        {
            Utils.Instance.ShowTip(Localization.Get("tip_max_pet_level"), 0.0f);
            return;
        }

        if (DataControl.Instance.AddBread(-1))
        {
            // The bread effect starts at local (330, 180), slides to x -40 over 0.75 s and is
            // destroyed after 2 s.
            GameObject obj = Utils.Instance.QuickInstantiate(_eat_bread_effect, _single_pet_show_dlg.transform);
            obj.transform.localPosition = new Vector3(330f, 180f, 0f);
            iTween.MoveTo(obj, iTween.Hash(new object[]{"x", -40, "islocal", true, "time", 0.75f, "easetype", iTween.EaseType.easeInOutSine}));
            Destroy(obj, 2f);

            _bread_count.text = "x" + DataControl.Instance.GetBreadCount();


            if (PetManager.Instance.GetPetList().Count - 1 < _pet_index || _pet_index < 0)
                return;

            // target_percent is an integer 0-100: Exp 45 of 150 gives 4500 / 150 = 30.
            bool level_changed = pet.AddExp(Economicystem.GetBreadPetExp());
            int target_percent = pet.Exp * 100 / pet.LevelUpExp();
            if (level_changed)
            {
             
                //update skill
                RefreshSkill(pet);

                _lv.text = Localization.Get("ui_level") + pet.Level;
                // On a level-up the bar fills to 100 over 0.25 s, then the second tween, delayed
                // 0.25 s, runs from 0 to the new percent; both drive OnExpWidthUpdate.
                iTween.ValueTo(this.gameObject, iTween.Hash(new object[] { "from", _exp_bar.uvRect.size.x * 100f, "to", 100f, "time", 0.25f, "easetype", iTween.EaseType.easeInOutSine, "onupdate", "OnExpWidthUpdate" }));
                iTween.ValueTo(this.gameObject, iTween.Hash(new object[] { "from", 0f, "to", (float)target_percent, "time", 0.25f, "delay", 0.25f, "easetype", iTween.EaseType.easeInOutSine, "onupdate", "OnExpWidthUpdate" }));
                // At the new max level, pets of up to 4 stars switch from feed to merge; 5-star
                // pets lose both buttons.
                if (pet.Level >= pet.GetMaxLevel())
                {
                    if (pet.Star <= 4)
                    {
                        _feed_btn.SetActive(false);
                        _merge_btn.SetActive(true);
                    }
                    else
                    {
                        _feed_btn.SetActive(false);
                        _merge_btn.SetActive(false);
                    }
                }

                if (_cur_pet_item != null)
                {
                    _cur_pet_item.RefreshShow();
                }
            }
            else
            {
                // Without a level-up, a single 0.5 s tween moves the bar from its current UV width
                // to the new percent.
                iTween.ValueTo(this.gameObject, iTween.Hash(new object[] { "from", _exp_bar.uvRect.size.x * 100f, "to", (float)target_percent, "time", 0.5f, "easetype", iTween.EaseType.easeInOutSine, "onupdate", "OnExpWidthUpdate" }));
            }
            // Called with the unchanged current index after feeding; OnClickLocked does the same
            // after a lock change.
            PetManager.Instance.SetCurPet( PetManager.Instance.GetCurPetIndex() );
        }
    }
    /// <summary>
    /// iTween passes a 0-100 value; it is turned into a 0-1 fraction for the bar.
    /// </summary>
    private void OnExpWidthUpdate(float value)
    {
        Utils.SetUITexturePercent(_exp_bar, value / 100f);
    }

    /// <summary>
    /// Steps back one pet, clamped at index 0.
    /// </summary>
    public void ShowPrePet()
    {
        _pet_index -= 1;
        _pet_index = Mathf.Max(_pet_index, 0);
        Show( _pet_index );
    }
    /// <summary>
    /// Steps forward one pet, clamped at the last index.
    /// </summary>
    public void ShowNextPet()
    {
        _pet_index += 1;
        _pet_index = Mathf.Min( _pet_index, PetManager.Instance.GetPetList().Count - 1 );
        Show( _pet_index );
    }

    /// <summary>
    /// Returns an empty list unless the merge pet is at max level; otherwise every other pet with
    /// the same star count, compared by reference.
    /// </summary>
    private List<Pet> GetCanMergePets()
    {
        List<Pet> result = new List<Pet>();
        if (_cur_merge_pet.Level < _cur_merge_pet.GetMaxLevel())
            return result;
        int star = _cur_merge_pet.Star;
        List<Pet> pet_list = PetManager.Instance.GetPetList();
        foreach (Pet pet in pet_list)
        {
            if (pet != _cur_merge_pet && pet.Star == star)
                result.Add(pet);
        }

        return result;
    }

    /// <summary>
    /// Every other 5-star pet, whatever the current pet's star count; _cur_merge_pet must be set
    /// first.
    /// </summary>
    private List<Pet> GetCanResetSkillPets()
    { 
        List<Pet> result = new List<Pet>();
        List<Pet> pet_list = PetManager.Instance.GetPetList();
        foreach (Pet pet in pet_list)
        {
            if (pet != _cur_merge_pet && pet.Star == 5)
                result.Add(pet);
        }
        return result;
    }

    /// <summary>
    /// Sets the merge pet, shows a tip when no partner qualifies, then fills the picker. The header
    /// entry shows the merge pet and the first candidate is preselected.
    /// </summary>
    public void OnClickMerge()
    {
        List<Pet> pet_list = PetManager.Instance.GetPetList();
        if ( _pet_index >= pet_list.Count )return;
        _cur_merge_pet = pet_list[ _pet_index ];
        List<Pet> canmerge_pets = GetCanMergePets();
        if ( canmerge_pets.Count == 0 )
        {
            Utils.Instance.ShowTip( Localization.Get( "tip_no_spirit_can_merge" ) , 0.0f );
            return;
        }
        Utils.ClearChildren(_spirit_select_parent.transform);

        _select_spirit_list.Clear();
        _merge_select.SetActive(true);

        _cur_merge_spirit_control.Setup(_cur_merge_pet, _cur_merge_pet, false);
        bool select = true;
        foreach ( Pet pet in canmerge_pets )
        {
            GameObject obj = Utils.Instance.QuickInstantiate(_spirit_select_obj, _spirit_select_parent.transform);
            SelectSpiritControl control_script = obj.GetComponent<SelectSpiritControl>();
            control_script.Setup(pet, _cur_merge_pet, false);
            if (select)
            {
                control_script.SetSelected();
                select = false;
            }

            _select_spirit_list.Add(control_script);
        }

        // The grid's parent must carry a UIScrollView; it is scrolled back to the start after the
        // grid is repositioned.
        _spirit_select_parent.repositionNow = true;
        UIScrollView sv = _spirit_select_parent.transform.parent.GetComponent<UIScrollView>();
        
        sv.ResetPosition();

        Utils.Instance.RefreshGO(sv.gameObject);
    }

    public void OnClickCloseMerge()
    {
        _merge_select.SetActive(false);
    }

    /// <summary>
    /// Splits skills by type. Types both pets have go to the fixed list, using the merge pet's
    /// skill. The merge pet's other skills go to the random list, along with the partner's types
    /// the merge pet lacks, skipping skill objects already there. With A,B on the merge pet and B,C
    /// on the partner, fixed is [B] and random is [A,C].
    /// </summary>
    public void OnClickConfirmMerge()
    {
        SelectSpiritControl selected = null;
        foreach (SelectSpiritControl spirit_control in _select_spirit_list)
        {
            if (spirit_control.GetSelected())
            {
                selected = spirit_control;
                break;
            }
        }

        if (selected == null || _cur_merge_pet == null)
            return;

        List<PetSkill> old_fix_skills = new List<PetSkill>();
        List<PetSkill> old_rd_skills = new List<PetSkill>();
        foreach (KeyValuePair<PetSkill.SkillType, PetSkill> skill1 in _cur_merge_pet.GetSkills())
        {
            if (selected._pet.GetSkills().ContainsKey(skill1.Key))
            {
                old_fix_skills.Add(skill1.Value);
            }
            else
                old_rd_skills.Add(skill1.Value);
        }

        foreach (KeyValuePair<PetSkill.SkillType, PetSkill> skill2 in selected._pet.GetSkills())
        {
            if (!_cur_merge_pet.GetSkills().ContainsKey(skill2.Key) && !old_rd_skills.Contains( skill2.Value ) )
                old_rd_skills.Add(skill2.Value);
        }

        // The new pet has one more star, starts at level 1 and is locked.
        Pet new_pet = Pet.GeneratePet(_cur_merge_pet.Star + 1);
        new_pet.SetFixSkill(old_fix_skills, old_rd_skills, _cur_merge_pet.Star + 1);
        new_pet.Level = 1;
        List<Pet> pet_list = PetManager.Instance.GetPetList();
        // Returns without changing any pets if the partner is no longer in the list; this check
        // comes after the new pet is generated.
        int index = pet_list.IndexOf(selected._pet);
        if (index < 0)
            return;
        new_pet._locked = true;
        // The new pet takes the merge pet's slot first, then the partner is removed. If the
        // partner sat before it, the displayed pet moves down one position, hence the decrement.
        PetManager.Instance.ReplacePet(_pet_index, new_pet);
        PetManager.Instance.DropPet(index,false);
        _merge_select.SetActive(false);
        _cur_merge_pet = null;

        if ( index < _pet_index )
        {
            _pet_index--;
        }

        Show( _pet_index );
        
    }

    /// <summary>
    /// Locked pets show the lock texture with a yellow button tint; unlocked pets show a grey tint
    /// with 0.78 alpha.
    /// </summary>
    private void RefreshLockState()
    {
        List<Pet> petlist = PetManager.Instance.GetPetList();
        if (petlist[_pet_index]._locked)
        {
            _lock_state.mainTexture = _tex2d_lock;
            _lock_state.GetComponent<UIButton>().defaultColor = new Color(1f, 1f, 0f, 1f);
        }
        else
        {
            _lock_state.mainTexture = _tex2d_unlock;
            _lock_state.GetComponent<UIButton>().defaultColor = new Color(0.78f, 0.78f, 0.78f, 0.78f);
        }
    }

    /// <summary>
    /// Toggles the lock on the displayed pet and redraws the icon.
    /// </summary>
    public void OnClickLocked()
    {
        List<Pet> petlist = PetManager.Instance.GetPetList();
        petlist[_pet_index]._locked = !petlist[_pet_index]._locked;
        RefreshLockState();
        PetManager.Instance.SetCurPet(PetManager.Instance.GetCurPetIndex());
    }

    public GameObject _reset_skill_dlg;
    public PetSkillControl _reset_skill;
    public UIGrid _spirit_select_parent_resetskill;
    public UIButton _reset_skill_confirm_btn;
    /// <summary>
    /// Opens the reset picker for a skill of the displayed pet, listing other 5-star pets as
    /// material with the first one preselected. The confirm button is re-enabled because a previous
    /// confirm may have disabled it.
    /// </summary>
    public void ResetSkill( PetSkill skill )
    {
        List<Pet> pet_list = PetManager.Instance.GetPetList();
        if ( _pet_index >= pet_list.Count )
            return;
        _cur_merge_pet = pet_list[_pet_index];

        List<Pet> can_reset_pets = GetCanResetSkillPets();
        if (can_reset_pets.Count == 0)
        {
            Utils.Instance.ShowTip(Localization.Get("tip_no_spirit_can_resetskill"), 0.0f);
            return;
        }

        _reset_skill_confirm_btn.isEnabled = true;

        _cur_reset_skill = skill;
        _reset_skill_dlg.SetActive(true);
        _reset_skill.Setup( _cur_reset_skill , false);

        Utils.ClearChildren(_spirit_select_parent_resetskill.transform);
        _select_spirit_list_resetskill.Clear();
        bool select = true;
        foreach (Pet pet in can_reset_pets)
        {
            GameObject obj = Utils.Instance.QuickInstantiate(_spirit_select_obj, _spirit_select_parent_resetskill.transform);
            SelectSpiritControl control_script = obj.GetComponent<SelectSpiritControl>();
            control_script.Setup(pet, _cur_merge_pet, true);
            if (select)
            {
                control_script.SetSelected();
                select = false;
            }

            _select_spirit_list_resetskill.Add(control_script);
        }

        _spirit_select_parent_resetskill.repositionNow = true;
        UIScrollView sv = _spirit_select_parent_resetskill.transform.parent.GetComponent<UIScrollView>();
        
        sv.ResetPosition();

        Utils.Instance.RefreshGO(sv.gameObject);
    }

    /// <summary>
    /// Clears both picker states so a later confirm returns early.
    /// </summary>
    public void OnClickCloseResetSkill()
    {
        _cur_reset_skill = null;
        _cur_merge_pet = null;
        _reset_skill_dlg.SetActive(false);
    }

    /// <summary>
    /// Consumes the selected 5-star pet to change the reset skill. If the material has skill types
    /// the current pet lacks, one is picked at random with Random.Range(0, n), which returns 0 to
    /// n-1, and replaces the reset skill's type. Otherwise the skill is starred up, unless it
    /// already has 4 stars, in which case a tip is shown and nothing is consumed.
    /// </summary>
    public void OnClickConfirmResetSkill()
    {
        SelectSpiritControl selected = null;
        foreach (SelectSpiritControl spirit_control in _select_spirit_list_resetskill)
        {
            if (spirit_control.GetSelected())
            {
                selected = spirit_control;
                break;
            }
        }

        if (selected == null || _cur_merge_pet == null || _cur_reset_skill == null)
            return;

        List<Pet> pet_list = PetManager.Instance.GetPetList();
        int index = pet_list.IndexOf(selected._pet);
        if (index < 0)
            return;

        List<PetSkill> other_skills = new List<PetSkill>();
        
        foreach (KeyValuePair<PetSkill.SkillType, PetSkill> skill in selected._pet.GetSkills())
        {
            if (_cur_merge_pet.GetSkills().ContainsKey(skill.Key))
            {
                continue;
            }
            
            other_skills.Add(skill.Value);
        }

        PetSkill new_skill;
        PetSkill.SkillType pro_type = PetSkill.SkillType.BaoHu;
        if (other_skills.Count > 0)
        {
            int rd = UnityEngine.Random.Range(0, other_skills.Count);
            pro_type = other_skills[rd].Type;

            new_skill = _cur_merge_pet.ReplaceSkill(_cur_reset_skill.Type ,pro_type );
        }
        else//星级提升
        {
            if (_cur_reset_skill.Star == 4)
            {
                Utils.Instance.ShowTip(Localization.Get("tip_can_not_levelup_skill"), 0.0f);
                return;
            }
            new_skill = _cur_merge_pet.StarUpSkill(_cur_reset_skill.Type);
        }

        // The material pet is removed only after the skill changed; the index shifts as in a
        // merge.
        PetManager.Instance.DropPet(index, false);
        if ( index < _pet_index )
        {
            _pet_index --;
        }
        Show(_pet_index );

        // The picker header switches to the resulting skill; the confirm button is disabled once
        // no 5-star material is left.
        _cur_reset_skill = new_skill;

        StartCoroutine(ShowResetSkillEffect(_cur_reset_skill));

        List < Pet > can_reset_pets = GetCanResetSkillPets();
        if (can_reset_pets.Count == 0)
            _reset_skill_confirm_btn.isEnabled = false;
            
        Utils.ClearChildren(_spirit_select_parent_resetskill.transform);

        _select_spirit_list_resetskill.Clear();     
        bool select = true;
        foreach (Pet pet in can_reset_pets)
        {
            GameObject obj = Utils.Instance.QuickInstantiate(_spirit_select_obj, _spirit_select_parent_resetskill.transform);
            SelectSpiritControl control_script = obj.GetComponent<SelectSpiritControl>();
            control_script.Setup(pet , _cur_merge_pet , true);
            if (select)
            {
                control_script.SetSelected();
                select = false;
            }

            _select_spirit_list_resetskill.Add(control_script);
        }

        _spirit_select_parent_resetskill.repositionNow = true;
        UIScrollView sv = _spirit_select_parent_resetskill.transform.parent.GetComponent<UIScrollView>();
        
        sv.ResetPosition();

        Utils.Instance.RefreshGO(sv.gameObject);
    }

    public GameObject _reset_skill_mask;
    /// <summary>
    /// Plays a sound and fades the mask in over 0.5 s. After 1 s it redraws the reset slot from
    /// _cur_reset_skill as it is at that moment, then fades the mask out.
    /// </summary>
    private IEnumerator ShowResetSkillEffect(PetSkill skill)
    {
        SoundManager.Instance.PlaySound("mushi_dazhao");
        TweenAlpha.Begin(_reset_skill_mask, 0.5f, 1f);
        yield return new WaitForSeconds(1f);
        _reset_skill.Setup(_cur_reset_skill, false);
        TweenAlpha.Begin(_reset_skill_mask, 0.5f, 0f);
    }
}

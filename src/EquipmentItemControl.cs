/*
 * Drives the detail panel for one Equipment. Setup stores the item, its owner context (bag, hero
 * or guard) and the hero index, and shows the action buttons for the chosen mode. It then calls
 * Refresh, which fills the attribute labels, sell price, lock icon, gem slot and forge cost. The
 * button handlers all act on the shared _equipment. Each one either closes the panel by hiding its
 * parent object or persists the change through SaveCurrentEquipment. That method writes to bag or
 * hero storage according to _type and then redraws. Setup must run before any handler or Refresh,
 * since they all dereference _equipment.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class EquipmentItemControl : MonoBehaviour {
	/// <summary>
	/// Owner context. It decides where forging, lock and slot changes are saved and who is told
	/// about a selection; Guard saves nothing.
	/// </summary>
	public enum EquipmentItemType
	{
		Bag,
		Hero,
		Guard
	}

	/// <summary>
	/// Info is an alias of None, so the None case in Setup also covers Info and the two cannot be
	/// told apart at runtime.
	/// </summary>
	public enum EquipmentItemShowType
	{
		None,           // empty
		Info = None,    // read-only view (close only), as None
		Sell,           // used in bag
		Buy,            // used in bag
		Select,         // used in hero/guard
		Change			// change 
	}

	public UITexture _draw = null;
	public UITexture _bg = null;
	public UILabel _name = null;
	/// <summary>
	/// One label per main attribute. Refresh writes the first GetMainAttrCount entries and blanks
	/// the rest, so the array must be at least as long as the main attribute count or indexing
	/// throws.
	/// </summary>
	public UILabel[] _item_main_attr_name = null;
	public GameObject _btn_sell = null;
	public GameObject _btn_buy = null;
	public GameObject _btn_select = null;
	public GameObject _btn_change = null;
    public GameObject _btn_drop = null;
    public GameObject _btn_equip = null;
	public GameObject _btn_close = null;
	public GameObject _btn_levelup = null;
	public UILabel _sell_price = null;
	public UILabel _level = null;
      
	/// <summary>
	/// Setup always overwrites this value. RefreshSlotState reads it to decide whether the
	/// open-slot button may appear.
	/// </summary>
	private EquipmentItemShowType _show_type = EquipmentItemShowType.Sell;

	private Equipment _equipment = null;
	private EquipmentItemType _type = EquipmentItemType.Bag;

	public UITexture _lock_state = null;
	public Texture2D _tex2d_lock = null;
	public Texture2D _tex2d_unlock = null;

    public Transform _detail_attr_parent = null;
    public GameObject _detail_attr_obj = null;

    public GameObject _slot = null;
    public UIButton _slot_btn = null;
    public UILabel _slot_desc = null;
    public UITexture _slot_gem_texture = null;

    public GameObject _openslot_btn = null;
    public UILabel _openslot_itemcount = null;

    public UILabel _cur_forge_lv = null;
    public UILabel _forge_cost_material = null;
    public UILabel _forge_cost_coin = null;

    /// <summary>
    /// Index into DataControl.Instance._heros. A negative value skips both the level check in
    /// Select mode and the hero save path.
    /// </summary>
    private int _hero_index = -1;

    /// <summary>
    /// Original text and color of the select button label, captured on the first Select setup.
    /// Later setups restore them, undoing the gray invalid-level text left by a previous item. Null
    /// means nothing has been captured yet.
    /// </summary>
    private string _select_label_text = null;
    private Color _select_label_color = Color.white;

    /// <summary>
    /// Receives the OnEquipmentSelected message when a bag-type item is selected; while it is null,
    /// selecting a bag item does nothing.
    /// </summary>
    public GameObject _select_notify_target = null;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Hides every button first, so reusing the panel for another item never leaves the previous
	/// mode's buttons visible.
	/// </summary>
	public void Setup(Equipment equipment, 
		EquipmentItemShowType showtype, 
		EquipmentItemType type,
        int hero_index)
	{
		_show_type  = showtype;
		_equipment = equipment;
		_type = type;
		
        _hero_index = hero_index;

		_name.text = _equipment._descname;
		_draw.mainTexture = 
			Resources.Load<Texture2D>("Equipments/" + _equipment._iconName);
        if (_bg != null)
        {
            // Background and name share the color picked from style and star; if _bg is
            // unassigned, the name keeps its current color.
            _bg.color =  _name.color = Equipment.GetColor(_equipment._style, (int)_equipment._star);
        }
		
        
        _btn_sell.SetActive(false);
        _btn_buy.SetActive(false);
        _btn_select.SetActive(false);
        _btn_change.SetActive(false);
        _btn_drop.SetActive(false);
        _btn_equip.SetActive(false);
        _btn_close.SetActive(false);
        _btn_levelup.SetActive(false);

        // The lock icon is visible by default; only the None/Info case hides it.
        _lock_state.gameObject.SetActive(true);

        // This value is always true, so Sell and Change always show the level-up button.
        bool show_level_up = true;

        // Re-enabled on every setup because None, Select and Buy disable it, while Sell and Change
        // leave it on.
        _slot_btn.isEnabled = true;

        switch (showtype)
        {
            case EquipmentItemShowType.None:
                _btn_close.SetActive(true);
                _lock_state.gameObject.SetActive(false);
                _openslot_btn.SetActive(false);

                _slot_btn.isEnabled = false;

                break;

            case EquipmentItemShowType.Sell:
                _btn_sell.SetActive(true);
                _btn_equip.SetActive(true);
                _btn_levelup.SetActive(show_level_up);

                break;

            case EquipmentItemShowType.Select:
                _btn_select.SetActive(true);
                _btn_select.GetComponent<UIButton>().isEnabled = true;
                UILabel sl = _btn_select.GetComponentInChildren<UILabel>();
                if (sl != null)
                {
                    // The first pass records the label as authored; later passes restore it, so a
                    // label grayed by an earlier over-level item does not persist.
                    if (_select_label_text == null)
                    {
                        _select_label_text = sl.text;
                        _select_label_color = sl.color;
                    }
                    else
                    {
                        sl.text = _select_label_text;
                        sl.color = _select_label_color;
                    }
                }
                // Gray level text is the normal state. It turns red and the select button is
                // disabled when the item outranks the hero, e.g. an item at level 60 for a level
                // 50 hero. Heroes at level 90 or higher skip this check entirely.
                _level.color = new Color(0.6f, 0.6f, 0.6f);
                if (_hero_index >= 0 && 
                    (int)_equipment._level > (int)DataControl.Instance._heros[_hero_index]._charState._level && 
                    (int)DataControl.Instance._heros[_hero_index]._charState._level < 90)
                {
                    _level.color = new Color(0.9f, 0, 0f);
                    _btn_select.GetComponent<UIButton>().isEnabled = false;
                    UILabel l = _btn_select.GetComponentInChildren<UILabel>();
                    if (l != null) 
                    {
                        l.color = Color.gray;
                        l.text = Localization.Get("ui_invalid_equipment_lv");
                    }
                }

                _openslot_btn.SetActive(false);
                _slot_btn.isEnabled = false;

                
                break;

            case EquipmentItemShowType.Change:
                _btn_change.SetActive(true);
                _btn_drop.SetActive(true);
                _btn_levelup.SetActive(show_level_up);
                // Only x moves (to -90); y and z are kept from the button's current position.
                _btn_change.transform.localPosition = new Vector3(-90, _btn_change.transform.localPosition.y, _btn_change.transform.localPosition.z);
                 
                break;

            case EquipmentItemShowType.Buy:
                _btn_buy.SetActive(true);

                _openslot_btn.SetActive(false);
                _slot_btn.isEnabled = false;
                break;

        }

        // Refresh runs after the buttons are shown, so its level-up enable pass sees the
        // current activeSelf. It runs again after forging or saving.
        Refresh();

    }

    /// <summary>
    /// The open-slot button is turned on only when the item has no slot, the bag holds at least one
    /// DaKongQi and the mode is Sell or Change. The count is shown in parentheses. In other modes
    /// the button keeps whatever state Setup gave it.
    /// </summary>
    void RefreshSlotState()
    {
        // not open slot
        if (_equipment._slot_list.Count == 0 && BagControl.Instance.GetDaKongQiCount() > 0)
        {
            if (_show_type == EquipmentItemShowType.Sell || _show_type == EquipmentItemShowType.Change)
            {
                _openslot_btn.SetActive(true);
                _openslot_itemcount.text = "(" + BagControl.Instance.GetDaKongQiCount() + ")";
            }

        } else
        {
            _openslot_btn.SetActive(false);
        }

        if (_equipment._slot_list.Count > 0)
        {
            _slot.SetActive(true);
            // A slot value of 0 means empty. Any other value is cast to a ConsumeItemType and used
            // to build that item for its name and icon.
            if (_equipment._slot_list[0] == 0)
            {
                _slot_desc.text = Localization.Get("ui_empty_slot");

                _slot_gem_texture.mainTexture = null;
                  
            }
            else
            {
                ConsumeItem.ConsumeItemType type = (ConsumeItem.ConsumeItemType)_equipment._slot_list[0];
                ConsumeItem item = ConsumeItemGenerator.GetInstance().GenerateByType(type);
                _slot_desc.text = item._descname;
                // The icon path drops "_item" from the icon name, e.g. "ruby_item" loads
                // "Items/ruby".
                _slot_gem_texture.mainTexture = Resources.Load<Texture2D>("Items/" + item._iconName.Replace("_item", string.Empty));
            }
        } else
        {
            _slot.SetActive(false);
        }
    }

    /// <summary>
    /// Fixed forge cap. Both Refresh and OnClickLevelUp compare _forgeLevel against it.
    /// </summary>
    int GetMaxForgeLevel()
    {
        return 10;
    }

	/// <summary>
	/// Rebuilds the whole display from _equipment. It can be called repeatedly because the detail
	/// rows are cleared before they are instantiated again.
	/// </summary>
	void Refresh()
	{
		int mainCount = _equipment.GetMainAttrCount();
		
		for(int i = 0; i < mainCount; i ++)
		{
			_item_main_attr_name[i].text = 
				_equipment._equipmentAttList[i]._attFullDesc;
		}
		
		for(int i = mainCount; i < _item_main_attr_name.Length; i ++)
		{
			_item_main_attr_name[i].text = string.Empty;
		}

		Utils.ClearChildren(_detail_attr_parent.transform);

		// Attributes past the main count become detail rows stacked 33 units downward: the first
		// at y=0, the third at y=-66.
		for(int i = mainCount; i < _equipment._equipmentAttList.Count; i ++)
		{
			GameObject node = 
				Utils.Instance.QuickInstantiate(_detail_attr_obj, _detail_attr_parent.transform);
			 
		    // Set attributes (requireCount above 0) get a formatted prefix with the required piece
		    // count. They are tinted with an NGUI color tag, green when active and gray when not.
		    if( _equipment._equipmentAttList[i]._requireCount > 0 )
		    {
				string name =
					string.Format( Localization.Get( "Equip_attr_set" ), _equipment._equipmentAttList[ i ]._requireCount )
					+ _equipment._equipmentAttList[i]._attFullDesc;
				
				
				if( _equipment._equipmentAttList[ i ]._active )
				{
					name = "[00ff00]" + name;
				}
				else
				{
					name = "[7F7F7F]" + name;
				}
				
				node.GetComponentInChildren<UILabel>().text = name;
		   }
		   else
		   {
		        node.GetComponentInChildren<UILabel>().text =
					_equipment._equipmentAttList[i]._attFullDesc;
		   }

		   node.transform.localPosition = new Vector3(0, (i - mainCount) * -33, 0);
		}
		
        float sell_material = Economicystem.GetEquipmentSellMaterial(_equipment);
        if (PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.TaiJia) > 0)
        {
            // The TaiJia pet skill adds its value as a percentage: a base of 200 with a value of
            // 15 becomes 230 before int truncation.
            sell_material += sell_material * PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.TaiJia) / 100;
        }
        _sell_price.text = "+" + Utils.GetNumberStr((int)sell_material, true);

        _level.text = Localization.Get("ui_level") + _equipment._level + "  " +
			Equipment.GetEquipmentTypeName(_equipment._type);
		
		RefreshLockState();

        RefreshSlotState();

        // At the cap, the panel shows "(max)" and dashes, disables level-up and returns early,
        // skipping cost coloring and the alpha pass below.
        if (_equipment._forgeLevel >= GetMaxForgeLevel())
        {
            _cur_forge_lv.text = "+" + _equipment._forgeLevel + " (max)";
            _forge_cost_material.text = "---";
            _forge_cost_coin.text = "---";

            _btn_levelup.GetComponent<UIButton>().isEnabled = false;

            return;
        }

        float need_material = Economicystem.GetEquipmentForgeMaterial(_equipment);
        float need_gold = Economicystem.GetEquipmentForgeGold(_equipment);
        if (PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.DuanZao) > 0)
        {
            // The DuanZao pet skill cuts both costs by its value in percent: 1000 gold with a
            // value of 20 becomes 800.
            need_material -= need_material * PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.DuanZao) / 100;
            need_gold -= need_gold * PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.DuanZao) / 100;
        }
        
        _cur_forge_lv.text = "+" + _equipment._forgeLevel;
        _forge_cost_material.text = Utils.GetNumberStr((int)need_material, false);
        _forge_cost_coin.text = Utils.GetNumberStr((int)need_gold, false);

        _forge_cost_material.color = new Color(1, 0.5f, 0.15686275f);
        _forge_cost_coin.color = new Color(0.6117647f, 0.6117647f, 0.6117647f);

        // Either shortage turns that cost label red and blocks forging.
        bool can_forge = true;
        if (need_material > DataControl.Instance.GetMaterial())
        {
            _forge_cost_material.color = Color.red;
            can_forge = false;
        }

        if (need_gold > DataControl.Instance.GetGold())
        {
            _forge_cost_coin.color = Color.red;
            can_forge = false;
        }

        // Only a visible level-up button (Sell or Change mode) is enabled or dimmed; the label
        // alpha of 0.5 marks it as unaffordable.
        if (_btn_levelup.activeSelf)
        {
            if (!can_forge)
            {
                _btn_levelup.GetComponent<UIButton>().isEnabled = false;
                _btn_levelup.transform.GetComponentInChildren<UILabel>().alpha = 0.5f;
            }
            else
            {
                _btn_levelup.GetComponent<UIButton>().isEnabled = true;
                _btn_levelup.transform.GetComponentInChildren<UILabel>().alpha = 1f;
            }
        }

    }
	
	/// <summary>
	/// Hero items go to TeamInfoControl and bag items message _select_notify_target; guard items do
	/// nothing.
	/// </summary>
	public void OnClickSelect()
	{
		if (_type == EquipmentItemType.Hero)
		{
			TeamInfoControl.Instance.OnEquipmentSelected(_equipment);
		} else if (_type == EquipmentItemType.Bag && _select_notify_target != null)
        {
            _select_notify_target.SendMessage("OnEquipmentSelected", _equipment);
        }
	}
	
	/// <summary>
	/// Locked items are refused with a tip. Otherwise the method computes the same TaiJia-adjusted
	/// value that Refresh displays, credits it as material, removes the item from the bag and
	/// closes the panel.
	/// </summary>
	public void OnClickSell()
	{
		if (_equipment._locked)
		{
			// locked, cannot be sold.
			Utils.Instance.ShowTip(Localization.Get("tip_item_locked"), 0);
			return;
		}
		
        float sell_material = Economicystem.GetEquipmentSellMaterial(_equipment);
        if (PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.TaiJia) > 0)
        {
            sell_material += sell_material * PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.TaiJia) / 100;
        }
        DataControl.Instance.AddMaterial((int)sell_material);
		
		BagControl.Instance.RemoveItem(_equipment);
		
		OnCloseItemDetailDlg();
	}
	
	/// <summary>
	/// Re-checks the cap and both costs rather than relying on the button state, then deducts,
	/// forges, saves and redraws.
	/// </summary>
	public void OnClickLevelUp()
	{
		// check enough material
		if (_equipment != null)
		{
            if (_equipment._forgeLevel >= GetMaxForgeLevel())
            {
                Utils.Instance.ShowTip(Localization.Get("tip_max_level"), 0);
                return;
            }

            float need_material = Economicystem.GetEquipmentForgeMaterial(_equipment);
            float need_gold = Economicystem.GetEquipmentForgeGold(_equipment);

            if (PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.DuanZao) > 0)
            {
                need_material -= need_material * PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.DuanZao) / 100;
                need_gold -= need_gold * PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.DuanZao) / 100;
            }

			if (need_material > DataControl.Instance.GetMaterial())
			{
				Utils.Instance.ShowTip(Localization.Get("tip_no_material"), 0);
                return;
			}

            if (need_gold > DataControl.Instance.GetGold())
            {
                Utils.Instance.ShowTip(Localization.Get("tip_no_gold"), 0f);
                return;
            }

            // Costs are truncated to int before deduction. Material is deducted only if AddGold
            // returned true, and Forge runs only when both calls return true.
            if (DataControl.Instance.AddGold(-(int)need_gold) && DataControl.Instance.AddMaterial(-(int)need_material))
            {
                EquipmentGenerator.Instance.Forge(_equipment);


                // Same persistence path as SaveCurrentEquipment; an item not found in the bag or
                // on the hero (-1) is forged but not written.
                if (_type == EquipmentItemType.Bag)
                {
                    int pos = BagControl.Instance.GetEquipmentPos(_equipment);
                    if (pos != -1)
                    {
                        DataControl.Instance.SaveBag(pos.ToString(), _equipment);

                        BagControl.Instance.RefreshEquipment(pos);
                    }
                }
                else if (_type == EquipmentItemType.Hero)
                {
                    if (_hero_index >= 0 && _hero_index < DataControl.Instance._heros.Length)
                    {
                        int pos = DataControl.Instance._heros[_hero_index].GetEquipmentPos(_equipment);
                        if (pos != -1)
                        {
                            DataControl.Instance.SaveHeroEquipment(
                                _hero_index,
                                pos,
                                _equipment,
                                DataControl.Instance._heros[_hero_index]._charState._currentEquipmentsIndex);

                            TeamInfoControl.Instance.RefreshCurHero();
                        }
                    }
                }
                else if (_type == EquipmentItemType.Guard)
                {
                    // guard does not use equipment now.
                }

                // refresh total
                Refresh();
            }
		}
		
        
	}
	
	/// <summary>
	/// Buying is only a close here; no currency changes.
	/// </summary>
	public void OnClickBuy()
	{
		OnCloseItemDetailDlg();
	}

    /// <summary>
    /// For hero items, opens the hero's equipment selection dialog, then closes this panel.
    /// </summary>
    public void OnClickChange()
    {
        if (_type == EquipmentItemType.Hero)
        {
            TeamInfoControl.Instance.ShowSelectEquipmentDlg();
        }

        OnCloseItemDetailDlg();
    }

    public void OnClickDrop()
    {
        if (_type == EquipmentItemType.Hero)
        {
            TeamInfoControl.Instance.OnEquipmentDrop();
        }

        OnCloseItemDetailDlg();
    }

    /// <summary>
    /// Closes this panel and the bag, then opens team info on hero index 1.
    /// </summary>
    public void OnClickEquip()
    {
        OnCloseItemDetailDlg();

        // show the hero detail
        BagControl.Instance.OnTouchBagClose();

        TeamInfoControl.Instance.ShowHeroIndex(1);
    }

	/// <summary>
	/// Hides the parent object, so the parent must be the dialog root. The item state stays in this
	/// component until the next Setup.
	/// </summary>
	public void OnCloseItemDetailDlg()
	{
		transform.parent.gameObject.SetActive(false);
	}

	/// <summary>
	/// Locked shows the lock texture with a yellow button tint; unlocked shows the unlock texture
	/// with a light gray, partly transparent tint.
	/// </summary>
	void RefreshLockState()
	{
		if (_equipment._locked)
		{
			_lock_state.mainTexture = _tex2d_lock;
			_lock_state.GetComponent<UIButton>().defaultColor = 
				new Color(1f, 1f, 0f, 1f);
		} else
		{
			_lock_state.mainTexture = _tex2d_unlock;
			_lock_state.GetComponent<UIButton>().defaultColor = 
				new Color(0.78f, 0.78f, 0.78f, 0.78f);
		}
	}

	/// <summary>
	/// Toggles the lock and persists it at once; the save's own Refresh redraws the lock state a
	/// second time.
	/// </summary>
	public void OnClickLocked()
	{
		_equipment._locked = !_equipment._locked;

		RefreshLockState();

		// save to db
		SaveCurrentEquipment();
	}

    public void OnClickSlot()
    {
        SingleItemShowControl.Instance.ShowSlotInfoDlg();
    }

    public void OnClickOpenSlot()
    {
        // show confirm dlg
        SingleItemShowControl.Instance.ShowOpenSlotConfirmDlg();
        
    }

    /// <summary>
    /// The slot opens only if ConsumeDaKongQi returns true. Saving then refreshes, which hides the
    /// open-slot button and shows the empty slot.
    /// </summary>
    public void OpenSlot()
    {
        if (BagControl.Instance.ConsumeDaKongQi())
        {
            _equipment.OpenSlot();
            SaveCurrentEquipment();
        } else
        {
            Utils.Instance.ShowTip(Localization.Get("tip_not_enough_dakongqi"), 0f);
        }
    }

    public Equipment GetCurEquipment()
    {
        return _equipment;
    }

    /// <summary>
    /// Finds the item's position in the bag or in the hero's equipment. If it is not found (-1),
    /// nothing is written, but Refresh still runs.
    /// </summary>
    public void SaveCurrentEquipment()
    {
 
        if (_type == EquipmentItemType.Bag)
        {
            int pos = BagControl.Instance.GetEquipmentPos(_equipment);
            if (pos != -1)
            {
                DataControl.Instance.SaveBag(pos.ToString(), _equipment);
                BagControl.Instance.RefreshEquipment(pos);
            }
        }
        else if (_type == EquipmentItemType.Hero)
        {
            if (_hero_index >= 0 && _hero_index < DataControl.Instance._heros.Length)
            {
                int pos = DataControl.Instance._heros[_hero_index].GetEquipmentPos(_equipment);
                if (pos != -1)
                {
                    DataControl.Instance.SaveHeroEquipment(
                        _hero_index,
                        pos,
                        _equipment,
                        DataControl.Instance._heros[_hero_index]._charState._currentEquipmentsIndex);

                    TeamInfoControl.Instance.RefreshCurHero();
                }
            }
        }
        else if (_type == EquipmentItemType.Guard)
        {
            // guard does not use equipment now.
        }

        // refresh total
        Refresh();
        

    }
}

/*
 * Keeps the player's bag as a grid of item cells spread over seven pages of 9 columns by 5 rows,
 * and maps each cell to the BagItemControl that draws its item. Cells are keyed by (row, column),
 * with rows running 0 to 34 across all pages. Changes are persisted through DataControl.SaveBag
 * under the linear index row * 9 + column, and a null item marks an emptied cell. Adding places or
 * stacks items, consuming and selling decrement or remove them, and sorting rebuilds the whole
 * grid through AddItem. Paging only moves the shared item parent under one fixed page of slot
 * backgrounds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class BagControl : MonoBehaviour
{
	private const int _max_bag_count = 7;

	/// <summary>
	/// Set in the constructor, so the last BagControl created is the one other code reaches.
	/// </summary>
	public static BagControl Instance;

	public GameObject _bag_page;

	public GameObject _slot_obj;

	public Transform _slot_parent;

	public Transform _item_parent;

	public GameObject _item_obj;

	public GameObject _bat_sell_btns;

	public UILabel _bag_page_info;

	public UIWidget[] _bag_page_indicators;

	/// <summary>
	/// Columns per page, and also the multiplier in every row * width + column save index.
	/// </summary>
	private int _slot_width_count = 9;

	/// <summary>
	/// Rows per page; with seven pages the whole bag has 35 rows.
	/// </summary>
	private int _slot_height_count = 5;

	/// <summary>
	/// Keyed by (row, column) stored as Vector2 x and y, not by screen position: row 7, column 2 is
	/// the third row of the second page, linear index 65.
	/// </summary>
	private Dictionary<Vector2, BagItemControl> _items = new Dictionary<Vector2, BagItemControl>();

	/// <summary>
	/// Stays -1 until Start calls SetBagIndex(0).
	/// </summary>
	private int _cur_bag_index = -1;

	public BagControl()
	{
		Instance = this;
	}

	private void Start()
	{
		// Only one page of slot backgrounds is built; it stays still while the item parent scrolls
		// between pages.
		LoadSlot();
		SetBagIndex(0);
	}

	private void Update()
	{
	}

	public void OnTouchBag()
	{
		// Opening is ignored while a battle runs.
		if (BattleControl.Instance.InBattle())
		{
			return;
		}
		PlayerControl.Instance.ShowTopUI(true);
		_bag_page.SetActive(true);
		// Each shown item clears its new flag; see OnShowInBag for how the marker follows.
		foreach (KeyValuePair<Vector2, BagItemControl> item in _items)
		{
			item.Value.OnShowInBag();
		}
	}

	public void OnTouchBagClose()
	{
		PlayerControl.Instance.ShowTopUI(false);
		_bag_page.SetActive(false);
	}

	private void LoadSlot()
	{
		for (int i = 0; i < _slot_height_count; i++)
		{
			for (int j = 0; j < _slot_width_count; j++)
			{
				GameObject slot = UnityEngine.Object.Instantiate(_slot_obj);
				slot.transform.parent = _slot_parent;
				// Integer math puts columns at x = -400..400 and rows at y = 250..-150 in steps of
				// 100; AddItem uses the same formula so items sit on slots.
				slot.transform.localPosition = new Vector3((float)(50 - 100 * _slot_width_count / 2 + j * 100), (float)(100 * _slot_height_count / 2 - i * 100), 0f);
				slot.transform.localScale = Vector3.one;
			}
		}
	}

	/// <summary>
	/// True only when both items are stackable ConsumeItems (_overlap set) of the same _type;
	/// equipment and non-stacking consumables never merge.
	/// </summary>
	private bool IsSameConsumeItem(ItemBase item1, ItemBase item2)
	{
		if (item1 == null || item2 == null || !(item1 is ConsumeItem) || !(item2 is ConsumeItem) || !((ConsumeItem)item1)._overlap || !((ConsumeItem)item2)._overlap)
		{
			return false;
		}
		if (((ConsumeItem)item1)._type == ((ConsumeItem)item2)._type)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// A pos of -1 lets the method choose a cell; any other value is a linear index row * 9 +
	/// column. A load_or_change of true skips every SaveBag call. Returns false with a tip when the
	/// bag is at capacity or the chosen cell is taken.
	/// </summary>
	public bool AddItem(ItemBase itemBase, int pos = -1, bool load_or_change = false)
	{
		// Capacity is 9 * 5 * 7 = 315 entries, and a stackable item is refused here even if it
		// could have merged.
		if (_items.Count == _slot_width_count * _slot_height_count * 7)
		{
			Utils.Instance.ShowTip(Localization.Get("tip_max_bag"), 0f);
			return false;
		}
		Vector2 position = new Vector2();
		if (pos == -1)
		{
			// A stackable item first merges into any existing stack of the same type anywhere in
			// the bag; only its count is added, and the incoming object is not kept.
			if (itemBase is ConsumeItem && ((ConsumeItem)itemBase)._overlap)
			{
				foreach (KeyValuePair<Vector2, BagItemControl> item in _items)
				{
					if (IsSameConsumeItem(item.Value.GetItem(), itemBase))
					{
						position = item.Key;
						item.Value.AddItemCount((int)((ConsumeItem)itemBase)._count);
						if (!load_or_change)
						{
							DataControl.Instance.SaveBag((position.x * (float)_slot_width_count + position.y).ToString("f0"), item.Value.GetItem());
						}
						return true;
					}
				}
			}
			// Scans rows 0..34 left to right for the first free cell; pos doubles as the found
			// flag so the outer loop stops too.
			for (int i = 0; i < _slot_height_count * 7; i++)
			{
				for (int j = 0; j < _slot_width_count; j++)
				{
					Vector2 cell = new Vector2(i, j);
					if (!_items.ContainsKey(cell))
					{
						position = new Vector2(i, j);
						pos = i * _slot_width_count + j;
						break;
					}
					if (IsSameConsumeItem(_items[cell].GetItem(), itemBase))
					{
						position = new Vector2(i, j);
						_items[cell].AddItemCount((int)((ConsumeItem)itemBase)._count);
						if (!load_or_change)
						{
							DataControl.Instance.SaveBag((position.x * (float)_slot_width_count + position.y).ToString("f0"), _items[cell].GetItem());
						}
						return true;
					}
				}
				if (pos != -1)
				{
					break;
				}
			}
		}
		else
		{
			// With an explicit index, pos 50 gives row 5, column 5, which is in the first row of
			// the second page.
			position = new Vector2((float)(pos / _slot_width_count), (float)(pos % _slot_width_count));
		}
		// Position is still (0,0) if the scan found no free cell, so that case also ends here with
		// the repeat tip when (0,0) is occupied.
		if (_items.ContainsKey(position))
		{
			Utils.Instance.ShowTip(Localization.Get("tip_equip_repeat"), 0f);
			return false;
		}
		GameObject itemObject = UnityEngine.Object.Instantiate(_item_obj);
		BagItemControl bagItem = itemObject.GetComponent<BagItemControl>();
		bagItem.Setup(itemBase, EquipmentItemControl.EquipmentItemShowType.Sell);
		itemObject.transform.parent = _item_parent;
		// Rows past 4 land below the visible area until SetBagIndex shifts the item parent up to
		// their page.
		itemObject.transform.localPosition = new Vector3(50f - 100 * _slot_width_count / 2 + position.y * 100f, 100 * _slot_height_count / 2 - position.x * 100f, 0f);
		itemObject.transform.localScale = Vector3.one;
		_items.Add(position, bagItem);
		if (!load_or_change)
		{
			DataControl.Instance.SaveBag((position.x * (float)_slot_width_count + position.y).ToString("f0"), itemBase);
		}
		// Runs on loads as well as new adds, but not when the item merged into a stack, because
		// those paths return early.
		if (!DataControl.Instance.IsUnlockHeroAwaken() && itemBase is ConsumeItem)
		{
			ConsumeItem consumeItem = (ConsumeItem)itemBase;
			if (consumeItem._type == ConsumeItem.ConsumeItemType.HanBingWeiLi || consumeItem._type == ConsumeItem.ConsumeItemType.HanBingJingHua || consumeItem._type == ConsumeItem.ConsumeItemType.HanBingJingCui || consumeItem._type == ConsumeItem.ConsumeItemType.HanBingZhiXin)
			{
				DataControl.Instance.UnlockHeroAwaken();
				Utils.Instance.ShowTip(Localization.Get("tip_awaken_unlocked"), 1f);
				TeamInfoControl.Instance.SetHeroAwakenUnlocked(true);
			}
		}
		return true;
	}

	/// <summary>
	/// Index 0 matches any equipment with a Guard_Weapon flag bit, and index 1 only an exact
	/// Guard_Misc type. desc is set only while iterating equipment, so it stays unchanged when the
	/// bag holds none.
	/// </summary>
	public List<Equipment> GetGuardEquipmentBySlotIndex(int index, ref string desc)
	{
		List<Equipment> list = new List<Equipment>();
		foreach (KeyValuePair<Vector2, BagItemControl> item in _items)
		{
			Equipment equipment = item.Value.GetItem() as Equipment;
			if (equipment == null)
			{
				continue;
			}
			switch (index)
			{
			case 0:
				desc = Localization.Get("ui_equipment_req_guard");
				if ((equipment._type & Equipment.EquipmentType.Guard_Weapon) != 0)
				{
					list.Add(equipment);
				}
				break;
			case 1:
				desc = Localization.Get("equip_type_shield");
				if (equipment._type == Equipment.EquipmentType.Guard_Misc)
				{
					list.Add(equipment);
				}
				break;
			}
		}
		// Orders by _gs from highest to lowest.
		list.Sort((Equipment c1, Equipment c2) => (!(c1._gs > c2._gs)) ? 1 : (-1));
		return list;
	}

	/// <summary>
	/// Needs an exact type and star match, and leaves out Set-style pieces.
	/// </summary>
	public List<Equipment> GetEquipmentByTypeStar(Equipment.EquipmentType type, int star)
	{
		List<Equipment> list = new List<Equipment>();
		foreach (KeyValuePair<Vector2, BagItemControl> item in _items)
		{
			Equipment equipment = item.Value.GetItem() as Equipment;
			if (equipment == null)
			{
				continue;
			}
			if (equipment._type == type && (int)equipment._star == star)
			{
				if (equipment._style != Equipment.EquipmentStyle.Set)
				{
					list.Add(equipment);
				}
			}
			else
			{
				continue;
			}
		}
		return list;
	}

	/// <summary>
	/// index is the equipment slot: 0 head, 1 neck, 2 chest, 3 feet, 4 and 5 rings, 6 weapon, 7
	/// shield, and any other value returns an empty list. Only index 6 depends on charIndex, and
	/// desc behaves as in GetGuardEquipmentBySlotIndex.
	/// </summary>
	public List<Equipment> GetEquipmentBySlotIndex(int index, int charIndex, ref string desc)
	{
		List<Equipment> list = new List<Equipment>();
		foreach (KeyValuePair<Vector2, BagItemControl> item in _items)
		{
			Equipment equipment = item.Value.GetItem() as Equipment;
			if (equipment == null)
			{
				continue;
			}
			switch (index)
			{
			case 0:
				desc = Localization.Get("equip_type_head");
				if (equipment._type == Equipment.EquipmentType.Head)
				{
					list.Add(equipment);
				}
				break;
			case 1:
				desc = Localization.Get("equip_type_neck");
				if (equipment._type == Equipment.EquipmentType.Neck)
				{
					list.Add(equipment);
				}
				break;
			case 2:
				desc = Localization.Get("equip_type_chest");
				if (equipment._type == Equipment.EquipmentType.Body)
				{
					list.Add(equipment);
				}
				break;
			case 3:
				desc = Localization.Get("equip_type_feet");
				if (equipment._type == Equipment.EquipmentType.Foot)
				{
					list.Add(equipment);
				}
				break;
			case 4:
			case 5:
				desc = Localization.Get("equip_type_ring");
				if (equipment._type == Equipment.EquipmentType.Ring)
				{
					list.Add(equipment);
				}
				break;
			case 6:
				// Needs any Weapon bit first, then filters by charIndex; charIndex 8 and any index
				// without its own case accept every weapon.
				desc = GetWeaponRequire(charIndex);
				if ((equipment._type & Equipment.EquipmentType.Weapon) == 0)
				{
					break;
				}
				switch (charIndex)
				{
				case 0:
				case 2:
				case 6:
				case 9:
					if ((equipment._type & Equipment.EquipmentType.Weapon_Staff) != 0)
					{
						list.Add(equipment);
					}
					break;
				case 1:
				case 10:
					if ((equipment._type & (Equipment.EquipmentType.Weapon_Dagger | Equipment.EquipmentType.Weapon_Gun)) != 0)
					{
						list.Add(equipment);
					}
					break;
				case 5:
					if ((equipment._type & Equipment.EquipmentType.Weapon_Sword) != 0)
					{
						list.Add(equipment);
					}
					break;
				case 4:
					if ((equipment._type & Equipment.EquipmentType.Weapon_Bow) != 0)
					{
						list.Add(equipment);
					}
					break;
				case 3:
					if ((equipment._type & (Equipment.EquipmentType.Weapon_Dagger | Equipment.EquipmentType.Weapon_Gun)) != 0)
					{
						list.Add(equipment);
					}
					break;
				case 7:
					if ((equipment._type & (Equipment.EquipmentType.Weapon_Gun | Equipment.EquipmentType.Weapon_Spear)) != 0)
					{
						list.Add(equipment);
					}
					break;
				case 8:
					if ((equipment._type & Equipment.EquipmentType.Weapon) != 0)
					{
						list.Add(equipment);
					}
					break;
				default:
					list.Add(equipment);
					break;
				}
				break;
			case 7:
				desc = Localization.Get("equip_type_shield");
				if (equipment._type == Equipment.EquipmentType.Shield)
				{
					list.Add(equipment);
				}
				break;
			}
		}
		list.Sort((Equipment c1, Equipment c2) => (!(c1._gs > c2._gs)) ? 1 : (-1));
		return list;
	}

	/// <summary>
	/// Maps hero indices 0..12 to localized requirement text; any other index yields an empty
	/// string.
	/// </summary>
	public string GetWeaponRequire(int charIndex)
	{
		string result = string.Empty;
		switch (charIndex)
		{
		case 0:
			result = Localization.Get("ui_equipment_req_hero0");
			break;
		case 1:
			result = Localization.Get("ui_equipment_req_hero1");
			break;
		case 2:
			result = Localization.Get("ui_equipment_req_hero2");
			break;
		case 3:
			result = Localization.Get("ui_equipment_req_hero3");
			break;
		case 4:
			result = Localization.Get("ui_equipment_req_hero4");
			break;
		case 5:
			result = Localization.Get("ui_equipment_req_hero5");
			break;
		case 6:
			result = Localization.Get("ui_equipment_req_hero6");
			break;
		case 7:
			result = Localization.Get("ui_equipment_req_hero7");
			break;
		case 8:
			result = Localization.Get("ui_equipment_req_hero8");
			break;
		case 9:
			result = Localization.Get("ui_equipment_req_hero9");
			break;
		case 10:
			result = Localization.Get("ui_equipment_req_hero10");
			break;
		case 11:
			result = Localization.Get("ui_equipment_req_hero11");
			break;
		case 12:
			result = Localization.Get("ui_equipment_req_hero12");
			break;
		}
		return result;
	}

	/// <summary>
	/// Stackable entries add their _count and non-stacking ones count one each, so two stacks of 3
	/// plus one single item give 7.
	/// </summary>
	public int GetConsumeItemCount(ConsumeItem.ConsumeItemType type)
	{
		int count = 0;
		foreach (KeyValuePair<Vector2, BagItemControl> item in _items)
		{
			ConsumeItem consumeItem = item.Value.GetItem() as ConsumeItem;
			if (consumeItem != null && consumeItem._type == type)
			{
				if (consumeItem._overlap)
				{
					count += (int)consumeItem._count;
				}
				else
				{
					count++;
				}
			}
		}
		return count;
	}

	/// <summary>
	/// Finds the entry holding this exact object. A count of zero or less removes it; otherwise the
	/// label is redrawn and the item saved. The loop stops right after, because RemoveItem changes
	/// _items.
	/// </summary>
	public void RefreshCosumeItemCount(ConsumeItem consumeItem)
	{
		foreach (KeyValuePair<Vector2, BagItemControl> item in _items)
		{
			if (consumeItem == item.Value.GetItem() as ConsumeItem)
			{
				if ((int)consumeItem._count <= 0)
				{
					RemoveItem(consumeItem);
				}
				else
				{
					item.Value.RefreshItem();
					DataControl.Instance.SaveBag((item.Key.x * (float)_slot_width_count + item.Key.y).ToString("f0"), consumeItem);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Matches by reference, clears the saved cell, destroys the view and drops the entry. Nothing
	/// happens if the item is not in the bag.
	/// </summary>
	public void RemoveItem(ItemBase itemBase)
	{
		foreach (KeyValuePair<Vector2, BagItemControl> item in _items)
		{
			if (item.Value.GetItem() == itemBase)
			{
				DataControl.Instance.SaveBag((item.Key.x * (float)_slot_width_count + item.Key.y).ToString("f0"), null);
				UnityEngine.Object.Destroy(item.Value.gameObject);
				_items.Remove(item.Key);
				break;
			}
		}
	}

	/// <summary>
	/// Returns the live dictionary, not a copy, so changes made through it skip SaveBag.
	/// </summary>
	public Dictionary<Vector2, BagItemControl> GetItems()
	{
		return _items;
	}

	/// <summary>
	/// Uses the same 315-entry limit as AddItem.
	/// </summary>
	public bool IsFull()
	{
		if (_items.Count >= _slot_width_count * _slot_height_count * 7)
		{
			return true;
		}
		return false;
	}

	public void OnOpenBatSell()
	{
		_bat_sell_btns.SetActive(true);
	}

	public void OnCloseBatSell()
	{
		_bat_sell_btns.SetActive(false);
	}

	/// <summary>
	/// This button sells both 1-star and 2-star equipment.
	/// </summary>
	public void OnClickSellAllStar1()
	{
		OnClickSellAll(1);
		OnClickSellAll(2);
	}

	public void OnClickSellAllStar3()
	{
		OnClickSellAll(3);
	}

	public void OnClickSellAllStar4()
	{
		OnClickSellAll(4);
	}

	public void OnClickSellAllStar5()
	{
		OnClickSellAll(5);
	}

	public void OnClickSellAllStar6()
	{
		OnClickSellAll(6);
	}

	/// <summary>
	/// Sells every unlocked Equipment of exactly this star. Keys are gathered and removed after the
	/// loop because _items must not change while it is enumerated.
	/// </summary>
	public void OnClickSellAll(int star)
	{
		List<Vector2> list = new List<Vector2>();
		foreach (KeyValuePair<Vector2, BagItemControl> item in _items)
		{
			if (item.Value.GetItem() != null)
			{
				ItemBase cellItem = item.Value.GetItem();
				if (cellItem is Equipment && (int)((Equipment)cellItem)._star == star && !cellItem._locked)
				{
					float equipmentSellMaterial = Economicystem.GetEquipmentSellMaterial(cellItem as Equipment);
					if (PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.TaiJia) > 0f)
					{
						// The TaiJia pet skill adds a percentage: a base of 200 with a skill value
						// of 10 gives 220, which is truncated to int when added.
						equipmentSellMaterial += equipmentSellMaterial * PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.TaiJia) / 100f;
					}
					DataControl.Instance.AddMaterial((int)equipmentSellMaterial);
					DataControl.Instance.SaveBag((item.Key.x * (float)_slot_width_count + item.Key.y).ToString("f0"), null);
					UnityEngine.Object.Destroy(item.Value.gameObject);
					list.Add(item.Key);
				}
			}
		}
		foreach (Vector2 position in list)
		{
			_items.Remove(position);
		}
		OnCloseBatSell();
	}

	/// <summary>
	/// Rebuilds the bag in value order. Views are destroyed, the saved bag is cleared, and each
	/// item is re-added with saving on, so AddItem refills cells from row 0. Stackable items of a
	/// type already placed merge into that stack.
	/// </summary>
	public void OnClickSortBag()
	{
		List<ItemBase> list = new List<ItemBase>();
		foreach (KeyValuePair<Vector2, BagItemControl> item in _items)
		{
			list.Add(item.Value.GetItem());
			UnityEngine.Object.Destroy(item.Value.gameObject);
		}
		// Highest GetItemValue comes first.
		list.Sort((ItemBase c1, ItemBase c2) => (!(GetItemValue(c1) > GetItemValue(c2))) ? 1 : (-1));
		_items.Clear();
		DataControl.Instance.ClearBag();
		foreach (ItemBase sortedItem in list)
		{
			AddItem(sortedItem, -1, false);
		}
	}

	/// <summary>
	/// Consumables score 1,000,000 plus their type, so they sort before all equipment. Equipment
	/// scores star * 100000 + (level + forge level) * 1000 + type, so star 5, level 20, forge 3
	/// gives 523000 plus type. Star dominates only while the other terms stay below 100000. Other
	/// item kinds score 0 and go last.
	/// </summary>
	private int GetItemValue(ItemBase i)
	{
		int value = 0;
		if (i is ConsumeItem)
		{
			value += 1000000;
			value += (int)((ConsumeItem)i)._type;
		}
		else if (i is Equipment)
		{
			value += 100000 * (int)((Equipment)i)._star;
			value += 1000 * ((int)((Equipment)i)._level + (int)((Equipment)i)._forgeLevel);
			value += (int)((Equipment)i)._type;
		}
		return value;
	}

	/// <summary>
	/// Shifts the item parent up 500 units per page so that page's rows line up with the fixed
	/// slots; on page index 1, row 5 lands at y 250. The index is not clamped here; NextBag and
	/// PreBag keep it in 0..6.
	/// </summary>
	public void SetBagIndex(int index)
	{
		_cur_bag_index = index;
		_item_parent.transform.localPosition = new Vector3(0f, 100 * _cur_bag_index * _slot_height_count);
		// The label shows the 1-based page over 7.
		_bag_page_info.text = (_cur_bag_index + 1) + "/" + 7;
		for (int i = 0; i < _bag_page_indicators.Length; i++)
		{
			if (i != index)
			{
				_bag_page_indicators[i].alpha = 0.25f;
			}
			else
			{
				_bag_page_indicators[i].alpha = 1f;
			}
		}
	}

	/// <summary>
	/// Returns the linear index row * 9 + column of this exact object, or -1 when it is absent;
	/// RefreshEquipment takes the same index back.
	/// </summary>
	public int GetEquipmentPos(Equipment equip)
	{
		foreach (KeyValuePair<Vector2, BagItemControl> item in _items)
		{
			if (item.Value.GetItem() == equip)
			{
				return (int)(_slot_width_count * item.Key.x + item.Key.y);
			}
		}
		return -1;
	}

	public void RefreshEquipment(int pos)
	{
		// pos 20 gives row 2, column 2; an empty cell is ignored.
		Vector2 key = new Vector2(pos / _slot_width_count, pos % _slot_width_count);
		if (_items.ContainsKey(key))
		{
			_items[key].RefreshItem();
		}
	}

	public void NextBag()
	{
		if (_cur_bag_index < 6)
		{
			_cur_bag_index++;
		}
		SetBagIndex(_cur_bag_index);
	}

	public void PreBag()
	{
		if (_cur_bag_index > 0)
		{
			_cur_bag_index--;
		}
		SetBagIndex(_cur_bag_index);
	}

	/// <summary>
	/// Uses one item from the first TiShenMuBei stack found and returns false when there is none.
	/// Returning at once is needed because RemoveItem changes _items.
	/// </summary>
	public bool ConsumeTiShenMuBei()
	{
		foreach (KeyValuePair<Vector2, BagItemControl> item in _items)
		{
			if (item.Value.GetItem() is ConsumeItem && (item.Value.GetItem() as ConsumeItem)._type == ConsumeItem.ConsumeItemType.TiShenMuBei)
			{
				ConsumeItem consumeItem = (ConsumeItem)item.Value.GetItem();
				consumeItem._count--;
				if ((int)consumeItem._count <= 0)
				{
					RemoveItem(item.Value.GetItem());
				}
				else
				{
					// Redraws the label and saves the reduced count.
					RefreshCosumeItemCount(consumeItem);
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Sums the _count of every DaKongQi entry without checking _overlap, unlike
	/// GetConsumeItemCount.
	/// </summary>
	public int GetDaKongQiCount()
	{
		int count = 0;
		foreach (KeyValuePair<Vector2, BagItemControl> item in _items)
		{
			if (item.Value.GetItem() is ConsumeItem && (item.Value.GetItem() as ConsumeItem)._type == ConsumeItem.ConsumeItemType.DaKongQi)
			{
				count += (int)(item.Value.GetItem() as ConsumeItem)._count;
			}
		}
		return count;
	}

	/// <summary>
	/// Same one-unit consume as ConsumeTiShenMuBei, for DaKongQi.
	/// </summary>
	public bool ConsumeDaKongQi()
	{
		foreach (KeyValuePair<Vector2, BagItemControl> item in _items)
		{
			if (item.Value.GetItem() is ConsumeItem && (item.Value.GetItem() as ConsumeItem)._type == ConsumeItem.ConsumeItemType.DaKongQi)
			{
				ConsumeItem consumeItem = (ConsumeItem)item.Value.GetItem();
				consumeItem._count--;
				if ((int)consumeItem._count <= 0)
				{
					RemoveItem(item.Value.GetItem());
				}
				else
				{
					RefreshCosumeItemCount(consumeItem);
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Gems are the ConsumeItemType values from LianJingHongYu to JinGangSuiPian inclusive, so this
	/// depends on the enum's declared order.
	/// </summary>
	public List<ConsumeItem> GetBagGems()
	{
		List<ConsumeItem> list = new List<ConsumeItem>();
		foreach (KeyValuePair<Vector2, BagItemControl> item in _items)
		{
			if (item.Value.GetItem() is ConsumeItem && (item.Value.GetItem() as ConsumeItem)._type >= ConsumeItem.ConsumeItemType.LianJingHongYu && (item.Value.GetItem() as ConsumeItem)._type <= ConsumeItem.ConsumeItemType.JinGangSuiPian)
			{
				list.Add(item.Value.GetItem() as ConsumeItem);
			}
		}
		return list;
	}

	/// <summary>
	/// Takes one unit of gemtype from the first matching stack.
	/// </summary>
	public bool ConsumeGem(ConsumeItem.ConsumeItemType gemtype)
	{
		foreach (KeyValuePair<Vector2, BagItemControl> item in _items)
		{
			if (!(item.Value.GetItem() is ConsumeItem) || (item.Value.GetItem() as ConsumeItem)._type != gemtype)
			{
				continue;
			}
			ConsumeItem consumeItem = (ConsumeItem)item.Value.GetItem();
			consumeItem._count--;
			if ((int)consumeItem._count <= 0)
			{
				RemoveItem(item.Value.GetItem());
			}
			else
			{
				RefreshCosumeItemCount(consumeItem);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Same one-unit consume, for any type.
	/// </summary>
	public bool ConsumeGeneralItem(ConsumeItem.ConsumeItemType type)
	{
		foreach (KeyValuePair<Vector2, BagItemControl> item in _items)
		{
			if (!(item.Value.GetItem() is ConsumeItem) || (item.Value.GetItem() as ConsumeItem)._type != type)
			{
				continue;
			}
			ConsumeItem consumeItem = (ConsumeItem)item.Value.GetItem();
			consumeItem._count--;
			if ((int)consumeItem._count <= 0)
			{
				RemoveItem(item.Value.GetItem());
			}
			else
			{
				RefreshCosumeItemCount(consumeItem);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Needs a single stack holding at least count, and stacks are not combined: stacks of 2 and 3
	/// cannot pay a count of 4, so false is returned.
	/// </summary>
	public bool ConsumeAwakenGem(ConsumeItem.ConsumeItemType gemtype, int count)
	{
		foreach (KeyValuePair<Vector2, BagItemControl> item in _items)
		{
			if (!(item.Value.GetItem() is ConsumeItem) || (item.Value.GetItem() as ConsumeItem)._type != gemtype)
			{
				continue;
			}
			ConsumeItem consumeItem = (ConsumeItem)item.Value.GetItem();
			if ((int)consumeItem._count >= count)
			{
				consumeItem._count = (int)consumeItem._count - count;
				if ((int)consumeItem._count <= 0)
				{
					RemoveItem(item.Value.GetItem());
				}
				else
				{
					RefreshCosumeItemCount(consumeItem);
				}
				return true;
			}
		}
		return false;
	}
}

/*
 * Manages charms (HuFu) in two places: an inspector-assigned array of equip-slot controls and a
 * 30-slot bag whose controls Start builds from a prefab. A dictionary keyed by bag slot index
 * tracks which bag slots are filled, and each change is persisted through DataControl.SaveHuFu or
 * SaveHuFuBag. AddHuFu is the main placement routine, and DropHuFu and OnClickSortHuFu route
 * through it into SetBagHuFu. Start must run before any bag operation, because _bag_items is empty
 * until then.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HuFuManager : MonoBehaviour 
{
	public static HuFuManager Instance;
	/// <summary>
	/// Instance is assigned in the constructor rather than in Awake, so it refers to whichever
	/// HuFuManager was constructed last.
	/// </summary>
	public HuFuManager()
	{
		Instance = this;
	}
	
	public HuFuStateControl[]	_hufu_states;
	/// <summary>
	/// Bag slot indices run from 0 to 29. They index both _bag_items and the keys of _bag_hufus.
	/// </summary>
	private const int _HUFU_BAG_MAX_COUNT = 30;
	public GameObject			_bag_item_obj;
	public UITable				_bag_item_parent;
	/// <summary>
	/// A missing key means that bag slot is empty. Only SetBagHuFu and DeleteHuFu change this map.
	/// </summary>
	private Dictionary<int, HuFu> _bag_hufus = new Dictionary<int, HuFu>();
	private List<HuFuStateControl> _bag_items = new List<HuFuStateControl>();
	void Start () 
	{
		for (int i = 0; i < _HUFU_BAG_MAX_COUNT; ++i)
		{
			GameObject item_obj = Utils.Instance.QuickInstantiate(this._bag_item_obj, this._bag_item_parent.transform);
			HuFuStateControl hs_control = item_obj.GetComponent<HuFuStateControl>();
			// The stored index lets UseHuFuForMaterial and OnClickSortHuFu pass a control straight
			// back to SetBagHuFu.
			hs_control._index = i;
			_bag_items.Add(hs_control);
		}
		StartCoroutine(Utils.Instance.RefreshUITableAsyc(this._bag_item_parent));
	}
	void Update () 
	{
		
	}

	/// <summary>
	/// Matches the charm by reference against the equip slots only. It empties and saves that slot,
	/// then applies the effect by type: refill every hero's HP to Life, refill MP to Mana, or add
	/// 1000 gold. A charm that is only in the bag has no effect.
	/// </summary>
	public void UseHuFu(HuFu hufu)
	{
		foreach (HuFuStateControl hs_control in _hufu_states)
		{
			if (hs_control.GetHuFu() == hufu)
			{
				bool consume = true;
				if (consume)
				{
					StartCoroutine(hs_control.Setup(null));
					DataControl.Instance.SaveHuFu();
				}

				switch (hufu._type)
				{
				case HuFu.HuFuType.HuiFuYaoJi:
					foreach (CharControl hero in DataControl.Instance._heros)
					{
						hero.SetHp(hero._charAttribute.Life);
					}
					SoundManager.Instance.PlaySound("sound_eff_impact_heal");
					break;
				case HuFu.HuFuType.MoFaGuoZhi:
					foreach (CharControl hero in DataControl.Instance._heros)
					{
						hero.SetMp(hero._charAttribute.Mana);
					}
					SoundManager.Instance.PlaySound("sound_eff_impact_heal");
					break;
				case HuFu.HuFuType.WuGuiLinPian:
					DataControl.Instance.AddGold(1000);
					break;
				default:
					break;
				}

				break;
			}
		}
	}
	
	public void SetHuFuUnlocked(int index, bool unlocked)
	{
		this._hufu_states[index]._locked = !unlocked;
	}

	public void RefreshHuFuState()
	{
		foreach (HuFuStateControl hs_control in _hufu_states)
		{
			hs_control.RefreshLockedState();
		}
	}

	private int _curshowing_hufu_index;
	/// <summary>
	/// The index is clamped at both ends. At 0, ShowPreHuFu stays at 0 and clicks slot 0 again; at
	/// Length−1, ShowNextHuFu stays there.
	/// </summary>
	public void ShowPreHuFu()
	{
		_curshowing_hufu_index--;
		_curshowing_hufu_index = Mathf.Max(_curshowing_hufu_index, 0);
		_hufu_states[_curshowing_hufu_index].OnClicked();
	}
	public void ShowNextHuFu()
	{
		_curshowing_hufu_index++;
		_curshowing_hufu_index = Mathf.Min(_curshowing_hufu_index, this._hufu_states.Length-1);
		_hufu_states[_curshowing_hufu_index].OnClicked();
	}
	// The equipped slot the single-charm dialog shows, where ShowPreHuFu/ShowNextHuFu start; closing resets it.
	public void ShowHuFuListToFront(bool toFront, int index)
	{
		_curshowing_hufu_index = toFront ? index : 0;
	}

	/// <summary>
	/// Uses the same unlocked-and-empty test that AddHuFu uses to pick an equip slot.
	/// </summary>
	public bool HasValidHuFuSlot()
	{
		foreach (HuFuStateControl hs_control in _hufu_states)
		{
			if (!hs_control._locked && hs_control.GetHuFu() == null)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Moves an equipped charm into the first free bag slot, then clears and saves its equip slot.
	/// If the bag is full (pos −1), the charm goes onto the map instead; otherwise its new bag slot
	/// is clicked. Returns the bag index, or −1 when the charm is not equipped.
	/// </summary>
	public int DropHuFu(HuFu hufu)
	{
		// equip
		foreach (HuFuStateControl hs_control in _hufu_states)
		{
			if (hs_control.GetHuFu() == hufu)
			{
				bool add_flag = true;
				// Passing equip_or_inbag false skips the equip search, so the charm can only land
				// in the bag.
				int pos = AddHuFu(hufu, 0, -1, out add_flag, false, true);
				StartCoroutine(hs_control.Setup(null));
				DataControl.Instance.SaveHuFu();

				if (pos == -1)
				{
					MapControl.Instance.DropHuFuToMap(hufu, false);
				}
				else
				{
					this._bag_items[pos].OnClicked();
				}
				return pos;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// With equip_or_inbag true, an explicit pos fills that equip slot without checking lock or
	/// occupancy and without saving. Otherwise it takes the first unlocked, empty equip slot. If
	/// equipping fails or is not asked for, it uses the bag: the explicit pos, or else the lowest
	/// free key. The return value is an index into whichever array was used, and the out flag says
	/// which one. Example: with the equip slots full and bag slots 0–1 taken, it returns 2 with the
	/// flag false.
	/// </summary>
	public int AddHuFu(HuFu hufu, float delay, int pos, out bool addedto_equip_or_bag, bool equip_or_inbag = true, bool saveback = true)
	{
		if (equip_or_inbag)
		{
			// has index
			if (pos >= 0)
			{
				StartCoroutine(_hufu_states[pos].Setup(hufu, delay));
				addedto_equip_or_bag = true;
				return pos;
			}

			for (int i = 0; i < _hufu_states.Length; ++i)
			{
				HuFuStateControl hs_control = _hufu_states[i];
				if (!hs_control._locked && hs_control.GetHuFu() == null)
				{
					StartCoroutine(hs_control.Setup(hufu, delay));
					if (saveback)
						DataControl.Instance.SaveHuFu(0.2f);
					addedto_equip_or_bag = true;
					return i;
				}
			}
		}

		if (pos >= 0)
		{
			SetBagHuFu(pos, hufu, saveback);
			addedto_equip_or_bag = false;
			return pos;
		}

		for(int i = 0; i< _HUFU_BAG_MAX_COUNT; ++i)
		{
			if (!this._bag_hufus.ContainsKey(i))
			{
				SetBagHuFu(i, hufu, saveback);
				addedto_equip_or_bag = false;
				return i;
			}
		}

		addedto_equip_or_bag = false;
		return -1;
	}

	public void SetBagHuFu(int i, HuFu hufu, bool saveback = true)
	{
		// The save happens before the dictionary and the view change. A null hufu clears the slot,
		// and i must lie in 0–29.
		if (saveback)
		{
			DataControl.Instance.SaveHuFuBag(i.ToString(), hufu);
		}
		
		if (hufu != null)
		{
			if (!this._bag_hufus.ContainsKey(i))
			{
				this._bag_hufus.Add(i, hufu);
			}
		}
		else
		{
			if (this._bag_hufus.ContainsKey(i))
			{
				this._bag_hufus.Remove(i);
			}
		}

		StartCoroutine(this._bag_items[i].Setup(hufu));
	}
	
	/// <summary>
	/// Only unlocked equip slots count; returns the first matching charm's value, or 0 if none
	/// matches.
	/// </summary>
	public float GetHufuValue(HuFu.HuFuType type)
	{
		foreach (HuFuStateControl hs_control in _hufu_states)
		{
			if (!hs_control._locked && hs_control.GetHuFu() != null && hs_control.GetHuFu()._type == type)
			{
				return hs_control.GetHuFu().GetHuFuValue();
			}
		}
		return 0;
	}

	public Vector3 GetHuFuBtnPos(int index, bool inbag = false)
	{
		if (inbag)
		{
			index = 0;
		}
		// Summing the local positions of the slot and its four ancestors gives a position in the
		// fifth ancestor's space, ignoring any ancestor scale or rotation. For the bag, slot 0 is
		// used, shifted by 422 on x.
		return _hufu_states[index].transform.localPosition +
			_hufu_states[index].transform.parent.localPosition +
				_hufu_states[index].transform.parent.parent.localPosition +
				_hufu_states[index].transform.parent.parent.parent.localPosition +
				_hufu_states[index].transform.parent.parent.parent.parent.localPosition + 
				(inbag? new Vector3(422, 0, 0) : Vector3.zero);
	}

	/// <summary>
	/// Deselects every slot except cur in both the equip and bag lists, but does not select cur
	/// itself.
	/// </summary>
	public void SetHuFuSelected(HuFuStateControl cur_hufu)
	{
		foreach (HuFuStateControl hs_control in _hufu_states)
		{
			if (hs_control != cur_hufu)
			{
				hs_control.SetSelected(false);
			}
		}

		foreach (HuFuStateControl hs_control in _bag_items)
		{
			if (hs_control != cur_hufu)
			{
				hs_control.SetSelected(false);
			}
		}
	}

	public void DeleteHuFu(HuFu hufu)
	{
		foreach (HuFuStateControl hs_control in _hufu_states)
		{
			if (hs_control.GetHuFu() == hufu)
			{
				StartCoroutine(hs_control.Setup(null));
				DataControl.Instance.SaveHuFu();
				hs_control.OnClicked();
				return;
			}
		}

		foreach (KeyValuePair<int, HuFu> bag_item in this._bag_hufus)
		{
			if (bag_item.Value == hufu)
			{
				StartCoroutine(_bag_items[bag_item.Key].Setup(null));
				DataControl.Instance.SaveHuFuBag(bag_item.Key.ToString(), null);
				// The return right after Remove is required, because continuing the foreach after
				// changing the dictionary would throw.
				_bag_hufus.Remove(bag_item.Key);
				return;
			}
		}
	}

	public void StarUpHuFu(HuFu hufu)
	{
		foreach (HuFuStateControl hs_control in _hufu_states)
		{
			if (hs_control.GetHuFu() == hufu)
			{
				hufu.StarUp();
				DataControl.Instance.SaveHuFu(0f);
				hs_control.OnClicked();
				StartCoroutine(hs_control.Setup(hufu));
				return;
			}
		}

		foreach (KeyValuePair<int, HuFu> bag_item in this._bag_hufus)
		{
			if (bag_item.Value == hufu)
			{
				hufu.StarUp();
				DataControl.Instance.SaveHuFuBag(bag_item.Key.ToString(), hufu);
				_bag_items[bag_item.Key].OnClicked();
				StartCoroutine(_bag_items[bag_item.Key].Setup(hufu));
				return;
			}
		}
	}

	public void GetAllHufuForTest()
	{
		bool outflag = true;
		int maxx = 28;
		for (int i = 1; i < _HUFU_BAG_MAX_COUNT; ++i)
		{
			// Indices are capped at 28, so i = 29 generates index 28 again. Every charm is star 5
			// and is added with a 2.5 s delay.
			HuFu result = HuFu.GenerateHuFuByIndex(Mathf.Min(i, maxx), 5);
			if (result != null)
				AddHuFu(result, 2.5f, -1, out outflag);
		}
		DataControl.Instance.AddRuneStone(100000);
	}

	/// <summary>
	/// Only bag charms other than hufu itself, with the same type and star, qualify. AddMaterial
	/// and UseHuFuForMaterial scan in the same order, so they pick the same slot.
	/// </summary>
	public bool CanStarUp(HuFu hufu)
	{
		if (hufu == null)
			return false;

		foreach(HuFuStateControl bag_item in this._bag_items)
		{
			if (bag_item.GetHuFu() != null && 
			    bag_item.GetHuFu() != hufu && 
			    bag_item.GetHuFu()._type == hufu._type &&
			    bag_item.GetHuFu()._star == hufu._star)
			{
				return true;
			}
		}
		return false;
	}

	public bool AddMaterial(HuFu hufu)
	{
		if (hufu == null)
			return false;
		
		foreach(HuFuStateControl bag_item in this._bag_items)
		{
			if (bag_item.GetHuFu() != null && 
			    bag_item.GetHuFu() != hufu && 
			    bag_item.GetHuFu()._type == hufu._type &&
			    bag_item.GetHuFu()._star == hufu._star)
			{
				bag_item.SetForMaterial(true);
				return true;
			}
		}

		return false;
	}

	public bool UseHuFuForMaterial(HuFu hufu)
	{
		if (hufu == null)
			return false;
		
		foreach(HuFuStateControl bag_item in this._bag_items)
		{
			if (bag_item.GetHuFu() != null && 
			    bag_item.GetHuFu() != hufu && 
			    bag_item.GetHuFu()._type == hufu._type &&
			    bag_item.GetHuFu()._star == hufu._star)
			{
				SetBagHuFu(bag_item._index, null);
				return true;
			}
		}
		return false;
	}

	public void ResetHuFuMaterialState()
	{
		foreach(HuFuStateControl bag_item in this._bag_items)
		{
			bag_item.SetForMaterial(false);
		}
	}

	private int GetItemValue(HuFu hufu)
	{
		// Star dominates while type values stay below 100: star 3, type 5 gives 305.
		return hufu._star * 100 + (int)hufu._type;
	}

	/// <summary>
	/// Clears material marks and clicks any selected equip slot. It then empties every filled bag
	/// slot, saving each, and re-adds the charms in descending value, so they pack from slot 0.
	/// Finally it clicks again whichever charm was selected before.
	/// </summary>
	public void OnClickSortHuFu()
	{
		ResetHuFuMaterialState();
		foreach (HuFuStateControl bag_item in HuFuManager.Instance._hufu_states)
		{
			if (bag_item.IsSelected())
			{
				bag_item.OnClicked();
			}
		}
		List<HuFu> hufus = new List<HuFu>();
		List<HuFuStateControl> hufucontrols = new List<HuFuStateControl>();
		HuFu cur = null;
		foreach (HuFuStateControl hs_control in _bag_items)
		{
			if (hs_control.GetHuFu() != null)
			{
				hufucontrols.Add(hs_control);
				hufus.Add(hs_control.GetHuFu());
				if (hs_control.IsSelected())
				{
					cur = hs_control.GetHuFu();
				}
			}
		}
		// A higher value returns −1, so it sorts first.
		hufus.Sort(delegate(HuFu c1, HuFu c2) { return GetItemValue(c1) > GetItemValue(c2) ? -1 : 1;} );
		foreach(HuFuStateControl hs_control in hufucontrols)
		{
			this.SetBagHuFu(hs_control._index, null);
		}
		bool outflag = false;
		int index_selected = -1;
		foreach(HuFu hufu in hufus)
		{
			// Because every slot was just emptied, each call takes the next lowest index, and the
			// charms land in sorted order.
			int pos = this.AddHuFu(hufu, 0, -1, out outflag, false);
			if (cur == hufu)
			{
				index_selected = pos;
			}
		}
		if (index_selected >= 0 && index_selected < this._bag_items.Count)
		{
			this._bag_items[index_selected].OnClicked();
		}
	}

	public HuFu GetMinStarHuFuByType(HuFu.HuFuType type)
	{
		HuFu result = null;
		foreach(HuFuStateControl bag_item in this._bag_items)
		{
			if (bag_item.GetHuFu() != null && 
			    bag_item.GetHuFu()._type == type)
			{
				// The strict comparison keeps the lowest-indexed slot when stars tie.
				if (result == null || result._star > bag_item.GetHuFu()._star)
				{
					result = bag_item.GetHuFu();
				}
			}
		}
		return result;
	}
}

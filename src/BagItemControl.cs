/*
 * Draws one bag cell for an item and keeps a reference to it. It shows the icon from a folder
 * chosen by item kind, a level, forge or count label, the background color, the socketed gem icon
 * and the new marker. BagControl creates it through Setup and later calls RefreshItem,
 * AddItemCount or OnShowInBag as the item changes.
 */
using System;
using UnityEngine;


public class BagItemControl : MonoBehaviour
{
	public UITexture _draw;

	public UILabel _lv;

	/// <summary>
	/// Holds the same object the bag and other UI use; count changes made elsewhere show only after
	/// RefreshItem.
	/// </summary>
	private ItemBase _itemBase;

	public UITexture _bg;

	public GameObject _new;

	public EquipmentItemControl.EquipmentItemShowType _btn_type;

	public UITexture _gem;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void RefreshItem()
	{
		if (_itemBase is Equipment)
		{
			Equipment equipment = _itemBase as Equipment;
			// Level 20 with forge level 3 shows 20 followed by (3) in orange color markup; with
			// forge 0 it shows just 20.
			_lv.text = ((int)equipment._forgeLevel <= 0) ? (string.Empty + equipment._level) : (string.Empty + equipment._level + "[ff8822](" + equipment._forgeLevel + ")");
			if (equipment._slot_list.Count > 0)
			{
				// The gem frame shows when the equipment has any socket. The icon is set only when
				// the first socket holds a nonzero gem type, and it loads from Items/ with _item
				// stripped from that gem's icon name.
				_gem.transform.parent.gameObject.SetActive(true);
				if (equipment._slot_list[0] != 0)
				{
					ConsumeItem consumeItem = ConsumeItemGenerator.GetInstance().GenerateByType((ConsumeItem.ConsumeItemType)equipment._slot_list[0]);
					_gem.mainTexture = Resources.Load<Texture2D>("Items/" + consumeItem._iconName.Replace("_item", string.Empty));
				}
			}
		}
		else if (_itemBase is ConsumeItem)
		{
			_lv.text = "x" + ((ConsumeItem)_itemBase)._count;
			_gem.transform.parent.gameObject.SetActive(false);
		}
	}

	public void Setup(ItemBase itemBase, EquipmentItemControl.EquipmentItemShowType btn_type)
	{
		_itemBase = itemBase;
		_btn_type = btn_type;
		// Folder prefix for the icon; an item of none of the three kinds loads its icon name with
		// no folder.
		string text = string.Empty;
		if (_itemBase is Equipment)
		{
			text = "Equipments/";
			Equipment equipment = _itemBase as Equipment;
			RefreshItem();
			if (_bg != null)
			{
				_bg.color = Equipment.GetColor(equipment._style, (int)equipment._star);
			}
			if (equipment._slot_list.Count > 0)
			{
				_gem.transform.parent.gameObject.SetActive(true);
				if (equipment._slot_list[0] != 0)
				{
					ConsumeItem consumeItem = ConsumeItemGenerator.GetInstance().GenerateByType((ConsumeItem.ConsumeItemType)equipment._slot_list[0]);
					_gem.mainTexture = Resources.Load<Texture2D>("Items/" + consumeItem._iconName.Replace("_item", string.Empty));
				}
			}
		}
		else if (_itemBase is ConsumeItem)
		{
			text = "Items/";
			ConsumeItem consumeItem2 = _itemBase as ConsumeItem;
			if (consumeItem2._overlap)
			{
				_lv.text = "x" + consumeItem2._count;
			}
			else if (consumeItem2._type == ConsumeItem.ConsumeItemType.HongLianChest || consumeItem2._type == ConsumeItem.ConsumeItemType.BattleChestBlue || consumeItem2._type == ConsumeItem.ConsumeItemType.BattleChestPurple || consumeItem2._type == ConsumeItem.ConsumeItemType.BattleChestGreen)
			{
				_lv.text = Localization.Get("ui_level") + consumeItem2._count;
			}
			else
			{
				_lv.gameObject.SetActive(false);
			}
			_gem.transform.parent.gameObject.SetActive(false);
		}
		else if (_itemBase is HuFu)
		{
			text = "HuFu/";
			_lv.text = "护符";
			_lv.color = Color.yellow;
			_bg.color = new Color(1f, 1f, 0f);
		}
		Texture2D mainTexture = Resources.Load<Texture2D>(text + _itemBase._iconName);
		_draw.mainTexture = mainTexture;
		if (_new != null)
		{
			_new.SetActive(itemBase._isnew);
		}
	}

	/// <summary>
	/// A new item only clears its flag here and keeps its marker, so the marker is hidden on the
	/// next showing.
	/// </summary>
	public void OnShowInBag()
	{
		if (_itemBase == null)
		{
			return;
		}
		if (_itemBase._isnew)
		{
			_itemBase._isnew = false;
		}
		else
		{
			if (!(_new != null))
			{
				return;
			}
			_new.SetActive(false);
		}
	}

	public Texture2D GetItemTexture()
	{
		return (Texture2D)_draw.mainTexture;
	}

	public ItemBase GetItem()
	{
		return _itemBase;
	}

	/// <summary>
	/// Equipment opens the single item view as a bag item and consumables open the consume view;
	/// other kinds do nothing.
	/// </summary>
	private void OnClickItem()
	{
		if (_itemBase is Equipment)
		{
			SingleItemShowControl.Instance.Show(_itemBase as Equipment, _btn_type, EquipmentItemControl.EquipmentItemType.Bag, -1);
		}
		else if (_itemBase is ConsumeItem)
		{
			SingleConsumeItemControl.Instance.Show(_itemBase as ConsumeItem, _btn_type);
		}
	}

	public void SetNew(bool isnew)
	{
		if (_new != null)
		{
			_new.SetActive(isnew);
		}
	}

	/// <summary>
	/// Only consumables change: the count is summed through an int cast and the label is redrawn.
	/// </summary>
	public void AddItemCount(int count)
	{
		if (_itemBase is ConsumeItem)
		{
			ConsumeItem consumeItem = (ConsumeItem)_itemBase;
			consumeItem._count = (int)consumeItem._count + count;
			RefreshItem();
		}
	}
}

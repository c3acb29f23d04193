/*
 * One offer slot of the sprite spring. Setup shows a DropSpringItemInfo (equipment of a given type
 * and star, a consume item, a gem or a HuFu type) and tints the add icon by whether the player
 * owns a match. Choosing marks the slot as filled; for equipment this goes through a selection
 * dialog, and the pick arrives in OnEquipmentSelected. Throwing works only after that: it removes
 * the item from the bag or HuFuManager, animates the icon away and reports this slot to
 * SpriteSpringControl.AddProgress. SetNotChoose returns the slot to its empty, dimmed state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DropSpringItemControl : MonoBehaviour {

	public UILabel _item_desc;
	public UILabel _item_type;
	public UITexture _item_icon;
	public UITexture _frame;
	[HideInInspector]
	public int _index;
	public DropSpringItemInfo _info;

	public UITexture _add_icon;
	public UITexture _sub_icon;
	
	//护符用的
	public GameObject[] _star_shows;
	
	/// <summary>
	/// Set once an item is placed in the slot; OnClickThrow refuses to act while it is false.
	/// </summary>
	bool _already_put_item;
	
	public UIButton _throw_btn;
	public UILabel _throw_lb;
	
	public GameObject _refreshing;
	
	public UILabel _sel_equip_title;
	public GameObject _equipment_select_dlg;
	public UIGrid _equipment_select_parent;
	public GameObject _equipment_select_obj;
	
	/// <summary>
	/// Equipment picked in the selection dialog. It is null until OnEquipmentSelected runs and is
	/// cleared again by SetNotChoose.
	/// </summary>
	Equipment _cur_sel_equip;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void Setup(DropSpringItemInfo info, int index)
	{
		_info = info;
		_index = index;
		// For equipment, _param1 holds the equipment type and _param2 the star level; the other
		// types use only _param1, as their item or HuFu type.
		switch(_info._type)
		{
		case eDropSpringItemType.Equipment:
			_item_type.text = "装备";
			Equipment.EquipmentType type = (Equipment.EquipmentType)_info._param1;
			_item_desc.text = Equipment.GetEquipmentStarName(_info._param2) + Equipment.GetEquipmentTypeName((Equipment.EquipmentType)_info._param1);
			_item_icon.mainTexture = Utils.Instance.GetEquipmentTypeIcon(type, false);
			// The frame colour marks the star level: 4 purple, 5 orange, 6 red. Any other star
			// keeps the current colour.
			if(_info._param2 == 4)
				_frame.color = new Color(0.9f, 0.1f, 0.9f);
			else if(_info._param2 == 5)
				_frame.color = new Color(1f, 0.5f, 0f);
			else if(_info._param2 == 6)
				_frame.color = Color.red;
			break;
		case eDropSpringItemType.ConsumeItem:
			_item_type.text = "道具";
			ConsumeItem.ConsumeItemType type2 = (ConsumeItem.ConsumeItemType)_info._param1;
			_item_desc.text = ConsumeItemGenerator.GetConsumeItemName(type2);
			_item_icon.mainTexture = Resources.Load<Texture2D>("Items/" + ConsumeItemGenerator.GetConsumeItemIconName(type2));
			_frame.color = Color.green;
			break;
		case eDropSpringItemType.Gem:
			_item_type.text = "宝石";
			ConsumeItem.ConsumeItemType type3 = (ConsumeItem.ConsumeItemType)_info._param1;
			_item_desc.text = ConsumeItemGenerator.GetConsumeItemName(type3);
			_item_icon.mainTexture = Resources.Load<Texture2D>("Items/" + ConsumeItemGenerator.GetConsumeItemIconName(type3));
			_frame.color = new Color(0, 1f, 1f);
			break;
		case eDropSpringItemType.HuFu:
			_item_type.text = "护符";
			// A HuFu is built here only to read the name and icon for this type.
			HuFu hufu1 = HuFu.SetupHuFuByType((HuFu.HuFuType)_info._param1, 0, 1);
			_item_desc.text = hufu1._descname;
			_item_icon.mainTexture = Resources.Load<Texture2D>("HuFu/" + hufu1._iconName);
			_frame.color = Color.yellow;
			break;
		default:
			break;
		}
		
		// The reset runs first so that a reused slot starts out unchosen.
		SetNotChoose();
		// The add icon is green when the player owns a matching item and orange otherwise.
		if(HasItem())
			_add_icon.color = Color.green;
		else
			_add_icon.color = new Color(1, 0.5f, 0);
		
		// Unity cannot start a coroutine on an inactive object, so the refresh flash is skipped
		// while the slot is hidden.
		if(gameObject.activeInHierarchy)
			StartCoroutine(ShowRefresing());
	}
	
	public void RefreshState()
	{
		if(_info == null)
			return;
		
		if(HasItem())
			_add_icon.color = Color.green;
		else
			_add_icon.color = new Color(1, 0.5f, 0);
	}
	
	IEnumerator ShowRefresing()
	{
		// Hides the icon, fades _refreshing in for 0.5 s and out again, then leaves the icon at
		// the 0.25 alpha used for an unchosen slot.
		_item_icon.alpha = 0;
		TweenAlpha.Begin(_refreshing, 0.5f, 1);
		yield return new WaitForSeconds(0.5f);
		TweenAlpha.Begin(_refreshing, 0.5f, 0);
		_item_icon.alpha = 0.25f;
	}
	
	bool HasItem()
	{
		// Equipment counts only when the bag holds a piece of the same type and star. Items and
		// gems need a count above zero. A HuFu needs any HuFu of its type.
		switch(_info._type)
		{
		case eDropSpringItemType.Equipment:
			Equipment.EquipmentType etype = (Equipment.EquipmentType)_info._param1;
			List<Equipment> equips = BagControl.Instance.GetEquipmentByTypeStar(etype, _info._param2);
			return equips.Count > 0;
		case eDropSpringItemType.ConsumeItem:
		case eDropSpringItemType.Gem:
			ConsumeItem.ConsumeItemType ctype = (ConsumeItem.ConsumeItemType)_info._param1;
			return BagControl.Instance.GetConsumeItemCount(ctype) > 0;
		case eDropSpringItemType.HuFu:
			HuFu.HuFuType htype = (HuFu.HuFuType)_info._param1;
			return HuFuManager.Instance.GetMinStarHuFuByType(htype) != null;
		}
		
		return false;
	}

	public void OnClickChoose()
	{
		if(!HasItem())
		{
			Utils.Instance.ShowTip(Localization.Get("tip_have_not_item"));
			return;
		}
		
		_item_type.gameObject.SetActive(false);
		switch(_info._type)
		{
		case eDropSpringItemType.Equipment:
			// The slot is filled later, in OnEquipmentSelected, once a row is picked.
			ShowSelectEquipmentDlg();
			break;
		case eDropSpringItemType.ConsumeItem:
		case eDropSpringItemType.Gem:
			_item_icon.alpha = 1;
			_add_icon.gameObject.SetActive(false);
			_sub_icon.gameObject.SetActive(true);
			_throw_btn.isEnabled = true;
			_throw_lb.color = new Color(0.8823529f, 0.81568629f, 0.6862745f);
			_already_put_item = true;
			break;
		case eDropSpringItemType.HuFu:
			_item_icon.alpha = 1;
			// The lowest-star HuFu of this type is the one shown here and later deleted by
			// OnClickThrow.
			HuFu hufu = HuFuManager.Instance.GetMinStarHuFuByType((HuFu.HuFuType)_info._param1);
			if(hufu == null)
				return;
			_star_shows[0].transform.parent.gameObject.SetActive(true);
			
			// Five star icons: icon n is full when the HuFu has at least n stars, so 3 stars shows
			// three full icons and two empty ones.
			_star_shows[0].GetComponent<UITexture>().mainTexture = hufu._star >= 1? SingleHuFuControl.Instance._star_full : SingleHuFuControl.Instance._star_empty;
			_star_shows[1].GetComponent<UITexture>().mainTexture = hufu._star >= 2? SingleHuFuControl.Instance._star_full : SingleHuFuControl.Instance._star_empty;
			_star_shows[2].GetComponent<UITexture>().mainTexture = hufu._star >= 3? SingleHuFuControl.Instance._star_full : SingleHuFuControl.Instance._star_empty;
			_star_shows[3].GetComponent<UITexture>().mainTexture = hufu._star >= 4? SingleHuFuControl.Instance._star_full : SingleHuFuControl.Instance._star_empty;
			_star_shows[4].GetComponent<UITexture>().mainTexture = hufu._star >= 5? SingleHuFuControl.Instance._star_full : SingleHuFuControl.Instance._star_empty;
			
			_add_icon.gameObject.SetActive(false);
			_sub_icon.gameObject.SetActive(true);
			_throw_btn.isEnabled = true;
			_throw_lb.color = new Color(0.8823529f, 0.81568629f, 0.6862745f);
			_already_put_item = true;
			break;
		}
	}
	
	void SetNotChoose()
	{
		// Resetting position and scale undoes the throw animation, which moves and shrinks the
		// icon.
		_item_icon.transform.localPosition = Vector3.zero;
		_item_icon.transform.localScale = Vector3.one;
		_already_put_item = false;
		_throw_btn.isEnabled = false;
		_throw_lb.color = Color.gray;
		_item_type.gameObject.SetActive(true);
		_item_icon.alpha = 0.25f;
		
		_add_icon.gameObject.SetActive(true);
		_sub_icon.gameObject.SetActive(false);
		_star_shows[0].transform.parent.gameObject.SetActive(false);
		_cur_sel_equip = null;
		// Restores the type icon that OnEquipmentSelected replaced with the chosen piece's icon.
		if(_info._type == eDropSpringItemType.Equipment)
		{
			_item_icon.mainTexture = Utils.Instance.GetEquipmentTypeIcon((Equipment.EquipmentType)_info._param1, false);
		}
	}
	
	public void OnClickNotChoose()
	{
		SetNotChoose();
	}
	
	public void OnClickThrow()
	{
		if(!_already_put_item)
		{
			Utils.Instance.ShowTip(Localization.Get("tip_not_put_item"));
			return;
		}
		
		switch(_info._type)
		{
		case eDropSpringItemType.Equipment:
			// Without a picked piece, nothing is removed and no animation plays.
			if(_cur_sel_equip == null)
				return;
			BagControl.Instance.RemoveItem(_cur_sel_equip);
			break;
		case eDropSpringItemType.ConsumeItem:
		case eDropSpringItemType.Gem:
			BagControl.Instance.ConsumeGeneralItem((ConsumeItem.ConsumeItemType)_info._param1);
			break;
		case eDropSpringItemType.HuFu:
			// Deletes the same lowest-star HuFu whose stars were shown when the slot was chosen.
			HuFuManager.Instance.DeleteHuFu(HuFuManager.Instance.GetMinStarHuFuByType((HuFu.HuFuType)_info._param1));
			break;
		}
		
		_sub_icon.gameObject.SetActive(false);
		// Over 0.5 s the icon flies to x = minus this slot's local x and y = 100, shrinks to half
		// size and fades out.
		iTween.MoveTo(_item_icon.gameObject, iTween.Hash("x", -transform.localPosition.x, "y", 100, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuad));
		iTween.ScaleTo(_item_icon.gameObject, iTween.Hash("x", 0.5f, "y", 0.5f, "islocal", true, "time", 0.5f));
		TweenAlpha.Begin(_item_icon.gameObject, 0.5f, 0);
		
		SpriteSpringControl.Instance.AddProgress(this);
	}
	
	
	public void ShowSelectEquipmentDlg()
	{
		Equipment.EquipmentType type = (Equipment.EquipmentType)_info._param1;
		// Uses the same query as HasItem.
		List<Equipment> _sells = BagControl.Instance.GetEquipmentByTypeStar(type, _info._param2);
		
		_sel_equip_title.text = _item_desc.text;
		if(_sells.Count <= 0)
		{
			print("无对应装备！");
			Utils.Instance.ShowTip(Localization.Get("tip_no_equip"));
			return ;
		}
		_equipment_select_dlg.SetActive(true);
		//清空之前装备列表中的装备
		for(int i = 0;i < _equipment_select_parent.transform.childCount;i ++)
		{
			// Destroy takes effect at the end of the frame, so the child count stays fixed while
			// this loop walks the children by index.
			if(_equipment_select_parent.transform.GetChild(i) != _equipment_select_parent.transform)
				Destroy(_equipment_select_parent.transform.GetChild(i).gameObject);
		}
		
		foreach(Equipment e in _sells)
		{
			// Each row is a copy of _equipment_select_obj, set up in Select mode for a bag item.
			GameObject obj = GameObject.Instantiate(_equipment_select_obj)as GameObject;
			obj.transform.parent = _equipment_select_parent.transform;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = Vector3.zero;
			obj.GetComponent<EquipmentItemControl>().
				Setup(e, EquipmentItemControl.EquipmentItemShowType.Select, EquipmentItemControl.EquipmentItemType.Bag, -1);
			// Points the row's select notifications at this object, where OnEquipmentSelected
			// takes the chosen piece.
			obj.GetComponent<EquipmentItemControl>()._select_notify_target = gameObject;
		}
		
		_equipment_select_parent.repositionNow = true;
		UIScrollView sv = _equipment_select_parent.transform.parent.GetComponent<UIScrollView>();
		sv.ResetPosition();
		Utils.Instance.RefreshGO(sv.gameObject);
	}
	
	public void OnEquipmentSelected(Equipment equip)
	{
		// Marks the slot as filled with this piece, shows the piece's own icon and closes the
		// dialog.
		_cur_sel_equip = equip;
		
		_item_icon.alpha = 1;
		_add_icon.gameObject.SetActive(false);
		_sub_icon.gameObject.SetActive(true);
		_throw_btn.isEnabled = true;
		_throw_lb.color = new Color(0.8823529f, 0.81568629f, 0.6862745f);
		_already_put_item = true;
		_item_icon.mainTexture = Resources.Load<Texture2D>("Equipments/" + _cur_sel_equip._iconName);
		_equipment_select_dlg.SetActive(false);
	}
}

/*
 * Drives a dialog for a single HuFu in the HuFu bag screen. Show fills the dialog, tweens the
 * parent panel forward and picks which action buttons appear, and OnClickClose undoes those layout
 * changes and returns the list to its normal state. Setup writes the name, icon, stars, sell price
 * and star-up state from the HuFu and from the current _hufu_index, so Show must store that index
 * before calling it. The click handlers then act on the stored _hufu through HuFuManager,
 * DataControl and Economicystem: equipping, dropping, unlocking a slot with gold, adding star-up
 * material, starring up, and selling for runestones.
 */
using UnityEngine;

public class SingleHuFuControl : MonoBehaviour
{
	/// <summary>
	/// Assigned in the constructor so other scripts reach the dialog through it; if more than one
	/// component is created, the last one constructed is kept.
	/// </summary>
	public static SingleHuFuControl Instance;
	public GameObject _single_hufu_show_dlg;
	/// <summary>
	/// Set by Setup; null for an empty or locked slot, and read by the action handlers.
	/// </summary>
	private HuFu _hufu;
	public UITexture _draw;
	public UILabel _name;
	public UILabel _detailDesc;
	
	public GameObject _bag_close_btn;
	
	public GameObject _close_btn;
	public GameObject _upgrade_btn;
	public GameObject _drop_btn;
	public GameObject _equip_btn;
	public GameObject _unlock_btn;
	public Texture2D _null_hufu;
	public Texture2D _locked_hufu;
	public UILabel _unlock_price;
	
	//升星
	public Texture2D _star_full;
	public Texture2D _star_empty;
	/// <summary>
	/// Setup writes five entries, one per star level, so the array needs at least five elements.
	/// Their shared parent is the star row, which is hidden for empty or locked slots.
	/// </summary>
	public GameObject[] _star_shows;
	public GameObject _feed_dlg;
	public UITexture _starup_add_material;
	public UILabel _sell_runestone;
	
	//动画
	public UIPanel _parent_panel;
	
	//符文背包中信息
	public GameObject _hufu_bag;
	public GameObject _pet_parent;
	public UITexture _hufu_all_bg1;
	public UITexture _hufu_all_bg2;
	public UILabel _bag_runestone;
	public GameObject _bag_part;
	public GameObject _hufu_info_part;
	public GameObject _confirm_sell_dlg;
	//是否不再提示
	private bool _no_tip;
	public GameObject _notip_sign;
	
	public Transform _ui_top_bar;
	public UITexture _runestone_img;
	
	/// <summary>
	/// Show indexes this by rune type: 0 for Red, 1 for Yellow, 2 for Blue.
	/// </summary>
	public Texture2D[] _runestone_texs;
	
	public UITexture _hufu_material;
	
	public GameObject _sort_btn;
	
	/// <summary>
	/// Slot index passed to Show, or -1 when none was given. With -1, OnClickEquip refuses with the
	/// slot-full tip, and Setup passes -1 to GetUnlockHufuGold.
	/// </summary>
	private int _hufu_index = -1;
	
	public SingleHuFuControl()
	{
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
	
	public void Show(HuFu hufu, EquipmentItemControl.EquipmentItemShowType showtype, bool current_effect)
	{
		// Forwards with locked false and index -1, so OnClickEquip shows the slot-full tip for a
		// HuFu opened through this overload.
		Show(hufu, showtype, false, -1, current_effect);
	}
	
	
	public void Show(HuFu hufu, EquipmentItemControl.EquipmentItemShowType showtype, bool locked, int hufu_index, bool current_effect)
	{
		//战斗中不显示符文
		if (BattleControl.Instance.InBattle())
		{
			// Nothing changes while a battle runs, and the previously shown state stays as it was.
			return;
		}
		
		// Reloads the persisted skip-confirmation flag that OnClickNoTip saves.
		_no_tip = DataControl.Instance.GetSellHuFuNoTip();
		_notip_sign.SetActive(_no_tip);
		
		_bag_runestone.text = "x" + DataControl.Instance._runestone;
		
		if (showtype != EquipmentItemControl.EquipmentItemShowType.Info)
		{
			// Raises the panel above other UI and tweens its position and scale over half a
			// second; OnClickClose restores order 90, depth 0 and the original position and scale.
			_parent_panel.sortingOrder = 300;
			_parent_panel.depth = 30;
			iTween.MoveTo(_parent_panel.gameObject, iTween.Hash("x", -114, "y", -147.5f - _ui_top_bar.localPosition.y + 360, "time", 0.5f, "islocal", true));
			iTween.ScaleTo(_parent_panel.gameObject, iTween.Hash("x", 1.1f, "y", 1.1f, "islocal", true, "time", 0.5f));
		}
		
		_hufu_bag.SetActive(false);
		_pet_parent.SetActive(false);
		// Narrower background widths for the dialog layout; OnClickClose sets the wider pair back.
		_hufu_all_bg1.width = 443;
		_hufu_all_bg2.width = 436;
		
		// This must be stored before Setup runs, because Setup reads _hufu_index for the unlock
		// price.
		_hufu_index = hufu_index;
		
		PlayerControl.Instance.ShowTopUI(true);
		_single_hufu_show_dlg.SetActive(true);
		// Setup runs before the button block below, so that block may hide the star-up material
		// row that Setup has just shown.
		Setup(hufu, locked);
		_bag_part.SetActive(true);
		_bag_close_btn.SetActive(true);
		_hufu_info_part.transform.localPosition = new Vector3(280f, _hufu_info_part.transform.localPosition.y, _hufu_info_part.transform.localPosition.z);
		_sort_btn.SetActive(true);
		// Info mode is read-only: every action button and the bag side are hidden, and the info
		// part moves to x 0 instead of 280.
		if (showtype == EquipmentItemControl.EquipmentItemShowType.Info)
		{
			_close_btn.SetActive(true);
			_drop_btn.SetActive(false);
			_equip_btn.SetActive(false);
			_unlock_btn.SetActive(false);
			_upgrade_btn.SetActive(false);
			_feed_dlg.SetActive(false);
			_starup_add_material.transform.parent.gameObject.SetActive(false);
			

			
			_bag_part.SetActive(false);
			_bag_close_btn.SetActive(false);
			_hufu_info_part.transform.localPosition = new Vector3(0f, _hufu_info_part.transform.localPosition.y, _hufu_info_part.transform.localPosition.z);
			_sort_btn.SetActive(false);
		}
		else if (locked || hufu == null || showtype == EquipmentItemControl.EquipmentItemShowType.Info)
		{
			// For a locked slot, only the unlock button shows and there is no close button. For an
			// empty, unlocked slot, close shows and unlock stays hidden.
			_close_btn.SetActive(!locked);
			_drop_btn.SetActive(false);
			_equip_btn.SetActive(false);
			_unlock_btn.SetActive(locked);
			_starup_add_material.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			// current_effect picks between the two actions: true shows Drop, false shows Equip.
			_close_btn.SetActive(false);
			_drop_btn.SetActive(current_effect);
			_equip_btn.SetActive(!current_effect);
			_unlock_btn.SetActive(false);
		}
		
		// Uses the HuFu that Setup just stored; for null or any other rune type, the previous
		// runestone image remains.
		if (_hufu != null)
		{
			switch (_hufu._rune_type)
			{
			case RuneStone.RuneType.Red:
				_runestone_img.mainTexture = _runestone_texs[0];
			break;
			case RuneStone.RuneType.Yellow:
				_runestone_img.mainTexture = _runestone_texs[1];
			break;
			case RuneStone.RuneType.Blue:
				_runestone_img.mainTexture = _runestone_texs[2];
				break;
			}
		}
			
	}
	
	void Setup(HuFu hufu, bool locked)
	{
		_hufu = hufu;
		if (_hufu != null)
		{
			// Uses the same call that OnClickConfirmSell pays out with, so the label matches what
			// the sale gives.
			_sell_runestone.text = "x" + Economicystem.GetHuFuSellRuneStone(_hufu._star);
		}
		
		// Clears any material added for a previous HuFu. The material preview is hidden to match
		// and only returns through OnClickAddMaterial.
		HuFuManager.Instance.ResetHuFuMaterialState();
		
		_hufu_material.gameObject.SetActive(false);
		
		_hufu_info_part.SetActive(true);
		_starup_add_material.transform.parent.gameObject.SetActive(true);
		
		_upgrade_btn.SetActive(false);
		
		if (locked)
		{
			_name.text = Localization.Get("ui_hufu_not_locked");
			_draw.mainTexture = _locked_hufu;
			_detailDesc.text = string.Empty;
			
			// Price for the slot at _hufu_index, formatted by Utils.GetNumberStr.
			_unlock_price.text = Utils.GetNumberStr(Economicystem.GetUnlockHufuGold(_hufu_index), true);
			_star_shows[0].transform.parent.gameObject.SetActive(false);
			_feed_dlg.SetActive(false);
		}
		else if (_hufu == null)
		{
			_name.text = Localization.Get("ui_hufu_not_equip");
			_draw.mainTexture = _null_hufu;
			_detailDesc.text = string.Empty;
			_star_shows[0].transform.parent.gameObject.SetActive(false);
			_feed_dlg.SetActive(false);
			_starup_add_material.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			_name.text = _hufu._descname;
			_draw.mainTexture = Resources.Load<Texture2D>("HuFu/" + _hufu._iconName);
			_detailDesc.text = _hufu._detailDesc;
			_star_shows[0].transform.parent.gameObject.SetActive(true);
			// A star count of n fills the first n slots: with _star 3, slots 0 to 2 get _star_full
			// and slots 3 and 4 get _star_empty.
			_star_shows[0].GetComponent<UITexture>().mainTexture = hufu._star >= 1 ? _star_full : _star_empty;
			_star_shows[1].GetComponent<UITexture>().mainTexture = hufu._star >= 2 ? _star_full : _star_empty;
			_star_shows[2].GetComponent<UITexture>().mainTexture = hufu._star >= 3 ? _star_full : _star_empty;
			_star_shows[3].GetComponent<UITexture>().mainTexture = hufu._star >= 4 ? _star_full : _star_empty;
			_star_shows[4].GetComponent<UITexture>().mainTexture = hufu._star >= 5 ? _star_full : _star_empty;
			_feed_dlg.SetActive(true);
			
			int cost = Economicystem.GetHuFuStarUpRuneStone(hufu._star);
			
			// A star-up cost of zero or less hides both the material row and the upgrade button.
			if (cost <= 0)
			{
				_starup_add_material.transform.parent.gameObject.SetActive(false);
				_upgrade_btn.SetActive(false);
			}
			else
			{
				_starup_add_material.transform.parent.gameObject.SetActive(true);
				
				// The material slot is green and clickable only when HuFuManager reports that this
				// HuFu can star up; otherwise it is grey and its UIButtonMessage is disabled.
				if (HuFuManager.Instance.CanStarUp(_hufu))
				{
					_starup_add_material.color = Color.green;
					_starup_add_material.GetComponent<UIButtonMessage>().enabled = true;
				}
				else
				{
					_starup_add_material.color = Color.gray;
					_starup_add_material.GetComponent<UIButtonMessage>().enabled = false;
				}
				
				// The upgrade button always starts disabled and grey; OnClickAddMaterial enables
				// it once material has been added.
				_upgrade_btn.SetActive(true);
				_upgrade_btn.GetComponent<UIButton>().isEnabled = false;
				_upgrade_btn.GetComponentInChildren<UILabel>().color = Color.gray;
			}
		}
	}
	
	public void OnClickUse()
	{
		if (_hufu != null)
		{
			HuFuManager.Instance.UseHuFu(_hufu);
			// Closing after use also restores the list layout.
			OnClickClose();
		}
	}
	
	public void OnClickDrop()
	{
		if (_hufu != null)
		{
			// Only a return of -1 closes the dialog; any other result leaves it open.
			if (HuFuManager.Instance.DropHuFu(_hufu) == -1)
			{
				OnClickClose();
			}
		}
	}
	
	public void OnClickEquip()
	{
		if (_hufu != null)
		{
			// A value of -1 means Show got no slot index, as happens with the short overload.
			if (_hufu_index == -1 || !HuFuManager.Instance.HasValidHuFuSlot())
			{
				Utils.Instance.ShowTip(Localization.Get("tip_hufu_slot_full"), 0f);
				return;
			}
			
			// The bag slot is emptied first, then the HuFu is added to an equipped position. Any
			// position other than -1 is then selected by calling OnClicked on its state control.
			HuFuManager.Instance.SetBagHuFu(_hufu_index, null, true);
			bool success;
			int pos_index = HuFuManager.Instance.AddHuFu(_hufu, 0f, -1, out success, true, true);
			if (pos_index != -1)
			{
				HuFuManager.Instance._hufu_states[pos_index].OnClicked();
			}
		}
	}
	
	public void OnClickClose()
	{
		// Reverses the layout that Show applied: lower sort order, original position and scale,
		// wider backgrounds, and the bag and pet parts visible again.
		_parent_panel.sortingOrder = 90;
		_parent_panel.depth = 0;
		iTween.MoveTo(_parent_panel.gameObject, iTween.Hash("x", -50, "y", -39, "time", 0.5f, "islocal", true));
		iTween.ScaleTo(_parent_panel.gameObject, iTween.Hash("x", 1f, "y", 1f, "islocal", true, "time", 0.5f));
		
		_hufu_bag.SetActive(true);
		_pet_parent.SetActive(true);
		_hufu_all_bg1.width = 594;
		_hufu_all_bg2.width = 587;
		
		//取消选中
		HuFuStateControl[] controls = _parent_panel.GetComponentsInChildren<HuFuStateControl>();
		foreach (HuFuStateControl con in controls)
		{
			con.SetSelected(false);
		}
		
		PlayerControl.Instance.ShowTopUI(false);
		_single_hufu_show_dlg.SetActive(false);
		HuFuManager.Instance.ShowHuFuListToFront(false, -1);
	}
	
	public void OnClickUnlock()
	{
		// The slot is unlocked only when AddGold, called with the negated price, returns true;
		// otherwise nothing else happens.
		if (DataControl.Instance.AddGold(-Economicystem.GetUnlockHufuGold(_hufu_index)))
		{
			DataControl.Instance.UnlockHuFuSlot(_hufu_index);
			
			Utils.Instance.ShowTip(Localization.Get("tip_hufu_slot_unlock"), 0f);
			
			// Re-shows the same index as an empty, unlocked slot, which replays the Select layout
			// and tween.
			Show(null, EquipmentItemControl.EquipmentItemShowType.Select, false, _hufu_index, true);
			
			HuFuManager.Instance.RefreshHuFuState();
		}
	}
	
	public void OnClickStarUp()
	{
		// _hufu is dereferenced directly here; at the maximum star only a tip is shown.
		if (_hufu._star >= HuFu._max_star)
		{
			Utils.Instance.ShowTip(Localization.Get("tip_hufu_max_star"), 0f);
			return;
		}
		
		//将材料扣掉
		if (HuFuManager.Instance.UseHuFuForMaterial(_hufu))
		{
			// Star-up runs only if consuming the material succeeded.
			HuFuManager.Instance.StarUpHuFu(_hufu);
		}
	}
	
	public void OnClickSell()
	{
		// With the skip flag set, the sale goes through with no confirmation dialog.
		if (_no_tip) OnClickConfirmSell();
		else
		{
			_confirm_sell_dlg.SetActive(true);
		}
	}
	
	public void OnClickConfirmSell()
	{
		_confirm_sell_dlg.SetActive(false);
		// Hides the info part and clears the selection before paying out.
		_hufu_info_part.SetActive(false);
		HuFuManager.Instance.SetHuFuSelected(null);
		
		// Star and rune type are read before DeleteHuFu removes the HuFu. For example, a star
		// whose sell value is 5 adds 5 runestones of the HuFu's type and shows a tip ending in x5.
		int star = _hufu._star;
		int sell_gain = Economicystem.GetHuFuSellRuneStone(star);
		
		DataControl.Instance.AddSkillRune(_hufu._rune_type, sell_gain);
		switch (_hufu._rune_type)
		{
		case RuneStone.RuneType.Red:
			Utils.Instance.ShowTip(Localization.Get("tip_get_skillrune_red") + "x" + sell_gain, 0f);
		break;
		case RuneStone.RuneType.Yellow:
			Utils.Instance.ShowTip(Localization.Get("tip_get_skillrune_yellow") + "x" + sell_gain, 0f);
		break;
		case RuneStone.RuneType.Blue:
			Utils.Instance.ShowTip(Localization.Get("tip_get_skillrune_blue") + "x" + sell_gain, 0f);
			break;
		}
		
		HuFuManager.Instance.DeleteHuFu(_hufu);
	}
	
	public void OnClickCancelSell()
	{
		_confirm_sell_dlg.SetActive(false);
	}
	
	public void OnClickNoTip()
	{
		_no_tip = !_no_tip;
		// Persisted right away so the next Show reads the same value.
		DataControl.Instance.SetSellHuFuNoTip(_no_tip);
		_notip_sign.SetActive(_no_tip);
	}
	
	public void OnClickAddMaterial()
	{
		// On success, the preview shows the displayed HuFu's own icon, and the upgrade button is
		// enabled with its label recoloured from grey.
		if (HuFuManager.Instance.AddMaterial(_hufu))
		{
			_hufu_material.mainTexture = Resources.Load<Texture2D>("HuFu/" + _hufu._iconName);
			_hufu_material.gameObject.SetActive(true);
			
			_upgrade_btn.GetComponent<UIButton>().isEnabled = true;
			_upgrade_btn.GetComponentInChildren<UILabel>().color = new Color(0xBA / 255f, 0xBA / 255f, 0xBA / 255f);
		}
	}
}

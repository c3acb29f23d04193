/*
 * Shows one equipment item and runs its gem-slot dialogs, leaving item details and slot logic to
 * EquipmentItemControl. Show opens the dialog and hands the item to _equip_control.
 * ShowSlotInfoDlg fills the gem list for the current equipment. ShowChooseGemConfirmDlg records
 * the picked ChooseGemControl, and OnClickConfirmChooseGem applies it and saves the equipment, so
 * confirming acts only on a pick that has been recorded.
 */
using UnityEngine;
using System.Collections.Generic;

public class SingleItemShowControl : MonoBehaviour
{
	/// <summary>
	/// Assigned in the constructor; if more than one component is created, the last one constructed
	/// is kept.
	/// </summary>
	public static SingleItemShowControl Instance;
	public GameObject _single_item_show_dlg;
	public EquipmentItemControl _equip_control;
	
	//宝石镶嵌
	public GameObject _open_slot_confirm_dlg;
	public GameObject _slot_select_dlg;
	public ChooseGemControl _cur_slot_gem;
	public GameObject _choose_gem_obj;
	public UIGrid _choose_gem_obj_p;
	public GameObject _choose_gem_confirm_dlg;
	/// <summary>
	/// Gem picked in the list; set by ShowChooseGemConfirmDlg, applied on confirm, and not cleared
	/// afterwards.
	/// </summary>
	private ChooseGemControl _cur_choose_gem;
	public GameObject _no_gem_tip;
	
	public SingleItemShowControl()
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
	
	public void Show(Equipment equip, EquipmentItemControl.EquipmentItemShowType showtype, EquipmentItemControl.EquipmentItemType type, int hero_index)
	{
		_single_item_show_dlg.SetActive(true);
		_equip_control.Setup(equip, showtype, type, hero_index);
	}
	
	public void OnClickClose()
	{
		_equip_control.OnCloseItemDetailDlg();
	}
	
	public void ShowOpenSlotConfirmDlg()
	{
		_open_slot_confirm_dlg.SetActive(true);
	}
	
	public void OnClickCloseSlotConfirmDlg()
	{
		_open_slot_confirm_dlg.SetActive(false);
	}
	
	public void OnClickConfirmOpenSlot()
	{
		_open_slot_confirm_dlg.SetActive(false);
		// OpenSlot runs only after the confirmation.
		_equip_control.OpenSlot();
	}
	
	//关闭宝石信息
	public void OnClickCloseSlotInfo()
	{
		_slot_select_dlg.SetActive(false);
	}
	
	//显示宝石信息
	public void ShowSlotInfoDlg()
	{
		_slot_select_dlg.SetActive(true);
		Equipment equip = _equip_control.GetCurEquipment();
		// The dialog is already open at this point, so with no equipment or no slots it keeps its
		// previous contents.
		if (equip == null || equip._slot_list.Count == 0) return;
		
		ConsumeItem item = null;
		// Only the first slot is read: 0 means empty and passes a null item, and any other value
		// is cast to a ConsumeItemType.
		if (equip._slot_list[0] != 0)
		{
			item = ConsumeItemGenerator.GetInstance().GenerateByType((ConsumeItem.ConsumeItemType)equip._slot_list[0]);
		}
		_cur_slot_gem.Setup(item, equip);
		
		// Old rows are cleared first so reopening the dialog does not duplicate them.
		Utils.ClearChildren(_choose_gem_obj_p.transform);
		List<ConsumeItem> gems = BagControl.Instance.GetBagGems();
		if (gems.Count == 0)
		{
			_no_gem_tip.SetActive(true);
		}
		else
		{
			_no_gem_tip.SetActive(false);
		}
		foreach (ConsumeItem gem in gems)
		{
			GameObject obj = Utils.Instance.QuickInstantiate(_choose_gem_obj, _choose_gem_obj_p.transform);
			ChooseGemControl control = obj.GetComponent<ChooseGemControl>();
			control.Setup(gem, equip);
		}
		// Repositions the grid and resets the scroll view's position after the rows are rebuilt.
		_choose_gem_obj_p.repositionNow = true;
		UIScrollView view = _choose_gem_obj_p.transform.parent.GetComponent<UIScrollView>();
		view.ResetPosition();
		
		Utils.Instance.RefreshGO(view.gameObject);
	}
	
	public void ShowChooseGemConfirmDlg(ChooseGemControl gem)
	{
		_choose_gem_confirm_dlg.SetActive(true);
		_cur_choose_gem = gem;
	}
	
	public void OnClickCloseChooseGem()
	{
		_choose_gem_confirm_dlg.SetActive(false);
	}
	
	public void OnClickConfirmChooseGem()
	{
		// Both dialogs close even when nothing was picked.
		_choose_gem_confirm_dlg.SetActive(false);
		if (_cur_choose_gem != null)
		{
			//select
			_cur_choose_gem.Choose();
			_equip_control.SaveCurrentEquipment();
		}
		
		//close window
		_slot_select_dlg.SetActive(false);
	}
}

/*
 * Shows one save slot with its content summary, difficulty and delete button, and keeps exactly
 * one slot in the same parent highlighted. Selecting a slot also writes its index to DataControl
 * as the current slot, and RefreshState derives the highlight from that stored index.
 */
using UnityEngine;

public class SaveSlotControl : MonoBehaviour
{
	public int _save_slot_index = 0;
	public UILabel _title;
	public UILabel _save_slot_content;
	public UITexture _bg;
	public GameObject _delete_btn;

	public GameObject _glow;

	bool _is_select = false;
	UnityEngine.Color _bg_normal_color = Color.white;	

	private bool _is_normal = true;
	public UILabel _zhoumu;

	void Start () 
	{
		RefreshState();		
	}
	
	public int GetCurIndex()
	{
		return _save_slot_index;
	}

	public void RefreshState()
	{
		_save_slot_content.text = DataControl.GetSaveSlotContent(GetCurIndex());

		// Highlighting follows DataControl's current slot rather than _is_select, so a refresh
		// restores the stored choice.
		if(GetCurIndex() == DataControl.GetCurSaveSlot())
			SetSelected(true);
		else
			SetSelected(false);

		if(DataControl.IsSaveSlotEmpty(GetCurIndex()))
		{
			_delete_btn.SetActive(false);
			// Empty slots hide the whole difficulty row and the delete button.
			_zhoumu.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			_delete_btn.SetActive(true);
			int zm = DataControl.GetZhoumu(GetCurIndex());
			// The difficulty key is built from the stored value, e.g. 2 gives "ui_difficulty2".
			_zhoumu.text = Localization.Get("ui_difficulty"+zm);
		}
	}
	
	void Update () 
	{
	
	}

	public void OnClickSelect()
	{
		SaveSlotControl[] others = transform.parent.GetComponentsInChildren<SaveSlotControl>();
		foreach(SaveSlotControl other in others)
		{
			if(other != this)
				other.SetSelected(false);
		}
		SetSelected(true);

	}

	public void SetSelected(bool is_select)
	{
		_is_select = is_select;
		if(_is_select)
		{
			// Selecting a slot writes it as DataControl's current slot at once, and enlarges it to
			// 1.1 scale.
			DataControl.SetCurSaveSlot(GetCurIndex());
			_glow.SetActive(true);
			transform.localScale = new Vector3(1.1f,1.1f,1.1f);
		}
		else
		{			
			_bg.color = _bg_normal_color;		
			_glow.SetActive(false);
			transform.localScale = Vector3.one;
		}
	}

	public void SetMode(bool is_normal)
	{		
		_bg_normal_color = Color.white;
		// The title shows the slot index one-based, so slot 0 is labelled 1.
		_title.text = "存档"+(_save_slot_index+1);
	}
}

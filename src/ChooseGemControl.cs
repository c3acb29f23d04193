/*
 * One row in a gem picker. Setup fills the row from a gem and the equipment it would go into, or
 * shows an empty slot when the gem is null. Clicking asks SingleItemShowControl for a confirm
 * dialog, and Choose then sets the equipment's slot gem.
 */
using UnityEngine;

public class ChooseGemControl : MonoBehaviour {
	
	public UITexture _draw;
	public UILabel _name;
	public UILabel _desc;
	public UILabel _count;
	
	public ConsumeItem _gem;
	public Equipment _equipment;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void Setup(ConsumeItem gem, Equipment equipment)
	{
		_equipment = equipment;
		_gem = gem;
		
		if(_gem == null)
		{
			_name.text = Localization.Get("ui_empty_slot");
			_draw.mainTexture = null;
			if(_count != null)
				_count.text = string.Empty;
			_desc.text = string.Empty;
		}
		else
		{
			_name.text = _gem._descname;
			_draw.mainTexture = Resources.Load<Texture2D>("Items/" + _gem._iconName);
			if(_count != null)
				_count.text = Localization.Get("ui_consume_item_count") + _gem._count;
			_desc.text = EquipmentGenerator.Instance.GetGemEffect(_equipment._type, _gem._type);
		}
	}
	
	public void OnClickChoose()
	{
		SingleItemShowControl.Instance.ShowChooseGemConfirmDlg(this);
	}
	
	public void Choose()
	{
		// The slot is set only after the bag has consumed the gem; if the consume fails, the
		// equipment is left unchanged.
		if(_equipment != null && _gem != null && BagControl.Instance.ConsumeGem(_gem._type))
		{
			_equipment.SetSlotGem((int)_gem._type);
		}
	}
}

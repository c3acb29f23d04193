/*
 * Shows one rune slot in a list, with its name, level and description, and keeps selection and
 * activation exclusive among sibling slots under the same parent. Selecting a slot records it in
 * TeamInfoControl and asks that object to refresh the activate button and rune cost.
 */
using UnityEngine;


public class RuneControl : MonoBehaviour
{
	public RuneStone.RuneType _type;
	public UITexture _icon;
	public UITexture _sel;
	public UILabel _name;
	public UILabel _lv;
	public UILabel _desc;

	[HideInInspector]
	public RuneStone _rune;
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void Setup(RuneStone rune)
	{
		_rune = rune;
		Refresh();
	}

	void OnClickSelect()
	{
		SetSelect(true);
	}

	void Refresh()
	{
		if(_rune != null)
		{
			_desc.text = _rune.GetDesc();
			_name.text = _rune.GetName();
			// Level 2 of a 5-level rune shows the localized level label followed by "2/5".
			_lv.text = Localization.Get("ui_level")+_rune._level + "/" + RuneStone.GetMaxLevel(_rune._type);
		}
	}

	public void SetSelect(bool sel)
	{
		_sel.gameObject.SetActive(sel);

		if(sel)
		{
			Refresh();

			TeamInfoControl.Instance._cur_rune = this;

			// The search from the parent also returns this slot and any deeper RuneControl, hence
			// the self check.
			RuneControl[] others = transform.parent.GetComponentsInChildren<RuneControl>();
			foreach(RuneControl other in others)
			{
				if(other != this)
					other.SetSelect(false);
			}	

			TeamInfoControl.Instance.CheckRuneActiveBtn();

			TeamInfoControl.Instance.RefreshRuneCost(_rune);
		}
	}

	public bool CanActive()
	{
		// Full icon alpha marks the active rune, so only an inactive rune with level above 0 can
		// be activated.
		if(_icon.alpha == 1f)
			return false;

		if(_rune != null && _rune._level > 0)
			return true;

		return false;
	}

	public void SetRuneActive(bool active)
	{
		if(active)
		{
			_icon.alpha = 1f;

			RuneControl[] others = transform.parent.GetComponentsInChildren<RuneControl>();
			foreach(RuneControl other in others)
			{
				if(other != this)
					other.SetRuneActive(false);
			}	
		}
		else
		{
			_icon.alpha = 0.4f;
		}
	}
}

using UnityEngine;

/// <summary>
/// Entry of the pet list beside SinglePetControl; clicking it shows that pet in the dialog.
/// </summary>
public class PetItemControl : MonoBehaviour
{
	public UITexture _draw;
	public UILabel _lv;
	public UITexture[] _star_shows;
	public GameObject _selected_sign;

	private Pet _pet;

	public void Setup(Pet pet)
	{
		_pet = pet;
		_draw.mainTexture = Resources.Load<Texture2D>("Pet/" + pet._iconName);
		_selected_sign.SetActive(false);
		RefreshShow();
	}

	//Level and stars, again after the pet levels up
	public void RefreshShow()
	{
		_lv.text = Localization.Get("ui_level") + _pet.Level;
		for(int i = 0; i < _star_shows.Length; ++i)
		{
			_star_shows[i].mainTexture = _pet.Star > i ? SinglePetControl.Instance._star_full : SinglePetControl.Instance._star_empty;
		}
	}

	//Only one entry of the list stays marked
	public void SetSelected(bool b)
	{
		_selected_sign.SetActive(b);
		if (!b)
			return;
		PetItemControl[] others = transform.parent.GetComponentsInChildren<PetItemControl>();
		foreach (PetItemControl other in others)
		{
			if (other != this)
				other._selected_sign.SetActive(false);
		}
	}

	//The entry of the pet the dialog shows, refreshed by the dialog after feeding
	public void SetChoosed(bool b)
	{
		if (b)
			SinglePetControl.Instance.SetCurPetItem(this);
	}

	public void OnClicked()
	{
		SetSelected(true);
		SetChoosed(true);
		SinglePetControl.Instance.ShowPet(_pet);
	}
}

/*
 * Fills one pet entry in a pet picker with its picture, level, stars and skills. It can color
 * skills by comparing them with a target pet. The selected state is simply whether the selection
 * sign is active, and selecting one entry clears the sign on its siblings under the same parent.
 */
using System.Collections.Generic;
using UnityEngine;

public class SelectSpiritControl : MonoBehaviour
{
	public UITexture _draw;
	public UILabel _name;
	public UILabel _lv;
	public UITexture[] _star_shows;

	public UITexture[] _skill_icons;
	public UILabel[] _skill_names;

	public GameObject _selected_sign;

	public Pet _pet;

	void Start ()
	{	
	}
	
	void Update ()
	{	
	}

	public void Setup(Pet pet, Pet target_pet, bool show_different = false)
	{
		_pet = pet;
		
		_name.text = pet._descname;
		_draw.mainTexture = Resources.Load<Texture2D>("Pet/"+pet._iconName);
		_lv.text = Localization.Get("ui_level")+pet.Level;

		for(int i = 0; i < _star_shows.Length; ++i)
		{
			// Star slot i is full when the pet's star count exceeds i, e.g. 3 stars over 5 slots
			// fills the first three.
			_star_shows[i].mainTexture = pet.Star > i ? SinglePetControl.Instance._star_full : SinglePetControl.Instance._star_empty;
		}

		int index = 0;
		foreach(KeyValuePair<PetSkill.SkillType,PetSkill> kp in pet.GetSkills())
		{
			// Skills beyond the available slots are skipped, but index still advances, so the
			// hiding loop below starts past the array.
			if(index < _skill_icons.Length)
			{
				_skill_icons[index].transform.parent.gameObject.SetActive(true);
				_skill_icons[index].mainTexture = Resources.Load<Texture2D>("Pet/"+kp.Value.IconName);
				_skill_names[index].text = kp.Value.SkillName;

				// With show_different, skills the target lacks turn light blue. Otherwise, skills
				// the target shares turn green. A null target colors nothing.
				if(show_different)
				{
					if(target_pet != null && !target_pet.GetSkills().ContainsKey(kp.Key))
					{
						_skill_names[index].color = new Color(0f,0.7f,1f);
					}
				}
				else
				{
					if(target_pet != null && target_pet.GetSkills().ContainsKey(kp.Key))
					{
						_skill_names[index].color = Color.green;
					}
				}
			}
			index++;
		}

		// Hides the slots left over when the pet has fewer skills than slots.
		for(; index < _skill_icons.Length; ++index)
		{
			_skill_icons[index].transform.parent.gameObject.SetActive(false);
		}
	}
	
	public bool GetSelected()
	{
		return _selected_sign.activeSelf;
	}

	public void SetUnSelected()
	{
		_selected_sign.SetActive(false);
	}

	public void SetSelected()
	{
		_selected_sign.SetActive(true);

		SelectSpiritControl[] others = transform.parent.GetComponentsInChildren<SelectSpiritControl>();
		foreach (SelectSpiritControl other in others)
		{
			if(other != this)
				other.SetUnSelected();
		}
	}
}

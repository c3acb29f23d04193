/*
 * Fills one skill row of the pet UI from a PetSkill and forwards its reset button to
 * SinglePetControl.
 */
using UnityEngine;

public class PetSkillControl : MonoBehaviour {
	public UITexture 	_icon;
	public UILabel 		_name;
	public UILabel 		_desc;
	public UILabel 		_lv;
	public GameObject 	_reset_btn;
	public UITexture 	_skill_lv;
	public Texture2D[] 	_skill_lv_texs;
	
	private PetSkill _skill;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Setup(PetSkill skill, bool can_reset = false){
		_skill = skill;
		_icon.mainTexture = Resources.Load<Texture2D>("Pet/" + _skill.IconName);
		_name.text = _skill.SkillName;
		if(_desc != null){
			_desc.text = _skill.Describe;
		}
		if(_lv != null){
			_lv.text = Localization.Get("ui_level_high") + _skill.Level;
		}
		_reset_btn.SetActive(can_reset);
		// Star - 1 picks the badge, so star 1 uses the first texture; the array needs one entry
		// per star shown, up to 4.
		_skill_lv.mainTexture = _skill_lv_texs[_skill.Star - 1];
	}

	public void OnClickReset(){
		SinglePetControl.Instance.ResetSkill(_skill);
	}
}

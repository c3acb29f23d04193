using UnityEngine;

/// <summary>
/// One formation place of the team-setting dialog; the hero standing here has _position == _hero_pos.
/// </summary>
public class HeroSlotControl : MonoBehaviour {
	public int			_hero_pos;
	public UITexture	_head;
	public UILabel		_name;
	public GameObject	_empty_sign;

	private CharControl _hero;

	//Place the hero here; a new place is saved
	public void SetHeroIn(CharControl hero){
		_hero = hero;
		if(_hero._charState._position != _hero_pos){
			_hero.SetPosition(_hero_pos);
		}
		RefreshShow();
	}

	public bool ExistHero(){
		return GetHero() != null;
	}

	public CharControl GetHero(){
		// a hero moved away meanwhile (a battle substitution) no longer stands here
		if(_hero != null && _hero._charState._position != _hero_pos){
			_hero = null;
			RefreshShow();
		}
		return _hero;
	}

	//Take the hero out of the formation; the last one stays
	public void OnClickHeroPos(){
		if(!ExistHero()){
			return;
		}
		int count = 0;
		foreach(HeroSlotControl slot in TeamSettingControl.Instance._slots){
			if(slot.ExistHero()){
				count++;
			}
		}
		if(count <= 1){
			Utils.Instance.ShowTip(Localization.Get("tip_team_need_one_hero"));
			return;
		}

		_hero.SetPosition(-1);
		_hero = null;
		RefreshShow();
		TeamSettingControl.Instance.RefreshHeroList();
	}

	void RefreshShow(){
		_empty_sign.SetActive(_hero == null);
		_head.gameObject.SetActive(_hero != null);
		if(_hero != null){
			_head.mainTexture = _hero._head_icon;
			_name.text = _hero.GetName();
		}
		else{
			_name.text = string.Empty;
		}
	}
}

using UnityEngine;

/// <summary>
/// Hero entry of the team-setting list: a click puts the hero in the first free place or takes it out.
/// </summary>
public class HeroSelectControl : MonoBehaviour {
	public UITexture	_head;
	public UILabel		_name;
	public UILabel		_lv;
	public GameObject	_in_team_sign;

	private CharControl _hero;

	public void Setup(CharControl hero){
		_hero = hero;
		_head.mainTexture = _hero._head_icon;
		_name.text = _hero.GetName();
		_lv.text = Localization.Get("ui_level") + (int)_hero._charState._level;
		RefreshState();
	}

	//In-formation mark
	public void RefreshState(){
		_in_team_sign.SetActive(_hero._charState._position >= 0);
	}

	public void OnClicked(){
		if(_hero._charState._position >= 0){
			TeamSettingControl.Instance.DropHero(_hero);
			return;
		}
		if(!TeamSettingControl.Instance.HasValidSlot()){
			Utils.Instance.ShowTip(Localization.Get("tip_team_full"));
			return;
		}
		foreach(HeroSlotControl slot in TeamSettingControl.Instance._slots){
			if(!slot.ExistHero()){
				slot.SetHeroIn(_hero);
				break;
			}
		}
		TeamSettingControl.Instance.RefreshHeroList();
	}
}

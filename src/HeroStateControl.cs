using UnityEngine;

public class HeroStateControl : MonoBehaviour {
	public UITexture	_head;
	public UILabel		_lv;
	public UITexture	_hp_bar;
	public UITexture	_mp_bar;
	public GameObject	_dead_sign;

	private CharControl _hero;

	// HP and MP change on the map too (potions, traps), so the portrait follows the hero every frame
	void Update () {
		if(_hero != null){
			RefreshState();
		}
	}

	//Setup
	public void Setup(CharControl hero){
		gameObject.SetActive(true);
		_hero = hero;
		_head.mainTexture = _hero._head_icon;
		RefreshState();
	}

	void RefreshState(){
		_lv.text = Localization.Get("ui_level") + (int)_hero._charState._level;
		Utils.SetUITexturePercent(_hp_bar, _hero._charState._hp / _hero.HPMax());
		Utils.SetUITexturePercent(_mp_bar, _hero._charState._mp / _hero.MPMax());
		_dead_sign.SetActive(_hero.IsDead());
	}
}

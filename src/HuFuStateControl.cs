using UnityEngine;
using System.Collections;

/// <summary>
/// One charm slot: an equipped slot of HuFuManager._hufu_states or one of its bag slots.
/// </summary>
public class HuFuStateControl : MonoBehaviour {
	public UITexture	_hufu_texture;
	public UILabel		_star;
	public GameObject	_locked_sign;
	public GameObject	_selected_sign;
	public GameObject	_material_sign;

	// bag slot index (set by HuFuManager)
	public int			_index;
	// slot not bought yet
	public bool			_locked;

	private HuFu _hufu;

	//Setup: the slot holds the charm at once (saves and free-slot checks read it), the icon shows after the delay
	public IEnumerator Setup(HuFu hufu, float delay = 0f){
		_hufu = hufu;
		if(delay > 0){
			yield return new WaitForSeconds(delay);
		}
		if(_hufu != hufu){
			yield break;
		}

		if(_hufu == null){
			_hufu_texture.mainTexture = null;
			_star.text = string.Empty;
		}
		else{
			_hufu_texture.mainTexture = Resources.Load<Texture2D>("HuFu/" + _hufu._iconName);
			_star.text = _hufu._star.ToString();
		}
		RefreshLockedState();
	}

	//Get hufu
	public HuFu GetHuFu(){
		return _hufu;
	}

	public void RefreshLockedState(){
		_locked_sign.SetActive(_locked);
		_hufu_texture.gameObject.SetActive(!_locked);
	}

	//Clicked: equipped slots open the charm with Drop (or Unlock when locked), bag slots with Equip
	public void OnClicked(){
		int slot = System.Array.IndexOf(HuFuManager.Instance._hufu_states, this);
		if(slot >= 0){
			SingleHuFuControl.Instance.Show(_hufu, EquipmentItemControl.EquipmentItemShowType.Select, _locked, slot, true);
			HuFuManager.Instance.ShowHuFuListToFront(true, slot);
		}
		else{
			if(_hufu == null){
				return;
			}
			SingleHuFuControl.Instance.Show(_hufu, EquipmentItemControl.EquipmentItemShowType.Select, false, _index, false);
		}
		HuFuManager.Instance.SetHuFuSelected(this);
		SetSelected(true);
	}

	public bool IsSelected(){
		return _selected_sign.activeSelf;
	}

	public void SetSelected(bool selected){
		_selected_sign.SetActive(selected);
	}

	//Marked as the star-up material
	public void SetForMaterial(bool on){
		_material_sign.SetActive(on);
	}
}

/*
 * Shows the current pet's icon and level, or an empty placeholder, in a small panel. It keeps the
 * Pet it was last given so PetManager can read that pet's skills.
 */
using UnityEngine;
using System.Collections;

public class PetStateControl : MonoBehaviour {
	public UITexture 	_pet_texture;
	public UILabel 		_lv;
	public GameObject	_pet_empty;

	private Pet _pet;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	//Setup
	public IEnumerator Setup(Pet pet, float delay){
		// Only a positive delay waits; PetManager passes 0, so the panel updates in the first step
		// of the coroutine.
		if(delay > 0){
			yield return new WaitForSeconds(delay);
		}
		
		_pet = pet;

		if(_pet == null){
			_pet_texture.mainTexture = null;
			_lv.text = string.Empty;
		}
		else{
			_pet_texture.mainTexture = Resources.Load<Texture2D>("Pet/" + _pet._iconName);
			_lv.text = _pet.Level.ToString();
		}
	}

	//Get pet
	public Pet GetPet(){
		return _pet;
	}

	//Clicked
	public void OnClicked(){
		if(_pet == null){
			Utils.Instance.ShowTip(Localization.Get("tip_no_pet"));
			return;
		}

		// Opens the detail view for the index PetManager holds, not for this panel's own Pet
		// reference.
		SinglePetControl.Instance.Show(PetManager.Instance.GetCurPetIndex());
	}

	//Set has pet
	public void SetHasPet(bool haspet){
		if(haspet){
			_pet_texture.gameObject.SetActive(true);
			_pet_empty.SetActive(false);
		}
		else{
			_pet_texture.gameObject.SetActive(false);
			_pet_empty.SetActive(true);
		}
	}
}

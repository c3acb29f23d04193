/*
 * Keeps the player's pet list and the index of the current pet (-1 for none). Other code goes
 * through it to add, replace, drop or select pets. Each change pushes the new state to the
 * PetStateControl panel, and most changes save the list and index through DataControl. Dropping a
 * pet removes it, repairs the current index, reselects and saves, and can then scatter rewards on
 * the map.
 */
using UnityEngine;
using System.Collections.Generic;

public class PetManager : MonoBehaviour {
	public static PetManager Instance;
	public PetStateControl _pet_state;

	public static int PET_MAX_COUNT = 30;

	private List<Pet> _pets = new List<Pet>();
	private int _cur_pet_index = -1;

	public PetManager(){
		Instance = this;
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	//得到一个宠物的Index
	public int GetPetIndex(Pet pet){
		return _pets.IndexOf(pet);
	}

	//Get pet list
	public List<Pet> GetPetList(){
		// Returns the live list itself, so callers that change it change this manager's state.
		return _pets;
	}

	//Add pet
	//设置是因为只有当前宠物的时候，在menu上有个pet项
	public void AddPetToList(Pet pet){
		_pets.Add(pet);
		_pet_state.SetHasPet(_pets.Count > 0);
	}

	//Get cur pet
	public int GetCurPetIndex(){
		return _cur_pet_index;
	}

	//Set pet
	public void SetPet(List<Pet> pets){
		_pets = pets;
		_pet_state.SetHasPet(_pets.Count > 0);
	}
	
	//Set current pet
	public void SetCurPet(int index, bool need_save = true){
		// -1 clears the panel; any other value must be a valid index into the list, since it is
		// read directly. Saving is skipped when need_save is false.
		_cur_pet_index = index;

		if(_cur_pet_index == -1){
			StartCoroutine(_pet_state.Setup(null, 0f));
		}
		else{
			StartCoroutine(_pet_state.Setup(_pets[_cur_pet_index], 0f));
		}

		if(need_save){
			DataControl.Instance.SavePet(_pets, _cur_pet_index);
		}
	}

	//替换某个宠物
	public void ReplacePet(int index, Pet newpet){
		if(index >= _pets.Count) return;
		_pets[index] = newpet;
		DataControl.Instance.SavePet(_pets, _cur_pet_index);
	}
	
	//如果更改了宠物的数值，需要自行保存
	public void SavePet(){
		DataControl.Instance.SavePet(_pets, _cur_pet_index);
	}

	//如果更改了宠物的数值，可以读宠物的状态
	public void RefreshPetState(){
		SetCurPet(_cur_pet_index, true);
	}

	//丢弃宠物
	//has_reward: 是否有奖励
	public void DropPet(int index, bool has_reward){
		if(index < 0 || index >= _pets.Count) return;

		Pet pet = _pets[index];

		//Drop consume item
		int lv 			= pet.Star;
		// The bread reward grows with star and with every ten levels: Star 3 and Level 25 give 3 *
		// (1 + 2) = 9.
		int breadcnt	= lv * (1 + pet.Level/10);

		if(has_reward){
			Utils.Instance.ShowTip(Localization.Get("pet_free_before") + _pets[index]._descname + " " + Localization.Get("tip_release_pet"));
		}

		_pets.RemoveAt(index);

		//Reset cur pet, if drop cur pet
		if(index == _cur_pet_index){
			if(_pets.Count > 0){
				_cur_pet_index = 0;//默认设置为第0个宠物
			}
			else{
				_cur_pet_index = -1;
			}
		}
		//如果丢弃的宠物在当前宠物的前面，则当前宠物的索引需要前移
		if(_cur_pet_index > index){
			_cur_pet_index--;
		}
		if(_cur_pet_index > _pets.Count - 1){
			_cur_pet_index = _pets.Count - 1;
		}

		SetCurPet(_cur_pet_index, true);

		if(has_reward){
			//Drop item menus
			MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GeneratorByQuality(Mathf.Min(3, lv - 1)), Vector3.zero);
			MapControl.Instance.DropBreadToMap(breadcnt);
			if(lv == 4){
				MapControl.Instance.DropPetToMap(Pet.GeneratePet(3), Vector3.zero);
			}
			else if(lv == 5){
				MapControl.Instance.DropPetToMap(Pet.GeneratePet(3), Vector3.zero);
				MapControl.Instance.DropPetToMap(Pet.GeneratePet(3), Vector3.zero);
				MapControl.Instance.DropPetToMap(Pet.GeneratePet(3), Vector3.zero);
			}
		}
	}
	
	//Get current skill value
	public float GetPetSkillCurrentValue(PetSkill.SkillType skillType){
		if(_pet_state.GetPet() != null){
			return _pet_state.GetPet().GetSkillCurrentValue(skillType);
		}
		return 0f;
	}
}

/*
 * Turns a battle's rewards into timed effects. ShowBattleAward starts one coroutine per reward
 * kind, so drops, currency, hero experience and pet experience each play out after their own
 * delay. Items are dropped on the map, currency and experience are shown as map effects, and
 * experience is also added to heroes and the current pet before their UI state is refreshed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleAwardControl : MonoBehaviour {

	public static BattleAwardControl Instance;
	/// <summary>
	/// Each constructed instance overwrites the static Instance, so other code reaches the most
	/// recently created one.
	/// </summary>
	public BattleAwardControl()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void ShowBattleAward(List<Equipment> get_equipments, int adddiamond, float addgold, float addexp, float addpetexp,bool isTombStone,Transform source,HuFu hufu=null,ConsumeItem item=null)
    {
        if(get_equipments!=null||hufu!=null||item!=null)
            StartCoroutine(AddEquipmentAsyc(get_equipments,hufu,item,source));

		if (addgold > 0 || adddiamond > 0)
			StartCoroutine(AddGoldAsyc((int)(addgold + 0.5), adddiamond));
        if (addexp > 0)
			StartCoroutine(AddExpAsyc((int)addexp));
        if (addpetexp > 0 && PetManager.Instance.GetPetList().Count > 0)
			StartCoroutine(AddPetExpAsyc((int)addpetexp));
    }

    public IEnumerator AddEquipmentAsyc(List<Equipment> get_equipments, HuFu hufu, ConsumeItem item, Transform source, float delay = 0.5f)
	{
		// The drop position is read before the wait. If there is no source, items drop at the
		// origin.
		Vector3 drop_pos = Vector3.zero; 
		if (source != null)
		{
			drop_pos = source.localPosition;
		}
		yield return new WaitForSeconds(delay);

        if (get_equipments != null)
        {
            foreach (Equipment equipment in get_equipments)
            {
                MapControl.Instance.DropEquipmentToMap(equipment, drop_pos);
            }
        }

        if (hufu != null)
			MapControl.Instance.DropHuFuToMap (hufu, true, drop_pos);
		if(item!=null)
			MapControl.Instance.DropItemToMap (item,true, drop_pos);
	}

    public IEnumerator AddGoldAsyc(int gold, int diamond)
    {
        if (diamond > 0)
        {
            MapEffectControl.Instance.MapGetDiamond(diamond);
            // Diamonds show first, and gold follows 0.3 seconds later.
            yield return new WaitForSeconds(0.3f);
        }
        if (gold > 0)
        {
            MapEffectControl.Instance.MapGetGold(gold);
        }
	}

    public IEnumerator AddExpAsyc(int exp)
    {
        yield return new WaitForSeconds(0.5f);
        if (exp > 0)
		{
		    MapEffectControl.Instance.MapGetExp(exp);
            foreach (CharControl hero in DataControl.Instance._heros)
			{
				if (hero._charIdentity == CharControl.eCharIdentity.Hero)
				{
			    	if (hero.IsDead())
					    continue;
					// A hero with a negative position gets only the percentage from GetHufuValue,
					// then its own bonus. With 200 exp, a value of 50 and a 10% bonus, that is 100
					// and then 110. Other heroes get 200 plus 10%, which is 220.
					if ( hero._charState._position < 0 )
					{
						float heroExp = exp * HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.YangPiJuan) / 100f;
						if (heroExp>0)
						{
						    heroExp += heroExp * hero._charAttribute.GetExp_add() / 100f;
						    hero.AddExp((int)heroExp);
						}
					}
					else
					{
						float heroExp = exp;
						heroExp += heroExp * hero._charAttribute.GetExp_add() / 100f;
						hero.AddExp((int)heroExp);
					}
                }
			}
            UIControl.Instance.SetupHeroState(); 
        }
    }

    public void AddPetExp(int exp)
    {
        StartCoroutine(AddPetExpAsyc(exp));
    }

    private IEnumerator AddPetExpAsyc(int exp)
    {
        // AddPetExp has no checks of its own, so this guard covers both callers.
        if (exp > 0 && PetManager.Instance.GetPetList().Count>0)
        {
            yield return new WaitForSeconds(1f);
            MapEffectControl.Instance.MapGetPetExp(exp);
            PetManager.Instance._pet_state.GetPet().AddExp(exp);
            PetManager.Instance.RefreshPetState();
        }
        yield return null;
    }
}

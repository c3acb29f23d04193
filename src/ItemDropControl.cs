/*
 * Shows an item icon on the map, flies it to the matching HUD button, then fades and destroys it.
 * Setup picks the icon folder and decorations by item type. With destroy true it starts ShowEffect
 * straight away; otherwise the drop waits until an OnClick handler hands it to HuFuManager,
 * BagControl or MapControl and, on success, starts ShowEffect with no delay. ShowEffect captures
 * the start position and sets _startmove; Update then lerps toward GetTargetPos while ShowEffect
 * fades the art after 1 s and destroys the object after 2 s.
 */
using UnityEngine;
using System.Collections;

public class ItemDropControl : MonoBehaviour
{
	public UITexture _draw;
	ItemBase _itemBase;
	public UITexture _bg;
	public UITexture _bg2;

	int _hufupos= -1;
	bool _drop_or_equiped= false;	//true表示掉落，需要玩家点击，false表示已经被装备，会自动飞到相应位置

	Vector3 _orig_pos= Vector3.zero;
	float _move_time= 0;

	bool _hufubag= false;

	bool _startmove= false;

	bool _ad_drop= false;

	public GameObject _slot;
	public UITexture _slot_gem;
	
	public GameObject[] _pet_stars;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (_startmove)
		{
			// Without an item only ad mode has a target, so nothing moves.
			if (_itemBase == null && !_ad_drop) return;
			
			if (!_drop_or_equiped)
			{
				//计算目标位置
				Vector3 target= GetTargetPos();
				
				//移动
				_move_time += Time.deltaTime * 1.5f;
				_move_time = Mathf.Min(_move_time, 1.0f);
				transform.localPosition = Vector3.Lerp(_orig_pos, target, _move_time);
			}
		}
	}
	
	Vector3 GetTargetPos()
	{
		if (_ad_drop)
		{
			return MapControl.Instance.GetAdBtnPos();
		}
		if (_itemBase == null)
		{
			return Vector3.zero;
		}
		
		if (_itemBase is HuFu)
		{
			return MapControl.Instance.GetHuFuBtnPos(_hufupos, _hufubag);
		}
		else if (_itemBase is Pet || _itemBase is Bread)
		{
			return MapControl.Instance.GetPetBtnPos();
		}
		else if (_itemBase is ExpBook)
		{
			return MapControl.Instance.GetHeroBtnPos();
		}
		else if (_itemBase is RuneStoneItem)
		{
			return MapControl.Instance.GetHeroBtnPos();
		}
		return MapControl.Instance.GetBagBtnPos();
	}
	
	public void SetupAsAd()
	{
		_drop_or_equiped = false;
		_ad_drop = true;
		StartCoroutine( ShowEffect(Random.Range(1.5f, 1.5f) ) );
	}
	
	public void Setup(ItemBase itemBase, bool destroy= true, int hufupos= 0, bool hufubag= false)
	{
		_itemBase = itemBase;
		// Here destroy true means fly away automatically; false leaves the drop on the map waiting
		// for a click.
		_drop_or_equiped = !destroy;
		
		string iconpath= string.Empty;
		if (_itemBase is Equipment)
		{
			iconpath = "Equipments/";
			
			Equipment equipment= (Equipment)_itemBase;
			
			if(_bg!=null)
				_bg.color = Equipment.GetColor(equipment._style, (int)equipment._star);
			
			// Only the first socket is shown. A value of 0 clears the gem image; any other value
			// is cast to a consumable type whose generated item supplies the icon name, minus
			// "_item", loaded from Items/.
			if (equipment._slot_list.Count > 0)
			{
				_slot.SetActive( true );
				
				if (equipment._slot_list[0] == 0)
				{
					_slot_gem.mainTexture = null;
				}
				else
				{
					ConsumeItem.ConsumeItemType type = (ConsumeItem.ConsumeItemType)equipment._slot_list[0];
					
					ConsumeItem item = ConsumeItemGenerator.GetInstance().GenerateByType(type);
					_slot_gem.mainTexture = Resources.Load(  "Items/" + item._iconName.Replace("_item", string.Empty) ) as Texture2D;
				}
			}
			else
			{
				_slot.SetActive( false );
			}
		}
		else if (_itemBase is HuFu)
		{
			iconpath = "HuFu/";
		}
		else if (_itemBase is Pet)
		{
			iconpath = "Pet/";
			
			int star= (_itemBase as Pet).Star;
			// Star 1 shows only the middle star, star 2 shows the first two with the row's x moved
			// to 9, and any other value shows all three.
			if (star==1)
			{
				_pet_stars[0].SetActive(false);
				_pet_stars[1].SetActive(true);
				_pet_stars[2].SetActive(false);
				_pet_stars[0].transform.parent.localPosition = new Vector3(0, _pet_stars[0].transform.parent.localPosition.y, _pet_stars[0].transform.parent.localPosition.z);
			}
			else if (star==2)
			{
				_pet_stars[0].SetActive(true);
				_pet_stars[1].SetActive(true);
				_pet_stars[2].SetActive(false);
				_pet_stars[0].transform.parent.localPosition = new Vector3(9, _pet_stars[0].transform.parent.localPosition.y, _pet_stars[0].transform.parent.localPosition.z);
			}
			else
			{
				_pet_stars[0].SetActive(true);
				_pet_stars[1].SetActive(true);
				_pet_stars[2].SetActive(true);
				_pet_stars[0].transform.parent.localPosition = new Vector3(0, _pet_stars[0].transform.parent.localPosition.y, _pet_stars[0].transform.parent.localPosition.z);
			}
		}
		else if (_itemBase is RuneStoneItem)
		{
			iconpath = "Items/";
			// A single rune stone shows no count label, whereas Bread and ExpBook below always
			// show one, even "x1".
			if ((_itemBase as RuneStoneItem)._count > 1)
			{
				GetComponentInChildren<UILabel>().text = "x" + (_itemBase as RuneStoneItem)._count;
			}
			else
			{
				GetComponentInChildren<UILabel>().text = string.Empty;
			}
		}
		else if (_itemBase is Bread)
		{
			iconpath = "Items/";
			GetComponentInChildren<UILabel>().text = "x" + (_itemBase as Bread)._count;
		}
		else if (_itemBase is ExpBook)
		{
			iconpath = "Items/";
			GetComponentInChildren<UILabel>().text = "x" + (_itemBase as ExpBook)._count;
		}
		else
		{
			iconpath = "Items/";
			
			ConsumeItem citem= _itemBase as ConsumeItem;
			if (_bg!=null)
				_bg.color = Color.white;
		}
		
		_draw.mainTexture = Resources.Load(iconpath + _itemBase._iconName) as Texture2D;
		
		// Because hufupos defaults to 0, a call that omits it passes ShowEffect's talisman test
		// and waits 1 s instead of the random 1–2 s.
		if (destroy)
			StartCoroutine( ShowEffect(Random.Range(1f, 2f), hufupos, hufubag) );
	}
	
	IEnumerator ShowEffect(float delay, int hufupos= -1, bool hufubag= false)
	{
		// A talisman going to a slot waits 1 s.
		if (hufupos >= 0 && delay > 0)
		{
			yield return new WaitForSeconds( 1f );
		}
		else if (delay > 0)
		{
			yield return new WaitForSeconds( delay );
		}
		_hufupos = hufupos;
		_hufubag = hufubag;
		
		_orig_pos = transform.localPosition;
		_startmove = true;
		
		yield return new WaitForSeconds( 1f );

		// Fading starts 1 s after the move begins, when the lerp has already arrived, and lasts
		// 0.5 s.
		TweenAlpha.Begin ( _draw.gameObject, 0.5f, 0 );
		
		if (_bg!=null)
			TweenAlpha.Begin ( _bg.gameObject, 0.5f, 0 );
		if (_bg2!=null)
			TweenAlpha.Begin ( _bg2.gameObject, 0.5f, 0 );
		
		yield return new WaitForSeconds( 1f );
		
		_startmove = false;
		
		Destroy( gameObject );
	}
	
	public void OnClickHuFu()
	{
		if (!_drop_or_equiped)
			return;
		
		bool notused;
		// A negative slot means there is no room; otherwise the slot index and the negated out
		// flag become the talisman's fly target.
		int hufuslot= HuFuManager.Instance.AddHuFu(_itemBase as HuFu, 1.0f, -1, out notused);
		if (hufuslot >= 0)
		{
			MapControl.Instance.RemoveHuFuOnMap( gameObject );
			_drop_or_equiped = false;
			
			StartCoroutine( ShowEffect(0, hufuslot, !notused) );
		}
		else
		{
			Utils.Instance.ShowTip(Localization.Get("tip_no_hufu_slot"));
		}
	}
	public void OnClickItem()
	{
		if (!_drop_or_equiped)
			return;
		
		// When the bag refuses the item nothing happens, so the drop stays on the map and can be
		// clicked again.
		if (BagControl.Instance.AddItem(_itemBase))
		{
			MapControl.Instance.RemoveItemOnMap( gameObject );
			_drop_or_equiped = false;
			
			StartCoroutine( ShowEffect(0) );
		}
		else
		{
		}
	}
	public void OnClickPet()
	{
		if (!_drop_or_equiped)
			return;
		
		if (MapControl.Instance.DropPetToMap(_itemBase as Pet, Vector3.zero, false))
		{
			_drop_or_equiped = false;
			
			StartCoroutine( ShowEffect(0) );
		}
	}
}

/*
 * Drives a dialog that shows one consumable bag item and carries out the sell, use, teleport,
 * portal and combine actions on it. Show activates the dialog, and Setup fills in the name, icon,
 * price and count text, then picks which buttons appear from the show type and the item type, and
 * flags items that cannot be used while the current map is HongLian or HanBing. The chosen item is
 * kept in _consumeItem, which every click handler then reads and changes, so Show must run before
 * any of them. OnClickUse applies the item's effect through the game's singleton controllers. For
 * ChuanSongJuanZhou, HongLian and HanBing it only opens a second dialog, and that dialog's confirm
 * handler takes the count off later. Each count change is followed by
 * BagControl.RefreshCosumeItemCount so the bag shows the new value.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class SingleConsumeItemControl : MonoBehaviour {

	/// <summary>
	/// Assigned in the constructor, not in Awake, so the most recently constructed instance of this
	/// component is the one other code reaches.
	/// </summary>
	public static SingleConsumeItemControl Instance;

	public SingleConsumeItemControl()
	{
		Instance = this;
	}

	public GameObject _single_item_show_dlg;
	/// <summary>
	/// Item currently on display. Setup sets it, and every click handler reads or changes it,
	/// including the follow-up dialogs opened from OnClickUse.
	/// </summary>
	ConsumeItem _consumeItem;

	public UITexture _draw;
	public UILabel _name;
	public GameObject _btn_sell;
	public GameObject _btn_use;
	public GameObject _btn_combine;
	public GameObject _btn_cannot_combine;
	public GameObject _btn_close;
	public UILabel _sell_price;
	public UILabel _detailDesc;
	public GameObject _transport_dlg;
	public GameObject _honglian_dlg;
	public GameObject _hanbing_dlg;
	public UILabel _count_info;
	/// <summary>
	/// Two slots filled in Setup for HanBing items: index 0 shows the current tier and index 1
	/// shows the tier a combine produces.
	/// </summary>
	public UITexture[] _combine_gems;
	/// <summary>
	/// Shown by Setup when the item type is not in the allowed list for the HongLian and HanBing
	/// maps.
	/// </summary>
	public GameObject _cannot_use_tip;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Show(ConsumeItem consumeItem, EquipmentItemControl.EquipmentItemShowType type)
	{
		_single_item_show_dlg.SetActive(true);
		Setup(consumeItem, type);
	}

	void Setup(ConsumeItem consumeItem, EquipmentItemControl.EquipmentItemShowType showtype)
	{
		_consumeItem = consumeItem;
		_name.text = _consumeItem._descname;
		// Loads the icon from a Resources folder by the path "Items/" plus the item's icon name.
		_draw.mainTexture = Resources.Load<Texture2D>("Items/"+_consumeItem._iconName);
		// The "f0" format prints the price with no decimal places.
		_sell_price.text = _consumeItem.GetTotalPrice().ToString("f0");
		_detailDesc.text = _consumeItem._detailDesc;

		// Stackable items show their count. The listed non-stacking chests reuse _count as a
		// level, shown after the "ui_level" text. BattleChestYellow is not in this list, so it
		// falls to the single-use label like every other type.
		if(_consumeItem._overlap)
		{
			_count_info.text = Localization.Get("ui_consume_item_count")+_consumeItem._count;
		}
		else if(_consumeItem._type == ConsumeItem.ConsumeItemType.HongLianChest ||
				consumeItem._type == ConsumeItem.ConsumeItemType.BattleChestBlue ||
				consumeItem._type == ConsumeItem.ConsumeItemType.BattleChestPurple ||
				consumeItem._type == ConsumeItem.ConsumeItemType.BattleChestGreen)
		{
			_count_info.text = Localization.Get("ui_level") + _consumeItem._count;
		}
		else
		{
			_count_info.text = Localization.Get("ui_useonce");
		}
		
		// Every button is hidden first because the dialog object is reused. Without this, buttons
		// from the previously shown item would stay visible. Show types not handled by the switch
		// leave all of them hidden.
		_btn_sell.SetActive(false);
		_btn_close.SetActive(false);
		_btn_use.SetActive(false);
		_btn_combine.SetActive(false);
		_btn_cannot_combine.SetActive(false);
		
		switch(showtype)
		{
		case EquipmentItemControl.EquipmentItemShowType.None:
		{
			_btn_close.SetActive(true);
			break;
		}

		case EquipmentItemControl.EquipmentItemShowType.Sell:
		{
			
			_btn_sell.SetActive(true);
			_btn_use.SetActive(true);
			break;
		}

		case EquipmentItemControl.EquipmentItemShowType.Select:
		{
			_btn_close.SetActive(true);
			break;
		}
		}
		
		// The use button's enabled state and label tint follow _can_use even when the button is
		// hidden by the show type.
		_btn_use.GetComponent<UIButton>().isEnabled = _consumeItem._can_use;
		_btn_use.GetComponentInChildren<UILabel>().color = _consumeItem._can_use? new Color(0.7f,0.7f,0.7f) : Color.gray;

		// HanBing tiers replace whatever the show type chose with the combine button. The first
		// three tiers show their own icon next to the next tier's icon. HanBingZhiXin has no next
		// tier, so it gets the cannot-combine button instead.
		if(consumeItem._type == ConsumeItem.ConsumeItemType.HanBingWeiLi ||
		   consumeItem._type == ConsumeItem.ConsumeItemType.HanBingJingHua ||
		   consumeItem._type == ConsumeItem.ConsumeItemType.HanBingJingCui ||
		   consumeItem._type == ConsumeItem.ConsumeItemType.HanBingZhiXin)
		{
			_btn_sell.SetActive(false);
			_btn_close.SetActive(false);
			_btn_use.SetActive(false);
			_btn_combine.SetActive(true);

			if(consumeItem._type == ConsumeItem.ConsumeItemType.HanBingWeiLi)
			{
				_combine_gems[0].mainTexture = Resources.Load<Texture2D>("Items/ConsumeItem_hanbingweili");
				_combine_gems[1].mainTexture = Resources.Load<Texture2D>("Items/ConsumeItem_hanbingjinghua");
			}
			else if(consumeItem._type == ConsumeItem.ConsumeItemType.HanBingJingHua)
			{
				_combine_gems[0].mainTexture = Resources.Load<Texture2D>("Items/ConsumeItem_hanbingjinghua");
				_combine_gems[1].mainTexture = Resources.Load<Texture2D>("Items/ConsumeItem_hanbingjingcui");
			}
			else if(consumeItem._type == ConsumeItem.ConsumeItemType.HanBingJingCui)
			{
				_combine_gems[0].mainTexture = Resources.Load<Texture2D>("Items/ConsumeItem_hanbingjingcui");
				_combine_gems[1].mainTexture = Resources.Load<Texture2D>("Items/ConsumeItem_hanbingzhixin");
			}
			else
			{
				_btn_combine.SetActive(false);
				_btn_cannot_combine.SetActive(true);
			}

		}

		// The tip is reset on every Setup. On the two special maps, it appears for any type
		// outside the allow list, which matches the list checked in OnClickUse.
		_cannot_use_tip.SetActive(false);
		if(MapControl.Instance._cur_map_type == eMapType.HongLian || MapControl.Instance._cur_map_type == eMapType.HanBing)
		{
			switch(_consumeItem._type)
			{

			case ConsumeItem.ConsumeItemType.ZhenShiZhiTong:
			case ConsumeItem.ConsumeItemType.TaLuoPai:
			case ConsumeItem.ConsumeItemType.XueShiZhiShu:
			case ConsumeItem.ConsumeItemType.LongZhiYi:
			case ConsumeItem.ConsumeItemType.HongLianChest:
			case ConsumeItem.ConsumeItemType.BattleChestBlue:
			case ConsumeItem.ConsumeItemType.BattleChestPurple:
			case ConsumeItem.ConsumeItemType.BattleChestGreen:
			case ConsumeItem.ConsumeItemType.BattleChestYellow:
			case ConsumeItem.ConsumeItemType.HanBingWeiLi:
			case ConsumeItem.ConsumeItemType.HanBingJingHua:
			case ConsumeItem.ConsumeItemType.HanBingJingCui:
			case ConsumeItem.ConsumeItemType.HanBingZhiXin:
			case ConsumeItem.ConsumeItemType.XingYunLiHe:
			{

			}
			break;

			default:
			{
				_cannot_use_tip.SetActive(true);
			}
			break;

			}

		}

	}

	/// <summary>
	/// Pays out GetTotalPrice and then removes the whole item from the bag, whatever its count,
	/// before hiding the dialog.
	/// </summary>
	public void OnClickSell()
	{
		DataControl.Instance.AddGold(_consumeItem.GetTotalPrice());
		BagControl.Instance.RemoveItem(_consumeItem);
		_single_item_show_dlg.SetActive(false);
	}



	public void OnClickUse()
	{


		// Same map gate as in Setup. A refused type returns here, before any count is changed, so
		// nothing is consumed.
		if(MapControl.Instance._cur_map_type == eMapType.HongLian || MapControl.Instance._cur_map_type == eMapType.HanBing)
		{
			switch(_consumeItem._type)
			{
				
			case ConsumeItem.ConsumeItemType.ZhenShiZhiTong:
			case ConsumeItem.ConsumeItemType.TaLuoPai:
			case ConsumeItem.ConsumeItemType.XueShiZhiShu:
			case ConsumeItem.ConsumeItemType.LongZhiYi:
            case ConsumeItem.ConsumeItemType.HongLianChest:
            case ConsumeItem.ConsumeItemType.BattleChestBlue:
            case ConsumeItem.ConsumeItemType.BattleChestPurple:
            case ConsumeItem.ConsumeItemType.BattleChestGreen:
            case ConsumeItem.ConsumeItemType.BattleChestYellow:
				case ConsumeItem.ConsumeItemType.HanBingWeiLi:
				case ConsumeItem.ConsumeItemType.HanBingJingHua:
				case ConsumeItem.ConsumeItemType.HanBingJingCui:
				case ConsumeItem.ConsumeItemType.HanBingZhiXin:
				case ConsumeItem.ConsumeItemType.XingYunLiHe:
			{
				
			}
			break;
				
			default:
			{
				Utils.Instance.ShowTip(Localization.Get("tip_honglian_cant_useitem"));
				return ;
			}
				
			}
			
		}

		// Stays 0 for stackable items. For non-stacking items it takes the whole _count, which
		// Setup shows as a level for chests, and the chest drop calls below receive it.
		int portion = 0;

		// These three types only open a confirm dialog further down, so they are not consumed
		// here. Their count drops in the confirm handlers, which means cancelling that dialog
		// keeps the item.
		if(_consumeItem._type != ConsumeItem.ConsumeItemType.ChuanSongJuanZhou && 
           _consumeItem._type != ConsumeItem.ConsumeItemType.HongLian && 
           _consumeItem._type != ConsumeItem.ConsumeItemType.HanBing)
		{
			// A non-stacking item is used up at once: for example, a chest with _count 5 gives
			// portion 5 and is left at 0. A stack loses one, so 3 becomes 2.
			if(_consumeItem._overlap == false)
			{
				portion = (int)_consumeItem._count;
				_consumeItem._count = 0;
			}
			else
			{
				_consumeItem._count--;
			}
			BagControl.Instance.RefreshCosumeItemCount(_consumeItem);
		}

		// Types with no case below are still consumed above, and they only reach the bag and
		// dialog close at the end.
		switch(_consumeItem._type)
		{
		case ConsumeItem.ConsumeItemType.AddHP:
		{
			// Each hero gains half of its Life on top of its current HP. For example, hp 40 with
			// Life 100 calls SetHp(90).
			foreach(CharControl cc in DataControl.Instance._heros)
			{
				cc.SetHp(cc._charState._hp + cc._charAttribute.Life*0.5f);
			}
			UIControl.Instance.SetupHeroState();
			
			Utils.Instance.ShowTip(Localization.Get("tip_recover_hp"));
			MapControl.Instance.ShowPlayerBuff(new Color(0f,1f,0.6f));
			SoundManager.Instance.PlaySound("sound_eff_impact_heal");
			break;
		}
		case ConsumeItem.ConsumeItemType.AddMP:
		{
			foreach(CharControl cc in DataControl.Instance._heros)
			{
				cc.SetMp(cc._charState._mp + cc._charAttribute.Mana*0.5f);
			}
			UIControl.Instance.SetupHeroState();
			
			Utils.Instance.ShowTip(Localization.Get("tip_recover_mp"));
			MapControl.Instance.ShowPlayerBuff(new Color(0f,1f,1f));
			SoundManager.Instance.PlaySound("sound_eff_impact_heal");
			break;
		}
		case ConsumeItem.ConsumeItemType.AddHPMP:
		{
			foreach(CharControl cc in DataControl.Instance._heros)
			{
				cc.SetHp(cc._charState._hp + cc._charAttribute.Life*0.5f);
				cc.SetMp(cc._charState._mp + cc._charAttribute.Mana*0.5f);
			}
			UIControl.Instance.SetupHeroState();
			
			Utils.Instance.ShowTip(Localization.Get("tip_recover_all"));
			MapControl.Instance.ShowPlayerBuff(Color.yellow);
			SoundManager.Instance.PlaySound("sound_eff_impact_heal");
			break;
		}
			
		case ConsumeItem.ConsumeItemType.FeiChui:
		{
			// Every enemy returned by FindEnemys(500) gets a 5 second "Stun" debuff, halved to 2.5
			// for bosses. Any existing entry under the key is removed before Add, so a repeat use
			// replaces the old debuff instead of adding a second one under the same key.
			List<MapEnemyControl> ens = MapControl.Instance.FindEnemys(500);
			foreach(MapEnemyControl en in ens)
			{
				HufuDebuffer hd = new HufuDebuffer();
				hd._duration = 5f;
				if(en._type == MapEnemyControl.MapEnemyType.Boss)
				{
					hd._duration /= 2;
				}
				hd.key = "Stun";
				if(en._hufuDeBuffer.ContainsKey(hd.key))
				{
					en._hufuDeBuffer.Remove(hd.key);
				}
				en._hufuDeBuffer.Add(hd.key,hd);

				Utils.Instance.QuickInstantiate(Utils.Instance._map_kill_effect,en.transform);
			}

			SoundManager.Instance.PlaySound("normal_attack");
			break;
		}
			
		case ConsumeItem.ConsumeItemType.FeiDao:
		{
			// Lasts 3 seconds with value 30, and bosses get 1.5 seconds and 15. It shares the
			// "Stun_SubHp" key with FeiJian, so either item replaces the other's debuff on the
			// same enemy.
			List<MapEnemyControl> ens = MapControl.Instance.FindEnemys(500);
			foreach(MapEnemyControl en in ens)
			{
				HufuDebuffer hd = new HufuDebuffer();
				hd._duration = 3f;
				hd._value = 30;
				if(en._type == MapEnemyControl.MapEnemyType.Boss)
				{
					hd._duration /= 2;
					hd._value/=2;
				}
				hd.key = "Stun_SubHp";
				if(en._hufuDeBuffer.ContainsKey(hd.key))
				{
					en._hufuDeBuffer.Remove(hd.key);
				}
				en._hufuDeBuffer.Add(hd.key,hd);
				Utils.Instance.QuickInstantiate(Utils.Instance._map_kill_effect,en.transform);
			}
			SoundManager.Instance.PlaySound("normal_attack");
			break;
		}
			
		case ConsumeItem.ConsumeItemType.FeiJian:
		{
			// Shorter and stronger than FeiDao: 2 seconds and 50, or 1 second and 25 on bosses,
			// under the same key.
			List<MapEnemyControl> ens = MapControl.Instance.FindEnemys(500);
			foreach(MapEnemyControl en in ens)
			{
				HufuDebuffer hd = new HufuDebuffer();
				hd._duration = 2f;
				hd._value = 50f;
				if(en._type == MapEnemyControl.MapEnemyType.Boss)
				{
					hd._duration /= 2;
					hd._value/=2;
				}
				hd.key = "Stun_SubHp";
				if(en._hufuDeBuffer.ContainsKey(hd.key))
				{
					en._hufuDeBuffer.Remove(hd.key);
				}
				en._hufuDeBuffer.Add(hd.key,hd);
				Utils.Instance.QuickInstantiate(Utils.Instance._map_kill_effect,en.transform);
			}
			SoundManager.Instance.PlaySound("normal_attack");
			break;
		}
		case ConsumeItem.ConsumeItemType.HuPo:
		{
			// Grants the battle reward of each enemy in FindEnemys(300) without fighting. Bosses
			// are skipped.
			List<MapEnemyControl> ens = MapControl.Instance.FindEnemys(300);
			foreach(MapEnemyControl en in ens)
			{
				if(en._type == MapEnemyControl.MapEnemyType.Boss)
				{
					continue;
				}
				BattleControl.Instance.GetBattleReward(en);
			}
			SoundManager.Instance.PlaySound("normal_attack");
			break;
		}
		case ConsumeItem.ConsumeItemType.NanGuaDeng:
		{
			// Clears the saved state of the current map index and then reloads the same map.
			DataControl.Instance.ClearMapState(false,MapControl.Instance._cur_map_index);
			MapControl.Instance.GoToMap(MapControl.Instance._cur_map_index,true);
			
			SoundManager.Instance.PlaySound("transport");
			break;
		}
		case ConsumeItem.ConsumeItemType.TiShenMuBei:
		{
			foreach(CharControl cc in DataControl.Instance._heros)
			{
				cc.Resurrect();
			}
			UIControl.Instance.SetupHeroState();
			
			Utils.Instance.ShowTip(Localization.Get("tip_recover_all"));
			MapControl.Instance.ShowPlayerBuff(Color.yellow);
			SoundManager.Instance.PlaySound("sound_eff_impact_heal");
			break;
		}
		case ConsumeItem.ConsumeItemType.XingYunLiHe:
		{
			
			// The integer Random.Range excludes its upper bound, so this gives 2 or 3 pieces.
			int equip_count = Random.Range(2,4);
			
			List<Equipment> ess = new List<Equipment>();
			
			for(int i = 0; i < equip_count; i++)
			{
				// Range(2,6) yields 2 to 5, and Max lifts 2 to 3, so the base star is 3 to 5. A 1
				// in 60 roll sets star 6. Only if that roll fails does a 1 in 120 roll set star 7.
				int star = Random.Range(2,6);
				star = Mathf.Max(3,star);
				if(Random.Range(0,60) < 1)
				{
					star = 6;
				}
				else if(Random.Range(0,120) < 1)
				{
					star = 7;
				}
				
				// The level is the lower of the equipment cap and the highest hero level. When
				// that equals _maxLevel it is rerolled up to _maxEquipLevel inclusive, hence the
				// +1. For example, with _maxLevel 60, _maxEquipLevel 65 and heroes at 60, the
				// level is 60 to 65.
				int level = Mathf.Min(DataControl.Instance._maxEquipLevel,DataControl.Instance.GetHeroMaxLevel());
				if(level == DataControl.Instance._maxLevel)
				{
					level = Random.Range(DataControl.Instance._maxLevel,DataControl.Instance._maxEquipLevel+1);
				}
				Equipment es = EquipmentGenerator.Instance.GeneratorWithStar(level,star);
				ess.Add(es);
			}

			// The equipment is handed over by a coroutine started on this component, so it
			// finishes over later frames after the dialog has closed.
			StartCoroutine(BattleAwardControl.Instance.AddEquipmentAsyc(ess,null,null,null,0.1f));

			break;
		}
		case ConsumeItem.ConsumeItemType.YinShenDouPeng:
		{
			SoundManager.Instance.PlaySound("daozei_yanwu");
			// Each of these buff items plays the same sound and requests one or more map buffs
			// from MapBuffManager with the same arguments.
			MapBuffManager.Instance.GetBuff(eMapBuffType.Invisible,true,-1f);
			
			break;
		}
		case ConsumeItem.ConsumeItemType.ZhenShiZhiTong:
		{
			SoundManager.Instance.PlaySound("daozei_yanwu");
			MapBuffManager.Instance.GetBuff(eMapBuffType.ShowTrap,true,-1f);
			
			break;
		}
		case ConsumeItem.ConsumeItemType.ChuanSongJuanZhou:
		{
			// The transport dialog's buttons call the OnClickTransportTo handlers, which consume
			// the scroll.
			_transport_dlg.SetActive(true);
			break;
		}
		case ConsumeItem.ConsumeItemType.TaLuoPai:
		{
			SoundManager.Instance.PlaySound("daozei_yanwu");
			MapBuffManager.Instance.GetBuff(eMapBuffType.AddLucky,true,-1f);
			break;
		}
		case ConsumeItem.ConsumeItemType.XueShiZhiShu:
		{
			SoundManager.Instance.PlaySound("daozei_yanwu");
			MapBuffManager.Instance.GetBuff(eMapBuffType.AddExp,true,-1f);
			break;
		}
		case ConsumeItem.ConsumeItemType.LongZhiYi:
		{
			SoundManager.Instance.PlaySound("daozei_yanwu");
			MapBuffManager.Instance.GetBuff(eMapBuffType.AddMoveSpeed,true,-1f);
			MapBuffManager.Instance.GetBuff(eMapBuffType.AddBattleSpeed,true,-1f);
			break;
		}
		case ConsumeItem.ConsumeItemType.HongLian:
		{
			SoundManager.Instance.PlaySound("daozei_yanwu");
			_honglian_dlg.SetActive(true);
			break;
		}
		case ConsumeItem.ConsumeItemType.HanBing:
		{
			SoundManager.Instance.PlaySound("daozei_yanwu");
			_hanbing_dlg.SetActive(true);
			break;
		}
		case ConsumeItem.ConsumeItemType.HongLianChest:
		{
			SoundManager.Instance.PlaySound("daozei_yanwu");
			// Chests are dropped at Vector3.zero, and portion carries the level taken from _count
			// above.
			MapControl.Instance.DropHongLianChestToMap(Vector3.zero,portion);
			break;
		}
		case ConsumeItem.ConsumeItemType.BattleChestBlue:
		{
			SoundManager.Instance.PlaySound("daozei_yanwu");
			MapControl.Instance.DropBattleChestToMap(eBattleChestType.Blue,Vector3.zero,portion);
			break;
		}
		case ConsumeItem.ConsumeItemType.BattleChestPurple:
		{
			SoundManager.Instance.PlaySound("daozei_yanwu");
			MapControl.Instance.DropBattleChestToMap(eBattleChestType.Purple,Vector3.zero,portion);
			break;
		}
		case ConsumeItem.ConsumeItemType.BattleChestGreen:
		{
			SoundManager.Instance.PlaySound("daozei_yanwu");
			MapControl.Instance.DropBattleChestToMap(eBattleChestType.Green,Vector3.zero,portion);
			break;
		}
		case ConsumeItem.ConsumeItemType.BattleChestYellow:
		{
			SoundManager.Instance.PlaySound("daozei_yanwu");
			MapControl.Instance.DropBattleChestToMap(eBattleChestType.Yellow,Vector3.zero,portion);
			break;
		}
		}

		// Runs after every successful use. For dialog-opening types the second dialog stays active
		// while this one hides.
		BagControl.Instance.OnTouchBagClose();
		OnClickClose();
	}

	public void OnClickClose()
	{
		_single_item_show_dlg.SetActive(false);
	}

	public void OnClickCancelTransport()
	{
		_transport_dlg.SetActive(false);
	}

	public void OnClickCancelHongLian()
	{
		_honglian_dlg.SetActive(false);
	}

	/// <summary>
	/// Confirm step for the HongLian item. It consumes one and only then travels.
	/// </summary>
	public void OnClickHongLian()
	{
		_honglian_dlg.SetActive(false);
		_consumeItem._count--;
		BagControl.Instance.RefreshCosumeItemCount(_consumeItem);
		MapControl.Instance.GoToHongLian();
	}

	/// <summary>
	/// Each transport handler consumes one scroll and travels to a fixed map index: 0, 10, 20, 30,
	/// 40, 50 or 60. Each index is one less than the number in the handler's name.
	/// </summary>
	public void OnClickTransportTo1()
	{
		_transport_dlg.SetActive(false);
		_consumeItem._count--;
		BagControl.Instance.RefreshCosumeItemCount(_consumeItem);
		MapControl.Instance.GoToMap(0,true);
	}

	public void OnClickTransportTo11()
	{
		_transport_dlg.SetActive(false);
		_consumeItem._count--;
		BagControl.Instance.RefreshCosumeItemCount(_consumeItem);
		MapControl.Instance.GoToMap(10,true);
	}

	public void OnClickTransportTo21()
	{
		_transport_dlg.SetActive(false);
		_consumeItem._count--;
		BagControl.Instance.RefreshCosumeItemCount(_consumeItem);
		MapControl.Instance.GoToMap(20,true);
	}

	public void OnClickTransportTo31()
	{
		_transport_dlg.SetActive(false);
		_consumeItem._count--;
		BagControl.Instance.RefreshCosumeItemCount(_consumeItem);
		MapControl.Instance.GoToMap(30,true);
	}

	public void OnClickTransportTo41()
	{
		_transport_dlg.SetActive(false);
		_consumeItem._count--;
		BagControl.Instance.RefreshCosumeItemCount(_consumeItem);
		MapControl.Instance.GoToMap(40,true);
	}

	public void OnClickTransportTo51()
	{
		_transport_dlg.SetActive(false);
		_consumeItem._count--;
		BagControl.Instance.RefreshCosumeItemCount(_consumeItem);
		MapControl.Instance.GoToMap(50,true);
	}

	public void OnClickTransportTo61()
	{
		_transport_dlg.SetActive(false);
		_consumeItem._count--;
		BagControl.Instance.RefreshCosumeItemCount(_consumeItem);
		MapControl.Instance.GoToMap(60,true);
	}

	public void OnClickCancelHanBing()
	{
		_hanbing_dlg.SetActive(false);
	}
	
	/// <summary>
	/// Confirm step for the HanBing item. It consumes one and then travels to the HanBing core map.
	/// </summary>
	public void OnClickHanBing()
	{
		_hanbing_dlg.SetActive(false);
		_consumeItem._count--;
		BagControl.Instance.RefreshCosumeItemCount(_consumeItem);
		MapControl.Instance.GoToHanBingCore();
	}

	/// <summary>
	/// Four of one tier make one of the next. Both checks run before anything changes, so a refused
	/// combine keeps the count. HanBingZhiXin has no case, so it passes the checks, changes nothing
	/// and only rewrites the count label.
	/// </summary>
	public void OnClickCombineBanBing()
	{
		if(_consumeItem._count < 4)
		{
			Utils.Instance.ShowTip(Localization.Get("tip_not_enough_count"));
			return ;
		}

		if(BagControl.Instance.IsFull())
		{
			Utils.Instance.ShowTip(Localization.Get("tip_max_bag"));
			return;
		}
		
		switch(_consumeItem._type)
		{
		case ConsumeItem.ConsumeItemType.HanBingWeiLi:
		{
			// For example, a count of 9 becomes 5 and one HanBingJingHua is added to the bag.
			_consumeItem._count-=4;
			BagControl.Instance.RefreshCosumeItemCount(_consumeItem);
			BagControl.Instance.AddItem(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.HanBingJingHua));
			Utils.Instance.ShowTip(Localization.Get("tip_get_hanbing_jinghua"));
		}
			break;
		case ConsumeItem.ConsumeItemType.HanBingJingHua:
		{
			_consumeItem._count-=4;
			BagControl.Instance.RefreshCosumeItemCount(_consumeItem);
			BagControl.Instance.AddItem(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.HanBingJingCui));
			Utils.Instance.ShowTip(Localization.Get("tip_get_hanbing_jingcui"));
		}
			break;
		case ConsumeItem.ConsumeItemType.HanBingJingCui:
		{
			_consumeItem._count-=4;
			BagControl.Instance.RefreshCosumeItemCount(_consumeItem);
			BagControl.Instance.AddItem(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.HanBingZhiXin));
			Utils.Instance.ShowTip(Localization.Get("tip_get_hanbing_zhixin"));
		}
			break;
		}

		// The dialog closes when the stack is used up. Otherwise the label is refreshed so that
		// repeated clicks show the right count, for example 9 to 5 to 1, after which the
		// not-enough tip appears.
		if(_consumeItem._count == 0)
		{
			OnClickClose();
		}
		else
		{
			_count_info.text = Localization.Get("ui_consume_item_count")+_consumeItem._count;
		}
	}
}

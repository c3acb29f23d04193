/*
 * Keeps the persistent game state for the current save slot, plus the settings shared by all
 * slots, and reads and writes it through ObscuredPrefs. Keys saved with has_prefix true get the
 * prefix "slot_N_" from _slot_prefix, which Start builds from the stored slot index; keys saved
 * with has_prefix false are global. Start then calls LoadAllData, which rebuilds currencies,
 * heroes, bag, HuFu, pets and map flags and hands them to the other managers. After that, the Add,
 * Set and Save methods each change one value and write it back at once. Static members let slot
 * screens reach the same key helpers, and the ContextMenu methods grant items and currency from
 * the editor.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class DataControl : MonoBehaviour {

	/// <summary>
	/// Assigned in the constructor; methods here such as GetNextValidHeroPos and UnlockHero read
	/// the hero array through it.
	/// </summary>
	public static DataControl Instance; //单一实例

	public GameProgress _game_progress; //当前游戏进度（唤醒英魂、等待起床、找人）
	/// <summary>
	/// Holds the "slot_N_" prefix and is assigned only in Start. Until then it is null, and C#
	/// string concatenation treats null as empty, so prefixed keys used before Start resolve to the
	/// bare key names.
	/// </summary>
	private static string _slot_prefix;
	/// <summary>
	/// Currencies are held as ObscuredInt, so the values stay encoded in memory. They are cast to
	/// int for arithmetic and range checks in the Add methods.
	/// </summary>
	private ObscuredInt _gold;
	private ObscuredInt _diamond;
	private ObscuredInt _material;
	[HideInInspector]
	public ObscuredInt _rune_red;
	[HideInInspector]
	public ObscuredInt _rune_yellow;
	[HideInInspector]
	public ObscuredInt _rune_blue;
	public int _last_map_index; //最后进入地图
	/// <summary>
	/// Highest map index passed to SetLastMapIndex. It only grows there, and ClearAllMapState
	/// deletes its stored key.
	/// </summary>
	public int _reached_map_index;
	[HideInInspector]
	public ObscuredInt _runestone;

	public GameObject _ui_control; //UI控制
	/// <summary>
	/// Hero i in this array is the hero numbered i in keys such as "hero3_state" and
	/// "StoreBuy_Hero3". LoadAllData walks it in index order.
	/// </summary>
	public CharControl[] _heros; //英雄
	/// <summary>
	/// Current and best-ever counters, changed by AddGambleDiscountTime and SubGambleDiscountTime
	/// and stored per slot.
	/// </summary>
	private ObscuredInt _gamble_discount_time;
	private ObscuredInt _max_gamble_discount_time;
	public string _review_url_cn = "https://itunes.apple.com/app/apple-store/idYOUR_APP_ID?mt=8";
	public string _review_url_en = string.Empty;
	/// <summary>
	/// LoadHeroState checks saved levels against _maxLevel. LoadAllData raises both caps to 80/80
	/// when zhoumu is 1 and to 90/100 when it is 2 or more.
	/// </summary>
	public int _maxLevel = 70;
	public int _maxEquipLevel = 70;

	/// <summary>
	/// In-memory copies of per-slot id lists, filled by LoadMapState and LoadGiftCardState. Each
	/// change writes the whole list back as one string.
	/// </summary>
	private List<string> _chest_opened = new List<string>();
	private List<string> _door_opened = new List<string>();
	private List<string> _enemy_killed = new List<string>();
	private List<string> _giftcard_used = new List<string>();

	/// <summary>
	/// Sets the singleton as soon as the component object is constructed, earlier than Awake or
	/// Start.
	/// </summary>
	public DataControl()
	{
		Instance = this;
	}

	/// <summary>
	/// Editor shortcut. The 1,000,000,000 gold still passes through AddGold's 2,000,000,000 cap,
	/// and material gets 10,000,000 under its own cap.
	/// </summary>
	[ContextMenu("AddGold")]
	public void AddGold_1w()
	{
		AddGold(1000000000);
		AddMaterial(10000000);
	}

	[ContextMenu("AddDiamond")]
	public void AddDiamond_1w()
	{
		AddDiamond(4000);
	}

	[ContextMenu("AddRuneStone")]
	public void AddRuneStone_1w()
	{
		AddRuneStone(4000);
	}

	/// <summary>
	/// Adds 1000 of each of the three rune colours, with one write and one sound per colour.
	/// </summary>
	[ContextMenu("AddSkillRune")]
	public void AddSkillRune_1000()
	{
		AddSkillRune(RuneStone.RuneType.Red, 1000);
		AddSkillRune(RuneStone.RuneType.Yellow, 1000);
		AddSkillRune(RuneStone.RuneType.Blue, 1000);
	}

	[ContextMenu("ClearAllData")]
	public void ClearAllData()
	{
		// Removes every PlayerPrefs key: all slots, the global settings and the current slot
		// index, not just the current slot.
		PlayerPrefs.DeleteAll();
	}

	[ContextMenu("ClearHeroState")]
	public void ClearHeroState()
	{
		// Deletes only the "_level" JSON of heroes 0 to 19 in the current slot. On the next load,
		// an unlocked hero with no level key gets default HP, MP and EP and is saved again.
		for(int i = 0; i < 20; i++)
		{
			DataControl.DeleteKey("hero" + i + "_level", true);
		}
	}

	[ContextMenu("ClearGambleDiscount")]
	public void ClearGambleDiscount()
	{
		// Resets both counters in memory and in storage. The ObscuredInt fields are cast to int
		// for WriteInt.
		_gamble_discount_time = 0;
		_max_gamble_discount_time = 0;
		DataControl.WriteInt("gamble_discount_time", (int)_gamble_discount_time, true);
		DataControl.WriteInt("max_gamble_discount_time", (int)_max_gamble_discount_time, true);
	}

	[ContextMenu("GetBread")]
	public void GetBread()
	{
		AddBread(1000);
	}

	[ContextMenu("GetExpBook")]
	public void GetExpBook()
	{
		AddExpBook(1000);
	}

	[ContextMenu("Get12345StarEquip")]
	public void Get12345StarEquip()
	{
		if (DataControl.Instance != null && BagControl.Instance != null) {
			// Adds 120 items. Random.Range with int bounds excludes the upper bound, so stars run
			// from 1 to 5, and the level is the highest among all heroes.
			for (int i = 0; i < 120; i++) {
				BagControl.Instance.AddItem(EquipmentGenerator.Instance.GeneratorWithStar(DataControl.Instance.GetHeroMaxLevel(), UnityEngine.Random.Range (1, 6), false), -1, false);
			}
		}
	}

	[ContextMenu("Get5StarEquip")]
	public void Get5StarEquip()
	{
		if (DataControl.Instance != null && BagControl.Instance != null) {
			for (int i = 0; i < 120; i++) {
				BagControl.Instance.AddItem(EquipmentGenerator.Instance.GeneratorWithStar(DataControl.Instance.GetHeroMaxLevel(), 5, false), -1, false);
			}
		}
	}

	[ContextMenu("Get6StarEquip")]
	public void Get6StarEquip()
	{
		if (DataControl.Instance != null && BagControl.Instance != null) {
			for (int i = 0; i < 120; i++) {
				BagControl.Instance.AddItem(EquipmentGenerator.Instance.GeneratorWithStar(DataControl.Instance.GetHeroMaxLevel(), 6, false), -1, false);
			}
		}
	}

	[ContextMenu("Get6StarEquipEnhance")]
	public void Get6StarEquipEnhance()
	{
		if (DataControl.Instance != null && BagControl.Instance != null) {
			// Adds the equipment with id 19 and then ids 2001 to 2016, 17 items in all.
			BagControl.Instance.AddItem(EquipmentGenerator.Instance.GeneratorFixedEquipmentById(19, DataControl.Instance.GetHeroMaxLevel(), true), -1, false);
			for (int i = 2001; i <= 2016; i++) {
				BagControl.Instance.AddItem(EquipmentGenerator.Instance.GeneratorFixedEquipmentById(i, DataControl.Instance.GetHeroMaxLevel(), true), -1, false);
			}
		}
	}

	[ContextMenu("Get7StarEquip")]
	public void Get7StarEquip()
	{
		if (DataControl.Instance != null && BagControl.Instance != null) {
			// Ids 100111 to 100114 use _maxEquipLevel instead of a hero level. Any id the
			// generator returns null for is skipped.
			for (int i = 100111; i <= 100114; i++) {
				Equipment eq = EquipmentGenerator.Instance.GeneratorFixedEquipmentById(i, DataControl.Instance._maxEquipLevel, true);
				if (eq != null) {
					BagControl.Instance.AddItem(eq, -1, false);
				}
			}
		}
	}

	[ContextMenu("GetAllHufu")]
	public void GetAllHufu()
	{
		HuFuManager.Instance.GetAllHufuForTest();
	}

	[ContextMenu("GetAllConsumeItem")]
	public void GetAllConsumeItem()
	{
		// Drops one item of each consume type cast from 0 to 17 at the map origin.
		for(int i = 0; i < 18; i++) {
			MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType((ConsumeItem.ConsumeItemType)i), Vector3.zero);
		}
	}

	[ContextMenu("GetHanBingZhiXin")]
	public void GetHanBingZhiXin()
	{
		// Eight rounds of the four HanBing items, 32 drops.
		for(int i = 0; i < 8; i++) {
			MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.HanBingWeiLi), Vector3.zero);
			MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.HanBingJingHua), Vector3.zero);
			MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.HanBingJingCui), Vector3.zero);
			MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.HanBingZhiXin), Vector3.zero);
		}
	}

	[ContextMenu("GetHonglianChest")]
	public void GetHonglianChest()
	{
		// The inclusive loop drops 17 HongLian chests, each with _count set to the loop index 0 to
		// 16.
		for(int j = 0; j <= 16; j++){
			ConsumeItem item = ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.HongLianChest);
			item._count = j;
			MapControl.Instance.DropItemToMap(item, Vector3.zero);
		}
	}

	[ContextMenu("GetBattleChest")]
	public void GetBattleChest()
	{
		// Six rounds of four chest colours make 24 drops, and the chests in one round share _count
		// = j.
		for(int j = 0; j <= 5; j++){
			ConsumeItem chestBlue = ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.BattleChestBlue);
			chestBlue._count = j;
			MapControl.Instance.DropItemToMap(chestBlue, Vector3.zero);
			ConsumeItem chestPurple = ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.BattleChestPurple);
			chestPurple._count = j;
			MapControl.Instance.DropItemToMap(chestPurple, Vector3.zero);
			ConsumeItem chestGreen = ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.BattleChestGreen);
			chestGreen._count = j;
			MapControl.Instance.DropItemToMap(chestGreen, Vector3.zero);
			ConsumeItem chestYellow = ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.BattleChestYellow);
			chestYellow._count = j;
			MapControl.Instance.DropItemToMap(chestYellow, Vector3.zero);
		}
	}

	[ContextMenu("GetDaKongQi")]
	public void GetDaKongQi()
	{
		// The inclusive loop drops 51 items.
		for(int j = 0; j <= 50; j++){
			ConsumeItem item = ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.DaKongQi);
			MapControl.Instance.DropItemToMap(item, Vector3.zero);
		}
	}

	[ContextMenu("GetAllGem")]
	public void GetAllGem()
	{
		// 50 passes over types 200 to 219 make 1000 drops.
		for (int j = 0; j < 50; j++) {
			for (int i = 200; i <= 219; i++) {
				MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType((ConsumeItem.ConsumeItemType)i), Vector3.zero);
			}
		}
	}

	[ContextMenu("GetRandomPet")]
	public void GetRandomPet()
	{
		for (int i = 0; i < 10; i++) {
			// Range(1, 4) yields 1, 2 or 3 as the argument to Pet.GeneratePet.
			MapControl.Instance.DropPetToMap(Pet.GeneratePet(UnityEngine.Random.Range(1, 4)), Vector3.zero, true);
		}
	}

	[ContextMenu("SellAllEquip")]
	public void SellAllEquip()
	{
		// Calls OnClickSellAll with each value from 1 to 7.
		for (int i = 1; i < 8; i++) {
			BagControl.Instance.OnClickSellAll(i);
		}
	}

	// Use this for initialization
	void Start () {
		// The slot prefix has to exist before LoadAllData, because nearly every read there is
		// prefixed. The language is set first so tips shown while loading use it.
		Localization.language = "Chinese";
		// SetCurSaveSlot later does not change this prefix; only a new run of Start rebuilds it.
		_slot_prefix = "slot_" + GetCurSaveSlot() + "_";
		LoadAllData();
	}

	/// <summary>
	/// All six key helpers share one rule. With has_prefix true the current slot prefix goes in
	/// front of the key; otherwise the key is used as given. The second form addresses global keys
	/// and keys that already carry an explicit "slot_N_" prefix.
	/// </summary>
	private static string ReadString(string key, string default_value = "", bool has_prefix = true)
	{
		return ObscuredPrefs.GetString(((has_prefix) ? _slot_prefix : string.Empty) + key, default_value);
	}

	private static void WriteString(string key, string value, bool has_prefix = true)
	{
		ObscuredPrefs.SetString(((has_prefix) ? _slot_prefix : string.Empty) + key, value);
	}

	private static int ReadInt(string key, int default_value, bool has_prefix = true)
	{
		return ObscuredPrefs.GetInt(((has_prefix) ? _slot_prefix : string.Empty) + key, default_value);
	}

	private static void WriteInt(string key, int value, bool has_prefix = true)
	{
		ObscuredPrefs.SetInt(((has_prefix) ? _slot_prefix : string.Empty) + key, value);
	}

	private static void DeleteKey(string key, bool has_prefix = true)
	{
		ObscuredPrefs.DeleteKey(((has_prefix) ? _slot_prefix : string.Empty) + key);
	}

	private static bool HasKey(string key, bool has_prefix = true)
	{
		return ObscuredPrefs.HasKey(((has_prefix) ? _slot_prefix : string.Empty) + key);
	}

	public void LoadAllData()
	{
		// Default values apply when a key is missing, so a fresh slot starts at map 0 with 200
		// gold and zero of every other currency.
		_reached_map_index = ReadInt("reached_map_index", 0, true);
		// Zhoumu is read before any hero loads because LoadHeroState compares levels to _maxLevel.
		// For example, zhoumu 2 gives caps 90 and 100, zhoumu 1 gives 80 and 80, and zhoumu 0
		// leaves the field values as they are.
		if(GetZhoumu() > 1)
		{
			_maxLevel = 90;
			_maxEquipLevel = 100;
		}else if(GetZhoumu() > 0)
		{
			_maxLevel = 80;
			_maxEquipLevel = 80;
		}
		_game_progress = (GameProgress)ReadInt("game_progress", 0, true);
		print ("progress:" + _game_progress);
		_gold = ReadInt("gold", 200, true);
		// Diamond is a global key, so every slot shares one balance.
		_diamond = ReadInt("diamond", 0, false);
		_material = ReadInt("material", 0, true);
		_rune_red = ReadInt("rune_red", 0, true);
		_rune_yellow = ReadInt("rune_yellow", 0, true);
		_rune_blue = ReadInt("rune_blue", 0, true);
		_last_map_index = ReadInt("last_map_index", 0, true);
		_runestone = ReadInt("runestone", 0, true);
		// A balance of 580,000 or more writes 1 to the global "cheat" key.
		if((int)_diamond >= 580000)
		{
			WriteInt("cheat", 1, false);
		}
		_gamble_discount_time = ReadInt("gamble_discount_time", 0, true);
		_max_gamble_discount_time = ReadInt("max_gamble_discount_time", 0, true);
		// SendMessage calls the named method on the UI object's components. The cast unwraps the
		// ObscuredInt so the receiver gets a plain int.
		_ui_control.SendMessage("SetGold", (int)_gold);
		_ui_control.SendMessage("SetDiamond", (int)_diamond);
		_ui_control.SendMessage("SetMaterial", (int)_material);
		// Every hero is loaded before the purchase loop. This lets UnlockHero see real unlock
		// flags, the levels GetHeroAvgLevel averages and the positions GetNextValidHeroPos checks.
		for(int i = 0; i < _heros.Length; i++)
		{
			LoadHeroState(i);
		}

		for(int i = 0; i < _heros.Length; i++)
		{
			// StoreBuy flags are global keys. A hero that UnlockHero marked in one slot is
			// therefore unlocked again in any slot that loads with that hero still locked.
			if(ReadInt("StoreBuy_Hero" + i, 0, false) == 1 && _heros[i]._charState._unlocked == false)
			{
				UnlockHero(i);
			}
		}

		// These loaders fill BagControl, HuFuManager and PetManager from the current slot and the
		// global pet key.
		LoadBag();
		LoadHuFu();
		LoadPet();

		LoadMapState();

		LoadGiftCardState();

		LoadHuFuBag();
		// Runs only after every hero is set up, because it inspects positions, unlock flags and
		// IsDead.
		CheckTeamDead();
		TeamInfoControl.Instance.SetHeroAwakenUnlocked(IsUnlockHeroAwaken());
	}

	public void CheckTeamDead()
	{
		// The team counts as dead unless at least one hero is placed (position 0 or more),
		// unlocked and alive. An empty hero array also counts as dead.
		bool bDead = true;
		foreach(CharControl heroControl in _heros)
		{
			if(heroControl._charState._position >= 0 && heroControl._charState._unlocked && 
				!heroControl.IsDead())
			{
				bDead = false;
				break;
			}
		}
		if(bDead)
		{
			// -1 marks an unset map index. It is filled from storage so later code has a valid map
			// when the end dialog opens.
			if(MapControl.Instance._cur_map_index == -1)
			{
				MapControl.Instance._cur_map_index = GetCurMapIndex();
			}

			// HongLian and HanBing maps end the run with their own screens; every other map type
			// shows the normal dead dialog.
			if(GetCurrentMapType() == eMapType.HongLian)
			{
				UIControl.Instance.HongLianOver(false);
			}else if(GetCurrentMapType() == eMapType.HanBing)
			{
				UIControl.Instance.HanBingOver();
			}else
			{
				UIControl.Instance.ShowDeadDlg();
			}
		}
	}

	public int GetZhoumu()
	{
		// A TestBed value of 0 or more overrides the saved zhoumu; a negative value means storage
		// is used.
		if(TestBed.Instance._debug_zhoumu >= 0)
		{
			return TestBed.Instance._debug_zhoumu;
		}
		return ReadInt("zhoumu", 0, true);
	}

	public static int GetZhoumu(int index)
	{
		// Reads any slot's zhoumu by building the full key, so index 2 reads "slot_2_zhoumu"
		// whichever slot is current.
		return ReadInt("slot_" + index + "_zhoumu", 0, false);
	}

	public void SaveZhoumu(int zhoumu)
	{
		WriteInt("zhoumu", zhoumu);
	}

	public void SaveGameProgress(GameProgress progress)
	{
		_game_progress = progress;
		WriteInt("game_progress", (int)_game_progress);
	}

	public bool IsDropedByEnemyIndex(string index)
	{
		// Per-slot flag keyed by the enemy index string. 1 means the drop already happened, and a
		// missing key reads as 0.
		return (ReadInt("droped" + index, 0) == 1);
	}

	public void SetDropedByEnemyIndex(string index)
	{
		WriteInt("droped" + index, 1);
	}

	public bool GetMapItemState(string index)
	{
		// Returns true when the id appears in any of the three cached lists, so chest, door and
		// enemy ids share one lookup.
		if(_chest_opened.Contains(index))
		{
			return true;
		}
		if(_door_opened.Contains(index))
		{
			return true;
		}
		if(_enemy_killed.Contains(index))
		{
			return true;
		}
		return false;
	}

	private void LoadMapState()
	{
		// Each list is stored as one string and decoded by Utils.StringToList. A missing key reads
		// as the empty default.
		string chest_arr_str = ReadString("chest_opened");
		_chest_opened = Utils.StringToList(chest_arr_str);

		string door_arr_str = ReadString("door_opened");
		_door_opened = Utils.StringToList(door_arr_str);

		string enemy_arr_str = ReadString("enemy_killed");
		_enemy_killed = Utils.StringToList(enemy_arr_str);
	}

	public bool IsEnemyDead(string enemy_index)
	{
		// Reads the stored list instead of _enemy_killed. The two agree because SaveEnemyState and
		// the clear methods write the list after every change.
		string enemy_arr_str = ReadString("enemy_killed");
		List<string> enemy_arr = Utils.StringToList(enemy_arr_str);
		return ( enemy_arr.Contains(enemy_index) );
	}

	public void ClearAllMapState()
	{
		// Builds the current slot prefix by hand and passes has_prefix false, which reaches the
		// same keys as the prefixed form. Door state, _door_opened and the _reached_map_index
		// field are not changed here.
		string key_prefix = "slot_" + GetCurSaveSlot() + "_";
		DeleteKey(key_prefix + "chest_opened", false);
		DeleteKey(key_prefix + "enemy_killed", false);
		DeleteKey(key_prefix + "reached_map_index", false);
		_chest_opened.Clear();
		_enemy_killed.Clear();
	}

	public void ClearHongLianEnemyState()
	{
		// After Remove, the next element shifts into index i, so i is decremented to examine that
		// element on the next pass.
		for(int i = 0; i < _enemy_killed.Count; i++)
		{
			string itemid = _enemy_killed[i];
			// Matches ids whose last three characters are "_hl". The length check keeps Substring
			// in range for shorter ids.
			if(itemid != null && itemid.Length >= 3 && itemid.Substring(itemid.Length - 3, 3) == "_hl")
			{
				_enemy_killed.Remove(itemid);
				i--;
			}
		}

		// The filtered list replaces the stored one in a single write.
		WriteString("enemy_killed", Utils.ListToString(_enemy_killed));
	}

	public void ClearHongLianRewardState()
	{
		// Sets the reward level to 0, which differs from the default of 1 that
		// GetHongLianRewardLevel returns for a missing key.
		SetHongLianRewardLevel(0);
		SetHongLianRewardProgress(0);
	}

	public void ClearHanBingEnemyState()
	{
		for(int i = 0; i < _enemy_killed.Count; i++)
		{
			string itemid = _enemy_killed[i];
			// Same removal pass as ClearHongLianEnemyState, for ids ending in "_hb".
			if(itemid != null && itemid.Length >= 3 && itemid.Substring(itemid.Length - 3, 3) == "_hb")
			{
				_enemy_killed.Remove(itemid);
				i--;
			}
		}

		WriteString("enemy_killed", Utils.ListToString(_enemy_killed));
	}

	public void ClearMapState(bool clearDoor, int level)
	{
		for(int i = 0; i < _chest_opened.Count; i++)
		{
			string itemid = _chest_opened[i];
			if(itemid != null && itemid.Length >= 3)
			{
				// The second '_'-separated part of the id is read as a level. For an id such as
				// "c_5_2", arr[1] is "5", so the id is removed when level is 5, and i is stepped
				// back as in the other removal loops.
				string[] arr = itemid.Split('_');
				string enemy_level = arr[1];
				if(!string.IsNullOrEmpty(enemy_level) && int.Parse(enemy_level) == level)
				{
					_chest_opened.Remove(itemid);
					i--;
				}
			}
		}
		WriteString("chest_opened", Utils.ListToString(_chest_opened));

		// Killed enemies are filtered by the same level rule and written back. Door state is not
		// touched here.
		for(int i = 0; i < _enemy_killed.Count; i++)
		{
			string itemid = _enemy_killed[i];
			if(itemid != null && itemid.Length >= 3)
			{
				string[] arr = itemid.Split('_');
				string enemy_level = arr[1];
				if(!string.IsNullOrEmpty(enemy_level) && int.Parse(enemy_level) == level)
				{
					_enemy_killed.Remove(itemid);
					i--;
				}
			}
		}
		WriteString("enemy_killed", Utils.ListToString(_enemy_killed));
	}

	public void SaveChestState(string index)
	{
		// An id is added only when absent, which keeps the list free of duplicates; the whole list
		// is rewritten on each call.
		if(!_chest_opened.Contains(index))
		{
			_chest_opened.Add(index);
		}
		WriteString("chest_opened", Utils.ListToString(_chest_opened));
	}

	public void SaveEnemyState(string index)
	{
		if(!_enemy_killed.Contains(index))
		{
			_enemy_killed.Add(index);
		}
		WriteString("enemy_killed", Utils.ListToString(_enemy_killed));
	}

	private void LoadGiftCardState()
	{
		string gift_card_str = ReadString("giftcard_used");
		_giftcard_used = Utils.StringToList(gift_card_str);
	}

	public bool IsGiftCardUsed(string subcode)
	{
		if(_giftcard_used.Contains(subcode))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Follows the same add-once and rewrite rule as SaveChestState, for the per-slot list of used
	/// gift card subcodes.
	/// </summary>
	public void SaveGiftCardState(string subcode)
	{
		if(!_giftcard_used.Contains(subcode))
		{
			_giftcard_used.Add(subcode);
		}
		WriteString("giftcard_used", Utils.ListToString(_giftcard_used));
	}

	/// <summary>
	/// 护符袋相关
	/// </summary>
	private void LoadHuFuBag()
	{
		// The state key holds a list of bag position ids. Each listed id has its own
		// "hufubag_item" key holding one JSON object.
		string bagstate = ReadString("hufubag_state");
		List<string> pos_arr = Utils.StringToList(bagstate);
		foreach(string id in pos_arr)
		{
			if(id == string.Empty)
			{
				continue;
			}
			string str = ReadString("hufubag_item" + id, string.Empty);
			JSONObject jsonItem = new JSONObject(str);
			// Entries without hufu_index, or with a negative index, are skipped. add_value
			// defaults to 0 and star defaults to 1.
			if(jsonItem.HasField("hufu_index"))
			{
				int index = (int)(jsonItem["hufu_index"].n);
				if(index >= 0)
				{
					int add_value = 0;
					if(jsonItem.HasField("hufu_add_value"))
					{
						add_value = (int)(jsonItem["hufu_add_value"].n);
					}
					int star = 1;
					if(jsonItem.HasField("hufu_star"))
					{
						star = (int)(jsonItem["hufu_star"].n);
					}
					bool add = true;
					// The id string is parsed back into the bag position the HuFu is placed at.
					HuFuManager.Instance.AddHuFu(HuFu.Load(index, add_value, star), 0f, int.Parse(id), out add, false, false);
				}
			}
		}
	}

	public void SaveHuFuBag(string pos, HuFu hufu)
	{
		// A null HuFu empties the position: its id leaves the list and its item key is deleted.
		// Otherwise the id is added once and the item JSON is overwritten.
		string bagstate = ReadString("hufubag_state", string.Empty);
		List<string> pos_arr = Utils.StringToList(bagstate);
		if(hufu == null)
		{
			if(pos_arr.Contains(pos))
			{
				pos_arr.Remove(pos);
			}
			if(HasKey("hufubag_item" + pos))
			{
				DeleteKey("hufubag_item" + pos);
			}
			WriteString("hufubag_state", Utils.ListToString(pos_arr));
		}else
		{
			if(!pos_arr.Contains(pos))
			{
				pos_arr.Add(pos);
			}
			WriteString("hufubag_state", Utils.ListToString(pos_arr));
			WriteString("hufubag_item" + pos, HuFu.Save(hufu).ToString());
		}
	}

	/// <summary>
	/// 背包相关
	/// </summary>
	private void LoadBag()
	{
		//背包
		string bagstate = ReadString("bag_state");
		List<string> pos_arr = Utils.StringToList(bagstate);
		// When StringToList yields no entries, the bag is treated as new and seeded with a
		// generated pike and staff. Otherwise each listed position is rebuilt from its own key.
		if(pos_arr.Count > 0)
		{
			foreach(string id in pos_arr)
			{
				if(id == string.Empty)
				{
					continue;
				}
				string str = ReadString("bag_item" + id, string.Empty);
				JSONObject jsonItem = new JSONObject(str);
				// itemtype defaults to 1 for entries without the field. 1 loads equipment, 2 loads
				// a consume item, and any other value skips the entry.
				int itemtype = 1;
				if(jsonItem.HasField("itemtype"))
				{
					itemtype = (int)jsonItem["itemtype"].n;
				}
				ItemBase item = null;
				if(itemtype == 1)
				{
					item = EquipmentGenerator.Instance.LoadEquipment(jsonItem);
				}else if(itemtype == 2)
				{
					item = ConsumeItemGenerator.GetInstance().Load(jsonItem);
				}else
				{
					continue;
				}
				// Each item goes back to the position parsed from its id string.
				BagControl.Instance.AddItem(item, int.Parse(id), true);
			}
		}else
		{
			BagControl.Instance.AddItem(EquipmentGenerator.Instance.GeneratorWithTypeStar(1, 2, Equipment.EquipmentType.Weapon_Pike, false), -1, false);
			BagControl.Instance.AddItem(EquipmentGenerator.Instance.GeneratorWithTypeStar(1, 2, Equipment.EquipmentType.Weapon_Staff, false), -1, false);
		}
	}

	public void SaveBag(string pos, ItemBase itemBase)
	{
		// Uses the same index-list scheme as SaveHuFuBag: null removes the position and its item
		// key, otherwise the position is listed once and the item JSON is rewritten.
		string bagstate = ReadString("bag_state", string.Empty);
		List<string> pos_arr = Utils.StringToList(bagstate);
		if(itemBase == null)
		{
			if(pos_arr.Contains(pos))
			{
				pos_arr.Remove(pos);
			}
			if(HasKey("bag_item" + pos))
			{
				DeleteKey("bag_item" + pos);
			}
			WriteString("bag_state", Utils.ListToString(pos_arr));
		}else
		{
			if(!pos_arr.Contains(pos))
			{
				pos_arr.Add(pos);
			}
			WriteString("bag_state", Utils.ListToString(pos_arr));
			// The runtime type picks the serializer, matching the two loaders LoadBag chooses
			// between.
			if(itemBase is Equipment)
			{
				WriteString("bag_item" + pos, EquipmentGenerator.Instance.SaveEquipment(itemBase as Equipment, true).ToString());
			}else if(itemBase is ConsumeItem)
			{
				WriteString("bag_item" + pos, ConsumeItemGenerator.GetInstance().Save(itemBase as ConsumeItem, true).ToString());
			}
		}
	}

	/// <summary>
	/// 宠物相关
	/// </summary>
	public void LoadPet()
	{
		//宠物
		List<Pet> pets = new List<Pet>();
		// Pets are stored under a global key, so all slots share one pet list and one current pet
		// index.
		string petState = ReadString("pet_state", string.Empty, false);
		if(petState != string.Empty)
		{
			JSONObject state = new JSONObject(petState);
			// The stored layout is an object whose "pets" field is an array of Pet.SavePet
			// results.
			JSONObject arrPets = state["pets"];
			if(arrPets.Count > 0)
			{
				for(int i = 0; i < arrPets.Count; i++)
				{
					JSONObject petObj = arrPets[i];
					Pet pet = Pet.LoadPet(petObj);
					pets.Add(pet);
				}
			}
		}
		// SetPet is called even with an empty list, so the manager is reset when nothing is
		// stored.
		PetManager.Instance.SetPet(pets);
		int cur_petindex = ReadInt("cur_pet_index", -1, false);
		// The saved index is applied only if it points inside the loaded list. -1, the missing-key
		// default, applies no current pet here.
		if(cur_petindex >= 0 && cur_petindex < pets.Count)
		{
			PetManager.Instance.SetCurPet(cur_petindex, false);
		}
	}

	public void SavePet(List<Pet> pets, int cur_pet)
	{
		// Builds the exact layout LoadPet reads back, then stores the current index beside it as
		// another global key.
		JSONObject jsonState = new JSONObject();
		JSONObject petsObject = new JSONObject(JSONObject.Type.ARRAY);
		foreach(Pet pet in pets)
		{
			JSONObject petObject = Pet.SavePet(pet);
			petsObject.Add(petObject);
		}
		jsonState.AddField("pets", petsObject);
		WriteString("pet_state", jsonState.ToString(), false);

		WriteInt("cur_pet_index", cur_pet, false);
	}

	/// <summary>
	/// 守护相关
	/// </summary>
	public void SaveGuard(JSONObject guardJson, string index)
	{

	}

	public void LoadGuards()
	{

	}

	public eMapType GetCurrentMapType()
	{
		// Stored as an int per slot; a missing key gives enum value 0.
		return (eMapType)ReadInt("current_map_type", 0);
	}

	public void SetCurrentMapType(eMapType type)
	{
		WriteInt("current_map_type", (int)type);
	}

	public int GetGoldEnemyKilledCount()
	{
		return ReadInt("gold_killed_count", 0, false);
	}

	public void AddGoldEnemyKilledCount(int count)
	{
		// Read, add and write on a global counter, with no bounds check.
		int cnt = ReadInt("gold_killed_count", 0, false);
		cnt += count;
		WriteInt("gold_killed_count", cnt, false);
	}

	public int GetMohunCount()
	{
		return ReadInt("mohun_count", 0, false);
	}

	public bool AddMohun(int count)
	{
		// Negative counts spend. A result below zero shows a tip and returns false without
		// writing: with 3 mohun and count -5 the result is -2, so nothing changes.
		int myCount = ReadInt("mohun_count", 0, false);
		if(myCount + count < 0)
		{
			Utils.Instance.ShowTip(Localization.Get("tip_no_mohun"));
			return false;
		}
		myCount += count;
		WriteInt("mohun_count", myCount, false);
		return true;
	}

	public int GetBreadCount()
	{
		return ReadInt("bread_count", 0, false);
	}

	public bool AddBread(int count)
	{
		// Same rule as AddMohun. Bread is a global count shared by all slots.
		int myCount = ReadInt("bread_count", 0, false);
		if(myCount + count < 0)
		{
			Utils.Instance.ShowTip(Localization.Get("tip_no_bread"));
			return false;
		}
		myCount += count;
		WriteInt("bread_count", myCount, false);
		return true;
	}

	public int GetExpBookCount()
	{
		return ReadInt("exp_book_count", 0);
	}

	public bool AddExpBook(int count)
	{
		// Unlike mohun and bread, exp books are counted per slot.
		int myCount = ReadInt("exp_book_count", 0);
		if(myCount + count < 0)
		{
			Utils.Instance.ShowTip(Localization.Get("tip_no_expbook"));
			return false;
		}
		myCount += count;
		WriteInt("exp_book_count", myCount);
		return true;
	}

	/// <summary>
	/// 护符相关
	/// </summary>
	public void LoadHuFu()
	{
		// One JSON object covers every HuFu slot, with fields "hufuN_state", "hufuN_add_value" and
		// "hufuN_star" for each index N.
		string hufuState = ReadString("hufu_state", string.Empty, true);
		if(hufuState != string.Empty)
		{
			JSONObject state = new JSONObject(hufuState);
			for(int i = 0; i < HuFuManager.Instance._hufu_states.Length; i++)
			{
				if(state.HasField("hufu" + i + "_state"))
				{
					// State codes match SaveHuFuAsyc: 0 or more is the HuFu type in an unlocked
					// slot, -100 is a locked slot and -1 is an unlocked empty slot. Other values
					// and missing fields leave the slot as the manager has it.
					int type = (int)(state["hufu" + i + "_state"].n);
					if(type >= 0)
					{
						HuFuManager.Instance.SetHuFuUnlocked(i, true);
						int add_value = 0;
						if(state.HasField("hufu" + i + "_add_value"))
						{
							add_value = (int)(state["hufu" + i + "_add_value"].n);
						}
						int star = 1;
						if(state.HasField("hufu" + i + "_star"))
						{
							star = (int)(state["hufu" + i + "_star"].n);
						}
						bool tip_add = true;
						HuFuManager.Instance.AddHuFu(HuFu.Load(type, add_value, star), 0f, i, out tip_add, true, true);
					}else if(type == -100)
					{
						HuFuManager.Instance.SetHuFuUnlocked(i, false);
					}else if(type == -1)
					{
						HuFuManager.Instance.SetHuFuUnlocked(i, true);
					}
				}
			}
		}
		
		// Runs whether or not any state was stored.
		HuFuManager.Instance.RefreshHuFuState();
	}

	public void SaveHuFu(float delay = 0f)
	{
		// StartCoroutine runs the body up to its first yield at once, so with delay 0 the write
		// happens inside this call. With a delay, the state is captured when the wait ends.
		StartCoroutine(SaveHuFuAsyc(delay));
	}

	private IEnumerator SaveHuFuAsyc(float delay)
	{
		if(delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}
		
		JSONObject hufuJson = new JSONObject();
		for(int i = 0; i < HuFuManager.Instance._hufu_states.Length; i++)
		{
			// Lock is checked before contents, so a locked slot saves as -100 even if it holds a
			// HuFu.
			if(HuFuManager.Instance._hufu_states[i]._locked)
			{
				hufuJson.AddField("hufu" + i + "_state", -100);
			}else if(HuFuManager.Instance._hufu_states[i].GetHuFu() == null)
			{
				hufuJson.AddField("hufu" + i + "_state", -1);
			}else
			{
				// Writes the three fields LoadHuFu reads back for a filled slot, casting type and
				// add value to int.
				hufuJson.AddField("hufu" + i + "_state", (int)HuFuManager.Instance._hufu_states[i].GetHuFu()._type);
				hufuJson.AddField("hufu" + i + "_add_value", (int)HuFuManager.Instance._hufu_states[i].GetHuFu()._add_value);
				hufuJson.AddField("hufu" + i + "_star", HuFuManager.Instance._hufu_states[i].GetHuFu()._star);
			}
		}
		
		WriteString("hufu_state", hufuJson.ToString());
	}

	public int GetNextValidHeroPos()
	{
		// Eight formation slots. Each hero with position 0 or more marks its slot as taken.
		bool[] place_valid = new bool[8]{
			true, true, true, 
			true, true, true, 
			true, true,
		};
		int heroCount = 0;
		foreach(CharControl control in Instance._heros)
		{
			if(control._charState._position >= 0)
			{
				place_valid[control._charState._position] = false;
				heroCount++;
			}
		}
		// At most five heroes are placed. With five or more placed this returns -1; otherwise it
		// returns the lowest free slot, so positions 0, 1 and 5 taken gives 2.
		if(heroCount < 5)
		{
			for(int i = 0; i < place_valid.Length; i++)
			{
				if(place_valid[i])
				{
					return i;
				}
			}
		}
		
		return -1;
	}

	public void UnlockHero(int i)
	{
		CharState state = Instance._heros[i]._charState;
		// Unlocking an already unlocked hero does nothing.
		if (state._unlocked == true)
			return;
		
		// The average is taken before this hero counts as unlocked and is capped at 30, with level
		// minus one as skill points. An average of 42 gives level 30 and 29 points.
		state._level = GetHeroAvgLevel();
		state._level = Mathf.Min(30, (int)state._level);
		state._skill_point = (int)state._level - 1;
		state._unlocked = true;
		// The position may be -1 when five heroes are already placed.
		state._position = GetNextValidHeroPos();
		
		_heros[i].SetupState(state);
		_heros[i].InitStateWhenUnlock();
		// Saves both the level and state JSON so the unlock survives a reload.
		SaveHeroState(i, false);
		Utils.Instance.ShowTip(string.Format(Localization.Get("hero_join"), new object[]{_heros[i].GetName()}));
		UIControl.Instance.SetupHeroState();
		// Heroes 4 and 6 and up also get the global StoreBuy flag that LoadAllData checks.
		if(i == 4 || i > 5)
		{
			WriteInt("StoreBuy_Hero" + i, 1, false);
		}
	}

	private void LoadHeroState(int i)
	{
		// Set when no level data is loaded. If the hero ends up unlocked, the end of the method
		// gives full HP and MP, 100 EP, and saves.
		bool bNotUnlockedAndSetDefault = false;
		string charstate = "hero" + i;
		CharState state = _heros[i]._charState;
		// Starts locked so a hero with no saved state stays locked, except hero 1 below.
		state._unlocked = false;
		if(HasKey("hero" + i + "_state"))
		{
			string attr = ReadString(charstate + "_state", string.Empty);
			JSONObject stateObject = new JSONObject(attr);
			if(stateObject.HasField("unlocked"))
			{
				state._unlocked = ((int)stateObject["unlocked"].n == 1 ? true : false);
			}
			if(stateObject.HasField("state"))
			{
				state._state = (int)stateObject["state"].n;
			}
			if(stateObject.HasField("jijiastate"))
			{
				state._jijiaState = (int)stateObject["jijiastate"].n;
			}
			if(stateObject.HasField("position"))
			{
				state._position = (int)stateObject["position"].n;
			}
			if(stateObject.HasField("isdead") && ((bool)(stateObject["isdead"].b)) == true)
			{
				_heros[i].SetDead(false);
			}
			
			// Skill and rune counts come from the hero's existing skill states. Saved fields
			// beyond those counts are ignored, and missing fields keep their current values.
			for(int j = 0; j < _heros[i]._charState._skillStates.Count; j++)
			{
				if(stateObject.HasField("skill" + j + "level"))
				{
					_heros[i]._charState._skillStates[j]._level = (int)stateObject["skill" + j + "level"].n;
				}
				
				if(stateObject.HasField("skill" + j + "currentrune"))
				{
					_heros[i]._charState._skillStates[j]._currentRuneStone = (RuneStone.RuneType)stateObject["skill" + j + "currentrune"].n;
				}
				
				for(int k = 0; k < _heros[i]._charState._skillStates[j]._runeStones.Count; k++)
				{
					if(stateObject.HasField("skill" + j + "rune" + k + "level"))
					{
						_heros[i]._charState._skillStates[j]._runeStones[k]._level = (int)stateObject["skill" + j + "rune" + k + "level"].n;
					}
					if(stateObject.HasField("skill" + j + "rune" + k + "type"))
					{
						_heros[i]._charState._skillStates[j]._runeStones[k]._type = (RuneStone.RuneType)stateObject["skill" + j + "rune" + k + "type"].n;
					}
				}
			}
			if(stateObject.HasField("autobattle"))
			{
				_heros[i]._skillTree.SetAutoBattleSetting(stateObject["autobattle"].str);
			}
		}
		// Level data is read only for unlocked heroes. A locked hero, or an unlocked one without a
		// "_level" key, takes the default branch.
		if(state._unlocked && HasKey(charstate + "_level"))
		{
			string attr = ReadString(charstate + "_level", string.Empty);
			JSONObject stateObject = new JSONObject(attr);

			if(stateObject.HasField("level"))
			{
				state._level = (int)stateObject["level"].n;
			}
			if(stateObject.HasField("exp"))
			{
				state._exp = (int)stateObject["exp"].n;
			}
			if(stateObject.HasField("skillpoint"))
			{
				state._skill_point = (int)stateObject["skillpoint"].n;
			}
			if(stateObject.HasField("resetsp_time"))
			{
				state._reset_skill_point_time = (int)stateObject["resetsp_time"].n;
			}

			if(stateObject.HasField("hp"))
			{
				state._hp = stateObject["hp"].f;
			}
			if(stateObject.HasField("mp"))
			{
				state._mp = stateObject["mp"].f;
			}
			if(stateObject.HasField("ep"))
			{
				state._ep = stateObject["ep"].f;
			}
			// Depends on LoadAllData having set _maxLevel from zhoumu. A level above it writes the
			// global "cheat" key.
			if(state._level > _maxLevel)
			{
				WriteInt("cheat", 1, false);
			}
		}else
		{
			bNotUnlockedAndSetDefault = true;
			// Whenever this branch runs for hero 1, that hero is unlocked and placed at position 5
			// whatever its saved state said.
			if(i == 1)
			{
				state._unlocked = true;
				state._position = 5;
			}
		}
		// TestBed debug switch: skills to 15, no skill points, unlocked at level 90. These values
		// stay in memory unless the default-branch save at the end runs.
		if(TestBed.Instance._debug_test_all_skill)
		{
			for(int j = 0; j < _heros[i]._charState._skillStates.Count; j++)
			{
				_heros[i]._charState._skillStates[j]._level = 15;
				_heros[i]._charState._skill_point = 0;
				_heros[i]._charState._unlocked = true;
				_heros[i]._charState._level = 90;
			}
		}
		//equip
		state._equipments0.Clear();
		// There are two equipment sets of eight slots, under "_equip_" and "_equip1_". Each set is
		// cleared first so a reload holds only the stored slots; a slot whose JSON loads as null
		// stays empty.
		for(int j = 0; j < 8; j++)
		{
			if(HasKey(charstate + "_equip_" + j))
			{
				string eq = ReadString(charstate + "_equip_" + j);
				JSONObject eqObject = new JSONObject(eq);
				if(eqObject != null)
				{
					Equipment equipment = EquipmentGenerator.Instance.LoadEquipment(eqObject);
					if(equipment != null)
					{
						state._equipments0.Add(j, equipment);
					}
				}
			}
		}

		state._equipments1.Clear();
		for(int j = 0; j < 8; j++)
		{
			if(HasKey(charstate + "_equip1_" + j))
			{
				string eq = ReadString(charstate + "_equip1_" + j);
				JSONObject eqObject = new JSONObject(eq);
				if(eqObject != null)
				{
					Equipment equipment = EquipmentGenerator.Instance.LoadEquipment(eqObject);
					if(equipment != null)
					{
						state._equipments1.Add(j, equipment);
					}
				}
			}
		}
		// Without a saved key, _currentEquipmentsIndex keeps its current value.
		if(HasKey(charstate + "_equipsindex"))
		{
			state._currentEquipmentsIndex = ReadInt(charstate + "_equipsindex", 0);
		}
		// -1 when no artifact index was saved; ArtifactManager builds the hero's artifact from it.
		int artifact_index = ReadInt(charstate + "_unlock_artifact_index", -1);
		state._artifact = ArtifactManager.Instance.LoadArtifact(artifact_index, i);

		// The default fill below runs after SetupState and reads Life and Mana from
		// _charAttribute.
		_heros[i].SetupState(state);

		if(bNotUnlockedAndSetDefault && _heros[i]._charState._unlocked)
		{
			_heros[i].SetHp(_heros[i]._charAttribute.Life);
			_heros[i].SetMp(_heros[i]._charAttribute.Mana);
			_heros[i].SetEp(100.0f);
			SaveHeroState(i, false);
		}
	}

	public void SaveHeroAttribute(int i)
	{
	}

	/// <summary>
	/// Writes two JSON records with the fields LoadHeroState reads: "_level" on every call, and
	/// "_state" unless only_exp is true.
	/// </summary>
	public void SaveHeroState(int i, bool only_exp = false)
	{
		string charstate = "hero" + i;
		CharState state = _heros[i]._charState;
		
		{
			JSONObject jsonState = new JSONObject();
			jsonState.AddField("level", (int)state._level);
			jsonState.AddField("exp", (int)state._exp);
			jsonState.AddField("skillpoint", (int)state._skill_point);
			jsonState.AddField("hp", state._hp);
			jsonState.AddField("mp", state._mp);
			jsonState.AddField("ep", state._ep);
			jsonState.AddField("resetsp_time", (int)state._reset_skill_point_time);
			
			WriteString(charstate + "_level", jsonState.ToString(), true);
		}
		
		if(!only_exp)
		{
			JSONObject jsonState = new JSONObject();
			jsonState.AddField("unlocked", state._unlocked == true ? 1 : 0);
			jsonState.AddField("state", state._state);
			jsonState.AddField("jijiastate", state._jijiaState);
			// Saved as a JSON bool, which LoadHeroState reads back through the b field.
			jsonState.AddField("isdead", _heros[i].IsDead());
			jsonState.AddField("position", state._position);
			
			// The auto-battle list is a string from the skill tree, handed back to
			// SetAutoBattleSetting on load.
			jsonState.AddField("autobattle", _heros[i]._skillTree.GetAutoBattleSkillList());
			for(int j = 0; j < _heros[i]._charState._skillStates.Count; j++)
			{
				jsonState.AddField("skill" + j + "level", (int)_heros[i]._charState._skillStates[j]._level);
				jsonState.AddField("skill" + j + "currentrune", (int)_heros[i]._charState._skillStates[j]._currentRuneStone);
				
				for(int k = 0; k < _heros[i]._charState._skillStates[j]._runeStones.Count; k++)
				{
					jsonState.AddField("skill" + j + "rune" + k + "level", (int)_heros[i]._charState._skillStates[j]._runeStones[k]._level);
					jsonState.AddField("skill" + j + "rune" + k + "type", (int)_heros[i]._charState._skillStates[j]._runeStones[k]._type);
				}
			}
			
			WriteString(charstate + "_state", jsonState.ToString());
		}
	}

	public void SaveHeroUnlockArtifactIndex(int i, int index)
	{
		string charstate = "hero" + i;
		WriteInt(charstate + "_unlock_artifact_index", index);
	}

	public void SaveHeroEquipsIndex(int i, int index)
	{
		string charstate = "hero" + i;
		WriteInt(charstate + "_equipsindex", index);
	}

	public void SaveHeroEquipment(int i, int pos, Equipment equipment, int index)
	{
		string charstate = "hero" + i;
		string key = "_equip_";
		// index 1 selects the second set; any other value writes the first set.
		if(index == 1)
		{
			key = "_equip1_";
		}
		// Null deletes the slot's key, which LoadHeroState reads as an empty slot.
		if(equipment == null)
		{
			DeleteKey(charstate + key + pos);
		}else
		{
			JSONObject jsonItem = EquipmentGenerator.Instance.SaveEquipment(equipment, false);
			WriteString(charstate + key + pos, jsonItem.ToString());
		}
	}

	public bool AddMaterial(int count)
	{
		// A result below zero shows a tip and leaves material unchanged. Results of 2,000,000,000
		// or more are clamped, so 1,999,999,000 plus 5,000 stores 2,000,000,000.
		if((int)_material + count < 0)
		{
			Utils.Instance.ShowTip(Localization.Get("tip_no_material"));
			return false;
		}else if((int)_material + count >= 2000000000)
		{
			_material = 2000000000;
		}else
		{
			_material = (int)_material + count;
		}
		// Gains and spends play different sounds. Count 0 plays none but still saves and refreshes
		// the UI.
		if(count > 0)
		{
			SoundManager.Instance.PlaySound("getgold");
		}else if(count < 0)
		{
			SoundManager.Instance.PlaySound("interface_coin_change");
		}
		WriteInt("material", _material);
		_ui_control.SendMessage("SetMaterial", (int)_material);
		return true;
	}

	public bool AddGold(int count)
	{
		// Same rules as AddMaterial: refuse a negative result, clamp at 2,000,000,000, then play a
		// sound, save and refresh the UI.
		if((int)_gold + count < 0)
		{
			Utils.Instance.ShowTip(Localization.Get("tip_no_gold"));
			return false;
		}else if((int)_gold + count >= 2000000000)
		{
			_gold = 2000000000;
		}else
		{
			_gold = (int)_gold + count;
		}
		if(count > 0)
		{
			SoundManager.Instance.PlaySound("getgold");
		}else if(count < 0)
		{
			SoundManager.Instance.PlaySound("interface_coin_change");
		}
		WriteInt("gold", _gold);
		_ui_control.SendMessage("SetGold", (int)_gold);
		return true;
	}

	/// <summary>
	/// Static and storage-only: it changes the global diamond key without touching _diamond or the
	/// UI, and has no lower bound. The next AddDiamond writes _diamond plus its count over this
	/// value unless LoadAllData has run in between.
	/// </summary>
	public static void AddDiamondDirect(int count)
	{
		int myCount = ReadInt("diamond", 0, false);
		myCount += count;
		WriteInt("diamond", myCount, false);
	}

	public bool AddDiamond(int count)
	{
		// A shortage shows a tip and opens the diamond store. There is no upper clamp here.
		if((int)_diamond + count < 0)
		{
			Utils.Instance.ShowTip("钻石不足");
			UIControl.Instance.ShowDiamondStore();
			return false;
		}else
		{
			_diamond = (int)_diamond + count;
		}
		if(count > 0)
		{
			SoundManager.Instance.PlaySound("getgold");
		}else if(count < 0)
		{
			SoundManager.Instance.PlaySound("interface_coin_change");
		}
		WriteInt("diamond", _diamond, false);
		_ui_control.SendMessage("SetDiamond", (int)_diamond);
		return true;
	}

	public bool AddSkillRune(RuneStone.RuneType type, int count)
	{
		// Each colour has its own counter and per-slot key, and the UI is not notified. A type
		// outside the three cases changes nothing but still plays a sound and returns true.
		switch(type)
		{
		case RuneStone.RuneType.Red:
			if((int)_rune_red + count < 0)
			{
				Utils.Instance.ShowTip(Localization.Get("tip_no_rune"));
				return false;
			}
			_rune_red = (int)_rune_red + count;
			WriteInt("rune_red", _rune_red);
			break;
		case RuneStone.RuneType.Yellow:
			if((int)_rune_yellow + count < 0)
			{
				Utils.Instance.ShowTip(Localization.Get("tip_no_rune"));
				return false;
			}
			_rune_yellow = (int)_rune_yellow + count;
			WriteInt("rune_yellow", _rune_yellow);
			break;
		case RuneStone.RuneType.Blue:
			if((int)_rune_blue + count < 0)
			{
				Utils.Instance.ShowTip(Localization.Get("tip_no_rune"));
				return false;
			}
			_rune_blue = (int)_rune_blue + count;
			WriteInt("rune_blue", _rune_blue);
			break;
		}
		if(count > 0)
		{
			SoundManager.Instance.PlaySound("getgold");
		}else if(count < 0)
		{
			SoundManager.Instance.PlaySound("interface_coin_change");
		}
		return true;
	}

	// Update is called once per frame
	void Update () {

	}

	public static string GetSaveSlotContent(int index)
	{
		// A slot counts as used only when its "_state" key is 1, as SetupCurSaveSlot writes it.
		if(ReadInt("slot_" + index + "_state", 0, false) != 1)
		{
			return Localization.Get("ui_unused");
		}
		// The stored map index is zero-based, so index 0 appears as map 1.
		string content = Localization.Get("ui_under") + (ReadInt("slot_" + index + "_last_map_index", 0, false) + 1) + Localization.Get("ui_under_end");
		return content;
	}

	public static bool IsSaveSlotEmpty(int index)
	{
		// Any stored value other than 1, or a missing key, counts as empty.
		if (ReadInt ("slot_" + index + "_state", 0, false) != 1) 
		{
			return true;
		} 
		else
		{
			return false;
		}
	}

	public static void SetSaveVersion(int version, string prefix = "")
	{
		// An empty prefix means the current slot. The prefix is put in front by hand, so
		// has_prefix is false.
		if(prefix == string.Empty)
		{
			prefix = _slot_prefix;
		}
		WriteInt(prefix + "save_version", version, false);
	}

	public static int GetSaveVersion()
	{
		return ReadInt("save_version", 0, true);
	}

	public static void SetupCurSaveSlot()
	{
		// Works from the stored slot index rather than _slot_prefix. A new slot gets save version
		// 1 before it is marked used.
		int index = GetCurSaveSlot();
		if(IsSaveSlotEmpty(index))
		{
			SetSaveVersion(1, "slot_" + index + "_");
		}
		WriteInt("slot_" + index + "_state", 1, false);
		// Stores the current date and time as two lines joined by CRLF.
		WriteString("slot_" + index + "_state_content", DateTime.Now.ToShortDateString() + "\r\n" + DateTime.Now.ToShortTimeString(), false);
	}

	public static void ClearSaveSlot(int index)
	{
		// Uses explicit "slot_N_" keys so any slot can be cleared, not just the current one. Only
		// the keys named here are deleted: heroes 0 to 29 with eight slots per equipment set, bag
		// items 0 to 199 and HuFu bag items 0 to 99. Drop flags, map buffs, gift cards and sprite
		// spring items stay.
		string prefix = "slot_" + index + "_";
		DeleteKey(prefix + "zhoumu", false);
		DeleteKey(prefix + "hasmapkey", false);
		DeleteKey(prefix + "game_progress", false);
		DeleteKey(prefix + "gold", false);
		DeleteKey(prefix + "material", false);

		DeleteKey(prefix + "runestone", false);
		DeleteKey(prefix + "rune_red", false);
		DeleteKey(prefix + "rune_yellow", false);
		DeleteKey(prefix + "rune_blue", false);
		DeleteKey(prefix + "cur_map_index", false);
		DeleteKey(prefix + "last_map_index", false);
		DeleteKey(prefix + "reached_map_index", false);
		DeleteKey(prefix + "cur_hanbing_map_index", false);
		DeleteKey(prefix + "trainLevel", false);
		DeleteKey(prefix + "bossLevel", false);
		DeleteKey(prefix + "recovercount", false);
		DeleteKey(prefix + "recovercountmax", false);
		DeleteKey(prefix + "firstgift", false);
		DeleteKey(prefix + "hasshow_commentgift_203", false);

		DeleteKey(prefix + "hufu_state", false);
		for(int j = 0; j < 30; j++)
		{
			string charstate = "hero" + j;
			DeleteKey(prefix + charstate + "_level", false);
			DeleteKey(prefix + charstate + "_state", false);
			DeleteKey(prefix + charstate + "_attr", false);
			DeleteKey(prefix + charstate + "_equipsindex", false);
			for(int i = 0; i < 8; i++)
			{
				DeleteKey(prefix + charstate + "_equip_" + i, false);
			}
			for(int i = 0; i < 8; i++)
			{
				DeleteKey(prefix + charstate + "_equip1_" + i, false);
			}
			DeleteKey(prefix + charstate + "_guard", false);
			DeleteKey(prefix + charstate + "_unlock_artifact_index", false);
		}

		DeleteKey(prefix + "bag_state", false);
		for(int i = 0; i < 200; i++)
		{
			DeleteKey(prefix + "bag_item" + i, false);
		}

		DeleteKey(prefix + "hufubag_state", false);
		for(int i = 0; i < 100; i++)
		{
			DeleteKey(prefix + "hufubag_item" + i, false);
		}

		DeleteKey(prefix + "chest_opened", false);
		DeleteKey(prefix + "enemy_killed", false);
		DeleteKey(prefix + "door_opened", false);

		DeleteKey(prefix + "kill_enemy_count", false);
		DeleteKey(prefix + "dream_all", false);
		DeleteKey(prefix + "indream", false);
		DeleteKey(prefix + "exp_book_count", false);
		DeleteKey(prefix + "open_dream", false);

		DeleteKey(prefix + "cur_honglian_reward_level", false);
		DeleteKey(prefix + "cur_honglian_reward_progress", false);

		DeleteKey(prefix + "cur_honglian_map_index", false);

		DeleteKey(prefix + "current_map_type", false);

		DeleteKey(prefix + "gamble_discount_time", false);
		DeleteKey(prefix + "max_gamble_discount_time", false);
		DeleteKey(prefix + "sprite_spring_progress", false);
		DeleteKey(prefix + "hero_awaken_unlocked", false);
	}

	/// <summary>
	/// Deletes the current slot's bag index and item keys 0 to 199 in storage only; BagControl's
	/// contents are not touched.
	/// </summary>
	public void ClearBag()
	{
		DeleteKey("bag_state", true);
		for(int i = 0; i < 200; i++)
		{
			DeleteKey("bag_item" + i, true);
		}
	}

	public static void DeleteSaveSlot(int index)
	{
		string prefix = "slot_" + index + "_";
		// Also removes the used marker and save version, so IsSaveSlotEmpty reports the slot as
		// empty afterwards.
		DeleteKey(prefix + "state", false);
		DeleteKey(prefix + "save_version", false);
		DeleteKey(prefix + "tombstone", false);
		ClearSaveSlot(index);
	}

	public static void SetCurSaveSlot(int index)
	{
		// Only stores the index; _slot_prefix keeps its value until Start builds it again.
		WriteInt("CurSaveSlotIndex", index, false);
	}

	public static int GetCurSaveSlot()
	{
		return ReadInt("CurSaveSlotIndex", 0, false);
	}

	public static bool IsHardCore()
	{
		return true;
	}

	public static void SetDead(bool dead)
	{
		// Builds the prefix from the stored slot index on each call, so it follows SetCurSaveSlot
		// at once.
		string key_prefix = "slot_" + GetCurSaveSlot() + "_";
		WriteInt(key_prefix + "isdead", dead ? 1 : 0, false);
	}

	public static bool IsDead()
	{
		string key_prefix = "slot_" + GetCurSaveSlot() + "_";
		return ReadInt(key_prefix + "isdead", 0, false) > 0;
	}

	public int GetCurMapIndex()
	{
		int curMapIndex = ReadInt("cur_map_index", 0, true);
		// Negative stored values are raised to 0.
		curMapIndex = Mathf.Max(0, curMapIndex);
		return curMapIndex;
	}

	public void SetCurMapIndex(int curMapIndex)
	{
		WriteInt("cur_map_index", curMapIndex);
	}

	public int GetCurHongLianMapIndex()
	{
		return ReadInt("cur_honglian_map_index", 0, true);
	}

	public void SetCurHongLianMapIndex(int curMapIndex)
	{
		WriteInt("cur_honglian_map_index", curMapIndex);
	}

	public int GetCurHanBingMapIndex()
	{
		return ReadInt("cur_hanbing_map_index", 0, true);
	}

	public void SetCurHanBingMapIndex(int curMapIndex)
	{
		WriteInt("cur_hanbing_map_index", curMapIndex);
	}

	public int GetHongLianRewardLevel()
	{
		// A missing key reads as reward level 1.
		return ReadInt("cur_honglian_reward_level", 1, true);
	}

	public void SetHongLianRewardLevel(int level)
	{
		WriteInt("cur_honglian_reward_level", level);
	}

	public int GetHongLianRewardProgress()
	{
		return ReadInt("cur_honglian_reward_progress", 0, true);
	}

	public void SetHongLianRewardProgress(int progress)
	{
		WriteInt("cur_honglian_reward_progress", progress);
	}

	public bool IsGotFirstGift()
	{
		return (ReadInt("firstgift", 0, true) == 1);
	}

	public void SetGotFirstGift()
	{
		WriteInt("firstgift", 1, true);
	}

	public bool IsGotFirstPet()
	{
		// The pet flags are global, unlike the per-slot first gift flag above.
		return (ReadInt("firstpet", 0, false) == 1);
	}

	public bool IsGotSecondPet()
	{
		return (ReadInt("secondpet", 0, false) == 1);
	}

	public void SetGotFirstPet()
	{
		WriteInt("firstpet", 1, false);
	}

	public void SetGotSecondPet()
	{
		WriteInt("secondpet", 1, false);
	}

	public bool HasShowCommentGift()
	{
		// The shown flag is per slot, while the got flag below is global.
		return (ReadInt("hasshow_commentgift_204", 0, true) == 1);
	}

	public void SetHasShowCommentGift()
	{
		WriteInt("hasshow_commentgift_204", 1, true);
	}

	public bool HasGotCommentGift()
	{
		return (ReadInt("hasgot_commentgift_204", 0, false) == 1);
	}

	public void SetHasGotCommentGift()
	{
		WriteInt("hasgot_commentgift_204", 1, false);
	}

	public bool IsSoundOn()
	{
		// A missing key means on; any positive value counts as on.
		return (ReadInt("soundon", 1, false) > 0);
	}

	public void SetSoundOn(bool on)
	{
		WriteInt("soundon", on ? 1 : 0, false);
	}

	public bool IsMusicOn()
	{
		return (ReadInt("musicon", 1, false) > 0);
	}

	public void SetMusicOn(bool on)
	{
		WriteInt("musicon", on ? 1 : 0, false);
	}

	public int ShowFreeDiamondPercent()
	{
		if(ReadInt("neverfreediamond", 0, false) > 0)
		{
			return 0;
		}
		return 0;
	}

	public bool IsNeverShowFreeDiamondSetting()
	{
		// Returns true only when the language is not English and the flag is set.
		if(Localization.language != "English" && ReadInt("neverfreediamond", 0, false) > 0)
		{
			return true;
		}
		return false;
	}

	public void SetNeverShowFreeDiamond(bool never)
	{
		WriteInt("neverfreediamond", never ? 1 : 0, false);
	}

	public bool IsHideControl()
	{
		return (ReadInt("hidecontrol", 0, false) > 0);
	}

	public void SetHideControl(bool hide)
	{
		WriteInt("hidecontrol", hide ? 1 : 0, false);
	}

	public bool IsPowerSave()
	{
		return (ReadInt("powersave", 0, false) > 0);
	}

	public void SetPowerSave(bool on)
	{
		WriteInt("powersave", on ? 1 : 0, false);
	}

	/// <summary>
	/// Cache for the control setting, where -1 means not yet read. The first GetControlSetting call
	/// loads it with default 1, and SetControlSetting keeps it in step with storage.
	/// </summary>
	private int _controlsetting = -1;
	public bool HasControlSetting()
	{
		return DataControl.HasKey("controlsetting", false);
	}

	public int GetControlSetting()
	{
		if(_controlsetting == -1)
		{
			_controlsetting = ReadInt("controlsetting", 1, false);
		}
		return _controlsetting;
	}

	public void SetControlSetting(int controlsetting)
	{
		WriteInt("controlsetting", controlsetting, false);
		_controlsetting = controlsetting;
	}

	public int GetKillEnemyCount()
	{
		return ReadInt("kill_enemy_count", 0);
	}

	public void AddKillEnemyCount(int count)
	{
		WriteInt("kill_enemy_count", GetKillEnemyCount() + count);
	}

	public static int GetHighScore()
	{
		return ReadInt("HighScore", 0, false);
	}

	public void SetHighScore(int score)
	{
		// Only raises the stored record; equal or lower scores are ignored. The two dream records
		// below follow the same rule.
		if(score > GetHighScore())
		{
			WriteInt("HighScore", score, false);
		}
	}

	public static int GetDreamRecord_Level()
	{
		return ReadInt("DreamRecord_LevelCount", 0, false);
	}

	public void SetDreamRecord_Level(int level)
	{
		if(level > GetDreamRecord_Level())
		{
			WriteInt("DreamRecord_LevelCount", level, false);
		}
	}

	public static int GetDreamRecord_Kill()
	{
		return ReadInt("DreamRecord_KillCount", 0, false);
	}

	public void SetDreamRecord_Kill(int kill)
	{
		if(kill > GetDreamRecord_Kill())
		{
			WriteInt("DreamRecord_KillCount", kill, false);
		}
	}

	public bool GetIsAutoBattle()
	{
		return (ReadInt("auto_battle", 0,false) == 1);
	}

	public void SetIsAutoBattle(bool is_autobattle)
	{
		WriteInt("auto_battle", (is_autobattle == true) ? 1 : 0, false);
	}

   
	public bool IsOpenDream()
	{
		return ReadInt("open_dream", 0, true) == 1;
	}

	public void SetOpenDream()
	{
		WriteInt("open_dream", 1, true);
	}

	public int GetHeroAvgLevel()
	{
		
		// Integer average over unlocked heroes, truncated: levels 10 and 11 give 21 / 2 = 10.
		int avgLevel = 0;
		int lineup_member = 0;
		foreach(CharControl ctrl in _heros)
		{
			if(ctrl._charState._unlocked)
			{
				avgLevel += (int)ctrl._charState._level;
				lineup_member++;
			}
		}
		return avgLevel / lineup_member;
	}
	
	public int GetHeroMaxLevel()
	{
		// Counts every hero, locked or not.
		int maxLevel = 0;
		foreach(CharControl ctrl in _heros)
		{
			if((int)ctrl._charState._level > maxLevel)
			{
				maxLevel = (int)ctrl._charState._level;
			}
		}
		return maxLevel;
	}

	public int GetAllHeroPower()
	{
		// Sums Gs over unlocked heroes only.
		int power = 0;
		foreach(CharControl ctrl in _heros)
		{
			if(ctrl._charState._unlocked)
			{
				power += (int)ctrl._charAttribute.Gs;
			}
		}
		return power;
	}

	public void UnlockHuFuSlot(int index)
	{
		HuFuManager.Instance.SetHuFuUnlocked(index, true);
		// Starts the save coroutine with no delay, so the new unlock state is written during this
		// call.
		StartCoroutine(SaveHuFuAsyc(0.0f));
	}

	public bool AddRuneStone(int count)
	{
		// Same rules as AddGold but with a 1,000,000,000 cap, a per-slot key and no UI update.
		if((int)_runestone + count < 0)
		{
			Utils.Instance.ShowTip(Localization.Get("tip_no_runestone"));
			return false;
		}else if((int)_runestone + count >= 1000000000)
		{
			_runestone = 1000000000;
		}else
		{
			_runestone = (int)_runestone + count;
		}
		if(count > 0)
		{
			SoundManager.Instance.PlaySound("getgold");
		}else if(count < 0)
		{
			SoundManager.Instance.PlaySound("interface_coin_change");
		}
		WriteInt("runestone", _runestone, true);
		return true;
	}

	public void SetSellHuFuNoTip(bool notip)
	{
		WriteInt("sellhufu_notip", notip ? 1 : 0, true);
	}

	public bool GetSellHuFuNoTip()
	{
		return (ReadInt("sellhufu_notip", 0, true) == 1);
	}

	/// <summary>
	/// These day and count values are global and stored exactly as the caller passes them.
	/// </summary>
	public static int GetAdShowCount()
	{
		return ReadInt("adshowcount", 0, false);
	}

	public static void AddAdShowCount()
	{
		int count = ReadInt("adshowcount", 0, false) + 1;
		WriteInt("adshowcount", count, false);
	}

	public static void ResetAdShowCount()
	{
		WriteInt("adshowcount", 0, false);
	}

	public static int GetLastAdDay()
	{
		return ReadInt("lastad", 0, false);
	}

	public static void SetLastAdDay(int day)
	{
		WriteInt("lastad", day, false);
	}

	public static int GetLastShareDay()
	{
		return ReadInt("lastshare", 0, false);
	}

	public static void SetLastShareDay(int day)
	{
		WriteInt("lastshare", day, false);
	}

	public static int GetLastFreeHLDay()
	{
		return ReadInt("last_freehl", 0, false);
	}

	public static void SetLastFreeHLDay(int day)
	{
		WriteInt("last_freehl", day, false);
	}

	public static int GetLastFreeHBDay()
	{
		return ReadInt("last_freehb", 0, false);
	}

	public static void SetLastFreeHBDay(int day)
	{
		WriteInt("last_freehb", day, false);
	}

	public static int GetLastBattleChestDay()
	{
		return ReadInt("last_freebc", 0, false);
	}

	public static void SetLastBattleChestDay(int day)
	{
		WriteInt("last_freebc", day, false);
	}

	public static int GetLastSpriteSpringDay()
	{
		return ReadInt("last_spritespring", 0, false);
	}

	public static void SetLastSpriteSpringDay(int day)
	{
		WriteInt("last_spritespring", day, false);
	}

	public static int GetBattleChestCount()
	{
		return ReadInt("freebc_count", 0, false);
	}

	public static void SetBattleChestCount(int count)
	{
		WriteInt("freebc_count", count, false);
	}

	public static int GetSpriteSpringCount()
	{
		return ReadInt("spritespring_count", 0, false);
	}

	public static void SetSpriteSpringCount(int count)
	{
		WriteInt("spritespring_count", count, false);
	}

	public static int GetCurBattleChestType()
	{
		// -1 when no battle chest info is stored. DeleteCurBattleChestInfo removes both keys, so
		// reads return the defaults again.
		return ReadInt("cur_bc_type", -1, false);
	}

	public static int GetCurBattleChestPoint()
	{
		return ReadInt("cur_bc_point", 0, false);
	}

	public static void SetCurBattleChestInfo(int type, int point)
	{
		WriteInt("cur_bc_type", type, false);
		WriteInt("cur_bc_point", point, false);
	}

	public static void DeleteCurBattleChestInfo()
	{
		DeleteKey("cur_bc_type", false);
		DeleteKey("cur_bc_point", false);
	}

	public static int GetLastFreeGambleBattleDay()
	{
		return ReadInt("last_free_gamblebattle", 0, false);
	}

	public static void SetLastFreeGambleBattleDay(int day)
	{
		WriteInt("last_free_gamblebattle", day, false);
	}

	public static int GetGambleBattleTryCount()
	{
		return ReadInt("gamblebattle_trycount", 0, false);
	}

	public static void SetGambleBattleTryCount(int count)
	{
		WriteInt("gamblebattle_trycount", count, false);
	}

	public void SetLastMapIndex(int mapindex)
	{
		// _reached_map_index only grows: with reached at 5, setting 7 raises it to 7, and setting
		// 2 leaves it at 5.
		_last_map_index = mapindex;
		WriteInt("last_map_index", _last_map_index);
		if(_reached_map_index < _last_map_index)
		{
			_reached_map_index = _last_map_index;
			WriteInt("reached_map_index", _reached_map_index, true);
		}
	}

	public int GetMapBuffState(int mapbuffindex)
	{
		// A missing key reads as 0.
		if(HasKey("mapbuff_" + mapbuffindex))
		{
			return ReadInt("mapbuff_" + mapbuffindex, 0);
		}
		return 0;
	}

	public void SaveMapBuffState(int mapbuffindex, int duration)
	{
		// Durations of 0 or less delete the key, which GetMapBuffState reads as 0.
		if(duration > 0)
		{
			WriteInt("mapbuff_" + mapbuffindex, duration);
		}else
		{
			DeleteKey("mapbuff_" + mapbuffindex);
		}
	}

	public bool GetShowAdPanelState()
	{
		// Stored inverted as a hide flag, so a missing key means show.
		return (ReadInt("hide_adpanel", 0) == 0);
	}

	public void SetShowAdPanelState(bool show_or_hide)
	{
		WriteInt("hide_adpanel", show_or_hide ? 0 : 1);
	}

	public int GetGold()
	{
		return (int)_gold;
	}

	public int GetMaterial()
	{
		return (int)_material;
	}

	public int GetGambleDiscountTime()
	{
		return (int)_gamble_discount_time;
	}

	public int GetMaxGambleDiscountTime()
	{
		return (int)_max_gamble_discount_time;
	}

	public void AddGambleDiscountTime()
	{
		// The best-ever count follows whenever the current count passes it, and both are saved.
		_gamble_discount_time++;
		WriteInt("gamble_discount_time", _gamble_discount_time);
		if((int)_gamble_discount_time > (int)_max_gamble_discount_time)
		{
			_max_gamble_discount_time = _gamble_discount_time;
			WriteInt("max_gamble_discount_time", _max_gamble_discount_time);
		}
	}

	public void SubGambleDiscountTime()
	{
		// Clamped so the stored count never drops below 0.
		_gamble_discount_time--;
		_gamble_discount_time = Mathf.Max(0, (int)_gamble_discount_time);
		WriteInt("gamble_discount_time", _gamble_discount_time);
	}

	/// 精灵泉
	public int GetSpriteSpringProgress()
	{
		return ReadInt("sprite_spring_progress", 0);
	}

	public void SetSpriteSpringProgress(int value)
	{
		WriteInt("sprite_spring_progress", value);
	}

	public JSONObject GetSpriteSpringItem(int index)
	{
		// Returns null when no item is stored for this index.
		if(!HasKey("sprite_spring_item" + index))
		{
			return null;
		}
		return new JSONObject(ReadString("sprite_spring_item" + index));
	}

	public void SetSpriteSpringItem(int index, JSONObject js)
	{
		WriteString("sprite_spring_item" + index, js.ToString());
	}

	public bool IsUnlockHeroAwaken()
	{
		// Per-slot flag; LoadAllData passes it to TeamInfoControl at the end of loading.
		return ReadInt("hero_awaken_unlocked", 0) == 1;
	}

	public void UnlockHeroAwaken()
	{
		WriteInt("hero_awaken_unlocked", 1);
	}
}

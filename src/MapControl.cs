using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs the dungeon: loads the current map, takes the party between floors and into the HongLian
/// and HanBing dungeons, keeps the map's enemies, traps and the player's invisibility, and drops
/// loot onto the map.
/// A map is a MapData prefab in Resources, named as the mini-map textures are: "Map/Map<n>" for the
/// normal floors, "Map/HongLian<n>" and "Map/HanBing<n>" for the dungeon floors, n = index + 1.
/// </summary>
public class MapControl : MonoBehaviour
{
	public static MapControl Instance;

	public MapData _cur_map;
	// -1 until a map index is known (DataControl.CheckTeamDead reads it before the first map loads).
	// In HongLian and HanBing it keeps the normal floor to come back to.
	public int _cur_map_index = -1;
	public eMapType _cur_map_type = eMapType.NormalMaps;
	public int _cur_honglian_map_index;
	public int _cur_hanbing_map_index;

	// Parent of the map, the player marker and the mouse sign; moved so the player stays in view.
	public Transform _map_root;
	// ItemDropControl prefab for every drop icon.
	public GameObject _item_drop_obj;
	// MapChestControl prefab for the chests dropped onto the map (big, HongLian, HanBing, battle).
	public GameObject _drop_chest_obj;

	// HUD buttons the drop icons fly to.
	public Transform _bag_btn;
	public Transform _hero_btn;
	public Transform _pet_btn;
	public Transform _ad_btn;

	// Coloured flash over the player marker.
	public UITexture _player_buff;

	// Teleport scroll targets: floor 1, 11, 21 ... 61.
	public TransportTargetControl[] _transport_targets;

	private GameObject _cur_map_obj;
	private List<MapEnemyControl> _enemies = new List<MapEnemyControl>();
	// Icons left on the map for the player to click.
	private List<GameObject> _drops_on_map = new List<GameObject>();

	private bool _inited = false;
	private bool _loading = false;
	private bool _load_from_up = true;
	private bool _load_show_chats = false;
	private bool _player_invisible = false;
	private bool _on_ladder = true;
	private int _shown_enemy_count = -1;

	public MapControl()
	{
		Instance = this;
	}

	// The player marker is PlayerControl's.
	public Transform _player
	{
		get { return PlayerControl.Instance._player; }
	}

	void Update()
	{
		if (!_inited)
		{
			// In the first Update, after every Start: DataControl has loaded the slot by now.
			_inited = true;
			LoadSavedMap();
			return;
		}

		if (_cur_map == null || _loading)
		{
			return;
		}

		int count = GetEnemyCount();
		if (count != _shown_enemy_count)
		{
			_shown_enemy_count = count;
			UIControl.Instance.RefreshEnemyCount(count);
		}

		CheckLadder();
	}

	void LateUpdate()
	{
		if (_cur_map != null)
		{
			_map_root.localPosition = new Vector3(-_player.localPosition.x, -_player.localPosition.y, _map_root.localPosition.z);
		}
	}

	#region Loading

	private static GameObject GetMapPrefab(eMapType type, int index)
	{
		if (index < 0)
		{
			return null;
		}
		string path = "Map/Map" + (index + 1);
		if (type == eMapType.HongLian)
		{
			path = "Map/HongLian" + (index + 1);
		}
		else if (type == eMapType.HanBing)
		{
			path = "Map/HanBing" + (index + 1);
		}
		return Resources.Load(path) as GameObject;
	}

	private int GetTypeMapIndex()
	{
		if (_cur_map_type == eMapType.HongLian)
		{
			return _cur_honglian_map_index;
		}
		if (_cur_map_type == eMapType.HanBing)
		{
			return _cur_hanbing_map_index;
		}
		return _cur_map_index;
	}

	// The map the slot was saved on, entered from its start.
	private void LoadSavedMap()
	{
		_cur_map_index = DataControl.Instance.GetCurMapIndex();
		_cur_honglian_map_index = DataControl.Instance.GetCurHongLianMapIndex();
		_cur_hanbing_map_index = DataControl.Instance.GetCurHanBingMapIndex();
		_cur_map_type = DataControl.Instance.GetCurrentMapType();
		if (_cur_map_type != eMapType.NormalMaps && GetMapPrefab(_cur_map_type, GetTypeMapIndex()) == null)
		{
			_cur_map_type = eMapType.NormalMaps;
			DataControl.Instance.SetCurrentMapType(eMapType.NormalMaps);
		}

		// A new game shows the first floor's dialogue.
		bool show_chats = false;
		if (_cur_map_type == eMapType.NormalMaps && DataControl.Instance._game_progress == GameProgress.FirstRun)
		{
			show_chats = true;
			DataControl.Instance.SaveGameProgress(GameProgress.MoveGuide);
		}
		LoadMap(true, show_chats);
	}

	private void StartLoad(bool fromUpOrDown, bool showChats)
	{
		_inited = true;
		_load_from_up = fromUpOrDown;
		_load_show_chats = showChats;
		if (!_loading)
		{
			StartCoroutine(LoadMapAsyc());
		}
	}

	// Fades to black, swaps the map, fades back; the player stands still meanwhile.
	private IEnumerator LoadMapAsyc()
	{
		_loading = true;
		_cur_map = null;
		UIControl.Instance.ShowMask(0f, true);
		yield return new WaitForSeconds(0.5f);

		LoadMap(_load_from_up, _load_show_chats);

		UIControl.Instance.ShowMask(0f, false);
		yield return new WaitForSeconds(0.5f);
		_loading = false;
	}

	private void LoadMap(bool fromUpOrDown, bool showChats)
	{
		if (_cur_map_obj != null)
		{
			_cur_map_obj.SetActive(false);
			Destroy(_cur_map_obj);
			_cur_map_obj = null;
		}
		_cur_map = null;
		foreach (GameObject go in _drops_on_map)
		{
			if (go != null)
			{
				Destroy(go);
			}
		}
		_drops_on_map.Clear();
		_enemies.Clear();

		GameObject prefab = GetMapPrefab(_cur_map_type, GetTypeMapIndex());
		if (prefab == null)
		{
			Debug.LogError("No map prefab for " + _cur_map_type + " " + GetTypeMapIndex());
			return;
		}

		_cur_map_obj = Utils.Instance.QuickInstantiate(prefab, _map_root);
		MapData map = _cur_map_obj.GetComponent<MapData>();
		map.InitMap(fromUpOrDown);
		_cur_map = map;
		_player.localPosition = new Vector3(PlayerControl.Instance._cur_player_pos.x, PlayerControl.Instance._cur_player_pos.y, 0);

		_enemies.AddRange(_cur_map_obj.GetComponentsInChildren<MapEnemyControl>());

		// TestBed thins out the traps: each one stays with that chance.
		foreach (MapTrapControl trap in _cur_map_obj.GetComponentsInChildren<MapTrapControl>(true))
		{
			if (Random.Range(0f, 1f) > TestBed.Instance._trap_count_percent)
			{
				Destroy(trap.gameObject);
			}
		}

		// Arriving on a ladder does not take it; the player has to step off first.
		_on_ladder = true;
		_shown_enemy_count = -1;

		RefreshMapHud();
		UIControl.Instance.RefreshMiniMapPlayerPosition(_player.localPosition);

		if (showChats && map._chats != null && map._chats.Length > 0)
		{
			ChatEventControl.Instance.ShowEvent(map._chats, _cur_map_obj);
		}
	}

	private void RefreshMapHud()
	{
		if (_cur_map_type == eMapType.HongLian)
		{
			UIControl.Instance.SetMapInfo(Localization.Get("ui_honglian_name") + string.Format(Localization.Get("level_floor_after"), _cur_honglian_map_index + 1));
			UIControl.Instance.RefreshMiniMapHongLian(_cur_honglian_map_index);
			UIControl.Instance.SetupHongLianChestTip();
			UIControl.Instance.ShowHongLianChestTip();
		}
		else if (_cur_map_type == eMapType.HanBing)
		{
			UIControl.Instance.SetMapInfo(Localization.Get("ui_hanbing_name") + string.Format(Localization.Get("level_floor_after"), _cur_hanbing_map_index + 1));
			UIControl.Instance.RefreshMiniMapHanBing(_cur_hanbing_map_index);
			UIControl.Instance.ShowHanBingChestTip();
		}
		else
		{
			UIControl.Instance.SetMapInfo(Localization.Get("ui_under") + (_cur_map_index + 1) + Localization.Get("ui_under_end"));
			UIControl.Instance.RefreshMiniMapShow(_cur_map_index);
			UIControl.Instance.ShowMapChestTip();
		}

		if (_transport_targets != null)
		{
			for (int i = 0; i < _transport_targets.Length; ++i)
			{
				_transport_targets[i].SetEnable(DataControl.Instance._reached_map_index >= i * 10);
			}
		}
	}

	public bool LoadingMap()
	{
		return _loading;
	}

	#endregion

	#region Travel

	/// <summary>
	/// To a normal floor: from its start (fromUpOrDown) or from its exit. Saves the current, last and
	/// reached floor; a floor reached for the first time shows its dialogue.
	/// </summary>
	public void GoToMap(int mapIndex, bool fromUpOrDown)
	{
		if (GetMapPrefab(eMapType.NormalMaps, mapIndex) == null)
		{
			Debug.LogError("No map prefab for map " + mapIndex);
			return;
		}

		bool first_visit = mapIndex > DataControl.Instance._reached_map_index;
		_cur_map_type = eMapType.NormalMaps;
		_cur_map_index = mapIndex;
		DataControl.Instance.SetCurrentMapType(eMapType.NormalMaps);
		DataControl.Instance.SetCurMapIndex(mapIndex);
		DataControl.Instance.SetLastMapIndex(mapIndex);
		StartLoad(fromUpOrDown, first_visit);
	}

	/// <summary>
	/// A new HongLian run from its first floor; _cur_map_index stays the floor to come back to.
	/// </summary>
	public void GoToHongLian()
	{
		if (GetMapPrefab(eMapType.HongLian, 0) == null)
		{
			Debug.LogError("No HongLian map prefab");
			return;
		}

		_cur_map_type = eMapType.HongLian;
		DataControl.Instance.SetCurrentMapType(eMapType.HongLian);
		DataControl.Instance.ClearHongLianEnemyState();
		GoToDungeonFloor(0, true);
	}

	public void GoToHanBingCore()
	{
		if (GetMapPrefab(eMapType.HanBing, 0) == null)
		{
			Debug.LogError("No HanBing map prefab");
			return;
		}

		_cur_map_type = eMapType.HanBing;
		DataControl.Instance.SetCurrentMapType(eMapType.HanBing);
		DataControl.Instance.ClearHanBingEnemyState();
		GoToDungeonFloor(0, true);
	}

	// Floor `index` of the current dungeon (HongLian or HanBing), saved; entered from its start it shows its dialogue.
	private void GoToDungeonFloor(int index, bool fromUpOrDown)
	{
		if (_cur_map_type == eMapType.HongLian)
		{
			_cur_honglian_map_index = index;
			DataControl.Instance.SetCurHongLianMapIndex(index);
		}
		else
		{
			_cur_hanbing_map_index = index;
			DataControl.Instance.SetCurHanBingMapIndex(index);
		}
		StartLoad(fromUpOrDown, fromUpOrDown);
	}

	// Stepping onto a ladder tile takes it: down to the next floor, up to the one before.
	private void CheckLadder()
	{
		if (PlayerControl.Instance.IsShowingUI())
		{
			return;
		}

		TileControl tc = _cur_map.GetTile(PlayerControl.Instance._cur_player_pos);
		bool on_ladder = tc != null && (tc._type == eTileType.LadderDown || tc._type == eTileType.LadderUp);
		if (on_ladder && !_on_ladder)
		{
			if (tc._type == eTileType.LadderDown)
			{
				GoDown();
			}
			else
			{
				GoUp();
			}
		}
		_on_ladder = on_ladder;
	}

	private void GoDown()
	{
		if (_cur_map_type == eMapType.NormalMaps)
		{
			if (GetMapPrefab(eMapType.NormalMaps, _cur_map_index + 1) != null)
			{
				GoToMap(_cur_map_index + 1, true);
			}
			return;
		}
		int floor = GetTypeMapIndex();
		if (GetMapPrefab(_cur_map_type, floor + 1) != null)
		{
			GoToDungeonFloor(floor + 1, true);
		}
		// Past the last floor HongLian is won; HanBing offers to leave.
		else if (_cur_map_type == eMapType.HongLian)
		{
			UIControl.Instance.HongLianOver(true);
		}
		else
		{
			UIControl.Instance.OnClickHanBingAbort();
		}
	}

	private void GoUp()
	{
		if (_cur_map_type == eMapType.NormalMaps)
		{
			if (_cur_map_index > 0)
			{
				GoToMap(_cur_map_index - 1, false);
			}
			return;
		}
		int floor = GetTypeMapIndex();
		if (floor > 0)
		{
			GoToDungeonFloor(floor - 1, false);
		}
		// Up from the first floor offers to leave the dungeon.
		else if (_cur_map_type == eMapType.HongLian)
		{
			UIControl.Instance.OnClickHongLianAbort();
		}
		else
		{
			UIControl.Instance.OnClickHanBingAbort();
		}
	}

	/// <summary>
	/// After the death dialog (UIControl.ConfirmDead): back to the start of the floor.
	/// </summary>
	public void PlayerDead()
	{
		GoToMap(_cur_map_index, true);
	}

	#endregion

	#region Enemies

	public int GetCurMapIndex()
	{
		return _cur_map_index;
	}

	/// <summary>
	/// Normal floors: floor number plus 20 per cycle (zhoumu), so the last floor meets the level
	/// caps 70/80/100. The dungeons follow the strongest hero, one level more per floor.
	/// </summary>
	public int GetEnemyLevel()
	{
		int level;
		if (_cur_map_type == eMapType.NormalMaps)
		{
			level = _cur_map_index + 1 + DataControl.Instance.GetZhoumu() * 20;
		}
		else
		{
			level = DataControl.Instance.GetHeroMaxLevel() + GetDungeonFloor();
		}
		return Mathf.Clamp(level, 1, DataControl.Instance._maxEquipLevel);
	}

	/// <summary>
	/// Enemy life and damage ratio: +0.2 per cycle, and per dungeon floor +0.1 (HongLian) or +0.2
	/// (HanBing).
	/// </summary>
	public float GetEnemyDifficult()
	{
		float ratio = 1.0f + DataControl.Instance.GetZhoumu() * 0.2f;
		if (_cur_map_type == eMapType.HongLian)
		{
			ratio += _cur_honglian_map_index * 0.1f;
		}
		else if (_cur_map_type == eMapType.HanBing)
		{
			ratio += _cur_hanbing_map_index * 0.2f;
		}
		return ratio;
	}

	private int GetDungeonFloor()
	{
		return _cur_map_type == eMapType.NormalMaps ? 0 : GetTypeMapIndex();
	}

	/// <summary>
	/// Percent taken off the control effects the heroes put on enemies: 10 per cycle, 5 per dungeon
	/// floor, at most 80.
	/// </summary>
	public float GetEnemyReduceTime()
	{
		return Mathf.Min(80f, DataControl.Instance.GetZhoumu() * 10f + GetDungeonFloor() * 5f);
	}

	/// <summary>
	/// Percent of the heroes' damage reductions enemies ignore: 10 per cycle, 5 per dungeon floor.
	/// </summary>
	public float GetEnemyEnhanceHero()
	{
		return DataControl.Instance.GetZhoumu() * 10f + GetDungeonFloor() * 5f;
	}

	/// <summary>
	/// Equipment level in a HongLian chest: the strongest hero's level plus half the chest level.
	/// </summary>
	public int GetHonglianChestEquipLevel(int honglianLevel)
	{
		return Mathf.Clamp(DataControl.Instance.GetHeroMaxLevel() + honglianLevel / 2, 1, DataControl.Instance._maxEquipLevel);
	}

	/// <summary>
	/// Enemies left on the map; minions (_dontAddCount) are not counted.
	/// </summary>
	public int GetEnemyCount()
	{
		int count = 0;
		foreach (MapEnemyControl e in _enemies)
		{
			if (e != null && !e.IsDead() && !e._dontAddCount)
			{
				count++;
			}
		}
		return count;
	}

	public List<MapEnemyControl> FindEnemys(float range)
	{
		List<MapEnemyControl> list = new List<MapEnemyControl>();
		Vector2 player_pos = PlayerControl.Instance.GetPlayerPos();
		foreach (MapEnemyControl e in _enemies)
		{
			if (e != null && !e.IsDead() && (e.GetPosInMap() - player_pos).magnitude <= range)
			{
				list.Add(e);
			}
		}
		return list;
	}

	/// <summary>
	/// A killed enemy; in HongLian each counted kill fills the reward chest.
	/// </summary>
	public void RemoveEnemy(MapEnemyControl enemy)
	{
		if (_enemies.Remove(enemy) && !enemy._dontAddCount && _cur_map_type == eMapType.HongLian)
		{
			UIControl.Instance.AddHongLianProgress(Economicystem.GetHongLianSingleEnemyProgress(_cur_honglian_map_index));
		}
		_shown_enemy_count = GetEnemyCount();
		UIControl.Instance.RefreshEnemyCount(_shown_enemy_count);
	}

	/// <summary>
	/// The battle screen covers the map: the player stops, and map enemies and NPCs fade out (their
	/// auras too) until BattleEnd.
	/// </summary>
	public void BattleBegin()
	{
		PlayerControl.Instance.ShowTopUI(true);
		FadeMapCharacters(false);
	}

	public void BattleEnd()
	{
		FadeMapCharacters(true);
	}

	private void FadeMapCharacters(bool fadeIn)
	{
		if (_cur_map_obj == null)
		{
			return;
		}
		foreach (MapEnemyControl e in _enemies)
		{
			if (e != null && !e.IsDead())
			{
				if (fadeIn)
				{
					e.FadeIn();
				}
				else
				{
					e.FadeOut();
				}
			}
		}
		foreach (MapNPCControl npc in _cur_map_obj.GetComponentsInChildren<MapNPCControl>())
		{
			if (fadeIn)
			{
				npc.FadeIn();
			}
			else
			{
				npc.FadeOut();
			}
		}
	}

	#endregion

	#region Player

	public bool IsPlayerInvisible()
	{
		return _player_invisible;
	}

	/// <summary>
	/// While invisible (map buff) enemies do not fight and nothing blocks the way; the player is
	/// drawn half transparent.
	/// </summary>
	public void SetPlayerInvisible(bool on)
	{
		_player_invisible = on;
		if (PlayerControl.Instance._player_draw != null)
		{
			UIWidget draw = PlayerControl.Instance._player_draw.GetComponent<UIWidget>();
			if (draw != null)
			{
				draw.alpha = on ? 0.5f : 1f;
			}
		}
	}

	public void ShowPlayerBuff(Color c)
	{
		if (_player_buff == null)
		{
			return;
		}
		_player_buff.gameObject.SetActive(true);
		_player_buff.color = new Color(c.r, c.g, c.b, 1f);
		TweenAlpha.Begin(_player_buff.gameObject, 1.0f, 0f);
	}

	// The ShowTrap buff shows the traps better.
	public void RefreshTrapShowState()
	{
		if (_cur_map_obj == null)
		{
			return;
		}
		foreach (MapTrapControl trap in _cur_map_obj.GetComponentsInChildren<MapTrapControl>(true))
		{
			trap.RefreshShowState();
		}
	}

	/// <summary>
	/// Traps wound the deployed heroes but never kill: CutHP takes 20% of life, CutMP 20% of mana,
	/// CutHPMP 15% of each, Poison 3% of life a second for 5 s; Stun holds the player for 2 s.
	/// </summary>
	public void OnMeetTrap(eTrapType type)
	{
		switch (type)
		{
		case eTrapType.CutHP:
			HurtTeam(0.2f, 0f);
			ShowPlayerBuff(Color.red);
			break;
		case eTrapType.CutMP:
			HurtTeam(0f, 0.2f);
			ShowPlayerBuff(new Color(0.2f, 0.4f, 1f));
			break;
		case eTrapType.CutHPMP:
			HurtTeam(0.15f, 0.15f);
			ShowPlayerBuff(new Color(1f, 0f, 1f));
			break;
		case eTrapType.Stun:
			PlayerControl.Instance.enabled = false;
			CancelInvoke("EndStun");
			Invoke("EndStun", 2f);
			ShowPlayerBuff(Color.yellow);
			break;
		case eTrapType.Poison:
			StartCoroutine(PoisonAsyc());
			ShowPlayerBuff(new Color(0.4f, 1f, 0.2f));
			break;
		}
		SoundManager.Instance.PlaySound("normal_attack");
	}

	private void EndStun()
	{
		PlayerControl.Instance.enabled = true;
	}

	private IEnumerator PoisonAsyc()
	{
		for (int i = 0; i < 5; ++i)
		{
			yield return new WaitForSeconds(1f);
			HurtTeam(0.03f, 0f);
		}
	}

	private void HurtTeam(float hpPercent, float mpPercent)
	{
		foreach (CharControl h in DataControl.Instance._heros)
		{
			if (h._charState._position < 0 || !h._charState._unlocked || h.IsDead())
			{
				continue;
			}
			if (hpPercent > 0)
			{
				h.SetHp(Mathf.Max(1f, h._charState._hp - h._charAttribute.Life * hpPercent));
			}
			if (mpPercent > 0)
			{
				h.SetMp(h._charState._mp - h._charAttribute.Mana * mpPercent);
			}
			DataControl.Instance.SaveHeroState(h._char_index, true);
		}
		UIControl.Instance.SetupHeroState();
	}

	/// <summary>
	/// An orb restores 30% of life (Hp) or mana (Mp) to the deployed heroes, and feeds the pet.
	/// </summary>
	public void OnMeetMapItem(eMapItemType type)
	{
		foreach (CharControl h in DataControl.Instance._heros)
		{
			if (h._charState._position < 0 || !h._charState._unlocked || h.IsDead())
			{
				continue;
			}
			if (type == eMapItemType.Hp)
			{
				h.SetHp(h._charState._hp + h._charAttribute.Life * 0.3f);
			}
			else
			{
				h.SetMp(h._charState._mp + h._charAttribute.Mana * 0.3f);
			}
			DataControl.Instance.SaveHeroState(h._char_index, true);
		}
		UIControl.Instance.SetupHeroState();

		if (type == eMapItemType.Hp)
		{
			Utils.Instance.ShowTip(Localization.Get("tip_recover_hp"));
			ShowPlayerBuff(new Color(0f, 1f, 0.6f));
		}
		else
		{
			Utils.Instance.ShowTip(Localization.Get("tip_recover_mp"));
			ShowPlayerBuff(new Color(0f, 1f, 1f));
		}
		SoundManager.Instance.PlaySound("sound_eff_impact_heal");

		BattleAwardControl.Instance.AddPetExp(Economicystem.GetMapPetExp(GetEnemyLevel()));
	}

	#endregion

	#region Drops

	// Drop icons and effects live in the map's frame (the map root's while no map is loaded).
	public Transform GetMapFrame()
	{
		if (_cur_map_obj != null)
		{
			return _cur_map_obj.transform;
		}
		return _map_root;
	}

	// A drop lands a little around its place; Vector3.zero means at the player.
	private Vector3 GetDropPos(Vector3 localPos)
	{
		Vector3 pos = localPos;
		if (pos == Vector3.zero)
		{
			pos = new Vector3(_player.localPosition.x, _player.localPosition.y, 0);
		}
		return pos + new Vector3(Random.Range(-50f, 50f), Random.Range(-30f, 30f), 0);
	}

	private Vector3 GetDropPos(Transform from)
	{
		if (from == null)
		{
			return GetDropPos(Vector3.zero);
		}
		return GetDropPos(GetMapFrame().InverseTransformPoint(from.position));
	}

	private ItemDropControl NewDropIcon(Vector3 pos)
	{
		if (_item_drop_obj == null)
		{
			Debug.LogError("MapControl._item_drop_obj is not set");
			return null;
		}
		GameObject go = Utils.Instance.QuickInstantiate(_item_drop_obj, GetMapFrame());
		go.transform.localPosition = pos;
		return go.GetComponent<ItemDropControl>();
	}

	// Left on the map until clicked (ItemDropControl.OnClickItem, OnClickHuFu, OnClickPet).
	private void PlaceOnMap(ItemDropControl icon, ItemBase item)
	{
		if (icon == null)
		{
			return;
		}
		icon.Setup(item, false);
		_drops_on_map.Add(icon.gameObject);
	}

	// Into the bag at once, the icon flying to the bag button; a full bag leaves it on the map.
	private void DropToBag(ItemBase item, bool autoCollect, Vector3 pos)
	{
		if (item == null)
		{
			return;
		}
		ItemDropControl icon = NewDropIcon(pos);
		if (autoCollect && BagControl.Instance.AddItem(item, -1, false))
		{
			if (icon != null)
			{
				icon.Setup(item, true, -1);
			}
		}
		else
		{
			PlaceOnMap(icon, item);
		}
	}

	public void DropEquipmentToMap(Equipment e, Vector3 localPos)
	{
		DropToBag(e, true, GetDropPos(localPos));
	}

	public void DropItemToMap(ConsumeItem item, Vector3 localPos)
	{
		DropToBag(item, true, GetDropPos(localPos));
	}

	public void DropItemToMap(ConsumeItem item, bool autoCollect, Vector3 localPos)
	{
		DropToBag(item, autoCollect, GetDropPos(localPos));
	}

	public void DropPotionToMap(Transform from)
	{
		DropToBag(ConsumeItemGenerator.GetInstance().GeneratorByQuality(0), true, GetDropPos(from));
	}

	/// <summary>
	/// autoCollect puts the talisman in the first free slot (equipped, else the talisman bag) and
	/// flies it there; with no slot free, or without autoCollect, it waits on the map.
	/// </summary>
	public void DropHuFuToMap(HuFu hufu, bool autoCollect, Vector3 localPos = default(Vector3))
	{
		if (hufu == null)
		{
			return;
		}
		ItemDropControl icon = NewDropIcon(GetDropPos(localPos));
		if (autoCollect)
		{
			bool equipped;
			int slot = HuFuManager.Instance.AddHuFu(hufu, 1.0f, -1, out equipped);
			if (slot >= 0)
			{
				if (icon != null)
				{
					icon.Setup(hufu, true, slot, !equipped);
				}
				return;
			}
			Utils.Instance.ShowTip(Localization.Get("tip_no_hufu_slot"));
		}
		PlaceOnMap(icon, hufu);
	}

	/// <summary>
	/// dropOnMap leaves the pet on the map to be clicked; false (the click) adds it to the pet list,
	/// refused when the list is full.
	/// </summary>
	public bool DropPetToMap(Pet pet, Vector3 localPos, bool dropOnMap = true)
	{
		if (pet == null)
		{
			return false;
		}
		if (dropOnMap)
		{
			PlaceOnMap(NewDropIcon(GetDropPos(localPos)), pet);
			return true;
		}

		if (PetManager.Instance.GetPetList().Count >= PetManager.PET_MAX_COUNT)
		{
			Utils.Instance.ShowTip(Localization.Get("tip_max_pet"));
			return false;
		}
		PetManager.Instance.AddPetToList(pet);
		if (PetManager.Instance.GetCurPetIndex() < 0)
		{
			PetManager.Instance.SetCurPet(PetManager.Instance.GetPetIndex(pet), true);
		}
		else
		{
			PetManager.Instance.SavePet();
		}
		return true;
	}

	public void DropBreadToMap(int count, Transform from = null)
	{
		DataControl.Instance.AddBread(count);
		Bread bread = new Bread();
		bread._count = count;
		ItemDropControl icon = NewDropIcon(GetDropPos(from));
		if (icon != null)
		{
			icon.Setup(bread, true, -1);
		}
	}

	/// <summary>
	/// Skill runes of one colour, credited at once.
	/// </summary>
	public void DropRuneStoneToMap(int count, Transform from, RuneStone.RuneType type)
	{
		DataControl.Instance.AddSkillRune(type, count);
		RuneStoneItem rune = new RuneStoneItem(type);
		rune._count = count;
		ItemDropControl icon = NewDropIcon(GetDropPos(from));
		if (icon != null)
		{
			icon.Setup(rune, true, -1);
		}
	}

	// Colour odds as in the battle chests (MapChestControl): red 40%, yellow 40%, blue 20%.
	public void DropRandomRuneStoneToMap(int count, Transform from)
	{
		int r = Random.Range(0, 100);
		RuneStone.RuneType type = RuneStone.RuneType.Blue;
		if (r < 40)
		{
			type = RuneStone.RuneType.Red;
		}
		else if (r < 80)
		{
			type = RuneStone.RuneType.Yellow;
		}
		DropRuneStoneToMap(count, from, type);
	}

	public void DropAdItemToMap()
	{
		ItemDropControl icon = NewDropIcon(GetDropPos(Vector3.zero));
		if (icon != null)
		{
			icon.SetupAsAd();
		}
	}

	public void RemoveHuFuOnMap(GameObject dropIcon)
	{
		_drops_on_map.Remove(dropIcon);
	}

	public void RemoveItemOnMap(GameObject dropIcon)
	{
		_drops_on_map.Remove(dropIcon);
	}

	// A chest falls onto the map and opens itself (MapChestControl.DropToGround).
	private MapChestControl DropChest(MapChestControl.ChestType type, Vector3 localPos)
	{
		if (_cur_map == null || _drop_chest_obj == null)
		{
			Debug.LogError("No map or MapControl._drop_chest_obj for a chest");
			return null;
		}
		Transform parent = _cur_map._map_item_parent != null ? _cur_map._map_item_parent.transform : _cur_map.transform;
		Vector3 pos = localPos;
		if (pos == Vector3.zero)
		{
			pos = new Vector3(_player.localPosition.x, _player.localPosition.y + 80, 0);
		}

		GameObject go = Utils.Instance.QuickInstantiate(_drop_chest_obj, parent);
		// MapItemControlBase.GetPosInMap adds the parent's position.
		go.transform.localPosition = pos - new Vector3(parent.localPosition.x, parent.localPosition.y, 0);
		MapChestControl chest = go.GetComponent<MapChestControl>();
		chest._chestType = type;
		chest._auto_open = true;
		chest._is_block_player = false;
		return chest;
	}

	/// <summary>
	/// The chest the HUD promised for clearing the floor (UIControl._equip_or_item).
	/// </summary>
	public void DropBigChestToMap(Vector3 localPos)
	{
		MapChestControl chest = DropChest(UIControl.Instance._equip_or_item ? MapChestControl.ChestType.Big_equip : MapChestControl.ChestType.Big_item, localPos);
		if (chest != null)
		{
			UIControl.Instance.SetMapChestOpen(true);
			chest.DropToGround();
		}
	}

	public void DropHanBingChestToMap(Vector3 localPos)
	{
		MapChestControl chest = DropChest(MapChestControl.ChestType.HanBing, localPos);
		if (chest != null)
		{
			chest._hanbingLevel = _cur_hanbing_map_index;
			UIControl.Instance.SetMapChestOpen(true);
			chest.DropToGround();
		}
	}

	// count is the chest's level (the item's _count).
	public void DropHongLianChestToMap(Vector3 localPos, int count)
	{
		MapChestControl chest = DropChest(MapChestControl.ChestType.Honglian, localPos);
		if (chest != null)
		{
			chest._honglianLevel = count;
			chest.DropToGround();
		}
	}

	// count is the chest's level; battle chests read it from _honglianLevel.
	public void DropBattleChestToMap(eBattleChestType type, Vector3 localPos, int count)
	{
		MapChestControl chest = DropChest((MapChestControl.ChestType)((int)MapChestControl.ChestType.BattleChestBlue + (int)type), localPos);
		if (chest != null)
		{
			chest._honglianLevel = count;
			chest.DropToGround();
		}
	}

	#endregion

	#region Button positions

	// Where a HUD transform is, in the drop icons' frame; it moves as the map scrolls.
	private Vector3 GetMapPos(Transform t)
	{
		if (t == null)
		{
			return Vector3.zero;
		}
		return GetMapFrame().InverseTransformPoint(t.position);
	}

	public Vector3 GetAdBtnPos()
	{
		return GetMapPos(_ad_btn);
	}

	public Vector3 GetBagBtnPos()
	{
		return GetMapPos(_bag_btn);
	}

	public Vector3 GetHeroBtnPos()
	{
		return GetMapPos(_hero_btn);
	}

	public Vector3 GetPetBtnPos()
	{
		return GetMapPos(_pet_btn);
	}

	/// <summary>
	/// HuFuManager gives the slot's position summed over its five nearest levels, so it is in the
	/// frame of the slot's fifth ancestor.
	/// </summary>
	public Vector3 GetHuFuBtnPos(int slot, bool inBag)
	{
		slot = Mathf.Max(0, slot);
		Vector3 pos = HuFuManager.Instance.GetHuFuBtnPos(slot, inBag);
		Transform frame = HuFuManager.Instance._hufu_states[inBag ? 0 : slot].transform;
		for (int i = 0; i < 5 && frame != null; ++i)
		{
			frame = frame.parent;
		}
		if (frame != null)
		{
			pos = frame.TransformPoint(pos);
		}
		return GetMapFrame().InverseTransformPoint(pos);
	}

	#endregion
}

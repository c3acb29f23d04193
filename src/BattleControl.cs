/*
 * Runs a Unity battle screen. It builds a grid of characters keyed by cell, lets heroes choose
 * actions or act automatically, spawns summons during the fight, decides win or loss, and hands
 * out rewards. StartBattle resets per-battle state, destroys leftover non-hero objects, and places
 * heroes and then enemies through ArrangeCharPos (grid cell and dictionary entry) and
 * ArrangeCharTransform (parent and screen position). The summon methods likewise put each new
 * character into _all_Chars_dic and call ArrangeCharTransform, so that dictionary is the shared
 * record that turn choice, win checks and rewards all read. Loss and Win both end in OnBattleEnd;
 * Win then calls GetBattleReward for map fights or drops gamble loot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System.Linq;
using UnityEngine.UI;

public partial class BattleControl : MonoBehaviour {

	/// <summary>
	/// Set in the constructor, so the most recently constructed component is the one every Instance
	/// call reaches, including Escape's OnActionSelected.
	/// </summary>
	public  static BattleControl Instance;

	/// <summary>
	/// Every character on the field, keyed by grid cell. Player columns are 7–8, enemy columns 0–1
	/// and the middle columns 3–5 hold walls; rows are 0–3. Dictionary.Add throws on a duplicate
	/// key, so two characters can never share a cell.
	/// </summary>
	public Dictionary<Vector2, CharControl> _all_Chars_dic = new Dictionary<Vector2, CharControl>();
	public GameObject _battle_all;
	public GameObject _summon_obj;
	public GameObject _summon_wall_obj;
	public GameObject _summon_skeleton_obj;
	public Transform _player_parent;
	public Transform _enemy_parent;
	public Transform _item_parent;
	public Transform _player_center;
	public Transform _enemy_center;
	public Transform _outside_parent;

	[HideInInspector]
	public int _actionFrame = 0;
	/// <summary>
	/// Kill tally for rewards. It is raised both by corpse conversion and by GetBattleReward, which
	/// caps it at 8.
	/// </summary>
	private int _killedCount = 0;

	private bool _isGamble = false;
	/// <summary>
	/// Null for gamble battles, which skips map-enemy reset, hufu debuffs and map rewards.
	/// </summary>
	private MapEnemyControl _cur_enemy;

	/// <summary>
	/// LoadSummonBossPrepare picks one entry at random, so this list needs at least one entry when
	/// that method runs.
	/// </summary>
	public List<GameObject> _summon_boss = new List<GameObject>(); 
	/// <summary>
	/// Indexed by a hero's _char_index. A missing or null entry means no hero summon for that hero.
	/// </summary>
	public List<GameObject> _summon_hero = new List<GameObject>(); 

	public BattleControl(){
		Instance = this;
	}

	// Use this for initialization
	void Start () {
		// On screens wider than 16:9 the action bar's parent is shrunk to 0.9 and shifted 60 units
		// right. For example, 2400×1080 gives a ratio of about 2.22, so it is scaled; 1920×1080
		// gives exactly 1.7778, so it is not.
		float ratio = (float)Screen.width / (float)Screen.height;

		if(ratio > 1.7777778f){
			_battle_actionbar.transform.parent.localScale = new Vector3(0.9f,0.9f,0.9f);
			
			_battle_actionbar.transform.parent.localPosition = new Vector3(60f, 0,0);
		}
        

		// The saved auto-battle choice is loaded once here; OnClickAutoBattle keeps it in sync
		// afterwards.
		_is_autobattle = DataControl.Instance.GetIsAutoBattle();
	}

	/// <summary>
	/// Buffer keys cycled by AddBufferTest, one key per pass, applied to every character.
	/// </summary>
	private string[] buferNames = new string[]
	{
		"BF_Add_Armor",
		"BF_Sub_Armor",
		"BF_Add_Damage",
		"BF_Sub_Damage",
		"BF_Add_Speed",
		"BF_Sub_Speed",
		"BF_Add_Dodge",
		"BF_Sub_Dodge",
		"BF_Add_Crit_chance",
		"BF_Add_Crit_damage",
		"BF_Add_Block_chance",
		"BF_Add_Block_amount",
		"BF_Sleep",
		"BF_Stun",
		"BF_Chill",
		"BF_Blind",
		"BF_Silence",
		"BF_Noheal",
		"BF_Stone",
		"BF_Freeze",
		"BF_Poison",
		"BF_Abs_Damage",
		"BF_Abs_Melee_Damage",
		"BF_Abs_Missile_Damage",
		"BF_HealSeed",
		"BF_Deep_dmage",
		"BF_Phy_Shield",
		"BF_Reduce_all_damage",
		"BF_Taunt",
	};

	/// <summary>
	/// Starting point of the test cycle; it wraps to 0 once it reaches the array length.
	/// </summary>
	private int buferName_index = 9;
	
	// Update is called once per frame
	void Update () {
		// Each frame while the battle root is active, every character hides its status message and
		// refreshes its buffer visuals.
		if(_battle_all.activeSelf){
			foreach(KeyValuePair<Vector2,CharControl> item in _all_Chars_dic){
				item.Value.ShowBattleStatusMessage(false);
				item.Value._bufferManager.RefreshLightringStatus();
			}
		}
	}

	public bool InBattle(){
		return _inbattle;
	}

	IEnumerator BattleOpen(){
		// The background starts transparent and both sides start off-screen. After half a second
		// the background fades to 0.8 alpha while players slide to x=280 and enemies to x=-400.
		_bg.alpha = 0;
		_player_parent.transform.localPosition = new Vector3(780,0,0);
		_enemy_parent.transform.localPosition = new Vector3(-900,0,0);
		yield return new WaitForSeconds(0.5f);
		TweenAlpha.Begin(_bg.gameObject, 0.5f, 0.8f);
		iTween.MoveTo(_player_parent.gameObject, iTween.Hash("x", 280, "islocal", true, "time", 0.5f));
		iTween.MoveTo(_enemy_parent.gameObject, iTween.Hash("x", -400, "islocal", true, "time", 0.5f));
	}

	public void StartGambleBattle(){

		// A null map enemy is fine here, because the gamble flag routes loading to LoadGambleEnemy
		// instead of LoadEnemy.
		StartBattle(null, true);
	}

	public void StartBattle(MapEnemyControl mapenemy, bool isGamble = false){
		
		MapControl.Instance.BattleBegin();
		UIControl.Instance.ShowUI(false);

		// Battle runs faster than the base test time scale: 1.8× with the speed map buff,
		// otherwise 1.2×. OnBattleEnd restores the base scale.
		if(MapBuffManager.Instance.HasBuff(eMapBuffType.AddBattleSpeed)){
			Time.timeScale = TestBed.Instance._time_scale * 1.8f;
		}else{
			Time.timeScale = TestBed.Instance._time_scale * 1.2f;
		}

		_inbattle = true;

		_isGamble = isGamble;
		_cur_enemy = mapenemy;

		// Clearing the dictionary before any Load call is required; otherwise leftover cells from
		// the last fight would make Add throw on duplicate positions.
		_all_Chars_dic.Clear();

		_actionFrame = 0;

		_escape = false;
		_fuhuoTimes = 0;
		_tibuTimes = 0;

		// Stale enemies, items and summons are destroyed before heroes are re-placed. Heroes are
		// kept because their objects persist across battles.
		ClearAll();
		LoadHero();

		if(isGamble){
			LoadGambleEnemy();
		} else {
			LoadEnemy(mapenemy);
		}

		// The direct-win test flag jumps straight to Win without showing the battle root or
		// running any turn.
		if(TestBed.Instance._debug_directwin){
			StartCoroutine(Win());
			return;
		}
		
		_battle_all.SetActive(true);

		// The test-buffer flag replaces the real battle loop with an endless buffer showcase.
		if(TestBed.Instance._debug_testbuffer){
			StartCoroutine(testBuffer());
		}else{
			StartCoroutine(DoBattle());
		}
	}

	private void ArrangeCharPos(CharControl charControl){
		if(charControl.isPlayer()){
			// Turns a 0–7 slot index into a grid cell: column = slot/4, row = slot%4. Players
			// mirror to the right, so column = 8 - slot/4. For example, player slot 5 gives cell
			// (7,1), and enemy slot 6 gives cell (1,2).
			charControl.Position = new Vector2(8 - charControl._charState._position/4, charControl._charState._position%4);
		} else {
			charControl.Position = new Vector2(charControl._charState._position/4, charControl._charState._position%4);
		}
		_all_Chars_dic.Add(charControl.Position, charControl);
	}


	/// <summary>
	/// Chooses a parent by column band and sets the local position. Columns 6 and above go to the
	/// player parent (shifted by 6), columns 3–5 go to the item parent (shifted by 4, with a
	/// 60-unit spacing), and the rest go to the enemy parent.
	/// </summary>
	private void ArrangeCharTransform(CharControl charControl){
		int x_offset = 120;
		int y_offset = 100;
		int y_boss_additon = 65;

		float x_forward = 0;

		float x_position = charControl.Position.x;

		if(x_position >= 6){
			charControl.transform.parent = _player_parent;
			x_position -= 6;
		} else if(x_position >= 3 && x_position < 6){

			charControl.transform.parent = _item_parent;
			x_position -= 4;
			x_offset = 60;
		} else{

			charControl.transform.parent = _enemy_parent;
		}

		if(charControl._charIdentity == CharControl.eCharIdentity.Boss){
			charControl.transform.localScale = new Vector3(1.2f,1.2f,1.2f);
		} else {
			charControl.transform.localScale = new Vector3(1f,1f,1f);
		}

		// Each lower row shifts 65 units left and 100 units down, and row 0 starts at y=150. For
		// example, player cell (7,1) gives x_position 1, so x = 120 - 65 = 55 and y = -100 + 150 =
		// 50.
		charControl.transform.localPosition = new Vector3(x_forward + x_position * x_offset - charControl.Position.y * y_boss_additon, -charControl.Position.y * y_offset + 1.5f * y_offset,0f);
		charControl.PrepareBattle();
	}

	private void ClearAll(){
		Utils.ClearChildren(_enemy_parent);
		Utils.ClearChildren(_item_parent);
		// Destroy is deferred to the end of the frame, so children stay in place while this index
		// loop runs. Children without a CharControl are kept.
		for(int i = 0; i < _player_parent.childCount; ++i){
			Transform t = _player_parent.GetChild(i);
			CharControl charControl = t.gameObject.GetComponent<CharControl>();
			if(charControl != null && charControl._charIdentity != CharControl.eCharIdentity.Player){
				GameObject.Destroy(t.gameObject);
			}
		}
		for(int i = 0; i < _outside_parent.childCount; ++i){
			Transform t = _outside_parent.GetChild(i);
			CharControl charControl = t.gameObject.GetComponent<CharControl>();
			if(charControl != null && charControl._charIdentity != CharControl.eCharIdentity.Player){
				GameObject.Destroy(t.gameObject);
			}
		}
	}

	private void LoadHero(){
		foreach(CharControl char0 in DataControl.Instance._heros){
			// A negative slot means a benched hero: it is parked under the outside parent and
			// never enters the grid.
			if(char0._charState._position < 0){
				char0.transform.parent = _outside_parent;
				char0.transform.localPosition = Vector3.zero;
			} else{
				ArrangeCharPos(char0);

				ArrangeCharTransform(char0);
			}
		}
	}

	
	private void LoadEnemyEquip(GameObject enemyObj, int level){
		CharControl charControl = enemyObj.GetComponent<CharControl>();
		// Only prefabs with a child named "Equipment" get a fixed item. Its quality tier comes
		// from the current map type and progress.
		GameObject equipPrefab = Utils.FindChild(enemyObj, "Equipment");
		if(equipPrefab != null){
			FixedEquipment f = equipPrefab.GetComponent<FixedEquipment>();
			f._dropLevel = level;

			//紫色装备通过关卡计算
			Equipment.EquipmentQuality quality = Equipment.EquipmentQuality.Normal;
			// On Normal maps the zhoumu value picks the quality (1 → Excellent, 2 → Ancient).
			// HongLian uses its map index (above 6 → Ancient, above 3 → Excellent). Any other map
			// type falls to the hanbing index (above 3 → Ancient, above 1 → Excellent).
			if(MapControl.Instance._cur_map_type == eMapType.Normal){
				int zhoumu = DataControl.Instance.GetZhoumu();
				if (zhoumu == 1) {
					quality = Equipment.EquipmentQuality.Excellent;
				} else if (zhoumu == 2) {
					quality = Equipment.EquipmentQuality.Ancient;
				}
			} else if (MapControl.Instance._cur_map_type == eMapType.HongLian){
				if (MapControl.Instance._cur_honglian_map_index > 6) {
					quality = Equipment.EquipmentQuality.Ancient;
				} else if (MapControl.Instance._cur_honglian_map_index > 3) {
					quality = Equipment.EquipmentQuality.Excellent;
				}
			} else {
				if (MapControl.Instance._cur_hanbing_map_index > 3) {
					quality = Equipment.EquipmentQuality.Ancient;
				} else if (MapControl.Instance._cur_hanbing_map_index > 1) {
					quality = Equipment.EquipmentQuality.Excellent;
				}
			}

			// The last argument is level/8 with a floor of 1. For example, level 20 gives 2 and
			// level 5 gives 1.
			Equipment equip = EquipmentGenerator.Instance.GeneratorFixedEquipment(equipPrefab, charControl._charState._level, quality, 
				Mathf.Max(1,(int)(charControl._charState._level/8)));
			charControl._charState.GetCurrentEquipments().Add(0, equip);
		}
	}

	private void LoadGambleEnemy(){
		// The slot index comes from the list position, so a null entry leaves that slot empty
		// rather than shifting later enemies.
		for(int index = 0; index < GambleControl.Instance._enemy_objs.Count; ++index){
			GameObject enemyObj = GambleControl.Instance._enemy_objs[index];
			if(enemyObj != null){
				GameObject enemy = Instantiate(enemyObj) as GameObject;
				enemy.transform.localScale = Vector3.one;
				CharControl charControl = enemy.GetComponent<CharControl>();
				charControl._charState._level = GambleControl.Instance.GetGambleBattleLevel();
				charControl._attrRatio = GambleControl.Instance.GetGambleBattleRatio();

				if(charControl._charState._skillStates != null){
					for(int i = 0; i < charControl._charState._skillStates.Count; ++i){
						// Skill level follows character level as level/4 + 1 in integer math. For
						// example, level 10 gives skill level 3.
						charControl._charState._skillStates[i]._level = charControl._charState._level/4 + 1;
					}
				}

				LoadEnemyEquip(enemy, charControl._charState._level);

				// ResetAttribute runs before hp and mp are filled from Life and Mana, so every
				// enemy starts at full values of the recomputed attributes.
				charControl.ResetAttribute();
				charControl._charState._position = index;
				charControl._charState._hp = charControl._charAttribute.Life;
				charControl._charState._mp = charControl._charAttribute.Mana;

				//减少时间状态
				float reduceTime = MapControl.Instance.GetEnemyReduceTime();
				// These reductions are added after ResetAttribute and after hp/mp are set. Hard
				// controls get the full value and the softer ones a quarter: a reduceTime of 2
				// adds 2 to stone, stun, freeze and silence, and 0.5 to the other four.
				charControl._charAttribute.Stone_reduce_time += reduceTime;
				charControl._charAttribute.Stun_reduce_time += reduceTime;
				charControl._charAttribute.Freeze_reduce_time += reduceTime;
				charControl._charAttribute.Silence_reduce_time += reduceTime;
				charControl._charAttribute.Noheal_reduce_time += reduceTime/4;
				charControl._charAttribute.Chill_reduce_time += reduceTime/4;
				charControl._charAttribute.Blind_reduce_time += reduceTime/4;
				charControl._charAttribute.Sleep_reduce_time += reduceTime/4;
				//怪物变强
				float enhanceHero = MapControl.Instance.GetEnemyEnhanceHero();
				charControl._charAttribute.Enhance_player += enhanceHero;
				ArrangeCharPos(charControl);

				ArrangeCharTransform(charControl);
			}
		}
	}
	
	private void LoadEnemy(MapEnemyControl mapenemy){
		// The kill tally restarts here for map battles. Corpse conversions and GetBattleReward add
		// to it later.
		_killedCount = 0;
		for(int i = 0; i < mapenemy._enemy_objs.Count; ++i){
			GameObject enemyObj = mapenemy._enemy_objs[i];
			if(enemyObj != null){
				GameObject enemy = Instantiate(enemyObj) as GameObject;
				enemy.transform.localScale = Vector3.one;
				CharControl charControl = enemy.GetComponent<CharControl>();
				charControl._attrRatio = mapenemy._difficultyRatio;
				charControl._charState._level = mapenemy._ememyLevel;
				
				if(charControl._charState._skillStates != null){
					for(int index = 0; index < charControl._charState._skillStates.Count; ++index){
						charControl._charState._skillStates[index]._level = charControl._charState._level/4 + 1;
					}
				}

				if(mapenemy._additionSkill != null && charControl._skillTree != null){
					// Appends the map enemy's extra skill prefab to the skill tree before
					// attributes are recomputed.
					charControl._skillTree._skillPrefab.Add(mapenemy._additionSkill);
				}

				LoadEnemyEquip(enemy, charControl._charState._level);

				// A Rare map enemy makes every member an elite. In a Boss group, members that are
				// not the boss itself become elites.
				if(mapenemy._type == MapEnemyControl.MapEnemyType.Rare){
					charControl._charIdentity = CharControl.eCharIdentity.Elites;
				}

				if(mapenemy._type == MapEnemyControl.MapEnemyType.Boss && charControl._charIdentity != CharControl.eCharIdentity.Boss){
					charControl._charIdentity = CharControl.eCharIdentity.Elites;
				}


				charControl.ResetAttribute();
				charControl._charState._position = i;

				// Life multipliers stack. Non-boss members of a Boss group get max(1.5, level/20),
				// and Rare members get max(1, level/30); above level 80 Life doubles again. For
				// example, a level-90 non-boss in a Boss group gets 4.5 × 2 = 9× Life.
				if(mapenemy._type == MapEnemyControl.MapEnemyType.Boss && charControl._charIdentity != CharControl.eCharIdentity.Boss){
					float hRatio = (int)charControl._charState._level / 20.0f;
					hRatio = Mathf.Max(1.5f, hRatio);
					charControl._charAttribute.Life *= hRatio;
				}

				if(mapenemy._type == MapEnemyControl.MapEnemyType.Rare){
					charControl._charIdentity = CharControl.eCharIdentity.Elites;
					float hRatio = (int)charControl._charState._level / 30.0f;
					hRatio = Mathf.Max(1.0f, hRatio);
					charControl._charAttribute.Life *= hRatio;
				}

				if(mapenemy._ememyLevel > 80){
					charControl._charAttribute.Life *= 2;
				}

				// hp is set only after every Life multiplier, so enemies start at their boosted
				// maximum.
				charControl._charState._hp = charControl._charAttribute.Life;
				charControl._charState._mp = charControl._charAttribute.Mana;

				//减少时间状态
				float reduceTime = MapControl.Instance.GetEnemyReduceTime();
				charControl._charAttribute.Stone_reduce_time += reduceTime;
				charControl._charAttribute.Stun_reduce_time += reduceTime;
				charControl._charAttribute.Freeze_reduce_time += reduceTime;
				charControl._charAttribute.Silence_reduce_time += reduceTime;
				charControl._charAttribute.Noheal_reduce_time += reduceTime/4;
				charControl._charAttribute.Chill_reduce_time += reduceTime/4;
				charControl._charAttribute.Blind_reduce_time += reduceTime/4;
				charControl._charAttribute.Sleep_reduce_time += reduceTime/4;
				//怪物变强
				float enhanceHero = MapControl.Instance.GetEnemyEnhanceHero();
				charControl._charAttribute.Enhance_player += enhanceHero;
				ArrangeCharPos(charControl);

				ArrangeCharTransform(charControl);
			}
		}
	}

	public List<CharControl> LoadSummonOnCorpsePrepare(CharControl owner, int maxCount){
		List<CharControl> summons = new List<CharControl>();
		List<Vector2> removeChars = new List<Vector2>();

		int count = maxCount;
		// Only dead Enemy or Elites characters qualify, up to maxCount of them. The post-decrement
		// means maxCount 2 converts exactly two, and 0 converts none.
		foreach(KeyValuePair<Vector2, CharControl> kvp in _all_Chars_dic){
			if(kvp.Value.IsDead()){
				if(kvp.Value._charIdentity == CharControl.eCharIdentity.Enemy || 
				   kvp.Value._charIdentity == CharControl.eCharIdentity.Elites){
					if(count-- > 0){
						kvp.Value.transform.parent = _outside_parent;
						kvp.Value.transform.localPosition = Vector3.zero;
						// Converted corpses count as kills now, because they leave the dictionary
						// and the reward pass would not see them.
						_killedCount++;

						removeChars.Add(kvp.Key);
					}
				}
			}
		}
		// Removal happens after the loop because a dictionary cannot change while it is being
		// enumerated. Each freed cell then gets a skeleton for the owner at the same position.
		foreach(Vector2 v in removeChars){
			_all_Chars_dic.Remove(v);
			GameObject enemy = Instantiate(_summon_skeleton_obj) as GameObject;
			enemy.transform.localScale = Vector3.one;
			CharControl charControl = enemy.GetComponent<CharControl>();
			ConfigureSummon(enemy, charControl, owner);
			charControl.Position = v;
			_all_Chars_dic.Add(charControl.Position, charControl);
			
			ArrangeCharTransform(charControl);
			summons.Add(charControl);
		}
		
		return summons;
	}

	/// <summary>
	/// Scans the middle columns 3–5, row by row. The player side scans from column 5 downward and
	/// the enemy side from column 3 upward; the first free cell wins. (-1,-1) means every middle
	/// cell is taken.
	/// </summary>
	private Vector2 FindSummonWallPosition(bool isPlayer){
		if(isPlayer){
			for(int x = 5; x >= 3; --x){
				for(int y = 0; y < 4; ++y){
					Vector2 vec = new Vector2(x,y);
					if(!_all_Chars_dic.ContainsKey(vec)){
						return vec;
					}
				}
			}
		} else{
			for(int x = 3; x <= 5; ++x){
				for(int y = 0; y < 4; ++y){
					Vector2 vec = new Vector2(x,y);
					if(!_all_Chars_dic.ContainsKey(vec)){
						return vec;
					}
				}
			}
		}
		return new Vector2(-1,-1);
	}

	public List<CharControl> LoadSummonWallPrepare(CharControl owner){
		List<CharControl> summons = new List<CharControl>();

		Vector2 position = FindSummonWallPosition(owner.isPlayer());
		// At most one wall is placed per call. The identity is set before ConfigureSummon so that
		// ConfigureSummon runs on the wall identity.
		if(position.x != -1){
			GameObject enemy = Instantiate(_summon_wall_obj) as GameObject;
			enemy.transform.localScale = Vector3.one;
			CharControl charControl = enemy.GetComponent<CharControl>();
			charControl._charIdentity = owner.isPlayer()?CharControl.eCharIdentity.Player_summon_wall:CharControl.eCharIdentity.Enemy_summon_wall;
			ConfigureSummon(enemy, charControl, owner);

			charControl.Position = position;
			_all_Chars_dic.Add(charControl.Position, charControl);
			
			ArrangeCharTransform(charControl);
			summons.Add(charControl);
		}

		return summons;
	}

	/// <summary>
	/// Marks which of the 8 slot indices are used on the requested side and returns the highest
	/// free one, or -1 when all 8 are taken. For example, used slots 0,1,2,5,7 return 6. Every slot
	/// index on the field must be below 8 or the array lookup throws.
	/// </summary>
	private int FindSummonPosition(bool isPlayer){
		bool[] positions = new bool[]{
			false,false,false,false,false,false,false,false,
		};
		foreach(KeyValuePair<Vector2, CharControl> kvp in _all_Chars_dic){
			if(isPlayer == kvp.Value.isPlayer()){
				if(kvp.Value._charState._position >= 0){
					positions[kvp.Value._charState._position] = true;
				}
			}	
		}
		for(int i = positions.Length - 1; i >= 0; --i){
			if(!positions[i]){
				return i;
			}
		}
		return -1;
	}

	public List<CharControl> LoadSummonPrepare(CharControl owner){
		List<CharControl> summons = new List<CharControl>();

		// Always searches the player side's slots. The resulting cell still depends on the
		// summon's own isPlayer in ArrangeCharPos.
		int pos = FindSummonPosition(true);
		if(pos != -1){
			GameObject enemy = Instantiate(_summon_obj) as GameObject;
			enemy.transform.localScale = Vector3.one;
			CharControl charControl = enemy.GetComponent<CharControl>();
			// Gamble battles scale the summon by the gamble ratio; otherwise ConfigureSummon falls
			// back to map difficulty.
			if(_isGamble){
				ConfigureSummon(enemy, charControl, owner,GambleControl.Instance.GetGambleBattleRatio());
			} else{
				ConfigureSummon(enemy, charControl, owner);
			}

			// These four reductions are copied after ConfigureSummon's ResetAttribute, so the
			// recompute there cannot overwrite them.
			charControl._charAttribute.Reduce_boss = owner._charAttribute.Reduce_boss;
			charControl._charAttribute.Reduce_elites = owner._charAttribute.Reduce_elites;
			charControl._charAttribute.Reduce_melee = owner._charAttribute.Reduce_melee;
			charControl._charAttribute.Reduce_missile = owner._charAttribute.Reduce_missile;

			charControl._charState._position = pos;
			ArrangeCharPos(charControl);
			
			ArrangeCharTransform(charControl);
			summons.Add(charControl);
		}
		return summons;
	}

	public List<CharControl> LoadSummonHeroPrepare(CharControl owner){
		List<CharControl> summons = new List<CharControl>();
		// Searches the enemy side's slots, then clones a random fielded hero through the matching
		// entry in _summon_hero.
		int pos = FindSummonPosition(false);
		if(pos != -1){
			List<CharControl> heroes = new List<CharControl>();
			foreach(CharControl char0 in DataControl.Instance._heros){
				if(char0._charState._position >= 0){
					heroes.Add(char0);
				}
			}
			if(heroes.Count > 0){
				GameObject heroObj = null;
				CharControl hero = heroes[UnityEngine.Random.Range(0,heroes.Count)];
				if(hero._char_index < _summon_hero.Count){
					heroObj = _summon_hero[hero._char_index];
				}
				
				if (heroObj != null){
					GameObject heroSummon = Instantiate(heroObj) as GameObject;
					heroSummon.transform.localScale = Vector3.one;
					CharControl charControl = heroSummon.GetComponent<CharControl>();
					charControl._owner = owner;
					// This path does not go through ConfigureSummon. The clone keeps its prefab's
					// ratio, gets no control-time reductions, and has its skill level capped at
					// 15; for example, level 60 gives 16, which becomes 15.
					charControl._charState._level = hero._charState._level;
					if(charControl._charState._skillStates != null){
						for(int i = 0; i < charControl._charState._skillStates.Count; ++i){
							charControl._charState._skillStates[i]._level = (int)charControl._charState._level/4 + 1;
							charControl._charState._skillStates[i]._level = (int)Mathf.Min(15, charControl._charState._skillStates[i]._level);
						}
					}
					
					// The clone receives the same Equipment entries, under the same keys, as the
					// chosen hero's current gear.
					foreach(KeyValuePair<int,Equipment> item in hero._charState.GetCurrentEquipments()){
						charControl._charState.GetCurrentEquipments().Add(item.Key,item.Value);
					}
					
					charControl.ResetAttribute();
					// Energy is set to 100 after ResetAttribute.
					charControl._charState._ep = 100f;
					charControl._charState._position = pos;
					ArrangeCharPos(charControl);
					
					ArrangeCharTransform(charControl);
					summons.Add(charControl);
				}
			}
		}
		return summons;
	}
	
	public List<CharControl> LoadSummonBossPrepare(CharControl owner){
		List<CharControl> summons = new List<CharControl>();

		int pos = FindSummonPosition(false);
		if(pos != -1){
			// Chooses uniformly among the boss prefabs.
			GameObject bossObj = _summon_boss[UnityEngine.Random.Range(0,_summon_boss.Count)];

			GameObject boss = Instantiate(bossObj) as GameObject;
			boss.transform.localScale = Vector3.one;
			CharControl charControl = boss.GetComponent<CharControl>();
			charControl._charIdentity = CharControl.eCharIdentity.Enemy_summon;
			// Always passes the gamble ratio; if that ratio is 0, ConfigureSummon uses map
			// difficulty instead.
			ConfigureSummon(boss, charControl, owner,GambleControl.Instance.GetGambleBattleRatio());
			charControl._charState._position = pos;
			ArrangeCharPos(charControl);
			
			ArrangeCharTransform(charControl);
			summons.Add(charControl);
		}

		return summons;
	}

	public List<CharControl> FindSummonByOwner(CharControl owner){
		List<CharControl> summons = new List<CharControl>();
		foreach(KeyValuePair<Vector2, CharControl> kvp in _all_Chars_dic){
			if(!kvp.Value.IsDead()){
				// Only living summons and items are returned, and only those whose _owner is this
				// exact character.
				if(kvp.Value.isSummon() || kvp.Value.isItem()){
					if(kvp.Value._owner == owner){
						summons.Add(kvp.Value);
					}
				}
			}
		}

		return summons;
	}


	private void ConfigureSummon(GameObject summonObj, CharControl summon, CharControl owner, float attrRatio = 0){
		summon._owner = owner;
		summon._charState._level = owner._charState._level;
		// An attrRatio of 0 means "use map difficulty", so a caller cannot request a real ratio of
		// 0.
		if(attrRatio != 0){
			summon._attrRatio = attrRatio;
		}else{
			summon._attrRatio = MapControl.Instance.GetEnemyDifficult();
		}
		if(summon._charState._skillStates != null){
			for(int index = 0; index < summon._charState._skillStates.Count; ++index){
				summon._charState._skillStates[index]._level = summon._charState._level/4 + 1;
			}
		}
		// The summon goes through the same gear, attribute reset and control-time reductions as
		// map enemies, using the owner's level.
		LoadEnemyEquip(summonObj, summon._charState._level);
		
		summon.ResetAttribute();

		//减少时间状态
		float reduceTime = MapControl.Instance.GetEnemyReduceTime();
		summon._charAttribute.Stone_reduce_time += reduceTime;
		summon._charAttribute.Stun_reduce_time += reduceTime;
		summon._charAttribute.Freeze_reduce_time += reduceTime;
		summon._charAttribute.Silence_reduce_time += reduceTime;
		summon._charAttribute.Noheal_reduce_time += reduceTime/4;
		summon._charAttribute.Chill_reduce_time += reduceTime/4;
		summon._charAttribute.Blind_reduce_time += reduceTime/4;
		summon._charAttribute.Sleep_reduce_time += reduceTime/4;
	}

	public void ExchangeHero(CharControl hero, CharControl newHero){
		// The old hero leaves the grid and is parked outside. The new hero takes the vacated cell
		// only if it has a non-negative slot; otherwise that cell stays empty.
		_all_Chars_dic.Remove(hero.Position);

		hero.transform.parent = _outside_parent;
		hero.transform.localPosition = Vector3.zero;

		if(newHero._charState._position >= 0){
			newHero.Position = hero.Position;

			_all_Chars_dic.Add(newHero.Position, newHero);
			ArrangeCharTransform(newHero);
		}
	}

	private bool _is_autobattle = false;
	private bool _escape = false;
	private bool _waiting_action = false;
	private BattleActionControl _selected_action;
	public GameObject _battle_actionbar;
	public BattleActionControl[] _battle_actions;
	public GameObject _escape_btn;

	/// <summary>
	/// Reset to 0 by StartBattle at the start of every battle.
	/// </summary>
	public int _fuhuoTimes = 0;
	public int _tibuTimes = 0;

	public bool _inbattle = false;

	public void OnActionSelected(BattleActionControl action){
		// Ends the polling loop in WaitChooseAction. A null action, as Escape sends, means the
		// hero does nothing this turn.
		_waiting_action = false;
		_selected_action = action;
	}

	public IEnumerator WaitChooseAction(CharControl cur_hero){

		// With auto battle on, the hero picks its own action and no bar is shown.
		if(_is_autobattle){
			yield return StartCoroutine(cur_hero.Action());
			yield break;
		}

		foreach(KeyValuePair<Vector2, CharControl> item in _all_Chars_dic){
			if(item.Value._charIdentity == CharControl.eCharIdentity.Player && item.Value != cur_hero){
				item.Value.BeDark(true);
			}
		}
		cur_hero.ReadyAction(true);

		// Every button is hidden first; Setup on each used slot is expected to show it again. The
		// hero's usable actions must not outnumber _battle_actions, or indexing throws.
		foreach(BattleActionControl action in _battle_actions){
			action.gameObject.SetActive(false);
		}

		int index = 0;

		//attack
		_battle_actions[index].Setup(null, null, BattleActionControl.CantCastReason.None, BattleActionControl.CostType.Mp, false);
		index++;

		//skill
		bool forbid_magic;
		BattleActionControl.CantCastReason cantCastReason;

		foreach(SkillBase skill in cur_hero._skillTree._skillList){
			if(skill._castType == SkillBase.SkillCastType.Active &&
			   skill._currentLevel > 0){
				// index is at least 1 at this point, so forbid_magic reduces to whether the hero
				// is silenced.
				forbid_magic = index>0 && cur_hero._bufferManager._battleBuffer.ContainsKey("BF_Silence");
				cantCastReason = SkillHelper.Instance.CheckSkillCost(skill, cur_hero);
				_battle_actions[index].Setup(cur_hero, skill, cantCastReason, BattleActionControl.CostType.Mp, forbid_magic);

				index++;
			}
		}

		//manual skill
		foreach(SkillBase skill in cur_hero._skillTree._skillList){
			if(skill._castType == SkillBase.SkillCastType.Manual &&
			   skill._currentLevel > 0){
				forbid_magic = index>0 && cur_hero._bufferManager._battleBuffer.ContainsKey("BF_Silence");
				cantCastReason = SkillHelper.Instance.CheckSkillCost(skill, cur_hero);
				// Manual skills are listed after active ones and charged from energy instead of
				// mana.
				_battle_actions[index].Setup(cur_hero, skill, cantCastReason, BattleActionControl.CostType.Ep, forbid_magic);
				index++;
			}
		}

		//escape
		_escape_btn.transform.localPosition = new Vector3(-200+index*100,0,-1);
		index++;

		iTween.MoveTo(_battle_actionbar, iTween.Hash("x", 890f-100*index, "time", 0.5f, "islocal", true));

		_actionbar_hero_icon.mainTexture = cur_hero._head_icon;
		_actionbar_hero_hp.text = Localization.Get("ui_actionbar_life") + cur_hero._charState._hp.ToString("f0");
		if(cur_hero.HasHuDun()){
			// With a mana shield the mp line shows shield strength, Mana_shield × current mp,
			// instead of raw mana.
			_actionbar_hero_mp.text = Localization.Get("ui_hudun") + ":" + (cur_hero._charAttribute.Mana_shield*cur_hero._charState._mp).ToString("f0");
		}else{
			_actionbar_hero_mp.text = Localization.Get("ui_actionbar_mana") + cur_hero._charState._mp.ToString("f0");
		}

		if(cur_hero._skillTree.FindManualSkill() != null){
			_actionbar_hero_ep.text = Localization.Get("ui_actionbar_ep") + cur_hero._charState._ep.ToString("f0") + "/100";
		}else{
			_actionbar_hero_ep.text = string.Empty;
		}

		_waiting_action = true;

		// Polls every 0.1s until OnActionSelected clears the flag. Switching auto battle on during
		// the wait picks slot 0 and proceeds.
		while(_waiting_action){
			yield return new WaitForSeconds(0.1f);

			if(_is_autobattle){
				_waiting_action = false;
				_selected_action = _battle_actions[0];
			}
		}

		// The bar slides off to x=1200 only if the hero survived; otherwise it stays in place.
		if(!cur_hero.IsDead()){
			iTween.MoveTo(_battle_actionbar, iTween.Hash("x", 1200f, "time", 0.2f, "islocal", true));
		}

		// A null selection comes from Escape; the hero then skips its action, but the darkening is
		// still undone below.
		if(_selected_action != null){
			yield return StartCoroutine(cur_hero.Action(_selected_action.GetSkill()));
		}
		foreach(KeyValuePair<Vector2, CharControl> item in _all_Chars_dic){
			if(item.Value._charIdentity == CharControl.eCharIdentity.Player && item.Value != cur_hero){
				item.Value.BeDark(false);
			}
		}
		cur_hero.ReadyAction(false);
	}

	IEnumerator CheckEvent(){
		yield break;
		
	}

	IEnumerator SpriteAction(){

		yield return StartCoroutine(SkillHelper.Instance.CastPetSkill());
	}
	
	IEnumerator HufuAction(){
		// The hufu debuff needs a map enemy, so gamble fights only get the hufu skill.
		if(_cur_enemy != null){
			yield return StartCoroutine(SkillHelper.Instance.CastHufuDebuffer(_cur_enemy));
		}

		yield return StartCoroutine(SkillHelper.Instance.CastHufuSkill());
	}

	IEnumerator StartSkill(){
		SkillBase startSkill = null;
		// The values are copied into a list first, because start skills can summon and so add to
		// the dictionary while this loop runs.
		List<CharControl> all_chars = new List<CharControl>(_all_Chars_dic.Values);

		foreach(var char0 in all_chars){
			if(!char0.IsDead()){
				if(char0._charAttribute.Add_act_start > 0){
					float act = char0._charAttribute.Add_act_start;
					// The starting action bonus is truncated to int and added to the attack
					// cooldown value; the floating text shows it with no decimals.
					char0.SetAct(char0._atk_cd + (int)act);
					char0.AddBattleStatusMessage(BattleStatusMessage.StatusType.Add_act, "+"+(act).ToString("f0"),false);
				}

				startSkill = char0.CheckStartSkill();
				if(startSkill != null && char0.CanAction()){
					yield return StartCoroutine(char0.Action(startSkill));
				}
			}
		}
	}

	/// <summary>
	/// Only Player-identity characters count, so living summons cannot keep a party alive. An empty
	/// dictionary counts as all dead.
	/// </summary>
	private bool IsAllHeroDead(){
		int live_hero_count = 0;
		foreach(KeyValuePair<Vector2, CharControl> kvp in _all_Chars_dic){
			if(!kvp.Value.IsDead()){
				if(kvp.Value._charIdentity == CharControl.eCharIdentity.Player){
					live_hero_count++;
				}
			}	
		}
		return live_hero_count == 0;
	}

	//-1 :继续战斗
	private int CheckWinOrLoss(){
		// Returns 0 for a loss and 1 for a win. Living Player characters are heroes, and any other
		// living non-player is an enemy; living player summons count on neither side.
		int live_hero_count = 0;
		int live_enemy_count = 0;
		List<Vector2> removeChars = new List<Vector2>();
		foreach(KeyValuePair<Vector2, CharControl> kvp in _all_Chars_dic){
			if(!kvp.Value.IsDead()){
				if(kvp.Value._charIdentity == CharControl.eCharIdentity.Player){
					live_hero_count++;
				} else {
					if(!kvp.Value.isPlayer()){
						live_enemy_count++;
					}
				}
			} else {
				// Dead summons are dropped from the grid here, after the scan, so their cells free
				// up for new summons.
				if(kvp.Value.isSummon()){
					removeChars.Add(kvp.Key);
				}
			}
		}

		foreach(Vector2 key in removeChars){
			_all_Chars_dic.Remove(key);
		}

		// Loss is checked first, so if both sides are wiped out the battle counts as lost.
		if(live_hero_count <= 0){
			StartCoroutine(Loss());
			return 0;
		}
		// The win test flag forces a win; the never-end flag suppresses it and the battle
		// continues.
		if(live_enemy_count <= 0 || TestBed.Instance._debug_battlewin){
			if(!TestBed.Instance._debug_neverendbattle){

				foreach(KeyValuePair<Vector2, CharControl> kvp in _all_Chars_dic){
					if(kvp.Value._charIdentity == CharControl.eCharIdentity.Player){
						kvp.Value.RecoverAfterWin();
					}
				}

				StartCoroutine(Win());
				return 1;
			}
		}


		return -1;
	}

	private void OnBattleEnd(){
		// Undoes the speed-up from StartBattle and clears every battle buffer before the map takes
		// control again.
		Time.timeScale = TestBed.Instance._time_scale;
		
		GlobalSkillManager.Instance.RemoveAllBattleBuffer();
		_battle_all.SetActive(false);
		_inbattle = false;
		MapControl.Instance.BattleEnd();
		UIControl.Instance.ShowUI(true);
		// Gamble fights never leave heroes dead: all of them are resurrected.
		if(_isGamble){
			foreach(CharControl charControl in DataControl.Instance._heros){
				charControl.Resurrect();
			}
			MapControl.Instance.ShowPlayerBuff(Color.yellow);
		}

		if(MapControl.Instance._cur_map_type == eMapType.Normal || TestBed.Instance._debug_test_all_skill){
			// On Normal maps, a wiped party is revived only if ConsumeTiShenMuBei returns true.
			// The buff flash and heal sound play only in that case, and this runs before the death
			// check below.
			if(IsAllHeroDead() && BagControl.Instance.ConsumeTiShenMuBei()){
				foreach(CharControl charControl in DataControl.Instance._heros){
					charControl.Resurrect();
				}
			MapControl.Instance.ShowPlayerBuff(Color.yellow);
			SoundManager.Instance.PlaySound("sound_eff_impact_heal");
			}
		}

		PlayerControl.Instance.ShowTopUI(false);
		// The end dialog depends on map type: HongLian and HanBing have their own, and every other
		// type shows the standard dead dialog.
		if(IsAllHeroDead()){
			if(MapControl.Instance._cur_map_type == eMapType.HongLian){
				UIControl.Instance.HongLianOver(false);
			}else if(MapControl.Instance._cur_map_type == eMapType.HanBing){
				UIControl.Instance.HanBingOver();
			}else{
				UIControl.Instance.ShowDeadDlg();
			}
		}

		UIControl.Instance.SetupHeroState();
		// Only unlocked heroes have their state saved.
		foreach(CharControl charControl in DataControl.Instance._heros){
			if(charControl._charState._unlocked){
				DataControl.Instance.SaveHeroState(charControl._char_index);
			}
		}
	}

	private IEnumerator Loss(){
		SoundManager.Instance.PlaySound("battle_lose");
		if(_cur_enemy != null){
			// The map enemy is reset so it can be fought again.
			_cur_enemy.Reset();
		}

		if(_isGamble){
			GambleControl.Instance.OnGambleBattleLoss();
		}
		// The one-second pause lets the defeat sound play before the battle screen closes.
		yield return new WaitForSeconds(1f);

		OnBattleEnd();
	}

	private IEnumerator Win(){
		yield return new WaitForSeconds(1f);
		print("win");
		// OnBattleEnd runs before rewards. It leaves _all_Chars_dic intact, so GetBattleReward can
		// still count the dead.
		OnBattleEnd();

		if(_cur_enemy != null){
			GetBattleReward(_cur_enemy);
		}

		if(_isGamble){
			MapControl.Instance.DropRandomRuneStoneToMap(1,null);
			Equipment equip = null;
			int equipmentLevel = DataControl.Instance.GetHeroMaxLevel();
			// Without gamble discount time, the fixed id below always drops. Otherwise there is a
			// 5% roll; a win gives a uniform pick from a pool that grows past 3, 6 and 10 discount
			// times, and a miss gives a random-star item. For example, discount time 7 gives a
			// 4-id pool.
			if(DataControl.Instance.GetMaxGambleDiscountTime() <= 0){
				equip = EquipmentGenerator.Instance.GeneratorFixedEquipmentById(100091, equipmentLevel);
			} else {
				if(UnityEngine.Random.Range(0,100) < 5){
					List<int> dropIds = new List<int>();
					dropIds.Add(100091);
					int maxEquipmentPrefabId = 2015;
					dropIds.Add(maxEquipmentPrefabId);
					if(DataControl.Instance.GetGambleDiscountTime() > 3){
						dropIds.Add(100092);
					}
					if(DataControl.Instance.GetGambleDiscountTime() > 6){
						dropIds.Add(100093);
					}
					if(DataControl.Instance.GetGambleDiscountTime() > 10){
						dropIds.Add(100094);
					}

					int random = UnityEngine.Random.Range(0,dropIds.Count);
					int dropId = dropIds[random];
					if(dropId > 0){
						equip = EquipmentGenerator.Instance.GeneratorFixedEquipmentById(dropId, equipmentLevel);
					}
				} else {
					int star = EquipmentGenerator.Instance.GeneratorGambleStar();
					equip = EquipmentGenerator.Instance.GeneratorWithStar(equipmentLevel, star);
				}
			}
			if(equip != null){
				equip._isnew = true;
				MapControl.Instance.DropEquipmentToMap(equip, Vector3.zero);
			}
			GambleControl.Instance.OnGambleBattleWin();
		}

	}

	private void CheckDropGem(int enemyLevel){
		// Gems can drop only when the enemy is at least the hero's top level.
		if(enemyLevel >= DataControl.Instance.GetHeroMaxLevel()){
			int dropPerMill = 10;
			string strTestDropGemPer = string.Empty;
			if(TestBed.Instance._debug_always_dropGem){
				strTestDropGemPer = "10000";
			}
			if(!string.IsNullOrEmpty(strTestDropGemPer)){
				dropPerMill = int.Parse(strTestDropGemPer);
			}
			// A 10-in-10000 roll, or a certain one under the always-drop test flag. The gem level
			// is zhoumu + 1, plus one more on a 1-in-100 roll, capped at 5. For example, zhoumu 2
			// usually gives 3 and rarely 4.
			if (dropPerMill > UnityEngine.Random.Range(0, 10000)) {
				int zhoumu = DataControl.Instance.GetZhoumu() + 1;
				int gemLevelAdd = 1;
				if((gemLevelAdd > UnityEngine.Random.Range(0, 100))){
					zhoumu += 1;
				}
				
				zhoumu = UnityEngine.Mathf.Min(5, zhoumu);
				
				MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateGemByLevel(zhoumu),Vector3.zero);
				SoundManager.Instance.PlaySound("eGem");
			}

		}
	}
	
	public void GetBattleReward(MapEnemyControl enemy){
		
		foreach(KeyValuePair<Vector2, CharControl> kvp in _all_Chars_dic){
			// Every dead non-player adds a kill, and under the direct-win or battle-win flags
			// every non-player counts. The total, including earlier corpse conversions, is capped
			// at 8.
			if(kvp.Value.IsDead() || TestBed.Instance._debug_directwin || TestBed.Instance._debug_battlewin){
				if(!kvp.Value.isPlayer()){
					_killedCount++;
				}
			}	
		}
		_killedCount = UnityEngine.Mathf.Min(8, _killedCount);


		//基础经验
		float exp = _killedCount*Economicystem.GetEnemyExp(enemy._ememyLevel);
		float petExp = _killedCount*Economicystem.GetEnemyGold(enemy._ememyLevel);
		//离线经验
		int offlineExp = 0;
		//装备个数
		int equipmentCount = 0;
		
		float seriesDropRatio = 0;
		int monsterDropRatio = 10;
		// UnityEngine.Random.Range over ints excludes its maximum. So Boss drops 2–3 items, Blue
		// always 1, Rare 1–2, and Gold or default drop 1 only on a roll of 1 out of the 12 values
		// -10..1.
		switch(enemy._type){
		case MapEnemyControl.MapEnemyType.Boss:
			equipmentCount = UnityEngine.Random.Range(2,4);
			exp *= 3;
			petExp *= 3;
			seriesDropRatio = 30;
			monsterDropRatio = 30;
			break;
			
		case MapEnemyControl.MapEnemyType.Blue:
			equipmentCount = UnityEngine.Mathf.Max(0,UnityEngine.Random.Range(1,2));
			exp *= 1.2f;
			seriesDropRatio = 10;
			monsterDropRatio = 15;
			break;
			
		case MapEnemyControl.MapEnemyType.Rare:
			equipmentCount = UnityEngine.Mathf.Max(0,UnityEngine.Random.Range(1,3));
			exp *= 2.0f;
			seriesDropRatio = 20;
			monsterDropRatio = 20;
			break;
			
		case MapEnemyControl.MapEnemyType.Gold:
			equipmentCount = UnityEngine.Mathf.Max(0,UnityEngine.Random.Range(-10,2));
			offlineExp += _killedCount;
			DataControl.Instance.AddGoldEnemyKilledCount(_killedCount);
			petExp *= 3;
			break;
			
		default:
			equipmentCount = UnityEngine.Mathf.Max(0,UnityEngine.Random.Range(-10,2));
			break;
		}


		// The chest point shrinks with the level gap, using integer division. For example, Boss 30
		// becomes 3 at a gap of 11, 6 at a gap of 6, and 15 at a gap of 3.
		if(DataControl.Instance.GetHeroMaxLevel() - enemy._ememyLevel > 10){
			monsterDropRatio = monsterDropRatio/10;
		}else if(DataControl.Instance.GetHeroMaxLevel() - enemy._ememyLevel > 5){
			monsterDropRatio = monsterDropRatio/5;
		}else if(DataControl.Instance.GetHeroMaxLevel() - enemy._ememyLevel > 2){
			monsterDropRatio = monsterDropRatio/2;
		}

		float goldFindRatio = 0;
		foreach(KeyValuePair<Vector2, CharControl> char0 in _all_Chars_dic){
			if(char0.Value._charIdentity == CharControl.eCharIdentity.Player){
				goldFindRatio += char0.Value._charAttribute.Gold_find;
			}	
		}
		// Gold find is summed across fielded heroes as a percent. For example, a total of 30
		// raises pet exp by 30%.
		petExp += petExp*goldFindRatio/100.0f;
		//装备
		List<Equipment> equipments = new List<Equipment>();
		
		float magicFindRatio = 0;
		foreach(KeyValuePair<Vector2, CharControl> char0 in _all_Chars_dic){
			if(char0.Value._charIdentity == CharControl.eCharIdentity.Player){
				magicFindRatio += char0.Value._charAttribute.Magic_find;
			}	
		}

		if(HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.XingYunSaiZi) > 0){
			magicFindRatio += HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.XingYunSaiZi);
		}
		if(PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.XunBao) > 0){
			magicFindRatio += PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.XunBao);
		}
		
		if(MapBuffManager.Instance.HasBuff(eMapBuffType.AddLucky)){
			// The luck buff multiplies after the hufu and pet bonuses are added, so it scales them
			// too.
			magicFindRatio *= 1.25f;
		}

		int level = enemy._ememyLevel;
		// The level is rolled as one of enemy level − 1, enemy level or enemy level + 1 (never
		// below 1), then clamped to _maxEquipLevel.
		level = UnityEngine.Random.Range(UnityEngine.Mathf.Max(1,level - 1), level + 2);
		level = UnityEngine.Mathf.Max(1,UnityEngine.Mathf.Min(DataControl.Instance._maxEquipLevel, level));
		for(int index = 0; index < equipmentCount; ++index){
			Equipment equipment = EquipmentGenerator.Instance.Generator(level, seriesDropRatio , magicFindRatio);
			equipment._isnew = true;
			equipments.Add(equipment);
		}
		
		if(enemy._dropEquipmentPercent > 0){
			// A drop chance of N gives an N-in-100 roll. A once-only drop is recorded by enemy
			// index on first success and skipped afterwards.
			if(enemy._dropEquipmentPercent > UnityEngine.Random.Range(0,100) || TestBed.Instance._debug_test_all_skill){
				bool dropFixedEquip = true;
				if(enemy._dropEquipmentOnce){
					if(!DataControl.Instance.IsDropedByEnemyIndex(enemy._index)){
						DataControl.Instance.SetDropedByEnemyIndex(enemy._index);
					} else {
						dropFixedEquip = false;
					}
				}
				if(dropFixedEquip){
					int dropId = enemy._dropEquipmentId;
					// On zhoumu 1 the alternate id replaces the base id half the time. On zhoumu
					// 2, with both alternates set, each of the three ids has a one-in-three
					// chance.
					if(DataControl.Instance.GetZhoumu() == 1 && enemy._dropEquipmentId_1 > 0){
						if(UnityEngine.Random.Range(0,2) == 1){
							dropId = enemy._dropEquipmentId_1;
						}
					}else if(DataControl.Instance.GetZhoumu() == 2 && enemy._dropEquipmentId_1 > 0 && enemy._dropEquipmentId_2 > 0){
						int zhoumuRandom = UnityEngine.Random.Range(0,3);
						if(zhoumuRandom == 2){
							dropId = enemy._dropEquipmentId_2;
						}else if(zhoumuRandom == 1){
							dropId = enemy._dropEquipmentId_1;
						}
					}

					// A fixed drop is never below the hero's top level. At or above _maxLevel, it
					// rolls up to _maxEquipLevel inclusive.
					level = UnityEngine.Mathf.Max(level,DataControl.Instance.GetHeroMaxLevel());
					if(level >= DataControl.Instance._maxLevel){
						level = UnityEngine.Random.Range(level, DataControl.Instance._maxEquipLevel + 1);
					}
					Equipment equipment = EquipmentGenerator.Instance.GeneratorFixedEquipmentById(dropId, level);
					equipment._isnew = true;
					equipments.Add(equipment);
				}
				
			}
		}

		// Exp bonuses multiply in turn. For example, a 20 hufu, a 10 pet skill and the exp buff
		// give 1.2 × 1.1 × 1.5 = 1.98×.
		if(HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.YuanGuXueShi) > 0){
			exp *= (1 + (HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.YuanGuXueShi)/100.0f));
		}
		if(HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.CunQianGuan) > 0){
			petExp *= (1 + (HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.CunQianGuan)/100.0f));
		}
		
		if(PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.XueShi) > 0){
			exp = exp*(100 + PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.XueShi))/100;
		}
		if(PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.ChuZhi) > 0){
			petExp = petExp*(100 + PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.ChuZhi))/100;
		}
		if(MapBuffManager.Instance.HasBuff(eMapBuffType.AddExp)){
			exp *= 1.5f;
		}
		if(MapBuffManager.Instance.HasBuff(eMapBuffType.AddMoney)){
			petExp *= 1.5f;
		}
		float xialeiExp = Economicystem.GetEnemyPetExp(enemy._ememyLevel);

		// Pet-carrying enemies always drop a rune stone and may drop another. With a 1-in-3 chance
		// they drop a pet, tier 3 on a 9, tier 2 on a 6–8 and otherwise tier 1 (rolls 0–9). Their
		// pet exp uses the boss formula.
		if(enemy._withPet){

			//霾石
			MapControl.Instance.DropRandomRuneStoneToMap(1,enemy.transform);

			//狗头兽搜刮
			if(PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.SouGua) > UnityEngine.Random.Range(0,100)){
				MapControl.Instance.DropRandomRuneStoneToMap(1,enemy.transform);
			}

			//大怪死亡出小怪
			if(UnityEngine.Random.Range(0,3) == 0){
				Pet summonPet = null;
				int rRandom = UnityEngine.Random.Range(0,10);
				if(rRandom == 9){
					summonPet = Pet.GeneratePet(3);
					MapControl.Instance.DropPetToMap(summonPet,enemy.transform.localPosition, true);
				} else if(rRandom >= 6){
					summonPet = Pet.GeneratePet(2);
					MapControl.Instance.DropPetToMap(summonPet,enemy.transform.localPosition, true);
				} else {
					summonPet = Pet.GeneratePet(1);
					MapControl.Instance.DropPetToMap(summonPet,enemy.transform.localPosition, true);
				}
			}

			xialeiExp = Economicystem.GetBossPetExp(enemy._ememyLevel);

			if(enemy._ememyLevel > 90 && UnityEngine.Random.Range(0, 4) == 0){
				MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.HanBing),Vector3.zero);
			}
		}


		// The award panel shows for gamble fights or for map enemies without a relevant index; the
		// loot computed above is passed to it.
		if(_cur_enemy == null || string.IsNullOrEmpty(_cur_enemy._relevantIndex)){
			BattleAwardControl.Instance.ShowBattleAward(equipments, offlineExp, petExp, exp, xialeiExp, false, enemy.transform);
		}

		if(PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.MiShi) > 0 &&
		   UnityEngine.Random.Range(0, 100) < PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.MiShi)){
			MapControl.Instance.DropBreadToMap(1,null);
		}

		if(PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.Buji) > 0 &&
		   UnityEngine.Random.Range(0, 100) < PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.Buji)){
			MapControl.Instance.DropPotionToMap(null);
		}



		CheckDropGem(enemy._ememyLevel);

		// The map enemy is marked dead before the count below, so the chest drops when this was
		// the last enemy.
		DataControl.Instance.SaveEnemyState(enemy._index);
		enemy.SetDead();
		DataControl.Instance.AddKillEnemyCount(1);

		if(MapControl.Instance._cur_map_type == eMapType.Normal && MapControl.Instance.GetEnemyCount() == 0){
			MapControl.Instance.DropBigChestToMap(enemy.transform.localPosition);
		}

		if(MapControl.Instance._cur_map_type == eMapType.HanBing && MapControl.Instance.GetEnemyCount() == 0){
			MapControl.Instance.DropHanBingChestToMap(enemy.transform.localPosition);
		}

		if(TestBed.Instance._debug_dropAllPet){
			List<Pet> pets = Pet.TestGenerateAllSkillPet(3);
			foreach(Pet pet in pets){
				MapControl.Instance.DropPetToMap(pet,enemy.transform.localPosition, true);
			}
		}

		if(!UIControl.Instance._has_ad){
			if(GlobalUtils.ShowAd()){
				MapControl.Instance.DropAdItemToMap();
				StartCoroutine(UIControl.Instance.GetAd());
			}
		}

		if(MapControl.Instance._cur_map_index > 4){
			Utils.Instance.ReqComment();
		}

		// The level-adjusted drop ratio from above is added as battle chest points.
		UIControl.Instance.AddBattleChestPoint(monsterDropRatio);
	}

	
	public void OnClickEscape(){
		StartCoroutine(Escape());
	}

	private IEnumerator Escape(){
		// The base chance is 50%, raised by the pet skill as a percent. For example, a skill value
		// of 20 gives 0.5 × 120 / 100 = 0.6.
		float escape = 0.5f;
		
		if(PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.DianHou) > 0){
			escape = escape * (PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.DianHou) + 100) / 100;
		}
		if(UnityEngine.Random.Range(0f,1f) < escape){
			_escape = true;
			Instance.OnActionSelected(null);
			yield break;
		}
		
		Utils.Instance.ShowTip(Localization.Get("tip_escape_fail"), 0f);
		// A failed escape still ends the wait with a null action, so the hero's turn passes
		// without acting.
		Instance.OnActionSelected(null);
	}


	public UITexture _bg;

	IEnumerator testBuffer(){
		// Loops forever; the showcase only stops with the coroutine.
		while(true){
			yield return StartCoroutine(AddBufferTest());
		}
	}

	IEnumerator AddBufferTest(){
		foreach(KeyValuePair<Vector2, CharControl> item in _all_Chars_dic){
			CharControl target = item.Value;

			// The index wraps before the lookup, so it stays in range even from its starting value
			// of 9.
			if(buferName_index == buferNames.Length){
				buferName_index = 0;
			}
			
			string key = buferNames[buferName_index];
			if(!string.IsNullOrEmpty(TestBed.Instance._debug_testbufferName)){
				key = TestBed.Instance._debug_testbufferName;
			}

			// Each pass strips all buffers and applies one 10-second buffer to every character.
			// The TestBed name, when set, overrides the cycled key. Passes repeat every 5 seconds.
			target._bufferManager.RemoveAllBattleBuffer();
			target.AddBattleStatusMessage(BattleStatusMessage.StatusType.Buffer, key, false);
			BattleBuffer buffer = new BattleBuffer();
			buffer._duration = 10.0f;
			buffer.key = key;
			buffer._lastFrame = Instance._actionFrame;
			target._bufferManager.AddBattleBuffer(buffer);
		}

		buferName_index ++;
		yield return new WaitForSeconds(5.0f);
	}

	//自动战斗
	public UITexture _auto_battle_btn_bg;
	public UILabel _auto_battle_btn_lb;
	public Texture2D _auto_battle_normal_tex;
	public Texture2D _auto_battle_sel_tex;

	void RefreshAutoBattleBtn(){
		if(_is_autobattle){
			// The label is fully visible when auto battle is on and dimmed to 0.25 when it is off;
			// the button texture swaps to match.
			_auto_battle_btn_lb.alpha = 1;
			_auto_battle_btn_bg.mainTexture = _auto_battle_sel_tex;
		} else {
			_auto_battle_btn_lb.alpha = 0.25f;
			_auto_battle_btn_bg.mainTexture = _auto_battle_normal_tex;
		}
	}
	
	public void OnClickAutoBattle(){
		_is_autobattle = !_is_autobattle;

		// The choice is saved so Start restores it in the next session.
		DataControl.Instance.SetIsAutoBattle(_is_autobattle);
		
		RefreshAutoBattleBtn();
	}

	public UITexture _actionbar_hero_icon;
	public UILabel _actionbar_hero_hp;
	public UILabel _actionbar_hero_mp;
	public UILabel _actionbar_hero_ep;
}

/*
 * A wandering map enemy that starts a battle when the player touches it. On HongLian and HanBing
 * maps and for bosses, Start removes enemies already recorded as defeated. Otherwise InitParam
 * rolls the rarity and dresses the name label, and StartRandomMove picks the first wander leg.
 * Update moves the enemy along that leg within _move_around_distance of its start, and FixedUpdate
 * runs the contact test of MapItemControlBase. OnMeetPlayer then shows chats, whose end calls
 * OnChatOver, or starts the battle directly, and _inbattle blocks a second battle until Reset
 * clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
// 地图上静态的小怪NPC，玩家移动附近会自动进入战斗

public class MapEnemyControl : MapItemControlBase {

    public float _difficultyRatio = 1.0f;
    public int _ememyLevel = 1;
    /// <summary>
    /// When set, this id replaces _index for the saved defeated state, and a defeated enemy then
    /// keeps its _enemy_dead_shows hidden at Start.
    /// </summary>
    public string _relevantIndex = string.Empty;
    public Dictionary<string, HufuDebuffer> _hufuDeBuffer = new Dictionary<string,HufuDebuffer>();

    public enum MapEnemyType
    {
        Normal,
        Blue,
        Gold,
        Rare,
        Boss,
    }

    // 掉落装备
    public int _dropEquipmentId;
    public int _dropEquipmentId_1;
    public int _dropEquipmentId_2;
    public int _dropEquipmentPercent;
    public bool _dropEquipmentOnce;

    // 宠物出击
    public bool _withPet = false;
    // 小兵不计数
    public bool _dontAddCount;

    public MapEnemyType _type = MapEnemyType.Normal;
	// 敌人的四个图标
	public List<GameObject> _enemy_objs = new List<GameObject>();

    /// <summary>
    /// Rare enemies get a random skill here, whose name is put in front of the displayed name.
    /// </summary>
    public GameObject _additionSkill;

    public UITexture _maindraw;
    public UILabel _name;

    public ChatEvent[] _chats;
    public GameObject[] _enemy_dead_shows;

    private bool _dead = false;
    /// <summary>
    /// Set when a battle starts; blocks further StartBattle calls until LaterSetInBattle clears it
    /// five seconds after Reset.
    /// </summary>
    private bool _inbattle = false;
    public float _speed;
    /// <summary>
    /// Largest distance from the starting position; Update ends a leg on reaching it, and a value
    /// of zero or less stops wandering.
    /// </summary>
    public float _move_around_distance = 100.0f;
    private Vector3 _cur_dir = Vector3.zero;
    private Vector3 _temp_orig_pos;
    private float _temp_move_distance;
    /// <summary>
    /// True while StartRandomMove waits, so Update holds the enemy still between legs.
    /// </summary>
    private bool _move_pause = false;

    private Vector3 _orig_pos;

    /// <summary>
    /// Gold or Rare glow created in InitParam; stays null for other types.
    /// </summary>
    private GameObject _shadow_plus;

	void Start ()
	{
        string cur_id = _index;
        if (!string.IsNullOrEmpty(_relevantIndex))
        {
            cur_id = _relevantIndex;
        }
        // The saved defeated state is checked only on HongLian or HanBing maps or for a Boss;
        // other enemies reappear each time the map loads.
        if (MapControl.Instance._cur_map_type == eMapType.HongLian ||
            MapControl.Instance._cur_map_type == eMapType.HanBing ||
			_type == MapEnemyType.Boss)
        {
            if (DataControl.Instance.GetMapItemState(cur_id))
            {
                _dead = true;
                // Destroy takes effect at the end of the frame, so the loop below still runs, and
                // the return skips all setup.
                Destroy(gameObject);
				if(string.IsNullOrEmpty(_relevantIndex))
				{
					foreach (var item in _enemy_dead_shows)
					{
						item.SetActive(true);
					}
				}
				return;
            }
        }

        InitParam();

        _orig_pos = transform.localPosition;

        StartCoroutine(StartRandomMove());

        // The label depth of 3000 overrides the 29 set in InitParam, and a child named Shadow is
        // drawn at 1150.
        _name.depth = 3000;
        for (int i = 0; i < transform.childCount; ++i )
        {
            if (transform.GetChild(i).name == "Shadow")
            {
                UITexture ut = transform.GetChild(i).GetComponent<UITexture>();
                if (ut != null)
                {
                    ut.depth = 1150;
                }
            }
        }

	}

    private void InitParam()
    {
        _difficultyRatio = MapControl.Instance.GetEnemyDifficult();
        _ememyLevel = MapControl.Instance.GetEnemyLevel();

        // Only enemies still typed Normal are rolled: rr from 0 to 999 gives Rare below 80, Blue
        // below 280, Gold below 280 + goldenDec, else Normal. goldenDec shrinks with gold kills
        // but never below 5. After 50 gold kills it is 150, so Gold takes rr 280 to 429, 15
        // percent; after 195 or more kills, 0.5 percent.
        int rr = Random.Range(0, 1000);
        int goldenDec = 200 - DataControl.Instance.GetGoldEnemyKilledCount();
        goldenDec = Mathf.Max(5, goldenDec);
        if (_type == MapEnemyType.Normal)
        {
            // 灵界必稀有
            if (MapControl.Instance._cur_map_type == eMapType.HongLian ||
                MapControl.Instance._cur_map_type == eMapType.HanBing)
            {
                _type = MapEnemyType.Rare;
            }
            else if (rr < 80)
            {
                _type = MapEnemyType.Rare;
            }
            else if (rr < 80 + 200)
            {
                _type = MapEnemyType.Blue;
            }
            else if (rr < 80 + 200 + goldenDec)
            {
                _type = MapEnemyType.Gold;
            }
            else
            {
                _type = MapEnemyType.Normal;
            }
        }

		// Slot 1 supplies the displayed name and portrait. In a later playthrough, unless
		// _dontAddCount is set, every empty slot is filled with slot 5, or with slot 1 when slot 5
		// is empty.
		GameObject go = _enemy_objs[1];
		if(go != null)
		{
			_name.fontSize = 16;
			_name.transform.localPosition = new Vector3(0, 100, 0);
			_name.width = 200;
			_name.depth = 29;
			_name.applyGradient = false;
			_name.text = go.GetComponent<CharControl>().GetName();

            GameObject heroDraw = Utils.FindChild(go, "HeroDraw");
            _maindraw.mainTexture = heroDraw.GetComponent<UITexture>().mainTexture;

			if(DataControl.Instance.GetZhoumu() > 0 && !_dontAddCount)
			{
                GameObject mibaoGo = _enemy_objs[5];
				for(int i = 0; i < _enemy_objs.Count; ++i)
				{
					if(_enemy_objs[i] == null)
					{
                        if (mibaoGo != null)
                        {
                            _enemy_objs[i] = mibaoGo;
                        }
                        else
                        {
                            _enemy_objs[i] = go;
                        }
					}
				}
			}
		}

        // Blue and Boss raise _difficultyRatio by 20 percent and Rare by 40 percent. Gold keeps
        // the ratio but, like Rare, gets a glow copied at the effect prefab's scale.
        switch (_type)
        {
            case MapEnemyType.Gold:
                _name.color = new Color(1.0f, 215.0f / 255.0f, 0.0f, 1.0f);
                _shadow_plus = Utils.Instance.QuickInstantiate(MapEffectControl.Instance._shader_yellow_obj, transform);
                _shadow_plus.transform.localScale = MapEffectControl.Instance._shader_yellow_obj.transform.localScale;
                break;
            case MapEnemyType.Blue:
                _difficultyRatio *= 1.2f;
                _name.color = new Color(45.0f/255.0f, 75.0f/255.0f, 130.0f/255.0f, 1.0f);
                break;
            case MapEnemyType.Rare:
                _difficultyRatio *= 1.4f;
                _name.color = new Color(119.0f / 255.0f, 92.0f / 255.0f, 145.0f / 255.0f, 1.0f);
                _shadow_plus = Utils.Instance.QuickInstantiate(MapEffectControl.Instance._shader_purple_obj, transform);
                _shadow_plus.transform.localScale = MapEffectControl.Instance._shader_purple_obj.transform.localScale;
                _additionSkill = RareEnemySkillManager.Instance.GetOneSkill();
                _name.text = _additionSkill.GetComponent<SkillBase>().GetName() + go.GetComponent<CharControl>().GetName();
                break;
            case MapEnemyType.Boss:
                _name.color = new Color(255.0f / 255.0f, 100.0f / 255.0f, 0.0f, 1.0f);
                _difficultyRatio *= 1.2f;
                transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                break;
            default:
                _name.color = new Color(215.0f/255.0f, 200.0f/255.0f, 195.0f/255.0f, 1.0f);
                break;
        }
    }

    /// <summary>
    /// Pauses Update at once, because StartCoroutine runs up to the first yield immediately; it
    /// then waits 1 to 3 seconds and chooses the next leg.
    /// </summary>
    private IEnumerator StartRandomMove()
    {
        _move_pause = true;
        yield return new WaitForSeconds(Random.Range(1.0f, 3.0f));

        // 防止一直朝一方向跑
        Vector3 cur_move = transform.localPosition - _orig_pos;
        // Each axis heads negative if the enemy sits on the positive side of its start and
        // positive otherwise, which pulls it back toward the start. Example: offset (30, -10)
        // makes x negative and y positive.
        _cur_dir = new Vector3(Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f), 0.0f);
        if (cur_move.x > 0) _cur_dir.x = -_cur_dir.x;
        if (cur_move.y > 0) _cur_dir.y = -_cur_dir.y;

        _cur_dir.Normalize();
        _temp_orig_pos = transform.localPosition;
        // Leg length is 30 to 50 percent of the wander radius, 30 to 50 units at the default 100.
        _temp_move_distance = Random.Range(_move_around_distance * 0.3f, _move_around_distance * 0.5f);

        // The drawing is mirrored to face the horizontal direction; a zero x keeps the current
        // facing.
        if (_cur_dir.x > 0)
        {
            _draw.transform.localScale = new Vector3(1, 1, 1);
        }
        else if (_cur_dir.x < 0)
        {
            _draw.transform.localScale = new Vector3(-1, 1, 1);
        }

        _move_pause = false;
    }

	void Update ()
	{
        if (_dead) return;

        if (BattleControl.Instance.InBattle())
        {
            return;
        }

        // 玩家太远则不处理
        if ((this.GetPosInMap()-new Vector2(MapControl.Instance._player.localPosition.x, MapControl.Instance._player.localPosition.y)).magnitude > 1000)
        {
            return;
        }

        // Reaching the leg length or the wander radius starts a new pause. Because _move_pause
        // turns true straight away, the following frames cannot start a second coroutine.
        if (_move_around_distance > 0 && !_move_pause)
        {
            transform.localPosition += _cur_dir * Time.deltaTime * _speed;

            if ((transform.localPosition - _temp_orig_pos).magnitude >= _temp_move_distance ||
                (transform.localPosition - _orig_pos).magnitude >= _move_around_distance)
            {
                StartCoroutine(StartRandomMove());
            }
        }
    }

    void FixedUpdate()
    {
        if (_dead) return;

        if (BattleControl.Instance.InBattle())
        {
            return;
        }

        // Contact test with the player and depth update; skipped for dead enemies and during
        // battle.
        CustomUpdate();

       
    }

    /// <summary>
    /// Called on every frame of contact. Chats open only on the first frame, while _meet_player is
    /// still false. Without chats, a battle starts only if none is running, the player is visible,
    /// no map is loading and no UI is open.
    /// </summary>
    protected override void OnMeetPlayer()
    {
        if (_chats.Length > 0)
        {
            if (!_meet_player)
            {
                ChatEventControl.Instance.ShowEvent(_chats, gameObject);
            }

        }
        else
        {
            if (!_inbattle && !TestBed.Instance._debug_no_battle)
            {
                if (!MapControl.Instance.IsPlayerInvisible() && !MapControl.Instance.LoadingMap() && !PlayerControl.Instance.IsShowingUI())
                {
                    _inbattle = true;
                    BattleControl.Instance.StartBattle(this, false);
                }
            }
        }
    }

    /// <summary>
    /// Starts the battle once the chats finish, checking only invisibility.
    /// </summary>
    public void OnChatOver()
    {
        if (!_inbattle && !TestBed.Instance._debug_no_battle)
        {
            if (!MapControl.Instance.IsPlayerInvisible())
            {
                _inbattle = true;
                BattleControl.Instance.StartBattle(this, false);
            }
        }
    }

    
    public void SetDead()
    {
        _dead = true;
        DestroyEnemy();
    }

    /// <summary>
    /// The 0.5 second fade matches the delayed Destroy. The kill effect appears 40 units above the
    /// enemy's map position, and its dead-show objects are activated.
    /// </summary>
    public void DestroyEnemy()
    {
        TweenAlpha.Begin(gameObject, 0.5f, 0.0f);
        MapControl.Instance.RemoveEnemy(this);
        Destroy(gameObject, 0.5f);
        MapEffectControl.Instance.ShowMapKillEnemy(GetPosInMap()+new Vector2(0,40));
		foreach (var item in _enemy_dead_shows)
		{
			item.SetActive(true);
		}
    }

    /// <summary>
    /// Fades every widget under the enemy; the glow is shrunk to near zero instead, and FadeIn
    /// restores it at scale one.
    /// </summary>
    public void FadeOut()
    {
        var ws = GetComponentsInChildren<UIWidget>();
        foreach (var it in ws)
        {
            TweenAlpha.Begin(it.gameObject, 0.5f, 0.0f);
        }

        if (_shadow_plus != null)
        {
            _shadow_plus.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
        }
    }

    public void FadeIn()
    {
        var ws = GetComponentsInChildren<UIWidget>();
        foreach (var it in ws)
        {
            TweenAlpha.Begin(it.gameObject, 0.5f, 1.0f);
        }

        if (_shadow_plus != null)
        {
            _shadow_plus.transform.localScale = Vector3.one;
        }
    }

    public void Reset()
    {
        // Invoke finds LaterSetInBattle by name, so renaming that method leaves _inbattle set for
        // good.
        Invoke("LaterSetInBattle", 5.0f);
    }

    private void LaterSetInBattle()
    {
        _inbattle = false;
    }

    public bool IsDead()
    {
        return _dead;
    }
}

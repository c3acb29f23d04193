/*
 * Runs one battle unit in a gauge-based fight. It holds the unit's live state (_charState),
 * rebuilds its derived stats (_charAttribute) and turns gauge ticks into animated actions. Each
 * tick AddActBySpeed adds speed to _atk_cd; once it reaches ATK_VALUE the caller runs the Action
 * coroutine, which picks a skill, pays its cost, plays move tweens, casts through SkillHelper and
 * then steps the state back to WaitAction. The SetHp, SetMp, SetEp, SetCp and SetEnergy setters
 * clamp their values and refresh the bars, and hp reaching zero calls SetDead. Level, equipment,
 * rune and skill changes all go through ResetAttribute, which rebuilds every attribute from
 * scratch in a fixed order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class CharControl : MonoBehaviour {

	private const int c_outside_offset = 100000;
	
	public SkillTree _skillTree;
	public CharBasicAttribute _charBasicAttribute;
	public CharAttribute _charAttribute;
	
	public enum eCharType
	{
		Str,
		Dex,
		Int,
		All
	};
	public eCharType _charType;
	
	/// <summary>
	/// Player aliases Hero and Player_summon_wall aliases Player_summon, so each pair is the same
	/// value (0 and 1). Enemy_summon_wall likewise equals Enemy_summon (11), so the wall and the
	/// summon cannot be told apart by comparing identities.
	/// </summary>
	public enum eCharIdentity
	{
		Hero,
		Player = Hero,
		Player_summon,
		Player_summon_wall = Player_summon,
		
		Enemy = 10,
		Enemy_summon = 11,
		Enemy_summon_wall = Enemy_summon,
		Elites = 12,
		Boss = 13,
		//item
		Player_item = 51,
		Enemy_item = 52

	};
	public eCharIdentity _charIdentity;
	
	/// <summary>
	/// Gauge threshold. AddActBySpeed grants an action once _atk_cd reaches it, and the action bar
	/// width is _atk_cd scaled against it.
	/// </summary>
	public static int ATK_VALUE = 2000;
	[HideInInspector]
	public int _atk_cd;
	
	/// <summary>
	/// Attack walks AttackMoving, Attacking, AttackBacking and back to WaitAction. Dead is set only
	/// by SetDead and stops that walk at each check.
	/// </summary>
	public enum eCharActionState
	{
		WaitAction,
		AttackMoving,
		Attacking,
		AttackBacking,
		SkillLoading,
		SkillCasting,
		Dead
	}

	//behaviour
	public eCharActionState _actionState;
		
	//position
	public GameObject _battle_message_show;
	/// <summary>
	/// Captured in PrepareBattle. Every attack tween offsets from it and returns to it, so
	/// PrepareBattle must run before Action.
	/// </summary>
	private Vector3 _orig_position;

	/// <summary>
	/// Because the wall identities share their values, summon walls also count as summons here.
	/// </summary>
	public bool isSummon()
	{
		return _charIdentity == eCharIdentity.Enemy_summon ||
		_charIdentity == eCharIdentity.Player_summon;
	}
	public bool isItem()
	{
		return _charIdentity == eCharIdentity.Enemy_item ||
			_charIdentity == eCharIdentity.Player_item;
	}

	public bool isPlayer()
	{
		return _charIdentity == eCharIdentity.Hero ||
			_charIdentity == eCharIdentity.Player_summon ||
				_charIdentity == eCharIdentity.Player_item;
	}
	
	/// <summary>
	/// Covers only Enemy, Elites and Boss. Enemy summons and enemy items return false, so SetDead
	/// sends them through its summon/item branch instead.
	/// </summary>
	public bool isEnemy()
	{
		return _charIdentity == eCharIdentity.Enemy ||
			_charIdentity == eCharIdentity.Elites ||
			_charIdentity == eCharIdentity.Boss ;
	}
	#region Position
	//------------------------position------------------------//
	
	public Vector2 Position
	{
		get;
		set;
	}
	
	//------------------------position------------------------//
		
	#endregion
	
	#region Buffer
	//------------------------Buffer------------------------//
	[HideInInspector]
	public BufferManager _bufferManager;
	
	
	//------------------------Buffer------------------------//
	#endregion
	
	#region UI
	//------------------------UI------------------------//
	public UITexture _actionbar;
	public UITexture _hpbar;
	public UITexture _mpbar;
	public Texture2D _head_icon;
	public Texture2D _head_icon_shenhe;
	
		
	public string _name;
	public string _class;
	public string GetName()
	{
		return Localization.Get(_name);
	}
	public string GetClass()
	{
		return Localization.Get(_class);
	}
	
	public int _char_index = -1;
	//------------------------UI------------------------//
    #endregion
    

	#region Init
	bool _has_cast_start_skill;
	public CharControl _owner;
	/// <summary>
	/// BufferManager is built first because CharAttribute is handed its battle buffer and lightring
	/// collections. ResetAttribute later replaces _charAttribute with a new instance built from the
	/// same two collections.
	/// </summary>
	public CharControl()
	{
		_bufferManager = new BufferManager(this);
		_charAttribute = new CharAttribute(this, _bufferManager._battleBuffer, _bufferManager._battleLightring);
	}
	// Use this for initialization
	void Start () {

	}
	// Update is called once per frame
	
	void Update () {
	}
	public CharState _charState = new CharState();
	
	public List<BattleStatusMessage> _battleStatusMessage = new List<BattleStatusMessage>();
	
	/// <summary>
	/// Resets per-battle state. A dead unit keeps its Dead state, but it still has its position
	/// captured and its bars redrawn. The position is read here, before any attack tween moves the
	/// unit.
	/// </summary>
	public void PrepareBattle()
	{
		_battleStatusMessage.Clear();
		_has_cast_start_skill = false;
		if(IsDead() == false)
		{
			_actionState = eCharActionState.WaitAction;
		}
		_orig_position = transform.localPosition;
		_skillTree.ResetCurrentSkill();
		UpdateCharStatus();
		SetAct(0);
		RefreshEpProgress();
		RefreshHPMPBar();
		SetCp(_charState._cp);
		SetEnergy(_charState._energy);
	}
	
	/// <summary>
	/// Refills hp and mp to the old maxima first; ResetAttribute then clamps both down to the
	/// rebuilt Life and Mana. An enemy that LaterDisapear moved under _outside_parent is moved back
	/// under _enemy_parent, keeping its local position.
	/// </summary>
	public void Resurrect()
	{
		_actionState = eCharActionState.WaitAction;
		_charState._hp = _charAttribute.Life;
		_charState._mp = _charAttribute.Mana;
		if(_charIdentity == eCharIdentity.Hero)
		{
			DataControl.Instance.SaveHeroState(_char_index, false);
		}
		ResetAttribute();
		if(isEnemy() && transform.parent == BattleControl.Instance._outside_parent)
		{
			var pos = transform.localPosition;
			transform.parent = BattleControl.Instance._enemy_parent;
			transform.localPosition = pos;
		}
	}
	
	/// <summary>
	/// Only living units regenerate, and the save call here runs for any living unit regardless of
	/// identity. Buffers and lightrings are cleared for dead and living units alike.
	/// </summary>
	public void RecoverAfterWin()
	{
		if(IsDead() == false)
		{
			float hp_regen = _charAttribute.Life_regen;
			AddBattleStatusMessage(BattleStatusMessage.StatusType.Heal, "+"+hp_regen.ToString("f0"), false);
			
			SetHp(_charState._hp + hp_regen);
			
			float mp_regen = _charAttribute.Mana_regen;
			SkillHelper.Instance.CheckAddMana(this,mp_regen);
			
			if(HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.NengLiangPing) > 0)
			{
				var ep = HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.NengLiangPing);
				SetEp(_charState._ep + ep);
				AddBattleStatusMessage(BattleStatusMessage.StatusType.Add_act, "+"+ep.ToString("f0"), false);
			}

			DataControl.Instance.SaveHeroState(_char_index, true);
		}

		_bufferManager.RemoveAllBattleBuffer();
		_bufferManager.RemoveAllBattleLightring();
	}

	/// <summary>
	/// Empties the whole queue after the delay, so any messages still pending are dropped without
	/// being shown.
	/// </summary>
	IEnumerator ClearBattleStatusMessageAfter(float delay)
	{
		yield return new WaitForSeconds(delay);
		_battleStatusMessage.Clear();
	}
	
	public void InitStateWhenUnlock()
	{
		_actionState = eCharActionState.WaitAction;
		_charState._hp = _charAttribute.Life;
		_charState._mp = _charAttribute.Mana;
		_charState._ep = 100;
	}
	#endregion
	#region Behaviour
	public bool IsDead()
	{
		return _actionState == eCharActionState.Dead;
	}
	/// <summary>
	/// With the debug flag set, hp is pinned to 1 and the unit never enters Dead. StartCoroutine
	/// needs an active GameObject, which is why the message-clearing coroutine is guarded.
	/// </summary>
	public void SetDead(bool autoSave = true)
	{
		if(TestBed.Instance._debug_neverdead)
		{
			_charState._hp = 1;
			return;
		}
		_bufferManager.RemoveAllBattleBuffer();
		_bufferManager.RemoveAllBattleLightring();
		if(this.gameObject.activeInHierarchy)
		{
			StartCoroutine(ClearBattleStatusMessageAfter(0.5f));
		}

		_actionState = eCharActionState.Dead;
		UpdateCharStatus();
		if(autoSave && _charIdentity == eCharIdentity.Hero)
		{
			DataControl.Instance.SaveHeroState(_char_index, false);
		}

		//dead when show message
		if(isSummon() || isItem())
		{
			BattleControl.Instance._all_Chars_dic.Remove(Position);
		  
			GameObject draw_obj = Utils.FindChild(this.gameObject, "HeroDraw");
			TweenAlpha.Begin(draw_obj, 0.5f, 0);
			
			StartCoroutine(LaterDisapear(0.5f));
		}
		else if(this.isEnemy())
		{
			GameObject draw_obj = Utils.FindChild(this.gameObject, "HeroDraw");
			TweenAlpha.Begin(draw_obj, 0.5f, 0);
			
			StartCoroutine(LaterDisapear(0.5f));
		}
	}
	
	/// <summary>
	/// Checks IsDead again after the wait, so a unit resurrected during the fade is not moved. The
	/// local position is saved and restored across the parent change.
	/// </summary>
	IEnumerator LaterDisapear(float dalay)
	{
		yield return new WaitForSeconds(dalay);
		
		if(IsDead())
		{
			Vector3 pos = transform.localPosition;
			transform.parent = BattleControl.Instance._outside_parent;
			transform.localPosition = pos;
		}
	}

	/// <summary>
	/// Clamps to the range 0 to Life. For example, with Life 500, SetHp(620) stores 500, and
	/// SetHp(-30) stores 0 and calls SetDead(true). Always returns true.
	/// </summary>
	public bool SetHp(float hp)
	{
		_charState._hp = Mathf.Max(0, hp);
		_charState._hp =  Mathf.Min(_charAttribute.Life, _charState._hp);
		
		RefreshHPMPBar();
		
		if(_charState._hp <= 0)
		{
			SetDead(true);
		}
		return true;
	}
	public EPProgressControl _ep_progress_control;
	public Transform _cp_show_parent;
	public GameObject _cp_show_obj;
	public GameObject _cp_show_empty_obj;
	public EPProgressControl _energy_progress_control;
	[HideInInspector]
	public bool _cantResurrect;
	/// <summary>
	/// Clamps to the range 0 to MaxEnergy and shows the ratio on the progress bar.
	/// </summary>
	public void SetEnergy(int energy)
	{
		_charState._energy = Mathf.Max(0, energy);
		_charState._energy = Mathf.Min(_charAttribute.MaxEnergy, _charState._energy);
		if(_energy_progress_control != null)
		{
			_energy_progress_control.SetProgress((float)_charState._energy / _charAttribute.MaxEnergy);
		}
	}
	/// <summary>
	/// Clamps cp to the range 0 to MaxCp, then rebuilds the pip display. One pip is created per
	/// MaxCp slot, and the first _cp of them use the filled prefab.
	/// </summary>
	public void SetCp(int cp)
	{
		_charState._cp = Mathf.Max(0, cp);
		_charState._cp = Mathf.Min(_charAttribute.MaxCp, _charState._cp);

		if(_cp_show_parent != null && _cp_show_obj != null && _cp_show_empty_obj != null)
		{
			Utils.ClearChildren(_cp_show_parent);
			for(int i = 0; i < _charAttribute.MaxCp; i++)
			{
				GameObject obj  = Utils.Instance.QuickInstantiate(i < _charState._cp ? _cp_show_obj : _cp_show_empty_obj, _cp_show_parent);
				// Lays the pips out in two columns 14 units apart, with rows 18 units apart going
				// down. i=0 goes to (0,0), i=1 to (14,0), i=2 to (0,-18) and i=3 to (14,-18).
				obj.transform.localPosition = new Vector3(14 * (i % 2), -18 * (i / 2), 0);
			}
		}
	}
	public void SetMp(float mp)
	{
		_charState._mp = Mathf.Max(0, mp);
		_charState._mp =  Mathf.Min(_charAttribute.Mana, _charState._mp);
		
		// The debug override is applied after the clamp, so mp can exceed Mana while it is active.
		if(TestBed.Instance._debug_skill_no_cost)
		{
			_charState._mp = 10000;
		}
		RefreshHPMPBar();
	}
	
	/// <summary>
	/// Only negative values are clamped; there is no upper bound here, but the bar width is capped
	/// at 60.
	/// </summary>
	public void SetAct(int acd)
	{
		_atk_cd = Mathf.Max(0, acd);
		RefreshAtkCDProgress();
	}
	public void SetEp(float ep)
	{
		_charState._ep = Mathf.Min(100, Mathf.Max(0, ep));
		
		if(TestBed.Instance._debug_skill_no_cost)
		{
			_charState._ep = 100;
		}
		RefreshEpProgress();
	}

	/// <summary>
	/// Truncates Life to an int and never returns less than 1.
	/// </summary>
	public int HPMax()
	{
		return Mathf.Max(1, (int)_charAttribute.Life);
	}
	public int MPMax()
	{
		return Mathf.Max(1, (int)_charAttribute.Mana);
	}

	void RefreshAtkCDProgress()
	{
		if(_actionbar != null)
		{
			// For example, with ATK_VALUE 2000, a gauge of 1000 gives width 30, and 2500 gives 60
			// because of the cap.
			_actionbar.width = Mathf.Min(60, (int)(_atk_cd * 60f / ATK_VALUE));
		}
	}
	void RefreshHPMPBar()
	{
		if(_hpbar != null)
		{
			// For example, hp 250 of Life 500 gives a bar 30 wide.
			_hpbar.width = Mathf.Min(60, (int)(60f * _charState._hp / _charAttribute.Life));
		}
		if(_mpbar != null)
		{
			_mpbar.width = Mathf.Min(60, (int)(60f * _charState._mp / _charAttribute.Mana));
		}
	}
	void RefreshEpProgress()
	{
		if(_ep_progress_control != null)
		{
			// The EP bar is shown only for units whose skill tree has a manual skill.
			if(_skillTree.FindManualSkill() != null)
			{
				_ep_progress_control.gameObject.SetActive(true);
				_ep_progress_control.SetProgress(_charState._ep / 100);
			}
			else
			{
				_ep_progress_control.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Computed as (Speed + Add_Speed_with_cp × cp) × Attack_Speed. For example, Speed 100,
	/// Add_Speed_with_cp 5, cp 2 and Attack_Speed 1.2 give (100+10)×1.2 = 132.
	/// </summary>
	float GetSpeed()
	{
		float speed = _charAttribute.Speed;
		speed += _charAttribute.Add_Speed_with_cp * _charState._cp;

		return speed * _charAttribute.Attack_Speed;
	}
	/// <summary>
	/// Predicts the gauge value after one more tick without changing it. The speed is truncated to
	/// an int, just as in AddActBySpeed.
	/// </summary>
	public int GetNextAtkCD()
	{
		return _atk_cd + (int)GetSpeed();
	}
	/// <summary>
	/// This is not Unity's Update, which is empty. The battle loop has to call it to refresh buffer
	/// status.
	/// </summary>
	public void UpdatePerFrame()
	{
		_bufferManager.RefreshBufferStatus();
	}
	
	float _lastUpdateTime;
	/// <summary>
	/// Dims every widget except the BattleMessageShow ones to alpha 0.6, or restores them to 1,
	/// over 0.15s. Dead units are left as they are.
	/// </summary>
	public void BeDark(bool isdark)
	{
		if(IsDead() == false)
		{
			if(isdark)
			{
				UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
				foreach(UIWidget widget in widgets)
				{
					if(widget.gameObject.name.Contains("BattleMessageShow") == false)
						TweenAlpha.Begin(widget.gameObject, 0.15f, 0.6f);
				}
			}
			else
			{		
				UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
				foreach(UIWidget widget in widgets)
				{
					if(widget.gameObject.name.Contains("BattleMessageShow") == false)
						TweenAlpha.Begin(widget.gameObject, 0.15f, 1f);
				}
			}
		}
	}
	
	/// <summary>
	/// Resets the tint to white and scales the unit to 1.1 when it is ready, or back to 1
	/// otherwise, over 0.15s.
	/// </summary>
	public void ReadyAction(bool isready)
	{
		TweenColor.Begin(this.gameObject, 0.15f, Color.white);
		if(isready)
		{
			iTween.ScaleTo
				(this.gameObject, iTween.Hash(
								"scale",new Vector3(1.1f, 1.1f, 1.1f),
								"time",0.15f,
								"islocal",true));
		}
		else
		{
			iTween.ScaleTo
				(this.gameObject, iTween.Hash(
								"scale",new Vector3(1f, 1f, 1f),
								"time",0.15f,
								"islocal",true));
		}
	}
	/// <summary>
	/// Any one of these four buffer keys blocks acting. The gauge points AddActBySpeed already
	/// deducted are not returned when Action exits here.
	/// </summary>
	public bool CanAction()
	{
		if(_bufferManager._battleBuffer.ContainsKey("BF_Stun") ||
		   _bufferManager._battleBuffer.ContainsKey("BF_Sleep") ||
		   _bufferManager._battleBuffer.ContainsKey("BF_Stone") ||
		   _bufferManager._battleBuffer.ContainsKey("BF_Freeze"))
		{
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Speed is added on every call, even when the unit is not waiting, so the gauge keeps filling
	/// during an attack. Only a waiting unit at or above ATK_VALUE spends it, and the leftover is
	/// capped at 1000. For example, 1950 plus 132 gives 2082, which leaves 82 and returns true;
	/// 3500 leaves 1500, which is capped to 1000.
	/// </summary>
	public bool AddActBySpeed()
	{
		_atk_cd += (int)GetSpeed();
		RefreshAtkCDProgress();
		if(_actionState != eCharActionState.WaitAction)
		{
			return false;
		}
		if(_atk_cd >= ATK_VALUE)
		{
			_atk_cd -= ATK_VALUE;
			_atk_cd = Mathf.Min(1000, _atk_cd);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Does nothing unless the unit is waiting and not disabled; otherwise it runs the whole attack
	/// before finishing.
	/// </summary>
	public IEnumerator Action(SkillBase skill = null)
	{
		if(_actionState != eCharActionState.WaitAction)
		{
			yield break;
		}
		if(CanAction() == false)
		{
			yield break;
		}
		yield return StartCoroutine(Attack(skill));
	}
	
	void OnActionBarWidthChanged(int value)
	{
		_actionbar.width = value;
	}
	
	public void ShowAlpha(float duration, float alpha)
	{
		UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
		foreach(UIWidget widget in widgets)
		{
			if(widget.gameObject.name.Contains("BattleMessageShow") == false)
			{
				TweenAlpha.Begin(widget.gameObject, duration, alpha);
			}
		}
	}
	
	/// <summary>
	/// Steps forward before casting: heroes move toward negative x and everyone else toward
	/// positive x. NoMove steps 20 units; the two Appear types step 50 units and fade to alpha 0.
	/// Each case waits 0.2s.
	/// </summary>
	public IEnumerator AttackStartMove(SkillBase.MoveType movetype)
	{
		switch(movetype)
		{
			case SkillBase.MoveType.NoMove:
			{
				iTween.MoveTo(gameObject, iTween.Hash(
				            "position",_orig_position + new Vector3(20 * (_charIdentity == eCharIdentity.Hero ? -1 : 1), 0, 0),
				            "islocal",true,
				            "time",0.2,
							"easetype" ,iTween.EaseType.easeInOutSine));
				yield return new WaitForSeconds(0.2f);
				break;
			}
			case SkillBase.MoveType.AppearFromFront:
			{
				iTween.MoveTo(gameObject, iTween.Hash(
				            "position",_orig_position + new Vector3(50 * (_charIdentity == eCharIdentity.Hero ? -1 : 1), 0, 0),
				            "islocal",true,
				            "time",0.2,
							"easetype" ,iTween.EaseType.easeInOutSine));
				ShowAlpha(0.2f,0f);
				yield return new WaitForSeconds(0.2f);
				break;
			}
			case SkillBase.MoveType.AppearFromUp:
			{
				iTween.MoveTo(gameObject, iTween.Hash(
				            "position",_orig_position + new Vector3(50 * (_charIdentity == eCharIdentity.Hero ? -1 : 1), 0, 0),
				            "islocal",true,
				            "time",0.2,
							"easetype" ,iTween.EaseType.easeInOutSine));
				ShowAlpha(0.2f,0f);
				yield return new WaitForSeconds(0.2f);
				break;
			}
		}
	}
	
	/// <summary>
	/// AppearFromFront places the unit 160 units beside the target, on the positive-x side for
	/// player units, fades it in and tweens it to 80 units away. AppearFromUp places it 160 units
	/// above and tweens to 60, without waiting. NoMove does nothing.
	/// </summary>
	public IEnumerator AttackMoveToTarget(SkillBase.MoveType movetype, Vector3 target_pos)
	{
		switch(movetype)
		{
			case SkillBase.MoveType.NoMove:
			{
				break;
			}
			case SkillBase.MoveType.AppearFromFront:
			{
				ShowAlpha(0.2f,1f);
				transform.localPosition = target_pos + new Vector3(160 * (isPlayer() ? 1 : -1), 0, 0);
				iTween.MoveTo(gameObject, iTween.Hash(
				            "position",target_pos + new Vector3(80 * (isPlayer() ? 1 : -1), 0, 0),
				            "islocal",true,
				            "time",0.2,
							"easetype" ,iTween.EaseType.easeInOutSine));
				yield return new WaitForSeconds(0.2f);
				break;
			}
			case SkillBase.MoveType.AppearFromUp:
			{
				ShowAlpha(0.2f,1f);
				transform.localPosition = target_pos + new Vector3(0, 160, 0);
				iTween.MoveTo(gameObject, iTween.Hash(
				            "position",target_pos + new Vector3(0, 60, 0),
				            "islocal",true,
				            "time",0.2,
							"easetype" ,iTween.EaseType.easeInOutSine));
				break;
			}
		}
	}
	
	/// <summary>
	/// An explicitly passed skill is used as given. Otherwise the tree's current skill is used,
	/// with _skillList[0] as the fallback when there is none, when BF_Silence is active, or when
	/// the cost check fails.
	/// </summary>
	IEnumerator Attack(SkillBase skill)
	{
		//Move Forward
		_actionState = eCharActionState.AttackMoving;
		if(IsDead())
		{
			yield break;
		}
		_actionState = eCharActionState.Attacking;
		//Find Skill
		SkillBase currentSkill = skill;
		if(currentSkill == null && _skillTree != null)
		{
			currentSkill = _skillTree.SeekCurrentSkill();
			if(currentSkill == null || _bufferManager._battleBuffer.ContainsKey("BF_Silence"))
			{
				currentSkill = _skillTree._skillList[0];
			}
			else
			{
				BattleActionControl.CantCastReason cannot = SkillHelper.Instance.CheckSkillCost(currentSkill, this);
				if(cannot != BattleActionControl.CantCastReason.None)
				{
					currentSkill = _skillTree._skillList[0];
				}
			}
		}
		if(currentSkill != null)
		{
			// Snapshots energy before casting. The subtraction after the casts leaves only the
			// energy gained during the cast; for example, a snapshot of 3 that rises to 4 ends at
			// 1. The skill named skill_name_xuli skips that subtraction and keeps all of it.
			int energy = _charState._energy;
			int action_count = SkillHelper.Instance.CalculationSkillActionCount(currentSkill, this);
			if(currentSkill._name != "skill_name_baolei" && currentSkill._name != "skill_name_tuji")
			{
				SkillHelper.Instance.AddEp(this, 10f);
			}
			
			// The cost is paid before the move and the casts, so dying mid-cast does not refund
			// it.
			SkillHelper.Instance.SkillCost(currentSkill, this);
			yield return StartCoroutine(AttackStartMove(currentSkill._move_type));

			float _actionDuration = SkillHelper.Instance.CalculationSkillActionDuration(currentSkill, this);
			for(int i = 0; i < action_count; i++)
			{
				// Runs action_count casts one after another and stops as soon as the caster dies.
				yield return StartCoroutine(SkillHelper.Instance.CastActiveSkill(currentSkill, this));
				if(IsDead())
					yield break;
			}
			
			SkillHelper.Instance.SkillCostAfterCast(currentSkill, this);
			if(currentSkill._name != "skill_name_xuli")
			{
				SetEnergy(_charState._energy - energy);
			}
		}
		//Restore Position
		if(IsDead())
		{
			yield break;
		}
		_actionState = eCharActionState.AttackBacking;
		// Snaps to a 20-unit offset and tweens home over 1s. The coroutine waits only 0.5s, so
		// WaitAction is restored while the tween is still running.
		transform.localPosition = _orig_position + new Vector3(20 * (isPlayer() ? -1 : 1), 0, 0);
		iTween.MoveTo(gameObject, iTween.Hash(
		            "position",_orig_position,
		            "islocal",true,
		            "time",1));
		yield return new WaitForSeconds(0.5f);
		if(IsDead())
		{
			yield break;
		}
		_actionState = eCharActionState.WaitAction;
		RefreshAtkCDProgress();
	}
	/// <summary>
	/// High-priority messages go to the front of the queue, and ShowBattleStatusMessage always
	/// takes from the front.
	/// </summary>
	public void AddBattleStatusMessage(BattleStatusMessage.StatusType type, string message, bool highPriority = false)
	{
		var msg = new BattleStatusMessage();
		msg._statusType = type;
		msg._message = message;
		if(highPriority)
		{
			_battleStatusMessage.Insert(0,msg);
		}
		else
		{
			_battleStatusMessage.Add(msg);
		}
	}
	
	public void SetDrawColor(Color c)
	{
		GameObject draw_obj = Utils.FindChild(this.gameObject, "HeroDraw");
		if(draw_obj != null)
		{
			draw_obj.GetComponent<UIWidget>().color = c;
		}
	}
	
	/// <summary>
	/// Tints HeroDraw red while the unit is dead and white otherwise. Nothing happens if there is
	/// no such child.
	/// </summary>
	public void UpdateCharStatus()
	{
		GameObject draw_obj = Utils.FindChild(this.gameObject, "HeroDraw");
		if(draw_obj != null)
		{
			if(IsDead())
			{
				draw_obj.GetComponent<UIWidget>().color = Color.red;
			}
			else
			{
				draw_obj.GetComponent<UIWidget>().color = Color.white;
			}
		}
	}
	
	/// <summary>
	/// Unless forced, this shows at most one message every 0.2s. Each call that passes the check
	/// spawns one display object for the front message and removes that message from the queue.
	/// </summary>
	public void ShowBattleStatusMessage(bool bForceShow)
	{
		if(bForceShow || Time.time - _lastUpdateTime > 0.2f)
		{
			_lastUpdateTime = Time.time;
		
			if(_battleStatusMessage.Count > 0)
			{
				BattleStatusMessage msg = _battleStatusMessage[0];
				GameObject NewObject = Utils.Instance.QuickInstantiate(_battle_message_show, transform);
				NewObject.transform.localPosition -= new Vector3(0,0,0);
				NewObject.GetComponent<BattleMessageShowControl>().Setup(msg,1f);
				
				_battleStatusMessage.RemoveAt(0);
			}
		}
	}
	/// <summary>
	/// Rebuilds _skillList from _skillPrefab. It reads _charState._skillStates at the same index,
	/// so there must be a state entry for every prefab. Rune levels and the active rune are matched
	/// by rune type. If there is no SkillTree child, the list is left untouched.
	/// </summary>
	void ResetSkills()
	{
		GameObject skill_tree = Utils.FindChild(this.gameObject, "SkillTree");
		if(skill_tree != null)
		{
			for(int i = 0; i < skill_tree.transform.childCount; i++)
			{
				Destroy(skill_tree.transform.GetChild(i).gameObject);
			}
			_skillTree._skillList = new List<SkillBase>();
			for(int i = 0; i < _skillTree._skillPrefab.Count; i++)
			{
				GameObject NewObject = Utils.Instance.QuickInstantiate(_skillTree._skillPrefab[i], skill_tree.transform);
				var skill = NewObject.GetComponent<SkillBase>();
				skill._charControl = this;
				skill._currentLevel = _charState._skillStates[i]._level;
				for(int j = 0; j < skill._all_runes.Length; j++)
				{
					var rune = skill._all_runes[j];
					foreach(var state in _charState._skillStates[i]._runeStones)
					{
						if(state._type == rune._type)
						{
							rune._level = state._level;
						}
					}
					if(_charState._skillStates[i]._currentRuneStone == rune._type)
					{
						skill._currentRuneStone = rune;
					}
				}
				_skillTree._skillList.Add(skill);
			}
		}
	}
	
	#endregion
	public Texture2D _img;
	public Texture2D _img_shenhe;
	#region RPG Leveling system
	/// <summary>
	/// Builds everything from a fresh CharAttribute in a fixed order: base values by level, then
	/// equipment, artifact and skills. Primary-stat percents come next, then the derived stats,
	/// then the Life, Mana and damage percents, and finally _attrRatio. Each percent is zeroed once
	/// applied. For example, Str 200 with Str_percent 10 becomes 220.
	/// </summary>
	public void ResetAttribute()
	{
		_charAttribute = new CharAttribute(this, _bufferManager._battleBuffer, _bufferManager._battleLightring);
		GlobalSkillManager.Instance.ClearByChar(this);
		ResetSkills();
		_charBasicAttribute.CalculationAttribute((int)_charState._level, _charAttribute);
		
		EquipmentGenerator.Instance.CalculationBasicAttribute(_charState.GetCurrentEquipments(), _charAttribute);
        
		if(_charState._artifact != null)
		{
			_charState._artifact.CalculationBasicAttribute(_skillTree._skillList,this);
		}
		SkillHelper.Instance.CalculationEnhanceSkill(_skillTree._skillList, this);
		SkillHelper.Instance.CalculationPassiveSkill(_skillTree._skillList, this);
		
		if(_charAttribute.Str_percent > 0)
		{
			_charAttribute.Str += (_charAttribute.Str * _charAttribute.Str_percent/100);
			_charAttribute.Str_percent = 0;
		}
		if(_charAttribute.Dex_percent > 0)
		{
			_charAttribute.Dex += (_charAttribute.Dex * _charAttribute.Dex_percent/100);
			_charAttribute.Dex_percent = 0;
		}
		if(_charAttribute.Int_percent > 0)
		{
			_charAttribute.Int += (_charAttribute.Int * _charAttribute.Int_percent/100);
			_charAttribute.Int_percent = 0;
		}
		if(_charAttribute.Vit_percent > 0)
		{
			_charAttribute.Vit += (_charAttribute.Vit * _charAttribute.Vit_percent/100);
			_charAttribute.Vit_percent = 0;
		}
		
		// Must run after the primary percents, because damage, armor, resistances, dodge and Life
		// are all derived from the boosted Str, Dex, Int and Vit.
		CalculationBasicAttribute();
		SkillHelper.Instance.CalculationPassiveSkillAddition(_skillTree._skillList, _charAttribute);
		
		if(_charAttribute.Life_percent > 0)
		{
			_charAttribute.Life += (_charAttribute.Life * _charAttribute.Life_percent/100);
			_charAttribute.Life_percent = 0;
		}
		if(_charAttribute.Mana_percent > 0)
		{
			_charAttribute.Mana += (_charAttribute.Mana * _charAttribute.Mana_percent/100);
			_charAttribute.Mana_percent = 0;
		}
		if(_charAttribute.Damage_percent > 0)
		{
			_charAttribute._damage += (_charAttribute._damage * _charAttribute.Damage_percent/100);
			_charAttribute.Damage_percent = 0;
		}
		// Life and damage always scale by _attrRatio. Armor scales only for bosses and elites, or
		// whenever the ratio is below 1. Speed scales around 90: Speed 130 becomes 150 at ratio
		// 1.5 and 110 at ratio 0.5.
		_charAttribute.Life *= _attrRatio;
		_charAttribute._damage *= _attrRatio;
		if(_charIdentity == eCharIdentity.Boss || _charIdentity == eCharIdentity.Elites || _attrRatio < 1)
		{
			_charAttribute._armor *= _attrRatio;
		}
		_charAttribute.Speed = 90 + (_charAttribute.Speed - 90) * _attrRatio;
		
		// Current values are lowered to the new maxima but never raised.
		_charState._hp = Mathf.Min(_charState._hp, _charAttribute.Life);
		_charState._mp = Mathf.Min(_charState._mp, _charAttribute.Mana);
		_charState._ep = Mathf.Min(_charState._ep, 100);
		if(_ep_progress_control != null)
		{
			_ep_progress_control.SetProgress(_charState._ep / 100);
		}
		GeneratorGs();
	}
	/// <summary>
	/// Takes the main stat from _charType, where All sums Int, Str and Dex. It is added both as a
	/// percent of damage and as a flat amount; for example, damage 50 with Str 100 gives 50+50+100
	/// = 200. Heroes also get half that percentage on each elemental damage.
	/// </summary>
	void CalculationBasicAttribute()
	{
		float every_damage_by = 0;
		switch(_charType)
		{
			case eCharType.Str:
				every_damage_by = _charAttribute.Str;
				break;
			case eCharType.Dex:
				every_damage_by = _charAttribute.Dex;
				break;
			case eCharType.Int:
				every_damage_by = _charAttribute.Int;
				break;
			case eCharType.All:
				every_damage_by = _charAttribute.Int + _charAttribute.Str + _charAttribute.Dex;
				break;
		}
		
		_charAttribute._damage += every_damage_by * _charAttribute._damage/100;
		_charAttribute._damage += every_damage_by;
		if(_charIdentity == eCharIdentity.Hero)
		{
			_charAttribute.Arcane_damage += every_damage_by * _charAttribute.Arcane_damage/200;
			_charAttribute.Cold_damage += every_damage_by * _charAttribute.Cold_damage/200;
			_charAttribute.Dark_damage += every_damage_by * _charAttribute.Dark_damage/200;
			_charAttribute.Fire_damage += every_damage_by * _charAttribute.Fire_damage/200;
			_charAttribute.Holy_damage += every_damage_by * _charAttribute.Holy_damage/200;
			_charAttribute.Lighting_damage += every_damage_by * _charAttribute.Lighting_damage/200;
			_charAttribute.Poison_damage += every_damage_by * _charAttribute.Poison_damage/200;
		}

		//Str
		_charAttribute._armor += _charAttribute.Str;
		
		//Int
		_charAttribute.Arcane_res += _charAttribute.Int/10;
		_charAttribute.Cold_res += _charAttribute.Int/10;
		_charAttribute.Dark_res += _charAttribute.Int/10;
		_charAttribute.Fire_res += _charAttribute.Int/10;
		_charAttribute.Holy_res += _charAttribute.Int/10;
		_charAttribute.Lighting_res += _charAttribute.Int/10;
		_charAttribute.Phy_res += _charAttribute.Int/10;
		_charAttribute.Poison_res += _charAttribute.Int/10;
		
		//Dex
		float left_dex = _charAttribute.Dex;
		float plus_percent = 0;
		if(left_dex > 1000)
		{
			plus_percent += (left_dex - 1000) * 0.01f;
			left_dex = 1000;
		}
		if(left_dex > 500)
		{
			plus_percent += (left_dex - 500) * 0.02f;
			left_dex = 500;
		}
		if(left_dex > 100)
		{
			plus_percent += (left_dex - 100) * 0.025f;
			left_dex = 100;
		}
		plus_percent += left_dex * 0.1f;
		//Dodge
		_charAttribute.Dodge = (1 - (1 - _charAttribute.Dodge/100)*(1 - plus_percent/100)) * 100;

		// Vit is worth more hp in each level tier: Vit×10 up to level 35, Vit×(level−25) up to 60,
		// Vit×level up to 80, and Vit×level×1.5 above that. For example, 10 Vit at level 40 gives
		// 150.
		float hp_per_vit = 0;
		if(_charState._level <= 35)
			hp_per_vit = _charAttribute.Vit * 10;
        else if(_charState._level <= 60)
			hp_per_vit = _charAttribute.Vit * ((int)_charState._level - 25);
        else if(_charState._level <= 80)
			hp_per_vit = _charAttribute.Vit * (int)_charState._level;
		else
			hp_per_vit = _charAttribute.Vit * (int)_charState._level * 1.5f;
		_charAttribute.Life += hp_per_vit;
		//Vit
		if(_charIdentity == eCharIdentity.Boss)
		{
			_charAttribute.Crit_res += _charAttribute.Vit/200;
		}
		else
		{
			_charAttribute.Crit_res += _charAttribute.Vit/100;
		}
	}
	/// <summary>
	/// Gs is the sum of the equipped items' _gs, plus 40 per current and temporary skill level,
	/// plus the level-based value from _charBasicAttribute.
	/// </summary>
	void GeneratorGs()
	{
		_charAttribute.Gs = 0;
		foreach(var pair in _charState.GetCurrentEquipments())
		{
			_charAttribute.Gs += pair.Value._gs;
		}
		if(_skillTree != null)
		{
			foreach(var skill in _skillTree._skillList)
			{
				_charAttribute.Gs += (skill._currentLevel + skill._tempLevel)*40;
			}
		}
		_charAttribute.Gs += _charBasicAttribute.CalculationGs((int)_charState._level);
	}
	
	public string GetUnlockRequire()
	{
		return "GetUnlockRequire return";
	}
	/// <summary>
	/// When _charState.AddExp returns true, attributes are rebuilt and hp and mp refilled to the
	/// new maxima. The state is saved either way.
	/// </summary>
	public bool AddExp(int exp)
	{
		bool result = _charState.AddExp(exp);
		if(result)
		{
			ResetAttribute();
			SetHp(_charAttribute.Life);
			SetMp(_charAttribute.Mana);
		}
		
		DataControl.Instance.SaveHeroState(_char_index, true);
		return result;
	}
	
	public void SetPosition(int pos)
	{
		_charState._position = pos;
		DataControl.Instance.SaveHeroState(_char_index, false);
	}
	
	/// <summary>
	/// Matches items by reference and returns -1 when the equipment is not worn.
	/// </summary>
	public int GetEquipmentPos(Equipment equipment)
	{
		foreach(var pair in _charState.GetCurrentEquipments())
		{
			if(pair.Value == equipment)
			{
				return pair.Key;
			}
		}
		return -1;
	}
	/// <summary>
	/// Keeps the passed state object itself. Attributes are rebuilt only for unlocked characters.
	/// </summary>
	public void SetupState(CharState state)
	{
		_charState = state;
		_skillTree.ReSortSkillByLearnlevel();
		if(_charState._unlocked)
		{
			ResetAttribute();
		}
	}
	
	/// <summary>
	/// Multiplier applied at the end of ResetAttribute; the default of 1 leaves the stats
	/// unchanged.
	/// </summary>
	public float _attrRatio = 1;
	#endregion
	
	/// <summary>
	/// Sets the active rune type, rebuilds, saves, and always returns true.
	/// </summary>
	public bool ActiveRune(int skillIndex, RuneStone.RuneType runeType)
	{
		_charState._skillStates[skillIndex]._currentRuneStone = runeType;
		ResetAttribute();
		
		DataControl.Instance.SaveHeroState(_char_index, false);
		return true;
	}
	
	/// <summary>
	/// Returns true only when the rune is below its max level and DataControl accepts the negative
	/// rune amount as the upgrade cost. If the level is maxed, the cost cannot be paid, or the type
	/// is absent, it returns false without changing anything.
	/// </summary>
	public bool UpgradeRune(int skillIndex, RuneStone.RuneType runeType)
	{
		foreach(var state in _charState._skillStates[skillIndex]._runeStones)
		{
			if(state._type == runeType)
			{
				if(state._level >= RuneStone.GetMaxLevel(runeType))
				{
					Utils.Instance.ShowTip("已达最高等级");
				}
				else if(DataControl.Instance.AddSkillRune(runeType, -Economicystem.GetSkillRuneUpgradeCost(state._type, state._level)))
				{
					state._level++;
					ResetAttribute();	
					DataControl.Instance.SaveHeroState(_char_index, false);
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Refunds each rune by summing the cost at every level below its current one. For example,
	/// level 3 refunds cost(2)+cost(1)+cost(0), which matches what UpgradeRune charged before each
	/// increment. The first skill returns to level 1 and the others to 0, and skill points become
	/// level−1.
	/// </summary>
	public void ResetSkillLevel()
	{
		int red = 0, yellow = 0, blue = 0;
		for(int i = 0; i < _charState._skillStates.Count; i++)
		{
			var skill = _charState._skillStates[i];
			skill._level = i == 0 ? 1 : 0;
			foreach(var runestone in skill._runeStones)
			{
				if(runestone._level > 0)
				{
					int totalcost = 0;
					for(int level = runestone._level; level > 0; level--)
					{
						totalcost += Economicystem.GetSkillRuneUpgradeCost(runestone._type, level - 1);
					}
					switch(runestone._type)
					{
						case RuneStone.RuneType.Red:
							red += totalcost;
							break;
						case RuneStone.RuneType.Yellow:
							yellow += totalcost;
							break;
						case RuneStone.RuneType.Blue:
							blue += totalcost;
							break;
					}
					runestone._level = 0;
				}
			}
			skill._currentRuneStone = RuneStone.RuneType.None;
		}
		DataControl.Instance.AddSkillRune(RuneStone.RuneType.Red, red);
		DataControl.Instance.AddSkillRune(RuneStone.RuneType.Yellow, yellow);
		DataControl.Instance.AddSkillRune(RuneStone.RuneType.Blue, blue);

		ResetAttribute();
		
		_charState._skill_point = (int)_charState._level - 1;
		_charState._reset_skill_point_time++;
		DataControl.Instance.SaveHeroState(_char_index, false);
	}
	
	/// <summary>
	/// Validates the index against _skillStates but reads the max level from _skillTree._skillList
	/// at the same index, so the two lists must stay aligned.
	/// </summary>
	public bool AddSkillLevel(int index)
	{
		if(_charState._skill_point <= 0)
		{
			Utils.Instance.ShowTip("无可用升级点");
			return false;
		}
		if(index >= _charState._skillStates.Count)
		{
			Debug.LogError("升级的技能不存在");
			return false;
		}
		if(_skillTree._skillList[index]._currentLevel == _skillTree._skillList[index]._maxLevel)
		{
			Utils.Instance.ShowTip("已达最高等级");
			return false;
		}
		
		_charState._skill_point--;
		_charState._skillStates[index]._level++;
		
		ResetAttribute();
		DataControl.Instance.SaveHeroState(_char_index, false);
		return true;
	}
	
	/// <summary>
	/// Adds the slot or overwrites it, then saves it under the current equipment set index.
	/// </summary>
	public void SetEquipment(int pos, Equipment equip)
	{
		if(_charState.GetCurrentEquipments().ContainsKey(pos) == false)
		{
			_charState.GetCurrentEquipments().Add(pos, equip);
		}
		else
		{
			_charState.GetCurrentEquipments()[pos] = equip;
		}
		ResetAttribute();
		DataControl.Instance.SaveHeroEquipment(_char_index, pos, equip, _charState._currentEquipmentsIndex);
	}

	public void RemoveEquipment(int pos)
	{
		if(_charState.GetCurrentEquipments().ContainsKey(pos))
		{
			_charState.GetCurrentEquipments().Remove(pos);
			ResetAttribute();
			DataControl.Instance.SaveHeroEquipment(_char_index, pos, null, _charState._currentEquipmentsIndex);
		}
	}

	/// <summary>
	/// Hands out a start skill at most once per battle. PrepareBattle resets the flag, and the tree
	/// chooses the skill from the current mp and _jijiaState.
	/// </summary>
	public SkillBase CheckStartSkill()
	{
		if(_skillTree != null && _has_cast_start_skill == false)
		{
			SkillBase skill = _skillTree.FindStartSkill(_charState._mp, _charState._jijiaState);
			if(skill != null)
			{
				_has_cast_start_skill = true;
				return skill;
			}
		}
		return null;
	}
	
	public bool HasHuDun()
	{
		return _char_index == 8;
	}
}

/*
 * Drives the team-setup dialog. ShowUp opens it outside battle, seats each unlocked hero in its
 * slot and builds one selectable list entry per unlocked hero. It keeps those entries in
 * _hero_selects so RefreshHeroList can update them later without rebuilding. RefreshTeamInfo
 * totals the fielded heroes' power and luck for the two summary labels. CloseTeamSetting hides the
 * dialog and refreshes the other hero displays that depend on team placement.
 */
using UnityEngine;

public class TeamSettingControl : MonoBehaviour {
	public static TeamSettingControl Instance;
	public TeamSettingControl() { Instance = this; }
	

	public GameObject _teamsetting_dlg;
	public  HeroSlotControl[] _slots;
	public UIGrid _hero_list_parent;
	public GameObject _hero_select_obj;
	/// <summary>
	/// Filled only by ShowUp, so RefreshHeroList updates nothing until the dialog has been opened
	/// once.
	/// </summary>
	private System.Collections.Generic.List<HeroSelectControl> _hero_selects = new System.Collections.Generic.List<HeroSelectControl>();
	public UILabel _team_all_power;
	public UILabel _team_all_lucky;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Counts only unlocked heroes with a position of 0 or more, meaning heroes that are placed in
	/// the team.
	/// </summary>
	public void RefreshTeamInfo()
	{
		float all_power = 0;
		float all_magicfind = 0;
		foreach(CharControl hero in DataControl.Instance._heros)
		{
			if(hero._charState._unlocked && hero._charState._position >=0)
			{
				all_power += hero._charAttribute.Gs;
				all_magicfind += hero._charAttribute.Magic_find;
			}
		}

		// The bonuses are added only when positive. The map buff multiplies after they are added,
		// so it scales them too. For example, 40 hero luck plus 8 from the charm is 48, and 48 ×
		// 1.25 shows as 60.
		if(HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.XingYunSaiZi) > 0)
		{	
			all_magicfind += HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.XingYunSaiZi);
		}
		if(PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.XunBao) > 0 )
		{
			all_magicfind += PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.XunBao); ;
		}
		if(MapBuffManager.Instance.HasBuff(eMapBuffType.AddLucky))
		{
			all_magicfind *= 1.25f;
		}
		// "f0" rounds to a whole number for display only; the totals themselves are not stored.
		_team_all_power.text = Localization.Get("ui_total_zhanli") + " " + all_power.ToString("f0");
		_team_all_lucky.text = Localization.Get("ui_total_luck") + " " + all_magicfind.ToString("f0");
	}

	public void ShowUp()
	{
		// Opening is refused during battle, so team placement cannot change mid-fight.
		if(BattleControl.Instance.InBattle()) return;
		PlayerControl.Instance.ShowTopUI(true);
		_teamsetting_dlg.SetActive(true);
		// Clearing both the child objects and the list stops repeated openings from piling up
		// duplicate entries.
		Utils.ClearChildren(_hero_list_parent.transform);
		_hero_selects.Clear();
		foreach(CharControl hero in DataControl.Instance._heros)
		{
			if(hero._charState._unlocked)
			{
				foreach(HeroSlotControl slot in _slots)
				{
					// A hero goes into the first slot whose _hero_pos equals its position. If no
					// slot matches, the hero is left out of every slot but still gets a list
					// entry.
					if(hero._charState._position == slot._hero_pos)
					{
						slot.SetHeroIn(hero);
						break;
					}
				}
				GameObject hero_select = Utils.Instance.QuickInstantiate(_hero_select_obj, _hero_list_parent.transform);
				hero_select.GetComponent<HeroSelectControl>().Setup(hero);
				_hero_selects.Add(hero_select.GetComponent<HeroSelectControl>());
			}
		}
		// The grid is laid out once, after all entries exist. Totals come last so they match the
		// slots just filled.
		Utils.RefreshUIGrid(_hero_list_parent);
		RefreshTeamInfo();
	}

	public void CloseTeamSetting()
	{
		PlayerControl.Instance.ShowTopUI(false);
		_teamsetting_dlg.SetActive(false);
		if(TeamInfoControl.Instance._teaminfo_dlg.activeInHierarchy)
		{
			//如果队伍信息对话框开着，关闭后需要刷新战力等信息
			TeamInfoControl.Instance.RefreshPosState();
		}
		UIControl.Instance.SetupHeroState();
	}

	/// <summary>
	/// Call this after placement changes so every list entry's state and the totals stay in step.
	/// </summary>
	public void RefreshHeroList()
	{
		//刷新当前上阵状态
		foreach(HeroSelectControl select in _hero_selects)
		{
			select.RefreshState();
		}
		RefreshTeamInfo();
	}

	//是否有空的位置
	public bool HasValidSlot()
	{
		int count = 0;
		foreach(HeroSlotControl slot in _slots)
		{
			if(slot.ExistHero())
			{
				count+=1;
			}
		}
		// Returns true while fewer than five slots hold a hero. If _slots has fewer than five
		// entries, this is always true.
		return count < 5;
	}

	/// <summary>
	/// Works through the slot's own click handler, as if that slot were clicked. If no slot holds
	/// the hero, nothing happens.
	/// </summary>
	public void DropHero(CharControl hero)
	{
		foreach(HeroSlotControl slot in _slots)
		{
			if(slot.GetHero() == hero)
			{
				slot.OnClickHeroPos();
				break;
			}
		}
	}
}

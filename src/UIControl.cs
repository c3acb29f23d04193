/*
 * Runs the in-game HUD and its pop-up dialogs: resource counters, hero status slots, minimap, ad
 * panel, store, death and special-map exit dialogs, chest tips, and the daily free-map and
 * battle-chest panels. Other scripts reach it through the static Instance and call its Set,
 * Refresh and Show methods to push values in. Its button handlers read and change state held in
 * DataControl, MapControl and PlayerControl. Most dialogs are opened together with
 * PlayerControl.Instance.ShowTopUI(true) and closed with ShowTopUI(false). Start must run before
 * ShowUI, because the slide animations move panels relative to positions that Start records.
 */
#pragma warning disable C0168

using UnityEngine;
using System.Collections;

public class UIControl : MonoBehaviour
{
	/// <summary>
	/// Set in the constructor, so it refers to the most recently constructed instance; other
	/// scripts reach the HUD through it.
	/// </summary>
	public static UIControl Instance;

	// Use this for initialization
	public UIControl()
	{
		Instance = this;
	}

	public UILabel _gold_count;
	public UILabel _diamond_count;
	public UILabel _material_count;
	/// <summary>
	/// Filled in order by SetupHeroState; slots beyond the number of deployed heroes are hidden.
	/// </summary>
	public HeroStateControl[]	_hero_states;

	public GameObject _left_part; //左上

	public GameObject _top_part; //右上资源
	public GameObject _bottom_part; //底部的所有控制界面
	public GameObject _right_part; //右上头像
	public UILabel _enemy_count; //右上头像旁边的敌人数量
	public UILabel _enemy_count_hb; //右上头像旁边的敌人数量
	public UILabel _map_info; //底部的地图信息

	/// <summary>
	/// Local positions recorded in Start. ShowUI slides panels back to these and hides them at
	/// fixed offsets from them.
	/// </summary>
	private Vector3	_left_part_orig_pos;
	private Vector3 _top_part_orig_pos;
	private Vector3 _bottom_part_orig_pos;
	private Vector3 _right_part_orig_pos;

	void Start()
	{
		// Recorded before any ShowUI call, so later slide-in tweens return each group to its
		// layout as placed in the scene.
		_left_part_orig_pos = _left_part.transform.localPosition;
		_top_part_orig_pos = _top_part.transform.localPosition;
		_bottom_part_orig_pos = _bottom_part.transform.localPosition;
		_right_part_orig_pos = _right_part.transform.localPosition;

		SetupHeroState();

		string store_notify = null;
		if (!string.IsNullOrEmpty(store_notify))
		{
			_store_notify.text = store_notify;
		}

		string af = null;
		if (af != null && af == "1")
		{
			_store_notify.text = string.Empty;
			_hero_store_menu.gameObject.SetActive(false);
			_item_store_menu.transform.localPosition += new Vector3(0, 75, 0);
			_diamond_store_menu.transform.localPosition += new Vector3(0, 75, 0);
		}

		// The label key is "ui_difficulty" followed by the value of GetZhoumu, so 0 gives
		// "ui_difficulty0".
		_difficult_lb.text = Localization.Get("ui_difficulty" + DataControl.Instance.GetZhoumu());

		// Restores the saved battle chest count. A stored chest type of -1 means no chest is in
		// progress, so the panel gets a type and points only when the type is something else.
		_battle_chest_count = DataControl.GetBattleChestCount();
		_battle_chest_panel.SetCount(_battle_chest_count);
		if (DataControl.GetCurBattleChestType() != -1)
		{
			_battle_chest_panel.Setup((eBattleChestType)DataControl.GetCurBattleChestType(), DataControl.GetCurBattleChestPoint());
		}
	}

	/// <summary>
	/// Fills the hero slots, in array order, with heroes whose _position is zero or more, resetting
	/// each one's attributes first; deployed heroes beyond the slot count are skipped. With 3 slots
	/// and 2 deployed heroes, slots 0 and 1 are set up and slot 2 is hidden. It is called again
	/// after resurrection so the slots match the current hero state.
	/// </summary>
	public void SetupHeroState()
	{
		int pos_index = 0;
		for (int i = 0; i < DataControl.Instance._heros.Length; i++)
		{
			if (DataControl.Instance._heros[i]._charState._position >= 0 && pos_index < _hero_states.Length)
			{
				DataControl.Instance._heros[i].ResetAttribute();
				_hero_states[pos_index++].Setup(DataControl.Instance._heros[i]);
			}
		}
		for (int i = pos_index; i < _hero_states.Length; i++)
		{
			_hero_states[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Chosen at random in ShowMapChestTip: true shows the equipment chest and false the item
	/// chest.
	/// </summary>
	public bool _equip_or_item = true;

	// Update is called once per frame
	void Update()
	{
	}

	/// <summary>
	/// Counters are formatted with Utils.GetNumberStr rather than plain ToString.
	/// </summary>
	public void SetGold(int gold)
	{
		_gold_count.text = Utils.GetNumberStr(gold);
	}

	public void SetDiamond(int diamond)
	{
		_diamond_count.text = Utils.GetNumberStr(diamond);
	}

	public void SetMaterial(int material)
	{
		_material_count.text = Utils.GetNumberStr(material);
	}

	/// <summary>
	/// Slides the four HUD groups with iTween in local space. Showing returns each group to its
	/// position cached in Start. Hiding moves the left group 200 left, the top group 240 up, the
	/// bottom group 200 down and the right group 200 right. The bottom group takes 1 second and the
	/// others 0.5. On show, the left and right groups wait 0.3 s; on hide, the top group waits 0.3
	/// s.
	/// </summary>
	public void ShowUI(bool show_or_hide)
	{
		if (show_or_hide)
		{
			iTween.MoveTo(_left_part, iTween.Hash("position", _left_part_orig_pos, "islocal", true, "time", 0.5f, "delay", 0.3f, "easetype", iTween.EaseType.easeInOutSine));
			iTween.MoveTo(_top_part, iTween.Hash("position", _top_part_orig_pos, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInOutSine));
			iTween.MoveTo(_bottom_part, iTween.Hash("position", _bottom_part_orig_pos, "islocal", true, "time", 1.0f, "easetype", iTween.EaseType.easeInOutSine));
			iTween.MoveTo(_right_part, iTween.Hash("position", _right_part_orig_pos, "islocal", true, "time", 0.5f, "delay", 0.3f, "easetype", iTween.EaseType.easeInOutSine));
		}
		else
		{
			iTween.MoveTo(_left_part, iTween.Hash("position", _left_part_orig_pos + new Vector3(-200, 0, 0), "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInOutSine));
			iTween.MoveTo(_top_part, iTween.Hash("position", _top_part_orig_pos + new Vector3(0, 240, 0), "islocal", true, "time", 0.5f, "delay", 0.3f, "easetype", iTween.EaseType.easeInOutSine));
			iTween.MoveTo(_bottom_part, iTween.Hash("position", _bottom_part_orig_pos + new Vector3(0, -200, 0), "islocal", true, "time", 1.0f, "easetype", iTween.EaseType.easeInOutSine));
			iTween.MoveTo(_right_part, iTween.Hash("position", _right_part_orig_pos + new Vector3(200, 0, 0), "islocal", true, "time", 0.5f, "delay", 0.3f, "easetype", iTween.EaseType.easeInOutSine));
		}
	}

	public void RefreshEnemyCount(int count)
	{
		// Both enemy-count labels get the same text; a count of 5 shows "x5".
		_enemy_count.text = "x" + count.ToString();
		_enemy_count_hb.text = "x" + count.ToString();
	}

	public void SetMapInfo(string info)
	{
		_map_info.text = info;
	}

	public GameObject _mini_map_dlg;
	public Transform _minimap_player_pos;
	public Transform _minimap_player_pos_large;
	public UITexture _minimap_draw;
	public UITexture _minimap_draw_large;

	/// <summary>
	/// Opening and closing the minimap dialog also toggles the top UI through PlayerControl.
	/// </summary>
	public void OnClickMiniMap()
	{
		PlayerControl.Instance.ShowTopUI(true);

		_mini_map_dlg.SetActive(true);
	}

	public void OnClickMiniMapClose()
	{
		PlayerControl.Instance.ShowTopUI(false);

		_mini_map_dlg.SetActive(false);
	}

	/// <summary>
	/// Maps a world position to both minimap markers. For the small map, each axis is offset by
	/// 2000 and divided by 40; the large map scales that result by 5.12. An x of 2400 gives 10 on
	/// the small map and 51.2 on the large one. z is always zero.
	/// </summary>
	public void RefreshMiniMapPlayerPosition(Vector3 pos)
	{
		_minimap_player_pos.transform.localPosition = new Vector3((pos.x - 2000.0f) / 40.0f, (pos.y - 2000.0f) / 40.0f, 0);
		_minimap_player_pos_large.transform.localPosition = new Vector3((pos.x - 2000.0f) * 5.12f / 40.0f, (pos.y - 2000.0f) * 5.12f / 40.0f, 0);
	}

	/// <summary>
	/// The map index is zero-based but resource names are one-based, so index 0 loads
	/// "Map/MiniMap/Map1". The small and large minimaps get the same image. The HongLian and
	/// HanBing variants below build names the same way with the "hl" and "hb" prefixes.
	/// </summary>
	public void RefreshMiniMapShow(int map_index)
	{
		_minimap_draw.mainTexture = Resources.Load("Map/MiniMap/Map" + (map_index + 1)) as Texture2D;
		_minimap_draw_large.mainTexture = Resources.Load("Map/MiniMap/Map" + (map_index + 1)) as Texture2D;
	}

	public void RefreshMiniMapHongLian(int map_index)
	{
		_minimap_draw.mainTexture = Resources.Load("Map/MiniMap/hl" + (map_index + 1)) as Texture2D;
		_minimap_draw_large.mainTexture = Resources.Load("Map/MiniMap/hl" + (map_index + 1)) as Texture2D;
	}

	public void RefreshMiniMapHanBing(int map_index)
	{
		_minimap_draw.mainTexture = Resources.Load("Map/MiniMap/hb" + (map_index + 1)) as Texture2D;
		_minimap_draw_large.mainTexture = Resources.Load("Map/MiniMap/hb" + (map_index + 1)) as Texture2D;
	}

	/// <summary>
	/// True from the time GetAd shows the ad panel until the player plays or cancels the ad. While
	/// it is true, GetAd exits at once, so the panel is not shown twice.
	/// </summary>
	public bool _has_ad;

	public GameObject _ad_panel;
	public GameObject _ad_core;
	// 刷新广告
	public IEnumerator GetAd()
	{
		// Exits if an ad is already up. Otherwise, after 1 second, it places the panel at x 700
		// and slides it to x 590. After another 1.5 seconds it enables the core content. Unless
		// DataControl says the panel should stay shown, it then slides the panel back to 700 after
		// a further 2-second delay.
		if (_has_ad) yield break;

		yield return new WaitForSeconds(1);

		_has_ad = true;

		_ad_panel.SetActive(true);
		_ad_core.SetActive(false);
		_ad_panel.transform.localPosition = new Vector3(700, _ad_panel.transform.localPosition.y, _ad_panel.transform.localPosition.z);
		iTween.MoveTo(_ad_panel, iTween.Hash("x", 590, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInOutSine));

		yield return new WaitForSeconds(1.5f);
		_ad_core.SetActive(true);
		if (!DataControl.Instance.GetShowAdPanelState())
		{
			iTween.MoveTo(_ad_panel, iTween.Hash("x", 700, "islocal", true, "time", 0.5f, "delay", 2, "easetype", iTween.EaseType.easeInOutSine));
		}
	}

	/// <summary>
	/// Flips the saved show state and slides the panel to x 590 when shown or x 700 when hidden,
	/// the same positions GetAd uses.
	/// </summary>
	public void SwitchAdPanel()
	{
		bool show_or_hide = DataControl.Instance.GetShowAdPanelState();
		show_or_hide = !show_or_hide;
		DataControl.Instance.SetShowAdPanelState(show_or_hide);
		iTween.MoveTo(_ad_panel, iTween.Hash("x", show_or_hide ? 590 : 700, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInOutSine));
	}

	public GameObject _showad_dlg;

	public void ShowAd()
	{
		PlayerControl.Instance.ShowTopUI(true);

		_showad_dlg.SetActive(true);
	}

	/// <summary>
	/// Playing clears _has_ad and hides the panel so a later GetAd can show it again; ClosePlayAd
	/// only hides the dialog and leaves the panel and flag as they were.
	/// </summary>
	public void PlayAd()
	{
		PlayerControl.Instance.ShowTopUI(false);

		_showad_dlg.SetActive(false);
		_has_ad = false;
		_ad_panel.SetActive(false);
		Utils.Instance.ShowAd();
	}

	public void ClosePlayAd()
	{
		PlayerControl.Instance.ShowTopUI(false);

		_showad_dlg.SetActive(false);
	}

	/// <summary>
	/// Resets the same state as PlayAd but does not call Utils.Instance.ShowAd.
	/// </summary>
	public void CancelPlayAd()
	{
		PlayerControl.Instance.ShowTopUI(false);

		_showad_dlg.SetActive(false);
		_has_ad = false;
		_ad_panel.SetActive(false);
	}

	public GameObject _store_dlg;
	public TutorialMenuItemControl _hero_store_menu;
	public TutorialMenuItemControl _item_store_menu;
	public TutorialMenuItemControl _diamond_store_menu;
	public UILabel _store_notify;

	/// <summary>
	/// Opening the store always selects the hero tab first. ShowDiamondStore relies on this and
	/// then switches to the diamond tab.
	/// </summary>
	public void OnClickStoreOpen()
	{
		PlayerControl.Instance.ShowStore(true);
		_store_dlg.SetActive(true);

		_hero_store_menu.OnClicked();
	}

	public void OnClickStoreClose()
	{
		PlayerControl.Instance.ShowStore(false);
		_store_dlg.SetActive(false);
	}

	public void ShowDiamondStore()
	{
		OnClickStoreOpen();
		_diamond_store_menu.OnClicked();

		Utils.Instance.ShowBuyDiamondDlg();		
	}

	public GameObject _mask;
	/// <summary>
	/// Runs the fade as a coroutine so the optional delay does not block the caller.
	/// </summary>
	public void ShowMask(float delay, bool show_or_hide)
	{
		StartCoroutine(ShowMaskAsyc(delay, show_or_hide));
	}

	IEnumerator ShowMaskAsyc(float delay, bool show_or_hide)
	{
		// A delay of zero or less starts at once. The mask is activated in both cases so the fade
		// is visible. Fading in leaves it active at full alpha; fading out waits the 0.5 s tween
		// length before deactivating it.
		if (delay > 0) yield return new WaitForSeconds(delay);

		_mask.SetActive(true);
		if (show_or_hide)
		{
			TweenAlpha.Begin(_mask, 0.5f, 1.0f);
		}
		else
		{
			TweenAlpha.Begin(_mask, 0.5f, 0.0f);
			yield return new WaitForSeconds(0.5f);
			_mask.SetActive(false);
		}
	}

    // 角色死亡，金币减半
    public GameObject _dead_dlg;
    public UILabel _dead_lost_gold;
    public void ShowDeadDlg()
    {
        // The death penalty is half the current gold, reduced by the ShouCai pet skill value read
        // as a percent, truncated to int and never below zero. With 1000 gold and a skill value of
        // 20, the loss is 1000 × 0.5 × 0.8 = 400, shown as "-400".
        int lost_gold = Mathf.Max(0, (int)(DataControl.Instance.GetGold() * 0.5f * (1.0f - PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.ShouCai) / 100.0f)));
        _dead_lost_gold.text = "-" + lost_gold;

        PlayerControl.Instance.ShowTopUI(true);
        _dead_dlg.SetActive(true);
    }

    public void ConfirmDead()
    {
        // Recomputes the same amount as ShowDeadDlg from gold at confirm time.
        int lost_gold = Mathf.Max(0, (int)(DataControl.Instance.GetGold() * 0.5f * (1.0f - PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.ShouCai) / 100.0f)));
        DataControl.Instance.AddGold(-lost_gold);

        {
            // Resurrects only the first hero whose position is zero or more, at half MP and HP,
            // and saves that hero; the loop breaks after it.
            foreach (var h in DataControl.Instance._heros)
            {
                if (h._charState._position >= 0)
                {
                    h.Resurrect();
                    h.SetMp((int)(h.MPMax() * 0.5f));
                    h.SetHp((int)(h.HPMax() * 0.5f));
                    DataControl.Instance.SaveHeroState(h._char_index, true);
					break;
                }
            }
            SetupHeroState();
        }

        _dead_dlg.SetActive(false);

        MapControl.Instance.PlayerDead();

        // The top UI stays on for 1.5 seconds after MapControl handles the death, then
        // SetShowTopUILater turns it off.
        Invoke("SetShowTopUILater", 1.5f);
    }

    void SetShowTopUILater()
    {
        PlayerControl.Instance.ShowTopUI(false);
    }

    public void RebornFromDead()
    {
        // Revival costs 100 diamonds and proceeds only when AddDiamond reports success. Unlike
        // ConfirmDead, it resurrects every hero, and it also grants the Invisible map buff with
        // the arguments false and -1f.
        if (DataControl.Instance.AddDiamond(-100))
        {
            PlayerControl.Instance.ShowTopUI(false);
            _dead_dlg.SetActive(false);

            foreach (var h in DataControl.Instance._heros)
            {
                h.Resurrect();
            }
            MapControl.Instance.ShowPlayerBuff(Color.yellow);
            SoundManager.Instance.PlaySound("sound_eff_impact_heal");
            SetupHeroState();
            MapBuffManager.Instance.GetBuff(eMapBuffType.Invisible, false, -1f);
        }
    }

    public GameObject _map_chest_tip_obj;
    public Transform _map_chest_pos;
	public GameObject _chest_equip;
	public GameObject _chest_item;
	public GameObject _chest_hanbing;
	/// <summary>
	/// Closed and open textures for each chest kind, swapped by SetMapChestOpen.
	/// </summary>
	public Texture2D _chest_equip_close_tex;
	public Texture2D _chest_item_close_tex;
	public Texture2D _chest_hanbing_close_tex;
	public Texture2D _chest_equip_open_tex;
	public Texture2D _chest_item_open_tex;
	public Texture2D _chest_hanbing_open_tex;
	public UILabel _difficult_lb;

	public GameObject _normal_map_chest_tip;
	public HongLianRewardControl _honglian_map_chest_tip;
	public GameObject _hanbing_map_chest_tip;
    public GameObject _honglian_abort_dlg;
    public UILabel _honglian_abort_chest_lv;
    public UILabel _honglian_abort_map_index;
    public UILabel _honglian_abort_desc;
    public GameObject _honglian_abort_ok_btn;
    public GameObject _honglian_abort_cancel_btn;
    public GameObject _hanbing_abort_dlg;
	public GameObject _free_hl_enter_tip_dlg;
	public GameObject _free_hb_enter_tip_dlg;
	public GameObject _battlechest_tip_dlg;

	/// <summary>
	/// Shows the normal chest tip and picks the equipment or item chest with even odds, reset to
	/// closed. It then spawns a copy of _map_chest_tip_obj under the top group's parent, at the
	/// template's local position, and tells the copy which kind was picked.
	/// </summary>
	public void ShowMapChestTip()
	{
		_normal_map_chest_tip.SetActive(true);
		_honglian_map_chest_tip.gameObject.SetActive(false);
		_hanbing_map_chest_tip.gameObject.SetActive(false);
		_equip_or_item = Random.Range(0f, 1f) < 0.5f;
		_chest_equip.SetActive(_equip_or_item);
		_chest_item.SetActive(!_equip_or_item);
		SetMapChestOpen(false);
		GameObject chest_obj = Utils.Instance.QuickInstantiate(_map_chest_tip_obj, _top_part.transform.parent);
		chest_obj.transform.localPosition = _map_chest_tip_obj.transform.localPosition;
		chest_obj.GetComponent<MapChestTipControl>().Setup(_equip_or_item);
	}

	public void ShowHanBingChestTip()
	{
		_normal_map_chest_tip.SetActive(false);
		_hanbing_map_chest_tip.SetActive(true);
		SetMapChestOpen(false);
	}

	/// <summary>
	/// Switches all three chest textures together, whether or not each chest is visible.
	/// </summary>
	public void SetMapChestOpen(bool open)
	{
		if (open)
		{
			_chest_equip.GetComponent<UITexture>().mainTexture = _chest_equip_open_tex;
			_chest_item.GetComponent<UITexture>().mainTexture = _chest_item_open_tex;
			_chest_hanbing.GetComponent<UITexture>().mainTexture = _chest_hanbing_open_tex;
		}
		else
		{
			_chest_equip.GetComponent<UITexture>().mainTexture = _chest_equip_close_tex;
			_chest_item.GetComponent<UITexture>().mainTexture = _chest_item_close_tex;
			_chest_hanbing.GetComponent<UITexture>().mainTexture = _chest_hanbing_close_tex;
		}
	}

	/// <summary>
	/// Loads the HongLian reward level and progress from DataControl into the tip; HongLianAbort
	/// calls this after clearing the saved reward state.
	/// </summary>
	public void SetupHongLianChestTip()
	{
		_honglian_map_chest_tip.SetupHongLianReward(DataControl.Instance.GetHongLianRewardLevel(), DataControl.Instance.GetHongLianRewardProgress());
	}

	public void ShowHongLianChestTip()
	{
		_normal_map_chest_tip.SetActive(false);
		_honglian_map_chest_tip.ShowHongLianReward();
	}

	public void AddHongLianProgress(int progress_add)
	{
		_honglian_map_chest_tip.AddProgress(progress_add);
	}

	/// <summary>
	/// Fills the shared HongLian dialog at the end of a run. It refreshes the reward from saved
	/// data, picks win or loss text from clear, and shows the floor one-based from
	/// GetCurHongLianMapIndex. Only the OK button is shown, centred at x 0. OnClickHongLianAbort
	/// reuses the dialog with both buttons and moves OK to x -90.
	/// </summary>
	public void HongLianOver(bool clear = false)
	{
		_honglian_map_chest_tip.SetupHongLianReward(DataControl.Instance.GetHongLianRewardLevel(), DataControl.Instance.GetHongLianRewardProgress());
		_honglian_abort_dlg.SetActive(true);
		if (!clear)
			_honglian_abort_desc.text = Localization.Get("ui_honglian_loss_desc");
		else
			_honglian_abort_desc.text = Localization.Get("ui_honglian_win_desc");
		_honglian_abort_map_index.text = Localization.Get("ui_honglian_name") + string.Format(Localization.Get("level_floor_after"), DataControl.Instance.GetCurHongLianMapIndex() + 1);
		_honglian_abort_chest_lv.text = Localization.Get("ui_level") + _honglian_map_chest_tip._level;
		_honglian_abort_ok_btn.SetActive(true);
		_honglian_abort_cancel_btn.SetActive(false);
		_honglian_abort_ok_btn.transform.localPosition = new Vector3(0, _honglian_abort_ok_btn.transform.localPosition.y, _honglian_abort_ok_btn.transform.localPosition.z);
		PlayerControl.Instance.ShowTopUI(true);
	}

	/// <summary>
	/// Resurrects every hero, then leaves through the same path as confirming the HanBing abort
	/// dialog.
	/// </summary>
	public void HanBingOver()
	{
		foreach(var c in DataControl.Instance._heros)
		{
			c.Resurrect();
		}
		OnClickHanBingAbortOK();
	}

	public void OnClickHanBingAbort()
	{
		_hanbing_abort_dlg.SetActive(true);
		PlayerControl.Instance.ShowTopUI(true);
	}

	/// <summary>
	/// Switches back to normal maps at MapControl's current normal map index and travels there.
	/// </summary>
	public void OnClickHanBingAbortOK()
	{
		_hanbing_abort_dlg.SetActive(false);
		PlayerControl.Instance.ShowTopUI(false);
		DataControl.Instance.SetCurrentMapType(eMapType.NormalMaps);
		DataControl.Instance.SetCurMapIndex(MapControl.Instance._cur_map_index);
		MapControl.Instance.GoToMap(MapControl.Instance._cur_map_index, true);
	}

	public void OnClickHanBingAbortCancel()
	{
		_hanbing_abort_dlg.SetActive(false);
		PlayerControl.Instance.ShowTopUI(false);
	}

    // 放弃红莲玩法
    public void OnClickHongLianAbort()
    {
        _honglian_abort_dlg.SetActive(true);
        _honglian_abort_desc.text = Localization.Get("ui_honglian_abort_desc");
        _honglian_abort_map_index.text = Localization.Get("ui_honglian_name") + string.Format(Localization.Get("level_floor_after"), MapControl.Instance._cur_honglian_map_index + 1);
        _honglian_abort_chest_lv.text = Localization.Get("ui_level") + _honglian_map_chest_tip._level;
        _honglian_abort_ok_btn.SetActive(true);
        _honglian_abort_cancel_btn.SetActive(true);
        _honglian_abort_ok_btn.transform.localPosition = new Vector3(-90, _honglian_abort_ok_btn.transform.localPosition.y, _honglian_abort_ok_btn.transform.localPosition.z);
        PlayerControl.Instance.ShowTopUI(true);
    }

    public void OnClickHongLianAbortOK()
    {
        StartCoroutine(HongLianAbort());
    }

    public GameObject _honglian_over_block_ui;

    /// <summary>
    /// Shows _honglian_over_block_ui for the whole sequence. It creates a HongLian chest whose
    /// count is the smaller of the one-based floor and the reward level, so floor index 4 with
    /// level 7 gives 5. It logs the chest, clears saved reward state and refreshes the tip. The
    /// chest drops at once unless the bag is full, in which case it drops 1 second after the map
    /// change. The wait before travelling is 1 second with a full bag and 3 otherwise.
    /// </summary>
    IEnumerator HongLianAbort()
    {
        _honglian_over_block_ui.SetActive(true);
        _honglian_abort_dlg.SetActive(false);
        ConsumeItem chest = ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.HongLianChest);
        chest._count = Mathf.Min(MapControl.Instance._cur_honglian_map_index + 1, _honglian_map_chest_tip._level);
		Umeng.Analytics.Event("clear_honglian", chest._count.ToString());
        DataControl.Instance.ClearHongLianRewardState();
        SetupHongLianChestTip();
		bool bagfull = BagControl.Instance.IsFull();
		if(!bagfull)
		{
			MapControl.Instance.DropItemToMap(chest, Vector3.zero);
		}
		DataControl.Instance.SetCurrentMapType(eMapType.NormalMaps);
        DataControl.Instance.SetCurMapIndex(MapControl.Instance._cur_map_index);
        yield return new WaitForSeconds(bagfull ? 1 : 3);
        PlayerControl.Instance.ShowTopUI(false);
        MapControl.Instance.GoToMap(MapControl.Instance._cur_map_index, true);        
        // Every hero is resurrected after arriving on the normal map, and the block UI stays up
        // for 2 more seconds at the end.
        foreach (var h in DataControl.Instance._heros)
        {
            h.Resurrect();
        }
        SetupHeroState();
        MapControl.Instance.ShowPlayerBuff(Color.yellow);
		if (bagfull)
		{
			yield return new WaitForSeconds(1);
			MapControl.Instance.DropItemToMap(chest, Vector3.zero);
		}
		yield return new WaitForSeconds(2);
        _honglian_over_block_ui.SetActive(false);
    }

    public void OnClickHongLianAbortCancel()
    {
        _honglian_abort_dlg.SetActive(false);
        PlayerControl.Instance.ShowTopUI(false);
    }

    // 免费地图
    public GameObject _free_hl_panel;
    public GameObject _free_hb_panel;
    public BattleChestControl _battle_chest_panel;
    private int _battle_chest_count;


    /// <summary>
    /// Slide states for the free-map panels; true means at x 590. Setting the flag to false before
    /// calling the Switch method makes the toggle land on true and slide the panel in.
    /// </summary>
    private bool _free_hl_show_or_hide = true;
    private bool _free_hb_show_or_hide = true;

    /// <summary>
    /// Called with fresh server time. The free HongLian panel is offered once the reached map index
    /// is 29 or more, or GetZhoumu is above zero, and only on a day later than the last free entry;
    /// HanBing uses a threshold of 10. Panels already active are left alone.
    /// </summary>
    public void OnSvrTimeRefreshed()
    {
        if (!_free_hl_panel.activeInHierarchy)
        {
            SelfDate now = Utils.Instance.GetSvrTime();
            int new_day = GlobalUtils.GetDay(now.year, now.month, now.day);
            if (DataControl.Instance._reached_map_index >= 29 || DataControl.Instance.GetZhoumu() > 0)
            {
                if (new_day > DataControl.GetLastFreeHLDay())
                {
                    _free_hl_panel.SetActive(true);
                    _free_hl_show_or_hide = false;
                    SwitchFreeHongLianPanel();
                }
            }
        }

        if (!_free_hb_panel.activeInHierarchy)
        {
            SelfDate now = Utils.Instance.GetSvrTime();
            int new_day = GlobalUtils.GetDay(now.year, now.month, now.day);
            if (DataControl.Instance._reached_map_index >= 10 || DataControl.Instance.GetZhoumu() > 0)
            {
                if (new_day > DataControl.GetLastFreeHBDay())
                {
                    _free_hb_panel.SetActive(true);
                    _free_hb_show_or_hide = false;
                    SwitchFreeHanBingPanel();
                }
            }
        }

        {
            SelfDate now = Utils.Instance.GetSvrTime();
            int new_day = GlobalUtils.GetDay(now.year, now.month, now.day);
            if (new_day > DataControl.GetLastBattleChestDay())
            {
                // Daily reset to 3 charges. The count and the day are both saved, so the reset
                // happens once per day.
                _battle_chest_count = 3;
                DataControl.SetBattleChestCount(_battle_chest_count);

                DataControl.SetLastBattleChestDay(new_day);
                _battle_chest_panel.SetCount(_battle_chest_count);
            }
            // Sets up a new random chest whenever charges remain and none is currently in effect.
            if (_battle_chest_count > 0 && !_battle_chest_panel._in_effect)
            {
                _battle_chest_panel.Setup(BattleChestControl.GetRandomChestType(), 0);
            }
        }
    }

    /// <summary>
    /// Toggles the panel between x 590 and x 700, the same positions as the ad panel.
    /// </summary>
    public void SwitchFreeHongLianPanel()
    {
        _free_hl_show_or_hide = !_free_hl_show_or_hide;

        iTween.MoveTo(_free_hl_panel, iTween.Hash("x", _free_hl_show_or_hide ? 590 : 700, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInOutSine));
    }

    public void SwitchFreeHanBingPanel()
    {
        _free_hb_show_or_hide = !_free_hb_show_or_hide;

        iTween.MoveTo(_free_hb_panel, iTween.Hash("x", _free_hb_show_or_hide ? 590 : 700, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInOutSine));
    }

    public void OnClickFreeHongLian()
    {
        PlayerControl.Instance.ShowTopUI(true);
        _free_hl_enter_tip_dlg.SetActive(true);
    }

    public void OnClickCloseFreeHongLian()
    {
        PlayerControl.Instance.ShowTopUI(false);
        _free_hl_enter_tip_dlg.SetActive(false);
    }

    public void OnClickFreeHanBing()
    {
        PlayerControl.Instance.ShowTopUI(true);
        _free_hb_enter_tip_dlg.SetActive(true);
    }

    public void OnClickCloseFreeHanBing()
    {
        PlayerControl.Instance.ShowTopUI(false);
        _free_hb_enter_tip_dlg.SetActive(false);
    }

    public void OnClickBattleChest()
    {
        PlayerControl.Instance.ShowTopUI(true);
        _battlechest_tip_dlg.SetActive(true);
    }

    public void OnClickCloseBattleChest()
    {
        PlayerControl.Instance.ShowTopUI(false);
        _battlechest_tip_dlg.SetActive(false);
    }

    /// <summary>
    /// Refuses entry while on any non-normal map, or when the current day is not later than the
    /// stored one. On success it hides the panel and stores the day before travelling, so the free
    /// entry cannot be reused that day.
    /// </summary>
    public void OnClickEnterFreeHongLian()
    {
        PlayerControl.Instance.ShowTopUI(false);
        _free_hl_enter_tip_dlg.SetActive(false);

        if (MapControl.Instance._cur_map_type != eMapType.NormalMaps)
        {
            Utils.Instance.ShowTip(Localization.Get("tip_already_in_fb"), 0);
            return;
        }

        SelfDate now = Utils.Instance.GetSvrTime();
        int new_day = GlobalUtils.GetDay(now.year, now.month, now.day);
        if (new_day <= DataControl.GetLastFreeHLDay())
        {
            Utils.Instance.ShowTip(Localization.Get("tip_cannot_enter_free_hl"), 0);
            return;
        }
        _free_hl_panel.SetActive(false);

        DataControl.SetLastFreeHLDay(new_day);

        MapControl.Instance.GoToHongLian();
    }

    public void OnClickEnterFreeHanBing()
    {
        PlayerControl.Instance.ShowTopUI(false);
        _free_hb_enter_tip_dlg.SetActive(false);

        if (MapControl.Instance._cur_map_type != eMapType.NormalMaps)
        {
            Utils.Instance.ShowTip(Localization.Get("tip_already_in_fb"), 0);
            return;
        }

        SelfDate now = Utils.Instance.GetSvrTime();
        int new_day = GlobalUtils.GetDay(now.year, now.month, now.day);
        if (new_day <= DataControl.GetLastFreeHBDay())
        {
            Utils.Instance.ShowTip(Localization.Get("tip_cannot_enter_free_hl"), 0);
            return;
        }
        _free_hb_panel.SetActive(false);

        DataControl.SetLastFreeHBDay(new_day);

        MapControl.Instance.GoToHanBingCore();
    }

    /// <summary>
    /// Points are ignored unless a battle chest is currently in effect.
    /// </summary>
    public void AddBattleChestPoint(int point)
    {
        if (_battle_chest_panel._in_effect)
        {
            _battle_chest_panel.AddPoint(point);
        }
    }

    /// <summary>
    /// Maps the chest colour to an item type, with blue as the default.
    /// </summary>
    public IEnumerator GetBattleChest(BattleChestControl battle_chest)
    {
        ConsumeItem chest;

        switch (battle_chest._chest_type)
        {
            case eBattleChestType.Blue:
                chest = ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.BattleChestBlue);
                break;
            case eBattleChestType.Purple:
                chest = ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.BattleChestPurple);
                break;
            case eBattleChestType.Green:
                chest = ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.BattleChestGreen);
                break;
            case eBattleChestType.Yellow:
                chest = ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.BattleChestYellow);
                break;
            default:
                chest = ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.BattleChestBlue);
                break;
        }

        // The level is random from max(1, top hero level − 5) up to top hero level + 1, because
        // int Random.Range excludes its upper bound; top level 20 gives 15 to 21. A roll reaching
        // _maxLevel is rerolled between itself and _maxEquipLevel inclusive, then the result is
        // clamped to 1.._maxEquipLevel.
        chest._count = Random.Range(Mathf.Max(1, DataControl.Instance.GetHeroMaxLevel() - 5), DataControl.Instance.GetHeroMaxLevel() + 2);
        if (chest._count >= DataControl.Instance._maxLevel)
        {
            chest._count = Random.Range((int)chest._count, DataControl.Instance._maxEquipLevel + 1);
        }
        chest._count = Mathf.Max(1, Mathf.Min(DataControl.Instance._maxEquipLevel, (int)chest._count));

        MapControl.Instance.DropItemToMap(chest, Vector3.zero);

        // Slides the claimed chest to x 700 and spends one saved charge. After 1 second a new
        // random chest is set up if charges remain.
        iTween.MoveTo(battle_chest.gameObject, iTween.Hash("x", 700, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInOutSine));
        _battle_chest_count--;
        DataControl.SetBattleChestCount(_battle_chest_count);
        _battle_chest_panel.SetCount(_battle_chest_count);

        yield return new WaitForSeconds(1);

        if (_battle_chest_count > 0)
        {
            _battle_chest_panel.Setup(BattleChestControl.GetRandomChestType(), 0);
        }
    }
}

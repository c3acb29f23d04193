/*
 * Runs the gamble dialog. ShowGamble lays out a wide or narrow panel depending on Zhoumu (or a
 * test flag) and fills the discount, cost and try-count labels. It then generates equipment for
 * each GambleItemControl. A second path enters a gamble battle, free once per server day or paid
 * in diamonds, with the last free day and a daily try count kept in DataControl. Battle results
 * raise or lower the gamble discount time count, which also drives battle level and ratio. Bought
 * equipment is dropped onto the map one piece every 0.1 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class GambleControl : MonoBehaviour {
    /// <summary>
    /// Assigned in the constructor, so the most recently constructed instance is the one other
    /// scripts reach.
    /// </summary>
    public static GambleControl Instance = null;

    public GameObject _gamble_dlg = null;
    public GambleItemControl[] _items = null;

    public UITexture _bg = null;
    public Transform _closebtn = null;
    public Transform _items_parent = null;
    public GameObject _discount_parent = null;
    public UILabel _discount_value = null;
    public UILabel _level = null;

    public GameObject _free_battle = null;
    public GameObject _pay_battle = null;
    public UILabel _pay_battle_cost = null;
    public UILabel _try_count = null;

    public GameObject _enter_battle_dlg = null;
    public GameObject _enter_battle_free_tip = null;
    public GameObject _enter_battle_pay_tip = null;
    public UILabel _enter_battle_pay_battle_cost = null;

    public List<GameObject> _enemy_objs = new List<GameObject>();

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public GambleControl()
    {
        Instance = this;
    }

    public void ShowGamble()
    {
        // The wide 800 layout holds the discount and battle panels; the 600 layout hides the
        // discount panel.
        if (DataControl.Instance.GetZhoumu() > 0 || TestBed.Instance._force_show_gamble_battle)
        {
            _bg.width = 800;
            _closebtn.localPosition = new Vector3(360, _closebtn.localPosition.y, _closebtn.localPosition.z);
            _items_parent.localPosition = new Vector3(-115, _items_parent.localPosition.y, _items_parent.localPosition.z);

            _discount_parent.SetActive(true);
            int times = DataControl.Instance.GetMaxGambleDiscountTime();
            _discount_value.text = (Economicystem.GetDiscountPercent(times)*100).ToString("f0") + "%";
            _pay_battle_cost.text = Economicystem.GambleBattleCost().ToString();
            _enter_battle_pay_battle_cost.text = Economicystem.GambleBattleCost().ToString();

            // The displayed level is the discount time plus one, so a count of 0 shows 1.
            _level.text = (DataControl.Instance.GetGambleDiscountTime() + 1).ToString();

            int tryCount = DataControl.GetGambleBattleTryCount();
            
            // cannot get cur time
            if (tryCount == 0)
            {
                _try_count.text = "(请稍候......)";
            } else
            {
                _try_count.text = "(今天已尝试" + tryCount + "次)";
            }

        } else
        {
            _bg.width = 600;
            _closebtn.localPosition = new Vector3(260, _closebtn.localPosition.y, _closebtn.localPosition.z);
            _items_parent.localPosition = new Vector3(0, _items_parent.localPosition.y, _items_parent.localPosition.z);

            _discount_parent.SetActive(false);
        }

        _gamble_dlg.SetActive(true);

        // random items with hero max level.
        for (int i = 0; i < _items.Length; i++)
        {
            // for the third slot, always generator a orange at most.
            bool gold_or_diamond = true;
            // Slot index 2 is priced in diamonds (gold_or_diamond false); slot index 1 bundles 10
            // pieces, the others 1.
            if (i == 2)
            {
                gold_or_diamond = false;
            }

            List<Equipment> equip_list = new List<Equipment>();
            int gamble_equip_count = 1;
            if (i == 1)
            {
                gamble_equip_count = 10;
            }
            for (int j = 0; j < gamble_equip_count; j++)
            {
                int star = EquipmentGenerator.Instance.GeneratorGambleStar(gold_or_diamond);

                int level = DataControl.Instance.GetHeroMaxLevel();
                // Gold items for a hero above level 70 roll between 60 and the hero level, with
                // rolls below 70 raised to 70. A level 80 hero therefore gets 70 to 80.
                if (gold_or_diamond && level > 70)
                {
                    // limit the equip level.
                    level = Random.Range(60, level + 1);
                    level = Mathf.Max(70, level);
                }

                // At or above _maxLevel, gold items roll up to _maxEquipLevel inclusive, while
                // diamond items get exactly _maxEquipLevel.
                if (level >= DataControl.Instance._maxLevel)
                {
                    if (gold_or_diamond)
                    {
                        level = Random.Range(level, DataControl.Instance._maxEquipLevel + 1);
                    }
                    else
                    {
                        level = DataControl.Instance._maxEquipLevel;
                    }
                }

                equip_list.Add(EquipmentGenerator.Instance.GeneratorWithStar(level, star, !gold_or_diamond));
            }
            
            _items[i].Setup(equip_list, gold_or_diamond);
        }
    }

    public void OnClickGambleClose()
    {
        _gamble_dlg.SetActive(false);

        ChatEventControl.Instance.OnClickNext();
    }

    public void OnClickGambleBattleFree()
    {
        EnterGambleBattle();
    }

    public void OnClickGambleBattle()
    {
        EnterGambleBattle();
    }

    void EnterGambleBattle()
    {
        _enter_battle_dlg.SetActive(true);
    }

    public void CancelGambleBattle()
    {
        _enter_battle_dlg.SetActive(false);
    }

    /// <summary>
    /// Whether the free tip is active decides free versus paid. A paid entry deducts diamonds and
    /// closes the dialog if that fails. A free entry compares today's server day number with the
    /// stored last free day and rejects a repeat. Either way, the UI then switches to paid mode,
    /// the try count rises, the dialogs close and the battle starts.
    /// </summary>
    public void StartGambleBattle()
    {
        // should enter gamble battle.
        // free battle each day or pay battle.
        // free battle, do nothing
        // pay battle, cost diamond
        if (!_enter_battle_free_tip.activeInHierarchy)
        {
            if (!DataControl.Instance.AddDiamond(-Economicystem.GambleBattleCost()))
            {
                _enter_battle_dlg.SetActive(false);
                return;
            }

        }
        else
        {            
            SelfDate date = Utils.Instance.GetSvrTime();
            
            int day = GlobalUtils.GetDay(date.year, date.month, date.day);
            // check whether has entered free battle today.
            if (day <= DataControl.GetLastFreeGambleBattleDay())
            {
                Utils.Instance.ShowTip(Localization.Get("tip_cannot_enter_free_hl"), 0);
                return;
            }

            DataControl.SetLastFreeGambleBattleDay(day);
        }

        _free_battle.SetActive(false);
        _pay_battle.SetActive(true);

        _enter_battle_free_tip.SetActive(false);
        _enter_battle_pay_tip.SetActive(true);

        int tryCount = DataControl.GetGambleBattleTryCount() + 1;
        DataControl.SetGambleBattleTryCount(tryCount);
        _try_count.text = "(今天已尝试" + tryCount + "次)";

        _enter_battle_dlg.SetActive(false);



        OnClickGambleClose();

        BattleControl.Instance.StartGambleBattle();
    }

    /// <summary>
    /// Discount counts 0 to 4 map to levels 40 to 80, capped by _maxLevel; 5 or more give
    /// _maxLevel.
    /// </summary>
    public int GetGambleBattleLevel()
    {
        int discountCount = DataControl.Instance.GetGambleDiscountTime();
        if (discountCount < 5)
        {
            // 40 50 60 70 80
            return Mathf.Min((40 + discountCount * 10), DataControl.Instance._maxLevel);
        }

        return DataControl.Instance._maxLevel;
    }

    /// <summary>
    /// Example: a discount count of 2 gives level 60, so 60*0.02 + 2*0.3 = 1.8.
    /// </summary>
    public float GetGambleBattleRatio()
    {
        int level = GetGambleBattleLevel();
        float ratio = level * 0.02f;

        int discountCount = DataControl.Instance.GetGambleDiscountTime();
        ratio += discountCount * 0.3f;

        return ratio;
    }



    public void OnGambleBattleWin()
    {
        DataControl.Instance.AddGambleDiscountTime();
    }

    public void OnGambleBattleLoss()
    {
        DataControl.Instance.SubGambleDiscountTime();
    }

    /// <summary>
    /// Acts only while the paid UI is showing. Once the server day passes the last free day, the
    /// try count is reset and the free UI returns.
    /// </summary>
    public void OnSvrTimeRefreshed()
    {
        if (!_free_battle.activeInHierarchy)
        {
            SelfDate curDate = Utils.Instance.GetSvrTime();

            int day = GlobalUtils.GetDay(curDate.year, curDate.month, curDate.day);
            if (day > DataControl.GetLastFreeGambleBattleDay())
            {
                DataControl.SetGambleBattleTryCount(0);

                _free_battle.SetActive(true);
                _pay_battle.SetActive(false);

                _enter_battle_free_tip.SetActive(true);
                _enter_battle_pay_tip.SetActive(false);
            }
        }
    }

    public void DropItem(List<Equipment> equips)
    {
        StartCoroutine(DropItemAsyc(equips));
    }

    /// <summary>
    /// Waits 0.1 seconds before each drop, the first included; every piece drops at Vector3.zero.
    /// </summary>
    public IEnumerator DropItemAsyc(List<Equipment> equips)
    {
        for (int i = 0; i < equips.Count; i ++)
        {
            yield return new WaitForSeconds(0.1f);

            MapControl.Instance.DropEquipmentToMap(equips[i], Vector3.zero);
        }

    }

}

/*
 * An altar holding three generated items. Start fills _random_items and locks the altar, and shows
 * it already opened when the save marks it so. On contact it asks OpenJiTanControl to show its
 * dialog once per approach, and OnLeavePlayer rearms that. Unlock and SetToOpenState switch which
 * drawings are visible.
 */
using UnityEngine;

public class MapJiTanControl : MapItemControlBase {

    public GameObject _core;
    public GameObject _core_draw;
    public GameObject _core_draw_unlocked;

    private bool _opened = false;
    private bool _unlocked = false;
    public JiTanContent _type = JiTanContent.All;
    public ItemBase[] _random_items = new ItemBase[3];

    private bool _open_jitan_dlg = false;

    void Start()
    {
        base.Start();
        // The inspector value is replaced here, so all three slots get a hufu. In the All case
        // below, rolls under 0.33 give a hufu and the rest equipment.
        _type = JiTanContent.OnlyHuFu;

        // 3个随机物品
        for (int i = 0; i < 3; ++i)
        {
            switch (_type)
            {
                case JiTanContent.OnlyHuFu:
                    GenerateHuFu(i);
                    break;
                case JiTanContent.OnlyEquipment:
                    GeneratorEquip(i);
                    break;
                case JiTanContent.OnlyPotion:
                    GeneratorPotion(i);
                    break;
                case JiTanContent.All:
                    float rate = Random.Range(0.0f, 1.0f);
                    if (rate < 0.33f)
                    {
                        GenerateHuFu(i);
                    }
                    else if (rate < 0.66f)
                    {
                        GeneratorEquip(i);
                    }
                    else
                    {
                        GeneratorEquip(i);
                    }
                    break;
                default:
                    break;
            }
        }
        
        Unlock(false);

        if (DataControl.Instance.GetMapItemState(_index))
        {
            SetToOpenState();
        }
    }

    // 胡符 随机
    private void GenerateHuFu(int i)
    {
        _random_items[i] = HuFu.GenerateHuFu(MapControl.Instance.GetCurMapIndex());
    }

    // 极品装备 随机
    private void GeneratorEquip(int i)
    {
        // Level is the enemy level plus 3, capped at _maxEquipLevel. The second argument is 2, 3
        // or 4, because integer Random.Range excludes its upper bound.
        int level = Mathf.Min(DataControl.Instance._maxEquipLevel, MapControl.Instance.GetEnemyLevel() + 3);
        _random_items[i] = EquipmentGenerator.Instance.GeneratorWithStar(level, Random.Range(2, 5), false);
    }

    // 生命药 小块
    private void GeneratorPotion(int i)
    {
        _random_items[i] = ConsumeItemGenerator.GetInstance().GeneratorRandom(1);
        ConsumeItem c = _random_items[i] as ConsumeItem;
        // The cast expects GeneratorRandom to return a ConsumeItem, and the stack is cut to one.
        c._count = 1;
    }

    void FixedUpdate ()
    {
        CustomUpdate();
    }

    protected override void OnMeetPlayer()
    {
        if (!_opened && !_open_jitan_dlg)
        {
            OpenJiTanControl.Instance.Show(this);
            _open_jitan_dlg = true;
        }
    }

    protected override void OnLeavePlayer()
    {
        _open_jitan_dlg = false;
    }

    public bool IsOpened()
    {
        return _opened;
    }

    /// <summary>
    /// Marks the altar opened and hides the core, which also stops OnMeetPlayer from reopening the
    /// dialog.
    /// </summary>
    public void SetToOpenState()
    {
        _opened = true;
        _core.SetActive(false);
    }

    public bool IsUnlocked()
    {
        return _unlocked;
    }

    public void Unlock(bool isunlocked)
    {
        _unlocked = isunlocked;
        _core_draw.SetActive(!isunlocked);
        _core_draw_unlocked.SetActive(isunlocked);
    }
}

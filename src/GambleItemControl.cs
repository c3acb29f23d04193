/*
 * One purchasable gamble slot. Setup stores the equipment list and currency kind and computes the
 * price; OnClickBuy charges it and asks GambleControl to drop the items and close.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class GambleItemControl : MonoBehaviour {
    public GameObject _gold_icon = null;
    public GameObject _diamond_icon = null;
    public UILabel _cost = null;
    public UITexture _equip_type_icon = null;

    public List<Equipment> _equips = null;

    private bool _gold_or_diamond = true;

    /// <summary>
    /// The price is kept in an ObscuredInt; Setup replaces this initial value.
    /// </summary>
    private ObscuredInt _value = 99999999;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Price: the base value times the discount percent, truncated. Diamond slots halve it, then it
    /// is multiplied by the piece count, and 10 or more pieces take 80%. Example: base 1000,
    /// discount 0.9, 10 gold pieces gives 900, then 9000, then 7200.
    /// </summary>
    public void Setup(List<Equipment> equips, bool gold_or_diamond)
    {
        _gold_or_diamond = gold_or_diamond;
        _equips = equips;

        // Uses the first piece's type, so the list must not be empty.
        _equip_type_icon.mainTexture = Utils.Instance.GetEquipmentTypeIcon(_equips[0]._type, true);

        _value = Economicystem.GetGambleItemValue(
            DataControl.Instance.GetHeroMaxLevel(),
            _gold_or_diamond);

        int discountCount = DataControl.Instance.GetMaxGambleDiscountTime();
        _value = (int)(_value * Economicystem.GetDiscountPercent(discountCount));

        if (_gold_or_diamond)
        {
            _cost.color = new Color(1, 0.75f, 0.25f);

        } else
        {
            _cost.color = new Color(0.5f, 1, 1);
            _value = _value / 2;
        }

        _value = _value * _equips.Count;
        // discount for many count
        if (_equips.Count >= 10)
        {
            _value = (int)(_value * 0.8f);
        }


        _cost.text = _value.ToString();

        _gold_icon.SetActive(_gold_or_diamond);
        _diamond_icon.SetActive(!_gold_or_diamond);
    }
	
    public void OnClickBuy()
    {
        // gold or diamond come from
        if (_gold_or_diamond)
        {
            // Mathf.Max keeps the charge from going negative. Dropping and closing happen only if
            // AddGold returns true.
            if (DataControl.Instance.AddGold(-Mathf.Max(0, _value)))
            {
                // close dlg
                // pop up the item
                GambleControl.Instance.DropItem(_equips);
                GambleControl.Instance.OnClickGambleClose();
            }
        }
        else
        {
            if (DataControl.Instance.AddDiamond(-Mathf.Max(0, _value)))
            {
                GambleControl.Instance.DropItem(_equips);
                GambleControl.Instance.OnClickGambleClose();
            }
        }
    }
}

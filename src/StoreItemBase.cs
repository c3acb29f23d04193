/*
 * Base for a store entry: at Start it resets a non-positive discount to 100 percent, shows the
 * discount sign below 100, and labels the discounted price.
 */
using UnityEngine;

public class StoreItemBase : MonoBehaviour 
{
    [HideInInspector]
    public int _cost = 9999999;
    [HideInInspector]
    public string _id = "mustset_id";
    [HideInInspector]
    public int _discount = 100;

    public GameObject _discount_sign;
    public UILabel _cost_label;

    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _real_cost = 9999999;

    public void Start()
    {
        string discount = null;
        if ( !string.IsNullOrEmpty( discount ) )
        {
            int.TryParse(discount, out _discount);
        }
        if ( _discount <= 0 )
            _discount = 100;
        _discount_sign.SetActive( _discount < 100 );
        // Cost 200 with discount 80 shows 200 * 0.8 = 160.
        _cost_label.text = (_cost * (_discount / 100f)).ToString();

        // _real_cost receives the undiscounted cost.
        _real_cost = _cost;
    }

    void Update()
    {
	
	}
}

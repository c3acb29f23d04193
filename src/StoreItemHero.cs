/*
 * Shows a hero store entry and sells it for discounted diamonds. It reads name and class from
 * DataControl._heros[_hero_index], so _hero_index must be a valid index into that collection.
 */
using UnityEngine;

public class StoreItemHero : StoreItemBase
{
		public StoreItemHero ()
		{
		}
    public int _hero_index;
    public GameObject _buy_btn;
    public GameObject _unlocked_btn;
    public UILabel _name_label;
    public UILabel _class_label;
	    private void Start()
	    {
	        base.Start();
	        RefreshBuyState();
	        _name_label.text = DataControl.Instance._heros[_hero_index].GetName();
	        _class_label.text = DataControl.Instance._heros[_hero_index].GetClass();
	    }
	
	    private void Update()
	    {
	
	    }
    public void OnClickBuy()
    {
        // 完成购买后，系统解锁对应英雄
        if (DataControl.Instance.AddDiamond(-(int)((int)_real_cost * (float)_discount / 100f))) {
	            DataControl.Instance.UnlockHero(_hero_index);
	            RefreshBuyState();
        }
    }
    
    // 根据购买状态进行显示
    public void RefreshBuyState()
    {
        // A locked hero leaves every button as it already is; only the unlocked case switches to
        // the unlocked button.
        if (DataControl.Instance._heros[_hero_index]._charState._unlocked) {
	            _discount_sign.SetActive(false);
	            _buy_btn.SetActive(false);
	            _unlocked_btn.SetActive(true);
        }
    }
    
    public void OnShowHeroSkillPreview()
    {
        HeroSkillPreviewControl.Instance.ShowHeroSkillPreview(DataControl.Instance._heros[_hero_index]);
    }
}

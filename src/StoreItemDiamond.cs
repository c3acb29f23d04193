/*
 * Routes a diamond store entry's buy click to one of four Utils purchase methods chosen by _id. No
 * diamonds are deducted or checked here.
 */
using UnityEngine;

public class StoreItemDiamond : StoreItemBase
{
		public StoreItemDiamond ()
		{
		}
	    private void Start()
	    {
	        base.Start();
	    }
	
	    private void Update()
	    {
	
	    }
    public void OnClickBuy()
    {
        // An _id matching none of the four literals does nothing.
        if (_id == "storeitem_diamond1") {
	            Utils.Instance.OnBuyDiamond_1yuan();
        } else if (_id == "storeitem_diamond6") {
	            Utils.Instance.OnBuyDiamond_6yuan();
        } else if (_id == "storeitem_diamond18") {
	            Utils.Instance.OnBuyDiamond_18yuan();
        } else if (_id == "storeitem_diamond88") {
	            Utils.Instance.OnBuyDiamond_90yuan();
        }
    }
}

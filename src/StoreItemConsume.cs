/*
 * Handles a buy click on a consumable store entry by charging diamonds and then granting a reward
 * chosen by matching _id against fixed strings. The price is derived from the base class's
 * _real_cost and _discount, and its negative is passed to DataControl.AddDiamond. The reward
 * branch runs only when that call returns true. Each branch first shows its localized tip and then
 * either adds gold, drops one generated pet, or drops a fixed number of generated consume items on
 * the map at Vector3.zero.
 */
using UnityEngine;

public class StoreItemConsume : StoreItemBase
{
		public StoreItemConsume ()
		{
		}
	    /// <summary>
	    /// Calls base.Start explicitly so the base class's start-up logic still runs even though
	    /// this class declares its own Start.
	    /// </summary>
	    private void Start()
	    {
	        base.Start();
	    }
	
	    private void Update()
	    {

	    }

    /// <summary>
    /// Wired as the click handler; nothing is granted unless the diamond deduction succeeds, and
    /// the charge happens before any reward is handed out.
    /// </summary>
    public void OnClickBuy()
    {
        // 完成购买后，系统给予奖励
        if (DataControl.Instance.AddDiamond(-(int)((int)_real_cost * (float)_discount / 100f))) {
		    // Plain string equality, so _id must match these literals exactly, including case; the
		    // first matching branch wins and no later branch is checked.
		    if (_id == "storeitem_consume_jinbi") {
				    Utils.Instance.ShowTip(Localization.Get("store_item_jinbi_buytip"));
		            // Gold goes straight into DataControl instead of being dropped on the map,
		            // 20000 here and 500000 for the large variant below.
		            DataControl.Instance.AddGold(20000);
		        } else if (_id == "storeitem_consume_jinbi_large") {
				    Utils.Instance.ShowTip(Localization.Get("store_item_jinbi_large_buytip"));
		            DataControl.Instance.AddGold(500000);
		        } else if (_id == "storeitem_consume_jingling") {
				    Utils.Instance.ShowTip(Localization.Get("store_item_jingling_buytip"));
		            // Drops a single generated pet at the map origin rather than an item; the
		            // argument 3 and the true flag are passed through to GeneratePet and
		            // DropPetToMap as they stand.
		            MapControl.Instance.DropPetToMap(Pet.GeneratePet(3), Vector3.zero, true);
		        } else if (_id == "storeitem_consume_taluopai") {
				    Utils.Instance.ShowTip(Localization.Get("store_item_taluopai_buytip"));
		            // Each call asks the generator for a fresh item, so the five lines drop five
		            // separate items, all at Vector3.zero; changing the quantity means adding or
		            // removing whole lines.
		            MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.TaLuoPai), Vector3.zero);
		            MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.TaLuoPai), Vector3.zero);
		            MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.TaLuoPai), Vector3.zero);
		            MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.TaLuoPai), Vector3.zero);
		            MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.TaLuoPai), Vector3.zero);
		        } else if (_id == "storeitem_consume_jingyan") {
				    Utils.Instance.ShowTip(Localization.Get("store_item_jingyan_buytip"));
		            // Same pattern as the block above: five separately generated items of this
		            // type, dropped at the origin.
		            MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.XueShiZhiShu), Vector3.zero);
		            MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.XueShiZhiShu), Vector3.zero);
		            MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.XueShiZhiShu), Vector3.zero);
		            MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.XueShiZhiShu), Vector3.zero);
		            MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.XueShiZhiShu), Vector3.zero);
		        } else if (_id == "storeitem_consume_longzhiyi") {
				    Utils.Instance.ShowTip(Localization.Get("store_item_longzhiyi_buytip"));
		            // Five separately generated items of this type, each dropped at the origin.
		            MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.LongZhiYi), Vector3.zero);
		            MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.LongZhiYi), Vector3.zero);
		            MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.LongZhiYi), Vector3.zero);
		            MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.LongZhiYi), Vector3.zero);
		            MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.LongZhiYi), Vector3.zero);
		        } else if (_id == "storeitem_consume_yan") {
				    Utils.Instance.ShowTip(Localization.Get("store_item_yan_buytip"));
		            // Five separately generated items of this type, each dropped at the origin.
		            MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.ZhenShiZhiTong), Vector3.zero);
		            MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.ZhenShiZhiTong), Vector3.zero);
		            MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.ZhenShiZhiTong), Vector3.zero);
		            MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.ZhenShiZhiTong), Vector3.zero);
		            MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.ZhenShiZhiTong), Vector3.zero);
		        } else if (_id == "storeitem_consume_mubei") {
				    Utils.Instance.ShowTip(Localization.Get("store_item_mubei_buytip"));
		            // Only one item is dropped for this entry, unlike the five-item bundles.
		            MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.TiShenMuBei), Vector3.zero);
		        } else if (_id == "storeitem_consume_nangua") {
				    Utils.Instance.ShowTip(Localization.Get("store_item_nangua_buytip"));
		            // Only one item is dropped for this entry.
		            MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.NanGuaDeng), Vector3.zero);
		        } else if (_id == "storeitem_consume_feijian") {
				    Utils.Instance.ShowTip(Localization.Get("store_item_feijian_buytip"));
		            // Five separately generated items of this type, each dropped at the origin.
		            MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.FeiJian), Vector3.zero);
		            MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.FeiJian), Vector3.zero);
		            MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.FeiJian), Vector3.zero);
		            MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.FeiJian), Vector3.zero);
		            MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.FeiJian), Vector3.zero);
		        } else if (_id == "storeitem_consume_honglian") {
				    Utils.Instance.ShowTip(Localization.Get("store_item_honglian_buytip"));
		            // Only one item is dropped for this entry.
		            MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.HongLian), Vector3.zero);
		        } else if (_id == "storeitem_consume_chuansong") {
				    Utils.Instance.ShowTip(Localization.Get("store_item_chuansong_buytip"));
		            // This entry is the largest bundle: ten separately generated items, all
		            // dropped at Vector3.zero.
		            MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.ChuanSongJuanZhou), Vector3.zero);
		            MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.ChuanSongJuanZhou), Vector3.zero);
		            MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.ChuanSongJuanZhou), Vector3.zero);
		            MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.ChuanSongJuanZhou), Vector3.zero);
		            MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.ChuanSongJuanZhou), Vector3.zero);
		            MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.ChuanSongJuanZhou), Vector3.zero);
		            MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.ChuanSongJuanZhou), Vector3.zero);
		            MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.ChuanSongJuanZhou), Vector3.zero);
		            MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.ChuanSongJuanZhou), Vector3.zero);
		            MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.ChuanSongJuanZhou), Vector3.zero);
		        } else if (_id == "storeitem_consume_hanbing") {
				    Utils.Instance.ShowTip(Localization.Get("store_item_hanbing_buytip"));
		            // Only one item is dropped for this entry.
		            MapControl.Instance.DropItemToMap(ConsumeItemGenerator.GetInstance().GenerateByType(ConsumeItem.ConsumeItemType.HanBing), Vector3.zero);
		        }
        }
    }
}

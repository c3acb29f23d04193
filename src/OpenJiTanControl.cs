using UnityEngine;

/// <summary>
/// Altar dialog: the altar's three items are shown; paying gold unlocks the altar, then one item
/// may be taken, which opens the altar for good.
/// </summary>
public class OpenJiTanControl : MonoBehaviour
{
	public static OpenJiTanControl Instance;

	public GameObject _jitan_dlg;
	public UITexture[] _item_draws;
	public UILabel[] _item_names;
	public GameObject _unlock_btn;
	public UILabel _unlock_price;

	private MapJiTanControl _jitan;

	public OpenJiTanControl()
	{
		Instance = this;
	}

	public void Show(MapJiTanControl jitan)
	{
		if (jitan.IsOpened())
			return;
		_jitan = jitan;
		PlayerControl.Instance.ShowTopUI(true);
		_jitan_dlg.SetActive(true);
		for (int i = 0; i < _item_draws.Length; i++)
		{
			ItemBase item = _jitan._random_items[i];
			string folder = item is HuFu ? "HuFu/" : (item is Equipment ? "Equipments/" : "Items/");
			_item_draws[i].mainTexture = Resources.Load<Texture2D>(folder + item._iconName);
			_item_names[i].text = item._descname;
		}
		RefreshUnlockState();
	}

	void RefreshUnlockState()
	{
		_unlock_btn.SetActive(!_jitan.IsUnlocked());
		_unlock_price.text = Utils.GetNumberStr(GetOpenGold());
	}

	int GetOpenGold()
	{
		return Economicystem.GetOpenJitanGold(MapControl.Instance.GetEnemyLevel());
	}

	public void OnClickUnlock()
	{
		if (_jitan.IsUnlocked())
			return;
		// AddGold with a negative amount checks and takes the gold
		if (DataControl.Instance.AddGold(-GetOpenGold()))
		{
			_jitan.Unlock(true);
			RefreshUnlockState();
		}
	}

	public void OnClickItem0()
	{
		TakeItem(0);
	}

	public void OnClickItem1()
	{
		TakeItem(1);
	}

	public void OnClickItem2()
	{
		TakeItem(2);
	}

	// The chosen item drops by the player; the others are gone with the opened altar
	void TakeItem(int index)
	{
		if (!_jitan.IsUnlocked())
		{
			Utils.Instance.ShowTip(Localization.Get("tip_jitan_locked"));
			return;
		}
		ItemBase item = _jitan._random_items[index];
		if (item is HuFu)
			MapControl.Instance.DropHuFuToMap(item as HuFu, true, Vector3.zero);
		else if (item is Equipment)
			MapControl.Instance.DropEquipmentToMap(item as Equipment, Vector3.zero);
		else
			MapControl.Instance.DropItemToMap(item as ConsumeItem, Vector3.zero);
		_jitan.SetToOpenState();
		DataControl.Instance.SaveChestState(_jitan._index);
		OnClickClose();
	}

	public void OnClickClose()
	{
		PlayerControl.Instance.ShowTopUI(false);
		_jitan_dlg.SetActive(false);
	}
}

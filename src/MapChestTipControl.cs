using UnityEngine;

/// <summary>
/// Floating copy of the map chest tip: it shows which chest the map holds, flies to the HUD chest
/// (UIControl._map_chest_pos) and goes.
/// </summary>
public class MapChestTipControl : MonoBehaviour
{
	public GameObject _chest_equip;
	public GameObject _chest_item;
	public float _show_duration = 1f;
	public float _fly_duration = 0.5f;

	public void Setup(bool equipOrItem)
	{
		gameObject.SetActive(true);
		_chest_equip.SetActive(equipOrItem);
		_chest_item.SetActive(!equipOrItem);
		iTween.MoveTo(gameObject, iTween.Hash("position", UIControl.Instance._map_chest_pos.position, "time", _fly_duration, "delay", _show_duration, "easetype", iTween.EaseType.easeInOutSine));
		Destroy(gameObject, _show_duration + _fly_duration);
	}
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Put on a map's item root by MapData: items far from the player stop being drawn. Only their
/// widgets are switched off, so their scripts and coroutines keep running.
/// </summary>
public class HideFarObject : MonoBehaviour
{
	public float _hide_distance = 1000f;

	private float _check_time = 0f;
	private Dictionary<Transform, bool> _shown = new Dictionary<Transform, bool>();

	void Update()
	{
		_check_time -= Time.deltaTime;
		if (_check_time > 0)
		{
			return;
		}
		_check_time = 0.5f;

		Vector2 player_pos = PlayerControl.Instance._cur_player_pos;
		foreach (Transform child in transform)
		{
			// Map position as MapItemControlBase.GetPosInMap counts it.
			Vector2 pos = new Vector2(child.localPosition.x + transform.localPosition.x, child.localPosition.y + transform.localPosition.y);
			bool show = (pos - player_pos).magnitude <= _hide_distance;

			bool shown;
			if (_shown.TryGetValue(child, out shown) && shown == show)
			{
				continue;
			}
			_shown[child] = show;

			foreach (UIWidget w in child.gameObject.GetComponentsInChildren<UIWidget>(true))
			{
				w.enabled = show;
			}
		}
	}
}

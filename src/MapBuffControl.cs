using UnityEngine;

/// <summary>
/// HUD icon of one timed map buff; when its time runs out the buff ends.
/// </summary>
public class MapBuffControl : MonoBehaviour
{
	public UITexture _icon;
	public UILabel _left_time_lb;

	// seconds left
	public float _left_time;

	eMapBuffType _type;

	void Update ()
	{
		_left_time -= Time.deltaTime;
		if (_left_time <= 0)
		{
			MapBuffManager.Instance.RemoveBuff(_type);
			Destroy(gameObject);
			return;
		}
		RefreshLeftTime();
	}

	// Starts with the type's default duration
	public void Setup(eMapBuffType type)
	{
		_type = type;
		_icon.mainTexture = MapBuffManager.Instance._mapbuff_icons[(int)type];
		_left_time = MapBuffManager.Instance._mapbuff_durations[(int)type];
		RefreshLeftTime();
	}

	// Adds the duration (0 or less: the default one), or refreshes the time up to it without shortening it
	public void RefreshDuration(bool addOrRefresh, float duration)
	{
		if (duration <= 0)
		{
			duration = MapBuffManager.Instance._mapbuff_durations[(int)_type];
		}
		_left_time = addOrRefresh ? _left_time + duration : Mathf.Max(_left_time, duration);
		RefreshLeftTime();
	}

	void RefreshLeftTime()
	{
		int seconds = (int)_left_time;
		if (seconds < _left_time)
			seconds++;
		_left_time_lb.text = (seconds / 60) + ":" + (seconds % 60).ToString("00");
	}
}

/*
 * Keeps one MapBuffControl per active buff type, instantiated under a parent and laid out in rows
 * of three. Start restores buffs whose saved remaining seconds are positive. Remaining times are
 * written back every 15 s, after each add, after AddBuffTime and on destroy, while RemoveBuff
 * stores 0 so the buff is not restored. Adding or removing Invisible toggles player invisibility,
 * and ShowTrap changes refresh the trap display.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapBuffManager : MonoBehaviour
{
	public static MapBuffManager Instance;
	
	Dictionary<eMapBuffType, MapBuffControl> _buff_list= new Dictionary<eMapBuffType, MapBuffControl>();
	
	public GameObject _map_buff_show_obj;
	public Transform _map_buff_parent;
	
	public Texture2D[] _mapbuff_icons;
	public string[] _mapbuff_name;
	public float[] _mapbuff_durations;
	
	float _save_time= 15.0f;
	
	public MapBuffManager()
	{
		Instance = this;
	}
	
	// Use this for initialization
	void Start ()
	{
		for (int i=0; i<9; ++i)
		{
			// Restoring goes through AddMapBuff rather than GetBuff, so no tip is shown for buffs
			// carried over.
			int left_time= DataControl.Instance.GetMapBuffState(i);
			if (left_time> 0)
			{
				AddMapBuff( (eMapBuffType)i, false, left_time );
			}
		}
		
		
		if (HasBuff(eMapBuffType.Invisible))
		{
			MapControl.Instance.SetPlayerInvisible( true );
		}
	}
	
	void OnDestroy()
	{
		SaveBuffState();
	}
	
	// Update is called once per frame
	void Update ()
	{
		_save_time -= Time.deltaTime;
		if (_save_time < 0)
		{
			SaveBuffState();
		}
	}
	
	
	public bool HasBuff(eMapBuffType type)
	{
		if (_buff_list.ContainsKey(type))
			return true;
		return false;
	}
	
	public void GetBuff(eMapBuffType type, bool add_or_refresh= false, float duration= -1)
	{
		// The icon and name arrays are indexed by the buff type's value, so each needs an entry
		// for every type granted.
		Utils.Instance.ShowTipBuff( _mapbuff_icons[(int)type], _mapbuff_name[(int)type]);
		AddMapBuff(type, add_or_refresh, duration);
	}
	
	public void AddBuffTime(float duration, float limit_duration)
	{
		foreach (KeyValuePair<eMapBuffType, MapBuffControl> item in _buff_list)
		{
			// Only buffs below the limit gain time, and they may pass it: with duration 10 and
			// limit 30, a buff at 25 s becomes 35 while one at 40 s stays.
			if (item.Value._left_time < limit_duration)
			{
				item.Value._left_time += duration;
			}
		}
		SaveBuffState();
	}
	
	void AddMapBuff(eMapBuffType type, bool add_or_refresh= false, float duration= -1)
	{
		if (_buff_list.ContainsKey(type))
		{
			_buff_list[type].RefreshDuration( add_or_refresh, duration );
		}
		else
		{
			GameObject go= Utils.Instance.QuickInstantiate(_map_buff_show_obj, _map_buff_parent);
			go.GetComponent<MapBuffControl>().Setup(type);
			
			if (duration > 0)
			{
				// A non-positive duration keeps whatever time Setup gave the new buff.
				go.GetComponent<MapBuffControl>()._left_time = duration;
			}
			
			_buff_list.Add(type, go.GetComponent<MapBuffControl>());
			
			ResetBuffPosition();
			
			if (type == eMapBuffType.Invisible)
			{
				MapControl.Instance.SetPlayerInvisible( true );
			}
		}
		
		SaveBuffState();
		
		if (HasBuff(eMapBuffType.ShowTrap))
		{
			MapControl.Instance.RefreshTrapShowState();
		}
	}
	
	public void RemoveBuff(eMapBuffType type)
	{
		if (_buff_list.ContainsKey(type))
		{
			_buff_list.Remove(type);
			
			ResetBuffPosition();
			
			DataControl.Instance.SaveMapBuffState( (int)type, 0 );
			
			if (type == eMapBuffType.Invisible)
			{
				MapControl.Instance.SetPlayerInvisible( false );
			}
		}
		
		if (type == eMapBuffType.ShowTrap)
		{
			MapControl.Instance.RefreshTrapShowState();
		}
	}
	
	void ResetBuffPosition()
	{
		int count= 0;
		foreach(KeyValuePair<eMapBuffType, MapBuffControl> item in _buff_list)
		{
			// Count 4 lands in column 1, row 1: x = -55, y = -75.
			item.Value.transform.localPosition = new Vector3( (count%3)*(-55), (count/3)*(-75), 0);
			count ++;
		}
	}
	
	void SaveBuffState()
	{
		foreach (KeyValuePair<eMapBuffType, MapBuffControl> item in _buff_list)
		{
			// Seconds are truncated, so 12.7 s is saved as 12.
			DataControl.Instance.SaveMapBuffState( (int)item.Key, (int)item.Value._left_time );
		}
		
		_save_time = 15;
	}
}

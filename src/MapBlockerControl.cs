using UnityEngine;

/// <summary>
/// Map blocker with no logic of its own; the base class update runs every frame.
/// </summary>
public class MapBlockerControl : MapItemControlBase
{
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		CustomUpdate();
	}
}

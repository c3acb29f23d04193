/*
 * A map pickup that rolls a random buff type, tints its sprite and particles to match, and grants
 * that buff once on player contact before greying out.
 */
using UnityEngine;

public class MapBuffPointControl : MapItemControlBase
{
	public eMapBuffType _type;
	public GameObject _particle;
	
	public float _exist_chance= 0.1f;
	
	public Color[] _type_colors;
	
	// Use this for initialization
	void Start ()
	{
		// The int range yields 0 to 6.
		_type = (eMapBuffType)Random.Range(0, 7);
		_draw.color = _type_colors[(int)_type];
		_particle.GetComponent<ParticleSystem>().startColor = _type_colors[(int)_type];
	}
	
	// Update is called once per frame
	void Update ()
	{
		CustomUpdate();
	}
	
	bool _valid= true;
	
	protected override void OnMeetPlayer()
	{
		if (!_meet_player && _valid)
		{
			_valid = false;
			_draw.color = new Color(0.25f, 0.25f, 0.25f);
			_particle.SetActive(false);
			MapBuffManager.Instance.GetBuff(_type);
		}
	}
}

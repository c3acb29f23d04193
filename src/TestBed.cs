/*
 * Holds scene-wide debug and tuning switches, read through the static Instance. On Start, when
 * _shenhe_version is set, each hero's image and head icon are swapped for their _shenhe variants
 * where those exist. The global time scale is then applied.
 */
using UnityEngine;

public class TestBed : MonoBehaviour
{
    public static TestBed Instance = null;

    public bool _shenhe_version = false;
    public bool _debug_skill_no_cost = false;
    public bool _debug_test_all_skill = false;
    public bool _debug_neverdead = false;
    public bool _debug_neverendbattle = false;
    public bool _debug_no_battle = false;
    public bool _debug_directwin = false;
    public bool _debug_battlewin = false;

    public bool _debug_testbuffer = false;
    public string _debug_testbufferName = string.Empty;
    public bool _debug_dropAllPet = false;
    public bool _debug_testAllHufu = false;
    public bool _debug_always_crit = false;
    public bool _debug_always_dropAd = false;
    public bool _debug_always_dropGem = false;

    

    public float _trap_count_percent = 1f;
    public float _debug_test_hero_ratio = 0;
    public float _time_scale = 1f;

    public int _debug_zhoumu = -1;

    

    public bool _force_show_gamble_battle = false;

    /// <summary>
    /// Instance is assigned in the constructor, so it points at the most recently built component
    /// even before Awake or Start run.
    /// </summary>
    public TestBed()
    {
        Instance = this;
    }


	void Start()
    {
        if ( _shenhe_version )
        {
            foreach ( CharControl hero in DataControl.Instance._heros )
            {
                if ( hero._img_shenhe != null )
                    hero._img = hero._img_shenhe;
                if ( hero._head_icon_shenhe != null )
                    hero._head_icon = hero._head_icon_shenhe;
            }
        }

        Time.timeScale = _time_scale;
    }
	
	// Update is called once per frame
	void Update ()
    {
	}

    /// <summary>
    /// Adds an Inspector context-menu entry that reapplies _time_scale after it is edited during
    /// play.
    /// </summary>
    [ContextMenu( "RefreshTimeScale" )]
    public void RefreshTimeScale()
    {
        Time.timeScale = _time_scale;
    }

}

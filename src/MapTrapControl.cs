/*
 * Makes a map trap that stays faint unless the ShowTrap buff is active, and plays a timed reveal
 * when the player meets it. Meeting reports the trap type to MapControl, fades the base up, emits
 * the show part's particles for _trap_show_duration, then hides the part and fades the base back
 * down unless the buff is active. A flag set on meeting and cleared on leaving allows one reveal
 * per visit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapTrapControl : MapItemControlBase
{
    
    public eTrapType _type;

    public GameObject _trap_show_part;

    public UITexture _trap_base;

    public float _trap_show_duration = 0.5f;

    /// <summary>
    /// Keeps a player who stays on the trap from starting the coroutine again.
    /// </summary>
    private bool _trap_on = false;
	// Use this for initialization
    private void Start()
    {
        base.Start();
        _trap_show_part.SetActive(false);
        RefreshShowState();
    }
	
	// Update is called once per frame
    void Update () {
        CustomUpdate();
    }

    public void RefreshShowState()
    {
        if(MapBuffManager.Instance.HasBuff(eMapBuffType.ShowTrap))
        {
            _trap_base.alpha = 0.5f;
        }
        else
        {
            _trap_base.alpha = 0.1f;
        }
    }

    protected override void OnMeetPlayer()
    {
        if(!_trap_on)
        {
            _trap_on = true;
            StartCoroutine(ShowTrap());
        }           
    }

    private IEnumerator ShowTrap()
    {
        MapControl.Instance.OnMeetTrap(_type);

        TweenAlpha.Begin(_trap_base.gameObject, 0.25f, 0.5f);

        _trap_show_part.SetActive(true);

        ParticleSystem[] pss = _trap_show_part.GetComponentsInChildren<ParticleSystem>();
        if(pss.Length > 0)
        {
            foreach (ParticleSystem ps in pss)
                ps.enableEmission = true;
        }
        
        yield return new WaitForSeconds(_trap_show_duration);

        if(pss.Length > 0)
        {
            foreach (ParticleSystem ps in pss)
                ps.enableEmission = false;
            // Gives particles already emitted time to fade before the part is deactivated.
            yield return new WaitForSeconds(0.5f);
        }

        _trap_show_part.SetActive(false);

        // With the buff active, the base keeps the 0.5 alpha from the fade-in.
        if(!MapBuffManager.Instance.HasBuff(eMapBuffType.ShowTrap))
        {
            TweenAlpha.Begin(_trap_base.gameObject, 0.25f, 0.05f);
        }
    }

    protected override void OnLeavePlayer()
    {
        _trap_on = false;
    }
}

/*
 * Plays a one-shot visual effect aimed at a single target position, in one of three modes chosen
 * once in Start: a line beam pointed from a fixed origin toward the target, an object moved to the
 * target by iTween, or a static effect placed on the target. Each mode schedules its own
 * destruction. The moving mode ends in OnMoveOver, which iTween calls by name when the move
 * finishes; it fades a "Draw" child, shows an "End" child, spawns _over_obj and destroys the
 * effect.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class EffectSingleTarget : MonoBehaviour
{
    public Vector3 _target_pos;
    public bool _fly_or_static;
    public bool _is_follow = false;
    public bool _reverse_fly = false;
    public GameObject _over_obj;
    public LineRenderer _line;
    public LineRenderer[] _line_additional;

    public float _cost_time = 0.8f;
    public float _duration = 0.8f;
    public float _speed = 1.8f;

    void Start()
    {
        if (_fly_or_static == true)
        {
            if (_line != null)
            {
                // The beam starts at the fixed point (32, 50, 0). Its second vertex is pushed 1500
                // units along the normalized direction toward the target, so the line runs past
                // the target instead of ending on it.
                Vector3 dir = new Vector3(32f, 50f, 0f);
                Vector3 toward = (_target_pos - dir).normalized;
                _line.SetPosition(1, dir + toward * 1500f);
                Destroy(gameObject, _duration);
                // Every extra line gets the same end point as the main beam so they stay drawn
                // together.
                foreach (var each in _line_additional)
                {
                    each.SetPosition(1, dir + toward * 1500f);
                }
            }
            else
            {
                // Reversing swaps the start and the target, so the object jumps to the target and
                // flies back to where it was spawned.
                if (_reverse_fly == true)
                {
                    Vector3 temp = this.transform.position;
                    this.transform.position = _target_pos;
                    _target_pos = temp;
                }
                iTween.MoveTo(this.gameObject, iTween.Hash("position", _target_pos, "time", _duration, "oncomplete", "OnMoveOver", "easetype", iTween.EaseType.easeOutSine));
                this.transform.LookAt(_target_pos);
            }
        }
        else
        {
            this.transform.position = _target_pos;
            Destroy(this.gameObject, _duration);
        }

        // Particle renderers are set to sorting order 200 in every mode, which lifts them above
        // renderers with lower orders.
        ParticleSystemRenderer[] renderers = this.GetComponentsInChildren<ParticleSystemRenderer>();
        foreach (ParticleSystemRenderer each in renderers)
        {
            each.sortingOrder = 200;
        }
    }

    void OnMoveOver()
    {
        float keepTime = 0.6f;
        if (this.transform.FindChild("Draw") != null)
        {
            var twn = UITweener.Begin<TweenColor>(this.transform.FindChild("Draw").gameObject, 0.5f);
            twn.to = new Color(0, 0, 0, 0);
            twn.Play();
        }
        if (this.transform.FindChild("End") != null)
        {
            this.transform.FindChild("End").gameObject.SetActive(true);
        }
        // The effect lives 0.6 seconds after arrival, enough for the 0.5 second colour fade on
        // "Draw" to finish.
        Destroy(this.gameObject, keepTime);
        if (_over_obj != null)
        {
            GameObject obj = Utils.Instance.QuickInstantiate(_over_obj, this.transform);
            // The spawned object is moved under this effect's parent so it is not destroyed along
            // with this effect, and it gets its own 1 second lifetime.
            obj.transform.parent = this.transform.parent;
            Destroy(obj, 1f);
        }
    }

    void Update()
    {

    }
}

// Stand-in for iTween: MoveTo, ScaleTo and ValueTo with Hashtable arguments (keys case-insensitive, as in
// iTween). Each call adds an iTween component to the target that runs in Update on game time: after "delay"
// seconds it goes from the value at that moment to the end value over "time" seconds (default 1), then sets
// the exact end value, sends "oncomplete" to "oncompletetarget" (default: the target) and destroys itself.
// ValueTo counts from "from" to "to" and sends "onupdate" to "onupdatetarget" every frame with the current
// value (SendMessage converts it to the receiving method's parameter: int methods get the rounded value).
// "looptype" "pingPong" goes there and back forever and never completes.
// Easing: every EaseType runs as linear (start, end and timing are exact; the curve between is not).
// A move (or scale) that starts stops a move (or scale) already running on the same object, so two never fight.
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInQuad, easeInOutQuad, easeOutSine, easeInOutSine, easeOutBounce, linear
    }

    enum Kind { Move, Scale, Value }

    Kind _kind;
    bool _ping_pong;
    float _delay;
    float _time;
    float _elapsed;
    bool _moving;
    bool _done;
    bool _local;

    // Move and scale: the end given as a whole vector or per axis; the start is read when the motion starts.
    Vector3? _to_vector;
    float? _to_x;
    float? _to_y;
    Vector3 _from3;
    Vector3 _to3;

    // Value
    float _from;
    float _to;

    string _on_update;
    GameObject _on_update_target;
    string _on_complete;
    GameObject _on_complete_target;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Move);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Scale);
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Value);
    }

    static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        Hashtable a = new Hashtable(StringComparer.OrdinalIgnoreCase);
        foreach (DictionaryEntry e in args)
            a[e.Key] = e.Value;

        iTween tween = target.AddComponent<iTween>();
        tween._kind = kind;
        tween._delay = Number(a["delay"], 0f);
        tween._time = Number(a["time"], 1f);
        tween._local = a["islocal"] is bool && (bool)a["islocal"];
        tween._ping_pong = a["looptype"] != null && a["looptype"].ToString().ToLowerInvariant() == "pingpong";

        object whole = kind == Kind.Move ? a["position"] : kind == Kind.Scale ? a["scale"] : null;
        if (whole is Vector3)
            tween._to_vector = (Vector3)whole;
        if (a["x"] != null)
            tween._to_x = Number(a["x"], 0f);
        if (a["y"] != null)
            tween._to_y = Number(a["y"], 0f);
        tween._from = Number(a["from"], 0f);
        tween._to = Number(a["to"], 0f);

        tween._on_update = a["onupdate"] as string;
        tween._on_update_target = a["onupdatetarget"] as GameObject;
        tween._on_complete = a["oncomplete"] as string;
        tween._on_complete_target = a["oncompletetarget"] as GameObject;
    }

    static float Number(object value, float fallback)
    {
        if (value == null)
            return fallback;
        return Convert.ToSingle(value, CultureInfo.InvariantCulture);
    }

    void Update()
    {
        if (_done)
            return;
        _elapsed += Time.deltaTime;
        if (!_moving)
        {
            if (_elapsed < _delay)
                return;
            _elapsed -= _delay;
            StartMotion();
        }

        if (_ping_pong && _time > 0f)
        {
            float phase = _elapsed % (2f * _time);
            Apply(phase <= _time ? phase / _time : 2f - phase / _time);
            return;
        }

        if (_elapsed >= _time - 0.0001f)
            Complete();
        else
            Apply(_elapsed / _time);
    }

    void StartMotion()
    {
        _moving = true;
        if (_kind == Kind.Value)
            return;

        foreach (iTween other in GetComponentsInChildren<iTween>(true))
        {
            if (other != this && other.gameObject == gameObject && other._kind == _kind && other._moving && !other._done)
            {
                other._done = true;
                Destroy(other);
            }
        }

        _from3 = _kind == Kind.Scale ? transform.localScale : _local ? transform.localPosition : transform.position;
        Vector3 to = _to_vector ?? _from3;
        if (_to_x.HasValue)
            to.x = _to_x.Value;
        if (_to_y.HasValue)
            to.y = _to_y.Value;
        _to3 = to;
    }

    void Apply(float factor)
    {
        if (_kind == Kind.Value)
        {
            SendUpdate(factor >= 1f ? _to : _from + (_to - _from) * factor);
            return;
        }
        Vector3 v = factor >= 1f ? _to3 : new Vector3(
            _from3.x + (_to3.x - _from3.x) * factor,
            _from3.y + (_to3.y - _from3.y) * factor,
            _from3.z + (_to3.z - _from3.z) * factor);
        if (_kind == Kind.Scale)
            transform.localScale = v;
        else if (_local)
            transform.localPosition = v;
        else
            transform.position = v;
    }

    void Complete()
    {
        Apply(1f);
        _done = true;
        if (_on_complete != null)
        {
            GameObject target = (object)_on_complete_target != null ? _on_complete_target : gameObject;
            if (target != null)
                target.SendMessage(_on_complete, null, SendMessageOptions.DontRequireReceiver);
        }
        Destroy(this);
    }

    void SendUpdate(float value)
    {
        if (_on_update == null)
            return;
        GameObject target = (object)_on_update_target != null ? _on_update_target : gameObject;
        if (target != null)
            target.SendMessage(_on_update, value, SendMessageOptions.DontRequireReceiver);
    }
}

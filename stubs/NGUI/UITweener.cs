// Stand-in for NGUI's UITweener: the base of the Tween* components. Once started (Begin or Play) it moves its
// value from the start to the end over `duration` seconds of game time (linearly, in Update), sets the exact
// end value after `duration` and disables itself.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;

    float _elapsed;

    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = Prepare<T>(go, duration);
        comp.Play();
        return comp;
    }

    // The tween of type T on go (added if missing), reset to start from the current value.
    protected static T Prepare<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
            comp = go.AddComponent<T>();
        comp.StartFromCurrentValue();
        comp.duration = duration;
        return comp;
    }

    public void Play()
    {
        _elapsed = 0f;
        enabled = true;
        if (duration <= 0f)
            Finish();
    }

    // Makes the current value the start and the end of the tween; Begin overloads then set the end.
    protected abstract void StartFromCurrentValue();

    // Sets the value at `factor` of the way from the start to the end (0..1).
    protected abstract void Sample(float factor);

    void Update()
    {
        _elapsed += Time.deltaTime;
        if (duration <= 0f || _elapsed >= duration - 0.0001f)
            Finish();
        else
            Sample(_elapsed / duration);
    }

    void Finish()
    {
        Sample(1f);
        enabled = false;
    }
}

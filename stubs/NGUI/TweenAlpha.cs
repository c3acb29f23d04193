// Stand-in for NGUI's TweenAlpha: fades the alpha of the UIWidget or UIPanel on its GameObject.
using UnityEngine;

public class TweenAlpha : UITweener
{
    float _from = 1f;
    float _to = 1f;

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = Prepare<TweenAlpha>(go, duration);
        comp._to = alpha;
        comp.Play();
        return comp;
    }

    protected override void StartFromCurrentValue()
    {
        UIRect rect = GetComponent<UIRect>();
        _from = rect != null ? rect.alpha : 1f;
        _to = _from;
    }

    protected override void Sample(float factor)
    {
        UIRect rect = GetComponent<UIRect>();
        if (rect != null)
            rect.alpha = factor >= 1f ? _to : _from + (_to - _from) * factor;
    }
}

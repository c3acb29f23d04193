// Stand-in for NGUI's TweenColor: changes the colour of the UIWidget on its GameObject to `to`.
using UnityEngine;

/// <summary>
/// Sample moves each channel linearly from the start colour to to, reaching it exactly at factor 1.
/// </summary>
public class TweenColor : UITweener
{
    public Color to = Color.white;

    Color _from = Color.white;

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor comp = Prepare<TweenColor>(go, duration);
        comp.to = color;
        comp.Play();
        return comp;
    }

    protected override void StartFromCurrentValue()
    {
        UIWidget widget = GetComponent<UIWidget>();
        _from = widget != null ? widget.color : Color.white;
        to = _from;
    }

    protected override void Sample(float factor)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget == null)
            return;
        if (factor >= 1f)
        {
            widget.color = to;
            return;
        }
        widget.color = new Color(
            _from.r + (to.r - _from.r) * factor,
            _from.g + (to.g - _from.g) * factor,
            _from.b + (to.b - _from.b) * factor,
            _from.a + (to.a - _from.a) * factor);
    }
}

// Stand-in for NGUI's UIProgressBar (here only as a scroll view's scroll bar): a value between 0 and 1.
public class UIProgressBar : UIWidgetContainer
{
    float _value = 1f;

    public float value
    {
        get { return _value; }
        set { _value = System.Math.Clamp(value, 0f, 1f); }
    }
}

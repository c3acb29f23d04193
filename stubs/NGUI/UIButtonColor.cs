// Stand-in for NGUI's UIButtonColor: tints the widget on its GameObject by state: defaultColor when normal
// (hover and pressed are not modelled), grey when disabled. Until defaultColor is set, it is the colour the
// widget had when the button first changed it.
using UnityEngine;

public class UIButtonColor : UIWidgetContainer
{
    public enum State
    {
        Normal,
        Hover,
        Pressed,
        Disabled,
    }

    Color _default_color = Color.white;
    bool _default_color_known;
    State _state = State.Normal;

    public Color defaultColor
    {
        get
        {
            LearnDefaultColor();
            return _default_color;
        }
        set
        {
            _default_color = value;
            _default_color_known = true;
            ApplyColor();
        }
    }

    public virtual void SetState(State state, bool instant)
    {
        _state = state;
        ApplyColor();
    }

    void LearnDefaultColor()
    {
        if (_default_color_known)
            return;
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
            _default_color = widget.color;
        _default_color_known = true;
    }

    void ApplyColor()
    {
        LearnDefaultColor();
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
            widget.color = _state == State.Disabled ? Color.gray : _default_color;
    }
}

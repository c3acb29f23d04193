// Stand-in for NGUI's UIButton: a button that can be switched off (isEnabled), which shows it disabled.
public class UIButton : UIButtonColor
{
    bool _is_enabled = true;

    public bool isEnabled
    {
        get { return _is_enabled && enabled; }
        set
        {
            _is_enabled = value;
            SetState(value ? State.Normal : State.Disabled, true);
        }
    }
}

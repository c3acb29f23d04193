// Stand-in for NGUI's UILabel: a text widget. The text is kept as written, BBCode colour tags included.
using UnityEngine;

public class UILabel : UIWidget
{
    string _text = string.Empty;

    public string text
    {
        get { return _text; }
        set { _text = value ?? string.Empty; }
    }

    public int fontSize { get; set; } = 16;
    public bool applyGradient { get; set; }
    public Color gradientTop { get; set; } = Color.white;
    public Color gradientBottom { get; set; } = new Color(0.7f, 0.7f, 0.7f);
}

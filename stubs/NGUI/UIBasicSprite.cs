// Stand-in for NGUI's UIBasicSprite: the base of image widgets, with the filled part kept between 0 and 1.
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
    float _fill_amount = 1f;

    public float fillAmount
    {
        get { return _fill_amount; }
        set { _fill_amount = System.Math.Clamp(value, 0f, 1f); }
    }
}

// Stand-in for NGUI's UIWidget: a drawn rectangle with a colour (whose a is the alpha), a depth and a size.
// A plain widget has no texture: setting mainTexture on one is an error, as in NGUI; UITexture overrides it.
using UnityEngine;

public class UIWidget : UIRect
{
    Color _color = Color.white;

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }

    public override float alpha
    {
        get { return _color.a; }
        set { _color = new Color(_color.r, _color.g, _color.b, value); }
    }

    public int depth { get; set; }
    public int width { get; set; } = 100;
    public int height { get; set; } = 100;

    public virtual Texture mainTexture
    {
        get { return null; }
        set { throw new System.InvalidOperationException("A plain UIWidget (" + name + ") has no texture; use a UITexture"); }
    }
}

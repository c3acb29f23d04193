// Stand-in for NGUI's UIPanel: the container that draws the widgets under it, with its own depth, sorting
// order and alpha.
using UnityEngine;

public class UIPanel : UIRect
{
    float _alpha = 1f;

    public int depth { get; set; }
    public int sortingOrder { get; set; }

    public override float alpha
    {
        get { return _alpha; }
        set { _alpha = System.Math.Clamp(value, 0f, 1f); }
    }
}

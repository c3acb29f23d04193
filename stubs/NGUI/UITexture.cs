// Stand-in for NGUI's UITexture: a widget that draws a texture, or the uvRect part of it.
using UnityEngine;

public class UITexture : UIBasicSprite
{
    Texture _texture;
    Rect _uv_rect = new Rect(0f, 0f, 1f, 1f);

    public override Texture mainTexture
    {
        get { return _texture; }
        set { _texture = value; }
    }

    public Rect uvRect
    {
        get { return _uv_rect; }
        set { _uv_rect = value; }
    }
}

/*
 * Shows a short floating tip. Setup fills the label and an optional icon, then starts a coroutine.
 * The coroutine moves the object to local y 40 and fades it in over half a second, holds, fades it
 * out, and destroys it 1.5 seconds after Setup.
 */
using UnityEngine;
using System.Collections;

public class TipControl : MonoBehaviour
{
    public UILabel _tip;
    public UITexture _icon;
    // Use this for initialization
    void Start()
    {
    
    }

    // Update is called once per frame
    void Update()
    {
    
    }

    public void Setup(string tip, Texture2D tex = null)
    {
        _tip.text = tip;
        // If no texture or no icon widget is given, the icon keeps its current texture.
        if (tex != null && _icon != null)
        {
            _icon.mainTexture = tex;
        }

        StartCoroutine(ShowTipEffect());
    }

    IEnumerator ShowTipEffect()
    {
        iTween.MoveTo(gameObject, iTween.Hash("y", 40, "time", 0.5f, "islocal", true));
        TweenAlpha.Begin(gameObject, 0.5f, 1);
        yield return new WaitForSeconds(1.0f);

        TweenAlpha.Begin(gameObject, 0.5f, 0f);
        yield return new WaitForSeconds(0.5f);

        Destroy(gameObject);
    }
}

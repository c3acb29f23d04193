// Stand-in for NGUI's UIScrollView: a scrolled area. Nothing is drawn here, so the scroll position is the
// scroll bar's value: ResetPosition goes back to the top.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public UIProgressBar verticalScrollBar;

    public void ResetPosition()
    {
        if (verticalScrollBar != null)
            verticalScrollBar.value = 0f;
    }
}

// Stand-in for NGUI's UITable: when repositionNow is set, the next LateUpdate orders the active
// children by name and stacks them top to bottom in one column, each taking the height of its tallest widget.
using System.Collections.Generic;
using UnityEngine;

public class UITable : UIWidgetContainer
{
    public bool repositionNow = false;

    void LateUpdate()
    {
        if (repositionNow)
            Reposition();
    }

    void Reposition()
    {
        repositionNow = false;
        float y = 0f;
        foreach (Transform child in UIGrid.ActiveChildrenByName(transform))
        {
            Vector3 pos = child.localPosition;
            child.localPosition = new Vector3(0f, y, pos.z);
            y -= TallestWidget(child);
        }
    }

    static float TallestWidget(Transform t)
    {
        int tallest = 0;
        foreach (UIWidget w in t.GetComponentsInChildren<UIWidget>())
        {
            if (w.height > tallest)
                tallest = w.height;
        }
        return tallest;
    }
}

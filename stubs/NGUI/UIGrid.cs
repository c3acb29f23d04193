// Stand-in for NGUI's UIGrid: when repositionNow is set, the next LateUpdate orders the active
// children by name and places them in cells of cellWidth x cellHeight, left to right, then top to bottom,
// maxPerLine to a row (0: one row).
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public int maxPerLine = 0;
    public bool repositionNow = false;

    void LateUpdate()
    {
        if (repositionNow)
            Reposition();
    }

    void Reposition()
    {
        repositionNow = false;
        List<Transform> children = ActiveChildrenByName(transform);
        for (int i = 0; i < children.Count; i++)
        {
            int column = maxPerLine > 0 ? i % maxPerLine : i;
            int row = maxPerLine > 0 ? i / maxPerLine : 0;
            Vector3 pos = children[i].localPosition;
            children[i].localPosition = new Vector3(column * cellWidth, -row * cellHeight, pos.z);
        }
    }

    internal static List<Transform> ActiveChildrenByName(Transform parent)
    {
        List<Transform> children = new List<Transform>();
        foreach (Transform child in parent)
        {
            if (child != null && child.gameObject.activeSelf)
                children.Add(child);
        }
        children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        return children;
    }
}

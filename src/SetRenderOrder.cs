/*
 * Applies _layer_order to this object's Renderer sorting order at Start. The context menu entry
 * applies it again on demand. Objects without a Renderer are left as they are.
 */
using UnityEngine;

public class SetRenderOrder : MonoBehaviour
{
    public int _layer_order = 200;
    // Use this for initialization
    void Start()
    {
        Renderer ren = this.GetComponent<Renderer>();
        if (ren != null)
        {
            ren.sortingOrder = _layer_order;
        }
    }

    [ContextMenu("ForceSetLayer")]
    void ForceSetLayer()
    {
        Renderer ren = this.GetComponent<Renderer>();
        if (ren != null)
        {
            ren.sortingOrder = _layer_order;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}

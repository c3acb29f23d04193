// Stand-in for NGUI's UIWidgetContainer: the base of behaviours that hold or drive widgets.
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour
{
}

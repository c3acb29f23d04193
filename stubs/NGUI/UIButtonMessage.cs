// Stand-in for NGUI's UIButtonMessage: the legacy component that forwards a click to a handler set up in the
// scene. Clicks are sent by the player here, so it only carries its enabled flag.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
}

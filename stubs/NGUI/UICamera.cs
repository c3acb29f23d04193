// Stand-in for NGUI's UICamera: the camera that sees the UI, and whether the pointer is over a UI element (false:
// the host's touches land on the map, and its buttons are pressed by calling their handlers).
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public static Camera currentCamera;

    public static bool isOverUI { get; set; }

    static UICamera()
    {
        Engine.Resetting += () => { currentCamera = null; isOverUI = false; };
    }
}

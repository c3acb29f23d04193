// Stand-in for NGUI's UICamera: the camera that sees the UI, and whether the pointer is over a UI element
// (set by the host, as touches and clicks come from it).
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

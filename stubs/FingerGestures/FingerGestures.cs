// Stand-in for FingerGestures: only the global swipe event. There is no touch screen here, so the host sends
// swipes with RaiseSwipe.
using UnityEngine;

public class FingerGestures
{
    public enum SwipeDirection
    {
        Right,
        Left,
        Up,
        Down,
    }

    public delegate void SwipeEventHandler(Vector2 startPos, SwipeDirection direction, float velocity);

    public static event SwipeEventHandler OnSwipe;

    static FingerGestures()
    {
        Engine.Resetting += () => OnSwipe = null;
    }

    // Host hook: a finger swiped from startPos in that direction.
    public static void RaiseSwipe(Vector2 startPos, SwipeDirection dir, float velocity)
    {
        SwipeEventHandler handlers = OnSwipe;
        if (handlers != null)
            handlers(startPos, dir, velocity);
    }
}

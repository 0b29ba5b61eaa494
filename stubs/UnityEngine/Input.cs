// Stand-in for UnityEngine.Input, Screen, KeyCode, TouchPhase and Touch (Unity engine): the pointer
// and touches are whatever the host sets; a key is down for the one frame after the host presses it.
namespace UnityEngine
{
    /// <summary>Pointer and touch state, set by the host.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static Touch[] touches = new Touch[0];

        public static int touchCount { get { return touches.Length; } }

        public static Touch GetTouch(int index) { return touches[index]; }

        /// <summary>The key the host pressed for the coming frame, KeyCode.None when none.</summary>
        public static KeyCode pressedKey;

        public static bool GetKeyDown(KeyCode key) { return key != KeyCode.None && key == pressedKey; }
    }

    /// <summary>One finger on the screen.</summary>
    public struct Touch
    {
        public TouchPhase phase;
    }

    public enum TouchPhase
    {
        Ended = 3,
        Canceled = 4
    }

    public enum KeyCode
    {
        None = 0,
        Tab = 9,
        Escape = 27
    }

    /// <summary>The screen size in pixels (settable by the host).</summary>
    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }
}

// Stand-in for UnityEngine.Input (keys, mouse, touches, axes, device): plain values a test or example sets through SetKey/SetMouseButton/SetTouches/SetAxis.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32,
        A = 97,
        D = 100,
        J = 106,
        S = 115,
        W = 119,
        Keypad0 = 256,
        Keypad1 = 257,
        Keypad2 = 258,
        Keypad3 = 259,
        Keypad4 = 260,
        Keypad7 = 263,
        Keypad8 = 264,
        Keypad9 = 265,
        KeypadPeriod = 266
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public enum DeviceOrientation
    {
        Unknown,
        Portrait,
        PortraitUpsideDown,
        LandscapeLeft,
        LandscapeRight,
        FaceUp,
        FaceDown
    }

    public partial struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static partial class Input
    {
        const int MouseBase = 100000;
        static readonly HashSet<int> s_Held = new HashSet<int>();
        static readonly Dictionary<int, int> s_DownFrame = new Dictionary<int, int>();
        static readonly Dictionary<int, int> s_UpFrame = new Dictionary<int, int>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static Touch[] s_Touches = new Touch[0];

        public static Vector3 mousePosition { get; set; }
        public static Vector3 acceleration { get; set; }
        public static DeviceOrientation deviceOrientation { get; set; }

        // Stand-in API: a press or release shows in GetKeyDown/GetKeyUp during the next frame.
        public static void SetKey(KeyCode key, bool down)
        {
            Set((int)key, down);
        }

        public static void SetMouseButton(int button, bool down)
        {
            Set(MouseBase + button, down);
        }

        public static void SetAxis(string axisName, float value)
        {
            s_Axes[axisName] = value;
        }

        public static void SetTouches(params Touch[] touches)
        {
            s_Touches = touches ?? new Touch[0];
        }

        static void Set(int code, bool down)
        {
            // Setting a key or button to the state it already has changes nothing, so calling
            // SetKey(key, true) twice gives only one GetKeyDown.
            if (down ? s_Held.Add(code) : s_Held.Remove(code))
                (down ? s_DownFrame : s_UpFrame)[code] = Time.frameCount + 1;
        }

        static bool At(Dictionary<int, int> frames, int code)
        {
            int f;
            return frames.TryGetValue(code, out f) && f == Time.frameCount;
        }

        public static bool GetKey(KeyCode key) { return s_Held.Contains((int)key); }
        public static bool GetKeyDown(KeyCode key) { return At(s_DownFrame, (int)key); }
        public static bool GetKeyUp(KeyCode key) { return At(s_UpFrame, (int)key); }
        public static bool GetMouseButton(int button) { return s_Held.Contains(MouseBase + button); }
        public static bool GetMouseButtonDown(int button) { return At(s_DownFrame, MouseBase + button); }
        public static bool GetMouseButtonUp(int button) { return At(s_UpFrame, MouseBase + button); }

        /// <summary>
        /// An axis never set gives 0 in this stub; Unity throws an ArgumentException for an axis
        /// that is not set up.
        /// </summary>
        public static float GetAxisRaw(string axisName)
        {
            float v;
            return s_Axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        public static int touchCount
        {
            get { return s_Touches.Length; }
        }

        public static Touch[] touches
        {
            get { return (Touch[])s_Touches.Clone(); }
        }

        public static Touch GetTouch(int index)
        {
            return s_Touches[index];
        }
    }
}

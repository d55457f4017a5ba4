// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUIContent, GUISkin, GUILayoutOption): draws nothing; buttons can be pressed by GUI.PressButton, text typed by GUI.TypeText.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class GUIStyle
    {
        public GUIStyle()
        {
        }

        /// <summary>
        /// The other style is ignored in this stub, so the new style starts blank, whereas Unity
        /// copies its settings.
        /// </summary>
        public GUIStyle(GUIStyle other)
        {
        }
    }

    public partial class GUIContent
    {
        public string text = "";

        public GUIContent()
        {
        }

        public GUIContent(string text)
        {
            this.text = text;
        }
    }

    public sealed partial class GUISkin : Object
    {
        public GUIStyle box = new GUIStyle();
        public GUIStyle button = new GUIStyle();
        public GUIStyle label = new GUIStyle();
        public GUIStyle textField = new GUIStyle();
        public GUIStyle textArea = new GUIStyle();
        public GUIStyle toggle = new GUIStyle();
        public GUIStyle horizontalSlider = new GUIStyle();
        public GUIStyle horizontalSliderThumb = new GUIStyle();
        public GUIStyle horizontalScrollbar = new GUIStyle();
        public GUIStyle horizontalScrollbarThumb = new GUIStyle();
    }

    public sealed partial class GUILayoutOption
    {
    }

    public partial class GUI
    {
        static readonly List<string> s_Pressed = new List<string>();
        static readonly Queue<string> s_Typed = new Queue<string>();

        // Stand-in: the texts of the buttons drawn in the last OnGUI pass.
        public static readonly List<string> DrawnButtons = new List<string>();

        public static Color color { get; set; } = Color.white;

        // Stand-in: the next Button/RepeatButton (GUI or GUILayout) drawn with this text returns true, once; a Toggle flips.
        public static void PressButton(string text)
        {
            s_Pressed.Add(text);
        }

        // Stand-in: the next TextField/TextArea drawn returns this text, once per call, in the order queued.
        public static void TypeText(string text)
        {
            s_Typed.Enqueue(text);
        }

        static string DoText(string text)
        {
            return s_Typed.Count > 0 ? s_Typed.Dequeue() : text;
        }

        internal static bool DoButton(string text)
        {
            DrawnButtons.Add(text);
            int i = s_Pressed.IndexOf(text);
            if (i < 0)
                return false;
            s_Pressed.RemoveAt(i);
            return true;
        }

        internal static void BeginFrame()
        {
            DrawnButtons.Clear();
        }

        internal static void Reset()
        {
            s_Pressed.Clear();
            s_Typed.Clear();
            DrawnButtons.Clear();
            color = Color.white;
        }

        public static bool Button(Rect position, string text) { return DoButton(text); }
        public static bool Button(Rect position, string text, GUIStyle style) { return DoButton(text); }
        public static bool Button(Rect position, GUIContent content) { return DoButton(content.text); }
        public static bool Button(Rect position, GUIContent content, GUIStyle style) { return DoButton(content.text); }
        public static bool RepeatButton(Rect position, string text) { return DoButton(text); }
        public static bool RepeatButton(Rect position, string text, GUIStyle style) { return DoButton(text); }

        /// <summary>
        /// Labels draw nothing in this stub, unlike Unity, which renders them.
        /// </summary>
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Label(Rect position, GUIContent content) { }
        public static void Label(Rect position, GUIContent content, GUIStyle style) { }
        public static void DrawTexture(Rect position, Texture image) { }

        public static bool Toggle(Rect position, bool value, string text) { return DoButton(text) != value; }
        public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { return DoButton(text) != value; }
        public static string TextField(Rect position, string text) { return DoText(text); }
        public static string TextField(Rect position, string text, int maxLength) { return DoText(text); }
        public static string TextField(Rect position, string text, GUIStyle style) { return DoText(text); }
        public static string TextArea(Rect position, string text) { return DoText(text); }
        public static string TextArea(Rect position, string text, GUIStyle style) { return DoText(text); }
        /// <summary>
        /// Returns the value it was given, since no input reaches this stub; Unity returns the
        /// value after the user drags the thumb.
        /// </summary>
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb) { return value; }

        /// <summary>
        /// Returns the given scroll position unchanged, because this stub has no scrolling input.
        /// </summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
        public static void EndScrollView() { }
    }

    public partial class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.DoButton(text); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.DoButton(text); }
        public static bool RepeatButton(string text, params GUILayoutOption[] options) { return GUI.DoButton(text); }
    }
}

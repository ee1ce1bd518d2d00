// Stand-in for Unity's immediate-mode GUI (GUI, GUISkin, GUIStyle): nothing is drawn. Each frame's calls are
// recorded as lines of kind and text (Drawn, which the start's `show` prints); a Button returns true in the
// frame after Click named its text; text controls return the text given them, or what Type entered.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public FontStyle fontStyle;

        public GUIStyle() { }

        public GUIStyle(GUIStyle other)
        {
            alignment = other.alignment;
            fontSize = other.fontSize;
            fontStyle = other.fontStyle;
        }
    }

    public sealed class GUISkin : Object
    {
        public GUIStyle label = new GUIStyle();
    }

    public static class GUI
    {
        static List<string> drawn = new List<string>();
        static int frame = -1, fields, clickFrame = -1, typeFrame = -1, typeField;
        static string click, typed;

        public static GUISkin skin { get; set; } = new GUISkin();
        public static Matrix4x4 matrix { get; set; }

        // What the last frame drew, one line a control: its kind and its text.
        internal static IReadOnlyList<string> Drawn
        {
            get { return frame == Time.frameCount ? drawn : new List<string>(); }
        }

        // Clicks the next frame's button with this text; false when the last frame drew no such button.
        internal static bool Click(string text)
        {
            click = frame == Time.frameCount && drawn.Contains("button \"" + text + "\"") ? text : null;
            clickFrame = Time.frameCount + 1;
            return click != null;
        }

        // Enters text in the next frame's text field number `field` (counted from 1 in drawing order).
        internal static void Type(int field, string text)
        {
            typeField = field;
            typed = text;
            typeFrame = Time.frameCount + 1;
        }

        static void Record(string kind, string text)
        {
            NewFrame();
            drawn.Add(kind + " \"" + text.TrimEnd('\n') + "\"");
        }

        static void NewFrame()
        {
            if (frame == Time.frameCount)
                return;
            frame = Time.frameCount;
            drawn = new List<string>();
            fields = 0;
        }

        public static bool Button(Rect position, string text)
        {
            Record("button", text);
            if (clickFrame != Time.frameCount || click != text)
                return false;
            click = null;
            return true;
        }

        public static void Label(Rect position, string text)
        {
            Record("label", text);
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Record("label", text);
        }

        public static string TextField(Rect position, string text)
        {
            return TextField(position, text, int.MaxValue);
        }

        public static string TextField(Rect position, string text, int maxLength)
        {
            NewFrame();
            fields++;
            if (typeFrame == frame && typeField == fields)
                text = typed.Length > maxLength ? typed.Substring(0, maxLength) : typed;
            Record("field " + fields, text);
            return text;
        }

        public static string TextArea(Rect position, string text)
        {
            return TextField(position, text);
        }
    }
}

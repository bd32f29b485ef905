// Stand-in for Unity's immediate-mode GUI: labels are not drawn, only their texts are kept.
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        // Read-back for hosts and tests: every label text, in order, until the host clears it.
        public static readonly System.Collections.Generic.List<string> labels = new System.Collections.Generic.List<string>();

        public static void Label(Rect position, string text)
        {
            labels.Add(text);
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            labels.Add(text);
        }
    }
}

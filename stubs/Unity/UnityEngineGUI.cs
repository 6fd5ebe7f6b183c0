// A plain stand-in for Unity's immediate-mode GUI (UnityEngine): it draws nothing. A control returns
// the value it was given unless the host acted on it in this pass (see EditorHost).
namespace UnityEngine
{
    public enum EventType { MouseDown = 0, MouseUp = 1, MouseDrag = 3, Repaint = 7, Used = 12 }

    // The host sets Event.current before it sends a GUI pass.
    public class Event
    {
        public static Event current = new Event { type = EventType.Repaint };

        public EventType type;
        public int button;
        public Vector2 mousePosition;

        public void Use() { type = EventType.Used; }

        internal bool IsMouseDownIn(Rect rect) { return type == EventType.MouseDown && rect.Contains(mousePosition); }
    }

    public enum FontStyle { Normal, Bold }

    public class GUIStyle
    {
        public FontStyle fontStyle;

        public GUIStyle() { }

        public GUIStyle(GUIStyle other) { fontStyle = other.fontStyle; }
    }

    public sealed class GUILayoutOption
    {
        internal readonly bool isWidth;
        internal readonly float value;

        internal GUILayoutOption(bool isWidth, float value) { this.isWidth = isWidth; this.value = value; }
    }

    public static class GUI
    {
        // A MouseDown inside the rect flips it and uses the event.
        public static bool Toggle(Rect position, bool value, Texture image, GUIStyle style)
        {
            if (!Event.current.IsMouseDownIn(position))
                return value;
            Event.current.Use();
            return !value;
        }

        public static void Box(Rect position, string text, GUIStyle style) { EditorHost.Shown.Add(text); }

        public static void Box(Rect position, Texture image, GUIStyle style) { }
    }

    public static class GUILayout
    {
        private static Vector2 scroll;

        public static bool Button(string text) { return EditorHost.Clicked(text); }

        public static Vector2 BeginScrollView(Vector2 scrollPosition)
        {
            scroll = scrollPosition;
            return scrollPosition;
        }

        public static void EndScrollView() { }

        public static GUILayoutOption Width(float width) { return new GUILayoutOption(true, width); }

        public static GUILayoutOption Height(float height) { return new GUILayoutOption(false, height); }

        // Answers a MouseDown on one of its cells, sized from the Width and Height options and xCount,
        // shifted by the scroll position.
        public static int SelectionGrid(int selected, Texture[] images, int xCount, params GUILayoutOption[] options)
        {
            Rect grid = new Rect(0, 0, 0, 0);
            foreach (GUILayoutOption option in options)
                if (option.isWidth)
                    grid.width = option.value;
                else
                    grid.height = option.value;
            Event e = Event.current;
            Vector2 point = new Vector2(e.mousePosition.x + scroll.x, e.mousePosition.y + scroll.y);
            int rows = (images.Length + xCount - 1) / xCount;
            if (e.type != EventType.MouseDown || !grid.Contains(point))
                return selected;
            int index = (int)(point.x / (grid.width / xCount)) + (int)(point.y / (grid.height / rows)) * xCount;
            if (index >= images.Length)
                return selected;
            e.Use();
            return index;
        }
    }
}

// Stand-in for the Unity engine: the immediate-mode GUI; OnGUI is never called here, and nothing is drawn or clicked.
namespace UnityEngine
{
    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor = Color.black;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
    }

    public class GUIContent
    {
        public Texture image;
    }

    public static class GUI
    {
        /// <summary>Nothing is drawn here.</summary>
        public static void Label(Rect position, string text, GUIStyle style)
        {
        }

        /// <summary>Nothing clicks an immediate-mode button here, so it is never pressed.</summary>
        public static bool Button(Rect position, GUIContent content, GUIStyle style)
        {
            return false;
        }
    }
}

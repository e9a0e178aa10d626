/*
 * Wraps text in Unity rich-text tags; color takes hex digits without '#', since the '#' is added
 * here.
 */
namespace Game.Utils.UGUI
{
    public class RichTextUtils
    {
        public static string GetColoredString(string message, string color)
        {
            return "<color=#" + color + ">" + message + "</color>";
        }

        public static string GetSizedString(string message, int fontSize)
        {
            return "<size=" + fontSize + ">" + message + "</size>";
        }
    }
}

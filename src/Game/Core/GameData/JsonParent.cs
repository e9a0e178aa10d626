using LitJson;

namespace Game.Core.GameData
{
    /// <summary>
    /// The server's answer: a code (0 is success) and its data.
    /// </summary>
    public class JsonParent
    {
        public int code;
        public JsonData data;
    }
}

// Stand-in for the Unity engine: assets (textures, sprites, audio clips, materials, text, fonts), kept as plain data.
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        private byte[] data;

        /// <summary>
        /// Only the size is stored here, and no pixel buffer is allocated as Unity does.
        /// </summary>
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Keeps the PNG or JPEG bytes and takes the size from their header (no pixels are decoded).</summary>
        public bool LoadImage(byte[] bytes)
        {
            if (bytes == null || bytes.Length < 24)
            {
                return false;
            }
            if (bytes[0] == 0x89 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G')
            {
                width = (bytes[16] << 24) | (bytes[17] << 16) | (bytes[18] << 8) | bytes[19];
                height = (bytes[20] << 24) | (bytes[21] << 16) | (bytes[22] << 8) | bytes[23];
                data = bytes;
                return true;
            }
            for (int i = 2; bytes[0] == 0xFF && bytes[1] == 0xD8 && i + 8 < bytes.Length && bytes[i] == 0xFF;)
            {
                int marker = bytes[i + 1];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    height = (bytes[i + 5] << 8) | bytes[i + 6];
                    width = (bytes[i + 7] << 8) | bytes[i + 8];
                    data = bytes;
                    return true;
                }
                i += marker == 0xFF ? 1 : 2 + ((bytes[i + 2] << 8) | bytes[i + 3]);
            }
            return false;
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>
        /// The pivot and pixelsPerUnit are ignored here, whereas Unity keeps them on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, rect = rect, name = "" };
        }

        internal static Sprite Blank(string name)
        {
            return new Sprite { texture = new Texture2D(0, 0) { name = name }, name = name };
        }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class Material : Object
    {
    }

    public class Font : Object
    {
    }

    public class TextAsset : Object
    {
        private readonly byte[] data;

        internal TextAsset(byte[] data)
        {
            this.data = data;
        }

        public string text => Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
        public byte[] bytes => data;
    }
}

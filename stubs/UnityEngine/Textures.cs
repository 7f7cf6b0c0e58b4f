// Stand-in for Unity's Texture, Texture2D, RenderTexture, Sprite and Shader: plain data (sizes, names),
// no pixels are kept or drawn.
namespace UnityEngine
{
    public partial class Texture : Object
    {
        internal int widthField;
        internal int heightField;

        public virtual int width { get => widthField; set => widthField = value; }
        public virtual int height { get => heightField; set => heightField = value; }
    }

    public partial class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            widthField = width;
            heightField = height;
        }

        // Takes the size from a PNG header; other data leave the size as it is.
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0) return false;
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
            {
                widthField = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                heightField = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            return true;
        }
    }

    public partial class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            widthField = width;
            heightField = height;
        }
    }

    public sealed partial class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        // In pixels from the rect's bottom-left corner, as Unity reports it.
        public Vector2 pivot { get; private set; }

        // Local bounds: the rect in units, placed around the pivot.
        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                Vector3 center = new Vector3((rect.width * 0.5f - pivot.x) / pixelsPerUnit, (rect.height * 0.5f - pivot.y) / pixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite
            {
                texture = texture,
                rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit,
            };
    }

    public sealed partial class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }
}

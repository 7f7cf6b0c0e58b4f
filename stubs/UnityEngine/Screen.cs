// Stand-in for Unity's Screen: the phone's screen size in pixels (640×1136 portrait unless the host sets it).
namespace UnityEngine
{
    public static partial class Screen
    {
        internal const int DefaultWidth = 640;
        internal const int DefaultHeight = 1136;

        internal static int widthField = DefaultWidth;
        internal static int heightField = DefaultHeight;

        public static int width => widthField;
        public static int height => heightField;

        internal static void Clear()
        {
            widthField = DefaultWidth;
            heightField = DefaultHeight;
        }
    }
}

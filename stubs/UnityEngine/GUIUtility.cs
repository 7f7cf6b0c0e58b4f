// Stand-in for Unity's GUIUtility: only the clipboard text, which the game reaches by reflection as a
// non-public static property.
namespace UnityEngine
{
    public partial class GUIUtility
    {
        internal static string systemCopyBuffer { get; set; } = "";

        internal static void Clear() => systemCopyBuffer = "";
    }
}

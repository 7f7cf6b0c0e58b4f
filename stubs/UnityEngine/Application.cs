// Stand-in for Unity's Application, RuntimePlatform and SystemInfo: the data path the host set, the
// platform (a Linux player: this is no phone), and OpenURL, which is recorded and logged.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
    }

    public static partial class Application
    {
        internal static readonly List<string> openedUrls = new List<string>();

        public static string persistentDataPath => EngineHost.DataPath;

        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        public static void OpenURL(string url)
        {
            openedUrls.Add(url);
            Debug.Log("Application.OpenURL: " + url);
        }

        internal static void Clear() => openedUrls.Clear();
    }

    public static partial class SystemInfo
    {
        public static string deviceModel => "Linux stand-in";
    }
}

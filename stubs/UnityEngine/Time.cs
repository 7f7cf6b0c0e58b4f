// Stand-in for Unity's Time: a frame clock of its own that EngineHost advances a fixed step per
// frame; nothing here reads the wall clock, so a run is the same on every machine.
namespace UnityEngine
{
    public partial class Time
    {
        internal static float timeField;
        internal static float deltaTimeField;
        internal static float levelLoadTime;
        internal static int frameCountField;

        public static float time => timeField;
        public static float deltaTime => deltaTimeField;
        public static float realtimeSinceStartup => timeField;
        public static float timeSinceLevelLoad => timeField - levelLoadTime;
        public static int frameCount => frameCountField;

        internal static void ResetClock()
        {
            timeField = 0f;
            deltaTimeField = 0f;
            levelLoadTime = 0f;
            frameCountField = 0;
        }
    }
}

// Stand-in for Unity's Random: Range with Unity's semantics (int max exclusive, float max inclusive), from a
// fixed seed that Reset restores, so a run is the same every time.
namespace UnityEngine
{
    public static partial class Random
    {
        const int DefaultSeed = 12345;
        static System.Random rng = new System.Random(DefaultSeed);

        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);

        public static float Range(float min, float max) => min + (max - min) * value;

        public static float value => (float)rng.Next(0, 1 << 24) / ((1 << 24) - 1);

        public static void InitState(int seed) => rng = new System.Random(seed);

        internal static void Clear() => rng = new System.Random(DefaultSeed);
    }
}

// Stand-in for UnityEngine.Random (the engine cannot be had here): a seedable generator.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Rng = new System.Random();

        public static void InitState(int seed) => s_Rng = new System.Random(seed);
        public static float value => (float)s_Rng.NextDouble();
        /// <summary>A float in [min, max].</summary>
        public static float Range(float min, float max) => min + (max - min) * (float)s_Rng.NextDouble();
        /// <summary>An int in [min, max) (min when max is not above it).</summary>
        public static int Range(int min, int max) => min >= max ? min : s_Rng.Next(min, max);
    }
}

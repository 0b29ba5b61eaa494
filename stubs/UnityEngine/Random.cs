// Stand-in for UnityEngine.Random (Unity engine): random numbers; InitState makes them repeatable.
namespace UnityEngine
{
    /// <summary>Random numbers in Unity's ranges.</summary>
    public static class Random
    {
        private static System.Random _random = new System.Random();

        public static void InitState(int seed) { _random = new System.Random(seed); }

        /// <summary>An int in [min, max) (min when max is not above it).</summary>
        public static int Range(int min, int max) { return max <= min ? min : _random.Next(min, max); }

        /// <summary>A float in [min, max].</summary>
        public static float Range(float min, float max) { return min + (float)_random.NextDouble() * (max - min); }
    }
}

// Stand-in for the Unity engine: Random, a seedable random number source.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random rng = new System.Random();

        public static void InitState(int seed)
        {
            rng = new System.Random(seed);
        }

        /// <summary>
        /// Gives [0, 1), unlike Unity, where 1 is possible.
        /// </summary>
        public static float value => (float)rng.NextDouble();

        public static int Range(int min, int max)
        {
            return min < max ? rng.Next(min, max) : min;
        }

        public static float Range(float min, float max)
        {
            return min + (max - min) * (float)rng.NextDouble();
        }
    }
}
